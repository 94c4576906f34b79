/*
 * Backs up the application's isolated storage to a WCF service and restores it from there. Each
 * public Perform method queues a thread-pool worker that calls the generated asynchronous client
 * and then blocks on one AutoResetEvent until the matching completed handler signals it. The
 * handlers record the first error in _error, or the fetched set in _backupset. The worker then
 * raises its public event through the UI dispatcher, with an AsyncCompletedEventArgs carrying that
 * error. Backup walks the store recursively and uploads each file whole; restore fetches the set's
 * folder and file lists, creates missing folders, then downloads each file. Because the wait
 * handle, _error, _backupset and _isoStorTemp are shared, only one operation should run at a time.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using WP7BackupServicePhone.Service;
using System.Windows;
using System.ServiceModel;

namespace WP7BackupServicePhone
{
    /// <summary>
    /// Application and BackupSet are sent with every service call to name the set; WcfService is
    /// the endpoint address handed to the client constructor.
    /// </summary>
    public class BackupServiceConfiguration
    {
        public string Application;
        public string BackupSet;
        public string WcfService;
    }

    public class BackupService
    {
        private readonly BackupServiceConfiguration _configuration;
        private readonly BackupServiceClient _wcfClient;
        /// <summary>
        /// Starts unsignalled, so each WaitOne blocks until a completed handler calls Set; being
        /// auto-reset, one Set releases exactly one wait and rearms the event.
        /// </summary>
        private readonly AutoResetEvent _autoResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// The stream of the file currently being uploaded, opened by UploadBytes and closed by
        /// UploadBytesCompleted.
        /// </summary>
        private IsolatedStorageFileStream _isoStorTemp;
        /// <summary>
        /// The first failed call of the running operation; its completed event carries it as the
        /// Error of an AsyncCompletedEventArgs.
        /// </summary>
        private Exception _error;

        public BackupService(BackupServiceConfiguration configuration)
        {
            _configuration = configuration;
            // The first argument names the endpoint configuration; the second replaces its
            // address.
            _wcfClient = new BackupServiceClient("BasicHttpBinding_IBackupService", _configuration.WcfService);

            // The upload and download handlers are attached once here, while the echo, info and
            // init handlers are attached on each call.
            _wcfClient.UploadBytesCompleted += UploadBytesCompleted;
            _wcfClient.DownloadStreamCompleted += DownloadStreamCompleted;
        }

        public event EventHandler BackupCompleted;
        private void OnBackupCompleted(EventArgs e)
        {
            // BeginInvoke queues the raise on the UI thread, so subscribers may touch UI, and the
            // worker does not wait for them.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var eh = BackupCompleted;
                if (eh != null)
                    eh(this, e);
            });
        }

        public event EventHandler RestoreCompleted;
        private void OnRestoreCompleted(EventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var eh = RestoreCompleted;
                if (eh != null)
                {
                    eh(this, e);
                }
            });
        }

        public event EventHandler OperationCompleted;
        private void OnOperationCompleted(EventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var eh = OperationCompleted;
                if (eh != null)
                {
                    eh(this, e);
                }
            });
        }

        public event EventHandler GetBackupSetCompleted;
        private void OnGetBackupSetCompleted(EventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var eh = GetBackupSetCompleted;
                if (eh != null)
                {
                    eh(this, e);
                }
            });
        }

        public void EchoTest()
        {
            _error = null;
            ThreadPool.QueueUserWorkItem(o =>
            {
                // Removing before adding keeps a single subscription however often this runs; two
                // would call Set twice for one reply and leave the event signalled, letting a
                // later wait pass early.
                _wcfClient.EchoCompleted -= WcfClientEchoCompleted;
                _wcfClient.EchoCompleted += WcfClientEchoCompleted;
                _wcfClient.EchoAsync("Test");
                _autoResetEvent.WaitOne();
                OnOperationCompleted(new AsyncCompletedEventArgs(_error, false, null));
            });
        }

        private void WcfClientEchoCompleted(object sender, EchoCompletedEventArgs e)
        {
            // Result throws when the call failed, so it is read only on success.
            if (e.Error == null) Debug.WriteLine(e.Result); else _error = e.Error;
            _autoResetEvent.Set();
        }

        public void PerformRestore()
        {
            // Cleared so that a failed lookup leaves it null, which makes both restore steps below
            // do nothing.
            _backupset = null;
            _error = null;
            ThreadPool.QueueUserWorkItem(o =>
            {
                _wcfClient.GetBackupSetInfoCompleted -= WcfClientGetBackupSetInfoCompleted;
                _wcfClient.GetBackupSetInfoCompleted += WcfClientGetBackupSetInfoCompleted;
                _wcfClient.GetBackupSetInfoAsync(_configuration.Application, _configuration.BackupSet);
                _autoResetEvent.WaitOne();
                Debug.WriteLine(_backupset);
                // Folders are created before any download, so files that belong in subfolders have
                // a directory to be written into.
                RestoreDirectoryStructure();
                RestoreFiles();
                OnRestoreCompleted(new AsyncCompletedEventArgs(_error, false, null));
            });
        }

        public void PerformGetBackupSet()
        {
            _backupset = null;
            ThreadPool.QueueUserWorkItem(o =>
            {
                _wcfClient.GetBackupSetInfoCompleted -= WcfClientGetBackupSetInfoCompleted;
                _wcfClient.GetBackupSetInfoCompleted += WcfClientGetBackupSetInfoCompleted;
                _wcfClient.GetBackupSetInfoAsync(_configuration.Application, _configuration.BackupSet);
                _autoResetEvent.WaitOne();
                Debug.WriteLine(_backupset);
                // Subscribers read the result through GetBackupSet; null there means the lookup
                // failed.
                OnGetBackupSetCompleted(EventArgs.Empty);
            });
        }

        private void RestoreFiles()
        {
            if (_backupset != null)
            {
                foreach (var file in _backupset.Files)
                {
                    // The file name serves both as the server-side Name and as the user state that
                    // DownloadStreamCompleted uses as the local path, so each file returns to the
                    // relative path it was uploaded from.
                    _wcfClient.DownloadStreamAsync(
                       new FileDownloadInfo
                       {
                           Application = _configuration.Application,
                           Set = _configuration.BackupSet,
                           Name = file,
                       }, file);
                    // Downloads run one at a time; the next starts only after the handler has
                    // written this file.
                    _autoResetEvent.WaitOne();
                }
            }
        }

        private void DownloadStreamCompleted(object sender, DownloadStreamCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                // The received bytes are copied in 4096-byte chunks, and FileMode.Create replaces
                // any existing file at that path.
                var destination = e.UserState.ToString();

                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (Stream input = new MemoryStream(e.Result))
                    {
                        using (var isoStoreOutput = new IsolatedStorageFileStream(destination, FileMode.Create, store))
                        {
                            byte[] buffer = new byte[4096];
                            int bytesRead;
                            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                isoStoreOutput.Write(buffer, 0, bytesRead);
                            }
                        }
                    }
                }
            }
            else if (_error == null)
            {
                _error = e.Error;
            }
            // Reached on success and on error alike, so RestoreFiles always moves on to the next
            // file; a failed file is reported by RestoreCompleted.
            _autoResetEvent.Set();
        }

        private void RestoreDirectoryStructure()
        {
            if (_backupset != null)
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Folders that already exist are skipped; the filter runs lazily while the
                    // store is still open.
                    foreach (var folder in _backupset.Folders.Where(folder => !store.DirectoryExists(folder)))
                    {
                        store.CreateDirectory(folder);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the most recently fetched set, which is null before any fetch, while a fetch is
        /// clearing it, or after a failed lookup.
        /// </summary>
        public BackupSet GetBackupSet()
        {
            return _backupset;
        }

        private BackupSet _backupset;

        private void WcfClientGetBackupSetInfoCompleted(object sender, GetBackupSetInfoCompletedEventArgs e)
        {
            // On failure _backupset keeps the null its caller set, and _error is left unchanged.
            if (e.Error == null) _backupset = e.Result;
            _autoResetEvent.Set();
        }

        public void PerformBackup()
        {
            _error = null;
            ThreadPool.QueueUserWorkItem(o =>
            {
                _wcfClient.InitBackupSetCompleted -= InitBackupSetCompleted;
                _wcfClient.InitBackupSetCompleted += InitBackupSetCompleted;
                _wcfClient.InitBackupSetAsync(_configuration.Application, _configuration.BackupSet);
                // Uploading begins only after the set is initialised, and not at all when that
                // failed.
                _autoResetEvent.WaitOne();

                if (_error == null)
                {
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // An empty root makes the pattern "*", which lists the top level of the
                        // store.
                        var rootPath = string.Empty;
                        UploadFiles(store, rootPath, true);
                    }
                }
                OnBackupCompleted(new AsyncCompletedEventArgs(_error, false, null));
            });
        }

        private void InitBackupSetCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // PerformBackup cleared _error beforehand, so this assignment sets it only when
            // initialisation fails.
            _error = e.Error;
            _autoResetEvent.Set();
        }

        /// <summary>
        /// Uploads the files of rootPath first, then recurses depth-first into each subdirectory,
        /// building paths relative to the store root; for example, file a.txt in folder Data is
        /// listed through the pattern "Data\*" and uploaded under the name "Data\a.txt".
        /// </summary>
        private void UploadFiles(IsolatedStorageFile store, string rootPath, bool recursive)
        {
            string[] fileNames = store.GetFileNames(Path.Combine(rootPath, "*"));
            foreach (string filename in fileNames)
            {
                UploadBytes(store, Path.Combine(rootPath, filename));
            }
            if (!recursive) return;

            string[] directoryNames = store.GetDirectoryNames(Path.Combine(rootPath, "*"));
            foreach (string dirName in directoryNames)
            {
                string path = Path.Combine(rootPath, dirName);
                UploadFiles(store, path, true);
            }
        }

        private void UploadBytes(IsolatedStorageFile store, string filename)
        {
            // The whole file is read into memory before sending. The stream is kept in a field
            // because the completion handler closes it.
            _isoStorTemp = new IsolatedStorageFileStream(
            filename, FileMode.Open, store);
            var request = new FileUploadInfo();
            request.Application = _configuration.Application;
            request.Set = _configuration.BackupSet;
            request.Name = filename;
            request.Bytes = ReadAll(_isoStorTemp);
            _wcfClient.UploadBytesAsync(request, filename);
            _autoResetEvent.WaitOne();
        }

        private void UploadBytesCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The stream is closed whatever the outcome, before the worker is released; the first
            // failed upload is reported by BackupCompleted.
            _isoStorTemp.Close();
            // Only the first failure is kept, and the remaining files are still uploaded.
            if (_error == null) _error = e.Error;
            _autoResetEvent.Set();
        }

        /// <summary>
        /// Reads in 16 KB chunks until Read returns 0, so it does not depend on the stream
        /// reporting its length.
        /// </summary>
        private static byte[] ReadAll(Stream input)
        {
            byte[] buffer = new byte[16384];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
    }
}
