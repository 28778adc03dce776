/*
 * Loads and saves a PC-sized panel layout as an XML file and fixes the sizes a PC panel may take.
 * The constructor installs three index-aligned size tables and starts the panel at the first size.
 * Initialize runs the base setup before it sets the accepted drag-and-drop types. LoadPCPanelXML
 * finds the first EVLERIO/PC_PANEL node and passes it to the inherited LoadXML. SavePCPanelXML
 * writes a header, then the body through UpdateXML, then a footer, into a temporary file that then
 * replaces the target.
 */
using System;
using System.Linq;
using System.Windows;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Trees;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Containers
{
    /// <summary>
    /// Panel container for PC layouts, read from and written to XML files under a EVLERIO root with
    /// a PC_PANEL child node.
    /// </summary>
    public class PCPanelContainer : PanelContainer
    {
        public const string XML_CONTAINER_NODE                  = "PC_PANEL"; //update when backward compatibility changed

        private const int DEFAULT_PC_PANEL_WIDTH                = 1024;
        private const int DEFAULT_PC_PANEL_HEIGHT               = 768;

        /// <summary>
        /// These three arrays are read together by index, so entry 1 pairs "1024 x 768" with width
        /// 1024 and height 768; keep their lengths and order in step when adding a size.
        /// </summary>
        private string[] _allowWHString = {
                                            "800 x 600", "1024 x 768", "1280 x 1024", "Custom Size" //do not change unless lib string changed
                                        };
        private uint[]   _allowedW = { 800, 1024, 1280, 0 };    //W:0 = Custom
        private uint[]   _allowedH = { 600,  768, 1024, 0 };    //H:0 = Custom

        //Constructor
        public PCPanelContainer()
        {
            this._allowedWidthHeightString = _allowWHString;
            this._allowedWidth = _allowedW;
            this._allowedHeight = _allowedH;

            // The first table entry becomes the starting size, so a new PC panel starts at 800 x
            // 600.
            if (this._allowedWidth != null && this._allowedWidth.Count() > 0)
                this._container_width = this._allowedWidth[0];

            if (this._allowedHeight != null && this._allowedHeight.Count() > 0)
                this._container_height = this._allowedHeight[0];
        }

        #region - Public Functions -

        /// <summary>
        /// The drop-type lists are set only after base initialization succeeds, so on failure they
        /// are left unchanged and false is returned.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (false == base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }

            _supportedComponentDropType = new string[] { // do not change the drop type string
                                                            "EvlerioControlTouchTreeItem",    //used to contain XTCG 
                                                            "EvlerioControlPCTreeItem",
                                                            "EvlerioSchematicControlItem",    //used to contain XTCG from schematic 
                                                        };

            _supportedDeviceDropType = new string[] { // do not change the drop type string
                                                        "EvlerioControlProjectItem",
                                                        "EvlerioControlNeutrinoItem", 
                                                        "EvlerioControlUnoItem",
                                                        "EvlerioControlBlueBridgeItem",
                                                        "EvlerioControlFocuxItem",    
                                                        "EvlerioControlCMItem",  
                                                        "EvlerioControlDolbyItem",
                                                                
                                                    };
            return true;
        }
        
        public void LoadPCPanelXML(string filename)
        {
            XPathDocument    apxdoc = null;
            XPathNavigator   fileNav = null;
            XPathNavigator   conNav = null;
            XPathNodeIterator nodeList = null;

            // A null, empty or missing file name is logged and ignored, and _filename keeps its
            // previous value.
            if (filename == null || filename == "" || !File.Exists(filename))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("PCPanelContainer->LoadPCPanelXML: PCPanel file \"{0}\" not found!", filename));
                return;
            }

            // The name is stored before parsing, so a later save with a null name writes back to
            // this file even if the parse below fails.
            _filename = filename;

            string errorMsg;
            try
            {
                apxdoc = new XPathDocument(_filename);
                fileNav = apxdoc.CreateNavigator();

                nodeList = fileNav.Select("EVLERIO/" + XML_CONTAINER_NODE);
                // Only the first PC_PANEL under EVLERIO is loaded; if none exists, nothing is
                // loaded and no error is logged.
                if (nodeList.MoveNext())
                {
                    // Clone gives LoadXML its own navigator positioned on the container node.
                    conNav = nodeList.Current.Clone();
                    LoadXML(conNav);
                }
            }
            catch (Exception e)
            {
                // Parse and load errors are logged and not rethrown, and the method returns
                // nothing, so callers cannot tell a failed load from a good one.
                errorMsg = (e != null) ? e.Message : "Null Exception e";
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("PCPanelContainer->LoadPCPanelXML: Load Error {0}", errorMsg));
            }
        }

        public bool SavePCPanelXML(string filename)
        {
            // A null argument reuses the last loaded or saved name, while an empty string replaces
            // it and fails the check below.
            if (filename != null)
            {
                _filename = filename;
            }

            if (_filename == null || _filename == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("PCPanelContainer->SavePCPanelXML: PC Panel file \"{0}\" is empty. PC Panel NOT saved!", _filename));
                return false;
            }

            // For example, "panel.xml" is first written as "panel.xml_temp", so the real file is
            // only replaced once the full content has been written.
            string fileTemp = _filename + "_temp";
            FileStream fs;

            string errorMsg;
            try
            {
                // FileMode.Create truncates any leftover temp file from an earlier save.
                fs = File.Open(fileTemp, FileMode.Create);

                EvlerioXMLFile.WriteXMLHeader(fs, EvlerioXMLType.PANEL_PC_XML);
                UpdateXML(fs, true, true);
                EvlerioXMLFile.WriteXMLFooter(fs);

                // The stream is closed before the delete and move so the temp file is no longer
                // held open when it is renamed.
                fs.Close();

                if (File.Exists(_filename))
                    File.Delete(_filename);

                if (File.Exists(fileTemp))
                    File.Move(fileTemp, _filename);
            }
            catch (Exception e)
            {
                errorMsg = (e != null) ? e.Message : "Null Exception e";
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("PCPanelContainer->SavePCPanelXML: Save Error {0}", errorMsg));
                // Any I/O or write error is logged and reported to the caller as false.
                return false;
            }
            return true;
        }
        #endregion

        #region - Object Members From EvlerioBaseObject -

        public override void UpdateXML(FileStream  fs, bool fullPreset, bool fullControl)
        {
            // The opening tag is written without its closing '>', so whatever the base writes next
            // continues this element's start tag.
            string addFileText = String.Format("<{0}", XML_CONTAINER_NODE);

            EvlerioUtility.FileAddText(fs, addFileText);

            //Adding objeect info
            base.UpdateXML(fs, fullPreset, fullControl);

            addFileText = String.Format("</{0}>\n", XML_CONTAINER_NODE);

            EvlerioUtility.FileAddText(fs, addFileText);

            return;
        }

        protected override Evlerio.ObjectID.EvlerioBaseObject createChildObject()
        {
            // New children are always PC panel containers built by the factory against the owning
            // project container.
            return (ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_PANEL_PC));
        }

        #endregion
    }

}
