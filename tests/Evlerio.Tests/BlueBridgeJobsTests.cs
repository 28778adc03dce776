using System;
using System.IO;
using System.Text.RegularExpressions;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The parts of BlueBridge's menu jobs (001 App.xaml.cs) that run without WPF. The device jobs
    /// (tile actions, mute all, backup and retrieve) are covered against the stand-in in
    /// DeviceJobsTests; the preference job in SettingsTests.
    /// </summary>
    public class BlueBridgeJobsTests : IDisposable
    {
        private readonly string _root;

        public BlueBridgeJobsTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "evlerio-bbjobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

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
        /// Project ▸ Bill of Materials: the document the handler writes around the project's rows,
        /// in the handler's order, holds the title and the six-column header row.
        /// </summary>
        [Fact]
        public void BillOfMaterials_DocumentHasTitleAndSixColumnHeaderRow()
        {
            string filename = Path.Combine(_root, "bom.doc");
            string[] columns = { "Name", "Model", "Description", "Manufacturer", "Quantity", "Note" };

            FileStream fs = File.Open(filename, FileMode.Create);
            WordDocWriter.BeginDoc(fs, "Bill of Materials");
            WordDocWriter.WriteTitle(fs, 30, "Main hall");
            WordDocWriter.WriteTitle(fs, 26, DateTime.Now.ToString());
            WordDocWriter.WriteEmptyLine(fs);
            WordDocWriter.WriteBoxedTitle(fs, 50, 10, "FF0000", "BlueBridge Designer Bill of Materials");
            WordDocWriter.WriteEmptyLine(fs);
            WordDocWriter.WriteBeginTable(fs, 6);
            WordDocWriter.WriteTableRow(fs, columns, 26, true, true, true, 0, 24);
            WordDocWriter.WriteEndTable(fs);
            WordDocWriter.EndDoc(fs);
            fs.Close();

            string doc = File.ReadAllText(filename);
            Assert.Contains("<title>Bill of Materials</title>", doc);
            Assert.Contains("Main hall", doc);
            Assert.Equal(6, Regex.Matches(doc, "<col ").Count);
            Assert.Equal(6, Regex.Matches(doc, "</td>").Count - 1); // the boxed title is one cell
            foreach (string column in columns)
                Assert.Contains(">" + column + "</span>", doc);
        }
    }
}
