/*
 * Runs a remote connection page with two panels, a friend picker grid and a device picker grid,
 * which PageExchange switches between. The device grid's DataContext is either bound to an entry
 * in the application's FriendDataProviderKey provider or set to a provider built from a server
 * device-list reply. Friend-list loading calls QueryFriendInformAsync, passes the reply to the
 * Dispatcher and rebuilds the shared FriendListProviderKey document in place.
 * LoadingStartAnimation and LoadingStopAnimation bracket each slow step, and GridRemote and the
 * main window's close button stay disabled until the stop call. Choosing a device opens a
 * SubWindowRemote behind a dimming mask, unless the device is this machine.
 */
namespace ObroDor.SYSAZA.CustomControl
{
    using ObroDor.SYSAZA.UserControl;
    using SelsaRel.Resource.testwindow;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Security;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Xml;

    public partial class RemoteConnectionPage : Page
    {
        /// <summary>
        /// Loading storyboard. Whichever animation method runs first fetches it from resources and
        /// targets it at GridRemote, and every later start and stop reuses it.
        /// </summary>
        private Storyboard sb;

        public RemoteConnectionPage()
        {
            this.InitializeComponent();
            base.Loaded += new RoutedEventHandler(this.RemoteConnectionPage_Loaded);
            // The current user's ID is Base64-encoded and then passed through
            // Encryption.ShiftString before it goes into the picture query string.
            // SelectedPeopleClick applies the same two steps to friends, with a medium rather than
            // xlarge size.
            string userEncoding = Encryption.EncodeStringToBase64(BRIVERIASpWebServerContact.aSUSID);
            this.CurrentUserImage.Source = new BitmapImage(new Uri($"https://account.example/utilities/pic.ashx?id={Encryption.ShiftString(userEncoding)}&s=xlarge", UriKind.RelativeOrAbsolute));
            // RefreshButton's enabled state follows the main window's CouldUpdateUserInformStatus
            // property, not any state kept on this page.
            Binding binding = new Binding {
                Source = Application.Current.MainWindow,
                Path = new PropertyPath("CouldUpdateUserInformStatus")
            };
            this.RefreshButton.SetBinding(UIElement.IsEnabledProperty, binding);
        }

        private void RemoteConnectBackButton_Click(object sender, RoutedEventArgs e)
        {
            // GoBack throws when the journal has no earlier entry, so this check turns a click
            // with nothing to return to into a no-op.
            if (base.NavigationService.CanGoBack)
            {
                base.NavigationService.GoBack();
            }
        }

        private void BackToFriendButton_Click(object sender, RoutedEventArgs e)
        {
            this.PageExchange();
            // Marking the event handled stops the routed Click from bubbling on to handlers on
            // ancestor elements.
            e.Handled = true;
        }

        private void CurrentUserImageButton_Click(object sender, RoutedEventArgs e)
        {
            // Shows the user's own devices. The friend picture becomes the user's picture, and the
            // device grid is bound to the friend entry typed 'user' in FriendDataProviderKey.
            // SetBinding replaces any DataContext set earlier, including a provider assigned
            // directly by InitCurrentDeviceList.
            this.CurrentFriendImage.Source = this.CurrentUserImage.Source;
            Binding binding = new Binding {
                Source = Application.Current.Resources["FriendDataProviderKey"] as XmlDataProvider,
                XPath = "queryfriend/friend[@type='user']"
            };
            this.DeviceSelectGrid.SetBinding(FrameworkElement.DataContextProperty, binding);
            this.PageExchange();
        }

        private void EnableRefreshButton()
        {
        }

