/*
 * Runs the quick scan in two phases on one shared XML document. ScanAll runs every category's scan
 * on the calling thread and records the devices each scan file lists. StartTest then tests each
 * device on a background thread. RunOne turns each test code into a status, and RunTests combines
 * those statuses into the category's status. Every change to the document goes through Update, so
 * the bound page sees it on the UI thread when a context was captured. ScanAll must run before
 * StartTest for per-device tests; otherwise each category is tested once as a whole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;

namespace ObroDor.SYSAZA.Wrapper
{
    /// <summary>
    /// The quick-scan engine: scans every category, tests each device found on a background thread
    /// and keeps the results in QuickScanDocument, which the quick-scan page binds:
    /// QuickScan(Status) / Item(Name, Status) / Scan, Test / SubItem(Name, Status, Result).
    /// Status is "Testing", "Pass", "NotTest", "Fail" or the code as 8 hex digits; Result is the
    /// failing code in decimal, written only when the code is not zero.
    /// </summary>
    public class Wrapper
    {
        /// <summary>
        /// Static cancel flag shared with ThunkTestItem, whose TestFunc reads it between checks.
        /// </summary>
        public static bool gNeedCancel = false;
        public static bool gHasCancel = false;
        /// <summary>
        /// Set when the network scan returns a non-zero code; cleared at the start of each ScanAll.
        /// </summary>
        public static bool NetworkNeedSkipStatus = false;

        /// <summary>
        /// Per-category run state kept beside its Item element. Devices is null when the category
        /// has no scan or has not been scanned, and ScanFailed records a scan that threw.
        /// </summary>
        private class Category
        {
            public string Name;
            public TestItem Item;
            public XmlElement Element;
            public uint ScanResult;
            public bool ScanFailed;
            public List<XmlElement> Devices;
        }

        private List<Category> categories = new List<Category>();
        /// <summary>
        /// Captured in the constructor, so building the Wrapper on the UI thread makes later
        /// document changes run there.
        /// </summary>
        private SynchronizationContext uiContext;

        public XmlDocument QuickScanDocument { get; private set; }

        public Wrapper()
        {
            uiContext = SynchronizationContext.Current;
            // The log folder that ThunkTestItem's "//log//" paths point into, under the current
            // directory.
            Directory.CreateDirectory(Directory.GetCurrentDirectory() + "//log");

            QuickScanDocument = new XmlDocument();
            QuickScanDocument.AppendChild(QuickScanDocument.CreateElement("QuickScan"));
            // Registration order is both the test order and the order of the Item elements in the
            // document.
            AddCategory("Memory", new ThunkTestItem(null, "MemoryWalkingOnesTest"));
            AddCategory("PCI", new ThunkTestItem(null, "GetPCIAndPCIEDeviceInfo"));
            AddCategory("CPU", new ThunkTestItem(null, "CPURegisterTest", "CPUMMXTest", "CPUSSETest", "CPUSSE2Test", "CPUFpuTest", "CPUArithmeticTest"));
            AddCategory("CMOS", new ThunkTestItem(null, "CMOSPatternTest"));
            AddCategory("USB", new ThunkTestItem(null, "USBTopologyEnum"));
            AddCategory("Battery", new ThunkTestItem("GetBatteryScan", "GetBatteryInfo"));
            AddCategory("Storage", new ThunkTestItem("StorageScan", "StorageSMARTTest"));
            AddCategory("SSD", new ThunkTestItem("SSDScan", "SSDTest"));
            AddCategory("Network", new NetworkTest64());
            AddCategory("Wireless", new WireLess64());
            InitTest();
        }

        private void AddCategory(string name, TestItem item)
        {
            XmlElement element = QuickScanDocument.CreateElement("Item");
            element.SetAttribute("Name", name);
            // Scan is always child 0 and Test child 1; Update code reaches them by these indexes.
            element.AppendChild(QuickScanDocument.CreateElement("Scan"));
            element.AppendChild(QuickScanDocument.CreateElement("Test"));
            QuickScanDocument.DocumentElement.AppendChild(element);
            categories.Add(new Category { Name = name, Item = item, Element = element });
        }

        /// <summary>
        /// Changes to the document go through the UI thread's context when there is one.
        /// </summary>
        private void Update(Action change)
        {
            if (uiContext != null)
            {
                // Post is asynchronous: the change runs later on the UI thread, not before Update
                // returns.
                uiContext.Post(state => change(), null);
            }
            else
            {
                // With no captured context the change runs at once on the calling thread.
                change();
            }
        }

        public void InitTest()
        {
            foreach (Category category in categories)
            {
                // Clearing Devices makes a later StartTest without a new scan test each category
                // once as a whole.
                category.Devices = null;
                category.ScanFailed = false;
                category.ScanResult = 0;
            }
            Update(() =>
            {
                QuickScanDocument.DocumentElement.SetAttribute("Status", "Stop");
                foreach (Category category in categories)
                {
                    category.Element.SetAttribute("Status", "NotTest");
                    // RemoveAll clears both the children and the attributes of the Scan and Test
                    // elements.
                    category.Element.ChildNodes[0].RemoveAll();
                    category.Element.ChildNodes[1].RemoveAll();
                }
            });
        }

        /// <summary>
        /// Runs every scan and keeps the devices its XML lists; a category without a scan is tested
        /// once as a whole.
        /// </summary>
        public void ScanAll()
        {
            NetworkNeedSkipStatus = false;
            foreach (Category category in categories)
            {
                // A per-pass copy for the posted lambda, so each update uses this category and not
                // the last one.
                Category current = category;
                List<XmlElement> found = new List<XmlElement>();
                XmlDocument scanDoc = new XmlDocument();
                try
                {
                    // For a category without a scan the path is just the current directory;
                    // ThunkTestItem then returns 0 without using it.
                    string path = Directory.GetCurrentDirectory() + current.Item.ScanRelativePath;
                    current.ScanResult = current.Item.ScanFunc(gNeedCancel, gHasCancel, Encoding.Unicode.GetBytes(path));
                    current.ScanFailed = false;
                    // A non-zero network scan code sets the shared skip flag for code that reads
                    // it elsewhere.
                    if (current.Item is NetworkTest64 && current.ScanResult != 0)
                    {
                        NetworkNeedSkipStatus = true;
                    }
                    // When the scan writes no file, found stays empty.
                    if (current.Item.ScanRelativePath != null && File.Exists(path))
                    {
                        scanDoc.Load(path);
                        foreach (XmlElement subItem in scanDoc.DocumentElement.SelectNodes("SubItem"))
                        {
                            found.Add(subItem);
                        }
                    }
                }
                catch (Exception)
                {
                    current.ScanFailed = true;
                }
                // SubItems with a Usage attribute are shown under Scan but not tested. Example: a
                // file listing 3 SubItems, one with Usage, shows 3 and tests 2; a missing file
                // gives 0 devices, so the category ends NotTest.
                current.Devices = current.Item.ScanRelativePath == null ? null : found.FindAll(device => !device.HasAttribute("Usage"));
                Update(() =>
                {
                    XmlNode scan = current.Element.ChildNodes[0];
                    scan.RemoveAll();
                    foreach (XmlElement subItem in found)
                    {
                        // Imported because the found nodes belong to scanDoc.
                        scan.AppendChild(QuickScanDocument.ImportNode(subItem, true));
                    }
                });
            }
        }

        public void StartTest()
        {
            // Cleared before the thread starts, so an earlier stop does not mark the new run
            // NotTest.
            gNeedCancel = false;
            Update(() => QuickScanDocument.DocumentElement.SetAttribute("Status", "Start"));
            Thread testThread = new Thread(RunTests);
            testThread.IsBackground = true;
            testThread.Start();
        }

        /// <summary>
        /// Stops the running test; what did not run is marked NotTest.
        /// </summary>
        public void StopTestItem()
        {
            // Only thunk categories have a running process to kill; other categories see only the
            // flag.
            gNeedCancel = true;
            foreach (Category category in categories)
            {
                (category.Item as ThunkTestItem)?.Stop();
            }
        }

        private void RunTests()
        {
            foreach (Category category in categories)
            {
                Category current = category;
                // After a cancel the loop keeps going without setting Testing, so every remaining
                // device is recorded as NotTest.
                if (!gNeedCancel)
                {
                    Update(() => current.Element.SetAttribute("Status", "Testing"));
                }
                List<string[]> results = new List<string[]>();
                // A single null device stands for testing the category as a whole, which is done
                // when the scan threw or there is no device list.
                XmlElement[] devices = current.ScanFailed || current.Devices == null ? new XmlElement[] { null } : current.Devices.ToArray();
                foreach (XmlElement device in devices)
                {
                    // Per-device results are named by the scan's Name attribute, whole-category
                    // results by the category name.
                    string name = device == null ? current.Name : device.GetAttribute("Name");
                    results.Add(RunOne(current, device, name));
                }
                Update(() =>
                {
                    XmlNode test = current.Element.ChildNodes[1];
                    test.RemoveAll();
                    // No devices means NotTest. Otherwise the first status that is not Pass
                    // becomes the item's status: Pass, 00000005, Fail gives 00000005.
                    string itemStatus = results.Count == 0 ? "NotTest" : "Pass";
                    foreach (string[] result in results)
                    {
                        XmlElement subItem = QuickScanDocument.CreateElement("SubItem");
                        subItem.SetAttribute("Name", result[0]);
                        subItem.SetAttribute("Status", result[1]);
                        if (result[2] != null)
                        {
                            subItem.SetAttribute("Result", result[2]);
                        }
                        test.AppendChild(subItem);
                        if (itemStatus == "Pass" && result[1] != "Pass")
                        {
                            itemStatus = result[1];
                        }
                    }
                    current.Element.SetAttribute("Status", itemStatus);
                });
            }
            // Marks the whole run finished once every category has been written.
            Update(() => QuickScanDocument.DocumentElement.SetAttribute("Status", "Stop"));
        }

        /// <summary>
        /// Tests one device: name, status and the decimal failing code (null on a pass or when there is none).
        /// UInt32.MaxValue from a test means it did not run and the scan result stands.
        /// </summary>
        private string[] RunOne(Category category, XmlElement device, string name)
        {
            // A cancel before this device starts marks it NotTest without running it.
            if (gNeedCancel)
            {
                return new string[] { name, "NotTest", null };
            }
            // A scan that threw fails every test of its category without running it.
            if (category.ScanFailed)
            {
                return new string[] { name, "Fail", null };
            }
            try
            {
                string path = Directory.GetCurrentDirectory() + category.Item.TestRelativePath;
                // The whole-category test passes an empty description and a null number, so
                // ThunkTestItem passes only the path.
                byte[] description = Encoding.Unicode.GetBytes(device == null ? "" : device.GetAttribute("Description"));
                uint code = category.Item.TestFunc(gNeedCancel, gHasCancel, description, device?.GetAttribute("Number"), Encoding.Unicode.GetBytes(path));
                // Example: a test returning 0xFFFFFFFF after a scan returned 3 gives status
                // "00000003" and Result "3".
                if (code == UInt32.MaxValue)
                {
                    code = category.ScanResult;
                }
                // A cancel that arrives during the test discards its result, even if the test
                // finished.
                if (gNeedCancel)
                {
                    return new string[] { name, "NotTest", null };
                }
                // Example: code 0x1A gives status "0000001A" and Result "26"; code 0 gives Pass
                // and no Result.
                return new string[] { name, code == 0 ? "Pass" : code.ToString("X8"), code == 0 ? null : code.ToString() };
            }
            catch (Exception)
            {
                // An exception from the test counts as Fail with no Result.
                return new string[] { name, "Fail", null };
            }
        }
    }
}
