/*
 * Holds all entry groups together with shared template fields and templates, and keeps an itemList
 * snapshot of the groups. The group at index 0 is set apart: lookup by entry, the selectable list
 * and saving all start at index 1. Removing any group other than the favourites list takes its
 * entries out of the favourites and app-wide lists and lowers App.EntryCount. Loading appends each
 * group read through AddEntryList before reading the template data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace Cryp2pass
{
    public class EntryListContainer: ObservableCollection<EntryList>
    {
        public void AddEntryList(EntryList aList)
        {
            Add(aList);
            lock (this)
            {
                NotifyLoaded();
            }
        }

        public void RemoveEntryList(EntryList aList)
        {
            if (aList != App.ViewModel.FavouritesList)
            {
                // The count is lowered once here; the RemoveEntry calls below leave App.EntryCount
                // unchanged because their targets are the favourites or all-entries list.
                App.EntryCount -= aList.Count;
                // The group's entries leave the all-entries lists and the favourites with it.
                foreach (Entry lEntry in aList)
                {
                    App.ViewModel.FavouritesList.RemoveEntry(lEntry);
                    App.ViewModel.RemoveEntryFromAllByKeyList(lEntry);
                    App.ViewModel.AllEntriesList.RemoveEntry(lEntry);
                }
            }

            Remove(aList);
            lock (this)
            {
                NotifyLoaded();
            }
        }

        public int IndexOfEntryListByEntry(Entry aEntry)
        {
            int retVal = -1;
            // Returns the first group from index 1 whose sorted entries contain the entry, or -1.
            for (int i = 1; i < itemList.Count; i++)
            {
                if (itemList[i].IndexOfEntry(aEntry) != -1)
                {
                    retVal = i;
                    break;
                }
            }

            return retVal;
        }
        
        private List<EntryList> FSelectableItemList = new List<EntryList>();
        private EntryFieldList FTemplateFields = new EntryFieldList();
        private TemplateList FTemplateList = new TemplateList();

        public void ClearAll()
        {
            if (itemList != null)
            {
                foreach (EntryList lEl in itemList)
                {
                    lEl.ClearAll();
                }
            }

            base.Clear();
            // Set to zero outright after the groups' own ClearAll calls have already lowered it.
            App.EntryCount = 0;
            TemplateFields.ClearFields();
            Templates.ClearTemplates();
            BuildItemList();
        }

        public EntryFieldList TemplateFields
        {
            get { return FTemplateFields; }
        }

        public TemplateList Templates
        {
            get { return FTemplateList; }
        }

        public event EventHandler Loaded;

        void NotifyLoaded()
        {
            if (Loaded != null)
            {
                Loaded(this, EventArgs.Empty);
            }
        }

        private List<EntryList> FItemList;
        [System.Xml.Serialization.XmlIgnore()]
        public List<EntryList> itemList
        {
            get
            {
                // Rebuilt only when missing or when its count differs from the collection's, so a
                // change that keeps the count equal is not picked up here.
                if (FItemList == null || Items.Count != FItemList.Count)
                {
                    BuildItemList();
                }

                return FItemList;
            }
        }

        public List<EntryList> selectableItemList
        {
            get
            {
                // The same list instance is cleared and refilled on every read, so an earlier
                // result changes too.
                FSelectableItemList.Clear();
                if (FItemList == null || Items.Count != FItemList.Count)
                {
                    BuildItemList();
                }

                for (int i = 1; i < itemList.Count; i++)
                {
                    FSelectableItemList.Add(itemList[i]);
                }

                return FSelectableItemList;
            }
        }

        public void BuildItemList()
        {
            if (FItemList == null)
            {
                FItemList = new List<EntryList>();
            }
            else
            {
                FItemList.Clear();
            }

            FItemList.AddRange(Items);
        }

        public void WriteDataToBinary(BinaryWriter bw)
        {
            // Example: with 4 groups the count written is 3, followed by groups 1 to 3; group 0 is
            // not saved.
            bw.Write(itemList.Count - 1);

            for (int i = 1; i < itemList.Count; i++)
            {
                itemList[i].WriteDataToBinary(bw);
            }

            TemplateFields.WriteDataToBinary(bw);
            Templates.WriteDataToBinary(bw);
        }

        public void ReadDataFromBinary(BinaryReader br)
        {
            int iLoop = br.ReadInt32();

            for (int i = 0; i < iLoop; i++)
            {
                EntryList vEl = new EntryList();
                vEl.ReadDataFromBinary(br);
                // Groups read here are appended after groups already in the container.
                AddEntryList(vEl);
            }

            TemplateFields.ReadDataFromBinary(br);

            // Templates are present only when the file version read is 1.1 or higher.
            if (App.C2pFileVersionRead >= 1.1)
            {
                Templates.ReadDataFromBinary(br);
            }

            if (Items.Count > 0)
            {
                BuildItemList();
            }
        }
    }
}
