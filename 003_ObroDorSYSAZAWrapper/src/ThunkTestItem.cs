using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace ObroDor.SYSAZA.Wrapper
{
    /// <summary>
    /// A category of 32-bit checks, each run by ObroDorSYSAZAThunk.exe with its sub-function name
    /// and arguments; the process exit code is the check's result.
    /// </summary>
    public class ThunkTestItem : TestItem
    {
        private string scanFunction;
        private string[] testFunctions;
        private Process runningProcess;

        public ThunkTestItem(string scan, params string[] tests)
        {
            scanFunction = scan;
            testFunctions = tests;
            TestRelativePath = "//log//" + tests[0] + ".xml";
            ScanRelativePath = scan == null ? null : "//log//" + scan + ".xml";
        }

        public override uint ScanFunc(bool bNeedCancel, bool bHasCanceled, byte[] XmlPathScan)
        {
            if (scanFunction == null)
            {
                return 0;
            }
            return RunThunk(scanFunction, Encoding.Unicode.GetString(XmlPathScan));
        }

        /// <summary>
        /// Runs the checks in turn and stops at the first that fails or when a cancel is asked.
        /// The device number (battery number or disk serial) goes before the path.
        /// </summary>
        public override uint TestFunc(bool bNeedCancel, bool bHasCanceled, byte[] CurrentNetCardDescription, string NetCardNumber, byte[] XmlPathTest)
        {
            uint nResult = 0;
            string path = Encoding.Unicode.GetString(XmlPathTest);
            foreach (string test in testFunctions)
            {
                nResult = NetCardNumber == null ? RunThunk(test, path) : RunThunk(test, NetCardNumber, path);
                if (nResult != 0 || Wrapper.gNeedCancel)
                {
                    break;
                }
            }
            return nResult;
        }

        /// <summary>
        /// Ends the check that is running, if any.
        /// </summary>
        public void Stop()
        {
            try
            {
                runningProcess?.Kill();
            }
            catch (InvalidOperationException)
            {
            }
        }

        private uint RunThunk(string subFunction, params string[] arguments)
        {
            string folder = Path.GetDirectoryName(typeof(ThunkTestItem).Assembly.Location);
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(folder, "ObroDorSYSAZAThunk.exe"), subFunction + " \"" + string.Join("\" \"", arguments) + "\"");
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            using (Process process = Process.Start(info))
            {
                runningProcess = process;
                process.WaitForExit();
                runningProcess = null;
                return (uint)process.ExitCode;
            }
        }
    }
}
