/*
 * Code-behind for a support contact page that shows one button per support service and opens that
 * service's address in an external process. The constructor resolves a LocationService for the
 * current application location and UI language, then hides each grid whose address is an empty
 * string. Every click handler reads its address from that stored service. Five handlers pass their
 * address through App.GetAccountWebUrlString, open the address returned in the callback's Tag and
 * restore the button through the dispatcher. The online and repair schedule handlers start the
 * address directly and restore the button synchronously.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Web;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Windows.Threading;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// esupportContactBRIVERIAPage.xaml 的交互逻辑
    /// </summary>
    public partial class esupportContactBRIVERIAPage : Page
    {
        public esupportContactBRIVERIAPage()
        {
            InitializeComponent();
            // Runs before the lookup below, which reads App.ApplicationLocation.
            App.RefreshApplicationLocation();
            // The service is chosen by the ISO3 location code and the two-letter language of
            // App.usercul, and the resulting object is kept for the page's lifetime.
            localhttpservice = LocationServiceConverter.GetLocationServiceByISO3(App.ApplicationLocation, App.usercul.TwoLetterISOLanguageName);
            // Only an exact empty string collapses a grid; a null address leaves it visible. With
            // LocationService's initial values, the phone, online and repair reservation addresses
            // are empty, so those grids stay hidden unless the lookup supplied an address.
            if (localhttpservice.MyProductUrl == "")
                MyProductGrid.Visibility = Visibility.Collapsed;
            if (localhttpservice.OnlineServiceUrl == "")
                OnlineServiceGrid.Visibility = Visibility.Collapsed;
            if (localhttpservice.PhoneServiceUrl == "")
                PhoneServiceGrid.Visibility = Visibility.Collapsed;
            if (localhttpservice.RegisterProductUrl == "")
                RegisterProductGrid.Visibility = Visibility.Collapsed;
            if (localhttpservice.RepairReservationUrl == "")
                RepairReservationGrid.Visibility = Visibility.Collapsed;
            if (localhttpservice.RepairScheduleUrl == "")
                RepairScheduleGrid.Visibility = Visibility.Collapsed;
            if (localhttpservice.TechnicalAssistanceUrl == "")
                TecAssistanceGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Assigned once in the constructor; each click handler takes its address from here at
        /// click time.
        /// </summary>
        private LocationService localhttpservice;

        /// <summary>
        /// Gives the anonymous restore methods a concrete delegate type, which
        /// Dispatcher.BeginInvoke needs because it accepts a general Delegate.
        /// </summary>
        private delegate void VoidVoidDelegate();

        #region Usual Problemd Button Click

        private void BackToMainButtonClicked(object sender, RoutedEventArgs e)
        {
            // Navigates through the page's NavigationService to the main support page given by a
            // pack URI.
            NavigationService.Navigate(new Uri("pack://application:,,,/Resource/AsuseSupportPage/esupportMainPage.xaml"));
            // Marking the routed event handled stops it from bubbling to parent elements; every
            // handler here does the same.
            e.Handled = true;
        }

        #endregion

        #region Eservice Service Button Click

        private void MyProductButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The wait cursor and disabled button stay until the callback runs, which blocks
                // repeat clicks while the address is resolved. If GetAccountWebUrlString throws
                // before registering the callback, the outer catch swallows it and the button
                // stays disabled.
                MyProductGrid.Cursor = Cursors.Wait;
                MyProductButton.IsEnabled = false;

                App app = Application.Current as App;
                string strUrl = localhttpservice.MyProductUrl;
                // The configured address is handed to the App, which reports back through
                // HttpContact.CallBack. The address actually opened is the one in the callback's
                // Tag, not strUrl.
                app.GetAccountWebUrlString(strUrl, new HttpContact.CallBack(
                        (object source, StatusEventArgs arg) =>
                        {
                            try
                            {
                                // BeginInvoke only posts the restore to the application dispatcher
                                // and returns, so the control changes run on the dispatcher thread
                                // whichever thread raises the callback.
                                Application.Current.Dispatcher.BeginInvoke(
                    (VoidVoidDelegate)delegate
                    {
                        MyProductGrid.Cursor = null;
                        MyProductButton.IsEnabled = true;
                    }
                );
                            }
                            catch
                            {
                            }
                            // The callback's Tag carries the URL to open. It opens after the restore
                            // is posted, so a failed launch leaves the button enabled.
                            Process.Start(arg.Tag as string);
                        }
                        )
                );
            }
            catch
            {
            }
            e.Handled = true;
        }

        private void MyRegisterProductButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same flow as the product handler: disable the button and show the wait cursor,
                // resolve the address through the App, then restore through the dispatcher in the
                // callback.
                RegisterProductGrid.Cursor = Cursors.Wait;
                RegisterProductButton.IsEnabled = false;

                App app = Application.Current as App;
                string strUrl = localhttpservice.RegisterProductUrl;
                app.GetAccountWebUrlString(strUrl, new HttpContact.CallBack(
                        (object source, StatusEventArgs arg) =>
                        {
                            try
                            {
                                Application.Current.Dispatcher.BeginInvoke(
                    (VoidVoidDelegate)delegate
                    {
                        RegisterProductGrid.Cursor = null;
                        RegisterProductButton.IsEnabled = true;
                    }
                );
                            }
                            catch
                            {
                            }
                            // Opens the resolved address from Tag after the restore has been
                            // posted.
                            Process.Start(arg.Tag as string);
                        }
                        )
                );
            }
            catch
            {
            }
            e.Handled = true;
        }

        private void MyOnlineServiceButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button is restored after the catch, so a failed launch that the empty catch
                // swallows leaves it enabled.
                OnlineServiceButton.IsEnabled = false;
                OnlineServiceGrid.Cursor = Cursors.Wait;
                // Unlike the account addresses, this one is started exactly as stored, without
                // going through GetAccountWebUrlString.
                Process.Start(localhttpservice.OnlineServiceUrl);
            }
            catch
            {

            }
            OnlineServiceButton.IsEnabled = true;
            OnlineServiceGrid.Cursor = null;
            e.Handled = true;
        }

        private void MyPhoneServiceButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PhoneServiceButton.IsEnabled = false;
                PhoneServiceGrid.Cursor = Cursors.Wait;
                App app = Application.Current as App;
                string strUrl = localhttpservice.PhoneServiceUrl;
                // The phone service address is also resolved through the App, so its button stays
                // disabled until the callback fires.
                app.GetAccountWebUrlString(strUrl, new HttpContact.CallBack(
                        (object source, StatusEventArgs arg) =>
                        {
                            try
                            {
                                Application.Current.Dispatcher.BeginInvoke(
                    (VoidVoidDelegate)delegate
                    {
                        PhoneServiceGrid.Cursor = null;
                        PhoneServiceButton.IsEnabled = true;
                    }
                );
                            }
                            catch
                            {
                            }
                            Process.Start(arg.Tag as string);
                        }
                        )
                );
            }
            catch
            {

            }
            e.Handled = true;
        }

        private void MyTecAssistanceButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TecAssistanceButton.IsEnabled = false;
                TecAssistanceGrid.Cursor = Cursors.Wait;
                App app = Application.Current as App;
                string strUrl = localhttpservice.TechnicalAssistanceUrl;
                // Technical assistance follows the same resolve-then-open callback flow; the
                // restore lambda captures this page's controls.
                app.GetAccountWebUrlString(strUrl, new HttpContact.CallBack(
                        (object source, StatusEventArgs arg) =>
                        {
                            try
                            {
                                Application.Current.Dispatcher.BeginInvoke(
                    (VoidVoidDelegate)delegate
                    {
                        TecAssistanceGrid.Cursor = null;
                        TecAssistanceButton.IsEnabled = true;
                    }
                );
                            }
                            catch
                            {
                            }
                            Process.Start(arg.Tag as string);
                        }
                        )
                );
            }
            catch
            {
            }
            e.Handled = true;
        }

        private void MyRepairScheduleButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RepairScheduleButton.IsEnabled = false;
                RepairScheduleGrid.Cursor = Cursors.Wait;
                // Process.Start returns once the launch is attempted, so the wait cursor is
                // visible only for the duration of this call.
                Process.Start(localhttpservice.RepairScheduleUrl);
            }
            catch
            {
            }
            // Restored after the try, whether the launch succeeded or threw.
            RepairScheduleGrid.Cursor = null;
            RepairScheduleButton.IsEnabled = true;
            e.Handled = true;
        }

        private void RemoteLoginWindowClosed()
        {
            BRIVERIASpWebServerState loginstate = BRIVERIASpWebServerContact.LoginState;
        }

        private void MyRepairReservationButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RepairReservationButton.IsEnabled = false;
                RepairReservationGrid.Cursor = Cursors.Wait;
                App app = Application.Current as App;
                string strUrl = localhttpservice.RepairReservationUrl;
                // Repair reservation uses the same App-resolved flow, and its restore is posted
                // back through the dispatcher like the others.
                app.GetAccountWebUrlString(strUrl, new HttpContact.CallBack(
                        (object source, StatusEventArgs arg) =>
                        {
                            try
                            {
                                Application.Current.Dispatcher.BeginInvoke(
                    (VoidVoidDelegate)delegate
                    {
                        RepairReservationGrid.Cursor = null;
                        RepairReservationButton.IsEnabled = true;
                    }
                );
                            }
                            catch
                            {
                            }
                            // Starts the address carried in Tag; the restore is already queued
                            // above, so it does not depend on this launch succeeding.
                            Process.Start(arg.Tag as string);
                        }
                        )
                );
            }
            catch
            {
            }
            e.Handled = true;
        }
        #endregion
    }
}
