/*
 * Covers the entry page: opening an entry from the favourites, copying a field, hiding values
 * until a pinch, and generating a password from a master password. It also covers toggling a
 * favourite and deleting with confirmation, both from the entry page and from the lists. Sessions
 * run on a sample safe, and a second session on the same store checks what was saved.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Cryp2pass.Tests
{
    public class EntryTests
    {
        [Fact]
        public void AFavouriteOpensThroughItsGroupAndHidesValuesUntilPinched()
        {
            // Favourite 0 is SampleEntry2, and its field 3 copies the e-mail value to the
            // clipboard. In edit mode the field list has no username row, so field 1 there is the
            // password that the entry page shows as field 2.
            string[] screens = PhoneSession.Unlocked(PhoneSession.NewSafe(),
                "select PanoramaControl 2", "select FavouritesListBox 0", "item EntryFieldsListBox 3 Copy",
                "appbar Edit", "select EntryFieldsListBox 1", "check toggleSwitchHideValue on", "appbar Set", "appbar Save", "pinch 1.5");

            Assert.Contains("tbTitle text: SampleEntry2\ntbDescription text: Just another sample\ntbGroupName text: accounts", screens[4]);
            Assert.Contains("imageFavourite image: /icons/dark/appbar.favs.rest.png", screens[4]);
            Assert.Contains("[2] Password | anothersamplepassword | [Copy]", screens[4]);
            Assert.Contains("clipboard: sample@samplemailsample.com", screens[5]);
            Assert.Contains("[2] Password | stretch or pinch gesture to show or hide | [Copy]", screens[10]);
            // The pinch screen holds renderings split by the page header: first the fingers-down
            // state, then the value shown during the spread, then hidden again once the gesture
            // ends, since auto-hide starts on.
            string[] pinch = screens[11].Split("=== EntryPivotPage ===");
            Assert.Contains("(fingers down)", pinch[0]);
            Assert.Contains("[2] Password | anothersamplepassword | [Copy]", pinch[1]);
            Assert.Contains("[2] Password | stretch or pinch gesture to show or hide | [Copy]", pinch[2]);
        }

        [Fact]
        public void GenerateDerivesTheSamePasswordCutToTheEntrysLengthAndBurnClears()
        {
            // Pivot 1 is the password generator. The same master password gives the same text
            // twice, another password gives a different text, and Burn clears both the password
            // box and the result.
            string[] screens = PhoneSession.Unlocked(PhoneSession.NewSafe(),
                "select PanoramaControl 3", "select LoginsListBox 1", "select EntryPivot 1", "type pbxMasterPassword master",
                "tap button1", "tap button1", "type pbxMasterPassword other", "tap button1", "tap btnBurn");

            string first = Regex.Match(screens[7], "txtGeneratedPassword textbox: \"(.*)\"").Groups[1].Value;
            // The generated text is eleven characters long, the length this test expects for
            // SampleEntry2.
            Assert.Equal(11, first.Length);
            Assert.Contains("txtGeneratedPassword textbox: \"" + first + "\"", screens[8]);
            Assert.DoesNotContain(first, screens[10]);
            Assert.Contains("pbxMasterPassword password: 0 chars", screens[11]);
            Assert.Contains("txtGeneratedPassword textbox: \"\"", screens[11]);
        }

        [Fact]
        public void FavouriteOnTheEntryPageIsKeptAfterARestart()
        {
            string store = PhoneSession.NewSafe();
            // Marking SampleEntry1 and then unmarking favourite 1, SampleEntry2, leaves one
            // favourite. The exit saves that state, as the second session shows.
            string[] screens = PhoneSession.Unlocked(store,
                "select PanoramaControl 3", "select LoginsListBox 0", "appbar Favourite", "back", "select PanoramaControl 2",
                "select FavouritesListBox 1", "appbar Favourite", "back", "exit");

            Assert.Contains("FavouritesListBox list (selected -1):\n  [0] SampleEntry1\n  [1] SampleEntry2", screens[7]);
            Assert.Contains("FavouritesListBox list (selected -1):\n  [0] SampleEntry1", screens[10]);
            string[] next = PhoneSession.Unlocked(store, "select PanoramaControl 2");
            Assert.EndsWith("FavouritesListBox list (selected -1):\n  [0] SampleEntry1\n", next[3]);
        }

        [Fact]
        public void DeleteOnTheEntryPageAsksFirstAndRemovesTheEntryEverywhere()
        {
            string store = PhoneSession.NewSafe();
            // answer cancel sets the reply to the next confirmation only. The first Delete stays
            // on the entry page; the second removes SampleEntry2 and returns to the list, and the
            // favourites, which held it, end up empty.
            string[] screens = PhoneSession.Unlocked(store,
                "select PanoramaControl 3", "select LoginsListBox 1", "answer cancel", "appbar Delete", "appbar Delete",
                "select PanoramaControl 2", "exit");

            Assert.Contains("message: Delete item: Do you really want to delete SampleEntry2? -> Cancel", screens[6]);
            Assert.Contains("=== EntryPivotPage ===", screens[6]);
            Assert.Contains("LoginsListBox list (selected -1):\n  [0] SampleEntry1\nmessage: Delete item: Do you really want to delete SampleEntry2? -> OK", screens[7]);
            Assert.EndsWith("FavouritesListBox list (selected -1):\n", screens[8]);
            string[] next = PhoneSession.Unlocked(store);
            Assert.Contains("AllEntries list:\n  S\n    [0] SampleEntry1\n", next[2]);
            Assert.DoesNotContain("SampleEntry2", next[2]);
        }

        [Fact]
        public void DeleteFromAGroupListAndTheAllListRemovesTheEntries()
        {
            string store = PhoneSession.NewSafe();
            // Deleting from the accounts list asks the same way. The last entry is then deleted
            // from the all pane, and after the restart both lists are empty.
            string[] screens = PhoneSession.Unlocked(store,
                "select PanoramaControl 3", "answer cancel", "item LoginsListBox 1 delete", "item LoginsListBox 1 delete",
                "select PanoramaControl 2", "select PanoramaControl 1", "item AllEntries 0 delete", "exit");

            Assert.Contains("LoginsListBox list (selected -1):\n  [0] SampleEntry1\n  [1] SampleEntry2\nmessage: Delete Entry: Do you really want to delete SampleEntry2? -> Cancel", screens[5]);
            Assert.Contains("LoginsListBox list (selected -1):\n  [0] SampleEntry1\nmessage: Delete Entry: Do you really want to delete SampleEntry2? -> OK", screens[6]);
            Assert.EndsWith("FavouritesListBox list (selected -1):\n", screens[7]);
            Assert.Contains("AllEntries list:\nmessage: Delete Entry: Do you really want to delete SampleEntry1? -> OK", screens[9]);
            string[] next = PhoneSession.Unlocked(store, "select PanoramaControl 3");
            Assert.EndsWith("AllEntries list:\n", next[2]);
            Assert.EndsWith("LoginsListBox list (selected -1):\n", next[3]);
        }
    }
}
