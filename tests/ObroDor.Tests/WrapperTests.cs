/*
 * Runs the Wrapper's scan-and-test cycle and checks the QuickScanDocument it fills in. Each test
 * gets a fresh Wrapper, calls ScanAll and then StartTest, and polls the root Status until it reads
 * Stop. Results are then read from each Item element by Name; its second child, Test, holds the
 * per-test sub-items.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using ObroDor.SYSAZA.Wrapper;
using Xunit;

namespace ObroDor.Tests
{
    // Part 003 with the thunk and the native stand-ins beside it, no UI.
    public class WrapperTests
    {
        static Wrapper NewWrapper()
        {
            // Relative paths now resolve against the folder that holds the test assembly, whatever
            // folder the runner started in.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(typeof(WrapperTests).Assembly.Location));
            // Code that reads SynchronizationContext.Current on this thread gets null.
            SynchronizationContext.SetSynchronizationContext(null);
            return new Wrapper();
        }

        static XmlElement Item(Wrapper wrapper, string name)
        {
            // The name is pasted into the XPath, so it must not contain an apostrophe; a missing
            // item comes back as null.
            return (XmlElement)wrapper.QuickScanDocument.SelectSingleNode("QuickScan/Item[@Name='" + name + "']");
        }

        static void WaitForStop(Wrapper wrapper)
        {
            // Polls at most 600 times, 100 ms apart, so about 60 seconds, before the assertion
            // below fails.
            for (int i = 0; i < 600 && wrapper.QuickScanDocument.DocumentElement.GetAttribute("Status") != "Stop"; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("Stop", wrapper.QuickScanDocument.DocumentElement.GetAttribute("Status"));
        }

        [Fact]
        public void ScanAndTestFillTheResultDocumentAndInitTestClearsIt()
        {
            Wrapper wrapper = NewWrapper();
            // Set before ScanAll and cleared in the finally block, so other tests never see it.
            Environment.SetEnvironmentVariable("SYSTEMCHECK_CPUSSETest", "0x80000202");
            try
            {
                wrapper.ScanAll();
                wrapper.StartTest();
                // StartTest returns while the run is still going, which is why WaitForStop
                // follows.
                Assert.Equal("Start", wrapper.QuickScanDocument.DocumentElement.GetAttribute("Status"));
                WaitForStop(wrapper);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SYSTEMCHECK_CPUSSETest", null);
            }

            Assert.Equal("Pass", Item(wrapper, "Memory").GetAttribute("Status"));
            XmlElement storage = Item(wrapper, "Storage");
            Assert.Equal("Pass", storage.GetAttribute("Status"));
            Assert.Equal("Disk 0", ((XmlElement)storage.SelectSingleNode("Scan/SubItem")).GetAttribute("Name"));
            Assert.Equal("Disk 0", ((XmlElement)storage.ChildNodes[1].FirstChild).GetAttribute("Name"));
            // A pass carries no Result: the detail button reads Result as the failing code.
            Assert.False(((XmlElement)storage.ChildNodes[1].FirstChild).HasAttribute("Result"));
            // 0x80000202 comes back through a Linux exit code as its low 8 bits.
            XmlElement cpu = Item(wrapper, "CPU");
            // 0x80000202 & 0xFF is 0x02, written as eight hex digits in Status and as plain "2" in
            // Result.
            Assert.Equal("00000002", cpu.GetAttribute("Status"));
            Assert.Equal("2", ((XmlElement)cpu.ChildNodes[1].FirstChild).GetAttribute("Result"));
            // NetworkTest64 needs a WPF application for its text; its failure stops no other item.
            Assert.Equal("Fail", Item(wrapper, "Network").GetAttribute("Status"));
            Assert.Equal("Pass", Item(wrapper, "Wireless").GetAttribute("Status"));

            // InitTest sets every item back to NotTest and empties both of its child lists.
            wrapper.InitTest();
            foreach (XmlElement item in wrapper.QuickScanDocument.DocumentElement.ChildNodes)
            {
                Assert.Equal("NotTest", item.GetAttribute("Status"));
                Assert.False(item.ChildNodes[0].HasChildNodes || item.ChildNodes[1].HasChildNodes);
            }
        }

        [Fact]
        public void StopTestItemLeavesWhatDidNotRunNotTest()
        {
            Wrapper wrapper = NewWrapper();
            wrapper.ScanAll();
            wrapper.StartTest();
            // Called straight after StartTest, so most items should not have run yet.
            wrapper.StopTestItem();
            WaitForStop(wrapper);

            Assert.Equal("NotTest", Item(wrapper, "Wireless").GetAttribute("Status"));
            foreach (XmlElement subItem in wrapper.QuickScanDocument.SelectNodes("QuickScan/Item/Test/SubItem"))
            {
                // Stopping may leave a sub-item passed or not run, but never failed.
                Assert.Contains(subItem.GetAttribute("Status"), new[] { "Pass", "NotTest" });
            }
        }
    }
}
