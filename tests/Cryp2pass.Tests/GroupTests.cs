/*
 * Covers groups and their templates, in command sessions on a sample safe. Templates are added,
 * renamed and deleted from the menu, then used for a new entry. A new group adds a panorama pane
 * and a template of its own name. Group editing renames a group, changes its fields and template,
 * and deletes groups, and deleting a group also removes its entries and their favourite marks. A
 * second session on the same store checks each change after a restart.
 */
using Xunit;

namespace Cryp2pass.Tests
{
    public class GroupTests
    {
        /// <summary>
        /// Moves the panorama to the menu pane, where MenuListBox 1 opens the templates and
        /// MenuListBox 2 the groups.
        /// </summary>
        private static readonly string[] Menu = { "select PanoramaControl 0" };

        [Fact]
        public void TemplatesAreAddedEditedAndDeletedAndANewEntryUsesThem()
        {
            string store = PhoneSession.NewSafe();
            // The new Club template is listed in name order between Bank Account and Credit Card,
            // and renaming E-Mail Account to Mail re-sorts it too. The template named after the
            // accounts group survives the cancelled delete and goes on the second one.
            string[] screens = PhoneSession.Unlocked(store, Menu[0], "select MenuListBox 1",
                "tap btnAddTemplate", "type txtTemplateName Club", "tap btnAddField", "type txtFieldName Member", "type txtFieldValue 42",
                "appbar Set", "appbar Set", "select TemplatesListBox 4", "type txtTemplateName Mail", "appbar Set",
                "answer cancel", "item TemplatesListBox 0 delete", "item TemplatesListBox 0 delete", "exit");

            Assert.Contains("[1] Bank Account\n  [2] Club\n  [3] Credit Card", screens[11]);
            Assert.Contains("txtTemplateName textbox: \"E-Mail Account\"", screens[12]);
            Assert.Contains("[7] Insurance\n  [8] Mail\n  [9] Membership", screens[14]);
            Assert.Contains("[0] accounts\n", screens[16]);
            Assert.DoesNotContain("[0] accounts\n", screens[17]);

            // With the accounts template gone, Club is item 1 in a new entry's template list and
            // brings its Member field with value 42.
            string[] next = PhoneSession.Unlocked(store, "select PanoramaControl 3", "tap btnAddItemAccounts", "tap btnSelectTemplate", "select TemplatesListBox 1");
            Assert.Contains("TemplatesListBox list (selected -1):\n  [0] Bank Account\n  [1] Club\n", next[5]);
            Assert.Contains("EntryFieldsListBox list (selected -1):\n  [0] Member | 42 | [Edit] | [Delete]\n", next[6]);

            // A field page cancelled on a template that is then left takes no field of the next one.
            string[] last = PhoneSession.Unlocked(store, Menu[0], "select MenuListBox 1", "select TemplatesListBox 0", "tap btnAddField",
                "appbar Cancel", "appbar Cancel", "select TemplatesListBox 1", "tap btnAddField", "type txtFieldName Extra", "appbar Set");
            // Club ends with just Member and Extra, so nothing from the cancelled Bank Account
            // field page carried over.
            Assert.Contains("[0] Member\n  [1] Extra\nappbar", last[12]);
        }

        [Fact]
        public void NewGroupAddsAPanoramaPageAndATemplateAndKeepsItsEntries()
        {
            string store = PhoneSession.NewSafe();
            // From the Wallet pane, the new group Cards takes template 2's card fields plus a Bank
            // field. After Save the panorama gains a Cards pane, and a new entry from there
            // preselects Cards, index 2 in the group picker, with the Bank field listed.
            string[] screens = PhoneSession.Unlocked(store, "select PanoramaControl 3", "tap btnEditGroupsAccounts", "select PanoramaControl 4",
                "tap New Group", "type txtGroupName Cards", "appbar Select Template", "select TemplatesListBox 2", "tap btnAddField",
                "type txtFieldName Bank", "appbar Set", "appbar Save", "select PanoramaControl 5", "tap New Entry", "type txtTitle Visa",
                "appbar Save", "exit");

            Assert.Contains("[0] Card number\n  [1] Security code", screens[9]);
            Assert.Contains("PanoramaControl panorama: menu | all | favourites | accounts | *Wallet* | Cards", screens[13]);
            Assert.Contains("groupListPicker list (selected 2):\n  [0] accounts\n  [1] Wallet\n  [2] Cards", screens[15]);
            Assert.Contains("[6] Bank | [Edit] | [Delete]", screens[15]);

            // After the restart the Cards pane lists Visa, and the template list has a Cards
            // template at position 2.
            string[] next = PhoneSession.Unlocked(store, "select PanoramaControl 5", Menu[0], "select MenuListBox 1");
            Assert.Contains("PanoramaControl panorama: menu | all | favourites | accounts | Wallet | *Cards*", next[3]);
            Assert.Contains("list (selected -1):\n  [0] Visa", next[3]);
            Assert.Contains("[2] Cards\n", next[5]);
        }

