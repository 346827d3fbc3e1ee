using System.Windows;

namespace SelsaRel.Resource.testwindow
{
    /// <summary>
    /// A message with a title and an OK button that closes it.
    /// </summary>
    public partial class MessageWindow2 : Window
    {
        public MessageWindow2(string title, string text, int type)
        {
            InitializeComponent();
            Title = title;
            TitleText.Text = title;
            MessageText.Text = text;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
