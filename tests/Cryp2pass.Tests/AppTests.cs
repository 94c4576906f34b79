/*
 * Drives whole-app scenarios through PhoneSession: each test gives a list of commands for a
 * session on a sample safe, gets back one rendered screen per step, and checks the text of chosen
 * screens. Unlocked sessions skip the password typing that Run sessions enter by hand. A second
 * session on the same store then checks what the first one saved. The tests cover changing the
 * master password, the auto-hide setting, the about page, deactivation and pages opened by
 * address.
 */
using Xunit;

namespace Cryp2pass.Tests
{
    public class AppTests
    {
        /// <summary>
        /// One-element array whose command swipes the panorama to its menu pane, from which the
        /// MenuListBox selections pick a page.
        /// </summary>
        private static readonly string[] Menu = { "select PanoramaControl 0" };

        [Fact]
        public void ChangePasswordSavesTheSafeUnderTheNewPassword()
        {
            // The store is reused by the later Run session, so that session reads what this one
            // saved.
            string store = PhoneSession.NewSafe();
            string[] screens = PhoneSession.Unlocked(store, Menu[0], "select MenuListBox 0", "type pbPasswordCurrent wrong",
                "type pbPasswordNew better", "type pbPasswordNewAgain better", "type pbPasswordCurrent secret", "type pbPasswordNewAgain bettor",
                "type pbPasswordNewAgain better", "appbar Save", "exit");

            // Save follows both checks. At screens[7] the new passwords match but the current one
            // is still wrong, so Save stays disabled. The right current password enables it at
            // [8], the mismatched repeat disables it at [9], and retyping enables it again at
            // [10].
            Assert.Contains("appbar: [Save (disabled)] [Cancel]", screens[7]);
            Assert.Contains("appbar: [Save] [Cancel]", screens[8]);
            Assert.Contains("appbar: [Save (disabled)] [Cancel]", screens[9]);
            Assert.Contains("appbar: [Save] [Cancel]", screens[10]);

            // Reopening the store shows the save took effect: the old password is refused with a
            // message at next[2], and the new one unlocks both sample entries at next[4].
            string[] next = PhoneSession.Run(store, "type passwordBox1 secret", "tap btnLogin", "type passwordBox1 better", "tap btnLogin");
            Assert.Contains("message: wrong password", next[2]);
            Assert.Contains("[0] SampleEntry1\n    [1] SampleEntry2", next[4]);
        }

        [Fact]
        public void AutoHideOffIsKeptAndKeepsPinchedValuesOpen()
        {
            string store = PhoneSession.NewSafe();
            // Menu entry 4 holds the auto-hide switch. It starts on, and after it is turned off,
            // left and reopened it still reads off at screens[7].
            string[] screens = PhoneSession.Unlocked(store, Menu[0], "select MenuListBox 4", "check toggleSwitchAutoHideValue off",
                "back", "select MenuListBox 4", "exit");
            Assert.Contains("toggleSwitchAutoHideValue switch: on", screens[4]);
            Assert.Contains("toggleSwitchAutoHideValue switch: off", screens[7]);

            // Turns hiding on for the password field, then pinches. Each pinch screen holds
            // several renderings split by the page header, and the last part is the state after
            // the gesture. Because auto-hide is off, a 1.5 spread leaves the value showing, and
            // the 0.5 pinch hides it again.
            string[] next = PhoneSession.Unlocked(store, "select AllEntries 0", "appbar Edit", "select EntryFieldsListBox 1",
                "check toggleSwitchHideValue on", "appbar Set", "appbar Save", "pinch 1.5", "pinch 0.5");
            string[] spread = next[9].Split("=== EntryPivotPage ===");
            Assert.Contains("[2] Password | samplepassword | [Copy]", spread[2]);
            Assert.Contains("[2] Password | stretch or pinch gesture to show or hide | [Copy]", next[10].Split("=== EntryPivotPage ===")[2]);
        }

        [Fact]
        public void AboutShowsTheManifestAndTheTrialAndOpensTheTasks()
        {
            // Menu entry 5 opens the about page at screens[4]. Each later tap launches one phone
            // task, which the screen reports as a task line.
            string[] screens = PhoneSession.Unlocked(PhoneSession.NewSafe(), Menu[0], "select MenuListBox 5",
                "tap btnBuyNow", "tap btnRateApp", "tap button1", "tap hyperlinkButton1", "tap hyperlinkButton2");

            Assert.Contains("ApplicationTitle text: Cryp2pass\n", screens[4]);
            Assert.Contains("textBlock2 text: 1.1.0.0\ntextBlock3 text: Trial Version\ntextBlock4 text: A password safe", screens[4]);
            Assert.Contains("textBlock5 text: © 2011 Cryp2pass developers", screens[4]);
            Assert.Contains("textBlock9 text: Cryp2pass developers\ntextBlock10 text: Publisher\ntextBlock11 text: Cryp2pass\n", screens[4]);
            Assert.Contains("task: store details page", screens[5]);
            Assert.Contains("task: store review page", screens[6]);
            Assert.Contains("task: e-mail to feedback@mail.example: feedback", screens[7]);
            Assert.Contains("task: browser: http://silverlight.codeplex.com/", screens[8]);
            Assert.Contains("task: browser: http://appblog.example/", screens[9]);
        }

