/*
 * Sends a keep-alive message for the current device to the web server and reports the outcome as a
 * StatusEventArgs. KeepAlive builds an XML body from the customer id, device id and device ticket
 * held by the base class. It attaches three fixed cookies scoped to the keep-alive path and posts
 * synchronously to WebUrlString plus that path.
 */
using System;
using System.Net;
using System.Security.Cryptography;

namespace ObroDor.SYSAZA.CustomControl
{
    public class BRIVERIAKeepAlive : BRIVERIASpWebServerContact
    {
        public BRIVERIAKeepAlive() : base() { }

        private string ConstructKeepAliveInform()
        {
            string queryProfileInform = string.Format("\r\n                        <keepalive>\r\n                            <cusid>{0}</cusid>\r\n                            <deviceid>{1}</deviceid>\r\n                            <deviceticket>{2}</deviceticket>\r\n                        </keepalive>",
                                                cusid, deviceid, deviceticket);
            return queryProfileInform;
        }
        /// <summary>
        /// The result starts as a failure. Only a post that succeeds and passes CommonStatusCheck
        /// turns it true, with the server reply in Tag. A reply that fails the check is marked
        /// CanNotConnectToServer, and a failed post returns the initial false result unchanged.
        /// </summary>
        public StatusEventArgs KeepAlive()
        {
            StatusEventArgs e = new StatusEventArgs(false);
            string inform = ConstructKeepAliveInform();
                CookieContainer ccs = new CookieContainer();
                string _WebServerDomain = BRIVERIASpWebServerContact.WebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
                ccs.Add(new Cookie("ONE_VER", "1_0", keepAlivePath, _WebServerDomain));
                ccs.Add(new Cookie("path", "/", keepAlivePath, _WebServerDomain));
                ccs.Add(new Cookie("sid", "0003", keepAlivePath, _WebServerDomain));
                HttpContact httpContact = new HttpContact();
                if (httpContact.HttpPost(BRIVERIASpWebServerContact.WebUrlString + keepAlivePath, inform, ccs))
                {
                   if (BRIVERIASpWebServerContact.CommonStatusCheck(httpContact.result))
                   {
                       e.Tag = httpContact.result;
                       e.status = true;
                   }
                   else
                   {
                       e.status = false;
                       e.failtype = StatusEventArgs.FailType.CanNotConnectToServer;
                   }
                }

            return e;
        }
    }
}
