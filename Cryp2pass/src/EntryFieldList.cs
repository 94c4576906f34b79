/*
 * Keeps an observable collection of entry fields together with itemList, a plain List snapshot of
 * the same fields that the rest of the class reads from. Adds and removes go through AddEntryField
 * or RemoveEntryField, which fire Loaded and then rebuild the snapshot, so itemList stays in step
 * with the collection. The assign methods and AddEntryFieldList copy fields from another list one
 * at a time. The binary methods write and read a count followed by each field in snapshot order.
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
    public class EntryFieldList: ObservableCollection<EntryField>
    {
        /// <summary>
        /// Set true before a rebuild and cleared by BuildItemList and SortItemList; SortedItems
        /// sorts only while it is true.
        /// </summary>
        public bool needItemListBuild = true;

        public void AddEntryField(EntryField aEntryField)
        {
            Add(aEntryField);
            // Loaded handlers run while this list's monitor is held.
            lock (this)
            {
                NotifyLoaded();
            }

            needItemListBuild = true;
            // Rebuilding right after the change means itemList, which RemoveUnlockedEntryFields
            // and the copy methods iterate, already holds the new field.
            BuildItemList();
        }

        public void AddEntryField(string aFieldName, string aFieldValue, bool aLocked, bool aIsPasswordGenField)
        {
            EntryField lEF = new EntryField();
            lEF.FieldName = aFieldName;
            lEF.FieldValue = aFieldValue;
            lEF.Locked = aLocked;
            lEF.IsPasswordGenField = aIsPasswordGenField;
            AddEntryField(lEF);
        }

        public void RemoveEntryField(EntryField aEntryField)
        {
            Remove(aEntryField);
            lock (this)
            {
                NotifyLoaded();
            }

            needItemListBuild = true;
            BuildItemList();
        }

        public void RemoveUnlockedEntryFields()
        {
            bool lNextLoop = true;

            if (itemList != null)
            {
                // Each removal rebuilds itemList, so the scan stops at the first unlocked field
                // and starts over from index 0. Example: with [A locked, B, C], the first pass
                // removes B, the second removes C, and the third finds none and ends the loop.
                while (lNextLoop)
                {
                    lNextLoop = false;
                    for (int lLoop = 0; lLoop < itemList.Count; lLoop++)
                    {
                        if (itemList[lLoop] != null && !itemList[lLoop].Locked)
                        {
                            lNextLoop = true;
                            RemoveEntryField(itemList[lLoop]);
                            break;
                        }
                    }
                }
            }
        }

        public void ClearFields()
        {
            // Clears the inner list directly, so no CollectionChanged event and no Loaded is
            // raised; BuildItemList then empties the snapshot.
            Items.Clear();
            BuildItemList();
        }

        /// <summary>
        /// Replaces this list's contents with copies, made by EntryField.assign, of every non-null
        /// source field; a null source leaves the list unchanged.
        /// </summary>
        public void assign(EntryFieldList aEntryFieldList)
        {
            if (aEntryFieldList != null)
            {
                ClearFields();
                for (int lLoop=0; lLoop<aEntryFieldList.itemList.Count; lLoop++)
                {
                    if (aEntryFieldList.itemList[lLoop] != null)
                    {
                        EntryField lTmpEf = new EntryField();
                        lTmpEf.assign(aEntryFieldList.itemList[lLoop]);
                        AddEntryField(lTmpEf);
                    }
                }
            }
        }

        /// <summary>
        /// Works like assign but copies only the source's unlocked fields.
        /// </summary>
        public void assignUnlocked(EntryFieldList aEntryFieldList)
        {
            if (aEntryFieldList != null)
            {
                ClearFields();
                for (int lLoop = 0; lLoop < aEntryFieldList.itemList.Count; lLoop++)
                {
                    if (aEntryFieldList.itemList[lLoop] != null && !aEntryFieldList.itemList[lLoop].Locked)
                    {
                        EntryField lTmpEf = new EntryField();
                        lTmpEf.assign(aEntryFieldList.itemList[lLoop]);
                        AddEntryField(lTmpEf);
                    }
                }
            }
        }

        /// <summary>
        /// Appends copies of the source fields without clearing this list first.
        /// </summary>
        public void AddEntryFieldList(EntryFieldList aEntryFieldList)
        {
            if (aEntryFieldList != null)
            {
                for (int lLoop = 0; lLoop < aEntryFieldList.itemList.Count; lLoop++)
                {
                    if (aEntryFieldList.itemList[lLoop] != null)
                    {
                        EntryField lTmpEf = new EntryField();
                        lTmpEf.assign(aEntryFieldList.itemList[lLoop]);
                        AddEntryField(lTmpEf);
                    }
                }
            }
        }

        public event EventHandler Loaded;

        void NotifyLoaded()
        {
            if (Loaded != null)
            {
                Loaded(this, EventArgs.Empty);
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public List<EntryField> SortedItems
        {
            // Returns the same List instance as itemList, sorted only while needItemListBuild is
            // set.
            get
            {
                if (needItemListBuild)
                {
                    SortItemList();
                }

                return itemList;
            }
        }

        private List<EntryField> FItemList;
        /// <summary>
        /// Built lazily on first read; BuildItemList refills the same instance, so a reference
        /// taken earlier sees later changes.
        /// </summary>
        public List<EntryField> itemList
        {
            get
            {
                if (FItemList == null)
                {
                    BuildItemList();
                }

                return FItemList;
            }
        }
        public void BuildItemList()
        {
            if (FItemList == null)
            {
                FItemList = new List<EntryField>();
            }
            else
            {
                FItemList.Clear();
            }

            FItemList.AddRange(Items);
            needItemListBuild = false;
        }

        public void SortItemList()
        {
            if (FItemList == null)
            {
                FItemList = new List<EntryField>();
            }

            itemList.AddRange(Items);
            // Orders by FieldName with String.CompareTo, which compares using the current culture.
            itemList.Sort(delegate(EntryField e1, EntryField e2) { return e1.FieldName.CompareTo(e2.FieldName); });
            needItemListBuild = false;
        }

        public void WriteDataToBinary(BinaryWriter bw)
        {
            // Format: an Int32 count followed by each field's own data, in itemList order.
            bw.Write(itemList.Count);

            foreach (EntryField entryField in itemList)
            {
                entryField.WriteDataToBinary(bw);
            }
        }

        public void ReadDataFromBinary(BinaryReader br)
        {
            // Fields read here are appended to any already present; a count of zero or less reads
            // no fields.
            int iLoop = br.ReadInt32();

            for (int i = 0; i < iLoop; i++)
            {
                EntryField vE1 = new EntryField();
                vE1.ReadDataFromBinary(br);
                AddEntryField(vE1);
            }

            // eigentlich nicht nötig, da AddEntryField das schon berücksichtigt
            if (Items.Count > 0)
            {
                BuildItemList();
            }
        }
    }
}