        /// <summary>
        /// Handles a device-list reply for the current user: e.status tells success and e.Tag
        /// carries the reply XML. The user's own entry is appended, this machine's profile is
        /// removed, and the list is shown only if a remaining profile is online. Every branch ends
        /// with LoadingStopAnimation, either directly or through the message dialog's callback.
        /// </summary>
        private void InitCurrentDeviceList(StatusEventArgs e)
        {
            if (e.status)
            {
                bool hasOnlineDevice = false;
                XmlDataProvider provider = new XmlDataProvider();
                XmlDocument document = new XmlDocument();
                // A null resolver stops LoadXml from fetching external DTDs or entities referenced
                // by the reply.
                document.XmlResolver = null;
                document.LoadXml(e.Tag as string);
                XmlElement user = document.CreateElement("friend");
                // SecurityElement.Escape turns characters such as < and & in the IDs and nickname
                // into entities. Assigning InnerXml then parses exactly three child elements
                // instead of failing or producing extra markup.
                user.InnerXml = $"<userid>{SecurityElement.Escape(BRIVERIASpWebServerContact.aSUSID)}</userid><cusid>{SecurityElement.Escape(BRIVERIASpWebServerContact.cusid)}</cusid><nickname>{SecurityElement.Escape(BRIVERIASpWebServerContact.usernickname)}</nickname>";
                document.DocumentElement.AppendChild(user);
                XmlElement currentDevice = null;
                // A profile whose deviceid equals this machine's deviceid, ignoring case, is
                // remembered; if several match, only the last is removed. The foreach casts each
                // child to XmlElement, so the root's children must all be elements.
                foreach (XmlElement profile in document.DocumentElement)
                {
                    if (profile.Name == "profile")
                    {
                        foreach (XmlElement field in profile.ChildNodes)
                        {
                            if (field.Name == "deviceid")
                            {
                                string currentDeviceId = BRIVERIASpWebServerContact.deviceid.ToUpper();
                                if (field.InnerText.ToUpper() == currentDeviceId)
                                {
                                    currentDevice = profile;
                                }
                            }
                        }
                    }
                }
                // Removal waits until the scan is over, because removing a child while enumerating
                // the root's live child list would disturb the iteration.
                if (currentDevice != null)
                {
                    document.DocumentElement.RemoveChild(currentDevice);
                }
                // Any devicestatus other than "0", including an empty one, counts as online. For
                // example, statuses "0" and "2" make hasOnlineDevice true, while only "0" values,
                // or no profiles at all, leave it false.
                foreach (XmlElement profile in document.DocumentElement)
                {
                    if (profile.Name == "profile")
                    {
                        foreach (XmlElement field in profile.ChildNodes)
                        {
                            if ((field.Name == "devicestatus") && (field.InnerText != "0"))
                            {
                                hasOnlineDevice = true;
                            }
                        }
                    }
                }
                if (hasOnlineDevice)
                {
                    // The provider takes the modified document with XPath listprofile.
                    // PageExchange only toggles, so this step relies on the friend panel being the
                    // one showing when the reply arrives.
                    provider.Document = document;
                    provider.XPath = "listprofile";
                    this.DeviceSelectGrid.DataContext = provider;
                    this.PageExchange();
                    this.LoadingStopAnimation();
                }
                else
                {
                    // With no online device the list isn't shown, and the loading state ends only
                    // when the message callback runs.
                    string notOnlineText = Application.Current.FindResource("FriendNotOnlineKey") as string;
                    (Application.Current.MainWindow as MainWindow).ShowDialogMessageNotBlocked(notOnlineText, delegate (object Source, StatusEventArgs arg) {
                        this.LoadingStopAnimation();
                    });
                }
            }
            else
            {
                string failText = Application.Current.FindResource("QueryFriendInformFailKey") as string;
                (Application.Current.MainWindow as MainWindow).ShowDialogMessageNotBlocked(failText, delegate (object Source, StatusEventArgs arg) {
                    this.LoadingStopAnimation();
                });
            }
        }

