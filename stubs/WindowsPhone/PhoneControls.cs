// Stands in for the phone's Microsoft.Phone.Controls (Microsoft.Phone and the phone toolkit): the
// page, the frame that navigates pages, and the panorama, pivot, pickers, switches and menus.
// Values are kept and change events raised; nothing is drawn or animated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        private readonly Dictionary<string, object> FState = new Dictionary<string, object>();

        public IDictionary<string, object> State { get { return FState; } }
        public IApplicationBar ApplicationBar { get; set; }

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        public bool CanGoBack { get { return false; } }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool Navigate(Uri source)
        {
            return false;
        }

        public void GoBack()
        {
        }
    }

    public class TransitionFrame : PhoneApplicationFrame
    {
    }

    public class Panorama : Selector
    {
        public string Title { get; set; }
        public object DefaultItem { get; set; }
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class Pivot : Selector
    {
        public string Title { get; set; }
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
        public DataTemplate GroupHeaderTemplate { get; set; }

        public object SelectedItem
        {
            get { return FSelectedItem; }
            set
            {
                if (value == FSelectedItem)
                    return;
                object removed = FSelectedItem;
                FSelectedItem = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs(removed == null ? new object[0] : new[] { removed }, value == null ? new object[0] : new[] { value }));
            }
        }

        public event SelectionChangedEventHandler SelectionChanged;
    }

    public class ListPicker : Selector
    {
        public object Header { get; set; }
        public DataTemplate FullModeItemTemplate { get; set; }
    }

    public class ToggleSwitch : ToggleButton
    {
        public object Header { get; set; }
    }

    public class DateTimeValueChangedEventArgs : EventArgs
    {
        public DateTimeValueChangedEventArgs(DateTime? oldDateTime, DateTime? newDateTime)
        {
            OldDateTime = oldDateTime;
            NewDateTime = newDateTime;
        }

        public DateTime? OldDateTime { get; private set; }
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
                DateTime? old = FValue;
                FValue = value;
                if (ValueChanged != null)
                    ValueChanged(this, new DateTimeValueChangedEventArgs(old, value));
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

    public static class TiltEffect
    {
        private static readonly List<Type> FTiltableItems = new List<Type>();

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
