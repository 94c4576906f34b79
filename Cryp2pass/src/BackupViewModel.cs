/*
 * Backs up, restores and lists backup sets through a remote backup service whose address comes
 * from the app settings. Each public operation builds its own BackupService, subscribes one of the
 * Srvc…Completed handlers and starts the call. That handler checks the result, updates the item
 * lists or the app's restore flag, and raises one of this class's events. Every event is queued on
 * the UI dispatcher, and each failure caught by a handler shows a message box and raises
 * WithExceptionCompleted. Set names are created as timestamps with underscores, shown with colons,
 * and turned back to underscores before a restore.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using WP7BackupServicePhone;

namespace Cryp2pass
{
    public sealed class BackupViewModel : INotifyPropertyChanged
    {
        public BackupViewModel()
        {
            // Both collections are created once and afterwards only cleared and refilled, so views
            // bound to them keep working. Items holds the listing in service order and SortedItems
            // the same objects newest first.
            Items = new ObservableCollection<BackupItemViewModel>();
            SortedItems = new ObservableCollection<BackupItemViewModel>();
        }

        public ObservableCollection<BackupItemViewModel> Items { get; private set; }
        public ObservableCollection<BackupItemViewModel> SortedItems { get; private set; }

        private string _BackupSet; //BackupSet is path and suffix for backup
        public string BackupSet
        {
            get
            {
                return _BackupSet;
            }
            set
            {
                _BackupSet = value;
                NotifyPropertyChanged("BackupSet");
            }
        }

        private string _IpAndPort; //IpAndPort is address of Service
        public string IpAndPort
        {
            get
            {
                return _IpAndPort;
            }
            set
            {
                _IpAndPort = value;
                NotifyPropertyChanged("IpAndPort");
            }
        }

        public bool IsDataLoaded
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts an asynchronous backup under a new set named by the current local time as
        /// yyyy-MM-dd HH_mm_ss, 19 characters with no colons. The try block only covers building
        /// and starting the service; errors reported later arrive through SrvcBackupCompleted
        /// instead.
        /// </summary>
        public void BackupFiles()
        {
            try
            {
                // Create and initialize a backup service.
                BackupService myBackupSrvc = new BackupService(new BackupServiceConfiguration
                {
                    Application = "Cryp2pass",
                    BackupSet = DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss"),
                    WcfService = "http://"+App.AppSettings.ServerIpAdress+"/C2pBackupService"

                });
                myBackupSrvc.BackupCompleted +=
                new EventHandler(SrvcBackupCompleted);
                // Perform backup.
                myBackupSrvc.PerformBackup();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Backup and Restore Error: Please verify if the Desktop Server is running and if the ip adress is correct." + ex.Message);
            }
        }

        /// <summary>
        /// Takes a set name as shown in the list and turns the colons of its time back into the
        /// underscores of the stored name, so HH:mm:ss becomes HH_mm_ss. An empty name starts
        /// nothing and raises no event.
        /// </summary>
        public void RestoreFiles(string aBackupSet)
        {
            if (aBackupSet.Length > 0)
            {
                string myBackupName = aBackupSet.Replace(":", "_");
                BackupService myBackupSrvc = new BackupService(new BackupServiceConfiguration
                {
                    Application = "Cryp2pass",
                    BackupSet = myBackupName,
                    WcfService = "http://" + App.AppSettings.ServerIpAdress + "/C2pBackupService"

                });
                myBackupSrvc.RestoreCompleted +=
                new EventHandler(SrvcRestoreCompleted);
                // Perform restore.
                myBackupSrvc.PerformRestore();
            }
        }

        /// <summary>
        /// Items is emptied at once so no earlier sets are shown while the request runs.
        /// SrvcGetBackupSetCompleted fills the list later and clears it again before adding.
        /// </summary>
        public void GetBackupFiles()
        {
            Items.Clear();
            // Create and initialize a backup service.
            BackupService myBackupSrvc = new BackupService(new BackupServiceConfiguration
            {
                Application = "Cryp2pass",
                BackupSet = "",
                WcfService = "http://" + App.AppSettings.ServerIpAdress + "/C2pBackupService"

            });
            // Register for the GetBackupSetCompleted event.
            myBackupSrvc.GetBackupSetCompleted += 
            new EventHandler(SrvcGetBackupSetCompleted);

            // Get the backup set.
            myBackupSrvc.PerformGetBackupSet();
        }

        /// <summary>
        /// An error in the completion arguments, or a service that returns no backup set, lands in
        /// the catch. That shows a message and raises WithExceptionCompleted instead of
        /// RestoreCompleted.
        /// </summary>
        void SrvcRestoreCompleted(Object sender, EventArgs e)
        {
            try
            {
                BackupService myBackupSrvc = sender as BackupService;
                // A file that failed to come back is the error of the service's result.
                AsyncCompletedEventArgs result = e as AsyncCompletedEventArgs;
                if (result != null && result.Error != null)
                    throw result.Error;
                if (myBackupSrvc.GetBackupSet() != null)
                {
                    // The flag is set before the event is queued, so RestoreCompleted handlers,
                    // which run later on the dispatcher, already see it.
                    App.backupRestored = true;
                    OnRestoreCompleted(EventArgs.Empty);
                    MessageBox.Show("Restore Completed, Restart the application please.");
                }
                else
                {
                    throw new Exception("Error BackupSet is null!");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Backup and Restore Error: Please verify if the Desktop Server is running and if the ip adress is correct." + ex.Message);
                OnWithExceptionCompleted(EventArgs.Empty);
            }
        }
        /// <summary>
        /// A reported error is wrapped in an exception that already carries the full user message,
        /// so the catch shows it once and raises WithExceptionCompleted. Without an error,
        /// BackupCompleted is raised.
        /// </summary>
        void SrvcBackupCompleted(Object sender, EventArgs e)
        {
            try
            {
                    // A failed set or upload is the error of the service's result.
                    AsyncCompletedEventArgs result = e as AsyncCompletedEventArgs;
                    if (result != null && result.Error != null)
                        throw new Exception("Backup and Restore Error: Please verify if the Desktop Server is running and if the ip adress is correct." + result.Error.Message);
                    OnBackupCompleted(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                OnWithExceptionCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Rebuilds both lists from the folder names the service returns. Each name keeps only its
        /// last 19 characters, the length of the timestamp written by BackupFiles, and its
        /// underscores become colons for display. A name shorter than 19 characters throws in
        /// Substring and lands in the catch, which leaves Items partly filled and raises
        /// WithExceptionCompleted.
        /// </summary>
        void SrvcGetBackupSetCompleted(Object sender, EventArgs e)
        {
            Items.Clear();
            try
            {
                BackupService myBackupSrvc = sender as BackupService;
                foreach (string item in myBackupSrvc.GetBackupSet().Folders)
                {
                    // get last 19 Characters of String and and shorten ending by changing "_" to ":"
                    string myBackupName = item.Substring(item.Length - 19);
                    myBackupName = myBackupName.Replace("_", ":");
                    Items.Add(new BackupItemViewModel() { BackupName = myBackupName });
                }

                // The timestamp begins with the year and pads every field to a fixed width. A
                // descending string order therefore puts the newest set first.
                var sortedItems = from x in Items
                                  orderby x.BackupName descending
                                  select x;
                // put into sorted List
                SortedItems.Clear();
                foreach (BackupItemViewModel myItem in sortedItems)
                    SortedItems.Add(myItem);
                        // The event is raised only after both lists are complete, so a handler can
                        // use SortedItems directly.
                        OnGetBackupSetCompleted(EventArgs.Empty);
                    
            }
            catch (Exception ex)
            {
                MessageBox.Show("Backup and Restore Error: Please verify if the Desktop Server is running and if the ip adress is correct." + ex.Message);
                OnWithExceptionCompleted(EventArgs.Empty);
            }
        }


        /// <summary>
        /// Erstellt Beispieldaten zur Laufzeit.
        /// </summary>
        public void LoadData()
        {
            // Replaces Items with one fixed sample entry and marks the data as loaded. It neither
            // calls the service nor touches SortedItems.
            Items.Clear();
            Items.Add(new BackupItemViewModel() { BackupName = "Cryp2pass20110814" });
            IsDataLoaded = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The delegate is copied to a local first, so the null check and the call use the same
        /// handler list.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Occurs when the list of backup sets
        /// has been retrieved.
        /// </summary>
        public event EventHandler GetBackupSetCompleted;

        /// <summary>
        /// Raises the GetBackupSetCompleted event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>   
        void OnGetBackupSetCompleted(EventArgs e)
        {
            // BeginInvoke queues the raise on the UI dispatcher and returns at once, so
            // subscribers run on the UI thread and may update bound controls.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var handler = GetBackupSetCompleted;
                if (handler != null)
                    handler(this, e);
            });
        }

        /// <summary>
        /// Occurs when the restore operation
        /// is complete.
        /// </summary>
        public event EventHandler RestoreCompleted;

        /// <summary>
        /// Raises the RestoreCompleted event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>   
        void OnRestoreCompleted(EventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var handler = RestoreCompleted;
                if (handler != null)
                    handler(this, e);
            });
        }

        /// <summary>
        /// Occurs when the backup operation
        /// is complete.
        /// </summary>
        public event EventHandler BackupCompleted;

        /// <summary>
        /// Raises the BackupCompleted event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>   
        void OnBackupCompleted(EventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var handler = BackupCompleted;
                if (handler != null)
                    handler(this, e);
            });
        }
        /// <summary>
        /// Occurs when a backup service operation
        /// ended with an error.
        /// </summary>
        public event EventHandler WithExceptionCompleted;

        /// <summary>
        /// Raises the WithExceptionCompleted event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>   
        void OnWithExceptionCompleted(EventArgs e)
        {
            // This is the common failure signal for all three operations, so the event alone does
            // not tell a subscriber which operation failed.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var handler = WithExceptionCompleted;
                if (handler != null)
                    handler(this, e);
            });
        }


    }
}
