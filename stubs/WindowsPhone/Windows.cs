// Stands in for the phone's System.Windows: the element base classes, the application, message
// boxes and the clipboard. Properties hold values; nothing is rendered or laid out.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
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
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class Style
    {
    }

    /// <summary>
    /// Keeps its XAML, so that one copy of its elements can be built later for each item.
    /// </summary>
    public class DataTemplate
    {
        public System.Xml.Linq.XElement Xaml { get; set; }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public bool IsHitTestVisible { get; set; } = true;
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
        public double Height { get; set; }
        public double ActualWidth { get { return Width; } }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public Style Style { get; set; }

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
            get { return FDataContext ?? (Parent == null ? null : Parent.DataContext); }
            set { FDataContext = value; }
        }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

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
        }

        public static Application Current { get { return FCurrent; } }
        public ResourceDictionary Resources { get { return FResources; } }
        public SilverlightHost Host { get { return FHost; } }
        public List<object> ApplicationLifetimeObjects { get { return FLifetimeObjects; } }
        public UIElement RootVisual { get; set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
        }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return MessageBoxResult.OK;
        }
    }

    public static class Clipboard
    {
        public static string Text { get; private set; }

        public static void SetText(string text)
        {
            Text = text;
        }
    }
}
