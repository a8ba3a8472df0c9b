using System.IO;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using Xunit;

namespace FileManager.Tests
{
    [Collection("WorkingFolder")]
    public class LicenseTests
    {
        [Fact]
        public void AllFeaturesIsOkAndAutoScanIsRefusedWithoutAKey()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                KeyResult result;

                Assert.True(fm.ValidateLicense(FeatureID.ALLFeatures, out result));
                Assert.Equal(KeyResult.OK, result);
                Assert.False(fm.ValidateLicense(FeatureID.AutoScan, out result));
                Assert.Equal(KeyResult.NoValidKey, result);

                SoftwareOptions keys = Read(folder.File("SoftwareKeys.XML"));
                Assert.NotEqual("", keys.HardwareInformation.MAC);
                Assert.Equal(keys.HardwareInformation.MAC, keys.GetMACAddress());
                Assert.Contains(NetworkInterface.GetAllNetworkInterfaces(),
                    nic => nic.GetPhysicalAddress().ToString() == keys.HardwareInformation.MAC);
            }
        }

        [Fact]
        public void AMadeUpKeyInAddSoftwareKeysIsNotMerged()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                SoftwareOptions added = new SoftwareOptions();
                SoftwareOption key = new SoftwareOption();
                key.ID = (int)FeatureID.AutoScan;
                key.Name = added.GetFeatureName(key.ID);
                key.MAC = added.GetMACAddress();
                key.ExpiryDate = "9999/99/99";
                key.SoftKey1 = added.GenerateRandomString(12);
                key.SoftKey2 = added.GenerateRandomString(20);
                added.SoftwareKey = new[] { key };
                using (StreamWriter writer = new StreamWriter(folder.File("AddSoftwareKeys.XML")))
                    new XmlSerializer(typeof(SoftwareOptions)).Serialize(writer, added);

                fileManager fm = new fileManager();
                KeyResult result;

                Assert.False(fm.ValidateLicense(FeatureID.AutoScan, out result));
                Assert.Equal(KeyResult.NoValidKey, result);
                Assert.Single(Read(folder.File("SoftwareKeys.XML")).SoftwareKey);
            }
        }

        private static SoftwareOptions Read(string filename)
        {
            using (FileStream stream = File.OpenRead(filename))
                return (SoftwareOptions)new XmlSerializer(typeof(SoftwareOptions)).Deserialize(stream);
        }
    }
}
