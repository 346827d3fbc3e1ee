// Replacement for the servers the program talks to, which can't be had here: the support web
// server (/aae/*), the FAQ search server (/mobile_app/*), the FAQ pages (/faq/*) and the update feed
// (/gus/aocc/AOHelp/). It serves its accounts, friendships, devices and FAQ entries from
// SupportServerData.xml beside it; a FAQ page is a plain HTML page of its entry's subject and problem.
// Start: mono SupportServer.exe [port] (port 80 by default; the client puts the host into cookie
// domains, which can't carry a port).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace SupportServer
{
    public class SupportServer
    {
        private XElement data;
        private HttpListener listener;
        private Dictionary<string, XElement> userTickets = new Dictionary<string, XElement>();
        private Dictionary<string, XElement> deviceTickets = new Dictionary<string, XElement>();
        private int nextDevice = 1;

        public SupportServer(string dataFile)
        {
            data = XElement.Load(dataFile);
        }

        /// <summary>The version the update feed announces.</summary>
        public string NewestVersion
        {
            get { return (string)data.Attribute("newestversion"); }
            set { data.SetAttributeValue("newestversion", value); }
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Thread acceptThread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(state => Handle(context));
                    }
                    catch (HttpListenerException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            });
            acceptThread.IsBackground = true;
            acceptThread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            string reply = null;
            try
            {
                lock (data)
                {
                    if (path.StartsWith("/aae/"))
                    {
                        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        reply = Aae(path.Substring(5), XElement.Parse(body), context.Request.Url.Host).ToString();
                    }
                    else if (path == "/mobile_app/faq_search_count.aspx")
                    {
                        reply = new XElement("BRIVERIA", new XElement("FAQ_COUNT", FindFaq(query).Count())).ToString();
                    }
                    else if (path == "/mobile_app/faq_search_info.aspx")
                    {
                        int size = int.Parse(query["page_size"]);
                        int page = int.Parse(query["page_no"]);
                        reply = new XElement("BRIVERIA", FindFaq(query).Skip((page - 1) * size).Take(size).Select(faq => new XElement("FAQ_INFO",
                            new XElement("SUBJECT", (string)faq.Attribute("subject")),
                            new XElement("PROBLEM", (string)faq.Attribute("problem")),
                            new XElement("URL", (string)faq.Attribute("url")),
                            new XElement("UPDATE_DATE", (string)faq.Attribute("date"))))).ToString();
                    }
                    else if (path.StartsWith("/faq/"))
                    {
                        XElement faq = data.Elements("faq").FirstOrDefault(entry => new Uri((string)entry.Attribute("url")).AbsolutePath == path);
                        if (faq != null)
                        {
                            reply = new XElement("html", new XElement("head", new XElement("meta", new XAttribute("charset", "utf-8")),
                                    new XElement("title", (string)faq.Attribute("subject"))),
                                new XElement("body", new XElement("h1", (string)faq.Attribute("subject")),
                                    new XElement("p", (string)faq.Attribute("problem")))).ToString();
                        }
                    }
                    else if (path.StartsWith("/gus/aocc/AOHelp"))
                    {
                        reply = new XElement("rss", new XAttribute("version", "2.0"), new XElement("channel",
                            new XElement("title", "ObroDor"),
                            new XElement("item", new XElement("guid", NewestVersion), new XElement("link", (string)data.Attribute("download"))))).ToString();
                    }
                }
            }
            catch (Exception)
            {
                context.Response.StatusCode = 400;
            }
            if (reply == null && context.Response.StatusCode == 200)
            {
                context.Response.StatusCode = 404;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
            context.Response.ContentType = path.StartsWith("/faq/") ? "text/html; charset=utf-8" : "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private IEnumerable<XElement> FindFaq(NameValueCollection query)
        {
            string keyword = query["keyword"] ?? "";
            return data.Elements("faq").Where(faq => (string)faq.Attribute("lang") == query["slanguage"]
                && ((string)faq.Attribute("subject") + " " + (string)faq.Attribute("problem")).IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// One /aae request: the reply is named after it and holds a status, 0 for success,
        /// 1 for a wrong password, 2 for an unknown user, 3 for a bad ticket.
        /// </summary>
        private XElement Aae(string verb, XElement request, string host)
        {
            XElement reply = new XElement(verb);
            string status = "0";
            XElement account;
            XElement device;
            switch (verb)
            {
                case "getservicearea":
                    status = CheckPassword(request, out account);
                    if (status == "0")
                    {
                        reply.Add(new XElement("servicearea", host));
                    }
                    break;
                case "login":
                    status = CheckPassword(request, out account);
                    if (status == "0")
                    {
                        device = account.Elements("device").FirstOrDefault(d => (string)d.Attribute("devicemd5mac") == Value(request, "devicemd5mac"));
                        if (device == null)
                        {
                            device = new XElement("device", new XAttribute("deviceid", "D" + account.Attribute("cusid").Value + "N" + nextDevice++),
                                new XAttribute("devicemd5mac", Value(request, "devicemd5mac")));
                            account.Add(device);
                        }
                        device.SetAttributeValue("devicename", Value(request, "devicename"));
                        device.SetAttributeValue("devicestatus", "1");
                        string userticket = Guid.NewGuid().ToString("N");
                        string deviceticket = Guid.NewGuid().ToString("N");
                        userTickets[userticket] = account;
                        deviceTickets[deviceticket] = device;
                        reply.Add(new XElement("userticket", userticket),
                            new XElement("cusid", (string)account.Attribute("cusid")),
                            new XElement("deviceid", (string)device.Attribute("deviceid")),
                            new XElement("deviceticket", deviceticket),
                            new XElement("usernickname", (string)account.Attribute("nickname")),
                            new XElement("userlastname", (string)account.Attribute("lastname")),
                            new XElement("ssoflag", "0"),
                            new XElement("usersvclevel", "1"),
                            data.Elements("relayinfo"), data.Elements("stuninfo"), data.Elements("turninfo"));
                    }
                    break;
                case "logout":
                case "keepalive":
                case "updateprofile":
                    device = DeviceOf(request);
                    if (device == null)
                    {
                        status = "3";
                    }
                    else if (verb == "logout")
                    {
                        deviceTickets.Remove(Value(request, "deviceticket"));
                        device.SetAttributeValue("devicestatus", "0");
                    }
                    else if (verb == "updateprofile")
                    {
                        foreach (XElement field in request.Element("profile").Elements())
                        {
                            device.SetAttributeValue(field.Name, field.Value);
                        }
                    }
                    break;
                case "queryfriend":
                    account = UserOf(request);
                    if (account == null)
                    {
                        status = "3";
                        break;
                    }
                    foreach (XElement friend in FriendsOf(account))
                    {
                        reply.Add(new XElement("friend", new XElement("userid", (string)friend.Attribute("userid")),
                            new XElement("cusid", (string)friend.Attribute("cusid")), new XElement("nickname", (string)friend.Attribute("nickname"))));
                    }
                    break;
                case "listprofile":
                    account = UserOf(request);
                    string friendid = Value(request, "friendid");
                    if (account != null && friendid != "")
                    {
                        account = FriendsOf(account).FirstOrDefault(friend => (string)friend.Attribute("cusid") == friendid);
                    }
                    if (account == null)
                    {
                        status = "3";
                        break;
                    }
                    foreach (XElement profile in account.Elements("device"))
                    {
                        reply.Add(new XElement("profile", profile.Attributes().Where(a => a.Name != "devicemd5mac").Select(a => new XElement(a.Name, a.Value))));
                    }
                    break;
                case "getwebpath":
                    account = UserOf(request);
                    if (account == null)
                    {
                        status = "3";
                        break;
                    }
                    string url = Value(request, "url");
                    reply.Add(new XElement("url", url + (url.Contains("?") ? "&" : "?") + "ticket=" + Value(request, "userticket")));
                    break;
                default:
                    status = "4";
                    break;
            }
            reply.AddFirst(new XElement("status", status));
            return reply;
        }

        private static string Value(XElement request, string name)
        {
            return ((string)request.Element(name) ?? "").Trim();
        }

        private string CheckPassword(XElement request, out XElement account)
        {
            account = data.Elements("account").FirstOrDefault(a => (string)a.Attribute("userid") == Value(request, "userid"));
            if (account == null)
            {
                return "2";
            }
            return (string)account.Attribute("passwd") == Value(request, "passwd") ? "0" : "1";
        }

        private XElement UserOf(XElement request)
        {
            XElement account;
            userTickets.TryGetValue(Value(request, "userticket"), out account);
            return account != null && (string)account.Attribute("cusid") == Value(request, "cusid") ? account : null;
        }

        private XElement DeviceOf(XElement request)
        {
            XElement device;
            deviceTickets.TryGetValue(Value(request, "deviceticket"), out device);
            return device != null && (string)device.Attribute("deviceid") == Value(request, "deviceid")
                && (string)device.Parent.Attribute("cusid") == Value(request, "cusid") ? device : null;
        }

        private IEnumerable<XElement> FriendsOf(XElement account)
        {
            string cusid = (string)account.Attribute("cusid");
            foreach (XElement friendship in data.Elements("friendship"))
            {
                string other = (string)friendship.Attribute("cusid1") == cusid ? (string)friendship.Attribute("cusid2")
                    : (string)friendship.Attribute("cusid2") == cusid ? (string)friendship.Attribute("cusid1") : null;
                if (other != null)
                {
                    yield return data.Elements("account").First(a => (string)a.Attribute("cusid") == other);
                }
            }
        }

        public static void Main(string[] args)
        {
            SupportServer server = new SupportServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SupportServerData.xml"));
            int port = args.Length > 0 ? int.Parse(args[0]) : 80;
            server.Start(port);
            Console.WriteLine("Support server replacement listening on port " + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
