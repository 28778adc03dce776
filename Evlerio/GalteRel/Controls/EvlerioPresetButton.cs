/*
 * WPF button that recalls a numbered preset. In editing mode a click applies the preset to all
 * project devices through the project container; in runtime mode with a device list it applies the
 * preset directly to each device. It follows the project's SystemPreset events to show the preset
 * name, enabled state and highlight. Outside editing it also listens to one device's last-recall
 * event, marshalling the highlight update to the UI thread. It saves ID and name as XML
 * attributes, writes web JavaScript, HTML and config entries, and builds a third-party control
 * description. Template parts are looked up in OnApplyTemplate and dropped by SwitchObjectTemplate
 * so the next template is searched again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.XPath;
using Microsoft.Win32;
using System.IO;
using Evlerio.EvlerioDevices;
using Evlerio.GalteRel.Systems;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Controls
{
    public class EvlerioPresetButton : BaseControl
    {
        /// <summary>
        /// Defines control constants
        /// </summary>
        private const string EVLERIO_TEMPLATE = "ControlPresetButtonTemplate";
        /// <summary>
        /// Minimum size of 100 by 30, handed to the base through _componentMinWidth and
        /// _componentMinHeight.
        /// </summary>
        private const int DEFAULT_COMPONENT_WIDTH = 100;
        private const int DEFAULT_COMPONENT_HEIGHT = 30;
        private const string XML_PRESET_NAME = "PRESET_NAME";
        private const string XML_PRESET_ID = "PRESET_ID";
        private const string XPART_PRESET_BUTTON = "XPART_PresetButton";
        private const string XPART_PRESET_NAME = "XPART_PresetName";
        private const string XPART_PRESET_ID_LABEL = "XPART_PresetIDLabel";
        private const string XPART_PRESET_DISABLE = "XPART_Disable_Thumb";
        private const string XPART_HIGHLIGHT = "XPART_HighlightBorder";
        /// <summary>
        /// Name shown, and used in the tooltip, when the system preset reports this preset as
        /// disabled.
        /// </summary>
        private const string PRESET_NOT_AVAILABLE = "Not Defined";

        /// <summary>
        /// Saved as the PRESET_NAME attribute; systemPreset_PresetModifiedHandler replaces it with
        /// the system preset name or PRESET_NOT_AVAILABLE.
        /// </summary>
        private string _presetNameString = null;
        private SystemPreset _systemPreset = null;

        // preset button related param
        private ushort _presetID = EvlerioConstant.X_CURRENT_PRESET_ID;

        // private sub-component
        private Button _presetButton = null;
        /// <summary>
        /// Template parts stay null until OnApplyTemplate finds them, and every use checks for
        /// null, so a template missing a part still works.
        /// </summary>
        private TextBlock _presetName = null;
        private Label _presetIDLabel = null;
        private Thumb _presetDisable = null;
        private Border _highlightBorder = null;
        /// <summary>
        /// Written by the device recall handler and read by the UI handler and OnApplyTemplate to
        /// show or hide the highlight border.
        /// </summary>
        private bool _highlight = false;

        // listening device
        private bool _listeningDevice = false;
        /// <summary>
        /// Kept so SetEditingState can unsubscribe from the same device it subscribed to.
        /// </summary>
        private EvlerioDevice _listeningDeviceObj = null;

        /// <summary>
        /// FindResource throws if the template key is missing; the "as" cast yields null if the
        /// resource is not a ControlTemplate.
        /// </summary>
        public EvlerioPresetButton()
            : base()
        {
            // Load Visuals
            this.Template = this.FindResource(EVLERIO_TEMPLATE) as ControlTemplate;

            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            // preset button does not have DSP Equalivent
            _dspControlPoint = false;

            // preset button does not need string mapping
            _requireExportMappedString = false;
        }

        #region Evlerio Object Basic Functions

        public override void InitializeNetwork(
            UInt64 deviceID,
            UInt32 modType,
            String moduleName,
            UInt16 moduleID,
            UInt16 paramID)
        {
            // The object type is set before the base call so the base initialization already sees
            // the preset button type.
            _evlerioObjectType = Evlerio.ObjectID.EvlerioObjectType.OBJECT_CONTROL_PRESET_BUTTON;
            base.InitializeNetwork(deviceID, modType, moduleName, moduleID, paramID);
        }

        public override void InitializeNetwork(EvlerioDSPParameterID controlData)
        {
            _evlerioObjectType = Evlerio.ObjectID.EvlerioObjectType.OBJECT_CONTROL_PRESET_BUTTON;
            base.InitializeNetwork(controlData);
        }

        /// <summary>
        /// Copies from this instance into obj, so obj is the target and ends up with this button's
        /// name and preset ID.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(2, "EvlerioPresetButton->EvlerioObjectClone: Null object passed in");
                return;
            }

            // The base copies its shared fields first. The cast below throws InvalidCastException
            // if obj is not a EvlerioPresetButton.
            base.EvlerioObjectClone(obj);

            // copy itself
            EvlerioPresetButton xObj = (EvlerioPresetButton)obj;
            xObj._presetNameString = this._presetNameString;
            xObj._presetID = this._presetID;
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);

            // load Preset Settings
            _presetNameString = nav.GetAttribute(XML_PRESET_NAME, String.Empty);
            // A missing attribute gives an empty string and keeps the default ID. A non-numeric or
            // out-of-range value makes Convert.ToUInt16 throw. A valid ID is also stored as the
            // object value.
            String temp = nav.GetAttribute(XML_PRESET_ID, String.Empty);
            if (temp != null && temp != "")
            {
                _presetID = Convert.ToUInt16(temp);
                _objValue = _presetID;
            }
        }

        /// <summary>
        /// The name is escaped and written only when non-empty, and the ID is always written. For
        /// example, name "A&amp;B" with ID 3 appends ` PRESET_NAME="A&amp;amp;B" PRESET_ID="3"`
        /// after the base attributes.
        /// </summary>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            // save preset button related param
            String xmlString = null;

            base.UpdateXMLAttributes(fs);

            if (_presetNameString != null && _presetNameString != "")
            {
                xmlString += String.Format(" {0}=\"{1}\"", XML_PRESET_NAME, System.Security.SecurityElement.Escape(_presetNameString));
            }
            xmlString += String.Format(" {0}=\"{1}\"", XML_PRESET_ID, _presetID);

            EvlerioUtility.FileAddText(fs, xmlString);
        }

        public override Boolean GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs,
                                              ref Hashtable ctlHash, ref Int32 pageIndex, ref Int32 ctlIndex)
        {
            String temp;
            String cKey;
            Hashtable pageHash;
            Int32 i;
            EvlerioDSPControlID dspControl;

            // The post-increment gives each control a unique JavaScript slot, and callers see the
            // advanced index through the ref parameter.
            temp = String.Format("G_objectList[{0}] =\n", ctlIndex++);
            EvlerioUtility.FileAddText(jsFs, temp);
            EvlerioUtility.FileAddText(jsFs, "{\n");

            // base control code
            if (base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex) == false)
            {
                return false;
            }

            if (_controlIDList == null || _controlIDList.Count <= 0) 
            {
                return false;
            }

            // Only the first control ID is used, and the same object is re-targeted per device
            // further down.
            dspControl = (EvlerioDSPControlID)_controlIDList[0];

            // DSP control points, write into web file
            if (_deviceList != null)
            {
                dspControl = (EvlerioDSPControlID)_controlIDList[0];
                EvlerioUtility.FileAddText(jsFs, ",\n");
                
                // X12 pads the device ID to twelve hex digits, so 0xABCD is written as
                // 0x00000000ABCD.
                temp = string.Format("numParam:1, device:[0x{0:X12}], modName:[\"{1}\"], modType:[{2}], modNum:[{3}],\n",
                            _deviceList[0], dspControl.GetModuleDefinitionName(), dspControl.GetModuleType(), dspControl.GetModulePermID());
                EvlerioUtility.FileAddText(jsFs, temp);
                temp = String.Format("channel:[{0}], aux:[{1}], param:[{2}],\n",
                                     dspControl.GetChannelID(), dspControl.GetAuxID(), dspControl.GetParameterID());
                EvlerioUtility.FileAddText(jsFs, temp);

                temp = string.Format("max:{0}, min:{1}, step:{2}, unit:\"{3}\", precision:{4},\n",
                                     GetUIMaxValue(), GetUIMinValue(), GetUIStepValue(),
                                     GetUnitString(), GetPrecision());
                EvlerioUtility.FileAddText(jsFs, temp);
                          
                temp = "toAllDevice:true, deviceList:[";
                // Comma-joins every device, for example "deviceList:[0x000000000001,
                // 0x000000000002],".
                for (i = 0; i < _deviceList.Length; i++)
                {
                    if (i != 0)
                    {
                        temp += ", ";
                    }
                    temp += String.Format("0x{0:X12}", _deviceList[i]);
                }
                temp += "],\n";
                EvlerioUtility.FileAddText(jsFs, temp);
            }

            // Written last without a trailing comma because "};" closes the object literal right
            // after it.
            temp = String.Format("presetID:{0}, presetNameString:\"{1}\"\n", _presetID, _presetNameString);
            EvlerioUtility.FileAddText(jsFs, temp);
            EvlerioUtility.FileAddText(jsFs, "\n};\n");

            // Write HTML output
            EvlerioUtility.FileAddText(webFS, "   <!-- Preset Button -->\n");
            // HTML element IDs derive from _componentID; component 7 gives X_7_Obj, X_7_Number,
            // X_7_Name and X_7_Action.
            temp = String.Format("   <div class=\"XPresetObject\" id=\"X_{0}_Obj\" >\n", _componentID);
            EvlerioUtility.FileAddText(webFS, temp);
            temp = String.Format("   <div class=\"XPresetNumber\" id=\"X_{0}_Number\"></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, temp);
            temp = String.Format("   <div class=\"XPresetName\" id=\"X_{0}_Name\"></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, temp);
            temp = String.Format("   <div class=\"XPresetAction\" id=\"X_{0}_Action\"></div>\n   </div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, temp);
            
            // Generate HashTable for all DSP control points
            if (confFS != null && ctlHash != null && _deviceList != null)
            {
                // ctlHash maps each DSP object key to a Hashtable used as a set of page indexes.
                // Each device re-targets the shared control ID to build its key, and a page is
                // added only once per key.
                for (i = 0; i < _deviceList.Length; i++)
                {
                    dspControl.SetDevicePhysicalID(_deviceList[i]);
                    cKey = dspControl.GenerateDSPObjectKey();

                    if (ctlHash.ContainsKey(cKey) == false)
                    {
                        pageHash = new Hashtable();
                        pageHash.Add(pageIndex, pageIndex);
                        ctlHash.Add(cKey, pageHash);
                    }
                    else
                    {
                        pageHash = (Hashtable)ctlHash[cKey];
                        if (pageHash != null && pageHash.ContainsKey(pageIndex) == false)
                        {
                            pageHash.Add(pageIndex, pageIndex);
                        }
                    }
                }
                // The control ID object lives in _controlIDList, so the device change persists;
                // resetting it leaves the control pointing at its first device.
                dspControl.SetDevicePhysicalID(_deviceList[0]);
            }

            return true;
        }

        /// <summary>
        /// Consumes ctlHash: for each device whose key is present, writes one DSP line and removes
        /// the key, so a point shared by several controls is written only once. Pages {0, 2} give
        /// PAGE="0, 2", in the order the Hashtable enumerates them. Always returns true.
        /// </summary>
        public override Boolean GenerateNeutrinoWebConfigFiles(FileStream confFS, ref Hashtable ctlHash)
        {
            Int32 i;
            String temp;
            String cKey, pageString;
            Hashtable pageHash;
            EvlerioDSPControlID dspControl;

            // Write configuration control group
            if (_deviceList != null && confFS != null && ctlHash != null && _controlIDList != null && _controlIDList.Count > 0)
            {
                dspControl = (EvlerioDSPControlID)_controlIDList[0];
                for (i = 0; i < _deviceList.Length; i++)
                {
                    dspControl.SetDevicePhysicalID(_deviceList[i]);
                    cKey = dspControl.GenerateDSPObjectKey();

                    if (ctlHash.ContainsKey(cKey) == true)
                    {
                        pageHash = (Hashtable)ctlHash[cKey];
                        ctlHash.Remove(cKey);
                        pageString = null;
                        if (pageHash != null)
                        {
                            foreach (int index in pageHash.Keys)
                            {
                                if (pageString == null)
                                {
                                    pageString = string.Format("{0}", index);
                                }
                                else
                                {
                                    pageString += string.Format(", {0}", index);
                                }
                            }
                        }
                        temp = String.Format("<DSP DEV=\"0x{0:X12}\" NAME=\"{1}\" MT=\"{2}\" MOD=\"{3}\" CH=\"{4}\" AUX=\"{5}\" PARAM=\"{6}\" PAGE=\"{7}\" ></DSP>\n",
                                                dspControl.GetDevicePhysicalID(), dspControl.GetModuleDefinitionName(), dspControl.GetModuleType(),
                                                dspControl.GetModulePermID(), dspControl.GetChannelID(), dspControl.GetAuxID(),
                                                dspControl.GetParameterID(), pageString);
                        EvlerioUtility.FileAddText(confFS, temp);
                    }
                }
                // Restores the first device on the shared control ID after the loop changed it.
                dspControl.SetDevicePhysicalID(_deviceList[0]);
            }
            return true;
        }

        #endregion

        #region Layout/Template

        /// <summary>
        /// Parts are looked up only while still null, so an already-found part is kept until
        /// SwitchObjectTemplate clears it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (_presetButton == null)
            {
                _presetButton = base.GetTemplateChild(XPART_PRESET_BUTTON) as Button;
            }
            if (_presetName == null)
            {
                _presetName = base.GetTemplateChild(XPART_PRESET_NAME) as TextBlock;
            }
            if (_presetIDLabel == null)
            {
                _presetIDLabel = base.GetTemplateChild(XPART_PRESET_ID_LABEL) as Label;
            }
            if (_presetDisable == null)
            {
                _presetDisable = base.GetTemplateChild(XPART_PRESET_DISABLE) as Thumb;
            }
            if (_highlightBorder == null)
            {
                _highlightBorder = base.GetTemplateChild(XPART_HIGHLIGHT) as Border;
            }

            base.OnApplyTemplate();

            if (_presetName != null)
            {
                _presetName.Text = _presetNameString;
            }

            if (_presetButton != null)
            {
                _presetButton.Click += presetActionHandler;
            }

            if (_presetIDLabel != null)
            {
                // The ID is zero-based and shown one-based, so preset 0 is labelled "1".
                _presetIDLabel.Content = String.Format("{0}", _presetID + 1);
            }

            if (_presetDisable != null)
            {
                _presetDisable.ToolTip = String.Format("Preset {0}", _presetID + 1);
                // Hidden by default; systemPreset_PresetModifiedHandler shows it when the preset
                // is disabled.
                _presetDisable.Visibility = Visibility.Hidden;
            }

            if (_highlightBorder != null)
            {
                _highlightBorder.Visibility = (_highlight == true) ? Visibility.Visible : Visibility.Hidden;
            }

            if (_projectContainer != null)
            {
                _systemPreset = _projectContainer.GetProjectPreset();
                if (_systemPreset != null)
                {
                    // Both modifying and applying a preset refresh the same display. The direct
                    // call below syncs name, enable state and highlight at once.
                    _systemPreset.PresetModified += systemPreset_PresetModifiedHandler;
                    _systemPreset.PresetApplied += systemPreset_PresetModifiedHandler;
                    systemPreset_PresetModifiedHandler(null, null);
                }
            }
        }
        #endregion

        #region Export Render/Update Functions

        /// <summary>
        /// Returns false after appending one "Device … Preset …" block per known Neutrino device,
        /// in runtime with a control ID and devices. With no project or control ID it appends
        /// "Unknown Control Parameter" and a newline and returns true. In editing mode or with no
        /// devices it appends only a newline and returns true.
        /// </summary>
        public override Boolean GenerateThirdPartyControlString(ref String controlString)
        {
            String deviceName = null;
            EvlerioDSPControlID dspControl;
            EvlerioPhysicalDevice dev;

            if (_projectContainer != null && _controlIDList != null && _controlIDList.Count > 0)
            {
                dspControl = (EvlerioDSPControlID)_controlIDList[0];

                UInt64[] neuDeviceList = _projectContainer.GetProjectNeutrinoDeviceList();

                // preset button does not apply to Neutrino Editing Mode
                if (dspControl != null && neuDeviceList != null && neuDeviceList.Length > 0 && _editing == false)
                {
                    if (_presetID < EvlerioConstant.X_MAX_DEVICE_PRESET)
                    {
                        for (int i = 0; i < neuDeviceList.Length; i++)
                        {
                            if (neuDeviceList[i] != 0)
                            {
                                dev = EvlerioDeviceManager.GetDevice(neuDeviceList[i]);
                                if (dev != null)
                                {
                                    deviceName = dev.GetDeviceName();
                                    dspControl.SetDevicePhysicalID(neuDeviceList[i]);
                                    // Device "Amp1" with preset ID 2 appends Device:"Amp1"
                                    // Preset:3.
                                    controlString += String.Format("Device:\"{0}\" Preset:{1}\n", deviceName, _presetID + 1);

                                    dspControl.ReMapDSPProxy(_projectContainer, deviceName, true);
                                    dspControl.GenerateThirdPartyPresetControlString(ref controlString, _presetID);
                                }
                            }
                        }
                    }
                    return false; // preset does not have associtated control string
                }
            }
            else
            {
                controlString += "Unknown Control Parameter";
            }
            controlString += "\n";
            return true;
        }

        public override void SwitchObjectTemplate(String newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);

            // Clearing the parts forces the next OnApplyTemplate to find them in the new template.
            _presetButton = null;
            _presetName = null;
            _presetIDLabel = null;
            _presetDisable = null;
            _highlightBorder = null;
        }

        #endregion

        #region Runtime Refresh Function

        public override void RefreshObject()
        {
            base.RefreshObject();

            // change params
            if (_presetName != null)
            {
                // Applies the base text brush and font size to the name only; the other parts keep
                // their template styling.
                _presetName.Foreground = _textColorBrush;
                _presetName.FontSize = _compFontSize;
            }
        }

        /// <summary>
        /// Leaving editing clears the highlight before the base changes state. Any earlier device
        /// subscription is always removed, so repeated calls do not stack handlers. In runtime it
        /// listens to the control's physical device, or else to the project's first Neutrino
        /// device, and starts the highlight from that device's last recalled preset. Entering
        /// editing resyncs from the system preset instead.
        /// </summary>
        public override void SetEditingState(Boolean edit)
        {
            if (_editing == true && edit == false)
            {
                _highlight = false;
                // Called directly, not through the Dispatcher, so it runs on the caller's thread.
                uiThread_presetRecallUpdateHandler();                
            }
            base.SetEditingState(edit);

            if (_listeningDevice == true && _listeningDeviceObj != null)
            {
                _listeningDeviceObj.DeviceLastPresetRecallUpdate -= netThread_deviceLastPresetRecallUpdateHandler;
                _listeningDevice = false;
                _listeningDeviceObj = null;
            }

            if (_editing == false)
            {
                EvlerioDevice dev = GetControlPhysicalDevice();
                if (dev != null)
                {
                    dev.DeviceLastPresetRecallUpdate += netThread_deviceLastPresetRecallUpdateHandler;
                    _highlight = (_presetID == dev.GetDeviceLastRecalledPreset());
                    _listeningDevice = true;
                    _listeningDeviceObj = dev;
                }
                else if (_projectContainer != null)
                {
                    UInt64[] neuDeviceList = _projectContainer.GetProjectNeutrinoDeviceList();
                    if (neuDeviceList != null && neuDeviceList.Length > 0)
                    {
                        dev = EvlerioDeviceManager.GetDevice(neuDeviceList[0]);
                        if (dev != null)
                        {
                            dev.DeviceLastPresetRecallUpdate += netThread_deviceLastPresetRecallUpdateHandler;
                            _highlight = (_presetID == dev.GetDeviceLastRecalledPreset());
                            _listeningDevice = true;
                            _listeningDeviceObj = dev;
                        }
                    }
                }
            }
            else
            {
                systemPreset_PresetModifiedHandler(null, null);
            }
        }

        #endregion

        #region Helper Function

        public UInt16 GetPresetID()
        {
            return _presetID;
        }

        public void SetPresetID(UInt16 id)
        {
            _presetID = id;
        }

        #endregion

        #region Event Handling Function

        /// <summary>
        /// Runtime with a device list sends the preset straight to each non-zero device, ignores
        /// IDs at or above X_MAX_DEVICE_PRESET, and stops. Otherwise, in editing mode the preset is
        /// applied through the project and recorded as the last offline preset only on success.
        /// Runtime without devices records it as online; X_CURRENT_PRESET_ID is recorded without
        /// applying, and online it also resets the last recall on all devices.
        /// </summary>
        private void presetActionHandler(object sender, RoutedEventArgs e)
        {
            // check if we are in runtime mode

            if (_deviceList != null && _deviceList.Length > 0 && _editing == false)
            {
                if (_presetID < EvlerioConstant.X_MAX_DEVICE_PRESET)
                {
                    EvlerioDevice dev;
                    for (int i = 0; i < _deviceList.Length; i++)
                    {
                        if (_deviceList[i] != 0)
                        {
                            dev = EvlerioDeviceManager.GetDevice(_deviceList[i]);
                            if (dev != null)
                            {
                                dev.ApplyPreset(_presetID);
                            }
                        }
                    }
                }
                return;
            }
            
            // editing abstract mode
            if (_projectContainer == null || _systemPreset == null)
            {
                return;
            }

            if (_editing == true)
            {
                if (_presetID < EvlerioConstant.X_MAX_DEVICE_PRESET)
                {
                    if (_projectContainer.ApplyPresetToAllDevices(_presetID) == true)
                    {
                        _systemPreset.SetLastAppliedOfflinePreset(_presetID);
                    }
                }
                else if (_presetID == EvlerioConstant.X_CURRENT_PRESET_ID)
                {
                    _systemPreset.SetLastAppliedOfflinePreset(_presetID);
                }
            }
            else
            {
                if (_presetID < EvlerioConstant.X_MAX_DEVICE_PRESET)
                {
                    if (_projectContainer.ApplyPresetToAllDevices(_presetID) == true)
                    {
                        _systemPreset.SetLastAppliedOnlinePreset(_presetID);
                    }
                }
                else if (_presetID == EvlerioConstant.X_CURRENT_PRESET_ID)
                {
                    _projectContainer.ResetLastRecallPresetToAllDevices();
                    _systemPreset.SetLastAppliedOnlinePreset(_presetID);
                }
            }
        }

        /// <summary>
        /// Does nothing to visibility unless the system preset, disable thumb and highlight border
        /// all exist. An enabled preset takes its name from the system preset and highlights if it
        /// was the last one applied in the current mode. A disabled preset shows "Not Defined",
        /// becomes non-controllable and keeps its previous highlight flag.
        /// </summary>
        private void systemPreset_PresetModifiedHandler(Object sender, EvlerioObjectEditingEventArgs e)
        {
            if (_systemPreset != null && _presetDisable != null && _highlightBorder != null)
            {
                if (_systemPreset.IsPresetEnable(_presetID) == true)
                {

                    _presetNameString = _systemPreset.GetPresetName(_presetID);
                    _nonControllable = false;
                    _presetDisable.Visibility = Visibility.Hidden;
                    if (_editing == true)
                    {
                        _highlight = (_systemPreset.GetLastAppliedOfflinePreset() == _presetID);
                    }
                    else
                    {
                        _highlight = (_systemPreset.GetLastAppliedOnlinePreset() == _presetID);
                    }
                }
                else
                {
                    _presetNameString = PRESET_NOT_AVAILABLE;
                    _nonControllable = true;
                    _presetDisable.Visibility = Visibility.Visible;
                }
                _highlightBorder.Visibility = (_highlight == true) ? Visibility.Visible : Visibility.Hidden;
            }

            if (_presetButton != null)
            {
                // ID 4 named "Evening" gives the tooltip Preset 5 - "Evening".
                _presetButton.ToolTip = String.Format("Preset {0} - \"{1}\"", _presetID + 1, _presetNameString);
            }
            if (_presetName != null)
            {
                _presetName.Text = _presetNameString;
            }
        }

        /// <summary>
        /// Highlights only when the recalled ID equals this button's. Dispatcher.Invoke runs the UI
        /// update synchronously on the control's own thread, since WPF elements may be touched only
        /// there; the caller blocks until it finishes.
        /// </summary>
        private void netThread_deviceLastPresetRecallUpdateHandler(Object sender, UInt16 presetID)
        {
            _highlight = (presetID == _presetID);

            // update UI
            Dispatcher.Invoke(new UpdateUIObject(uiThread_presetRecallUpdateHandler));
        }

        /// <summary>
        /// Only toggles the border, using the _highlight value set beforehand by the recall handler
        /// or SetEditingState.
        /// </summary>
        private void uiThread_presetRecallUpdateHandler()
        {
            if (_highlightBorder != null)
            {
                _highlightBorder.Visibility = (_highlight == true) ? Visibility.Visible : Visibility.Hidden;
            }
        }
        #endregion
    }
}
