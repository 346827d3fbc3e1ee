/*
 * A settings page that edits three values: the device name, the device type and a
 * remote-connection checkbox. Loaded reads the saved values from SoftwareRegistry and
 * EncryptedUserDeviceName. Any edit enables the OK button. OK writes the values to local storage
 * and the web-contact statics. Cancel either reverts to the stored values or navigates back. The
 * device type is held only in TempDeviceType until OK commits it. The enabled state of OKButton is
 * the only record of unsaved edits, and CancelButton_Click reads it to decide between reverting
 * and leaving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ObroDor.SYSAZA.CustomWindow;
using ObroDor.SYSAZA.UserControl;
using System.Windows.Media;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// Interaction logic for SubPageUserSetting.xaml
    /// </summary>
    public partial class UserSettingSubPage : Page
    {
        public System.Windows.Shapes.Rectangle backGroundRec;
        /// <summary>
        /// Holds the persisted device name; Loaded, Cancel and OK all read or write it through this
        /// one instance.
        /// </summary>
        private EncryptedUserDeviceName EncryptClass = new EncryptedUserDeviceName();
        /// <summary>
        /// Read at construction for the initial device type, and read again by Cancel to restore
        /// it.
        /// </summary>
        private SoftwareRegistry reg = new SoftwareRegistry();
        private String tempdevicetype;
        /// <summary>
        /// The uncommitted device type; its setter redraws CurrentDeviceImage, so assigning it is
        /// enough to refresh the picture.
        /// </summary>
        public String TempDeviceType
        {
            get
            {
                return tempdevicetype;
            }
            set
            {
                tempdevicetype = value;
                InitDeviceType();
            }
        }

        public UserSettingSubPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so CurrentDeviceImage already exists when the setter
            // calls InitDeviceType.
            TempDeviceType = reg.deviceType;
            // The remaining setup is deferred to Loaded. In WPF a page can be loaded again after
            // navigation, which reruns that setup.
            this.Loaded += UserSettingSubPage_Loaded;
        }

        private void UserSettingSubPage_Loaded(object sender, RoutedEventArgs e)
        {
            this.InitCurrentUserImage();
            var deviceName = EncryptClass.GetUserDeviceName();
            // An empty stored name falls back to the application's model name, and that fallback
            // is saved so later reads return it.
            if(deviceName == "")
            {
                deviceName = (Application.Current as App).gModelName;
                EncryptClass.SetUserDeviceName(deviceName);
            }
            // Setting Text raises TextChanged, which enables OK. SetOKButtonDisable must therefore
            // stay last in this handler so the page opens with OK disabled.
            DeviceNameTextBlock.Text = deviceName;
            SoftwareRegistry _Software = new SoftwareRegistry();
            RemoveConnectionCheckBox.IsChecked = _Software.RemoteConnectionStatus;
            ConfigInfo _ConfigInfo = new ConfigInfo();
            // The two version strings are concatenated with no separator.
            VersionText.Text = _Software.ProductVersion + _ConfigInfo.RelayVersion;
            this.SetOKButtonDisable();
        }

        private void InitCurrentUserImage()
        {
            // The picture is replaced only after a successful login; otherwise the image set in
            // XAML stays.
            if (BRIVERIASpWebServerContact.LoginState == BRIVERIASpWebServerState.LoginSuccess)
            {
                //以base64方式进行补码
                var userEncoding = Encryption.EncodeStringToBase64(BRIVERIASpWebServerContact.aSUSID);
                // The id parameter is the user ID encoded as Base64 and then passed through
                // ShiftString.
                string ImageSource = String.Format("https://account.vendor.example/utilities/pic.ashx?id={0}&s=medium", Encryption.ShiftString(userEncoding));
                CurrentUserImage.Source = new BitmapImage(new Uri(ImageSource, UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// The comparisons are exact and case-sensitive; any other value, including null, shows the
        /// PC image.
        /// </summary>
        private void InitDeviceType()
        {
            // 这里改变设备类型的图片
            if (TempDeviceType == "AIO")
            {
                this.CurrentDeviceImage.Source = new BitmapImage(new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_aio.png"));
            }
            else if (TempDeviceType == "NB")
            {
                this.CurrentDeviceImage.Source = new BitmapImage(new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_nb.png"));
            }
            else if (TempDeviceType == "PAD")
            {
                this.CurrentDeviceImage.Source = new BitmapImage(new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pad.png"));
            }
            else if (TempDeviceType == "PHONE")
            {
                this.CurrentDeviceImage.Source = new BitmapImage(new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_phone.png"));
            }
            else
            {
                this.CurrentDeviceImage.Source = new BitmapImage(new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pc.png"));
            }
        }

        private void UserSettingBackButton_Click(Object sender, RoutedEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// OK being enabled marks the page as having unsaved edits, which CancelButton_Click relies
        /// on.
        /// </summary>
        public void SetOKButtonActive()
        {
            this.OKButton.IsEnabled = true;
            OKButton.BgNImage = "pack://application:,,,/UIPicResource;Component/PicRes/aoh_btn_n.png";
            OKButton.BgOImage = "pack://application:,,,/UIPicResource;Component/PicRes/aoh_btn_f.png";
            OKButton.BgPImage = "pack://application:,,,/UIPicResource;Component/PicRes/aoh_btn_p.png";
            OKButton.Foreground = new SolidColorBrush(Color.FromRgb(13, 13, 13));
        }

        public void SetOKButtonDisable()
        {
            this.OKButton.IsEnabled = false;
            OKButton.BgNImage = "pack://application:,,,/UIPicResource;Component/PicRes/aoh_btn_d.png";
            OKButton.BgOImage = "pack://application:,,,/UIPicResource;Component/PicRes/aoh_btn_d.png";
            OKButton.BgPImage = "pack://application:,,,/UIPicResource;Component/PicRes/aoh_btn_d.png";
            OKButton.Foreground = new SolidColorBrush(Color.FromRgb(100, 100, 100));
        }

        private void CheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so the notice appears only when it is exactly false. The
            // dialog does not block, so OK is enabled right away either way.
            if (RemoveConnectionCheckBox.IsChecked == false)
            {
                var text = this.FindResource("UserSettingPageRemoteDisableNotifyKey") as String;
                (Application.Current.MainWindow as MainWindow).ShowDialogMessageNotBlocked(text, null);
            }
            SetOKButtonActive();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // With pending edits, Cancel restores the values from storage and stays on the page;
            // without them, it navigates back.
            if (OKButton.IsEnabled == true)
            {
                SoftwareRegistry _registry = new SoftwareRegistry();
                RemoveConnectionCheckBox.IsChecked = _registry.RemoteConnectionStatus;
                // Going through the property also resets the device image.
                TempDeviceType = this.reg.deviceType;
                var deviceName = EncryptClass.GetUserDeviceName();
                if (deviceName == "")
                {
                    deviceName = (Application.Current as App).gModelName;
                    EncryptClass.SetUserDeviceName(deviceName);
                }
                // This raises TextChanged and enables OK again, so SetOKButtonDisable has to
                // follow it.
                DeviceNameTextBlock.Text = deviceName;
                SetOKButtonDisable();
            }
            else
            {
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }                
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            EncryptClass.SetUserDeviceName(DeviceNameTextBlock.Text);
            BRIVERIASpWebServerContact.deviceName = DeviceNameTextBlock.Text;
            EncryptClass.SetUserDeviceName(DeviceNameTextBlock.Text);
            // The device type and the remote-approval flag are pushed to the web contact and the
            // connection client only when logged in. The name above is pushed regardless.
            if (BRIVERIASpWebServerContact.LoginState == BRIVERIASpWebServerState.LoginSuccess)
            {
                BRIVERIASpWebServerContact.DeviceType = this.TempDeviceType;
               (Application.Current as App).UpdateProfile(null);
                if ((Application.Current as App).userRemoteConnectionClient != null)
                {
                    // A null IsChecked counts as not approved, the same rule used for the registry
                    // value below.
                    if (RemoveConnectionCheckBox.IsChecked != true)
                    {
                        (Application.Current as App).userRemoteConnectionClient.ApproveConnection = false;
                    }
                    else
                    {
                        (Application.Current as App).userRemoteConnectionClient.ApproveConnection = true;
                    }
                }
            }
            (Application.Current.MainWindow as MainWindow).GlobalUserInfromation.CurrentDeviceType = this.TempDeviceType;
            // Local persistence of the checkbox and the device type happens whether or not the
            // user is logged in.
            var _RemoteState = new SoftwareRegistry();
            if (RemoveConnectionCheckBox.IsChecked != true)
            {
                _RemoteState.RemoteConnectionStatus = false;
            }
            else
            {
                _RemoteState.RemoteConnectionStatus = true;
            }
            _RemoteState.deviceType = this.TempDeviceType;
            SetOKButtonDisable();
        }

        private void ChangePicButton_Click(object sender, RoutedEventArgs e)
        {
            // Dims the page while the non-blocking image window is open; the page is passed to
            // that window.
            this.MainGrid.Opacity = 0.5;
            this.MainGrid.Background = new SolidColorBrush(Color.FromRgb(0, 0, 0));

            var imageWindow = new ChangeImageWindow(this);
            (Application.Current.MainWindow as MainWindow).ShowDialogWindowNotBlocked(imageWindow, delegate(object source, StatusEventArgs arg)
            {
                // The callback redraws the image from TempDeviceType and undoes the dimming.
                this.InitDeviceType();
                this.MainGrid.Opacity = 1;
                this.MainGrid.Background = null;
                return;
            });
        }


        /// <summary>
        /// Every text change enables OK, including those made in code, which is why Loaded and
        /// Cancel disable it afterwards.
        /// </summary>
        private void DeviceNameTextBlock_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetOKButtonActive();            
        }

    }
}