        [Fact]
        public void DeactivationSavesAndActivationAsksAgainOnTheSamePage()
        {
            string store = PhoneSession.NewSafe();
            // The favourite set at screens[5] is never followed by an exit, so deactivation alone
            // must persist it, as the second session shows.
            string[] screens = PhoneSession.Unlocked(store, "select PanoramaControl 3", "select LoginsListBox 0", "appbar Favourite",
                "deactivate", "activate", "type passwordBox1 secret", "tap btnLogin", "deactivate");

            // On activation the login popup covers the page that was open. After the login at
            // screens[9], the same entry page returns with its pivot, title and app bar.
            Assert.Contains("=== popup LoginPage over EntryPivotPage ===", screens[7]);
            Assert.Contains("=== EntryPivotPage ===\nEntryPivot pivot: *entry* | password", screens[9]);
            Assert.Contains("tbTitle text: SampleEntry1", screens[9]);
            Assert.Contains("appbar: [Edit] [Delete] [Favourite]", screens[9]);

            string[] next = PhoneSession.Unlocked(store, "select PanoramaControl 2");
            Assert.Contains("FavouritesListBox list (selected -1):\n  [0] SampleEntry1\n  [1] SampleEntry2", next[3]);
        }

        [Fact]
        public void PagesOpenedByAddress()
        {
            string store = PhoneSession.NewSafe();
            // Pages are reached by address. The details page takes the entry index from its query
            // string, and its encrypt and decrypt buttons work on txtLoginPassword using the
            // password in pbMasterPassword.
            string[] screens = PhoneSession.Unlocked(store, "navigate /MainPage.xaml", "back",
                "navigate /DetailsPage.xaml?selectedItem=1", "type pbMasterPassword master", "tap btnEncrypt", "tap btnEncrypt", "tap btnDecrypt",
                "type txtLoginPassword " + OldText, "type pbMasterPassword wrong", "tap btnDecrypt", "type pbMasterPassword master", "tap btnDecrypt",
                "back", "navigate /GroupSelectPage.xaml");

            Assert.Contains("=== MainPage ===", screens[3]);
            Assert.Contains("AllEntries list:\n  S\n    [0] SampleEntry1\n    [1] SampleEntry2", screens[3]);
            Assert.Contains("txtUsername text: SampleUser", screens[5]);
            // Encrypting yields a base64-style text of at least twenty characters, and a second
            // tap gives a different text.
            Assert.Matches("txtLoginPassword textbox: \"[A-Za-z0-9+/=]{20,}\"", screens[7]);
            Assert.NotEqual(Text(screens[7]), Text(screens[8]));
            Assert.Contains("txtLoginPassword textbox: \"\"", screens[9]);
            Assert.DoesNotContain("message:", screens[9]);
            // OldText still needs the right password. With a wrong one the box keeps the text and
            // a message appears; with the right one it decrypts to abc.
            Assert.Contains("txtLoginPassword textbox: \"" + OldText + "\"\n", screens[12]);
            Assert.Contains("message: wrong password", screens[12]);
            Assert.Contains("txtLoginPassword textbox: \"abc\"", screens[14]);
            Assert.Contains("=== PanoramaListPage ===", screens[16]);

            // Opened while the login popup is still up, the pages get their app bars after the login.
            string[] early = PhoneSession.Run(store, "navigate /GroupNewPage.xaml", "navigate /FieldEditPage.xaml",
                "navigate /ChangePasswordPage.xaml", "type passwordBox1 secret", "tap btnLogin");
            // None of the three pages raises a message before the login, and early[5] shows the
            // last page opened.
            Assert.DoesNotContain("message:", string.Concat(early));
            Assert.Contains("=== ChangePasswordPage ===", early[5]);
            Assert.Contains("appbar: [Save (disabled)] [Cancel]", early[5]);
        }

        // "abc" encrypted with the password "master" and the IV that all texts once shared.
        private const string OldText = "EAAAAEAxQjJjM0Q0ZTVGNmc3SDhyZL9pJsqZE1Zslrgns/jg";

        /// <summary>
        /// Returns everything after the txtLoginPassword label up to the end of the line, quotes
        /// included, or an empty string when no such line exists, so two screens can be compared by
        /// their text.
        /// </summary>
        private static string Text(string screen)
        {
            return System.Text.RegularExpressions.Regex.Match(screen, "txtLoginPassword textbox: (.*)").Groups[1].Value;
        }
    }
}
