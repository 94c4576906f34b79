/*
 * A page for creating a new password entry or editing a selected one, working on a page-local
 * Entry copy and on the shared App.ViewModel.EditEntryFields list. DataToPage fills the controls
 * from App-wide selection state (SelectedPanoramaIndex, SelectedEntryIndex, ListContainer). It
 * runs once the page has loaded, and again on DataListChanged when the lists change. Leaving for
 * the field or template page sets flags (dontSelectGroup, templateChange) and subscribes
 * SaveField, so the next DataToPage keeps the chosen group and applies the result. OnNavigatedFrom
 * copies the controls back into the working copy. save_Click writes it into ListContainer, the key
 * list and favourites, calls App.saveDataToFile and navigates back; cancel and the back key
 * navigate without writing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.ComponentModel;

namespace Cryp2pass
{
    public partial class EntryEditPage : PhoneApplicationPage
    {
        /// <summary>
        /// Working copy of the entry. DataToPage fills it only while entry.isEmpty() is true, so on
        /// a return from the field or template page it keeps the values that OnNavigatedFrom copied
        /// in.
        /// </summary>
        public Entry entry = new Entry();
        /// <summary>
        /// Taken from the "editKind" query value in OnNavigatedTo and compared with App.ENTRY_NEW
        /// and App.ENTRY_EDIT; it stays 0 when the query has no such value.
        /// </summary>
        private int editKindId = 0;
        /// <summary>
        /// Set when a new entry is started from the favourites panorama; save_Click then also adds
        /// the new entry to the LISTCONTAINERIDX_FAVOURITES list.
        /// </summary>
        bool isFavourite = false;
        /// <summary>
        /// itemList index of the target group for a new entry, kept at 1 or more. Group picker
        /// index i stands for itemList index i + 1.
        /// </summary>
        int panoramaIdx = 0;
        /// <summary>
        /// The field being edited on FieldEditPage. SaveField reads its EditKind to decide between
        /// adding a new field and overwriting this one.
        /// </summary>
        private EntryField changedEntryField;
        /// <summary>
        /// Kept so that save_Click can disable the button as soon as a save starts.
        /// </summary>
        private Microsoft.Phone.Shell.ApplicationBarIconButton appBarButtonSave;
        /// <summary>
        /// Set at the end of DataToPage when itemList is empty. The next new-entry DataToPage then
        /// clears it and reloads the target group's template fields once the lists hold data.
        /// </summary>
        private bool DbDataIsNotLoaded = false;
        /// <summary>
        /// Set by selectTemplate_Click. On return, DataToPage applies App.SelectedTemplateIndex to
        /// EditEntryFields and clears this flag.
        /// </summary>
        bool templateChange = false;
        /// <summary>
        /// Set before navigating to the field or template page. The next DataToPage skips setting
        /// groupListPicker.SelectedIndex once and clears the flag, so the group the user picked
        /// survives the round trip.
        /// </summary>
        private bool dontSelectGroup = false;

        public EntryEditPage()
        {
            InitializeComponent();
 
            // Makes list box rows show the tilt effect when tapped.
            TiltEffect.TiltableItems.Add(typeof(ListBoxItem));

            // On reactivation the app bar that OnNavigatedTo hid is shown again.
            App.ReactivatedEvent += ReactivatedEvent;
            // The page is not filled directly in Loaded; LoginListLoaded queues DataToPage on the
            // dispatcher.
            this.Loaded += LoginListLoaded;
        }

        private void DataListChanged(object sender, PropertyChangedEventArgs e)
        {
            // One-shot handler: OnNavigatedTo subscribes it on each arrival, and each change
            // refills the page once.
            App.DataListChanged -= DataListChanged;

            DataToPage();

            ApplicationBar.IsVisible = true;
        }

        private void ReactivatedEvent(object sender, PropertyChangedEventArgs e)
        {
            // One-shot: only the constructor subscribes this handler, so it runs at most once for
            // the page's life.
            App.ReactivatedEvent -= ReactivatedEvent;
            this.ApplicationBar.IsVisible = true;
        }

        public void LoginListLoaded(object sender, EventArgs e)
        {
            // Queues PageLoaded on the dispatcher, so the fill runs after the Loaded handlers have
            // returned.
            base.Dispatcher.BeginInvoke(PageLoaded);
        }

        private void PageLoaded()
        {
            DataToPage();
        }

        /// <summary>
        /// Can run several times per visit (on load, and on DataListChanged), so each fill of the
        /// working copy is guarded by entry.isEmpty(). Ends by building the app bar when lists
        /// exist, or by setting DbDataIsNotLoaded when itemList is empty.
        /// </summary>
        private void DataToPage()
        {
            // SelectedPanoramaIndex counts the panorama items that hold no entries, so subtracting
            // NoEntryPanoramaItemCount gives the itemList index; a negative result means no entry
            // list is selected: an edit page then stays unfilled, and a new entry starts in accounts.
            if (editKindId != App.ENTRY_NEW && (App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount) < 0)
            {
                return;
            }

            if ((App.ViewModel.ListContainer.itemList != null)) 
            {
                // The picker is bound once. A source that is set but has produced no items is
                // cleared and assigned again, which forces it to rebind.
                if (this.groupListPicker.ItemsSource == null || 
                    (this.groupListPicker.ItemsSource != null && this.groupListPicker.Items.Count == 0)) 
                {
                    this.groupListPicker.ItemsSource = null; 
                    this.groupListPicker.ItemsSource = App.ViewModel.ListContainer.selectableItemList; 
                }
            }

            // A template choice is applied only in the new-entry branch below, so editing hides
            // the template button.
            if (editKindId == App.ENTRY_EDIT)
            {
                this.btnSelectTemplate.Visibility = Visibility.Collapsed;               
            }

            if (editKindId == App.ENTRY_EDIT || App.SelectedEntryIndex >= 0)
            {
                if ((App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount) >= 0)
                {
                    if (((App.ViewModel.ListContainer.itemList != null)))
                    {
                        // Bounds checks before indexing. For example, SelectedPanoramaIndex 3 with
                        // NoEntryPanoramaItemCount 2 reads list 1, which needs itemList.Count > 1
                        // and SortedItems.Count > SelectedEntryIndex.
                        if (App.ViewModel.ListContainer.itemList.Count > (App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount) &&
                            App.ViewModel.ListContainer.itemList[(App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount)].SortedItems != null &&
                            App.ViewModel.ListContainer.itemList[(App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount)].SortedItems.Count > App.SelectedEntryIndex)
                        {
                            try
                            {
                                // search for Entry in all itemList
                                if ((App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount) == 0)
                                {
                                    // List 0 is searched only as the starting point: the loop
                                    // looks for the same entry in lists 1 and up. When it finds
                                    // it, the App selection is moved to that group list, so
                                    // save_Click and the picker work on the entry's group.
                                    Entry selectedEntry = App.ViewModel.ListContainer.itemList[(App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount)].SortedItems[App.SelectedEntryIndex];
                                    int idx;
                                    int panoramaSearchIdx = (App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount);
                                    for (int i = 1; i < App.ViewModel.ListContainer.itemList.Count; i++)
                                    {
                                        EntryList entryList = App.ViewModel.ListContainer.itemList[i];
                                        idx = entryList.IndexOfEntry(selectedEntry);
                                        if (idx != -1)
                                        {
                                            panoramaSearchIdx = i;
                                            App.SelectedPanoramaIndex = i + App.NoEntryPanoramaItemCount;
                                            App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[i].IndexOfEntry(selectedEntry);
                                            break;
                                        }
                                    }

                                    // Picker index is the list index minus 1. If no group list
                                    // holds the entry, panoramaSearchIdx stays 0 and the picker
                                    // gets -1, meaning no group is selected.
                                    if (panoramaSearchIdx > -1 && groupListPicker.ItemsSource != null && groupListPicker.Items != null && this.groupListPicker.Items.Count > (panoramaSearchIdx - 1))
                                    {
                                        groupListPicker.SelectedIndex = panoramaSearchIdx - 1;
                                    }
                                    else
                                    {
                                        groupListPicker.SelectedIndex = -1;
                                    }

                                }
                                else if (groupListPicker.ItemsSource != null && groupListPicker.Items != null && this.groupListPicker.Items.Count > (App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount - 1))
                                {
                                    if (!dontSelectGroup) 
                                    {
                                        // For example, group list 2 selects picker item 1.
                                        groupListPicker.SelectedIndex = App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount - 1;
                                    }
                                    else 
                                    { 
                                        dontSelectGroup = false; 
                                    }
                                }

                                if (entry.isEmpty())
                                {
                                    // Resetting FieldChanged means a later group change will not
                                    // ask before replacing fields.
                                    App.FieldChanged = false;
                                    entry.assign(App.ViewModel.ListContainer.itemList[App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount].SortedItems[App.SelectedEntryIndex]);
                                    // EditEntryFields is the collection the field list box shows
                                    // and that save_Click writes back. Its contents come from the
                                    // copied entry's fields through assignUnlocked.
                                    App.ViewModel.EditEntryFields.assignUnlocked(entry.EntryFields);
                                }                                                                  

                                // Bindings in the page read from the working copy.
                                this.DataContext = entry;
 
                                EntryFieldsListBox.ItemsSource = App.ViewModel.EditEntryFields;
 
                                txtTitle.Text = entry.Title;
                                txtDescription.Text = entry.Description;
                                txtUsername.Text = entry.Username;
                                dpCreationDate.Value = entry.CreationDate; 
                                if (this.sliderPassworLen != null) this.sliderPassworLen.Value = entry.GenPasswordLen;
                                
                            }
                            catch (Exception ex)
                            {
                                // Errors are shown, not thrown, so the page can stay partly
                                // filled.
                                MessageBox.Show("DataToPage Entry: " + ex.Message);
                            }
                        }
                    }
                }
            }
            else if (editKindId == App.ENTRY_NEW || App.SelectedEntryIndex == -1)
            {
                // A new entry started from the favourites panorama goes to group list 1 and is
                // marked as a favourite.
                if (App.SelectedPanoramaIndex == App.FavouritePanoramaIndex)
                {
                    isFavourite = true;
                    panoramaIdx = 1;
                }
                else
                {
                    panoramaIdx = App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount;
                }
                // For example, SelectedPanoramaIndex equal to NoEntryPanoramaItemCount gives 0,
                // which is raised to 1, because list 0 is not a group in the picker.
                if (panoramaIdx < 1) panoramaIdx = 1;

                try
                {
                    // Defaults for a fresh entry: a placeholder title and description, today's
                    // date, a generated password length of 4 and a Username field.
                    if (entry.isEmpty())
                    {
                        App.FieldChanged = false;
                        entry.EntryFields.ClearFields();
                        entry.Title = "New Title";
                        entry.Description = "Description";
                        entry.CreationDate = DateTime.Today;
                        entry.GenPasswordLen = 4;
                        entry.AddEntryField("Username", "user", true, false);
                    }

                    if (DbDataIsNotLoaded)
                    {
                        DbDataIsNotLoaded = false;
                        // The Count check skips the reload while the lists still lack the target
                        // group; the flag is cleared either way.
                        if (App.ViewModel.ListContainer.itemList.Count > panoramaIdx)
                        {
                            entry.EntryFields.ClearFields();
                            entry.AddEntryField("Username", "user", true, false);
                            entry.EntryFields.AddEntryFieldList(App.ViewModel.ListContainer.itemList[panoramaIdx].TemplateFields);
                            App.ViewModel.EditEntryFields.assignUnlocked(entry.EntryFields);
                        }
                    }

                    if (templateChange)
                    {
                        templateChange = false;
                        // The template replaces EditEntryFields only; entry.EntryFields is not
                        // changed. Resetting the index to -1 keeps a later DataToPage from
                        // applying the template again.
                        if (App.SelectedTemplateIndex != -1)
                        {
                            App.ViewModel.EditEntryFields.assign(App.ViewModel.ListContainer.Templates.SortedItems[App.SelectedTemplateIndex].TemplateFields);

                            App.SelectedTemplateIndex = -1;
                        }

                    }

                    if (!dontSelectGroup)
                    {
                        // Picker index panoramaIdx - 1. Changing it raises
                        // groupListPicker_SelectionChanged, which for a new entry replaces the
                        // fields with the group template.
                        groupListPicker.SelectedIndex = panoramaIdx-1;
                    }
                    else { dontSelectGroup = false;  }

                    this.DataContext = entry; 

                    // Setting ItemsSource to null first makes the list box rebind even though the
                    // same collection is assigned.
                    this.EntryFieldsListBox.ItemsSource = null;
                    EntryFieldsListBox.ItemsSource = App.ViewModel.EditEntryFields;
 
                    txtTitle.Text = entry.Title;
                    txtDescription.Text = entry.Description;
                    txtUsername.Text = entry.Username;
                    dpCreationDate.Value = entry.CreationDate; 
                    this.sliderPassworLen.Value = entry.GenPasswordLen;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("DataToPage Entry: " + ex.Message);
                }
            }


            // The Save and Cancel bar is built only when lists exist.
            if ((App.ViewModel.ListContainer.itemList != null) && App.ViewModel.ListContainer.itemList.Count > 0) 
            {
                BuildApplicationBar();
            }

            if ((App.ViewModel.ListContainer.itemList != null) && App.ViewModel.ListContainer.itemList.Count == 0) 
            {
                DbDataIsNotLoaded = true;
            }    
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Subscribed on every arrival; DataListChanged unsubscribes itself after one call.
            App.DataListChanged += DataListChanged;
            // Back from the field page, saved or cancelled: a field edit now ends, so a page left
            // later takes no field that another page edits.
            App.SaveFieldEvent -= SaveField;

            // The app bar is hidden when the navigation did not start inside the app, or while the
            // login popup is open. ReactivatedEvent, DataListChanged and BuildApplicationBar show
            // it again.
            if (!e.IsNavigationInitiator || App.loginPopup.IsOpen)
            {
                this.ApplicationBar.IsVisible = false;
            }
 
            string viewKind; 
            if (NavigationContext.QueryString.TryGetValue("editKind", out viewKind)) 
            {
                // int.Parse throws if the query value is not a number.
                editKindId = int.Parse(viewKind);
            }

            // Clears the row selection, so the same field row can be tapped again on return. The
            // -1 this raises is ignored by FieldListBox_SelectionChanged.
            this.EntryFieldsListBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Invoked just before the page is no longer the active page in a frame.
        /// </summary>
        /// <param name="e">Object containing information about the navigation</param>
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);

        }

        /// <summary>
        /// Also runs when the page is left for the field or template page, so the text typed so far
        /// is kept in the working copy for the return.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // A left page takes no later data change; OnNavigatedTo subscribes again.
            App.DataListChanged -= DataListChanged;

            entry.Title = txtTitle.Text;
            entry.Description = txtDescription.Text;
            entry.Username = txtUsername.Text; 
            // An empty date picker leaves the earlier creation date in place.
            if (dpCreationDate.Value != null) entry.CreationDate = dpCreationDate.Value.Value; 
            if (this.sliderPassworLen != null) entry.GenPasswordLen = (int)this.sliderPassworLen.Value;
 
            // save selectedIndex and SelectedKey to be able to restore after Kill or Tombstoning
            State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
            State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;
        }

        private void BuildApplicationBar()
        {
            // No bar is built while the login popup is open.
            if (App.loginPopup.IsOpen) { return; }

            // Each call builds a new bar that replaces the earlier one, so repeated DataToPage
            // calls do not stack buttons.
            this.ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.IsMenuEnabled = false;
 
            appBarButtonSave = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/icons/dark/appbar.save.rest.png", UriKind.Relative));
            appBarButtonSave.Text = "Save";
            appBarButtonSave.Click += new EventHandler(save_Click);
            this.ApplicationBar.Buttons.Add(appBarButtonSave);
 
            Microsoft.Phone.Shell.ApplicationBarIconButton appBarButtonCancel = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("/icons/dark/appbar.cancel.rest.png", UriKind.Relative));
            appBarButtonCancel.Text = "Cancel";
            appBarButtonCancel.Click += new EventHandler(cancel_Click);
            this.ApplicationBar.Buttons.Add(appBarButtonCancel);
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The default back handling is cancelled and replaced by the same navigation Cancel
            // uses. Nothing is written to the lists.
            e.Cancel = true;

            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            else
            {
                // Without a back stack, the page goes to the pivot page with the selected entry
                // index as a query value.
                NavigationService.Navigate(new Uri("/EntryPivotPage.xaml?selectedItem=" + App.SelectedEntryIndex, UriKind.Relative));
            }
        }

        #region appBarButton
        private void save_Click(object sender, System.EventArgs e)
        {
            // The save button is disabled at once, so taps during the save have no effect.
            if (appBarButtonSave != null) appBarButtonSave.IsEnabled = false;
            performanceProgressBar1.IsIndeterminate = true;

            if (editKindId == App.ENTRY_NEW)
            {
                // Picker index i targets itemList i + 1.
                panoramaIdx = this.groupListPicker.SelectedIndex + 1;
                Entry entryNew = new Entry();
                entryNew.Title = this.txtTitle.Text;
                entryNew.Description = this.txtDescription.Text;
                entryNew.AddEntryField("Username", this.txtUsername.Text, true, false);
                // The edited fields are appended after the Username field taken from the text box.
                entryNew.EntryFields.AddEntryFieldList(App.ViewModel.EditEntryFields);
                if (dpCreationDate.Value != null) entryNew.CreationDate = dpCreationDate.Value.Value; 
                entryNew.GenPasswordLen = (int)this.sliderPassworLen.Value;
                entryNew.Favourite = isFavourite;
                if (panoramaIdx == 1)
                {
                    entryNew.ImageUri = new Uri("ListboxImageInet.png", UriKind.Relative);
                }
                else
                {
                    entryNew.ImageUri = new Uri("ListboxImageInet.png", UriKind.Relative);
                }
                
                // The new entry is added to the target group list, which is then rebuilt.
                App.ViewModel.ListContainer.itemList[panoramaIdx].AddEntry(entryNew);
                App.ViewModel.ListContainer.itemList[panoramaIdx].needItemListBuild = true;
                App.ViewModel.ListContainer.itemList[panoramaIdx].BuildItemList();

                if (isFavourite)
                {
                    // The entry object found in the rebuilt group is the one added to favourites,
                    // so both lists share the entry.
                    int idx = App.ViewModel.ListContainer.itemList[panoramaIdx].itemList.IndexOf(entryNew);
                    Entry entryFavouriteNew = App.ViewModel.ListContainer.itemList[panoramaIdx].itemList[idx];
                    App.ViewModel.ListContainer.itemList[App.LISTCONTAINERIDX_FAVOURITES].AddEntry(entryFavouriteNew);
                }

                // Adds the new entry to the key list.
                App.ViewModel.AddEntryToAllByKeyList(entryNew);
            }
            else
            {
                // Same list-index arithmetic as DataToPage; this local hides the field.
                int panoramaIdx = App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount;
                Entry editEntry = App.ViewModel.ListContainer.itemList[panoramaIdx].itemList[App.SelectedEntryIndex];

                bool titleChanged = !editEntry.Title.Equals(this.txtTitle.Text);
                // The key list entry is removed before the title changes and added back after, so
                // it follows the new title.
                if (titleChanged)
                {
                    App.ViewModel.RemoveEntryFromAllByKeyList(editEntry);
                }
                 
                editEntry.Title = this.txtTitle.Text; 
                editEntry.Description = this.txtDescription.Text;
                editEntry.Username = this.txtUsername.Text;
                editEntry.CreationDate = dpCreationDate.Value.Value;
                editEntry.GenPasswordLen = (int)this.sliderPassworLen.Value;
                // Locked fields stay on the entry. Unlocked ones are replaced by the edited list.
                editEntry.EntryFields.RemoveUnlockedEntryFields();
                editEntry.EntryFields.AddEntryFieldList(App.ViewModel.EditEntryFields);
                App.ViewModel.ListContainer.itemList[panoramaIdx].BuildItemList();
                // Rebuilding may re-sort the list, so the selected index is looked up again.
                App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[panoramaIdx].SortedItems.IndexOf(editEntry);

                if (titleChanged)
                {
                    App.ViewModel.AddEntryToAllByKeyList(editEntry);
                }

                // entry has moved to another list
                if (this.groupListPicker.SelectedIndex + 1 != panoramaIdx)
                {
                    // A move copies the entry into the new group, updating the key list and
                    // favourites. It then removes the old object from the old group, the key list
                    // and favourites, and points the App selection at the copy.
                    int newPanoramaIdx = this.groupListPicker.SelectedIndex + 1;
                    Entry oldEntry = editEntry;
                    Entry newEntry = new Entry();
                    newEntry.assign(oldEntry);
                    App.ViewModel.ListContainer.itemList[newPanoramaIdx].AddEntry(newEntry);
                    App.ViewModel.AddEntryToAllByKeyList(newEntry);
                    if (newEntry.Favourite)
                    {
                        App.ViewModel.FavouritesList.AddEntry(newEntry);  
                    }
                    App.ViewModel.ListContainer.itemList[newPanoramaIdx].BuildItemList();

                    App.ViewModel.ListContainer.itemList[panoramaIdx].RemoveEntry(oldEntry);
                    App.ViewModel.RemoveEntryFromAllByKeyList(oldEntry);
                    if (oldEntry.Favourite)
                    {
                        App.ViewModel.FavouritesList.RemoveEntry(oldEntry); 
                    }

                    App.ViewModel.ListContainer.itemList[panoramaIdx].BuildItemList();

                    App.SelectedPanoramaIndex = newPanoramaIdx + App.NoEntryPanoramaItemCount;
                    App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[newPanoramaIdx].SortedItems.IndexOf(newEntry);
                    panoramaIdx = newPanoramaIdx;
                }
            }

            // Writes all lists to the data file, using the database password hash.
            App.saveDataToFile(App.DatabasePasswordHash);

            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            else
            {
                NavigationService.Navigate(new Uri("/EntryPivotPage.xaml?selectedItem=" + App.SelectedEntryIndex, UriKind.Relative));
            }
        }

        private void cancel_Click(object sender, System.EventArgs e)
        {
            // Leaves without copying anything into the lists; the edits in EditEntryFields are not
            // saved.
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            else
            {
                NavigationService.Navigate(new Uri("/EntryPivotPage.xaml?selectedItem=" + App.SelectedEntryIndex, UriKind.Relative));
            }
        }

        public event PropertyChangedEventHandler SaveClick;

        public void NotifySaveClicked()
        {
            // Raised with an empty property name.
            if (this.SaveClick != null)
            {
                this.SaveClick(this, new PropertyChangedEventArgs(""));
            }
        }

        public void NotifyCancelClicked()
        {
            if (this.CancelClick != null)
            {
                this.CancelClick(this, new PropertyChangedEventArgs(""));
            }
        }

        public event PropertyChangedEventHandler CancelClick;
        #endregion


        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // ValueChanged can fire while the XAML is still loading, before the text block exists.
            if (this.txtGenPasswordLen != null)
            {
                // Shows the slider value as a whole number; for example, 7.6 shows as "7".
                string tmp = string.Format("{0}", (int)e.NewValue);
                this.txtGenPasswordLen.Text = tmp;
            }
        }


        #region taskbar
        private void DatePickerValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            // A date picked here goes straight into the working copy.
            if (e.NewDateTime != null) entry.CreationDate = (DateTime)e.NewDateTime;
        }

        private void txtCreationDate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region Field
        private void addField_Click(object sender, RoutedEventArgs e)
        {
            // A fresh field marked efekNew tells SaveField to add, not overwrite.
            changedEntryField = new EntryField();
            changedEntryField.EditKind = EntryField.EntryFieldEditKindEnum.efekNew;
            // Unsubscribing first keeps exactly one SaveField subscription, whatever was left from
            // before.
            App.SaveFieldEvent -= SaveField;
            App.SaveFieldEvent += SaveField;
            dontSelectGroup = true;
            // dontSelectGroup keeps the chosen group when the field page returns.
            NavigationService.Navigate(new Uri("/FieldEditPage.xaml?editKind=" + App.FIELD_NEW, UriKind.Relative));
        }

        private void selectTemplate_Click(object sender, RoutedEventArgs e)
        {
            templateChange = true;
            // As for the field page, the group picked stays when the template page returns.
            dontSelectGroup = true;
            NavigationService.Navigate(new Uri("/TemplatesPage.xaml?viewType=" + App.TEMPLATE_SELECT, UriKind.Relative));
        }

        private void FieldListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            App.SelectedFieldIndex = this.EntryFieldsListBox.SelectedIndex;

            // -1 comes from clearing the selection and opens nothing.
            if (App.SelectedFieldIndex != -1)
            {
                // The field object in EditEntryFields itself is edited, so SaveField changes it in
                // place.
                changedEntryField = App.ViewModel.EditEntryFields.itemList[App.SelectedFieldIndex];
                App.SaveFieldEvent -= SaveField;
                App.SaveFieldEvent += SaveField;
                dontSelectGroup = true;
                NavigationService.Navigate(new Uri("/FieldEditPage.xaml?editKind=" + App.FIELD_EDIT, UriKind.Relative));
            }
        }

        private void editField_Click(object sender, RoutedEventArgs e)
        {
            // Selects the field's row, so FieldListBox_SelectionChanged opens it as a tap on the
            // row does.
            EntryFieldsListBox.SelectedItem = (sender as FrameworkElement).DataContext;
        }

        private void deleteField_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the field of its row.
            EntryField field = (sender as FrameworkElement).DataContext as EntryField;
            if (field != null)
            {
                MessageBoxResult result = MessageBox.Show("Do you really want to delete " + field.FieldName + "?", "Delete Field", MessageBoxButton.OKCancel);
                if (result != MessageBoxResult.OK)
                    return;

                // Removes the field only from the edit list; the stored entry changes only on
                // Save.
                App.ViewModel.EditEntryFields.RemoveEntryField(field);
            }
        }

        private void SaveField(object sender, FieldChangedEventArgs e)
        {
            // Marks the fields as changed, so a later group change asks before replacing them.
            App.FieldChanged = true;
            if (changedEntryField.EditKind == EntryField.EntryFieldEditKindEnum.efekNew)
            {
                // A new field is built from the event values, added to the edit list and the list
                // is rebuilt.
                var newEntryField = new EntryField();
                newEntryField.FieldName = e.FieldName;
                newEntryField.FieldValue = e.FieldValue; 
                newEntryField.IsPasswordGenField = e.IsPasswordGenField;
                newEntryField.HideValue = e.HideFieldValue;
                App.ViewModel.EditEntryFields.AddEntryField(newEntryField);
                App.ViewModel.EditEntryFields.BuildItemList();
            }
            else
            {
                // found entryField
                changedEntryField.FieldName = e.FieldName;
                changedEntryField.FieldValue = e.FieldValue;
                changedEntryField.IsPasswordGenField = e.IsPasswordGenField;
                changedEntryField.HideValue = e.HideFieldValue;
            }
            // One-shot: the handler removes itself after each save.
            App.SaveFieldEvent -= SaveField;
        }
         
        #endregion

        private void groupListPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only new entries follow the group's template; a group change while editing only
            // moves the entry on Save.
            if (groupListPicker.SelectedIndex >= 0 && editKindId == App.ENTRY_NEW)
            {
                bool changeTemplate = true;
                if (App.FieldChanged) // question if template must be changed
                    {
                    // Asks only when fields were changed; Cancel keeps the current fields.
                    MessageBoxResult result = MessageBox.Show("Change the template to the group template too? All fieldchanges get lost! If you want to change the template then press OK else press Cancel.", "Change Template", MessageBoxButton.OKCancel);
                    changeTemplate = (result == MessageBoxResult.OK);
                }

                if (changeTemplate)
                {
                    int idx = groupListPicker.SelectedIndex + 1;
 
                    // The fields are replaced by Username plus the template fields of list
                    // SelectedIndex + 1. For example, picker item 0 takes list 1's template.
                    entry.EntryFields.ClearFields();
                    if (editKindId == App.ENTRY_NEW)
                    {
                        entry.AddEntryField("Username", "user", true, false);
                    }
                    entry.EntryFields.AddEntryFieldList(App.ViewModel.ListContainer.itemList[idx].TemplateFields);
                    App.ViewModel.EditEntryFields.assignUnlocked(entry.EntryFields);

                    // Setting ItemsSource to null first forces the list box to show the replaced
                    // fields.
                    this.EntryFieldsListBox.ItemsSource = null;
                    EntryFieldsListBox.ItemsSource = App.ViewModel.EditEntryFields;
                }                
            }
        }

        /// <summary>
        /// Selecting all the text lets typing replace the whole title, such as the default "New
        /// Title".
        /// </summary>
        private void txtTitle_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }
    }
}
