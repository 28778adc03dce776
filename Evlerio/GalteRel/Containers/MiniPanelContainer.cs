/*
 * Holds a fixed-size mini panel of controls, loads and saves it as XML, and compiles its mini
 * controls into a flat byte image for a device. CompileMiniPanel fills the shared _compileData
 * buffer and sets _compileDataSize. SaveCompiledDataToDevice must run after it, because it writes
 * exactly that many bytes from the buffer and then saves the panel XML beside it through
 * SaveMiniPanelXML. Loading goes from a file through LoadMiniPanelXML into the inherited LoadXML,
 * and saving goes through UpdateXML, which wraps the base output in the MINI_PANEL element. Device
 * IDs used in compiling are resolved through the project container's components and their mapped
 * devices.
 */
using System;
using System.Xml;
using System.IO;
using System.Linq;
using System.Xml.XPath;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioDevices;
using Evlerio.GalteRel.Controls;

namespace Evlerio.GalteRel.Containers
{
    /// <summary>
    /// Only EvlerioMiniControl children are compiled; any other component in _componentList is
    /// skipped by CompileMiniPanel and takes no space in the image.
    /// </summary>
    public class MiniPanelContainer : EvlerioBaseContainer
    {
        ///////////////////////////////////////////////////////////
        // Signature and Constance
        ///////////////////////////////////////////////////////////
        public const string XML_CONTAINER_NODE = "MINI_PANEL";
        /// <summary>
        /// Fallback size, replaced in the constructor by the first allowed width and height
        /// whenever those arrays are non-empty.
        /// </summary>
        private const int DEFAULT_MINI_PANEL_WIDTH = 400;
        private const int DEFAULT_MINI_PANEL_HEIGHT = 400;
        /// <summary>
        /// Number of 0xFF filler bytes written at the end of every compiled link record, after the
        /// inversion flag.
        /// </summary>
        private const int COMPILE_RESERVE_BYTES = 24;

        /// <summary>
        /// Count of meaningful bytes in _compileData after the last compile, rounded up to a
        /// multiple of 1024; SaveCompiledDataToDevice writes exactly this many bytes.
        /// </summary>
        private int _compileDataSize = 0;
        /// <summary>
        /// Fixed 15360-byte (15 x 1024) image buffer reused by every compile. The MemoryStream over
        /// it cannot grow, so a compile that writes past its end throws from BinaryWriter.Write,
        /// and CompileMiniPanel does not catch that exception.
        /// </summary>
        private byte[] _compileData = new byte[15360];

        /// <summary>
        /// Parallel arrays: index i of the label list describes the width and height at index i of
        /// the two uint arrays. With one entry each, 400 x 400 is the only size offered.
        /// </summary>
        private string[] _allowWHString = new string[] { "400 x 400" };
        private uint[] _allowedW = new uint[] { 400 };
        private uint[] _allowedH = new uint[] { 400 };

        ///////////////////////////////////////////////////////////
        // Version, Settings and Basic Features
        ///////////////////////////////////////////////////////////
        public MiniPanelContainer()
        {
            _container_width = DEFAULT_MINI_PANEL_WIDTH;
            _container_height = DEFAULT_MINI_PANEL_HEIGHT;

            // The base fields are pointed at these per-instance arrays, so the base class sees
            // this container's single allowed size.
            _allowedWidthHeightString = _allowWHString;
            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;

            // The first allowed entry overrides the default, e.g. _allowedW { 400 } gives width
            // 400; an empty or null array leaves the default in place.
            if (_allowedWidth != null && _allowedWidth.Count() > 0)
            {
                _container_width = _allowedWidth[0];
            }

            if (_allowedHeight != null && _allowedHeight.Count() > 0)
            {
                _container_height = _allowedHeight[0];
            }           
        }

        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            // Base initialization runs first; if it fails, nothing here changes and false is
            // returned.
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }
    		
    	    // Cleared after the base call, so whatever drop types the base set up are replaced
    	    // with null for this container.
    	    _supportedComponentDropType = null;
            _supportedDeviceDropType = null;
    
