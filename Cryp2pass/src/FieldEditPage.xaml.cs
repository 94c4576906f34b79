namespace Cryp2pass {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using System.ComponentModel;
    using Microsoft.Phone.Shell;
    #if WP8
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    #endif //WP8
    
    public partial class FieldEditPage : PhoneApplicationPage {
        private int editKindId;
        
        public FieldEditPage () {
            InitializeComponent ();
            // A bar from the start, for OnNavigatedTo to hide while the login popup is open.
            BuildApplicationBar ();
            
            Loaded += new RoutedEventHandler (AllLoaded);
        }
        
        void DataListChanged (object sender, PropertyChangedEventArgs e) {
            App.DataListChanged -= DataListChanged;
            DataToPage ();
            BuildApplicationBar ();
            ApplicationBar.IsVisible = true;
        }
        
        void ReactivatedEvent (object sender, PropertyChangedEventArgs e) {
            ApplicationBar.IsVisible = true;
        }
        
        public void AllLoaded (object sender, System.EventArgs e) {
            this.Dispatcher.BeginInvoke (PageLoaded);
        }
        
        void PageLoaded () {
            if (App.DataIsLoaded) {
                DataToPage ();
                BuildApplicationBar ();
            }
        }
        
        private void DataToPage () {
            if ((editKindId == App.FIELD_EDIT) && (App.SelectedFieldIndex != -1)) {
                EntryField editField = App.ViewModel.EditEntryFields.itemList [App.SelectedFieldIndex];
                txtFieldName.Text = editField.FieldName;
                txtFieldValue.Text = editField.FieldValue;
                toggleSwitchIsPasswordGen.IsChecked = editField.IsPasswordGenField;
                toggleSwitchHideValue.IsChecked = editField.HideValue;
            }
        }
        
        protected override void OnNavigatedTo (NavigationEventArgs e) {
            base.OnNavigatedTo (e);
            
            App.DataListChanged += DataListChanged;
            
            // subscribe again, as we are (will be) deactive when the Popup is open 
            App.ReactivatedEvent += ReactivatedEvent;
            
            if ((!e.IsNavigationInitiator) || App.loginPopup.IsOpen) {
                ApplicationBar.IsVisible = false;
            }
            
            string editKind = "";
            if (NavigationContext.QueryString.TryGetValue ("editKind", out editKind)) {
                editKindId = int.Parse (editKind);
            }
            if (App.IsSaveFieldEventNull ()) {
                if (NavigationService.CanGoBack) {
                    NavigationService.GoBack ();
                } else {
                    NavigationService.Navigate (new Uri ("/PanoramaListPage.xaml", UriKind.Relative));
                }
            }
        }
        
        protected override void OnNavigatedFrom (System.Windows.Navigation.NavigationEventArgs e) {
            base.OnNavigatedFrom (e);
            // unsubscribe, we are not deactive when the Popup is open 
            App.ReactivatedEvent -= ReactivatedEvent;
            // a left page must not refill from a later reload of the data
            App.DataListChanged -= DataListChanged;
            
            State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
            State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;
        }
        
        private void cancel_Click (object sender, EventArgs e) {
            if (NavigationService.CanGoBack) {
                NavigationService.GoBack ();
            } else {
                NavigationService.Navigate (new Uri ("/PanoramaListPage.xaml", UriKind.Relative));
            }
        }
        
        private void save_Click (object sender, EventArgs e) {
            // save to Entry Fields
            if (txtFieldName.Text.Length > 0) {
                App.NotifySaveFieldEvent (txtFieldName.Text, txtFieldValue.Text, toggleSwitchIsPasswordGen.IsChecked.Value, toggleSwitchHideValue.IsChecked.Value);
            }
            if (NavigationService.CanGoBack) {
                NavigationService.GoBack ();
            } else {
                NavigationService.Navigate (new Uri ("/PanoramaListPage.xaml", UriKind.Relative));
            }
        }
        
        private void BuildApplicationBar () {
            // Built even while the login popup is open, hidden until the login shows it.
            ApplicationBar = new ApplicationBar ();
            ApplicationBar.IsVisible = !App.loginPopup.IsOpen;
            ApplicationBar.IsMenuEnabled = true;
            
            ApplicationBarIconButton appBarButtonCheck = new ApplicationBarIconButton (new Uri ("/icons/dark/appbar.check.rest.png", UriKind.Relative));
            appBarButtonCheck.Text = "Set";
            appBarButtonCheck.Click += new EventHandler (save_Click);
            ApplicationBar.Buttons.Add (appBarButtonCheck);
            
            ApplicationBarIconButton appBarButtonCancel = new ApplicationBarIconButton (new Uri ("/icons/dark/appbar.cancel.rest.png", UriKind.Relative));
            appBarButtonCancel.Text = "Cancel";
            appBarButtonCancel.Click += new EventHandler (cancel_Click);
            ApplicationBar.Buttons.Add (appBarButtonCancel);
        }

        private void txtFieldName_GotFocus (object sender, RoutedEventArgs e) {
            txtFieldName.SelectAll ();
        }
        
        private void txtFieldValue_GotFocus (object sender, RoutedEventArgs e) {
            txtFieldValue.SelectAll ();
        }
    }
}
