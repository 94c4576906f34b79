// Stands in for the phone's System.Windows.Input: the mouse event the XAML wires.
using System;

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}
