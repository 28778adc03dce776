/*
 * A site component tied to one DSP parameter, whose address (device project, physical device,
 * module, channel, aux and parameter IDs) sits in _paramID and is shown in a templated control.
 * The address arrives through LoadXMLAttribute or CopyControlParameter. It leaves through
 * UpdateXMLAttributes, GenerateConfigXML and the property list. Names, precision and ranges are
 * looked up in _projectContainer when it is set, and raw numbers are used otherwise.
 * OnApplyTemplate caches template parts that SwitchObjectTemplate clears. A resize in edit mode
 * raises a reposition flag that callers count with CheckDisplayOrder and reset with
 * ClearReposition, and the x position is always pinned to LEFT_ALIGNMENT.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using System.IO;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel.SiteComponents
{
    public class ThirdPartyControl : EvlerioPopupMenuComponent
    {
        #region Constants
        /// <summary>
        /// Element name written around each serialized control by UpdateXML.
        /// </summary>
        public const string XML_THIRD_PARTY_NODE = "THIRD_PARTY_CONTROL_OBJECT";

        private const string EVLERIO_TEMPLATE = "XThirdPartyComponentTemplate";
        /// <summary>
        /// Attribute names shared by LoadXMLAttribute and UpdateXMLAttributes; renaming one stops
        /// saved files from loading that field.
        /// </summary>
        private const string CONTROL_DEVICE_PROJECT_ID = "DEV_PROJ_ID";
        private const string CONTROL_MODULE_ID = "MOD_ID";
        private const string CONTROL_MODULE_DEF_NAME = "MOD_DEF_NAME";
        private const string CONTROL_MOD_TYPE = "MOD_TYPE";
        private const string CONTROL_CHANNEL_ID = "CHNL_ID";
        private const string CONTROL_AUX_ID = "AUX_ID";
        private const string CONTROL_PARAM_ID = "PARAM_ID";
        private const string CONTROL_DEVICE_ID = "DEV_ID";

        /// <summary>
        /// Template part names looked up in OnApplyTemplate; a part the template lacks stays null
        /// and is skipped everywhere it is used.
        /// </summary>
        private const string XPART_CONTROL_NAME_LABEL = "XPART_ComponentNameLabel";
        private const string XPART_CONTROL_DEVICE_NAME_LABEL = "XPART_ComponentDeviceNameLabel";
        private const string XPART_CONTROL_MODULE_NAME_LABEL = "XPART_ComponentModuleNameLabel";
        private const string XPART_CONTROL_CHANNEL_ID_LABEL = "XPART_ComponentChannelIDLabel";
        private const string XPART_CONTROL_AUX_ID_LABEL = "XPART_ComponentAuxIDLabel";
        private const string XPART_CONTROL_PARAM_NAME_LABEL = "XPART_ComponentParamNameLabel";
        private const string XPART_CONTROL_PARAM_VALUE_RANGE_LABEL = "XPART_ComponentParamValueRangeLabel";
        private const string XPART_CONTROL_PARAM_DATA_RANGE_LABEL = "XPART_ComponentParamDataRangeLabel";

        private const string XPART_CONTROL_NAME = "XPART_ComponentName";
        private const string XPART_CONTROL_DEVICE_NAME = "XPART_ComponentDeviceName";
        private const string XPART_CONTROL_MODULE_NAME = "XPART_ComponentModuleName";
        private const string XPART_CONTROL_CHANNEL_ID = "XPART_ComponentChannelID";
        private const string XPART_CONTROL_AUX_ID = "XPART_ComponentAuxID";
        private const string XPART_CONTROL_PARAM_NAME = "XPART_ComponentParamName";
        private const string XPART_CONTROL_PARAM_VALUE_RANGE = "XPART_ComponentParamValueRange";
        private const string XPART_CONTROL_PARAM_DATA_RANGE = "XPART_ComponentParamDataRange";


        /// <summary>
        /// Minimum width and height applied in OnApplyTemplate; LEFT_ALIGNMENT is the fixed x that
        /// SetPosition forces.
        /// </summary>
        public const int DEFAULT_COMPONENT_WIDTH = 900;
        public const int DEFAULT_COMPONENT_HEIGHT = 60;
        public const int LEFT_ALIGNMENT = 10;
        public const int SPACING = 10;
        #endregion

        #region Private Members
        /// <summary>
        /// Raised by an edit-mode resize or by SetReposition, and lowered only by ClearReposition.
        /// </summary>
        private bool _needReposition;

        private Label _controlNameLabel;
        private Label _deviceNameLabel;
        private Label _moduleNameLabel;
        private Label _channelIDLabel;
        private Label _auxIDLabel;
        private Label _paramNameLabel;
        private Label _paramValueRangeLabel;
        private Label _paramDataRangeLabel;

        private TextBlock _deviceName;
        private TextBlock _moduleName;
        private TextBlock _channelID;
        private TextBlock _auxID;
        private TextBlock _paramName;
        private TextBlock _paramValueRange;
        private TextBlock _paramDataRange;

        /// <summary>
        /// Created once with the object and changed in place by its setters and Copy, so anything
        /// holding it sees later updates.
        /// </summary>
        private EvlerioDSPParameterID _paramID = new EvlerioDSPParameterID();
        #endregion

        #region Constructor/Desctructor
        public ThirdPartyControl()
        {
            // FindResource throws if no resource with this key can be found from the control.
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
        }

        override public void Cleanup()
        {
            base.Cleanup();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Clone this control.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {     
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ThirdPartyControl->EvlerioObjectClone: Null object passed in");
                return;
            }
            base.EvlerioObjectClone(obj);
            // The cast throws InvalidCastException if obj is some other EvlerioBaseObject type,
            // after the base clone has already run.
            ThirdPartyControl tObj = (ThirdPartyControl)obj;
            // The copy runs from this control into obj, so obj ends up with this control's
            // parameter address.
            tObj._paramID.Copy(_paramID);
        }
        #endregion


        #region XML File support
        /// <summary>
        /// Load from XML File
        /// </summary>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            // The base attributes load first. Each attribute below is optional: a missing or empty
            // one leaves the current field value unchanged.
            base.LoadXMLAttribute(nav);

            // Filling in device project ID
            string tStr = nav.GetAttribute(CONTROL_DEVICE_PROJECT_ID, string.Empty);
            if ((tStr != null) && (tStr != ""))
            {
                // Convert.ToUInt16 throws on text that is not a number or is out of range; for
                // example "70000" raises OverflowException and ends the load partway through.
                SetDeviceProjectPermID(Convert.ToUInt16(tStr));
            }

            // Filling in device ID
            tStr = nav.GetAttribute(CONTROL_DEVICE_ID, string.Empty);
            if ((tStr != null) && (tStr != ""))
            {
                // The physical device ID is parsed as 64-bit, while the other IDs are 16-bit.
                _paramID.SetDevicePhysicalID(Convert.ToUInt64(tStr));
            }

            // Filling in module ID 
            tStr = nav.GetAttribute(CONTROL_MODULE_ID, string.Empty);
            if ((tStr != null) && (tStr != ""))
            {
                _paramID.SetModulePermID(Convert.ToUInt16(tStr));
            }

            // Filling in module definition ID 
            tStr = nav.GetAttribute(CONTROL_MODULE_DEF_NAME, string.Empty);
            if ((tStr != null) && (tStr != ""))
            {
                _paramID.SetModuleDefinitionName(tStr);
            }

            // Filling in module type
            tStr = nav.GetAttribute(CONTROL_MOD_TYPE, string.Empty);
            if ((tStr != null) && (tStr != ""))
            {
                _paramID.SetModuleType(Convert.ToUInt16(tStr));
            }

            // Filling in channel ID
            tStr = nav.GetAttribute(CONTROL_CHANNEL_ID, string.Empty);
            if ((tStr != null) && (tStr != ""))
            {
                _paramID.SetChannelID(Convert.ToUInt16(tStr));
            }

            // Filling in aux ID
            tStr = nav.GetAttribute(CONTROL_AUX_ID, string.Empty);
            if ((tStr != null) && (tStr != ""))
            {
                _paramID.SetAuxID(Convert.ToUInt16(tStr));
            }

            // Filling in parameter ID
            tStr = nav.GetAttribute(CONTROL_PARAM_ID, string.Empty);
            if ((tStr != null) && (tStr != ""))
            {
                _paramID.SetParameterID(Convert.ToUInt16(tStr));
            }
        }

        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // The start tag is written without its closing ">", so whatever the base call writes
            // next goes into that tag.
            string tStr = string.Format(@"<{0}", XML_THIRD_PARTY_NODE);
            EvlerioUtility.FileAddText(fs, tStr);
            base.UpdateXML(fs, fullPreset, fullControl);
            tStr = string.Format("</{0}>\n", XML_THIRD_PARTY_NODE);
            EvlerioUtility.FileAddText(fs, tStr);

        }
        public override void UpdateXMLAttributes(FileStream fs)
        {
            // tStr starts as null; in C#, += on a null string behaves as if it were empty.
            string tStr = null;

            // The base attributes are written before this class's own.
            base.UpdateXMLAttributes(fs);

            // Adding DP ID
            if (GetDeviceProjectPermID() != 0)
            {
                tStr += string.Format(" {0}=\"{1}\"", CONTROL_DEVICE_PROJECT_ID, GetDeviceProjectPermID());
            }
            // The device ID is always written, even when it is 0.
            tStr += string.Format(" {0}=\"{1}\"", CONTROL_DEVICE_ID, _paramID.GetDevicePhysicalID());

           // The module definition name is written only when it is non-empty; the numeric IDs
           // below are always written.
           if ((_paramID.GetModuleDefinitionName() != null) && (_paramID.GetModuleDefinitionName() != ""))
            {
                tStr += string.Format(" {0}=\"{1}\"", CONTROL_MODULE_DEF_NAME, _paramID.GetModuleDefinitionName());
            }

            tStr += string.Format(" {0}=\"{1}\"", CONTROL_MODULE_ID, _paramID.GetModulePermID());
            tStr += string.Format(" {0}=\"{1}\"", CONTROL_MOD_TYPE, _paramID.GetModuleType());
            tStr += string.Format(" {0}=\"{1}\"", CONTROL_CHANNEL_ID, _paramID.GetChannelID());
            tStr += string.Format(" {0}=\"{1}\"", CONTROL_AUX_ID, _paramID.GetAuxID());
            tStr += string.Format(" {0}=\"{1}\"", CONTROL_PARAM_ID, _paramID.GetParameterID());

            // The attributes go out as one string, each with a leading space, for example `
            // DEV_ID="5" MOD_ID="2"`.
            EvlerioUtility.FileAddText(fs, tStr);
        }
        #endregion

        /// <summary>
        /// Appends one DSP element line describing this control to the controller configuration
        /// stream.
        /// </summary>
        public void GenerateConfigXML(FileStream confFS)
        {
            EvlerioDevice device;
            EvlerioComponent tComp;
            UInt64 deviceID = 0;

             string str;
            ushort precision = 0;
            ushort devProjID = GetDeviceProjectPermID();
            // deviceID stays 0 unless the component with this project ID is a DeviceContainer that
            // has a mapped device. Precision stays 0 unless the parameter definition is found.
            if (_projectContainer != null)
            {
                tComp = _projectContainer.GetProjectComponent(devProjID);
                if ((tComp != null) && (tComp is DeviceContainer))
                {
                    device = ((DeviceContainer)tComp).GetMappedDevice();
                    if (device != null)
                    {
                        deviceID = device.GetDeviceID();
                    }
                }

                // Get the precision
                DSPParameterDefinition paramDef = _projectContainer.GetProjectDeviceModuleParameter(devProjID,
                                    _paramID.GetModulePermID(),
                                    _paramID.GetParameterID());

                if (paramDef != null)
                {
                    precision = paramDef.GetPrecision();
                }
            }

            // generate the required files
            str = string.Format(@"<DSP CONTROL_ID=""{0}"" DEV=""0x{1:X12}"" NAME=""{2}"" MT=""{3}"" MOD=""{4}"" CH=""{5}"" AUX=""{6}"" PARAM=""{7}"" PRECISION=""{8}""></DSP>" + "\n",
                        Utilities.EvlerioUtility.ToControllerName(_name),
                         deviceID,
                        _paramID.GetModuleDefinitionName(),
                        _paramID.GetModuleType(),
                       _paramID.GetModulePermID(),
                        _paramID.GetChannelID(),
                        _paramID.GetAuxID(),
                        _paramID.GetParameterID(),
                        precision);

            EvlerioUtility.FileAddText(confFS, str);
        }

        /// <summary>
        /// This function is called when the control is being created
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The minimum size is set before base.OnApplyTemplate runs.
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            // Each part is fetched only while its field is null, so repeat calls keep the existing
            // references until SwitchObjectTemplate clears them.
            if (_controlNameLabel == null)
            {
                _controlNameLabel = GetTemplateChild(XPART_CONTROL_NAME_LABEL) as Label;
            }
            if (_deviceNameLabel == null)
            {
                _deviceNameLabel = GetTemplateChild(XPART_CONTROL_DEVICE_NAME_LABEL) as Label;
            }
            if (_moduleNameLabel == null)
            {
                _moduleNameLabel = GetTemplateChild(XPART_CONTROL_MODULE_NAME_LABEL) as Label;
            }
            if (_channelIDLabel == null)
            {
                _channelIDLabel = GetTemplateChild(XPART_CONTROL_CHANNEL_ID_LABEL) as Label;
            }
            if (_auxIDLabel == null)
            {
                _auxIDLabel = GetTemplateChild(XPART_CONTROL_AUX_ID_LABEL) as Label;
            }
            if (_paramNameLabel == null)
            {
                _paramNameLabel = GetTemplateChild(XPART_CONTROL_PARAM_NAME_LABEL) as Label;
            }
            if (_paramValueRangeLabel == null)
            {
                _paramValueRangeLabel = GetTemplateChild(XPART_CONTROL_PARAM_VALUE_RANGE_LABEL) as Label;
            }
            if (_paramDataRangeLabel == null)
            {
                _paramDataRangeLabel = GetTemplateChild(XPART_CONTROL_PARAM_DATA_RANGE_LABEL) as Label;
            }

            if (_deviceName == null)
            {
                _deviceName = GetTemplateChild(XPART_CONTROL_DEVICE_NAME) as TextBlock;
            }
            if (_moduleName == null)
            {
                _moduleName = GetTemplateChild(XPART_CONTROL_MODULE_NAME) as TextBlock;
            }
            if (_channelID == null)
            {
                _channelID = GetTemplateChild(XPART_CONTROL_CHANNEL_ID) as TextBlock;
            }
            if (_auxID == null)
            {
                _auxID = GetTemplateChild(XPART_CONTROL_AUX_ID) as TextBlock;
            }
            if (_paramName == null)
            {
                _paramName = GetTemplateChild(XPART_CONTROL_PARAM_NAME) as TextBlock;
            }
            if (_paramValueRange == null)
            {
                _paramValueRange = GetTemplateChild(XPART_CONTROL_PARAM_VALUE_RANGE) as TextBlock;
            }
            if (_paramDataRange == null)
            {
                _paramDataRange = GetTemplateChild(XPART_CONTROL_PARAM_DATA_RANGE) as TextBlock;
            }
            // The base template handling runs after this class's parts are cached and before their
            // captions are set.
            base.OnApplyTemplate();

            // Captions come from EvlerioLabelText, and any part the template lacks is skipped.
            if (_controlNameLabel != null)
            {
                _controlNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Name);
            }
            if (_deviceNameLabel != null)
            {
                _deviceNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DeviceName);
            }
            if (_moduleNameLabel != null)
            {
                _moduleNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ModName);
            }
            if (_channelIDLabel != null)
            {
                _channelIDLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ChannelID);
            }
            if (_auxIDLabel != null)
            {
                _auxIDLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.AuxID);
            }
            if (_paramNameLabel != null)
            {
                _paramNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PARAM_NAME);
            }
            if (_paramValueRangeLabel != null)
            {
                _paramValueRangeLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PARAM_VALUE_RANGE);
            }
            if (_paramDataRangeLabel != null)
            {
                _paramDataRangeLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PARAM_DATA_RANGE);
            }
        }

        /// <summary>
        /// This function is called to swith over the component into another template
        /// </summary>
        /// <param name="newTemplate">Name of the template</param>
        override public void SwitchObjectTemplate(string newTemplate)
        {
            // Clears the cached parts so the next OnApplyTemplate binds to the new template's
            // elements.
            base.SwitchObjectTemplate(newTemplate);
            _controlNameLabel = null;
            _deviceNameLabel = null;
            _moduleNameLabel = null;
            _channelIDLabel = null;
            _auxIDLabel = null;
            _paramNameLabel = null;
            _paramValueRangeLabel = null;
            _paramDataRangeLabel = null;

            _deviceName = null;
            _moduleName = null;
            _channelID = null;
            _auxID = null;
            _paramName = null;
            _paramValueRange = null;
            _paramDataRange = null;

        }

        /// <summary>
        /// Refresh the component on the screen
        /// </summary>
        public override void RefreshObject()
        {
            string devName;
            string modName;
            string paramName = null;
            string paramValRange = null;
            string paramDataRange = null;

            DSPParameterDefinition paramDef = null;

            // The base refresh runs first, and then this class's fields are filled in.
            base.RefreshObject();

            ushort devProjID = GetDeviceProjectPermID();

            if (_paramID != null)
            {
                // FIlling in Device Name
                if (_deviceName != null)
                {
                    // With a project container the device and module names come from it by project
                    // ID; without one the raw numbers are shown, so device 42 shows "42".
                    if (_projectContainer != null)
                    {
                        devName = _projectContainer.GetProjectDeviceName(devProjID);
                    }
                    else
                    {
                        devName = string.Format(@"{0}", _paramID.GetDevicePhysicalID());
                    }
                    _deviceName.Text = devName;
                }

                // Filling in Module Name
                if (_moduleName != null)
                {
                    if (_projectContainer != null)
                    {
                        modName = _projectContainer.GetProjectDeviceModuleName(devProjID, _paramID.GetModulePermID());
                    }
                    else
                    {
                        modName = string.Format(@"{0}", _paramID.GetModulePermID());
                    }
                    _moduleName.Text = modName;
                }

                // Filling in Channel ID and Aux ID
                if (_channelID != null)
                {
                    // Channel and aux IDs are always shown as plain numbers.
                    _channelID.Text = string.Format(@"{0}", _paramID.GetChannelID());
                }
                if (_auxID != null)
                {
                    _auxID.Text = string.Format(@"{0}", _paramID.GetAuxID());
                }

                // Filling in Parameter Name, Value Range and Data Range
                if (_projectContainer != null)
                {
                    paramDef = _projectContainer.GetProjectDeviceModuleParameter(devProjID,
                                        _paramID.GetModulePermID(),
                                        _paramID.GetParameterID());
                }
                // When there is no container or no definition, the three parameter texts stay
                // null, which blanks those TextBlocks.
                if (paramDef != null)
                {
                    paramName = paramDef.GetName();
                    string unitStr = paramDef.GetUnitString();
                    // The unit is added after each of min, max and step: min "-20", max "20", step
                    // "0.5" and unit "dB" give "-20dB to 20dB(0.5dB)".
                    paramValRange = string.Format(@"{0}{1} to {2}{3}({4}{5})",
                                        paramDef.GetMinString(),
                                        unitStr,
                                        paramDef.GetMaxString(),
                                        unitStr,
                                        paramDef.GetStepString(),
                                        unitStr);

                    // The data range shows the raw min, max and step values without units.
                    paramDataRange = string.Format(@"{0} to {1}({2})",
                                        paramDef.GetMinValue(),
                                        paramDef.GetMaxValue(),
                                        paramDef.GetStepValue());
                }

                if (_paramName != null)
                {
                    _paramName.Text = paramName;
                }
                if (_paramValueRange != null)
                {
                    _paramValueRange.Text = paramValRange;
                }
                if (_paramDataRange != null)
                {
                    _paramDataRange.Text = paramDataRange;
                }
            }
        }

        /// <summary>
        /// Takes over another parameter address and, when its definition can be found, renames the
        /// control after it.
        /// </summary>
        public void CopyControlParameter(EvlerioDSPParameterID paramID)
        {
            string name;
            DSPParameterDefinition paramDef;

            ushort devProjID = GetDeviceProjectPermID();

            // The address is copied even when there is no project container; only the renaming
            // depends on it.
            _paramID.Copy(paramID);
            if (_projectContainer != null)
            {
                paramDef = _projectContainer.GetProjectDeviceModuleParameter(devProjID,
                                                                            _paramID.GetModulePermID(),
                                                                            _paramID.GetParameterID());
                
                if (paramDef != null)
                {
                    // The name is built from the module name, channel, aux and parameter name:
                    // module "EQ", channel 2, aux 3 and parameter "Gain" give "EQ-Ch2-Band3-Gain".
                    // The result passes through TrimString with a limit of 32 before SetName.
                    name = _projectContainer.GetProjectDeviceModuleName(devProjID,
                                                                            _paramID.GetModulePermID()) +
                                                                            "-Ch" + _paramID.GetChannelID() +
                                                                            "-Band" + _paramID.GetAuxID() + "-" +
                                                                            paramDef.GetName();
                    name = EvlerioUtility.TrimString(name, 32);
                    SetName(name);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no container or the parameter definition is not found.
        /// Otherwise each line begins with a newline and four spaces.
        /// </summary>
        public string GetControlParameterDescription()
        {
            string desc = null;
            DSPParameterDefinition paramDef;

            ushort devProjID = GetDeviceProjectPermID();

            if (_projectContainer != null)
            {
                paramDef = _projectContainer.GetProjectDeviceModuleParameter(devProjID,
                                                                            _paramID.GetModulePermID(),
                                                                            _paramID.GetParameterID());
                if (paramDef != null)
                {
                    desc = "\n    Device:" + _projectContainer.GetProjectDeviceName(devProjID) +
                            "\n    Module:" + _projectContainer.GetProjectDeviceModuleName(devProjID, _paramID.GetModulePermID()) +
                            "\n    Channel:" + _paramID.GetChannelID() +
                            "\n    Band/Output:" + _paramID.GetAuxID() + 
                            "\n    Parameter:" + paramDef.GetName();
                }
            }
            return desc;
        }

        public bool IsSameControlParameter(EvlerioDSPParameterID paramID)
        {
            // Returns false when _paramID is null; otherwise the comparison is left to IsTheSame.
            return ((_paramID != null) && _paramID.IsTheSame(paramID));
        }

        /// <summary>
        /// Accumulates across controls: each flagged control adds 1 to numOfItem and lowers start_Y
        /// to its Y if smaller. For example, starting from 500, flagged controls at Y 300 and 200
        /// give numOfItem +2 and start_Y 200. The caller has to seed start_Y high enough.
        /// </summary>
        public void CheckDisplayOrder(ref int numOfItem, ref int start_Y)
        {

            if (_needReposition)
            {
                int tY = Get_Y();
                if (tY < start_Y)
                {
                    start_Y = tY;
                }
                ++numOfItem;
            }
        }

        public override void RePositionAndSizeObject(int delta_x, int delta_y, int delta_width, int delta_height)
        {
            // Resizing is ignored unless editing is on and the control is neither being controlled
            // nor read-only, and in that case the reposition flag is not raised.
            if (!_editing ||
                _controlling ||
                _readOnly)
            {
                return;
            }

            base.RePositionAndSizeObject(delta_x, delta_y, delta_width, delta_height);

            // The flag is raised only after the base has applied the change.
            _needReposition = true;
        }

        public override void SetPosition(int x, int y)
        {
            // The requested x is discarded: SetPosition(250, 80) places the control at (10, 80).
            base.SetPosition(LEFT_ALIGNMENT, y);
        }

        public bool NeedReposition()
        {
            return _needReposition;
        }

        public void ClearReposition()
        {
            _needReposition = false;
        }

        public void SetReposition()
        {
            _needReposition = true;
        }

        #region Property Support for this class
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            string deviceName = null;
          
            EvlerioComponent devComp;

            ushort devProjID = GetDeviceProjectPermID();

            // If the base fails, this method returns false at once, before any DSP properties are
            // added.
            if (!base.LoadPropertyAttributes(propertyList))
            {
                return false;
            }

            // Without a project container it returns false and adds none of this class's
            // properties.
            if ((_paramID == null) ||
                (_projectContainer == null))
            {
                return false;
            }

            // find the device name
            if (_projectContainer != null)
            {
                // The device name is the object name of the component with this project ID, and
                // null if there is none.
                devComp = _projectContainer.GetProjectComponent(devProjID);
                if (devComp != null)
                {
                    deviceName = devComp.GetObjectName();
                }

            }

            propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_DEVICE_NAME, deviceName);
            // The numeric IDs are added as decimal strings.
            propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_MOD_NUM, string.Format("{0}", _paramID.GetModulePermID()));
            propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_MOD_TYPE, string.Format("{0}", _paramID.GetModuleType()));
            propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_CHANNEL_ID, string.Format("{0}", _paramID.GetChannelID()));
            propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_AUX_ID, string.Format("{0}", _paramID.GetAuxID()));
            propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_PARAM_ID, string.Format("{0}", _paramID.GetParameterID()));
            propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_MOD_TYPE_NAME, _paramID.GetModuleDefinitionName());

            // Removes grid position, size and device-type entries from the list, so they do not
            // show up for this control.
            propertyList.ClearProperty(EvlerioPropertyType.COMPONENT_OBJECT_COL);
            propertyList.ClearProperty(EvlerioPropertyType.COMPONENT_OBJECT_ROW);
            propertyList.ClearProperty(EvlerioPropertyType.OBJECT_WIDTH);
            propertyList.ClearProperty(EvlerioPropertyType.OBJECT_HEIGHT);
            propertyList.ClearProperty(EvlerioPropertyType.COMPONENT_INDOOR_ONLY);
            propertyList.ClearProperty(EvlerioPropertyType.COMPONENT_DEV_TYPE);
            propertyList.ClearProperty(EvlerioPropertyType.COMPONENT_MISSING_DEVICE);

            return true;
        }

        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            // Adds no handling of its own; the result is whatever the base returns.
            if (base.UpdatePropertyAtributes(propertyData))
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
