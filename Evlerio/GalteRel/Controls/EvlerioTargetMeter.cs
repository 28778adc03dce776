/*
 * Adds a target value to the base meter. The LED at the target's position is painted yellow, and a
 * text part shows the target with its units. The target is cloned, loaded from and saved to the
 * TARGET attribute, and offered as an editable property limited to the UI's minimum and maximum.
 * The marker position comes from the base meter's _meter_min, _meter_max and _leds.
 */
using System;
using System.IO;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Media;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioDevices;
using System.Windows.Controls;

namespace Evlerio.GalteRel.Controls
{
    public class EvlerioTargetMeter : EvlerioMeter
    {
        private const string TARGET_LED_COLOR = "Yellow";

        private const string NORMAL_LED_COLOR = "#FF00A0DC";

        /// <summary>
        /// Static, so one brush is created once and shared by every target meter.
        /// </summary>
        private static SolidColorBrush _targetColor = new BrushConverter().ConvertFromString(TARGET_LED_COLOR) as SolidColorBrush;

        private const string CONTROL_TARGET = "TARGET";

        private const string XPART_TARGET_VALUE = "XPART_Target_Value";

        private int _targetValue;
        private TextBlock _targetValueTB;

        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioTargetMeter->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);

            // Copies into the passed object, so obj must be a EvlerioTargetMeter or the cast
            // throws.
            EvlerioTargetMeter objMeter = (EvlerioTargetMeter)obj;
            objMeter._targetValue = _targetValue;
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);

            String data = nav.GetAttribute(CONTROL_TARGET, String.Empty);
            if (data != null && data != "")
            {
                // Convert.ToInt32 throws on text that is not an integer.
                _targetValue = Convert.ToInt32(data);
            }
        }

        public override void UpdateXMLAttributes(FileStream fs)
        {
            String tempString = null;
            base.UpdateXMLAttributes(fs);

            // A target of 0 is not written, so on reload it looks the same as no attribute.
            if (_targetValue != 0)
                tempString += String.Format(" {0}=\"{1}\"",
                        CONTROL_TARGET, _targetValue);

            EvlerioUtility.FileAddText(fs, tempString);
        }

        
        public override void OnApplyTemplate()
        {
            if (_targetValueTB == null)
            {
                _targetValueTB = GetTemplateChild(XPART_TARGET_VALUE) as TextBlock;
            }

            base.OnApplyTemplate();
            // Scales the target across 16 LEDs. For example, with min -60, max 0 and target -12:
            // 48/60 = 0.8, 0.8 × 16 = 12.8, which truncates to LED 12. A target at max gives 16
            // and is clamped to 15; a target below min is clamped to 0.
            Double fPercent = Convert.ToDouble(_targetValue - _meter_min) / Convert.ToDouble(_meter_max - _meter_min);
            int tLed = Convert.ToInt32(Math.Truncate(fPercent * 16));
            if (tLed < 0)
                tLed = 0;
            if (tLed >= 16)
                tLed = 15;

            // The index can reach 15, so this relies on the base meter's LED array holding at
            // least 16 entries.
            if (_leds != null && _leds[tLed] != null)
                _leds[tLed].Fill = _targetColor;

            if (_targetValueTB != null)
            {
                _targetValueTB.Text = convertObjectValueDisplayString(_targetValue) + GetUnitString();
            }
        }

        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);

            _targetValueTB = null;
        }
        public override void RefreshObject()
        {
            // The font size is applied only once the UI exists and the base has flagged a font
            // change.
            if (_uiInstantiated && _updatedFontSize && _targetValueTB != null)
            {
                _targetValueTB.FontSize = _compFontSize;
            }
            base.RefreshObject();
        }

        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (!base.LoadPropertyAttributes(propertyList))
                return false;

            // The third argument is the read-only flag; passing false lists the target as
            // editable.
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_TARGET_VALUE,
                         (convertObjectValueDisplayString(_targetValue) + GetUnitString()),
                         false, null, null);

            return true;
        }

        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            EvlerioPropertyType propType;
            bool result = false;

            String tempString = null;
            int tempValue = 0;

            // The base handles its own property types first; the target is looked at only when the
            // base did not take the property.
            if (base.UpdatePropertyAtributes(propertyData))
            {
                invokeObjectModifiedCallback();
                return true;
            }

            propType = propertyData.GetPropertyType();
            switch (propType)
            {
                case EvlerioPropertyType.OBJECT_TARGET_VALUE:
                    propertyData.GetPropertyData(ref tempString);
                    // Text that does not convert, or that falls outside the UI range (for example
                    // 10 when the maximum is 0), leaves the target unchanged and returns false.
                    if (convertStringToDisplayValue(tempString, ref tempValue)
                        && tempValue <= GetUIMaxValue()
                        && tempValue >= GetUIMinValue())
                    {
                        _targetValue = tempValue;
                        result = true;
                    }
                    break;

                default:
                    result = false;
                    break;
            }
            if (result)
            {
                MarkUIModified();
                invokeObjectModifiedCallback();
            }
            return result;
        }


    }
}
