/*
 * Runs the client's startup and login session. On startup it loads the language resource
 * dictionary, allows only one running instance through a named mutex, records culture, region and
 * ISO3 location, reads the board model name, removes a mirror driver on newer systems, and then
 * shows the main window modally. LoginAccount copies credentials into static contact fields and
 * logs in on a worker thread; after service-id or connection failures it looks up the service area
 * and retries once. A successful web login builds the remote connection controller, and the stored
 * InitCallBack finishes the UI login only when UAS_StatusChanged reports the server result. The
 * event handlers update windows through the dispatcher and run connection init or deinit on
 * background threads.
 */
using System.Windows;
using BRIVERIASpWebServerControl;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelsaRel.Resource.testwindow;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Diagnostics;
using RemoteConnection.Controls;

namespace ObroDor.SYSAZA.CustomControl
{
    public partial class App : Application
    {
        /// <summary>
        /// kernel32 import; called with GEOCLASS_NATION, it returns the user's nation geo id that
        /// RefreshApplicationLocation passes on to GetGeoInfo.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetUserGeoID(int geoId);

        /// <summary>
        /// kernel32 import that writes the requested geo type into lpGeoData, limited to cchData
        /// characters; its return value is ignored by the caller below.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetGeoInfo(int geoid, int GeoType, StringBuilder lpGeoData, int cchData, int langid);

        /// <summary>
        /// Supplies the language id given to GetGeoInfo, so the returned geo text follows the
        /// user's default locale.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();

        /// <summary>
        /// Returns the ISO3 country text for geoId, which is whatever GetGeoInfo wrote into the
        /// buffer; the return code is never checked.
        /// </summary>
        private static String GetGeoISO3Name(int geoId)
        {
            int LOCALI_PARENT = GetUserDefaultLCID();

            // The builder's capacity of 50 is also passed as cchData, so the call cannot write
            // more than the buffer holds.
            StringBuilder GeoData = new StringBuilder(50);
            GetGeoInfo(geoId, GEO_ISO3, GeoData, GeoData.Capacity, LOCALI_PARENT); // geo id, DataType, data pointer, buffer size, LCID

            return GeoData.ToString();
        }

        /// <summary>
        /// Geo class and geo type codes for the kernel32 geo functions above; the methods here read
        /// GEOCLASS_NATION and GEO_ISO3.
        /// </summary>
        private const int GEOCLASS_NATION = 16;
        private const int GEO_NATION = 1;
        private const int GEO_LATITUDE = 2;
        private const int GEO_LONGITUDE = 3;
        private const int GEO_ISO2 = 4;
        private const int GEO_ISO3 = 5;
        private const int GEO_RFC1766 = 6;
        private const int GEO_LCID = 7;
        private const int GEO_FRIENDLYNAME = 8;
        private const int GEO_OFFICIALNAME = 9;
        private const int GEO_TIMEZONES = 10;
        private const int GEO_OFFICIALLANGUAGES = 11;

        public string LanguageCode = "en";
        /// <summary>
        /// AppStartUp loads this with XmlCommonString before the main window opens, so later
        /// readers always find at least an empty root element.
        /// </summary>
        public XmlDocument CurrentUserInform = new XmlDocument();
        public static string XmlCommonString = "<?xml version=\"1.0\" encoding=\"utf-8\"?> <root></root>";
        /// <summary>
        /// Stays "PC" unless InitModelName finds a NUL-terminated name in the SMBIOS data.
        /// </summary>
        public string gModelName = "PC";
        public string strConnectedPW = string.Empty;
        public EncryptedAccount RegistryRecord = new EncryptedAccount();
        /// <summary>
        /// Both statics are filled during startup: ApplicationLanguage by LoadMultiLanguageResource
        /// and ApplicationLocation by RefreshApplicationLocation.
        /// </summary>
        public static string ApplicationLanguage = "";
        public static string ApplicationLocation = "";

        /// <summary>
        /// Assigned only in InitRemoteClient after a successful web login; the handlers and
        /// AccountDeInit dereference it, so they depend on that login having run.
        /// </summary>
        public RemoteConnectionController userRemoteConnectionClient;
        public ObroDor.SYSAZA.Wrapper.Wrapper TestWrapper;
        public RefreshClass gRefreshFriend;
        public Thread AsyncThread;
        public Thread AsyncUpdateThread;

