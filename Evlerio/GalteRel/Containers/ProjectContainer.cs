/*
 * Models a whole project as the top-level container: it reads and writes the project's XML file,
 * holds the device components placed in it and a project-wide preset set, and passes operations on
 * to those device components. Loading runs LoadProjectXML → LoadXML (base content, then device
 * elements by tag, then presets), and LoadXMLAttribute picks up the key, description and note.
 * Saving runs SaveProjectXML → UpdateXML → UpdateXMLAttributes into a temporary file that is then
 * moved over the real one. GoOnline checks mapping and device state, compiles device data, asks
 * the user about profile changes, synchronizes each device and hooks DeviceReady so
 * netThread_DeviceReadyHandler can refresh the mute-all flags and raise AllDevicesReady; GoOffline
 * unhooks it. Preset events from the SystemPreset are relayed through this container's own events
 * once Initialize has subscribed to them.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Shapes;
using System.Xml.XPath;

using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.GalteRel.Controls;
using Evlerio.GalteRel.DSPs;
using Evlerio.GalteRel.Systems;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Containers {
    public class ProjectContainer : EvlerioBaseContainer {
        /// <summary>
        /// XML element names that LoadXML scans, in this order, for child components. Each matching
        /// element becomes a component through ComponentFactory. An element whose tag is missing
        /// from this list is not loaded by that loop, even if it is present in the file.
        /// </summary>
        private static string[] _deviceTypeList = { "NEUTRINO_DEVICE", "NEUPANEL_PC_DEVICE", "NEUPANEL_TOUCH_DEVICE", "SOLARO_CONTROL_DEVICE", "NEUPANEL_MINI_DEVICE", "NEUTRINO_SITE_MASTER_DEVICE", "NEUCONSOLE_CUSTOM_PAGES"};
        /// <summary>
        /// Element name of the project node. LoadProjectXML looks it up under EVLERIO, and
        /// UpdateXML writes it as the opening and closing tag.
        /// </summary>
        public const string XML_CONTAINER_NODE = "PROJECT";
        /// <summary>
        /// Attribute names on the project node for the key, description and note. LoadXMLAttribute
        /// reads them, and UpdateXMLAttributes writes each one only when its value is non-empty.
        /// </summary>
        public const string XML_PROJECT_KEY = "KEY";
        private const string XML_PROJECT_DESC = "DESC";
        private const string XML_PROJECT_NOTE = "NOTE";
        /// <summary>
        /// Element and attribute names for the separate project.conf file written by
        /// GenerateProjectConfigFile. XML_CONF_PROJECT has the same text as XML_CONTAINER_NODE but
        /// is a separate constant.
        /// </summary>
        private const string XML_CONF_PROJECT = "PROJECT";
        private const string XML_CONF_NAME = "NAME";
        private const string XML_CONF_DEVICE = "DEVICE";
        private const string XML_CONF_ID = "ID";

        /// <summary>
        /// Events and delegates
        /// </summary>
        public event ObjectSelectedEventHandler PresetModified;
        /// <summary>
        /// PresetApplied relays the SystemPreset's PresetApplied unchanged. PresetModified,
        /// declared above, relays its PresetModified and also marks the container modified.
        /// </summary>
        public event ObjectSelectedEventHandler PresetApplied;
        /// <summary>
        /// Raised only through InvokePresetRefreshRequestCallback; nothing inside this class raises
        /// it on its own.
        /// </summary>
        public event ObjectSelectedEventHandler PresetRefreshRequest;
        /// <summary>
        /// Raised by netThread_DeviceReadyHandler once every non-skipped mapped device reports
        /// ready. GoOffline also raises it, with no condition.
        /// </summary>
        public event ObjectSelectedEventHandler AllDevicesReady;

        /// <summary>
        /// Size choices, index-aligned with _allowedW and _allowedH. For example, entry 2, "4500 x
        /// 3000", matches _allowedW[2] = 4500 and _allowedH[2] = 3000.
        /// </summary>
        private string[] _allowWHString = { "1500 x 1000", "3000 x 2000", "4500 x 3000" };
        private uint[] _allowedW = { 1500, 3000, 4500 };
        private uint[] _allowedH = { 1000, 2000, 3000 };

        /// <summary>
        /// Created together with the object, so LoadXML and UpdateXML call it directly, while
        /// several other members still test it for null.
        /// </summary>
        private SystemPreset _projectPresets = new SystemPreset();

        /// <summary>
        /// Recomputed from scratch on each DeviceReady event. Mute-all is set when at least one
        /// mute-capable device is unmuted, and unmute-all when at least one is muted. Both start
        /// false until a device reports ready.
        /// </summary>
        private bool _muteAllAvailable = false, _unmuteAllAvailable = false;
        /// <summary>
        /// Project key. It is read from the KEY attribute and written back only when non-empty;
        /// null or empty means no key is set.
        /// </summary>
        private string _password = null;
        /// <summary>
        /// If the description is empty, Initialize fills it with a copy of the object name. The
        /// note has no such fallback.
        /// </summary>
        private string _description = null, _note = null;

        public ProjectContainer()
            : base() {
            // Stores this object as its own project container reference.
            _projectContainer = this;

            // Tree-item type names that are accepted as drops onto the project. No device drop
            // list is set on the next line.
            _supportedComponentDropType = new string[] { 
                                                "EvlerioSystemDeviceTreeItem","EvlerioNeutrinoDeviceTreeItem","EvlerioNuepanelMiniDeviceTreeItem","EvlerioNuepanelTouchDeviceTreeItem",
                                                "EvlerioNuepanelMiniDeviceTreeItem","EvlerioNeuConsoleCustomPageTreeItem"
            };
            _supportedDeviceDropType = null;

            _allowedWidthHeightString = _allowWHString;

            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;

            // Defaults to the largest size: with the arrays above, width 4500 and height 3000,
            // both at index 2. The Count checks prevent indexing past a shorter array.
            if (_allowedWidth != null && _allowedWidth.Count() >= 3) {
                _container_width = _allowedWidth[2];
            }
            if (_allowedHeight != null && _allowedHeight.Count() >= 3) {
                _container_height = _allowedHeight[2];
            }
        }

        public override bool Initialize(EvlerioBaseContainer container,
                                        EvlerioUniqueObjectID16bits idChecker,
                                        EvlerioUniqueObjectName nameChecker,
                                        EvlerioUniqueObjectID32bits linkChecker)
        {
            // A failed base initialization stops here with false, so the preset handlers are
            // attached only to a container that initialized successfully.
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker)) return false;

            // Each call to Initialize adds one more subscription of each handler. The preset
            // events are therefore relayed only after Initialize has run.
            if (_projectPresets != null) {
                _projectPresets.PresetModified += new ObjectSelectedEventHandler(projectPresetModifiedHandler);
                _projectPresets.PresetApplied += new ObjectSelectedEventHandler(projectPresetAppliedHandler);
            }

            // GetAttribute yields "" for a missing DESC, so the empty check covers both loaded and
            // new projects. string.Copy needs _name to be non-null here.
            if (_description == null || _description == "") {
                _description = string.Copy(_name);
            }

            return true;
        }

        /// <summary>
        /// Loads a project file in stages: existence check, console-version validation, OEM check,
        /// version comparison with backup, and finally parsing of the first PROJECT node. Each
        /// failed check returns early, leaving the container unchanged apart from _filename.
        /// </summary>
        public void LoadProjectXML(string filename) {
            XPathDocument xml = null;
            XPathNavigator ncl=null, item=null;
            XPathNodeIterator xpni=null;
            string err_msg;

            // A missing file or empty name is only logged, not shown to the user, and _filename
            // keeps its previous value.
            if (filename == null || filename == "" || !System.IO.File.Exists(filename)) {
                EvlerioLogger.Log(2, string.Format("ProjectContainer->LoadProjectXML: Project file \"{0}\" not found!", filename));
                return;
            }

            // Set before validation. Even a file that is rejected becomes the current filename,
            // and a later SaveProjectXML(null) would write to it.
            _filename = filename;

            try {
                // Files that fail the console-version validation are rejected. The warning names
                // the console application read from the file.
                if (!EvlerioXMLFile.ValidateEvlerioXMLNeuConsoleFile(_filename)) {
                    EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_FILE_NOT_CORRECT_NEUCONSOLE_VERSION), EvlerioXMLFile.RetrieveEvlerioXMLConsoleApplication(_filename)));
                    return;
                }

                // Users who are not super users may open only files whose OEM name is empty,
                // "Evlerio", or this installation's OEM name; any other OEM is refused.
                if (!EvlerioSystemSettings._superUser) {
                    string oemname = EvlerioXMLFile.RetrieveEvlerioXMLOEMName(_filename);
                    if (oemname != "" && oemname != "Evlerio" && oemname != EvlerioSystemSettings._oem_name) {
                        EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.L_FILE_NOT_ALLOWED));
                        return;
                    }
                }

                // A different application version does not block loading. The result of
                // CheckDeviceVersion picks which of the two messages is shown, and in both cases
                // BackupFileVersion is called with the file's version before parsing.
                string xml_ver = EvlerioXMLFile.RetrieveEvlerioXMLApplicationVersion(_filename);
                if (xml_ver != null && xml_ver != "" && xml_ver != EvlerioSystemSettings._system_version) {
                    if (EvlerioUtility.CheckDeviceVersion(EvlerioSystemSettings._system_version, xml_ver)) {
                        EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_FILE_AUTO_UPDATE), xml_ver));
                    }
                    else {
                        EvlerioWindowsUtility.ShowInfoMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_FILE_NEW_VERSION), xml_ver, EvlerioSystemSettings._system_version));
                    }
                    EvlerioUtility.BackupFileVersion(_filename, xml_ver);
                }

                // XPathDocument parses the whole file up front, so malformed XML ends in the catch
                // below, before any content is loaded.
                xml = new XPathDocument(_filename);
                ncl = xml.CreateNavigator();

                // Only the first PROJECT node under EVLERIO is loaded. Any more PROJECT nodes are
                // ignored.
                xpni = ncl.Select("EVLERIO/" + XML_CONTAINER_NODE);
                // Clone gives LoadXML its own navigator, so moving it cannot disturb the iterator.
                if (xpni.MoveNext()) {
                    item = xpni.Current.Clone();
                    LoadXML(item);
                }

                // The project name comes from the file name and overrides any name read during
                // LoadXML. For example, "Hall A.pjxml" gives "Hall A". It is set only if nothing
                // above threw.
                _name = System.IO.Path.GetFileNameWithoutExtension(_filename);
            }
            catch (Exception e) {
                // Any load failure, including XML parse errors and exceptions from nested
                // component loaders, is both logged and shown with its message. Whatever was
                // loaded before the failure stays in place.
                if (e != null) {
                    err_msg = e.Message;
                }
                else {
                    err_msg = "Null Exception e";
                }
                EvlerioLogger.Log(2, string.Format("ProjectContainer->LoadProjectXML: Load Error {0}", err_msg));
                EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_LOAD_PROJECT_FILE_ERROR), err_msg));
            }
        }

        /// <summary>
        /// Returns true only after the new content has been written to a temporary file and moved
        /// onto the target. A non-null argument replaces the current filename; with no usable
        /// filename, a save dialog asks for one.
        /// </summary>
        public bool SaveProjectXML(string filename) {
            string filename_temp, err_msg;
            System.IO.FileStream xmlFile;
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            // An empty string still replaces _filename and then opens the dialog below.
            if (filename != null) {
                _filename = filename;
            }
            if (_filename == null || _filename == "") {
                dlg.DefaultExt = ".pjxml";
                dlg.InitialDirectory = EvlerioSystemSettings._user_data_directory;
                dlg.Filter = "Project File (.pjxml)|*.pjxml";
                // ShowDialog returns bool? and is cast to bool. Cancelling sets _filename to null,
                // so the next check fails and nothing is written.
                if ((bool)dlg.ShowDialog()) {
                    _filename = dlg.FileName;
                }
                else {
                    _filename = null;
                }
            }

            if (_filename == null || _filename == "") {
                EvlerioLogger.Log(2, string.Format("ProjectContainer->SaveProjectXML: Project file \"{0}\" is empty. Project NOT saved!", _filename));
                return false;
            }

            // The name is updated from the file name before writing. For example, "Show.pjxml"
            // gives "Show", and the content goes first to "Show.pjxml_temp" in the same folder.
            _name = System.IO.Path.GetFileNameWithoutExtension(_filename);
            filename_temp = _filename + "_temp";
            try {
                // FileMode.Create truncates any temp file left from an earlier attempt.
                xmlFile = System.IO.File.Open(filename_temp, System.IO.FileMode.Create);

                // The header, the project node and the footer must be written in this order.
                // UpdateXML runs with fullPreset true and fullControl false.
                EvlerioXMLFile.WriteXMLHeader(xmlFile, EvlerioXMLType.PROJECT_XML);
                UpdateXML(xmlFile, true, false);
                EvlerioXMLFile.WriteXMLFooter(xmlFile);

                xmlFile.Close();

                // The save aborts with an error box naming the temp file if BackupFile reports
                // failure or the temp file is missing. In that case the temp file stays on disk.
                if (!EvlerioUtility.BackupFile(_filename) || !System.IO.File.Exists(filename_temp)) {
                    err_msg = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_SAVE_PROJECT_FILE_ERROR), filename_temp);
                    EvlerioWindowsUtility.ShowErrorMessageBox(err_msg);
                    return false;
                }

                // File.Move throws if a file already exists at the destination, so the move
                // succeeds only when nothing remains at _filename after the backup step.
                System.IO.File.Move(filename_temp, _filename);
            }
            catch (Exception e) {
                // Exceptions here are logged but not shown to the user. The caller learns of the
                // failure only through the false result.
                if (e != null) {
                    err_msg = e.Message;
                }
                else {
                    err_msg = "Null Exception e";
                }
                EvlerioLogger.Log(2, string.Format("ProjectContainer->LoSaveProjectXMLadProjectXML: Save Error {0}", err_msg));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the base content first, then turns every child element whose tag is in
        /// _deviceTypeList into a component and adds it, then loads the presets. The component
        /// class is chosen from the object type stored in each element, not from its tag.
        /// </summary>
        public override void LoadXML(XPathNavigator nav) {
            XPathNavigator item = null;
            XPathNodeIterator nl = null;
            XPathNavigator sys_presetItem = null;
            XPathNodeIterator sys_presetNl = null;

            base.LoadXML(nav);

            //Load Device
            for (int i = 0; i < _deviceTypeList.Count(); i++) {
                nl = nav.Select("./" + _deviceTypeList[i]);
                while (nl.MoveNext()) {
                    item = nl.Current.Clone();
                    // The type number read from the element selects what ComponentFactory builds.
                    // The component loads its own data from the element before it is added to the
                    // list.
                    uint objtype = GetXMLObjectType(item);
                    EvlerioComponent component =(EvlerioComponent)ComponentFactory.CreateComponent(this, (EvlerioObjectType)objtype);
                    component.LoadXML(item);
                    addComponent(component);
                }
            }

            // Presets are read from the project node itself first, and then once more for each
            // PROJECT_PRESET child, all into the same SystemPreset.
            _projectPresets.LoadXML(nav);

            sys_presetNl = nav.Select("./PROJECT_PRESET");
            while (sys_presetNl.MoveNext()) {
                sys_presetItem = sys_presetNl.Current.Clone();
                _projectPresets.LoadXML(sys_presetItem);
            }
        }

        /// <summary>
        /// GetAttribute returns an empty string for a missing attribute, so after a load these
        /// three fields hold "" rather than null when absent.
        /// </summary>
        public override void LoadXMLAttribute(XPathNavigator nav) {
            base.LoadXMLAttribute(nav);

            _password = nav.GetAttribute(XML_PROJECT_KEY, string.Empty);
            _description = nav.GetAttribute(XML_PROJECT_DESC, string.Empty);
            _note = nav.GetAttribute(XML_PROJECT_NOTE, string.Empty);
        }

        /// <summary>
        /// The start tag is written without its closing '&gt;', so whatever base.UpdateXML writes
        /// first continues that start tag.
        /// </summary>
        public override void UpdateXML(System.IO.FileStream fs, bool fullPreset, bool fullControl) {
            string tag = string.Format("<{0}", XML_CONTAINER_NODE);

            EvlerioUtility.FileAddText(fs, tag);

            base.UpdateXML(fs, fullPreset, fullControl);

            // Presets are written after the base content and inside the PROJECT element, matching
            // LoadXML, which reads them after the components.
            _projectPresets.UpdateXML(fs, fullPreset, fullControl);

            tag = string.Format("</{0}>\n", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, tag);
        }

        /// <summary>
        /// Writes project.conf in the user system directory. It holds the project name and one
        /// DEVICE element per Neutrino container, carrying the mapped device ID in hex. Returns
        /// false only if writing throws.
        /// </summary>
        public bool GenerateProjectConfigFile() {
            System.IO.FileStream fs=null;
            string filename, err_msg;

            filename = EvlerioSystemSettings._user_system_directory + "project.conf";
            // The delete runs outside the try, so an exception here goes to the caller instead of
            // returning false.
            if (System.IO.File.Exists(filename)) {
                System.IO.File.Delete(filename);
            }

            try {
                fs = System.IO.File.Open(filename, System.IO.FileMode.Create);
                EvlerioUtility.FileAddText(fs, string.Format("{0}\n", "<?xml version=\"1.0\" encoding=\"utf-8\" ?>"));
                EvlerioUtility.FileAddText(fs, string.Format("<EVLERIO>\n<{0} {1}=\"{2}\">\n", XML_CONF_PROJECT, XML_CONF_NAME, _name));

                ulong[] devlist = GetProjectNeutrinoDeviceList();
                if (devlist != null && devlist.Length > 0) {
                    for (int i = 0; i < devlist.Length; i++) {
                        // X12 pads to twelve uppercase hex digits. For example, ID 0xABC is
                        // written as 0x000000000ABC, and an unmapped device appears as
                        // 0x000000000000 because the list holds 0 for it.
                        EvlerioUtility.FileAddText(fs, string.Format("    <{0} {1}=\"0x{2:X12}\"></{0}>\n", XML_CONF_DEVICE, XML_CONF_ID, devlist[i]));
                    }
                }

                EvlerioUtility.FileAddText(fs, string.Format("</{0}>\n</EVLERIO>", XML_CONF_PROJECT));

                fs.Close();
            }
            catch (Exception e) {
                if (e != null) {
                    err_msg = e.Message;
                }
                else {
                    err_msg = "Null Exception e";
                }
                EvlerioLogger.Log(2, string.Format("ProjectContainer->GenerateProjectConfigFile: Save Error {0}", err_msg));
                // The stream is closed on failure too, so the file is not left open.
                if (fs != null) fs.Close();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends the key, description and note after the base attributes, each only when
        /// non-empty. Each value is escaped with SecurityElement.Escape. buffer starts as null, and
        /// += on null behaves like appending to "", so if all three are empty, buffer is still null
        /// when passed on.
        /// </summary>
        public override void UpdateXMLAttributes(System.IO.FileStream fs) {
            string buffer = null;

            base.UpdateXMLAttributes(fs);

            if (_password != null && _password != "") {
                // Values are XML-escaped and written between quotes.
                buffer += string.Format(" {0}=\"{1}\"", XML_PROJECT_KEY, System.Security.SecurityElement.Escape(_password));
            }
            if (_description != null && _description != "") {
                buffer += string.Format(" {0}=\"{1}\"", XML_PROJECT_DESC, System.Security.SecurityElement.Escape(_description));
            }
            if (_note != null && _note != "") {
                buffer += string.Format(" {0}=\"{1}\"", XML_PROJECT_NOTE, System.Security.SecurityElement.Escape(_note));
            }

            EvlerioUtility.FileAddText(fs, buffer);
        }

        public override void PrintBOM(System.IO.FileStream fs) {
            // An empty or null component list writes nothing.
            if (_componentList == null || _componentList.Count <= 0) return;

            foreach (EvlerioComponent component in _componentList) {
                // Only device containers and the two system component types add to the bill of
                // materials; every other component is skipped.
                if (component is DeviceContainer || component is SystemComponent || component is SystemAtlasComponent) {
                    component.PrintBOM(fs);
                }
            }
        }

        protected override bool allowComponentAdd(EvlerioComponent comp, ref string message) {
            // Adds two rules to the base check: the component's type must have a library
            // definition, and limited-instance types may not go beyond their limit.
            if (!base.allowComponentAdd(comp, ref message)) return false;

            EvlerioObjectType xot = comp.GetEvlerioObjectType();
            ComponentDefinition cDef = ComponentLibraryManager.GetComponentDefinition((uint)xot);

            if (cDef == null) {
                message = EvlerioLiteral.GetString(EvlerioLiteralID.L_FAILED_CREATE_STRING);
                return false;
            }

            // When the project has no components yet, the limit check is skipped, so the first
            // component of any defined type is allowed here.
            if (_componentList != null && _componentList.Count > 0) {
                //check no more than max instance
                if (cDef.GetIsLimitedInstanceObject()) {
                    // maxInstance counts down once per existing component of the same type, and
                    // reaching zero means the limit is already used up. For example, with limit 2
                    // and two existing components it goes 2→1→0 and the add is rejected; with one
                    // existing component it goes 2→1 and the add is allowed.
                    uint maxInstance = cDef.GetLimitedObjectCount();
                    foreach (EvlerioComponent existComp in _componentList) {
                        if (existComp != null && existComp.GetEvlerioObjectType() == xot) {
                            if (--maxInstance == 0) {
                                message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_TOO_MANY_OBJECTS), cDef.GetLimitedObjectCount(), cDef.GetDescription());
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Outside editing mode, every Neutrino container must be mapped, and its device must be
        /// online or flagged skip-online; otherwise nothing is applied and one warning lists every
        /// problem. The preset is then sent to each mapped device that is not skipped. In editing
        /// mode, each Neutrino container applies the preset offline instead.
        /// </summary>
        public bool ApplyPresetToAllDevices(uint presetID) {
            string name;
            bool success = true;
            string allError = null;

            if (!_editing) {
                //check online
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj is NeutrinoDeviceContainer) {
                        name = compObj.GetObjectName();
                        EvlerioDevice thisDevice = ((NeutrinoDeviceContainer)compObj).GetMappedDevice();
                        if (thisDevice != null) {
                            // A device that is offline but flagged skip-online, a flag GoOnline
                            // sets when the user chooses to skip it, does not block the apply.
                            if (!thisDevice.IsOnline() && !((NeutrinoDeviceContainer)compObj).IsSkipOnline()) {
                                allError += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_NOT_ONLINE), name);
                                success = false;
                            }
                        }
                        else {
                            // An unmapped container fails the check even if it is flagged
                            // skip-online.
                            allError += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_NOT_MAPPED), name);
                            success = false;
                        }
                    }
                }

                if (!success) {
                    EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.L_LOAD_PRESET_FAILED) +
                                                allError +
                                                EvlerioLiteral.GetString(EvlerioLiteralID.L_CHECK_CONNECTION));
                    return false;
                }

                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj is NeutrinoDeviceContainer && !((NeutrinoDeviceContainer)compObj).IsSkipOnline()) {
                        name = compObj.GetObjectName();
                        EvlerioDevice thisDevice = ((NeutrinoDeviceContainer)compObj).GetMappedDevice();
                        if (thisDevice != null) {
                            // The preset ID is narrowed to ushort, so only its low 16 bits are
                            // sent. For example, 65537 becomes 1.
                            thisDevice.ApplyPreset((ushort)presetID);
                        }
                    }
                }
            }
            else {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj is NeutrinoDeviceContainer) {
                        ((NeutrinoDeviceContainer)compObj).ApplyOfflinePreset(presetID);
                    }
                }
            }

            // In editing mode this returns true without checking any per-device outcome.
            return true;
        }

        public void CopyPresetFromOtherForAllDevice(uint fromPresetID, uint toPresetID) {
            // Does nothing outside editing mode. While editing, each Neutrino container copies
            // fromPresetID into toPresetID.
            if (_editing) {
                //copy preset if editing
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj is NeutrinoDeviceContainer) {
                        ((NeutrinoDeviceContainer)compObj).CopyPresetFromOther(fromPresetID, toPresetID);
                    }
                }
            }
        }

        /// <summary>
        /// Stops at the first Neutrino container whose compile fails, leaving later ones
        /// uncompiled. A null or empty list returns false, but a list with no Neutrino containers
        /// returns true.
        /// </summary>
        public bool CompileNeutrinoDevice() {
            if (_componentList != null && _componentList.Count > 0) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj is NeutrinoDeviceContainer) {
                        if (!((NeutrinoDeviceContainer)compObj).CompileDeviceData()) {
                            return false;
                        }
                    }
                }
            }
            else {
                return false;
            }

            return true;
        }

        public uint GetLastAppliedOfflinePreset() {
            // Falls back to X_CURRENT_PRESET_ID when there is no preset object.
            if (_projectPresets != null) return _projectPresets.GetLastAppliedOfflinePreset();
            return EvlerioConstant.X_CURRENT_PRESET_ID;
        }

        /// <summary>
        /// Linear search by component ID. The first match is returned, so a later component with
        /// the same ID is never reached.
        /// </summary>
        public EvlerioComponent GetProjectComponent(ushort objectID) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == objectID) return compObj;
                }
            }
            return null;
        }

        public string GetProjectDeviceName(ushort objectID) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == objectID) return compObj.GetObjectName();
                }
            }
            return null;
        }

        /// <summary>
        /// Only a Neutrino container with the matching ID answers. A component of another kind with
        /// that ID is passed over and the search continues.
        /// </summary>
        public string GetProjectDeviceModuleName(ushort deviceID, ushort modID) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        return ((NeutrinoDeviceContainer)compObj).GetDeviceModuleName(modID);
                    }
                }
            }
            return null;
        }

        public DSPParameterDefinition GetProjectDeviceModuleParameter(ushort deviceID, ushort modID, ushort paramID) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        return ((NeutrinoDeviceContainer)compObj).GetDeviceModuleParameter(modID, paramID);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This and the 3rd-party methods that follow share one pattern: find the first Neutrino
        /// container with the given component ID and delegate to it. That first match decides the
        /// result, and no later container is tried even if the call fails.
        /// </summary>
        public DSP3rdPartyControl Get3rdPartyControlConfig(ushort deviceID, string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        return ((NeutrinoDeviceContainer)compObj).Get3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
                    }
                }
            }
            return null;
        }

        public DSP3rdPartyControl Get3rdPartyControlConfig(ushort deviceID, EvlerioDSPControlID controlID) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        return ((NeutrinoDeviceContainer)compObj).Get3rdPartyControlConfig(controlID);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// When the container reports a successful change, invokeObjectModifiedCallback marks the
        /// project modified. On failure, or when the device is not found, nothing is signalled and
        /// false is returned.
        /// </summary>
        public bool Add3rdPartyControlConfig(ushort deviceID, string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID, DSP3rdPartyControl dataItem) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        if (((NeutrinoDeviceContainer)compObj).Add3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem)) {
                            invokeObjectModifiedCallback();
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        public bool Add3rdPartyControlConfig(ushort deviceID, EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        if (((NeutrinoDeviceContainer)compObj).Add3rdPartyControlConfig(controlID, dataItem)) {
                            invokeObjectModifiedCallback();
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        public bool Remove3rdPartyControlConfig(ushort deviceID, string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID, DSP3rdPartyControl dataItem) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        if (((NeutrinoDeviceContainer)compObj).Remove3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem)) {
                            invokeObjectModifiedCallback();
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        public bool Remove3rdPartyControlConfig(ushort deviceID, EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        if (((NeutrinoDeviceContainer)compObj).Remove3rdPartyControlConfig(controlID, dataItem)) {
                            invokeObjectModifiedCallback();
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Calls the container's parameterless removal for the device with this ID.
        /// </summary>
        public bool Remove3rdPartyControlConfig(ushort deviceID) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        if (((NeutrinoDeviceContainer)compObj).Remove3rdPartyControlConfig()) {
                            invokeObjectModifiedCallback();
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Calls the container's removal with moduleID for the device with this ID.
        /// </summary>
        public bool Remove3rdPartyControlConfig(ushort deviceID, ushort moduleID) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        if (((NeutrinoDeviceContainer)compObj).Remove3rdPartyControlConfig(moduleID)) {
                            invokeObjectModifiedCallback();
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the device by asking each Neutrino container whether it contains the given DSP
        /// module, not by device ID, and then calls the moduleID removal on the first one that
        /// does.
        /// </summary>
        public bool Remove3rdPartyControlConfig(DSPComponent dspModule, ushort moduleID) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj is NeutrinoDeviceContainer && ((NeutrinoDeviceContainer)compObj).ContainsDSPModule(dspModule, moduleID)) {
                        if (((NeutrinoDeviceContainer)compObj).Remove3rdPartyControlConfig(moduleID)) {
                            invokeObjectModifiedCallback();
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        public bool Replace3rdPartyControlConfig(ushort deviceID, string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID, DSP3rdPartyControl dataItem) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        if (((NeutrinoDeviceContainer)compObj).Replace3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem)) {
                            invokeObjectModifiedCallback();
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        public bool Replace3rdPartyControlConfig(ushort deviceID, EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        if (((NeutrinoDeviceContainer)compObj).Replace3rdPartyControlConfig(controlID, dataItem)) {
                            invokeObjectModifiedCallback();
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Renames entries from oldName to newName on the first Neutrino container with this ID,
        /// and marks the project modified if that succeeds.
        /// </summary>
        public bool Replace3rdPartyControlName(ushort deviceID, string oldName, string newName) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        if (((NeutrinoDeviceContainer)compObj).Replace3rdPartyControlName(oldName, newName)) {
                            invokeObjectModifiedCallback();
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns 0 both when no such device exists and when the device has no controls.
        /// </summary>
        public int GetNumberOf3rdPartyControl(ushort deviceID) {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectComponentID() == deviceID && compObj is NeutrinoDeviceContainer) {
                        return ((NeutrinoDeviceContainer)compObj).GetNumberOf3rdPartyControl();
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the component ID of the first component whose name matches exactly, compared
        /// case-sensitively. A null or empty name, or no match, gives 0, so 0 also serves as the
        /// not-found value.
        /// </summary>
        public ushort GetProjectDevicePermID(string deviceName) {
            if (_componentList != null && deviceName != null && deviceName != "") {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj.GetObjectName() == deviceName) {
                        return compObj.GetObjectComponentID();
                    }
                }
            }
            return 0;
        }

        public string[] GetProjectDeviceNameList() {
            // Returns null rather than an empty array when there is nothing to list.
            if (_componentList == null || _componentList.Count <= 0) return null;

            int count = 0;
            // Two passes: the first counts device containers to size the array exactly, the second
            // fills it in list order.
            foreach (EvlerioComponent compObj in _componentList) {
                if (compObj != null && compObj is DeviceContainer) {
                    count++;
                }
            }

            if (count <= 0) return null;

            string[] nameList = new string[count];

            count = 0;
            foreach (EvlerioComponent compObj in _componentList) {
                if (compObj != null && compObj is DeviceContainer) {
                    nameList[count++] = compObj.GetObjectName();
                }
            }

            return nameList;
        }

        /// <summary>
        /// Uses the same two-pass scheme over Neutrino containers only. Each slot holds the mapped
        /// device's ID, or 0 when the container is unmapped, so the array length equals the number
        /// of Neutrino containers.
        /// </summary>
        public ulong[] GetProjectNeutrinoDeviceList() {
            int count = 0;
            foreach (EvlerioComponent compObj in _componentList) {
                if (compObj != null && compObj is NeutrinoDeviceContainer) {
                    count++;
                }
            }

            if (count <= 0) return null;

            ulong[] idList = new ulong[count];

            count = 0;
            foreach (EvlerioComponent compObj in _componentList) {
                if (compObj != null && compObj is NeutrinoDeviceContainer) {
                    EvlerioDevice dev = ((NeutrinoDeviceContainer)compObj).GetMappedDevice();
                    if (dev != null) {
                        idList[count++] = dev.GetDeviceID();
                    }
                    else {
                        idList[count++] = 0x00;
                    }
                }
            }

            return idList;
        }

        /// <summary>
        /// Asks each Neutrino container to fetch data from its device. No skip or online check is
        /// made at this level.
        /// </summary>
        public void GetDataFromOnlineDevice() {
            foreach (EvlerioComponent compObj in _componentList) {
                if (compObj != null && compObj is NeutrinoDeviceContainer) {
                    ((NeutrinoDeviceContainer)compObj).GetDataFromOnlineDevice();
                }
            }
        }

        /// <summary>
        /// Each Neutrino container is compiled and then writes its default files into dir. The
        /// first failure in either step stops the loop and returns false.
        /// </summary>
        public bool GenerateDefaultDeviceFiles(string dir) {
            foreach (EvlerioComponent compObj in _componentList) {
                if (compObj != null && compObj is NeutrinoDeviceContainer) {
                    if (!((NeutrinoDeviceContainer)compObj).CompileDeviceData() || !((NeutrinoDeviceContainer)compObj).GenerateDefaultDeviceFiles(dir)) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Goes online in stages. It first checks that every device container is mapped and clears
        /// old skip flags, then checks each mapped device for being offline, locked or at a wrong
        /// version, and for name conflicts. After that it compiles device data, asks about profile
        /// changes and gets a final confirmation. Only then does it synchronize the devices that
        /// are not skipped and attach the DeviceReady handlers.
        /// </summary>
        public bool GoOnline() {
            string name;
            bool success = true;
            string err_msg = null,msg_info=null,skip_info=null;
            string ms;

            EvlerioDevice mapped_device = null;
            string[] device_list = null;

            bool compDevice = true;
            bool bCloudOn=true;
            string userResult;

            //check all devices are mapped
            foreach (EvlerioComponent compObj in _componentList) {
                if (compObj != null && compObj is DeviceContainer) {
                    name = compObj.GetObjectName();
                    // A mapped ID of 0 marks an unmapped device. The loop still visits every
                    // device, so the final message lists all of them.
                    if (((DeviceContainer)compObj).GetMappedDeviceID() == 0) {
                        //device not mapped
                        err_msg += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_NOT_MAPPED_DEVICE_LIST), name);
                        success = false;
                    }
                    ((DeviceContainer)compObj).SetSkipOnline(false);   //reset it as skip go online will affect load profile
                }
            }

            // Names of all known devices, fetched once and used below to find a name that two or
            // more devices report.
            device_list = EvlerioDeviceManager.GetDeviceNameList();

            //not online, check user wanna continue with unamapped device
            foreach (EvlerioComponent compObj in _componentList) {
                if (compObj != null && compObj is DeviceContainer) {
                    name = compObj.GetObjectName();
                    mapped_device = ((DeviceContainer)compObj).GetMappedDevice();
                    if (mapped_device != null) {
                        // An offline or locked device may be skipped if the user presses OK. The
                        // skip flag then keeps it out of the layout check, synchronization and
                        // later preset and mute calls. Cancel records an error instead.
                        if (!mapped_device.IsOnline()) {
                            ms = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_SKIP_LINE_MODULE), name);
                            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(ms))
                            {
                                err_msg += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_MAPPED_NOT_ONLINE), name);
                                success = false;
                            }
                            else
                            {
                                ((DeviceContainer)compObj).SetSkipOnline(true);

                                skip_info += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_MAPPED_NOT_ONLINE_SKIP), name, mapped_device.GetDeviceName());
                            }
                        }
                        else if(mapped_device.IsDeviceLocked())
                        {
                            ms = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_SKIP_LINE_MODULE_LOCKED), name);
                            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(ms))
                            {
                                err_msg += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_MAPPED_NOT_ONLINE_LOCKED), name);
                                success = false;
                            }
                            else
                            {
                                ((DeviceContainer)compObj).SetSkipOnline(true);

                                skip_info += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_MAPPED_NOT_ONLINE_SKIP), name, mapped_device.GetDeviceName());
                            }
                        }
                        else if(mapped_device.IsVersionError())
                        {
                            ms = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_VERSION_ERROR_PREVENT_GO_ONLNIE), name, mapped_device.GetExpectedFirmwareVersion());
                            EvlerioWindowsUtility.ShowErrorMessageBox(ms);
                            success = false;
                        }
                        else if (mapped_device.IsVersionWarning())
                        {
                            ms = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_VERSION_WARNING_PREVENT_GO_ONLNIE), name, mapped_device.GetExpectedFirmwareVersion());
                            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(ms))
                            {
                                err_msg += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_MAPPED_NOT_ONLINE_VER), name);
                                success = false;
                            }
                        }
                        else
                        {
                            // Lines for online devices are collected only while no error has been
                            // found. Once success is false it never returns to true, and the
                            // method later returns before msg_info is shown.
                            if (success)
                            {
                                msg_info += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_MAPPED_ONLINE), name, mapped_device.GetDeviceName());
                            }
                        }
                    }
                    else {
                        err_msg += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_MAPPED_CONSOLE_NAME), name);
                        success = false;
                    }

                    //check duplicate console name
                    EvlerioDevice dev = EvlerioDeviceManager.GetDevice(name);
                    // A registered device that already uses this container's name must be the
                    // mapped device itself; any other device under that name is reported as a
                    // conflict.
                    if (dev != null)
                    {
                        if (dev != mapped_device)
                        {
                            err_msg += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_MAPPED_CONFLICT_NAME), name);
                            success = false;
                        }
                    }

                    if (device_list != null)
                    {
                        int cnt = 0;

                        // Counts how often the name appears among all device names. For example,
                        // {"Hall", "Hall", "Lobby"} gives cnt 2 for "Hall", which is reported as a
                        // duplicate.
                        for (int yy = 0; yy < device_list.Count(); yy++)
                        {
                            if (device_list[yy] == name)
                            {
                                cnt++;
                            }
                        }

                        if (cnt >= 2)
                        {
                            err_msg += string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_MAPPED_DUPLICATE_NAME), name);
                            success = false;
                        }
                    }
                }
            }

            // All problems found above are shown together in one box, and nothing has been sent to
            // any device yet.
            if (!success) {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.L_GO_ONLINE_ERROR_HEADER) +
                                            err_msg +
                                            EvlerioLiteral.GetString(EvlerioLiteralID.L_GO_ONLINE_ERROR_FOOTER));
                return false;
            }

            //check relevant file is up to date
            foreach (EvlerioComponent compObj in _componentList)
            {
                // Every Neutrino container is compiled, including skipped ones, and a compile
                // failure returns false here without a message. compDevice turns false at the
                // first non-skipped container whose layout check fails, and after that the check
                // is not called again. compDevice is also passed to that check by ref.
                if (compObj != null && compObj is DeviceContainer && compObj is NeutrinoDeviceContainer)
                {
                    if (!((DeviceContainer)compObj).CompileDeviceData())
                    {
                        return false;
                    }

                    if (compDevice && !((DeviceContainer)compObj).IsSkipOnline() && !((NeutrinoDeviceContainer)compObj).CheckDeviceSchematicLayoutSynchronized(ref compDevice))
                    {
                        compDevice = false;
                    }
                }
            }

            //non neutrino
            foreach (EvlerioComponent compObj in _componentList)
            {
                // All other device containers are compiled after the Neutrino ones, with the same
                // stop at the first failure.
                if (compObj != null && compObj is DeviceContainer && !(compObj is NeutrinoDeviceContainer))
                {
                    if (!((DeviceContainer)compObj).CompileDeviceData())
                    {
                        return false;
                    }
                }
            }

            // While compDevice is still true, a Yes/No/Cancel box decides bCloudOn: Yes sets it
            // and adds the note, No clears it, and Cancel or any other answer aborts. Otherwise
            // bCloudOn stays true and the note is added without asking.
            if (compDevice)
            {
                userResult = EvlerioWindowsUtility.ShowYesNoCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.L_ASK_PROFILE_CHANGE));
                switch (userResult)
                {
                        case "Cancel":
                            {
                                return false;
                            }
                        case "Yes":
                            {
                                bCloudOn = true;
                                msg_info += EvlerioLiteral.GetString(EvlerioLiteralID.L_PROFILE_CHANGE_ENABLED);
                                break;
                            }
                        case "No":
                            {
                                bCloudOn = false;
                                break;
                            }
                        default:
                            {
                                return false;
                            }
                }
            }
            else
            {
                msg_info += EvlerioLiteral.GetString(EvlerioLiteralID.L_PROFILE_CHANGE_ENABLED);
            }


            // The final confirmation shows the collected online and skipped lines. Cancelling
            // returns before any device is touched.
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.L_ONLINE_CHANGES)+msg_info+"\n\n"+skip_info+EvlerioLiteral.GetString(EvlerioLiteralID.L_GO_ONLINE_QUESTION)))
            {
                return false;
            }

            // The online last-applied preset is reset to X_CURRENT_PRESET_ID before synchronizing.
            if (_projectPresets != null) {
                _projectPresets.SetLastAppliedOnlinePreset(EvlerioConstant.X_CURRENT_PRESET_ID);
            }

            //train online
            foreach (EvlerioComponent compObj in _componentList) {
                if (compObj != null && compObj is DeviceContainer) {
                    if (!((DeviceContainer)compObj).IsSkipOnline()) {
                        // bCloudOn is passed to each synchronization. A failure stops the loop,
                        // leaving earlier devices synchronized and no DeviceReady handler
                        // attached.
                        if (!((DeviceContainer)compObj).SynchronizeProjectToDevice(bCloudOn)) {
                            return false;
                        }
                    }
                }
            }

            foreach (EvlerioComponent compObj in _componentList)
            {
                if (compObj != null && compObj is DeviceContainer)
                {
                    mapped_device = ((DeviceContainer)compObj).GetMappedDevice();
                    if (mapped_device != null)
                    {
                        // Handlers are attached only after every synchronization has succeeded.
                        // Each successful GoOnline adds one subscription per mapped device.
                        mapped_device.DeviceReady += new StatusChangedEventHandler(netThread_DeviceReadyHandler);
                    }
                }
            }

            return true;
        }

        public bool GoOffline() {
            //remove online flag
            foreach (EvlerioComponent compObj in _componentList) {
                if (compObj != null && compObj is DeviceContainer) {
                    ((DeviceContainer)compObj).SetSkipOnline(false);

                    EvlerioDevice device = ((DeviceContainer)compObj).GetMappedDevice();
                    if (device != null)
                    {
                        // A new delegate for the same method and target compares equal, so -=
                        // removes one earlier subscription.
                        device.DeviceReady -= new StatusChangedEventHandler(netThread_DeviceReadyHandler);
                    }
                }
            }

            //reset Unmute All button
            invokeAllDevicesReadyCallback();

            return true;
        }

        public bool MuteAllAvailable()
        {
            // Reflects the state computed at the last DeviceReady event.
            return _muteAllAvailable;
        }//check allow mute all btn

        /// <summary>
        /// Mutes the device of each non-skipped Neutrino container. MuteAllAvailable is not
        /// consulted here.
        /// </summary>
        public void MuteAllOnlineDevice()
        {
            if (_componentList != null)
            {
                foreach (EvlerioComponent compObj in _componentList)
                {
                    if (compObj != null && compObj is NeutrinoDeviceContainer && !((NeutrinoDeviceContainer)compObj).IsSkipOnline())
                    {
                        ((NeutrinoDeviceContainer)compObj).MuteOnlineDevice();
                    }
                }
            }
        }

        public void ResetLastRecallPresetToAllDevices()
        {
            // Works only outside editing mode. It sets X_CURRENT_PRESET_ID as the last recalled
            // preset on each mapped device of a non-skipped Neutrino container.
            if (!_editing)
            {
                foreach (EvlerioComponent compObj in _componentList)
                {
                    if (compObj != null && compObj is NeutrinoDeviceContainer && !((NeutrinoDeviceContainer)compObj).IsSkipOnline())
                    {
                        EvlerioDevice dev = ((DeviceContainer)compObj).GetMappedDevice();
                        if (dev != null)
                        {
                            dev.SetDeviceLastRecalledPreset(EvlerioConstant.X_CURRENT_PRESET_ID);
                        }
                    }
                }
            }
        }


        //preset
        public void RemovePresetForAllDevices(uint presetID) {
            // Works only in editing mode; outside it the call is ignored.
            if (_editing) {
                //remove preset if editing
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj is NeutrinoDeviceContainer) {
                        ((NeutrinoDeviceContainer)compObj).RemovePreset(presetID);
                    }
                }
            }
        }
        public void UpdatePresetForAllDevices(uint presetID) {
            // While editing, tells each Neutrino container to update its offline data for
            // presetID; outside editing the call is ignored.
            if (_editing) {
                //update preset if editing
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj is NeutrinoDeviceContainer) {
                        ((NeutrinoDeviceContainer)compObj).UpdateOfflinePresetData(presetID);
                    }
                }
            }
        }

        public bool UnMuteAllAvailable() 
        {
            // Reflects the state computed at the last DeviceReady event.
            return _unmuteAllAvailable;
        }//check allow unmute all btn       

        /// <summary>
        /// Unmutes the device of each non-skipped Neutrino container. UnMuteAllAvailable is not
        /// consulted here.
        /// </summary>
        public void UnMuteAllOnlineDevice() 
        {
            if (_componentList != null) {
                foreach (EvlerioComponent compObj in _componentList) {
                    if (compObj != null && compObj is NeutrinoDeviceContainer && !((NeutrinoDeviceContainer)compObj).IsSkipOnline()) {
                        ((NeutrinoDeviceContainer)compObj).UnMuteOnlineDevice();
                    }
                }
            }
        }

        /// <summary>
        /// Besides raising PresetModified, this also marks the project modified through the generic
        /// callback, even when no listener is attached.
        /// </summary>
        private void invokePresetModifiedCallback(EvlerioObjectEditingEventArgs e) {
            if (PresetModified != null) {
                PresetModified(this, e);
            }
            invokeObjectModifiedCallback();
        }
        /// <summary>
        /// Applying a preset is relayed without marking the project modified.
        /// </summary>
        private void invokePresetAppliedCallback(EvlerioObjectEditingEventArgs e) {
            if (PresetApplied != null) {
                PresetApplied(this, e);
            }
        }
        /// <summary>
        /// Public, so code outside this class can raise PresetRefreshRequest. The event args carry
        /// this container's object type.
        /// </summary>
        public void InvokePresetRefreshRequestCallback() {
            if (PresetRefreshRequest != null) {
                PresetRefreshRequest(this, new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, true));
            }
        }

        private void invokeAllDevicesReadyCallback() {
            if (AllDevicesReady != null) {
                AllDevicesReady(this, new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, true));
            }
        }

        /// <summary>
        /// Getter
        /// </summary>
        public SystemPreset GetProjectPreset() {
            // Returns the preset object itself, so changes made through it raise the relayed
            // events once Initialize has subscribed to them.
            return _projectPresets;
        }

        public string GetProjectKey() {
            return _password;
        }

        public string GetProjectDescription()
        {
            return _description;
        }

        public string GetProjectNote()
        {
            return _note;
        }

        /// <summary>
        /// Stores the key without any checks, flags the container as modified and notifies
        /// listeners. An empty key is not written on the next save.
        /// </summary>
        public void SetProjectKey(string projectKey) {
            _password = projectKey;
            SetModifyState(true);
            invokeObjectModifiedCallback();
        }

        /// <summary>
        /// The sender is replaced by this container when the event is raised again.
        /// </summary>
        private void projectPresetModifiedHandler(object sender, EvlerioObjectEditingEventArgs e) {
            invokePresetModifiedCallback(e);
        }

        private void projectPresetAppliedHandler(object sender, EvlerioObjectEditingEventArgs e) {
            invokePresetAppliedCallback(e);
        }

        /// <summary>
        /// Runs on each DeviceReady event from any attached device and recomputes both mute flags
        /// over all non-skipped mapped devices. For example, with device A muted and B unmuted both
        /// flags end true, and with all devices muted only unmute-all is true. AllDevicesReady
        /// fires only if every one of those devices reports ready, and it can fire again on later
        /// events.
        /// </summary>
        private void netThread_DeviceReadyHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            bool readyAll = true;//for checking all device is ready
            _unmuteAllAvailable = false;
            _muteAllAvailable = false;

            foreach (EvlerioComponent compObj in _componentList)
            {
                if (compObj != null && compObj is DeviceContainer)
                {
                    EvlerioDevice device = ((DeviceContainer)compObj).GetMappedDevice();
                    if (device != null && !((DeviceContainer)compObj).IsSkipOnline())
                    {
                        if (device.IsSupportMute())
                        {
                            if (device.IsMute())
                            {
                                _unmuteAllAvailable = true;
                            }
                            else
                            {
                                _muteAllAvailable = true;
                            }
                        }
                        // Devices that do not support mute still count toward readiness.
                        if (!device.IsReady())
                        {
                            readyAll = false;
                        }
                    }
                }
            }

            if (readyAll)
            {
                invokeAllDevicesReadyCallback();
            }

        }

        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList) {
            if (!base.LoadPropertyAttributes(propertyList)) return false;

            // The description and note are editable only while editing, not controlling and not
            // read-only. The name is always read-only because it is taken from the file name on
            // load and save.
            bool readOnly = (!_editing || _controlling || _readOnly);

            propertyList.SetPropertyReadOnly(EvlerioPropertyType.OBJECT_NAME);

            propertyList.AddProperty(EvlerioPropertyType.PROJECT_DESC, _description, readOnly, null, null);
            propertyList.AddProperty(EvlerioPropertyType.PROJECT_NOTE, _note, readOnly, null, null);

            // Removes these properties from the list, so they are not offered for the project.
            propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTY_RESPONSE_PARAM);
            propertyList.ClearProperty(EvlerioPropertyType.OBJECT_COLOR);
            propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTY_FREEDRAW_PARAM);
            propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTY_TEXTBOX_PARAM);
            propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTY_COLOR_FILL_OPTION_PARAM);
            propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTY_COLOR_BORDER_OPTION_PARAM);
            propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTY_CONTAINER_WXH_PARAM);
            propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTY_CONTAINER_WXH_STRING_PARAM);
            propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTY_EQ_CHART_WIDTH_PARAM);
            propertyList.ClearProperty(EvlerioPropertyType.EVLERIO_PROPERTY_EQ_CHART_HEIGHT_PARAM);

            return true;
        }

        /// <summary>
        /// The base class handles the property first; if it accepts it, the modified callback fires
        /// and the project-specific part is skipped. Otherwise only the description and note are
        /// accepted, and any other type returns false with nothing changed.
        /// </summary>
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData) {
            EvlerioPropertyType property_type;

            bool success = false;

            if (base.UpdatePropertyAtributes(propertyData)) {
                invokeObjectModifiedCallback();
                return true;
            }

            property_type = propertyData.GetPropertyType();

            //system properties response
            switch (property_type) {
                case EvlerioPropertyType.PROJECT_DESC:
                    // Writes the new value straight into the field by ref. MarkUIModified and the
                    // callback then record the change.
                    propertyData.GetPropertyData(ref _description);
                    success = true;
                    break;
                case EvlerioPropertyType.PROJECT_NOTE:
                    propertyData.GetPropertyData(ref _note);
                    success = true;
                    break;
                default:
                    return false;
            }

            if (success) {
                MarkUIModified();
                invokeObjectModifiedCallback();
            }

            return success;
        }
    }
}
