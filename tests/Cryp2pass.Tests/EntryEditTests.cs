/*
 * Covers adding and editing entries through the edit page, in command sessions on a sample safe. A
 * new entry is built from a template plus an extra field and saved from the favourites and all
 * panes, after which the trial popup blocks further adds. An existing entry is renamed and moved
 * to another group, and fields are edited and deleted behind a confirmation. Each test then
 * reopens the store to check what was saved.
 */
using Xunit;

namespace Cryp2pass.Tests
{
    public class EntryEditTests
    {
        [Fact]
        public void NewEntryFromFavouritesOrTheAllPageIsSavedInItsGroupAndFavouritesAndTheTrialStopsAtThree()
        {
            string store = PhoneSession.NewSafe();
            // The entry starts from the favourites pane, takes template 2, which brings a Web Site
            // field among others, and gains a PIN field. After Save it is listed first among the
            // favourites at screens[16].
            string[] screens = PhoneSession.Unlocked(store,
                "select PanoramaControl 2", "tap btnAddItemFavourites", "type txtTitle Card", "type txtDescription Visa",
                "type txtUsername jo", "slide sliderPassworLen 12", "date dpCreationDate 2020-05-06", "tap btnSelectTemplate",
                "select TemplatesListBox 2", "tap btnAddField", "type txtFieldName PIN", "type txtFieldValue 1234", "appbar Set",
                "appbar Save", "select PanoramaControl 1", "item AllEntries 1 delete", "tap btnAddItemAllEntries", "type txtTitle Bank",
                "appbar Save", "select PanoramaControl 3", "tap btnAddItemAccounts", "tap btnContinueTrial", "tap btnAddItemAccounts",
                "tap btnBuyNow", "exit");

            Assert.Contains("[5] Web Site | tip to change | [Edit] | [Delete]\n  [6] PIN | 1234 | [Edit] | [Delete]", screens[15]);
            Assert.Contains("FavouritesListBox list (selected -1):\n  [0] Card\n  [1] SampleEntry2", screens[16]);
            // Adding from the all pane preselects group 0 with that group's Password and Url
            // fields. After SampleEntry1 is deleted and Bank added there are three entries, so
            // each later add at screens[23] and [25] opens the buy-now popup instead. Continuing
            // the trial returns to the list, while buying opens the store page.
            Assert.Contains("groupListPicker list (selected 0):\n  [0] accounts\n", screens[19]);
            Assert.Contains("[0] Password | Tip to edit | [Edit] | [Delete]\n  [1] Url | Tip to edit | [Edit] | [Delete]\nappbar: [Save] [Cancel]", screens[19]);
            Assert.Contains("AllEntries list:\n  B\n    [0] Bank\n  C\n    [1] Card\n  S\n    [2] SampleEntry2\n", screens[21]);
            Assert.Contains("LoginsListBox list (selected -1):\n  [0] Bank\n  [1] Card\n  [2] SampleEntry2", screens[22]);
            Assert.Contains("=== popup BuyNowUserControl over PanoramaListPage ===", screens[23]);
            Assert.Contains("=== PanoramaListPage ===", screens[24]);
            Assert.Contains("=== popup BuyNowUserControl", screens[25]);
            Assert.Contains("=== PanoramaListPage ===", screens[26]);
            Assert.Contains("task: store details page", screens[26]);

            string[] next = PhoneSession.Unlocked(store, "select AllEntries 1");
            Assert.Contains("AllEntries list:\n  B\n    [0] Bank\n  C\n    [1] Card\n", next[2]);
            // On the entry page the username comes first, so the PIN that was field 6 while
            // editing shows as field 7.
            Assert.Contains("tbTitle text: Card\ntbDescription text: Visa\ntbGroupName text: accounts", next[3]);
            Assert.Contains("[0] Username | jo | [Copy]\n  [1] Card number | tip to change | [Copy]", next[3]);
            Assert.Contains("[7] PIN | 1234 | [Copy]", next[3]);

            // A template picked after another group keeps that group and the template's fields.
            string[] other = PhoneSession.Unlocked(PhoneSession.NewSafe(), "select PanoramaControl 3", "tap btnEditGroupsAccounts",
                "tap btnAddItemAccounts", "select groupListPicker 1", "tap btnSelectTemplate", "select TemplatesListBox 1");
            // Picking template 1 after choosing group 1 keeps the picker at 1 and fills the fields
            // from the template, starting with Account number.
            Assert.Contains("groupListPicker list (selected 1):", other[8]);
            Assert.Contains("EntryFieldsListBox list (selected -1):\n  [0] Account number | tip to change", other[8]);
        }