        /// <summary>
        /// Set by LoginAccount and read later on the UI thread inside InitCallBack to decide
        /// whether the ID and password are stored or cleared.
        /// </summary>
        private bool gremember;

        //Use to Check Applicaion locale language
        public static RegionInfo userregion;
        public static CultureInfo usercul;

        /// <summary>
        /// Kept as a field so the named mutex stays referenced while the process runs, which keeps
        /// the single-instance check working.
        /// </summary>
        Mutex mutexRunOneInstance;
        
        /// <summary>
        /// One-shot completion for a login in progress: AfterLogin sets it, and UAS_StatusChanged
        /// calls it once on the first server OK or cannot-connect event and then clears it.
        /// </summary>
        private HttpContact.CallBack InitCallBack;

        public bool AutoUpdateStatus = false;
        public enum CheckUpdateStatus
        {
            NotChecked,
            Checked
        }

        /// <summary>
        /// Flipped to Checked on the first CheckAutoUpdate call, so the update query runs at most
        /// once per process.
        /// </summary>
        private CheckUpdateStatus AppCheckupdateStatus = CheckUpdateStatus.NotChecked;

        /// <summary>
        /// Looks up the user's nation geo id and stores its ISO3 text in the static
        /// ApplicationLocation.
        /// </summary>
        public static void RefreshApplicationLocation()
        {
            int geoID = GetUserGeoID(GEOCLASS_NATION);
            var geoISO3Name = GetGeoISO3Name(geoID);
            ApplicationLocation = geoISO3Name;
        }

        /// <summary>
        /// for language localization, it also a path to resource
        /// </summary>
        public void LoadMultiLanguageResource()
        {
            SoftwareRegistry TempSoftwareRegistry = new SoftwareRegistry();
            // The converted language name is also the file name; for a name such as en it loads
            // Resource/Language/en.xaml from the application's site of origin.
            string lan = SKULanguageConverter.ConvertToLanguage(TempSoftwareRegistry.AppLanguage);
            ApplicationLanguage = lan;
            string sourceFilesSubPath = string.Format("pack://siteoforigin:,,,/Resource/Language/{0}.xaml", lan);
            ResourceDictionary myResourceDictionary = new ResourceDictionary();
            myResourceDictionary.Source = new Uri(sourceFilesSubPath, UriKind.RelativeOrAbsolute);
            ResourceDictionary existDic = null;
            // A merged dictionary that contains MultiLanguageTitleKey counts as the language file
            // loaded earlier; if several match, the last one wins, and removing it lets repeated
            // calls swap languages instead of stacking them.
            foreach (ResourceDictionary dic in Current.Resources.MergedDictionaries)
            {
                if (dic.Contains("MultiLanguageTitleKey"))
                {
                    existDic = dic;
                }
            }
            if (existDic != null)
            {
                Current.Resources.MergedDictionaries.Remove(existDic);
            }
            // Added after the old dictionary is removed, so lookups of the language keys resolve
            // to the newly chosen language.
            Current.Resources.MergedDictionaries.Add(myResourceDictionary);
        }

        /// <summary>
        /// Startup handler; the language resources load first because the duplicate-instance
        /// message below is read with FindResource.
        /// </summary>
        private void AppStartUp(object sender, StartupEventArgs e)
        {
            //Load windowsdictionary
            LoadMultiLanguageResource();

            bool createdNew;
            // createdNew is false when another process already holds a mutex with this name; the
            // second instance then shows the message and exits.
            mutexRunOneInstance = new Mutex(false, "ASUSAOHelp1_0RunOnceMutexFlagIsOnlyOne", out createdNew);

            if (!createdNew)
            {
                String strCaption2 = FindResource("RemoteInfoWindowReOpenErrorKey") as string;
                MessageWindow2 messageWindow = new MessageWindow2("", strCaption2, 0);
                messageWindow.ShowDialog();
                // Shutdown followed by return keeps the duplicate instance from running any of the
                // setup below.
                Current.Shutdown();
                return;
            }

            // Clearing the cached culture data makes CurrentCulture and CurrentRegion reflect the
            // current system settings before they are stored.
            Thread.CurrentThread.CurrentCulture.ClearCachedData();
            usercul = CultureInfo.CurrentCulture;
            userregion = RegionInfo.CurrentRegion;

            RefreshApplicationLocation();

            TestWrapper = new ObroDor.SYSAZA.Wrapper.Wrapper();

            // Resets the user information document before the model name and device name are
            // prepared.
            CurrentUserInform.LoadXml(XmlCommonString);
            InitModelName();
            CheckMirrorDiver();

            // ShowDialog blocks this startup handler until the main window closes.
            MainWindow curMainWdw = new MainWindow();
            curMainWdw.ShowDialog();
        }

