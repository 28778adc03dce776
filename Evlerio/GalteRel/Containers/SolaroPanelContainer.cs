/*
 * Defines a touch-panel container that offers a fixed set of panel sizes, lists the drag-and-drop
 * item type names it accepts, and reads and writes itself as a SOLARO_PANEL XML element. The
 * constructor hands three parallel size arrays to the base fields and starts at the first size.
 * Loading parses the file and passes the first EVLERIO/SOLARO_PANEL node to the inherited LoadXML.
 * Saving writes a header, the element and a footer to a temp file, then replaces the target. Load
 * and save share _filename, so a save with a null name reuses the last path that was loaded or
 * saved.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.GalteRel.Controls;
using Evlerio.ObjectID;

namespace Evlerio.GalteRel.Containers
{
    public class SolaroPanelContainer : PanelContainer
    {
        public const string XML_CONTAINER_NODE = "SOLARO_PANEL";
        
        private const int DEFAULT_TOUCH_PANEL_WIDTH  = 800;
        private const int DEFAULT_TOUCH_PANEL_HEIGHT = 430;

        /// <summary>
        /// Labels for the preset sizes, parallel by index with _allowedW and _allowedH. For
        /// example, index 0 "iPhone 4 Landscape" pairs with 480 x 290, and the last entry "Custom
        /// Size" pairs with 0 x 0.
        /// </summary>
        private string[] _allowWHString     = new string[] {
                                "iPhone 4 Landscape",
                                "iPhone 4 Portrait",
                                "iPhone 5/6/6+ Landsacpe",
                                "iPhone 5/6/6+ Portrait",
                                "iPad Landscape",
                                "iPad Portrait",
                                "800 x 430",
                                "1024 x 550",
                                "1024 x 718",
                                "Custom Size"  };

        private uint[]  _allowedW           = new uint[]   {
                                        480, 320, 568, 320, 1024, 768, 800,  1024,  1024, 0};

        private uint[]  _allowedH           = new uint[]   {      
                                        290, 450, 290, 538,  718, 974, 450,  570,   738,  0 };



        //
        // Constructor
        //
        public SolaroPanelContainer() : base()
        {
            // These are plain array assignments, so the base fields point at this instance's
            // arrays rather than at copies.
            _allowedWidthHeightString = _allowWHString;
            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;

            // The field initializers make both arrays non-empty, so a new container always starts
            // at index 0, which is 480 x 290.
            if (_allowedWidth != null && _allowedWidth.Count() > 0)
            {
                _container_width = _allowedWidth[0];
            }

            if (_allowedHeight != null && _allowedHeight.Count() > 0)
            { 
                _container_height = _allowedHeight[0]; 
            }
        }

        public override bool Initialize( EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            // If base initialization fails, the method returns before the drop-type lists are
            // built.
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
                return false;

            // Type names of items that can be dropped onto the panel, kept in two lists:
            // components and devices. Each call replaces both arrays.
            _supportedComponentDropType = new string[2];
            _supportedComponentDropType[0] = "EvlerioControlTouchTreeItem";
            _supportedComponentDropType[1] = "EvlerioSchematicControlItem";

            _supportedDeviceDropType = new string[7];
            _supportedDeviceDropType[0] = "EvlerioControlProjectItem";
            _supportedDeviceDropType[1] = "EvlerioControlNeutrinoItem";
            _supportedDeviceDropType[2] = "EvlerioControlUnoItem";
            _supportedDeviceDropType[3] = "EvlerioControlBlueBridgeItem";
            _supportedDeviceDropType[4] = "EvlerioControlFocuxItem";
            _supportedDeviceDropType[5] = "EvlerioControlCMItem";
            _supportedDeviceDropType[6] = "EvlerioControlDolbyItem";

            return true;
        }

        //
        // XML Database Functions.
        //
        public void LoadTouchPanelXML(string filename)
        {
            XPathDocument document = null;
            XPathNavigator root = null;
            XPathNavigator rootNav = null;
            XPathNodeIterator nodeIter = null;

            // A null, empty or missing path is logged and the method returns without changing
            // _filename, so a later save still targets the previous file.
            if (filename == null || filename == "" || !File.Exists(filename))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("SolaroPanelContainer->LoadTouchPanelXML: TouchPanel file \"{0}\" not found!", filename));
                return;
            }

            // The path is stored before parsing, so a later SaveTouchPanelXML(null) writes to this
            // file even if parsing below fails.
            _filename = filename;

            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are skipped and there is no resolver, so no external entities or DTD files
                // are fetched while reading.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(_filename, settings))
                {
                    // XPathDocument reads the whole file into memory, so the reader can be
                    // disposed before navigation starts.
                    document = new XPathDocument(reader);
                }
                root = document.CreateNavigator();

                // Select document root element
                nodeIter = root.Select("EVLERIO/SOLARO_PANEL");
                // Only the first SOLARO_PANEL under EVLERIO is loaded; a file without one loads
                // nothing and logs nothing.
                if (nodeIter.MoveNext())
                {
                    // LoadXML gets its own copy of the navigator, positioned on the SOLARO_PANEL
                    // element.
                    rootNav = nodeIter.Current.Clone();
                    LoadXML(rootNav);
                }

            }
            catch (Exception e)
            {
                // Any parse or load failure is only logged. The method returns void, so the caller
                // cannot tell that loading failed.
                string str;

                if (e != null)
                {
                    str = e.Message;
                }
                else
                {
                    str = "Null Exception e";
                }
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("SolaroPanelContainer->LoadTouchPanelXML: Load Error {0}", str));
            }
        }

        public bool SaveTouchPanelXML( string filename)
        {
            // A null argument keeps the remembered path. An empty string replaces it and then
            // fails the check below, so SaveTouchPanelXML("") returns false and clears the
            // remembered path.
            if (filename != null) 
            { 
                _filename = filename; 
            }

            if (_filename == null || _filename == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, string.Format("SolaroPanelContainer->SaveTouchPanelXML: Touch Panel file \"{0}\" is empty. Touch Panel NOT saved!", _filename ));
                return false;
            }

            // Try to open a temp file before over write our original project file in case the original project file got corrupted and cannot be recovered.
            string tempFilename = _filename + "_temp";

            try
            {
                // For a target of "panel.xml" the data goes first to "panel.xml_temp".
                // FileMode.Create truncates any temp file left over from an earlier run.
                FileStream fs = File.Open(tempFilename, FileMode.Create);
                EvlerioXMLFile.WriteXMLHeader(fs, EvlerioXMLType.PANEL_TOUCH_XML);
                UpdateXML(fs, true, true);
                EvlerioXMLFile.WriteXMLFooter(fs);
                fs.Close();

                // The delete runs before the move because File.Move fails when the destination
                // exists. Between the two calls, only the temp file holds the data.
                if (File.Exists(_filename)) File.Delete(_filename);
                if (File.Exists(tempFilename)) File.Move(tempFilename, _filename);
            }
            catch (Exception e)
            {
                string str;
                if (e != null) str = e.Message;
                else str = "Null Exception e";

                // Save failures are logged at debug level and reported to the caller as false.
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, string.Format("SolaroPanelContainer->SaveTouchPanelXML: Save Error {0}", str));
                return false;
            }
            return true;
        }

        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // The start tag is written without its closing '>', so the inherited UpdateXML can add
            // attributes and children before the end tag below.
            string controlString = string.Format("<{0}", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, controlString);

            // Base filename is stored in base EvlerioContainer base class and will be stored in there.
            base.UpdateXML(fs, fullPreset, fullControl);
            
            controlString = string.Format("</{0}>\n",XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, controlString);

        }

        public bool GenerateThirdPartyControlString(ref string controlString)
        {
            // Null entries and components that are not BaseControl are skipped. A control
            // contributes only if it reports itself as a DSP control point or is a
            // EvlerioPresetButton. Each contributing control appends to the same controlString
            // through the ref parameter, and the method always returns true.
            foreach (EvlerioComponent obj in _componentList)
            {
                if(obj != null)
                {
                    if(obj is BaseControl)
                    {
                        if(((BaseControl)obj).IsDSPControlPoint() || obj is EvlerioPresetButton )
                        {
                            ((BaseControl)obj).GenerateThirdPartyControlString(ref controlString);
                        }
                    }
                }
            }
            return true;
        }

        protected override EvlerioBaseObject createChildObject()
        {
            // Child objects read from XML are first created through the factory with the UNKNOWN
            // object type and the owning project container.
            return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.UNKNOWN);
        }
    }
}
