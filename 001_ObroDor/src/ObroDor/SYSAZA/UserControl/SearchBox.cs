using System.Windows.Controls;

namespace ObroDor.SYSAZA.UserControl
{
    /// <summary>
    /// The keyword box of the eSupport search.
    /// </summary>
    public class SearchBox : TextBox
    {
    }
}
