/*
 * The page's code-behind only loads its XAML-defined content and carries no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelsaRel.Resource.RemoteWindow
{
    /// <summary>
    /// RemoteAsistanceStart.xaml 的交互逻辑
    /// </summary>
    public partial class RemoteAsistanceStart : Page
    {
        public RemoteAsistanceStart()
        {
            InitializeComponent();
        }
    }
}
