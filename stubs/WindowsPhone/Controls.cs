// Stands in for the phone's System.Windows.Controls: the controls keep what the code reads and
// writes, and raise their change events when a value changes. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        private bool FIsEnabled = true;

        public bool IsEnabled
        {
            get { return FIsEnabled; }
            set { FIsEnabled = value; }
        }

        public double FontSize { get; set; }
        public Brush Foreground { get; set; }
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        protected object DefaultStyleKey { get; set; }

        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;

        internal void RaiseFocus(bool got)
        {
            RoutedEventHandler handler = got ? GotFocus : LostFocus;
            if (handler != null)
                handler(this, new RoutedEventArgs());
        }

        private FrameworkElement FTemplateRoot;

        /// <summary>
        /// Builds the template of the default style that DefaultStyleKey names, from the
        /// Themes/generic.xaml of that type's assembly; false when there is none.
        /// </summary>
        public bool ApplyTemplate()
        {
            Type key = DefaultStyleKey as Type;
            Style style = key == null ? null : XamlLoader.DefaultStyle(key);
            Setter template = style == null ? null : style.Setters.Find(s => s.Property == "Template");
            if (template == null || FTemplateRoot != null)
                return false;
            FTemplateRoot = XamlLoader.Build(((ControlTemplate)template.Value).Xaml, this);
            Adopt(FTemplateRoot);
            OnApplyTemplate();
            return true;
        }

        public virtual void OnApplyTemplate()
        {
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            object child = null;
            if (FTemplateRoot != null)
                FTemplateRoot.NameScope.TryGetValue(childName, out child);
            return child as DependencyObject;
        }
    }

    public class ContentControl : Control
    {
        private object FContent;

        public object Content
        {
            get { return FContent; }
            set
            {
                FContent = value;
                Adopt(value);
            }
        }
    }

    public class UserControl : Control
    {
        private UIElement FContent;

        public UIElement Content
        {
            get { return FContent; }
            set
            {
                FContent = value;
                Adopt(value);
            }
        }
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected internal virtual void OnNavigatingFrom(NavigatingCancelEventArgs e) { }
        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class ListBoxItem : ContentControl
    {
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class ControlTemplate : FrameworkTemplate
    {
    }

    public class ContentPresenter : FrameworkElement
    {
    }

    public class ItemsPresenter : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        private string FText = "";

        public string Text
        {
            get { return FText; }
            set
            {
                if (value == FText)
                    return;
                FText = value;
                if (TextChanged != null)
                    TextChanged(this, new TextChangedEventArgs());
            }
        }

        public event TextChangedEventHandler TextChanged;

        /// <summary>
        /// Does nothing in this stub, unlike the phone's TextBox, which selects all of its text.
        /// </summary>
        public void SelectAll()
        {
        }
    }

    public class PasswordBox : Control
    {
        private string FPassword = "";

        public string Password
        {
            get { return FPassword; }
            set
            {
                if (value == FPassword)
                    return;
                FPassword = value;
                if (PasswordChanged != null)
                    PasswordChanged(this, new RoutedEventArgs());
            }
        }

        public event RoutedEventHandler PasswordChanged;
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class Panel : FrameworkElement
    {
        private readonly UIElementCollection FChildren;

        public Panel()
        {
            FChildren = new UIElementCollection(this);
        }

        public UIElementCollection Children { get { return FChildren; } }
    }

    public class StackPanel : Panel
    {
    }

    public struct GridLength
    {
        public GridLength(double pixels) : this()
        {
            Value = pixels;
        }

        public double Value { get; private set; }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public class Grid : Panel
    {
        private readonly List<RowDefinition> FRowDefinitions = new List<RowDefinition>();

        public List<RowDefinition> RowDefinitions { get { return FRowDefinitions; } }

        /// <summary>
        /// Empty in this stub, so the row is dropped, unlike the phone's Grid, which stores it as
        /// the Grid.Row attached value that layout uses.
        /// </summary>
        public static void SetRow(FrameworkElement element, int value)
        {
        }
    }

    public class ItemsControl : Control
    {
        private readonly ItemCollection FItems;
        private readonly ItemContainerGenerator FGenerator;

        public ItemsControl()
        {
            FItems = new ItemCollection(this);
            FGenerator = new ItemContainerGenerator(this);
        }

        public ItemCollection Items { get { return FItems; } }
        /// <summary>
        /// Stored with no check, unlike the phone's ItemsControl, which throws when Items already
        /// holds items of its own.
        /// </summary>
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public ItemContainerGenerator ItemContainerGenerator { get { return FGenerator; } }
    }

    /// <summary>
    /// Gives one ListBoxItem per item, with the item as its content and data context.
    /// </summary>
    public class ItemContainerGenerator
    {
        private readonly ItemsControl FOwner;
        private readonly Dictionary<object, ListBoxItem> FContainers = new Dictionary<object, ListBoxItem>();

        public ItemContainerGenerator(ItemsControl owner)
        {
            FOwner = owner;
        }

        /// <summary>
        /// Creates a container on first request for any item in Items and keeps it for that item,
        /// so equal items share one; the phone gives only containers that layout has already
        /// generated, and null otherwise.
        /// </summary>
        public DependencyObject ContainerFromItem(object item)
        {
            if (item == null || !FOwner.Items.Contains(item))
                return null;
            ListBoxItem container;
            if (!FContainers.TryGetValue(item, out container))
            {
                container = new ListBoxItem() { Content = item, DataContext = item };
                container.Parent = FOwner;
                FContainers[item] = container;
            }
            return container;
        }
    }

    /// <summary>
    /// Carries nothing, unlike the phone's args, which list the added and removed items.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : Selector
    {
        public Style ItemContainerStyle { get; set; }
    }

    public class Slider : RangeBase
    {
    }

    public class ProgressBar : RangeBase
    {
        public bool IsIndeterminate { get; set; }
    }
}
