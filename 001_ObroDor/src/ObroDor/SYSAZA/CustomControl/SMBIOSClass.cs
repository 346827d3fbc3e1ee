/*
 * Declares the native GetMBInfo export twice, each class bound to a different DLL under a relative
 * SystemCheck path, returning a uint and filling a caller-supplied two-dimensional byte array.
 */
using System.Runtime.InteropServices;

namespace ObroDor.SYSAZA.CustomControl
{
    public class SMBIOSClass64
    {
        [DllImport(@"SystemCheck\SMBIOS(x64).dll", EntryPoint = "GetMBInfo")]

        public static extern uint GetMBInfo(bool bNeedCancel, ref bool bHasCanceled, byte[,] MBName);

    }

    public class SMBIOSClass32
    {
        [DllImport(@"SystemCheck\SMBIOS.dll", EntryPoint = "GetMBInfo")]

        public static extern uint GetMBInfo(bool bNeedCancel, ref bool bHasCanceled, byte[,] MBName);

    }
}
