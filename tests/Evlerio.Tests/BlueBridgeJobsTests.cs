using System.IO;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The parts of BlueBridge's menu jobs (BlueBridge's MainWindow.xaml.cs) that run without WPF. The device jobs
    /// (tile actions, mute all, backup and retrieve) are covered against the stand-in in
    /// DeviceJobsTests; the preference job in SettingsTests. The other menu jobs (project save and
    /// open, bill of materials, site manager dialogs) run on WPF classes and have no test here.
    /// </summary>
    public class BlueBridgeJobsTests
    {
        /// <summary>
        /// Project ▸ Password / Clear Password / Open: the project keeps only the hash; the old
        /// password is checked by hashing the entry again, and clearing stores the hash of "".
        /// </summary>
        [Fact]
        public void ProjectPassword_KeyIsTheHashOfTheEntryAndClearingLeavesNoKey()
        {
            string key = EvlerioUtility.GeneratePasswordHashCode("stage");

            Assert.False(string.IsNullOrEmpty(key));
            Assert.NotEqual("stage", key);
            Assert.Equal(key, EvlerioUtility.GeneratePasswordHashCode("stage"));
            Assert.NotEqual(key, EvlerioUtility.GeneratePasswordHashCode("Stage"));
            // editProject asks for a password only when the key is neither null nor "".
            Assert.Null(EvlerioUtility.GeneratePasswordHashCode(""));
        }

        /// <summary>
        /// Import Schematic on a fixed-architecture device first checks the file's own hash
        /// (ValidateFileHashCode): an intact file passes, a file cut inside its hash is refused.
        /// </summary>
        [Fact]
        public void SchematicImportIntegrityCheck_PassesAnIntactFileAndRefusesOneCutInsideItsHash()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<SCHEMATIC FILE_HASH=\"" + EvlerioConstant.EMPTY_HASH + "\" />");
                Assert.True(EvlerioUtility.UpdateFileHashCode(file));
                string message = null;
                Assert.True(EvlerioUtility.ValidateFileHashCode(file, ref message));

                File.WriteAllBytes(file, File.ReadAllBytes(file)[..50]);
                Assert.False(EvlerioUtility.ValidateFileHashCode(file, ref message));
                Assert.Equal("Firmware file is corrupted. Please download new copy", message);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
