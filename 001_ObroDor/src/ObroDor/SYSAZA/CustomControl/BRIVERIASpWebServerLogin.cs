/*
 * Signs a user in to the web server asynchronously and records the result in the shared login
 * state. StartLoginAsync posts the escaped user id, password and device name plus the device MD5
 * code to WebUrlString plus the login path. The completion handler checks the reply with
 * IDPasswordCheck. If the check passes, it parses the reply to set LoginState and userInformDoc
 * before the caller's callback runs.
 */
using System;
using System.Net;
using System.Security;
using System.Xml.Linq;
using System.Security.Cryptography;

namespace ObroDor.SYSAZA.CustomControl
{
    public class BRIVERIASpWebServerLogin : BRIVERIASpWebServerContact
    {
        public BRIVERIASpWebServerLogin() : base() { }

        private string ConstructLoginInform()
        {
            // User id, password and device name go through SecurityElement.Escape so characters
            // such as < or & stay text inside the XML. The MD5 code is inserted as is, and the
            // service, type and permission elements are fixed values.
            string loginInform = string.Format("\r\n            <login>\r\n                <userid>{0}</userid>\r\n                <passwd>{1}</passwd>\r\n                <devicemd5mac>{2}</devicemd5mac>\r\n                <devicename>{3}</devicename>\r\n                <deviceservice>0003</deviceservice>\r\n                <devicetype>07</devicetype>\r\n                <permission>0</permission>\r\n            </login>",
                                                SecurityElement.Escape(aSUSID), SecurityElement.Escape(passWord), mD5Code, SecurityElement.Escape(deviceName));
            return loginInform;
        }

        /// <summary>
        /// Reads the root status element of the reply. A status of 0 gives LoginSuccess and keeps
        /// the parsed document as userInformDoc, and any other number gives LoginFailed and clears
        /// it. An empty reply changes nothing. A reply with no status element or non-numeric status
        /// text throws.
        /// </summary>
        private void updateCurrentState(string resultData)
        {
            if (resultData != "")
            {
                var doc = XDocument.Parse(resultData);

                if (doc != null)
                {
                    string s = doc.Root.Element("status").Value;
                    if (int.Parse(s) == 0)
                    {
                        LoginState = BRIVERIASpWebServerState.LoginSuccess;
                        userInformDoc = doc;

                    }
                    else
                    {
                        LoginState = BRIVERIASpWebServerState.LoginFailed;
                        userInformDoc = null;

                    }
                }
            }
        }


        public bool StartLoginAsync(HttpContact.CallBack callback)
        {
            bool start = false;
            string inform = ConstructLoginInform();
            HttpContact httpContact = new HttpContact();
            CookieContainer ccs = new CookieContainer();
            string _WebServerDomain = BRIVERIASpWebServerContact.WebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
            ccs.Add(new Cookie("ONE_VER", "1_0", briveRiaLoginPath, _WebServerDomain));
            ccs.Add(new Cookie("path", "/", briveRiaLoginPath, _WebServerDomain));
            ccs.Add(new Cookie("sid", "0003", briveRiaLoginPath, _WebServerDomain));
            if (httpContact.HttpPostAsync((BRIVERIASpWebServerContact.WebUrlString + briveRiaLoginPath), inform, ccs
                , (sender, e) =>
                {
                    StartLoginAsyncDone(sender, e, callback);
                }))
            {
                start = true;
            }

            return start;
        }

        /// <summary>
        /// The state is updated only after both the transport and IDPasswordCheck succeed, and
        /// before the callback, so the callback already sees the new LoginState. e is replaced by
        /// whatever IDPasswordCheck returns, and that is what the callback receives.
        /// </summary>
        private void StartLoginAsyncDone(object sender, StatusEventArgs e, HttpContact.CallBack callback)
        {
            if (e.status)
            {
                e = BRIVERIASpWebServerContact.IDPasswordCheck((sender as HttpContact).result, e);

                if (e.status)
                {
                    this.updateCurrentState((sender as HttpContact).result);
                }

            }
           
            if (callback != null)
            {
                callback(sender, e);
            }
        }


    }
}
