// Stands in for the phone's Microsoft.Phone.Shell: the application service with its lifetime
// events and state, and the application bar.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs
    {
        public ActivatedEventArgs(bool isApplicationInstancePreserved)
        {
            IsApplicationInstancePreserved = isApplicationInstancePreserved;
        }

        public bool IsApplicationInstancePreserved { get; private set; }
    }

    /// <summary>
    /// The lifetime events fire only when the host calls the internal Raise methods, not on the
    /// phone's own launch, switch or close.
    /// </summary>
    public class PhoneApplicationService
    {
        private readonly Dictionary<string, object> FState = new Dictionary<string, object>();

        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IDictionary<string, object> State { get { return FState; } }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        internal void RaiseActivated(bool isApplicationInstancePreserved)
        {
            if (Activated != null)
                Activated(this, new ActivatedEventArgs(isApplicationInstancePreserved));
        }

        internal void RaiseDeactivated()
        {
            if (Deactivated != null)
                Deactivated(this, new DeactivatedEventArgs());
        }

        internal void RaiseClosing()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
        }
    }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        private readonly ArrayList FButtons = new ArrayList();
        private readonly ArrayList FMenuItems = new ArrayList();

        public bool IsVisible { get; set; } = true;
        public bool IsMenuEnabled { get; set; } = true;
        public IList Buttons { get { return FButtons; } }
        public IList MenuItems { get { return FMenuItems; } }
    }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;

        public event EventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        /// <summary>
        /// The icon URI is ignored and the button starts with null Text, unlike the phone's
        /// constructor, which keeps the URI as IconUri.
        /// </summary>
        public ApplicationBarIconButton(Uri iconUri) : base(null)
        {
        }
    }
}
