using System;
using System.IO;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The program selects the language from the settings (EvlerioLiteral.SetLanguage and
    /// EvlerioLabelText.SetLanguage with _application_language) and reads every text by ID.
    /// </summary>
    public class TextTablesTests : IDisposable
    {
        public void Dispose()
        {
            // The selected language is static: leave English, the start value, for other tests.
            EvlerioLiteral.SetLanguage("English");
            EvlerioLabelText.SetLanguage("English");
        }

        private static void SetLanguage(string language)
        {
            EvlerioLiteral.SetLanguage(language);
            EvlerioLabelText.SetLanguage(language);
        }

        [Fact]
        public void LiteralAndLabelReadInEachLanguage()
        {
            SetLanguage("English");
            Assert.Equal("Settings", EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_7));
            Assert.Equal("AES3 Out", EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_1));

            SetLanguage("Japanese");
            Assert.Equal("线圈", EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_7));
            Assert.Equal("AES3 Sortie", EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_1));

            SetLanguage("Chinese");
            Assert.Equal("综合", EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_7));
            Assert.Equal("AES3 Ausgang", EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_1));
        }

        [Fact]
        public void UnknownLanguageFallsBackToEnglish()
        {
            SetLanguage("Chinese");
            SetLanguage("Klingon");
            Assert.Equal("Settings", EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_7));
            Assert.Equal("AES3 Out", EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_1));
        }

        [Fact]
        public void EveryDeclaredIdHasARowInItsTable()
        {
            // The ID is the row index; an enum member past the table's end reads the out-of-range
            // marker (or throws), so a member added without its text shows here.
            foreach (EvlerioLiteralID id in Enum.GetValues(typeof(EvlerioLiteralID)))
                Assert.True(EvlerioLiteral.GetString(id) != "NULL-LITERAL", "literal " + id + " has no row");
            foreach (EvlerioLabelTextID id in Enum.GetValues(typeof(EvlerioLabelTextID)))
                Assert.True(EvlerioLabelText.GetLabel(id) != EvlerioLiteral.HYPHEN, "label " + id + " has no row");
        }

        /// <summary>
        /// Texts missing from the table are logged to the new-literal file at start
        /// (LiteralInit); a later start adds to the file and keeps the earlier entries.
        /// </summary>
        [Fact]
        public void NewLiteralLog_ALaterStartAddsToTheFile()
        {
            string savedDirectory = EvlerioSystemSettings._user_system_directory;
            string savedName = EvlerioSystemSettings._application_name;
            string directory = Path.Combine(Path.GetTempPath(), "evlerio-literals-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            EvlerioSystemSettings._user_system_directory = directory + Path.DirectorySeparatorChar;
            EvlerioSystemSettings._application_name = "Test";
            try
            {
                string first = "first run " + Guid.NewGuid();
                string second = "second, later run " + Guid.NewGuid();
                EvlerioLiteral.LiteralInit();
                EvlerioLiteral.GetString(first);
                EvlerioLiteral.LiteralCleanUp();
                EvlerioLiteral.LiteralInit();
                EvlerioLiteral.GetString(second);
                EvlerioLiteral.LiteralCleanUp();

                string log = File.ReadAllText(Path.Combine(directory, "TestNewLiteral.txt"));
                Assert.Contains("/" + first + "/", log);
                Assert.Contains("/" + second + "/", log);
            }
            finally
            {
                EvlerioSystemSettings._user_system_directory = savedDirectory;
                EvlerioSystemSettings._application_name = savedName;
                Directory.Delete(directory, true);
            }
        }
    }
}
