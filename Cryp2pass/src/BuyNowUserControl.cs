/*
 * A purchase prompt meant to be shown inside a popup. Buy now opens the Marketplace detail page
 * through MarketplaceDetailTask, and continue trial only dismisses the popup. Both buttons close
 * the popup through ClosePopup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Tasks;

namespace Cryp2pass
{
    public partial class BuyNowUserControl : UserControl
    {

        /// <summary>
        /// The popup that hosts this control. It stays null when the parameterless constructor is
        /// used, and closing then does nothing.
        /// </summary>
        System.Windows.Controls.Primitives.Popup popup;

        public BuyNowUserControl() : this(null)
        {
        }

        public BuyNowUserControl(System.Windows.Controls.Primitives.Popup popup)
        {
            InitializeComponent();
            this.popup = popup;
        }

        private void btnBuyNow_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();

            // The task is shown before the popup is closed, and no content identifier is set on
            // it.
            marketplaceDetailTask.Show();

            ClosePopup();
        }

        private void btnContinueTrial_Click(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }

        private void ClosePopup()
        {
            if (this.popup != null)
            {
                popup.IsOpen = false;
            }
        }

    }

}