        /// <summary>
        /// Runs devcon to remove the mirror driver device, picking the x64 or x86 binary by OS
        /// bitness; the relative paths resolve against the working directory, and any failure, such
        /// as a missing executable, is silently ignored.
        /// </summary>
        private void CheckMirrorDiver()
        {
            try
            {
                Version osVersion = Environment.OSVersion.Version;
                // CompareTo returns a value of 0 or more for 6.2 and later; for example 6.1 skips
                // the removal and 10.0 runs it.
                if (osVersion.CompareTo(new Version(6, 2)) >= 0)
                {

                    //uninstall dirver
                    ProcessStartInfo info = new ProcessStartInfo();

                    if (Environment.Is64BitOperatingSystem)
                    {
                        info.FileName = @"Driver\x64\devcon_x64.exe";
                    }
                    else
                    {
                        info.FileName = @"Driver\x86\devcon_x86.exe";
                    }

                    info.Arguments = @"remove BRIVERIA_Mirror_Driver";

                    info.WindowStyle = ProcessWindowStyle.Hidden;
                    info.CreateNoWindow = true;

                    // The process is started without waiting, and its exit code is never read.
                    Process.Start(info);

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads board information into a 5-by-256 byte table, decodes row 0 as ASCII up to the
        /// first NUL to get gModelName, seeds the stored device name with it when none is stored,
        /// and copies the registry device type into the static contact.
        /// </summary>
        private void InitModelName()
        {
            byte[,] sysinfo = new byte[5, 256];
            if (Environment.Is64BitOperatingSystem)
            {
                // Only the 64-bit call swallows exceptions; if it throws, sysinfo stays
                // zero-filled, IndexOf finds a NUL at 0, and gModelName becomes the empty string.
                try
                {
                    SMBIOSClass64.GetMBInfo(ObroDor.SYSAZA.Wrapper.Wrapper.gNeedCancel, ref ObroDor.SYSAZA.Wrapper.Wrapper.gHasCancel, sysinfo);
                }
                catch (Exception)
                { }
            }
            else
            {
                SMBIOSClass32.GetMBInfo(ObroDor.SYSAZA.Wrapper.Wrapper.gNeedCancel, ref ObroDor.SYSAZA.Wrapper.Wrapper.gHasCancel, sysinfo);
            }

            byte[] sysinfo1 = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                sysinfo1[i] = sysinfo[0, i];
            }

            string DevicesName = System.Text.Encoding.ASCII.GetString(sysinfo1);

            // When none of the 256 bytes is NUL, IndexOf returns -1 and gModelName keeps its
            // earlier value.
            int iLength = DevicesName.IndexOf("\0");
            if (iLength >= 0)
            {
                DevicesName = DevicesName.Substring(0, DevicesName.IndexOf("\0"));
                gModelName = DevicesName;
            }

            EncryptedUserDeviceName TempDev = new EncryptedUserDeviceName();
            string TempDeviceName = TempDev.GetUserDeviceName();
            // A stored device name is only written when it is empty, so a name the user chose
            // survives later starts.
            if (TempDeviceName == "")
            {
                TempDeviceName = gModelName;
                TempDev.SetUserDeviceName(TempDeviceName);
            }

            SoftwareRegistry reg = new SoftwareRegistry();
            BRIVERIASpWebServerContact.DeviceType = reg.deviceType;
        }

        /// <summary>
        /// Stores the credentials in static contact fields shared by all later web calls and
        /// returns true right away; the real outcome reaches callback later, on a non-UI thread.
        /// </summary>
        public bool LoginAccount(string BriveriaID, string password, string md5Code,
            string deviceName, bool remember, HttpContact.CallBack callback)
        {   
            SoftwareRegistry TempSoftwareRegistry = new SoftwareRegistry();
            bool result = true;

            gremember = remember;

            BRIVERIASpWebServerContact.aSUSID = BriveriaID;
            BRIVERIASpWebServerContact.passWord = password;
            BRIVERIASpWebServerContact.mD5Code = md5Code;
            BRIVERIASpWebServerContact.deviceName = deviceName;
            BRIVERIASpWebServerContact.WebUrlString = TempSoftwareRegistry.WebContactUrl;

            // The worker thread keeps the UI thread free while the async calls start; an empty
            // stored web URL means the service area must be looked up before any login.
            Thread LoginThread = new Thread(delegate(object o)
            {
                if (BRIVERIASpWebServerContact.WebUrlString == "")
                {
                    BRIVERIASpWebServerServiceArea TempSpWebServerServiceArea = new BRIVERIASpWebServerServiceArea();
                    TempSpWebServerServiceArea.GetServiceAreaAsync(
                        (object sender, StatusEventArgs e) => { ServiceArea(sender, e, callback); });
                }
                else
                {
                    BRIVERIASpWebServerLogin TempSpWebServerLoginClient
                        = new BRIVERIASpWebServerLogin();
                    TempSpWebServerLoginClient.StartLoginAsync(delegate(object obj, StatusEventArgs arg)
                    {
                        if (arg.status == false)
                        {
                            // Only a bad service id or an unreachable server sends the login
                            // through a service-area lookup and one retry; any other failure goes
                            // straight to AfterLogin, which reports it.
                            if (arg.failtype == StatusEventArgs.FailType.ErrorServiceid ||
                                arg.failtype == StatusEventArgs.FailType.CanNotConnectToServer)
                            {

                                BRIVERIASpWebServerServiceArea TempSpWebServerServiceArea = new BRIVERIASpWebServerServiceArea();
                                TempSpWebServerServiceArea.GetServiceAreaAsync(
                                    (object sender, StatusEventArgs e) => { ServiceArea(sender, e, callback); });
                            }
                            else
                            {
                                AfterLogin(obj, arg, callback);
                            }
                        }
                        else
                        {
                            AfterLogin(obj, arg, callback);
                        }
                    });
                }
            });
            LoginThread.Start();

            return result;
        }

        /// <summary>
        /// On success it saves the current static WebUrlString to the registry and retries the
        /// login once; that retry goes straight to AfterLogin, so a second failure is reported
        /// instead of looping.
        /// </summary>
        private void ServiceArea(object sender, StatusEventArgs e, HttpContact.CallBack callback)
        {
            if (e.status == true)
            {
                SoftwareRegistry myTempSwr = new SoftwareRegistry();
                myTempSwr.WebContactUrl = BRIVERIASpWebServerContact.WebUrlString;

                BRIVERIASpWebServerLogin TempSpWebServerLoginClient
                    = new BRIVERIASpWebServerLogin();
                TempSpWebServerLoginClient.StartLoginAsync(delegate(object obj, StatusEventArgs arg)
                {
                    AfterLogin(obj, arg, callback);
                });
            }
            else
            {
                if (callback != null)
                {
                    callback(sender, e);
                }
            }
        }

        /// <summary>
        /// On a successful web login it only stores InitCallBack and starts the remote client, so
        /// callback runs later from UAS_StatusChanged; on failure callback gets the login result at
        /// once.
        /// </summary>
        private void AfterLogin(object sender, StatusEventArgs e, HttpContact.CallBack callback)
        {

            if (e.status == true)
            {



                InitCallBack = delegate(object Source, StatusEventArgs arg)
                {
                    // BeginInvoke moves the work to the UI thread, because the status event
                    // arrives on another thread and MainWindow state belongs to the UI.
                    Dispatcher.BeginInvoke(new VoidVoidDelegate(delegate()
                    {
                        if (arg.status == true)
                        {
                            (App.Current.MainWindow as MainWindow).GlobalUserInfromation.UserAcount = BRIVERIASpWebServerContact.aSUSID;
                            (App.Current.MainWindow as MainWindow).GlobalUserInfromation.UserName = BRIVERIASpWebServerContact.usernickname;
                            (App.Current.MainWindow as MainWindow).GlobalUserInfromation.CurrentDeviceType = BRIVERIASpWebServerContact.DeviceType;
                            (App.Current.MainWindow as MainWindow).GlobalUserInfromation.LoginState = "Login";
                            SoftwareRegistry register = new SoftwareRegistry();
                            // When the registry has remote connection turned off, the new
                            // controller is told not to approve connections.
                            if (register.RemoteConnectionStatus == false)
                            {
                                userRemoteConnectionClient.ApproveConnection = false;
                            }

                            // A remembered login stores the ID and password; otherwise the stored
                            // pair is replaced with empty values.
                            if (gremember != false)
                            {
                                RegistryRecord.SetNameAndPassword(true, BRIVERIASpWebServerContact.aSUSID, BRIVERIASpWebServerContact.passWord);
                            }
                            else
                            {
                                RegistryRecord.SetNameAndPassword(false, "", "");
                            }

                            // Profile update and friend refresh start only after the connection
                            // server has confirmed, not right after the web login.
                            UpdateProfile(null);
                            gRefreshFriend = new RefreshClass();
                            gRefreshFriend.StartRefresh();
                        }
                        else
                        {
                            // The web login worked but the connection server did not, so the
                            // account is logged out again before callback reports the failure.
                            AccountDeInit(null);
                        }
                        if (callback != null)
                        {
                            callback(Source, arg);
                        }
                    }), null);
                };


                InitRemoteClient();
            }
            else
            {
                if (callback != null)
                {
                    callback(sender, e);
                }
            }
        }

        /// <summary>
        /// Builds eight-entry arrays for the relay, STUN and TURN servers, padding with empty
        /// strings and passing the real counts separately; for example three relay entries give
        /// sip_num 3 and five empty slots. More than eight entries get no padding and are all
        /// passed.
        /// </summary>
        private bool InitRemoteClient()
        {
            bool result = true;

            UPNP_CONFIG Upnp_Config= new UPNP_CONFIG();
            Upnp_Config.user_ports = new NATNL_UPNP_PORT[4];
            Upnp_Config.flag = 1;

            UPNP_CONFIG Upnp_Config_V6 = new UPNP_CONFIG();
            Upnp_Config_V6.flag = 1;
            Upnp_Config_V6.user_ports = new NATNL_UPNP_PORT[4];

            List<SIP_SERVER> sipArray = new List<SIP_SERVER>();
            foreach (string sip in BRIVERIASpWebServerContact.relayinfo)
            {
                SIP_SERVER temp = new SIP_SERVER();
                temp.sip = sip;
                sipArray.Add(temp);
            }
            int sip_num = sipArray.Count;
            for (int i = sipArray.Count; i < 8; i++)
            {
                SIP_SERVER sipTemp = new SIP_SERVER();
                sipTemp.sip = "";
                sipArray.Add(sipTemp);
            }


            List<STUN_SERVER> stunArray = new List<STUN_SERVER>();
            foreach (string stun in BRIVERIASpWebServerContact.stuninfo)
            {
                STUN_SERVER temp = new STUN_SERVER();
                temp.stun = stun;
                stunArray.Add(temp);
            }
            int stun_num = stunArray.Count;
            for (int i = stunArray.Count; i < 8; i++)
            {
                STUN_SERVER stunTemp = new STUN_SERVER();
                stunTemp.stun = "";
                stunArray.Add(stunTemp);
            }


            List<TURN_SERVER> turnArray = new List<TURN_SERVER>();
            foreach (string turn in BRIVERIASpWebServerContact.turninfo)
            {
                TURN_SERVER temp = new TURN_SERVER();
                temp.turn = turn;
                turnArray.Add(temp);
            }
            int turn_num = turnArray.Count;
            for (int i = turnArray.Count; i < 8; i++)
            {
                TURN_SERVER turnTemp = new TURN_SERVER();
                turnTemp.turn = "";
                turnArray.Add(turnTemp);
            }

            userRemoteConnectionClient = new RemoteConnectionController(BRIVERIASpWebServerContact.deviceid + "@relay.example",
                BRIVERIASpWebServerContact.deviceticket, (UInt32)sip_num, sipArray.ToArray(), (UInt32)stun_num, stunArray.ToArray(), (UInt32)turn_num, turnArray.ToArray(), 2, 1, 0, 0, 1, Upnp_Config_V6);
            // Both handlers are attached before InitRemoteConnection, so events raised during
            // initialization reach them.
            userRemoteConnectionClient.UACChanged +=
                new RemoteConnectionController.StatusChangeEventHandler(UAC_StatusChanged);
            userRemoteConnectionClient.UASChanged +=
                new RemoteConnectionController.StatusChangeEventHandler(UAS_StatusChanged);
            userRemoteConnectionClient.InitRemoteConnection();


            return result;
        }

        /// <summary>
        /// Starts an asynchronous profile list update; callback is optional and receives that
        /// update's result.
        /// </summary>
        public void UpdateProfile(HttpContact.CallBack callback)
        {
            BRIVERIASpWebServerProfile myProfile = new BRIVERIASpWebServerProfile();
            myProfile.UpdateListProfileAsync((object sender, StatusEventArgs e) => { if(callback!=null) { callback(sender,e);}});
        }

        /// <summary>
        /// On a new thread it stops the friend refresh, logs out, closes the controller whatever
        /// the logout status, clears the UI login state, and only then calls callback.
        /// </summary>
        public void AccountDeInit(HttpContact.CallBack callback)
        {
            Thread DeInitRemoteWebThread = new Thread(() =>
            {
                if (gRefreshFriend != null)
                {
                 gRefreshFriend.StopRefresh();
                }

                BRIVERIASpWebServerLogout TempWebServerLogout = new BRIVERIASpWebServerLogout();
                       TempWebServerLogout.StartLogoutAsync(delegate(object obj, StatusEventArgs arg)
                       {
                           userRemoteConnectionClient.Close();


                           // Invoke waits for the UI state to be cleared, so callback never runs
                           // while the old login still shows.
                           this.Dispatcher.Invoke(new VoidVoidDelegate(AccountDeInitDone), null);
                           if (callback != null)
                           {
                               callback(obj, arg);
                           }
                       });
            });
            DeInitRemoteWebThread.Start();
        }

        private void AccountDeInitDone()
        {
            (App.Current.MainWindow as MainWindow).GlobalUserInfromation.UserAcount = "";
            (App.Current.MainWindow as MainWindow).GlobalUserInfromation.UserName = "";
            (App.Current.MainWindow as MainWindow).GlobalUserInfromation.CurrentDeviceType = "";
            (App.Current.MainWindow as MainWindow).GlobalUserInfromation.LoginState = "Logout";
        }

        /// <summary>
        /// Handles server-side connection events; OK and cannot-connect finish a pending login
        /// through InitCallBack, while the other events start init, deinit or device registration
        /// on background threads.
        /// </summary>
        public void UAS_StatusChanged(object sender, RemoteConnection.Controls.RemoteConnectionController.StatusChangeEventArgs e)
        {
            if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_AIRSERVER_OK)
            {
                StatusEventArgs args = new StatusEventArgs(true);
                if (InitCallBack != null)
                {
                    InitCallBack(this, args);
                    InitCallBack = null;
                }
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_AIRSERVER_CANNOT_CONNECT)
            {
                StatusEventArgs args = new StatusEventArgs(false);
                args.failtype = StatusEventArgs.FailType.CanNotConnectToServer;
                if (InitCallBack != null)
                {
                    InitCallBack(this, args);
                    InitCallBack = null;
                }
                else
                {
                    // With no login pending, a lost server connection means an active session
                    // dropped, so the account is logged out and the main frame goes back to
                    // HomePage.
                    ThreadStart AccountDe = () =>
                    {
                        AccountDeInit((source, args2) =>
                        {
                            App.Current.Dispatcher.BeginInvoke(new VoidVoidDelegate(delegate()
                            {
                                (App.Current.MainWindow as MainWindow).MainFrame.Navigate(new Uri("pack://application:,,,/HomePage.xaml"));
                            }), null);
                        });
                    };
                    Thread AccountDeThread = new Thread(AccountDe);
                    AccountDeThread.Start();
                }
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_DEVICE_TICKET_CHANGED)
            {
                // Background threads do not keep the process alive at exit, and they keep the
                // blocking controller calls off the event thread.
                ThreadStart ConnectServerStart = () =>
                {
                        userRemoteConnectionClient.DeinitRemoteConnection();
                };
                Thread ConnectServerThread = new Thread(ConnectServerStart);
                ConnectServerThread.IsBackground = true;
                ConnectServerThread.Start();
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_REMOTE_CONNECT_ENABLED)
            {
                ThreadStart ConnectServerStart = () =>
                {
                        userRemoteConnectionClient.InitRemoteConnection();
                    };
                Thread ConnectServerThread = new Thread(ConnectServerStart);
                ConnectServerThread.IsBackground = true;
                ConnectServerThread.Start();
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_RECONNECT_FROM_EXIT)
            {
                ThreadStart ConnectServerStart = () =>
                {
                        userRemoteConnectionClient.DeinitRemoteConnection();
                };
                Thread ConnectServerThread = new Thread(ConnectServerStart);
                ConnectServerThread.IsBackground = true;
                ConnectServerThread.Start();
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_DEVICE_REG_SUCCESS)
            {
                ThreadStart ConnectServerStart = () =>
                {
                        userRemoteConnectionClient.RegDevice();
                };
                Thread ConnectServerThread = new Thread(ConnectServerStart);
                ConnectServerThread.IsBackground = true;
                ConnectServerThread.Start();
            }
        }

        /// <summary>
        /// Handles caller-side events: most close the remote sub-window, a user cancel reruns
        /// RemakeCallAssert, the start-timer event shows the cancel button, and disabling remote
        /// connection also deinitializes the controller.
        /// </summary>
        public void UAC_StatusChanged(object sender, RemoteConnection.Controls.RemoteConnectionController.StatusChangeEventArgs e)
        {
            if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_USER_CALL_CANCEL)
            {
                this.Dispatcher.BeginInvoke(new VoidVoidDelegate(delegate()
                {
                    // Remote windows are found by the title SubWindowRemote among windows the main
                    // window owns.
                    foreach (Window item in App.Current.MainWindow.OwnedWindows)
                    {
                        if (item.Title == "SubWindowRemote")
                        {
                            (item as SubWindowRemote).RemakeCallAssert();
                        }
                    }
                }), null); 
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_VNC_START)
            {
                this.Dispatcher.BeginInvoke(new VoidVoidDelegate(CloseConnectionWindow), null);
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_CALLEE_NOTIFY_HOST)
            {
                this.Dispatcher.BeginInvoke(new VoidVoidDelegate(CloseConnectionWindow), null);
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_CALL_TIMEOUT)
            {
                this.Dispatcher.BeginInvoke(new VoidVoidDelegate(CloseConnectionWindow), null);
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_REMOTE_CONNECT_DISABLE)
            {
                ThreadStart ConnectServerStart = () =>
                {
                    userRemoteConnectionClient.DeinitRemoteConnection();
                };
                Thread ConnectServerThread = new Thread(ConnectServerStart);
                ConnectServerThread.IsBackground = true;
                ConnectServerThread.Start();

                this.Dispatcher.BeginInvoke(new VoidVoidDelegate(CloseConnectionWindow), null);
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_CALLER_NO_VALID)
            {
                this.Dispatcher.BeginInvoke(new VoidVoidDelegate(CloseConnectionWindow), null);
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_CALL_REJECTED_NOT_VALID)
            {
                this.Dispatcher.BeginInvoke(new VoidVoidDelegate(CloseConnectionWindow), null);
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_CALL_REJECTED_RETRY)
            {
                this.Dispatcher.BeginInvoke(new VoidVoidDelegate(CloseConnectionWindow), null);
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_START_CALL_DEVICE)
            {
                this.Dispatcher.BeginInvoke(new VoidVoidDelegate(CloseConnectionWindow), null);
            }
            else if (e.event_code == RemoteConnectionController.CONNECT_EVENT.CONNECTION_UAC_START_TIMER)
            {
                this.Dispatcher.BeginInvoke(new VoidVoidDelegate(delegate() 
                
                {
                    foreach (Window item in App.Current.MainWindow.OwnedWindows)
                    {
                        if (item.Title == "SubWindowRemote")
                        {
                            (item as SubWindowRemote).CancelConnectionBtn.Visibility = Visibility.Visible;
                        }
                    }
                }), null); 
            }
        }

