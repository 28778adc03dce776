using System;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Win32;

using Evlerio.Utilities;
using Evlerio.Windows.Utilities;

using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioDevices;
using Evlerio.GalteRel;
using Evlerio.GalteRel.Systems;
using Evlerio.ObjectID;
using Evlerio.GalteRel.DSPs;
using Evlerio.GalteRel.Controls;

using Evlerio.Network;


namespace Evlerio.GalteRel.Containers
{
    /// <summary>
    /// Device container whose single child is expected to be one SchematicContainer. Almost every
    /// method reaches that schematic as _componentList[0], so code that adds a second child breaks
    /// the exactly-one guards used by the preset and compile methods.
    /// </summary>
    public class NeutrinoDeviceContainer : DeviceContainer
    {
        /// <summary>
        /// Element name that UpdateXML writes as the opening and closing tag around the base
        /// class's XML output.
        /// </summary>
        public const string XML_CONTAINER_NODE = "NEUTRINO_DEVICE";

        /// <summary>
        /// Resource key looked up in the constructor to choose the control template. WPF's
        /// FindResource throws if the key cannot be found in the resource scope.
        /// </summary>
        private const string EVLERIO_TEMPLATE = "NeutrinoDeviceComponentTemplate";

        /// <summary>
        /// Header of the extra entry that savePresetMouseEnterHandler appends while the preset list
        /// is below its maximum. Clicking it runs newPresetItemClickHandler.
        /// </summary>
        private const string NEW_PRESET = "Create New Preset ...";

        /// <summary>
        /// Minimum width and height handed to the base class in the constructor.
        /// </summary>
        private const int DEFAULT_COMPONENT_WIDTH = 180;
        private const int DEFAULT_COMPONENT_HEIGHT = 50;

        /// <summary>
        /// Number of third-party controls currently configured in the schematic. The add overloads
        /// refuse new entries once it reaches 100, the remove overloads act only while it is above
        /// zero, and CompileDeviceSchematic passes it to the schematic compile.
        /// </summary>
        private int _numOf3rdPartyControls = 0;

        /// <summary>
        /// The allowed-size lists are empty, so the constructor's checks find nothing and the
        /// container keeps the default width and height set by the base class.
        /// </summary>
        string[] _allowWHString = { };
        uint[] _allowedW = { };
        uint[] _allowedH = { };
        /// <summary>
        /// Records which third-party names are in use, so that no two controls share a name.
        /// Reconstruct3rdPartyControlName clears and refills it, and the add, remove and rename
        /// methods update it one name at a time.
        /// </summary>
        EvlerioUniqueObjectName _3rdPartyControlNameChecker = new EvlerioUniqueObjectName();

        public NeutrinoDeviceContainer()
            : base()
        {
            // The as-cast yields null instead of throwing when the resource exists but is not a
            // ControlTemplate.
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;
            _allowedWidthHeightString = _allowWHString;
            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;
            // With the empty arrays above, Count() is 0 and neither size is overridden. If the
            // arrays held values, their first entries would become the initial container width and
            // height.
            if (_allowedWidth != null && _allowedWidth.Count() > 0)
            {
                _container_width = _allowedWidth[0];
            }
            if (_allowedHeight != null && _allowedHeight.Count() > 0)
            {
                _container_height = _allowedHeight[0];
            }
        }

        /// <summary>
        /// Stops with false if the base initialisation fails. Otherwise it restricts drops,
        /// re-attaches any schematic loaded from XML, and makes sure a schematic exists.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }
            // Only schematic tree items may be dropped onto this container; setting the device
            // drop list to null disables device drops.
            _supportedComponentDropType = new string[1];
            _supportedComponentDropType[0] = "EvlerioSchematicTreeItem";
            _supportedDeviceDropType = null;

            // REINITIALIZE SCHEMATIC, IF APPLICABLE
            if (_offlineDevice != null && _componentList != null && _componentList.Count > 0)
            {
                // A schematic read by LoadXML is not yet tied to the offline device. Attaching it
                // and pushing its current values into the proxy here makes the offline device
                // reflect the loaded values.
                foreach (EvlerioComponent comp in _componentList)
                {
                    if (comp != null && comp is SchematicContainer)
                    {
                        ((SchematicContainer)comp).AttachOfflineDevice(_offlineDevice);
                        ((SchematicContainer)comp).ApplyCurrentValueToProxy();
                    }
                }
            }
            // Creates the schematic from the template when the list is empty. The return value is
            // ignored, so a missing template file only logs a warning and Initialize still returns
            // true.
            GetSchematic();
            return true;
        }

