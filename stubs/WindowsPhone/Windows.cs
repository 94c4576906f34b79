// Stands in for the phone's System.Windows: the element base classes, the application, message
// boxes and the clipboard. Properties hold values; nothing is rendered or laid out.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T newValue)
        {
            NewValue = newValue;
        }

        public T NewValue { get; private set; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    /// <summary>
    /// Property holds the property's name as a string here, where the phone's Setter holds a
    /// DependencyProperty.
    /// </summary>
    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class Style
    {
        private readonly List<Setter> FSetters = new List<Setter>();

        public Type TargetType { get; set; }
        public List<Setter> Setters { get { return FSetters; } }
    }

    /// <summary>
    /// Keeps its XAML and the component whose handlers its events name, so that one copy of its
    /// elements can be built later for each item.
    /// </summary>
    public class FrameworkTemplate
    {
        internal System.Xml.Linq.XElement Xaml { get; set; }
        internal object Component { get; set; }
    }

    public class DataTemplate : FrameworkTemplate
    {
        public DependencyObject LoadContent()
        {
            return XamlLoader.Build(Xaml, Component);
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public bool IsHitTestVisible { get; set; } = true;
        /// <summary>
        /// Nothing in this stub raises MouseLeftButtonUp, unlike the phone, which raises it when a
        /// touch is released over the element.
        /// </summary>
        public event MouseButtonEventHandler MouseLeftButtonUp;
    }

    public class FrameworkElement : UIElement
    {
        private object FDataContext;
        private ResourceDictionary FResources;

        public string Name { get; set; }
        public FrameworkElement Parent { get; internal set; }
        public Thickness Margin { get; set; }
        public double Width { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }

        public ResourceDictionary Resources
        {
            get { return FResources ?? (FResources = new ResourceDictionary()); }
            set { FResources = value; }
        }

        /// <summary>
        /// Inherited from the parent until set on this element.
        /// </summary>
        public object DataContext
        {
            // A null set on this element counts as unset here, so the parent's value shows through
            // again. On the phone, a locally set null stays null and stops the inheritance.
            get { return FDataContext ?? (Parent == null ? null : Parent.DataContext); }
            set { FDataContext = value; }
        }

        private Dictionary<string, object> FNameScope;
        private Dictionary<string, string> FBindings;

        /// <summary>
        /// The names registered by the XAML this element was built from.
        /// </summary>
        internal Dictionary<string, object> NameScope
        {
            get { return FNameScope ?? (FNameScope = new Dictionary<string, object>()); }
        }

        /// <summary>
        /// The {Binding} paths of its properties, read by the host's screen print.
        /// </summary>
        internal Dictionary<string, string> Bindings
        {
            get { return FBindings ?? (FBindings = new Dictionary<string, string>()); }
        }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }

        internal void RaiseUnloaded()
        {
            if (Unloaded != null)
                Unloaded(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Makes this element the parent of a child element; other values are left alone.
        /// </summary>
        internal void Adopt(object child)
        {
            FrameworkElement element = child as FrameworkElement;
            if (element != null)
                element.Parent = this;
        }

        public object FindName(string name)
        {
            object found;
            for (FrameworkElement element = this; element != null; element = element.Parent)
                if (element.FNameScope != null && element.FNameScope.TryGetValue(name, out found))
                    return found;
            return null;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class Content
    {
        /// <summary>
        /// Always 480, a fixed value, where the phone reports the actual width of the application's
        /// content area.
        /// </summary>
        public double ActualWidth { get { return 480; } }
    }

    public class SilverlightHost
    {
        private readonly Settings FSettings = new Settings();
        private readonly Content FContent = new Content();

        public Settings Settings { get { return FSettings; } }
        public Content Content { get { return FContent; } }
    }

    public class Application
    {
        private static Application FCurrent;
        private readonly ResourceDictionary FResources = new ResourceDictionary();
        private readonly SilverlightHost FHost = new SilverlightHost();
        private readonly List<object> FLifetimeObjects = new List<object>();

        public Application()
        {
            FCurrent = this;
            // Only these four theme resources are present, with fixed values whatever the phone's
            // theme, unlike the phone, which supplies many more theme keys.
            FResources["PhoneDarkThemeVisibility"] = Visibility.Visible;
            FResources["PhoneAccentBrush"] = new SolidColorBrush(Color.FromArgb(255, 27, 161, 226));
            FResources["PhoneChromeBrush"] = new SolidColorBrush(Color.FromArgb(255, 31, 31, 31));
            FResources["PhoneBackgroundBrush"] = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        }

        public static Application Current { get { return FCurrent; } }
        public ResourceDictionary Resources { get { return FResources; } }
        public SilverlightHost Host { get { return FHost; } }
        public List<object> ApplicationLifetimeObjects { get { return FLifetimeObjects; } }
        public UIElement RootVisual { get; set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, XamlLoader.ReadResource(resourceLocator));
        }

        /// <summary>
        /// Hands an exception from the app's own work to its handler; false when none handled it.
        /// </summary>
        internal bool RaiseUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs() { ExceptionObject = exception };
            if (UnhandledException != null)
                UnhandledException(this, e);
            return e.Handled;
        }
    }

    /// <summary>
    /// The host prints each message box and answers OK, or Cancel when told so for the next one.
    /// </summary>
    public static class MessageBox
    {
        internal static bool CancelNext;

        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // A box with only OK answers OK and leaves CancelNext as it is, so a Cancel set for
            // the next box waits for the next OKCancel one. The phone's box instead blocks until
            // the user chooses.
            MessageBoxResult result = button == MessageBoxButton.OKCancel && CancelNext ? MessageBoxResult.Cancel : MessageBoxResult.OK;
            if (button == MessageBoxButton.OKCancel)
                CancelNext = false;
            PhoneLog.Add("message: " + (caption.Length > 0 ? caption + ": " : "") + messageBoxText + " -> " + result);
            return result;
        }
    }

    public static class Clipboard
    {
        internal static string Text { get; private set; }

        public static void SetText(string text)
        {
            Text = text;
        }
    }

    /// <summary>
    /// What the phone showed besides the screen (message boxes, launched tasks), for the host to
    /// print.
    /// </summary>
    internal static class PhoneLog
    {
        private static readonly List<string> FLines = new List<string>();

        public static void Add(string line)
        {
            lock (FLines)
                FLines.Add(line);
        }

        public static List<string> Take()
        {
            lock (FLines)
            {
                List<string> lines = new List<string>(FLines);
                FLines.Clear();
                return lines;
            }
        }
    }
}
