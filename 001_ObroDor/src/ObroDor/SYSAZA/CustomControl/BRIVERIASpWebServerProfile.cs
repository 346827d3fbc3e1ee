/*
 * Reads and writes device profiles on the web server. Listing a profile requires LoginState to be
 * LoginSuccess and sends the customer id, both tickets, the friend being asked about and a device
 * id. Updating sends this device's name, a fixed status and permission, the NAT type and a small
 * JSON description. Both operations come in blocking and callback forms that share the same cookie
 * setup and CommonStatusCheck test. The two update forms are serialized through the static
 * updateflag event, and ReturnStatusClass carries the blocking results.
 */
using System;
using System.Net;
using System.Security;
using System.Threading;
using System.Security.Cryptography;

namespace ObroDor.SYSAZA.CustomControl
{
    public class BRIVERIASpWebServerProfile : BRIVERIASpWebServerContact
    {
        public BRIVERIASpWebServerProfile() : base() { }

        /// <summary>
        /// A friendid equal to the caller's own cusid is sent as an empty friendid, so asking for
        /// one's own profile differs from asking for a friend's only in that element. For example,
        /// with cusid "A1", friendid "A1" sends &lt;friendid&gt;&lt;/friendid&gt; while "B2" sends
        /// &lt;friendid&gt;B2&lt;/friendid&gt;.
        /// </summary>
        private string ConstructListProfileInform(string friendid, string deviceid)
        {
            string queryid;
            if (friendid == cusid)
            {
                queryid = "";
            }
            else
            {
                queryid = friendid;
            }
            string queryProfileInform = string.Format("\r\n                <listprofile>\r\n                    <cusid>{0}</cusid>\r\n                    <userticket>{1}</userticket> \r\n                    <deviceticket>{2}</deviceticket>\r\n                    <friendid>{3}</friendid>\r\n                    <deviceid>{4}</deviceid>\r\n                </listprofile>",
                                                cusid, userticket, deviceticket, queryid, deviceid);
            return queryProfileInform;
        }

        /// <summary>
        /// Returns false without sending anything unless LoginState is LoginSuccess. Otherwise it
        /// returns true once the request has been handed to HttpPostAsync, without looking at that
        /// call's return value. The callback receives the reply in Tag when both the transport and
        /// CommonStatusCheck succeed.
        /// </summary>
        public bool GetListProfileAsync(string friendid,string deviceid, HttpContact.CallBack callback)
        {
            bool start = false;
            if (LoginState == BRIVERIASpWebServerState.LoginSuccess)
            {
                start = true;
                string inform = ConstructListProfileInform(friendid, deviceid);
                CookieContainer ccs = new CookieContainer();
                string _WebServerDomain = BRIVERIASpWebServerContact.WebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
                ccs.Add(new Cookie("ONE_VER", "1_0", briveRiaListProfilePath, _WebServerDomain));
                ccs.Add(new Cookie("path", "/", briveRiaListProfilePath, _WebServerDomain));
                ccs.Add(new Cookie("sid", "0003", briveRiaListProfilePath, _WebServerDomain));
                HttpContact httpContact = new HttpContact();
                httpContact.HttpPostAsync(BRIVERIASpWebServerContact.WebUrlString + briveRiaListProfilePath, inform, ccs,
                    (sender, e) =>
                    {
                        if (e.status)
                        {
                            if (BRIVERIASpWebServerContact.CommonStatusCheck((sender as HttpContact).result))
                            {
                                e.Tag = (sender as HttpContact).result;
                            }
                            else
                            {
                                e.status = false;
                                e.failtype = StatusEventArgs.FailType.CanNotConnectToServer;
                            }
                        }

                        if (callback != null)
                        {
                            callback(sender, e);
                        }
                    }
                );
            }
            return start;
        }

        /// <summary>
        /// Blocking counterpart of GetListProfileAsync. The result stays status false with an empty
        /// returnInform when not logged in, when the post fails, or when CommonStatusCheck rejects
        /// the reply.
        /// </summary>
        public ReturnStatusClass GetListProfile(string friendid, string deviceid)
        {
            ReturnStatusClass returnResult = new ReturnStatusClass();
            if (LoginState == BRIVERIASpWebServerState.LoginSuccess)
            {
                string inform = ConstructListProfileInform(friendid, deviceid);
                CookieContainer ccs = new CookieContainer();
                string _WebServerDomain = BRIVERIASpWebServerContact.WebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
                ccs.Add(new Cookie("ONE_VER", "1_0", briveRiaListProfilePath, _WebServerDomain));
                ccs.Add(new Cookie("path", "/", briveRiaListProfilePath, _WebServerDomain));
                ccs.Add(new Cookie("sid", "0003", briveRiaListProfilePath, _WebServerDomain));
                HttpContact httpContact = new HttpContact();
                if (httpContact.HttpPost(BRIVERIASpWebServerContact.WebUrlString + briveRiaListProfilePath, inform, ccs))
                {
                    if (BRIVERIASpWebServerContact.CommonStatusCheck(httpContact.result))
                    {
                        returnResult.status = true;
                        returnResult.returnInform = httpContact.result;
                    }
                }
            }
            return returnResult;
        }

