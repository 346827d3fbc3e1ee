/*
 * Runs one native diagnostic routine chosen by the first command-line argument and returns that
 * routine's UInt32 result as the process exit code. Any further arguments are forwarded as UTF-16
 * byte arrays, or as a parsed integer for the battery index. Every native export takes the same
 * two leading arguments: a cancel request passed by value and a cancel-reported flag passed by
 * reference. The motherboard-name case also writes the first 256-byte row of its result buffer to
 * an XML file under the log folder of the current directory. An unrecognized name yields exit code
 * 255.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace ObroDor.SYSAZA.Thunk
{
    class Program
    {

        /// <summary>
        /// Each routine's UInt32 return value is passed straight through Main as the exit code, so
        /// the meaning of each code is defined by the native library alone.
        /// </summary>
        [DllImport("SystemCheck\\Memory.dll")]
        public static extern UInt32 MemoryWalkingOnesTest(bool bNeedCancel, ref bool bHasCanceled);

        [DllImport("SystemCheck\\PCI(E).dll")]
        public static extern UInt32 GetPCIAndPCIEDeviceInfo(bool bNeedCancel, ref bool bHasCanceled);

        [DllImport("SystemCheck\\CPU.dll")]
        public static extern UInt32 CPURegisterTest(bool bNeedCancel, ref bool bHasCanceled);

        [DllImport("SystemCheck\\CPU.dll")]
        public static extern UInt32 CPUMMXTest(bool bNeedCancel, ref bool bHasCanceled);

        [DllImport("SystemCheck\\CPU.dll")]
        public static extern UInt32 CPUSSETest(bool bNeedCancel, ref bool bHasCanceled);

        [DllImport("SystemCheck\\CPU.dll")]
        public static extern UInt32 CPUSSE2Test(bool bNeedCancel, ref bool bHasCanceled);

        [DllImport("SystemCheck\\CPU.dll")]
        public static extern UInt32 CPUFpuTest(bool bNeedCancel, ref bool bHasCanceled);

        [DllImport("SystemCheck\\CPU.dll")]
        public static extern UInt32 CPUArithmeticTest(bool bNeedCancel, ref bool bHasCanceled);

        [DllImport("SystemCheck\\CMOS.dll")]
        public static extern UInt32 CMOSPatternTest(bool bNeedCancel, ref bool bHasCanceled);

        [DllImport("SystemCheck\\USB.dll")]
        public static extern UInt32 USBTopologyEnum(bool bNeedCancel, ref bool bHasCanceled, byte[] XmlPath);
        
        [DllImport("SystemCheck\\Battery.dll")]
        public static extern UInt32 GetBatteryScan(bool bNeedCancel, ref bool bHasCanceled, byte[] XmlPathTest);

        /// <summary>
        /// BatteryNumber receives the integer parsed from the second command-line argument. The XML
        /// path follows as the third argument.
        /// </summary>
        [DllImport("SystemCheck\\Battery.dll")]
        public static extern UInt32 GetBatteryInfo(bool bNeedCancel, ref bool bHasCanceled, Int32 BatteryNumber, byte[] XmlPathTest);

        [DllImport("SystemCheck\\Storage.dll")]
        public static extern UInt32 StorageScan(bool bNeedCancel, ref bool bHasCanceled, byte[] XmlPathScan);

        /// <summary>
        /// SerialNumber and XmlPathScan are both UTF-16LE byte arrays, taken from the second and
        /// third command-line arguments in that order.
        /// </summary>
        [DllImport("SystemCheck\\Storage.dll")]
        public static extern UInt32 StorageSMARTTest(bool bNeedCancel, ref bool bHasCanceled, byte[] SerialNumber, byte[] XmlPathScan);

        [DllImport("SystemCheck\\SSD.dll")]
        public static extern UInt32 SSDScan(bool bNeedCancel, ref bool bHasCanceled, byte[] XmlPathScan);

        [DllImport("SystemCheck\\SSD.dll")]
        public static extern UInt32 SSDTest(bool bNeedCancel, ref bool bHasCanceled, byte[] SerialNumber, byte[] XmlPathScan);

        /// <summary>
        /// A rectangular Byte[,] is passed as one contiguous row-major block. For the 5 by 256
        /// buffer allocated in Main, row 0 occupies bytes 0 through 255 of that block.
        /// </summary>
        [DllImport("Resource\\SMBIOSName\\SMBIOS.dll")]
        public static extern UInt32 GetMBName(bool bNeedCancel, ref bool bHasCanceled, Byte[,] MBName);

        [DllImport("SystemCheck\\NetWork.dll")]
        public static extern UInt32 WirelessNetWorkScan(bool bNeedCancel, ref bool bHasCanceled, byte[] XmlPathScan);

        #region thunk32 dispaly

        /// <summary>
        /// With no arguments at all, args[0] throws IndexOutOfRangeException before any native
        /// routine runs. A case that needs more arguments than it was given fails the same way on
        /// args[1] or args[2].
        /// </summary>
        static Int32 Main(string[] args)
        {
            // bNeedCancel stays false in every call, so no routine is asked to cancel.
            bool bNeedCancel = false;
            bool bHasCanceled = false;
            // Every switch branch assigns iExitCode, so its initial 0 is never returned unchanged.
            Int32 iExitCode = 0;

            //args[0]: SubFunction name.
            string sSubFunctionName = args[0];
            // The switch on a string compares ordinally and is case-sensitive, so "cputest" does
            // not match "CPUTest"-style names and falls to the default branch.
            switch (sSubFunctionName)
            {
                case "MemoryWalkingOnesTest":
                    {
                        UInt32 iResult = 0;
                        iResult = MemoryWalkingOnesTest(bNeedCancel, ref bHasCanceled);
                        // In the default unchecked context, results above Int32.MaxValue wrap to
                        // negative values. For example, 0xFFFFFFFF becomes -1.
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "GetPCIAndPCIEDeviceInfo":
                    {
                        UInt32 iResult = 0;
                        iResult = GetPCIAndPCIEDeviceInfo(bNeedCancel, ref bHasCanceled);
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "CPURegisterTest":
                    {
                        UInt32 iResult = 0;
                        iResult = CPURegisterTest(bNeedCancel, ref bHasCanceled);
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "CPUMMXTest":
                    {
                        UInt32 iResult = 0;
                        iResult = CPUMMXTest(bNeedCancel, ref bHasCanceled);
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "CPUSSETest":
                    {
                        UInt32 iResult = 0;
                        iResult = CPUSSETest(bNeedCancel, ref bHasCanceled);
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "CPUSSE2Test":
                    {
                        UInt32 iResult = 0;
                        iResult = CPUSSE2Test(bNeedCancel, ref bHasCanceled);
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "CPUFpuTest":
                    {
                        UInt32 iResult = 0;
                        iResult = CPUFpuTest(bNeedCancel, ref bHasCanceled);
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "CPUArithmeticTest":
                    {
                        UInt32 iResult = 0;
                        iResult = CPUArithmeticTest(bNeedCancel, ref bHasCanceled);
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "CMOSPatternTest":
                    {
                        UInt32 iResult = 0;
                        iResult = CMOSPatternTest(bNeedCancel, ref bHasCanceled);
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "USBTopologyEnum":
                    {
                        UInt32 iResult = 0;
                        // args[1] is the output XML path. It is converted to UTF-16LE bytes before
                        // the call.
                        iResult = USBTopologyEnum(bNeedCancel, ref bHasCanceled, System.Text.Encoding.Unicode.GetBytes(args[1]));//args[1] is path.
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "GetBatteryScan":
                    {
                        UInt32 iResult = 0;
                        iResult = GetBatteryScan(bNeedCancel, ref bHasCanceled, System.Text.Encoding.Unicode.GetBytes(args[1]));
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "GetBatteryInfo":
                    {
                        UInt32 iResult = 0;
                        // int.Parse throws FormatException if args[1] is not a number. For
                        // example, "1" is passed as battery number 1.
                        iResult = GetBatteryInfo(bNeedCancel, ref bHasCanceled, int.Parse(args[1]), System.Text.Encoding.Unicode.GetBytes(args[2]));
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "StorageScan":
                    {
                        UInt32 iResult = 0;
                        iResult = StorageScan(bNeedCancel, ref bHasCanceled, System.Text.Encoding.Unicode.GetBytes(args[1]));//args[1] is path.
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "StorageSMARTTest":
                    {
                        UInt32 iResult = 0;
                        // The serial number must come before the path. Swapping the two arguments
                        // would send the path as the serial number.
                        iResult = StorageSMARTTest(bNeedCancel, ref bHasCanceled, System.Text.Encoding.Unicode.GetBytes(args[1]), System.Text.Encoding.Unicode.GetBytes(args[2]));//args[1] is "serianNumber", args[2] is "path".
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "SSDScan":
                    {
                        UInt32 iResult = 0;
                        iResult = SSDScan(bNeedCancel, ref bHasCanceled, System.Text.Encoding.Unicode.GetBytes(args[1]));//args[1] is path.
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "SSDTest":
                    {
                        UInt32 iResult = 0;
                        // Uses the same argument order as StorageSMARTTest: serial number first,
                        // then the XML path.
                        iResult = SSDTest(bNeedCancel, ref bHasCanceled, System.Text.Encoding.Unicode.GetBytes(args[1]), System.Text.Encoding.Unicode.GetBytes(args[2]));//args[1] is "serianNumber", args[2] is "path".
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "WirelessNetWorkScan":
                    {
                        UInt32 iResult = 0;
                        iResult = WirelessNetWorkScan(bNeedCancel, ref bHasCanceled, System.Text.Encoding.Unicode.GetBytes(args[1]));
                        iExitCode = (Int32)iResult;
                        break;
                    }
                case "GetMBName":
                    {
                        // The native routine fills this 5 by 256 buffer, but only row 0 is used
                        // below.
                        Byte[,] MBNameByte = new Byte[5, 256];
                        Byte[] OutputByte = new Byte[256];

                        UInt32 iResult = 0;
                        iResult = GetMBName(bNeedCancel, ref bHasCanceled, MBNameByte);
                        iExitCode = (Int32)iResult;
                        // FileStream.Write needs a one-dimensional array, so row 0 is copied byte
                        // by byte into OutputByte.
                        for (int i = 0; i < 256; i++)
                        {
                            OutputByte[i] = MBNameByte[0, i];
                        }

                        // File.Create overwrites any existing SMBIOSInfo.xml and needs the log
                        // folder to already exist under the current directory. The file is written
                        // whatever value GetMBName returned.
                        FileStream FS = File.Create(Directory.GetCurrentDirectory() + "//log//SMBIOSInfo.xml");
                        // All 256 bytes are written, including any zero bytes after the name, so
                        // the file is always exactly 256 bytes long.
                        FS.Write(OutputByte, 0, 256);
                        // Close flushes the written bytes and releases the file handle before the
                        // exit code is returned.
                        FS.Close();
                        break;
                    }
                default:
                    {
                        // Any name that matches no case returns 255 without loading any native
                        // library.
                        iExitCode = 255;
                        break;
                    }
            }
            // The value returned from Main becomes the process exit code seen by whatever launched
            // this program.
            return iExitCode;
        }
        #endregion
    }
}
