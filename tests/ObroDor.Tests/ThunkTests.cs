/*
 * Runs ObroDorSYSAZAThunk.exe from the test output folder as a child process and judges it by its
 * exit code and the files it writes. RunThunk starts the child with the given arguments. When a
 * check name is passed, it also sets SYSTEMCHECK_ plus that name in the child's environment, so
 * that check reports a failure code instead of 0. The tests cover one check passing and failing,
 * the model-name file, a storage scan written to a path given on the command line, and an unknown
 * name.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;

namespace ObroDor.Tests
{
    // Part 002 as a process, in the test's output folder beside the native stand-ins.
    public class ThunkTests
    {
        static readonly string Folder = Path.GetDirectoryName(typeof(ThunkTests).Assembly.Location);

        static int RunThunk(string arguments, string failingCheck = null)
        {
            var info = new ProcessStartInfo(Path.Combine(Folder, "ObroDorSYSAZAThunk.exe"), arguments)
            {
                WorkingDirectory = Folder,
                UseShellExecute = false
            };
            if (failingCheck != null)
            {
                // The variable is set only in this child's environment block, so neither the test
                // process nor later runs see it.
                info.EnvironmentVariables["SYSTEMCHECK_" + failingCheck] = "0x80000202";
            }
            using (var process = Process.Start(info))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void ACheckReturnsItsCodeAsTheExitCode()
        {
            Assert.Equal(0, RunThunk("CPUMMXTest"));
            // Linux keeps the low 8 bits of 0x80000202.
            Assert.Equal(0x02, RunThunk("CPUMMXTest", "CPUMMXTest") & 0xFF);
        }

        [Fact]
        public void GetMBNameWritesTheModelNameInto256Bytes()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "log"));
            Assert.Equal(0, RunThunk("GetMBName"));
            byte[] written = File.ReadAllBytes(Path.Combine(Folder, "log", "SMBIOSInfo.xml"));
            Assert.Equal(256, written.Length);
            string dmi = "/sys/class/dmi/id/product_name";
            // The expected name is the DMI product_name file's trimmed text, or "PC" where that
            // file is missing; the file must start with that name and a NUL, and the rest of its
            // 256 bytes is not checked (for "PC", only the first 3 bytes are compared).
            string model = File.Exists(dmi) ? File.ReadAllText(dmi).Trim() : "PC";
            Assert.Equal(model + "\0", Encoding.ASCII.GetString(written, 0, model.Length + 1));
        }

        [Fact]
        public void AScanWritesItsDevicesAtTheGivenPath()
        {
            string path = Path.Combine(Folder, "log", "ThunkStorageScan.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Deleting any earlier file makes sure the document loaded below was written by this
            // run.
            File.Delete(path);
            Assert.Equal(0, RunThunk("StorageScan \"" + path + "\""));
            var doc = new XmlDocument();
            doc.Load(path);
            // SelectNodes("SubItem") matches only direct children of the root element, so at least
            // one device must be listed at the top level.
            Assert.NotEmpty(doc.DocumentElement.SelectNodes("SubItem"));
        }

        [Fact]
        public void AnUnknownNameExits255()
        {
            Assert.Equal(255, RunThunk("NoSuchCheck"));
        }
    }
}
