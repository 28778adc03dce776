using System;
using System.Xml.XPath;

using System.IO;
using System.Net.NetworkInformation;
using System.Resources;
using System.Windows;

using Evlerio.Windows.Utilities;

namespace Evlerio.Utilities
{
    /// <summary>
    /// Process-wide settings held in static fields; LoadXML fills them from Settings.xml and
    /// UpdateXML writes the editable ones back.
    /// </summary>
    public class EvlerioSystemSettings
    {
        private const string SYSTEM_VERSION = "5.4.1";
        private const string EVLERIO_SYSTEM_SETTINGS_ROOT = "EVLERIO";
        private const string SYSTEM_SETTINGS_NODE = "SYSTEM_SETTINGS";
        private const string SYSTEM_SETTINGS_FILENAME = "Settings.xml";

        private const string SYSTEM_USER_SYSTEM_DIRECTORY_NODE = "USER_DIRECTORY";
        private const string SYSTEM_LANGUAGE_NODE = "LANGUAGE";
        private const string SYSTEM_FULL_FEATURE_NODE = "FULL_FEATURE";
        private const string SYSTEM_LOG_TO_FILE_NODE = "LOG_TO_FILE";
        private const string SYSTEM_SHOW_STARTUP_NODE = "SHOW_STARTUP";
        private const string SYSTEM_REGION_NODE = "REGION";
        private const string SYSTEM_DANTE_TESTER_NODE = "DANTE_TESTER";
        private const string SYSTEM_SUPER_USER_NODE = "SUPER_USER";
        private const string SYSTEM_DEVELOPMENT_MODE_NODE = "DEVELOPMENT_MODE";
        private const string SYSTEM_INTERNAL_MODE_NODE = "INTERNAL_MODE";
        /// <summary>
        /// One setting line as UpdateXML writes it: {0} the node name, {1} the value.
        /// </summary>
        private const string SYSTEM_SETTINGS_ITEM_FORMAT = "\t<{0}>{1}</{0}>\r\n";

        private EvlerioSystemSettings() { }
        private static EvlerioSystemSettings instance = null;
        private static bool m_isModified = false;

        public static bool _deviceFlashing = false;

        /// <summary>
        /// Public copy of the version string; SYSTEM_VERSION above is private and this field is
        /// what other code can read.
        /// </summary>
        public static string _system_version = "5.4.1";

        #region SYSTEM SETTING PROPERTIES DECLARATION
        public static string _application_name = null;
        public static string _applicationOfficalName = null;
        public static string _oem_name = null;
        public static object _systemDevice = null;

        /// <summary>
        /// Stays all zero until one of the SetApplicationMac overloads copies a six-byte address
        /// in.
        /// </summary>
        public static byte[] _macAddress = new byte[6];
        /// <summary>
        /// Starts as the loopback address and is overwritten byte by byte by SetApplicationLocalIP.
        /// </summary>
        public static byte[] _localIpAddress = new byte[] { 127, 0, 0, 1 };

        /// <summary>
        /// Ends with a directory separator: callers append file and folder names directly, e.g.
        /// _application_install_directory + "XMLs\\" + name.
        /// </summary>
        public static string _application_install_directory = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System") + System.IO.Path.DirectorySeparatorChar;
        public static string _user_system_directory = null;

        public static string _companyName = null;
        public static string _logoImageName = null;
        public static string _danteTester = null;

        public static bool _regionSelection = false;

        #region FULL_ACCESS ITEM PROPERTIES
        public static bool _fullFeature = true;
        public static bool _superUser = false;
        public static bool _developmentMode = false;
        public static bool _internalMode = false;
        public static bool _offlineEditingMode = false;
        #endregion

        public static string _user_data_directory = null;

        /// <summary>
        /// The placeholder user file below the install directory, copied to the user data
        /// directory when the user has none (EvlerioUserManager.Initialize).
        /// </summary>
        public static string _init_user_xml_file_path = @"XMLs\SystemUser.xml";

        /// <summary>
        /// Defaults to the first entry of the language list when the settings file has no LANGUAGE
        /// node.
        /// </summary>
        public static string _application_language = EvlerioLiteral._languageString[0];

        public static bool _logToFile = true;

        public static bool _showStartup = true;

        public static string _region = null;

        public static bool _firstTimeSetup = false;

        /// <summary>
        /// The last entry, "Other", is the fallback region LoadXML uses when the file gives none or
        /// an empty one.
        /// </summary>
        public static string[] _regionList = new string[] 
        { 
            "North America",
            "Asia Pacific",
            "European Union",
            "China",
            "Japan",
            "United Arab Emirates",
            "Other",
        };
        #endregion

