/*
 * A window of device-type buttons: a click stores that button's Tag as the settings page's pending
 * device type, enables the page's OK button and closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using ObroDor.SYSAZA.CustomControl;

namespace ObroDor.SYSAZA.CustomWindow
{
    /// <summary>
    /// Picks the device type for the user settings page.
    /// </summary>
    public partial class ChangeImageWindow : Window
    {
        private UserSettingSubPage settingPage;

        public ChangeImageWindow(UserSettingSubPage page)
        {
            InitializeComponent();
            settingPage = page;
        }

        private void DeviceTypeButton_Click(object sender, RoutedEventArgs e)
        {
            // Expects the click's OriginalSource to be the Button itself, carrying its device type
            // as a string in Tag.
            settingPage.TempDeviceType = (e.OriginalSource as Button).Tag as string;
            settingPage.SetOKButtonActive();
            this.Close();
            e.Handled = true;
        }
    }
}