        /// <summary>
        /// Follows the same flow as InitCurrentDeviceList but for a friend's devices: the friend's
        /// element is copied in and no profile is removed.
        /// </summary>
        private void InitDeviceList(StatusEventArgs e, XmlElement friendelement)
        {
            if (e.status)
            {
                bool hasOnlineDevice = false;
                XmlDataProvider provider = new XmlDataProvider();
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(e.Tag as string);
                // ImportNode with deep set copies the friend element and its children into this
                // document, since AppendChild rejects a node owned by a different document.
                XmlNode newChild = document.ImportNode(friendelement, true);
                document.DocumentElement.AppendChild(newChild);
                foreach (XmlElement profile in document.DocumentElement)
                {
                    if (profile.Name == "profile")
                    {
                        foreach (XmlElement field in profile.ChildNodes)
                        {
                            if ((field.Name == "devicestatus") && (field.InnerText != "0"))
                            {
                                hasOnlineDevice = true;
                            }
                        }
                    }
                }
                if (hasOnlineDevice)
                {
                    provider.Document = document;
                    provider.XPath = "listprofile";
                    this.DeviceSelectGrid.DataContext = provider;
                    this.PageExchange();
                    this.LoadingStopAnimation();
                }
                else
                {
                    string notOnlineText = Application.Current.FindResource("FriendNotOnlineKey") as string;
                    (Application.Current.MainWindow as MainWindow).ShowDialogMessageNotBlocked(notOnlineText, delegate (object Source, StatusEventArgs arg) {
                        this.LoadingStopAnimation();
                    });
                }
            }
            else
            {
                string failText = Application.Current.FindResource("QueryFriendInformFailKey") as string;
                (Application.Current.MainWindow as MainWindow).ShowDialogMessageNotBlocked(failText, delegate (object Source, StatusEventArgs arg) {
                    this.LoadingStopAnimation();
                });
            }
        }

        /// <summary>
        /// Rebuilds the shared FriendListProviderKey document in place from res, so bindings that
        /// already hold that provider see the new friends without being rebound. If the resource is
        /// absent nothing is updated, but the loading state still ends.
        /// </summary>
        private void InitFriendList(string res)
        {
            if (Application.Current.Resources.Contains("FriendListProviderKey"))
            {
                XmlDataProvider provider = Application.Current.Resources["FriendListProviderKey"] as XmlDataProvider;
                XmlDocument document = provider.Document;
                document.DocumentElement.RemoveAll();
                XmlDocument reply = new XmlDocument();
                reply.XmlResolver = null;
                reply.LoadXml(res);
                // Each top-level element of the reply is imported, and the foreach cast requires
                // the reply root to hold only element children.
                foreach (XmlElement friend in reply.DocumentElement)
                {
                    XmlNode newChild = document.ImportNode(friend, true);
                    document.DocumentElement.AppendChild(newChild);
                }
                // A marker friend with Usage="AddFriend" goes after the first imported friend. For
                // a reply with no friends, FirstChild is null, so InsertAfter puts the marker at
                // the start as the only entry.
                XmlElement addFriend = document.CreateElement("friend");
                addFriend.SetAttribute("Usage", "AddFriend");
                document.DocumentElement.InsertAfter(addFriend, document.DocumentElement.FirstChild);
            }
            this.LoadingStopAnimation();
        }

        private void InitFriendListAsync()
        {
            // The loading state starts before the request, and InitFriendList or QueryFriendFail
            // ends it once the reply is handled.
            this.LoadingStartAnimation();
            new BRIVERIASpWebServerFriend().QueryFriendInformAsync(delegate (object sender, StatusEventArgs e) {
                if (e.status)
                {
                    // The result is handed to the page's Dispatcher with BeginInvoke, so the
                    // shared document and controls change on the page's UI thread and the callback
                    // doesn't wait for that work.
                    base.Dispatcher.BeginInvoke(new VoidStringDelegate(this.InitFriendList), new object[] { e.Tag as string });
                }
                else
                {
                    base.Dispatcher.BeginInvoke(new VoidVoidDelegate(this.QueryFriendFail), null);
                }
            });
        }

        /// <summary>
        /// Leaves FriendListProviderKey holding an empty queryfriend list. The template parsed here
        /// has no children, so when the resource exists the copy loop adds nothing and the root is
        /// simply cleared; otherwise a new provider wrapping the template is registered.
        /// </summary>
        private void InitFriendResource()
        {
            XmlDocument document = new XmlDocument();
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + "\r\n                <queryfriend>\r\n                </queryfriend>";
            document.LoadXml(xml);
            if (Application.Current.Resources.Contains("FriendListProviderKey"))
            {
                XmlDocument document2 = (Application.Current.Resources["FriendListProviderKey"] as XmlDataProvider).Document;
                document2.DocumentElement.RemoveAll();
                foreach (XmlElement element in document.DocumentElement.ChildNodes)
                {
                    XmlNode newChild = document.ImportNode(element, true);
                    document2.DocumentElement.AppendChild(newChild);
                }
            }
            else
            {
                XmlDataProvider resource = new XmlDataProvider {
                    Document = document
                };
                Application.Current.Resources.Add("FriendListProviderKey", resource);
            }
        }

