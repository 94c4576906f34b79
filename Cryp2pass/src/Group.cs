using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Windows;
using System.Windows.Media;
using System.Globalization;

namespace Cryp2pass
{
	//This is a simple customization of the ObservableCollection that simply exposes a key
	//which can be bound to for showing group names to the user.
	public class Group<T> : ObservableCollection<T>
	{
		public Group(string name, IEnumerable<T> items)
		{
			Key = name;
			foreach (T item in items)
			{
				this.Add(item);
			}
		}

		/// <summary>
		/// Two groups are equal when their Keys match; items are not compared. A null Key on this
		/// side throws.
		/// </summary>
		public override bool Equals(object obj)
		{
			Group<T> that = obj as Group<T>;
			return (that != null) && (this.Key.Equals(that.Key));
		}

		public bool HasItems
		{
			get
			{
				return (this.Count != 0);
			}

			// Empty setter so an assignment, for example from a binding, is ignored.
			private set
			{
			}
		}

		/// <summary>
		/// Same brush choice as GroupToBrushValueConverter: accent with items, chrome when empty.
		/// </summary>
		public object Convert(object value, Type targetType,
        object parameter, CultureInfo culture)
		{
			if (this.HasItems)
				return (SolidColorBrush)Application.Current.Resources["PhoneAccentBrush"];
			else
				return (SolidColorBrush)Application.Current.Resources["PhoneChromeBrush"];
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public string Key { get; set; }
	}

	public static class EnumerableExtensions
	{
		/// <summary>
		/// Copies items in enumeration order; a null collection throws on the foreach.
		/// </summary>
		public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> collection)
		{
			var resultEntryItems = new ObservableCollection<T>();

			foreach (var dataItem in collection)
			{
				resultEntryItems.Add(dataItem);
			}

			return resultEntryItems;
		}
	}


	public class GroupToBrushValueConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, //targetType is of type Brush, will fail otherwise
        object parameter, CultureInfo culture)
		{
			// Any value that is not a Group of Entry yields null, so no brush is applied.
			Group<Entry> group = value as Group<Entry>;
			object result = null;
			if (group != null)
			{
				if (group.Count == 0)
				{
					result = (SolidColorBrush)Application.Current.Resources["PhoneChromeBrush"];
				}
				else
				{
					result = (SolidColorBrush)Application.Current.Resources["PhoneAccentBrush"];
				}
			}
			return result;
		}

		// No need to implement converting back on a one-way binding 
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
