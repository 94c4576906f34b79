namespace Cryp2pass {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Microsoft.Phone.Shell;
    using Microsoft.Phone.Controls;
    using System.ComponentModel;
    #if WP8
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    #endif //WP8
    
    public partial class ChangePasswordPage : PhoneApplicationPage {
        private ApplicationBarIconButton appBarButtonSave;
        
        private ShaCrypt sc = new ShaCrypt ();
        
        public ChangePasswordPage () {
            InitializeComponent ();
            
            BuildApplicationBar ();
        }
        
        void DataListChanged (object sender, PropertyChangedEventArgs e) {
            App.DataListChanged -= DataListChanged;
            ApplicationBar.IsVisible = true;
        }
        
        void ReactivatedEvent (object sender, PropertyChangedEventArgs e) {
            ApplicationBar.IsVisible = true;
        }
        
        protected override void OnNavigatedTo (NavigationEventArgs e) {
            base.OnNavigatedTo (e);
            
            App.DataListChanged += DataListChanged;
            
            // subscribe again, as we are (will be) deactive when the Popup is open 
            App.ReactivatedEvent += ReactivatedEvent;
            
            if ((!e.IsNavigationInitiator) || App.loginPopup.IsOpen) {
                ApplicationBar.IsVisible = false;
            }
        }
        
        protected override void OnNavigatingFrom (System.Windows.Navigation.NavigatingCancelEventArgs e) {
            base.OnNavigatingFrom (e);
        }
        
        protected override void OnNavigatedFrom (System.Windows.Navigation.NavigationEventArgs e) {
            base.OnNavigatedFrom (e);
            
            // unsubscribe, we are not deactive when the Popup is open 
            App.ReactivatedEvent -= ReactivatedEvent;
            // A left page takes no later data change; OnNavigatedTo subscribes again.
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
            // write to the app vars and close page 
            App.Password = pbPasswordNew.Password;
            App.DatabasePasswordHash = sc.GetHashString (App.Password);
            App.saveDataToFile (App.DatabasePasswordHash);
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

            appBarButtonSave = new ApplicationBarIconButton (new Uri ("/icons/dark/appbar.save.rest.png", UriKind.Relative));
            appBarButtonSave.Text = "Save";
            appBarButtonSave.Click += new EventHandler (save_Click);
            appBarButtonSave.IsEnabled = false;
            ApplicationBar.Buttons.Add (appBarButtonSave);
            
            ApplicationBarIconButton appBarButtonCancel = new ApplicationBarIconButton (new Uri ("/icons/dark/appbar.cancel.rest.png", UriKind.Relative));
            appBarButtonCancel.Text = "Cancel";
            appBarButtonCancel.Click += new EventHandler (cancel_Click);
            ApplicationBar.Buttons.Add (appBarButtonCancel);
        }
        
        void pbPasswordCurrent_PasswordChanged (object sender, RoutedEventArgs e) {
            appBarButtonSave.IsEnabled = ((pbPasswordCurrent.Password == App.Password) && (pbPasswordNew.Password == pbPasswordNewAgain.Password));
        }
    }
}
