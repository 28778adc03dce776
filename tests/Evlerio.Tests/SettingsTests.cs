using System;
using System.IO;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The settings job: the program loads Settings.xml at start (EvlerioSystemSettings.LoadXML),
    /// the Preference dialog (GalteRel.Dialogs.Setting.saveClickHandler) copies its fields and calls
    /// UpdateXML, and the next start reads them back.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        private readonly string _root;
        private readonly string _installDir;
        private readonly string _savedXdgDataHome;
        private readonly string _savedInstallDir;
        private readonly string _savedUserSystemDir;
        private readonly string _savedUserDataDir;
        private readonly string _savedLanguage;
        private readonly bool _savedLogToFile;
        private readonly bool _savedShowStartup;
        private readonly string _savedRegion;
        private readonly string _savedOem;
        private readonly string _savedAppName;

        public SettingsTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "evlerio-settings-" + Guid.NewGuid().ToString("N"));
            _installDir = Path.Combine(_root, "install") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(_installDir);

            _savedXdgDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            _savedInstallDir = EvlerioSystemSettings._application_install_directory;
            _savedUserSystemDir = EvlerioSystemSettings._user_system_directory;
            _savedUserDataDir = EvlerioSystemSettings._user_data_directory;
            _savedLanguage = EvlerioSystemSettings._application_language;
            _savedLogToFile = EvlerioSystemSettings._logToFile;
            _savedShowStartup = EvlerioSystemSettings._showStartup;
            _savedRegion = EvlerioSystemSettings._region;
            _savedOem = EvlerioSystemSettings._oem_name;
            _savedAppName = EvlerioSystemSettings._application_name;

            // LoadXML builds the per-user folder under LocalApplicationData, which on Linux is
            // $XDG_DATA_HOME (read only when the folder exists): point it into the temp folder.
            Directory.CreateDirectory(Path.Combine(_root, "data"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_root, "data"));
            EvlerioSystemSettings._application_install_directory = _installDir;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _savedXdgDataHome);
            EvlerioSystemSettings._application_install_directory = _savedInstallDir;
            EvlerioSystemSettings._user_system_directory = _savedUserSystemDir;
            EvlerioSystemSettings._user_data_directory = _savedUserDataDir;
            EvlerioSystemSettings._application_language = _savedLanguage;
            EvlerioSystemSettings._logToFile = _savedLogToFile;
            EvlerioSystemSettings._showStartup = _savedShowStartup;
            EvlerioSystemSettings._region = _savedRegion;
            EvlerioSystemSettings._oem_name = _savedOem;
            EvlerioSystemSettings._application_name = _savedAppName;
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        private static bool Start()
        {
            return EvlerioSystemSettings.LoadXML("Atlas", "BlueBridge", "BlueBridge Designer", "Harbor Audio", "AtlasLogo.png");
        }

        private static void WriteSettingsFile(string path, int xmlType, string body)
        {
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<EVLERIO>\r\n<EVLERIO_HEADER XML_TYPE=\"" + xmlType + "\" />\r\n" +
                "<SYSTEM_SETTINGS>\r\n" + body + "</SYSTEM_SETTINGS>\r\n</EVLERIO>");
        }

        [Fact]
        public void SettingsSavedByPreferenceDialogLoadBackOnNextStart()
        {
            // First start: no per-user file yet, so the shipped one in the install folder is read.
            WriteSettingsFile(Path.Combine(_installDir, "Settings.xml"), (int)EvlerioXMLType.SYSTEM_SETTINGS_XML,
                "<USER_DIRECTORY></USER_DIRECTORY><LANGUAGE>English</LANGUAGE><FULL_FEATURE>TRUE</FULL_FEATURE>" +
                "<LOG_TO_FILE>TRUE</LOG_TO_FILE><SHOW_STARTUP>TRUE</SHOW_STARTUP>\r\n");
            Assert.True(Start());
            string userDir = Path.Combine(_root, "data", "Atlas", "BlueBridge") + Path.DirectorySeparatorChar;
            Assert.Equal(userDir, EvlerioSystemSettings._user_system_directory);
            Assert.Equal(userDir, EvlerioSystemSettings._user_data_directory);   // empty USER_DIRECTORY
            Assert.Equal("Other", EvlerioSystemSettings._region);                 // no REGION node
            Assert.True(EvlerioSystemSettings._showStartup);

            // Save as the Preference dialog does.
            EvlerioSystemSettings._application_language = "Japanese";
            EvlerioSystemSettings._logToFile = false;
            EvlerioSystemSettings._showStartup = false;
            EvlerioSystemSettings.SetSystemRegion("Japan");
            Assert.True(EvlerioSystemSettings.UpdateXML());

            // Next start, in a fresh process the fields hold their defaults again.
            EvlerioSystemSettings._application_language = "English";
            EvlerioSystemSettings._logToFile = true;
            EvlerioSystemSettings._showStartup = true;
            EvlerioSystemSettings._region = null;
            Assert.True(Start());
            Assert.Equal("Japanese", EvlerioSystemSettings._application_language);
            Assert.False(EvlerioSystemSettings._logToFile);
            Assert.False(EvlerioSystemSettings._showStartup);
            Assert.Equal("Japan", EvlerioSystemSettings._region);
            Assert.Equal(userDir, EvlerioSystemSettings._user_data_directory);
        }

        [Fact]
        public void LoadFailsWhenNoSettingsFileOrFileIsAnotherXmlType()
        {
            Assert.False(Start());

            WriteSettingsFile(Path.Combine(_installDir, "Settings.xml"), (int)EvlerioXMLType.TIME_ZONE_XML,
                "<LANGUAGE>Chinese</LANGUAGE>\r\n");
            EvlerioSystemSettings._application_language = "English";
            Assert.False(Start());
            Assert.Equal("English", EvlerioSystemSettings._application_language);
        }
    }
}
