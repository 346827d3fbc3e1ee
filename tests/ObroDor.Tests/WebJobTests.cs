/*
 * Runs the client's web-job classes against a SupportServer started in this process on port 80,
 * which reads SupportServerData.xml from the test output folder. Much of the session lives in
 * static fields of BRIVERIASpWebServerContact, so each test signs in again or restores what it
 * changed. The Registry collection keeps these tests from running at the same time as the settings
 * tests. Wait turns each asynchronous call into a blocking one so its result can be asserted.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using ObroDor.SYSAZA.CustomControl;
using Xunit;

namespace ObroDor.Tests
{
    // The web jobs' own classes against the support server replacement on this machine.
    [Collection("Registry")]
    public class WebJobTests
    {
        /// <summary>
        /// A static field starts the listener once for the whole class; xUnit builds a new
        /// WebJobTests for every test, so starting it in the constructor would bind port 80 again.
        /// </summary>
        static readonly SupportServer.SupportServer Server = StartServer();

        static SupportServer.SupportServer StartServer()
        {
            var server = new SupportServer.SupportServer(Path.Combine(Path.GetDirectoryName(typeof(WebJobTests).Assembly.Location), "SupportServerData.xml"));
            server.Start(80);
            return server;
        }

        public WebJobTests()
        {
            // Reading Server makes sure the static initializer has run, and so the listener is up,
            // before any request goes out.
            Assert.NotNull(Server);
            BRIVERIASpWebServerContact.WebUrlString = "http://127.0.0.1";
        }

        /// <summary>
        /// Wait hands start a callback that stores the event arguments and signals; start's bool
        /// result is ignored, and no answer within 30 seconds fails the test instead of hanging it.
        /// </summary>
        static StatusEventArgs Wait(Func<HttpContact.CallBack, bool> start)
        {
            StatusEventArgs result = null;
            var done = new ManualResetEvent(false);
            start((sender, e) => { result = e; done.Set(); });
            Assert.True(done.WaitOne(30000));
            return result;
        }

        /// <summary>
        /// Sets the static credentials the login request reads, then blocks until the login answers
        /// and returns its event arguments.
        /// </summary>
        static StatusEventArgs SignIn(string id, string password)
        {
            BRIVERIASpWebServerContact.aSUSID = id;
            BRIVERIASpWebServerContact.passWord = password;
            BRIVERIASpWebServerContact.mD5Code = "00000000000000000000000000000001";
            BRIVERIASpWebServerContact.deviceName = "Alice Notebook";
            return Wait(new BRIVERIASpWebServerLogin().StartLoginAsync);
        }

        [Fact]
        public void SignInFillsTheSessionAndReportsWhyItFails()
        {
            Assert.True(SignIn("alice@example.com", "alice-pass").status);
            Assert.Equal(BRIVERIASpWebServerState.LoginSuccess, BRIVERIASpWebServerContact.LoginState);
            Assert.Equal("1001", BRIVERIASpWebServerContact.cusid);
            Assert.NotEqual("", BRIVERIASpWebServerContact.deviceticket);
            Assert.Equal(new[] { "127.0.0.1:5060" }, BRIVERIASpWebServerContact.relayinfo);

            // The password holds XML special characters, so getting ErrorPassWord shows the
            // request still reached the server and was judged as a wrong password.
            StatusEventArgs wrongPassword = SignIn("alice@example.com", "wrong & <pass>");
            Assert.Equal(StatusEventArgs.FailType.ErrorPassWord, wrongPassword.failtype);
            // A failed sign-in leaves LoginState where the earlier success put it.
            Assert.Equal(BRIVERIASpWebServerState.LoginSuccess, BRIVERIASpWebServerContact.LoginState);
            // The server answers status 2 for an unknown user, which the client should report as
            // ErrorServiceid.
            Assert.Equal(StatusEventArgs.FailType.ErrorServiceid, SignIn("nobody@example.com", "x").failtype);
        }

        [Fact]
        public void ServiceAreaPointsTheClientAtTheRegionServer()
        {
            // DefaultWebUrlString is static, so it is saved here and put back in finally for the
            // tests that rely on its usual value.
            string defaultUrl = BRIVERIASpWebServerContact.DefaultWebUrlString;
            BRIVERIASpWebServerContact.DefaultWebUrlString = "http://127.0.0.1";
            BRIVERIASpWebServerContact.aSUSID = "bob@example.com";
            BRIVERIASpWebServerContact.passWord = "bob-pass";
            try
            {
                Assert.True(Wait(new BRIVERIASpWebServerServiceArea().GetServiceAreaAsync).status);
                Assert.Equal("https://127.0.0.1", BRIVERIASpWebServerContact.WebUrlString);

                BRIVERIASpWebServerContact.passWord = "bob & <pass>";
                Assert.Equal(StatusEventArgs.FailType.ErrorPassWord, Wait(new BRIVERIASpWebServerServiceArea().GetServiceAreaAsync).failtype);
            }
            finally
            {
                BRIVERIASpWebServerContact.DefaultWebUrlString = defaultUrl;
            }
        }

        [Fact]
        public void SignOutEndsTheSessionEvenWhenTheServerRefuses()
        {
            SignIn("alice@example.com", "alice-pass");
            // The session document is kept so the ended session can be put back later to show its
            // tickets are refused.
            XDocument session = BRIVERIASpWebServerContact.userInformDoc;

            Assert.True(Wait(new BRIVERIASpWebServerLogout().StartLogoutAsync).status);
            Assert.Null(BRIVERIASpWebServerContact.userInformDoc);
            Assert.Equal(BRIVERIASpWebServerState.Logout, BRIVERIASpWebServerContact.LoginState);

            // The ended device ticket is refused from now on.
            BRIVERIASpWebServerContact.userInformDoc = session;
            // With the old document and state restored, the client sends the device ticket the
            // server removed at logout, so the server answers status 3.
            BRIVERIASpWebServerContact.LoginState = BRIVERIASpWebServerState.LoginSuccess;
            Assert.False(new BRIVERIAKeepAlive().KeepAlive().status);
            Assert.False(Wait(new BRIVERIASpWebServerLogout().StartLogoutAsync).status);
            // Even when the server refuses the logout, the client is expected to end in the Logout
            // state.
            Assert.Equal(BRIVERIASpWebServerState.Logout, BRIVERIASpWebServerContact.LoginState);
            // Cleared so the next test starts with no session.
            BRIVERIASpWebServerContact.userInformDoc = null;
        }

        [Fact]
        public void FriendsDevicesProfileKeepAliveAndWebPath()
        {
            SignIn("alice@example.com", "alice-pass");

            ReturnStatusClass friends = new BRIVERIASpWebServerFriend().QueryFriendInform();
            Assert.True(friends.status);
            // The test data is expected to make cusid 1002 the first friend of the signed-in
            // account.
            Assert.Equal("1002", XElement.Parse(friends.returnInform).Element("friend").Element("cusid").Value);

            // Listing another account's devices works on the server only through FriendsOf, so it
            // needs a friend's cusid.
            ReturnStatusClass bobDevices = new BRIVERIASpWebServerProfile().GetListProfile("1002", "");
            Assert.Contains("<devicename>Bob Tablet</devicename>", bobDevices.returnInform);

            // UpdateListProfile sends the stored name, and the server copies each profile field
            // onto the device; listprofile then returns the ampersand escaped as &amp;.
            new EncryptedUserDeviceName().SetUserDeviceName("Alice & Office");
            Assert.True(new BRIVERIASpWebServerProfile().UpdateListProfile().status);
            ReturnStatusClass ownDevices = new BRIVERIASpWebServerProfile().GetListProfile(BRIVERIASpWebServerContact.cusid, "");
            Assert.Contains("<devicename>Alice &amp; Office</devicename>", ownDevices.returnInform);

            Assert.True(new BRIVERIAKeepAlive().KeepAlive().status);

            // The URL already has a query, so the server adds "&ticket=" rather than "?ticket=".
            StatusEventArgs webPath = Wait(callback => new BRIVERIASpWebServerWebPath().GetWebPathAsync("https://account.example/friends.aspx?tab=all&page=2", callback));
            Assert.Equal("https://account.example/friends.aspx?tab=all&page=2&ticket=" + BRIVERIASpWebServerContact.userticket,
                XElement.Parse(webPath.Tag as string).Element("url").Value);
        }

        [Fact]
        public void ARequestAnswersItsCallbackOnceEvenWhenTheCallbackThrows()
        {
            int calls = 0;
            var done = new ManualResetEvent(false);
            // The callback counts, signals and then throws; two requests must give exactly two
            // calls, so the exception must not lead to a second invocation.
            HttpContact.CallBack throwing = (sender, e) =>
            {
                Interlocked.Increment(ref calls);
                done.Set();
                throw new InvalidOperationException("the caller's own fault");
            };
            new HttpContact().HttpGetAsync("http://127.0.0.1/mobile_app/faq_search_count.aspx?slanguage=en&keyword=USB", null, throwing);
            Assert.True(done.WaitOne(30000));
            done.Reset();
            // The empty keepalive carries no ticket, so the server answers status 3, yet the
            // callback is still expected once.
            new HttpContact().HttpPostAsync("http://127.0.0.1/aae/keepalive", "<keepalive/>", null, throwing);
            Assert.True(done.WaitOne(30000));
            // The pause leaves time for any extra callback to arrive before the count is checked.
            Thread.Sleep(500);
            Assert.Equal(2, calls);

            // An https request leaves the protocol choice to the system.
            new HttpContact().HttpGet("https://127.0.0.1:1/", null);
            Assert.Equal(SecurityProtocolType.SystemDefault, ServicePointManager.SecurityProtocol);
        }

        /// <summary>
        /// Derives from BRIVERIASpWebServerContact only so the test can call its CommonStatusCheck
        /// and IDPasswordCheck.
        /// </summary>
        class ReplyCheck : BRIVERIASpWebServerContact
        {
            public static bool Passes(string reply) { return CommonStatusCheck(reply); }
            public static StatusEventArgs Checked(string reply) { return IDPasswordCheck(reply, new StatusEventArgs(true)); }
        }

        [Fact]
        public void AReplyThatIsNotXmlIsAFailedReply()
        {
            Assert.False(ReplyCheck.Passes("Service Unavailable"));
            // Text that is not XML, such as an error page, must count as not reaching the server
            // rather than throw.
            Assert.Equal(StatusEventArgs.FailType.CanNotConnectToServer, ReplyCheck.Checked("Service Unavailable").failtype);
        }

        [Fact]
        public void UpdateCheckKeepsOnlyANewerVersionAndAsksOnceADay()
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // DefaultWebProxy is process-wide: it sends the update feed request to the local
            // server on port 80, and finally puts the old proxy back.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:80");
            try
            {
                SoftwareRegistry settings = new SoftwareRegistry();
                // MinValue makes the last check look long ago, so GetUpdateFile asks the feed.
                settings.LatestUpdateTime = DateTime.MinValue;
                Server.NewestVersion = "9.9.0.0";
                CheckUIUpdate check = new CheckUIUpdate();
                check.GetUpdateFile();
                Assert.Contains("<guid>9.9.0.0</guid>", check.UpdateServerCheck.result);

                settings.LatestUpdateTime = DateTime.MinValue;
                Server.NewestVersion = "1.0.0.0";
                check = new CheckUIUpdate();
                check.GetUpdateFile();
                Assert.Equal("", check.UpdateServerCheck.result);

                // Checked a moment ago: no question goes out, so the newer version is not seen.
                Server.NewestVersion = "9.9.0.0";
                check = new CheckUIUpdate();
                check.GetUpdateFile();
                Assert.Equal("", check.UpdateServerCheck.result);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
        }
    }

    public class LookupTests
    {
        [Fact]
        public void RegionalLinksMatchCountryAndLanguageIgnoringCase()
        {
            // Both the country code and the language match case-insensitively: "bel" finds the BEL
            // entries and "NL" the nl one.
            Assert.Equal("nl", LocationServiceConverter.GetLocationServiceByISO3("bel", "NL").Language);
            Assert.Equal("fr", LocationServiceConverter.GetLocationServiceByISO3("BEL", "fr").Language);
            // There is no BEL entry for de, so the lookup must fall back to the same entry an
            // unknown country such as XYZ gets.
            LocationService fallback = LocationServiceConverter.GetLocationServiceByISO3("BEL", "de");
            Assert.NotEqual("BEL", fallback.ISO3Location);
            Assert.Equal(LocationServiceConverter.GetLocationServiceByISO3("XYZ", "en"), fallback);
            Assert.Equal("SRB", LocationServiceConverter.GetLocationServiceByISO3("SRB", "sr").ISO3Location);
            Assert.Equal("ROU", LocationServiceConverter.GetLocationServiceByISO3("ROU", "ro").ISO3Location);
        }

        [Fact]
        public void ErrorCodesNameTheirHelpPage()
        {
            ErrorCodeConverter converter = new ErrorCodeConverter();
            Assert.Equal("CPU.html", converter.GetErrorFileName(0x80000205));
            // A code the converter doesn't know gives an empty name.
            Assert.Equal("", converter.GetErrorFileName(0x80000999));
            // No page: the detail button shows the unknown-code message.
            Assert.Equal("", converter.GetErrorFileName(0x80000401));
        }
    }
}
