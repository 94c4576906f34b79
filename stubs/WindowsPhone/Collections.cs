// Stands in for the phone's element collections (System.Windows.PresentationFrameworkCollection,
// UIElementCollection, ItemCollection). An element added to one gets its owner as parent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace System.Windows
{
    public class PresentationFrameworkCollection<T> : IList<T>
    {
        private readonly List<T> FItems = new List<T>();
        private readonly FrameworkElement FOwner;

        public PresentationFrameworkCollection(FrameworkElement owner)
        {
            FOwner = owner;
        }

        protected virtual IList<T> ItemsList { get { return FItems; } }

        public T this[int index]
        {
            get { return ItemsList[index]; }
            set { Adopt(value); ItemsList[index] = value; }
        }

        public int Count { get { return ItemsList.Count; } }
        public bool IsReadOnly { get { return false; } }

        private void Adopt(T item)
        {
            if (FOwner != null)
                FOwner.Adopt(item);
        }

        /// <summary>
        /// Add and Insert store items in the control's own list even while an ItemsSource is set,
        /// where reads never show them; the phone's ItemCollection throws InvalidOperationException
        /// on changes in that state.
        /// </summary>
        public void Add(T item) { Adopt(item); FItems.Add(item); }
        public void Insert(int index, T item) { Adopt(item); FItems.Insert(index, item); }
        public bool Remove(T item) { return FItems.Remove(item); }
        public void RemoveAt(int index) { FItems.RemoveAt(index); }
        public void Clear() { FItems.Clear(); }
        public bool Contains(T item) { return ItemsList.Contains(item); }
        public int IndexOf(T item) { return ItemsList.IndexOf(item); }
        public void CopyTo(T[] array, int arrayIndex) { ItemsList.CopyTo(array, arrayIndex); }
        public IEnumerator<T> GetEnumerator() { return ItemsList.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace System.Windows.Controls
{
    public class UIElementCollection : PresentationFrameworkCollection<UIElement>
    {
        public UIElementCollection(FrameworkElement owner) : base(owner) { }
    }

    /// <summary>
    /// The items of an items control: its own, or those of its ItemsSource while one is set.
    /// </summary>
    public class ItemCollection : PresentationFrameworkCollection<object>
    {
        private readonly ItemsControl FOwner;

        public ItemCollection(ItemsControl owner) : base(owner)
        {
            FOwner = owner;
        }

        protected override IList<object> ItemsList
        {
            get { return FOwner.ItemsSource == null ? base.ItemsList : FOwner.ItemsSource.Cast<object>().ToList(); }
        }
    }
}
