/*
 * Shows the app's about screen. The constructor reads the packaged manifest into an
 * AboutViewModel, makes that model the page's DataContext and has it fill its bound properties.
 * Once the page has loaded, the buy button is shown only in trial mode. The other buttons each
 * hand off to a phone task: the browser, an email draft, or the marketplace review or detail page.
 * When the user navigates away, the app's current selection indexes are saved into the page State.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Tasks;

namespace Cryp2pass
{
    public partial class AboutPage : PhoneApplicationPage
    {
        private AboutViewModel aboutViewModel;

        public AboutPage()
        {
            InitializeComponent();
            // The manifest is loaded by relative path, so it must ship with the app package as
            // content.
            aboutViewModel = new AboutViewModel(XDocument.Load("WMAppManifest.xml"));
            DataContext = aboutViewModel;
            aboutViewModel.GetApplicationData();
            // Visibility is applied on Loaded, so btnBuyNow already exists when PageLoaded runs.
            this.Loaded += new RoutedEventHandler(PageLoaded);
        }

        /// <summary>
        /// This runs on every load, so the button follows the trial state current at that moment.
        /// </summary>
        public void PageLoaded(object sender, EventArgs e)
        {
            if (App.IsTrial)
            {
                btnBuyNow.Visibility = Visibility.Visible;
            }
            else
            {
                btnBuyNow.Visibility = Visibility.Collapsed;
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // Page State survives tombstoning. Storing both indexes under App's keys lets them be
            // read back when the app resumes.
            State[App.SelectedEntryIndexKey] = App.SelectedEntryIndex;
            State[App.CurrentSelectedListKey] = App.SelectedPanoramaIndex;
        }

        private void hyperlinkButton1_Click(object sender, RoutedEventArgs e)
        {
            // WebBrowserTask opens the external browser, which takes the user out of the app.
            WebBrowserTask t = new WebBrowserTask();
            t.Uri = new Uri("http://silverlight.codeplex.com");
            t.Show();

        }

        private void hyperlinkButton2_Click(object sender, RoutedEventArgs e)
        {
            WebBrowserTask t = new WebBrowserTask();
            t.Uri = new Uri("http://appblog.example");
            t.Show();

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Only the recipient and subject are filled in; the user writes and sends the mail.
            EmailComposeTask E = new EmailComposeTask();
            E.To = "feedback@mail.example";
            E.Subject = "feedback";
            E.Show();
        }

        private void btnRateApp_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceReviewTask mrt = new MarketplaceReviewTask();
            mrt.Show();
        }

        private void btnBuyNow_Click(object sender, RoutedEventArgs e)
        {
            // No ContentIdentifier is set, so the task opens the detail page of the current app.
            MarketplaceDetailTask mdt = new MarketplaceDetailTask();
            mdt.Show();
        }

    }
}
