// Stands in for the phone's launchers, store licence and vibration (Microsoft.Phone.Tasks,
// Microsoft.Phone.Marketplace, Microsoft.Devices): each prints what it would open or do.
using System;
using System.Windows;

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceDetailTask
    {
        public void Show() { PhoneLog.Add("task: store details page"); }
    }

    public class MarketplaceReviewTask
    {
        public void Show() { PhoneLog.Add("task: store review page"); }
    }

    public class WebBrowserTask
    {
        public Uri Uri { get; set; }
        public void Show() { PhoneLog.Add("task: browser: " + Uri); }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public void Show() { PhoneLog.Add("task: e-mail to " + To + ": " + Subject); }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>
    /// The store answers unpaid: a trial, unless a test's own call says otherwise.
    /// </summary>
    public class LicenseInformation
    {
        internal static bool TrialForTests = true;

        public bool IsTrial()
        {
            return TrialForTests;
        }
    }
}

namespace Microsoft.Devices
{
    public class VibrateController
    {
        private static readonly VibrateController FDefault = new VibrateController();

        public static VibrateController Default { get { return FDefault; } }

        public void Start(TimeSpan duration)
        {
            PhoneLog.Add("vibrate: " + duration.TotalMilliseconds + " ms");
        }
    }
}