        private static object m_lock = new object();
        /// <summary>
        /// Lazily creates the single instance on first read; the check is not inside m_lock.
        /// </summary>
        public static EvlerioSystemSettings Instance
        {
            get
            {
                if (instance == null) 
                    instance = new EvlerioSystemSettings();

                return instance;
            }
        }

        #region PUBLIC METHODS
        /// <summary>
        /// Returns false when no settings file exists, when the file is not a system settings XML,
        /// or when parsing throws; fields read before an exception keep their new values.
        /// </summary>
        public static bool LoadXML(string oemName, string appName, string officalName, string companyName, string logoName)
        {
            XPathDocument doc = null;
            XPathNavigator nav = null;
            XPathNavigator navItem = null;
            string settingXMLFile;
            string sysSettingXML;
            string settingXML;
            string tmpString;

            _application_name = appName;
            _oem_name = oemName;
            _logoImageName = logoName;
            _companyName = companyName;
            _applicationOfficalName = officalName;


            // Builds a per-user folder of the form LocalApplicationData\oemName\appName\, so the
            // OEM and application names must be set before this point.
            _user_system_directory = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                _oem_name,
                _application_name
                ) + System.IO.Path.DirectorySeparatorChar;

            // _firstTimeSetup is set whenever the path is non-empty, whether or not the folder
            // already existed.
            if (!String.IsNullOrEmpty(_user_system_directory))
            {
                System.IO.DirectoryInfo di = Directory.CreateDirectory(_user_system_directory);
                _firstTimeSetup = true;
            }
            else
            {
                _firstTimeSetup = false;
            }

            sysSettingXML = System.IO.Path.Combine(_application_install_directory, SYSTEM_SETTINGS_FILENAME);
            settingXML = System.IO.Path.Combine(_user_system_directory, SYSTEM_SETTINGS_FILENAME);

