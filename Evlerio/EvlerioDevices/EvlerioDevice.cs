/*
 * Models one networked DSP device on the host side. It reads and writes the device's attributes as
 * a DEVICE element of the user's SystemDevice.xml, and it resolves a DeviceDefinition from the
 * model name to answer capability questions. It also turns events from an attached
 * EvlerioDeviceProxyObject into its own status, readiness and change events. Long operations
 * (netlist, schematic, preset, panel, firmware and file transfers) are started by public Start…
 * methods, which stage their inputs in fields and run a private worker on a new thread that calls
 * the proxy's Synchronized… methods. Readiness is driven by the proxy's online and heartbeat
 * callbacks, which either mark the device ready at once or first fetch and cache its netlist and
 * schematic, then read current parameter values into DSP proxy objects. SetDeviceProxy has to be
 * called first; without a proxy, device operations only log an error or do nothing.
 */
using System;
using System.IO;
using System.Xml.XPath;
using System.Windows;
using System.Collections;
using System.Threading;
using System.Reflection;
using System.Security;
using System.Windows.Interop;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioProxys;
using Evlerio.EvlerioComponentDefinition;

namespace Evlerio.EvlerioDevices
{
    /// <summary>
    /// Fields used here but not declared here, such as _deviceID, _deviceName, _deviceModelName and
    /// the address byte arrays, are inherited from EvlerioDeviceID. Most overriding setters below
    /// call the base setter first and then mark the XML status as modified. The file-backed
    /// netlist, schematic, panel and preset buffers, the proxy link and all readiness flags belong
    /// to this class alone.
    /// </summary>
    public class EvlerioDevice: EvlerioDeviceID
    {
        //XML Devices File name
        private const string SYSTEM_DEVICE_XML_FILE = "SystemDevice.xml";
        private const string TEMP_PANEL_LIST_XML_FILE = "TempPanelList.xml";

        /// <summary>
        /// Element names used when writing. LoadXML finds elements through the two XPath constants
        /// below instead, so renaming an element means changing both the write name here and the
        /// read path there, or saved files stop loading.
        /// </summary>
        private const string DEVICE_NODE = "DEVICE";
        private const string PANEL_NODE = "PANEL";
        private const string EVLERIO_NODE = "EVLERIO";
        private const string DEVICES_NODE = "DEVICES";

        /// <summary>
        /// Evaluated from the document root by LoadSystemDevice. Only the first matching DEVICE
        /// element is ever loaded, which matches UpdateSystemDevice writing exactly one.
        /// </summary>
        private const string EVLERIO_DEVICE_NODE = "EVLERIO/DEVICES/DEVICE";
        /// <summary>
        /// Relative path evaluated on the DEVICE node being parsed, so it picks up only that
        /// device's own PANEL children.
        /// </summary>
        private const string CURRENT_PANEL_NODE = "./PANEL";

        /// <summary>
        /// Library entry used when a DEVICE element has no MODEL_NAME. The device then still gets a
        /// definition for capability queries, provided the device library defines an entry with
        /// this name.
        /// </summary>
        private const string UNKNOWN_DEVICE_MODEL_NAME = "Unknown";

        /// <summary>
        /// Attribute names shared by LoadXML and UpdateXML. Changing one changes the saved format.
        /// Files written under the old name then load without that value, because LoadXML skips or
        /// blanks attributes it cannot find instead of failing.
        /// </summary>
        private const string DEVICE_ID = "ID";
        private const string DEVICE_ANALOG_ID = "ANALOG_ID";
        private const string DEVICE_ANALOG_VERSION = "ANALOG_VERSION";
        private const string DEVICE_FRONTPANEL_ID = "PANEL_ID";
        private const string DEVICE_FRONTPANEL_VERSION = "PANEL_VERSION";
        private const string DEVICE_NAME = "NAME";
        private const string DEVICE_VERSOION = "VERSION";
        private const string DEVICE_IP = "IP";
        private const string DEVICE_MAC = "MAC";
        private const string DEVICE_MODEL_NAME = "MODEL_NAME";
        /// <summary>
        /// The boolean attributes VIRTUAL, DHCP, UNINIT and the two _DHCP_ ones are written as TRUE
        /// or FALSE. LoadXML compares case-sensitively, so only the exact text TRUE reads back as
        /// true.
        /// </summary>
        private const string DEVICE_IS_VIRTUAL = "VIRTUAL";
        private const string DEVICE_SCHEMATIC_NAME = "SCHEMATIC_NAME";
        private const string DEVICE_SCHEMATIC_SAVE_TIME = "SCHEMATIC_SAVE_TIME";
        private const string DEVICE_SCHEMATIC_HASH_CODE = "SCHEMATIC_HASH_CODE";
        private const string DEVICE_PANEL_NAME = "PANEL_NAME";
        private const string DEVICE_AUTHENTICATION = "AUTH";
        /// <summary>
        /// Eight independent password slots, each stored as its own attribute. UpdateXML writes a
        /// slot only when it is non-empty. Only PASSWORD0 takes part in IsDeviceHasPassword and
        /// IsDeviceLocked.
        /// </summary>
        private const string DEVICE_PASSWORD0 = "PASSWORD0";
        private const string DEVICE_PASSWORD1 = "PASSWORD1";
        private const string DEVICE_PASSWORD2 = "PASSWORD2";
        private const string DEVICE_PASSWORD3 = "PASSWORD3";
        private const string DEVICE_PASSWORD4 = "PASSWORD4";
        private const string DEVICE_PASSWORD5 = "PASSWORD5";
        private const string DEVICE_PASSWORD6 = "PASSWORD6";
        private const string DEVICE_PASSWORD7 = "PASSWORD7";

        /// <summary>
        /// Prefixes completed with the slot index, so slot 3 is stored as PRESET_NAME_3 and
        /// PRESET_HASH_3. Indices run from 0 to X_MAX_DEVICE_PRESET - 1 in both reading and
        /// writing.
        /// </summary>
        private const string DEVICE_PRESET_NAME = "PRESET_NAME_";
        private const string DEVICE_PRESET_HASH = "PRESET_HASH_";


        /// <summary>
        /// Hash, size and file-name triples for cached binary blobs. UpdateXML leaves out a size of
        /// zero and empty strings. LoadXML then leaves the size unchanged but sets the hash and
        /// file name to empty text when they are absent.
        /// </summary>
        private const string DEVICE_NETLIST_HASH = "NETLIST_HASH";
        private const string DEVICE_NETLIST_SIZE = "NETLIST_SIZE";
        private const string DEVICE_NETLIST_FILENAME = "NETLIST_FILE";
       
        private const string DEVICE_SCHEMATIC_HASH = "SCHEMATIC_HASH";
        private const string DEVICE_SCHEMATIC_SIZE = "SCHEMATIC_SIZE";
        private const string DEVICE_SCHEMATIC_FILENAME = "SCHEMATIC_FILE";

        private const string DEVICE_MINI_PANEL_HASH = "MINI_PANEL_HASH";
        private const string DEVICE_MINI_PANEL_SIZE = "MINI_PANEL_SIZE";
        private const string DEVICE_MINI_PANEL_FILENAME = "MINI_PANEL_FILE";

        private const string DEVICE_MINI_PANEL_XML_HASH = "MINI_PANEL_XML_HASH";
        private const string DEVICE_MINI_PANEL_XML_SIZE = "MINI_PANEL_XML_SIZE";
        private const string DEVICE_MINI_PANEL_XML_FILENAME = "MINI_PANEL_XML_FILE";

        private const string DEVICE_PRESET_FILENAME = "PRESET_FILE";

        private const string DEVICE_GATEWAY = "GATEWAY";
        private const string DEVICE_SUBNET_MASK = "SUBNET_MASK";
        private const string DEVICE_DHCP = "DHCP";
        private const string DEVICE_LAST_RECALLED_PRESET = "LAST_RECALLED_PRESET";
        private const string DEVICE_UNINITIALIZE = "UNINIT";
        private const string DEVICE_BOOTID = "BOOT_ID";
        /// <summary>
        /// The _1 and _2 address sets are saved and loaded with the same IP-string conversions as
        /// the main IP, gateway and subnet mask, and with the same TRUE/FALSE handling for their
        /// DHCP flags.
        /// </summary>
        private const string DANTE_IP_1 = "DANTE_IP_1";
        private const string DANTE_GATEWAY_1 = "DANTE_GATEWAY_1";
        private const string DANTE_SUBNET_MASK_1 = "DANTE_SUBNET_1";
        private const string DANTE_DHCP_1 = "DANTE_DHCP_1";
        private const string DANTE_IP_2 = "DANTE_IP_2";
        private const string DANTE_GATEWAY_2 = "DANTE_GATEWAY_2";
        private const string DANTE_SUBNET_MASK_2 = "DANTE_SUBNET_2";
        private const string DANTE_DHCP_2 = "DANTE_DHCP_2";

        /// <summary>
        /// Milliseconds that deviceWebServerFileListLoad blocks its worker thread between asking
        /// the proxy to clear configuration and starting the file uploads.
        /// </summary>
        private const int SITE_MANAGER_CLEAR_PROCESSING_TIME = 1000;

        /// <summary>
        /// Last heartbeat status word seen. It starts at DEVICE_STATUS_FLAG_UNKNOWN, so the first
        /// heartbeat counts as a change and gets decoded, unless it carries that exact value.
        /// </summary>
        private ushort _statusFlag = 0x8000;
        /// <summary>
        /// Panel names taken from PANEL children, stored with the name as both key and value so
        /// each name appears once. LoadXML takes _hashLock while adding; UpdateXML writes them back
        /// as PANEL child elements.
        /// </summary>
        private Hashtable _devicePanelNames = new Hashtable();

        /// <summary>
        /// Assigned to _statusFlag when the device is reset or reported offline, so the next
        /// heartbeat differs from the stored word and its bits are decoded again.
        /// </summary>
        private const ushort DEVICE_STATUS_FLAG_UNKNOWN = 0x8000;

        /// <summary>
        /// Fixed byte lengths of the netlist buffers. loadNetlistDataFromFile reads the cache file
        /// as these blocks back to back, 64512 bytes in all, and check-and-get writes them in the
        /// same order. Changing any size changes the on-disk layout of every cached netlist file.
        /// </summary>
        private const int NETLIST_BINARY_SIZE = 4096;
        private const int NETLIST_MODULE_ID_ARRAY_SIZE = 1024;
        private const int NETLIST_PARAM_ARRAY_SIZE = 8192;
        private const int NETLIST_INITIAL_ARRAY_SIZE = 16384;
        private const int NETLIST_MODULE_TYPE_ARRAY_SIZE = 4096;
        private const int NETLIST_MODULE_NAME_ARRAY_SIZE = 4096;
   
        /// <summary>
        /// Nothing is set up here. The definition stays null until LoadXML, DeviceCopy or a lazy
        /// reloadDeviceDeinition resolves it from the model name. No proxy exists until
        /// SetDeviceProxy attaches one.
        /// </summary>
        public EvlerioDevice()
		{
        }

        //==================================================================
        // DeviceCopy - copy device properties from EvlerioDeviceID.  This
        // will copy all basic device IDs from DeviceID.  The DeviceDefinition
        // object associated will be copied also.  Synchronizing flag and
        // IOState of device will also be copied from devID if applicable.
        //-------------------------------------------------------------------------
        public override void DeviceCopy(EvlerioDeviceID devID)
        {
            // The base copy runs first because it may replace the model name, and the definition
            // lookup on the next line has to use the new name.
            base.DeviceCopy(devID);
            // If the copied model name is empty, the previous definition, possibly null, is kept
            // rather than cleared.
            reloadDeviceDeinition();
            // A plain EvlerioDeviceID has no readiness state, so _deviceReady is copied only when
            // the source is a full EvlerioDevice. Busy, mute, overheat and the other status flags
            // are never copied by this method.
            if (devID is EvlerioDevice)
            {
                _deviceReady = ((EvlerioDevice)devID)._deviceReady;
            }
        }


        //==================================================================
        // LoadSystemDevice - Load the default system device xml under user's
        // Data directory
        public bool LoadSystemDevice()
        {
            String errorMsg;
            String filename;
            String userFilename;
            XPathDocument doc = null;
            XPathNavigator nav = null;
            XPathNavigator iterNav = null;

            XPathNodeIterator iterator = null;

            // The user copy is the one that is parsed and later rewritten; the install-directory
            // copy only seeds it the first time.
            userFilename = EvlerioSystemSettings._user_data_directory + SYSTEM_DEVICE_XML_FILE;

            // If none found under user's data directory, load from install directory and create one in user's data directory
            if (!File.Exists(userFilename))
            {
                // Compose the default system designer xml
                filename = Path.Combine(EvlerioSystemSettings._application_install_directory, "XMLs", SYSTEM_DEVICE_XML_FILE);
                // With neither the user file nor the install default present there is nothing to
                // seed from. Loading stops and the object keeps whatever values it already had.
                if (!File.Exists(filename))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->LoadSystemDevice: File not exists: {0}. Abort Device Loading", filename));
                    return false;
                }

                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "EvlerioDevice->LoadSystemDevice:User System Device XML not found, creating from system default");
                // Copy the default
                if (File.Exists(filename))
                    File.Copy(filename, userFilename);
            }