        /// <summary>
        /// Closes every owned window titled SubWindowRemote; it touches windows, so callers queue
        /// it on the dispatcher.
        /// </summary>
        private void CloseConnectionWindow()
        {
            foreach (Window item in App.Current.MainWindow.OwnedWindows)
            {
                if (item.Title == "SubWindowRemote")
                {
                    item.Close();
                }
            }
        }

        private delegate void VOIDStringDelegate(string input);

        private delegate void VoidVoidDelegate();

        /// <summary>
        /// Shows the update page in a CommonWindow owned by the main window, centered in a fixed
        /// 1003 by 635 area from the owner's corner; a 400 by 235 page gets Left at owner Left plus
        /// 301.5 and Top at owner Top plus 200.
        /// </summary>
        private void UpdateConfirm(string info)
        {
            AutoUpdatePage1 tempAutoUpdatePage1 = new AutoUpdatePage1();
            CommonWindow tempPageWdw = new CommonWindow(tempAutoUpdatePage1);
            // The page's Tag points to its host window, and updateInfo carries the server's update
            // text.
            tempAutoUpdatePage1.Tag = tempPageWdw;
            tempAutoUpdatePage1.updateInfo = info;
            tempPageWdw.Owner = App.Current.MainWindow;
            tempPageWdw.WindowStartupLocation = WindowStartupLocation.Manual;
            tempPageWdw.Top = tempPageWdw.Owner.Top + (635 - tempAutoUpdatePage1.Height) / 2;
            tempPageWdw.Left = tempPageWdw.Owner.Left + (1003 - tempAutoUpdatePage1.Width) / 2;

            //use the none blocked method popup the wnidow
            (App.Current.MainWindow as MainWindow).ShowDialogWindowNotBlocked(tempPageWdw, null);
        }

