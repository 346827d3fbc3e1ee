/*
 * Checks at most once a day whether a newer build of this program is offered. It stores the check
 * time in a SoftwareRegistry, sends a GET with a user id and the running file version, and parses
 * the reply as XML. UpdateServerCheck.result keeps the reply only when its channel/item/guid
 * version is newer; otherwise, or on any parse failure, result is emptied.
 */
using System;

using System.Xml.Linq;
using BRIVERIASpWebServerControl;
using System.Diagnostics;
using System.Reflection;

namespace ObroDor.SYSAZA.CustomControl
{
    public class CheckUIUpdate
    {
        SoftwareRegistry temp = new SoftwareRegistry();
        public HttpContact UpdateServerCheck = new HttpContact();

        public CheckUIUpdate()
        {
        }
        
        public void GetUpdateFile()
        {
                DateTime mytime = DateTime.Now;

                // If the last check was 36 hours ago, now minus one day is later than it and the
                // check runs; if it was 12 hours ago, nothing happens.
                if (mytime.AddDays(-1).CompareTo(temp.LatestUpdateTime) >= 0)
                {
                    // The time is stored before the request, so a failed request also waits a day
                    // before it is retried.
                    temp.LatestUpdateTime = DateTime.Now;

                    Assembly assembly = Assembly.GetExecutingAssembly();
                    FileVersionInfo fileUI = FileVersionInfo.GetVersionInfo(assembly.Location);

                    string asusid = "NotLoginUpdate";
                    if (BRIVERIASpWebServerContact.LoginState == BRIVERIASpWebServerState.LoginSuccess)
                    {
                        asusid = BRIVERIASpWebServerContact.aSUSID;
                    }
                    string str = string.Format(@"http://update.example/gus/aocc/AOHelp/?id={0}&v={1}", asusid, fileUI.FileVersion);
                    UpdateServerCheck.HttpGet(str, null);
                
                    try
                    {
                        XElement UpdateServerXml = XElement.Parse(UpdateServerCheck.result);
                        string newversion = UpdateServerXml.Element("channel").Element("item").Element("guid").Value;
                        Version webVersion = Version.Parse(newversion);
                        if (webVersion.CompareTo(Version.Parse(fileUI.FileVersion)) != 1)
                        {
                            UpdateServerCheck.result = "";
                        }

                    }
                    catch
                    {
                        // Malformed XML, a missing element or an unparsable version string all end
                        // here and clear result.
                        UpdateServerCheck.result = "";
                    }
                }
        }
    }
}
