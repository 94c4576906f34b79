using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.IO.IsolatedStorage;

namespace Cryp2pass
{
    /// <summary>
    /// Observable list of templates that also keeps a plain List copy, itemList, rebuilt after each
    /// add or remove made through these methods, each of which also raises Loaded.
    /// </summary>
    public class TemplateList : ObservableCollection<Template>
    {
        /// <summary>
        /// Add an Template to the list.
        /// </summary>
        /// <param name="aTemplate"></param>
        public void AddTemplate(Template aTemplate)
        {
            Add(aTemplate);
            // Loaded handlers run while this list is locked.
            lock (this)
            {
                NotifyLoaded();
            }
            needItemListBuild = true;
            BuildItemList();
        }

        /// <summary>
        /// Remove an Template from the list.
        /// </summary>
        /// <param name="aTemplate"></param>
        public void RemoveTemplate(Template aTemplate)
        {
            Remove(aTemplate);
            lock (this)
            {
                NotifyLoaded();
            }
            needItemListBuild = true;
            BuildItemList();
        }

        /// <summary>
        /// Clear List
        /// </summary>
        public void ClearTemplates()
        {
            // Clears the inner list directly, so neither CollectionChanged nor Loaded is raised;
            // the cached copy is emptied afterwards.
            Items.Clear();
            BuildItemList();
        }

        /// <summary>
        /// Copy List-Items
        /// </summary>
        public void assign(TemplateList aTemplateList)
        {
            // A null source leaves this list unchanged. Null entries in the source are skipped;
            // every other entry is copied into a new Template through Template.assign.
            if (aTemplateList != null)
            {
                ClearTemplates();
                for (Int32 i = 0; i < aTemplateList.itemList.Count; i++)
                {
                    if (aTemplateList.itemList[i] != null)
                    {
                        Template myTemplate = new Template();
                        myTemplate.assign(aTemplateList.itemList[i]);
                        this.AddTemplate(myTemplate);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a list with all entries of the collection.
        /// </summary>
        public void BuildItemList()
        {
            if (_itemList == null)
            {
                _itemList = new List<Template>();
            }
            else
            {
                // The existing List instance is reused, so callers holding itemList see the new
                // contents.
                _itemList.Clear();
            }
            _itemList.AddRange(Items);
            needItemListBuild = false;
        }
        /// <summary>
        /// Gets the list of items, building it first if needed.
        /// </summary>
        public List<Template> itemList
        {
            get
            {
                // Built only when no list exists yet; otherwise the last built copy is returned.
                if (_itemList == null)
                {
                    BuildItemList();
                }
                return _itemList;
            }
        }

        /// <summary>
        /// Gets a list of sorted items. This list is ment for client-presentation.
        /// </summary>
        public List<Template> SortedItems
        {
            get

            {
                List<Template> result = new List<Template>();
                result.AddRange(Items);
                // Culture-sensitive string comparison; TemplateName must be non-null, and
                // templates with equal names may come out in any order.
                result.Sort((e1, e2) =>
                {
                    return e1.TemplateName.CompareTo(e2.TemplateName);
                });
                needItemListBuild = false;
                return result;
            }
        }

        /// <summary>
        /// Loaded event
        /// </summary>
        public event EventHandler Loaded;
        private void NotifyLoaded()
        {
            if (Loaded != null)
            {
                Loaded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes all Items to a binary stream.
        /// </summary>
        /// <param name="bw"></param>
        public void WriteDataToBinary(BinaryWriter bw)
        {
            // Format: an Int32 count followed by each template's own record; an empty list writes
            // only the count.
            bw.Write(itemList.Count);
            foreach (Template e in itemList)
            {
                e.WriteDataToBinary(bw);
            }
        }

        /// <summary>
        /// reads all Items from a binary stream.
        /// </summary>
        /// <param name="br"></param>
        public void ReadDataFromBinary(BinaryReader br)
        {
            // Items are appended to what the list already holds, with Loaded raised once per item;
            // a count of zero or less reads nothing more.
            Int32 cnt = br.ReadInt32();
            for (Int32 index = 0; index < cnt; index++)
            {
                Template e = new Template();
                e.ReadDataFromBinary(br);
                AddTemplate(e);
            }
            if (Items.Count > 0)
            {
                BuildItemList();
            }
        }

        public bool needItemListBuild = true;
        private List<Template> _itemList;
    }


}
