/*
 * Drives the phone host in its own process through PhoneSession and checks the screen text it
 * prints. In each returned array, index 0 is the start screen and index n is the screen after the
 * nth command. The first test covers a first start on an empty store, including the password
 * confirmation and the sample safe. The second test covers unlocking an existing safe.
 */
using Xunit;

namespace Cryp2pass.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartAsksTwiceAndCreatesTheSampleSafe()
        {
            string store = PhoneSession.NewStore();
            string[] screens = PhoneSession.Run(store,
                "type passwordBox1 secret", "type pbPasswordAgain secreT", "type pbPasswordAgain secret",
                "tap btnLogin", "select PanoramaControl 2", "select PanoramaControl 3", "exit");

            // The start screen of an empty store shows the confirmation field, and it is still
            // empty.
            Assert.Contains("pbPasswordAgain password: 0 chars", screens[0]);
            // Login stays disabled after only the first field is filled and after a mismatched
            // confirmation. It becomes enabled only once both fields match.
            Assert.Contains("btnLogin [Login] (disabled)", screens[1]);
            Assert.Contains("btnLogin [Login] (disabled)", screens[2]);
            Assert.DoesNotContain("btnLogin [Login] (disabled)", screens[3]);
            Assert.Contains("=== PanoramaListPage ===", screens[4]);
            Assert.Contains("[0] SampleEntry1\n    [1] SampleEntry2", screens[4]);
            Assert.Contains("FavouritesListBox list (selected -1):\n  [0] SampleEntry2", screens[5]);
            Assert.Contains("LoginsListBox list (selected -1):\n  [0] SampleEntry1\n  [1] SampleEntry2", screens[6]);

            // A second run on the same store shows no confirmation field, which proves the first
            // run saved a safe. Here next[2] is the screen after the tap.
            string[] next = PhoneSession.Run(store, "type passwordBox1 secret", "tap btnLogin");
            Assert.DoesNotContain("pbPasswordAgain", next[0]);
            Assert.Contains("[0] SampleEntry1\n    [1] SampleEntry2", next[2]);
        }

        [Fact]
        public void UnlockRefusesAWrongPasswordAndOpensWithTheRightOne()
        {
            string store = PhoneSession.NewSafe();

            string[] screens = PhoneSession.Run(store, "type passwordBox1 guess", "tap btnLogin", "type passwordBox1 secret", "tap btnLogin");

            // Index 2 is the screen after the wrong password is tapped in. The login page stays up
            // as a popup over the list page.
            Assert.Contains("message: wrong password", screens[2]);
            Assert.Contains("=== popup LoginPage over PanoramaListPage ===", screens[2]);
            Assert.Contains("=== PanoramaListPage ===", screens[4]);
            Assert.Contains("AllEntries list:\n  S\n    [0] SampleEntry1", screens[4]);
        }
    }
}
