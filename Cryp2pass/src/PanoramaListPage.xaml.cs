/*
 * Runs the main panorama screen for a password database. It binds the favourites, accounts, menu
 * and grouped all-entries lists to view-model collections reached through App. For every further
 * entry list it builds a panorama page with its own list box and group buttons. Most state is
 * shared through static members of App (selected panorama and entry index, loaded flags, events),
 * which the pages navigated to read, so those members are set before each Navigate call. A
 * panorama page position becomes an entry-list position by subtracting
 * App.NoEntryPanoramaItemCount. Refresh runs from Loaded to a deferred PageLoaded to
 * DataListChanged, and group and reload results arrive through App events subscribed just before
 * navigating away.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Cryp2pass
{
    public partial class PanoramaListPage : PhoneApplicationPage
    {
        /// <summary>
        /// Password typed into the login popup, set by LoginPopupPasswordChanged and cleared on the
        /// back key. Being static, it is shared by every instance of this page.
        /// </summary>
        static string FPassword;
        /// <summary>
        /// True from construction until the first OnNavigatedTo, so the panorama's default page is
        /// set only once per page instance and not again when the user comes back to it.
        /// </summary>
        bool FPageNewCreated;
        /// <summary>
        /// Set by the long-list context menu handlers. While either flag is set,
        /// AllEntries_SelectionChanged does not navigate. It clears both at the end of each call,
        /// so each flag suppresses at most one selection change.
        /// </summary>
        bool FPopupEditSelected;
        bool FPopupDeleteSelected;

        // Constructor
        public PanoramaListPage()
        {
            // Must be set before any navigation reaches OnNavigatedTo, which reads it and then
            // clears it.
            FPageNewCreated = true;
            InitializeComponent();
            TiltEffect.TiltableItems.Add(typeof(ListBoxItem));
            // Any later change to the data lists rebuilds this page's list boxes and panorama
            // pages through DataListChanged.
            App.DataListChanged += new PropertyChangedEventHandler(DataListChanged);

            this.DataContext = App.ViewModel.ListContainer; 

            // Filling the lists waits for Loaded so that the named controls such as MenuListBox
            // and AllEntries exist first.
            this.Loaded += new RoutedEventHandler(LoginListLoaded);
        }

        /// <summary>
        /// Does not set e.Cancel, so the back navigation still goes ahead after the password is
        /// dropped.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            FPassword = "";
        }

        private void CloseLoginPopup()
        {
        }

        public void LoginListLoaded(object sender, EventArgs e)
        {
            // BeginInvoke queues PageLoaded to run after the Loaded handlers have returned, rather
            // than inside the event.
            this.Dispatcher.BeginInvoke(PageLoaded);
        }

        private void PageLoaded()
        {
            // The menu model loads once and then stays loaded for later visits to the page.
            if (!App.MenuModel.IsDataLoaded)
            {
                App.MenuModel.LoadData();
            }
            MenuListBox.ItemsSource = App.MenuModel.Items;
            
            // Covers data that was loaded before this page subscribed to App.DataListChanged. A
            // null AllEntries source means the lists were never filled, so DataListChanged is
            // called directly with a made-up property name. Once AllEntries has a source, later
            // calls skip this.
            if ((AllEntries.ItemsSource == null) && (App.DataIsLoaded))
                DataListChanged(null, new PropertyChangedEventArgs("PageLoaded"));
        }

        private void DataListChanged(object sender, PropertyChangedEventArgs e)
        {
            // Setting ItemsSource to null before assigning it again makes the list box re-read the
            // collection even when the same collection object is assigned.
            FavouritesListBox.ItemsSource = null;
            if (App.ViewModel.FavouritesList != null)
            {
                FavouritesListBox.ItemsSource = App.ViewModel.FavouritesList.SortedItems;
                App.ViewModel.ListContainer.itemList[App.LISTCONTAINERIDX_FAVOURITES].ParentListBox = FavouritesListBox;
            }
            LoginsListBox.ItemsSource = null;
            // The accounts list is read only when the container holds enough lists for its index.
            // Otherwise the list box stays empty.
            if (App.ViewModel.ListContainer.itemList.Count > App.LISTCONTAINERIDX_ACCOUNTS)
            {
                LoginsListBox.ItemsSource = App.ViewModel.ListContainer.itemList[App.LISTCONTAINERIDX_ACCOUNTS].SortedItems;
                LoginsListBox.DataContext = App.ViewModel.ListContainer.itemList[App.LISTCONTAINERIDX_ACCOUNTS].SortedItems;
                App.ViewModel.ListContainer.itemList[App.LISTCONTAINERIDX_ACCOUNTS].ParentListBox = LoginsListBox;
            }
            // Panorama pages past the ones without entries already stand for the first lists.
            // Example: with NoEntryPanoramaItemCount 2 and 4 pages, listCount is 2, so with 5
            // lists in the container pages are added for lists 2, 3 and 4. A page added for a list
            // becomes its ParentListBox.
            if (App.ViewModel.ListContainer.itemList.Count > PanoramaControl.Items.Count - App.NoEntryPanoramaItemCount)
            {
                int listCount = PanoramaControl.Items.Count - App.NoEntryPanoramaItemCount;
                for (int idx = listCount; idx < App.ViewModel.ListContainer.itemList.Count; idx++)
                {
                    addPanoramaItem(App.ViewModel.ListContainer.itemList[idx], "");
                }
            }

            // Rebuilds the grouped all-entries data from the current lists before it is bound
            // below. Both calls must run before AllEntries is given entryByKeyList.
            App.ViewModel.FillAllByKeyGroupList();
            App.ViewModel.AddAllEntriesListToAllByKeyList();
            
            AllEntries.ItemsSource = null;
            AllEntries.ItemsSource = App.ViewModel.entryByKeyList;

            // Every list that already owns a list box, including favourites, accounts and added
            // group pages, gets its SortedItems bound again, because BuildItemList may have
            // replaced that collection.
            for (int idx = 0; idx < App.ViewModel.ListContainer.itemList.Count; idx++)
            {
                if (App.ViewModel.ListContainer.itemList[idx].ParentListBox != null)
                {
                    App.ViewModel.ListContainer.itemList[idx].ParentListBox.ItemsSource = App.ViewModel.ListContainer.itemList[idx].SortedItems;
                }
            }

            // A panorama index restored in OnNavigatedTo stays pending until the panorama has
            // enough pages to hold it. Then it is set back to -1 without being used here.
            if ((App.ReloadPanoramaIndex != -1) && (PanoramaControl.Items.Count > App.ReloadPanoramaIndex))
            {
                App.ReloadPanoramaIndex = -1;
            }
        }

        /// <summary>
        /// Called from Listboxes. Handles the event if the entry is selected.
        /// Stored the selected listbox index App.SelectedPanoramaIndex and the selected entry in App.SelectedEntryIndex.
        /// Then open the appropriate entry page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Set before the null and -1 checks, so a deselection also updates the shared panorama
            // index.
            App.SelectedPanoramaIndex = PanoramaControl.SelectedIndex;
            ListBox tmpListBox = sender as ListBox;
            if ((tmpListBox != null) && (tmpListBox.SelectedIndex != -1))
            {
                    App.SelectedEntryIndex = tmpListBox.SelectedIndex;
                    NavigationService.Navigate(new Uri("/EntryPivotPage.xaml?selectedItem=" + tmpListBox.SelectedIndex, UriKind.Relative));
                    // Clearing the selection lets the same entry be tapped again later. The
                    // SelectionChanged this raises has index -1 and is ignored by the check above.
                    tmpListBox.SelectedIndex = -1;
            }
        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs only on the first load of the view model. On later loads the handler does
            // nothing more than hide the progress bar.
            if (!App.ViewModel.IsDataLoaded)
            {
                // Load data
                App.ViewModel.LoadData();

                FavouritesListBox.ItemsSource = App.ViewModel.FavouritesList;
                if (App.ViewModel.ListContainer.itemList.Count > App.LISTCONTAINERIDX_ACCOUNTS)
                {
                    // Here the list box is bound to the EntryList object itself, while
                    // DataListChanged binds the list's SortedItems.
                    LoginsListBox.ItemsSource = App.ViewModel.ListContainer.itemList[App.LISTCONTAINERIDX_ACCOUNTS];
                }
                // Same page arithmetic as in DataListChanged: lists past the existing entry pages
                // each get a new panorama page.
                if (App.ViewModel.ListContainer.itemList.Count > PanoramaControl.Items.Count - App.NoEntryPanoramaItemCount)
                {
                    int listCount = PanoramaControl.Items.Count - App.NoEntryPanoramaItemCount;
                    for (int idx = listCount; idx < App.ViewModel.ListContainer.itemList.Count; idx++)
                    {
                        addPanoramaItem(App.ViewModel.ListContainer.itemList[idx], "");
                    }
                }
                for (int idx = 0; idx < App.ViewModel.ListContainer.itemList.Count; idx++)
                {
                    if (App.ViewModel.ListContainer.itemList[idx].ParentListBox != null)
                    {
                        App.ViewModel.ListContainer.itemList[idx].ParentListBox.ItemsSource = App.ViewModel.ListContainer.itemList[idx].SortedItems;
                    }
                }
            }
            // Hides the progress bar on every Loaded, whether or not data was loaded here.
            GuiIsLoaded();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            object selectedIndexInState;
            // OnNavigatedFrom stores the index as a string, so it is read back with as string.
            // Convert.ToInt32 turns a null string into 0, so a stored value of any other type
            // restores as 0.
            if (State.TryGetValue(App.SelectedPanoramaIndexKey, out selectedIndexInState))
            {
                App.ReloadPanoramaIndex = Convert.ToInt32(selectedIndexInState as string);
            }
            if (FPageNewCreated)
            {
                // Only a newly constructed page jumps to App.PanoramaDefaultIndex. A page returned
                // to through the back stack keeps the page it showed.
                PanoramaControl.DefaultItem = PanoramaControl.Items[App.PanoramaDefaultIndex]; 
            }
            FPageNewCreated = false;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            // Stored as a string after a byte cast, which keeps only the low 8 bits in an
            // unchecked context. For example, 3 is saved as "3". The same index is saved again
            // below as a plain int under CurrentSelectedListKey.
            State[App.SelectedPanoramaIndexKey] = Convert.ToString((byte)App.SelectedPanoramaIndex);
            State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
            State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;
        }

        private void GuiIsLoading()
        {
            progressBar1.Visibility = Visibility.Visible;
        }

        private void GuiIsLoaded()
        {
            progressBar1.Visibility = Visibility.Collapsed;
        }

        private void new_Click(object sender, EventArgs e)
        {
            // Trial limit: with IsTrial set and 3 or more entries, the buy-now popup opens and no
            // edit page is opened. Example: EntryCount 3 shows the popup, EntryCount 2 goes on to
            // create the entry.
            if (App.IsTrial && (App.EntryCount >= 3))
            {
                Popup BuyNowPopup = new Popup();
                BuyNowUserControl buyNowUC = new BuyNowUserControl(BuyNowPopup);
                // The popup content takes the full width of the application host and is placed 200
                // pixels from the top.
                buyNowUC.Width = Application.Current.Host.Content.ActualWidth;
                BuyNowPopup.Child = buyNowUC;
                BuyNowPopup.VerticalOffset = 200;
                BuyNowPopup.IsOpen = true;
                return;
            }
            App.FieldChanged = false;
            // An entry index of -1 together with editKind ENTRY_NEW tells the edit page to create
            // an entry. The current panorama index names the group it goes into.
            App.SelectedEntryIndex = -1;
            App.SelectedPanoramaIndex = PanoramaControl.SelectedIndex;
            NavigationService.Navigate(new Uri("/EntryEditPage.xaml?editKind=" + App.ENTRY_NEW, UriKind.Relative));
        }

        /// <summary>
        /// Click handler of the "New Entry" button on each added group page. It follows the same
        /// trial limit and steps as new_Click.
        /// </summary>
        private void addItem_Click(object sender, RoutedEventArgs e)
        {
            if (App.IsTrial && (App.EntryCount >= 3))
            {
                Popup BuyNowPopup = new Popup();
                BuyNowUserControl buyNowUC = new BuyNowUserControl(BuyNowPopup);
                buyNowUC.Width = Application.Current.Host.Content.ActualWidth;
                BuyNowPopup.Child = buyNowUC;
                BuyNowPopup.VerticalOffset = 200;
                BuyNowPopup.IsOpen = true;
                return;
            }

            App.FieldChanged = false;
            App.SelectedEntryIndex = -1;
            App.SelectedPanoramaIndex = PanoramaControl.SelectedIndex;
            NavigationService.Navigate(new Uri("/EntryEditPage.xaml?editKind=" + App.ENTRY_NEW, UriKind.Relative));
        }

        /// <summary>
        /// Runs once per subscription because it removes itself at once. The event's PropertyName
        /// carries an entry-list index as text, and int.Parse throws if it is not a number.
        /// Example: "2" with NoEntryPanoramaItemCount 1 selects panorama page 3.
        /// </summary>
        private void SelectGroup(object sender, PropertyChangedEventArgs e)
        {
            App.FieldChanged = false;
            App.SelectGroupEvent -= new PropertyChangedEventHandler(SelectGroup);
            App.SelectedPanoramaIndex = int.Parse(e.PropertyName) + App.NoEntryPanoramaItemCount;
            NavigationService.Navigate(new Uri("/EntryEditPage.xaml?editKind=" + App.ENTRY_NEW, UriKind.Relative));
        }

        private void options_Click(object sender, EventArgs e)
        {
            App.FieldChanged = false;
            // No editKind is given in the query, unlike the new and edit paths.
            NavigationService.Navigate(new Uri("/EntryEditPage.xaml", UriKind.Relative));
        }

        private void save_Click(object sender, EventArgs e)
        {
            // Load and save both pass the stored password hash, so they work without asking for
            // the password again.
            App.saveDataToFile(App.DatabasePasswordHash);
        }

        private void load_Click(object sender, EventArgs e)
        {
            App.loadDataFromFile(App.DatabasePasswordHash);
        }

        private void deleteFile_Click(object sender, EventArgs e)
        {
            // The second argument is the text shown to the user for the file being deleted.
            App.DeleteFileFromStore(App.DataFileName, "Password Database");
        }

        private void addGroup_Click(object sender, RoutedEventArgs e)
        {
            // -1 tells SaveGroup that the group page is creating a new group, not editing one.
            App.SelectedGroupIndex = -1;
            // Removing before adding keeps exactly one SaveGroup subscription, however often the
            // button is pressed. Removing a handler that is not subscribed does nothing.
            App.SaveGroupEvent -= new PropertyChangedEventHandler(SaveGroup);
            App.SaveGroupEvent += new PropertyChangedEventHandler(SaveGroup);
            // The new group page starts from empty template fields. addPanoramaItem later copies
            // these fields into both the new list and its template.
            App.ViewModel.EditEntryFields.ClearFields();
            NavigationService.Navigate(new Uri("/GroupNewPage.xaml", UriKind.Relative));
        }

        private void SaveGroup(object sender, PropertyChangedEventArgs e)
        {
            // Unsubscribes itself, so a later save from the edit groups page reaches that page's
            // handler with its group index.
            App.SaveGroupEvent -= new PropertyChangedEventHandler(SaveGroup);
            // For a new group, PropertyName is the group name, and addPanoramaItem creates the
            // list, the template and the panorama page.
            if (App.SelectedGroupIndex == -1)
            {
                addPanoramaItem(null, e.PropertyName);
            }
            App.saveDataToFile(App.DatabasePasswordHash);
            // Points at the last panorama page, which is the one just added when a new group was
            // created.
            App.SelectedPanoramaIndex = PanoramaControl.Items.Count - 1;
            App.SelectedGroupIndex = -1;
        }

        private void deleteGroup_Click(object sender, RoutedEventArgs e)
        {
            // The panorama index turns into a list index by subtracting NoEntryPanoramaItemCount,
            // the same offset used by the removal below.
            MessageBoxResult val = MessageBox.Show("Do you really want to delete " + App.ViewModel.ListContainer.itemList[App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount].GroupName + "? All entries will also be deleted!", "Delete Group", MessageBoxButton.OKCancel);
            if (val == MessageBoxResult.Cancel)
                return;
            // RemoveEntryList also takes the group's entries out of the favourites and the all lists.
            App.ViewModel.ListContainer.RemoveEntryList(App.ViewModel.ListContainer.itemList[App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount]);
            // The page is removed by its panorama position, and the selection then moves back one
            // page.
            PanoramaControl.Items.Remove(PanoramaControl.Items[App.SelectedPanoramaIndex]);
            App.SelectedPanoramaIndex--;
            App.saveDataToFile(App.DatabasePasswordHash);
        }

        private void editGroups_Click(object sender, RoutedEventArgs e)
        {
            // Adds a page and a new list for a group with a fixed name, using the current
            // EditEntryFields as its template.
            this.addPanoramaItem(null, "Wallet");
        }

        private void LoginPopupPasswordChanged(object sender, PropertyChangedEventArgs e)
        {
            // The popup passes the typed password in PropertyName, not as a property name.
            FPassword = e.PropertyName;
            if (App.PasswordCheck(FPassword) == true)
            {
                App.loginPopup.IsOpen = false;

                // Data is loaded with the plain password here, while save and load elsewhere pass
                // App.DatabasePasswordHash. PageLoaded is queued afterwards to fill the lists.
                App.loadDataFromFile(FPassword);
                this.Dispatcher.BeginInvoke(PageLoaded);
            }
            else
            {
                // On a wrong password the popup stays open for another try.
                MessageBox.Show("Wrong Password!");
            }
        }

        private void BuildApplicationBar()
        {
            // No bar is built while the login popup is open.
            if (App.loginPopup.IsOpen == true)
                return;
            // A new ApplicationBar replaces any earlier one, so repeated calls do not stack
            // buttons.
            ApplicationBar = new ApplicationBar();

            ApplicationBar.IsVisible = true;
            ApplicationBar.IsMenuEnabled = true;

            ApplicationBarIconButton appBarAddButton = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.add.rest.png", UriKind.Relative));
            appBarAddButton.Text = "Add new";
            appBarAddButton.Click += new EventHandler(new_Click);
            ApplicationBar.Buttons.Add(appBarAddButton);

            ApplicationBarIconButton appBarSaveTestButton = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.save.rest.png", UriKind.Relative));
            appBarSaveTestButton.Text = "save file";
            appBarSaveTestButton.Click += new EventHandler(save_Click);
            ApplicationBar.Buttons.Add(appBarSaveTestButton);

            ApplicationBarIconButton appBarLoadTestButton = new ApplicationBarIconButton(new Uri("/icons/dark/appbar.refresh.rest.png", UriKind.Relative));
            appBarLoadTestButton.Text = "load file";
            appBarLoadTestButton.Click += new EventHandler(load_Click);
            ApplicationBar.Buttons.Add(appBarLoadTestButton);
        }

        private void PanoramaControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the shared panorama index in step when the user swipes, so handlers that read
            // App.SelectedPanoramaIndex see the page shown.
            App.SelectedPanoramaIndex = PanoramaControl.SelectedIndex;
        }

        private void itemEdit_Click(object sender, RoutedEventArgs e)
        {
            App.SelectedPanoramaIndex = PanoramaControl.SelectedIndex;
            // Need this test because this item is also called by the ContextMenu ItemEdit item
            Entry itemEntry = (sender as FrameworkElement).DataContext as Entry;
            if (itemEntry != null)
            {
                int itemListIndex = -1;
                // On the favourites page the entry is first looked up in the favourites list's
                // SortedItems. Other pages use their own list, found by the panorama offset.
                if (App.SelectedPanoramaIndex == App.FavouritePanoramaIndex)
                {
                    itemListIndex = App.LISTCONTAINERIDX_FAVOURITES;
                }
                else
                {
                    itemListIndex = App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount;

                }
                App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[itemListIndex].SortedItems.IndexOf(itemEntry);
                // A favourite is edited through the list that owns it. Lists are searched from
                // index 1 upward and the first one holding the entry wins. The panorama and entry
                // index are switched to that list and its IndexOfEntry position. If no list holds
                // it, the favourites position stays.
                if (App.SelectedPanoramaIndex == App.FavouritePanoramaIndex)
                {
                    int id = -1;
                    for (int idx = 1; idx < App.ViewModel.ListContainer.itemList.Count; idx++ )
                    {
                        EntryList el = App.ViewModel.ListContainer.itemList[idx];
                        id = el.IndexOfEntry(itemEntry);
                        if (id != -1)
                        {
                            App.SelectedPanoramaIndex = idx + App.NoEntryPanoramaItemCount;
                            App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[idx].IndexOfEntry(itemEntry); 
                            break;
                        }
                    }
                }

                // A negative index means IndexOf found nothing, so the entry is reported missing
                // instead of opening the edit page.
                if (App.SelectedEntryIndex >= 0)
                {
                    App.FieldChanged = false;
                    NavigationService.Navigate(new Uri("/EntryEditPage.xaml?editKind=" + App.ENTRY_EDIT, UriKind.Relative));
                }
                else
                {
                    MessageBox.Show("ERROR: " + itemEntry.Title + " not found.");
                }
            }
        }

        private void deleteItem()
        {
            // Works on App.ViewModel.SelectedEntry and the shared panorama and entry indexes,
            // which the callers resolve before queuing this method. It needs the owning list's
            // panorama index, not the favourites page.
            if (App.SelectedEntryIndex >= 0)
            {
                Entry itemEntry = App.ViewModel.SelectedEntry;
                if (itemEntry != null)
                {
                    MessageBoxResult val = MessageBox.Show("Do you really want to delete " + itemEntry.Title + "?", "Delete Entry", MessageBoxButton.OKCancel);
                    if (val == MessageBoxResult.Cancel)
                        return;
                    // A favourite is also removed from the favourites list, which is rebuilt so
                    // its SortedItems no longer show it.
                    if (itemEntry.Favourite == true)
                    {
                        itemEntry.Favourite = false;
                        App.ViewModel.FavouritesList.RemoveEntry(itemEntry);
                        App.ViewModel.FavouritesList.BuildItemList();
                    }
                    App.ViewModel.RemoveEntryFromAllByKeyList(itemEntry);
                    // The owning list is found from the panorama index with the
                    // NoEntryPanoramaItemCount offset, and BuildItemList then refreshes its
                    // SortedItems.
                    App.ViewModel.ListContainer.itemList[App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount].RemoveEntry(itemEntry);
                    App.ViewModel.ListContainer.itemList[App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount].BuildItemList();
                    // The deletion is saved to the file at once, before the page is refreshed.
                    App.saveDataToFile(App.DatabasePasswordHash);
                    this.Dispatcher.BeginInvoke(PageLoaded);
                    // Cleared after the refresh has been queued, so the next delete or edit has to
                    // set its entry again.
                    App.ViewModel.SelectedEntry = null;
                }
                else
                {
                    MessageBox.Show("ERROR: ListBox not found.");
                }
            }
            else
            {
                MessageBox.Show("ERROR: Entry not found.");
            }
            // Reached after a completed delete and after both error messages.
            App.SelectedEntryIndex = -1;
        }

        private void itemDelete_Click(object sender, RoutedEventArgs e)
        {  
            {
                  App.SelectedPanoramaIndex = PanoramaControl.SelectedIndex;
                // Need this test because this item is also called by the ContextMenu ItemDelete item
                Entry itemEntry = (sender as FrameworkElement).DataContext as Entry;
                // SelectedEntry is set before the index lookup because deleteItem reads the entry
                // from it.
                App.ViewModel.SelectedEntry = itemEntry;
                if (itemEntry != null)
                {
                    int itemListIndex = -1;
                    if (App.SelectedPanoramaIndex == App.FavouritePanoramaIndex)
                    {
                        itemListIndex = App.LISTCONTAINERIDX_FAVOURITES;
                    }
                    else
                    {
                        itemListIndex = App.SelectedPanoramaIndex - App.NoEntryPanoramaItemCount;

                    }
                    App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[itemListIndex].SortedItems.IndexOf(itemEntry);
                    // Same favourites lookup as in itemEdit_Click: the index moves to the first
                    // list from index 1 that holds the entry.
                    if (App.SelectedPanoramaIndex == App.FavouritePanoramaIndex)
                    {
                        int id = -1;
                        for (int idx = 1; idx < App.ViewModel.ListContainer.itemList.Count; idx++)
                        {
                            EntryList el = App.ViewModel.ListContainer.itemList[idx];
                            id = el.IndexOfEntry(itemEntry);
                            if (id != -1)
                            {
                                App.SelectedPanoramaIndex = idx + App.NoEntryPanoramaItemCount;
                                App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[idx].IndexOfEntry(itemEntry);
                                break;
                            }
                        }
                    }
                    // deleteItem runs after this click handler has returned, and its confirmation
                    // box opens then.
                    this.Dispatcher.BeginInvoke(deleteItem);
                }
            }
        }

        public void addPanoramaItem(EntryList aEntryList, string aGroupName)
        {
            EntryList newList = null;
            Template newTemplate;
            // A given list must already be in ListContainer, because its position is looked up
            // there below.
            if (aEntryList != null)
            {
                newList = aEntryList;
            }
            else
            {
                // A new group gets an empty list flagged for an item-list build, plus a template
                // of the same name. Both take their fields from EditEntryFields, and both are
                // added to the container.
                newList = new EntryList();
                newList.needItemListBuild = true;
                newList.GroupName = aGroupName;
                newList.TemplateFields.assign(App.ViewModel.EditEntryFields);
                App.ViewModel.ListContainer.AddEntryList(newList);
                newTemplate = new Template();
                newTemplate.TemplateName = aGroupName;
                newTemplate.TemplateFields.assign(App.ViewModel.EditEntryFields);
                App.ViewModel.ListContainer.Templates.AddTemplate(newTemplate);
            }
            int ListIdx = App.ViewModel.ListContainer.itemList.IndexOf(newList);
            App.ViewModel.ListContainer.itemList[ListIdx].BuildItemList();

            ListBox newListBox = new ListBox();
            newListBox.SelectionChanged += new SelectionChangedEventHandler(MainListBox_SelectionChanged);
            // Registering the list box as ParentListBox lets DataListChanged and MainPage_Loaded
            // bind it again later.
            App.ViewModel.ListContainer.itemList[ListIdx].ParentListBox = newListBox;
            newListBox.ItemsSource = App.ViewModel.ListContainer.itemList[ListIdx].SortedItems;
            // GroupListItemStyle must exist in this page's resources. The cast turns a missing key
            // into a null style.
            newListBox.ItemContainerStyle = (Style)Resources["GroupListItemStyle"];

            int buttonWidth = 140;

            Grid grid = new Grid();

            // Top row of 70 pixels holds the buttons, and the 426-pixel row below holds the list.
            RowDefinition gridRow1 = new RowDefinition();
            gridRow1.Height = new GridLength(70);
            grid.RowDefinitions.Add(gridRow1);

            RowDefinition gridRow2 = new RowDefinition();
            gridRow2.Height = new GridLength(426);
            grid.RowDefinitions.Add(gridRow2);

            Button newButton = new Button();
            newButton.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            newButton.Width = buttonWidth;
            // All three buttons are right-aligned and 140 wide. Right margins of 280, 140 and 0
            // put them side by side: New Entry on the left, New Group in the middle, Delete Group
            // at the right edge.
            newButton.Margin = new Thickness(0, 0, buttonWidth * 2, 0);
            newButton.FontSize = 15;
            newButton.BorderBrush = new SolidColorBrush(Colors.White);
            newButton.Foreground = new SolidColorBrush(Colors.White);
            newButton.Content = "New Entry";
            newButton.Click += new RoutedEventHandler(addItem_Click);
            Grid.SetRow(newButton, 0);
            Grid.SetRow(newListBox, 1);

            Button groupAddButton = new Button();
            groupAddButton.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            groupAddButton.Width = buttonWidth;
            groupAddButton.Margin = new Thickness(0, 0, buttonWidth * 1, 0);
            groupAddButton.FontSize = 15;
            groupAddButton.BorderBrush = new SolidColorBrush(Colors.White);
            groupAddButton.Foreground = new SolidColorBrush(Colors.White);
            groupAddButton.Content = "New Group";
            groupAddButton.Click += new RoutedEventHandler(addGroup_Click);
            Grid.SetRow(groupAddButton, 0);
            Grid.SetRow(newListBox, 1);

            Button groupDeleteButton = new Button();
            groupDeleteButton.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            groupDeleteButton.Width = buttonWidth;
            groupDeleteButton.Margin = new Thickness(0, 0, 0, 0);
            groupDeleteButton.FontSize = 15;
            groupDeleteButton.BorderBrush = new SolidColorBrush(Colors.White);
            groupDeleteButton.Foreground = new SolidColorBrush(Colors.White);
            groupDeleteButton.Content = "Delete Group";
            groupDeleteButton.Click += new RoutedEventHandler(deleteGroup_Click);
            Grid.SetRow(groupDeleteButton, 0);
            Grid.SetRow(newListBox, 1);

            grid.Children.Add(newButton);
            grid.Children.Add(groupAddButton);
            grid.Children.Add(groupDeleteButton);
            grid.Children.Add(newListBox);

            PanoramaItem newPanoramaItem = new PanoramaItem();
            newPanoramaItem.Header = newList.GroupName;
            newPanoramaItem.Content = grid;
            // Pages are appended, so panorama order follows the order in which lists are added.
            // This keeps the NoEntryPanoramaItemCount offset between page and list positions
            // correct.
            PanoramaControl.Items.Add(newPanoramaItem);
        }

        private void BackupFiles()
        {
            // The service is set up by application name, backup set and endpoint. The result
            // arrives later through BackupCompleted.
            var settings = new WP7BackupServicePhone.BackupServiceConfiguration
            {
                Application = "Cryp2pass",
                BackupSet = "Backup",
                WcfService = "http://203.0.113.24:1024/WP7BackupService"
            };

            WP7BackupServicePhone.BackupService wp7srvc = new WP7BackupServicePhone.BackupService(settings);
            
            // The handler is attached before PerformBackup starts, so completion is reported back.
            wp7srvc.BackupCompleted += new EventHandler(SrvcBackupCompleted);
            wp7srvc.PerformBackup();
            
        }

        private void RestoreFiles()
        {
            var settings = new WP7BackupServicePhone.BackupServiceConfiguration
            {
                Application = "Cryp2pass",
                BackupSet = "Backup",
                WcfService = "http://203.0.113.24:1024/WP7BackupService"
            };

            // Restore uses the same configuration as backup. Completion is reported through
            // RestoreCompleted.
            WP7BackupServicePhone.BackupService wp7srvc = new WP7BackupServicePhone.BackupService(settings);
            
            wp7srvc.RestoreCompleted += new EventHandler(SrvcRestoreCompleted);
            wp7srvc.PerformRestore();
            
        }

        static void SrvcRestoreCompleted(object sender, EventArgs e)
        {
            // Sets App.backupRestored and asks for a restart, but does not reload the data itself.
            App.backupRestored = true;
                MessageBox.Show("Restore Completed, Restart the application please.");
        }

        /// <summary>
        /// Only shows a message. Nothing on the page changes.
        /// </summary>
        static void SrvcBackupCompleted(object sender, EventArgs e)
        {
            MessageBox.Show("Backup Completed");
        }

        private void ReloadData(object sender, PropertyChangedEventArgs e)
        {
            // Remove all existing Panoramaitems without the standard ones
            if (PanoramaControl.Items.Count > App.FixEntryPanoramaItemCount + App.NoEntryPanoramaItemCount)
            {
                // Example: with FixEntryPanoramaItemCount 1 and NoEntryPanoramaItemCount 2 the
                // first three pages stay, so with six pages the last three are removed, last
                // first.
                int fixOffset = App.FixEntryPanoramaItemCount + App.NoEntryPanoramaItemCount;
                while (PanoramaControl.Items.Count > fixOffset)
                {
                    PanoramaControl.Items.Remove(PanoramaControl.Items[PanoramaControl.Items.Count - 1]);
                }
            }
            // Cleared first, or loadDataFromFile keeps the loaded data and DataListChanged never
            // adds the pages back.
            App.DataIsLoaded = false;
            App.loadDataFromFile(App.DatabasePasswordHash);
            // PageLoaded is queued to bind the lists again after the data has been reloaded.
            this.Dispatcher.BeginInvoke(PageLoaded);
        }

        private void MenuListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The menu positions 0 to 5 map to the change-password, templates, groups edit,
            // backup/restore, settings and about pages.
            ListBox lb = sender as ListBox;
            if ((lb != null) && (lb.SelectedIndex != -1))
            {
                if (lb.SelectedIndex == 0)
                {
                    NavigationService.Navigate(new Uri("/ChangePasswordPage.xaml", UriKind.Relative));
                }
                else if (lb.SelectedIndex == 1)
                {
                    NavigationService.Navigate(new Uri("/TemplatesPage.xaml", UriKind.Relative));
                }
                else if (lb.SelectedIndex == 2)
                {
                    App.SelectedTemplateIndex = -1;
                    // Remove then add keeps a single ReloadData subscription, so group edits made
                    // on the groups page rebuild these pages once.
                    App.ReloadDataEvent -= new PropertyChangedEventHandler(ReloadData);
                    App.ReloadDataEvent += new PropertyChangedEventHandler(ReloadData);
                    NavigationService.Navigate(new Uri("/GroupsEditPage.xaml", UriKind.Relative));
                }
                else if (lb.SelectedIndex == 3)
                {
                    NavigationService.Navigate(new Uri("/BackupRestorePage.xaml", UriKind.Relative));
                }
                else if (lb.SelectedIndex == 4)
                {
                    NavigationService.Navigate(new Uri("/SettingsPage.xaml", UriKind.Relative));
                }
                else if (lb.SelectedIndex == 5)
                {
                    NavigationService.Navigate(new Uri("/AboutPage.xaml", UriKind.Relative));
                }
            }
            // Resetting makes a menu item selectable again. The SelectionChanged this raises has
            // index -1 and matches no branch.
            lb.SelectedIndex = -1;
        }

        private void AllEntries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection from a context menu tap on the long list is skipped through the popup
            // flags, so only a plain tap opens the entry.
            if (AllEntries.SelectedItem != null && FPopupEditSelected == false && FPopupDeleteSelected == false)
            {
                App.SelectedPanoramaIndex = PanoramaControl.SelectedIndex;
                App.SelectedEntryIndex = -1;
                App.ViewModel.SelectedEntry = (AllEntries.SelectedItem) as Entry;
                if (App.ViewModel.SelectedEntry != null)
                {
                    // The entry's owning list gives both the panorama index (list index plus
                    // NoEntryPanoramaItemCount) and the entry's position in that list, which the
                    // pivot page reads.
                    App.ViewModel.SelectedEntryListIndex = App.ViewModel.ListContainer.IndexOfEntryListByEntry(App.ViewModel.SelectedEntry);
                    if (App.ViewModel.SelectedEntryListIndex >= 0)
                    {
                        App.SelectedPanoramaIndex = App.ViewModel.SelectedEntryListIndex + App.NoEntryPanoramaItemCount;
                        App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[App.ViewModel.SelectedEntryListIndex].IndexOfEntry(App.ViewModel.SelectedEntry);
                        // Navigation is queued rather than done inside the selection event.
                        this.Dispatcher.BeginInvoke(navigateToEntryPivotPage);
                    }
                    else
                    {
                        MessageBox.Show("ERROR: EntryListIndex not found.");
                    }
                }
            }
            if (AllEntries.SelectedItem != null)
            {
                // Clearing the selection lets the same entry be chosen again. The nested
                // SelectionChanged it raises sees a null item and only resets the flags.
                AllEntries.SelectedItem = null;
            }
            FPopupEditSelected = false;
            FPopupDeleteSelected = false;
        }

        private void navigateToEntryPivotPage()
        {
            // The pivot page gets the entry position through the query string as well as through
            // App.SelectedEntryIndex.
            NavigationService.Navigate(new Uri("/EntryPivotPage.xaml?selectedItem=" + App.SelectedEntryIndex, UriKind.Relative));
        }

        private void itemEditLongList_Click(object sender, RoutedEventArgs e)
        {
            // Set first so that a selection change in AllEntries caused by the same tap does not
            // also navigate.
            FPopupEditSelected = true;
            Entry itemEntry = (sender as FrameworkElement).DataContext as Entry;
            App.SelectedPanoramaIndex = PanoramaControl.SelectedIndex;
            App.SelectedEntryIndex = -1;
            App.ViewModel.SelectedEntry = itemEntry;
            if (App.ViewModel.SelectedEntry != null)
            {
                App.ViewModel.SelectedEntryListIndex = App.ViewModel.ListContainer.IndexOfEntryListByEntry(App.ViewModel.SelectedEntry);
                if (App.ViewModel.SelectedEntryListIndex >= 0)
                {
                    App.SelectedPanoramaIndex = App.ViewModel.SelectedEntryListIndex + App.NoEntryPanoramaItemCount;
                    App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[App.ViewModel.SelectedEntryListIndex].IndexOfEntry(App.ViewModel.SelectedEntry);
                    // Opens the same pivot page that a plain tap on the entry opens.
                    this.Dispatcher.BeginInvoke(navigateToEntryPivotPage);
                }
                else
                {
                    MessageBox.Show("ERROR: EntryListIndex not found.");
                }
            }
        }

        private void itemDeleteLongList_Click(object sender, RoutedEventArgs e)
        {
            // Keeps AllEntries_SelectionChanged from navigating while the delete is handled.
            FPopupDeleteSelected = true;
            Entry itemEntry = (sender as FrameworkElement).DataContext as Entry;
            App.SelectedPanoramaIndex = PanoramaControl.SelectedIndex;
            App.SelectedEntryIndex = -1;
            App.ViewModel.SelectedEntry = itemEntry;
            if (App.ViewModel.SelectedEntry != null)
            {
                App.ViewModel.SelectedEntryListIndex = App.ViewModel.ListContainer.IndexOfEntryListByEntry(App.ViewModel.SelectedEntry);
                if (App.ViewModel.SelectedEntryListIndex >= 0)
                {
                    App.SelectedPanoramaIndex = App.ViewModel.SelectedEntryListIndex + App.NoEntryPanoramaItemCount;
                    App.SelectedEntryIndex = App.ViewModel.ListContainer.itemList[App.ViewModel.SelectedEntryListIndex].IndexOfEntry(App.ViewModel.SelectedEntry);
                    // deleteItem asks for confirmation and removes the entry from its owning list,
                    // favourites and the all-entries list.
                    this.Dispatcher.BeginInvoke(deleteItem);
                }
                else
                {
                    MessageBox.Show("ERROR: EntryListIndex not found.");
                }
            }
        }

        private void ContextMenu_Loaded(object sender, RoutedEventArgs e)
        {
            // While a context menu is open the long list takes no taps, so a menu tap cannot also
            // select an entry underneath.
            AllEntries.IsHitTestVisible = false;
        }

        private void ContextMenu_Unloaded(object sender, RoutedEventArgs e)
        {
            // Taps on the long list work again once the menu closes.
            AllEntries.IsHitTestVisible = true;
        }
    }
}
