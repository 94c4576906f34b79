/*
 * Lists the editable groups from ListContainer.selectableItemList and offers three actions per
 * group. Tapping a row copies the group's template fields into EditEntryFields, subscribes
 * SaveGroup to App.SaveGroupEvent and opens GroupNewPage; when that page raises the event,
 * SaveGroup writes the name and fields back, saves the file and refreshes this list. The edit
 * action opens TemplateEditPage on the template named like the group, and the delete action
 * removes the group after confirmation. Handlers pass their choice through shared App indices such
 * as SelectedGroupIndex.
 */
using System;
using System.ComponentModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows;
using System.Windows.Controls;

namespace Cryp2pass
{
    public partial class GroupEditPage : PhoneApplicationPage
    {
        // Konstruktor
        public GroupEditPage()
        {
            InitializeComponent();
            // Gives list box rows the toolkit tilt feedback when touched.
            TiltEffect.TiltableItems.Add(typeof(ListBoxItem));

            Loaded += new System.Windows.RoutedEventHandler(LoginListLoaded);
        }

        /// <summary>
        /// Unsubscribes itself like the other pages' handlers, but refreshes at once instead of
        /// queuing, then shows the bar.
        /// </summary>
        private void DataListChanged(object sender, PropertyChangedEventArgs e)
        {
            App.DataListChanged -= DataListChanged;
            DataToPage();
            this.ApplicationBar.IsVisible = true;
        }

        private void ReactivatedEvent(object sender, PropertyChangedEventArgs e)
        {
            this.ApplicationBar.IsVisible = true;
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
            // Nothing is bound until App.DataIsLoaded is true.
            if (App.DataIsLoaded)
            {
                // Clearing first makes the list box rebind even when the same collection is
                // assigned again.
                GroupsListBox.ItemsSource = null;
                GroupsListBox.ItemsSource = App.ViewModel.ListContainer.selectableItemList;
                this.BuildApplicationBar();
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.DataListChanged += new PropertyChangedEventHandler(DataListChanged);
            App.ReactivatedEvent += new PropertyChangedEventHandler(ReactivatedEvent);
            // Back from the group page, saved or cancelled: its save has come, so a later save
            // from another page does not reach this one.
            App.SaveGroupEvent -= SaveGroup;

            // Close Navigation Bar, when loginPopup is shown
            if (!e.IsNavigationInitiator || App.loginPopup.IsOpen)
            {
                this.ApplicationBar.IsVisible = false;
            }
            // Indicate new entry
            App.SelectedTemplateIndex = -1;
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            App.ReactivatedEvent -= ReactivatedEvent;
            // A left page takes no later data change; OnNavigatedTo subscribes again.
            App.DataListChanged -= DataListChanged;
            // The panorama index is stored as an int under CurrentSelectedListKey, the same keys
            // SettingsPage uses.
            this.State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
            this.State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;
        }

        private void GroupsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting SelectedIndex to -1 below re-enters this handler, and this guard ignores
            // that call. The third row, index 2, selects itemList[3].
            if (GroupsListBox.SelectedIndex != -1)
            {
                // Add 1 to skip the first item which will be the new category feature
                App.SelectedGroupIndex = GroupsListBox.SelectedIndex + 1;
                // Removing before adding leaves a single SaveGroup subscription however many rows
                // are tapped.
                App.SaveGroupEvent -= SaveGroup;
                App.SaveGroupEvent += SaveGroup;
                App.ViewModel.EditEntryFields.assign(App.ViewModel.ListContainer.itemList[App.SelectedGroupIndex].TemplateFields);

                GroupsListBox.SelectedIndex = -1;
                this.NavigationService.Navigate(new Uri("/GroupNewPage.xaml" + "?editKind=" + App.GROUP_EDIT, UriKind.Relative));
            }
        }

