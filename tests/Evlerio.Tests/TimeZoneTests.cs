using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The program loads TimeZone.xml from the install folder at start (EvlerioTimeZone.LoadXML);
    /// the device detail dialog lists the names, shows the device's zone by its value and takes
    /// the value of the zone picked by name.
    /// </summary>
    public class TimeZoneTests : IDisposable
    {
        private readonly string _root;
        private readonly string _savedInstallDir;

        public TimeZoneTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "evlerio-timezone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_root);
            _savedInstallDir = EvlerioSystemSettings._application_install_directory;
            EvlerioSystemSettings._application_install_directory = _root + Path.DirectorySeparatorChar;
            ClearList();
        }

        public void Dispose()
        {
            ClearList();
            EvlerioSystemSettings._application_install_directory = _savedInstallDir;
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        // LoadXML appends to a static list and the library has no call that empties it: clear it
        // by reflection.
        private static void ClearList()
        {
            ((ArrayList)typeof(EvlerioTimeZone).GetField("s_timeZoneList", BindingFlags.NonPublic | BindingFlags.Static)
                .GetValue(null)).Clear();
        }

        private void WriteTimeZoneFile(int xmlType)
        {
            File.WriteAllText(Path.Combine(_root, "TimeZone.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<EVLERIO>\r\n<EVLERIO_HEADER XML_TYPE=\"" + xmlType + "\" />\r\n" +
                "<TIMEZONE><NAME>(GMT+09:00) Tokyo</NAME><TZ>JST-9</TZ><DST>FALSE</DST></TIMEZONE>\r\n" +
                "<TIMEZONE><NAME>(GMT-05:00) Eastern Time</NAME><TZ>EST5EDT</TZ><DST>TRUE</DST></TIMEZONE>\r\n" +
                "</EVLERIO>");
        }

        [Fact]
        public void TimeZoneFileLoadsAndLooksUpByNameAndByValue()
        {
            WriteTimeZoneFile((int)EvlerioXMLType.TIME_ZONE_XML);
            Assert.True(EvlerioTimeZone.LoadXML());

            Assert.Equal(new[] { "(GMT+09:00) Tokyo", "(GMT-05:00) Eastern Time" }, EvlerioTimeZone.GetTimeZoneNameList());
            Assert.Equal("(GMT-05:00) Eastern Time", EvlerioTimeZone.GetTimeZoneByValue("EST5EDT").GetName());
            EvlerioTimeZoneItem picked = EvlerioTimeZone.GetTimeZoneByName("(GMT+09:00) Tokyo");
            Assert.Equal("JST-9", picked.GetValue());
            Assert.False(picked.HasDayLightSaving());
            Assert.True(EvlerioTimeZone.GetTimeZoneByName("(GMT-05:00) Eastern Time").HasDayLightSaving());
        }

        [Fact]
        public void LoadFailsWhenFileIsMissingOrAnotherXmlType()
        {
            Assert.False(EvlerioTimeZone.LoadXML());

            WriteTimeZoneFile((int)EvlerioXMLType.SYSTEM_SETTINGS_XML);
            Assert.False(EvlerioTimeZone.LoadXML());
            Assert.Null(EvlerioTimeZone.GetTimeZoneNameList());
        }
    }
}
