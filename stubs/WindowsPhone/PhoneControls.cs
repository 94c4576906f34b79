// Stands in for the phone's Microsoft.Phone.Controls (Microsoft.Phone and the phone toolkit): the
// page, the frame that navigates pages, and the panorama, pivot, pickers, switches and menus.
// Values are kept and change events raised; nothing is drawn or animated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        private readonly Dictionary<string, object> FState = new Dictionary<string, object>();

        public IDictionary<string, object> State { get { return FState; } }
        public IApplicationBar ApplicationBar { get; set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        protected internal virtual void OnBackKeyPress(CancelEventArgs e) { }

        /// <summary>
        /// The hardware Back key; true when the page cancelled it.
        /// </summary>
        internal bool PressBack()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (BackKeyPress != null)
                BackKeyPress(this, e);
            OnBackKeyPress(e);
            return e.Cancel;
        }
    }

    /// <summary>
    /// Navigates to "/X.xaml?k=v": creates the page class that X.xaml's x:Class names. As on the
    /// phone, a navigation runs after the work that asked for it.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<KeyValuePair<PhoneApplicationPage, Uri>> FBackStack = new Stack<KeyValuePair<PhoneApplicationPage, Uri>>();
        private Uri FSource;

        public PhoneApplicationFrame()
        {
            Current = this;
        }

        /// <summary>
        /// The frame the host navigates to the app's start page.
        /// </summary>
        internal static PhoneApplicationFrame Current { get; private set; }

        public bool CanGoBack { get { return FBackStack.Count > 0; } }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() => Show(CreatePage(source), source, true));
            return true;
        }

        public void GoBack()
        {
            KeyValuePair<PhoneApplicationPage, Uri> previous = FBackStack.Pop();
            Dispatcher.BeginInvoke(() => Show(previous.Key, previous.Value, false));
        }

        private PhoneApplicationPage CreatePage(Uri source)
        {
            string path = source.OriginalString.Split('?')[0].TrimStart('/');
            Assembly app = Application.Current.GetType().Assembly;
            XElement root = XamlLoader.ReadResource(new Uri("/" + app.GetName().Name + ";component/" + path, UriKind.Relative));
            Type type = root == null ? null : app.GetType((string)root.Attribute(XamlLoader.X + "Class"));
            if (type == null)
            {
                NavigationFailedEventArgs e = new NavigationFailedEventArgs() { Exception = new InvalidOperationException("No page at " + source) };
                if (NavigationFailed != null)
                    NavigationFailed(this, e);
                // Throws after the NavigationFailed handlers run, whatever they do; the phone's
                // args carry Handled, which lets a handler stop the exception.
                throw e.Exception;
            }
            return (PhoneApplicationPage)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Shows the page; a forward navigation keeps the old page for Back.
        /// </summary>
        private void Show(PhoneApplicationPage page, Uri source, bool forward)
        {
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            // Every navigation, forward or back, gets these args with IsNavigationInitiator true;
            // the phone's args also give the navigation mode and target Uri.
            NavigationEventArgs e = new NavigationEventArgs(true);
            if (old != null)
            {
                NavigatingCancelEventArgs cancel = new NavigatingCancelEventArgs();
                old.OnNavigatingFrom(cancel);
                if (cancel.Cancel)
                    return;
                old.OnNavigatedFrom(e);
                if (forward)
                    FBackStack.Push(new KeyValuePair<PhoneApplicationPage, Uri>(old, FSource));
            }
            Dictionary<string, string> query = new Dictionary<string, string>();
            string[] parts = source.OriginalString.Split(new[] { '?' }, 2);
            if (parts.Length > 1)
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] keyValue = pair.Split(new[] { '=' }, 2);
                    query[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1]) : "";
                }
            FSource = source;
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(query);
            Content = page;
            page.OnNavigatedTo(e);
            page.RaiseLoaded();
            if (Navigated != null)
                Navigated(this, e);
        }

        /// <summary>
        /// The app goes to the background: its page is left for outside the app.
        /// </summary>
        internal void Leave()
        {
            PhoneApplicationPage page = Content as PhoneApplicationPage;
            if (page != null)
                page.OnNavigatedFrom(new NavigationEventArgs(false));
        }

        /// <summary>
        /// The app comes back to the page it left.
        /// </summary>
        internal void Return()
        {
            PhoneApplicationPage page = Content as PhoneApplicationPage;
            if (page != null)
                page.OnNavigatedTo(new NavigationEventArgs(false));
        }
    }

    public class TransitionFrame : PhoneApplicationFrame
    {
    }

    public class Panorama : Selector
    {
        private object FDefaultItem;

        /// <summary>
        /// The item the panorama opens on.
        /// </summary>
        public object DefaultItem
        {
            get { return FDefaultItem; }
            set
            {
                FDefaultItem = value;
                SelectedIndex = Items.IndexOf(value);
            }
        }
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class Pivot : Selector
    {
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class LongListSelector : Control
    {
        private object FSelectedItem;

        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        public object SelectedItem
        {
            get { return FSelectedItem; }
            set
            {
                if (value == FSelectedItem)
                    return;
                FSelectedItem = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        public event SelectionChangedEventHandler SelectionChanged;
    }

    public class ListPicker : Selector
    {
    }

    public class ToggleSwitch : ToggleButton
    {
    }

    public class DateTimeValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gives only the new value, unlike the toolkit's args, which also carry OldDateTime.
        /// </summary>
        public DateTimeValueChangedEventArgs(DateTime? newDateTime)
        {
            NewDateTime = newDateTime;
        }

        public DateTime? NewDateTime { get; private set; }
    }

    public class DatePicker : Control
    {
        private DateTime? FValue = DateTime.Today;

        public DateTime? Value
        {
            get { return FValue; }
            set
            {
                if (value == FValue)
                    return;
                FValue = value;
                if (ValueChanged != null)
                    ValueChanged(this, new DateTimeValueChangedEventArgs(value));
            }
        }

        public event EventHandler<DateTimeValueChangedEventArgs> ValueChanged;
    }

    public class PerformanceProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public class MenuItem : ButtonBase
    {
        public object Header { get; set; }
    }

    public class ContextMenu : ItemsControl
    {
    }

    public static class ContextMenuService
    {
        private static readonly ConditionalWeakTable<DependencyObject, ContextMenu> FMenus = new ConditionalWeakTable<DependencyObject, ContextMenu>();

        public static ContextMenu GetContextMenu(DependencyObject element)
        {
            ContextMenu menu;
            return FMenus.TryGetValue(element, out menu) ? menu : null;
        }

        /// <summary>
        /// The menu takes its element's data context.
        /// </summary>
        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            FMenus.AddOrUpdate(element, value);
            // A null menu throws here, unlike the phone's service, which takes null to clear the
            // menu.
            value.Parent = element as FrameworkElement;
        }
    }

    public class GestureListener
    {
        public event EventHandler<PinchStartedGestureEventArgs> PinchStarted;
        public event EventHandler<PinchGestureEventArgs> PinchDelta;
        public event EventHandler<PinchGestureEventArgs> PinchCompleted;

        /// <summary>
        /// Two fingers that start 100 apart and move until they are ratio times as far apart.
        /// </summary>
        internal void PinchMove(double ratio)
        {
            if (PinchStarted != null)
                PinchStarted(this, new PinchStartedGestureEventArgs(Fingers(1)));
            if (PinchDelta != null)
                PinchDelta(this, new PinchGestureEventArgs(Fingers(ratio), ratio));
        }

        /// <summary>
        /// The fingers leave the screen.
        /// </summary>
        internal void PinchEnd(double ratio)
        {
            if (PinchCompleted != null)
                PinchCompleted(this, new PinchGestureEventArgs(Fingers(ratio), ratio));
        }

        private static Point[] Fingers(double ratio)
        {
            return new[] { new Point(150 - 50 * ratio, 100), new Point(150 + 50 * ratio, 100) };
        }
    }

    public static class GestureService
    {
        private static readonly ConditionalWeakTable<DependencyObject, GestureListener> FListeners = new ConditionalWeakTable<DependencyObject, GestureListener>();

        /// <summary>
        /// The element's listener, or null when it has none.
        /// </summary>
        internal static GestureListener FindGestureListener(DependencyObject element)
        {
            GestureListener listener;
            return FListeners.TryGetValue(element, out listener) ? listener : null;
        }

        public static void SetGestureListener(DependencyObject element, GestureListener value)
        {
            FListeners.AddOrUpdate(element, value);
        }
    }

    public static class TiltEffect
    {
        private static readonly List<Type> FTiltableItems = new List<Type>();

        /// <summary>
        /// Starts empty, unlike the toolkit's TiltEffect, whose list already holds ButtonBase and
        /// ListBoxItem.
        /// </summary>
        public static IList<Type> TiltableItems { get { return FTiltableItems; } }
    }

    public class GestureEventArgs : EventArgs
    {
        private readonly Point[] FPositions;

        public GestureEventArgs(Point[] positions)
        {
            FPositions = positions;
        }

        public Point GetPosition(UIElement relativeTo, int index)
        {
            // relativeTo is ignored, so every element gets the same points, unlike the toolkit,
            // which gives each finger's position relative to that element.
            return FPositions[index];
        }
    }

    public class PinchStartedGestureEventArgs : GestureEventArgs
    {
        public PinchStartedGestureEventArgs(Point[] positions) : base(positions) { }
    }

    public class PinchGestureEventArgs : GestureEventArgs
    {
        public PinchGestureEventArgs(Point[] positions, double distanceRatio) : base(positions)
        {
            DistanceRatio = distanceRatio;
        }

        public double DistanceRatio { get; private set; }
    }
}

namespace Microsoft.Phone.Controls.Primitives
{
    /// <summary>
    /// Only imported by the app.
    /// </summary>
    public class PanoramaPanel
    {
    }
}
