/*
 * Holds one named group of entries, its settings and its template fields, and mirrors its entries
 * into the app-wide view model. Adding or removing an entry in an ordinary group also adds it to
 * or removes it from App.ViewModel.AllEntriesList and adjusts App.EntryCount. The all-entries and
 * favourites lists skip that step, so the mirroring does not recurse or count twice. After every
 * change BuildItemList produces a title-sorted itemList, which IndexOfEntry searches, and refills
 * SortedItems, which serialization writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Cryp2pass
{
    public class EntryList: ObservableCollection<Entry>
    {
        private string FGroupName = "";

        [System.Xml.Serialization.XmlIgnore()]
        public ListBox ParentListBox;

        private bool FLocked;
        public bool needItemListBuild = true;

        public string GroupName
        {
            get { return FGroupName; }
            // These setters only store the value; no change notification is raised.
            set { if (value != FGroupName) { FGroupName = value; } }
        }

        public bool Locked
        {
            get { return FLocked; }
            set { if (value != FLocked) { FLocked = value; } }
        }

        private int FDefaultGenPasswordLen;
        public int DefaultGenPasswordLen
        {
            get { return FDefaultGenPasswordLen; }
            set { if (value != FDefaultGenPasswordLen) { FDefaultGenPasswordLen = value; } }
        }
        private EntryFieldList FTemplateFields = new EntryFieldList();

        public event EventHandler Loaded;

        public EntryFieldList TemplateFields
        {
            get { return FTemplateFields; }
        }

    	public void AddEntry(Entry aEntry)
        {
            Add(aEntry);

            // Entries keep their group as parent even after being mirrored into the all-entries
            // list.
            if (this != App.ViewModel.AllEntriesList)
            {
                aEntry.ParentEntryList = this;
            }

            // Notify the view model that the group members list has been loaded
            lock (this)
            {
                NotifyLoaded();
            }

            // Example: adding to a group calls AllEntriesList.AddEntry, where this check is false,
            // so the entry is counted once and the mirroring stops there.
            if (this != App.ViewModel.FavouritesList
                && this != App.ViewModel.AllEntriesList)
            {
                App.EntryCount++;
                App.ViewModel.AllEntriesList.AddEntry(aEntry);
            }

            BuildItemList();
        }

        public void RemoveEntry(Entry aEntry)
        {
            Remove(aEntry);
            // Notify the view model that the group members list has been loaded
            lock (this)
            {
                NotifyLoaded();
            }

            if (this != App.ViewModel.FavouritesList
                && this != App.ViewModel.AllEntriesList)
            {
                App.EntryCount--;
                App.ViewModel.AllEntriesList.RemoveEntry(aEntry);
            }

            BuildItemList();
        }

        public int IndexOfEntry(Entry aEntry)
        {
            if (needItemListBuild)
            {
                BuildItemList();
            }

            // Position in the title-sorted itemList, or -1 when the entry is absent.
            return itemList.IndexOf(aEntry);
        }

        public void ClearAll()
        {
            // The count is taken before Clear empties the list, and the total is clamped at zero.
            App.EntryCount -= Count;
            if (App.EntryCount < 0)
            {
                App.EntryCount = 0;
            }

            if (itemList != null)
            {
                foreach (Entry lE in itemList)
                {
                    lE.ClearAll();
                }
            }

            Clear();
            BuildItemList();

            lock (this)
            {
                // Notify the view model that the group members list has been loaded
                NotifyLoaded();
            }
        }

        public override string ToString()
        {
            return GroupName;
        }

        void NotifyLoaded()
        {
            if (Loaded != null)
            {
                Loaded(this, EventArgs.Empty);
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public ObservableCollection<Entry> SortedItems = new ObservableCollection<Entry>();

        public List<Entry> itemList;
        public void BuildItemList()
        {
            if (itemList == null)
            {
                itemList = new List<Entry>();
            }
            else
            {
                itemList.Clear();
            }

            itemList.AddRange(Items);
            // Sorts by Title using culture-aware String.CompareTo.
            itemList.Sort(delegate(Entry e1, Entry e2) { return e1.Title.CompareTo(e2.Title); });
            needItemListBuild = false;

            // SortedItems is refilled item by item rather than replaced, so a view bound to it
            // keeps its reference and receives each change.
            SortedItems.Clear();
            foreach (Entry entryItem in itemList)
            {
                SortedItems.Add(entryItem);
            }
        }

        public void WriteDataToBinary(BinaryWriter bw)
        {
            // The field order must match ReadDataFromBinary: name, locked flag, password length,
            // template fields, entry count, then the entries in title order.
            bw.Write(GroupName);
            bw.Write(Locked);
            bw.Write(DefaultGenPasswordLen);
            TemplateFields.WriteDataToBinary(bw);
            bw.Write(SortedItems.Count);
            foreach (Entry entry in SortedItems)
            {
                entry.WriteDataToBinary(bw);
            }
        }

        public void ReadDataFromBinary(BinaryReader br)
        {
            GroupName = br.ReadString();
            Locked = br.ReadBoolean();
            DefaultGenPasswordLen = br.ReadInt32();
            if (App.readedDataFileVersion.Equals("DataFileVersion=1.0.0.0"))
            {
            }
            else
            {
                TemplateFields.ReadDataFromBinary(br);
            }
            
            int iLoop = br.ReadInt32();

            for (int i = 0; i < iLoop; i++)
            {
                Entry vE1 = new Entry();
                vE1.ReadDataFromBinary(br);
                // AddEntry mirrors each entry read into the all-entries list and raises
                // App.EntryCount, just as it does for a user-added entry.
                AddEntry(vE1);
            }

            // eigentlich nicht nötig, da AddEntry das schon berücksichtigt
            if (Items.Count > 0)
            {
                BuildItemList();
            }
        }
    }
}
