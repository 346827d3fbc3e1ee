/*
 * Wraps the 64-bit network check library as a TestItem. ScanFunc runs the native scan, then
 * reopens the scan log XML and appends a localized SubItem element to it. TestFunc runs the native
 * per-card test unless Wrapper.NetworkNeedSkipStatus is set. The constructor sets the log paths,
 * which are resolved against the process's current working directory.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.IO;
using System.Xml;

namespace ObroDor.SYSAZA.Wrapper
{
    public class NetworkTest64 : TestItem
    {
        [DllImport("SystemCheck\\NetWork(x64).dll", EntryPoint = "NetWorkScan")]
        public static extern uint NetWorkScan(bool bNeedCancel,
                                ref bool bHasCanceled,
                                byte[] XmlPathScan
            );
        [DllImport("SystemCheck\\NetWork(x64).dll", EntryPoint = "NetWorkTest")]
        public static extern uint NetWorkTest(
                                    bool bNeedCancel,
                                    ref bool bHasCanceled,
                                    byte[] CurrentNetCardDescription,
                                    int NetCardNumber,
                                    byte[] XmlPathTest
            );

        public NetworkTest64()
        {
            // The value is appended directly to Directory.GetCurrentDirectory(), which has no
            // trailing separator. For example, C:\App plus //log//NetWorkScan.xml gives a path
            // Windows still accepts despite the doubled slashes.
            TestRelativePath = "//log//NetWorkTest.xml";
            ScanRelativePath = "//log//NetWorkScan.xml";
        }

        public override uint ScanFunc(bool bNeedCancel, bool bHasCanceled, byte[] XmlPathScan)
        {
            // The localized name is looked up before the native scan. FindResource throws if the
            // key is absent, so a missing resource stops the method before any native call.
            String strSubItem = Application.Current.FindResource("QuickScanPageInternetTroubleKey") as String;
            uint nResult = NetWorkScan(bNeedCancel, ref bHasCanceled, XmlPathScan);

            XmlDocument xmlDoc_Scan = new XmlDocument();
            // The log is loaded only after the native call returns, so the SubItem is added to
            // whatever the file holds at that point. Load throws if the file does not exist.
            xmlDoc_Scan.Load(Directory.GetCurrentDirectory() + ScanRelativePath);
            XmlElement xmlSubItemScan = xmlDoc_Scan.CreateElement("SubItem");
            xmlSubItemScan.SetAttribute("Name", strSubItem);
            xmlSubItemScan.SetAttribute("Usage", "InternetTroubleShooting");
            // It is appended as the last child of the root, so calling ScanFunc again adds another
            // SubItem rather than replacing the earlier one.
            xmlDoc_Scan.DocumentElement.AppendChild(xmlSubItemScan);
            xmlDoc_Scan.Save(Directory.GetCurrentDirectory() + ScanRelativePath);

            return nResult;
        }

        public override uint TestFunc(
                            bool bNeedCancel,
                            bool bHasCanceled,
                            byte[] CurrentNetCardDescription,
                            string NetCardNumber,
                            byte[] XmlPathTest
            )
        {
            // UInt32.MaxValue stays as the result when the skip flag is set and no native call is
            // made.
            uint nResult = UInt32.MaxValue;
            if (!Wrapper.NetworkNeedSkipStatus)
            {
                // The card number arrives as text and is parsed only here. A non-numeric or
                // out-of-range string throws only when the test actually runs.
                nResult = NetWorkTest(bNeedCancel, ref bHasCanceled, CurrentNetCardDescription, Int32.Parse(NetCardNumber), XmlPathTest);
            }
            return nResult;
        }
    }
}
