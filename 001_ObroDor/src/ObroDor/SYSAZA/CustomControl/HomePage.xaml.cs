/*
 * Home page of the main window: each function button navigates to its own page, and the page
 * handles sign-in and sign-out. The page binds to the main window's user data, and only the
 * quick-scan button binds to the App's quick-scan document. The sign-in result can arrive off the
 * UI thread, so it is marshalled back through the Dispatcher before any control is touched.
 */
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// The main window's first page: the program's functions and the sign-in.
    /// </summary>
    public partial class HomePage : Page
    {
        public HomePage()
        {
            InitializeComponent();
            // Requires the current main window to be a MainWindow; otherwise the as-cast yields
            // null and this member access throws.
            this.DataContext = (Application.Current.MainWindow as MainWindow).GlobalUserInfromation;
            QuickScanButton.DataContext = (Application.Current as App).TestWrapper.QuickScanDocument;
        }

        private void QuickScanButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new QuickScanMainPage());
        }

        private void ESupportButton_Click(object sender, RoutedEventArgs e)
        {
            // Pack URIs load XAML pages compiled into the application's resources instead of
            // constructing a page class here.
            NavigationService.Navigate(new Uri("pack://application:,,,/Resource/AsuseSupportPage/esupportMainPage.xaml"));
        }

        private void ContactButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("pack://application:,,,/Resource/AsuseSupportPage/esupportContactBRIVERIAPage.xaml"));
        }

        private void RemoteButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new RemoteConnectionPage());
        }

        private void UserSettingButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new UserSettingSubPage());
        }

        private void BackupButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new SystemBackup());
        }

        private void OptimizeButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new SystemOptimizeSubPage());
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until the App reports back, so a second click cannot start
            // a parallel sign-in.
            LoginButton.IsEnabled = false;
            LoginFailText.Text = "";
            string deviceName = new EncryptedUserDeviceName().GetUserDeviceName();
            (Application.Current as App).LoginAccount(AccountTextBox.Text, PasswordBox.Password, GetMacMD5(), deviceName,
                RememberCheckBox.IsChecked == true, (source, arg) => Dispatcher.BeginInvoke((Action)(() =>
                {
                    LoginButton.IsEnabled = true;
                    if (!arg.status)
                    {
                        // The resource key is built from the fail type, e.g. TimeOut gives
                        // LoginFailTimeOutKey; FindResource throws if no such resource exists.
                        LoginFailText.Text = FindResource("LoginFail" + arg.failtype + "Key") as string;
                    }
                })));
        }

        private void LogoutButton_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).AccountDeInit(null);
        }

        /// <summary>
        /// The MD5 of this machine's first MAC address, in hex.
        /// </summary>
        private static string GetMacMD5()
        {
            string mac = "";
            // Interfaces are taken in the order GetAllNetworkInterfaces returns them, and the
            // first one with a non-empty address wins.
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                mac = nic.GetPhysicalAddress().ToString();
                if (mac != "")
                {
                    break;
                }
            }
            using (MD5 md5 = MD5.Create())
            {
                // The 16-byte digest becomes 32 uppercase hex characters once BitConverter's
                // dashes are removed.
                return BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(mac))).Replace("-", "");
            }
        }
    }
}