        /// <summary>
        /// Reads the base attributes first, then rebuilds the child list from the first SCHEMATIC
        /// child node. Any components already in the list are discarded.
        /// </summary>
        public override void LoadXML(XPathNavigator nav)
        {
            XPathNavigator schematicContainerNav = null;
            XPathNodeIterator schematicContainerNavi = null;

            base.LoadXML(nav);
            // Only the first match is used; further SCHEMATIC nodes are ignored.
            schematicContainerNavi = nav.Select("./SCHEMATIC");
            // The list is cleared even when no SCHEMATIC node exists. It then stays empty, so the
            // GetSchematic call in Initialize creates a schematic from the template.
            _componentList.Clear();
            if (schematicContainerNavi.MoveNext())
            {
                EvlerioComponent container;
                EvlerioObjectType objType;

                // Cloning gives the component its own navigator fixed at this node, independent of
                // the iterator's later movement.
                schematicContainerNav = schematicContainerNavi.Current.Clone();
                // The object type comes from the node so that the factory builds the matching
                // component class. Anything that is not a SchematicContainer is rejected below.
                objType = (EvlerioObjectType)GetXMLObjectType(schematicContainerNav);
                container = (EvlerioComponent)ComponentFactory.CreateComponent(_projectContainer, objType);
                container.LoadXML(schematicContainerNav);
                if (container is SchematicContainer)
                {
                    string compType = ((SchematicContainer)container).GetTargetDeviceModel();
                    // A schematic with no target model is accepted as it is; otherwise its target
                    // model must equal this device definition's name. For example, an empty target
                    // model is added, while a target model that differs from _compDef.GetName() is
                    // dropped with a warning.
                    if (compType == null || compType == "" || compType == _compDef.GetName())
                    {
                        // addComponent also subscribes this container to the schematic's IO label
                        // events. The device definition is set only after the schematic has been
                        // added.
                        addComponent(container);
                        if (container is SchematicContainer)
                        {
                            ((SchematicContainer)container).SetDeviceDefinition((DeviceDefinition)_compDef);
                        }
                    }
                    else
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("NeutrinoDeviceContainer->LoadXML: Invalid schematic type detected for device \"{0}\"", _name));
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("NeutrinoDeviceContainer->LoadXML: Invalid schematic object type for device \"{0}\"", _name));
                }
            }
            // Rebuilds the third-party name checker and count from the loaded schematic. When no
            // schematic was accepted, only the checker is cleared and the count keeps its previous
            // value.
            Reconstruct3rdPartyControlName();
        }

        /// <summary>
        /// Adds nothing to the base attribute loading.
        /// </summary>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);
        }

        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            string fileText;

            // The start tag is written without its closing bracket, so the base UpdateXML output
            // follows directly after the element name.
            fileText = String.Format("<{0}", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, fileText);
            base.UpdateXML(fs, fullPreset, fullControl);
            fileText = String.Format("</{0}>\n", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, fileText);
            // More than one child is only logged; nothing is removed or skipped here.
            if (_componentList.Count > 1)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->UpdateXML: Duplicate schematic detected.");
            }
        }

        public override void UpdateXMLAttributes(FileStream fs)
        {
            base.UpdateXMLAttributes(fs);
        }

        /// <summary>
        /// Forwards to the schematic only when exactly one SchematicContainer is present; otherwise
        /// it logs a warning and applies nothing.
        /// </summary>
        public void ApplyOfflinePreset(uint presetID)
        {
            // APPLY PRESET
            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->ApplyOfflinePreset: Cannot apply preset to device as schematic not available");
                return;
            }
            SchematicContainer schematicContainer = (SchematicContainer)_componentList[0];
            schematicContainer.ApplyOfflinePreset(presetID);
        }

        /// <summary>
        /// Copies preset data inside the single schematic from fromPresetID to toPresetID, behind
        /// the same exactly-one-schematic guard.
        /// </summary>
        public void CopyPresetFromOther(uint fromPresetID, uint toPresetID)
        {
            // COPY PRESET
            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->CopyPresetFromOther: Cannot copy preset to other as schematic not available");
                return;
            }
            SchematicContainer schematicContainer = (SchematicContainer)_componentList[0];
            schematicContainer.CopyPresetFromOther(fromPresetID, toPresetID);
        }

        /// <summary>
        /// Saves compiled data for the mapped device, then asks that device whether its schematic
        /// layout matches, with the answer returned in synchronized. The return value reports
        /// whether the check could run; when no device is mapped it returns true and synchronized
        /// stays false.
        /// </summary>
        public bool CheckDeviceSchematicLayoutSynchronized(ref bool synchronized)
        {
            // VALIDATE THE LAYOUT
            SchematicContainer schematicContainer;

            string errorMsg = null;
            // Reset first, so that every early return leaves synchronized false.
            synchronized = false;
            // A zero ID means no physical device is mapped, and the method then reports success
            // without saving anything.
            if (_mappedDeviceID != 0uL)
            {
                // Expects the schematic at index 0 whenever a device is mapped.
                schematicContainer = (SchematicContainer)_componentList[0];
                // Save files to <DeviceID> sub-directory
                if (!schematicContainer.SaveCompiledDataToDevice(_mappedDeviceID))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->CheckDeviceSchematicLayoutSynchronized: Error Saving Compiled Schematic to file");
                    EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_SAVE_DEVICE_SCHEMATIC_FAILED), _name));
                    return false;
                }
                // Fetched again from the device manager on each call, so the cached _mappedDevice
                // follows the manager's current object for this ID. A null result means the device
                // cannot be located.
                _mappedDevice = EvlerioDeviceManager.GetDevice(_mappedDeviceID);
                if (_mappedDevice != null)
                {
                    // The device fills synchronized and, on failure, errorMsg, which is inserted
                    // into the warning dialog.
                    if (!_mappedDevice.CheckDeviceSchematicLayout(ref synchronized, ref errorMsg))
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->CheckDeviceSchematicLayoutSynchronized: Error loading Schematic to device");
                        EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_SYNCH_DEVICE_SCHEMATIC_FAILED), _name, errorMsg));
                        return false;
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->CheckDeviceSchematicLayoutSynchronized: Cannot locate device.");
                    EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_SYNCH_DEVICE_SCHEMATIC_NO_SELECT_ERR), _name));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true for every input without inspecting sourceComp, highlight or checkID.
        /// </summary>
        public override bool CheckLinkLoop(EvlerioConnectivityComponent sourceComp, bool highlight, long checkID)
        {
            return true;
        }

        /// <summary>
        /// Compiles the single schematic using the remote source names and the current third-party
        /// control count. On failure, message carries the reason back to the caller.
        /// </summary>
        public bool CompileDeviceSchematic(string[] sourceRemoteDeviceName, string[] sourceRemoteIOName, ref string message)
        {
            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->CompileDeviceSchematic: Cannot perform schematic compile as schematic not available");
                message = EvlerioLiteral.GetString(EvlerioLiteralID.STRID_COMPILE_SCHEMATIC_NOT_AVAILABLE);
                return false;
            }
            SchematicContainer schematicContainer = (SchematicContainer)_componentList[0];
            // The schematic receives _numOf3rdPartyControls, so the count must be current before
            // compiling; LoadXML rebuilds it through Reconstruct3rdPartyControlName.
            if (!schematicContainer.CompileSchematic(sourceRemoteDeviceName, sourceRemoteIOName, _numOf3rdPartyControls, ref message))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->CompileDeviceSchematic: Compile Failed");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Works in two stages: it first resolves which remote device and IO feed each network
        /// audio input, then compiles the schematic. Each stage shows its own warning dialog and
        /// stops the method with false when it fails.
        /// </summary>
        public override bool CompileDeviceData()
        {
            string sourceName = null;
            string[] sourceRemoteDeviceName = null;
            string[] sourceRemoteIOName = null;

            // sourceName doubles as the error text: the connectivity step writes into it, and the
            // dialog shows it.
            if (!generateNetworkConnectivity(ref sourceRemoteDeviceName, ref sourceRemoteIOName, ref sourceName))
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_DEVICE_SCHEMATIC_CONNECTIVITY_ERROR), sourceName));
                return false;
            }
            // The same variable is reused as the compile message, so the compile dialog shows the
            // schematic's reason together with the device name.
            if (!CompileDeviceSchematic(sourceRemoteDeviceName, sourceRemoteIOName, ref sourceName))
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_DEVICE_SCHEMATIC_COMPILATION_ERROR), _name, sourceName));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the mapped device ID only while a device object is attached. Zero means none,
        /// the same value used elsewhere for "no device mapped".
        /// </summary>
        public override ulong LocateDevicePhysicalID()
        {
            if (_mappedDevice != null)
            {
                return _mappedDeviceID;
            }
            return 0uL;
        }

        /// <summary>
        /// Get the remote source device and IO names connected to the input physical nodes
        /// </summary>
        /// <returns></returns>
        private bool generateNetworkConnectivity(ref string[] sourceRemoteDeviceName, ref string[] sourceRemoteIOName, ref string message)
        {
            // DETERMINE THE NUMBER OF INPUT PHY NODES
            int numNodes = getNumberOfIOPoints(IOINOUT.IN, IOPointType.NETWORK_AUDIO);

            // With no network audio inputs, both arrays are set to null and the step succeeds, so
            // the schematic compile receives null arrays.
            if (numNodes <= 0)
            {
                sourceRemoteDeviceName = null;
                sourceRemoteIOName = null;
                return true;
            }

            // Both arrays are sized to the input count; for example, 4 network audio inputs give
            // two 4-element arrays. getRemoteSourceDeviceConnection then fills them and decides
            // the result.
            sourceRemoteDeviceName = new string[numNodes];
            sourceRemoteIOName = new string[numNodes];
            return getRemoteSourceDeviceConnection(ref sourceRemoteDeviceName, ref sourceRemoteIOName, ref message);
        }

        /// <summary>
        /// Get current values from online device to project
        /// </summary>
        public void GetDataFromOnlineDevice()
        {
            // Runs only when a device ID is mapped and the first child is a schematic.
            if (_mappedDeviceID != 0uL && _componentList != null && _componentList[0] != null && _componentList[0] is SchematicContainer)
            {
                SchematicContainer schematicContainer = (SchematicContainer)_componentList[0];
                // The online device is attached while values are read from its proxy; the offline
                // device is then re-attached and receives the same values. The swap must sit
                // between the read and the write, because each call works through whichever device
                // is attached at that moment.
                schematicContainer.AttachOfflineDevice(_mappedDevice);
                schematicContainer.UpdateCurrentValueFromProxy();
                schematicContainer.AttachOfflineDevice(_offlineDevice);
                schematicContainer.ApplyCurrentValueToProxy();
            }
        }

        /// <summary>
        /// Returns the single schematic, first creating it from the device definition's child
        /// template when the list is empty. Returns null when the list is null, holds more than one
        /// child, or the template file is missing.
        /// </summary>
        public SchematicContainer GetSchematic()
        {
            if (_componentList == null || _componentList.Count > 1)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->GetSchematic: Null schematic or more than 1 schematic found");
                return null;
            }
            SchematicContainer schematicContainer;
            if (_componentList.Count == 0)
            {
                // CREATE A NEW ONE
                string fileName = EvlerioSystemSettings._application_install_directory + "XMLs\\" + ((DeviceDefinition)_compDef).GetChildContainerTemplate();
                if (File.Exists(fileName))
                {
                    // Set-up order, also used by the import handlers: load the XML, initialise
                    // with this container's checkers, name it after the device, set the
                    // definition, attach the offline device, push current values, then add it to
                    // the list.
                    schematicContainer = (SchematicContainer)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);
                    schematicContainer.LoadSchematicXML(fileName);
                    schematicContainer.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
                    schematicContainer.SetName(_name);
                    schematicContainer.SetDeviceDefinition((DeviceDefinition)_compDef);
                    schematicContainer.AttachOfflineDevice(_offlineDevice);
                    schematicContainer.ApplyCurrentValueToProxy();
                    addComponent(schematicContainer);
                    // Reports the object as modified, because a new schematic has been added to
                    // the project.
                    invokeObjectModifiedCallback();
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("NeutrinoDeviceContainer->GetSchematic: Cannot locate mini template file \"{0}\"", fileName));
                    return null;
                }
            }
            else
            {
                schematicContainer = (SchematicContainer)_componentList[0];
            }

            if (schematicContainer == null)
            {
                return schematicContainer;
            }
            // Super-user mode under the matching OEM name makes the schematic editable. Otherwise
            // a fixed-architecture definition makes it read-only, and any other definition leaves
            // the read-only state unchanged.
            if (EvlerioSystemSettings._superUser && EvlerioSystemSettings._oem_name == "Evlerio")
            {
                schematicContainer.SetReadOnlyState(false);
            }
            else if (((DeviceDefinition)_compDef).IsFixedArchitecture())
            {
                schematicContainer.SetReadOnlyState(true);
            }
            return schematicContainer;
        }

        /// <summary>
        /// Preset ID 70 is never reported as having data. Every branch stores the answer in
        /// _hasPresetData and refreshes the menu item state before returning it, so menu enabling
        /// follows the most recent query.
        /// </summary>
        public override bool HasPresetData(uint presetID)
        {
            if (presetID == 70u)
            {
                _hasPresetData = false;
                updateMenuItemState();
                return _hasPresetData;
            }

            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->HasPresetData: Cannot apply preset to device as schematic not available");
                _hasPresetData = false;
                updateMenuItemState();
                return _hasPresetData;
            }
            SchematicContainer schematicContainer = (SchematicContainer)_componentList[0];
            _hasPresetData = schematicContainer.HasPresetData(presetID);
            updateMenuItemState();
            return _hasPresetData;
        }

        /// <summary>
        /// Per-parameter form of the query. Unlike the overload above, it leaves _hasPresetData and
        /// the menu state untouched, and it also answers false for preset ID 70.
        /// </summary>
        public override bool HasPresetData(uint presetID, string moduleDefName, UInt16 modulePermID, UInt16 moduleType, UInt16 channelID, UInt16 auxID, UInt16 paramID)
        {
            if (presetID == 70u)
            {
                return false;
            }

            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->HasPresetData: Cannot apply preset to device as schematic not available");
                return false;
            }
            SchematicContainer schematicContainer = (SchematicContainer)_componentList[0];
            return schematicContainer.HasPresetData(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
        }

        /// <summary>
        /// Stores the answer in _has3rdPartyData and refreshes the menu state, in the same way
        /// HasPresetData does for presets. When no schematic is available it stores and returns
        /// false.
        /// </summary>
        public override bool Has3rdPartyConfigData()
        {
            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->Has3rdPartyConfigData: Cannot find 3rd party config for device as schematic not available");
                _has3rdPartyData = false;
                updateMenuItemState();
                return _has3rdPartyData;
            }
            SchematicContainer schematicContainer = (SchematicContainer)_componentList[0];
            _has3rdPartyData = schematicContainer.Has3rdPartyConfigData();
            updateMenuItemState();
            return _has3rdPartyData;
        }

        /// <summary>
        /// Per-parameter form; returns the schematic's answer without touching the cached flag or
        /// the menu.
        /// </summary>
        public override bool Has3rdPartyConfigData(string moduleDefName, UInt16 modulePermID, UInt16 moduleType, UInt16 channelID, UInt16 auxID, UInt16 paramID)
        {
            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->Has3rdPartyConfigData: Cannot find 3rd party config for device as schematic not available");
                return false;
            }
            SchematicContainer schematicContainer = (SchematicContainer)_componentList[0];
            return schematicContainer.Has3rdPartyConfigData(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
        }

        // THIS IS FOR MUTING/UN-MUTING ONLINE DEVICE
        public void MuteOnlineDevice()
        {
            string error = null;

            // Ignored while the container is being edited. Otherwise, mute status 1 is sent only
            // when a mapped device exists and is online, and the error text is discarded.
            if (_editing)
            {
                return;
            }
            if (_mappedDevice != null && _mappedDevice.IsOnline())
            {
                _mappedDevice.StartDeviceSetMuteStatus(1, ref error);
            }
        }

        /// <summary>
        /// This method is invoked when applying template
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Wires the popup menu items exposed by the base class once the template is applied.
            // Each item may be missing, so null items are skipped.
            if (_popupMenuSavePreset != null)
            {
                // The Save Preset submenu is rebuilt on every mouse enter, so it always lists the
                // project's current presets.
                _popupMenuSavePreset.MouseEnter += savePresetMouseEnterHandler;
            }
            if (_popupMenuClearPreset != null)
            {
                // Clear Preset starts disabled; its state is changed later through the menu state
                // updates.
                _popupMenuClearPreset.IsEnabled = false;
                _popupMenuClearPreset.Click += presetItemClearHandler;
            }
            if (_popupMenuClear3rdPartyConfig != null)
            {
                _popupMenuClear3rdPartyConfig.Click += rdPartyItemClearHandler;
            }
            if (_popupMenuImportSchematic != null)
            {
                _popupMenuImportSchematic.Click += importSchematicHandler;
            }
            if (_popupMenuImportDevice != null)
            {
                // The Import Device submenu is likewise rebuilt on mouse enter, from the devices
                // that are online at that moment.
                _popupMenuImportDevice.MouseEnter += importDeviceMouseEnterHandler;
            }
            if (_popupMenuExportSchematic != null)
            {
                _popupMenuExportSchematic.Click += exportSchematicHandler;
            }
        }

        /// <summary>
        /// Rebuilds the Import Device submenu: one entry per online device of this model, labelled
        /// with the device name, its MAC address and a lock marker. Locked devices are listed but
        /// disabled.
        /// </summary>
        private void importDeviceMouseEnterHandler(object sender, MouseEventArgs e)
        {
            ulong[] deviceIDList = null;
            EvlerioDevice device;
            string deviceName;
            MenuItem popupItem;
            int index;
            bool deviceAvailable = false;
            byte[] macBytes = new byte[6];

            _popupMenuImportDevice.Items.Clear();
            deviceIDList = EvlerioDeviceManager.GetDeviceIDList();
            if (deviceIDList != null)
            {
                for (index = 0; index < deviceIDList.Length; index++)
                {
                    device = EvlerioDeviceManager.GetDevice(deviceIDList[index]);
                    // Matching uses this object's definition name, so only devices of the same
                    // model are offered.
                    if (device != null && device.IsOnline() && device.GetDeviceModelName() == GetEvlerioObjectDefinitionName())
                    {
                        deviceName = device.GetDeviceName();
                        // The device ID is converted into a 6-byte MAC address and formatted into
                        // the label. importDeviceHandler rebuilds the same name-plus-MAC text to
                        // find the device the user clicked.
                        EvlerioUtility.ULongToMacAddress(deviceIDList[index], macBytes);
                        deviceName += String.Format(MAC_ADDRESS_STRING, EvlerioUtility.MacAddressToString(macBytes));
                        if (device.IsDeviceLocked())
                        {
                            // Locked devices get a suffix and, further down, a disabled item.
                            deviceName += " (Locked)";
                        }
                        popupItem = new MenuItem();
                        popupItem.Header = deviceName;
                        _popupMenuImportDevice.Items.Add(popupItem);
                        popupItem.Click += importDeviceHandler;
                        popupItem.IsEnabled = !device.IsDeviceLocked();
                        deviceAvailable = true;
                    }
                }
            }
            // When no device qualifies, a single informational entry with no click handler is
            // added, so the submenu is never empty.
            if (!deviceAvailable)
            {
                popupItem = new MenuItem();
                popupItem.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_IMPORT_DEVICE_NA);
                _popupMenuImportDevice.Items.Add(popupItem);
            }
        }

        /// <summary>
        /// Remove preset from preset list only
        /// </summary>
        public void RemovePreset(uint presetID)
        {
            // Preset ID 70 is never removed.
            if (presetID == 70u)
            {
                return;
            }

            // Removal needs exactly one schematic; otherwise it logs a warning and returns.
            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->RemovePreset: Cannot remove preset to device as schematic not available");
                return;
            }
            ((SchematicContainer)_componentList[0]).RemovePreset(presetID);
        }

        /// <summary>
        /// Save compiled data and load netlist and schematic to the mapped device
        /// </summary>
        /// <returns></returns>
        public override bool SynchronizeProjectToDevice(bool forceReload)
        {
            SchematicContainer schematicContainer;
            string msg = null;

            // Does nothing and reports success when no device is mapped. Otherwise it saves
            // compiled data under the device ID, fetches the device object again, and starts the
            // netlist and schematic load.
            if (_mappedDeviceID != 0uL)
            {
                schematicContainer = (SchematicContainer)_componentList[0];
                // Save files to <DeviceID> sub-directory
                if (!schematicContainer.SaveCompiledDataToDevice(_mappedDeviceID))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->SynchronizeProjectToDevice: Error Saving Compiled Schematic to file");
                    EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_SAVE_DEVICE_SCHEMATIC_FAILED), _name));
                    return false;
                }
                // Fetched again so that the device object currently held by the manager is used. A
                // null result aborts with a "no device selected" warning.
                _mappedDevice = EvlerioDeviceManager.GetDevice(_mappedDeviceID);
                if (_mappedDevice != null)
                {
                    // forceReload is passed straight to the device, and msg carries the device's
                    // error text into the dialog.
                    if (!_mappedDevice.StartDeviceNetlistSchematicLoad(_name, forceReload, ref msg))
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->SynchronizeProjectToDevice: Error loading Schematic to device");
                        EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_SYNCH_DEVICE_SCHEMATIC_FAILED), _name, msg));
                        return false;
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->SynchronizeProjectToDevice: Cannot locate device.");
                    EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_SYNCH_DEVICE_SCHEMATIC_NO_SELECT_ERR), _name));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Generate default device files - intended for simulation and testing where mulitcast address cannot be invoked
        /// </summary>
        /// <returns></returns>
        public bool GenerateDefaultDeviceFiles(string dir)
        {
            // Writes compiled data to dir under this container's name instead of a device-ID
            // directory. A schematic is expected at index 0.
            SchematicContainer schematicContainer = (SchematicContainer)_componentList[0];

            // Save files to <DeviceID> sub-directory
            if (!schematicContainer.SaveCompiledDataToDefaultDevice(dir, _name))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->GenerateDefaultDeviceFiles: Error Saving Compiled Schematic to file");
                EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_SAVE_DEVICE_SCHEMATIC_FAILED), _name));
                return false;
            }
            return true;
        }

        // THIS IS FOR MUTING/UN-MUTING ONLINE DEVICE
        public void UnMuteOnlineDevice()
        {
            string error = null;

            // Mirrors MuteOnlineDevice but sends mute status 0; it is ignored while editing and
            // sent only to an online mapped device.
            if (_editing)
            {
                return;
            }
            if (_mappedDevice != null && _mappedDevice.IsOnline())
            {
                _mappedDevice.StartDeviceSetMuteStatus(0, ref error);
            }
        }

        /// <summary>
        /// Update offline preset data in the schematic
        /// </summary>
        public void UpdateOfflinePresetData(uint presetID)
        {
            // UPDATE PRESET DATA IN THE SCHEMATIC
            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->UpdateOfflinePresetData: Cannot apply preset to device as schematic not available");
                return;
            }
            // Delegates the preset update to the schematic once the exactly-one-schematic guard
            // has passed.
            SchematicContainer schematicContainer = (SchematicContainer)_componentList[0];
            schematicContainer.UpdateOfflinePresetData(presetID);
        }

        /// <summary>
        /// Every schematic added here is subscribed to IOLabelChanged, and removeComponent
        /// unsubscribes it. Adding and removing schematics through these overrides keeps the
        /// subscription paired, so a replaced schematic stops driving label updates.
        /// </summary>
        protected override void addComponent(EvlerioComponent component)
        {
            base.addComponent(component);
            if (component is SchematicContainer)
            {
                ((SchematicContainer)component).IOLabelChanged += schematic_IOLabelChangedHandler;
            }
        }

        /// <summary>
        /// Counterpart of addComponent; it detaches the label handler after the base removal.
        /// </summary>
        protected override void removeComponent(EvlerioComponent component)
        {
            base.removeComponent(component);
            if (component is SchematicContainer)
            {
                ((SchematicContainer)component).IOLabelChanged -= schematic_IOLabelChangedHandler;
            }
        }

        /// <summary>
        /// Get the name of the defined hardware panel
        /// </summary>
        /// <returns></returns>
        public string GetDeviceHardwarePanel()
        {
            // Returns null unless the definition is a DeviceDefinition.
            if (_compDef != null && _compDef is DeviceDefinition)
            {
                return ((DeviceDefinition)_compDef).GetDeviceHWPanelName();
            }
            return null;
        }

        /// <summary>
        /// The lookups from here on need only one or more children, not exactly one, and they
        /// return null or false silently instead of logging.
        /// </summary>
        public string GetDeviceModuleName(ushort modID)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return null;
            }
            return ((SchematicContainer)_componentList[0]).GetModuleName(modID);
        }

        public DSPParameterDefinition GetDeviceModuleParameter(ushort modID, ushort paramID)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return null;
            }
            return ((SchematicContainer)_componentList[0]).GetModuleParameter(modID, paramID);
        }
        /// <summary>
        /// Reports whether the schematic holds the given DSP module under moduleID; false when no
        /// schematic is present.
        /// </summary>
        public bool ContainsDSPModule(DSPComponent dspModule, ushort moduleID)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return false;
            }
            return ((SchematicContainer)_componentList[0]).ContainsDSPModule(dspModule, moduleID);
        }

        public DSP3rdPartyControl Get3rdPartyControlConfig(string moduleDefName, UInt16 modulePermID, UInt16 modType, UInt16 channelID, UInt16 auxID, UInt16 paramID)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return null;
            }
            return ((SchematicContainer)_componentList[0]).Get3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
        }

        public DSP3rdPartyControl Get3rdPartyControlConfig(EvlerioDSPControlID controlID)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return null;
            }
            return ((SchematicContainer)_componentList[0]).Get3rdPartyControlConfig(controlID);
        }

        /// <summary>
        /// A control is added only when fewer than 100 are configured, its third-party name is
        /// unused, and the schematic accepts it. The short-circuit order means the schematic is not
        /// asked when the cap or the name check fails. For example, a count of 99 and a new name
        /// gives an add, the count becomes 100, and later adds fail.
        /// </summary>
        public bool Add3rdPartyControlConfig(string moduleDefName, UInt16 modulePermID, UInt16 modType, UInt16 channelID, UInt16 auxID, UInt16 paramID, DSP3rdPartyControl dataItem)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return false;
            }
            if (_numOf3rdPartyControls < 100 &&
                !_3rdPartyControlNameChecker.IsObjectNameUsed(dataItem._3rdPartyName) &&
                ((SchematicContainer)_componentList[0]).Add3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem))
            {
                _3rdPartyControlNameChecker.AddObjectName(dataItem._3rdPartyName);
                _numOf3rdPartyControls++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same rules as the overload above, keyed by control ID.
        /// </summary>
        public bool Add3rdPartyControlConfig(EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return false;
            }
            if (_numOf3rdPartyControls < 100 &&
                !_3rdPartyControlNameChecker.IsObjectNameUsed(dataItem._3rdPartyName) &&
                ((SchematicContainer)_componentList[0]).Add3rdPartyControlConfig(controlID, dataItem))
            {
                _3rdPartyControlNameChecker.AddObjectName(dataItem._3rdPartyName);
                _numOf3rdPartyControls++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes a control only while the count is above zero and the schematic reports a
        /// removal; the name is then released and the count decremented.
        /// </summary>
        public bool Remove3rdPartyControlConfig(string moduleDefName, UInt16 modulePermID, UInt16 modType, UInt16 channelID, UInt16 auxID, UInt16 paramID, DSP3rdPartyControl dataItem)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return false;
            }
            if (_numOf3rdPartyControls > 0 &&
                ((SchematicContainer)_componentList[0]).Remove3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem))
            {
                _3rdPartyControlNameChecker.RemoveObjectName(dataItem._3rdPartyName);
                _numOf3rdPartyControls--;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same rules as the overload above, keyed by control ID.
        /// </summary>
        public bool Remove3rdPartyControlConfig(EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return false;
            }
            if (_numOf3rdPartyControls > 0 &&
                ((SchematicContainer)_componentList[0]).Remove3rdPartyControlConfig(controlID, dataItem))
            {
                _3rdPartyControlNameChecker.RemoveObjectName(dataItem._3rdPartyName);
                _numOf3rdPartyControls--;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears every third-party control. When the schematic succeeds, the name checker is
        /// emptied and the count is set to zero in one step.
        /// </summary>
        public bool Remove3rdPartyControlConfig()
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return false;
            }
            if (_numOf3rdPartyControls > 0 &&
                ((SchematicContainer)_componentList[0]).Remove3rdPartyControlConfig())
            {
                _3rdPartyControlNameChecker.Cleanup();
                _numOf3rdPartyControls = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removal by module ID lets the schematic update the name checker and the count itself,
        /// since both are passed in (the count by reference). This method changes neither
        /// afterwards.
        /// </summary>
        public bool Remove3rdPartyControlConfig(UInt16 moduleID)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return false;
            }
            if (_numOf3rdPartyControls > 0 &&
                ((SchematicContainer)_componentList[0]).Remove3rdPartyControlConfig(moduleID, _3rdPartyControlNameChecker, ref _numOf3rdPartyControls))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replacement changes neither the count nor the name checker.
        /// </summary>
        public bool Replace3rdPartyControlConfig(string moduleDefName, UInt16 modulePermID, UInt16 modType, UInt16 channelID, UInt16 auxID, UInt16 paramID, DSP3rdPartyControl dataItem)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return false;
            }

            return ((SchematicContainer)_componentList[0]).Replace3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
        }

        public bool Replace3rdPartyControlConfig(EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem)
        {
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return false;
            }

            return ((SchematicContainer)_componentList[0]).Replace3rdPartyControlConfig(controlID, dataItem);
        }

        /// <summary>
        /// Clears the name checker, then lets the schematic register every name again and set the
        /// count through the reference argument. LoadXML calls this at its end.
        /// </summary>
        public void Reconstruct3rdPartyControlName()
        {
            _3rdPartyControlNameChecker.Cleanup();
            if (_componentList == null || _componentList.Count < 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                return;
            }
            ((SchematicContainer)_componentList[0]).Reconstruct3rdPartyControlName(_3rdPartyControlNameChecker, ref _numOf3rdPartyControls);
        }

        /// <summary>
        /// Moves a name registration from oldName to newName when newName is free; a null or empty
        /// oldName only adds newName. Fails without changes when newName is already used, including
        /// when it equals oldName.
        /// </summary>
        public bool Replace3rdPartyControlName(string oldName, string newName)
        {
            if (!_3rdPartyControlNameChecker.IsObjectNameUsed(newName))
            {
                if (oldName != null && oldName != "")
                {
                    _3rdPartyControlNameChecker.RemoveObjectName(oldName);
                }
                _3rdPartyControlNameChecker.AddObjectName(newName);
                return true;
            }
            return false;
        }

        public int GetNumberOf3rdPartyControl()
        {
            return _numOf3rdPartyControls;
        }

        /// <summary>
        /// Compiles the device data first (connectivity, then schematic compile, each with its own
        /// dialog on failure), and only then asks the schematic for the netlist, schematic and
        /// preset bytes. On any failure the ref arguments are left as the caller passed them.
        /// </summary>
        public void GetCompiledData(ref uint netlistSize, ref string netlistHash, ref byte[] netlistData, ref uint schematicSize, ref string schematicHash, ref byte[] schematicData, ref byte[][] presetData)
        {
            // Obtain NML file
            // Obtain schematic file
            // Obtain preset files
            if (_componentList == null || _componentList.Count != 1 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->GetCompiledData: Device schematic not available");
                return;
            }

            if (!CompileDeviceData())
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->GetCompiledData: Error compiling device data");
                return;
            }

            ((SchematicContainer)_componentList[0]).GetCompiledData(ref netlistSize, ref netlistHash, ref netlistData, ref schematicSize, ref schematicHash, ref schematicData, ref presetData);
        }

        /// <summary>
        /// After the base handling, forwards a label change on one of the device's IO points to the
        /// matching IO module inside the schematic, using the target point index.
        /// </summary>
        protected override void IO_LabelChangedHandler(object sender, EvlerioIOEditingEventArgs e)
        {
            base.IO_LabelChangedHandler(sender, e);
            if (e != null && e._ioObject != null && _componentList != null && _componentList[0] != null && _componentList[0] is SchematicContainer)
            {
                EvlerioIOPoint ioPoint = (EvlerioIOPoint)e._ioObject;
                ((SchematicContainer)_componentList[0]).UpdateIOModuleLabel(ioPoint, e._targetPointIndex);
            }
        }

        /// <summary>
        /// Import a device schematic from file and replace the current schematic
        /// </summary>
        private void importSchematicHandler(object sender, RoutedEventArgs e)
        {
            string dirName;
            SchematicContainer container;
            SchematicContainer existingContainer;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            string errMsg = null;

            // The menu is hidden before any dialog opens.
            hideComponentPopupMenu();

            // Confirmation comes first, because the import replaces the current schematic.
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_DEVICE_IMPORT_PLEASE_CONFIRM)))
            {
                return;
            }

            // Configure open file dialog box
            openFileDialog.DefaultExt = ".sxml";
            openFileDialog.InitialDirectory = EvlerioSystemSettings._user_data_directory; // set to user data directory
            openFileDialog.Filter = "Device Design File (.sxml)|*.sxml";
            // ShowDialog returns bool?; only true counts as a chosen file.
            if (openFileDialog.ShowDialog() == true)
            {
                dirName = openFileDialog.FileName;
            }
            else
            {
                dirName = null;
            }

            // A cancelled dialog leaves dirName null and also takes this branch.
            if (dirName == null || dirName == "" || !File.Exists(dirName))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_DEVICE_PRESET_IMPORT_FILE_NOT_FOUND), dirName));
                return;
            }

            // Files rejected by this validator are refused with a warning before anything is
            // loaded.
            if (!EvlerioXMLFile.ValidateEvlerioXMLNeuConsoleFile(dirName))
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_IMPORT_FILE_NEUCONSOLE_WARNING));
                return;
            }

            // The new schematic is loaded and checked before the existing one is touched, so a
            // model mismatch or a failed hash check leaves the project unchanged.
            container = (SchematicContainer)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);
            container.LoadSchematicXML(dirName);
            // Unlike LoadXML, an empty target model is not accepted here; it must equal the
            // definition name exactly.
            if (container.GetTargetDeviceModel() != _compDef.GetName())
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_MODEL_SCHEMATIC_MISMATCH), container.GetTargetDeviceModel()));
                return;
            }

            // IF FIXED ARCHITECTURE - CONFIRM FILE INTEGRITY
            if (((DeviceDefinition)_compDef).IsFixedArchitecture() && !EvlerioUtility.ValidateFileHashCode(dirName, ref errMsg))
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_FIXED_ARCHI_INPUT_VALIDATION_FAILED));
                EvlerioWindowsUtility.ShowWarningMessageBox(errMsg);
                return;
            }

            // The old schematic announces its destruction and is removed, which also detaches its
            // label handler, before the new one is initialised with this container's ID, name and
            // link checkers.
            if (_componentList != null && _componentList.Count > 0 && _componentList[0] != null)
            {
                existingContainer = (SchematicContainer)_componentList[0];
                existingContainer.invokeContainerDestroyedCallback();
                removeComponent(existingContainer);
            }

            container.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
            container.SetName(_name);
            container.SetDeviceDefinition((DeviceDefinition)_compDef);
            container.AttachOfflineDevice(_offlineDevice);
            container.ApplyCurrentValueToProxy();

            // The replacement is added and the project is flagged as modified.
            addComponent(container);
            invokeObjectModifiedCallback();
        }

        /// <summary>
        /// Import the schematic of the selected online device and replace the current schematic
        /// </summary>
        private void importDeviceHandler(object sender, RoutedEventArgs e)
        {
            SchematicContainer container;
            SchematicContainer existingContainer;
            string phySchFileName;
            string tmpSchFileName;
            string header;
            string popupHeaderName;
            EvlerioPhysicalDevice device = null;
            EvlerioPhysicalDevice copyDevice = null;
            ulong[] deviceIDList = null;
            byte[] macBytes = new byte[6];

            hideComponentPopupMenu();

            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_DEVICE_IMPORT_PLEASE_CONFIRM)))
            {
                return;
            }

            // sender is the clicked submenu item; its header is compared with labels rebuilt from
            // the device list.
            if (sender == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->importDeviceHandler: Null handler obtained. Skipping operation");
                return;
            }
            try
            {
                // The header is cast to string; a failing cast throws and is reported by the catch
                // below.
                header = (string)((MenuItem)sender).Header;
                if (header != null)
                {
                    deviceIDList = EvlerioDeviceManager.GetDeviceIDList();
                    if (deviceIDList == null)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "NeutrinoDeviceContainer->importDeviceHandler: No device available to import");
                        EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_DEVICE_TO_IMPORT_NOT_AVAILABLE));
                        return;
                    }
                    // Walks every device of this model, online or not, and keeps the last one
                    // whose rebuilt name-plus-MAC label equals the clicked header. With no match,
                    // device stays null and only the UI refresh at the end runs.
                    for (int index = 0; index < deviceIDList.Length; index++)
                    {
                        copyDevice = EvlerioDeviceManager.GetDevice(deviceIDList[index]);
                        if (copyDevice != null && copyDevice.GetDeviceModelName() == GetEvlerioObjectDefinitionName())
                        {
                            popupHeaderName = copyDevice.GetDeviceName();
                            EvlerioUtility.ULongToMacAddress(deviceIDList[index], macBytes);
                            popupHeaderName += String.Format(MAC_ADDRESS_STRING, EvlerioUtility.MacAddressToString(macBytes));
                            if (header == popupHeaderName)
                            {
                                device = copyDevice;
                            }
                        }
                    }

                    // CHECK IF THE DEVICE TO BE IMPORTED IS NEUCONSOLE
                    if (device != null && device.GetConsoleApp() == EvlerioDeviceID.NEUCONSOLE_APP)
                    {
                        EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_IMPORT_FILE_NEUCONSOLE_WARNING));
                        return;
                    }

                    // CHECK IF DEVICE IS ONLINE
                    if (device != null && device.IsOnline())
                    {
                        // The device's schematic is read from the user system directory as
                        // <deviceID>Schematic.xml; the temporary copy goes to the user data
                        // directory.
                        phySchFileName = EvlerioSystemSettings._user_system_directory + device.GetDeviceID() + "Schematic.xml";
                        tmpSchFileName = EvlerioSystemSettings._user_data_directory + "temp_Schematic.xml";

                        // REMOVE EXISTING TEMPORARY FILE
                        if (File.Exists(tmpSchFileName))
                        {
                            // Any existing temporary file is deleted first, so a failed save
                            // cannot leave an older copy behind to be loaded.
                            File.Delete(tmpSchFileName);
                        }
                        if (File.Exists(phySchFileName))
                        {
                            // GENERATE TEMPORARY DEVICE SCHEMATIC FILE
                            container = (SchematicContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);
                            container.LoadSchematicXML(phySchFileName);
                            container.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);
                            container.SetDeviceDefinition(device.GetDeviceDefinition());
                            container.AttachOfflineDevice(device);
                            container.UpdateCurrentValueFromProxy();

                            // The temporary file is saved before the project is touched, so a save
                            // failure leaves the current schematic in place.
                            if (!container.SaveSchematicXML(tmpSchFileName, true))
                            {
                                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->importDeviceHandler: Error in saving schematic file");
                                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_DEVICE_IMPORT_FILE_ERR));
                                return;
                            }

                            // Remove current schematic container from panel
                            if (_componentList != null && _componentList.Count > 0 && _componentList[0] != null)
                            {
                                existingContainer = (SchematicContainer)_componentList[0];
                                existingContainer.invokeContainerDestroyedCallback();
                                removeComponent(existingContainer);
                            }

                            // LOAD TEMPORARY DEVICE SCHEMATIC FILE INTO PROJECT
                            container = (SchematicContainer)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);
                            container.LoadSchematicXML(tmpSchFileName);
                            container.Initialize(this, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
                            container.SetName(_name);
                            container.SetDeviceDefinition((DeviceDefinition)_compDef);
                            container.AttachOfflineDevice(_offlineDevice);
                            container.ApplyCurrentValueToProxy();

                            addComponent(container);
                        }
                        else
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->importDeviceHandler: Cannot import schematic from device");
                            EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_DEVICE_IMPORT_PREVIEW_FILE_ERR));
                            return;
                        }
                        // Reached only after a successful import; every failing branch returns
                        // earlier.
                        invokeObjectModifiedCallback();
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "NeutrinoDeviceContainer->importDeviceHandler: No device available to import");
                    EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_DEVICE_TO_IMPORT_NOT_AVAILABLE));
                    return;
                }
                // Requests a UI refresh after the import attempt, including when no device matched
                // the header.
                _needUIRefresh = true;
                RefreshObject();
            }
            catch (Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("NeutrinoDeviceContainer->importDeviceHandler: Error in mapping physical device - {0}", ex.Message));
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_DEVICE_IMPORT_PREVIEW_FILE_ERR));
            }
        }

        /// <summary>
        /// Saves the current schematic to a user-chosen .sxml file. A cancelled dialog or an empty
        /// name returns silently, and a save failure is only logged.
        /// </summary>
        private void exportSchematicHandler(object sender, RoutedEventArgs e)
        {
            SchematicContainer container;
            string dirName;
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            hideComponentPopupMenu();

            if (_componentList == null || _componentList.Count <= 0 || _componentList[0] == null || !(_componentList[0] is SchematicContainer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->exportSchematicHandler: No schematic defined for Device, cannot export");
                return;
            }

            // Configure save file dialog box
            saveFileDialog.DefaultExt = ".sxml";
            saveFileDialog.InitialDirectory = EvlerioSystemSettings._user_data_directory; // set to user data directory
            saveFileDialog.Filter = "Device Design File (.sxml)|*.sxml";

            if (saveFileDialog.ShowDialog() == true)
            {
                dirName = saveFileDialog.FileName;
            }
            else
            {
                dirName = null;
            }

            if (dirName == null || dirName == "")
            {
                return;
            }
            container = (SchematicContainer)_componentList[0];
            if (!container.SaveSchematicXML(dirName, true))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->exportSchematicHandler: Error Exporting Schematic to file");
            }
        }

        /// <summary>
        /// Rebuilds the Save Preset submenu on each mouse enter: one item per non-empty project
        /// preset name, plus a create-new item while fewer than X_MAX_DEVICE_PRESET presets exist.
        /// Without a project preset object the submenu is left empty.
        /// </summary>
        private void savePresetMouseEnterHandler(object sender, RoutedEventArgs e)
        {
            string[] presetList = null;
            SystemPreset projectPreset = null;
            String header;
            int index;
            MenuItem popupItem;

            _popupMenuSavePreset.Items.Clear();
            if (_projectContainer != null)
            {
                projectPreset = _projectContainer.GetProjectPreset();
            }

            if (projectPreset == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "NeutrinoDeviceContainer->savePresetMouseEnterHandler: Cannot locate project preset. Operation aborted");
                return;
            }

            presetList = projectPreset.GetPresetList();
            if (presetList != null && presetList.Count() > 0)
            {
                for (index = 0; index < presetList.Count(); index++)
                {
                    header = presetList[index];
                    if (header != null && header != "")
                    {
                        popupItem = new MenuItem();
                        popupItem.Header = header;
                        _popupMenuSavePreset.Items.Add(popupItem);
                        popupItem.Click += presetItemClickHandler;
                    }
                }
            }

            // Counts the raw list, blank names included; for example, a list of 8 entries with 2
            // blank still counts as 8 against the maximum.
            if (presetList.Count() < EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                popupItem = new MenuItem();
                popupItem.Header = NEW_PRESET;
                _popupMenuSavePreset.Items.Add(popupItem);
                popupItem.Click += newPresetItemClickHandler;
            }
        }

        /// <summary>
        /// Saves the current schematic values into the preset named by the clicked item's header,
        /// then asks the project to refresh its preset views and closes the menu.
        /// </summary>
        private void presetItemClickHandler(object sender, RoutedEventArgs e)
        {
            SchematicContainer schematicContainer;
            SystemPreset projectPreset = null;
            uint presetID;
            MenuItem presetItem = (MenuItem)sender;

            if (_projectContainer != null)
            {
                projectPreset = _projectContainer.GetProjectPreset();
            }

            if (projectPreset == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->presetItemClickHandler: Cannot obtain project preset object. cannot save preset");
                return;
            }
            if (presetItem != null)
            {
                // The preset ID is resolved from the header text, so headers must match project
                // preset names exactly.
                presetID = projectPreset.GetPresetIDFromName((string)presetItem.Header);

                // SAVE CURRENT VALUES INTO PRESET
                if (_componentList != null && _componentList.Count > 0 && _componentList[0] != null && _componentList[0] is SchematicContainer)
                {
                    schematicContainer = (SchematicContainer)_componentList[0];
                    schematicContainer.SetPresetData(presetID);
                }
            }
            if (_projectContainer != null)
            {
                _projectContainer.InvokePresetRefreshRequestCallback();
            }
            hidePopupMenu();
        }

        /// <summary>
        /// Clears only the data of the last applied offline preset, not a preset chosen by the
        /// user.
        /// </summary>
        private void presetItemClearHandler(object sender, RoutedEventArgs e)
        {
            SchematicContainer schematicContainer;
            SystemPreset projectPreset = null;
            uint presetID;

            if (_projectContainer != null)
            {
                projectPreset = _projectContainer.GetProjectPreset();
            }

            if (projectPreset == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->presetItemClearHandler: Cannot obtain project preset object. cannot save preset");
                return;
            }

            presetID = projectPreset.GetLastAppliedOfflinePreset();

            // CLEAR PRESET DATA OF THE LAST APPLIED PRESET
            if (_componentList != null && _componentList.Count > 0 && _componentList[0] != null && _componentList[0] is SchematicContainer)
            {
                schematicContainer = (SchematicContainer)_componentList[0];
                schematicContainer.ClearPresetData(presetID);
            }

            if (_projectContainer != null)
            {
                _projectContainer.InvokePresetRefreshRequestCallback();
            }
            hidePopupMenu();
        }

        /// <summary>
        /// Removes every third-party control and lets the project recheck availability. Both steps
        /// are skipped when no project container is set, but the menu is still hidden.
        /// </summary>
        private void rdPartyItemClearHandler(object sender, RoutedEventArgs e)
        {
            if (_projectContainer != null)
            {
                Remove3rdPartyControlConfig();
                _projectContainer.Check3rdPartyControlAvailable();
            }
            hidePopupMenu();
        }

        /// <summary>
        /// Creates a new preset: takes the next free ID, prompts until the name passes the
        /// project's uniqueness check, registers the preset, then stores the current schematic
        /// values in it.
        /// </summary>
        private void newPresetItemClickHandler(object sender, RoutedEventArgs e)
        {
            SchematicContainer schematicContainer;
            SystemPreset projectPreset = null;
            uint presetID;
            string presetName;
            string errorMsg = null;

            if (_projectContainer != null)
            {
                projectPreset = _projectContainer.GetProjectPreset();
            }

            if (projectPreset == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->newPresetItemClickHandler: Cannot obtain project preset object. cannot save preset");
                return;
            }

            presetID = projectPreset.GetNextPresetID();
            presetName = null;
            // presetName starts null, so the first pass prompts without a warning; later passes
            // first warn that the name was not unique.
            while (!projectPreset.CheckPresetName(presetName))
            {
                if (presetName != null)
                {
                    EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_UNIQUE_NAME_WARNING));
                }
                // The suggested text is "Preset N" with N one past the ID; for example, next ID 3
                // suggests "Preset 4".
                presetName = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.STRID_NAMING_PRESET_PROMPT), EvlerioLiteral.GetString(EvlerioLiteralID.STRID_NAMING_PRESET_TITLE), String.Format("Preset {0}", presetID + 1));
                // An answer failing CheckValidName (bounds 0 and 32) shows the error and loops
                // again. An answer that passes but is null or empty ends the method without adding
                // a preset.
                if (!EvlerioUtility.CheckValidName(presetName, 0, 32, ref errorMsg))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(errorMsg);
                    presetName = null;
                }
                else if (presetName == null || presetName == "")
                {
                    return;
                }
            }

            // The preset is registered before its data is saved, so SetPresetData targets an
            // existing ID.
            projectPreset.AddSystemPreset(presetID, presetName, true);

            // SAVE CURRENT VALUES INTO NEW PRESET
            if (_componentList != null && _componentList[0] != null && _componentList[0] is SchematicContainer)
            {
                schematicContainer = (SchematicContainer)_componentList[0];
                schematicContainer.SetPresetData(presetID);
            }
            hidePopupMenu();
        }

        /// <summary>
        /// Turns a label change inside the schematic into an update of the device point facing the
        /// opposite way. A schematic input maps to a device output and vice versa, with the same
        /// target type and index.
        /// </summary>
        private void schematic_IOLabelChangedHandler(object sender, EvlerioIOEditingEventArgs e)
        {
            if (e != null && e._ioObject != null)
            {
                EvlerioIO ioObj = e._ioObject;
                IOINOUT oppPointINOUT;
                if (ioObj._inout == IOINOUT.IN)
                {
                    oppPointINOUT = IOINOUT.OUT;
                }
                else
                {
                    oppPointINOUT = IOINOUT.IN;
                }
                updateIOLabel(ioObj, oppPointINOUT, e._targetPointType, e._targetPointIndex);
            }
        }

        /// <summary>
        /// The base update runs first and its result is returned. Then, unless the object is
        /// read-only, a new object name that passes CheckValidName (bounds 1 and 32) is copied onto
        /// the schematic, so the schematic keeps the device's name.
        /// </summary>
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            EvlerioPropertyType propertyType;
            bool retVal;
            string propertyValue = null;
            string errMsg = null;

            retVal = base.UpdatePropertyAtributes(propertyData);
            // Read-only objects return true even when the base update reported failure.
            if (_readOnly)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "NeutrinodeviceContainer->UpdatePropertyAtributes: Cannot update ReadOnly object. Update Aborted");
                return true;
            }

            propertyType = propertyData.GetPropertyType();
            switch (propertyType)
            {
                case EvlerioPropertyType.OBJECT_NAME:
                    if (_componentList != null && _componentList.Count > 0 && _componentList[0] != null)
                    {
                        propertyData.GetPropertyData(ref propertyValue);
                        if (EvlerioUtility.CheckValidName(propertyValue, 1, 32, ref errMsg))
                        {
                            ((EvlerioComponent)_componentList[0]).SetName(propertyValue);
                        }
                    }
                    break;
            }
            return retVal;
        }
    }
}
