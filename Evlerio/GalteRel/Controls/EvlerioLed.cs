/*
 * A WPF control that shows an LED rectangle, dimmed to opacity 0.2 or lit to 1.0 by comparing the
 * control's UI value with a threshold. Reverse mode flips that comparison. The threshold, color
 * and reverse setting are read from XML attributes and written back, edited through the property
 * list, and copied on clone. They are also emitted as a script object and HTML markup for a web
 * page. OnApplyTemplate looks up the template parts and applies the color, lit state and threshold
 * label. SwitchObjectTemplate drops the cached parts so the next template application finds the
 * new ones.
 */
using System;
using System.IO;
using System.Xml.XPath; 
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Controls {
    public class EvlerioLed : BaseControl
    {
        private TextBlock       _labelThresholdTB = null; 
        private Rectangle       _led = null; 
        /// <summary>
        /// Cached lit state, so UpdateLED only writes Opacity when the computed state differs.
        /// OnApplyTemplate resets it to false together with the dim opacity, keeping the two in
        /// step.
        /// </summary>
        private bool            _ledState;

        private const string EVLERIO_TEMPLATE            = "ControlLedTemplate";

        private const string CONTROL_THRESHOLD          = "THRESHOLD"; 
        private const string CONTROL_LED_COLOR          = "LED_COLOR"; 
        private const string CONTROL_REVERSE_STATE      = "REVERSE"; 
         
        private const string XPART_LED                  = "XPART_LED"; 
        private const string XPART_LABEL_THRESHOLD      = "XPART_Label_Threshold";
        private const double  LED_ON_VALUE              = 1.0; 
        private const double LED_OFF_VALUE              = 0.2;
        //  Default Dimensions 
        private const int DEFAULT_COMPONENT_WIDTH           = 60;
        private const int DEFAULT_COMPONENT_HEIGHT          = 20;
        /// <summary>
        /// ARGB hex color used whenever _objLedColor is null or empty.
        /// </summary>
        private const string NORMAL_LED_COLOR               = "#FF00A0DC";

        /// <summary>
        /// Compared directly with _objectUIValue. A value of 0 is not written to XML, and a missing
        /// attribute on load leaves the field as it was.
        /// </summary>
        private int             _objThreshold; 
        private string          _objLedColor; 
        private bool            _reverse; 

       public EvlerioLed()
       {
            // The template is found by resource key at construction; FindResource throws if the
            // key cannot be resolved.
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate; 
       }

       // evlerio object 
       public override void InitializeNetwork(UInt64 deviceID, UInt32 modType, string moduleName,
            UInt16 moduleID, UInt16 paramID)
       {
            // The LED object type is assigned before the base call, so it is already in place
            // while base initialization runs.
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_LED;
            base.InitializeNetwork(deviceID, modType, moduleName, moduleID, paramID);
       }

       public override void InitializeNetwork(EvlerioDSPParameterID controlData)
       {
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_LED;
            base.InitializeNetwork(controlData);
       }

        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioLed->EvlerioObjectClone: Null object passed in");
                return; 
            }

            // The base copies the shared fields first, then the LED-specific ones follow.
            base.EvlerioObjectClone(obj);

            EvlerioLed led = (EvlerioLed)obj;

            // Copies the LED fields into the passed object, the reverse of what the name suggests;
            // the cast throws if obj is not a EvlerioLed.
            led._objThreshold    = _objThreshold;
            led._objLedColor     = _objLedColor; 
            led._reverse         = _reverse;
        }

        public override void LoadXMLAttribute(XPathNavigator nav) {
            base.LoadXMLAttribute(nav); 

            // XPathNavigator.GetAttribute returns an empty string for a missing attribute, which
            // UpdateLedColor then replaces with NORMAL_LED_COLOR.
            _objLedColor = nav.GetAttribute(CONTROL_LED_COLOR,string.Empty); 

            string strTemp = nav.GetAttribute(CONTROL_THRESHOLD,string.Empty); 
            if (strTemp != null && strTemp != "") {
                // Convert.ToInt32 throws on non-numeric text.
                _objThreshold = Convert.ToInt32(strTemp); 
            }

            strTemp = nav.GetAttribute(CONTROL_REVERSE_STATE, string.Empty);

            // Only the exact text "TRUE", the form UpdateXMLAttributes writes, turns reverse on;
            // "true" or a missing attribute gives false.
            if (strTemp != null && strTemp == "TRUE")
            {
                _reverse = true;
            }
            else
            {
                _reverse = false;
            }

        }

        /// <summary>
        /// Appends the LED attributes after the base ones. Defaults are omitted: threshold 0, an
        /// empty color and reverse false. Loading the file back yields an empty color and false
        /// again.
        /// </summary>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string strAtt = null;

            //--- General information ---//
            base.UpdateXMLAttributes(fs);

            if (_objThreshold != 0) {
                strAtt += " " + CONTROL_THRESHOLD + "=\"" + _objThreshold + "\"";
            }

            if (_objLedColor != null && _objLedColor != "") {
                strAtt += " " + CONTROL_LED_COLOR + "=\"" + _objLedColor + "\"";
            }

            if (_reverse) {
                strAtt += " " + CONTROL_REVERSE_STATE + "=\"" + "TRUE" + "\"";
            }

            EvlerioUtility.FileAddText(fs, strAtt);
        }

      /// <summary>
      /// Writes a script entry of the form "G_objectList[n] = { base fields, reverse:…,
      /// threshold:…, ledColor:"…" };". ctlIndex is post-incremented, so with ctlIndex 3 the entry
      /// is index 3 and the next control gets 4. The HTML markup follows.
      /// </summary>
      public override Boolean GenerateNeutrinoWebFiles(System.IO.FileStream confFS, System.IO.FileStream webFS, System.IO.FileStream jsFs,
                                                         ref System.Collections.Hashtable ctlHash,
                                                         ref int pageIndex, ref int ctlIndex)
        {
            string  strTemp;

            strTemp = "G_objectList[{0}] =\n";
            strTemp = string.Format(strTemp, ctlIndex++);
            EvlerioUtility.FileAddText(jsFs, strTemp);

            EvlerioUtility.FileAddText(jsFs, "{\n");

            if (!base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex))
            {
                return false;
            }

            EvlerioUtility.FileAddText(jsFs, ",\n");

            // For example, reverse true, threshold 50 and color "#FF00A0DC" produce reverse:true,
            // threshold:50, ledColor:"#FF00A0DC"; a null color formats as ledColor:"".
            strTemp = string.Format("reverse:{0}, threshold:{1}, ledColor:\"{2}\"\n",
                                        _reverse ? "true" : "false",
                                        _objThreshold, _objLedColor);

            EvlerioUtility.FileAddText(jsFs, strTemp);

            EvlerioUtility.FileAddText(jsFs, "\n};\n");

            // Every element id is built from _componentID, giving X_{id}_Obj, _OnMask, _OffMask,
            // _ValueHolder, _Value and _Off. The text input becomes readonly when _nonControllable
            // is set, and the input line also closes the value holder div.
            EvlerioUtility.FileAddText(webFS, "   <!-- Led -->\n");
            strTemp = "   <div class=\"XLedObject\" id=\"X_{0}_Obj\" >\n";
            strTemp = string.Format(strTemp, _componentID);
            EvlerioUtility.FileAddText(webFS, strTemp);

            strTemp = "   <div class=\"XLedOnMask\" id=\"X_{0}_OnMask\"></div>\n";
            strTemp = string.Format(strTemp, _componentID);
            EvlerioUtility.FileAddText(webFS, strTemp);

            strTemp = "   <div class=\"XLedOffMask\" id=\"X_{0}_OffMask\"></div>\n";
            strTemp = string.Format(strTemp, _componentID);
            EvlerioUtility.FileAddText(webFS, strTemp);

            strTemp = "   <div class=\"XLedValueHolder\" id=\"X_{0}_ValueHolder\">\n";
            strTemp = string.Format(strTemp, _componentID);
            EvlerioUtility.FileAddText(webFS, strTemp);

            strTemp = "   <input class=\"XLedValue\" id=\"X_{0}_Value\" type=\"text\" {1}></div>\n";
            strTemp = string.Format(strTemp, _componentID, _nonControllable?"readonly" : "");
            EvlerioUtility.FileAddText(webFS, strTemp);

            strTemp = "   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n";
            strTemp = string.Format(strTemp, _componentID);
            EvlerioUtility.FileAddText(webFS, strTemp);
            return true; 
        }
        

        public override void OnApplyTemplate()
        {
            // Minimum size is set before the base template handling runs.
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH; 
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT; 

            if (_labelThresholdTB == null)
            {
                _labelThresholdTB = GetTemplateChild(XPART_LABEL_THRESHOLD) as TextBlock;
            }

            if (_led == null) {
                _led = GetTemplateChild(XPART_LED) as Rectangle;
            }


            base.OnApplyTemplate();

            // The LED starts dim with _ledState false; the UpdateLED call below then lights it if
            // the current value meets the threshold.
            if (_led == null) {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioLed->OnApplyTemplate: LED object not found");
            } else {
                _led.Opacity = LED_OFF_VALUE; 
            }            

            _ledState = false;

            if (_dragThumb != null)
            {
                _dragThumb.AllowDrop = false;
            }

            // Update Parameter Display Information
            UpdateLedColor();
            UpdateLED();
            UpdateLedThresholdValue();
        }

        /// <summary>
        /// Clearing the cached parts makes the next OnApplyTemplate fetch them from the new
        /// template instead of keeping the old elements.
        /// </summary>
        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);

            _labelThresholdTB = null;
            _led = null;
        }

        public override void RefreshAllObjectElementsDisplay()
        {
            base.RefreshAllObjectElementsDisplay();
            UpdateLED(); 
        }

        private void UpdateLED()
        {
            if (_led == null) {
                return;
            }

            // Both modes include equality. With threshold 50, a value of 50 lights the LED in
            // either mode; a value of 60 lights it normally but leaves it dim in reverse.
            bool led_state = (_reverse) ? (_objectUIValue <= _objThreshold) : (_objectUIValue >= _objThreshold);

            if (led_state != _ledState) {
                _led.Opacity = (led_state) ? LED_ON_VALUE : LED_OFF_VALUE; 
                _ledState = led_state; 
            }

        }

        private void UpdateLedThresholdValue()
        {
            // The threshold goes through the same display conversion as the control value, with
            // the unit appended.
            String strDisp = convertObjectValueDisplayString(_objThreshold);
            if (_labelThresholdTB != null)
            {
                _labelThresholdTB.Text = strDisp + GetUnitString();
            }
        }

        private void UpdateLedColor()
        {
            if (_led != null)
            {
                SolidColorBrush ledBrush;

                string colorStr = _objLedColor;

                if (colorStr == null || colorStr == "")
                {
                    colorStr = NORMAL_LED_COLOR;
                }

                // BrushConverter throws on a color string it cannot parse, and the cast expects a
                // solid-color brush.
                ledBrush = (SolidColorBrush)(new BrushConverter().ConvertFromString(colorStr)); 
                _led.Fill = ledBrush; 
            }
        }

        /// <summary>
        /// Adds the LED's own properties and clears min, max, value and step from the list, so
        /// those are not shown for this control.
        /// </summary>
        public override Boolean LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (!base.LoadPropertyAttributes(propertyList))
            {
                return false;
            }

            propertyList.AddProperty(EvlerioPropertyType.OBJECT_VALUE_THRESHOLD, convertObjectValueDisplayString(_objThreshold) + GetUnitString());
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_LED_COLOR, _objLedColor);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_REVERSE_STATUS, _reverse);

            propertyList.ClearProperty(EvlerioPropertyType.OBJECT_VALUE_MIN);
            propertyList.ClearProperty(EvlerioPropertyType.OBJECT_VALUE_MAX);
            propertyList.ClearProperty(EvlerioPropertyType.OBJECT_VALUE_VALUE);
            propertyList.ClearProperty(EvlerioPropertyType.OBJECT_VALUE_STEP);

            return true; 
        }

        public override Boolean UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            EvlerioPropertyType propertyType;
            Boolean dataUpdated = false;
            String strData = null;
            int nValue = 0;

            // Properties the base handles only fire the modified callback here; MarkUIModified is
            // reached only for the LED properties below.
            if (base.UpdatePropertyAtributes(propertyData))
            {
                base.invokeObjectModifiedCallback();
                return true;
            }

            propertyType = propertyData.GetPropertyType();

            switch(propertyType)
            {
            case EvlerioPropertyType.OBJECT_VALUE_THRESHOLD:
                propertyData.GetPropertyData(ref strData);

                // A threshold is accepted only if it parses and lies within the UI range,
                // inclusive. With a range of 0 to 100, "150" is rejected and nothing changes.
                if (convertStringToDisplayValue(strData, ref nValue))
                {
                    if (nValue <= GetUIMaxValue() && nValue >= GetUIMinValue())
                    {
                        _objThreshold = nValue;
                        UpdateLedThresholdValue();
                        dataUpdated = true;
                    }
                }

                break;

            case EvlerioPropertyType.OBJECT_LED_COLOR:
                {
                    // The color is written straight into the field through the ref argument, then
                    // the brush is rebuilt.
                    propertyData.GetPropertyData(ref _objLedColor);
                    UpdateLedColor();
                    dataUpdated = true;
                }
                break;

            case EvlerioPropertyType.OBJECT_REVERSE_STATUS:
                {
                    // Only the flag is stored here; the lit state is recomputed the next time
                    // UpdateLED runs, for example from RefreshAllObjectElementsDisplay.
                    propertyData.GetPropertyData(ref _reverse);                  
                    dataUpdated = true;
                }
                break;
            default:
                dataUpdated = false;
                break;
            }

            if (dataUpdated) {
                MarkUIModified();
                base.invokeObjectModifiedCallback();
            }

            return dataUpdated;
        }
    }
}
