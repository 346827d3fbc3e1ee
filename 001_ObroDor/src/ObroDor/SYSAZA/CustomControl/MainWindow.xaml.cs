/*
 * Holds the signed-in user's bindable details and the main window. The window starts the update
 * check once it has loaded, exposes the flag that tells the screens whether a refresh is running,
 * and shows owned windows without blocking the caller.
 */
using System.Threading;
using System.Windows;
using Common;
using SelsaRel.Resource.testwindow;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// The signed-in user as the screens show it.
    /// </summary>
    public class UserInformation : BindableBase
    {
        private string userAcount = "";
        private string userName = "";
        private string currentDeviceType = "";
        /// <summary>
        /// Starts as "Logout", the same text as the Logout state's name.
        /// </summary>
        private string loginState = "Logout";

        public string UserAcount
        {
            get { return userAcount; }
            // Assigning the same account text again raises no PropertyChanged.
            set { SetProperty(ref userAcount, value); }
        }

        public string UserName
        {
            get { return userName; }
            set { SetProperty(ref userName, value); }
        }

        public string CurrentDeviceType
        {
            get { return currentDeviceType; }
            set { SetProperty(ref currentDeviceType, value); }
        }

        public string LoginState
        {
            get { return loginState; }
            set { SetProperty(ref loginState, value); }
        }
    }

    /// <summary>
    /// The main window: its frame shows the home page and the pages it opens.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Defaults to true, so updating is allowed until a refresh sets it to false.
        /// </summary>
        public static readonly DependencyProperty CouldUpdateUserInformStatusProperty =
            DependencyProperty.Register("CouldUpdateUserInformStatus", typeof(bool), typeof(MainWindow), new PropertyMetadata(true));

        public UserInformation GlobalUserInfromation { get; private set; }

        public bool CouldUpdateUserInformStatus
        {
            get { return (bool)GetValue(CouldUpdateUserInformStatusProperty); }
            set { SetValue(CouldUpdateUserInformStatusProperty, value); }
        }

        public MainWindow()
        {
            // Created before InitializeComponent so that bindings set up by the XAML find the
            // object already there.
            GlobalUserInfromation = new UserInformation();
            InitializeComponent();
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            App app = Application.Current as App;
            // The update check runs on a background thread kept on App, so Loaded returns at once.
            app.AsyncUpdateThread = new Thread(app.CheckAutoUpdate);
            app.AsyncUpdateThread.IsBackground = true;
            app.AsyncUpdateThread.Start();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shows the window owned by this one without blocking; the callback runs when it closes.
        /// </summary>
        public void ShowDialogWindowNotBlocked(Window window, HttpContact.CallBack callback)
        {
            // An owned window stays above this one and closes when this window closes.
            window.Owner = this;
            window.ShowInTaskbar = false;
            if (callback != null)
            {
                // The callback gets the closed window as sender and a true status, whatever way
                // the window was closed.
                window.Closed += (sender, e) => callback(window, new StatusEventArgs(true));
            }
            // Show returns at once, unlike ShowDialog, so the caller continues while the window is
            // open.
            window.Show();
        }

        public void ShowDialogMessageNotBlocked(string text, HttpContact.CallBack callback)
        {
            // The message window gets an empty title and type 0.
            ShowDialogWindowNotBlocked(new MessageWindow2("", text, 0), callback);
        }
    }
}