        /// <summary>
        /// Runs at most once; GetUpdateFile completes before the result is read, a null or empty
        /// result means no prompt, and Invoke blocks the caller until UpdateConfirm has run on the
        /// UI thread.
        /// </summary>
        public void CheckAutoUpdate()
        {
            if (AppCheckupdateStatus == CheckUpdateStatus.NotChecked)
            {
                AppCheckupdateStatus = CheckUpdateStatus.Checked;
                CheckUIUpdate myCheckUpdate = new CheckUIUpdate();
                myCheckUpdate.GetUpdateFile();

                if (myCheckUpdate.UpdateServerCheck.result != null)
                {
                    if (myCheckUpdate.UpdateServerCheck.result != "")
                    {
                        this.Dispatcher.Invoke(new VOIDStringDelegate(UpdateConfirm), myCheckUpdate.UpdateServerCheck.result);
                    }
                }
            }
        }


        /// <summary>
        /// Logged in, it asks the server for the address and puts it into e.Tag, falling back to
        /// inputweb on failure; logged out, it reports success with inputweb unchanged, so callback
        /// always finds an address in Tag.
        /// </summary>
        public void GetAccountWebUrlString(string inputweb, HttpContact.CallBack callback)
        {
            if (BRIVERIASpWebServerContact.LoginState == BRIVERIASpWebServerState.LoginSuccess)
            {

                BRIVERIASpWebServerWebPath TempSpWebPath = new BRIVERIASpWebServerWebPath();
                string tempString = inputweb;

                TempSpWebPath.GetWebPathAsync(tempString, (object sender, StatusEventArgs e) =>
                {
                    if (e.status)
                    {
                        // The reply is parsed as XML, and the value of the url element under the
                        // root replaces the raw reply text in e.Tag.
                        XDocument ServerContectResutXDom = XDocument.Parse(e.Tag as string);
                        e.Tag = ServerContectResutXDom.Root.Element("url").Value;
                    }
                    else
                    {
                        e.Tag = inputweb;
                    }
                    if (callback != null)
                    {
                        callback(sender, e);
                    }
                });
            }
            else
            {
                if (callback != null)
                {
                    callback.Invoke(this, new StatusEventArgs(true, inputweb));
                }
            }
        }
    }
}
