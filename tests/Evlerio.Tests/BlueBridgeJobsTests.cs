using System.IO;
using System.Text.RegularExpressions;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The parts of BlueBridge's menu jobs (BlueBridge's MainWindow.xaml.cs) that run without WPF. The device jobs
    /// (tile actions, mute all, backup and retrieve) are covered against the stand-in in
    /// DeviceJobsTests; the preference job in SettingsTests. The other menu jobs (project save and
    /// open, site manager dialogs) run on WPF classes and have no test here; of the bill of
    /// materials, the file writer runs here, and of the property editor, the multi-edit rule.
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

        /// <summary>
        /// Project ▸ Bill of Materials writes a Word HTML file (WordDocWriter), in the calls'
        /// order of the menu job: every cell of a row is a table cell, the titles and the settings
        /// close what they open, the box's border gives its color and width apart, and the document
        /// closes after its content.
        /// </summary>
        [Fact]
        public void BillOfMaterials_EachValueIsACellAndTheDocumentClosesAtItsEnd()
        {
            string file = Path.GetTempFileName();
            try
            {
                using (FileStream fs = File.Open(file, FileMode.Create))
                {
                    WordDocWriter.BeginDoc(fs, "BOM");
                    WordDocWriter.WriteTitle(fs, 30, "Hall");
                    WordDocWriter.WriteEmptyLine(fs);
                    WordDocWriter.WriteBoxedTitle(fs, 50, 1, "FF0000", "BOM");
                    WordDocWriter.WriteEmptyLine(fs);
                    WordDocWriter.WriteBeginTable(fs, 2);
                    WordDocWriter.WriteTableRow(fs, new[] { "1", "Amplifier" }, 20, false, false, false, 0, 12);
                    WordDocWriter.WriteEndTable(fs);
                    WordDocWriter.EndDoc(fs);
                }
                string html = File.ReadAllText(file);
                int table = html.IndexOf("<table class=MsoTableGrid");
                Assert.Equal(2, Regex.Matches(html.Substring(table), "<td ").Count);
                Assert.Single(Regex.Matches(html, "</html>"));
                Assert.EndsWith("</html>\r\n", html);
                string beforeTable = html.Substring(0, table);
                foreach (string tag in new[] { "p", "span", "table" })
                    Assert.Equal(Regex.Matches(beforeTable, "<" + tag + "[ >]").Count, Regex.Matches(beforeTable, "</" + tag + ">").Count);
                foreach (string tag in new[] { "xml", "o:DocumentProperties", "o:OfficeDocumentSettings", "o:DisableFeatures", "w:WordDocument" })
                    Assert.Equal(Regex.Matches(html, "<" + tag + ">").Count, Regex.Matches(html, "</" + tag + ">").Count);
                Assert.Contains("solid FF0000 .5pt", html);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Selecting several objects: each adds its value to the property editor's list, which
        /// shows one value only when every object's value is the same, arrays included.
        /// </summary>
        [Fact]
        public void MultiEdit_ArraysAreTheSameOnlyWhenEveryObjectsArrayIs()
        {
            EvlerioPropertyData numbers = new EvlerioPropertyData(EvlerioPropertyType.OBJECT_NAME);
            foreach (ushort[] value in new[] { new ushort[] { 1 }, new ushort[] { 2 }, new ushort[] { 2 } })
                numbers.AddProperty(value, false, null, null);
            Assert.False(numbers.IsPropertySameData());

            EvlerioPropertyData texts = new EvlerioPropertyData(EvlerioPropertyType.OBJECT_NAME);
            foreach (string[] value in new[] { new[] { "In 1" }, new[] { "In 2" }, new[] { "In 2" } })
                texts.AddProperty(value, false, null, null);
            Assert.False(texts.IsPropertySameData());
        }
    }
}
