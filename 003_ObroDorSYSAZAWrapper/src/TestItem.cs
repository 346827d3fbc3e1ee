namespace ObroDor.SYSAZA.Wrapper
{
    /// <summary>
    /// One quick-scan category: a scan that writes the devices found to ScanRelativePath, and a
    /// test run once per device that writes its result to TestRelativePath.
    /// </summary>
    public abstract class TestItem
    {
        public string TestRelativePath { get; set; }
        public string ScanRelativePath { get; set; }

        public abstract uint ScanFunc(bool bNeedCancel, bool bHasCanceled, byte[] XmlPathScan);

        public abstract uint TestFunc(bool bNeedCancel, bool bHasCanceled, byte[] CurrentNetCardDescription, string NetCardNumber, byte[] XmlPathTest);
    }
}
