/*
 * Shows a permission code in a draggable window. The string-taking constructor hands the code to a
 * PermissionCodePage shown in MainFrame and keeps its own copy in gpermissioncode, which the bound
 * command places on the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// PermissionCodeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PermissionCodeWindow : Window
    {
        public string gpermissioncode = "";
        public SubWindowRemote prewindow;

        public PermissionCodeWindow()
        {
            InitializeComponent();
        }
        public PermissionCodeWindow(string permissioncode)
        {
            InitializeComponent();
            // The page receives this window as well as the code. The field is set separately
            // because the copy command reads only gpermissioncode.
            PermissionCodePage permissioncodepage = new PermissionCodePage(this, permissioncode);
            gpermissioncode = permissioncode;
            this.MainFrame.Navigate(permissioncodepage);
        }

        private void MouseLeftButtonDownMoveDrag(object sender, RoutedEventArgs e)
        {
            this.DragMove();
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled unconditionally, so copying runs whenever the binding fires,
            // including after the parameterless constructor, where the field still holds its
            // initial value.
            e.CanExecute = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PermissionCodeWindow.CopyUIElementToClipboard(gpermissioncode);
        }
        public static void CopyUIElementToClipboard(string text)
        {
            Clipboard.SetText(text);
          
        }
    }
}
