/*
 * Wraps the wireless checks of the same 64-bit network library as a TestItem, with its own scan
 * and test log paths. ScanFunc passes straight through to the native wireless scan and does not
 * touch the XML. TestFunc calls the general NetWorkTest export, gated by the same
 * Wrapper.NetworkNeedSkipStatus flag as the wired test.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace ObroDor.SYSAZA.Wrapper
{
    public class WireLess64 : TestItem
    {
     
        [DllImport("SystemCheck\\NetWork(x64).dll", EntryPoint = "WirelessNetWorkScan")]
        public static extern uint WirelessNetWorkScan(bool bNeedCancel,
        ref bool bHasCanceled, 
        byte[] XmlPathScan
        );

        /// <summary>
        /// This binds the same NetWorkTest export as NetworkTest64, so the wired and wireless tests
        /// differ only in their arguments and log paths.
        /// </summary>
        [DllImport("SystemCheck\\NetWork(x64).dll", EntryPoint = "NetWorkTest")]
        public static extern uint NetWorkTest(
                                    bool bNeedCancel,
                                    ref bool bHasCanceled,
                                    byte[] CurrentNetCardDescription,
                                    int NetCardNumber,
                                    byte[] XmlPathTest
            );

        public WireLess64()
        {
            // These paths get the same current-directory prefixing as the wired test but name
            // separate files.
            TestRelativePath = "//log//WireLessTest.xml";
            ScanRelativePath = "//log//WireLessScan.xml";
        }

        public override uint ScanFunc(bool bNeedCancel, bool bHasCanceled, byte[] XmlPathScan)
        {
           return WirelessNetWorkScan(bNeedCancel, ref bHasCanceled, XmlPathScan);
        }

        public override uint TestFunc(
                            bool bNeedCancel,
                            bool bHasCanceled,
                            byte[] CurrentNetCardDescription,
                            string NetCardNumber,
                            byte[] XmlPathTest
            )
        {
            // When the skip flag is set, UInt32.MaxValue is returned and NetCardNumber is never
            // parsed.
            uint nResult = UInt32.MaxValue;
            if (!Wrapper.NetworkNeedSkipStatus)
            {
                nResult = NetWorkTest(bNeedCancel, ref bHasCanceled, CurrentNetCardDescription, Int32.Parse(NetCardNumber), XmlPathTest);
            }
            return nResult;
        }
    }
}
