namespace Cryp2pass {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using System.IO.IsolatedStorage;
    #if WP8
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    #endif //WP8
    
    public partial class DetailsPage : PhoneApplicationPage {
        public DetailsPage () {
            InitializeComponent ();
        }
        
        protected override void OnNavigatedTo (NavigationEventArgs e) {
            var selectedIndex = "";
            if (NavigationContext.QueryString.TryGetValue ("selectedItem", out selectedIndex)) {
                int index = int.Parse (selectedIndex);
                DataContext = App.ViewModel.AllEntriesList.SortedItems [index];
            }
        }
        
        private void btnEncrypt_Click (object sender, RoutedEventArgs e) {
            AesCrypt aesCrypt = new AesCrypt ();
            txtLoginPassword.Text = aesCrypt.EncryptString (txtUrl.Text, pbMasterPassword.Password);
        }
        
        private void btnDecrypt_Click (object sender, RoutedEventArgs e) {
            AesCrypt aesCrypt = new AesCrypt ();
            string plainText = aesCrypt.DecryptString (txtLoginPassword.Text, pbMasterPassword.Password);
            // A wrong password gives null: the encrypted text stays and the user is told.
            if (plainText != null) {
                txtLoginPassword.Text = plainText;
            } else {
                MessageBox.Show ("wrong password");
            }
        }
    }
}
