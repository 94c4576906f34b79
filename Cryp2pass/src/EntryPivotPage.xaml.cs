/*
 * Shows one password entry picked elsewhere in the app through App.SelectedPanoramaIndex and
 * App.SelectedEntryIndex, and derives a generated password from its fields and a typed master
 * password. On load, and once more after each App.DataListChanged, DataToPage resolves the two
 * indices to an Entry, binds its fields and builds the application bar. An entry opened from the
 * favourites item is re-pointed at the group list that holds it, so later index lookups and the
 * saved page state refer to that group. Fields marked HideValue stay masked until a spreading
 * pinch reveals them, and leaving the page masks them again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Cryp2pass
{
    /// <summary>
    /// Plain record of a dated message; only Date and Message appear in its text form.
    /// </summary>
    public class EventLogItem
    {
        public DateTime Date { get; set; }
        public int Integer { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// For example, Message "Saved" gives the date in the current culture's default format
        /// followed by " - Saved"; Integer is left out.
        /// </summary>
        public override string ToString()
        {
            return this.Date.ToString() + " - " + this.Message;
        }
    }

    public partial class EntryPivotPage : PhoneApplicationPage
    {
        private Entry entry;
        private Point _oldFinger1;
        private Point _oldFinger2;
        /// <summary>
        /// False means HideValue fields show the masked text; ShowOrHideFieldValue keeps this in
        /// step and ignores calls that would not change it.
        /// </summary>
        private bool _hiddenFieldVisibility;

        public EntryPivotPage()
        {
            InitializeComponent();
            // The first fill waits for Loaded, when the named controls exist.
            Loaded += new RoutedEventHandler(LoginListLoaded);
        }

        /// <summary>
        /// Runs once per subscription: it unsubscribes itself, and OnNavigatedTo subscribes again
        /// on each visit. DataToPage is queued on the UI thread rather than called here.
        /// </summary>
        private void DataListChanged(object sender, PropertyChangedEventArgs e)
        {
            App.DataListChanged -= DataListChanged;
            Dispatcher.BeginInvoke(DataToPage);
        }

        private void ReactivatedEvent(object sender, PropertyChangedEventArgs e)
        {
            // Brings back the bar that OnNavigatedTo hid when the page was not reached by in-app
            // navigation.
            this.ApplicationBar.IsVisible = true;
        }

        public void LoginListLoaded(object sender, EventArgs e)
        {
            // Queues PageLoaded so the fill runs after the Loaded event has finished.
            Dispatcher.BeginInvoke(PageLoaded);
        }

        private void PageLoaded()
        {
            this.DataToPage();
        }

        private void DataToPage()
        {
            // Skips panorama items whose index minus NoEntryPanoramaItemCount would be negative
            // and so maps to no list, except the favourites item.
            if(App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount < 0 && App.SelectedPanoramaIndex != App.FavouritePanoramaIndex) 
            {
                return;
            }

            // A negative entry index, which GroupEditPage sets after a group deletion, leaves the
            // page and its bar untouched.
            if ((App.SelectedEntryIndex >= 0))
            {
                int listIndex = -1;
                if (App.SelectedPanoramaIndex == App.FavouritePanoramaIndex)
                {
                    listIndex = App.LISTCONTAINERIDX_FAVOURITES;
                }
                else
                {
                    // For example, with NoEntryPanoramaItemCount 2 the panorama item at 3 maps to
                    // itemList[1].
                    listIndex = App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount;
                }

                // Both indices are range checked before any lookup; when a check fails nothing is
                // bound, but the bar visibility below is still set.
                if (App.ViewModel.ListContainer.itemList != null && App.ViewModel.ListContainer.itemList.Count > listIndex && App.ViewModel.ListContainer.itemList[listIndex].SortedItems != null && App.ViewModel.ListContainer.itemList[listIndex].SortedItems.Count > App.SelectedEntryIndex)
                {
                    try
                    {
                        if (App.SelectedPanoramaIndex == App.FavouritePanoramaIndex)
                        {
                            Entry selectedEntry = App.ViewModel.ListContainer.itemList[listIndex].SortedItems[App.SelectedEntryIndex];
                            int entryIndex = -1;
                            // Searches the lists after itemList[0] for the same entry; on the
                            // first hit the global indices are rewritten to that list and
                            // position, so the code below and the saved state use the group list.
                            // If no list holds it, the indices stay as they were.
                            for (int i = 1; i < App.ViewModel.ListContainer.itemList.Count; i++)
                            {
                                EntryList aEntryList = App.ViewModel.ListContainer.itemList[i];
                                entryIndex = aEntryList.IndexOfEntry(selectedEntry);
                                if (entryIndex != -1)
                                {
                                    App.SelectedPanoramaIndex = i + App.NoEntryPanoramaItemCount;
                                    App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[i].IndexOfEntry(selectedEntry);
                                    break;
                                }
                            }
                        }
                        // Recomputed because the favourites search may have changed
                        // SelectedPanoramaIndex.
                        listIndex = App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount;

                        entry = App.ViewModel.ListContainer.itemList[listIndex].SortedItems[App.SelectedEntryIndex];

                        // The page context gets the field list, while the list box below gets the
                        // EntryFields object itself.
                        this.DataContext = entry.EntryFields.itemList;

                        if (entry.Favourite)
                        {
                            this.imageFavourite.Source = new BitmapImage(new Uri("/icons/dark/appbar.favs.rest.png", UriKind.Relative));
                        }
                        else
                        {
                            this.imageFavourite.Source = null;
                        }
                        this.tbTitle.Text = entry.Title;
                        this.tbDescription.Text = entry.Description;
                        this.tbGroupName.Text = App.ViewModel.ListContainer.itemList[listIndex].GroupName;
                        this.entryImage.Source = new BitmapImage(entry.ImageUri);
                        this.EntryFieldsListBox.ItemsSource = entry.EntryFields;
                        // Called on every fill, so each data change swaps in a fresh bar.
                        this.BuildApplicationBar();
                    }
                    catch (Exception ex)
                    {
                        // Any failure while binding ends in a message box; controls already set
                        // keep their new values.
                        MessageBox.Show("DataToPage Entry: " + ex.Message);
                    }
                }
                // Stays hidden while the login popup is open; the login shows it.
                this.ApplicationBar.IsVisible = !App.loginPopup.IsOpen;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Both handlers are removed again in OnNavigatedFrom, pairing each subscription with
            // one visit.
            App.DataListChanged += new PropertyChangedEventHandler(DataListChanged);
            App.ReactivatedEvent += new PropertyChangedEventHandler(ReactivatedEvent);

            // Close Navigation Bar, when loginPopup is shown
            if (!e.IsNavigationInitiator || App.loginPopup.IsOpen)
            {
                // IsNavigationInitiator is false when the page is reached from outside the app,
                // such as on resume; the bar then waits for ReactivatedEvent or a later fill.
                this.ApplicationBar.IsVisible = false;
            }
        }

        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // Masks revealed values before leaving, so they are hidden when the page is shown
            // again. The base call is queued and runs after this method returns.
            this.ShowOrHideFieldValue(false);

            this.Dispatcher.BeginInvoke(() =>
            {
                base.OnNavigatingFrom(e);
            }
            );
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            App.ReactivatedEvent -= ReactivatedEvent;
            // A left page takes no later data change; OnNavigatedTo subscribes again.
            App.DataListChanged -= DataListChanged;

            // The panorama index is stored as the text of its byte value, so 4 becomes "4"; the
            // entry index is stored as an int.
            this.State[App.SelectedPanoramaIndexKey] = Convert.ToString((Byte)App.SelectedPanoramaIndex);
            this.State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
        }

        /// <summary>
        /// Builds one input string from title, description, the values of the fields flagged
        /// IsPasswordGenField and the creation date, and encrypts it with the master password as
        /// key. Changing any of these parts changes the input string.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            Boolean useAesCrypt = false;
            int listIndex = -1;

            if (App.SelectedPanoramaIndex == App.FavouritePanoramaIndex)
            {
                listIndex = App.LISTCONTAINERIDX_FAVOURITES;
            }
            else
            {
                listIndex = App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount;
            }

            // The length limit comes from the list entry at the global indices, while the text
            // parts come from the entry field that DataToPage set.
            int genPasswordLen = App.ViewModel.ListContainer.itemList[listIndex].SortedItems[App.SelectedEntryIndex].GenPasswordLen;
            String strGenPassword = "";
            String strTemp = "";
            for (int i = 0; i < entry.EntryFields.itemList.Count; i++)
            {
                // Null slots are skipped and values are joined in list order; gen fields "ab" then
                // "cd" add "abcd".
                if (entry.EntryFields.itemList[i] != null && entry.EntryFields.itemList[i].IsPasswordGenField == true)
                {
                    strTemp += entry.EntryFields.itemList[i].FieldValue;
                }
            }

            if (useAesCrypt)
            {
                var cryp = new AesCrypt();
                strGenPassword = cryp.EncryptString(entry.Title + entry.Description + strTemp + entry.CreationDate, pbxMasterPassword.Password);
            }
            else
            {
                var cryp = new ShaCrypt();
                strGenPassword = cryp.EncryptString(entry.Title + entry.Description + strTemp + entry.CreationDate, pbxMasterPassword.Password);
            }

            // Only longer results are cut: with GenPasswordLen 12 a 44-character result keeps its
            // first 12 characters, and a shorter one is shown whole.
            if (strGenPassword.Length > genPasswordLen)
            {
                strGenPassword = strGenPassword.Substring(0, genPasswordLen);
            }
            this.txtGeneratedPassword.Text = strGenPassword;
        }

        private void edit_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/EntryEditPage.xaml" + "?editKind=" + App.ENTRY_EDIT, UriKind.Relative));
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Default back handling is always cancelled and done here instead, falling back to the
            // list page when the back stack is empty.
            e.Cancel = true;
            // When Back-Key is pressed but we cann't navigate back, go to main page
            if (!this.NavigationService.CanGoBack)
            {
                this.NavigationService.Navigate(new Uri("/PanoramaListPage.xaml", UriKind.Relative));
                return;
            }
            this.NavigationService.GoBack();
        }

        private void new_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/EntryEditPage.xaml" + "?editKind=" + App.ENTRY_NEW, UriKind.Relative));
        }

        private void back_Click(object sender, EventArgs e)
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

        private void favourite_Click(object sender, EventArgs e)
        {
            // Each click flips the flag, then adds the entry to FavouritesList or removes it and
            // sets or clears the star image. Nothing is written to file here; NeedSaveOnExit marks
            // the change for saving on exit.
            Boolean oldFlag = entry.Favourite;
            entry.Favourite = !entry.Favourite;
            if (entry.Favourite)
            {
                if (oldFlag == false)
                {
                    App.NeedSaveOnExit = true;
                    App.ViewModel.FavouritesList.AddEntry(entry);
                    this.imageFavourite.Source = new BitmapImage(new Uri("/icons/dark/appbar.favs.rest.png", UriKind.Relative));
                }
            }
            else
            {
                if (oldFlag == true)
                {
                    App.NeedSaveOnExit = true;
                    App.ViewModel.FavouritesList.RemoveEntry(entry);
                    this.imageFavourite.Source = null;
                }
            }
        }

        private void options_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/EntryEditPage.xaml", UriKind.Relative));
        }

        private void delete_Click(object sender, EventArgs e)
        {
            // Anything but OK returns before any change.
            MessageBoxResult res = MessageBox.Show("Do you really want to delete " + entry.Title + "?", "Delete item", MessageBoxButton.OKCancel);
            if (res != MessageBoxResult.OK)
            {
                return;
            }
            int listIndex = -1;

            if (App.SelectedPanoramaIndex == App.FavouritePanoramaIndex)
            {
                listIndex = App.LISTCONTAINERIDX_FAVOURITES;
            }
            else
            {
                listIndex = App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount;
            }

            // A favourite is first unflagged and taken out of the favourites list, which is
            // rebuilt.
            if (entry.Favourite)
            {
                entry.Favourite = false;
                App.ViewModel.FavouritesList.RemoveEntry(entry);
                App.ViewModel.FavouritesList.BuildItemList();
            }
            // Then the entry leaves every by-key list and the current list, which is rebuilt, and
            // the data is written to file at once with DatabasePasswordHash.
            App.ViewModel.RemoveEntryFromAllByKeyList(entry);
            App.ViewModel.ListContainer.itemList[listIndex].RemoveEntry(entry);
            App.ViewModel.ListContainer.itemList[listIndex].BuildItemList();
            App.saveDataToFile(App.DatabasePasswordHash);

            // Leaves the page, since the shown entry has just been removed from its list.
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
            // While the login popup is open no bar is built; a later DataToPage call builds it.
            if (App.loginPopup.IsOpen)
            {
                return;
            }
            // A fresh bar per call, so repeated calls replace the buttons rather than attaching
            // more handlers to the old ones.
            this.ApplicationBar = new ApplicationBar();

            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.IsMenuEnabled = true;

            ApplicationBarIconButton button1 = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.edit.rest.png", UriKind.Relative));
            button1.Text = "Edit";
            button1.Click += new EventHandler(edit_Click);
            this.ApplicationBar.Buttons.Add(button1);
            ApplicationBarIconButton button2 = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.delete.rest.png", UriKind.Relative));
            button2.Text = "Delete";
            button2.Click += new EventHandler(delete_Click);
            this.ApplicationBar.Buttons.Add(button2);

            ApplicationBarIconButton button3 = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.favs.rest.png", UriKind.Relative));
            button3.Text = "Favourite";
            button3.Click += new EventHandler(favourite_Click);
            this.ApplicationBar.Buttons.Add(button3);
        }

        private void txtGeneratedPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            this.txtGeneratedPassword.SelectAll();
        }

        private void btnBurn_Click(object sender, RoutedEventArgs e)
        {
            // Clears both the generated password and the typed master password from the controls.
            this.txtGeneratedPassword.Text = "";
            this.pbxMasterPassword.Password = "";
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, CancelEventArgs e)
        {
            performanceProgressBar1.IsIndeterminate = true;
        }

        private void copyFieldValue_Click(object sender, RoutedEventArgs e)
        {
            // The tapped element's DataContext is the EntryField of its row; the real FieldValue
            // is copied, not the masked text.
            EntryField entryField = (sender as FrameworkElement).DataContext as EntryField;
            if (entryField != null)
            {
                System.Windows.Clipboard.SetText(entryField.FieldValue);
            }
        }
        private void OnPinchStarted(object s, PinchStartedGestureEventArgs e)
        {
            _oldFinger1 = e.GetPosition(EntryFieldsListBox, 0);
            _oldFinger2 = e.GetPosition(EntryFieldsListBox, 1);
        }

        private void OnPinchDelta(object s, PinchGestureEventArgs e)
        {
            // DistanceRatio compares the current finger distance with the distance at pinch start:
            // 100 px spread to 140 px gives 1.4, which reveals; 100 px pinched to 65 px gives
            // 0.65, which masks; ratios from 0.7 to 1.3 change nothing.
            double scale = e.DistanceRatio;
            var p1 = e.GetPosition(EntryFieldsListBox, 0);
            var p2 = e.GetPosition(EntryFieldsListBox, 1);
            if (scale > 1.3)
            {
                ShowOrHideFieldValue(true);
            }
            else
            {
                if (scale < 0.7)
                {
                    ShowOrHideFieldValue(false);
                }
            }
        }

        private void OnPinchCompleted(object s, PinchGestureEventArgs e)
        {
            var scale = e.DistanceRatio;
            // With AutoHideFieldValue set, values are masked whenever the pinch ends, so they show
            // only while the fingers stay spread.
            if (App.AppSettings.AutoHideFieldValue == true)
            {
                ShowOrHideFieldValue(false);
            }
            else
            {
                if (scale > 1.3)
                {
                    ShowOrHideFieldValue(true);
                }
                else
                {
                    if (scale < 0.7)
                    {
                        ShowOrHideFieldValue(false);
                    }
                }
            }
        }

        private void ShowOrHideFieldValue(Boolean aVisible)
        {
            // Returns early without an entry or when the state would not change, so repeated pinch
            // deltas don't rewrite every field.
            if (this.entry != null && aVisible != this._hiddenFieldVisibility)
            {
                this._hiddenFieldVisibility = aVisible;
                foreach (EntryField field in this.entry.EntryFields)
                {
                    // Only HideValue fields are touched; their PasswordFieldValue holds either the
                    // real value or the TXT_HIDDEN_PASSWORT text.
                    if (field.HideValue)
                    {
                        if (aVisible == true)
                        {
                            field.PasswordFieldValue = field.FieldValue;
                        }
                        else
                        {
                            field.PasswordFieldValue = field.TXT_HIDDEN_PASSWORT;
                        }
                    }
                }
            }
        }
    }
}
