/*
 * Holds a DSP schematic and turns it into the binary data a device loads. The user's components
 * live in the inherited component list, while a CPU, a hardware and a system module are kept in
 * their own fields. Most public methods forward one operation, such as a preset copy, a proxy sync
 * or a third-party control lookup, first to the DSP components in the list and then to those three
 * fixed modules. Compiling runs preCompile to check resources and build an expanded module list
 * plus a copy sorted by permanent ID, then generateNetList, generatePresetData and
 * generate3rdPartyControlData fill fixed-size byte arrays held in fields, which the save methods
 * write to files. SetDeviceDefinition has to run before compiling, and compiling has to succeed
 * before saving; a quality-check test runs separately on a worker thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Threading;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.DSPs;
using Evlerio.GalteRel.Systems;
using Evlerio.GalteRel.Controls;
using Evlerio.ObjectID;
using Evlerio.Event;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Containers
{
    /// <summary>
    /// This is the main netlist container EvlerioBaseSchematic that is corresponding to Workspace replacing EvlerioSchematic
    /// </summary>
    public class SchematicContainer : EvlerioBaseContainer
    {
        // --------------------------------------------
        // -----------  Public Constants --------------
        // --------------------------------------------
        public const string XML_CONTAINER_NODE = "SCHEMATIC";
        /// <summary>
        /// Each of these names a wrapper element around one fixed module. LoadXML reads every
        /// COMPONENT child under a wrapper and keeps the last one it creates. UpdateXML writes a
        /// wrapper only when the matching module is non-null, in hardware, system, CPU order.
        /// Loading selects each wrapper by name, so their order in the file does not matter.
        /// </summary>
        public const string XML_HARDWARE_MODULE_NODE = "HW_COMP";
        public const string XML_SYSTEM_MODULE_NODE = "SYS_COMP";
        public const string XML_CPU_MODULE_NODE = "CPU_COMP";

        /// <summary>
        /// Attribute names for the four load percentages that preCompile computes.
        /// UpdateXMLAttributes writes each only when it is non-zero, and LoadXMLAttribute parses
        /// each with _provider when it is present. Together these let the figures of a compiled
        /// project survive a save and reload without recompiling.
        /// </summary>
        private const string XML_SCHEMATIC_COMPILED_MIPS = "MIPS";
        private const string XML_SCHEMATIC_COMPILED_MEMORY1 = "Memory1";
        private const string XML_SCHEMATIC_COMPILED_MEMORY2 = "Memory2";
        private const string XML_SCHEMATIC_COMPILED_MEMORY3 = "Memory3";

        // --------------------------------------------
        // -----------  Transmit Data Ordering --------
        // --------------------------------------------
        private const string XML_SCHEMATIC_TARGET_DEVICE = "MODEL";
        /// <summary>
        /// NET_IO_HASH is filled from _networkIOHash, which only generateNetList sets. A schematic
        /// that has not been compiled since it was created or loaded therefore writes no such
        /// attribute. FILE_HASH carries _schematicHash, which LoadXMLAttribute reads back.
        /// </summary>
        private const string XML_SCHEMATIC_NETWORK_IO_HASH = "NET_IO_HASH";
        private const string XML_SCHEMATIC_HASH = "FILE_HASH";
        

        // -------------------------------------------
        // -----------  Netlist Data Size Management -
        // -------------------------------------------
        private const int NETLIST_BINARY_SIZE = 4096;
        /// <summary>
        /// These sizes, together with the 4096-byte netlist block above, fix the layout of the
        /// netlist file that saveCompiledNetlistToFile writes. The total is 4096 + 4 x 8192
        /// parameter index arrays + 4096 types + 16384 defaults + 4096 names + 3 x 1024 for the
        /// network IO and the two ID arrays = 64512 bytes. The public preset size gives each of the
        /// 70 preset slots its own block.
        /// </summary>
        private const int NETLIST_MODULE_ID_ARRAY_SIZE = 1024;
        private const int NETLIST_PARAM_ARRAY_SIZE = 8192;
        private const int NETLIST_INITIAL_ARRAY_SIZE = 16384;
        private const int NETLIST_MODULE_TYPE_ARRAY_SIZE = 4096;
        private const int NETLIST_MODULE_NAME_ARRAY_SIZE = 4096;
        public const int NETLIST_PRESET_ARRAY_SIZE = 20992;
        private const int NETLIST_DANTE_ARRAY_SIZE = 1024;

        /// <summary>
        /// Both limits are compared only after a WriteNetlistParam call has already reported
        /// failure, to choose which error to show. Example: a failure with paramFilled at 4095
        /// shows the too-many-parameters message. A failure with paramFilled at 100 and
        /// paramFilled2 at 1025 shows the too-many-meters message.
        /// </summary>
        private const uint MAX_NETLIST_PARAM_FILL = 4094;
        private const uint MAX_NETLIST_DYN_FILL = 1024;

        // -------------------
        // ------ Others--------
        // -------------------

        private const int IO_BUFFER_DM_SIZE = 64;
        /// <summary>
        /// Public defaults that only seed the size in the constructor before the allowed-size lists
        /// override them.
        /// </summary>
        public const int DEFAULT_SCHEMATIC_WIDTH = 1500;
        public const int DEFAULT_SCHEMATIC_HEIGHT = 1000;

        /// <summary>
        /// Severity passed to EvlerioLogger.Log for every message this class logs.
        /// </summary>
        private const int LOG_LEVEL_ERROR = 2;
        /// <summary>
        /// SaveSchematicXML checks this byte limit against the file it has just written. The check
        /// applies to every schematic save, the plain project save included, not only to the device
        /// copies.
        /// </summary>
        private const int DEVICE_PROJECT_SAVE_LIMIT = 262144;
        /// <summary>
        /// MAX_PRESET_COUNT sizes _presetData and the preset file, so valid slots are 0..69.
        /// FACTORY_PRESET_ID equals that count and so has no slot. Both HasPresetData overloads
        /// answer false for it before asking any module.
        /// </summary>
        private const uint MAX_PRESET_COUNT = 70;
        private const uint FACTORY_PRESET_ID = 70;

        // ------ QC Test Components ---------
        private const string QC_CONTROL_SINE_NAME = "ControlSine";
        /// <summary>
        /// The QC test finds its signal source and meter by these exact object names. The names are
        /// compared with ==, so case and spacing must match.
        /// </summary>
        private const string QC_CONTROL_METER_NAME = "ControlMeter";
        private const int QC_COMMAND_WAIT_TIME = 200;

        //a delegate to validate IO changes
        private IOChangeRequestHandler _IOChanger;

        //delegate to update qc progress
        private EvlerioQCEventHandler _qcProgress;

        /// <summary>
        /// Default hash is 32 spaces. Load restores this when the attribute is missing, so the
        /// saved FILE_HASH attribute is never empty.
        /// </summary>
        private string _schematicHash = "                                ";

        /// <summary>
        /// Target device definition, set only through SetDeviceDefinition. preCompile fails without
        /// it, and CompileSchematic reads its IO limits and fixed-module values. allowComponentAdd
        /// skips both model checks while it is null.
        /// </summary>
        private DeviceDefinition _deviceDefinition;
        /// <summary>
        /// Number of expanded modules, counted during preCompile through
        /// CompileComponentInitialization. It sizes _expandedComponentList, bounds every loop over
        /// that array, and becomes the module count in the netlist header.
        /// </summary>
        private int _totalNumModule;
        /// <summary>
        /// Expanded module array, indexed 0.._totalNumModule-1. The
        /// InitializeExpandedComponentListArray passes decide the order. Slots left unfilled stay
        /// null, and every loop over the array skips them. Module netlist records are written in
        /// this order.
        /// </summary>
        private DSPComponent[] _expandedComponentList;
        /// <summary>
        /// The three fixed modules come only from their own XML wrapper nodes and are not in
        /// _componentList. Every forwarding method therefore handles the list first and these three
        /// afterwards. Each can be null when the loaded file lacked its node.
        /// </summary>
        private DSPComponent _hardwareModule;
        private DSPComponent _systemModule;
        private DSPComponent _cpuModule;
        /// <summary>
        /// Expanded modules keyed by permanent component ID. SortedList keeps its keys ascending.
        /// Parameter, preset and third-party data are all written in this order after the fixed
        /// modules.
        /// </summary>
        SortedList _expandedPermIDSortedComponentList;
        /// <summary>
        /// Stored and returned as given; nothing else in this class reads it.
        /// </summary>
        private string _hwPanelName;

        /// <summary>
        /// Comes from the MODEL attribute on load or from the device name in SetDeviceDefinition,
        /// whichever ran last, and is written back as MODEL.
        /// </summary>
        private string _targetModel;
        private string _networkIOHash;

        /// <summary>
        /// Compiled output arrays. generateNetList allocates each one on first use, then reuses it
        /// and refills it with 0xff on every compile. Bytes a module does not write therefore read
        /// as 0xff in the saved file.
        /// </summary>
        private byte[] _netlistData;
        private byte[] _netlistModNumber;
        private byte[] _netlistChannelNumber;
        private byte[] _netlistAuxNumber;
        private byte[] _netlistParamNumber;
        private byte[] _netlistModType;
        private byte[] _netlistDefaultValue;
        private byte[] _netlistModuleName;
        private byte[] _netlistNetworkIOConfig;
        private byte[] _netlistPermID;
        private byte[] _netlistDynamicID;

        /// <summary>
        /// One slot per preset ID 0..69. A slot stays null until that preset is enabled at compile
        /// time, and goes back to null when it is disabled.
        /// </summary>
        private byte[][] _presetData = new byte[MAX_PRESET_COUNT][];

        /// <summary>
        /// 8192 bytes, allocated on first use by generate3rdPartyControlData and refilled with 0xff
        /// on every compile. Byte 0 holds the control count.
        /// </summary>
        private byte[] _3rdPartyData;
        /// <summary>
        /// The single allowed size, handed to the base class fields in the constructor. The string
        /// array and the two numeric arrays are parallel: entry 0 of each describes the same size.
        /// </summary>
        private string[] _allowWHString = { "4500 x 3000" };
        private uint[] _allowedW = { 4500 };
        private uint[] _allowedH = { 3000 };

        /// <summary>
        /// Load percentages from the last preCompile run. They are stored even when that run then
        /// fails a limit. They are saved as attributes and shown as read-only properties when the
        /// device does not hide MIPS.
        /// </summary>
        private double _mips;
        private double _memory1;
        private double _memory2;
        private double _memory3;

        /// <summary>
        /// Device handed to each DSP component by AttachOfflineDevice and, for components added
        /// later, by addComponent. It may be null and is passed through as it is.
        /// </summary>
        private EvlerioDeviceID _offlineDevice;
        /// <summary>
        /// QC state shared between StartQCTestSchematic on the caller's thread, StopQCTest and the
        /// worker thread running qcTestSchematic. The worker reads _qcRandom and _qcBurnIn between
        /// steps, which is how StopQCTest reaches a running test.
        /// </summary>
        private EvlerioDeviceID _qcDevice;

        private Boolean _qcRandom;
        private Boolean _qcBurnIn;
        private DSPComponent _qcSineSource;
        private DSPComponent _qcResultMeter;

        /// <summary>
        /// Subscribers receive IO label change requests raised by any DSPInputOutputComponent in
        /// the list. The request arrives with this container as the sender.
        /// </summary>
        public event IOChangeRequestHandler IOLabelChanged
        {
            add
            {
                _IOChanger += value;
            }
            remove
            {
                _IOChanger -= value;
            }
        }

        /// <summary>
        /// Progress and completion messages from the QC test. They are raised on the QC worker
        /// thread, with _done set on the final message of a run.
        /// </summary>
        public event EvlerioQCEventHandler QCProgress
        {
            add
            {
                _qcProgress += value;
            }
            remove
            {
                _qcProgress -= value;
            }
        }

        /// <summary>
        /// invokeQCProgressCallback replaces this object with a new instance whenever it is
        /// non-null. Each progress event therefore receives a fresh args object.
        /// </summary>
        private EvlerioQCEventArgs _qcProgressEventArg = new EvlerioQCEventArgs();

        /// <summary>
        /// The size comes from the first entry of the allowed size lists, so the 1500 x 1000
        /// defaults are overwritten with 4500 x 3000.
        /// </summary>
        public SchematicContainer() : base()
        {
            _container_width = DEFAULT_SCHEMATIC_WIDTH;
            _container_height = DEFAULT_SCHEMATIC_HEIGHT;
            // Only items of drag type EvlerioDSPTreeItem can be dropped onto the schematic. With
            // the device drop types set to null, no device type is listed.
            _supportedComponentDropType = new string[] { "EvlerioDSPTreeItem" };
            _supportedDeviceDropType = null;

            _allowedWidthHeightString = _allowWHString;
            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;

            // Guards against empty size lists. With the one-entry arrays above, both branches run.
            if ((_allowedWidth!=null)&&(_allowedWidth.Count() > 0))
            {
                _container_width = _allowedWidth[0];
            }

            if ((_allowedHeight != null) && (_allowedHeight.Count() > 0))
            {
                _container_height = _allowedHeight[0];
            }
        }

        /// <summary>
        /// IDs 1, 2 and 3 are reserved for the CPU, hardware and system modules before the base
        /// class registers its children. This keeps ordinary components from taking those IDs.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            // _containerIDChecker is read from the base fields as they are on entry. The
            // reservations therefore happen only when a checker is already attached, and any of
            // the three modules may still be null here.
            if (_containerIDChecker != null)
            {   // The following 3 modules is assumed to be found, still, check anyway
                _containerIDChecker.AddObjectID(1, _cpuModule);
                _containerIDChecker.AddObjectID(2, _hardwareModule);
                _containerIDChecker.AddObjectID(3, _systemModule);
            }

            // If the base initialization fails, the fixed modules are left uninitialized and false
            // is returned.
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }

            // The following 3 modules is using its parent container's checker ID due to its logic context
            if (_cpuModule != null)
            {
                _cpuModule.Initialize(container, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.Initialize(container, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
            }

            if (_systemModule != null)
            {
                _systemModule.Initialize(container, _containerIDChecker, _containerNameChecker, _containerLinkChecker);
            }

            // Returns true whether or not any fixed module exists.
            return true;
        }


        /************************ XML LOADING FUNCTIONS **************************/
        /// <summary>
        ///		LoadSchematicXML - Load the schematic attributes from Xml
        /// </summary>
		/// <param name="filename">the full file name of the file location</param>
        /// <returns>void</returns>
        public void LoadSchematicXML(string filename)
        {
            XPathDocument doc = null;
            XPathNavigator nav = null;
            XPathNavigator schematicNav = null;
            XPathNodeIterator nodeIt = null;

            // A null, empty or missing file name logs an error and returns without changing
            // _filename or any loaded state. The method returns nothing, so the caller cannot
            // detect this case.
            if ((filename == null) || (filename == "") || (!File.Exists(filename)))
            {
                EvlerioLogger.Log(LOG_LEVEL_ERROR, string.Format("SchematicContainer->LoadSchematicXML: Schematic file \"{0}\" not found!", filename));
                return;
            }

            // The name is kept before parsing. Even if the parse below fails, a later
            // SaveSchematicXML(null, ...) writes to this path.
            _filename = filename;

            try
            {
                doc = new XPathDocument(_filename);
                nav = doc.CreateNavigator();

                // Only the first SCHEMATIC element under the EVLERIO root is loaded. A file with
                // no such element loads nothing and logs nothing.
                nodeIt = nav.Select("EVLERIO/SCHEMATIC");

                if (nodeIt.MoveNext())
                {
                    schematicNav = nodeIt.Current.Clone();
                    LoadXML(schematicNav);
                }
            }
            catch (Exception e)
            {
                // Any parse or load exception is logged and swallowed. Whatever LoadXML had filled
                // in before the failure stays in place.
                string errStr;
                if (e != null)
                {
                    errStr = e.Message;
                }
                else
                {
                    errStr = "Null Exception e";
                }
                EvlerioLogger.Log(LOG_LEVEL_ERROR, string.Format("SchematicContainer->LoadSchematicXML: Load Error {0}", errStr));
            }
        }

        //Save the schematic attributes to XML
        public bool SaveSchematicXML(string filename, bool withPreset)
        {
            // Writes to "<name>_temp" first and moves that file over the real one only after the
            // stream is closed. An exception while writing therefore leaves the previous file
            // untouched.
            FileStream sfs;
            string message;

            // A null name reuses the last name given to load or save. A non-null name is stored
            // before any check, so even a save that then fails changes _filename.
            if (filename != null)
            {
                _filename = filename;
            }

            if ((_filename == null) || (_filename == ""))
            {
                EvlerioLogger.Log(LOG_LEVEL_ERROR, string.Format("SchematicContainer->SaveSchematicXML: Schematic file \"{0}\" is empty. Schematic NOT saved!", _filename));
                return false;
            }

            // Example: "Project.xml" is first written as "Project.xml_temp". A temp file left by
            // an earlier failed save is removed just below.
            string tempname = _filename + "_temp";

            if (File.Exists(tempname))
            {
                File.Delete(tempname);
            }

            try
            {
                sfs = File.Open(tempname, FileMode.Create);

                // Header, then the SCHEMATIC element from UpdateXML, then footer. withPreset
                // becomes UpdateXML's fullPreset, and fullControl is always false here.
                EvlerioXMLFile.WriteXMLHeader(sfs, EvlerioXMLType.PROJECT_XML);

                UpdateXML(sfs, withPreset, false);

                EvlerioXMLFile.WriteXMLFooter(sfs);

                sfs.Close();

                // File.Move throws when its target exists, so the old file is deleted first.
                if (File.Exists(_filename))
                {
                    File.Delete(_filename);
                }

                if (File.Exists(tempname))
                {
                    File.Move(tempname, _filename);
                }

                // The size check runs after the file is written. An oversized project stays saved
                // on disk, but the method returns false and warns that it is too big for the
                // device (limit 262144 bytes = 256 KiB).
                FileInfo f = new FileInfo(_filename);

                if (f.Length > DEVICE_PROJECT_SAVE_LIMIT)
                {
                    EvlerioLogger.Log(LOG_LEVEL_ERROR, string.Format("SchematicContainer->SaveSchematicXML: Schematic too large to save to device, Length is {0}", f.Length));
                    message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.PROJECT_TOO_LARGE), f.Length, DEVICE_PROJECT_SAVE_LIMIT);
                    EvlerioWindowsUtility.ShowWarningMessageBox(message);
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any IO or write error is logged and reported as false. The temp file may remain,
                // and the next save to the same name deletes it.
                string errStr;
                if (e != null)
                {
                    errStr = e.Message;
                }
                else
                {
                    errStr = "Null Exception e";
                }
                EvlerioLogger.Log(LOG_LEVEL_ERROR, string.Format("SchematicContainer->SaveSchematicXML: Save Error {0}", errStr));
                return false;
            }

            return true;
        }

        // Load Raw XML data
        public override void LoadXML(XPathNavigator nav)
        {
            // Base content is loaded first, then each fixed module from its wrapper node. Every
            // COMPONENT under a wrapper is built by the factory from its XML object type and
            // loaded. If a wrapper holds several, the last one replaces the earlier ones in the
            // field.
            XPathNavigator tempNav = null;

            EvlerioComponent tempCom;


            base.LoadXML(nav);

            XPathNodeIterator tempItr = nav.Select("./" + XML_HARDWARE_MODULE_NODE + "/COMPONENT");
            {
                while (tempItr.MoveNext())
                {
                    tempNav = tempItr.Current.Clone();

                    uint tempType = GetXMLObjectType(tempNav);
                    tempCom = (DSPComponent)ComponentFactory.CreateComponent(_projectContainer, (EvlerioObjectType)tempType);
                    tempCom.LoadXML(tempNav);

                    if (tempCom is DSPComponent)
                    {
                        _hardwareModule = (DSPComponent)tempCom;
                        // Subscribes this container's childComponentModifiedHandler, so
                        // modifications of the hardware module reach the container's handler.
                        _hardwareModule.ObjectModified += new ObjectSelectedEventHandler(this.childComponentModifiedHandler);
                    }
                }
            }
            // Same steps for the system module wrapper, filling _systemModule.
            tempItr = nav.Select("./" + XML_SYSTEM_MODULE_NODE + "/COMPONENT");
            {
                while (tempItr.MoveNext())
                {
                    tempNav = tempItr.Current.Clone();

                    uint tempType = GetXMLObjectType(tempNav);
                    tempCom = (DSPComponent)ComponentFactory.CreateComponent(_projectContainer, (EvlerioObjectType)tempType);
                    tempCom.LoadXML(tempNav);

                    if (tempCom is DSPComponent)
                    {
                        _systemModule = (DSPComponent)tempCom;
                        _systemModule.ObjectModified += new ObjectSelectedEventHandler(this.childComponentModifiedHandler);
                    }
                }
            }
            // Same steps for the CPU module wrapper, filling _cpuModule.
            tempItr = nav.Select("./" + XML_CPU_MODULE_NODE + "/COMPONENT");
            {
                while (tempItr.MoveNext())
                {
                    tempNav = tempItr.Current.Clone();

                    uint tempType = GetXMLObjectType(tempNav);
                    tempCom = (DSPComponent)ComponentFactory.CreateComponent(_projectContainer, (EvlerioObjectType)tempType);
                    tempCom.LoadXML(tempNav);

                    if (tempCom is DSPComponent)
                    {
                        _cpuModule = (DSPComponent)tempCom;
                        _cpuModule.ObjectModified += new ObjectSelectedEventHandler(this.childComponentModifiedHandler);
                    }
                }
            }

        }

        //The entry function to parse the container attributes.
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            string loadStr;
            base.LoadXMLAttribute(nav);
            _targetModel = nav.GetAttribute(XML_SCHEMATIC_TARGET_DEVICE, string.Empty);
            // XPathNavigator.GetAttribute returns an empty string for a missing attribute. The
            // check below turns that back into the 32-space default.
            _schematicHash = nav.GetAttribute(XML_SCHEMATIC_HASH, string.Empty);
            if ((_schematicHash == null) || (_schematicHash == ""))
            {
                _schematicHash = "                                ";
            }

            loadStr = nav.GetAttribute(XML_SCHEMATIC_COMPILED_MIPS, string.Empty);
            if ((loadStr != null) && (loadStr != ""))
            {
                _mips = Convert.ToDouble(loadStr, _provider);
            }

            loadStr = nav.GetAttribute(XML_SCHEMATIC_COMPILED_MEMORY1, string.Empty);
            if ((loadStr != null) && (loadStr != ""))
            {
                _memory1 = Convert.ToDouble(loadStr, _provider);
            }

            loadStr = nav.GetAttribute(XML_SCHEMATIC_COMPILED_MEMORY2, string.Empty);
            if ((loadStr != null) && (loadStr != ""))
            {
                _memory2 = Convert.ToDouble(loadStr, _provider);
            }

            loadStr = nav.GetAttribute(XML_SCHEMATIC_COMPILED_MEMORY3, string.Empty);
            if ((loadStr != null) && (loadStr != ""))
            {
                _memory3 = Convert.ToDouble(loadStr, _provider);
            }
        }

        /************************ XML UPDATING FUNCTIONS **************************/
        // Update Raw XML data
        public override void UpdateXML(System.IO.FileStream fs, bool fullPreset, bool fullControl)
        {
            string tempStr;

            // Writes "<SCHEMATIC" with no closing bracket. The base call that follows writes the
            // rest of the element's opening content, and the closing tag is written last, after
            // the fixed modules.
            tempStr = string.Format("<{0}", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, tempStr);

            base.UpdateXML(fs, fullPreset, fullControl);

            // Each fixed module is wrapped in its node name. The start tag has no newline and the
            // end tag ends the line. A null module writes nothing, so a reload leaves that field
            // unset.
            if (_hardwareModule != null)
            {
                tempStr = string.Format("<{0}>", XML_HARDWARE_MODULE_NODE);
                EvlerioUtility.FileAddText(fs, tempStr);
                _hardwareModule.UpdateXML(fs, fullPreset, fullControl);
                tempStr = string.Format("</{0}>\n", XML_HARDWARE_MODULE_NODE);
                EvlerioUtility.FileAddText(fs, tempStr);
            }

            if (_systemModule != null)
            {
                tempStr = string.Format("<{0}>", XML_SYSTEM_MODULE_NODE);
                EvlerioUtility.FileAddText(fs, tempStr);
                _systemModule.UpdateXML(fs, fullPreset, fullControl);
                tempStr = string.Format("</{0}>\n", XML_SYSTEM_MODULE_NODE);
                EvlerioUtility.FileAddText(fs, tempStr);
            }

            if (_cpuModule != null)
            {
                tempStr = string.Format("<{0}>", XML_CPU_MODULE_NODE);
                EvlerioUtility.FileAddText(fs, tempStr);
                _cpuModule.UpdateXML(fs, fullPreset, fullControl);
                tempStr = string.Format("</{0}>\n", XML_CPU_MODULE_NODE);
                EvlerioUtility.FileAddText(fs, tempStr);
            }

            tempStr = string.Format("</{0}>\n", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, tempStr);
        }

        //The entry function to update the container attributes.
        public override void UpdateXMLAttributes(FileStream fs)
        {
            // tempStr starts as null. C# string concatenation treats null as empty, so the first
            // += yields just the formatted attribute.
            string tempStr = null;

            base.UpdateXMLAttributes(fs);

            // MODEL is always written, as MODEL="" when no target model is set.
            tempStr += string.Format(" {0}=\"{1}\"", XML_SCHEMATIC_TARGET_DEVICE, _targetModel);
            if ((_schematicHash != null)&&(_schematicHash != ""))
            {
                tempStr += string.Format(" {0}=\"{1}\"", XML_SCHEMATIC_HASH, _schematicHash);
            }

            if ((_networkIOHash != null)&&(_networkIOHash != ""))
            {
                tempStr += string.Format(" {0}=\"{1}\"", XML_SCHEMATIC_NETWORK_IO_HASH, _networkIOHash);
            }

            // Zero values are not written. On reload a missing attribute keeps the previous value,
            // not zero.
            if (_mips != 0)
            {
                tempStr += string.Format(" {0}=\"{1}\"", XML_SCHEMATIC_COMPILED_MIPS, _mips);
            }

            if (_memory1 != 0)
            {
                tempStr += string.Format(" {0}=\"{1}\"", XML_SCHEMATIC_COMPILED_MEMORY1, _memory1);
            }

            if (_memory2 != 0)
            {
                tempStr += string.Format(" {0}=\"{1}\"", XML_SCHEMATIC_COMPILED_MEMORY2, _memory2);
            }

            if (_memory3 != 0)
            {
                tempStr += string.Format(" {0}=\"{1}\"", XML_SCHEMATIC_COMPILED_MEMORY3, _memory3);
            }
            // The whole attribute run is written in one call, each attribute led by a space.
            EvlerioUtility.FileAddText(fs, tempStr);
        }

        /************************ OFFLINE MODIFY FUNCTION **************************/
        public void AttachOfflineDevice(EvlerioDeviceID offlineDevice)
        {
            // Stored first so that addComponent can attach the same device to components created
            // after this call.
            _offlineDevice = offlineDevice;

            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent))
                    {
                        ((DSPComponent)component).AttachOfflineDevice(_offlineDevice);
                    }
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.AttachOfflineDevice(_offlineDevice);
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.AttachOfflineDevice(_offlineDevice);
            }

            if (_systemModule != null)
            {
                _systemModule.AttachOfflineDevice(_offlineDevice);
            }
        }

        public void ApplyCurrentValueToProxy()
        {
            // Pushes every module's current values to its proxy, list components first, then CPU,
            // hardware and system. An empty or null list still reaches the fixed modules.
            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent))
                    {
                        ((DSPComponent)component).ApplyCurrentValueToProxy();
                    }
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.ApplyCurrentValueToProxy();
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.ApplyCurrentValueToProxy();
            }

            if (_systemModule != null)
            {
                _systemModule.ApplyCurrentValueToProxy();
            }
        }

        public void ApplyOfflinePreset(uint presetID)
        {
            // Each module copies its own stored preset presetID into its current values. No
            // modified notification is raised here.
            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent))
                    {
                        ((DSPComponent)component).CopyPresetToCurrent(presetID);
                    }
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.CopyPresetToCurrent(presetID);
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.CopyPresetToCurrent(presetID);
            }

            if (_systemModule != null)
            {
                _systemModule.CopyPresetToCurrent(presetID);
            }
        }

        /************************ PRESET DATA MODIFY FUNCTION **************************/
        public void ClearPresetData(uint presetID, string moduleDefName, ushort modulePermID, ushort moduleType, ushort channelID, ushort auxID, ushort paramID) 
        {
            // Targets one parameter in one module. The list is searched for the first DSP
            // component whose component ID equals modulePermID. Only when none matches are the
            // fixed modules compared, in CPU, hardware, system order.
            bool found = false;
            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component is DSPComponent) && (((DSPComponent)component).GetObjectComponentID() == modulePermID))
                {
                    ((DSPComponent)component).ClearPreset(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == modulePermID))
                {
                    _cpuModule.ClearPreset(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
                }
                else if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == modulePermID))
                {
                    _hardwareModule.ClearPreset(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
                }
                else if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == modulePermID))
                {
                    _systemModule.ClearPreset(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
                }
            }


            // The modified notification is raised even when no module matched.
            invokeObjectModifiedCallback();
        }

        public void ClearPresetData(uint presetID) 
        {
            // Clears preset presetID in every module. Unlike the single-parameter overload, it
            // raises no modified notification.
            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent))
                    {
                        ((DSPComponent)component).ClearPreset(presetID);
                    }
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.ClearPreset(presetID);
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.ClearPreset(presetID);
            }

            if (_systemModule != null)
            {
                _systemModule.ClearPreset(presetID);
            }
        }

        public void CopyPresetFromOther(uint fromPresetID, uint toPresetID) 
        {
            // Copies preset fromPresetID over toPresetID inside every module, in list-then-fixed
            // order, with no modified notification.
            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent))
                    {
                        ((DSPComponent)component).CopyPresetToOther(fromPresetID, toPresetID);
                    }
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.CopyPresetToOther(fromPresetID, toPresetID);
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.CopyPresetToOther(fromPresetID, toPresetID);
            }

            if (_systemModule != null)
            {
                _systemModule.CopyPresetToOther(fromPresetID, toPresetID);
            }
        }

        /************************ COMPILING FUNCTIONS **************************/
        public bool CompileSchematic(string[] sourceRemoteDeviceName, string[] sourceRemoteIOName, int numberOf3rdPartyControl, ref string message)
        {
            int pos;

            // Runs the compile stages in order and stops at the first one that returns false.
            // Arrays filled by stages that already ran keep their new content, so after a late
            // failure the fields hold a partly updated compile.
            ushort minAudioIO = 0;
            ushort minLogicIO = 0;

            if (!preCompile(ref message))
            {
                // The pre compiling sequence is used to check resource. Fail pre compile will just result this function to fail
                return false;
            }

            // Example: 16 physical IO plus 64 network IO gives a floor of 80 audio buses, even if
            // the schematic uses fewer.
            minAudioIO = (ushort)((uint)_deviceDefinition.GetDeviceMaxIO() + (uint)_deviceDefinition.GetDeviceMatalveToIO());
            // The logic IO floor comes straight from the device definition. generateNetList raises
            // reservedIOCount to at least this value.
            minLogicIO = _deviceDefinition.GetDeviceMaxLogicIO();

            // sourceRemoteDeviceName and sourceRemoteIOName are read pairwise by index when
            // generateNetList writes the network IO array.
            if (!generateNetList(_deviceDefinition.GetDeviceMaxHWChannel(), _deviceDefinition.GetDeviceHWModID(), _deviceDefinition.GetDeviceHWModDef(),
                                _deviceDefinition.GetDeviceMaxSysChannel(), _deviceDefinition.GetDeviceSysModID(), _deviceDefinition.GetDeviceSysModDef(),
                                _deviceDefinition.GetDeviceMaxCpuChannel(), _deviceDefinition.GetDeviceCpuModID(), _deviceDefinition.GetDeviceCpuModDef(),
                                minAudioIO, minLogicIO, sourceRemoteDeviceName, sourceRemoteIOName))
            {
                return false;
            }

            // The following lines are used as debug use only, dump the NetList data into a file for verification 
            string netlistRaw = EvlerioSystemSettings._user_data_directory + "DSP_Debug.txt";
            string tempString = null;
            // This File.Open is outside any try block. If the debug file cannot be created, the
            // exception leaves CompileSchematic, and the preset and third-party stages do not run.
            FileStream fs = File.Open(netlistRaw, FileMode.Create);
            pos = 0;
            // Writes 4 bytes per line. With the 4096-byte netlist block that gives 1024 lines.
            while (pos + 4 <= _netlistData.Length)
            {
                // C# evaluates arguments left to right, so the four pos++ reads take consecutive
                // bytes. Example: bytes 00 05 00 50 become the line "0x00050050,".
                tempString = string.Format("0x{0:X2}{1:X2}{2:X2}{3:X2},\n", _netlistData[pos++], _netlistData[pos++], _netlistData[pos++], _netlistData[pos++]);
                EvlerioUtility.FileAddText(fs, tempString);
            }
            fs.Close();

            // generatePresetData walks _expandedPermIDSortedComponentList, so it depends on the
            // preCompile that ran at the start of this method.
            if (!generatePresetData())
            {
                return false;
            }

            // A third-party failure fails the whole compile, even though the netlist and preset
            // arrays have already been regenerated.
            if (!generate3rdPartyControlData(numberOf3rdPartyControl))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Preset 70 is the factory preset and always reports no data. The cached flag and the menu
        /// state are refreshed on every call.
        /// </summary>
        public override bool HasPresetData(uint presetID)
        {
            if (presetID == FACTORY_PRESET_ID)
            {
                _hasPresetData = false;
                updateMenuItemState();
                return _hasPresetData;
            }

            // The first module reporting data for presetID ends the search, list components before
            // CPU, hardware and system. Each return path also stores the answer in _hasPresetData
            // and refreshes the menu state.
            if((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent) && (((DSPComponent)component).HasPresetData(presetID)))
                    {
                        _hasPresetData = true;
                        updateMenuItemState();
                        return _hasPresetData;
                    }
                }
            }

            if ((_cpuModule != null) && (_cpuModule.HasPresetData(presetID)))
            {
                _hasPresetData = true;
                updateMenuItemState();
                return _hasPresetData;
            }

            if ((_hardwareModule != null) && (_hardwareModule.HasPresetData(presetID)))
            {
                _hasPresetData = true;
                updateMenuItemState();
                return _hasPresetData;
            }

            if ((_systemModule != null) && (_systemModule.HasPresetData(presetID)))
            {
                _hasPresetData = true;
                updateMenuItemState();
                return _hasPresetData;
            }

            _hasPresetData = false;
            updateMenuItemState();
            return false;
        }

        public override bool HasPresetData(uint presetID, string moduleDefName, ushort modulePermID, ushort moduleType, ushort channelID, ushort auxID, ushort paramID)
        {
            // Asks about a single parameter. Unlike the other overload, it neither caches the
            // answer nor refreshes the menu state.
            if (presetID == FACTORY_PRESET_ID)
            {
                return false;
            }

            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent) && (((DSPComponent)component).HasPresetData(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID)))
                    {
                        return true;
                    }
                }
            }

            if ((_cpuModule != null) && (_cpuModule.HasPresetData(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID)))
            {
                return true;
            }

            if ((_hardwareModule != null) && (_hardwareModule.HasPresetData(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID)))
            {
                return true;
            }

            if ((_systemModule != null) && (_systemModule.HasPresetData(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID)))
            {
                return true;
            }

            return false;
        }


        public override bool Has3rdPartyConfigData()
        {
            // Same search order as HasPresetData. The answer is cached in _has3rdPartyData and the
            // menu state is refreshed on every path.
            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent) && (((DSPComponent)component).Has3rdPartyConfigData()))
                    {
                        _has3rdPartyData = true;
                        updateMenuItemState();
                        return _has3rdPartyData;
                    }
                }
            }

            if ((_cpuModule != null) && (_cpuModule.Has3rdPartyConfigData()))
            {
                _has3rdPartyData = true;
                updateMenuItemState();
                return _has3rdPartyData;
            }

            if ((_hardwareModule != null) && (_hardwareModule.Has3rdPartyConfigData()))
            {
                _has3rdPartyData = true;
                updateMenuItemState();
                return _has3rdPartyData;
            }

            if ((_systemModule != null) && (_systemModule.Has3rdPartyConfigData()))
            {
                _has3rdPartyData = true;
                updateMenuItemState();
                return _has3rdPartyData;
            }

            _has3rdPartyData = false;
            updateMenuItemState();
            return false;
        }
        public override bool Has3rdPartyConfigData(string moduleDefName, ushort modulePermID, ushort moduleType, ushort channelID, ushort auxID, ushort paramID)
        {
            // Single-parameter check with the same search order, but with no cached flag and no
            // menu update.
            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent) && (((DSPComponent)component).Has3rdPartyConfigData(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID)))
                    {
                        return true;
                    }
                }
            }

            if ((_cpuModule != null) && (_cpuModule.Has3rdPartyConfigData(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID)))
            {
                return true;
            }

            if ((_hardwareModule != null) && (_hardwareModule.Has3rdPartyConfigData(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID)))
            {
                return true;
            }

            if ((_systemModule != null) && (_systemModule.Has3rdPartyConfigData(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID)))
            {
                return true;
            }

            return false;
        }

        public void RemovePreset(uint presetID) 
        {
            // Forwards removal of presetID to every module. The _presetData slots are not touched
            // here; generatePresetData rebuilds them from the project preset on the next compile.
            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent))
                    {
                        ((DSPComponent)component).RemovePreset(presetID);
                    }
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.RemovePreset(presetID);
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.RemovePreset(presetID);
            }

            if (_systemModule != null)
            {
                _systemModule.RemovePreset(presetID);
            }
        }

        /// <summary>
        /// Writes "&lt;name&gt;NetlistData.dat" and "&lt;name&gt;Schematic.xml" into dir. The
        /// schematic is saved without preset data.
        /// </summary>
        public bool SaveCompiledDataToDefaultDevice(string dir, string name)
        {
            // dir and name are joined by plain concatenation, so dir must end with a path
            // separator. Example: dir "out/" and name "A" give "out/ANetlistData.dat" and
            // "out/ASchematic.xml".
            string netlistTemp = dir + name + "NetlistData.dat";
            FileStream netlistFS;

            if (File.Exists(netlistTemp))
            {
                File.Delete(netlistTemp);
            }

            try
            {
                netlistFS = File.Open(netlistTemp, FileMode.Create);
                // saveCompiledNetlistToFile catches its own write errors and returns false, and
                // that result is not checked here. This try therefore only covers opening and
                // closing the file.
                saveCompiledNetlistToFile(netlistFS);
                netlistFS.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->SaveCompiledDataToDevice: Cannot write netlist data to file");
                return false;
            }


            string schematicTemp = dir + name + "Schematic.xml";

            if (File.Exists(schematicTemp))
            {
                File.Delete(schematicTemp);
            }

            // SaveSchematicXML stores its argument in _filename, so later saves without a name go
            // to this copy. A schematic over the 256 KiB limit is still written, but this method
            // then returns false.
            if (!SaveSchematicXML(schematicTemp, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The netlist, schematic, preset and third-party files all pass through the same
        /// "temp_&lt;id&gt;" path. Each step moves it to its final name before the next step reuses
        /// it.
        /// </summary>
        public bool SaveCompiledDataToDevice(ulong deviceID)
        {
            // Example: device ID 42 uses "temp_42" in the user system directory. It ends with
            // "42NetlistData.dat", "42Schematic.xml", "42Preset.dat" and "42rdParty.dat".
            string netlistTemp = EvlerioSystemSettings._user_system_directory + "temp_" + deviceID;
            FileStream netlistFS;

            if (File.Exists(netlistTemp))
            {
                File.Delete(netlistTemp);
            }

            try
            {
                netlistFS = File.Open(netlistTemp, FileMode.Create);
                saveCompiledNetlistToFile(netlistFS);
                netlistFS.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->SaveCompiledDataToDevice: Cannot write netlist data to file");
                return false;
            }

            string FinalFile = EvlerioSystemSettings._user_system_directory + deviceID + "NetlistData.dat";

            if (File.Exists(FinalFile))
            {
                File.Delete(FinalFile);
            }

            // File.Move sits outside the try, so a failed move throws to the caller instead of
            // returning false.
            File.Move(netlistTemp, FinalFile);

            // The schematic goes to the temp path with presets left out, and SaveSchematicXML
            // stores that temp path in _filename. If it fails, including the over-size case, the
            // temp file is removed. The netlist file has already been replaced, while any earlier
            // schematic file stays untouched.
            if (!SaveSchematicXML(netlistTemp, false))
            {
                if (File.Exists(netlistTemp))
                {
                    File.Delete(netlistTemp);
                }
                return false;
            }

            FinalFile = EvlerioSystemSettings._user_system_directory + deviceID + "Schematic.xml";

            if (File.Exists(FinalFile))
            {
                File.Delete(FinalFile);
            }

            File.Move(netlistTemp, FinalFile);

            // The preset and third-party writers report failure only in the log, so this method
            // still returns true when they fail.
            saveCompiledPresetToDevice(deviceID);

            saveCompiled3rdPartyConfigToDevice(deviceID);

            return true;
        }

        public void SetPresetData(uint presetID, string moduleDefName, ushort modulePermID, ushort moduleType, ushort channelID, ushort auxID, ushort paramID) 
        {
            // Stores one parameter's current value into preset presetID. The target is found by
            // the same search as the single-parameter ClearPresetData: the first matching list
            // component, otherwise the first matching fixed module.
            bool found = false;
            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component is DSPComponent) && (((DSPComponent)component).GetObjectComponentID() == modulePermID))
                {
                    ((DSPComponent)component).CopyCurrentToPreset(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == modulePermID))
                {
                    _cpuModule.CopyCurrentToPreset(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
                }
                else if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == modulePermID))
                {
                    _hardwareModule.CopyCurrentToPreset(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
                }
                else if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == modulePermID))
                {
                    _systemModule.CopyCurrentToPreset(presetID, moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
                }
            }

            invokeObjectModifiedCallback();
        }

        public void SetPresetData(uint presetID) 
        {
            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component is DSPComponent))
                {
                    ((DSPComponent)component).CopyCurrentToPreset(presetID);
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.CopyCurrentToPreset(presetID);
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.CopyCurrentToPreset(presetID);
            }

            if (_systemModule != null)
            {
                _systemModule.CopyCurrentToPreset(presetID);
            }

            // Raised once, after every module has copied its current values into the preset.
            invokeObjectModifiedCallback();
        }

        public void UpdateCurrentValueFromProxy()
        {
            // Pulls values from each module's proxy into its current values, the reverse of
            // ApplyCurrentValueToProxy, in the same list-then-fixed order.
            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent))
                    {
                        ((DSPComponent)component).UpdateCurrentValueFromProxy();
                    }
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.UpdateCurrentValueFromProxy();
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.UpdateCurrentValueFromProxy();
            }

            if (_systemModule != null)
            {
                _systemModule.UpdateCurrentValueFromProxy();
            }
        }

        /// <summary>
        /// save the current component values as specifed in index to the Ofline Preset
        /// </summary>
        /// <param name="presetID">The preset index</param>	
        public void UpdateOfflinePresetData(uint presetID) 
        {
            // Calls UpdateCurrentToPreset, not the CopyCurrentToPreset that SetPresetData uses,
            // and raises no modified notification.
            if ((_componentList != null) && (_componentList.Count > 0))
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent))
                    {
                        ((DSPComponent)component).UpdateCurrentToPreset(presetID);
                    }
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.UpdateCurrentToPreset(presetID);
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.UpdateCurrentToPreset(presetID);
            }

            if (_systemModule != null)
            {
                _systemModule.UpdateCurrentToPreset(presetID);
            }
        }


        //update particular IO modules in response to IO change
        public void UpdateIOModuleLabel(EvlerioIOPoint ioPoint, int index)
        {
            //if ioPoint not valid, stop
            if (ioPoint == null)
            {
                return;
            }

            // The opposite direction is passed on. Example: a change on an IN point reaches the IO
            // modules with IOINOUT.OUT.
            IOINOUT inverse;
            if (ioPoint._inout == IOINOUT.IN)
            {
                inverse = IOINOUT.OUT;
            }
            else
            {
                inverse = IOINOUT.IN;
            }

            //handle anlaog port changes
            if (ioPoint._pointType == IOPointType.SYSTEM_AUDIO)
            {
                // The point type selects which IO class is updated, and only list components of
                // that class take part; the fixed modules are never visited here. Each one
                // receives the original point, the opposite direction and the unchanged index.
                foreach (EvlerioComponent c in _componentList)
                {
                    if ((c != null) && (c is DSPAudioIOComponent))
                    {
                        ((DSPAudioIOComponent)c).UpdateIOModuleLabel(ioPoint, inverse, index);
                    }
                }
            }
            //handle logic port changes
            else if (ioPoint._pointType == IOPointType.SYSTEM_LOGIC)
            {
                foreach (EvlerioComponent c in _componentList)
                {
                    if ((c != null) && (c is DSPLogicIOComponent))
                    {
                        ((DSPLogicIOComponent)c).UpdateIOModuleLabel(ioPoint, inverse, index);
                    }
                }
            }
            //handle network port changes
            else if (ioPoint._pointType == IOPointType.NETWORK_AUDIO)
            {
                foreach (EvlerioComponent c in _componentList)
                {
                    if ((c != null) && (c is DSPNetworkIOComponent))
                    {
                        ((DSPNetworkIOComponent)c).UpdateIOModuleLabel(ioPoint, inverse, index);
                    }
                }
            }
            else
            {
                EvlerioLogger.Log(LOG_LEVEL_ERROR, String.Format("SchematicContainer->UpdateIOLabel: Not handled IO point type \"{0}\"", ioPoint._pointType));
            }
        }

        /// <summary>
        /// A newly added DSP component gets the current offline device and pushes its current
        /// values to the proxy at once. IO components also forward their label changes to this
        /// container.
        /// </summary>
        protected override void addComponent(EvlerioComponent component)
        {
            // The base class handles the component first. The DSP steps below follow only for DSP
            // components, so a null argument only reaches the base call.
            base.addComponent(component);

            if ((component != null) && (component is DSPComponent))
            {
                if (component is DSPInputOutputComponent)
                {
                    ((DSPInputOutputComponent)component).IOLabelChanged += new IOChangeRequestHandler(this.component_IOLabelChangedHandler);
                }
                ((DSPComponent)component).AttachOfflineDevice(_offlineDevice);
                ((DSPComponent)component).ApplyCurrentValueToProxy();
            }
        }

        protected override void removeComponent(EvlerioComponent component)
        {
            // The base removal runs first. Removing a new delegate instance works because delegate
            // removal compares target and method, so it detaches the handler added in
            // addComponent. The offline device stays attached to the removed component.
            base.removeComponent(component);

            if ((component != null) && (component is DSPInputOutputComponent))
            {
                ((DSPInputOutputComponent)component).IOLabelChanged -= new IOChangeRequestHandler(this.component_IOLabelChangedHandler);
            }
        }

        /// <summary>
        /// The rules are checked in this order: the item must be a DSPComponent, pass the base
        /// class rules, have a library definition, match the supported-model and excluded-model
        /// lists, and stay within its instance limit.
        /// </summary>
        protected override bool allowComponentAdd(EvlerioComponent comp, ref string message)
        {
            uint curInstanceCount;

            if ((comp == null) || (!(comp is DSPComponent)))
            {
                message = EvlerioLiteral.GetString(EvlerioLiteralID.UNKNOWN_ADD_COMPONENT);
                return false;
            }

            if (!base.allowComponentAdd(comp, ref message))
            {
                return false;
            }

            EvlerioObjectType componentType = comp.GetEvlerioObjectType();

            // The definition is looked up in the DSP library by the component's object type, cast
            // to uint.
            DSPModulesDefinition def = (DSPModulesDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, (uint)componentType);

            if (def == null)
            {
                message = EvlerioLiteral.GetString(EvlerioLiteralID.UNKNOWN_ADD_COMPONENT);
                return false;
            }

            // Check If the Module is supported in this device
            string tempStr = def.GetSupportedModel();
            // Model lists are matched by the substring "(<device name>)". The parentheses keep one
            // model name from matching inside a longer one. An empty list means no restriction.
            if ((tempStr != null) && (tempStr != "") && (_deviceDefinition != null) && !tempStr.Contains("(" + _deviceDefinition.GetName() + ")"))
            {
                message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.MODULE_MODEL_NOT_ALLOWED), def.GetDescription(), _deviceDefinition.GetDescription());
                return false;
            }

            tempStr = def.GetExcludedModel();
            if ((tempStr != null) && (tempStr != "") && (_deviceDefinition != null) && tempStr.Contains("(" + _deviceDefinition.GetName() + ")"))
            {
                message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.MODULE_MODEL_NOT_ALLOWED), def.GetDescription(), _deviceDefinition.GetDescription());
                return false;
            }

            // Check number of instance, if already have several instances can not be added.
            if ((_componentList != null && _componentList.Count > 0) && def.GetIsLimitedInstanceObject())
            {
                // Counts down from the limit for each existing component of the same type and
                // refuses when the count reaches zero. Example: with a limit of 2 and two existing
                // instances the count goes 2, 1, 0 and the add is refused. With one existing
                // instance it stops at 1 and the add is allowed.
                curInstanceCount = def.GetLimitedObjectCount();
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent) && (component.GetEvlerioObjectType() == componentType))
                    {
                        curInstanceCount--;
                        if (curInstanceCount == 0)
                        {
                            message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.MAX_INSTANCE_REACHED), def.GetLimitedObjectCount(), def.GetDescription());
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        protected override EvlerioBaseObject createChildObject()
        {
            // Returns a new generic DSP component from ComponentFactory, bound to
            // _projectContainer.
            return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_GENERIC);
        }

        /************************ INTERNAL FUNCTIONS **************************/
        // The precompile function will NOT do netlist generation, it is used to pre examine a schematic
        private bool preCompile(ref string message)
        {
            int i;

            // A fresh module ID checker is made on every compile, so IDs from the previous compile
            // do not carry over.
            EvlerioUniqueObjectID16bits moduleIDChecker = new EvlerioUniqueObjectID16bits();
            EvlerioUniqueIOBufferID ioBufferChecker;
            EvlerioUniqueIOBufferID logicIOBufferChecker; // not related to the DSP->Proxy, only related to the preset checking

            // Both of these checks set message and return false without showing a dialog. Only the
            // resource limits further down show message boxes.
            if ((_componentList == null) || (_componentList.Count <= 0))
            {
                message = EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_NO_MODULE);
                return false;
            }

            if (_deviceDefinition == null)
            {
                message = EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_NO_DEVICE);
                return false;
            }

            // The audio buffer checker is sized from the device's physical, network and reserved
            // IO counts. The logic checker gets only the logic IO count.
            ioBufferChecker = new EvlerioUniqueIOBufferID(_deviceDefinition.GetDeviceMaxIO(), _deviceDefinition.GetDeviceMatalveToIO(), _deviceDefinition.GetDeviceMaxReservedIO());
            logicIOBufferChecker = new EvlerioUniqueIOBufferID(_deviceDefinition.GetDeviceMaxLogicIO(), 0, 0);

            // All buffer reservations are released first, so a recompile does not count buffers
            // held from the previous one.
            ioBufferChecker.Cleanup(); // Free all reserved buffer before compile
            logicIOBufferChecker.Cleanup();

            // Reset before the initialisation pass, which adds each module's expanded count into
            // this field through its ref parameter.
            _totalNumModule = 0;		// Calculated by CompileComponentInitialization
            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component is DSPComponent))
                {
                    ((DSPComponent)component).CompileComponentInitialization(moduleIDChecker, ioBufferChecker, logicIOBufferChecker, ref _totalNumModule);
                }
            }

            //compile DSP objects and generate IO netlist
            foreach (EvlerioComponent component in _componentList)
            {
                // This second pass starts only after every component has been through
                // CompileComponentInitialization.
                if ((component != null) && (component is DSPComponent))
                {
                    ((DSPComponent)component).CompileDSPObject();
                }
            }


            // A fresh array and sorted list are built on every compile, so modules removed since
            // the last compile drop out.
            _expandedComponentList = new DSPComponent[_totalNumModule];
            _expandedPermIDSortedComponentList = new SortedList();

            // Runs one pass per index 1.._totalNumModule. In each pass every component may insert
            // its expanded entry for that index, which sets the order of _expandedComponentList.
            i = 1;
            // insertIndex is shared by reference across all passes. Example: with three expanded
            // modules the passes run for i = 1, 2 and 3, each over the whole list.
            uint insertIndex = 0;
            while (i < _totalNumModule + 1)
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent))
                    {
                        ((DSPComponent)component).InitializeExpandedComponentListArray(i, ref insertIndex, _expandedComponentList);
                    }
                }
                i++;
            }

            // AssignDSPModule runs in expanded order, skipping null slots. Each module is added to
            // the permanent-ID list right after its own call.
            i = 0;
            while (i < _totalNumModule)
            {
                DSPComponent tempCom;
                tempCom = _expandedComponentList[i];
                if (tempCom != null)
                {
                    tempCom.AssignDSPModule();
                }
                // Keys are permanent component IDs, so all later parameter, preset and third-party
                // writes come out in ascending permanent-ID order. SortedList.Add throws on a
                // duplicate key.
                if (tempCom != null)
                {
                    _expandedPermIDSortedComponentList.Add(tempCom.GetObjectComponentID(), tempCom);
                }
                i++;
            }

            // The fixed modules get dynamic IDs 514 (CPU), 513 (hardware) and 511 (system). These
            // must not clash with the IDs given to expanded modules.
            if (_cpuModule != null)
                _cpuModule.SetDSPDynamicModuleID(514);
            if (_hardwareModule != null)
                _hardwareModule.SetDSPDynamicModuleID(513);
            if (_systemModule != null)
                _systemModule.SetDSPDynamicModuleID(511);

            // IO buffers are assigned in the same index-ordered passes used to build the expanded
            // list.
            i = 1;
            while (i < _totalNumModule + 1)
            {
                foreach (EvlerioComponent component in _componentList)
                {
                    if ((component != null) && (component is DSPComponent))
                    {
                        ((DSPComponent)component).AssignIOBuffers(i);
                    }
                }
                i++;
            }

            uint curMips;
            uint curDM;
            uint curPM;
            uint curEM;
            // Device capacities. The same values are handed to CalculateModuleResources and serve
            // as denominators for the percentages below.
            uint currMips = _deviceDefinition.GetDeviceMIPS();
            uint currDM = _deviceDefinition.GetDeviceMaxDM();
            uint currPM = _deviceDefinition.GetDeviceMaxPM();
            uint currEM = _deviceDefinition.GetDeviceMaxEM();

            // 13% of the device MIPS is counted as base load before any module is added. Example:
            // 1000 device MIPS starts the total at 130.
            curMips = Convert.ToUInt32(currMips * 0.13);   // Base load MIPS
            // The memory totals start at zero; only MIPS carries a base load.
            curDM = 0;
            curPM = 0;
            curEM = 0;

            bool ignoreResourceCount;
            // singleHT remembers which single-MIPS groups have already counted their MIPS, keyed
            // by GetSingleMIPsGroup().
            Hashtable singleHT = new Hashtable();
            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component is DSPComponent))
                {
                    // CalculateModuleResources gets the device totals and the 48 kHz flag and runs
                    // before the GetMIPS, GetDM, GetPM and GetEM reads below, so those reads
                    // reflect this device.
                    ignoreResourceCount = false;
                    ((DSPComponent)component).CalculateModuleResources(currMips, currDM, currPM, currEM, _deviceDefinition.IsDeviceSample48K());

                    // Within a single-MIPS group, only the first component counts toward MIPS.
                    // Memory is still counted for every component in the group.
                    if (((DSPComponent)component).GetIsSingleMIPs())
                    {
                        if (singleHT.ContainsKey(((DSPComponent)component).GetSingleMIPsGroup()))
                        {
                            ignoreResourceCount = true;
                        }
                        else
                        {
                            singleHT.Add(((DSPComponent)component).GetSingleMIPsGroup(), component);
                        }
                    }

                    if (!ignoreResourceCount)
                    {
                        curMips += ((DSPComponent)component).GetMIPS();
                    }

                    curDM += ((DSPComponent)component).GetDM();
                    curPM += ((DSPComponent)component).GetPM();
                    curEM += ((DSPComponent)component).GetEM();
                }
            }

            // Each allocated IO buffer takes 64 words of data memory from the device total before
            // the percentage is taken. Example: 20 buffers take 20 * 64 = 1280 from the DM
            // capacity.
            uint bufferCount = ioBufferChecker.NextIOBufferID();
            uint bufferSize = bufferCount * IO_BUFFER_DM_SIZE;
            currDM -= bufferSize;

            // These are loads in percent. Example: 1300 MIPS used on a 1000 MIPS device gives
            // 130%, which is above 120 and fails. 110% only asks the user to confirm.
            _mips = (double)curMips * 100 / currMips;
            // Data memory is measured against the capacity left after the buffers. Example: 8192
            // DM words minus 1280 for buffers leaves 6912, so 3456 words used gives 50%.
            _memory1 = (double)curDM * 100 / currDM;
            _memory2 = (double)curPM * 100 / currPM;
            _memory3 = (double)curEM * 100 / currEM;

            // The messages show (int)_mips, which truncates. Example: 120.4% is shown as 120 but
            // still fails this check.
            if (_mips > 120)
            {
                message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_MIPS_MULTIPLIER), (int)_mips);
                EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }
            else if (_mips > 100)
            {
                message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_MIPS), (int)_mips);
                if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(message))
                {
                    return false;
                }
            }

            // Memory has no tolerance band: any of the three above 100% fails the compile
            // outright.
            if ((_memory1 > 100) || (_memory2 > 100) || (_memory3 > 100))
            {
                // The message shows all three memory percentages, truncated to whole numbers, even
                // when only one of them exceeds 100.
                message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_MEM), (int)_memory1, (int)_memory2, (int)_memory3);
                EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            return true;
        }

        //this is the main function to generate the netlist
        private bool generateNetList(ushort maxHWChannel, ushort hwModID, ushort hwModDef,
                                ushort maxSysChannel, ushort sysModID, ushort sysModDef,
                                ushort maxCpuChannel, ushort cpuModID, ushort cpuModDef,
                                ushort minAudioIO, ushort minLogicIO, string[] sourceRemoteDeviceName, string[] sourceRemoteIOName)
        {
            // Fills the netlist block and the parameter and ID arrays from the expanded module
            // lists that preCompile built. Its output is only meaningful right after a successful
            // preCompile.
            ushort maxModuleID;
            ushort maxIOCount;
            ushort audioIOCount;
            ushort reservedIOCount;
            ushort busIOCount;
            ushort maxFrequencyMeter;
            ushort maxFrequencyParam;
            uint initParamValueCount;
            ushort networkIOCount;
            ushort msfCount;
            ushort presetCount;
            ushort netlistPos = 0;
            int i;
            bool errFlag;

            DSPComponent tempCom;

            DSPModulesDefinition tempDef = null;
            string tempString = null;

            uint paramFilled = 0;
            uint paramFilled2 = 0;

            // Each array is allocated only while it is null and keeps its fixed size afterwards.
            if (_netlistData == null)
                _netlistData = new byte[NETLIST_BINARY_SIZE];

            if (_netlistModNumber == null)
                _netlistModNumber = new byte[NETLIST_PARAM_ARRAY_SIZE];
            if (_netlistChannelNumber == null)
                _netlistChannelNumber = new byte[NETLIST_PARAM_ARRAY_SIZE];
            if (_netlistAuxNumber == null)
                _netlistAuxNumber = new byte[NETLIST_PARAM_ARRAY_SIZE];
            if (_netlistParamNumber == null)
                _netlistParamNumber = new byte[NETLIST_PARAM_ARRAY_SIZE];

            if (_netlistModType == null)
                _netlistModType = new byte[NETLIST_MODULE_TYPE_ARRAY_SIZE];
            if (_netlistDefaultValue == null)
                _netlistDefaultValue = new byte[NETLIST_INITIAL_ARRAY_SIZE];
            if (_netlistModuleName == null)
                _netlistModuleName = new byte[NETLIST_MODULE_NAME_ARRAY_SIZE];
            if (_netlistNetworkIOConfig == null)
                _netlistNetworkIOConfig = new byte[NETLIST_DANTE_ARRAY_SIZE];
            if (_netlistPermID == null)
                _netlistPermID = new byte[NETLIST_MODULE_ID_ARRAY_SIZE];
            if (_netlistDynamicID == null)
                _netlistDynamicID = new byte[NETLIST_MODULE_ID_ARRAY_SIZE];

            // Stops when there are no components or zero expanded modules, as happens without a
            // prior preCompile, showing an error and returning false.
            if ((_componentList == null) || (_componentList.Count <= 0) || (_totalNumModule <= 0) || (_expandedComponentList == null) || (_expandedComponentList.Count() < 0))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_NO_COMPONENT));
                return false;
            }

            // -----------  Initialize some common output arrays, with default 0xff
            for (i = 0; i < NETLIST_BINARY_SIZE; i++)
            {
                // Every byte starts as 0xff, so unused space in each array reads 0xff in the saved
                // file.
                _netlistData[i] = 0xff;
            }

            for (i = 0; i < NETLIST_PARAM_ARRAY_SIZE; i++)
            {
                _netlistModNumber[i] = 0xff;
                _netlistChannelNumber[i] = 0xff;
                _netlistAuxNumber[i] = 0xff;
                _netlistParamNumber[i] = 0xff;
            }

            for (i = 0; i < NETLIST_MODULE_TYPE_ARRAY_SIZE; i++)
            {
                _netlistModType[i] = 0xff;
            }

            for (i = 0; i < NETLIST_INITIAL_ARRAY_SIZE; i++)
            {
                _netlistDefaultValue[i] = 0xff;
            }

            for (i = 0; i < NETLIST_MODULE_NAME_ARRAY_SIZE; i++)
            {
                _netlistModuleName[i] = 0xff;
            }

            for (i = 0; i < NETLIST_DANTE_ARRAY_SIZE; i++)
            {
                _netlistNetworkIOConfig[i] = 0xff;
            }

            for (i = 0; i < NETLIST_MODULE_ID_ARRAY_SIZE; i++)
            {
                _netlistPermID[i] = 0xff;
                _netlistDynamicID[i] = 0xff;
            }

            // -------------  Start to fill Netlist and Rt object ID caches
            maxModuleID = (ushort)_totalNumModule;
            // The header's module count is _totalNumModule cast to 16 bits. networkIOCount,
            // msfCount and initParamValueCount are not raised after this reset, so those header
            // fields are written as zero.
            audioIOCount = 0;
            maxIOCount = 0;
            maxFrequencyMeter = 0;
            maxFrequencyParam = 0;
            initParamValueCount = 0;
            networkIOCount = 0;
            msfCount = 0;
            presetCount = 0;

            for (i = 0; i < _totalNumModule; i++)
            {
                tempCom = _expandedComponentList[i];
                if (tempCom != null)
                {
                    // Each module receives the running audio and logic buffer counts and returns
                    // the updated ones. The logic result is kept in presetCount and later becomes
                    // reservedIOCount.
                    audioIOCount = tempCom.UpdateMaxAudioIOBuffer(audioIOCount);
                    presetCount = tempCom.UpdateMaxLogicIOBuffer(presetCount);

                    // Each module counts its source-side IO twice, taking the other side when one
                    // side is 0, plus one. Example: 2 inputs and 4 outputs give 2 + 4 + 1 = 7. 0
                    // inputs and 4 outputs give 4 + 4 + 1 = 9.
                    if (tempCom.GetMaxIOPoints(IOINOUT.IN) != 0)
                    {	// Either IN or OUT count is considered as source and the other is the dest, dest IO is not counted at runtime
                        maxIOCount += (ushort)tempCom.GetMaxIOPoints(IOINOUT.IN);
                    }
                    else
                    {
                        maxIOCount += (ushort)tempCom.GetMaxIOPoints(IOINOUT.OUT);
                    }

                    if (tempCom.GetMaxIOPoints(IOINOUT.OUT) != 0)
                    {	// Either IN or OUT count is considered as source and the other is the dest, dest IO is not counted at runtime
                        maxIOCount += (ushort)tempCom.GetMaxIOPoints(IOINOUT.OUT);
                    }
                    else
                    {
                        maxIOCount += (ushort)tempCom.GetMaxIOPoints(IOINOUT.IN);
                    }
                    maxIOCount++; // The above is to consider connections between ios, the +1 is to consider connecting to first fader


                    tempDef = (DSPModulesDefinition)ComponentLibraryManager.GetComponentDefinition((uint)tempCom.GetEvlerioObjectType());
                    if (tempDef != null)
                    {
                        maxFrequencyMeter++;
                        maxFrequencyParam += (ushort)tempCom.GetObjectNumFrequency();
                    }
                }
            }

            // One extra bus is reserved as the zero buffer used for mute. Both counts are then
            // raised to the device minimums when they fall below them.
            busIOCount = (ushort)(audioIOCount + 1); // Always have a zero buffer for mute
            reservedIOCount = (ushort)(presetCount + 1);
            // Example: 40 audio buffers give 41 buses; with a device floor of 80 the header
            // carries 80.
            if (busIOCount < minAudioIO)
            {
                busIOCount = minAudioIO;
            }

            if (reservedIOCount < minLogicIO)
            {
                reservedIOCount = minLogicIO;
            }

            // The header is big-endian through the swap helpers, and the trailing comments give
            // byte offsets. It takes 0x18 = 24 bytes, which is why module data starts at
            // netlistPos 24.
            using (BinaryWriter dataWriter = new BinaryWriter(new MemoryStream(_netlistData, true)))
            {
                // Header Section of the Netlist
                dataWriter.Write(EvlerioUtility.SwapUInt16(maxModuleID));		//0+0
                // Header fields in order: module count at 0x00, bus count at 0x02, IO connection
                // count at 0x04, network IO count at 0x06, four zero words at 0x08 to 0x0E, the
                // 32-bit initial parameter count at 0x10, reserved logic IO at 0x14 and the MSF
                // count at 0x16.
                dataWriter.Write(EvlerioUtility.SwapUInt16(busIOCount));		//0+2
                dataWriter.Write(EvlerioUtility.SwapUInt16(maxIOCount));		//0+4
                dataWriter.Write(EvlerioUtility.SwapUInt16(networkIOCount));	    //0+6
                dataWriter.Write(EvlerioUtility.SwapUInt16(0));					//0+8
                dataWriter.Write(EvlerioUtility.SwapUInt16(0));					//0+a
                dataWriter.Write(EvlerioUtility.SwapUInt16(0));					//0+c
                dataWriter.Write(EvlerioUtility.SwapUInt16(0));					//0+e
                dataWriter.Write(EvlerioUtility.SwapUInt32(initParamValueCount));//0+10
                dataWriter.Write(EvlerioUtility.SwapUInt16(reservedIOCount));    //0+14
                dataWriter.Write(EvlerioUtility.SwapUInt16(msfCount));           //0+16

                netlistPos = 24;
                for (int j = 0; j < _totalNumModule; j++)
                {
                    tempCom = _expandedComponentList[j];
                    if (tempCom != null)
                    {
                        // Each module writes its record at netlistPos and returns the next offset,
                        // so records follow one another in expanded order.
                        netlistPos = tempCom.WriteNetlistData(netlistPos, dataWriter);
                        // ushort.MaxValue is the value WriteNetlistData returns when the module
                        // would overrun the 4096-byte block.
                        if (netlistPos == ushort.MaxValue)
                        {
                            // Compiling stops at the first module that overruns. The header and
                            // the earlier records stay in _netlistData, but the length trailer
                            // below is not written for this attempt.
                            EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_NETLIST_BINARY_SIZE)));
                            EvlerioLogger.Log(LOG_LEVEL_ERROR, "EvlerioBaseSchematic->GenerateNetList: Compile Error, exceed max size of Netlist");
                            return false;
                        }
                    }
                }
            }

            // The last 4 bytes of the block hold the used length as a big-endian 16-bit value
            // followed by two zero bytes. Example: 300 bytes used gives 0x01 0x2C 0x00 0x00.
            _netlistData[NETLIST_BINARY_SIZE - 4] = (byte)((netlistPos & 0xff00) >> 8);
            _netlistData[NETLIST_BINARY_SIZE - 3] = (byte)(netlistPos & 0x00ff);
            _netlistData[NETLIST_BINARY_SIZE - 2] = 0;
            _netlistData[NETLIST_BINARY_SIZE - 1] = 0;

            // -----------  Fill Net list paramNumX array, used to compose PARAM SET INT type of message
            using (BinaryWriter fillWriter = new BinaryWriter(new MemoryStream(_netlistPermID, true)))
            {
                // Ten writers, each over a fixed-size MemoryStream on its own array. Such a stream
                // cannot grow, so a write past the end of an array throws NotSupportedException
                // rather than reallocating. The writer for the network IO array is the one named
                // dataWriter.
                using (BinaryWriter dynWriter = new BinaryWriter(new MemoryStream(_netlistDynamicID, true)))
                {
                    using (BinaryWriter numWriter = new BinaryWriter(new MemoryStream(_netlistModNumber, true)))
                    {
                        using (BinaryWriter chWriter = new BinaryWriter(new MemoryStream(_netlistChannelNumber, true)))
                        {
                            using (BinaryWriter auxWriter = new BinaryWriter(new MemoryStream(_netlistAuxNumber, true)))
                            {
                                using (BinaryWriter paramWriter = new BinaryWriter(new MemoryStream(_netlistParamNumber, true)))
                                {
                                    using (BinaryWriter typeWriter = new BinaryWriter(new MemoryStream(_netlistModType, true)))
                                    {
                                        using (BinaryWriter defWriter = new BinaryWriter(new MemoryStream(_netlistDefaultValue, true)))
                                        {
                                            using (BinaryWriter nameWriter = new BinaryWriter(new MemoryStream(_netlistModuleName, true)))
                                            {
                                                using (BinaryWriter dataWriter = new BinaryWriter(new MemoryStream(_netlistNetworkIOConfig, true)))
                                                {
                                                    // Parameters are written with the CPU, hardware and
                                                    // system modules first, then the others in ascending
                                                    // permanent ID. The counters carry across all calls,
                                                    // so the order decides each parameter's slot.
                                                    errFlag = false;

                                                    // errFlag makes the first failing fixed module skip
                                                    // the remaining ones. paramFilled and paramFilled2
                                                    // carry their counts into the error choice below.
                                                    if (_cpuModule != null && (!_cpuModule.WriteNetlistParam(ref paramFilled, ref paramFilled2, fillWriter, dynWriter, numWriter, chWriter, auxWriter, paramWriter, typeWriter, defWriter, nameWriter)))
                                                        errFlag = true;

                                                    if (!errFlag && _hardwareModule != null && (!_hardwareModule.WriteNetlistParam(ref paramFilled, ref paramFilled2, fillWriter, dynWriter, numWriter, chWriter, auxWriter, paramWriter, typeWriter, defWriter, nameWriter)))
                                                        errFlag = true;

                                                    if (!errFlag && _systemModule != null && (!_systemModule.WriteNetlistParam(ref paramFilled, ref paramFilled2, fillWriter, dynWriter, numWriter, chWriter, auxWriter, paramWriter, typeWriter, defWriter, nameWriter)))
                                                        errFlag = true;

                                                    if (errFlag)
                                                    {
                                                        // The fill counters tell which limit was exceeded.
                                                        // Above 4094 parameters or above 1024 meter entries
                                                        // each get their own message. Any other failure is
                                                        // reported as unknown.
                                                        if (paramFilled > MAX_NETLIST_PARAM_FILL)
                                                        {
                                                            EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_TOO_MANY_PARAM));
                                                            EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->GenerateNetList: Compile Error, exceed max number of param per Netlist");
                                                        }
                                                        else if (paramFilled2 > MAX_NETLIST_DYN_FILL)
                                                        {
                                                            EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_TOO_MANY_METER));
                                                            EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->GenerateNetList: Compile Error, exceed max number of meter param per Netlist");
                                                        }
                                                        else
                                                        {
                                                            EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_UNKNOWN));
                                                            EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->GenerateNetList: Compile Error, Unknown Netlist Generation Error!");
                                                        }
                                                        return false;
                                                    }

                                                    // Ordinary modules follow in ascending permanent ID.
                                                    // They continue with the same counters and writer
                                                    // positions left by the fixed modules.
                                                    for (i = 0; i < _expandedPermIDSortedComponentList.Count; i++)
                                                    {
                                                        tempCom = (DSPComponent)_expandedPermIDSortedComponentList.GetByIndex(i);
                                                        if (tempCom == null)
                                                        {
                                                            continue;
                                                        }

                                                        if (!tempCom.WriteNetlistParam(ref paramFilled, ref paramFilled2, fillWriter, dynWriter, numWriter, chWriter, auxWriter, paramWriter, typeWriter, defWriter, nameWriter))
                                                        {
                                                            // Same limit checks as for the fixed modules, so the
                                                            // message tells which counter ran over. The loop
                                                            // stops at the first failing module.
                                                            if (paramFilled > MAX_NETLIST_PARAM_FILL)
                                                            {
                                                                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_TOO_MANY_PARAM));
                                                                EvlerioLogger.Log(LOG_LEVEL_ERROR, "EvlerioBaseSchematic->GenerateNetList: Compile Error, exceed max number of param per Netlist");
                                                            }
                                                            else if (paramFilled2 > MAX_NETLIST_DYN_FILL)
                                                            {
                                                                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_TOO_MANY_METER));
                                                                EvlerioLogger.Log(LOG_LEVEL_ERROR, "EvlerioBaseSchematic->GenerateNetList: Compile Error, exceed max number of meter param per Netlist");
                                                            }
                                                            else
                                                            {
                                                                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_UNKNOWN));
                                                                EvlerioLogger.Log(LOG_LEVEL_ERROR, "EvlerioBaseSchematic->GenerateNetList: Compile Error, Unknown Netlist Generation Error!");
                                                            }
                                                            return false;
                                                        }
                                                    }

                                                    // Each remote source takes 64 characters of
                                                    // "<io>@<device>", padded with '\0' and truncated
                                                    // beyond 64. A null device name writes 64 bytes of
                                                    // 0xff. sourceRemoteIOName is read at the same
                                                    // indexes, so it must be at least as long.
                                                    // BinaryWriter writes chars as UTF-8, so a non-ASCII
                                                    // character takes more than one byte.
                                                    if ((sourceRemoteDeviceName != null)&&(sourceRemoteDeviceName.Count()>0))
                                                    {
                                                        // The network IO array holds 1024 bytes, so at 64
                                                        // bytes per ASCII entry 16 entries fill it; a 17th
                                                        // would throw from the non-growable stream. Example:
                                                        // IO "In1" on device "Amp" writes "In1@Amp" followed
                                                        // by 57 zero bytes.
                                                        for (i = 0; i < sourceRemoteDeviceName.Count(); i++)
                                                        {
                                                            if (sourceRemoteDeviceName[i] != null)
                                                            {
                                                                tempString = string.Format("{0}@{1}", sourceRemoteIOName[i], sourceRemoteDeviceName[i]);
                                                                for (int k = 0; k < IO_BUFFER_DM_SIZE; k++)
                                                                {
                                                                    if ((tempString != null) && (k < tempString.Length))
                                                                    {
                                                                        dataWriter.Write(tempString[k]);
                                                                    }
                                                                    else
                                                                    {
                                                                        dataWriter.Write('\0');
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                for (int k = 0; k < IO_BUFFER_DM_SIZE; k++)
                                                                {
                                                                    dataWriter.Write((byte)0xff);
                                                                }
                                                            }

                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Finally generate the Hashcode for the Network IO configuration
            if (_netlistNetworkIOConfig != null)
            {
                // The hash covers the whole network IO array, 0xff padding included. Any change in
                // entry order or padding changes the hash.
                _networkIOHash = EvlerioUtility.GenerateArrayHashCode(_netlistNetworkIOConfig);
            }

            return true;
        }

        private bool generatePresetData()
        {

            // Rebuilds one 20992-byte block per enabled preset, with each module writing its
            // stored values for that preset. Modules write in the same order used for the netlist
            // parameters.
            uint paramFilled = 0;

            uint i;
            int j;

            DSPComponent tempCom;
            SystemPreset tempPreset = null;

            if (_projectContainer != null)
            {
                // The project preset decides which of the 70 slots are enabled. Without a project
                // container or preset, this stage fails with an error box.
                tempPreset = _projectContainer.GetProjectPreset();
            }

            if (tempPreset == null)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_NO_PROJECT_PRESET));
                EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->generatePresetData: Preset Generation Error - Cannot obtain project preset information");
                return false;
            }

            // A disabled preset's slot is set to null, and the saved preset file then gets a 0xff
            // block in its place. Error messages number presets from 1, so ID 0 is shown as 1.
            for (i = 0; i < MAX_PRESET_COUNT; i++)
            {
                if (tempPreset.IsPresetEnable(i))
                {
                    // A slot keeps its array between compiles and is refilled with 0xff, so values
                    // from the previous compile do not survive in it.
                    if (_presetData[i] == null)
                    {
                        _presetData[i] = new byte[NETLIST_PRESET_ARRAY_SIZE];
                    }

                    for (j = 0; j < NETLIST_PRESET_ARRAY_SIZE; j++)
                    {
                        _presetData[i][j] = 0xff;
                    }

                    // The fill counter restarts for each preset. The CPU, hardware, system, then
                    // perm-ID order matches the netlist parameter order.
                    paramFilled = 0;

                    // The CPU module writes first into the freshly cleared block, starting from a
                    // fill position of 0.
                    if ((_cpuModule != null) && (!_cpuModule.WritePresetData(i, _presetData[i], ref paramFilled)))
                    {
                        EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_PRESET_GENERATION), i + 1));
                        EvlerioLogger.Log(LOG_LEVEL_ERROR, String.Format("EvlerioBaseSchematic->GenerateNetList: Compile Error, preset generation error for Preset \"{0}\"!", i + 1));
                        return false;
                    }

                    // The error text names the group that failed: the CPU module uses the general
                    // preset text, the hardware and system modules have their own texts, and
                    // ordinary modules use the module text.
                    if ((_hardwareModule != null) && (!_hardwareModule.WritePresetData(i, _presetData[i], ref paramFilled)))
                    {
                        EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_PRESET_HW_GENERATION), i + 1));
                        EvlerioLogger.Log(LOG_LEVEL_ERROR, String.Format("EvlerioBaseSchematic->GenerateNetList: Compile Error, preset generation error for Preset \"{0}\"!", i + 1));
                        return false;
                    }

                    if ((_systemModule != null) && (!_systemModule.WritePresetData(i, _presetData[i], ref paramFilled)))
                    {
                        EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_PRESET_SYS_GENERATION), i + 1));
                        EvlerioLogger.Log(LOG_LEVEL_ERROR, String.Format("EvlerioBaseSchematic->GenerateNetList: Compile Error, preset generation error for Preset \"{0}\"!", i + 1));
                        return false;
                    }


                    for (j = 0; j < _expandedPermIDSortedComponentList.Count; j++)
                    {
                        tempCom = (DSPComponent)_expandedPermIDSortedComponentList.GetByIndex(j);
                        if (tempCom == null)
                        {
                            continue;
                        }

                        if (tempCom != null)
                        {
                            // A module failure stops the whole stage. Slots already filled for
                            // lower preset IDs keep their new data.
                            if (!tempCom.WritePresetData(i, _presetData[i], ref paramFilled))
                            {
                                EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_PRESET_MODULE_GENERATION), i + 1));
                                EvlerioLogger.Log(LOG_LEVEL_ERROR, String.Format("EvlerioBaseSchematic->GenerateNetList: Compile Error, preset generation error for Preset \"{0}\"!", i + 1));
                                return false;
                            }
                        }
                    }
                }
                else
                    _presetData[i] = null;
            }

            return true;
        }

        private bool generate3rdPartyControlData(int numOfControl)
        {
            // Fills _3rdPartyData with a count byte followed by entries, written first by the
            // fixed modules and then by the permanent-ID list. All of them write through one
            // writer, so each entry follows the previous one.
            uint paramFilled = 0;

            int j;

            DSPComponent tempCom;

            if (_3rdPartyData == null)
            {
                _3rdPartyData = new byte[NETLIST_PARAM_ARRAY_SIZE];
            }

            for (j = 0; j < NETLIST_PARAM_ARRAY_SIZE; j++)
            {
                _3rdPartyData[j] = 0xff;
            }

            // Layout: byte 0 holds the control count, followed by the entries. With no controls
            // the count byte is 0 and the rest stays 0xff. More than 100 controls fails without a
            // message.
            if (numOfControl <= 0)
            {
                _3rdPartyData[0] = 0x00;
                return true;
            }
            else if (numOfControl > 100)
            {
                return false;
            }

            using (BinaryWriter fillWriter = new BinaryWriter(new MemoryStream(_3rdPartyData, true)))
            {
                fillWriter.Write((byte)numOfControl);
                // paramFilled starts at 1 because the count byte already took position 0. It is
                // then passed by reference to every module's Write3rdPartyData.
                paramFilled = 1;

                if ((_cpuModule != null) && (!_cpuModule.Write3rdPartyData(fillWriter, ref paramFilled)))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_PRESET_GENERATION), 1));
                    EvlerioLogger.Log(LOG_LEVEL_ERROR, String.Format("EvlerioBaseSchematic->GenerateNetList: Compile Error, preset generation error for Preset \"{0}\"!", 1));
                    return false;
                }

                if ((_hardwareModule != null) && (!_hardwareModule.Write3rdPartyData(fillWriter, ref paramFilled)))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_PRESET_HW_GENERATION), 1));
                    EvlerioLogger.Log(LOG_LEVEL_ERROR, String.Format("EvlerioBaseSchematic->GenerateNetList: Compile Error, preset generation error for Preset \"{0}\"!", 1));
                    return false;
                }

                if ((_systemModule != null) && (!_systemModule.Write3rdPartyData(fillWriter, ref paramFilled)))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_PRESET_SYS_GENERATION), 1));
                    EvlerioLogger.Log(LOG_LEVEL_ERROR, String.Format("EvlerioBaseSchematic->GenerateNetList: Compile Error, preset generation error for Preset \"{0}\"!", 1));
                    return false;
                }

                for (j = 0; j < _expandedPermIDSortedComponentList.Count; j++)
                {
                    tempCom = (DSPComponent)_expandedPermIDSortedComponentList.GetByIndex(j);
                    if (tempCom == null)
                    {
                        continue;
                    }

                    if (tempCom != null)
                    {
                        // The first module failure ends the stage with false; the bytes already
                        // written stay in _3rdPartyData.
                        if (!tempCom.Write3rdPartyData(fillWriter, ref paramFilled))
                        {
                            EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMPILE_ERR_PRESET_MODULE_GENERATION), 1));
                            EvlerioLogger.Log(LOG_LEVEL_ERROR, String.Format("EvlerioBaseSchematic->GenerateNetList: Compile Error, preset generation error for Preset \"{0}\"!", 1));
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        // Save the compiled netlist data into the given file stream
        private bool saveCompiledNetlistToFile(FileStream netlistFS)
        {
            try
            {
                // Arrays are written in this fixed order with no separators, so a reader finds
                // each one by its offset. With all arrays present, _netlistModNumber starts at
                // 4096, _netlistDefaultValue at 40960 and _netlistDynamicID at 63488. A null array
                // is left out, and every later array moves up. The stream stays open for the
                // caller to close.
                if (_netlistData != null)
                    netlistFS.Write(_netlistData, 0, _netlistData.Length);
                if (_netlistModNumber != null)
                    netlistFS.Write(_netlistModNumber, 0, _netlistModNumber.Length);
                if (_netlistChannelNumber != null)
                    netlistFS.Write(_netlistChannelNumber, 0, _netlistChannelNumber.Length);
                if (_netlistAuxNumber != null)
                    netlistFS.Write(_netlistAuxNumber, 0, _netlistAuxNumber.Length);
                if (_netlistParamNumber != null)
                    netlistFS.Write(_netlistParamNumber, 0, _netlistParamNumber.Length);
                if (_netlistModType != null)
                    netlistFS.Write(_netlistModType, 0, _netlistModType.Length);
                if (_netlistDefaultValue != null)
                    netlistFS.Write(_netlistDefaultValue, 0, _netlistDefaultValue.Length);
                if (_netlistModuleName != null)
                    netlistFS.Write(_netlistModuleName, 0, _netlistModuleName.Length);
                if (_netlistNetworkIOConfig != null)
                    netlistFS.Write(_netlistNetworkIOConfig, 0, _netlistNetworkIOConfig.Length);
                if (_netlistPermID != null)
                    netlistFS.Write(_netlistPermID, 0, _netlistPermID.Length);
                if (_netlistDynamicID != null)
                    netlistFS.Write(_netlistDynamicID, 0, _netlistDynamicID.Length);
            }
            catch (Exception)
            {
                EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->saveCompiledNetlistToFile: Cannot write netlist data to file");
                return false;
            }


            return true;
        }

        // Save the compiled preset data to the file _user_system_directory + deviceID + "Preset.dat"
        private void saveCompiledPresetToDevice(ulong deviceID)
        {
            int j;

            uint i;

            FileStream presetFS;

            SystemPreset tempPreset = null;

            // Same temp name as the netlist and schematic steps. SaveCompiledDataToDevice has
            // already moved those files to their final names before calling this.
            string tempStr = EvlerioSystemSettings._user_system_directory + "temp_" + deviceID;

            if (File.Exists(tempStr))
            {
                File.Delete(tempStr);
            }

            try
            {

                if (_projectContainer != null)
                {
                    tempPreset = _projectContainer.GetProjectPreset();
                }

                if (tempPreset == null)
                {
                    EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->saveCompiledPresetToDevice: Cannot get System Preset Data. Operation Aborted");
                    return;
                }

                presetFS = File.Open(tempStr, FileMode.Create);

                // The file always holds 70 blocks of 20992 bytes (1,469,440 bytes), so slot N is
                // found at offset N * 20992. Any preset that is disabled, missing or rejected by
                // PreparePresetData is filled with 0xff.
                for (i = 0; i < MAX_PRESET_COUNT; i++)
                {
                    // Only whether PreparePresetData returns null decides the branch. The bytes
                    // written are _presetData[i] itself, as it stands after that call.
                    if (tempPreset.IsPresetEnable(i) && (_presetData[i] != null) && (_presetData[i].Length == NETLIST_PRESET_ARRAY_SIZE)
                        && (tempPreset.PreparePresetData(i, _presetData[i], tempPreset.IsPresetMute(i)) != null))
                    {
                        presetFS.Write(_presetData[i], 0, _presetData[i].Length);
                    }
                    else
                    {
                        for (j = 0; j < NETLIST_PRESET_ARRAY_SIZE; j++)
                        {
                            presetFS.WriteByte(0xff);
                        }
                    }
                }

                presetFS.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->saveCompiledPresetToDevice: Cannot write preset data to file");
                return;
            }

            string FinalFile = EvlerioSystemSettings._user_system_directory + deviceID + "Preset.dat";

            if (File.Exists(FinalFile))
            {
                File.Delete(FinalFile);
            }

            // The move is outside the try, so a failure here throws to SaveCompiledDataToDevice.
            File.Move(tempStr, FinalFile);
        }

        // Save the compiled 3rd party control data to the file _user_system_directory + deviceID + "rdParty.dat"
        private void saveCompiled3rdPartyConfigToDevice(ulong deviceID)
        {
            FileStream presetFS;

            string tempStr = EvlerioSystemSettings._user_system_directory + "temp_" + deviceID;

            if (File.Exists(tempStr))
            {
                File.Delete(tempStr);
            }

            try
            {
                presetFS = File.Open(tempStr, FileMode.Create);
                // Writes all 8192 bytes of _3rdPartyData. If it was never generated, Write throws
                // ArgumentNullException; the catch logs it, and no file is moved.
                presetFS.Write(_3rdPartyData, 0, _3rdPartyData.Length);
                presetFS.Close();

            }
            catch (Exception)
            {
                EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->saveCompiled3rdPartyConfigToDevice: Cannot write 3rd party data to file");
                return;
            }

            string FinalFile = EvlerioSystemSettings._user_system_directory + deviceID + "rdParty.dat";

            if (File.Exists(FinalFile))
            {
                File.Delete(FinalFile);
            }

            File.Move(tempStr, FinalFile);
        }

        //delegate all IO label change requests to parent
        private void invokeSchematicIOLabelChangedCallback(EvlerioIOEditingEventArgs e)
        {
            // Forwards the child's event args unchanged, but with this container as the sender
            // instead of the IO component.
            if (_IOChanger != null)
            {
                _IOChanger(this, e);
            }
        }

        /************************ INTERFACE COMMON UTILITY  **************************/
        public string GetHWPanelName()
        {
            return _hwPanelName;
        }
        public string GetTargetDeviceModel()
        {
            return _targetModel;
        }

        //find module name by module ID. only for main module, not submodule
        public string GetModuleName(ushort modID)
        {
            // Searches only top-level list entries and returns the name of the first DSP component
            // with this ID. If none matches, it checks the fixed modules in CPU, hardware, system
            // order. Returns null when nothing matches; a null list returns null without checking
            // the fixed modules.
            if (_componentList == null) return null;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == modID) && (component is DSPComponent))
                {
                    return component.GetObjectName();
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == modID))
            {
                return _cpuModule.GetObjectName();
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == modID))
            {
                return _hardwareModule.GetObjectName();
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == modID))
            {
                return _systemModule.GetObjectName();
            }

            return null;
        }

        //find the parameter name of the device by device ID and parameter ID. only for main module, not submodule
        public DSPParameterDefinition GetModuleParameter(ushort modID, ushort paramID)
        {
            // Same search as GetModuleName. The first module whose ID matches decides, and its
            // answer is returned even when it is null.
            if (_componentList == null) return null;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == modID) && (component is DSPComponent))
                {
                    return ((DSPComponent)component).GetParameterDefinition(paramID);
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == modID))
            {
                return _cpuModule.GetParameterDefinition(paramID);
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == modID))
            {
                return _hardwareModule.GetParameterDefinition(paramID);
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == modID))
            {
                return _systemModule.GetParameterDefinition(paramID);
            }

            return null;
        }

        //check whether a specified device exists in the schematic
        public bool ContainsDSPModule(DSPComponent dspModule, ushort moduleID)
        {
            // Both the reference and the ID must match. The list loop compares references without
            // a DSP type test, and a matching reference with a different ID is not a hit.
            if (_componentList == null) return false;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component == dspModule) && (component.GetObjectComponentID() == moduleID))
                {
                    return true;
                }
            }

            if ((_cpuModule != null) && (_cpuModule == dspModule) && (_cpuModule.GetObjectComponentID() == moduleID))
            {
                return true;
            }

            if ((_hardwareModule != null) && (_hardwareModule == dspModule) && (_hardwareModule.GetObjectComponentID() == moduleID))
            {
                return true;
            }

            if ((_systemModule != null) && (_systemModule == dspModule) && (_systemModule.GetObjectComponentID() == moduleID))
            {
                return true;
            }

            return false;
        }

        // Find the 3rd party control config by searching in all modules. 
        public DSP3rdPartyControl Get3rdPartyControlConfig(string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID)
        {
            // The first list component with this permanent ID answers, even when its answer is
            // null. The fixed modules are consulted only when no list entry has the ID, and a null
            // list returns null before any of them is checked.
            if (_componentList == null) return null;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == modulePermID) && (component is DSPComponent))
                {
                    return ((DSPComponent)component).Get3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == modulePermID))
            {
                return _cpuModule.Get3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == modulePermID))
            {
                return _hardwareModule.Get3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == modulePermID))
            {
                return _systemModule.Get3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
            }

            return null;

        }
        public DSP3rdPartyControl Get3rdPartyControlConfig(EvlerioDSPControlID controlID)
        {
            // Same lookup, keyed by the module permanent ID inside controlID.
            if (_componentList == null) return null;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == controlID.GetModulePermID()) && (component is DSPComponent))
                {
                    return ((DSPComponent)component).Get3rdPartyControlConfig(controlID);
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _cpuModule.Get3rdPartyControlConfig(controlID);
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _hardwareModule.Get3rdPartyControlConfig(controlID);
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _systemModule.Get3rdPartyControlConfig(controlID);
            }

            return null;
        }

        // Add a 3rd party control config to the targeted control and module
        public bool Add3rdPartyControlConfig(string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID, DSP3rdPartyControl dataItem)
        {
            // Adds to the first module whose ID matches, using the same search order as
            // Get3rdPartyControlConfig. Returns false when nothing matches or the list is null.
            if (_componentList == null) return false;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == modulePermID) && (component is DSPComponent))
                {
                    return ((DSPComponent)component).Add3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == modulePermID))
            {
                return _cpuModule.Add3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == modulePermID))
            {
                return _hardwareModule.Add3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == modulePermID))
            {
                return _systemModule.Add3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
            }

            return false;
        }
        public bool Add3rdPartyControlConfig(EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem)
        {
            if (_componentList == null) return false;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == controlID.GetModulePermID()) && (component is DSPComponent))
                {
                    return ((DSPComponent)component).Add3rdPartyControlConfig(controlID, dataItem);
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _cpuModule.Add3rdPartyControlConfig(controlID, dataItem);
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _hardwareModule.Add3rdPartyControlConfig(controlID, dataItem);
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _systemModule.Add3rdPartyControlConfig(controlID, dataItem);
            }

            return false;
        }

        // Remove a 3rd party control config to the targeted control and module
        public bool Remove3rdPartyControlConfig(string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID, DSP3rdPartyControl dataItem)
        {
            // Removes from the first matching module only, and returns that module's result as it
            // is.
            if (_componentList == null) return false;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == modulePermID) && (component is DSPComponent))
                {
                    return ((DSPComponent)component).Remove3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == modulePermID))
            {
                return _cpuModule.Remove3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == modulePermID))
            {
                return _hardwareModule.Remove3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == modulePermID))
            {
                return _systemModule.Remove3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
            }

            return false;
        }
        public bool Remove3rdPartyControlConfig(EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem)
        {
            if (_componentList == null) return false;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == controlID.GetModulePermID()) && (component is DSPComponent))
                {
                    return ((DSPComponent)component).Remove3rdPartyControlConfig(controlID, dataItem);
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _cpuModule.Remove3rdPartyControlConfig(controlID, dataItem);
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _hardwareModule.Remove3rdPartyControlConfig(controlID, dataItem);
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _systemModule.Remove3rdPartyControlConfig(controlID, dataItem);
            }

            return false;
        }

        // Remove all 3rd party control config inside the schematic object
        public bool Remove3rdPartyControlConfig()
        {
            // Clears the third-party configs of every module. Returns false only when the list is
            // null, in which case the fixed modules are skipped as well.
            if (_componentList == null) return false;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component is DSPComponent))
                {
                    ((DSPComponent)component).Remove3rdPartyControlConfig();
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.Remove3rdPartyControlConfig();
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.Remove3rdPartyControlConfig();
            }

            if (_systemModule != null)
            {
                _systemModule.Remove3rdPartyControlConfig();
            }

            return true;
        }

        // Remove 3rd party control config for a targeted module
        public bool Remove3rdPartyControlConfig(ushort moduleID, EvlerioUniqueObjectName nameChecker, ref int objectCount)
        {
            // Unlike the single-item overloads, every list entry with this ID is processed and its
            // result is ignored. A matching fixed module's result is returned; otherwise the
            // answer is true. objectCount is passed by reference through each call.
            if (_componentList == null) return false;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == moduleID) && (component is DSPComponent))
                {
                    ((DSPComponent)component).Remove3rdPartyControlConfig(nameChecker, ref objectCount);
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == moduleID))
            {
                return _cpuModule.Remove3rdPartyControlConfig(nameChecker, ref objectCount);
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == moduleID))
            {
                return _hardwareModule.Remove3rdPartyControlConfig(nameChecker, ref objectCount);
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == moduleID))
            {
                return _systemModule.Remove3rdPartyControlConfig(nameChecker, ref objectCount);
            }

            return true;
        }

        // Replace 3rd party control config to the targeted control and module
        public bool Replace3rdPartyControlConfig(string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID, DSP3rdPartyControl dataItem)
        {
            // Replaces on the first matching module, using the same search order as the add and
            // remove overloads.
            if (_componentList == null) return false;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == modulePermID) && (component is DSPComponent))
                {
                    return ((DSPComponent)component).Replace3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == modulePermID))
            {
                return _cpuModule.Replace3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == modulePermID))
            {
                return _hardwareModule.Replace3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == modulePermID))
            {
                return _systemModule.Replace3rdPartyControlConfig(moduleDefName, modulePermID, modType, channelID, auxID, paramID, dataItem);
            }

            return false;
        }
        public bool Replace3rdPartyControlConfig(EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem)
        {
            if (_componentList == null) return false;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component.GetObjectComponentID() == controlID.GetModulePermID()) && (component is DSPComponent))
                {
                    return ((DSPComponent)component).Replace3rdPartyControlConfig(controlID, dataItem);
                }
            }

            if ((_cpuModule != null) && (_cpuModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _cpuModule.Replace3rdPartyControlConfig(controlID, dataItem);
            }

            if ((_hardwareModule != null) && (_hardwareModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _hardwareModule.Replace3rdPartyControlConfig(controlID, dataItem);
            }

            if ((_systemModule != null) && (_systemModule.GetObjectComponentID() == controlID.GetModulePermID()))
            {
                return _systemModule.Replace3rdPartyControlConfig(controlID, dataItem);
            }

            return false;
        }

        public void Reconstruct3rdPartyControlName(EvlerioUniqueObjectName nameChecker, ref int numOfControl)
        {
            // numOfControl is passed by reference through every module in list-then-fixed order,
            // so the caller sets its starting value. A null list leaves it unchanged and skips the
            // fixed modules.
            if (_componentList == null) return;

            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (component is DSPComponent))
                {
                    ((DSPComponent)component).Reconstruct3rdPartyControlName(nameChecker, ref numOfControl);
                }
            }

            if (_cpuModule != null)
            {
                _cpuModule.Reconstruct3rdPartyControlName(nameChecker, ref numOfControl);
            }

            if (_hardwareModule != null)
            {
                _hardwareModule.Reconstruct3rdPartyControlName(nameChecker, ref numOfControl);
            }

            if (_systemModule != null)
            {
                _systemModule.Reconstruct3rdPartyControlName(nameChecker, ref numOfControl);
            }

        }

        public string GetParentDeviceDragType()
        {
            // Null when no device definition is set.
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetChildDragType();
            }
            return null;
        }


        public bool GetDeviceHideMips()
        {
            // A missing device definition counts as hiding MIPS. This matches
            // LoadPropertyAttributes, which shows the load figures only when a definition exists
            // and does not hide them.
            return ((_deviceDefinition == null) || (_deviceDefinition.IsHideMips()));
        }


        public void SetHWPanelName(string name)
        {
            _hwPanelName = name;
        }
        public void SetDeviceDefinition(DeviceDefinition devDef)
        {
            // Components already in the list were checked by allowComponentAdd against whatever
            // definition was set when they were added; this call does not recheck them.
            _deviceDefinition = devDef;
            // devDef must not be null. The target model saved to XML is the device name.
            _targetModel = _deviceDefinition.GetName();
        }

        public void GetCompiledData(ref uint netlistSize, ref string netlistHash, ref byte[] netlistData,
                                    ref uint schematicSize, ref string schematicHash, ref byte[] schematicData,
                                    ref byte[][] presetData)
        {
            // Compiles the files for device ID 0, then reads them back from "0NetlistData.dat",
            // "0Schematic.xml" and "0Preset.dat".
            SaveCompiledDataToDevice(0);

            // These paths match the ID 0 names written just above. The result of
            // SaveCompiledDataToDevice is not checked, so files from an earlier compile may be
            // read if that call failed.
            string filename = EvlerioSystemSettings._user_system_directory + "0NetlistData.dat";
            string fileSchematic = EvlerioSystemSettings._user_system_directory + "0Schematic.xml";
            string filePreset = EvlerioSystemSettings._user_system_directory + "0Preset.dat";

            try
            {
                byte[] tempData;

                FileStream mfs = File.Open(filename, FileMode.Open);
                netlistSize = Convert.ToUInt32(mfs.Length);
                netlistData = new byte[netlistSize];
                mfs.Read(netlistData, 0, (int)netlistSize);
                mfs.Close();

                // Only the first 4096 bytes, the netlist block, are hashed and reported as the
                // netlist size. The parameter arrays that follow in the file are still returned in
                // netlistData.
                tempData = new byte[4096];
                for (int i = 0; i < 4096; i++)
                {
                    tempData[i] = netlistData[i];
                }
                netlistHash = EvlerioUtility.GenerateArrayHashCode(tempData);
                netlistSize = 4096;

                mfs = File.Open(fileSchematic, FileMode.Open);
                schematicSize = Convert.ToUInt32(mfs.Length);
                schematicData = new byte[schematicSize];
                mfs.Read(schematicData, 0, (int)schematicSize);
                mfs.Close();

                // The schematic hash covers the bytes of the whole XML file. It is returned
                // through the ref parameter and is not stored in _schematicHash.
                schematicHash = EvlerioUtility.GenerateArrayHashCode(schematicData);

                mfs = File.Open(filePreset, FileMode.Open);
                presetData = new byte[MAX_PRESET_COUNT][];
                // Reads the 70 fixed-size blocks back in slot order, matching the layout written
                // by saveCompiledPresetToDevice.
                for (int i = 0; i < MAX_PRESET_COUNT; i++)
                {
                    presetData[i] = new byte[NETLIST_PRESET_ARRAY_SIZE];
                    mfs.Read(presetData[i], 0, NETLIST_PRESET_ARRAY_SIZE);
                }
                mfs.Close();
            }
            catch (Exception)
            {
                // On any error, the ref outputs keep whatever was assigned before it, so a partial
                // result is possible. Nothing but the log signals the failure.
                EvlerioLogger.Log(LOG_LEVEL_ERROR, "SchematicContainer->GetCompiledData: Error loading in compile data");
            }
        }


        /************************ EVENT HANDLER **************************/

        //need to notify parents that I/O has been changed
        private void component_IOLabelChangedHandler(object sender, EvlerioIOEditingEventArgs e)
        {
            invokeSchematicIOLabelChangedCallback(e);
        }


        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (!base.LoadPropertyAttributes(propertyList))
            {
                return false;
            }

            // The four load figures are added only with a definition that does not hide MIPS. They
            // hold the values from the last preCompile or from the loaded file.
            if ((_deviceDefinition != null) && (!_deviceDefinition.IsHideMips()))
            {
                propertyList.AddProperty(EvlerioPropertyType.SCHEMATIC_MIPS, _mips, true, null, null);
                propertyList.AddProperty(EvlerioPropertyType.SCHEMATIC_MEMORY1, _memory1, true, null, null);
                propertyList.AddProperty(EvlerioPropertyType.SCHEMATIC_MEMORY2, _memory2, true, null, null);
                propertyList.AddProperty(EvlerioPropertyType.SCHEMATIC_MEMORY3, _memory3, true, null, null);
            }

            // After the base has added its set, these calls mark NO_IO_DIRECTION read-only and
            // remove the IO, marker and meter properties from the list.
            propertyList.SetPropertyReadOnly(EvlerioPropertyType.NO_IO_DIRECTION);
            propertyList.ClearProperty(EvlerioPropertyType.COMMON_IO_DIRECTION);
            propertyList.ClearProperty(EvlerioPropertyType.COMMON_MARKER_ALIGNMENT);
            propertyList.ClearProperty(EvlerioPropertyType.COMMON_MARKER_DIRECTION);
            propertyList.ClearProperty(EvlerioPropertyType.COMMON_METER_STYLE_VERTICAL);

            propertyList.ClearProperty(EvlerioPropertyType.COMMON_METER_STYLE_HORIZONTAL);
            propertyList.ClearProperty(EvlerioPropertyType.COMMON_METER_TYPE);
            propertyList.ClearProperty(EvlerioPropertyType.COMMON_METER_LAYOUT);
            propertyList.ClearProperty(EvlerioPropertyType.COMMON_IO_SIDE);
            propertyList.ClearProperty(EvlerioPropertyType.COMMON_IO_MUTE_MODE);
            propertyList.ClearProperty(EvlerioPropertyType.COMMON_IO_LABEL_POSITION);

            return true;
        }

        /// <summary>
        /// The test needs components named exactly "ControlSine" and "ControlMeter". These two are
        /// left out of the module loop. The test runs on its own thread, which also shows message
        /// boxes and raises progress events.
        /// </summary>
        public bool StartQCTestSchematic(EvlerioDeviceID deviceID, bool random, bool burnIn, ref string message)
        {
            Thread qcThread = null;

            // References from an earlier run are cleared, so a failed lookup cannot reuse them.
            _qcSineSource = null;
            _qcResultMeter = null;

            _qcDevice = deviceID;
            _qcRandom = random;
            _qcBurnIn = burnIn;

            // If several components share a QC name, the last one in the list is used.
            foreach (EvlerioComponent c in _componentList)
            {

                if ((c != null) && (c is DSPComponent) && (c.GetObjectName() == QC_CONTROL_SINE_NAME))
                {
                    _qcSineSource = (DSPComponent)c;
                }

                if ((c != null) && (c is DSPComponent) && (c.GetObjectName() == QC_CONTROL_METER_NAME))
                {
                    _qcResultMeter = (DSPComponent)c;
                }
            }

            if ((_qcSineSource == null)||(_qcResultMeter==null))
            {
                message = string.Format("Cannot locate Control Sine Tone \"{0}\" or Meter \"{1}\". Cannot proceed!", QC_CONTROL_SINE_NAME, QC_CONTROL_METER_NAME);
                EvlerioLogger.Log(LOG_LEVEL_ERROR, message);
                EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            // A Thread is a foreground thread by default, so a running test keeps the process
            // alive until it ends. The method returns true as soon as the thread starts, before
            // any result.
            qcThread = new Thread(qcTestSchematic);
            if (qcThread != null)
            {
                qcThread.Start();
            }

            return true;
        }

        /// <summary>
        /// Clearing these flags is the only way to end a random or burn-in run. The worker thread
        /// checks them between rounds.
        /// </summary>
        public void StopQCTest()
        {
            _qcRandom = false;
            _qcBurnIn = false;
        }

        private void qcTestSchematic()
        {
            string message = null;
            string displayMessage;

            DSPComponent qcModule = null;

            EvlerioDSPDataValue qcData = new EvlerioDSPDataValue();

            Boolean successAll = true;

            // A worker started without the required objects clears both mode flags and ends
            // without raising any progress event.
            if ((_qcResultMeter == null) || (_qcSineSource == null) || (_qcDevice == null))
            {
                _qcRandom = false;
                _qcBurnIn = false;
                return;
            }

            invokeQCProgressCallback("Preparing test ...", false);


            Random ran;

            if (_qcRandom)
            {
                // The seed is the low 16 bits of the clock ticks, so only 65536 different
                // sequences are possible.
                ran = new Random((int)DateTime.Now.Ticks & 0xffff);
            }
            else
            {
                ran = null;
            }

            // The meter data object is fetched once here and read again inside every health check.
            qcData = _qcResultMeter.GetQCParameterDataObject(_qcDevice, 0, 0, ref message);

            // Burn-in skips every health check. A plain run checks before starting and after each
            // module, while random mode checks only once per full round.
            if ((!_qcBurnIn) && (!qcCheckHealthy(qcData, ref message)))
            {
                displayMessage = "Cannot Start...";
                EvlerioWindowsUtility.ShowErrorMessageBox(displayMessage + "\n" + message);
                invokeQCProgressCallback(displayMessage, true);
                _qcRandom = false;
                return;
            }


            if (!_qcBurnIn)
            {
                // The info box blocks this worker thread until the user confirms. Burn-in starts
                // without it.
                EvlerioWindowsUtility.ShowInfoMessageBox(string.Format("Will start perform device test for \"{0}\"\nPress OK to start.", _qcDevice.GetDeviceName()));
            }

            invokeQCProgressCallback("Starting QC test...", false);


            // Random mode repeats full rounds until _qcRandom is cleared or a check fails.
            // Otherwise one round runs. A failure to start a module ends that round but not the
            // loop.
            while (true)
            {
                // Each pass visits the list components except the QC sine and meter. StartQCTest
                // gets the random generator, which is null outside random mode, and the burn-in
                // flag.
                foreach (EvlerioComponent c in _componentList)
                {
                    message = null;
                    if ((c != null) && (c is DSPComponent) && (((DSPComponent)c) != _qcSineSource) && (((DSPComponent)c) != _qcResultMeter))
                    {
                        qcModule = (DSPComponent)c;
                        invokeQCProgressCallback(string.Format("Testing \"{0}\" ...", qcModule.GetObjectName()), false);
                        if (!qcModule.StartQCTest(_qcDevice, ran, _qcBurnIn, ref message))
                        {
                            displayMessage = string.Format("Fail to start on \"{0}\"\n", qcModule.GetObjectName());
                            EvlerioWindowsUtility.ShowErrorMessageBox(displayMessage + "\n" + message);
                            invokeQCProgressCallback(displayMessage, true);
                            successAll = false;
                            break;
                        }

                        if (!_qcBurnIn && !_qcRandom && !qcCheckHealthy(qcData, ref message))
                        {
                            displayMessage = string.Format("Failed at module \"{0}\"\n", qcModule.GetObjectName());
                            EvlerioWindowsUtility.ShowErrorMessageBox(displayMessage + "\n" + message);
                            invokeQCProgressCallback(displayMessage, true);
                            successAll = false;
                            break;
                        }

                    }
                }

                // In random mode the health check runs once after each round. qcModule holds the
                // last module started, so the message names that one.
                if (!_qcBurnIn && _qcRandom && !qcCheckHealthy(qcData, ref message))
                {
                    if (qcModule != null)
                    {
                        displayMessage = string.Format("Failed at module \"{0}\"\n", qcModule.GetObjectName());
                    }
                    else
                    {
                        displayMessage = "Failed without starting the test";
                    }

                    EvlerioWindowsUtility.ShowErrorMessageBox(displayMessage + "\n" + message);
                    invokeQCProgressCallback(displayMessage, true);
                    successAll = false;
                    break;
                }
                // A stop clears _qcRandom, which ends the loop here once the current round has
                // finished.
                if (!_qcRandom)
                {
                    break;
                }
            }

            // Success is reported only for a non-random run. A random run ends silently when it is
            // stopped.
            if (successAll && !_qcRandom)
            {
                message = "Complete Successfully";
                EvlerioWindowsUtility.ShowInfoMessageBox(message);
                invokeQCProgressCallback(message, true);
            }

            // _qcBurnIn is left as it was set; only StopQCTest or the missing-objects guard above
            // clears it.
            _qcRandom = false;
        }


        public DSPComponent LocateModule(string moduleName)
        {
            // Returns the first DSP component whose name equals moduleName exactly. The fixed
            // modules are not searched.
            foreach (EvlerioComponent c in _componentList)
            {
                if ((c != null) && (c is DSPComponent) && (c.GetObjectName() == moduleName))
                {
                    return (DSPComponent)c;
                }
            }

            return null;
        }

        public DSPComponent GetHardWareModule()
        {
            return _hardwareModule;
        }




        /// <summary>
        /// Turns the sine on and expects a raw meter value within -80100..-79900. Then it turns the
        /// sine off and expects -100..100. Any value outside these windows, or a failed toggle,
        /// counts as unhealthy.
        /// </summary>
        private bool qcCheckHealthy(EvlerioDSPDataValue meterData, ref string message)
        {

            // Toggle control sine and Check meter is toggling also
            if (!_qcSineSource.StartQCControlSine(_qcDevice, true, ref message))
            {
                return false;
            }

            // Example: a raw value of -80000 passes the tone check, while -79800 fails it. The
            // meter is read right after each toggle call returns.
            if ((meterData.QCGetRawDataValue() > -79900) || (meterData.QCGetRawDataValue() < -80100))
            {
                return false;
            }

            if (!_qcSineSource.StartQCControlSine(_qcDevice, false, ref message))
            {
                return false;
            }

            if ((meterData.QCGetRawDataValue() > 100) || (meterData.QCGetRawDataValue() < -100))
            {
                return false;
            }


            return true;
        }

        protected void invokeQCProgressCallback(string message, bool done)
        {
            // When called from qcTestSchematic, this runs on the QC worker thread, so subscribers
            // are invoked on that thread. Without subscribers the message is dropped.
            if (_qcProgressEventArg != null)
            {
                _qcProgressEventArg = new EvlerioQCEventArgs();
            }

            if(_qcProgress != null)
            {
                _qcProgressEventArg._message = message;
                _qcProgressEventArg._done = done;
                _qcProgress(this, _qcProgressEventArg);
            }
        }
    }
}
