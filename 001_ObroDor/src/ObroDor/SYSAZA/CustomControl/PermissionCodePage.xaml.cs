/*
 * A page shown inside PermissionCodeWindow; it keeps that window so Close can shut it, and keeps
 * the code so Copy can put it on the clipboard.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// Shows the permission code in its window, with Copy and Close.
    /// </summary>
    public partial class PermissionCodePage : Page
    {
        private PermissionCodeWindow codeWindow;
        private string permissionCode;

        public PermissionCodePage(PermissionCodeWindow window, string code)
        {
            InitializeComponent();
            codeWindow = window;
            permissionCode = code;
            PermissionCodeText.Text = code;
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            // Copies the code stored at construction, not whatever the text box now shows.
            PermissionCodeWindow.CopyUIElementToClipboard(permissionCode);
            e.Handled = true;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the hosting window, not just this page.
            codeWindow.Close();
            e.Handled = true;
        }
    }
}