            return true;
        }

        ///////////////////////////////////////////////////////////
        // XML Import / Export
        /////////////////////////////////////////////////////////// 
        public void LoadMiniPanelXML(string filename)
        {
            // An empty, null or non-existent path is only logged; _filename is left unchanged and
            // nothing is loaded.
            if (filename == null || filename == "" || !File.Exists(filename))
            {
                EvlerioLogger.Log(2, String.Format("MiniPanelContainer->LoadMiniPanelXML: TouchPanel file \"{0}\" not found!", filename));
                return;
            }

            // _filename is set before parsing, so it is kept even if parsing fails below, and a
            // later SaveMiniPanelXML(null) writes back to this path.
            _filename = filename;

            try
            {

                XPathDocument doc;
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs in the file are parsed, but with no XmlResolver set, external resources
                // referenced from the file are not fetched.
                settings.DtdProcessing = DtdProcessing.Parse;
                settings.XmlResolver = null;
                // The XPathDocument reads the whole file while the reader is open, so the reader
                // can be disposed before navigating.
                using (XmlReader reader = XmlReader.Create(_filename, settings))
                {
                    doc = new XPathDocument(reader);
                }
                XPathNavigator nav = doc.CreateNavigator();
                XPathNavigator miniPanelNav = null;

                // Only the first MINI_PANEL under the EVLERIO root is loaded; a file without one
                // loads nothing and reports no error.
                XPathNodeIterator iter = nav.Select("EVLERIO/MINI_PANEL");
                if (iter.MoveNext())
                {
                    // A cloned navigator is passed, so LoadXML can move it without disturbing the
                    // iterator.
                    miniPanelNav = iter.Current.Clone();
                    LoadXML(miniPanelNav);
                }
            }
            catch (Exception e)
            {
                // Any exception from parsing or from LoadXML is logged and swallowed; the caller
                // gets no failure signal.
                string errormsg = e != null ? e.Message : "Null Exception e";
                EvlerioLogger.Log(2, String.Format("MiniPanelContainer->LoadMiniPanelXML: Load Error {0}", errormsg));
            }
        }

        public bool SaveMiniPanelXML(string filename)
        {
            // A null argument reuses the last loaded or saved path; any other value, including an
            // empty string, replaces _filename.
            if (filename != null)
            {
                _filename = filename;
            }

            // With no usable path the save is refused, and any existing file is left untouched.
            if (_filename == null || _filename == "")
            {
                EvlerioLogger.Log(2, String.Format("MiniPanelContainer->SaveMiniPanelXML: Mini Panel file \"{0}\" is empty. Touch Panel NOT saved!", _filename));
                return false;
            }

            // The panel is first written to a sibling file with a _temp suffix, and the real file
            // is replaced only after that write finishes. A failure while writing therefore
            // returns false before the previous file is deleted.
            string filetemp = _filename + "_temp";
            if (File.Exists(filetemp))
            {
                File.Delete(filetemp);
            }

            
            try
            {
                FileStream fs = File.Open(filetemp, FileMode.Create);

                // Header, MINI_PANEL element and footer go into the same stream in that order;
                // UpdateXML(fs, true, true) asks for full preset and full control output.
                EvlerioXMLFile.WriteXMLHeader(fs, EvlerioXMLType.PANEL_MINI_XML);
                UpdateXML(fs, true, true);
                EvlerioXMLFile.WriteXMLFooter(fs);
                fs.Close();

                // Delete, then move, because the two-argument File.Move throws when the
                // destination already exists.
                if (File.Exists(_filename))
                {
                    File.Delete(_filename);
                }

                if (File.Exists(filetemp))
                {
                    File.Move(filetemp, _filename);
                }
            }
            catch (Exception e)
            {
                string errormsg = e != null ? e.Message : "Null Exception e";
                EvlerioLogger.Log(2, String.Format("TouchPanelContainer->SaveTouchPanelXML: Save Error {0}", errormsg));
                return false;
            }
            return true;
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);
        }

        /// <summary>
        /// The opening tag is written without its closing bracket, and the base output follows
        /// directly after the tag name, before the end tag is appended here.
        /// </summary>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            string output = string.Format("<{0}", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, output);

            //SAVE ALL THE COMPONENTS
            base.UpdateXML(fs, fullPreset, fullControl);

            output = string.Format("</{0}>\n", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, output);
        }

        public override void UpdateXMLAttributes(FileStream fs)
        {
            base.UpdateXMLAttributes(fs);
        }


        ///////////////////////////////////////////////////////////
        // Generate data from panel
        ///////////////////////////////////////////////////////////
        public bool CompileMiniPanel(ref string message)
        {
            // Builds the device image from _componentList in list order. Each mini control with
            // data writes one record per target device per link, so a control sent to 3 devices
            // with 2 links yields 6 records. A mini control without data yields one 64-byte block
            // of 0xFF. message is set only on failure, and a failure can leave part of
            // _compileData already overwritten.
            EvlerioDevice device;
            ulong deviceid = 0;
            EvlerioMiniControl miniControl;
            EvlerioComponent comp;
            string modulename;
            int i=0;
            int j;
            int ii;
            bool toAllDevice;
            ulong[] allDeviceArray = null;
            ulong[] appDeviceArray = new ulong[1];
            ulong[] usedDeviceArray;
            int usedDeviceCount;
            // Running controller index. A control with its own ID uses that ID, otherwise the
            // current counter, and the counter then moves past the value used. E.g. a control with
            // ID 5 followed by one without gives 5 and 6, and the second control is assigned ID 6.
            // As a byte, the counter wraps from 255 to 0.
            byte uniqueIndex = 0;

            //Compile the device list first
            if (_componentList == null || _componentList.Count <= 0)
            {
                // An empty or null component list fails before the buffer is touched, so the
                // previous image and size survive.
                EvlerioLogger.Log(2, "MiniPanelContainer->CompileMiniPanel: Cannot perform mini panel compile as panel not available");
                message = EvlerioLiteral.GetString(EvlerioLiteralID.ERROR_PANEL_NOT_AVAILABLE);
                return false;
            }

            // Device IDs for controls sent to all devices; when this list is null, such controls
            // fall back to their own mapped device below.
            allDeviceArray = GetProjectContainer().GetProjectNeutrinoDeviceList();

            //Clear the _compileData array before compiling of script
            for (i=0; i<_compileData.Length; i++)
            {
                _compileData[i] = (byte)0xFF;
            }

            // Reset so that a compile writing no record ends with size 0, which the rounding below
            // leaves at 0.
            _compileDataSize = 0;

            //Now we start copying data over...
            using (BinaryWriter bwr = new BinaryWriter(new MemoryStream(_compileData, true)))
            {
                // The writer works directly on _compileData, and the stream position is the byte
                // offset of the next record. Disposing the writer closes only the stream; the
                // array keeps the written bytes.
                foreach (EvlerioComponent comp_temp in _componentList)
                {
                    if (comp_temp is EvlerioMiniControl)
                    {
                        miniControl = (EvlerioMiniControl)comp_temp;

                        if (miniControl.HasID())
                        {
                            // A control with a stored ID moves the counter to that ID, so controls
                            // after it continue from there.
                            uniqueIndex = miniControl.GetControllerID();
                        }

                        if (miniControl.HasData())
                        {
                            // The parameter definitions are rebuilt before any link data is read
                            // from the control.
                            miniControl.RegenerateParameterDefinitionCache();
                            toAllDevice = miniControl.ToAllDevice();
                            // Fan-out to every project device happens only when the list exists.
                            // With a null list the single-device branch runs, but toAllDevice
                            // stays true, so the loop below writes the one resolved ID from
                            // usedDeviceArray.
                            if (toAllDevice && allDeviceArray != null)
                            {
                                usedDeviceArray = allDeviceArray;
                                usedDeviceCount = allDeviceArray.Count();
                            }
                            else
                            {
                                // The control's own device must resolve to a non-zero ID through
                                // its project component and mapped device; any missing step leaves
                                // 0 and aborts the whole compile.
                                deviceid = 0;
                                if (_projectContainer != null)
                                {
                                    comp = _projectContainer.GetProjectComponent(miniControl.GetDeviceProjectPermID());
                                    if (comp != null && comp is DeviceContainer)
                                    {
                                        device = ((DeviceContainer)comp).GetMappedDevice();
                                        if (device != null)
                                        {
                                            deviceid = device.GetDeviceID();
                                        }
                                    }
                                }

                                // deviceid is reset for each control, so an unmapped control
                                // is reported here.
                                if (deviceid == (ulong)0)
                                {
                                    EvlerioLogger.Log(2, String.Format("MiniPanelContainer->CompileMiniPanel: Cannot locate project device ID \"{0}\"for the control object", miniControl.GetDeviceProjectPermID()));
                                    message = EvlerioLiteral.GetString(EvlerioLiteralID.cannot_find_control_device_id);
                                    return false;
                                }

                                appDeviceArray[0] = deviceid;
                                usedDeviceArray = appDeviceArray;
                                usedDeviceCount = 1;
                            }

                            // Outer loop over target devices, inner loop over links: with 2
                            // devices and 3 links the records go device 1 links 0-2, then device 2
                            // links 0-2.
                            var numlink = miniControl.GetNumberOfLink();
                            for (int k = 0; k < usedDeviceCount; k++)
                            {
                                for (int l = 0; l < numlink; l++)
                                {
                                    // This running total is replaced by the stream position at the
                                    // end of the record.
                                    _compileDataSize += 64;

                                    // When fanning out, each record carries the target device's
                                    // ID. Otherwise each link resolves its own device through
                                    // GetControlDeviceProjectPermID(l), so the links of one
                                    // control may address different devices.
                                    if (toAllDevice)
                                    {
                                        bwr.Write(EvlerioUtility.SwapUInt64(usedDeviceArray[k]));
                                    }
                                    else
                                    {
                                        deviceid = 0;
                                        if (_projectContainer != null)
                                        {
                                            comp = _projectContainer.GetProjectComponent(miniControl.GetControlDeviceProjectPermID(l));
                                            if (comp != null && comp is DeviceContainer)
                                            {
                                                device = ((DeviceContainer)comp).GetMappedDevice();
                                                if (device != null)
                                                {
                                                    deviceid = device.GetDeviceID();
                                                }
                                            }
                                        }

                                        if (deviceid == (ulong)0)
                                        {
                                            EvlerioLogger.Log(2, String.Format("MiniPanelContainer->CompileMiniPanel: Cannot locate project device ID \"{0}\"for the control object", miniControl.GetDeviceProjectPermID()));
                                            message = EvlerioLiteral.GetString(EvlerioLiteralID.cannot_find_control_device_id);
                                            return false;
                                        }

                                        bwr.Write(EvlerioUtility.SwapUInt64(deviceid));
                                    }

                                    // Values wrapped in the EvlerioUtility swap helpers are
                                    // converted before writing; fields without a helper go out in
                                    // BinaryWriter's own little-endian format for their type.
                                    bwr.Write(EvlerioUtility.SwapUInt16(miniControl.GetModulePermID(l)));
                                    bwr.Write(miniControl.GetModuleType(l));

                                    // The module name always takes exactly 8 bytes. Each of the
                                    // first 8 characters is cast to a byte, keeping its low 8
                                    // bits, and the rest is zero-filled, so "EQ" becomes 'E', 'Q'
                                    // and six zeros, and a null name gives eight zeros.
                                    modulename = miniControl.GetModuleDefinitionName(l);
                                    for (i = 0; i < 8; i++)
                                    {
                                        if (modulename != null && i < modulename.Length)
                                        {
                                            bwr.Write((byte)(modulename[i]));
                                        }
                                        else
                                        {
                                            bwr.Write((byte)0);
                                        }
                                    }

                                    //Update the rest
                                    bwr.Write(miniControl.GetChannelID(l));
                                    bwr.Write(miniControl.GetAuxID(l));
                                    bwr.Write(miniControl.GetParamID(l));
                                    bwr.Write(EvlerioUtility.SwapInt32(miniControl.GetUIMaxValue()));
                                    bwr.Write(EvlerioUtility.SwapInt32(miniControl.GetUIMinValue()));
                                    bwr.Write(EvlerioUtility.SwapInt32(miniControl.GetUIStepValue()));
                                    bwr.Write(EvlerioUtility.SwapInt32(miniControl.GetControlValue()));
                                    // The controller index is a single byte, followed by 1 or 0
                                    // for the inverted status indicator.
                                    bwr.Write(uniqueIndex);
                                    if (miniControl.GetInvertStatusIndicator())
                                    {
                                        bwr.Write((byte)1);
                                    }
                                    else
                                    {
                                        bwr.Write((byte)0);
                                    }

                                    //The rest of the bytes
                                    for (ii = 0; ii < COMPILE_RESERVE_BYTES; ii++)
                                    {
                                        bwr.Write((byte)0xFF);
                                    }
                                    // Empty slots written before this record are counted as well.
                                    _compileDataSize = (int)bwr.BaseStream.Position;
                                }
                            }                            
                        }
                        else
                        {
                            // A control without data still takes a 64-byte slot in the buffer; it is
                            // counted in _compileDataSize once a record is written after it.
                            for (ii = 0; ii < 64; ii++)
                            {
                                bwr.Write((byte)0xFF);
                            }
                        }

                        // A control without an ID is given the index it was compiled with, so the
                        // next compile reuses it.
                        if (!miniControl.HasID())
                        {
                            miniControl.SetControllerID(uniqueIndex);
                        }
                        uniqueIndex++;
                    }
                }
            }

            // Pads the reported size to a whole 1024-byte block: 130 becomes 1024, 1100 becomes
            // 2048, and 0 or an exact multiple stays as it is. The padding bytes are already 0xFF
            // from the clear loop.
            if (_compileDataSize % 1024 != 0)
            {
                _compileDataSize += 1024 - (_compileDataSize % 1024);
            }
            return true;
        }

        /// <summary>
        /// Writes the image from the last CompileMiniPanel call and the panel XML into the user
        /// system directory, under names built from the device ID: &lt;id&gt;MiniPanelData.xml for
        /// the image and &lt;id&gt;MiniPanel.xml for the XML. Both pass through the same
        /// temp_&lt;id&gt; path, first the image, then the XML.
        /// </summary>
        public bool SaveCompiledDataToDevice(ulong deviceID)
        {
            FileStream fs = null;
            
   	        // The directory string is concatenated directly, so it must already end with a path
   	        // separator.
   	        string savename = EvlerioSystemSettings._user_system_directory + "temp_"+deviceID;

            if (File.Exists(savename))
            {
                File.Delete(savename);
            }

            try
            {
                fs = File.Open(savename, FileMode.Create);

                // Only the first _compileDataSize bytes are written; before any successful compile
                // this is 0 and the file is empty.
                if (_compileData != null)
                {
                    fs.Write(_compileData, 0, _compileDataSize);
                }
                fs.Close();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(2, "MiniPanelContainer->SaveCompiledDataToDevice: Cannot write netlist data to file");
                return false;
            }

            //Copy this saved data over the 390 stuff
   	        string savename2 = EvlerioSystemSettings._user_system_directory +deviceID+"MiniPanelData.xml";

            // The existing target is deleted first because File.Move does not overwrite. These
            // moves sit outside the try, so an IO error here propagates to the caller.
            if (File.Exists(savename2))
            {
                File.Delete(savename2);
            }

            // The image takes its final name before the XML is saved. The SaveMiniPanelXML call
            // that follows stores savename as _filename, so later saves with a null name go to
            // this temp path.
            File.Move(savename, savename2);
	
	        //Keep the settings file to the device
            if (!SaveMiniPanelXML(savename))
            {
                EvlerioLogger.Log(2, "MiniPanelContainer->SaveCompiledDataToDevice: Error in saving the Panel XML file");
                // On failure only the temp file is removed; the image file already moved to its
                // final name stays.
                if (File.Exists(savename))
                {
                    File.Delete(savename);
                }
                return false;
            }

            //Copy this saved data over the 390 stuff
   	        string savename3 = EvlerioSystemSettings._user_system_directory +deviceID+"MiniPanel.xml";

            if (File.Exists(savename3))
            {
                File.Delete(savename3);
            }

            File.Move(savename, savename3);
            return true;
        }

         ///////////////////////////////////////////////////////////
        // Element Creation 
        ///////////////////////////////////////////////////////////
        protected override EvlerioBaseObject createChildObject()
        {
            // Child objects come from the shared factory with the mini panel object type and this
            // panel's project container.
            return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_PANEL_MINI);
        }

        ///////////////////////////////////////////////////////////
        // Property Window
        ///////////////////////////////////////////////////////////
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            // Base properties load first; if that fails, nothing is cleared. Otherwise the script
            // and control-panel entries are cleared from the list afterwards.
            if (!base.LoadPropertyAttributes(propertyList))
            {
                return false;
            }

            propertyList.ClearProperty(EvlerioPropertyType.SCRIPT);
            propertyList.ClearProperty(EvlerioPropertyType.SCRIPT_EXECUTION_CONFIG);
            propertyList.ClearProperty(EvlerioPropertyType.SCRIPT_COMMENT);

            propertyList.ClearProperty(EvlerioPropertyType.SCRIPT_IO);
            propertyList.ClearProperty(EvlerioPropertyType.SCRIPT_IO_TYPE);

            propertyList.ClearProperty(EvlerioPropertyType.CONTROL_PANEL_TYPE);
            propertyList.ClearProperty(EvlerioPropertyType.CONTROL_OBJECT_IN_FOCUS);
            propertyList.ClearProperty(EvlerioPropertyType.CONTROL_LINK_CURRENT_VALUE);
            propertyList.ClearProperty(EvlerioPropertyType.CONTROL_LINK_TYPE);
            propertyList.ClearProperty(EvlerioPropertyType.CONTROL_STATUS_LIST);
            return true;
        }
    }
}