            //Used System Settings XML to bootstrap
            if (File.Exists(settingXML))
                settingXMLFile = settingXML;
            else if (File.Exists(sysSettingXML))
                settingXMLFile = sysSettingXML;
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Concat("System setting directory ", sysSettingXML));
                return false;
            }

            //verify if it is a Evlerio setting XML
            if(EvlerioXMLFile.RetrieveEvlerioXMLType(settingXMLFile) != EvlerioXMLType.SYSTEM_SETTINGS_XML)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Concat("XML file ", settingXMLFile, " is not a system settings file."));
                return false;
            }

            try
            {
                doc = new XPathDocument(settingXMLFile);
                // The settings sit in EVLERIO/SYSTEM_SETTINGS, one child element per setting, as
                // UpdateXML writes them.
                nav = doc.CreateNavigator().SelectSingleNode(EVLERIO_SYSTEM_SETTINGS_ROOT + "/" + SYSTEM_SETTINGS_NODE);

                navItem = nav.SelectSingleNode(SYSTEM_USER_SYSTEM_DIRECTORY_NODE);
                if (navItem != null)
                    _user_data_directory = navItem.Value;

                navItem = nav.SelectSingleNode(SYSTEM_LANGUAGE_NODE);
                if (navItem != null)
                    _application_language = navItem.Value;

                navItem = nav.SelectSingleNode(SYSTEM_FULL_FEATURE_NODE);
                if (navItem != null)
                    _fullFeature = String.Equals(navItem.Value, EvlerioConstant.BOOLEAN_TRUE);

                navItem = nav.SelectSingleNode(SYSTEM_LOG_TO_FILE_NODE);
                if (navItem != null)
                    _logToFile = String.Equals(navItem.Value, EvlerioConstant.BOOLEAN_TRUE);

                navItem = nav.SelectSingleNode(SYSTEM_SHOW_STARTUP_NODE);
                if (navItem != null)
                    _showStartup = String.Equals(navItem.Value, EvlerioConstant.BOOLEAN_TRUE);

                navItem = nav.SelectSingleNode(SYSTEM_REGION_NODE);
                if (navItem != null)
                    _region = navItem.Value;
                // Applies the region fallback also when the REGION node is absent, not only when
                // it is empty.
                if (_region == null || _region == "")
                    _region = _regionList[_regionList.Length - 1];

                navItem = nav.SelectSingleNode(SYSTEM_SUPER_USER_NODE);
                if (navItem != null)
                    _superUser = String.Equals(navItem.Value, EvlerioConstant.BOOLEAN_TRUE);

                navItem = nav.SelectSingleNode(SYSTEM_DEVELOPMENT_MODE_NODE);
                if (navItem != null)
                    _developmentMode = String.Equals(navItem.Value, EvlerioConstant.BOOLEAN_TRUE);

                navItem = nav.SelectSingleNode(SYSTEM_INTERNAL_MODE_NODE);
                if (navItem != null)
                    _internalMode = String.Equals(navItem.Value, EvlerioConstant.BOOLEAN_TRUE);

                navItem = nav.SelectSingleNode(SYSTEM_DANTE_TESTER_NODE);
                if (navItem != null)
                    _danteTester = navItem.Value;

                // An empty data directory falls back to the per-user system folder, so later code
                // always gets a usable path.
                if ((_user_data_directory == null) || String.Equals(_user_data_directory, ""))
                    _user_data_directory = _user_system_directory;

                // A fresh load matches the file, so nothing counts as pending to save.
                m_isModified = false;
	        }
            catch (Exception e)
            {
                tmpString = e != null ? e.ToString() : "Unknown exception";
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Concat("Unable to load the system setting XML. ", tmpString));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes into a temporary file first, then replaces Settings.xml, so a failed write leaves
        /// the old file in place.
        /// </summary>
        public static bool UpdateXML()
        {
            string settingXML = System.IO.Path.Combine(_user_system_directory, SYSTEM_SETTINGS_FILENAME);
            // The temporary name is the full target path with "Settings.xml" appended again, e.g.
            // ...\Settings.xmlSettings.xml.
            string settingXMLFile = settingXML + SYSTEM_SETTINGS_FILENAME;
            string xmlBuffer;
            FileStream sr;

            lock(m_lock)
            {
                try
                {
                    sr = new FileStream(settingXMLFile, FileMode.Create);
                    EvlerioXMLFile.WriteXMLHeader(sr, EvlerioXMLType.SYSTEM_SETTINGS_XML);
                    xmlBuffer = "<" + SYSTEM_SETTINGS_NODE + ">" + Environment.NewLine;
                    xmlBuffer += String.Format(SYSTEM_SETTINGS_ITEM_FORMAT, SYSTEM_USER_SYSTEM_DIRECTORY_NODE, _user_data_directory);
                    xmlBuffer += String.Format(SYSTEM_SETTINGS_ITEM_FORMAT, SYSTEM_LANGUAGE_NODE, _application_language);
                    xmlBuffer += String.Format(SYSTEM_SETTINGS_ITEM_FORMAT, SYSTEM_FULL_FEATURE_NODE, _fullFeature ? EvlerioConstant.BOOLEAN_TRUE : EvlerioConstant.BOOLEAN_FALSE);
                    xmlBuffer += String.Format(SYSTEM_SETTINGS_ITEM_FORMAT, SYSTEM_LOG_TO_FILE_NODE, _logToFile ? EvlerioConstant.BOOLEAN_TRUE : EvlerioConstant.BOOLEAN_FALSE);
                    xmlBuffer += String.Format(SYSTEM_SETTINGS_ITEM_FORMAT, SYSTEM_SHOW_STARTUP_NODE, _showStartup ? EvlerioConstant.BOOLEAN_TRUE : EvlerioConstant.BOOLEAN_FALSE);
                    xmlBuffer += String.Format(SYSTEM_SETTINGS_ITEM_FORMAT, SYSTEM_REGION_NODE, _region);

                    // The super user, development and internal flags are written only when true; a
                    // missing node reads back as the default false.
                    if (_superUser)
                        xmlBuffer += String.Format(SYSTEM_SETTINGS_ITEM_FORMAT, SYSTEM_SUPER_USER_NODE, EvlerioConstant.BOOLEAN_TRUE);

                    if (_developmentMode)
                        xmlBuffer += String.Format(SYSTEM_SETTINGS_ITEM_FORMAT, SYSTEM_DEVELOPMENT_MODE_NODE, EvlerioConstant.BOOLEAN_TRUE);

                    if (_internalMode)
                        xmlBuffer += String.Format(SYSTEM_SETTINGS_ITEM_FORMAT, SYSTEM_INTERNAL_MODE_NODE, EvlerioConstant.BOOLEAN_TRUE);

                    // The tester value is omitted when null or empty, and LoadXML then leaves
                    // _danteTester unchanged.
                    if ((_danteTester != null) && !String.Equals(_danteTester, ""))
                    {
                        xmlBuffer += String.Format(SYSTEM_SETTINGS_ITEM_FORMAT, SYSTEM_DANTE_TESTER_NODE, _danteTester);
                    }

                    xmlBuffer += "</" + SYSTEM_SETTINGS_NODE + ">" + Environment.NewLine;

                    EvlerioUtility.FileAddText(sr, xmlBuffer);
                    EvlerioXMLFile.WriteXMLFooter(sr);
                    sr.Flush();
                    sr.Close();

                    // The old file is removed before the move because the move target must not
                    // already exist.
                    if (File.Exists(settingXML))
                        File.Delete(settingXML);

                    File.Move(settingXMLFile, settingXML);
                    m_isModified = false;

                }
                catch (Exception e)
                {
                    string message;
                    if (e != null)
                        message = e.ToString();
                    else
                        message = "Unknown exception";

                    EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, String.Concat("Unable to save setting xml file. ", message));
                    return false;
                }
                return true;
            }
        }

        public static void EnableRegionSelection()
        {
            _regionSelection = true;
        }

        /// <summary>
        /// Takes the first interface that is up and reports a non-empty physical address;
        /// interfaces that are down are skipped.
        /// </summary>
        public static void SetApplicationMac()
        {
            byte[] macAdd = null;
            string macStr;
            bool foundMac = false;
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            for (int i = 0; i < networkInterfaces.Length; i++)
            {
                NetworkInterface ni = networkInterfaces[i];
                PhysicalAddress physical = ni.GetPhysicalAddress();
                macStr = physical.ToString();
                if (ni.OperationalStatus == OperationalStatus.Up && macStr != null && !String.Equals(macStr, ""))
                {
                    macAdd = physical.GetAddressBytes();
                    // Copies exactly six bytes, so the chosen address must have at least six.
                    for (int j = 0; j < 6; j++)
                        _macAddress[j] = macAdd[j];
                    foundMac = true;
                    break;
                }
            }
            if (foundMac)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, String.Format("MAC address is: {0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", 
                    _macAddress[0], _macAddress[1], _macAddress[2], _macAddress[3], _macAddress[4], _macAddress[5]));
            }
            else
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "MAC address is not found.");

            EvlerioLogger.Log(EvlerioLogger.LOG_INFO, String.Concat("Application Type is ", typeof(ApplicationType).ToString()));
        }

        /// <summary>
        /// The caller must pass at least six bytes; only the first six are used.
        /// </summary>
        public static void SetApplicationMac(byte[] macAdd)
        {
            for (int i = 0; i < 6; i++)
                _macAddress[i] = macAdd[i];
            EvlerioLogger.Log(EvlerioLogger.LOG_INFO, String.Concat("Application Type is ", typeof(ApplicationType).ToString()));
        }

        /// <summary>
        /// The caller must pass at least four bytes; only the first four are used.
        /// </summary>
        public static void SetApplicationLocalIP(byte[] ipAdd)
        {
            for (int i = 0; i < 4; i++)
                _localIpAddress[i] = ipAdd[i];
        }

        public static void SetSystemDeviceObject(object systemDevice)
        {
            _systemDevice = systemDevice;
        }

        public static void SetSystemRegion(string region)
        {
            _region = region; 
        }

        public static bool IsSettingModified()
        {
            return m_isModified;
        }

        /// <summary>
        /// Always returns true; the combined result in ret is not returned and the language list
        /// add is not included in it.
        /// </summary>
        public static bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            bool ret = true;

            // The trailing true marks the directory and full-feature properties differently from
            // the editable ones.
            ret &= propertyList.AddProperty(EvlerioPropertyType.SYSTEM_INSTALL_DIRECTORY, _application_install_directory, true);
            ret &= propertyList.AddProperty(EvlerioPropertyType.SYSTEM_USER_SYSTEM_DIRECTORY, _user_system_directory, true);
            ret &= propertyList.AddProperty(EvlerioPropertyType.SYSTEM_USER_DATA_DIRECTORY, _user_data_directory);
            propertyList.AddProperty(EvlerioPropertyType.SYSTEM_LANGUAGE_LIST, EvlerioLiteral._languageString);
            ret &= propertyList.AddProperty(EvlerioPropertyType.SYSTEM_LANGUAGE, _application_language);
            ret &= propertyList.AddProperty(EvlerioPropertyType.SYSTEM_FULL_FEATURE, _fullFeature, true);
            ret &= propertyList.AddProperty(EvlerioPropertyType.SYSTEM_LOG_TO_FILE, _logToFile);

            return true;
        }

        /// <summary>
        /// Only the data directory, language and log-to-file settings can be changed here; any
        /// other type returns false and leaves m_isModified as is.
        /// </summary>
        public static bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            EvlerioPropertyType type = propertyData.GetPropertyType();

            switch(type) 
            {
                case EvlerioPropertyType.SYSTEM_USER_DATA_DIRECTORY:
                    propertyData.GetPropertyData(ref _user_data_directory);
                    m_isModified = true;
                    break;
                case EvlerioPropertyType.SYSTEM_LANGUAGE:
                    propertyData.GetPropertyData(ref _application_language);
                    m_isModified = true;
                    break;
                case EvlerioPropertyType.SYSTEM_LOG_TO_FILE:
                    propertyData.GetPropertyData(ref _logToFile);
                    m_isModified = true;
                    break;
                default:
                    return false;
            }
            return true;
        }
        #endregion

        private class ApplicationType
        {
            public ApplicationType() { }
        }
    }

}
