/*
 * Signs the device out of the web server asynchronously and resets the shared login state.
 * StartLogoutAsync posts the customer id, device id and device ticket to WebUrlString plus the
 * logout path. The completion handler reads the reply and updates LoginState and userInformDoc. It
 * then reports to the caller with a new StatusEventArgs rather than the one HttpContact supplied.
 */
using System;
using System.Net;
using System.Xml.Linq;
using System.Security.Cryptography;

namespace ObroDor.SYSAZA.CustomControl
{
    public class BRIVERIASpWebServerLogout : BRIVERIASpWebServerContact
    {
        public BRIVERIASpWebServerLogout() : base() { }

        private string ConstructLogoutInform()
        {
            string logoutInform = string.Format("\r\n                <logout>\r\n                    <cusid>{0}</cusid>\r\n                    <deviceid>{1}</deviceid>\r\n                    <deviceticket>{2}</deviceticket>\r\n                </logout>",
                                                cusid, deviceid, deviceticket);
            return logoutInform;
        }

        /// <summary>
        /// Only a reply whose status element parses to 0 sets Logout and drops userInformDoc. Other
        /// numbers leave the state untouched, and an empty reply is ignored.
        /// </summary>
        private void updateCurrentStateAfterlogout(string resultData)
        {
            if (resultData != "")
            {
                var doc = XDocument.Parse(resultData);

                if (doc != null)
                {
                    string s = doc.Root.Element("status").Value;
                    if (int.Parse(s) == 0)
                    {
                        LoginState = BRIVERIASpWebServerState.Logout;
                        userInformDoc = null;
                    }
                }
            }
        }

        public bool StartLogoutAsync(HttpContact.CallBack callback)
        {
            bool start = false;
            string inform = ConstructLogoutInform();
            HttpContact httpContact = new HttpContact();
            CookieContainer ccs = new CookieContainer();
            string _WebServerDomain = BRIVERIASpWebServerContact.WebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
            ccs.Add(new Cookie("ONE_VER", "1_0", briveRiaLogoutPath, _WebServerDomain));
            ccs.Add(new Cookie("path", "/", briveRiaLogoutPath, _WebServerDomain));
            ccs.Add(new Cookie("sid", "0003", briveRiaLogoutPath, _WebServerDomain));
            if (httpContact.HttpPostAsync((BRIVERIASpWebServerContact.WebUrlString + briveRiaLogoutPath), inform, ccs
                , (sender, e) =>
                {
                    StartLogoutAsyncDone(sender, e, callback);
                }))
            {
                start = true;
            }

            return start;
        }

        /// <summary>
        /// The reported status is true only when CommonStatusCheck passes and the reply's status is
        /// 0. LoginState is nevertheless set to Logout afterwards in every case, so locally the
        /// device counts as signed out whatever the server answered. Tag always carries the raw
        /// reply, and the transport status in the incoming e is not consulted.
        /// </summary>
        private void StartLogoutAsyncDone(object sender, StatusEventArgs e, HttpContact.CallBack callback)
        {
            StatusEventArgs statusResult = new StatusEventArgs(false);
            statusResult.Tag = (sender as HttpContact).result;
            if ( BRIVERIASpWebServerContact.CommonStatusCheck((sender as HttpContact).result) )
            {
                 this.updateCurrentStateAfterlogout((sender as HttpContact).result);
                 
                 if (LoginState == BRIVERIASpWebServerState.Logout)
                 {
                     statusResult.status = true;
                 }
            }
            LoginState = BRIVERIASpWebServerState.Logout;
            if (callback != null)
            {
                callback(sender, statusResult);
            }
        }

    }
}