        /// <summary>
        /// The device name comes from EncryptedUserDeviceName and is escaped for XML. devicestatus
        /// is always 2 and permission always 0. devicedesc holds JSON built by concatenation, so a
        /// DeviceType of X gives {"DeviceType":"X"}.
        /// </summary>
        private string ConstructUpdateProfileInform()
        {
            EncryptedUserDeviceName enc = new EncryptedUserDeviceName();
            string EncryptedName = enc.GetUserDeviceName();        
            string naminformation = "{\"DeviceType\":\"" + DeviceType + "\"}";
            string updateProfile = string.Format("\r\n            <updateprofile>\r\n                <cusid>{0}</cusid>\r\n                <deviceid>{1}</deviceid>\r\n                <deviceticket>{2}</deviceticket>\r\n                <profile>\r\n                    <devicename>{3}</devicename>\r\n                    <deviceservice>0003</deviceservice>\r\n                    <devicestatus>{4}</devicestatus>\r\n                    <permission>{5}</permission>\r\n                    <devicenat>{6}</devicenat>\r\n                    <devicedesc>{7}</devicedesc>\r\n                </profile>\r\n            </updateprofile>",
                                                cusid, deviceid, deviceticket, SecurityElement.Escape(EncryptedName),2,0, aSUSNATType,naminformation);
            
            return updateProfile;
        }

        /// <summary>
        /// The event is static and created signaled, so every instance shares it and the first
        /// update proceeds at once. As an AutoResetEvent it lets one waiter through per Set, so
        /// only one profile update runs at a time across all instances. Each update must Set it
        /// when it finishes, or all later updates block.
        /// </summary>
        public static AutoResetEvent updateflag = new AutoResetEvent(true);
        
        /// <summary>
        /// Blocks until any earlier update, blocking or asynchronous, has finished. It then posts
        /// synchronously and releases updateflag before returning. LoginState is not checked here.
        /// </summary>
        public ReturnStatusClass UpdateListProfile()
        {
            updateflag.WaitOne();
            ReturnStatusClass returnResult = new ReturnStatusClass();

            string inform = ConstructUpdateProfileInform();
            CookieContainer ccs = new CookieContainer();
            string _WebServerDomain = BRIVERIASpWebServerContact.WebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
            ccs.Add(new Cookie("ONE_VER", "1_0", briveRiaUpdateProfilePath, _WebServerDomain));
            ccs.Add(new Cookie("path", "/", briveRiaUpdateProfilePath, _WebServerDomain));
            ccs.Add(new Cookie("sid", "0003", briveRiaUpdateProfilePath, _WebServerDomain));
            HttpContact httpContact = new HttpContact();
            if (httpContact.HttpPost(BRIVERIASpWebServerContact.WebUrlString + briveRiaUpdateProfilePath, inform, ccs))
            {
                if (BRIVERIASpWebServerContact.CommonStatusCheck(httpContact.result))
                {
                    returnResult.status = true;
                    returnResult.returnInform = httpContact.result;
                }
            }

            updateflag.Set();
            return returnResult;
        }



        /// <summary>
        /// The wait runs on the caller's thread, so this call blocks while another update is
        /// pending. updateflag is released only inside the completion handler, after the callback
        /// returns, so the next update also waits for this one's callback. Returns true whenever it
        /// gets past the wait, whatever HttpPostAsync returned.
        /// </summary>
        public bool UpdateListProfileAsync(HttpContact.CallBack callback)
        {
            updateflag.WaitOne();
            bool start = false;
            
                string inform = ConstructUpdateProfileInform();
                CookieContainer ccs = new CookieContainer();
                string _WebServerDomain = BRIVERIASpWebServerContact.WebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
                ccs.Add(new Cookie("ONE_VER", "1_0", briveRiaUpdateProfilePath, _WebServerDomain));
                ccs.Add(new Cookie("path", "/", briveRiaUpdateProfilePath, _WebServerDomain));
                ccs.Add(new Cookie("sid", "0003", briveRiaUpdateProfilePath, _WebServerDomain));
                HttpContact httpContact = new HttpContact();
                httpContact.HttpPostAsync(BRIVERIASpWebServerContact.WebUrlString + briveRiaUpdateProfilePath, inform, ccs,
                    (sender, e) =>
                    {
                        if (e.status)
                        {
                            if (BRIVERIASpWebServerContact.CommonStatusCheck((sender as HttpContact).result))
                            {
                                e.Tag = (sender as HttpContact).result;
                            }
                            else
                            {
                                e.status = false;
                                e.failtype = StatusEventArgs.FailType.CanNotConnectToServer;
                            }
                        }

                        if (callback != null)
                        {
                            callback(sender, e);
                        }
                        updateflag.Set();
                    }
                );
                start = true;
            
            return start;
        }
    }

    /// <summary>
    /// Result of a blocking request. It holds status false and an empty returnInform until a
    /// request succeeds and passes CommonStatusCheck, after which returnInform holds the raw reply.
    /// </summary>
    public class ReturnStatusClass
    {
        public bool status = false;
        public string returnInform = "";
    }
}
