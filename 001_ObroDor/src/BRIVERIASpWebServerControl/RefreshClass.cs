/*
 * Keeps the web session alive and rebuilds the friend list that the screens bind to. A timer runs
 * Refresh on thread-pool threads, first at once and then every minute, and UpdateUserInform runs
 * one extra Refresh on its own background thread. Each Refresh calls keep-alive, queries the
 * friends and builds a new document: the signed-in user first, an empty AddFriend entry second,
 * then each friend from the reply, all with their profiles fetched by cusid. The finished document
 * is handed to the XmlDataProvider on the UI thread, because the resources and bindings belong to
 * that thread.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using ObroDor.SYSAZA.CustomControl;

namespace BRIVERIASpWebServerControl
{
    /// <summary>
    /// Keeps the signed-in user's session alive and the friend list fresh: the application resource
    /// "FriendDataProviderKey" holds
    /// queryfriend / friend(type="user"), friend(Usage="AddFriend"), friend... each with its profiles.
    /// </summary>
    public class RefreshClass
    {
        /// <summary>
        /// Milliseconds between timer refreshes, which is one minute.
        /// </summary>
        private const int RefreshPeriod = 60000;
        private Timer refreshTimer;

        public void StartRefresh()
        {
            // A due time of 0 makes the first refresh run at once; later ones run on thread-pool
            // threads, not on the UI thread.
            refreshTimer = new Timer(state => Refresh(), null, 0, RefreshPeriod);
        }

        public void StopRefresh()
        {
            if (refreshTimer != null)
            {
                refreshTimer.Dispose();
                refreshTimer = null;
            }
        }

        /// <summary>
        /// Refreshes at once on a worker thread; the main window's CouldUpdateUserInformStatus is
        /// false meanwhile.
        /// </summary>
        public void UpdateUserInform(HttpContact.CallBack callback)
        {
            // Both flag changes are posted through the dispatcher, so this false is queued ahead
            // of the true the worker posts when it finishes.
            SetCouldUpdate(false);
            Thread updateThread = new Thread(() =>
            {
                Refresh();
                SetCouldUpdate(true);
                if (callback != null)
                {
                    // Runs on the worker thread and reports true even when Refresh returned early
                    // because the friend query failed.
                    callback(this, new StatusEventArgs(true));
                }
            });
            // A background thread does not keep the process alive when the application exits.
            updateThread.IsBackground = true;
            updateThread.Start();
        }

        private void SetCouldUpdate(bool status)
        {
            // CouldUpdateUserInformStatus is a dependency property of the window, so it can only
            // be set on the UI thread.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                (Application.Current.MainWindow as MainWindow).CouldUpdateUserInformStatus = status;
            }));
        }

        private void Refresh()
        {
            // The keep-alive result is not checked; the friend query runs either way.
            new BRIVERIAKeepAlive().KeepAlive();
            ReturnStatusClass friends = new BRIVERIASpWebServerFriend().QueryFriendInform();
            // On a failed query the provider is left alone, so the screens keep showing the
            // previous list.
            if (!friends.status)
            {
                return;
            }

            XmlDocument document = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities.
            document.XmlResolver = null;
            XmlElement root = document.CreateElement("queryfriend");
            document.AppendChild(root);

            XmlElement user = document.CreateElement("friend");
            user.SetAttribute("type", "user");
            // The user entry takes its values from the static contact fields, then gets its own
            // profiles below them.
            AddText(user, "userid", BRIVERIASpWebServerContact.aSUSID);
            AddText(user, "cusid", BRIVERIASpWebServerContact.cusid);
            AddText(user, "nickname", BRIVERIASpWebServerContact.usernickname);
            AddProfiles(user, BRIVERIASpWebServerContact.cusid);
            root.AppendChild(user);

            // An empty placeholder entry marked AddFriend, placed after the user and before the
            // real friends.
            XmlElement addFriend = document.CreateElement("friend");
            addFriend.SetAttribute("Usage", "AddFriend");
            root.AppendChild(addFriend);

            XmlDocument reply = new XmlDocument();
            reply.XmlResolver = null;
            // The reply must parse as XML with a root whose friend children each carry a cusid
            // child, which is used for the profile lookup.
            reply.LoadXml(friends.returnInform);
            foreach (XmlElement friend in reply.DocumentElement.SelectNodes("friend"))
            {
                // Nodes cannot be appended across documents, so each friend is deep-copied into
                // the new one before its profiles are added.
                XmlElement imported = (XmlElement)document.ImportNode(friend, true);
                AddProfiles(imported, friend.SelectSingleNode("cusid").InnerText);
                root.AppendChild(imported);
            }

            // Setting Document replaces the whole tree at once, so bound views update together;
            // the provider is created if the resource is missing.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                XmlDataProvider provider = Application.Current.Resources["FriendDataProviderKey"] as XmlDataProvider;
                if (provider == null)
                {
                    provider = new XmlDataProvider();
                    Application.Current.Resources["FriendDataProviderKey"] = provider;
                }
                provider.Document = document;
            }));
        }

        private static void AddText(XmlElement parent, string name, string text)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            element.InnerText = text;
            parent.AppendChild(element);
        }

        private static void AddProfiles(XmlElement friend, string cusid)
        {
            // The profile list is requested with an empty second argument.
            ReturnStatusClass profiles = new BRIVERIASpWebServerProfile().GetListProfile(cusid, "");
            // If the profile query fails, the entry stays in the list with no profile children.
            if (!profiles.status)
            {
                return;
            }
            XmlDocument reply = new XmlDocument();
            reply.XmlResolver = null;
            reply.LoadXml(profiles.returnInform);
            foreach (XmlElement profile in reply.DocumentElement.SelectNodes("profile"))
            {
                // Profiles are imported into the entry's own document so they can be appended to
                // it.
                friend.AppendChild(friend.OwnerDocument.ImportNode(profile, true));
            }
        }
    }
}