        /// <summary>
        /// Sets a wait cursor on the main window, disables GridRemote and the close button, and
        /// starts the storyboard. Each call needs a matching LoadingStopAnimation, or the page
        /// stays disabled.
        /// </summary>
        private void LoadingStartAnimation()
        {
            if (this.sb == null)
            {
                this.sb = this.FindResource("LoadingAnimation") as Storyboard;
                Storyboard.SetTarget(this.sb, this.GridRemote);
            }
            Application.Current.MainWindow.Cursor = Cursors.Wait;
            this.GridRemote.IsEnabled = false;
            (Application.Current.MainWindow as MainWindow).CloseButton.IsEnabled = false;
            this.sb.Begin();
        }

        /// <summary>
        /// Reverses every change made by LoadingStartAnimation, and fetches the storyboard itself
        /// so it also works if called first.
        /// </summary>
        private void LoadingStopAnimation()
        {
            if (this.sb == null)
            {
                this.sb = this.FindResource("LoadingAnimation") as Storyboard;
                Storyboard.SetTarget(this.sb, this.GridRemote);
            }
            Application.Current.MainWindow.Cursor = null;
            this.GridRemote.IsEnabled = true;
            (Application.Current.MainWindow as MainWindow).CloseButton.IsEnabled = true;
            this.sb.Stop();
        }

        /// <summary>
        /// Hidden keeps each grid's layout space, unlike Collapsed. Any FriendSelectGrid state
        /// other than Visible, Collapsed included, counts as not showing and makes it the visible
        /// panel.
        /// </summary>
        private void PageExchange()
        {
            if (this.FriendSelectGrid.Visibility != Visibility.Visible)
            {
                this.FriendSelectGrid.Visibility = Visibility.Visible;
                this.DeviceSelectGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                this.FriendSelectGrid.Visibility = Visibility.Hidden;
                this.DeviceSelectGrid.Visibility = Visibility.Visible;
            }
        }

        private void QueryFriendFail()
        {
            string text = this.FindResource("QueryFriendInformFailKey") as string;
            // The message window is modeless and owned by the main window, so the loading state
            // ends at once without waiting for it to close.
            new MessageWindow2("", text, 0) { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.Show();
            this.LoadingStopAnimation();
        }

        /// <summary>
        /// The refresh request goes to the application's gRefreshFriend object, while the button's
        /// enabled state comes from the binding made in the constructor.
        /// </summary>
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).gRefreshFriend.UpdateUserInform(delegate {
                this.EnableRefreshButton();
            });
        }

