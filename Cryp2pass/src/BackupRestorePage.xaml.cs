/*
 * Windows Phone page that lists backup sets, creates a backup and restores a chosen set through
 * one shared BackupViewModel, and keeps the server address in App.AppSettings. Each button turns
 * on the indeterminate progress bar and disables the buttons, subscribes a completion handler plus
 * WithExceptionCompleted, then starts the call. Each completion handler detaches its own
 * subscriptions, so repeated clicks do not stack handlers. A finished backup chains into a
 * refresh, and IsBackupCall tells that refresh to announce success. While SyncInAction is true,
 * list selection changes are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace Cryp2pass
{
    public partial class BackupRestorePage : PhoneApplicationPage
    {
        
        /// <summary>
        /// SortedItems of this view model is the list box source, so a list box index maps straight
        /// into it.
        /// </summary>
        private BackupViewModel _backupViewModel;
        /// <summary>
        /// Container now painted with the accent brush, kept so its background can be reset when
        /// another item is selected.
        /// </summary>
        private ListBoxItem _currentSelectedItem;
        /// <summary>
        /// Set true only by BackupCompleted, so the refresh that follows a backup shows a message;
        /// a manual refresh clears it.
        /// </summary>
        private Boolean IsBackupCall = false;

        /// <summary>
        /// True from SetButtonStateSyncInAction until SetButtonStateSyncNotInAction.
        /// </summary>
        private Boolean SyncInAction = false;


        // Constructor
        public BackupRestorePage()
        {
            InitializeComponent();

            _backupViewModel = new BackupViewModel();
            
            backupSetsListBox.ItemsSource = _backupViewModel.SortedItems;

            Loaded += new RoutedEventHandler(LoginListLoaded);
        }

        private void DataListChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The handler detaches itself, so one subscription gives one refresh; OnNavigatedTo
            // adds it again.
            App.DataListChanged -= new System.ComponentModel.PropertyChangedEventHandler(DataListChanged);
            DataToPage();
        }

        // Defer filling the page until it has loaded
        public void LoginListLoaded(object sender, EventArgs e)
        {
            // Queued on the dispatcher so the text box is filled after the Loaded handler returns.
            Dispatcher.BeginInvoke(() => PageLoaded());
        }

        // Show the server address on page load
        private void PageLoaded()
        {
            DataToPage();
        }

        private void DataToPage()
        {
            txtIp.Text = App.AppSettings.ServerIpAdress;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.DataListChanged += new System.ComponentModel.PropertyChangedEventHandler(DataListChanged);

            App.SelectedTemplateIndex = -1;
        }
        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // Saved here as well as in txtIp_LostFocus, so leaving the page stores whatever the
            // box holds.
            App.AppSettings.ServerIpAdress = txtIp.Text;
            
            base.OnNavigatingFrom(e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // A left page takes no later data change; OnNavigatedTo subscribes again.
            App.DataListChanged -= new System.ComponentModel.PropertyChangedEventHandler(DataListChanged);

            // The app's selection indices go into the page State dictionary under App's keys.
            State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
            State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            IsBackupCall = false;
            RefreshBackupSets(sender);
        }

        private void RefreshBackupSets(object sender)
        {
            if (!performanceProgressBar1.IsIndeterminate)
            {
                performanceProgressBar1.IsIndeterminate = true;
            }

            SetButtonStateSyncInAction();
            // These subscriptions are removed by GetBackupSetCompleted or WithExceptionCompleted,
            // whichever fires.
            _backupViewModel.GetBackupSetCompleted += GetBackupSetCompleted;
            _backupViewModel.WithExceptionCompleted += WithExceptionCompleted;

            _backupViewModel.GetBackupFiles();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {

            performanceProgressBar1.IsIndeterminate = true;

            SetButtonStateSyncInAction();

            // -1 means nothing is selected; in that case no restore call is made.
            int index = backupSetsListBox.SelectedIndex;

            if(index!=-1)
            {
                _backupViewModel.RestoreCompleted += RestoreCompleted;
                _backupViewModel.WithExceptionCompleted += WithExceptionCompleted;

                _backupViewModel.RestoreFiles(_backupViewModel.SortedItems[index].BackupName);
            }
        }    

        private void GetBackupSetCompleted(object sender, EventArgs e)
        {
            _backupViewModel.GetBackupSetCompleted -= GetBackupSetCompleted;
            _backupViewModel.WithExceptionCompleted -= WithExceptionCompleted;

            // After a backup, the message appears only if the refreshed list holds at least one
            // set.
            if (IsBackupCall)
            {
                IsBackupCall = false;

                if (_backupViewModel.SortedItems.Count > 0)
                {
                    MessageBox.Show("Backup Completed");
                }
            }

            performanceProgressBar1.IsIndeterminate = false;
            SetButtonStateSyncNotInAction();
        }

        private void RestoreCompleted(object sender, EventArgs e)
        {
            _backupViewModel.RestoreCompleted -= RestoreCompleted;
            _backupViewModel.WithExceptionCompleted -= WithExceptionCompleted;

            performanceProgressBar1.IsIndeterminate = false;
            SetButtonStateSyncNotInAction();
        }

        /// <summary>
        /// Detaches the exception handler and the failed operation's completed handler, so a retry
        /// starts with one subscription again.
        /// </summary>
        private void WithExceptionCompleted(object sender, EventArgs e)
        {
            _backupViewModel.WithExceptionCompleted -= WithExceptionCompleted;
            _backupViewModel.GetBackupSetCompleted -= GetBackupSetCompleted;
            _backupViewModel.RestoreCompleted -= RestoreCompleted;
            // Removing a handler that is not attached has no effect, so this one cleanup serves
            // refresh, restore and backup failures alike.
            _backupViewModel.BackupCompleted -= BackupCompleted;

            performanceProgressBar1.IsIndeterminate = false;
            SetButtonStateSyncNotInAction();
        }

        private void BackupCompleted(object sender, EventArgs e)
        {
            _backupViewModel.BackupCompleted -= BackupCompleted;
            _backupViewModel.WithExceptionCompleted -= WithExceptionCompleted;

            // Buttons stay disabled here; the chained refresh re-enables them in
            // GetBackupSetCompleted.
            IsBackupCall = true;
            RefreshBackupSets(sender);
        }

        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            performanceProgressBar1.IsIndeterminate = true;

            SetButtonStateSyncInAction();

            _backupViewModel.BackupCompleted += BackupCompleted;
            _backupViewModel.WithExceptionCompleted += WithExceptionCompleted;


            _backupViewModel.BackupFiles();            
        }


        private void backupSetsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!SyncInAction)
            {
                // SelectedItem is null when the selection is cleared; ContainerFromItem then gives
                // null and Restore is disabled.
                BackupItemViewModel _currentSelectedFolder = (sender as ListBox).SelectedItem as BackupItemViewModel;

                ListBoxItem newFolderItem = backupSetsListBox.ItemContainerGenerator.ContainerFromItem(_currentSelectedFolder) as ListBoxItem;

                if (newFolderItem != null)
                {
                    newFolderItem.Background = Application.Current.Resources["PhoneAccentBrush"] as SolidColorBrush;
                }

                // The old item is reset to the background brush after the new one is painted.
                if (_currentSelectedItem != null)
                {
                    _currentSelectedItem.Background = Application.Current.Resources["PhoneBackgroundBrush"] as SolidColorBrush;
                }

                _currentSelectedItem = newFolderItem;

                // Restore is enabled only when the selected item has a generated container.
                btnRestore.IsEnabled = (_currentSelectedItem == null) ? false : true;
            }
        }

        private void txtIp_LostFocus(object sender, RoutedEventArgs e)
        {
            App.AppSettings.ServerIpAdress = txtIp.Text;
        }

        private void SetButtonStateSyncInAction()
        {
            SyncInAction = true;

            btnRefresh.IsEnabled = false;
            btnRestore.IsEnabled = false;
            btnBackup.IsEnabled = false;
        }

        private void SetButtonStateSyncNotInAction()
        {
            SyncInAction = false;

            btnRefresh.IsEnabled = true;
            btnBackup.IsEnabled = true;

            // Selection changes made while SyncInAction was true were skipped, so the current
            // selection is read again to set _currentSelectedItem and the Restore button.
            BackupItemViewModel _currentSelectedFolder = backupSetsListBox.SelectedItem as BackupItemViewModel;

            ListBoxItem newFolderItem = backupSetsListBox.ItemContainerGenerator.ContainerFromItem(_currentSelectedFolder) as ListBoxItem;
            _currentSelectedItem = newFolderItem;
            btnRestore.IsEnabled = (_currentSelectedItem == null) ? false : true;            
        }

       


    }
}
