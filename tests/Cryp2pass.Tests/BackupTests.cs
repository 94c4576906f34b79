/*
 * Exercises the backup page against a running backup server process, and calls the phone-side
 * BackupService directly. The round-trip test backs up, changes the safe, restores, and checks
 * that the changes are undone. Another test points the page at a port with no server. The echo
 * test calls the service and waits for its completion event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using WP7BackupServicePhone;
using Xunit;

namespace Cryp2pass.Tests
{
    public class BackupTests
    {
        /// <summary>
        /// Login types the password for a Run session; OpenBackupPage then opens the backup page
        /// from the menu.
        /// </summary>
        private static readonly string[] Login = { "type passwordBox1 secret", "tap btnLogin" };
        private static readonly string[] OpenBackupPage = { "select PanoramaControl 0", "select MenuListBox 3" };

        [Fact]
        public void BackupThenRestoreBringsTheSafeBack()
        {
            using (BackupServerProcess server = new BackupServerProcess())
            {
                string store = PhoneSession.NewSafe();

                string[] backup = PhoneSession.Run(store, Login[0], Login[1], OpenBackupPage[0], OpenBackupPage[1],
                    "type txtIp 127.0.0.1:" + server.Port, "tap btnBackup", "wait 3", "back", "select PanoramaControl 1", "item AllEntries 0 delete", "exit");
                // Once the wait finishes, the backup set appears as a timestamp. Deleting
                // SampleEntry1 afterwards gives the restore something to undo.
                Assert.Contains("message: Backup Completed", backup[7]);
                Assert.Matches(@"backupSetsListBox list \(selected -1\):\n  \[0\] \d{4}-\d\d-\d\d \d\d:\d\d:\d\d\n", backup[7]);
                Assert.Contains("AllEntries list:\n  S\n    [0] SampleEntry2", backup[10]);

                // This session also marks SampleEntry1 as a favourite after the backup, so the
                // restored safe must drop that mark too. The address typed before is still in
                // txtIp at restore[8].
                string[] restore = PhoneSession.Run(store, Login[0], Login[1], "select PanoramaControl 3", "select LoginsListBox 0",
                    "appbar Favourite", "back", OpenBackupPage[0], OpenBackupPage[1],
                    "tap btnRefresh", "wait 3", "select backupSetsListBox 0", "tap btnRestore", "wait 3", "exit");
                Assert.Contains("txtIp textbox: \"127.0.0.1:" + server.Port + "\"", restore[8]);
                Assert.Contains("message: Restore Completed", restore[13]);

                // A fresh login shows both entries again and only SampleEntry2 among the
                // favourites, matching the safe as it was backed up.
                string[] next = PhoneSession.Run(store, Login[0], Login[1], "select PanoramaControl 2");
                Assert.Contains("[0] SampleEntry1\n    [1] SampleEntry2", next[2]);
                Assert.EndsWith("FavouritesListBox list (selected -1):\n  [0] SampleEntry2\n", next[3]);
            }
        }

        [Fact]
        public void BackupWithoutAServerSaysSoAndGivesTheButtonsBack()
        {
            // NewStore has no safe yet, so the first login types the password twice. FreePort
            // gives a port with nothing listening, and the page must report the server error
            // without a null-reference text and show both buttons plain again.
            string store = PhoneSession.NewStore();
            string[] screens = PhoneSession.Run(store, "type passwordBox1 secret", "type pbPasswordAgain secret", "tap btnLogin",
                OpenBackupPage[0], OpenBackupPage[1], "type txtIp 127.0.0.1:" + BackupServerProcess.FreePort(), "tap btnBackup", "wait 3");

            Assert.Contains("message: Backup and Restore Error: Please verify if the Desktop Server is running", screens[8]);
            Assert.DoesNotContain("Object reference", screens[8]);
            Assert.Contains("btnBackup [Backup]\n", screens[8]);
            Assert.Contains("btnRefresh [Refresh]\n", screens[8]);
        }

        [Fact]
        public void EchoTestAnswersThroughOperationCompleted()
        {
            // The server is disposed right after the first echo. A second echo to an unused port
            // must still raise the event, this time with an error in its args.
            using (BackupServerProcess server = new BackupServerProcess())
                Assert.Null(Echo(server.Port).Error);

            Assert.NotNull(Echo(BackupServerProcess.FreePort()).Error);
        }

        /// <summary>
        /// Builds a BackupService aimed at the given loopback port and records the args of
        /// OperationCompleted. It then pumps the dispatcher until those args arrive or ten seconds
        /// pass. The final assert makes a missing event fail the test rather than return null.
        /// </summary>
        private static AsyncCompletedEventArgs Echo(int port)
        {
            BackupService service = new BackupService(new BackupServiceConfiguration
            {
                Application = "Cryp2pass",
                BackupSet = "",
                WcfService = "http://127.0.0.1:" + port + "/C2pBackupService"
            });
            AsyncCompletedEventArgs completed = null;
            service.OperationCompleted += (sender, e) => completed = (AsyncCompletedEventArgs)e;

            service.EchoTest();
            DateTime until = DateTime.Now.AddSeconds(10);
            while (completed == null && DateTime.Now < until)
                Deployment.Current.Dispatcher.Pump();

            Assert.NotNull(completed);
            return completed;
        }
    }
}
