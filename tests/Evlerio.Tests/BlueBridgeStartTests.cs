using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioDevices;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// BlueBridge's start (MainWindow constructor, BlueBridge/src/Evlerio/BlueBridge/MainWindow.xaml.cs) up to the first window part: the
    /// steps that need no WPF, in the program's order, against the data files shipped in
    /// Evlerio/System (the test project copies them to its output's System/ folder, where the
    /// program's own install directory points).
    /// </summary>
    public class BlueBridgeStartTests : IDisposable
    {
        // Read before any test of this class changes the field (the static constructor runs first).
        private static readonly string ProgramInstallDirectory;
        static BlueBridgeStartTests()
        {
            ProgramInstallDirectory = EvlerioSystemSettings._application_install_directory;
        }

        private readonly string _root;
        private readonly string _savedXdgDataHome;
        private readonly string _savedInstallDir;
        private readonly string _savedUserSystemDir;
        private readonly string _savedUserDataDir;
        private readonly string _savedRegion;
        private readonly string _savedOem;
        private readonly string _savedAppName;
        private readonly object _savedSystemDevice;

        public BlueBridgeStartTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "evlerio-bbstart-" + Guid.NewGuid().ToString("N"));
            _savedXdgDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            _savedInstallDir = EvlerioSystemSettings._application_install_directory;
            _savedUserSystemDir = EvlerioSystemSettings._user_system_directory;
            _savedUserDataDir = EvlerioSystemSettings._user_data_directory;
            _savedRegion = EvlerioSystemSettings._region;
            _savedOem = EvlerioSystemSettings._oem_name;
            _savedAppName = EvlerioSystemSettings._application_name;
            _savedSystemDevice = EvlerioSystemSettings._systemDevice;

            // The per-user folder comes from LocalApplicationData, on Linux $XDG_DATA_HOME: a
            // fresh one, so the start finds no user copies and seeds them from the install folder.
            Directory.CreateDirectory(Path.Combine(_root, "data"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_root, "data"));
            EvlerioSystemSettings._application_install_directory = ProgramInstallDirectory;
            DeviceTestBench.ForgetLoadedDevices();
        }

        public void Dispose()
        {
            DeviceTestBench.ForgetLoadedDevices();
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
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _savedXdgDataHome);
            EvlerioSystemSettings._application_install_directory = _savedInstallDir;
            EvlerioSystemSettings._user_system_directory = _savedUserSystemDir;
            EvlerioSystemSettings._user_data_directory = _savedUserDataDir;
            EvlerioSystemSettings._region = _savedRegion;
            EvlerioSystemSettings._oem_name = _savedOem;
            EvlerioSystemSettings._application_name = _savedAppName;
            EvlerioSystemSettings._systemDevice = _savedSystemDevice;
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        /// <summary>The start's steps before the window parts, as MainWindow() runs them.</summary>
        private static EvlerioPhysicalDevice Start()
        {
            Assert.True(EvlerioSystemSettings.LoadXML("Atlas", "BlueBridge", "BlueBridge Designer", "Harbor Audio", "AtlasLogo.png"));
            EvlerioSystemSettings.SetSystemRegion("North America");
            Assert.True(EvlerioTimeZone.LoadXML());
            Assert.True(ComponentLibraryManager.Initialize());
            EvlerioPhysicalDevice systemDevice = new EvlerioPhysicalDevice();
            Assert.True(systemDevice.LoadSystemDevice());
            EvlerioSystemSettings.SetApplicationMac(systemDevice.GetDeviceMac());
            EvlerioSystemSettings.SetSystemDeviceObject(systemDevice);
            Assert.True(EvlerioDeviceManager.LoadXML());
            return systemDevice;
        }

        [Fact]
        public void StartLoadsEveryShippedDataFileFromTheInstallFolder()
        {
            Assert.Equal(Path.Combine(AppContext.BaseDirectory, "System") + Path.DirectorySeparatorChar, ProgramInstallDirectory);

            EvlerioPhysicalDevice systemDevice = Start();

            // Settings.xml from the install folder (no user copy yet); the data folder defaults to
            // the per-user folder, where the start then seeds the system device and device database.
            Assert.Equal("English", EvlerioSystemSettings._application_language);
            Assert.Contains(EvlerioSystemSettings._region, EvlerioSystemSettings._regionList);
            Assert.Equal(EvlerioSystemSettings._user_system_directory, EvlerioSystemSettings._user_data_directory);
            Assert.StartsWith(_root, EvlerioSystemSettings._user_data_directory);

            Assert.Equal("PST8PDT", EvlerioTimeZone.GetTimeZoneByName("Pacific Time (US and Canada)").GetValue());

            // The system device: its MAC from its ID, its model found in the device library.
            Assert.Equal(new byte[] { 2, 0, 0, 0, 0, 1 }, EvlerioSystemSettings._macAddress);
            Assert.Equal("BlueBridge designer", systemDevice.GetDeviceModelDescription());
            Assert.True(File.Exists(EvlerioSystemSettings._user_data_directory + "SystemDevice.xml"));

            // The device database starts empty and the user copy now exists for later saves.
            Assert.True(File.Exists(EvlerioSystemSettings._user_data_directory + "Devices.xml"));
            Assert.True(EvlerioDeviceManager.GetDeviceIDList() == null || EvlerioDeviceManager.GetDeviceIDList().Length == 0);
        }

        [Fact]
        public void LibrariesHoldTheDeviceModelAndEverythingItsProjectIsBuiltOf()
        {
            Start();

            // The device a project holds: its definition ID is the object type the factory builds,
            // and its boot ID finds the model family that gives the firmware the go-online check wants.
            DeviceDefinition device = (DeviceDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DEVICE_COMPONENT, "NEUTRINO_A0808");
            Assert.Equal((uint)EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0808, device.GetDefinitionID());
            Assert.Equal("EvlerioNeutrinoDeviceTreeItem", device.GetDragType());
            Assert.Equal("1.0.0", device.GetDeviceMinFirmwareVersion());
            // The clock's sync item, time set-up and heartbeat check are offered to both devices.
            Assert.True(device.IsOnlineCheckClock());
            Assert.True(((DeviceDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DEVICE_COMPONENT, "NEUTRINO_SITE_MANAGER")).IsOnlineCheckClock());
            Assert.Contains("NEUTRINO_A0808", ComponentLibraryManager.GetDeviceModelDefinition(0x10).GetModelList());
            Assert.True(EvlerioUtility.CheckSystemFileExists("Images" + Path.DirectorySeparatorChar + device.GetImageFile()));

            // Its default schematic (the child template) holds only DSP modules the DSP library defines.
            string template = Path.Combine(ProgramInstallDirectory, "XMLs", device.GetChildContainerTemplate());
            uint[] modules = XDocument.Load(template).Descendants("COMPONENT").Select(c => (uint)c.Attribute("OBJ_TYPE")).ToArray();
            Assert.NotEmpty(modules);
            foreach (uint module in modules)
                Assert.IsType<DSPModulesDefinition>(ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, module));

            // The containers, IO points, links and editors the factory creates for a project.
            EvlerioObjectType[] built =
            {
                EvlerioObjectType.OBJECT_CONTAINER_PROJECT, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC,
                EvlerioObjectType.OBJECT_CONTAINER_CONTROL_PANEL, EvlerioObjectType.OBJECT_IO_DSP,
                EvlerioObjectType.OBJECT_IO_SYSTEM, EvlerioObjectType.OBJECT_LINK_DSP, EvlerioObjectType.OBJECT_LINK_SYSTEM,
                EvlerioObjectType.OBJECT_EDITIR_PROJECT, EvlerioObjectType.OBJECT_EDITOR_SCHEMATIC,
                EvlerioObjectType.OBJECT_CONTROL_PRESET_BUTTON,
            };
            foreach (EvlerioObjectType type in built)
                Assert.NotNull(ComponentLibraryManager.GetComponentDefinition((uint)type));

            // The site manager the backup and retrieve jobs look for by model name.
            Assert.NotNull(ComponentLibraryManager.GetComponentDefinition(LibraryType.DEVICE_COMPONENT, "NEUTRINO_SITE_MANAGER"));

            // A saved component finds its definition again by name over all libraries
            // (EvlerioComponent.locateComponentDefinition), so no name may stand in two libraries.
            foreach (string file in Directory.GetFiles(Path.Combine(ProgramInstallDirectory, "XMLs"), "Evlerio*Conf.xml"))
                foreach (XElement definition in XDocument.Load(file).Descendants("DEFINITION"))
                    Assert.Equal((uint)definition.Attribute("ID"),
                        ComponentLibraryManager.GetComponentDefinition((string)definition.Attribute("NAME")).GetDefinitionID());
        }

        [Fact]
        public void EveryPlacedDSPModuleOpensAPanelOfControlsBoundToItsParameters()
        {
            Start();
            // Double-clicking a module loads XMLs/Evlerio_<definition name>.xml (EvlerioBaseEditor.AddInnerPanel):
            // every control's link must name that module and a parameter it defines, one per parameter.
            string xmls = Path.Combine(ProgramInstallDirectory, "XMLs");
            foreach (XElement definition in XDocument.Load(Path.Combine(xmls, "EvlerioDSPComponentConf.xml")).Descendants("DEFINITION"))
            {
                if ((string)definition.Attribute("TYPE") == "HIDDEN")
                    continue;
                string name = (string)definition.Attribute("NAME");
                DSPModulesDefinition module = (DSPModulesDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, name);
                XPathNavigator panel = new XPathDocument(Path.Combine(xmls, "Evlerio_" + name + ".xml")).CreateNavigator().SelectSingleNode("EVLERIO/TOUCH_PANEL");
                Assert.NotNull(panel);
                var bound = new System.Collections.Generic.List<ushort>();
                foreach (XPathNavigator control in panel.Select("COMPONENT"))
                {
                    Assert.NotNull(ComponentLibraryManager.GetComponentDefinition(LibraryType.CONTROL_COMPONENT, uint.Parse(control.GetAttribute("OBJ_TYPE", ""))));
                    foreach (XPathNavigator link in control.Select("DSP_CONTROL"))
                    {
                        EvlerioDSPParameterID id = new EvlerioDSPParameterID();
                        id.LoadXML(link);
                        Assert.Equal(name, id.GetModuleDefinitionName());
                        Assert.NotNull(module.GetParameterDefinition(id.GetParameterID()));
                        bound.Add(id.GetParameterID());
                    }
                }
                Assert.Equal(definition.Elements("DSP_PARAMETER").Select(p => (ushort)(uint)p.Attribute("ID")).OrderBy(p => p), bound.OrderBy(p => p));
            }
        }

        [Fact]
        public void SecondStartReadsTheUserCopiesNotTheInstallFiles()
        {
            Start();
            // A device saved by a job goes to the user copy; the next start reads it from there.
            File.WriteAllText(EvlerioSystemSettings._user_data_directory + "Devices.xml", DeviceTestBench.DeviceDatabase(
                "<DEVICE ID=\"2199023255554\" NAME=\"Stage\" IP=\"127.0.0.2\" MODEL_NAME=\"NEUTRINO_A0808\" />"));
            DeviceTestBench.ForgetLoadedDevices();

            Start();

            EvlerioPhysicalDevice device = EvlerioDeviceManager.GetDevice(2199023255554UL);
            Assert.Equal("Stage", device.GetDeviceName());
            Assert.Equal("A0808 8x8 DSP", device.GetDeviceModelDescription());
        }
    }
}
