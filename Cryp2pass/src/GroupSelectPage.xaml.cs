/*
 * Shows the group list from the app's view model and lets the user pick one group. A pick copies
 * that group's template fields into the view model's shared edit fields, leaves the page and
 * raises the app's select-group event with the index as text. The list fills only once
 * App.DataIsLoaded is true: either on page load or, failing that, when App's data-list change
 * fires. Handlers on App's static events are added in OnNavigatedTo and removed on leaving. If
 * App.IsSelectGroupEventNull() is true on arrival, the page leaves at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Device.Location;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Tasks;
using System.ComponentModel;
using System.Security.Cryptography;

namespace Cryp2pass
{
    public partial class GroupSelectPage : PhoneApplicationPage
    {
        // Constructor
        public GroupSelectPage()
        {
            InitializeComponent();

            TiltEffect.TiltableItems.Add(typeof(ListBoxItem));

            Loaded += new RoutedEventHandler(LoginListLoaded);
        }

        private void DataListChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler removes itself, so only the first change after arrival refills the page
            // until OnNavigatedTo adds it again.
            App.DataListChanged -= new PropertyChangedEventHandler(DataListChanged);
            DataToPage();
            // Shows the bar that OnNavigatedTo hid while the data was not ready.
            ApplicationBar.IsVisible = true;
        }

        private void ReactivatedEvent(object sender, PropertyChangedEventArgs e)
        {
            ApplicationBar.IsVisible = true;
        }

        public void LoginListLoaded(object sender, EventArgs e)
        {
            // Queued on the dispatcher, so DataToPage runs after the Loaded event handling
            // returns.
            Dispatcher.BeginInvoke(PageLoaded);
        }

        private void PageLoaded()
        {
            DataToPage();
        }

        private void DataToPage()
        {
            // If the data is not loaded yet, the list stays empty and DataListChanged fills it
            // later.
            if (App.DataIsLoaded == true)
            {
                GroupsListBox.ItemsSource = App.ViewModel.ListContainer.itemList;

                BuildApplicationBar();
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            App.DataListChanged += new PropertyChangedEventHandler(DataListChanged);
            App.ReactivatedEvent += new PropertyChangedEventHandler(ReactivatedEvent);

            // Hidden when this page did not start the navigation, or while the login popup covers
            // the page; ReactivatedEvent or DataListChanged shows it again.
            if (e.IsNavigationInitiator == false || App.loginPopup.IsOpen == true)
            {
                ApplicationBar.IsVisible = false;
            }

            // -1 marks that no template is selected; TemplateEditPage treats -1 as a new template.
            App.SelectedTemplateIndex = -1;

            // The page is left at once when App.IsSelectGroupEventNull() is true, so the pick
            // would have no receiver.
            if (App.IsSelectGroupEventNull())
            {
                if (NavigationService.CanGoBack == true)
                {
                    NavigationService.GoBack();
                }
                else
                {
                    NavigationService.Navigate(new Uri("/PanoramaListPage.xaml", UriKind.Relative));
                }
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.ReactivatedEvent -= new PropertyChangedEventHandler(ReactivatedEvent);
            // A left page takes no later data change; OnNavigatedTo subscribes again.
            App.DataListChanged -= new PropertyChangedEventHandler(DataListChanged);

            // Page State keeps these indexes if the app is tombstoned.
            State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
            State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;
        }

        private void GroupsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedIndex back to -1 below raises this handler again, and this check
            // turns that second call into a no-op.
            if (GroupsListBox.SelectedIndex != -1)
            {
                App.SelectedGroupIndex = GroupsListBox.SelectedIndex;

                App.ViewModel.EditEntryFields.assign(App.ViewModel.ListContainer.itemList[App.SelectedGroupIndex].TemplateFields);
                GroupsListBox.SelectedIndex = -1;

                if (NavigationService.CanGoBack == true)
                {
                    NavigationService.GoBack();
                }
                else
                {
                    NavigationService.Navigate(new Uri("/PanoramaListPage.xaml", UriKind.Relative));
                }

                // The event is raised after the navigation is requested; for example, picking the
                // third group sends "2".
                App.NotifySelectGroupEvent(Convert.ToString(App.SelectedGroupIndex));
            }
        }

        private void close_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack == true)
            {
                NavigationService.GoBack();
                return;
            }
            NavigationService.Navigate(new Uri("/PanoramaListPage.xaml", UriKind.Relative));
        }

        // Build the ApplicationBar
        private void BuildApplicationBar()
        {
            // With the login popup open, no bar is built; it is built only when DataToPage runs
            // again.
            if (App.loginPopup.IsOpen == true)
            {
                return;
            }
            else
            {
                ApplicationBar = new ApplicationBar();

                ApplicationBar.IsVisible = true;
                ApplicationBar.IsMenuEnabled = true;

                ApplicationBarIconButton appBarButtonClose = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.cancel.rest.png", UriKind.Relative));
                appBarButtonClose.Text = "Cancel";
                appBarButtonClose.Click += new EventHandler(close_Click);
                ApplicationBar.Buttons.Add(appBarButtonClose);
            }
        }
    }
}
