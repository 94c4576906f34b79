/*
 * Collects a master password and switches between a sign-in form and a create-password form,
 * depending on whether App.DataFileName already exists in storage. After the page loads,
 * GuiIsLoaded shows a second confirmation box and moves the login button down when there is no
 * data file, and hides that box otherwise. The two PasswordChanged handlers use the same file
 * check to decide when login is enabled. Clicking login starts the progress bar and disables the
 * button. On a later dispatcher pass, it moves the typed password into the Password property,
 * which raises the PasswordChanged event for subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.ComponentModel;

namespace Cryp2pass
{
    public partial class LoginPage : PhoneApplicationPage
    {
        private string FPassword;
        public LoginPage()
        {
            InitializeComponent();
            // Bindings in the page's XAML resolve against App.ViewModel.
            DataContext = App.ViewModel;
            Loaded += AppIsLoaded;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            Dispatcher.BeginInvoke(delegate
            {
                GuiIsLoading();
            });

        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
        }


        private void AppIsLoaded(object sender, System.EventArgs e)
        {
            // Going through the dispatcher makes PageLoaded run after this Loaded handler has
            // returned, not inside it.
            Dispatcher.BeginInvoke(new Action(PageLoaded));
        }

        private void PageLoaded()
        {
            GuiIsLoaded();
        }

        private void GuiIsLoading()
        {
        }

        private void GuiIsLoaded()
        {
            if (!App.IsFileInStore(App.DataFileName))
            {
                // With no data file, a new password is being set, so the confirmation box appears
                // and the button's top margin changes from 126 to 230 to sit below it.
                btnLogin.Margin = new Thickness(140, 230, 0, 0);
                tbPasswordAgain.Visibility = System.Windows.Visibility.Visible;
                pbPasswordAgain.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                btnLogin.Margin = new Thickness(140, 126, 0, 0);
                tbPasswordAgain.Visibility = System.Windows.Visibility.Collapsed;
                pbPasswordAgain.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void CloseWindow()
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        #region Events

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            performanceProgressBar1.IsIndeterminate = true;
            btnLogin.IsEnabled = false;
            Dispatcher.BeginInvoke(delegate
            {
                    // Assigning Password raises PasswordChanged. The box is then emptied so the
                    // typed text no longer stays in the control.
                    Password = passwordBox1.Password;
                    passwordBox1.Password = "";
            });

        }

        private void passwordBox1_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (App.IsFileInStore(App.DataFileName))
            {
                btnLogin.IsEnabled = passwordBox1.Password.Length > 0;
            }
            else
            {
                // Creating a password needs both boxes to be non-empty and identical; for example,
                // "abc" and "abd" leave the button disabled.
                btnLogin.IsEnabled = (passwordBox1.Password.Length > 0) && (pbPasswordAgain.Password.Length > 0) && (passwordBox1.Password.Equals(pbPasswordAgain.Password));
            }
            
        }

        private void pbPasswordAgain_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (App.IsFileInStore(App.DataFileName))
            {
                btnLogin.IsEnabled = passwordBox1.Password.Length > 0;
            }
            else
            {
                btnLogin.IsEnabled = (passwordBox1.Password.Length > 0) && (pbPasswordAgain.Password.Length > 0) && (passwordBox1.Password.Equals(pbPasswordAgain.Password));
            }
        }

        #endregion

        public string Password
        {
            set
            {
                if (value != FPassword)
                {
                    FPassword = value;
                }
                // The event fires on every assignment, even when the value is unchanged, and it
                // carries the password string as the PropertyName of its arguments.
                NotifyPasswordChanged(FPassword);
            }
            get
            {
                return FPassword;
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PasswordChanged;
        // Used to notify Silverlight that a property has changed.
        public void NotifyPasswordChanged(String aValue)
        {
            if (null != PasswordChanged)
            {
                PasswordChanged(this, new PropertyChangedEventArgs(aValue));
            }
        }
        #endregion

    }
}
