/*
 * Checks the program's settings classes against the registry, with no UI involved. Values written
 * through throwaway SoftwareRegistry instances must be readable through a fresh one. The device
 * name must survive a set and get while never appearing as text in any value under
 * Software\ObroDor. SKULanguageConverter must map a culture name to one of three dictionary names,
 * using the thread's UI culture when given an empty string.
 */
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using ObroDor.SYSAZA.CustomControl;
using Xunit;

namespace ObroDor.Tests
{
    // The program's settings in the (Mono-emulated) registry, no UI.
    [Collection("Registry")]
    public class SettingsTests
    {
        [Fact]
        public void SoftwareRegistryValuesAreSharedByEveryInstance()
        {
            // Each setter runs on its own new instance, so the checks below pass only if the
            // values live in shared storage rather than in instance fields.
            new SoftwareRegistry().deviceType = "NB";
            new SoftwareRegistry().RemoteConnectionStatus = false;
            new SoftwareRegistry().LatestUpdateTime = new System.DateTime(2026, 12, 1, 8, 30, 0);

            SoftwareRegistry other = new SoftwareRegistry();
            Assert.Equal("NB", other.deviceType);
            Assert.False(other.RemoteConnectionStatus);
            Assert.Equal(new System.DateTime(2026, 12, 1, 8, 30, 0), other.LatestUpdateTime);
        }

        [Fact]
        public void TheDeviceNameRoundTripsAndIsNotStoredAsPlainText()
        {
            new EncryptedUserDeviceName().SetUserDeviceName("Office PC");

            Assert.Equal("Office PC", new EncryptedUserDeviceName().GetUserDeviceName());
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\ObroDor"))
            {
                // Every value under the key is searched, so the name must be absent as text
                // whatever value name it is kept under.
                foreach (string name in key.GetValueNames())
                {
                    Assert.DoesNotContain("Office PC", key.GetValue(name).ToString());
                }
            }
        }

        [Fact]
        public void SKULanguageConverterNamesOneOfThreeDictionaries()
        {
            Assert.Equal("zh-CHS", SKULanguageConverter.ConvertToLanguage("zh-CN"));
            Assert.Equal("zh-CHT", SKULanguageConverter.ConvertToLanguage("zh-TW"));
            Assert.Equal("en-US", SKULanguageConverter.ConvertToLanguage("fr-FR"));

            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            // An empty argument is expected to make the converter read the thread's UI culture,
            // and zh-HK should land on the traditional dictionary; the finally block puts the old
            // culture back so later tests on this thread see the usual one.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-HK");
            try
            {
                Assert.Equal("zh-CHT", SKULanguageConverter.ConvertToLanguage(""));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }
    }
}
