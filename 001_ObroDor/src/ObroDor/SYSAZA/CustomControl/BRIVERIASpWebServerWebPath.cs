/*
 * Sends a URL to the web server's web-path route on behalf of the signed-in customer.
 * GetWebPathAsync posts the customer id, user ticket and escaped URL to WebUrlString plus that
 * route. It forwards the outcome to the callback, with the reply in Tag when CommonStatusCheck
 * accepts it.
 */
using System;
using System.Net;
using System.Security;
using System.Security.Cryptography;

namespace ObroDor.SYSAZA.CustomControl
{
    public class BRIVERIASpWebServerWebPath : BRIVERIASpWebServerContact
    {
        public BRIVERIASpWebServerWebPath() : base() { }
        private string ConstructGetWebPathInform(string Uri)
        {
            // The Uri is escaped, so a query string with & reaches the server as text.
            string queryProfileInform = string.Format("\r\n                        <getwebpath>\r\n                            <cusid>{0}</cusid>\r\n                            <userticket>{1}</userticket>\r\n                            <url>{2}</url>\r\n                        </getwebpath>",
                                                cusid, userticket, SecurityElement.Escape(Uri));
            return queryProfileInform;
        }

        /// <summary>
        /// Returns whether HttpPostAsync accepted the request, and the outcome arrives later
        /// through callback.
        /// </summary>
        public bool GetWebPathAsync(string Uri, HttpContact.CallBack callback)
        {
            bool start = false;
            string inform = ConstructGetWebPathInform(Uri);
            CookieContainer ccs = new CookieContainer();
            string _WebServerDomain = BRIVERIASpWebServerContact.WebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
            ccs.Add(new Cookie("ONE_VER", "1_0", briveRiaGetWebPath, _WebServerDomain));
            ccs.Add(new Cookie("path", "/", briveRiaGetWebPath, _WebServerDomain));
            ccs.Add(new Cookie("sid", "0003", briveRiaGetWebPath, _WebServerDomain));
            HttpContact httpContact = new HttpContact();
            if (httpContact.HttpPostAsync(BRIVERIASpWebServerContact.WebUrlString + briveRiaGetWebPath, inform, ccs,
                (sender, e) =>
                {
                    // Unlike the other handlers, this one runs CommonStatusCheck without first
                    // looking at e.status. A transport failure is therefore also judged by the
                    // result text, and if it fails the check it is marked CanNotConnectToServer.
                    if (BRIVERIASpWebServerContact.CommonStatusCheck((sender as HttpContact).result))
                    {
                        e.Tag = (sender as HttpContact).result;
                    }
                    else
                    {
                        e.status = false;
                        e.failtype = StatusEventArgs.FailType.CanNotConnectToServer;
                    }

                    if (callback != null)
                    {
                        callback(sender, e);
                    }
                }
                ))
            {
                start = true;
            }
            return start;
        }

    }
    
}
