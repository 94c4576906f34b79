// Stands in for the phone's System.Windows.Navigation: a page's view of the frame that navigates
// it, and the navigation events.
using System;
using System.Collections.Generic;
using Microsoft.Phone.Controls;

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        private readonly PhoneApplicationFrame FFrame;

        public NavigationService(PhoneApplicationFrame frame)
        {
            FFrame = frame;
        }

        public bool CanGoBack { get { return FFrame.CanGoBack; } }

        public bool Navigate(Uri source)
        {
            return FFrame.Navigate(source);
        }

        public void GoBack()
        {
            FFrame.GoBack();
        }
    }

    public class NavigationContext
    {
        public NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(bool isNavigationInitiator)
        {
            IsNavigationInitiator = isNavigationInitiator;
        }

        /// <summary>
        /// False when the app comes back from outside, as after a deactivation.
        /// </summary>
        public bool IsNavigationInitiator { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigatingCancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}
