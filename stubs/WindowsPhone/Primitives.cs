// Stands in for the phone's System.Windows.Controls.Primitives: the button, selector, range and
// popup bases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    public class ToggleButton : ButtonBase
    {
        public bool? IsChecked { get; set; } = false;
    }

    public class Selector : ItemsControl
    {
        private int FSelectedIndex = -1;

        public int SelectedIndex
        {
            get { return FSelectedIndex; }
            set
            {
                if (value == FSelectedIndex)
                    return;
                FSelectedIndex = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        public object SelectedItem
        {
            get { return FSelectedIndex >= 0 && FSelectedIndex < Items.Count ? Items[FSelectedIndex] : null; }
            set { SelectedIndex = Items.IndexOf(value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;
    }

    public class RangeBase : Control
    {
        private double FValue;

        /// <summary>
        /// Value is stored as given, with no Minimum or Maximum to clamp it to, unlike the phone's
        /// RangeBase. The ValueChanged arguments carry only the new value, without the old one.
        /// </summary>
        public double Value
        {
            get { return FValue; }
            set
            {
                if (value == FValue)
                    return;
                FValue = value;
                if (ValueChanged != null)
                    ValueChanged(this, new RoutedPropertyChangedEventArgs<double>(value));
            }
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
    }

    /// <summary>
    /// Unlike the phone's Popup, this stub has no Opened or Closed events.
    /// </summary>
    public class Popup : FrameworkElement
    {
        private UIElement FChild;

        public UIElement Child
        {
            get { return FChild; }
            set
            {
                FChild = value;
                Adopt(value);
            }
        }

        private bool FIsOpen;

        /// <summary>
        /// The popups open now, the last opened on top; the host shows it above the page.
        /// </summary>
        internal static readonly List<Popup> OpenPopups = new List<Popup>();

        /// <summary>
        /// Opening raises the child's Loaded.
        /// </summary>
        public bool IsOpen
        {
            get { return FIsOpen; }
            set
            {
                if (value == FIsOpen)
                    return;
                FIsOpen = value;
                OpenPopups.Remove(this);
                if (!value)
                    return;
                OpenPopups.Add(this);
                FrameworkElement child = FChild as FrameworkElement;
                if (child != null)
                    child.RaiseLoaded();
            }
        }

        public double VerticalOffset { get; set; }
    }
}