        private void RemoteConnectionPage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// One Click handler serves many child buttons, told apart by the event's OriginalSource.
        /// AddFriendButton opens the account friends page, and any other element with a Tag opens
        /// that friend's device panel.
        /// </summary>
        private void SelectedPeopleClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement element)
            {
                // The account URL comes back through a callback and is given to Process.Start,
                // which hands it to the shell to open.
                if (element.Name == "AddFriendButton")
                {
                    (Application.Current as App).GetAccountWebUrlString("https://account.example/friends.aspx", (source, arg) => Process.Start(arg.Tag as string));
                    e.Handled = true;
                }
                else if (element.Tag != null)
                {
                    // Tag must be an XmlElement with userid and cusid descendants. Otherwise the
                    // as cast or SelectSingleNode yields null, and reading InnerText throws.
                    XmlElement tag = element.Tag as XmlElement;
                    string userid = tag.SelectSingleNode("descendant::userid").InnerText;
                    string cusid = tag.SelectSingleNode("descendant::cusid").InnerText;
                    string userEncoding = Encryption.EncodeStringToBase64(userid);
                    this.CurrentFriendImage.Source = new BitmapImage(new Uri($"https://account.example/utilities/pic.ashx?id={Encryption.ShiftString(userEncoding)}&s=medium", UriKind.RelativeOrAbsolute));
                    // The device grid binds to the FriendDataProviderKey entry whose cusid child
                    // equals the clicked friend's cusid.
                    Binding binding = new Binding {
                        Source = Application.Current.Resources["FriendDataProviderKey"] as XmlDataProvider,
                        XPath = $"queryfriend/friend[cusid='{cusid}']"
                    };
                    this.DeviceSelectGrid.SetBinding(FrameworkElement.DataContextProperty, binding);
                    this.PageExchange();
                }
            }
        }

        /// <summary>
        /// Acts only on clicks from DeviceButton; clicks from other original sources pass through
        /// unhandled.
        /// </summary>
        private void StartRemoteConnect_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource.Name == "DeviceButton")
            {
                // These defaults apply when the clicked element isn't an ImageButton tagged with
                // an XmlNode. An empty device ID, a "PC" description and empty friend IDs then
                // reach the comparison and SubWindowRemote unchanged.
                string deviceID = "";
                string deviceDesc = "PC";
                string friendUserID = "";
                string friendCusid = "";
                string ownerName = BRIVERIASpWebServerContact.deviceName;
                if (originalSource is ImageButton && ((originalSource as ImageButton).Tag is XmlNode))
                {
                    XmlElement tag = (originalSource as ImageButton).Tag as XmlElement;
                    // The friend's cusid and user ID come from the Tags of ImageBorder and
                    // FriendID, not from the device node.
                    friendCusid = this.ImageBorder.Tag as string;
                    friendUserID = this.FriendID.Tag as string;
                    foreach (XmlElement node in tag.ChildNodes)
                    {
                        if (node.Name == "deviceid")
                        {
                            deviceID = node.InnerText;
                            continue;
                        }
                        if (node.Name == "devicedesc")
                        {
                            try
                            {
                                // The text between the first ":" marker and the last "} marker is
                                // taken. For {"name":"Office PC"}, valueStart is 6 and valueEnd is
                                // 18, giving Substring(9, 9) = Office PC. If neither marker is
                                // found, the start is 2 and the length -3, so Substring throws and
                                // the raw text is kept.
                                int valueStart = node.InnerText.IndexOf("\":\"");
                                int valueEnd = node.InnerText.LastIndexOf("\"}");
                                deviceDesc = node.InnerText.Substring(valueStart + 3, (valueEnd - valueStart) - 3);
                            }
                            catch
                            {
                                deviceDesc = node.InnerText;
                            }
                        }
                    }
                }
                // This is an exact, case-sensitive match, and picking this machine shows a modal
                // message instead of opening a connection.
                if (deviceID == BRIVERIASpWebServerContact.deviceid)
                {
                    string text = this.FindResource("RemoteInfoWindowCnctCurrentKey") as string;
                    new MessageWindow2("Remote Connection", text, 0).ShowDialog();
                }
                else
                {
                    // GridMaskRemote stays at half opacity while the window is open. Only the
                    // callback passed with the window resets it to transparent and hidden.
                    SubWindowRemote remote = new SubWindowRemote(deviceID, deviceDesc, friendCusid, friendUserID, ownerName);
                    this.GridMaskRemote.Visibility = Visibility.Visible;
                    this.GridMaskRemote.Opacity = 0.5;
                    (Application.Current.MainWindow as MainWindow).ShowDialogWindowNotBlocked(remote, delegate (object Source, StatusEventArgs arg) {
                        this.GridMaskRemote.Opacity = 0.0;
                        this.GridMaskRemote.Visibility = Visibility.Hidden;
                    });
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Matches InitCurrentDeviceList's signature.
        /// </summary>
        private delegate void ReturnVoidParaStatusEventArgsDelegate(StatusEventArgs status);

        /// <summary>
        /// Matches InitDeviceList's signature.
        /// </summary>
        private delegate void ReturnVoidParaStatusEventArgsXmlElementDelegate(StatusEventArgs status, XmlElement element);

        /// <summary>
        /// Wraps InitFriendList for Dispatcher.BeginInvoke in InitFriendListAsync.
        /// </summary>
        private delegate void VoidStringDelegate(string inputstring);

        /// <summary>
        /// Wraps QueryFriendFail for Dispatcher.BeginInvoke in InitFriendListAsync.
        /// </summary>
        private delegate void VoidVoidDelegate();
    }
}
