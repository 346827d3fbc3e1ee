/*
 * Shows a confirmation window for a remote-control request to a device and starts the connection
 * on a separate thread. The constructor fills in the device icon, the requester's name, type and
 * id, and a message built from two resource strings. It then binds theUIData and records itself in
 * pCurrentWin. The remote button switches the window to a waiting layout and calls
 * StartRemoteConnect, which gives the names to the application's connection client and runs
 * RunRemoteCmd on a worker thread. A failure there switches the layout to the retry state through
 * RemakeCallAssert.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// SubWindowRemote.xaml 的交互逻辑
    /// </summary>
    public partial class SubWindowRemote : Window
    {
        public RemoteConnectionClient.UIData theUIData = new RemoteConnectionClient.UIData();
        public RemoteConnectionClient.Remote RunRemote = new RemoteConnectionClient.Remote();
        /// <summary>
        /// This holds the most recently constructed instance, since each new window overwrites it
        /// in its constructor.
        /// </summary>
        public static SubWindowRemote pCurrentWin;
        private string strDeviceid = string.Empty;
        private string strDeviceName = string.Empty;
        private string strType = string.Empty;
        private string strName = string.Empty;
        private string strId = string.Empty; 
        public SubWindowRemote(string deviceid, string type,string name,string id, string devicename)
        {
            strType = type;
            strName = name;
            strId = id;
            strDeviceName = devicename;
            strDeviceid = deviceid;

            InitializeComponent();

            // The match is exact and case-sensitive. For example, "NB" loads
            // homeadmin_server_nb.png, while an unlisted value or a different casing such as "pc"
            // falls to default and gets the PC image.
            switch (type)
            {
                case "PC":
                    var uri = new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pc.png");
                    var bitmap = new BitmapImage(uri);
                    this.image.Source = bitmap;
                    break;
                case "NB":
                    uri = new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_nb.png");
                    bitmap = new BitmapImage(uri);
                    this.image.Source = bitmap;
                    break;
                case "PAD":
                    uri = new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pad.png");
                    bitmap = new BitmapImage(uri);
                    this.image.Source = bitmap;
                    break;
                case "AIO":
                    uri = new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_aio.png");
                    bitmap = new BitmapImage(uri);
                    this.image.Source = bitmap;
                    break;
                case "PHONE":
                    uri = new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_phone.png");
                    bitmap = new BitmapImage(uri);
                    this.image.Source = bitmap;
                    break;
                default:
                    uri = new Uri("pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pc.png");
                    bitmap = new BitmapImage(uri);
                    this.image.Source = bitmap;
                    break;
            }
           
            

            this.UserNameTextBlock.Text = strName;
            this.DeviceTypeTextBlock.Text = strType;
            var detail1 = TryFindResource("RemoteRequestWindowDetail1Key") as string;
            var detail2 = TryFindResource("RemoteRequestWindowDetail2Key") as string;
            // The name is placed between the two resource texts: with detail1 "A", detail2 "B" and
            // name "X", the text becomes "A X B". A missing key makes TryFindResource return null,
            // which concatenation treats as empty.
            this.RemoteControlInformTextBlock.Text = string.Format(detail1 + " {0} " + detail2, strName);
            this.ASUSIDTextBlock.Text = strId;
            this.DataContext = theUIData;
            pCurrentWin = this;
        }

        private void MouseLeftButtonDownMoveDrag(object sender, RoutedEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// This is worker state shared with the cancel handlers. treadStart tells them that trd has
        /// been created and started, and bHasStartRemote becomes true only after StartClient
        /// returns without throwing.
        /// </summary>
        bool bHasStartRemote = false;
        bool treadStart = false;
        Thread trd = null;

        /// <summary>
        /// Runs on the worker thread. Any exception leaves bHasStartRemote false and shows the
        /// retry layout with the normal cursor.
        /// </summary>
        void RunRemoteCmd()
        {
            try
            {
                RunRemote.StartClient(strDeviceid);
                bHasStartRemote = true;
            }
            catch
            {
                // The catch runs on the worker thread, and WPF elements belong to the UI thread.
                // Setting Cursor or the grids directly here would throw, so the change is queued
                // on the window's dispatcher.
                this.Dispatcher.BeginInvoke(new Action(delegate()
                {
                    this.Cursor = null;
                    RemakeCallAssert();
                }));
            }
        }
        /// <summary>
        /// 远程按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoteBtn_Click(object sender, RoutedEventArgs e)
        {
            // The confirm text, confirm button and retry text are collapsed and the wait animation
            // shown before StartRemoteConnect updates the bound data.
            GridConfirmText.Visibility = Visibility.Collapsed;
            GridConfirmButton.Visibility = Visibility.Collapsed;
            RetryInformText.Visibility = Visibility.Collapsed;
            GridGif.Visibility = Visibility.Visible;
            StartRemoteConnect();
        }

        /// <summary>
        /// 开始远程连接
        /// </summary>
        public void StartRemoteConnect()
        {
            // The wait cursor stays until the failure path resets Cursor to null. Clearing
            // RemindString removes text left from an earlier attempt.
            GridMain.Visibility = Visibility.Visible;
            theUIData.RemindString = "";
            theUIData.RemoteBtnVisibility = Visibility.Hidden;
            theUIData.GifVisibility = Visibility.Visible;
            this.Cursor = Cursors.Wait;

            (Application.Current as ObroDor.SYSAZA.CustomControl.App).userRemoteConnectionClient.DeviceName = strDeviceName;
            (Application.Current as ObroDor.SYSAZA.CustomControl.App).userRemoteConnectionClient.RemoteUserName = strName;

            // SetApartmentState must be called before Start, otherwise it throws. Because the
            // thread is foreground, it keeps the process alive until StartClient returns.
            trd = new Thread(new ThreadStart(RunRemoteCmd));
            trd.IsBackground = false;
            trd.SetApartmentState(ApartmentState.STA);
            trd.Start();
            // The flag is set only after Start, so the cancel handlers touch trd only once it
            // exists.
            treadStart = true;
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // The window closes first, then the worker is aborted if one was started; trd is
            // non-null whenever treadStart is true.
            this.Close();
            if (treadStart)
            {
                trd.Abort();
            }
        }

        /// <summary>
        /// 点击取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelConnectionBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Unlike CancelBtn_Click, this handler leaves the thread running and asks the shared
            // client to stop the connection. Marking the event handled stops the click from
            // routing further.
            if (treadStart)
            {
                (Application.Current as ObroDor.SYSAZA.CustomControl.App).userRemoteConnectionClient.StopRemoteConnection();
            }
            e.Handled = true;
        }

        public void RemakeCallAssert()
        {
            // This is the retry layout, reached from the worker's failure path through the
            // dispatcher and from Button_Click_1.
            GridConfirmText.Visibility = Visibility.Collapsed;
            GridGif.Visibility = Visibility.Collapsed;
            GridConfirmButton.Visibility = Visibility.Visible;
            RetryInformText.Visibility = Visibility.Visible;
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            RemakeCallAssert();
        }
    }
}