        [Fact]
        public void EditFromAGroupListSavesTheChangesAndMovesTheEntryToAnotherGroup()
        {
            string store = PhoneSession.NewSafe();
            // Edits SampleEntry2 through its edit command in the accounts list. Moving it to group
            // 1 takes it off that list at screens[11].
            string[] screens = PhoneSession.Unlocked(store,
                "select PanoramaControl 3", "tap btnEditGroupsAccounts", "item LoginsListBox 1 edit", "type txtTitle Sample Two",
                "type txtUsername jo", "slide sliderPassworLen 20", "date dpCreationDate 2019-01-02", "select groupListPicker 1",
                "appbar Save", "exit");

            Assert.Contains("txtTitle textbox: \"SampleEntry2\"", screens[5]);
            Assert.Contains("LoginsListBox list (selected -1):\n  [0] SampleEntry1\n", screens[11]);

            // After the restart the entry is on the Wallet pane with its new title, username,
            // slider value and date. It is still a favourite under its new name.
            string[] next = PhoneSession.Unlocked(store, "select PanoramaControl 4", "select Wallet 0", "appbar Edit", "back", "back", "select PanoramaControl 2");
            Assert.Contains("[0] Sample Two", next[3]);
            Assert.Contains("tbTitle text: Sample Two\ntbDescription text: Just another sample\ntbGroupName text: Wallet", next[4]);
            Assert.Contains("[0] Username | jo | [Copy]", next[4]);
            Assert.Contains("sliderPassworLen slider: 20\n", next[5]);
            Assert.Contains("dpCreationDate date: 2019-01-02\n", next[5]);
            Assert.Contains("FavouritesListBox list (selected -1):\n  [0] Sample Two\n", next[8]);
        }

        [Fact]
        public void FieldsAreEditedAndDeletedOnlyAfterConfirmation()
        {
            string store = PhoneSession.NewSafe();
            // Field 0 opens with its old name, Url, and after Set shows the new name and value.
            // answer cancel only replies to the next confirmation, so the first Delete keeps Note
            // and the second removes it.
            string[] screens = PhoneSession.Unlocked(store,
                "select PanoramaControl 3", "select LoginsListBox 0", "appbar Edit", "item EntryFieldsListBox 0 Edit",
                "type txtFieldName Web", "type txtFieldValue http://web.example", "check toggleSwitchIsPasswordGen on", "appbar Set",
                "answer cancel", "item EntryFieldsListBox 2 Delete", "item EntryFieldsListBox 2 Delete", "appbar Save", "exit");

            Assert.Contains("txtFieldName textbox: \"Url\"\n", screens[6]);
            Assert.Contains("[0] Web | http://web.example | [Edit] | [Delete]", screens[10]);
            Assert.Contains("[2] Note | samplenote for you | [Edit] | [Delete]\nappbar: [Save] [Cancel]\nmessage: Delete Field: Do you really want to delete Note? -> Cancel", screens[12]);
            Assert.DoesNotContain("[2] Note", screens[13]);

            // On the entry page the username row moves the edited field to index 1. The
            // password-generation switch set earlier reads on when the field is reopened.
            string[] next = PhoneSession.Unlocked(store, "select AllEntries 0", "appbar Edit", "select EntryFieldsListBox 0");
            Assert.Contains("[1] Web | http://web.example | [Copy]\n  [2] Password | samplepassword | [Copy]\nappbar", next[3]);
            Assert.Contains("toggleSwitchIsPasswordGen switch: on", next[5]);
        }
    }
}
