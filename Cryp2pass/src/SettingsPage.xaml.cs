/*
 * Shows the auto-hide setting for hidden field values in a toggle switch and copies the switch
 * back into App.AppSettings whenever the page is being left. EntryPivotPage reads that setting
 * when a pinch ends.
 */
using System;
using System.ComponentModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Cryp2pass
{
    public partial class SettingsPage : PhoneApplicationPage
    {
        // Konstruktor
        public SettingsPage()
        {
            InitializeComponent();
            Loaded += new System.Windows.RoutedEventHandler(LoginListLoaded);
        }

        private void DataListChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unsubscribes itself, so one data change refreshes the toggle once per visit.
            App.DataListChanged -= DataListChanged;
            DataToPage();
        }

        public void LoginListLoaded(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(PageLoaded);
        }

        private void PageLoaded()
        {
            this.DataToPage();
        }

        private void DataToPage()
        {
            this.toggleSwitchAutoHideValue.IsChecked = App.AppSettings.AutoHideFieldValue;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.DataListChanged += new PropertyChangedEventHandler(DataListChanged);
            // Indicate new entry
            App.SelectedTemplateIndex = -1;
        }

        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // The switch is copied back only as the page is left, not on each toggle.
            App.AppSettings.AutoHideFieldValue = this.toggleSwitchAutoHideValue.IsChecked.Value;

            base.OnNavigatingFrom(e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // A left page takes no later data change; OnNavigatedTo subscribes again.
            App.DataListChanged -= DataListChanged;

            this.State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
            this.State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;

        }
    }
}