        private void SaveGroup(object sender, PropertyChangedEventArgs e)
        {
            // The new group name arrives in e.PropertyName and EditEntryFields holds the edited
            // fields; the group at SelectedGroupIndex takes both before the container is rebuilt
            // and saved.
            if (App.SelectedGroupIndex != -1)
            {
                App.ViewModel.ListContainer.itemList[App.SelectedGroupIndex].GroupName = e.PropertyName;
                App.ViewModel.ListContainer.itemList[App.SelectedGroupIndex].TemplateFields.assign(App.ViewModel.EditEntryFields);
                App.ViewModel.ListContainer.BuildItemList();
                App.saveDataToFile(App.DatabasePasswordHash);
                // The list refresh is queued on the UI thread.
                Dispatcher.BeginInvoke(PageLoaded);
                App.NotifyReloadDataEvent("");
            }
        }

        private void itemEdit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            EntryList entryList = (sender as FrameworkElement).DataContext as EntryList;
            if (entryList != null)
            {
                // IndexOf gives the itemList position directly, so no offset is added here, unlike
                // the row tap.
                App.SelectedGroupIndex = App.ViewModel.ListContainer.itemList.IndexOf(entryList);
                if (App.SelectedGroupIndex != -1)
                {
                    EntryList itemList = App.ViewModel.ListContainer.itemList[App.SelectedGroupIndex];
                    App.ViewModel.EditEntryFields.assign(itemList.TemplateFields);
                    // The template page edits the template named after the group.
                    App.ViewModel.EditTemplateList.assign(App.ViewModel.ListContainer.Templates);
                    // FindIndex gives -1 when no template has the group's name, leaving
                    // SelectedTemplateIndex at -1.
                    App.SelectedTemplateIndex = App.ViewModel.EditTemplateList.SortedItems.FindIndex(t => t.TemplateName == itemList.GroupName);
                    this.NavigationService.Navigate(new Uri("/TemplateEditPage.xaml" + "?editKind=" + App.TEMPLATE_EDIT, UriKind.Relative));
                }
            }
        }

        private void itemDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            EntryList entryList = (sender as FrameworkElement).DataContext as EntryList;
            if (entryList != null)
            {
                App.SelectedGroupIndex = App.ViewModel.ListContainer.itemList.IndexOf(entryList);
                // The confirmation box and deletion are queued to run after the click handling
                // finishes.
                Dispatcher.BeginInvoke(deleteItem);
            }
        }

        private void deleteItem()
        {
            // IndexOf gave -1 when the row's group was no longer in itemList, which ends in the
            // error box.
            if (App.SelectedGroupIndex >= 0)
            {
                EntryList entryList = App.ViewModel.ListContainer.itemList[App.SelectedGroupIndex];
                MessageBoxResult res = MessageBox.Show("Do you really want to delete " + entryList.GroupName + "?", "Delete Group", MessageBoxButton.OKCancel);
                if (res != MessageBoxResult.OK)
                {
                    return;
                }
                // After removal the file is written, a reload is announced and the list is
                // refreshed; a cancelled confirmation returns before any of this and before the
                // entry index below is reset.
                App.ViewModel.ListContainer.RemoveEntryList(entryList);
                App.saveDataToFile(App.DatabasePasswordHash);
                App.NotifyReloadDataEvent("");
                Dispatcher.BeginInvoke(PageLoaded);
            }
            else
            {
                MessageBox.Show("ERROR: Template not found.");
            }
            //Indicate back to EntryPivotPage
            App.SelectedEntryIndex = -1;
        }

        private void close_Click(object sender, EventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
            else
            {
                this.NavigationService.Navigate(new Uri("/PanoramaListPage.xaml", UriKind.Relative));
            }
        }

        private void BuildApplicationBar()
        {
            // Skipped while the login popup is open; otherwise a new bar with a single Close
            // button replaces the old one.
            if (App.loginPopup.IsOpen)
            {
                return;
            }

            this.ApplicationBar = new ApplicationBar();

            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.IsMenuEnabled = true;

            ApplicationBarIconButton button1 = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.close.rest.png", UriKind.Relative));
            button1.Text = "Close";
            button1.Click += new EventHandler(close_Click);
            this.ApplicationBar.Buttons.Add(button1);
        }
    }
}
