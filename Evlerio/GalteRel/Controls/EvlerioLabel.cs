/*
 * Shows a single line of label text inside a WPF template, and carries that text through XML
 * presets, the web page export, label placeholder substitution and the property editor. The text
 * lives in _labelText. LoadXMLAttribute, UpdatePropertyAtributes and SubstituteLabel write it, and
 * UpdateXMLAttributes, GenerateNeutrinoWebFiles and LoadPropertyAttributes read it. RefreshObject
 * copies it into the template's TextBlock. OnApplyTemplate caches that TextBlock, and
 * SwitchObjectTemplate drops the cache so that the next template application looks the part up
 * again.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;


using Evlerio.Event;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Editors;


namespace Evlerio.GalteRel.Controls {
    public class EvlerioLabel : BaseControl {

        #region Constants
        private const string EVLERIO_TEMPLATE = "ControlLabelTemplate"; //Template name to lookup for

        /// <summary>
        /// Attribute name used both when reading the label from a preset and when writing it back.
        /// </summary>
        private const string XML_LABEL = "LABEL_TEXT";
        /// <summary>
        /// Name of the TextBlock part that OnApplyTemplate looks up in the applied template.
        /// </summary>
        private const string XPART_CONTROL_LABEL = "XPART_ComponentLabel";

        /// <summary>
        /// Minimum size in units, applied in OnApplyTemplate before the base class lays out the UI.
        /// </summary>
        private const int DEFAULT_COMPONENT_WIDTH = 30;
        private const int DEFAULT_COMPONENT_HEIGHT = 20;

        /// <summary>
        /// Placeholder markers. SubstituteLabel replaces a marker and everything after it, so text
        /// that follows a marker is dropped.
        /// </summary>
        private const string INPUT_NUMBER_SUBSTITUTE_STRING = "#i";
        private const string OUTPUT_NUMBER_SUBSTITUTE_STRING = "#o";

        private const string FREQUENCY_NUMBER_SUBSTITUDE_STRING = "#f";
        /// <summary>
        /// Matched only when the whole label equals this string, not when it merely contains it.
        /// </summary>
        private const string FREQUENCY_STRING_SUBSTITUDE_STRING = "#GEQFrequency";
        #endregion

        #region Data Members
        //--------------------------
        private String _labelText = null;

        //UI Objects
        private TextBlock _componentLabel = null;
        #endregion

        #region Constructor
        //--------------------------
        //--------------------------
        public EvlerioLabel() {
            // The "as" cast leaves Template null if the resource is not a ControlTemplate.
            base.Template = base.FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
            _dspControlPoint = false;

        }
        #endregion

        #region Basic Methods
        //--------------------------
        public override void InitializeNetwork(UInt64 deviceID, UInt32 modType,string moduleName, UInt16 moduleID, UInt16 paramID) {
            // The object type is set before the base call so that it is already in place while the
            // base initializes.
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_LABEL;
            base.InitializeNetwork(deviceID, modType, moduleName, moduleID, paramID);
        }

        //-----------------------------------
        public override void InitializeNetwork(EvlerioDSPParameterID controlData) {
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_LABEL;
            base.InitializeNetwork(controlData);
        }

        #endregion

        #region Copy Constructor
        //---------------------------------------------------
        public override void EvlerioObjectClone(EvlerioBaseObject obj) {
            // With a null target, nothing is copied and the error is only logged.
            if (obj == null) {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioLabel->EvlerioObjectClone: Null object passed in");
                return;
            }
            // The copy goes from this label into obj. The base part is copied first, then the
            // label text. The cast below throws if obj is not an EvlerioLabel.
            base.EvlerioObjectClone(obj);

            //Control Specific Data

            EvlerioLabel objClone = (EvlerioLabel)obj;
            objClone._labelText = _labelText;
        }

        #endregion

        #region XML Preset Methods
        //-----------------------------------
        public override void LoadXMLAttribute(XPathNavigator nav) {
            base.LoadXMLAttribute(nav);

            // GetAttribute returns an empty string when the attribute is absent, so a preset
            // without LABEL_TEXT falls back to the object's name.
            _labelText = nav.GetAttribute(XML_LABEL, string.Empty);
            if (_labelText == null || _labelText == "") {
                _labelText = _name;
            }
        }

        //-----------------------------------
        public override void UpdateXMLAttributes(System.IO.FileStream fs) {
            // When the label is empty, tempText stays null. Otherwise += on null yields just the
            // formatted text.
            string tempText = null;

            base.UpdateXMLAttributes(fs);

            if (_labelText != null && _labelText != "") {
                // Appends the attribute after those the base has written, e.g. a label "Gain"
                // gives ` LABEL_TEXT="Gain"`.
                tempText += string.Format(" {0}=\"{1}\"", XML_LABEL, _labelText);
            }
            EvlerioUtility.FileAddText(fs, tempText);
        }

        #endregion

        #region Neutrino Web Files
        //------------------------------
        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex){
            //---- Generate Javascript code
            string tempText = "G_objectList[{0}] =\n";
            // The entry takes the current ctlIndex before the increment, e.g. ctlIndex 4 writes
            // G_objectList[4] and leaves ctlIndex at 5 for the base call and the next control.
            int counter;

            tempText = string.Format(tempText, (counter = ctlIndex++));
            EvlerioUtility.FileAddText(jsFs,tempText);
            // Opens the object literal. The base call writes its fields inside it, and this method
            // adds a comma and labelText afterwards.
            EvlerioUtility.FileAddText(jsFs,"{\n");

            //ConfFile , web file generated in base class
            if(!base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex)) return false;

            //Control Specific - Log file, do not use flash file
            EvlerioUtility.FileAddText(jsFs, ",\n");

            //Label Specific
            tempText = string.Format("labelText:\"{0}\"", _labelText);
            // The label text goes into the JavaScript string as it is.
            EvlerioUtility.FileAddText(jsFs,tempText);

            // Closes the object literal opened above, so nothing may be written to jsFs between
            // the two.
            EvlerioUtility.FileAddText(jsFs,"\n};\n");

            //---- Generate HTML Code
            EvlerioUtility.FileAddText(webFS,"   <!-- Label -->\n");
            // Element ids are built from the component ID, e.g. ID 12 gives X_12_Obj for the outer
            // div and X_12_Name for the inner div, which is left empty here.
            tempText = string.Format("   <div class=\"XLabelObject\" id=\"X_{0}_Obj\" >\n", _componentID);
            EvlerioUtility.FileAddText(webFS, tempText);
            tempText = string.Format("   <div class=\"XLabelName\" id=\"X_{0}_Name\"></div>\n   </div>\n",
                _componentID);
            EvlerioUtility.FileAddText(webFS,tempText);

            return true;
        }
        #endregion

        #region User Interface
        //------------------------------
        // This function is called before UI is created, in order to scale the UI
        public override void OnApplyTemplate() {
            // Minimum sizes must be set before base.OnApplyTemplate, which runs after them.
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            // Looked up only when no TextBlock is cached. SwitchObjectTemplate clears the cache so
            // that a new template is searched.
            if (_componentLabel == null) {
                _componentLabel = GetTemplateChild(XPART_CONTROL_LABEL) as TextBlock;
            }

            base.OnApplyTemplate();
        }

        //------------------------------
        public override void SwitchObjectTemplate(string newTemplate) {
            base.SwitchObjectTemplate(newTemplate);

            // The cached TextBlock belongs to the old template, so it is dropped and found again
            // on the next OnApplyTemplate.
            _componentLabel = null;
        }

        //------------------------------
        //Refresh the appearance of the control UI
        public override void RefreshObject() {
            base.RefreshObject();

            // Before the UI exists, or when the template lacks the part, the stored text is not
            // pushed to the screen.
            if (_uiInstantiated && _componentLabel != null) {
                _componentLabel.Text = _labelText;
                _componentLabel.FontSize = _compFontSize;
                _componentLabel.Foreground = _textColorBrush;
            }
        }
        public override void RefreshAllObjectElementsDisplay() {
            base.RefreshAllObjectElementsDisplay();
        }
        #endregion

        #region Label substitution
        //-------------------------
        public void SubstituteLabel(int channelInput, int channelOutput, int inNum, int outNum,
            string[] inputNames, string[] outputNames ) {
            // Checks run in order (input, output, frequency number, frequency string), and each
            // works on the result of the one before. For "In #i" with inNum 2 and no name for that
            // input, "#i" and everything after it becomes 3, giving "In 3". If a non-empty name
            // exists, it replaces the whole label.
            if (_labelText != null && _labelText != "") {
                if (_labelText.Contains(INPUT_NUMBER_SUBSTITUTE_STRING)) {
                    // Replacing input number
                    if (inputNames != null && inNum < inputNames.Length && inputNames[inNum] != null && inputNames[inNum] != "") {
                        _labelText = inputNames[inNum];
                    }
                    else {
                        int loc = _labelText.IndexOf(INPUT_NUMBER_SUBSTITUTE_STRING);
                        _labelText = _labelText.Substring(0, loc) + (inNum + 1);
                    }
                }
                // Works on the label left by the input step. If an input name replaced the label,
                // an "#o" survives only if that name contains it.
                if (_labelText.Contains(OUTPUT_NUMBER_SUBSTITUTE_STRING)) {
                    // Replacing output number
                    if (outputNames != null && outNum < outputNames.Length && outputNames[outNum] != null && outputNames[outNum] != "") {
                        _labelText = outputNames[outNum];
                    }
                    else {
                        int loc = _labelText.IndexOf(OUTPUT_NUMBER_SUBSTITUTE_STRING);
                        _labelText = _labelText.Substring(0, loc) + (outNum + 1);
                    }
                }

                // Uses the output number, e.g. "Band #f" with outNum 0 becomes "Band 1".
                if (_labelText.Contains(FREQUENCY_NUMBER_SUBSTITUDE_STRING)) {
                    // Replacing frequency number
                    int loc = _labelText.IndexOf(FREQUENCY_NUMBER_SUBSTITUDE_STRING);
                    _labelText = _labelText.Substring(0, loc) + (outNum + 1);
                }

                // Maps the output index to an entry of the shared frequency table. For a 7-band
                // EQ, outNum 4 gives 2 + 4*3 = 14. For a 15-band EQ it gives 1 + 4*2 = 9. For a
                // 31-band EQ it gives 4. Any other channel type gives 0.
                if(_labelText == FREQUENCY_STRING_SUBSTITUDE_STRING) {
                    // Replacing frequency string
                    int index;
                    if (channelOutput == (int)XasAudioStd.ChannelTypeOut.GRAPHIC_EQ_7) {
                        index = 2 + outNum * 3;
                    }
                    else if (channelOutput == (int)XasAudioStd.ChannelTypeOut.GRAPHIC_EQ_15) {
                        index = 1 + outNum * 2;
                    }
                    else if (channelOutput == (int)XasAudioStd.ChannelTypeOut.GRAPHIC_EQ_31) {
                        index = outNum;
                    }
                    else {
                        index = 0;
                    }
                    _labelText = EvlerioGraph._graphicEQFrequencyString[index];
                }
            }
        }

        #endregion

        #region Property Methods
        //---------------------------
        //---------------------------
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList){
            // If the base fails, the label property is not added and false is passed on.
            if(!base.LoadPropertyAttributes(propertyList)) return false;

            propertyList.AddProperty(EvlerioPropertyType.OBJECT_LABEL, _labelText, false ,null, null);
            return true;
        }

        //-------------------------
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData) {
            EvlerioPropertyType propertyType;

            bool modified = false;
            String tempText = null;
            String errorMsg = null;

            // Properties the base handles return here, and its callback fires without
            // MarkUIModified being called in this method. The label is handled only when the base
            // declines.
            if (base.UpdatePropertyAtributes(propertyData)){
                invokeObjectModifiedCallback();
                return true;
            } else {
                propertyType = propertyData.GetPropertyType();
                switch (propertyType) {
                    case EvlerioPropertyType.OBJECT_LABEL:
                        propertyData.GetPropertyData(ref tempText);
                        // The new text must pass the name check with the minimum name size and
                        // maximum label size. Otherwise a warning is shown, false is returned, and
                        // the label keeps its old value.
                        if (EvlerioUtility.CheckValidName(tempText, EvlerioConstant.X_MIN_NAME_SIZE, EvlerioConstant.X_MAX_LABEL_SIZE, ref errorMsg)) {
                            _labelText = tempText;
                            modified = true;
                        }
                        else {
                            EvlerioWindowsUtility.ShowWarningMessageBox(errorMsg); return modified;
                        }
                        break;
                     default:
                        // Property types this control does not own leave the object unmodified.
                        modified = false;
                        break;
                }
            }

            // The UI is marked modified before the callback so listeners see a control that needs
            // a refresh.
            if (modified) {
                // Values are assigned, now changing appearance
                MarkUIModified();
                invokeObjectModifiedCallback();
            }
            return modified;

        }

        #endregion

    }
}
