/*
 * Holds touch-panel components, reads them from and writes them to an XML file, and sends the
 * saved file to a mapped device. LoadNeuPanelTouchXML opens a file, takes the first
 * NEUPANEL_TOUCH_DEVICE node under EVLERIO and passes it to LoadXML, which rebuilds the component
 * list with one component per TOUCH_PANEL child. SaveNeuPanelTouchXML writes header, body
 * (UpdateXML) and footer to a side file, then swaps it in for the target. _filename is shared by
 * load and save: each records the last path it used, and a save with a null name writes back to
 * that path. SynchronizeProjectToDevice needs a non-zero mapped device ID and a successful
 * CompileDeviceData, saves to a per-device file in the user system directory, and then asks the
 * mapped device to load it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Containers
{
    #region "NeuPanelTouchDeviceContainer"

    public class NeuPanelTouchDeviceContainer : NeuPanelDeviceContainer
    {
        #region "Public - Definitions"
        /// <summary>
        /// Element name that UpdateXML opens and closes, and the last step of the path that
        /// LoadNeuPanelTouchXML selects.
        /// </summary>
        public const string XML_CONTAINER_NODE = "NEUPANEL_TOUCH_DEVICE";
        #endregion

        #region "Private - Definitions"
        /// <summary>
        /// Resource key the constructor passes to FindResource; WPF's FindResource throws if no
        /// resource with this key can be found.
        /// </summary>
        private const string EVLERIO_TEMPLATE = "NeuPanelTouchDeviceComponentTemplate";

        /// <summary>
        /// Minimum component size of 100 by 100, copied into the base fields by the constructor.
        /// </summary>
        private const int DEFAULT_COMPONENT_WIDTH = 100;
        private const int DEFAULT_COMPONENT_HEIGHT = 100;
        #endregion

        #region "Private - Variables"
        /// <summary>
        /// Empty allowed-size tables handed to the base class. Because they are empty, the
        /// constructor's size checks find no first entry and leave the container width and height
        /// unchanged.
        /// </summary>
        private string[] _allowWHString = new string[0];
        private uint[] _allowedW = new uint[0];
        private uint[] _allowedH = new uint[0];
        #endregion

        /// <summary>                                                               
        /// Touch Container constructor.
        /// </summary>
        public NeuPanelTouchDeviceContainer()
        {
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;
            _allowedWidthHeightString = _allowWHString;
            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;
            // The first entry of each allowed list becomes the starting size. For example, an
            // allowed width list of {320, 480} would start the width at 320. A null or empty list
            // skips the step.
            if ((_allowedWidth != null) && (_allowedWidth.Count() > 0))
            {
                _container_width = _allowedWidth[0];
            }
            if ((_allowedHeight != null) && (_allowedHeight.Count() > 0))
            {
                _container_height = _allowedHeight[0];
            }
        }

        /// <summary>
        /// Called to initialize the container.
        /// </summary>                                                              
        /// <param name="container">The parent container.</param>
        /// <param name="idChecker">The component ID checker.</param>
        /// <param name="nameChecker">The container name checker.</param> 
        /// <param name="linkChecker">The component link checker.</param>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            // If base initialization fails, it returns false before the drop types are set.
            if(!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }

            // Only tree items of type "EvlerioPanelTouchTreeItem" are accepted as component drops.
            // Device drops are turned off by setting the list to null.
            _supportedComponentDropType = new String[1];
            _supportedComponentDropType[0] = "EvlerioPanelTouchTreeItem";
            _supportedDeviceDropType = null;

            // Runs only when there are no children yet, so a container already filled by LoadXML
            // keeps its panels.
            if (_componentList == null || _componentList.Count <= 0)
            {
                // Create new child component
                GetPanel(_name);
            }

            return true;
        }

        /// <summary>
        /// Returns nothing; every failure is only logged, so callers cannot tell whether anything
        /// was loaded.
        /// </summary>
        public void LoadNeuPanelTouchXML(string filename)
        {
            XPathDocument doc = null;
            XPathNavigator nav = null;
            XPathNavigator navChild = null;
            XPathNodeIterator ni = null;

            // A null, empty or missing path is logged and returns before _filename or the
            // component list is touched.
            if (filename == null || filename == "" || !System.IO.File.Exists(filename))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("NeuPanelTouchDeviceContainer->LoadNeuPanelTouchXML: Touch Device file \"{0}\" not found!", filename));
                return;
            }

            // Set before parsing, so a later save with a null name targets this file even if
            // parsing below fails.
            _filename = filename;
            //Load XML technically should not fail since it already been validated, however, put try/catch here in case.
            try
            {
                doc = new XPathDocument(_filename);
                nav = doc.CreateNavigator();
                // The path is relative to the document root: an EVLERIO root with
                // NEUPANEL_TOUCH_DEVICE children. If no node matches, nothing is loaded and no
                // error is logged.
                ni = nav.Select("EVLERIO/NEUPANEL_TOUCH_DEVICE");

                // Only the first NEUPANEL_TOUCH_DEVICE node under EVLERIO is loaded.
                if (ni.MoveNext())
                {
                    navChild = ni.Current.Clone();
                    LoadXML(navChild);
                }
            }
            catch (Exception e)
            {
                string message;

                if (e != null)
                {
                    message = e.Message;
                }
                else
                {
                    message = "Null Exception e";
                }

                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("NeuPanelTouchDeviceContainer->LoadNeuPanelTouchXML: Load Error {0}", message));
            }
        }

        /// <summary>
        /// A null filename keeps the previously stored _filename. Returns false when no name is
        /// available or when writing fails, and true once the file has been replaced.
        /// </summary>
        public bool SaveNeuPanelTouchXML(string filename)
        {
            if(filename != null)
            {
                _filename = filename;
            }

            if(_filename == null || _filename == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("NeuPanelTouchDeviceContainer->SaveNeuPanelTouchXML: NeuPanel Touch file \"{0}\" is empty. Schematic NOT saved!", _filename));
                return false;
            }

            // Side file next to the target; for example "panel.xml" becomes "panel.xml_temp".
            string filename_temp = _filename + "_temp";

            if (System.IO.File.Exists(filename_temp))
            {
                System.IO.File.Delete(filename_temp);
            }

            //Save new Schematic.
            try
            {
                // The header, then UpdateXML, then the footer, in this order, make up the complete
                // document. UpdateXML writes only this container's element.
                FileStream file = System.IO.File.Open(filename_temp, FileMode.Create);
                EvlerioXMLFile.WriteXMLHeader(file, EvlerioXMLType.PANEL_TOUCH_XML);
                UpdateXML(file, true, true);
                EvlerioXMLFile.WriteXMLFooter(file);
                // The stream is closed before the delete and move below, which operate on the same
                // path.
                file.Close();

                //Remove original file, and change save file to original file.
                //This is to ensure that when a Save crash occurs, the original file is not lost.
                if (System.IO.File.Exists(_filename))
                {
                    System.IO.File.Delete(_filename);
                }
                if (System.IO.File.Exists(filename_temp))
                {
                    System.IO.File.Move(filename_temp, _filename);
                }

            }
            catch (Exception e)
            {
                string message;

                if (e != null)
                {
                    message = e.Message;
                }
                else
                {
                    message = "Null Exception e";
                }
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("NeuPanelTouchDeviceContainer->SaveNeuPanelTouchXML: Save Error {0}", message));
                return false;
            }
            return true;
        }


        /// <summary>
        /// Called to load project from file to memory.
        /// </summary>                                                              
        /// <param name="nav">The XmlNode representing current project.</param>
        public override void LoadXML(XPathNavigator nav)
        {
            // Base attributes are loaded first. Then the list is rebuilt: each TOUCH_PANEL child's
            // stored object type picks the class that ComponentFactory creates, and the new
            // component reads its own node before it is added.
            XPathNavigator child = null;
            XPathNodeIterator iterator = null;
            
            base.LoadXML(nav);

            iterator = nav.Select("./TOUCH_PANEL");
            // Cleared so that reloading replaces the panels instead of adding duplicates to the
            // existing ones.
            _componentList.Clear();
            while (iterator.MoveNext())
            {
                child = iterator.Current.Clone();
                uint childType = GetXMLObjectType(child);
                EvlerioComponent component = (EvlerioComponent)ComponentFactory.CreateComponent(_projectContainer, (EvlerioObjectType)childType);
                component.LoadXML(child);
                addComponent(component);
            }
        }

        /// <summary>
        /// Update the file stream from the container and all its contents.
        /// </summary>                                                              
        /// <param name="fs">The File stream containing the XML node.</param>
        /// <param name="fullPreset">Include full component informtion.</param>
        /// <param name="fullControl">Include full control information.</param>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // The start tag is written without '>', so the base output continues this tag before
            // the closing element is written. For example, "<NEUPANEL_TOUCH_DEVICE" + base text +
            // "</NEUPANEL_TOUCH_DEVICE>\n".
            string xml_text = string.Format("<{0}", XML_CONTAINER_NODE);

            EvlerioUtility.FileAddText(fs, xml_text);
            base.UpdateXML(fs, fullPreset, fullControl);
            xml_text = string.Format("</{0}>\n", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, xml_text);
        }

        /// <summary>
        /// Compiles and saves not synchronizes the file to device
        /// </summary>
        public bool SaveCompiledDataToDevice(ulong deviceID)
        {
            //Generate file
            string file_name_temp = EvlerioSystemSettings._user_system_directory + "temp_" + deviceID;
            // Only files are written here; the device is not contacted. For deviceID 42, data goes
            // first to "temp_42" and is then renamed to "42TouchPanel.xml" in the user system
            // directory. _filename keeps the temp path after the rename.
            string file_name_default = EvlerioSystemSettings._user_system_directory + deviceID + "TouchPanel.xml";
            if (System.IO.File.Exists(file_name_temp))
            {
                System.IO.File.Delete(file_name_temp);
            }

            // On failure, any partly written temp file is removed so the default file stays as it
            // was.
            if (!SaveNeuPanelTouchXML(file_name_temp))
            {
                //Remove temporary file
                if (System.IO.File.Exists(file_name_temp))
                {
                    System.IO.File.Delete(file_name_temp);
                }
                return false;
            }

            if (System.IO.File.Exists(file_name_default))
            {
                System.IO.File.Delete(file_name_default);
            }
            System.IO.File.Move(file_name_temp, file_name_default);
            return true;
        }

        /// <summary>
        /// Synchronize the new project to device
        /// </summary>                                                               
        public override bool SynchronizeProjectToDevice(bool forceReload)
        {
            // Because of the short-circuit, CompileDeviceData runs only when a device ID is
            // mapped. Each failure path logs, shows a warning naming this container and returns
            // false.
            string errMsg = null;

            if ((_mappedDeviceID != 0) && (CompileDeviceData()))
            {
                // For mapped ID 7, this is the user system directory followed by
                // "7TouchPanel.xml". Saving here also makes it the stored _filename.
                string file_name_default = EvlerioSystemSettings._user_system_directory + _mappedDeviceID + "TouchPanel.xml";
                
                //Generate file
                if (!SaveNeuPanelTouchXML(file_name_default))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelTouchDeviceContainer->SynchronizeProjectToDevice: Error Saving Compiled Touch Panel to file");
                    EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_ERROR_SYNC_NEUPANEL_TOUCH_TO_DEVICE), _name));
                    return false;
                }

                //Send file

                if(_mappedDevice!=null)
                {
                    // Only the bare name "TouchPanel.xml" is passed, together with the compiled
                    // panel images. errMsg is filled by reference and shown in the warning.
                    if(false == _mappedDevice.StartDeviceNeuPanelLoad(_name, "TouchPanel.xml", _compiledPanelImages, ref errMsg))
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelTouchDeviceContainer->SynchronizeProjectToDevice: Error loading Touch Panel to device");
                        EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_ERROR_LOAD_NEUPANEL_TOUCH_TO_DEVICE), _name, errMsg));
                        return false;
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelTouchDeviceContainer->SynchronizeProjectToDevice: Cannot locate device.");
                    EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_CANT_LOCATE_DEVICE_LOCATE_DEVICE), _name));
                    return false;
                }
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NeuPanelTouchDeviceContainer->SynchronizeProjectToDevice: Cannot locate device.");
                EvlerioWindowsUtility.ShowWarningMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_LITERAL_CANT_LOCATE_DEVICE_SYNC_DEVICE), _name));
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Create a set of template components, Derived classes need to override
        /// this function.
        /// </summary>
        protected override EvlerioBaseObject createChildObject()
        {
            // Template child for this container: a touch panel container created through the
            // factory.
            return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_PANEL_TOUCH);
        }
    }
    #endregion
}
