/*
 * Holds state shared by the app's pages: several entry lists, lists used while editing, the
 * current selection, and a jump list of entries grouped by key. The jump list's groups are keyed
 * "#" and "A" to "Z". FillAllByKeyGroupList must create them before entries are added or removed,
 * because both operations look up a group by key and do nothing when none matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Cryp2pass
{
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Groups are kept in the order "#", then A to Z, and an entry belongs to the group whose
        /// Key equals its OrderValue.
        /// </summary>
        public IList<Group<Entry>> entryByKeyList;
        public Entry SelectedEntry;
        /// <summary>
        /// Starts at -1, together with a null SelectedEntry, before any entry has been chosen.
        /// </summary>
        public int SelectedEntryListIndex;

        public MainViewModel()
        {
            this.Items = new ObservableCollection<ItemViewModel>();
            this.ListContainer = new EntryListContainer();
            this.AllEntriesList = new EntryList();
            this.FavouritesList = new EntryList();
            this.AccountsList = new EntryList();
            this.EditEntryFields = new EntryFieldList();
            this.EditTemplateList = new TemplateList();
            this.SelectedEntry = null;
            this.SelectedEntryListIndex = -1;
            this.entryByKeyList = new List<Group<Entry>>();
        }
        public EntryListContainer ListContainer { get; private set; }
        public EntryList AllEntriesList { get; private set; }
        public EntryList FavouritesList { get; private set; }
        public EntryList AccountsList { get; private set; }
        public EntryFieldList EditEntryFields { get; private set; }
        public TemplateList EditTemplateList { get; private set; }
        public ObservableCollection<ItemViewModel> Items { get; private set; }

        private string _sampleProperty = "Beispielwert für die Laufzeiteigenschaft";
        /// <summary>
        /// Beispielmodelleigenschaft; wird an Ansichtmodell gebunden
        /// </summary>
        public string SampleProperty
        {
            get
            {
                return _sampleProperty;
            }
            set
            {
                if (value != _sampleProperty)
                {
                    _sampleProperty = value;
                    NotifyPropertyChanged("SampleProperty");
                }
            }
        }

        public bool IsDataLoaded
        {
            get;
            private set;
        }

        public void LoadData()
        {
            IsDataLoaded = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Resets the jump list to 27 empty groups: "#" first, then one for each code from 65 to
        /// 90, which Convert.ToChar turns into "A" through "Z" (65 gives "A", 90 gives "Z").
        /// Entries that were already grouped are dropped, so the groups must be refilled
        /// afterwards, for example through AddAllEntriesListToAllByKeyList.
        /// </summary>
        public void FillAllByKeyGroupList()
        {
            entryByKeyList.Clear();

            // "#" Chars
            List<Entry> myEntryList = new List<Entry>();
            Group<Entry> myEntryGroup = new Group<Entry>("#", myEntryList);
            entryByKeyList.Add(myEntryGroup);
            // normal chars
            for (int i=65; i<91; i++)
            {
                char myChar = Convert.ToChar(i);
                string myString = myChar.ToString();
                myEntryList  = new List<Entry>();
                myEntryGroup = new Group<Entry>(myString, myEntryList);
                entryByKeyList.Add(myEntryGroup);
            }
        }

        /// <summary>
        /// Adds the entry to the first group whose key equals its OrderValue and stops there. An
        /// OrderValue that matches no key, or a call made before FillAllByKeyGroupList, leaves the
        /// entry out of the jump list without any error.
        /// </summary>
        public void AddEntryToAllByKeyList(Entry aEntry)
        {
            foreach (Group<Entry> group in entryByKeyList)
            {
                if (group.Key == aEntry.OrderValue)
                {
                    group.Add(aEntry);
                    break;
                }
            }
        }

        public void AddAllEntriesListToAllByKeyList()
        {
            // SortedItems, unlike itemList, exists before any entry is added, so an empty safe
            // loads too.
            foreach (Entry entry in AllEntriesList.SortedItems)
            {
                AddEntryToAllByKeyList(entry);
            }
        }

        /// <summary>
        /// Removes the entry from the first matching group only. The entry must therefore have the
        /// same OrderValue it had when it was added, or it is not found.
        /// </summary>
        public void RemoveEntryFromAllByKeyList(Entry aEntry)
        {
            foreach (Group<Entry> group in entryByKeyList)
            {
                if (group.Key == aEntry.OrderValue)
                {
                    group.Remove(aEntry);
                    break;
                }
            }
        }
    }
}