        [Fact]
        public void EditGroupsRenamesEditsTheTemplateAndDeletesAndThePanoramaReloads()
        {
            string store = PhoneSession.NewSafe();
            // The session adds a Cards group, renames Wallet to Purse, and adds a hidden Card
            // field, then reopens that field to give it 42 and unhide it. The save raises no
            // message, and Close rebuilds the panorama with the new name. Editing group 0's
            // template opens one named accounts, which gets a Login field. The first delete of
            // Cards is cancelled; the second removes it from the list and the panorama.
            string[] screens = PhoneSession.Unlocked(store, "select PanoramaControl 3", "tap btnEditGroupsAccounts", "select PanoramaControl 4",
                "tap New Group", "type txtGroupName Cards", "appbar Save", Menu[0], "select MenuListBox 2",
                "select GroupsListBox 1", "type txtGroupName Purse", "tap btnAddField", "type txtFieldName Card", "check toggleSwitchHideValue on",
                "appbar Set", "select EntryFieldsListBox 0", "type txtFieldValue 42", "check toggleSwitchHideValue off", "appbar Set", "appbar Save",
                "appbar Close", "select MenuListBox 2", "item GroupsListBox 0 edit template", "tap btnAddField", "type txtFieldName Login",
                "appbar Set", "appbar Set",
                "answer cancel", "item GroupsListBox 2 delete", "item GroupsListBox 2 delete", "appbar Close", "exit");

            Assert.Contains("GroupsListBox list (selected -1):\n  [0] accounts\n  [1] Wallet\n  [2] Cards", screens[10]);
            Assert.Contains("txtGroupName textbox: \"Wallet\"", screens[11]);
            Assert.Contains("toggleSwitchHideValue switch: on", screens[17]);
            Assert.Contains("GroupsListBox list (selected -1):\n  [0] accounts\n  [1] Purse\n  [2] Cards", screens[21]);
            Assert.DoesNotContain("message:", screens[21]);
            Assert.Contains("PanoramaControl panorama: *menu* | all | favourites | accounts | Purse | Cards\n", screens[22]);
            Assert.Contains("txtTemplateName textbox: \"accounts\"", screens[24]);
            Assert.Contains("message: Delete Group: Do you really want to delete Cards? -> Cancel", screens[30]);
            Assert.Contains("GroupsListBox list (selected -1):\n  [0] accounts\n  [1] Purse\nappbar", screens[31]);
            Assert.Contains("PanoramaControl panorama: *menu* | all | favourites | accounts | Purse\n", screens[32]);

            // After the restart the accounts template lists Password, Url and Login. Purse's Card
            // field keeps the value 42 with hiding off.
            string[] next = PhoneSession.Unlocked(store, Menu[0], "select MenuListBox 1", "select TemplatesListBox 0", "back", "back",
                "select MenuListBox 2", "select GroupsListBox 1", "select EntryFieldsListBox 0");
            Assert.Contains("PanoramaControl panorama: *menu* | all | favourites | accounts | Purse\n", next[3]);
            Assert.Contains("[0] Password\n  [1] Url\n  [2] Login\n", next[5]);
            Assert.Contains("txtFieldName textbox: \"Card\"\ntbFieldValue text: Value\ntxtFieldValue textbox: \"42\"", next[10]);
            Assert.Contains("toggleSwitchHideValue switch: off", next[10]);
        }

        [Fact]
        public void DeleteGroupAsksThenRemovesTheGroupItsEntriesAndTheirFavourites()
        {
            string store = PhoneSession.NewSafe();
            // SampleEntry2 is first moved into Wallet, so deleting Wallet warns that its entries
            // go too. The cancelled delete keeps the pane; the confirmed one removes the pane, the
            // entry and its favourite mark.
            string[] screens = PhoneSession.Unlocked(store, "select PanoramaControl 3", "tap btnEditGroupsAccounts", "item LoginsListBox 1 edit",
                "select groupListPicker 1", "appbar Save", "select PanoramaControl 4", "answer cancel", "tap Delete Group",
                "tap Delete Group", "select PanoramaControl 2", "select PanoramaControl 1", "exit");

            Assert.Contains("list (selected -1):\n  [0] SampleEntry2\nmessage: Delete Group: Do you really want to delete Wallet? All entries will also be deleted! -> Cancel", screens[10]);
            Assert.Contains("PanoramaControl panorama: menu | all | favourites | *accounts*\n", screens[11]);
            Assert.EndsWith("FavouritesListBox list (selected -1):\n", screens[12]);
            Assert.Contains("AllEntries list:\n  S\n    [0] SampleEntry1\n", screens[13]);
            Assert.DoesNotContain("SampleEntry2", screens[13]);

            // The restart shows the same four panes and no SampleEntry2.
            string[] next = PhoneSession.Unlocked(store);
            Assert.Contains("PanoramaControl panorama: menu | *all* | favourites | accounts\n", next[2]);
            Assert.DoesNotContain("SampleEntry2", next[2]);

            // From edit groups: a group with entries, then the only group left.
            string[] edit = PhoneSession.Unlocked(PhoneSession.NewSafe(), "select PanoramaControl 3", "tap btnEditGroupsAccounts",
                "item LoginsListBox 1 edit", "select groupListPicker 1", "appbar Save", Menu[0], "select MenuListBox 2",
                "item GroupsListBox 1 delete", "appbar Close", "select PanoramaControl 1", "select PanoramaControl 2", "select PanoramaControl 0",
                "select MenuListBox 2", "item GroupsListBox 0 delete", "appbar Close", "select MenuListBox 1", "navigate /DetailsPage.xaml?selectedItem=0");
            // With no answer cancel queued, deleting Wallet from the groups list goes ahead and
            // removes SampleEntry2 from the all and favourites panes. After accounts, the last
            // group, is deleted, its pane, its template and SampleEntry1 are all still there, and
            // the details page opens SampleEntry1 by index 0.
            Assert.Contains("AllEntries list:\n  S\n    [0] SampleEntry1\n", edit[12]);
            Assert.DoesNotContain("SampleEntry2", edit[12]);
            Assert.EndsWith("FavouritesListBox list (selected -1):\n", edit[13]);
            Assert.Contains("PanoramaControl panorama: *menu* | all | favourites | accounts\n", edit[17]);
            Assert.Contains("TemplatesListBox list (selected -1):\n  [0] accounts\n  [1] Bank Account\n", edit[18]);
            Assert.Contains("txtUsername text: SampleUser", edit[19]);
        }
    }
}
