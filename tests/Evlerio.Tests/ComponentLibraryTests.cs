using System;
using System.IO;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The program loads its component libraries at start (ComponentLibraryManager.Initialize),
    /// each from install directory/XMLs/, and the trees and editors find definitions by name.
    /// </summary>
    public class ComponentLibraryTests : IDisposable
    {
        private static readonly string[] LibraryFiles =
        {
            "EvlerioDeviceModelComponentConf.xml", "EvlerioDeviceComponentConf.xml", "EvlerioControlComponentConf.xml",
            "EvlerioMiniPanelConf.xml", "EvlerioDSPComponentConf.xml", "EvlerioContainerConf.xml",
            "EvlerioSystemComponentConf.xml", "EvlerioIOConf.xml", "EvlerioLinkConf.xml", "EvlerioEditorConf.xml",
        };

        private readonly string _root;
        private readonly string _xmlDir;
        private readonly string _savedInstallDir;

        public ComponentLibraryTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "evlerio-library-" + Guid.NewGuid().ToString("N"));
            _xmlDir = Path.Combine(_root, "XMLs");
            Directory.CreateDirectory(_xmlDir);
            _savedInstallDir = EvlerioSystemSettings._application_install_directory;
            EvlerioSystemSettings._application_install_directory = _root + Path.DirectorySeparatorChar;
        }

        public void Dispose()
        {
            // The manager keeps the libraries in its public static fields: empty them again.
            ComponentLibraryManager._deviceLibrary = null;
            ComponentLibraryManager._controlLibrary = null;
            ComponentLibraryManager._miniPanelLibrary = null;
            ComponentLibraryManager._dspLibrary = null;
            ComponentLibraryManager._containerLibrary = null;
            ComponentLibraryManager._systemLibrary = null;
            ComponentLibraryManager._ioLibrary = null;
            ComponentLibraryManager._linkLibrary = null;
            ComponentLibraryManager._editorLibrary = null;
            ComponentLibraryManager._deviceModelLibrary = null;
            EvlerioSystemSettings._application_install_directory = _savedInstallDir;
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        private void WriteLibrary(string name, int xmlType, string definitions)
        {
            File.WriteAllText(Path.Combine(_xmlDir, name),
                "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<EVLERIO>\r\n<EVLERIO_HEADER XML_TYPE=\"" + xmlType + "\" />\r\n" +
                "<LIBRARY>\r\n" + definitions + "</LIBRARY>\r\n</EVLERIO>");
        }

        private void WriteAllLibraries()
        {
            foreach (string name in LibraryFiles)
                WriteLibrary(name, (int)EvlerioXMLType.SYSTEM_XML, "");
            WriteLibrary("EvlerioDSPComponentConf.xml", (int)EvlerioXMLType.SYSTEM_XML,
                "<DEFINITION ID=\"4097\" NAME=\"Mixer\" DESC=\"Matrix mixer\" TYPE=\"Mixer\" />\r\n" +
                "<DEFINITION ID=\"4098\" NAME=\"Delay\" DESC=\"Delay line\" TYPE=\"Delay\" />\r\n");
            WriteLibrary("EvlerioDeviceComponentConf.xml", (int)EvlerioXMLType.SYSTEM_XML,
                "<DEFINITION ID=\"8193\" NAME=\"Router\" DESC=\"Router device\" TYPE=\"Device\" />\r\n");
        }

        [Fact]
        public void InitializeLoadsLibrariesAndFindsDefinitionsByName()
        {
            WriteAllLibraries();
            Assert.True(ComponentLibraryManager.Initialize());

            ComponentDefinition mixer = ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, "Mixer");
            Assert.IsType<DSPModulesDefinition>(mixer);
            Assert.Equal(4097u, mixer.GetDefinitionID());
            Assert.Equal("Matrix mixer", mixer.GetDescription());
            Assert.Null(ComponentLibraryManager.GetComponentDefinition(LibraryType.DEVICE_COMPONENT, "Mixer"));

            // The search over all libraries finds the device library's definition too.
            ComponentDefinition router = ComponentLibraryManager.GetComponentDefinition("Router");
            Assert.IsType<DeviceDefinition>(router);
            Assert.Equal(4098u, ComponentLibraryManager.ComponentNameToID(LibraryType.DSP_COMPONENT, "Delay"));
        }

        /// <summary>
        /// A third-party control shows its parameter's range as "min to max (step)"
        /// (ThirdPartyControl): the ends take their mapped labels, the step stays a number.
        /// </summary>
        [Fact]
        public void ParameterRangeText_MapsTheEndsAndNotTheStep()
        {
            WriteAllLibraries();
            WriteLibrary("EvlerioDSPComponentConf.xml", (int)EvlerioXMLType.SYSTEM_XML,
                "<DEFINITION ID=\"6\" NAME=\"Mute\" DESC=\"Mute\" TYPE=\"OTHERS\">\r\n" +
                "<DSP_PARAMETER ID=\"1\" NAME=\"Mute\" D_MIN=\"0\" D_MAX=\"1\" DEFAULT=\"0\" D_STEP=\"1\" MAP_STR=\"TRUE\" STR_0=\"Off\" STR_1=\"On\" />\r\n" +
                "</DEFINITION>\r\n");
            Assert.True(ComponentLibraryManager.Initialize());

            DSPParameterDefinition mute = ((DSPModulesDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, "Mute")).GetParameterDefinition(1);
            Assert.Equal("Off", mute.GetMinString());
            Assert.Equal("On", mute.GetMaxString());
            Assert.Equal("1", mute.GetStepString());
        }

        [Fact]
        public void InitializeFailsWhenALibraryFileIsMissing()
        {
            WriteAllLibraries();
            File.Delete(Path.Combine(_xmlDir, "EvlerioEditorConf.xml"));
            Assert.False(ComponentLibraryManager.Initialize());
        }

        [Fact]
        public void LoadLibraryXMLRejectsMissingFileAndOtherXmlType()
        {
            DSPLibrary library = new DSPLibrary();
            Assert.False(library.LoadLibraryXML("EvlerioDSPComponentConf.xml"));

            WriteLibrary("EvlerioDSPComponentConf.xml", (int)EvlerioXMLType.SYSTEM_SETTINGS_XML,
                "<DEFINITION ID=\"4097\" NAME=\"Mixer\" />\r\n");
            Assert.False(library.LoadLibraryXML("EvlerioDSPComponentConf.xml"));
            Assert.Null(library.GetComponentDefinition("Mixer"));
        }
    }
}
