// Stands in for the phone's screen: what the user sees of the open popup or page, printed as
// text, and the lookup of what the user touches by name or label.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    internal static class Screen
    {
        public static PhoneApplicationPage Page
        {
            get { return PhoneApplicationFrame.Current.Content as PhoneApplicationPage; }
        }

        /// <summary>
        /// The open popup above the page, else the page.
        /// </summary>
        public static FrameworkElement Surface
        {
            get
            {
                Popup popup = Popup.OpenPopups.LastOrDefault();
                return popup != null ? (FrameworkElement)popup.Child : Page;
            }
        }

        /// <summary>
        /// The elements the user can reach, depth first.
        /// </summary>
        public static IEnumerable<FrameworkElement> Tree(FrameworkElement root)
        {
            if (root == null)
                yield break;
            yield return root;
            foreach (FrameworkElement child in Children(root))
                foreach (FrameworkElement element in Tree(child))
                    yield return element;
        }

        /// <summary>
        /// Children come only from panel children, content and panorama or pivot items. Unlike
        /// Silverlight's visual tree, control template parts and list item containers are never
        /// reached, so list items are reached through Items and BuildItem instead.
        /// </summary>
        private static IEnumerable<FrameworkElement> Children(FrameworkElement element)
        {
            IEnumerable children = null;
            if (element is Panel)
                children = ((Panel)element).Children;
            else if (element is ContentControl)
                children = new[] { ((ContentControl)element).Content };
            else if (element is UserControl)
                children = new[] { ((UserControl)element).Content };
            else if (element is Panorama || element is Pivot)
                children = ((ItemsControl)element).Items;
            return children == null ? Enumerable.Empty<FrameworkElement>() : children.OfType<FrameworkElement>();
        }

        /// <summary>
        /// What is shown, by x:Name; else a button by its label or a panorama or pivot page by its
        /// header.
        /// </summary>
        public static FrameworkElement Find(string name)
        {
            List<FrameworkElement> visible = Tree(Surface).Where(Shown).ToList();
            FrameworkElement found = visible.FirstOrDefault(e => e.Name == name)
                ?? visible.FirstOrDefault(e => (e is ButtonBase || e is PanoramaItem || e is PivotItem) && Label(e) == name);
            if (found == null)
                throw new UserError("nothing named " + name);
            return found;
        }

        /// <summary>
        /// Shown unless it or a parent is collapsed, or it is on a panorama or pivot page that is
        /// not the selected one.
        /// </summary>
        private static bool Shown(FrameworkElement element)
        {
            for (FrameworkElement e = element; e != null; e = e.Parent)
            {
                if (e.Visibility == Visibility.Collapsed)
                    return false;
                Selector pages = e.Parent as Selector;
                if ((pages is Panorama || pages is Pivot) && pages.Items.IndexOf(e) != ShownPage(pages))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The panorama or pivot page shown: the selected one, else the nearest there is.
        /// </summary>
        private static int ShownPage(Selector pages)
        {
            return Math.Max(0, Math.Min(pages.SelectedIndex, pages.Items.Count - 1));
        }

        public static string Label(FrameworkElement element)
        {
            if (element is ContentControl && !(element is PanoramaItem || element is PivotItem || element is MenuItem))
                return Bound(element, "Content", ((ContentControl)element).Content);
            if (element is PanoramaItem)
                return Bound(element, "Header", ((PanoramaItem)element).Header);
            if (element is PivotItem)
                return Bound(element, "Header", ((PivotItem)element).Header);
            if (element is MenuItem)
                return Bound(element, "Header", ((MenuItem)element).Header);
            return "";
        }

        /// <summary>
        /// A property's value, or the value its {Binding} path reads from the data context.
        /// </summary>
        private static string Bound(FrameworkElement element, string property, object value)
        {
            string path;
            if (element.Bindings.TryGetValue(property, out path))
            {
                object context = element.DataContext;
                value = context == null || path == "" ? context : context.GetType().GetProperty(path).GetValue(context);
            }
            return value is FrameworkElement ? "" : Convert.ToString(value);
        }

        /// <summary>
        /// A list's items; a grouped list's items, group after group.
        /// </summary>
        public static IEnumerable<object> Items(FrameworkElement list)
        {
            if (list is ItemsControl)
                return ((ItemsControl)list).Items;
            LongListSelector grouped = list as LongListSelector;
            if (grouped != null && grouped.ItemsSource != null)
                return grouped.ItemsSource.Cast<IEnumerable>().SelectMany(g => g.Cast<object>());
            return Enumerable.Empty<object>();
        }

        /// <summary>
        /// One item's elements from the list's item template, or from its item style's content
        /// template, with the item as data context.
        /// </summary>
        public static FrameworkElement BuildItem(FrameworkElement list, object item)
        {
            DataTemplate template = list is LongListSelector ? ((LongListSelector)list).ItemTemplate : ((ItemsControl)list).ItemTemplate;
            ListBox listBox = list as ListBox;
            if (template == null && listBox != null && listBox.ItemContainerStyle != null)
                template = listBox.ItemContainerStyle.Setters.Where(s => s.Property == "ContentTemplate").Select(s => s.Value).FirstOrDefault() as DataTemplate;
            FrameworkElement root = template == null ? null : (FrameworkElement)template.LoadContent();
            if (root != null)
                root.DataContext = item;
            return root;
        }

        private static string ItemText(FrameworkElement list, object item)
        {
            FrameworkElement root = BuildItem(list, item);
            if (root == null)
                return Convert.ToString(item);
            return string.Join(" | ", Tree(root).Select(e => e is TextBlock ? Bound(e, "Text", ((TextBlock)e).Text) : e is ButtonBase ? "[" + Label(e) + "]" : null)
                .Where(t => !string.IsNullOrEmpty(t)));
        }

        public static void Print()
        {
            Popup popup = Popup.OpenPopups.LastOrDefault();
            Console.WriteLine(popup != null ? "=== popup " + popup.Child.GetType().Name + " over " + Page.GetType().Name + " ===" : "=== " + (Page == null ? "no page" : Page.GetType().Name) + " ===");
            foreach (FrameworkElement element in Tree(Surface).Where(Shown))
            {
                string line = Describe(element);
                if (line != null)
                    Console.WriteLine(line);
            }
            IApplicationBar bar = popup == null && Page != null ? Page.ApplicationBar : null;
            if (bar != null && bar.IsVisible && bar.Buttons.Count + bar.MenuItems.Count > 0)
                Console.WriteLine("appbar: " + string.Join(" ", AppBarItems(bar).Select(b => "[" + b.Text + (b.IsEnabled ? "" : " (disabled)") + "]")));
            if (Clipboard.Text != null)
                Console.WriteLine("clipboard: " + Clipboard.Text);
            PrintLog();
        }

        /// <summary>
        /// The app bar's buttons, then its menu items.
        /// </summary>
        public static IEnumerable<ApplicationBarMenuItem> AppBarItems(IApplicationBar bar)
        {
            return bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>());
        }

        public static void PrintLog()
        {
            foreach (string line in PhoneLog.Take())
                Console.WriteLine(line);
        }

        private static string Describe(FrameworkElement element)
        {
            string name = string.IsNullOrEmpty(element.Name) ? "" : element.Name + " ";
            string state = element is Control && !((Control)element).IsEnabled ? " (disabled)" : "";
            if (element is Panorama || element is Pivot)
            {
                Selector pages = (Selector)element;
                return name + (element is Panorama ? "panorama: " : "pivot: ") + string.Join(" | ", pages.Items.OfType<FrameworkElement>()
                    .Select((p, i) => i == ShownPage(pages) ? "*" + Label(p) + "*" : Label(p)));
            }
            LongListSelector grouped = element as LongListSelector;
            if (grouped != null)
            {
                int index = 0;
                return name + "list:" + string.Concat((grouped.ItemsSource ?? new object[0]).Cast<IEnumerable>().Where(g => g.Cast<object>().Any())
                    .Select(g => "\n  " + g.GetType().GetProperty("Key").GetValue(g) + string.Concat(g.Cast<object>().Select(item => "\n    [" + index++ + "] " + ItemText(element, item)))));
            }
            if (element is Selector)
            {
                List<object> items = Items(element).ToList();
                string header = name + "list (selected " + ((Selector)element).SelectedIndex + "):";
                return header + string.Concat(items.Select((item, i) => "\n  [" + i + "] " + ItemText(element, item)));
            }
            if (element is TextBox)
                return name + "textbox: \"" + ((TextBox)element).Text + "\"" + state;
            if (element is PasswordBox)
                return name + "password: " + ((PasswordBox)element).Password.Length + " chars" + state;
            if (element is TextBlock)
            {
                string text = Bound(element, "Text", ((TextBlock)element).Text);
                return string.IsNullOrEmpty(text) ? null : name + "text: " + text;
            }
            if (element is ToggleSwitch)
                return name + "switch: " + (((ToggleSwitch)element).IsChecked == true ? "on" : "off");
            if (element is ButtonBase)
                return name + "[" + Label(element) + "]" + state;
            if (element is RangeBase && !(element is ProgressBar))
                return name + "slider: " + ((RangeBase)element).Value;
            if (element is DatePicker)
                return name + "date: " + (((DatePicker)element).Value.HasValue ? ((DatePicker)element).Value.Value.ToString("yyyy-MM-dd") : "");
            if (element is Image && ((Image)element).Source is System.Windows.Media.Imaging.BitmapImage)
                return name + "image: " + ((System.Windows.Media.Imaging.BitmapImage)((Image)element).Source).UriSource;
            if ((element is ProgressBar && ((ProgressBar)element).IsIndeterminate) || (element is PerformanceProgressBar && ((PerformanceProgressBar)element).IsIndeterminate))
                return name + "busy";
            return null;
        }
    }
}
