/*
 * Finds which server the account belongs to, points later requests at it, and checks whether the
 * machine has an internet connection. GetServiceAreaAsync posts the escaped user id and password
 * to DefaultWebUrlString plus the area path, not to WebUrlString. When the reply passes
 * IDPasswordCheck, its servicearea element becomes the shared static WebUrlString with an https
 * scheme. The other request classes use that value for their own posts.
 */
using System;
using System.Net;
using System.Security;
using System.Xml.Linq;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace ObroDor.SYSAZA.CustomControl
{
    public class BRIVERIASpWebServerServiceArea : BRIVERIASpWebServerContact
    {

        /// <summary>
        /// Win32 call from wininet.dll that reports whether the system has an internet connection;
        /// only ConfirmServiceStatus uses it.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(int Description, int ReservedValue);

        public BRIVERIASpWebServerServiceArea() : base() { }

        private string ConstrucAreaInform()
        {
            // Credentials are escaped, so characters such as < or & inside them reach the server as
            // text.
            string getServiceAreaInform = string.Format("\r\n                <getservicearea>\r\n                    <userid>{0}</userid>\r\n                    <passwd>{1}</passwd>\r\n                </getservicearea> ",
                                                    SecurityElement.Escape(aSUSID), SecurityElement.Escape(passWord));
            return getServiceAreaInform;
        }

        public bool GetServiceAreaAsync(HttpContact.CallBack callback)
        {
            bool sendMessageflag = false;
            string inform = ConstrucAreaInform();

            HttpContact httpContact = new HttpContact();
            CookieContainer ccs = new CookieContainer();
            string _WebServerDomain = BRIVERIASpWebServerContact.DefaultWebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
            ccs.Add(new Cookie("ONE_VER", "1_0", areaPath, _WebServerDomain));
            ccs.Add(new Cookie("path", "/", areaPath, _WebServerDomain));
            ccs.Add(new Cookie("sid", "0003", areaPath, _WebServerDomain));

            if (httpContact.HttpPostAsync((BRIVERIASpWebServerContact.DefaultWebUrlString + areaPath), inform, ccs, (sender, e) =>
            {
                GetServiceAreaAsyncDone(sender, e, callback);
            }
            ))
            {
                sendMessageflag = true;
            }

            return sendMessageflag;
        }

        private void GetServiceAreaAsyncDone(object sender, StatusEventArgs e, HttpContact.CallBack inputcallback)
        {
            if (e.status)
            {
                e = BRIVERIASpWebServerContact.IDPasswordCheck((sender as HttpContact).result, e);
            }

            if (e.status)
            {
                XDocument doc = XDocument.Parse((sender as HttpContact).result);
                WebUrlString = "https://" + doc.Root.Element("servicearea").Value;
            }

            if (inputcallback != null)
                inputcallback(sender, e);
        }

        /// <summary>
        /// Runs the callback synchronously on the caller's thread, with the connection state as its
        /// status. Unlike the other methods, this one calls callback without a null check, so
        /// callback must not be null.
        /// </summary>
        public void ConfirmServiceStatus(HttpContact.CallBack callback)
        {
            int Desc = 0;
            bool state = InternetGetConnectedState(Desc, 0);
            StatusEventArgs e = new StatusEventArgs(state);
            callback(this, e);
        }
    }
}
