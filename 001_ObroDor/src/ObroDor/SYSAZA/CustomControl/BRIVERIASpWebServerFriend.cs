/*
 * Asks the web server for the friend information of the signed-in customer, either blocking or
 * through a callback. Both forms build the same XML body from the customer id and user ticket.
 * They post it with three fixed cookies to WebUrlString plus the query-friend path and accept the
 * reply only if CommonStatusCheck passes. The blocking form answers with a ReturnStatusClass, and
 * the callback form with a StatusEventArgs whose Tag holds the reply.
 */
using System;
using System.Net;
using System.Security.Cryptography;

namespace ObroDor.SYSAZA.CustomControl
{
    public class BRIVERIASpWebServerFriend : BRIVERIASpWebServerContact
    {
        public BRIVERIASpWebServerFriend():base() { }

        private string ConstructQueryFriendInform()
        {
            string queryFriendInform = string.Format("\r\n                           <queryfriend>\r\n                              <cusid>{0}</cusid> \r\n                              <userticket>{1}</userticket> \r\n                           </queryfriend>",
                                                cusid, userticket);
            return queryFriendInform;
        }

        /// <summary>
        /// No request is sent when userticket is empty, so the result stays status false with an
        /// empty returnInform. A failed post or a reply rejected by CommonStatusCheck gives the
        /// same default result.
        /// </summary>
        public ReturnStatusClass QueryFriendInform()
        {
            ReturnStatusClass returnResult = new ReturnStatusClass();
            string inform = ConstructQueryFriendInform();
            if (userticket != "")
            {
                CookieContainer ccs = new CookieContainer();
                string _WebServerDomain = BRIVERIASpWebServerContact.WebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
                ccs.Add(new Cookie("ONE_VER", "1_0", briveRiaQueryFriendPath, _WebServerDomain));
                ccs.Add(new Cookie("path", "/", briveRiaQueryFriendPath, _WebServerDomain));
                ccs.Add(new Cookie("sid", "0003", briveRiaQueryFriendPath, _WebServerDomain));
                HttpContact httpContact = new HttpContact();
                if (httpContact.HttpPost(BRIVERIASpWebServerContact.WebUrlString + briveRiaQueryFriendPath, inform, ccs))
                {
                    if(BRIVERIASpWebServerContact.CommonStatusCheck(httpContact.result))
                    {
                        returnResult.status = true;
                        returnResult.returnInform = httpContact.result;
                    }
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Returns whether HttpPostAsync accepted the request, and the outcome arrives later
        /// through callback. Unlike the blocking form, it sends the request without first checking
        /// userticket.
        /// </summary>
        public bool QueryFriendInformAsync(HttpContact.CallBack callback)
        {
            bool start = false;
            string inform = ConstructQueryFriendInform();
            CookieContainer ccs = new CookieContainer();
            string _WebServerDomain = BRIVERIASpWebServerContact.WebUrlString.ToLower().Replace("http://", "").Replace("https://", "");
            ccs.Add(new Cookie("ONE_VER", "1_0", briveRiaQueryFriendPath, _WebServerDomain));
            ccs.Add(new Cookie("path", "/", briveRiaQueryFriendPath, _WebServerDomain));
            ccs.Add(new Cookie("sid", "0003", briveRiaQueryFriendPath, _WebServerDomain));
            HttpContact httpContact = new HttpContact();
            if (httpContact.HttpPostAsync(BRIVERIASpWebServerContact.WebUrlString + briveRiaQueryFriendPath, inform, ccs,
                (sender, e) =>
                {
                    // Only a transport success is tested with CommonStatusCheck; a transport
                    // failure is forwarded to the callback unchanged. A reply that fails the check
                    // turns the status false with CanNotConnectToServer.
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

                    // The callback runs for success and failure alike and may be null.
                    if (callback != null)
                    {
                        callback(sender, e);
                    }
                }
                ))
            {
                start = true;
            }
            return start ;
        }
    }



}
