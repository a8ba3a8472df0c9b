/*
 * Checks licence handling. ALLFeatures is always granted, and AutoScan needs a stored key that
 * validates. The tests also show how the keys file records this machine's MAC address and what
 * SoftwareOptions does with keys that do not validate.
 */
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

                // With no keys added, only ALLFeatures passes, and AutoScan reports NoValidKey.
                Assert.True(fm.ValidateLicense(FeatureID.ALLFeatures, out result));
                Assert.Equal(KeyResult.OK, result);
                Assert.False(fm.ValidateLicense(FeatureID.AutoScan, out result));
                Assert.Equal(KeyResult.NoValidKey, result);

                // The keys file is read back directly. Its MAC is written without separators, the
                // same as PhysicalAddress.ToString for one of this machine's interfaces, and it
                // matches GetMACAddress.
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
                // An AddSoftwareKeys.XML is written with a random AutoScan key for this MAC. The
                // manager reads it at construction, but the key does not validate, so AutoScan
                // stays refused and the keys file keeps a single entry.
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

        [Fact]
        public void FeatureNamesAndKeysThatDoNotValidate()
        {
            SoftwareOptions options = new SoftwareOptions();
            // Names and ids map both ways through the feature list. Id 1 is "AutoScanXT", so
            // looking up "AutoScan" gives -1, and an unknown id gives "UnknownFeature".
            Assert.Equal(new[] { "ALLFeatures", "AutoScanXT" }, options.GetFeatureList());
            Assert.Equal(1, options.GetFeatureID(options.GetFeatureName(1)));
            Assert.Equal("UnknownFeature", options.GetFeatureName(5));
            Assert.Equal(-1, options.GetFeatureID("AutoScan"));
            // Asking for 12 random characters gives a 16-character alphanumeric string.
            Assert.Matches("^[0-9A-Za-z]{16}$", options.GenerateRandomString(12));

            SoftwareOption key = new SoftwareOption();
            key.ID = 1;
            key.MAC = options.GetMACAddress();
            key.ExpiryDate = "9999/99/99";
            key.SoftKey2 = "made up";
            string k3, mac;
            KeyResult expiry, result;
            // ValidCombo rejects the made-up key, and AddOrUpdateSoftwareKey refuses it without
            // setting KeyAddedOrUpdated. UpdateAllKeys stores the same instance anyway, yet
            // AutoScan still fails, so the check happens when the feature is validated.
            Assert.Equal(KeyResult.NoValidKey, options.ValidCombo(key, key.MAC, out k3, out expiry));
            Assert.False(options.AddOrUpdateSoftwareKey(key));
            Assert.False(options.KeyAddedOrUpdated);
            Assert.True(options.UpdateAllKeys(new[] { key }));
            Assert.Same(key, Assert.Single(options.SoftwareKey));
            Assert.False(options.ValidateOptionKey(FeatureID.AutoScan, out mac, out result));
            Assert.Equal(KeyResult.NoValidKey, result);
            Assert.True(options.ValidateOptionKey(FeatureID.ALLFeatures, out mac, out result));
            Assert.Equal(KeyResult.OK, result);
        }

        /// <summary>
        /// Reads a SoftwareOptions back from an XML keys file.
        /// </summary>
        private static SoftwareOptions Read(string filename)
        {
            using (FileStream stream = File.OpenRead(filename))
                return (SoftwareOptions)new XmlSerializer(typeof(SoftwareOptions)).Deserialize(stream);
        }
    }
}
