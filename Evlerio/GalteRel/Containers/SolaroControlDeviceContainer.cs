/*
 * Holds a touch control panel device in the project. It reads and writes the panel layout as an
 * XML file whose EVLERIO root holds a SOLARO_CONTROL_DEVICE node, and pushes a compiled copy to a
 * mapped device. LoadNeuPanelTouchXML finds that node and passes it to LoadXML, which rebuilds the
 * component list from its SOLARO_PANEL children. SaveNeuPanelTouchXML writes the header, the
 * UpdateXML output and the footer to a side file, then replaces the target with it.
 * SaveCompiledDataToDevice and SynchronizeProjectToDevice both save through SaveNeuPanelTouchXML,
 * so each of them also changes the shared _filename field.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Evlerio.ObjectID;
using Evlerio.GalteRel;
using Evlerio.Utilities;
using Evlerio.Windows;
using Evlerio.Windows.Utilities;
using Microsoft.Win32;

namespace Evlerio.GalteRel.Containers
{
    public class SolaroControlDeviceContainer : NeuPanelDeviceContainer
    {
        /// <summary>
        /// Element name used both to find the container node when loading and to wrap the base
        /// output when saving, so loading and saving must agree on it.
        /// </summary>
        public const string XML_CONTAINER_NODE = "SOLARO_CONTROL_DEVICE";

        /// <summary>
        /// Resource key looked up in the constructor; FindResource throws if no reachable resource
        /// dictionary holds it.
        /// </summary>
        private const string EVLERIO_TEMPLATE = "NeuPanelTouchDeviceComponentTemplate";

        private const int DEFAULT_COMPONENT_WIDTH = 100;
        private const int DEFAULT_COMPONENT_HEIGHT = 100;

        /// <summary>
        /// Empty lists of allowed sizes; the constructor hands them to the base fields, so those
        /// fields hold empty arrays rather than null.
        /// </summary>
        private string[] _allowWHString = new string[] { };
        private uint[] _allowedW = new uint[] { };
        private uint[] _allowedH = new uint[] { };

        public SolaroControlDeviceContainer()
            : base()
        {
            this.Template = this.FindResource(EVLERIO_TEMPLATE) as ControlTemplate;

            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            _allowedWidthHeightString = _allowWHString;
            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;

            // With the empty arrays above, neither check passes, so container width and height are
            // not set here; they would only take the first allowed entry once these arrays have
            // members.
            if ((_allowedWidth != null) && (_allowedWidth.Count() > 0))
            {
                _container_width = _allowedWidth[0];
            }
            if ((_allowedHeight != null) && (_allowedHeight.Count() > 0))
            {
                _container_height = _allowedHeight[0];
            }
        }

        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            String[] supp_type = new String[] {
                "EvlerioPanelTouchTreeItem"
            };

            // Base setup runs first; the drop types are only set after it succeeds, so a failed
            // base leaves them unchanged.
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }

            // Only panel tree items may be dropped onto this container, and no device drop type is
            // accepted.
            _supportedComponentDropType = supp_type;
            _supportedDeviceDropType = null;

            // The panel is only fetched by name when no components exist yet, so a container
            // already filled by LoadXML keeps its list.
            if ((_componentList == null) || (_componentList.Count <= 0))
            {
                GetPanel(_name);
            }

            return true;
        }

        public void LoadNeuPanelTouchXML(String filename)
        {
            XPathDocument doc = null;
            XPathNavigator nav = null;
            XPathNavigator containerNode = null;
            XPathNodeIterator nodeIt = null;

            // A missing or empty path is logged and ignored, and _filename is left unchanged, so a
            // later save with a null name still targets the previous file.
            if ((filename == null) || (filename == "") || !File.Exists(filename))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("SolaroControlDeviceContainer->LoadNeuPanelTouchXML: Touch Device file \"{0}\" not found!", filename));
                return;
            }
            _filename = filename;

            try
            {
                doc = new XPathDocument(_filename);
                nav = doc.CreateNavigator();
                // Only the first matching node under the EVLERIO root is loaded; further container
                // nodes are ignored, and a file without one loads nothing and logs nothing.
                nodeIt = nav.Select("EVLERIO/" + SolaroControlDeviceContainer.XML_CONTAINER_NODE);
                if (nodeIt.MoveNext())
                {
                    containerNode = nodeIt.Current.Clone();
                    this.LoadXML(containerNode);
                }
            }
            catch (Exception e)
            {
                // Parse and load failures are logged rather than thrown, so the caller cannot tell
                // from this method whether loading worked.
                string errorMsg;
                if (e != null)
                {
                    errorMsg = e.Message;
                }
                else
                {
                    errorMsg = "Null Exception e";
                }
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("SolaroControlDeviceContainer->LoadNeuPanelTouchXML: Load Error {0}", errorMsg));
            }
        }

        public bool SaveNeuPanelTouchXML(String filename)
        {
            FileStream neupanelTouchFS = null;
            String tempFileName;
            String errMsg;

            // A null argument keeps the previous _filename, so the last loaded or saved file is
            // rewritten; a non-null argument becomes the new _filename even if saving then fails.
            if (filename != null)
            {
                _filename = filename;
            }
            if ((_filename == null) || (_filename == ""))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("SolaroControlDeviceContainer->SaveNeuPanelTouchXML: NeuPanel Touch file \"{0}\" is empty. Schematic NOT saved!", _filename));
                return false;
            }
            // The XML goes to a side file beside the target first, for example panel.xml_temp for
            // panel.xml, so the target is only replaced after the whole document has been written.
            tempFileName = _filename + "_temp";

            if (File.Exists(tempFileName))
            {
                File.Delete(tempFileName);
            }

            try
            {
                neupanelTouchFS = File.Open(tempFileName, FileMode.Create);

                EvlerioXMLFile.WriteXMLHeader(neupanelTouchFS, EvlerioXMLType.PANEL_TOUCH_XML);
                // The container element, with the base content inside it, is written between the
                // header and footer.
                this.UpdateXML(neupanelTouchFS, true, true);
                EvlerioXMLFile.WriteXMLFooter(neupanelTouchFS);

                neupanelTouchFS.Close();

                // Delete existing schematic file and move tmp schematic file to this file.
                if (File.Exists(_filename))
                {
                    File.Delete(_filename);
                }
                if (File.Exists(tempFileName))
                {
                    File.Move(tempFileName, _filename);
                }
            }
            catch (Exception e)
            {
                if (e != null)
                {
                    errMsg = e.Message;
                }
                else
                {
                    errMsg = "Null Exception e";
                }
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("SolaroControlDeviceContainer->SaveNeuPanelTouchXML: Save Error {0}", errMsg));
                return false;
            }
            return true;
        }

        public override void LoadXML(XPathNavigator nav)
        {
            XPathNavigator childNav = null;
            XPathNodeIterator childIt = null;

            // The base reads its own part of the node before the child panels are rebuilt.
            base.LoadXML(nav);

            childIt = nav.Select("./SOLARO_PANEL");
            // The list is cleared before panels are added, so reloading does not keep or duplicate
            // earlier components.
            _componentList.Clear();
            while (childIt.MoveNext())
            {
                childNav = childIt.Current.Clone();
                EvlerioComponent newObject;
                // Each SOLARO_PANEL child names its own object type; the factory builds the
                // matching component, which reads its settings from that child before being added.
                uint objectType = GetXMLObjectType(childNav);
                newObject = (EvlerioComponent)ComponentFactory.CreateComponent(this._projectContainer, (EvlerioObjectType)objectType);
                newObject.LoadXML(childNav);
                addComponent(newObject);
            }
        }

        public override void UpdateXML(FileStream fs, Boolean fullPreset, Boolean fullControl)
        {
            String fileTextString = null;

            // The opening tag is written without its closing bracket, so the base output follows
            // directly after the element name; the closing tag is written once the base has
            // finished.
            fileTextString = String.Format("<{0}", SolaroControlDeviceContainer.XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, fileTextString);

            base.UpdateXML(fs, fullPreset, fullControl);

            fileTextString = String.Format("</{0}>\n", SolaroControlDeviceContainer.XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, fileTextString);
        }

        public bool SaveCompiledDataToDevice(UInt64 deviceID)
        {
            String tempFileName;
            String deviceFileName;

            // Example: with deviceID 42 the save goes to temp_42 in the user system directory,
            // itself written through temp_42_temp by SaveNeuPanelTouchXML, and is then moved to
            // 42TouchPanel.xml.
            tempFileName = EvlerioSystemSettings._user_system_directory + "temp_" + deviceID;

            if (File.Exists(tempFileName))
            {
                File.Delete(tempFileName);
            }

            // SaveNeuPanelTouchXML stores this temporary path in _filename, so afterwards the
            // container's file name is the temp path that is moved away below.
            if (!SaveNeuPanelTouchXML(tempFileName))
            {
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
                return false;
            }

            deviceFileName = EvlerioSystemSettings._user_system_directory + deviceID + "TouchPanel.xml";

            if (File.Exists(deviceFileName))
            {
                File.Delete(deviceFileName);
            }

            // File.Move does not overwrite an existing file, which is why the device file is
            // deleted first.
            File.Move(tempFileName, deviceFileName);

            return true;
        }

        public override bool SynchronizeProjectToDevice(Boolean forceReload)
        {
            // Every failure path below logs an error and shows a warning box before returning
            // false; true means the file was saved and the device load call returned true.
            string panelFileName = null;
            string error = null;

            // A zero mapping and a failed compile both end in the no-mapping message below;
            // CompileDeviceData is only called when a mapping exists.
            if ((_mappedDeviceID != 0) && (CompileDeviceData()))
            {
                // The compiled panel is saved under the same per-device file name that
                // SaveCompiledDataToDevice uses, and this path also becomes _filename.
                panelFileName = EvlerioSystemSettings._user_system_directory + _mappedDeviceID + "TouchPanel.xml";
                if (!SaveNeuPanelTouchXML(panelFileName))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "SolaroControlDeviceContainer->SynchronizeProjectToDevice: Error Saving Compiled Touch Panel to file");
                    EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.XID_OBJECT_SYNC_NEUPANEL_TOUCH_ERROR_RETRIEVE_MESSAGE), _name));
                    return false;
                }

                if (this._mappedDevice != null)
                {
                    // The device gets only the short file name together with the compiled images;
                    // any error text it returns is placed into the warning message.
                    if (!((Evlerio.EvlerioDevices.EvlerioDevice)_mappedDevice).StartDeviceNeuPanelLoad(_name, "TouchPanel.xml", _compiledPanelImages, ref error))
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "SolaroControlDeviceContainer->SynchronizeProjectToDevice: Error loading Touch Panel to device");
                        EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.XID_OBJECT_SYNC_NEUPANEL_TOUCH_ERROR_MESSAGE), _name, error));
                        return false;
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "SolaroControlDeviceContainer->SynchronizeProjectToDevice: Cannot locate device.");
                    EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.XID_OBJECT_SYNC_NEUPANEL_TOUCH_ERROR_NO_DEVICE), _name));
                    return false;
                }
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "SolaroControlDeviceContainer->SynchronizeProjectToDevice: Cannot locate device.");
                EvlerioWindowsUtility.ShowWarningMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.XID_OBJECT_SYNC_NEUPANEL_TOUCH_ERROR_NO_DEVICE_MAPPING), _name));
                return false;
            }
            return true;
        }

        protected override EvlerioBaseObject createChildObject()
        {
            // Children created for this container are control panel components.
            return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_SOLARO_CONTROL_PANEL);
        }
    }
}
