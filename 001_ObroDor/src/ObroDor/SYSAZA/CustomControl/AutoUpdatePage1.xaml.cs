using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// Offers the newer version that the update server announced; its Tag is the hosting window.
    /// </summary>
    public partial class AutoUpdatePage1 : Page
    {
        private XElement updateItem;

        public AutoUpdatePage1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The update server's reply: channel/item holds the version (guid) and the download (link).
        /// </summary>
        public string updateInfo
        {
            set
            {
                updateItem = XElement.Parse(value).Element("channel").Element("item");
                VersionText.Text = updateItem.Element("guid").Value;
            }
        }

        private void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(updateItem.Element("link").Value);
            e.Handled = true;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            (this.Tag as Window).Close();
            e.Handled = true;
        }
    }
}