            // The file's declared XML type is checked before parsing, so a different kind of XML
            // placed under this name is rejected instead of read as devices. A rejected user file
            // is not replaced by the default; it stays as it is.
            if (EvlerioXMLFile.RetrieveEvlerioXMLType(userFilename) != EvlerioXMLType.SYSTEM_XML)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->LoadSystemDevice: Invalid XML file: {0}", userFilename));
                return false;
            }

            // Parse errors and anything thrown from LoadXML end here and make the method return
            // false. An example is a numeric attribute out of range for its field. Fields LoadXML
            // had already set before the failure keep their new values.
            try
            {
                doc = new XPathDocument(userFilename);
                nav = doc.CreateNavigator();
                // Only the first DEVICE element is used. A file without one still returns true,
                // with nothing loaded except the version override below.
                iterator = nav.Select(EVLERIO_DEVICE_NODE);

                // A DEVICE element found here goes to LoadXML on a cloned navigator, so LoadXML's
                // own relative selections start from that element.
                if (iterator.MoveNext())
                {
                    iterNav = iterator.Current.Clone();
                    LoadXML(iterNav);
                }

                // The file's version is replaced by the application's system version after LoadXML
                // has already run CheckDeviceVersion. The version warning and error flags
                // therefore reflect the version read from the file, not this one.
                _deviceVersion = EvlerioSystemSettings._system_version;
            }
            catch (Exception e)
            {
                if (e != null)
                {
                    errorMsg = e.Message;
                }
                else
                {
                    errorMsg = "Null Exception e";
                }
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->LoadSystemDevice: Load Error {0}", errorMsg));
                return false;
            }
            return true;
        }


        //==================================================================
        // UpdateSystemDevice - Update the Evlerio system xml file, this
        // function is called when SystemSetting::SaveSettings() is called to
        // store system settings to xml.
        //
        // Path is already confirmed when device XML is created
        //
        // The whole SystemDevice.xml will be updated into this file.
        public bool UpdateSystemDevice()
        {
            // Same concatenated path that LoadSystemDevice reads, so the user data directory must
            // end with a separator here too.
            String path = EvlerioSystemSettings._user_data_directory +
                            SYSTEM_DEVICE_XML_FILE;

            // The new content is written completely to this temp file before the real file is
            // touched. If writing throws, the existing SystemDevice.xml is left as it was.
            String tempPath = path + "_temp";

            // FileMode.Create truncates any temp file left from an earlier save, so stale content
            // never mixes with the new.
            FileStream th = File.Open(tempPath, FileMode.Create);

            // Add XML header at the beginning
            EvlerioXMLFile.WriteXMLHeader(th, EvlerioXMLType.SYSTEM_XML);

            // The file holds only this object's DEVICE element wrapped in DEVICES, between the
            // header and footer. LoadSystemDevice reads that single element back.
            String tempString = String.Format("  <{0}>\n", DEVICES_NODE);
            EvlerioUtility.FileAddText(th, tempString);

            // UpdateXML returns true but writes nothing when the XML status is not one of its
            // three accepted states. The saved file then has an empty DEVICES element.
            if (!UpdateXML(th))
            {
                return false;
            }

            tempString = String.Format("  </{0}>\n", DEVICES_NODE);
            EvlerioUtility.FileAddText(th, tempString);

            // Add the XML footer at the end
            EvlerioXMLFile.WriteXMLFooter(th);

            th.Close();

            // The replacement is a delete followed by a copy, not a move. The temp file stays on
            // disk afterwards and is overwritten by the next save.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            if (File.Exists(tempPath))
            {
                File.Copy(tempPath, path);
            }

            return true;
        }

        //==================================================================
        // LoadXML - Import this EvlerioDevice object properties from XPathNavigator
        // The XML may be in history version.  This parser will ignore non-recogrised
        // parameters in the string.
        public ulong LoadXML(XPathNavigator nav)
        {
            String str = null;
            String macAdd = null;
            String ipAdd = null;
            String gatewayAdd = null;
            String subnetMask = null;
            String isVirtual = null;
            String dhcp = null;
            String panelName = null;

            String ip_1_add = null;
            String gateway_1_add = null;
            String subnetMask_1 = null;
            String ip_2_add = null;
            String gateway_2_add = null;
            String subnetMask_2 = null;
            String dhcp_1 = null;
            String dhcp_2 = null;
            String uninit = null;

            XPathNavigator panelNav = null;
            XPathNodeIterator iterator = null;

            // Get device identification
            str = nav.GetAttribute(DEVICE_ID, String.Empty);
            // GetAttribute returns an empty string for a missing attribute, so numeric fields are
            // converted only when text is present and otherwise keep their current values. Text
            // that does not parse, or exceeds the field's range (for example 256 for a byte
            // field), throws out of this method to its caller.
            if (str != null && str != "")
            {
                // _deviceID has to be read before the MAC, which is rebuilt from it further down,
                // whatever the MAC attribute says.
                _deviceID = Convert.ToUInt64(str);
            }
            str = nav.GetAttribute(DEVICE_ANALOG_ID, String.Empty);
            if (str != null && str != "")
            {
                // Index 0 holds the ID and index 1 the version, both for the analog info and the
                // front-panel info arrays. Those arrays come from the base class and must already
                // have at least two elements.
                _deviceAnalogInfo[0] = Convert.ToByte(str);
            }
            str = nav.GetAttribute(DEVICE_ANALOG_VERSION, String.Empty);
            if (str != null && str != "")
            {
                _deviceAnalogInfo[1] = Convert.ToByte(str);
            }
            str = nav.GetAttribute(DEVICE_FRONTPANEL_ID, String.Empty);
            if (str != null && str != "")
            {
                _deviceFrontPanelInfo[0] = Convert.ToByte(str);
            }
            str = nav.GetAttribute(DEVICE_FRONTPANEL_VERSION, String.Empty);
            if (str != null && str != "")
            {
                _deviceFrontPanelInfo[1] = Convert.ToByte(str);
            }

            // Get device information
            _deviceName = nav.GetAttribute(DEVICE_NAME, String.Empty);
            // String attributes are assigned unconditionally. A missing NAME, VERSION or
            // MODEL_NAME becomes an empty string and replaces any earlier value, and an empty
            // model name then selects the Unknown definition below.
            _deviceVersion = nav.GetAttribute(DEVICE_VERSOION, String.Empty);
            // The MAC text is kept only to compare with the ID-derived address later; it is never
            // stored.
            macAdd = nav.GetAttribute(DEVICE_MAC, String.Empty);
            ipAdd = nav.GetAttribute(DEVICE_IP, String.Empty);
            _deviceModelName = nav.GetAttribute(DEVICE_MODEL_NAME, String.Empty);
            isVirtual = nav.GetAttribute(DEVICE_IS_VIRTUAL, String.Empty);
            str = nav.GetAttribute(DEVICE_LAST_RECALLED_PRESET, String.Empty);
            if (str != null && str != "")
            {
                // A missing LAST_RECALLED_PRESET keeps the current value. Present text must fit a
                // ushort, 0 to 65535, or the conversion throws.
                _deviceLastRecalledPreset = Convert.ToUInt16(str);
            }

            // AUTH is the stored session authentication string that IsDeviceLocked compares with
            // PASSWORD0. A missing attribute loads as an empty string.
            _deviceAuthentication = nav.GetAttribute(DEVICE_AUTHENTICATION, String.Empty);
            _devicePassword0 = nav.GetAttribute(DEVICE_PASSWORD0, String.Empty);
            _devicePassword1 = nav.GetAttribute(DEVICE_PASSWORD1, String.Empty);
            _devicePassword2 = nav.GetAttribute(DEVICE_PASSWORD2, String.Empty);
            _devicePassword3 = nav.GetAttribute(DEVICE_PASSWORD3, String.Empty);
            _devicePassword4 = nav.GetAttribute(DEVICE_PASSWORD4, String.Empty);
            _devicePassword5 = nav.GetAttribute(DEVICE_PASSWORD5, String.Empty);
            _devicePassword6 = nav.GetAttribute(DEVICE_PASSWORD6, String.Empty);
            _devicePassword7 = nav.GetAttribute(DEVICE_PASSWORD7, String.Empty);

            gatewayAdd = nav.GetAttribute(DEVICE_GATEWAY, String.Empty);
            subnetMask = nav.GetAttribute(DEVICE_SUBNET_MASK, String.Empty);
            dhcp = nav.GetAttribute(DEVICE_DHCP, String.Empty);
            // DHCP, UNINIT and the other flags are read as text now and turned into booleans only
            // after all attributes are collected.
            uninit = nav.GetAttribute(DEVICE_UNINITIALIZE, String.Empty);
            str = nav.GetAttribute(DEVICE_BOOTID, String.Empty);
            if (str != null && str != "")
            {
                _deviceBootID = Convert.ToUInt16(str);
            }

            // Address text for the _1 and _2 sets is collected here and converted into byte arrays
            // further down, with the main IP, gateway and mask.
            ip_1_add = nav.GetAttribute(DANTE_IP_1, String.Empty);
            gateway_1_add = nav.GetAttribute(DANTE_GATEWAY_1, String.Empty);
            subnetMask_1 = nav.GetAttribute(DANTE_SUBNET_MASK_1, String.Empty);
            ip_2_add = nav.GetAttribute(DANTE_IP_2, String.Empty);
            gateway_2_add = nav.GetAttribute(DANTE_GATEWAY_2, String.Empty);
            subnetMask_2 = nav.GetAttribute(DANTE_SUBNET_MASK_2, String.Empty);
            dhcp_1 = nav.GetAttribute(DANTE_DHCP_1, String.Empty);
            dhcp_2 = nav.GetAttribute(DANTE_DHCP_2, String.Empty);


            // Each blob's hash and file name are plain strings. Its size is converted to UInt32
            // only when the attribute is present, so a missing size keeps the previous number.
            _netlistHash = nav.GetAttribute(DEVICE_NETLIST_HASH, String.Empty);
            _netlistDataFileName = nav.GetAttribute(DEVICE_NETLIST_FILENAME, String.Empty);
            str = nav.GetAttribute(DEVICE_NETLIST_SIZE, String.Empty);
            if (str != null && str != "")
            {
                _netlistSize = Convert.ToUInt32(str);
            }

            _schematicHash = nav.GetAttribute(DEVICE_SCHEMATIC_HASH, String.Empty);
            _schematicFileName = nav.GetAttribute(DEVICE_SCHEMATIC_FILENAME, String.Empty);
            str = nav.GetAttribute(DEVICE_SCHEMATIC_SIZE, String.Empty);
            if (str != null && str != "")
            {
                _schematicSize = Convert.ToUInt32(str);
            }

            _miniPanelHash = nav.GetAttribute(DEVICE_MINI_PANEL_HASH, String.Empty);
            _miniPanelFileName = nav.GetAttribute(DEVICE_MINI_PANEL_FILENAME, String.Empty);
            str = nav.GetAttribute(DEVICE_MINI_PANEL_SIZE, String.Empty);
            if (str != null && str != "")
            {
                _miniPanelSize = Convert.ToUInt32(str);
            }

            _miniPanelXMLHash = nav.GetAttribute(DEVICE_MINI_PANEL_XML_HASH, String.Empty);
            _miniPanelXMLFileName = nav.GetAttribute(DEVICE_MINI_PANEL_XML_FILENAME, String.Empty);
            str = nav.GetAttribute(DEVICE_MINI_PANEL_XML_SIZE, String.Empty);
            if (str != null && str != "")
            {
                _miniPanelXMLSize = Convert.ToUInt32(str);
            }

            // Convert to properties
            _deviceIsVirtual = (isVirtual != null && isVirtual == "TRUE") ? true : false;
            // Exact match on TRUE: an absent attribute, FALSE or lower-case true all give false.
            _deviceDHCP = (dhcp != null && dhcp == "TRUE") ? true : false;
            _danteDHCP_1 = (dhcp_1 != null && dhcp_1 == "TRUE") ? true : false;
            _danteDHCP_2 = (dhcp_2 != null && dhcp_2 == "TRUE") ? true : false;
            _deviceUnInitialized = (uninit != null && uninit == "TRUE") ? true : false;

            // Convert to PhyID
            EvlerioUtility.ULongToMacAddress(_deviceID, _deviceMac);

            // Each address string is handed to the utility together with the existing byte array;
            // the array reference itself is never replaced, so the arrays keep the size the base
            // class gave them.
            if (ipAdd != null)
            {
                EvlerioUtility.IPAddressToByteArray(ipAdd, _deviceIp);
            }

            if (gatewayAdd != null)
            {
                EvlerioUtility.IPAddressToByteArray(gatewayAdd, _deviceGateway);
            }
            if (subnetMask != null)
            {
                EvlerioUtility.IPAddressToByteArray(subnetMask, _deviceSubnetMask);
            }

            if (ip_1_add != null)
            {
                EvlerioUtility.IPAddressToByteArray(ip_1_add, _danteIp_1);
            }

            if (gateway_1_add != null)
            {
                EvlerioUtility.IPAddressToByteArray(gateway_1_add, _danteGateway_1);
            }
            if (subnetMask_1 != null)
            {
                EvlerioUtility.IPAddressToByteArray(subnetMask_1, _danteSubnetMask_1);
            }

            if (ip_2_add != null)
            {
                EvlerioUtility.IPAddressToByteArray(ip_2_add, _danteIp_2);
            }

            if (gateway_2_add != null)
            {
                EvlerioUtility.IPAddressToByteArray(gateway_2_add, _danteGateway_2);
            }
            if (subnetMask_2 != null)
            {
                EvlerioUtility.IPAddressToByteArray(subnetMask_2, _danteSubnetMask_2);
            }

            // The MAC is always derived from the device ID. A differing MAC attribute only logs a
            // warning and is otherwise ignored, and the next save writes the derived MAC.
            if (macAdd != EvlerioUtility.MacAddressToString(_deviceMac))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioDevice->LoadXML: Mac address not match with device ID, use Device ID to override");
            }

            // Locate device definition
            if (_deviceModelName != null && _deviceModelName != "")
            {
                // The library lookup is keyed by model name. Any non-null result must be a
                // DeviceDefinition, or the cast throws InvalidCastException out of this method.
                _deviceDefinition = (DeviceDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DEVICE_COMPONENT, _deviceModelName);
            }
            else
            {
                // Falls back to the library entry named Unknown, so capability queries can still
                // answer for a device saved without a model name; a warning is logged each time.
                _deviceDefinition = (DeviceDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DEVICE_COMPONENT, UNKNOWN_DEVICE_MODEL_NAME);
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioDevice->LoadXML: Device Model Name is Null. Setting as unknown device");
            }

            // Each PANEL child with a non-empty PANEL_NAME is added. Hashtable.Add throws
            // ArgumentException for a key already present, so a repeated name in the file, or one
            // left from an earlier LoadXML on this same object, aborts the load here.
            iterator = nav.Select(CURRENT_PANEL_NODE);
            while (iterator.MoveNext())
            {
                panelNav = iterator.Current.Clone();

                panelName = panelNav.GetAttribute(DEVICE_PANEL_NAME, String.Empty);
                if (panelName != null && panelName != "")
                {
                    lock (_hashLock)
                    {
                        _devicePanelNames.Add(panelName, panelName);
                    }
                }
            }

            // Get preset enable & names
            _presetDataFileName = nav.GetAttribute(DEVICE_PRESET_FILENAME, String.Empty);
            // A slot is marked enabled (0) only when both its name and hash are present. Slots
            // missing either keep whatever enable byte they had, but their name and hash are still
            // overwritten with the empty strings read.
            for (int i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
            {
                _presetNames[i] = nav.GetAttribute(DEVICE_PRESET_NAME + i, String.Empty);
                _presetHashs[i] = nav.GetAttribute(DEVICE_PRESET_HASH + i, String.Empty);
                if (_presetNames[i] != null && _presetNames[i] != "" 
                    && _presetHashs[i] != null && _presetHashs[i] != "")
                {
                    _presetEnables[i] = 0;
                }
            }

            // Set XML Status to updated
            _xmlStatus = DeviceXMLStatus.XML_UPDATED;

            // Runs after the definition lookup because it compares _deviceVersion with the
            // definition's minimum firmware version.
            CheckDeviceVersion();

            // The ID is returned so the caller can key the loaded device. If the element had no ID
            // attribute, this is whatever _deviceID held before.
            return _deviceID;
        }

        //==================================================================
        // UpdateXML - Export this EvlerioDevice object properties to XML file stream
        // The whole SystemDevice.xml will be updated into this file.
        public bool UpdateXML(FileStream fs)
        {
            int i;
            String tempString = null;
            // The event delegate is copied to a local first, so a subscriber removed on another
            // thread between the null check and the call cannot cause a null invocation.
            DeviceSavedEventHandler deviceSavedEvent = DeviceSaved;

            // Check incoming valid filestream
            if (fs == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->UpdateXML: Null file stream");
                return false;
            }

            // Any other status writes nothing and still returns true, so the device simply has no
            // element in that save.
            if (_xmlStatus == DeviceXMLStatus.PENDING_UPDATE ||
                _xmlStatus == DeviceXMLStatus.XML_UPDATED ||
                _xmlStatus == DeviceXMLStatus.MODIFIED)
            {
                // Update device node
                tempString = String.Format("    <{0}", DEVICE_NODE);

                // Update device identification
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_ID, _deviceID);
                // Numeric IDs and info bytes are written as decimal text, the form LoadXML's
                // Convert calls expect when reading them back.
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_ANALOG_ID, _deviceAnalogInfo[0]);
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_ANALOG_VERSION, _deviceAnalogInfo[1]);
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_FRONTPANEL_ID, _deviceFrontPanelInfo[0]);
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_FRONTPANEL_VERSION, _deviceFrontPanelInfo[1]);

                // Update Device Info
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_NAME, SecurityElement.Escape(_deviceName));
                // SecurityElement.Escape turns ampersands, angle brackets, quotes and apostrophes
                // into entities, so free text cannot end the attribute early. The XPath reader
                // unescapes them again on load.
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_VERSOION, SecurityElement.Escape(_deviceVersion));

                // Optional blob attributes are written only when set, so a device that never
                // cached a netlist gets no NETLIST_* attributes. A size of 0 and an empty or null
                // string both count as not set.
                if (_netlistHash != null && _netlistHash != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_NETLIST_HASH, SecurityElement.Escape(_netlistHash));
                }
                if (_netlistSize != 0)
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_NETLIST_SIZE, _netlistSize);
                }
                if (_netlistDataFileName != null && _netlistDataFileName != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_NETLIST_FILENAME, SecurityElement.Escape(_netlistDataFileName));
                }

                if (_schematicHash != null && _schematicHash != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_SCHEMATIC_HASH, SecurityElement.Escape(_schematicHash));
                }
                if (_schematicSize != 0)
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_SCHEMATIC_SIZE, _schematicSize);
                }
                if (_schematicFileName != null && _schematicFileName != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_SCHEMATIC_FILENAME, SecurityElement.Escape(_schematicFileName));
                }

                if (_miniPanelHash != null && _miniPanelHash != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_MINI_PANEL_HASH, SecurityElement.Escape(_miniPanelHash));
                }
                if (_miniPanelSize != 0)
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_MINI_PANEL_SIZE, _miniPanelSize);
                }
                if (_miniPanelFileName != null && _miniPanelFileName != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_MINI_PANEL_FILENAME, SecurityElement.Escape(_miniPanelFileName));
                }

                if (_miniPanelXMLHash != null && _miniPanelXMLHash != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_MINI_PANEL_XML_HASH, SecurityElement.Escape(_miniPanelXMLHash));
                }
                if (_miniPanelXMLSize != 0)
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_MINI_PANEL_XML_SIZE, _miniPanelXMLSize);
                }
                if (_miniPanelXMLFileName != null && _miniPanelXMLFileName != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_MINI_PANEL_XML_FILENAME, SecurityElement.Escape(_miniPanelXMLFileName));
                }

                // Model name, flags, last preset number and the main addresses are always written,
                // even when empty or zero, so they always round-trip through LoadXML.
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_MODEL_NAME, SecurityElement.Escape(_deviceModelName));
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_IS_VIRTUAL, (_deviceIsVirtual) ? "TRUE" : "FALSE");
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_LAST_RECALLED_PRESET, _deviceLastRecalledPreset);
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_IP, EvlerioUtility.IpAddressToString(_deviceIp));
                // The MAC written is the one LoadXML derived from the device ID, not the MAC
                // attribute it read.
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_MAC, EvlerioUtility.MacAddressToString(_deviceMac));

                // Update device authentication
                if (_deviceAuthentication != null && _deviceAuthentication != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_AUTHENTICATION, SecurityElement.Escape(_deviceAuthentication));
                }
                // Each password slot is written only when non-empty, so clearing a slot removes
                // its attribute from the file on the next save.
                if (_devicePassword0 != null && _devicePassword0 != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_PASSWORD0, SecurityElement.Escape(_devicePassword0));
                }
                if (_devicePassword1 != null && _devicePassword1 != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_PASSWORD1, SecurityElement.Escape(_devicePassword1));
                }
                if (_devicePassword2 != null && _devicePassword2 != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_PASSWORD2, SecurityElement.Escape(_devicePassword2));
                }
                if (_devicePassword3 != null && _devicePassword3 != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_PASSWORD3, SecurityElement.Escape(_devicePassword3));
                }
                if (_devicePassword4 != null && _devicePassword4 != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_PASSWORD4, SecurityElement.Escape(_devicePassword4));
                }
                if (_devicePassword5 != null && _devicePassword5 != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_PASSWORD5, SecurityElement.Escape(_devicePassword5));
                }
                if (_devicePassword6 != null && _devicePassword6 != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_PASSWORD6, SecurityElement.Escape(_devicePassword6));
                }
                if (_devicePassword7 != null && _devicePassword7 != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_PASSWORD7, SecurityElement.Escape(_devicePassword7));
                }

                tempString += String.Format(" {0}=\"{1}\"", DEVICE_GATEWAY, EvlerioUtility.IpAddressToString(_deviceGateway));
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_SUBNET_MASK, EvlerioUtility.IpAddressToString(_deviceSubnetMask));
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_DHCP, (_deviceDHCP) ? "TRUE" : "FALSE");
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_UNINITIALIZE, (_deviceUnInitialized) ? "TRUE" : "FALSE");
                tempString += String.Format(" {0}=\"{1}\"", DEVICE_BOOTID, _deviceBootID);

                tempString += String.Format(" {0}=\"{1}\"", DANTE_IP_1, EvlerioUtility.IpAddressToString(_danteIp_1));
                tempString += String.Format(" {0}=\"{1}\"", DANTE_GATEWAY_1, EvlerioUtility.IpAddressToString(_danteGateway_1));
                tempString += String.Format(" {0}=\"{1}\"", DANTE_SUBNET_MASK_1, EvlerioUtility.IpAddressToString(_danteSubnetMask_1));
                tempString += String.Format(" {0}=\"{1}\"", DANTE_DHCP_1, (_danteDHCP_1) ? "TRUE" : "FALSE");

                tempString += String.Format(" {0}=\"{1}\"", DANTE_IP_2, EvlerioUtility.IpAddressToString(_danteIp_2));
                tempString += String.Format(" {0}=\"{1}\"", DANTE_GATEWAY_2, EvlerioUtility.IpAddressToString(_danteGateway_2));
                tempString += String.Format(" {0}=\"{1}\"", DANTE_SUBNET_MASK_2, EvlerioUtility.IpAddressToString(_danteSubnetMask_2));
                tempString += String.Format(" {0}=\"{1}\"", DANTE_DHCP_2, (_danteDHCP_2) ? "TRUE" : "FALSE");

                // Save preset enable & names
                if (_presetDataFileName != null && _presetDataFileName != "")
                {
                    tempString += String.Format(" {0}=\"{1}\"", DEVICE_PRESET_FILENAME, SecurityElement.Escape(_presetDataFileName));
                }
                // Mirrors LoadXML's rule: a preset is saved only with both a name and a hash. A
                // slot with just one of them loses it on the next save.
                for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
                {
                    if (_presetNames[i] != null && _presetNames[i] != "" 
                        && _presetHashs[i] != null && _presetHashs[i] != "")
                    {
                        tempString += String.Format(" {0}=\"{1}\"", DEVICE_PRESET_NAME + i, SecurityElement.Escape(_presetNames[i]));
                        tempString += String.Format(" {0}=\"{1}\"", DEVICE_PRESET_HASH + i, SecurityElement.Escape(_presetHashs[i]));
                    }
                }

                // The attribute list is written first as an unclosed start tag; the text written
                // next closes it, so the two writes together form one element.
                EvlerioUtility.FileAddText(fs, tempString);

                // call panel range updating
                if (_devicePanelNames != null && _devicePanelNames.Count > 0)
                {
                    // With panel names, the element gets one empty PANEL child per name and a
                    // separate closing tag; without them it is closed straight away. Hashtable
                    // enumeration order is not defined, so PANEL children may be written in a
                    // different order than they were read.
                    tempString = ">\n";
                    foreach (String key in _devicePanelNames.Keys)
                    {
                        if (key != null)
                        {
                            tempString += String.Format("      <{0} {1}=\"{2}\"></{3}>\n", PANEL_NODE, DEVICE_PANEL_NAME, SecurityElement.Escape(key), PANEL_NODE);
                        }
                    }
                    tempString += String.Format("    </{0}>\n", DEVICE_NODE);
                }
                else
                {
                    tempString = String.Format(">\n    </{0}>\n", DEVICE_NODE);
                }

                EvlerioUtility.FileAddText(fs, tempString);

                // Callback after device updated
                _xmlStatus = DeviceXMLStatus.XML_UPDATED;
                // The status becomes XML_UPDATED only after both writes went through; a stream
                // exception propagates before this point and leaves it unchanged. DeviceSaved is
                // raised synchronously on the caller's thread with freshly constructed arguments.
                if (deviceSavedEvent != null)
                {
                    EvlerioDevicePropertyChangedEventArgs args = new EvlerioDevicePropertyChangedEventArgs();
                    deviceSavedEvent(this, args);
                }
            }
            return true;
        }



        //==================================================================
        // SetDeviceProxy - Set the device proxy object and register all
        // event handling for UI relating device status changes
        public void SetDeviceProxy(EvlerioDeviceProxyObject proxy)
        {
            // Null is refused before anything is stored, so an earlier proxy, if any, stays
            // attached.
            if (proxy == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->SetDeviceProxy: Null proxy object detected. cannot setup device properly");
                return;
            }

            // Nothing is unsubscribed here. A second call adds another full set of handlers, so
            // passing the same proxy twice makes each of its events run these handlers twice.
            _proxy = proxy;

            // Register to device status update call back
            _proxy.DeviceStatusUpdate +=
                 new Evlerio.EvlerioProxys.StatusChangedEventHandler(NetThread_DeviceOnlineStatusUpdateHandler);

            // Heartbeats carry the status word decoded in NetThread_DeviceHeartBeatUpdateHandler.
            // All these handlers run on whatever thread the proxy raises its events from.
            _proxy.DeviceHeartBeatUpdate +=
                 new Evlerio.EvlerioProxys.StatusChangedEventHandler(NetThread_DeviceHeartBeatUpdateHandler);

            _proxy.DeviceModified +=
                 new Evlerio.EvlerioProxys.DeviceModifiedEventHandler(NetThread_DeviceModifiedHandler);

            _proxy.DeviceNetworkModified +=
                 new Evlerio.EvlerioProxys.DeviceModifiedEventHandler(NetThread_DeviceNetworkModifiedHandler);

            _proxy.DeviceLastPresetRecallUpdate +=
                 new Evlerio.EvlerioProxys.DeviceModifiedEventHandler(NetThread_DeviceLastPresetRecallUpdateHandler);

            // Netlist renewal and preset-recall events both make this object re-fetch netlist,
            // schematic and current values synchronously on the proxy's event thread.
            _proxy.DeviceNetlistRenewed +=
                 new Evlerio.EvlerioProxys.DeviceModifiedEventHandler(NetThread_DeviceNetlistRenewedUpdateHandler);

            _proxy.UploadProgress +=
                 new Evlerio.EvlerioProxys.DeviceProxyUploadProgressEventHandler(NetThread_UploadProgressHandler);

            // The two network test results are only forwarded; the UDP result goes out through a
            // static event shared by all devices.
            _proxy.DeviceTCPTestOkay +=
                new Evlerio.EvlerioProxys.StatusChangedEventHandler(netThread_TCPTestOkayHandler);
            _proxy.DeviceUDPTestOkay +=
                new Evlerio.EvlerioProxys.StatusChangedEventHandler(netThread_UDPTestOkayHandler);
        }



        //==================================================================
        // ApplyPreset - Send preset recall command to device
        public void ApplyPreset(ushort presetNumber)
        {
            // The last-recalled preset is set to X_CURRENT_PRESET_ID and readiness is dropped
            // before the request goes out. The device's real preset number arrives later through
            // NetThread_DeviceLastPresetRecallUpdateHandler, which then re-fetches the data.
            if (_proxy != null)
            {
                _deviceLastRecalledPreset = EvlerioConstant.X_CURRENT_PRESET_ID;
                _deviceReady = false;
                _proxy.StartDevicePresetRecall(presetNumber);
                return;
            }
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->ApplyPreset: no proxy found. Cannot Apply Preset");
        }


        //==================================================================
        // StartDeviceInitialized - Send device initialized command to device
        public void StartDeviceInitialized()
        {
            // Only forwards the request. Nothing in this object changes; the uninitialized flag is
            // updated later, when the proxy reports the device again.
            if (_proxy != null)
            {
                _proxy.StartDeviceInitialized();
                return;
            }
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartDeviceInitialized: No proxy found. Cannot Set Device Initialized");
        }



        //==================================================================
        // ResetDevice - Send Soft reset command to device
        public void ResetDevice()
        {
            // After the reset request, the status word is set to the unknown value. The first
            // heartbeat after the restart then counts as a change and can make the device ready
            // again.
            if (_proxy != null)
            {
                _proxy.StartDeviceReset();
                _statusFlag = DEVICE_STATUS_FLAG_UNKNOWN;
                _deviceReady = false;
                return;
            }
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->ResetDevice: No proxy found. Cannot Reset Device");
        }

        //==================================================================
        // CheckDeviceVersion - compare device expected firmware version
        // and the system firmware version.  Set flags accordingly
        public void CheckDeviceVersion()
        {
            // Without a definition, both flags keep their previous values. A failed full version
            // check sets the warning. The error is set only when the major-version check fails as
            // well, so error implies warning. Otherwise both are cleared.
            if (_deviceDefinition != null)
            {
                _deviceVersionWarning = !EvlerioUtility.CheckDeviceVersion(_deviceDefinition.GetDeviceMinFirmwareVersion(), _deviceVersion);
                if (_deviceVersionWarning)
                {
                    _deviceVersionError = !EvlerioUtility.CheckDeviceMajorVersion(_deviceDefinition.GetDeviceMinFirmwareVersion(), _deviceVersion);
                }
                else
                {
                    _deviceVersionError = false;
                }
            }
        }

        //==================================================================
        // GetDeviceDefinition - Get the device common defiition object
        // called by EvlerioDeviceUI object while creating the UI object.
        public DeviceDefinition GetDeviceDefinition()
		{
			// May be null until a model name has been resolved. Unlike the NeedCheck and IsSupport
			// queries, this getter does not try a lazy reload first.
			return _deviceDefinition;
		}

        //==================================================================
        // GetXMLStatus - Get the XML status to determine modification or pending
        // XML updates.  This function is called by EvlerioDeviceManager class
        // to determine if the XML needs to be updated for device
        public DeviceXMLStatus GetXMLStatus()
		{
			return _xmlStatus;
		}

        //==================================================================
        // GetDeviceType - Get the device type string from EvlerioDeviceDefinition
        // sub object
        public string GetDeviceType()
        {
            // These pass-through getters return null, 0 or false when no definition is loaded.
            // They do not call reloadDeviceDeinition, so they stay empty until something else
            // resolves the definition.
            if (_deviceDefinition != null)
            { 
                return _deviceDefinition.GetComponentType();
            }
            return null;
        }

        //==================================================================
        // GetDeviceHardwarePanelName - Get the harwdare panel interface name
        public string GetDeviceHardwarePanelName()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceHWPanelName();
            }
            return null;
        }

        //==================================================================
        // GetDeviceModelImageFile - Get the device model image path
        public string GetDeviceModelImageFile()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetImageFile();
            }
            return null;
        }

        //==================================================================
        // GetDeviceDragCursorFile - Get the cursor file path
        public string GetDeviceDragCursorFile()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDragCursorFile();
            }
            return null;
        }

        //==================================================================
        // GetDeviceMIPS - Get the device MIPS from DeviceDefinition Class
        public UInt32 GetDeviceMIPS()
        {
            // A 0 from the capacity getters means either a definition that reports 0 or no
            // definition at all; callers cannot tell the two apart from the value.
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceMIPS();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceMaxDM - Get the max DM from DeviceDefinition Class
        public UInt32 GetDeviceMaxDM()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceMaxDM();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceMaxPM - Get the max PM from DeviceDefinition Class
        public UInt32 GetDeviceMaxPM()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceMaxPM();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceMaxEM - Get the max EM from DeviceDefinition Class
        public UInt32 GetDeviceMaxEM()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceMaxEM();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceMaxIO - Get the device max IO count from DeviceDefinition Class
        public UInt16 GetDeviceMaxIO()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceMaxIO();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceNumIn - Get the device Number of phyical inputs count from DeviceDefinition Class
        public UInt16 GetDeviceNumIn()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceNumIn();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceNumOut - Get the device Number of phyical outputs count from DeviceDefinition Class
        public UInt16 GetDeviceNumOut()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceNumOut();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceMatalveToIO - Get the device max network IO count from DeviceDefinition Class
        public UInt16 GetDeviceMatalveToIO()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceMatalveToIO();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceMaxHWChannel - Get the device max HW Channel from DeviceDefinition Class
        public UInt16 GetDeviceMaxHWChannel()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceMaxHWChannel();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceHWModID - Get the device HW mod ID from DeviceDefinition Class
        public UInt16 GetDeviceHWModID()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceHWModID();
            }

            // Unlike the other getters, the HW, SYS and CPU mod ID getters fall back to fixed
            // nonzero values when there is no definition. Callers receive these numbers even for a
            // model that was never resolved.
            return 513;
         }

        //==================================================================
        // GetDeviceHWModDef - Get the device HW mod definition from DeviceDefinition Class
        public UInt16 GetDeviceHWModDef()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceHWModDef();
            }

            return 0;
         }

        //==================================================================
        // GetDeviceMaxSysChannel - Get the device max SYS Channel from DeviceDefinition Class
        public UInt16 GetDeviceMaxSysChannel()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceMaxSysChannel();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceSysModID - Get the device SYS mod ID from DeviceDefinition Class
        public UInt16 GetDeviceSysModID()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceSysModID();
            }

            // Fallback for the SYS mod ID; it differs from the HW and CPU fallbacks, so the three
            // IDs stay distinct without a definition.
            return 511;
         }

        //==================================================================
        // GetDeviceSysModDef - Get the device SYS mod definition from DeviceDefinition Class
        public UInt16 GetDeviceSysModDef()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceSysModDef();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceMaxCpuChannel - Get the device max CPU Channel from DeviceDefinition Class
        public UInt16 GetDeviceMaxCpuChannel()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceMaxCpuChannel();
            }

            return 0;
        }

        //==================================================================
        // GetDeviceCpuModID - Get the device CPU mod ID from DeviceDefinition Class
        public UInt16 GetDeviceCpuModID()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceCpuModID();
            }

            // Fallback for the CPU mod ID when no definition is loaded.
            return 514;
        }

        //==================================================================
        // GetDeviceCpuModDef - Get the device CPU mod definition from DeviceDefinition Class
        public UInt16 GetDeviceCpuModDef()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceCpuModDef();
            }

            return 0;
        }
		
        //==================================================================
        // GetDeviceModelDescription - Get the device model description from
        // sub class EvlerioDeviceDefinition object
        public String GetDeviceModelDescription()
		{
			if (_deviceDefinition != null)
			{
				return _deviceDefinition.GetDescription();
			}
            return null;
		}

        //==================================================================
        // GetDeviceOEM - Get the list of OEM and save it to String
        public String GetDeviceOEM()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetOEMName();
            }
            return null;
        }
        
        //==================================================================
        // GetDeviceNetlistSize - Get the device Netlist Size from XilcaDevice
        // subclass object
        public UInt32 GetDeviceNetlistSize()
		{
            // Set by loadNetlistDataFromFile to the data block's buffer length, or by the proxy
            // during check-and-get. It is 0 after a failed file load.
            return _netlistSize;
		}

        //==================================================================
        // GetDeviceNetlistHash - Get the device Netlist Hash Code from XilcaDevice
        // subclass object
        public String GetDeviceNetlistHash()
        {
            // Null after a failed file load, because loadNetlistDataFromFile clears it before
            // opening the file.
            return _netlistHash;
        }

        //==================================================================
        // GetDeviceSchematicSize - Get the device Schematic Size from XilcaDevice
        // subclass object
        public uint GetDeviceSchematicSize()
        {
            // Set to the file length by loadSchematicDataFromFile, or by the proxy during
            // check-and-get; 0 after a failed read.
            return _schematicSize;
        }

        //==================================================================
        // GetDeviceSchematicHash - Get the device Schematic Hash Code from XilcaDevice
        // subclass object
        public String GetDeviceSchematicHash()
        {
            // The hash that CheckDeviceSchematicLayout compares. It is null after a failed
            // schematic file read.
            return _schematicHash;
        }

        //==================================================================
        // GetDeviceReadyMessage - Get the Device ready status meaning
        public String GetDeviceReadyMessage()
        {
            // Set from localized literals by the online and heartbeat handlers; null until the
            // first of them has run.
            return _deviceReadyMessage;
        }

        //==================================================================
        // GetDeviceModelBaseName - Get the display name of device
        public String GetDeviceModelBaseName()
        {
            // Also used by StartDeviceUSBFirmwareUpload, which passes the null from here to the
            // proxy when no definition is loaded.
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.GetDeviceModelBaseName();
            }
            return null;
        }

        //==================================================================
        // IsDeviceHasPassword - Check if lock/authentication password is set for
        // this device
        public Boolean IsDeviceHasPassword()
        {
            // Only slot 0 decides whether the device counts as password-protected; the other seven
            // slots are ignored.
            return (_devicePassword0 != null && _devicePassword0 != "") ? true : false;
        }

        //==================================================================
        // IsDeviceLocked - Check if lock/authentication password is set for
        // this device and current session
        public Boolean IsDeviceLocked()
        {
            // Locked when slot 0 is set and the session authentication string differs from it.
            // Calling SetDeviceAuthentication with the slot 0 value unlocks; an empty slot 0 never
            // locks.
            return (_devicePassword0 != null && _devicePassword0 != "" && _devicePassword0 != _deviceAuthentication)
                ? true : false;
        }
        //==================================================================
        // IsDeviceSample48K - Get the device 48K sample rate support
        public Boolean IsDeviceSample48K()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsDeviceSample48K();
            }
            return false;
        }

        //==================================================================
        // IsDeviceSample96K - Get the device 96K sample rate support
        public Boolean IsDeviceSample96K()
        {
            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsDeviceSample96K();
            }
            return false;
        }

        //==================================================================
        // IsDeviceFirmwareUpgradeInProgress - Get the device upgrade in progress
        // status Device
        public Boolean IsDeviceFirmwareUpgradeInProgress()
        {
            // Set by the firmware upload starters and cleared by the online status handler when
            // the device reports back online.
            return _deviceUpgradeInProgress;
        }




        //==================================================================
        // SetXMLStatus - Set the XML status of an EvlerioDevice object
        public void SetXMLStatus(DeviceXMLStatus state )
		{
			// No transition check. Setting anything other than PENDING_UPDATE, XML_UPDATED or
			// MODIFIED makes UpdateXML skip this device.
			_xmlStatus = state;
		}

       //==================================================================
        // SetDeviceID - Set the device ID of EvlerioDevice object
        public override void SetDeviceID(ulong id)
        {
            // Each override below calls the base setter first and then marks the object MODIFIED,
            // so GetXMLStatus reports the unsaved change. The mark is set even when the new value
            // equals the old one.
            base.SetDeviceID(id);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //==================================================================
        // SetDeviceAnalogInfo - Set the device AnalogInfo of EvlerioDevice object
        public override void SetDeviceAnalogInfo(byte[] info)
        {
            base.SetDeviceAnalogInfo(info);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //==================================================================
        // SetDeviceFrontPanelInfo - Set the device Front Panel Info of EvlerioDevice object
        public override void SetDeviceFrontPanelInfo(byte[] info)
        {
            base.SetDeviceFrontPanelInfo(info);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //==================================================================
        // SetDeviceName - Set the Device Name of EvlerioDevice object
        public override void SetDeviceName(String name)
        {
            base.SetDeviceName(name);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //==================================================================
        // SetDeviceVersion - Set the Device Firmware version of EvlerioDevice object
        public override void SetDeviceVersion(String version)
        {
            base.SetDeviceVersion(version);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //==================================================================
        // SetDeviceModelName - Set the device model (and definition)
        // of EvlerioDevice object
        public override void SetDeviceModelName(String modelName)
		{
            // The definition is not re-resolved here. It keeps the old model's definition until
            // DeviceCopy, LoadXML, or a lazy reload with a null definition replaces it.
            base.SetDeviceModelName(modelName);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
		}

        //==================================================================
        // SetDeviceLastRecalledPreset - Set the device last recalled preset number
        // of EvlerioDevice object
        public override void SetDeviceLastRecalledPreset(ushort preset)
        {
            base.SetDeviceLastRecalledPreset(preset);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //==================================================================
        // SetDeviceUnInitialized - Set the device Un-initialized flag
        // of EvlerioDevice object
        public override void SetDeviceUnInitialized(Boolean unInit)
        {
            // Also called with false by both network firmware upload starters when a load type 0
            // upgrade begins, which marks the object modified as well.
            base.SetDeviceUnInitialized(unInit);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDeviceBootID - Set the device boot ID number of EvlerioDevice object
        public override void SetDeviceBootID(ushort bootID)
        {
            base.SetDeviceBootID(bootID);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDeviceAuthentication - Set the device login authentication
        // password to this authentication session.
        public void SetDeviceAuthentication(String auth)
        {
            // Assigned directly rather than through a base setter. Marking MODIFIED means the
            // session string is saved as AUTH on the next save and restored by LoadXML.
            _deviceAuthentication = auth;
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDevicePassword0 - Set the device Password0 of EvlerioDevice object
        public override void SetDevicePassword0(String password)
        {
            // Slot 0 is the slot that IsDeviceHasPassword and IsDeviceLocked read.
            base.SetDevicePassword0(password);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDevicePassword1 - Set the device Password1 of EvlerioDevice object
        public override void SetDevicePassword1(String password)
        {
            base.SetDevicePassword1(password);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDevicePassword2 - Set the device Password2 of EvlerioDevice object
        public override void SetDevicePassword2(String password)
        {
            base.SetDevicePassword2(password);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDevicePassword3 - Set the device Password3 of EvlerioDevice object
        public override void SetDevicePassword3(String password)
        {
            base.SetDevicePassword3(password);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDevicePassword4 - Set the device Password4 of EvlerioDevice object
        public override void SetDevicePassword4(String password)
        {
            base.SetDevicePassword4(password);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDevicePassword5 - Set the device Password5 of EvlerioDevice object
        public override void SetDevicePassword5(String password)
        {
            base.SetDevicePassword5(password);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDevicePassword6 - Set the device Password6 of EvlerioDevice object
        public override void SetDevicePassword6(String password)
        {
            base.SetDevicePassword6(password);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDevicePassword7 - Set the device Password7 of EvlerioDevice object
        public override void SetDevicePassword7(String password)
        {
            base.SetDevicePassword7(password);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //==================================================================
        // SetDeviceMac - Set the device Mac Address of XilcaDevice object
        public override void SetDeviceMac(Byte[] mac)
        {
            base.SetDeviceMac(mac);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //==================================================================
        // SetDeviceIp - Set the device IP Address of XilcaDevice object
        public override void SetDeviceIp(byte[] ip)
        {
            base.SetDeviceIp(ip);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=========================================================================
        // SetDeviceGateway - Set the device IP Address Gatewaty of XilcaDevice object
        public override void SetDeviceGateway(byte[] ip)
        {
            base.SetDeviceGateway(ip);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDeviceSubnetMask - Set the device IP Address Subnet Mask of XilcaDevice object
        public override void SetDeviceSubnetMask(byte[] ip)
        {
            base.SetDeviceSubnetMask(ip);
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //=======================================================================
        // SetDeviceDHCP - Set the device DHCP mode of XilcaDevice object
        public override void SetDeviceDHCP(Boolean dhcp)
        {
            // Stored directly, unlike the address setters, which go through the base class.
            _deviceDHCP = dhcp;
            _xmlStatus = DeviceXMLStatus.MODIFIED;
        }

        //==================================================================
        // GetExpectedFirmwareVersion - Get the expected firmware version,
        // this function is called by EvlerioDeviceManager when comparing
        // Designer software device definition
        public String GetExpectedFirmwareVersion()
        {
            // Null without a definition; there is no lazy reload here, unlike NeedCheckSchematic
            // and the IsSupport queries.
            if (_deviceDefinition == null)
            {
                return null;
            }
            return _deviceDefinition.GetDeviceMinFirmwareVersion();
        }

        //==================================================================
        // NeedCheckSchematic - Get the schematic online check attribute of the
        // device definition
        public Boolean NeedCheckSchematic()
        {
            // Each of these capability queries first tries to resolve a missing definition from
            // the model name, so they work on an object built without LoadXML. With no model name,
            // or no library match, they return false.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsOnlineCheckSchematic();
            }
            return false;
        }

        //==================================================================
        // NeedCheckTouchPanel - Get the Panel & Touch Panel online check attribute of the
        // device definition
        public Boolean NeedCheckTouchPanel()
        {
            // The touch-panel, mini-panel and clock checks follow the same lazy pattern. The
            // online and heartbeat handlers read the same definition flags to decide whether
            // readiness needs extra work.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsOnlineCheckTouchPanel();
            }
            return false;
        }

        //==================================================================
        // NeedCheckMiniPanel - Get the Mini Panel online check attribute of the
        // device definition
        public Boolean NeedCheckMiniPanel()
        {
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsOnlineCheckMiniPanel();
            }
            return false;
        }

        //==================================================================
        // NeedCheckClock - Get the RTC online check attribute of the
        // device definition
        public Boolean NeedCheckClock()
        {
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsOnlineCheckClock();
            }
            return false;
        }

        //==================================================================
        // IsDante - Check if this device is dante compatible and has
        // awareness of Dante Web Server and Dante Controller setup
        public Boolean IsDante()
        {
            // Same lazy lookup. The answer comes only from the definition, not from whether any _1
            // or _2 addresses are set.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsDante();
            }
            return false;
        }

        //==================================================================
        // IsSupportClearAllUserData - Get the user data file clearing support
        // option from device definition
        public Boolean IsSupportClearAllUserData()
        {
            // StartDeviceClearAllUserData does not consult this answer itself; callers have to
            // check it before starting the clear.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsSupportClearAllUserData();
            }
            return false;
        }

        //==================================================================
        // IsSupportFlash - Get the flash support option from device
        // definition
        public Boolean IsSupportFlash()
        {
            // StartDeviceSetFlashStatus sends its request regardless of this answer.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsSupportFlash();
            }
            return false;
        }


        //==================================================================
        // IsSupportMute - Get the mute support option from device
        // definition
        public Boolean IsSupportMute()
        {
            // StartDeviceSetMuteStatus sends its request regardless of this answer.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsSupportMute();
            }
            return false;
        }

        //==================================================================
        // IsSupportFWUpgrade - Get the firmware upgrade support option from device
        // definition
        public Boolean IsSupportFWUpgrade()
        {
            // The firmware upload starters do not check this themselves.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsSupportFWUpgrade();
            }
            return false;
        }

        //==================================================================
        // IsSupportNetworkTest - Get the network status test support option from device
        // definition
        public Boolean IsSupportNetworkTest()
        {
            // The TCP and UDP test starters send their packets regardless of this answer.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsSupportNetworkTest();
            }
            return false;
        }


        //==================================================================
        // IsSupportSetNetwork - Get the Ethernet IP settings support opption from device
        // definition
        public Boolean IsSupportSetNetwork()
        {
            // StartDeviceEthernetInfoLoad does not consult this answer.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsSupportSetNetwork();
            }
            return false;
        }

        //==================================================================
        // IsSupportSetName - Get the Device Name settings support opption from device
        // definition
        public Boolean IsSupportSetName()
        {
            // StartDeviceNameLoad does not consult this answer.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsSupportSetName();
            }
            return false;
        }

        //==================================================================
        // IsSupportPassword - Get the password protection settings support opption from device
        // definition
        public Boolean IsSupportPassword()
        {
            // StartDevicePasswordLoad does not consult this answer.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsSupportPassword();
            }
            return false;
        }


        //==================================================================
        // IsSupportRemoteReset - Get the device Remote Reset support opption from device
        // definition
        public Boolean IsSupportRemoteReset()
        {
            // ResetDevice does not consult this answer before sending the reset.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return _deviceDefinition.IsSupportRemoteReset();
            }
            return false;
        }

        //==================================================================
        // GetSupportFWType - Get the firmware type support from device
        // definition
        public String GetSupportFWType()
        {
            // Returns null, not an empty string, when no definition can be found.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            if (_deviceDefinition != null)
            {
                return  _deviceDefinition.SupportFWType();
            }
            return null;
        }



        //==================================================================
        // IsOnline - Check if current device is on-line, that all
        // orderly network I/O initialization is completed
        public Boolean IsOnline()
        {
            // Online state lives in the proxy, not in this object. Without a proxy the device
            // counts as offline, and an error is logged on every call.
            if (_proxy == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->IsOnline: Device Proxy is null, cannot determine status");
                return false;
            }

            return _proxy.IsDeviceOnline();
        }

        //==================================================================
        // IsReady - Check if current device is on-line, that all
        // network level data synchronization is completed
        public Boolean IsReady()
        {
            // Ready is stricter than online. It is set only after the handlers or a load worker
            // have finished whatever data synchronization the definition asks for.
            return _deviceReady;
        }

        //==================================================================
        // IsBusy - Check if current device is on busy status
        public Boolean IsBusy()
        {
            // Busy, flashing, mute and overheat are decoded from heartbeat bits 0x0001, 0x0002,
            // 0x0004 and 0x0008, and change only when the heartbeat word changes.
            return _deviceBusy;
        }

        //==================================================================
        // IsFlashing - Check if current device is on flashing status
        public Boolean IsFlashing()
        {
            return _deviceFlashing;
        }

        //==================================================================
        // IsMute - Check if current device is on mute status
        public Boolean IsMute()
        {
            return _deviceMute;
        }

        //==================================================================
        // IsOverheat - Check if current device is on overheat warning
        public Boolean IsOverheat()
        {
            return _deviceOverheat;
        }


        //==================================================================
        // IsClockError - Check if current device is on clock error status
        public Boolean IsClockError()
        {
            // Set from heartbeat bit 0x0020 and also by deviceCheckRTC; whichever ran last decides
            // the value.
            return _deviceRTCError;
        }


        //==================================================================
        // IsVersionWarning - Check if current device is firmware version not compatible
        public Boolean IsVersionWarning()
        {
            // Computed by CheckDeviceVersion, which LoadXML and the device-modified handler call.
            // SetDeviceVersion on its own does not recompute it.
            return _deviceVersionWarning;
        }


        //==================================================================
        // IsVersionError - Check if current device is firmware version not compatible
        public Boolean IsVersionError()
        {
            return _deviceVersionError;
        }




        //==================================================================
        // reloadDeviceDeinition - reload device definition after deviceID reset
        // Definition are associated by Device model name
        private void reloadDeviceDeinition()
        {
            // With an empty model name, the current definition, possibly null, is kept.
            if (_deviceModelName != null && _deviceModelName != "")
            {
                _deviceDefinition = (DeviceDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DEVICE_COMPONENT, _deviceModelName);
            }
        }


        //==================================================================
        // InvokePropertyChangedCallback - Call the attached property changed
        // event
        private void InvokePropertyChangedCallback()
        {
            // Handler copied to a local before the null check, so a concurrent unsubscribe cannot
            // null it between the check and the call.
            PropertyChangedEventHandler propertyChangedHandler = DevicePropertyChanged;
            EvlerioDevicePropertyChangedEventArgs args = new EvlerioDevicePropertyChangedEventArgs();

            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, args);
            }
        }


        //==================================================================
        // ForceDeviceOffline - Called by device monitoring thread to
        // force the device offline
        public void ForceDeviceOffline()
        {
            // Does nothing without a proxy.
            if (_proxy != null)
            {
                _proxy.ForceDeviceOffline();
            }
        }



        //==================================================================
        // ForceDeviceOnline - Called by device monitoring thread to
        // force the device online
        public void ForceDeviceOnline()
        {
            if (_proxy != null)
            {
                _proxy.ForceDeviceOnline();
                _proxy.ForceDeviceOnline();
            }
        }


        //==================================================================
        // Private data memebers
        private bool _deviceSyncSchematicInProgress = false;
        /// <summary>
        /// _deviceSyncSchematicInProgress above stays true while deviceCheckAndGetNetlistSchematic
        /// runs, so heartbeats do not start a second fetch. _deviceReady is written by the online
        /// and heartbeat handlers and by every load worker.
        /// </summary>
        private bool _deviceReady = false;
        private bool _deviceBusy = false;
        private bool _deviceOverheat = false;
        private bool _deviceFlashing = false;
        private bool _deviceMute = false;
        private bool _deviceRTCError = false;
        private bool _deviceVersionWarning = false;
        private bool _deviceVersionError = false;

        /// <summary>
        /// New objects start as MODIFIED, so UpdateXML writes them on their first save.
        /// </summary>
        private DeviceXMLStatus _xmlStatus = DeviceXMLStatus.MODIFIED;

        /// <summary>
        /// Session authentication string that IsDeviceLocked compares with PASSWORD0; saved as
        /// AUTH.
        /// </summary>
        private string _deviceAuthentication = null;
        private string _deviceReadyMessage = null;

        /// <summary>
        /// Set only for load type 0 firmware uploads. The device-modified handler consumes it to
        /// push the default netlist and schematic once the upgraded device reports itself
        /// uninitialized.
        /// </summary>
        private bool _deviceDigitalFWUpgradeInProgress = false;
        private bool _deviceUpgradeInProgress = false;

        //============================================================================
        // Public events
        public event StatusChangedEventHandler DeviceStatusUpdate;

        public event PropertyChangedEventHandler DevicePropertyChanged;

        public event DeviceLastPresetRecallUpdateHandler DeviceLastPresetRecallUpdate;

        public event DeviceSavedEventHandler DeviceSaved;

        /// <summary>
        /// Raised after network settings, the name or the initialization state change, always with
        /// this object as the sender.
        /// </summary>
        public event NetworkDeviceModifiedEventHandler NetworkModified;

        public event DeviceUploadProgressEventHandler UploadProgress;

        /// <summary>
        /// Raised through invokeDeviceReadyCallback whenever a path sets the device ready.
        /// Subscribers may see it many times, not just on the first transition.
        /// </summary>
        public event StatusChangedEventHandler DeviceReady;


        //============================================================================
        // member data and constructors
        private EvlerioDeviceProxyObject _proxy = null;
        /// <summary>
        /// Read by LoadPropertyAttributes to tell a device without a schematic apart from one that
        /// failed to read values.
        /// </summary>
        private String _deviceSchematicID = null;
        /// <summary>
        /// Resolved from _deviceModelName through ComponentLibraryManager. Null means capability
        /// queries answer with their defaults.
        /// </summary>
        DeviceDefinition _deviceDefinition = null;

        //============================================================================
        // Local data
        // these buffer is used by the proxy during the communication is in progress
        //
        // for _netlistData, these data will be expanded once received from device
        // to the 4 separate buffers:
        //    _netlistModID
        //    _netlistChannelNumber
        //    _netlistAuxNumber
        //    _netlistParamNumber
        //
        // Note, a mutex variable is added to ensure that any transaction is carried out independently.
        // this is mandatory as several critical objects are shared
        Object _hashLock = new Object();
        /// <summary>
        /// Held by every worker that drives a proxy transfer using the shared netlist buffers, and
        /// by StartDeviceNetlistSchematicLoad while it fills them, so a check-and-get cannot swap
        /// buffers during a transfer.
        /// </summary>
        Object _dataLoadingLock = new Object();
        /// <summary>
        /// Guards the file-to-buffer loads in the initialize, layout-check and panel starters, and
        /// the staging of firmware data. It is separate from _dataLoadingLock, so holding one does
        /// not exclude holders of the other.
        /// </summary>
        Object _fileLock = new Object();
        /// <summary>
        /// Worker threads start from parameterless methods, so they take their inputs from fields
        /// like this one. A second Start call before a worker reads the field replaces the value
        /// for both operations.
        /// </summary>
        String _targetDeviceName;
        bool _forceReload = false;

        /// <summary>
        /// Netlist buffers are filled from the cache file by loadNetlistDataFromFile, or replaced
        /// by the proxy in check-and-get. They are then read by applyDeviceCurrentValue and passed
        /// to the load workers.
        /// </summary>
        String _netlistDataFileName;
        String _netlistHash = null;
        UInt32 _netlistSize = 0;
        Byte[] _netlistData = null;
        Byte[] _netlistPermID = null;
        Byte[] _netlistDynamicID = null;
        Byte[] _netlistModNumber = null;
        Byte[] _netlistChannelNumber = null;
        Byte[] _netlistAuxNumber = null;
        Byte[] _netlistParamNumber = null;
        Byte[] _netlistModType = null;
        Byte[] _netlistDefaultValue = null;
        Byte[] _netlistModuleName = null;
        Byte[] _netlistNetworkConf = null;
        String _schematicFileName;
        String _schematicHash = null;
        UInt32 _schematicSize = 0;
        Byte[] _schematicData = null;

        String _3rdPartyConfigFileName;
        UInt32 _3rdPartyConfigSize = 0;
        Byte[] _3rdPartyConfigData = null;

        String _miniPanelFileName;
        String _miniPanelHash = null;
        UInt32 _miniPanelSize = 0;
        Byte[] _miniPanelData = null;

        String _miniPanelXMLFileName;
        String _miniPanelXMLHash = null;
        UInt32 _miniPanelXMLSize = 0;
        Byte[] _miniPanelXMLData = null;

        String _neuPanelXMLFileName;
        String _neuPanelXMLHash;
        UInt32 _neuPanelXMLSize;
        Byte[] _neuPanelXMLData;

        String _neuPanelFileName;
        ArrayList _neuPanelImageNames;

        String _newPanelTouchFirmwareFilename;
        UInt32 _firmwareSize;
        Byte[] _firmwareData;
        Byte _firmwareLoadType;

        /// <summary>
        /// Staging object for StartDeviceEthernetInfoLoad, so pending address settings never
        /// overwrite this device's own fields before the device confirms them.
        /// </summary>
        EvlerioDeviceID _newDevice = new EvlerioDeviceID();

        String _presetDataFileName;
        String _newPassword = null;

        public event StatusChangedEventHandler DeviceTCPTestOkay;
        /// <summary>
        /// Static, so every EvlerioDevice raises this one event. A subscriber receives UDP results
        /// from all devices and must tell them apart by the sender, which is the proxy, not the
        /// device.
        /// </summary>
        public static event StatusChangedEventHandler DeviceUDPTestOkay;
        public event DeviceUploadProgressEventHandler DeviceFileReadAllDone;
        public event DeviceUploadProgressEventHandler DeviceFileLoadAllDone;
        public event DeviceUploadProgressEventHandler DeviceFileDeleteAllDone;

        /// <summary>
        /// Preset tables indexed by slot, 0 to X_MAX_DEVICE_PRESET - 1. An enable byte of 0 marks a
        /// slot in use, together with its name, its hash and its full raw block.
        /// </summary>
        private Byte[][] _presetData = new Byte[EvlerioConstant.X_MAX_DEVICE_PRESET][];
        private Byte[] _presetEnables = new Byte[EvlerioConstant.X_MAX_DEVICE_PRESET];
        private String[] _presetNames = new String[EvlerioConstant.X_MAX_DEVICE_PRESET];
        private String[] _presetHashs = new String[EvlerioConstant.X_MAX_DEVICE_PRESET];
        private byte[] _deviceDNSIP = null;
        private string _deviceTimeZone = null;
        private bool _deviceNTPEnable = false;

        /// <summary>
        /// Email settings staged by StartDeviceEmailSetup and sent unchanged by deviceEmailSetup on
        /// the worker thread.
        /// </summary>
        private string _deviceEmailReceiver;
        private string _deviceEmailSender;
        private string _deviceEmailServer;
        private string _deviceEmailPort;
        private string _deviceEmailLoginName;
        private string _deviceEmailPassword;

        /// <summary>
        /// Paired by index: local path i belongs with remote name i. The workers refuse arrays that
        /// are null, empty or of different lengths, except the delete worker, which uses only the
        /// remote list.
        /// </summary>
        private String[] _localFileNames;
        private String[] _remoteFileNames;

        //==================================================================
        // NetThread_DeviceOnlineStatusUpdateHandler - Device proxy device
        // status update callback handler, this function is called
        // by device proxy class to update device status
        private void NetThread_DeviceOnlineStatusUpdateHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            // The delegate is captured first. Subscribers get the proxy's own event arguments,
            // with this object as the sender.
            StatusChangedEventHandler stateChangedHandler = DeviceStatusUpdate;

            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->NetThread_DeviceOnlineStatusUpdateHandler: Event argument is null. not processed");
                return;
            }

            // The definition is resolved lazily here because its online-check flags decide
            // readiness below.
            if (_deviceDefinition == null)
            {
                reloadDeviceDeinition();
            }

            // Going offline resets the status word to unknown, so the first heartbeat after
            // reconnecting is decoded as a change, even if it repeats the last word seen before.
            if (e._online == false)
            {
                _statusFlag = DEVICE_STATUS_FLAG_UNKNOWN;
                _deviceReady = false;
                _deviceReadyMessage = EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_OFFLINE);
            }
            else
            {
                // Ready at once only when a definition exists and asks for none of the four online
                // checks; otherwise readiness waits for the heartbeat handler or the fetch worker.
                // For example, a definition with only the clock check set leaves the device not
                // ready here.
                if (_deviceDefinition == null || _deviceDefinition.IsOnlineCheckSchematic() || _deviceDefinition.IsOnlineCheckMiniPanel() 
                         || _deviceDefinition.IsOnlineCheckTouchPanel() || _deviceDefinition.IsOnlineCheckClock())
                {
                    _deviceReady = false;
                }
                else
                {
                    _deviceReady = true;
                }
                // Coming online clears the upgrade flag, so IsDeviceFirmwareUpgradeInProgress
                // stays true until the device has come back after the upload.
                _deviceUpgradeInProgress = false;
                _deviceReadyMessage = EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_ONLINE);
            }

            if (stateChangedHandler != null)
            {
                stateChangedHandler(this, e);
            }
        }

        //==================================================================
        // NetThread_DeviceHeartBeatUpdateHandler - Device proxy device
        // heart beat status update callback handler, this function is called
        // by device proxy class to update device status
        private void NetThread_DeviceHeartBeatUpdateHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
        	if (e == null)
        	{
        		EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->NetThread_DeviceHeartBeatUpdateHandler: Event argument is null. not processed");
        		return;
        	}

            // Only a changed status word is processed; identical heartbeats do nothing, including
            // the readiness work below. For example, 0x0005 sets busy and mute and clears
            // flashing, overheat and clock error. It also sets DSP status 1, because bit 0x0010 is
            // clear.
            if (_statusFlag != e._statusFlag)
            {
                _deviceBusy = ((e._statusFlag & 0x0001) == 0) ? false : true;
                _deviceFlashing = ((e._statusFlag & 0x0002) == 0) ? false : true;
                _deviceMute = ((e._statusFlag & 0x0004) == 0) ? false : true;
                _deviceOverheat = ((e._statusFlag & 0x0008) == 0) ? false : true;
                // Inverted: a set 0x0010 bit gives DSP status 0, which LoadPropertyAttributes
                // reports as a processing error.
                _deviceDSPStatus = ((e._statusFlag & 0x0010) == 0) ? (byte)1 : (byte)0;
                _deviceRTCError = ((e._statusFlag & 0x0020) == 0) ? false : true;

                _statusFlag = e._statusFlag;
                // A new argument object is built with online set to true and the new word, rather
                // than forwarding the proxy's arguments.
                if (DeviceStatusUpdate != null)
                {
                    EvlerioDeviceProxyStatusChangedEventArgs args = new EvlerioDeviceProxyStatusChangedEventArgs(true, _statusFlag);
                    DeviceStatusUpdate(this, args);
                }

                // Readiness work runs only when the device is not ready, not busy, has no netlist
                // fetch in progress and has a definition. A busy word or an active fetch postpones
                // it to a later changed heartbeat.
                if (!_deviceReady && !_deviceBusy && !_deviceSyncSchematicInProgress && _deviceDefinition != null)
                {
                    if (_deviceDefinition.IsOnlineCheckClock())
                    {
                        // The clock check starts on its own thread and does not decide readiness.
                        StartDeviceCheckRTC();
                    }
                    if (!_deviceDefinition.IsOnlineCheckSchematic() && !_deviceDefinition.IsOnlineCheckMiniPanel() 
                            && !_deviceDefinition.IsOnlineCheckTouchPanel())
                    {
                        _deviceReady = true;
                        _deviceReadyMessage = EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_FIRMWARE_READY);
                    }
                    else
                    {
                        _deviceReady = false;
                        _deviceReadyMessage = EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_ONLINE);
                        // The fetch worker sets ready itself when it finishes; a mini-panel or
                        // touch-panel check below sets ready immediately.
                        if (_deviceDefinition.IsOnlineCheckSchematic())
                        {
                            _deviceReadyMessage = EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_LOADING_SCHEMATIC_NETLIST);
                            StartCheckAndGetDeviceNetlistSchematic();
                        }
                        if (_deviceDefinition.IsOnlineCheckMiniPanel())
                        {
                            _deviceReady = true;
                            _deviceReadyMessage = EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_FIRMWARE_READY);
                        }
                        if (_deviceDefinition.IsOnlineCheckTouchPanel())
                        {
                            _deviceReady = true;
                            _deviceReadyMessage = EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_FIRMWARE_READY);
                        }
                    }
                }

                // Raised for every changed heartbeat while the device is ready, not only on the
                // transition into ready.
                if (_deviceReady)
                {
                    invokeDeviceReadyCallback(true);
                }
            }
        }

        //==================================================================
        // NetThread_DeviceNetworkModifiedHandler - Device proxy device
        // network setting status update callback handler, this function is
        // called by device proxy class to update device network object
        private void NetThread_DeviceNetworkModifiedHandler(object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            EvlerioDeviceID deviceObject;
            NetworkDeviceModifiedEventHandler networkModificationHandler = NetworkModified;
            EvlerioDevicePropertyChangedEventArgs args = new EvlerioDevicePropertyChangedEventArgs();

            // Only network fields are copied from the reported object. If it is null, nothing
            // changes, nothing is saved and no event is raised.
            deviceObject = e._deviceIDObject;

            if (deviceObject != null)
            {
                if (_deviceDefinition == null)
                {
                    reloadDeviceDeinition();
                }

                // DeviceNetworkCopy is inherited. The object is then marked modified, and
                // EvlerioDeviceManager.UpdateXML is called at once to save it.
                DeviceNetworkCopy(e._deviceIDObject);
                _xmlStatus = DeviceXMLStatus.MODIFIED;
                EvlerioDeviceManager.UpdateXML();

                if (networkModificationHandler != null)
                {
                    networkModificationHandler(this, args);
                }
            }
        }

        //==================================================================
        // NetThread_DeviceModifiedHandler - Device proxy device
        // rename  status update callback handler, this function is called
        // by device proxy class to update device object
        private void NetThread_DeviceModifiedHandler(object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            EvlerioDeviceID deviceObject;
            NetworkDeviceModifiedEventHandler networkModificationHandler = NetworkModified;
            EvlerioDevicePropertyChangedEventArgs args = new EvlerioDevicePropertyChangedEventArgs();
            String model = null;
            Byte errorCode;

            String deviceNewName;
            deviceObject = e._deviceIDObject;

            if (deviceObject != null)
            {
                if (_deviceDefinition == null)
                {
                    reloadDeviceDeinition();
                }

                // 0xFF is the no-error value, as LoadPropertyAttributes also treats it. Any other
                // code is put into the event arguments for subscribers.
                errorCode = deviceObject.GetDeviceUpgradeErrorCode();
                if (errorCode != 0xFF)
                {
                    args.SetUpgradeErrorCode(errorCode);
                }

                args.SetDSPStatus(deviceObject.GetDeviceDSPStatus());

                // An initialized device is copied in full. An uninitialized one is copied only
                // when its definition says initialization is needed; otherwise none of its fields
                // are taken over, though the version check and the save below still run.
                if (deviceObject.GetDeviceUnInitialized() == false)
                {
                    DeviceCopy(e._deviceIDObject);
                    _xmlStatus = DeviceXMLStatus.MODIFIED;
                }
                else if (_deviceDefinition != null && _deviceDefinition.NeedInitialization())
                { 
                    args.SetUnInitialized();
                    // The current name is kept before DeviceCopy overwrites it with the
                    // uninitialized device's name, so the default initialization below can rename
                    // the device back to it.
                    deviceNewName = this._deviceName;
                    DeviceCopy(e._deviceIDObject);
                    _xmlStatus = DeviceXMLStatus.MODIFIED;

                    // Runs only after a load type 0 firmware upload and only for the listed
                    // application names. The flag is cleared first, so a later uninitialized
                    // report does not start a second initialization.
                    if (_deviceDigitalFWUpgradeInProgress &&
                        (EvlerioSystemSettings._application_name == "NeuConsole" || EvlerioSystemSettings._application_name == "BlueBridge" || EvlerioSystemSettings._application_name == "NeutrinoTool" || EvlerioSystemSettings._application_name == "NeutrinoInternal" || EvlerioSystemSettings._application_name == "SCcom" || EvlerioSystemSettings._application_name == "Galaxy" || EvlerioSystemSettings._application_name == "MPConsole" || EvlerioSystemSettings._application_name == "DConsole"))
                    {
                        _deviceDigitalFWUpgradeInProgress = false;
                        // Starts its own worker thread after loading the default files; its return
                        // value is not checked here.
                        StartDeviceDefaultNetlistSchematicInitialize(deviceNewName, ref model);
                    }
                }

                // Re-run because DeviceCopy may have brought in a new firmware version string.
                CheckDeviceVersion();
                EvlerioDeviceManager.UpdateXML();

                if (networkModificationHandler != null)
                {
                    networkModificationHandler(this, args);
                }
            }
        }


        //==================================================================
        // NetThread_DeviceLastPresetRecallUpdateHandler - Device proxy device
        // preset recall update handler, this function is called
        // by device proxy class to update device's matched design's preset
        private void NetThread_DeviceLastPresetRecallUpdateHandler(object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            EvlerioDeviceID deviceObject;
            
            deviceObject = e._deviceIDObject;

            if (deviceObject != null)
            {
                // Work happens only when the reported preset differs from the stored one; equal
                // values are only logged.
                if (_deviceLastRecalledPreset != deviceObject.GetDeviceLastRecalledPreset())
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->NetThread_DeviceLastPresetRecallUpdateHandler: Update Preset value old {0} new {1}", _deviceLastRecalledPreset, deviceObject.GetDeviceLastRecalledPreset()));
                    _deviceLastRecalledPreset = deviceObject.GetDeviceLastRecalledPreset();

                    // Runs the fetch synchronously on the proxy's event thread and takes
                    // _dataLoadingLock. The handler returns only after values are re-read or the
                    // fetch fails, and DeviceLastPresetRecallUpdate is raised afterwards either
                    // way.
                    deviceCheckAndGetNetlistSchematic();

                    if (DeviceLastPresetRecallUpdate != null)
                    {
                        DeviceLastPresetRecallUpdate(this, _deviceLastRecalledPreset);
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->NetThread_DeviceLastPresetRecallUpdateHandler: Same Preset value detected old {0} new {1}", _deviceLastRecalledPreset, deviceObject.GetDeviceLastRecalledPreset()));
                }
            }
        }

        //==================================================================
        // NetThread_DeviceNetlistRenewedUpdateHandler - Device proxy device
        // netlist renew handler, this function is called
        // by device proxy class to update device's matched design's preset
        private void NetThread_DeviceNetlistRenewedUpdateHandler(object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            EvlerioDeviceID deviceObject;

            deviceObject = e._deviceIDObject;

            if (deviceObject != null)
            {
                // Also synchronous on the calling thread; a null device object skips the fetch.
                deviceCheckAndGetNetlistSchematic();
            }
        }


        //==================================================================
        // NetThread_UploadProgressHandler - Device proxy upload progress
        // callback handler, this function is called by device proxy class to
        // update device progress status
        private void NetThread_UploadProgressHandler(object sender, EvlerioDeviceProxyUploadProgressEventArgs e)
        {
            DeviceUploadProgressEventHandler uploadProgressHandler = UploadProgress;
            EvlerioDeviceUploadProgressEventArgs args = null;

            // The proxy's arguments are repackaged field by field; with no subscribers, nothing is
            // built.
            if (uploadProgressHandler != null)
            {
                args = new EvlerioDeviceUploadProgressEventArgs(e._deviceID, e._commandName, e._done, e._bufferSize, e._percentage, e._success);
                uploadProgressHandler(this, args);
            }
        }

        //==================================================================
        // netThread_TCPTestOkayHandler - forward to UI
        private void netThread_TCPTestOkayHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            // The sender is passed through unchanged, so subscribers see the proxy, not this
            // device.
            if (DeviceTCPTestOkay != null)
            {
                DeviceTCPTestOkay(sender, e);
            }
        }
        //==================================================================
        // netThread_UDPTestOkayHandler - forward to UI
        private void netThread_UDPTestOkayHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            // Raised on the static event, so subscribers that attached through any EvlerioDevice
            // receive it.
            if (DeviceUDPTestOkay != null)
            {
                DeviceUDPTestOkay(sender, e);
            }
        }


        //==================================================================
        // StartDeviceNameLoad - Load the new device Name into the device
        public Boolean StartDeviceNameLoad(String targetDeviceName, ref String errormsg)
        {
            Thread workThread = null;

            // The name reaches the worker through _targetDeviceName. The method returns true
            // without waiting and never sets errormsg.
            _targetDeviceName = targetDeviceName;

            workThread = new Thread(deviceNameLoad);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        //==================================================================
        // StartDeviceDefaultNetlistSchematicInitialize - start to initiate the first netlist & schematic
        //                      after firmware upgrade.
        public Boolean StartDeviceDefaultNetlistSchematicInitialize(String targetDeviceName, ref String errormsg)
        {
            Thread workThread = null;

            _targetDeviceName = targetDeviceName;

            // Default initialization always forces the reload flag that goes to the proxy.
            _forceReload = true;

            // Paths are the install directory plus a folder and the model name. A model named M1
            // gives DefaultSchematics\M1NetlistData.dat and DefaultSchematics\M1Schematic.xml. The
            // install directory must end with a separator.
            _netlistDataFileName = EvlerioSystemSettings._application_install_directory + "DefaultSchematics\\" + GetDeviceModelName() + "NetlistData.dat";
            _schematicFileName = EvlerioSystemSettings._application_install_directory + "DefaultSchematics\\" + GetDeviceModelName() + "Schematic.xml";

            // Missing files fail before any buffer is touched, though the file-name fields have
            // already been changed.
            if (!File.Exists(_netlistDataFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->StartDeviceDefaultNetlistSchematicInitialize: Default Netlist Data file \"{0}\" does not exists!", _netlistDataFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_NETLIST_DATA_FILE), _netlistDataFileName);
                return false;
            }
            if (!File.Exists(_schematicFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->StartDeviceDefaultNetlistSchematicInitialize: Default Schematic Data file \"{0}\" does not exists!", _schematicFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_SCHEMATIC_FILE), _schematicFileName);
                return false;
            }

            // Loading fills the shared netlist and schematic buffers and recomputes their hashes.
            // If the netlist fails, the schematic is not attempted, because || short-circuits.
            lock (_fileLock)
            {
                if (loadNetlistDataFromFile(_netlistDataFileName) == false ||
                    loadSchematicDataFromFile(_schematicFileName) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartDeviceDefaultNetlistSchematicInitialize: Error loading in Schematic Data File or Preset Data File. Operation aborted!");
                    return false;
                }
            }

            // No preset or third-party data is loaded on this path, so the worker sends only the
            // netlist and the schematic.
            workThread = new Thread(deviceDefaultNetlistSchematicInitialize);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        //==================================================================
        // SynchronizedDeviceDefaultSchematicInitialize - start to initiate the first schematic
        //                      after firmware upgrade.
        public Boolean SynchronizedDeviceDefaultSchematicInitialize(String targetDeviceName, ref String errormsg)
        {
            // Same as StartDeviceDefaultNetlistSchematicInitialize, but the worker runs on the
            // caller's thread. The method returns only after the transfer ends, and returns true
            // even when the worker logged a failure.
            _targetDeviceName = targetDeviceName;

            _forceReload = true;

            _netlistDataFileName = EvlerioSystemSettings._application_install_directory + "DefaultSchematics\\" + GetDeviceModelName() + "NetlistData.dat";
            _schematicFileName = EvlerioSystemSettings._application_install_directory + "DefaultSchematics\\" + GetDeviceModelName() + "Schematic.xml";

            if (!File.Exists(_netlistDataFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->SynchronizedDeviceDefaultSchematicInitialize: Default Netlist Data file \"{0}\" does not exists!", _netlistDataFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_NETLIST_DATA_FILE), _netlistDataFileName);
                return false;
            }
            if (!File.Exists(_schematicFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->SynchronizedDeviceDefaultSchematicInitialize: Default Schematic Data file \"{0}\" does not exists!", _schematicFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_SCHEMATIC_FILE), _schematicFileName);
                return false;
            }

            lock (_fileLock)
            {
                if (loadNetlistDataFromFile(_netlistDataFileName) == false ||
                    loadSchematicDataFromFile(_schematicFileName) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->SynchronizedDeviceDefaultSchematicInitialize: Error loading in Schematic Data File or Preset Data File. Operation aborted!");
                    return false;
                }
            }

            deviceDefaultNetlistSchematicInitialize();

            return true;
        }


        //==================================================================
        // SynchronizedDeviceBurnInTestInitialize - start to initiate the schematic
        //                      for aging test.
        public Boolean SynchronizedDeviceBurnInTestInitialize(String targetDeviceName, ref String errormsg)
        {
            // Burn-in variant: the same synchronous steps, with both files taken from the
            // BurnInTestSchematic folder under the install directory.
            _targetDeviceName = targetDeviceName;

            _forceReload = true;

            _netlistDataFileName = EvlerioSystemSettings._application_install_directory + "BurnInTestSchematic\\" + GetDeviceModelName() + "NetlistData.dat";
            _schematicFileName = EvlerioSystemSettings._application_install_directory + "BurnInTestSchematic\\" + GetDeviceModelName() + "Schematic.xml";

            if (!File.Exists(_netlistDataFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->SynchronizedDeviceBurnInTestInitialize: Burn In Test Netlist Data file \"{0}\" does not exists!", _netlistDataFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_NETLIST_DATA_FILE), _netlistDataFileName);
                return false;
            }
            if (!File.Exists(_schematicFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->SynchronizedDeviceBurnInTestInitialize: Burn In Test Schematic Data file \"{0}\" does not exists!", _schematicFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_SCHEMATIC_FILE), _schematicFileName);
                return false;
            }
            lock (_fileLock)
            {
                if (loadNetlistDataFromFile(_netlistDataFileName) == false ||
                    loadSchematicDataFromFile(_schematicFileName) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->SynchronizedDeviceBurnInTestInitialize: Error loading in Schematic Data File or Preset Data File. Operation aborted!");
                    return false;
                }
            }

            deviceDefaultNetlistSchematicInitialize();

            return true;
        }


        //==================================================================
        // SynchronizedDeviceQCTestInitialize - start to initiate the schematic
        //                      for QC test.
        public Boolean SynchronizedDeviceQCTestInitialize(String targetDeviceName, Boolean  setDante, String danteTesterName, ref String errormsg)
        {
            // QC variant: files come from QCSchematics, and the network configuration can be
            // rewritten before the synchronous transfer.
            _targetDeviceName = targetDeviceName;
            _forceReload = true;

            _netlistDataFileName = EvlerioSystemSettings._application_install_directory + "QCSchematics\\" + GetDeviceModelName() + "NetlistData.dat";
            _schematicFileName = EvlerioSystemSettings._application_install_directory + "QCSchematics\\" + GetDeviceModelName() + "Schematic.xml";

            if (!File.Exists(_netlistDataFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->SynchronizedDeviceQCTestInitialize: QC Test Netlist Data file \"{0}\" does not exists!", _netlistDataFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_NETLIST_DATA_FILE), _netlistDataFileName);
                return false;
            }
            if (!File.Exists(_schematicFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->SynchronizedDeviceQCTestInitialize: QC Test Schematic Data file \"{0}\" does not exists!", _schematicFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_SCHEMATIC_FILE), _schematicFileName);
                return false;
            }

            lock (_fileLock)
            {
                if (loadNetlistDataFromFile(_netlistDataFileName) == false ||
                    loadSchematicDataFromFile(_schematicFileName) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->SynchronizedDeviceQCTestInitialize: Error loading in Schematic Data File or Preset Data File. Operation aborted!");
                    return false;
                }
            }


            // Overwrites the network configuration block just loaded from file with 16 records of
            // 64 bytes, 1024 bytes in all, which exactly fills the NETLIST_MODULE_ID_ARRAY_SIZE
            // buffer. Record j fills bytes j*64 to j*64+63.
            if (setDante == true)
            {
                string names;
                string devName = EvlerioUtility.DanteDeviceName(_deviceID);

                int j;
                int i = 0;
                for (j = 0; j < 16; j++)
                {
                    // Record 0 carries the tester name; records 1 to 15 carry this device's name
                    // derived from its ID. Each record starts with the channel name for its index,
                    // formatted with the d2 specifier.
                    if (j == 0)
                    {
                        names = String.Format("{0:d2}@{1}", EvlerioUtility.DanteChannelName((ushort) j), danteTesterName);
                    }
                    else
                    {
                        names = String.Format("{0:d2}@{1}", EvlerioUtility.DanteChannelName((ushort) j), devName);
                    }

                    // Each character is cast to a byte, so only its low 8 bits are kept. Text
                    // beyond 64 characters is cut and shorter text is padded with zeros; a
                    // 10-character string fills bytes 0 to 9 of its record and zeros the other 54.
                    for (int k = 0; k < 64; k++)
                    {
                        if (k < names.Length)
                        {
                            _netlistNetworkConf[i++] = (byte)names[k];
                        }
                        else
                        {
                            _netlistNetworkConf[i++] = 0;
                        }
                    }
                }
            }

            deviceDefaultNetlistSchematicInitialize();

            return true;
        }



        //==================================================================
        // StartDeviceNetlistSchematicLoad - Load the netlist & schematic
        // raw data into the device
        public Boolean StartDeviceNetlistSchematicLoad(String targetDeviceName, Boolean forceRelead, ref String errormsg)
        {
            Thread workThread = null;

            _targetDeviceName = targetDeviceName;
            _forceReload = forceRelead;

            // Cache files are keyed by the numeric device ID in the user system directory, the
            // same names that check-and-get writes. This therefore uploads what was last saved for
            // this device.
            _netlistDataFileName = EvlerioSystemSettings._user_system_directory + this.GetDeviceID() + "NetlistData.dat";
            _schematicFileName = EvlerioSystemSettings._user_system_directory + this.GetDeviceID() + "Schematic.xml";
            _presetDataFileName = EvlerioSystemSettings._user_system_directory + this.GetDeviceID() + "Preset.dat";
            _3rdPartyConfigFileName = EvlerioSystemSettings._user_system_directory + this.GetDeviceID() + "rdParty.dat";

            // All four files must exist. The first missing one decides the log entry and the
            // message returned.
            if (!File.Exists(_netlistDataFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->StartDeviceNetlistSchematicLoad: Netlist Data file \"{0}\" does not exists!", _netlistDataFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_NETLIST_DATA_FILE), _netlistDataFileName);
                return false;
            }
            if (!File.Exists(_schematicFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->StartDeviceNetlistSchematicLoad: Schematic Data file \"{0}\" does not exists!", _schematicFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_SCHEMATIC_FILE), _schematicFileName);
                return false;
            }
            if (!File.Exists(_presetDataFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->StartDeviceNetlistSchematicLoad: Preset Data file \"{0}\" does not exists!", _presetDataFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_PRESET_DATA_FILE), _presetDataFileName);
                return false;
            }
            if (!File.Exists(_3rdPartyConfigFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->StartDeviceNetlistSchematicLoad: 3rd Party Data file \"{0}\" does not exists!", _3rdPartyConfigFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_PRESET_DATA_FILE), _3rdPartyConfigFileName);
                return false;
            }

            // The buffers are the ones a running check-and-get (device online) replaces, so they are
            // loaded under its lock
            lock (_dataLoadingLock)
            {
                // The worker then sends all of these buffers, including the presets. Any load
                // failure aborts before the thread starts, but buffers already loaded keep the new
                // content.
                if ((loadNetlistDataFromFile(_netlistDataFileName) == false) || (loadSchematicDataFromFile(_schematicFileName) == false)
                     || (loadPresetDataFromFile(_presetDataFileName) == false) || (load3rdPartyDataFromFile(_3rdPartyConfigFileName) == false))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartDeviceNetlistSchematicLoad: Error loading in Schematic Data File or Preset Data File. Operation aborted!");
                    return false;
                }
            }

            workThread = new Thread(deviceNetlistSchematicLoad);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        //==================================================================
        // CheckDeviceSchematicLayout - Check if the schematic of this device
        // is synchronized with the layout of the current design
        public Boolean CheckDeviceSchematicLayout(ref bool synchronized, ref String errormsg)
        {
            // The hash currently in memory is compared with one freshly computed from the saved
            // file. Loading replaces the in-memory schematic data, size and hash with the file's.
            String backup = _schematicHash;
            synchronized = false;

            _schematicFileName = EvlerioSystemSettings._user_system_directory + this.GetDeviceID() + "Schematic.xml";

            if (!File.Exists(_schematicFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->StartCheckDeviceSchematicLayout: Schematic Data file \"{0}\" does not exists!", _schematicFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_SCHEMATIC_FILE), _schematicFileName);
                return false;
            }

            lock (_fileLock)
            {
                if (loadSchematicDataFromFile(_schematicFileName) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartCheckDeviceSchematicLayout: Error loading in Schematic Data File or Preset Data File. Operation aborted!");
                    return false;
                }
            }

            // Equal hashes mean synchronized. A failed read has already returned false, leaving
            // the hash field null rather than restoring the saved value.
            synchronized = (backup == _schematicHash);
            return true;
        }


        //==================================================================
        // StartCheckAndGetDeviceNetlistSchematic - Check netlist & schematic
        // data of the device associated to this device object and download
        // binary to localhost
        public Boolean StartCheckAndGetDeviceNetlistSchematic()
        {
            Thread workThread = null;
            workThread = new Thread(deviceCheckAndGetNetlistSchematic);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        private void deviceCheckAndGetNetlistSchematic()
        {
            Boolean newNetlist = false;
            Boolean newSchematic = false;
            String errorMsg = null;
            // File names are set before the lock is taken, so they are the per-ID cache names even
            // if another path changed them earlier.
            _netlistDataFileName = EvlerioSystemSettings._user_system_directory + this.GetDeviceID() + "NetlistData.dat";
            _schematicFileName = EvlerioSystemSettings._user_system_directory + this.GetDeviceID() + "Schematic.xml";
            lock (_dataLoadingLock)
            {
                // Without a proxy nothing is fetched, and the sync flag is never raised.
                if (_proxy == null)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceCheckAndGetNetlistSchematic: Error checking netlist - Proxy is null");
                    return;
                }

                // Raised for the whole fetch. Every early return below lowers it again, so a later
                // heartbeat can retry.
                _deviceSyncSchematicInProgress = true;

                // Check with local files if any existing netlist & schematic layout
                // exists that we can skip netlist transfer if they matches
                newSchematic = true;
                // The local files are loaded first, so the buffers and hashes reflect the cached
                // copy. A missing file only logs a warning and leaves the hash null for the proxy
                // to see.
                if (loadNetlistDataFromFile(_netlistDataFileName) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioDevice->deviceCheckAndGetNetlistSchematic: Error loading in Schematic Data File. Assume netlist data not available");
                }
                if (loadSchematicDataFromFile(_schematicFileName) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioDevice->deviceCheckAndGetNetlistSchematic: Error loading in Schematic layout File. Assume layout data not available");
                }

                // If GUI, we need both netlist & schematic layout
                if (newSchematic)
                {
                    // Buffers, hashes and sizes are passed by ref so the proxy can replace them
                    // with the device's data; newNetlist reports whether it did.
                    if (_proxy.SynchronizedCheckAndGetDeviceNetlistSchematic(ref newNetlist, ref _netlistHash, ref _netlistSize,
                            ref _netlistData, ref _netlistPermID, ref _netlistDynamicID,
                            ref _netlistModNumber, ref _netlistChannelNumber, ref _netlistAuxNumber, ref _netlistParamNumber,
                            ref _netlistModType, ref _netlistDefaultValue, ref _netlistModuleName, ref _netlistNetworkConf,
                            ref _schematicHash, ref _schematicData, ref _schematicSize, ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceCheckAndGetNetlistSchematic: Error checking netlist and schematic");
                        _deviceSyncSchematicInProgress = false;
                        return;
                    }
                }
                else if (EvlerioSystemSettings._application_name == "NeuPanel" ||
                              EvlerioSystemSettings._application_name == "CMPanel" ||
                              EvlerioSystemSettings._application_name == "BluePanel" ||
                              EvlerioSystemSettings._application_name == "SCPanel" ||
                              EvlerioSystemSettings._application_name == "LaxPanel" ||
                              EvlerioSystemSettings._application_name == "GPanel" ||
                              EvlerioSystemSettings._application_name == "DPanel")
                {
                    if (_proxy.SynchronizedCheckAndGetDeviceNetlist(ref newNetlist, ref _netlistHash, ref _netlistSize,
                            ref _netlistData, ref _netlistPermID, ref _netlistDynamicID,
                            ref _netlistModNumber, ref _netlistChannelNumber, ref _netlistAuxNumber, ref _netlistParamNumber,
                            ref _netlistModType, ref _netlistDefaultValue, ref _netlistModuleName, ref _netlistNetworkConf, ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceCheckAndGetNetlistSchematic: Error checking netlist");
                        _deviceSyncSchematicInProgress = false;
                        return;
                    }
                }

                // Save information locally
                if (newNetlist == true && _netlistSize != 0)
                {
                    // One temp file per device ID is used for both blobs in turn. Each blob is
                    // written completely, then the target is deleted and the temp file moved onto
                    // it.
                    String tempFile = EvlerioSystemSettings._user_system_directory + "temp_" + this.GetDeviceID();

                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }

                    // Try update netlist data first
                    try
                    {
                        // Blocks are written in the order loadNetlistDataFromFile reads them back,
                        // data first and DynamicID last. A null buffer is skipped, which shifts
                        // every later block in the file.
                        FileStream fh = File.Open(tempFile, FileMode.Create);
                        if (_netlistData != null)
                            fh.Write(_netlistData, 0, _netlistData.Length);
                        if (_netlistModNumber != null)
                            fh.Write(_netlistModNumber, 0, _netlistModNumber.Length);
                        if (_netlistChannelNumber != null)
                            fh.Write(_netlistChannelNumber, 0, _netlistChannelNumber.Length);
                        if (_netlistAuxNumber != null)
                            fh.Write(_netlistAuxNumber, 0, _netlistAuxNumber.Length);
                        if (_netlistParamNumber != null)
                            fh.Write(_netlistParamNumber, 0, _netlistParamNumber.Length);
                        if (_netlistModType != null)
                            fh.Write(_netlistModType, 0, _netlistModType.Length);
                        if (_netlistDefaultValue != null)
                            fh.Write(_netlistDefaultValue, 0, _netlistDefaultValue.Length);
                        if (_netlistModuleName != null)
                            fh.Write(_netlistModuleName, 0, _netlistModuleName.Length);
                        if (_netlistNetworkConf != null)
                            fh.Write(_netlistNetworkConf, 0, _netlistNetworkConf.Length);
                        if (_netlistPermID != null)
                            fh.Write(_netlistPermID, 0, _netlistPermID.Length);
                        if (_netlistDynamicID != null)
                            fh.Write(_netlistDynamicID, 0, _netlistDynamicID.Length);
                        fh.Close();
                    }
                    catch (Exception)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceCheckAndGetNetlistSchematic: Cannot write netlist data to file");
                        _deviceSyncSchematicInProgress = false;
                        return;
                    }

                    // Rename the temp file to the target file
                    if (File.Exists(_netlistDataFileName))
                    {
                        File.Delete(_netlistDataFileName);
                    }
                    File.Move(tempFile, _netlistDataFileName);

                    // Update schematic data for GUI
                    if (newSchematic == true)
                    {
                        try
                        {
                            // FileMode.Create reuses the temp name that was just moved away.
                            FileStream fh = File.Open(tempFile, FileMode.Create);
                            if (_schematicData != null)
                                fh.Write(_schematicData, 0, _schematicData.Length);
                            fh.Close();
                        }
                        catch (Exception)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceCheckAndGetNetlistSchematic: Cannot write schematic layout data to file");
                            _deviceSyncSchematicInProgress = false;
                            return;
                        }

                        // Rename the temp file to the target file
                        if (File.Exists(_schematicFileName))
                        {
                            File.Delete(_schematicFileName);
                        }
                        File.Move(tempFile, _schematicFileName);
                    }
                }
                else if (newNetlist == true && _netlistSize == 0)
                {
                    // The device reported a new but empty netlist. The fetch ends without reading
                    // values, and the device stays not ready.
                    _deviceSyncSchematicInProgress = false;
                    return;
                }
                else if (newNetlist == false)
                {
                    // Nothing new came from the device, so the buffers are reloaded from the cache
                    // files.
                    loadNetlistDataFromFile(_netlistDataFileName);
                    loadSchematicDataFromFile(_schematicFileName);
                }

                // Update current parameter values
                errorMsg = null;

                // The buffer is sized to the largest preset. The proxy may replace it and reports
                // the size it actually used.
                UInt32 currentValueBufferSize = EvlerioConstant.X_MAX_PRESET_SIZE;
                Byte[] currentValueBuffer = new byte[EvlerioConstant.X_MAX_PRESET_SIZE];
                // The proxy is checked again just before the read. A failed read ends the fetch
                // with the sync flag lowered and the device not ready.
                if (_proxy == null || _proxy.SynchronizedCurrentValueRead(ref currentValueBufferSize, ref currentValueBuffer, ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceCheckAndGetNetlistSchematic: Error getting current value");
                    _deviceSyncSchematicInProgress = false;
                    return;
                }

                // apply device current value
                applyDeviceCurrentValue(currentValueBufferSize, currentValueBuffer);

                // Ready is set and announced only after the values have been pushed into the DSP
                // proxy objects.
                _deviceReady = true;
                _deviceSyncSchematicInProgress = false;
                invokeDeviceReadyCallback(true);
            }
        }

        private void applyDeviceCurrentValue(UInt32 currentValueSize, Byte[] currentValueData)
        {
            int i;
            int j;
            int value;
            string modName;
            UInt16 modID;
            UInt16 moduleType;
            UInt16 channel;
            UInt16 aux;
            UInt16 param;
            UInt32 defID;
            char[] TXT = new char[8];
            Boolean found;
            EvlerioDSPParameterID evlerioDSPParam;
            String keyString;
            EvlerioDSPProxyObject dspObject;
            int tempValue, byteIndex;
            Hashtable modIDTable = new Hashtable();

            // All netlist buffers and the value buffer must exist, or nothing is applied; the
            // check-and-get caller still marks the device ready afterwards.
            if (_netlistNetworkConf == null || _netlistModuleName == null || _netlistModNumber == null
                || _netlistModType == null || _netlistChannelNumber == null || _netlistAuxNumber == null
                || _netlistParamNumber == null || _netlistPermID == null || _netlistDynamicID == null
                || currentValueData == null
                )
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->applyDeviceCurrentValue: Null array list cannot apply current value");
                return;
            }
            try
            {
                found = false;
                // Builds a map from permanent module ID to module name. It reads 510 two-byte
                // big-endian IDs, 1020 bytes of _netlistPermID, and 510 eight-byte names, 4080
                // bytes of _netlistModuleName. The first name seen for an ID wins; ID bytes 0x01,
                // 0x2C give 300.
                for (i = 0; i < 510 && found == false; i++)
                {
                    modID = Convert.ToUInt16((_netlistPermID[i * 2] << 8) + _netlistPermID[i * 2 + 1]);

                    for (j = 0; j < 8; j++)
                    {
                        if (_netlistModuleName[i * 8 + j] == 0) break;  // names shorter than 8 chars end in a zero
                        TXT[j] = (char)_netlistModuleName[i * 8 + j];
                    }

                    // j is 8 when no zero byte was found, giving an 8-character name. TXT is
                    // reused, but only its first j characters are taken.
                    modName = new string(TXT, 0, j);

                    if (!modIDTable.ContainsKey(modID))
                    {
                        modIDTable.Add(modID, modName);
                    }
                }


                found = false;
                // Walks up to 4096 parameter entries. Entry i takes two big-endian bytes at 2i and
                // 2i+1 from each of the module, channel, aux and param arrays, and one type byte
                // at i. ID 0xFFFF marks the end.
                for (i = 0; i < 4096 && found == false; i++)
                {
                    modID = Convert.ToUInt16((_netlistModNumber[i * 2] << 8) + _netlistModNumber[i * 2 + 1]);
                    if (modID == 0xFFFF)
                    {
                        found = true;   // find end of netlist data
                    }
                    else if (  (modID < 32760)
                            || (modID == 1)
                            || (modID == 2)
                            || (modID == 3))
                    {
                        // IDs below 32760 are applied; any other value except the end marker is
                        // logged and skipped.
                        moduleType = Convert.ToUInt16(_netlistModType[i]);
                        channel = Convert.ToUInt16((_netlistChannelNumber[i * 2] << 8) + _netlistChannelNumber[i * 2 + 1]);
                        aux = Convert.ToUInt16((_netlistAuxNumber[i * 2] << 8) + _netlistAuxNumber[i * 2 + 1]);
                        param = Convert.ToUInt16((_netlistParamNumber[i * 2] << 8) + _netlistParamNumber[i * 2 + 1]);

                        // An entry whose ID has no name in the map is logged and skipped.
                        modName = (String)modIDTable[modID];

                        if (modName != null)
                        {
                            // The name must match a DSP component in the library; otherwise
                            // continue moves on to the next entry.
                            DSPModulesDefinition moduleDef = (DSPModulesDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, modName);
                            if (moduleDef != null)
                            {
                                defID = moduleDef.GetDefinitionID();
                            }
                            else
                            {
                                defID = 0;
                                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->applyDeviceCurrentValue: Invalid DSP Component {0}", modName));
                                continue;
                            }

                            // The parameter ID object carries everything GenerateDSPObjectKey
                            // needs to find the matching proxy object.
                            evlerioDSPParam = new EvlerioDSPParameterID();
                            evlerioDSPParam.SetDSPComponentIDType(defID);
                            evlerioDSPParam.SetModuleDefinitionName(modName);
                            evlerioDSPParam.SetDevicePhysicalID(_deviceID);
                            evlerioDSPParam.SetModulePermID(modID);
                            evlerioDSPParam.SetModuleType(moduleType);
                            evlerioDSPParam.SetChannelID(channel);
                            evlerioDSPParam.SetAuxID(aux);
                            evlerioDSPParam.SetParameterID(param);

                            // Find proxy if not exists - startup condition
                            byteIndex = 4608 + i * sizeof(UInt32);
                            // The value for entry i is the big-endian 32-bit word at byte 4608 +
                            // 4i of the current-value buffer. Entry 2 reads bytes 4616 to 4619,
                            // where 00 00 01 F4 gives 500; a first byte of 0x80 or more gives a
                            // negative value.
                            tempValue = Convert.ToInt32(
                                (currentValueData[byteIndex] << 24)
                                + (currentValueData[byteIndex + 1] << 16)
                                + (currentValueData[byteIndex + 2] << 8)
                                + (currentValueData[byteIndex + 3]));
                            
                            value = tempValue;
                            keyString = evlerioDSPParam.GenerateDSPObjectKey();
                            // An existing proxy object for the key is reused; otherwise a new one
                            // is created and initialized with the value. Either way, the value is
                            // then applied as a batch read.
                            dspObject = EvlerioDSPProxyObject.GetProxyObject(keyString);
                            if (dspObject == null)
                            {
                                dspObject = new EvlerioDSPProxyObject();
                                dspObject.Initialize(this, evlerioDSPParam, value);
                            }

                            if (dspObject != null)
                            {
                                dspObject.UpdateProxyBatchReadValue(tempValue);
                            }
                        }
                        else
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->applyDeviceCurrentValue: Cannot locate module object name for Perm ID {0}. Skipping the data.", modID));
                        }
                    }
                    else
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->applyDeviceCurrentValue: Module Perm ID \"{0}\" beyond max. Skipping the data.", modID));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an index past a buffer of a different size, ends the
                // whole pass. Entries applied before it stay applied.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->applyDeviceCurrentValue: Error appling device data : {0}", ex.Message));
            }
        }


        private void deviceClearAllUserData()
        {
            String errorMsg = null;

            if (_proxy == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceClearAllUserData: Error deleting all user data - Proxy is null");
                return;
            }

           // After a successful clear, the proxy is told to force the device offline. A failed
           // clear leaves the connection as it is.
           if (_proxy.SynchronizedDeviceClearAllUserData(ref errorMsg) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceClearAllUserData: Error deleting all user data");
                return;
            }

           _proxy.ForceDeviceOffline();
        }

        //==================================================================
        // StartDeviceClearAllUserData -This function clear all user stored data such as Preset, Mapping and Password,
        public Boolean StartDeviceClearAllUserData()
        {
            // Returns true once the thread has started; the outcome is only logged.
            Thread workThread = null;

            workThread = new Thread(deviceClearAllUserData);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }


        private void deviceEthernetInfoLoad()
        {
            String errorMsg = null;            

            if (_proxy == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceEthernetInfoLoad: Error setting Ethernet info - Proxy is null");
                return;
            }

            // Sends the settings staged in _newDevice. This object's own address fields are not
            // changed here.
            if (_proxy.SynchronizedDeviceEthernetInfoLoad(_newDevice, ref errorMsg) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceEthernetInfoLoad: Error setting Ethernet info");
                return;
            }
        }

        private void devicePasswordLoad()
        {
            String errorMsg = null;

            if (_proxy == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->devicePasswordLoad: Error setting Ethernet info - Proxy is null");
                return;
            }

            // Sends _newPassword. The local password slots are not updated here.
            if (_proxy.SynchronizedDevicePasswordLoad(_newPassword, ref errorMsg) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->devicePasswordLoad: Error setting Ethernet info");
                return;
            }
        }

        private void deviceNameLoad()
        {
            String errorMsg = null;

            // Held so a rename does not interleave with a netlist, panel or firmware transfer on
            // the same proxy.
            lock (_dataLoadingLock)
            {
                if (_proxy != null)
                {
                    if (_proxy.SynchronizedDeviceNameLoad(_targetDeviceName, ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceNameLoad: Error loading device name");
                        // A failed rename forces the device offline.
                        _proxy.ForceDeviceOffline();
                        return;
                    }

                    // The local name is updated only when something listens to NetworkModified.
                    // With no subscriber, _deviceName keeps the old value after a successful
                    // rename.
                    if (NetworkModified != null)
                    {
                        if (_deviceName != _targetDeviceName)
                        {
                            _deviceName = _targetDeviceName;
                            EvlerioDevicePropertyChangedEventArgs args = new EvlerioDevicePropertyChangedEventArgs();
                            NetworkModified(this, args);
                        }
                    }
                }
            }
        }

        private void deviceSyncRTC()
        {
            String errorMsg = null;

            if (_proxy != null)
            {
                if (_proxy.SynchronizedSyncRTC(ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceSyncRTC: Error sync device clock");
                    return;
                }
                // The sync is followed by a check on the same thread, so status subscribers see
                // the clock state after the sync.
                this.deviceCheckRTC();
            }
        }

        private void deviceCheckRTC()
        {
            Boolean rtc_error;
            String errorMsg = null;
            String unused = null;
            byte[] dnsIp = new byte[4];
            String timeZone = null;
            Boolean ntpEnabled = false;
            Boolean changed = false;

            // check system master clock status
            if ( _proxy != null)
            {
                // The clock counts as in error when the check call fails.
                rtc_error = !_proxy.SynchronizedCheckRTC(ref errorMsg);

                if (_deviceRTCError != rtc_error)
                {
                    _deviceRTCError = rtc_error;
                    changed = true;
                }

                // check DNS, NTP and time zone settings
                if (_proxy.SynchronizedDeviceCentroInfoRead(ref dnsIp, ref timeZone, ref ntpEnabled,
                        ref unused, ref unused, ref unused, ref unused, ref unused, ref unused, ref errorMsg))
                {
                    // DNS, NTP and time zone are compared and stored only when the settings read
                    // succeeds. The six extra string outputs of that call all go into one
                    // discarded variable.
                    if (!EvlerioUtility.IsSameIP(_dnsIp, dnsIp))
                    {
                        _dnsIp = dnsIp;
                        changed = true;
                    }
                    if (ntpEnabled != _ntpEnabled)
                    {
                        changed = true;
                        _ntpEnabled = ntpEnabled;
                    }
                    if (timeZone != _timezone)
                    {
                        changed = true;
                        _timezone = timeZone;
                    }
                }

                // One status event covers all changes, and none is raised when nothing changed.
                // Its arguments carry the last heartbeat word.
                if (changed && DeviceStatusUpdate != null)
                {
                    EvlerioDeviceProxyStatusChangedEventArgs args = new EvlerioDeviceProxyStatusChangedEventArgs(true, _statusFlag);
                    DeviceStatusUpdate(this, args);
                }
            }
         }

        private void deviceDNSSetup()
        {
            String errorMsg = null;

            if (_proxy != null)
            {
                // Sends the address staged by StartDeviceDNSSetup. The stored DNS value changes
                // only when deviceCheckRTC reads it back.
                if (_proxy.SynchronizedDeviceDNSLoad(_deviceDNSIP, ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceDNSSetup: Error setting DSN server IP");
                    return;
                }
            }
        }

        private void deviceTimeZoneSetup()
        {
            String errorMsg = null;

            if (_proxy != null)
            {
                // Sends the time zone and NTP choice staged by StartDeviceTimeZoneSetup; a failure
                // is only logged.
                if (_proxy.SynchronizedDeviceTimeZoneLoad(_deviceTimeZone, _deviceNTPEnable, ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceTimeZoneSetup: Error setting Time Zone");
                    return;
                }
            }
        }
        private void deviceEmailSetup()
        {
            String errorMsg = null;

            if (_proxy != null)
            {
                // All six email settings go out in one call; a failure is only logged and nothing
                // local changes.
                if (_proxy.SynchronizedDeviceEmailLoad(_deviceEmailReceiver, _deviceEmailSender, _deviceEmailServer,
                          _deviceEmailPort, _deviceEmailLoginName, _deviceEmailPassword,  ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceEmailSetup: Error setting Email service");
                    return;
                }
            }
        }
        private void deviceDefaultNetlistSchematicInitialize()
        {
            String errorMsg = null;
            Boolean errorRequiringModelReload = false;

            // The whole sequence runs under _dataLoadingLock, so a heartbeat-triggered fetch waits
            // until the new netlist is on the device.
            lock (_dataLoadingLock)
            {
                if (_proxy != null)
                {
                    // The device is not ready from here on. Each failure below forces it offline
                    // and returns with ready still false.
                    _deviceReady = false;
                    // Load netlist first
                    if (_proxy.SynchronizedDeviceNetlistSchematicLoad(_targetDeviceName, _forceReload,
                            _netlistHash, _netlistSize,
                            _netlistData, _netlistPermID, _netlistDynamicID,
                            _netlistModNumber, _netlistChannelNumber, _netlistAuxNumber, _netlistParamNumber,
                            _netlistModType, _netlistDefaultValue, _netlistModuleName, _netlistNetworkConf,
                            _schematicHash, _schematicData, _schematicSize,
                            _3rdPartyConfigData, _3rdPartyConfigSize, 
                            ref errorRequiringModelReload, ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceDefaultNetlistSchematicInitialize: Netlist load error");
                        _proxy.ForceDeviceOffline();
                        return;
                    }

                    // Send "initialize device" command to identify skip the initial behavior
                    if (_proxy.SynchronizedInitializedDevice(ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceDefaultNetlistSchematicInitialize: Device Initialize error");
                        _proxy.ForceDeviceOffline();
                        return;
                    }

                    // errorRequiringModelReload comes back from the load call. When set, the
                    // device is switched with console app 0 and told to run the netlist, and
                    // readiness is left to the heartbeat handler instead of reading values here.
                    if (errorRequiringModelReload)
                    {
                        // A failure here is only logged; the netlist run is still attempted.
                        if (_proxy.SynchronizedDeviceSetConsoleApp(ref errorMsg, (byte) 0) == false)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceDefaultNetlistSchematicInitialize: Device set console application error");
                        }
                        if (_proxy.SynchronizedDeviceNetlistRun(ref errorMsg) == false)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceDefaultNetlistSchematicInitialize: Netlist Run error");
                            _proxy.ForceDeviceOffline();
                            return;
                        }

                        // After a netlist run, the recalled preset becomes X_CURRENT_PRESET_ID.
                        _deviceLastRecalledPreset = EvlerioConstant.X_CURRENT_PRESET_ID;
                    }
                    else
                    {
                        // Without a reload, current values are read and applied directly, and the
                        // device is announced ready.
                        UInt32 currentValueBufferSize = EvlerioConstant.X_MAX_PRESET_SIZE;
                        Byte[] currentValueBuffer = new byte[EvlerioConstant.X_MAX_PRESET_SIZE];
                        if (_proxy.SynchronizedCurrentValueRead(ref currentValueBufferSize, ref currentValueBuffer, ref errorMsg) == false)
                        {
                           EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceDefaultNetlistSchematicInitialize: Error getting current value");
                            _proxy.ForceDeviceOffline();
                            return ;
                        }
                        // apply device current value
                        applyDeviceCurrentValue(currentValueBufferSize, currentValueBuffer);
                        _deviceReady = true;
                        invokeDeviceReadyCallback(true);
                    }

                    // rename the device to new name if needed
                    if (NetworkModified != null)
                    {
                        // Renaming follows the same rule as deviceNameLoad: it happens only with a
                        // NetworkModified subscriber.
                        if (_deviceName != _targetDeviceName)
                        {
                            _deviceName = _targetDeviceName;
                            EvlerioDevicePropertyChangedEventArgs args = new EvlerioDevicePropertyChangedEventArgs();
                            NetworkModified(this, args);
                        }
                    }
                }
            }
        }

        private void deviceNetlistSchematicLoad()
        {
            String errorMsg = null;
            Boolean errorRequiringModelReload = false;

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceNetlistSchematicLoad: Loading Netlist & Schematic for Device \"{0}\"", _deviceName));

            // Same sequence as deviceDefaultNetlistSchematicInitialize, with a preset upload added
            // after the netlist load.
            lock (_dataLoadingLock)
            {
                if (_proxy != null)
                {
                    _deviceReady = false;
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceNetlistSchematicLoad: Start to load Netlist and Schematic for Device \"{0}\"", _deviceName));
                    // Load netlist first
                    if (_proxy.SynchronizedDeviceNetlistSchematicLoad(_targetDeviceName, _forceReload,
                            _netlistHash, _netlistSize,
                            _netlistData, _netlistPermID, _netlistDynamicID,
                            _netlistModNumber, _netlistChannelNumber, _netlistAuxNumber, _netlistParamNumber,
                            _netlistModType, _netlistDefaultValue, _netlistModuleName, _netlistNetworkConf,
                            _schematicHash, _schematicData, _schematicSize,
                            _3rdPartyConfigData, _3rdPartyConfigSize,
                            ref errorRequiringModelReload, ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceNetlistSchematicLoad: Netlist load error");
                        _proxy.ForceDeviceOffline();
                        return;
                    }

					// Load Preset Files:_presetEnables, _presetNames, _presetHashs
                    if (_proxy.SynchronizedDevicePresetLoad(_presetEnables, _presetNames, _presetHashs, _presetData, ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceNetlistSchematicLoad: Preset Load error");
                        _proxy.ForceDeviceOffline();
                        return;
                    }

                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceNetlistSchematicLoad: Start to Netlist RUN for Device \"{0}\"", _deviceName));
                    // The preset upload sits between the netlist load and the run-or-read step. A
                    // preset failure forces the device offline before either happens.
                    if (errorRequiringModelReload)
                    {
                        if (_proxy.SynchronizedDeviceSetConsoleApp(ref errorMsg, (byte) 0) == false)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceNetlistSchematicLoad: Device set console application error");
                        }
                        if (_proxy.SynchronizedDeviceNetlistRun(ref errorMsg) == false)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceNetlistSchematicLoad: Netlist Run error");
                            _proxy.ForceDeviceOffline();
                            return;
                        }

                        _deviceLastRecalledPreset = EvlerioConstant.X_CURRENT_PRESET_ID;
                    }
                    else
                    {
                        UInt32 currentValueBufferSize = EvlerioConstant.X_MAX_PRESET_SIZE;
                        Byte[] currentValueBuffer = new byte[EvlerioConstant.X_MAX_PRESET_SIZE];
                        if (_proxy.SynchronizedCurrentValueRead(ref currentValueBufferSize, ref currentValueBuffer, ref errorMsg) == false)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceNetlistSchematicLoad: Error getting current value");
                            _proxy.ForceDeviceOffline();
                            return;
                        }
                        // apply device current value
                        applyDeviceCurrentValue(currentValueBufferSize, currentValueBuffer);
                        _deviceReady = true;
                        invokeDeviceReadyCallback(true);
                    }

                    // rename the device to new name if needed
                    if (NetworkModified != null)
                    {
                        if (_deviceName != _targetDeviceName)
                        {
                            _deviceName = _targetDeviceName;
                            EvlerioDevicePropertyChangedEventArgs args = new EvlerioDevicePropertyChangedEventArgs();
                            NetworkModified(this, args);
                        }
                    }
                }
            }
        }

        private void deviceMiniPanelLoad()
        {
            String errorMsg = null;

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceMiniPanelLoad: Loading Mini Panel for Device \"{0}\"", _deviceName));

            lock (_dataLoadingLock)
            {
                if (_proxy != null)
                {
                    // Not ready while the panel goes out. Success sets ready again and raises
                    // DeviceReady, even if the device was not ready before the load.
                    _deviceReady = false;

                    // Load Mini Panel
                    if (_proxy.SynchronizedDeviceMiniPanelLoad(_targetDeviceName, _miniPanelHash, _miniPanelSize, _miniPanelData, 
                       _miniPanelXMLHash, _miniPanelXMLData, _miniPanelXMLSize, ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceMiniPanelLoad: Mini Panel load error");
                        _proxy.ForceDeviceOffline();
                        return;
                    }

                    // rename the device to new name if needed
                    if (NetworkModified != null)
                    {
                        if (_deviceName != _targetDeviceName)
                        {
                            _deviceName = _targetDeviceName;
                            EvlerioDevicePropertyChangedEventArgs args = new EvlerioDevicePropertyChangedEventArgs();
                            NetworkModified(this, args);
                        }
                    }

                    _deviceReady = true;
                    invokeDeviceReadyCallback(true);

                }
            }
        }

        //==================================================================
        // StartDeviceMiniPanelLoad - Load the new MiniPanel into the device
        public Boolean StartDeviceMiniPanelLoad(String targetDeviceName, ref String errormsg)
        {
            Thread workThread = null;
            FileStream fh;

            _targetDeviceName = targetDeviceName;
            // The binary and its XML descriptor come from the per-ID cache files, and both must
            // exist before anything is read.
            _miniPanelFileName = EvlerioSystemSettings._user_system_directory + this.GetDeviceID() + "MiniPanelData.xml";
            _miniPanelXMLFileName = EvlerioSystemSettings._user_system_directory + this.GetDeviceID() + "MiniPanel.xml";
            if (!File.Exists(_miniPanelFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->StartDeviceMiniPanelLoad: Mini Panel Data file \"{0}\" does not exists!", _miniPanelFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_MINI_PANEL_DATA_FILE), _miniPanelFileName);
                return false;
            }
            if (!File.Exists(_miniPanelXMLFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->StartDeviceMiniPanelLoad: Mini Panel XML file \"{0}\" does not exists!", _miniPanelXMLFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_MINI_PANEL_XML_FILE), _miniPanelXMLFileName);
                return false;
            }


            lock (_fileLock)
            {
                // Load panel main binary
                try
                {
                    // Whole-file reads: the size comes from the stream length and the hash is
                    // computed over the bytes read, so the proxy receives a matching size and
                    // hash.
                    fh = File.Open(_miniPanelFileName, FileMode.Open);
                    _miniPanelData = new Byte[fh.Length];
                    fh.Read(_miniPanelData, 0, _miniPanelData.Length);
                    fh.Close();
                    _miniPanelSize = (uint)_miniPanelData.Length;
                    _miniPanelHash = EvlerioUtility.GenerateArrayHashCode(_miniPanelData);
                }
                catch (Exception)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartDeviceMiniPanelLoad: Error loading in Mini Panel Data");
                    errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_RELOAD_DEVICE_MINI_PANEL_DATA_FILE));
                    return false;
                }
                // Load panel xml file
                try
                {
                    fh = File.Open(_miniPanelXMLFileName, FileMode.Open);
                    _miniPanelXMLSize = Convert.ToUInt32(fh.Length);
                    _miniPanelXMLData = new Byte[_miniPanelXMLSize];
                    fh.Read(_miniPanelXMLData, 0, (int)_miniPanelXMLSize);
                    fh.Close();
                    _miniPanelXMLHash = EvlerioUtility.GenerateArrayHashCode(_miniPanelXMLData);
                }
                catch (Exception)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartDeviceMiniPanelLoad: Error loading in Mini Panel Data");
                    errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_RELOAD_DEVICE_MINI_PANEL_XML_DATA_FILE));
                    return false;
                }
            }

            workThread = new Thread(deviceMiniPanelLoad);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }



        private void deviceNeuPanelLoad()
        {
            String errorMsg = null;

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceNeuPanelLoad: Loading Panel for Device \"{0}\"", _deviceName));

            lock (_dataLoadingLock)
            {
                if (_proxy != null)
                {
                    // Same pattern as the mini-panel load: not ready during the transfer, ready
                    // and announced after success, forced offline on failure.
                    _deviceReady = false;

                    // Load NeuPanel
                    if (_proxy.SynchronizedDeviceNeuPanelLoad(_targetDeviceName, _neuPanelFileName, _neuPanelImageNames,
                                 _neuPanelXMLHash, _neuPanelXMLData, _neuPanelXMLSize, ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceNeuPanelLoad: NeuPanel load error");
                        _proxy.ForceDeviceOffline();
                        return;
                    }

                    // rename the device to new name if needed
                    if (NetworkModified != null)
                    {
                        if (_deviceName != _targetDeviceName)
                        {
                            _deviceName = _targetDeviceName;
                            EvlerioDevicePropertyChangedEventArgs args = new EvlerioDevicePropertyChangedEventArgs();
                            NetworkModified(this, args);
                        }
                    }

                    _deviceReady = true;
                    invokeDeviceReadyCallback(true);

                }
            }
        }


        //==================================================================
        // StartDeviceNeuPanelLoad - Load the new NeuPanel into the device
        public Boolean StartDeviceNeuPanelLoad(String targetDeviceName, String xmlFileName, ArrayList panelImages, ref String errormsg)
        {
            Thread workThread = null;
            FileStream fh;

            _targetDeviceName = targetDeviceName;
            // The image list reference is stored as given, so the caller must not change the list
            // until the worker has sent it.
            _neuPanelImageNames = panelImages;

            // The bare XML name goes to the proxy, while the local copy is read from the per-ID
            // path. ID 42 and name p.xml read 42p.xml in the user system directory.
            _neuPanelFileName = xmlFileName;
            _neuPanelXMLFileName = EvlerioSystemSettings._user_system_directory + this.GetDeviceID() + xmlFileName;
            if (!File.Exists(_neuPanelXMLFileName))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->StartDeviceNeuPanelLoad: NeuPanel XML file \"{0}\" does not exists!", _neuPanelXMLFileName));
                errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_INVALID_DEVICE_NEUPANEL_XML_FILE), _neuPanelXMLFileName);
                return false;
            }

            lock (_fileLock)
            {
                // Load Neu panel xml file
                try
                {
                    fh = File.Open(_neuPanelXMLFileName, FileMode.Open);
                    _neuPanelXMLSize = Convert.ToUInt32(fh.Length);
                    _neuPanelXMLData = new Byte[_neuPanelXMLSize];
                    fh.Read(_neuPanelXMLData, 0, (int)_neuPanelXMLSize);
                    fh.Close();
                    _neuPanelXMLHash = EvlerioUtility.GenerateArrayHashCode(_neuPanelXMLData);
                }
                catch (Exception)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartDeviceNeuPanelLoad: Error loading in NeuPanel Data");
                    errormsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.L_RELOAD_DEVICE_NEUPANEL_XML_DATA_FILE));
                    return false;
                }
            }

            workThread = new Thread(deviceNeuPanelLoad);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        private void deviceNeuPanelTouchFirmwareLoad()
        {
            String errorMsg = null;

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceNeuPanelTouchFirmwareLoad: Loading Panel Touch firmware for Device \"{0}\"", _deviceName));

            lock (_dataLoadingLock)
            {
                if (_proxy != null)
                {
                    _deviceReady = false;

                    // Load NeuPanel Touch firmware data file
                    if (_proxy.SynchronizedDeviceNeuPanelTouchFirmwareLoad(_newPanelTouchFirmwareFilename, _firmwareData, _firmwareSize,  ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceNeuPanelTouchFirmwareLoad: NeuPanel Touch Firmware load error");
                        _proxy.ForceDeviceOffline();
                        return;
                    }

                    _deviceReady = true;
                    invokeDeviceReadyCallback(true);
                }
            }
        }


        //==================================================================
        // StartDeviceNeuPanelTouchFirmwareLoad - Load the new NeuPanel Touch firmware data file into the device
        public Boolean StartDeviceNeuPanelTouchFirmwareLoad( String firmwareFilename, byte[] firmwareData, UInt32 firmwareSize, ref String errormsg)
        {
            Thread workThread = null;

            // References to the caller's array are kept without copying, so the array must stay
            // unchanged until the worker has sent it. No file is read here.
            _newPanelTouchFirmwareFilename = firmwareFilename;
            _firmwareData = firmwareData;
            _firmwareSize = firmwareSize;

            workThread = new Thread(deviceNeuPanelTouchFirmwareLoad);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }


        private void deviceFirmwareUpgrade()
        {
            String errorMsg = null;

            lock (_dataLoadingLock)
            {
                if (_proxy != null)
                {

                    // Runs under the data lock. Readiness is not touched here; the in-progress
                    // flag is cleared only when the online handler sees the device again.
                    if (_proxy.SynchronizedDeviceFirmwareUpgrade(_firmwareData, _firmwareLoadType, ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceFirmwareUpgrade: Firmware Upgrade error");
                        _proxy.ForceDeviceOffline();
                        return;
                    }
                }
            }
        }

        private void deviceZipFirmwareUpgrade()
        {
            String errorMsg = null;

            lock (_dataLoadingLock)
            {
                if (_proxy != null)
                {
                    // Same as deviceFirmwareUpgrade, but through the zip upgrade call.
                    if (_proxy.SynchronizedDeviceZipFirmwareUpgrade(_firmwareData, _firmwareLoadType, ref errorMsg) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceZipFirmwareUpgrade: Firmware Upgrade error");
                        _proxy.ForceDeviceOffline();
                        return;
                    }
                }
            }
        }

        //==================================================================
        // StartDeviceFirmwareUpload - Upload the firmware data to device
        public Boolean StartDeviceFirmwareUpload(Byte[] firmwareData, Byte loadType, ref String errormsg)
        {
            Thread workThread = null;

            // Null or empty data is refused before any flag changes.
            if (firmwareData == null || firmwareData.Length <= 0)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartDeviceFirmwareUpload: Firmware Upgrade data bufffer empty");
                errormsg = EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_FW_DATA_BUFFER_EMPTY);
                return false;
            }

            // Size, data and load type are staged together under _fileLock for the worker. The
            // array reference is kept, not copied.
            lock (_fileLock)
            {
                _firmwareSize = (uint)firmwareData.Length;
                _firmwareData = firmwareData;
                _firmwareLoadType = loadType;
            }
            
            // Load type 0 marks a digital upgrade. The device is recorded as initialized now, and
            // the device-modified handler pushes the default netlist and schematic if it later
            // reports itself uninitialized.
            if (loadType == 0)
            {
                _deviceDigitalFWUpgradeInProgress = true;
                SetDeviceUnInitialized(false);
            }

            _deviceUpgradeInProgress = true;

            workThread = new Thread(deviceFirmwareUpgrade);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }


        //==================================================================
        // StartDeviceZipFirmwareUpload - Upload the zip firmware data to device
        public Boolean StartDeviceZipFirmwareUpload(Byte[] firmwareData, Byte loadType, ref String errormsg)
        {
            Thread workThread = null;

            // Same staging and flags as StartDeviceFirmwareUpload; only the proxy call in the
            // worker differs.
            if (firmwareData == null || firmwareData.Length <= 0)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartDeviceZipFirmwareUpload: Firmware Upgrade data bufffer empty");
                errormsg = EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_FW_DATA_BUFFER_EMPTY);
                return false;
            }

            lock (_fileLock)
            {
                _firmwareSize = (uint)firmwareData.Length;
                _firmwareData = firmwareData;
                _firmwareLoadType = loadType;
            }

            if (loadType == 0)
            {
                _deviceDigitalFWUpgradeInProgress = true;
                SetDeviceUnInitialized(false);
            }

            _deviceUpgradeInProgress = true;

            workThread = new Thread(deviceZipFirmwareUpgrade);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }


        //==================================================================
        // StartDeviceUSBFirmwareUpload - Upload the firmware data to device
        public Boolean StartDeviceUSBFirmwareUpload(Byte[] firmwareData, int firmwareSize, String port, ref String errormsg)
        {
            if (firmwareData == null || firmwareData.Length <= 0)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartDeviceUSBFirmwareUpload: Firmware Upgrade data bufffer empty");
                errormsg = EvlerioLiteral.GetString(EvlerioLiteralID.L_DEVICE_FW_DATA_BUFFER_EMPTY);
                return false;
            }

            // Runs on the caller's thread. Without a proxy it returns true having sent nothing; on
            // failure errormsg is filled by the proxy.
            if (_proxy != null)
            {
                if (_proxy.SynchronizedDeviceUSBFirmwareUpgrade(firmwareData, firmwareSize, GetDeviceModelBaseName(), port, ref errormsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->StartDeviceUSBFirmwareUpload: Firmware Upgrade error");
                    return false;
                }
            }
            return true;
        }

        //==================================================================
        // StartDeviceEthernetInfoLoad - Load New Ethernet Information into
        // the device
        public Boolean StartDeviceEthernetInfoLoad(byte[] ip, byte[] gateway, byte[] netmask, Boolean dhcp,
                byte[] dante1ip, byte[] dante1gateway, byte[] dante1netmask, Boolean dante1dhcp,
                byte[] dante2ip, byte[] dante2gateway, byte[] dante2netmask, Boolean dante2dhcp)
        {
            Thread workThread = null;

            // All twelve values are staged in _newDevice before the thread starts. A second call
            // before the worker runs overwrites them.
            _newDevice.SetDeviceIp(ip);
            _newDevice.SetDeviceGateway(gateway);
            _newDevice.SetDeviceSubnetMask(netmask);
            _newDevice.SetDeviceDHCP(dhcp);

            _newDevice.SetDanteIp_1(dante1ip);
            _newDevice.SetDanteGateway_1(dante1gateway);
            _newDevice.SetDanteSubnetMask_1(dante1netmask);
            _newDevice.SetDanteDHCP_1(dante1dhcp);

            _newDevice.SetDanteIp_2(dante2ip);
            _newDevice.SetDanteGateway_2(dante2gateway);
            _newDevice.SetDanteSubnetMask_2(dante2netmask);
            _newDevice.SetDanteDHCP_2(dante2dhcp);

            workThread = new Thread(deviceEthernetInfoLoad);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        //==================================================================
        // StartDevicePasswordLoad - Load New Password.  If password is empty,
        // the device password protection will be cleared and authentication
        // scheme in LiteProtocol will be disabled.
        public Boolean StartDevicePasswordLoad(String password)
        {
            Thread workThread = null;

            // Staged for devicePasswordLoad, which reads the field when the thread runs.
            _newPassword = password;

            workThread = new Thread(devicePasswordLoad);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        private void deviceSetFlashOn()
        {
            String errorMsg = null;

            if (_proxy != null)
            {
                if (_proxy.SynchronizedDeviceFlash(1, ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceSetFlashOn: Error turn on Device Flash");
                    return;
                }
            }
        }
        private void deviceSetFlashOff()
        {
            String errorMsg = null;

            if (_proxy != null)
            {
                if (_proxy.SynchronizedDeviceFlash(0, ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceSetFlashOff: Error turn off Device Flash");
                    return;
                }
            }
        }

        //==================================================================
        // StartDeviceSetFlashStatus - Turn on or off the device flash for
        // device manual recognition
        public Boolean StartDeviceSetFlashStatus(Byte action, ref String errormsg)
        {
            Thread workThread = null;

            // Only 1 turns the flash on; any other value, 2 included, turns it off.
            if (action == 1)
            {
                workThread = new Thread(deviceSetFlashOn);
            }
            else
            {
                workThread = new Thread(deviceSetFlashOff);
            }

            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        private void deviceSetMuteOn()
        {
            String errorMsg = null;

            if (_proxy != null)
            {
                if (_proxy.SynchronizedDeviceMute(1, ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceSetMuteOn: Error turn on Device Mute");
                    return;
                }
            }
        }
        private void deviceSetMuteOff()
        {
            String errorMsg = null;

            if (_proxy != null)
            {
                if (_proxy.SynchronizedDeviceMute(0, ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceSetMuteOff: Error turn off Device Mute");
                    return;
                }
            }
        }

        //==================================================================
        // StartDeviceSetMuteStatus - Turn on or off the device mute for
        // device management
        public Boolean StartDeviceSetMuteStatus(Byte action, ref String errormsg)
        {
            Thread workThread = null;

            // Only 1 mutes; any other value unmutes.
            if (action == 1)
            {
                workThread = new Thread(deviceSetMuteOn);
            }
            else
            {
                workThread = new Thread(deviceSetMuteOff);
            }

            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }


        private void deviceTCPTest()
        {
            String errorMsg = null;

            if (_proxy != null)
            {
                if (_proxy.SynchronizedDeviceTCPTest(ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceTCPTest: Error Sending TCP test");
                    return;
                }
            }
        }

        private void deviceUDPTest()
        {
            String errorMsg = null;

            if (_proxy != null)
            {
                if (_proxy.SynchronizedDeviceUDPTest(ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->deviceUDPTest: Error Sending UDP test");
                    return;
                }
            }
        }

        //==================================================================
        // StartDeviceTCPTest - Send a packet to the opposite side
        // to compare TCPElapse time
        public Boolean StartDeviceTCPTest()
        {
            // The result comes back later through the proxy's TCP test event and is forwarded as
            // DeviceTCPTestOkay.
            Thread workThread = null;
            workThread = new Thread(deviceTCPTest);
            if (workThread != null)
            {
                workThread.Start();
            }
            return true;
        }

        //==================================================================
        // StartDeviceUDPTest - Send a packet to the opposite side
        // to compare UDPElapse time
        public Boolean StartDeviceUDPTest()
        {
            Thread workThread = null;
            workThread = new Thread(deviceUDPTest);
            if (workThread != null)
            {
                workThread.Start();
            }
            return true;
        }

        private void deviceWebServerFileListLoad()
        {
            String errorMsg = null;

            // Same pairing check as deviceFileListLoad, made first so nothing is cleared when the
            // lists are unusable.
            if (_localFileNames == null || _localFileNames.Length <= 0
                || _remoteFileNames == null || _remoteFileNames.Length <= 0
                || _localFileNames.Length != _remoteFileNames.Length)
            {
                return;
            }
            if (_proxy != null)
            { 
                // Configuration is cleared, then the fixed delay gives the device time before the
                // uploads start.
                _proxy.StartDeviceConfigClear();
            }
            Thread.Sleep(SITE_MANAGER_CLEAR_PROCESSING_TIME); // Delay 1S to wait for site manager

            // Runs on this same thread, so all uploads finish before the name and reload steps
            // below.
            deviceFileListLoad();

            if (_proxy !=null)
            {
                // The name staged by StartDeviceWebServerFileListLoad is sent again after the
                // uploads. A failure is logged and the reload still follows.
                if (_proxy.SynchronizedDeviceNameLoad(_deviceName, ref errorMsg) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceFileListLoad: Error loading device name : {0}", errorMsg));
                }
            }
            
            if (_proxy != null)
            { 
                _proxy.StartDeviceConfigReload();
            }

            // Ready is announced after the reload request, even when individual uploads failed.
            _deviceReady = true;
            invokeDeviceReadyCallback(true);
        }

        private void deviceFileListLoad()
        {
            int i;
            FileStream fh;
            UInt32 fileSize;
            String hashCode;
            String errorMsg = null;
            Byte[] filedata;
            EvlerioDeviceUploadProgressEventArgs args = null;

            if (_localFileNames == null || _localFileNames.Length <= 0
                || _remoteFileNames == null || _remoteFileNames.Length <= 0
                || _localFileNames.Length != _remoteFileNames.Length)
            {
                return;
            }

            // Each local file is read whole and hashed before upload. A rejected upload is logged
            // and the loop continues; an exception such as a missing file ends the loop and skips
            // the done event.
            for (i = 0; i < _localFileNames.Length; i++)
            {
                try
                {
                   fh = File.Open(_localFileNames[i], FileMode.Open);
                   fileSize = Convert.ToUInt32(fh.Length);
                    filedata = new Byte[fileSize];
                    fh.Read(filedata, 0, (int)fileSize);
                    fh.Close();
                    hashCode = EvlerioUtility.GenerateArrayHashCode(filedata);

                    if (_proxy != null)
                    {
                        if (_proxy.SynchronizedDeviceFileLoad(_remoteFileNames[i], hashCode, fileSize, filedata, false, ref errorMsg) == false)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceFileListLoad: Error loading in File to Device : {0}", _remoteFileNames[i]));
                        }
                    }
                }
                catch (Exception ex)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceFileListLoad: Error loading in File to Device : {0}",ex.Message));
                    return;
                }
            }

            if (DeviceFileLoadAllDone != null)
            {
                // The done event reports 100 percent and success regardless of per-file upload
                // failures.
                args = new EvlerioDeviceUploadProgressEventArgs(_deviceID, "Files Load", true, 0, 100, true);
                DeviceFileLoadAllDone(this, args);
            }
        }

        private void deviceFileListRead()
        {
            int i;
            FileStream fh;
            UInt32 fileSize = 0;
            String hashCode = null;
            String errorMsg = null;
            Byte[] fileData = null;
            EvlerioDeviceUploadProgressEventArgs args = null;

            if (_localFileNames == null || _localFileNames.Length <= 0
                || _remoteFileNames == null || _remoteFileNames.Length <= 0
                || _localFileNames.Length != _remoteFileNames.Length)
            {
                return;
            }

            // A failed device read skips that file's local write; an exception stops the loop and
            // skips the done event.
            for (i = 0; i < _remoteFileNames.Length; i++)
            {
                try
                {
                    if (_proxy != null)
                    {
                        if (_proxy.SynchronizedDeviceFileRead(_remoteFileNames[i], ref hashCode, ref fileSize, ref fileData, ref errorMsg) == false)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceFileListRead: Error reading File from Device : {0}", _remoteFileNames[i]));
                            continue;
                        }
                    }

                    // FileMode.Create replaces any existing local file, and using closes it even
                    // if Write throws.
                    using (fh = File.Open(_localFileNames[i], FileMode.Create))
                    {
                        fh.Write(fileData, 0, (int)fileSize);
                    }
                }
                catch (Exception ex)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceFileListRead: Error reading File from Device : {0}",ex.Message));
                    return;
                }
            }

            if (DeviceFileReadAllDone != null)
            {
                args = new EvlerioDeviceUploadProgressEventArgs(_deviceID, "Files Read", true, 0, 100, true);
                DeviceFileReadAllDone(this, args);
            }
        }

        private void deviceProjectListRead()
        {
            int i;
            FileStream fh;
            UInt32 fileSize = 0;
            String hashCode = null;
            String errorMsg = null;
            Byte[] fileData = null;
            EvlerioDeviceUploadProgressEventArgs args = null;

            if (_localFileNames == null || _localFileNames.Length <= 0
                || _remoteFileNames == null || _remoteFileNames.Length <= 0
                || _localFileNames.Length != _remoteFileNames.Length)
            {
                return;
            }

            // Same flow as deviceFileListRead, with the project-list read call;
            // StartDeviceProjectListRead supplies one-element arrays.
            for (i = 0; i < _remoteFileNames.Length; i++)
            {
                try
                {
                    if (_proxy != null)
                    {
                        if (_proxy.SynchronizedDeviceProjectListFileRead(_remoteFileNames[i], ref hashCode, ref fileSize, ref fileData, ref errorMsg) == false)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceProjectListRead: Error reading File from Device : {0}", _remoteFileNames[i]));
                            continue;
                        }
                    }

                    using (fh = File.Open(_localFileNames[i], FileMode.Create))
                    {
                        fh.Write(fileData, 0, (int)fileSize);
                    }
                }
                catch (Exception ex)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceProjectListRead: Error reading File from Device : {0}", ex.Message));
                    return;
                }
            }

            if (DeviceFileReadAllDone != null)
            {
                args = new EvlerioDeviceUploadProgressEventArgs(_deviceID, "Files Read", true, 0, 100, true);
                DeviceFileReadAllDone(this, args);
            }
        }


        private void deviceFileListDelete()
        {
            int i;
            String errorMsg = null;
            EvlerioDeviceUploadProgressEventArgs args = null;

            // Only the remote list is needed. Failed deletes are logged and the loop continues.
            if (_remoteFileNames == null || _remoteFileNames.Length <= 0)
            {
                return;
            }

            for (i = 0; i < _remoteFileNames.Length; i++)
            {
                try
                {
                    if (_proxy != null)
                    {
                        if (_proxy.SynchronizedDeviceFileDelete(_remoteFileNames[i], ref errorMsg) == false)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceFileListRead: Error deleting File from Device : {0}", _remoteFileNames[i]));
                        }
                    }
                }
                catch (Exception ex)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->deviceFileListRead: Error reading File from Device : {0}", ex.Message));
                    return;
                }
            }

            if (DeviceFileDeleteAllDone != null)
            {
                args = new EvlerioDeviceUploadProgressEventArgs(_deviceID, "Files Delete", true, 0, 100, true);
                DeviceFileDeleteAllDone(this, args);
            }
        }

        //==================================================================
        // StartDeviceWebServerFileListLoad - Load the list of files into device SDLog
        public Boolean StartDeviceWebServerFileListLoad(String deviceName, String[] localFileNames, String[] remoteFileNames)
        {
            Thread workThread = null;
            // The name is assigned directly, without marking the XML status modified, and the
            // worker re-sends it to the device.
            _deviceName = deviceName;
            _localFileNames = localFileNames;
            _remoteFileNames = remoteFileNames;

            workThread = new Thread(deviceWebServerFileListLoad);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        //==================================================================
        // StartDeviceFileListLoad - Load the list of files into device SDLog
        public Boolean StartDeviceFileListLoad(String[] localFileNames, String[] remoteFileNames)
        {
            Thread workThread = null;
            // The arrays are kept by reference. A later Start call replaces them for any worker
            // that has not yet read them.
            _localFileNames = localFileNames;
            _remoteFileNames = remoteFileNames;

            workThread = new Thread(deviceFileListLoad);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }


        //==================================================================
        // StartDeviceFileListRead - Load the list of files into device SDLog
        public Boolean StartDeviceFileListRead(String[] localFileNames, String[] remoteFileNames)
        {
            Thread workThread = null;
            _localFileNames = localFileNames;
            _remoteFileNames = remoteFileNames;

            workThread = new Thread(deviceFileListRead);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }



        //==================================================================
        // StartDeviceFileListDelete - Load the list of files into device SDLog
        public Boolean StartDeviceFileListDelete(String[] remoteFileNames)
        {
            Thread workThread = null;
            _remoteFileNames = remoteFileNames;

            workThread = new Thread(deviceFileListDelete);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        //==================================================================
        // StartDeviceProjectListRead - read the list of files into device SDLog
        public Boolean StartDeviceProjectListRead(String localFileName, String remoteFileName)
        {
            Thread workThread = null;

            // Wraps the single pair in one-element arrays so the shared list validation and loop
            // can handle it.
            _localFileNames = new string[1];
            _remoteFileNames = new string[1];
            _localFileNames[0] = localFileName;
            _remoteFileNames[0] = remoteFileName;

            workThread = new Thread(deviceProjectListRead);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        //==================================================================
        // StartDeviceDNSSetup - Load the Device specific DNS server IP into device
        public Boolean StartDeviceDNSSetup(byte[] ip)
        {
            Thread workThread = null;

            // Staged for deviceDNSSetup; the worker reads the field when it runs.
            _deviceDNSIP = ip;

            workThread = new Thread(deviceDNSSetup);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }

        //==================================================================
        // StartDeviceTimeZoneSetup - Load the Device specific Time zone into device
        public Boolean StartDeviceTimeZoneSetup(String timezone, Boolean ntpEnable)
        {
            Thread workThread = null;

            // Both values are staged for deviceTimeZoneSetup and sent together.
            _deviceTimeZone = timezone;
            _deviceNTPEnable = ntpEnable;
            workThread = new Thread(deviceTimeZoneSetup);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }
        //==================================================================
        // StartDeviceEmailSetup - Load the Device specific email server setup into device
        public Boolean StartDeviceEmailSetup(String receiver, String sender, String server, String port, String loginName,  String password)
        {
            Thread workThread = null;

            _deviceEmailReceiver = receiver;
            _deviceEmailSender = sender;
            _deviceEmailServer = server;
            _deviceEmailPort = port;
            _deviceEmailLoginName = loginName;
            _deviceEmailPassword = password;
            workThread = new Thread(deviceEmailSetup);
            if (workThread != null)
            {
                workThread.Start();
            }

            return true;
        }


        //==================================================================
        // StartDeviceSyncRTC - Sync the device's realtime clock to system
        // time.
        public Boolean StartDeviceSyncRTC()
        {
            Thread workThread = null;
            workThread = new Thread(deviceSyncRTC);
            if (workThread != null)
            {
                workThread.Start();
            }
            return true;
        }

        //==================================================================
        // StartDeviceCheckRTC - Check the device's realtime clock status,
        // if the RTC is not initialized.  An event will be initiated to
        // warn user to check the RTC status.
        public Boolean StartDeviceCheckRTC()
        {
            Thread workThread = null;
            workThread = new Thread(deviceCheckRTC);
            if (workThread != null)
            {
                workThread.Start();
            }
            return true;
        }

        //==================================================================
        // loadSchematicDataFromFile - Load the schematic layout raw data
        // from file and compute its hash code
        private bool loadSchematicDataFromFile(String filename)
        {
            FileStream fh;

            try
            {
                // Size and hash are cleared before opening. A missing file leaves size 0 and hash
                // null, while _schematicData keeps its previous array.
                _schematicSize = 0;
                _schematicHash = null;
                fh = File.Open(filename, FileMode.Open);
                _schematicSize = Convert.ToUInt32(fh.Length);
                _schematicData = new Byte[_schematicSize];
                fh.Read(_schematicData, 0, (int)_schematicSize);
                fh.Close();
                // The hash covers the whole file as read; CheckDeviceSchematicLayout compares
                // exactly this value.
                _schematicHash = EvlerioUtility.GenerateArrayHashCode(_schematicData);
            }
            catch (Exception)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->LoadSchematicDataFromFile: Error loading in Schematic Data");
                return false;
            }
            return true;
        }

        //==================================================================
        // loadNetlistDataFromFile - Load the netlist buffers from file and
        // compute the netlist hash code
        private bool loadNetlistDataFromFile(String filename)
        {
            FileStream fh;

            try
            {
                // Size and hash are cleared first; a failed open leaves them 0 and null.
                _netlistSize = 0;
                _netlistHash = null;
                fh = File.Open(filename, FileMode.Open);

                // Only missing buffers are allocated at their fixed sizes. Existing ones, possibly
                // replaced by the proxy, are reused and overwritten.
                if (_netlistData == null) _netlistData = new Byte[NETLIST_BINARY_SIZE];
                if (_netlistModNumber == null) _netlistModNumber = new Byte[NETLIST_PARAM_ARRAY_SIZE];
                if (_netlistChannelNumber == null) _netlistChannelNumber = new Byte[NETLIST_PARAM_ARRAY_SIZE];
                if (_netlistAuxNumber == null) _netlistAuxNumber = new Byte[NETLIST_PARAM_ARRAY_SIZE];
                if (_netlistParamNumber == null) _netlistParamNumber = new Byte[NETLIST_PARAM_ARRAY_SIZE];
                if (_netlistModType == null) _netlistModType = new Byte[NETLIST_MODULE_TYPE_ARRAY_SIZE];
                if (_netlistDefaultValue == null) _netlistDefaultValue = new Byte[NETLIST_INITIAL_ARRAY_SIZE];
                if (_netlistModuleName == null) _netlistModuleName = new Byte[NETLIST_MODULE_NAME_ARRAY_SIZE];
                if (_netlistNetworkConf == null) _netlistNetworkConf = new Byte[NETLIST_MODULE_ID_ARRAY_SIZE];
                if (_netlistPermID == null) _netlistPermID = new Byte[NETLIST_MODULE_ID_ARRAY_SIZE];
                if (_netlistDynamicID == null) _netlistDynamicID = new Byte[NETLIST_MODULE_ID_ARRAY_SIZE];

                // The read order fixes the cache layout: data at bytes 0 to 4095, the four
                // parameter arrays at 4096, 12288, 20480 and 28672, module types at 36864,
                // defaults at 40960 and names at 57344. Network configuration, PermID and
                // DynamicID follow at 61440, 62464 and 63488, ending at 64512.
                fh.Read(_netlistData, 0, NETLIST_BINARY_SIZE);
                fh.Read(_netlistModNumber, 0, NETLIST_PARAM_ARRAY_SIZE);
                fh.Read(_netlistChannelNumber, 0, NETLIST_PARAM_ARRAY_SIZE);
                fh.Read(_netlistAuxNumber, 0, NETLIST_PARAM_ARRAY_SIZE);
                fh.Read(_netlistParamNumber, 0, NETLIST_PARAM_ARRAY_SIZE);
                fh.Read(_netlistModType, 0, NETLIST_MODULE_TYPE_ARRAY_SIZE);
                fh.Read(_netlistDefaultValue, 0, NETLIST_INITIAL_ARRAY_SIZE);
                fh.Read(_netlistModuleName, 0, NETLIST_MODULE_NAME_ARRAY_SIZE);
                fh.Read(_netlistNetworkConf, 0, NETLIST_MODULE_ID_ARRAY_SIZE);
                fh.Read(_netlistPermID, 0, NETLIST_MODULE_ID_ARRAY_SIZE);
                fh.Read(_netlistDynamicID, 0, NETLIST_MODULE_ID_ARRAY_SIZE);
                fh.Close();

                // The size is the data block's buffer length, not the file length, and the hash
                // covers only that block.
                _netlistSize = (uint)_netlistData.Length;
                _netlistHash = EvlerioUtility.GenerateArrayHashCode(_netlistData);
            }
            catch (Exception)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioDevice->LoadNetlistDataFromFile: Error loading in Netlist Data from file \"{0}\"", filename));
                return false;
            }
            return true;
        }

        //==================================================================
        // loadPresetDataFromFile - Load all preset blocks from file.  Each
        // block holds the enable flag, the preset name, the preset hash and
        // the preset data
        private bool loadPresetDataFromFile(String filename)
        {
            int i, j;
            FileStream fh;
            Byte[] presetBuffer = new Byte[EvlerioConstant.X_MAX_PRESET_SIZE];
            char[] nameChars = new char[32];
            char[] hashChars = new char[32];

            try
            {
                // All slots are cleared first. A failure part way leaves earlier slots loaded and
                // the names, hashes and data of later slots null.
                for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
                {
                    _presetNames[i] = null;
                    _presetHashs[i] = null;
                    _presetData[i] = null;
                }

                fh = File.Open(filename, FileMode.Open);
                for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
                {
                    // Each slot is one fixed block of X_MAX_PRESET_SIZE bytes, read in slot order.
                    fh.Read(presetBuffer, 0, EvlerioConstant.X_MAX_PRESET_SIZE);
                    _presetEnables[i] = presetBuffer[0];
                    // Enable byte 0 means the slot is in use; any other value empties the slot.
                    if (_presetEnables[i] == 0)
                    {
                        // The name is taken from bytes 1 to 32 of the block and ends at the first
                        // 0 or 0xFD byte, which is not included. Bytes 0, 'A', 'B', 0 give the
                        // name AB; 32 bytes with no terminator give a 32-character name.
                        for (j = 0; j < 32; j++)
                        {
                            nameChars[j] = (char)presetBuffer[j + 1];
                            if (presetBuffer[j + 1] == 0 || presetBuffer[j + 1] == 0xFD)
                            {
                                break;
                            }
                        }
                        _presetNames[i] = new string(nameChars, 0, j);

                        // The hash uses the next 32 bytes, 33 to 64, with the same terminators.
                        for (j = 0; j < 32; j++)
                        {
                            hashChars[j] = (char)presetBuffer[j + 1 + 32];
                            if (presetBuffer[j + 1 + 32] == 0 || presetBuffer[j + 1 + 32] == 0xFD)
                            {
                                break;
                            }
                        }
                        _presetHashs[i] = new string(hashChars, 0, j);

                        // The full block, header included, is copied into a new array, because
                        // presetBuffer is reused for the next slot.
                        _presetData[i] = new Byte[EvlerioConstant.X_MAX_PRESET_SIZE];
                        presetBuffer.CopyTo(_presetData[i], 0);
                    }
                    else
                    {
                        _presetNames[i] = null;
                        _presetHashs[i] = null;
                        _presetData[i] = null;
                    }
                }
                fh.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->loadPresetDataFromFile: Error loading in Preset Data");
                return false;
            }
            return true;
        }

        //==================================================================
        // load3rdPartyDataFromFile - Load the 3rd party configuration raw data
        private bool load3rdPartyDataFromFile(String filename)
        {
            FileStream fh;

            try
            {
                // The whole file is read. If the open fails, size and data keep their previous
                // values.
                fh = File.Open(filename, FileMode.Open);
                _3rdPartyConfigSize = Convert.ToUInt32(fh.Length);
                _3rdPartyConfigData = new Byte[_3rdPartyConfigSize];
                fh.Read(_3rdPartyConfigData, 0, (int)_3rdPartyConfigSize);
                fh.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->load3rdPartyDataFromFile: Error loading in 3rd Party Data");
                return false;
            }
            return true;
        }

        //==================================================================
        // invokeDeviceReadyCallback - Call the attached device ready event
        private void invokeDeviceReadyCallback(bool online)
        {
            // The arguments carry the online value passed in and the current status word.
            if (DeviceReady != null)
            {
                EvlerioDeviceProxyStatusChangedEventArgs args = new EvlerioDeviceProxyStatusChangedEventArgs(online, _statusFlag);
                DeviceReady(this, args);
            }
        }

        //==================================================================
        // LoadPropertyAttributes - Fill the property list with the device
        // attributes for display in the property panel
        public bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            String statusString;

            if (propertyList == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->LoadPropertyAttributes: Null property List passed");
                return false;
            }

            // Properties are added in a fixed order. The definition's description is added only
            // when a definition exists, so the list has one entry fewer otherwise.
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_ID, _deviceID, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_NAME, _deviceName, false, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_BOOT_ID, _deviceBootID, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_VERSION, _deviceVersion, true, null, null);
            // The byte info values are widened to ushort before adding.
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_ANALOG_ID, (ushort)_deviceAnalogInfo[0], true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_ANALOG_VERSION, (ushort)_deviceAnalogInfo[1], true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_FP_ID, (ushort)_deviceFrontPanelInfo[0], true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_FP_VERSION, (ushort)_deviceFrontPanelInfo[1], true, null, null);
            if (_deviceDefinition != null)
            {
                propertyList.AddProperty(EvlerioPropertyType.DEVICE_TYPE, _deviceDefinition.GetDescription(), true, null, null);
            }
            // Reported as initialized, the inverse of the stored uninitialized flag.
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_IS_INITIALIZED, !_deviceUnInitialized, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_IP, EvlerioUtility.IpAddressToString(_deviceIp), true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_MAC, EvlerioUtility.MacAddressToString(_deviceMac), true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_GATEWAY, EvlerioUtility.IpAddressToString(_deviceGateway), true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_SUBNET_MASK, EvlerioUtility.IpAddressToString(_deviceSubnetMask), true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_DHCP, _deviceDHCP, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_PASSWORD0, _devicePassword0, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_PASSWORD1, _devicePassword1, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_PASSWORD2, _devicePassword2, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_PASSWORD3, _devicePassword3, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_PASSWORD4, _devicePassword4, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_PASSWORD5, _devicePassword5, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_PASSWORD6, _devicePassword6, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_PASSWORD7, _devicePassword7, true, null, null);

            // Compose device status
            if (_deviceUpgradeErrorCode != 0xFF)
            {
                // The status text is chosen by the first match: upgrade error code other than
                // 0xFF, DSP status other than 1, not ready without a schematic ID, not ready, then
                // Ready. Code 0xFF with DSP status 0 gives the DSP message even when the device is
                // ready.
                statusString = String.Format("Error in Firmware Upgrade! Error Code {0}. Try upgrade again.", _deviceUpgradeErrorCode);
            }
            else if (_deviceDSPStatus != 1)
            {
                statusString = "DSP Processing Error, Please Reset Device.";
            }
            else if (!_deviceReady && (_deviceSchematicID == null || _deviceSchematicID == ""))
            {
                statusString = "Device has no schematic. Please load in schematic for the device.";
            }
            else if (!_deviceReady)
            {
                statusString = "Error reading device value, Please Reset Device.";
            }
            else
            {
                statusString = "Ready";
            }
            propertyList.AddProperty(EvlerioPropertyType.DEVICE_STATUS_MESSAGE, statusString, true, null, null);

            return true;
        }

        //==================================================================
        // UpdatePropertyAtributes - Update an editable device attribute
        // from the property panel
        public bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            EvlerioPropertyType propertyType;
            String stringValue = null;
            bool updated = false;

            // Only the name and the eight password slots are editable. Fields are assigned
            // directly, bypassing the base setters, and any other property type returns false
            // without marking anything.
            propertyType = propertyData.GetPropertyType();
            switch (propertyType)
            {
                case EvlerioPropertyType.DEVICE_NAME:
                    propertyData.GetPropertyData(ref stringValue);
                    _deviceName = stringValue;
                    updated = true;
                    break;
                case EvlerioPropertyType.DEVICE_PASSWORD0:
                    propertyData.GetPropertyData(ref stringValue);
                    _devicePassword0 = stringValue;
                    updated = true;
                    break;
                case EvlerioPropertyType.DEVICE_PASSWORD1:
                    propertyData.GetPropertyData(ref stringValue);
                    _devicePassword1 = stringValue;
                    updated = true;
                    break;
                case EvlerioPropertyType.DEVICE_PASSWORD2:
                    propertyData.GetPropertyData(ref stringValue);
                    _devicePassword2 = stringValue;
                    updated = true;
                    break;
                case EvlerioPropertyType.DEVICE_PASSWORD3:
                    propertyData.GetPropertyData(ref stringValue);
                    _devicePassword3 = stringValue;
                    updated = true;
                    break;
                case EvlerioPropertyType.DEVICE_PASSWORD4:
                    propertyData.GetPropertyData(ref stringValue);
                    _devicePassword4 = stringValue;
                    updated = true;
                    break;
                case EvlerioPropertyType.DEVICE_PASSWORD5:
                    propertyData.GetPropertyData(ref stringValue);
                    _devicePassword5 = stringValue;
                    updated = true;
                    break;
                case EvlerioPropertyType.DEVICE_PASSWORD6:
                    propertyData.GetPropertyData(ref stringValue);
                    _devicePassword6 = stringValue;
                    updated = true;
                    break;
                case EvlerioPropertyType.DEVICE_PASSWORD7:
                    propertyData.GetPropertyData(ref stringValue);
                    _devicePassword7 = stringValue;
                    updated = true;
                    break;
                default:
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDevice->UpdatePropertyAtributes: Non-editable attribute passed in. Ignore");
                    return false;
            }

            // A successful edit marks the XML modified and raises DevicePropertyChanged.
            if (updated)
            {
                _xmlStatus = DeviceXMLStatus.MODIFIED;
                InvokePropertyChangedCallback();
            }
            return updated;
        }
    }

}
