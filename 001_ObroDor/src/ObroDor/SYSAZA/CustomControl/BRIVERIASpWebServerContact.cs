/*
 * Keeps the client's web-service session settings in static fields and exposes the logged-in
 * user's details by reading them from one shared XDocument, userInformDoc. The endpoint paths, the
 * credentials and the device type sit beside it as plain mutable statics that any caller can
 * assign. The string and list properties re-read userInformDoc on every access, so they give real
 * data only after that document is assigned, and empty values while it is null. Two protected
 * static helpers interpret XML replies: CommonStatusCheck gives a yes or no on a status of "0",
 * and IDPasswordCheck maps the status code onto a StatusEventArgs failure type.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Linq;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// Every member is static, so all callers in the process share one session: assigning
    /// userInformDoc or LoginState anywhere changes what every other reader sees.
    /// </summary>
    public class BRIVERIASpWebServerContact
    {
        public static string DefaultWebUrlString = "https://aae-spweb.example";
        /// <summary>
        /// Starts empty and stays separate from DefaultWebUrlString; nothing in this class copies
        /// one into the other.
        /// </summary>
        public static string WebUrlString = "";
        /// <summary>
        /// Starts as Logout; nothing in this class changes it.
        /// </summary>
        public static BRIVERIASpWebServerState LoginState = BRIVERIASpWebServerState.Logout;
        public static string aSUSNATType = "";
        /// <summary>
        /// These path fields hold only a leading-slash path with no scheme or host, so each must be
        /// joined to a base address before it can be requested.
        /// </summary>
        public static string briveRiaGetWebPath = "/aae/getwebpath";
        public static string briveRiaLoginPath = "/aae/login";
        public static string briveRiaLogoutPath = "/aae/logout";
        public static string briveRiaListProfilePath = "/aae/listprofile";
        public static string briveRiaQueryFriendPath = "/aae/queryfriend";
        public static string briveRiaUpdateProfilePath = "/aae/updateprofile";
        public static string areaPath = "/aae/getservicearea";
        public static string keepAlivePath = "/aae/keepalive";
        public static string aSUSID = "";
        public static string passWord = "";
        public static string mD5Code = "";
        public static string deviceName = "";
        public static string DeviceType = "MB";
        /// <summary>
        /// Once userInformDoc is set, its root must have an ssoflag child, because .Value is read
        /// from Element's result without a null check; while the document is null the getter
        /// returns "".
        /// </summary>
        public static string ssoflag
        {
            get
            {
                if (userInformDoc != null)
                {
                    return userInformDoc.Root.Element("ssoflag").Value;
                }
                return "";
            }
        }
        /// <summary>
        /// Backing store for every user property below, none of which caches a value. Replacing the
        /// document changes all of them at once, and setting it to null makes the string getters
        /// return "" and the list getters return empty lists.
        /// </summary>
        public static XDocument userInformDoc;


        /// <summary>
        /// Once userInformDoc is set, this getter, like cusid, usersvclevel, deviceticket and
        /// deviceid below, needs the named child under the root or the .Value read fails.
        /// </summary>
        public static string userticket
        {
            get
            {
                if (userInformDoc != null)
                {
                    return userInformDoc.Root.Element("userticket").Value;
                }
                return "";
            }
        }

        public static string cusid
        {
            get
            {
                if (userInformDoc != null)
                {
                    return userInformDoc.Root.Element("cusid").Value;
                }
                return "";
            }
        }

        /// <summary>
        /// Builds a fresh list on each call, one string per relayinfo child of the root, in
        /// document order. For example, two relayinfo elements give a two-item list, and none gives
        /// an empty list rather than null. Changing the returned list does not change the document.
        /// </summary>
        public static List<string> relayinfo
        {
            get
            {
                List<string> relayinfolist = new List<string>();
                if (userInformDoc != null)
                {
                    foreach (XElement element in userInformDoc.Root.Elements("relayinfo"))
                    {
                        relayinfolist.Add(element.Value);
                    }
                }
                return relayinfolist;
            }
        }

        /// <summary>
        /// Works like relayinfo, collecting the text of each stuninfo child into a new list.
        /// </summary>
        public static List<string> stuninfo
        {
            get
            {
                List<string> stuninfolist = new List<string>();
                if (userInformDoc != null)
                {
                    foreach (XElement element in userInformDoc.Root.Elements("stuninfo"))
                    {
                        stuninfolist.Add(element.Value);
                    }
                }
                return stuninfolist;
            }
        }

        /// <summary>
        /// Works like relayinfo, collecting the text of each turninfo child into a new list.
        /// </summary>
        public static List<string> turninfo
        {
            get
            {
                List<string> turninfolist = new List<string>();
                if (userInformDoc != null)
                {
                    foreach (XElement element in userInformDoc.Root.Elements("turninfo"))
                    {
                        turninfolist.Add(element.Value);
                    }
                }
                return turninfolist;
            }
        }

        public static string usersvclevel
        {
            get
            {
                if (userInformDoc != null)
                {
                    return userInformDoc.Root.Element("usersvclevel").Value;
                }
                return "";
            }
        }

        public static string deviceticket
        {
            get
            {
                if (userInformDoc != null)
                {
                    return userInformDoc.Root.Element("deviceticket").Value;
                }
                return "";
            }
        }

        public static string deviceid
        {
            get
            {
                if (userInformDoc != null)
                {
                    return userInformDoc.Root.Element("deviceid").Value;
                }
                return "";
            }
        }

        /// <summary>
        /// Picks the first non-empty value in a fallback chain. With usernickname "" and
        /// userlastname "", it returns whatever aSUSID currently holds. The userlastname element is
        /// read only when the nickname is empty, so it must exist only in that case.
        /// </summary>
        public static string usernickname
        {
            get
            {
                if (userInformDoc != null)
                {

                    string userstr = userInformDoc.Root.Element("usernickname").Value;
                    if (userstr == null || userstr == "")
                    {
                        userstr = userInformDoc.Root.Element("userlastname").Value;
                        if (userstr == null || userstr == "")
                        {
                            userstr = aSUSID;
                        }
                    }
                    return userstr;
                }
                return "";
            }
        }

        /// <summary>
        /// Has nothing to initialise, since all state lives in the static fields.
        /// </summary>
        public BRIVERIASpWebServerContact()
        {

        }

        /// <summary>
        /// True only when the reply parses as XML and its status child is exactly "0". A null or
        /// empty reply, one that is not XML, or one without status, gives false.
        /// </summary>
        protected static bool CommonStatusCheck(string res)
        {
            bool status = false;
            if (res != null && res != "")
            {

                XElement data;
                try
                {
                    data = XElement.Parse(res);
                }
                catch (XmlException)
                {
                    return false;
                }
                // The status element must be a direct child of the parsed root; a status nested
                // deeper is not found and gives false. The root's own name is never checked.
                if (data.Element("status") != null)
                {
                    string result = data.Element("status").Value;
                    if (result != null && result == "0")
                    {
                        status = true;
                    }

                }
            }
            return status;
        }

        /// <summary>
        /// Acts only when e.status is already true on entry; otherwise e comes back untouched. It
        /// first presets failure with CanNotConnectToServer, so an empty reply, a non-XML reply or
        /// one without a status child keeps that failure. Status "0" clears the failure, "1" gives
        /// ErrorPassWord and "2" gives ErrorServiceid. Any other code, such as "3", keeps
        /// CanNotConnectToServer with status false.
        /// </summary>
        protected static StatusEventArgs IDPasswordCheck(string res, StatusEventArgs e)
        {
            if (e.status)
            {
                e.failtype = StatusEventArgs.FailType.CanNotConnectToServer;
                e.status = false;
                if (res != null && res != "")
                {
                    XElement data;
                    try
                    {
                        data = XElement.Parse(res);
                    }
                    catch (XmlException)
                    {
                        return e;
                    }
                    if (data.Element("status") != null)
                    {
                        string result = data.Element("status").Value;
                        if (result != null)
                        {
                            if (result == "0")
                            {
                                e.status = true;
                                e.failtype = StatusEventArgs.FailType.None;
                            }
                            else if (result == "1")
                            {
                                e.status = false;
                                e.failtype = StatusEventArgs.FailType.ErrorPassWord;
                            }
                            else if (result == "2")
                            {
                                e.status = false;
                                e.failtype = StatusEventArgs.FailType.ErrorServiceid;
                            }

                        }

                    }
                }
            }
            return e;
        }

    }
}
