/*
 * A template-driven level meter with 16 LED rectangles and text blocks for the value and the range
 * limits. OnApplyTemplate fetches the text blocks and grid while they are unset, re-fetches every
 * LED each time and dims it, and then, if the value text block exists, draws the LEDs, the range
 * labels and the value text. UpdateLED lights each LED whose position i/16 lies below the value's
 * fraction of the min-to-max range. It caches opacities in _ledState so that unchanged LEDs are
 * not rewritten. The range comes from GetUIMaxValue and GetUIMinValue and is accepted only when
 * max exceeds min.
 */
using System;
using System.Runtime;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.Windows.Resources;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Evlerio.ObjectID;
using Evlerio.Network;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel.Controls
{
    /// <summary>
    /// Represents a level meter control.
    /// </summary>
    [TemplatePart(Name = "XPART_LED_10", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_0", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_4", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_5", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_6", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_7", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_8", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_9", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED", Type = typeof(System.Windows.Controls.Grid))]
    [TemplatePart(Name = "XPART_LED_11", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_12", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_13", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_14", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_15", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_1", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_2", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_LED_3", Type = typeof(System.Windows.Shapes.Rectangle))]
    [TemplatePart(Name = "XPART_Label_Max", Type = typeof(System.Windows.Controls.TextBlock))]
    [TemplatePart(Name = "XPART_Label_Min", Type = typeof(System.Windows.Controls.TextBlock))]
    [TemplatePart(Name = "XPART_Meter_Value", Type = typeof(System.Windows.Controls.TextBlock))]
    public class EvlerioMeter : BaseControl
    {
        #region Private Data Member
        //
        // Constant
        //
        private const string XPART_LED = "XPART_LED_";
        private const string XPART_LABEL_MAX = "XPART_Label_Max";
        private const string XPART_LABEL_MIN = "XPART_Label_Min";
        private const string XPART_METER_VALUE = "XPART_Meter_Value";
        private const string XPART_LED_GRID = "XPART_LED_Grid";

        // Opacities for a lit and an unlit LED; UpdateLED compares the cached states against these
        // exact values.
        protected const double LED_ON_VALUE = 1.0;
        protected const double LED_OFF_VALUE = 0.2;

        // Number of LEDs, named XPART_LED_0 through XPART_LED_15, and the divisor for each LED's
        // threshold.
        protected const int MAX_METER_LEVEL = 16;

        //
        // Configuration variables
        //
        protected int _meter_max;
        // Range limits used by UpdateLED; updateMaxMinValue replaces them only with a pair in
        // which max exceeds min.
        protected int _meter_min;

        //
        // Implementation Data members
        //
        protected double[] _ledState = new double[MAX_METER_LEVEL];
        private TextBlock _labelMaxTB;
        private TextBlock _labelMinTB;
        private TextBlock _meterValueTB;

        // Indexed like _ledState, which holds the opacity last written to each LED so that
        // UpdateLED writes only the LEDs that change.
        protected Rectangle[] _leds = new Rectangle[MAX_METER_LEVEL];
        private Grid _ledGrid;
        #endregion

        public EvlerioMeter()
            : base()
        {
        }

        /// <summary>
        /// Initializes the control. Used for network control.
        /// </summary>
        public override void InitializeNetwork(ulong deviceID, uint modType, string moduleName, UInt16 moduleID, UInt16 paramID)
        {
            base.InitializeNetwork(deviceID, modType, moduleName, moduleID, paramID);
        }

        public override void InitializeNetwork(EvlerioDSPParameterID controlData)
        {
            base.InitializeNetwork(controlData);
        }

        public override void OnApplyTemplate()
        {
            // The text blocks and the grid are fetched only while null; SwitchObjectTemplate
            // clears them so the next template supplies new ones.
            if (_labelMaxTB == null)
            {
                _labelMaxTB = GetTemplateChild(XPART_LABEL_MAX) as System.Windows.Controls.TextBlock;
            }

            if (_labelMinTB == null)
            {
                _labelMinTB = GetTemplateChild(XPART_LABEL_MIN) as System.Windows.Controls.TextBlock;
            }

            if (_meterValueTB == null)
            {
                _meterValueTB = GetTemplateChild(XPART_METER_VALUE) as System.Windows.Controls.TextBlock;
            }

            if (_ledGrid == null)
            {
                _ledGrid = GetTemplateChild(XPART_LED_GRID) as System.Windows.Controls.Grid;
            }

            base.OnApplyTemplate();

            string appendNumber;

            // Every LED is re-fetched and its cached state reset to 0.0, which equals neither
            // LED_ON_VALUE nor LED_OFF_VALUE, so the next UpdateLED writes every LED found. A
            // missing LED is logged and left null, and UpdateLED then skips it.
            for (int i = 0; i < MAX_METER_LEVEL; i++)
            {
                appendNumber = XPART_LED + string.Format("{0}", i);
                _leds[i] = GetTemplateChild(appendNumber) as System.Windows.Shapes.Rectangle;

                _ledState[i] = 0.0;

                if (_leds[i] == null)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioMeter->OnApplyTemplate: LED object not found");
                }
                else
                {
                    _leds[i].Opacity = LED_OFF_VALUE;
                }
            }

            // Without the value text block, the found LEDs stay dimmed and no further drawing
            // happens.
            if (_meterValueTB == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioMeter->OnApplyTemplate: Meter Basic Components are missing. Object not usable");
                return;
            }

            // Turns off dropping onto the drag thumb when one is present.
            if (_dragThumb != null) _dragThumb.AllowDrop = false;

            // Draws the LEDs first, then the range labels, then the value text.
            UpdateLED();
            updateMaxMinValue();
            UpdateMeterTextValue();
        }

        public override void SwitchObjectTemplate(string newTemplate)
        {
            // The LED array needs no clearing here because OnApplyTemplate reassigns every entry.
            base.SwitchObjectTemplate(newTemplate);

            _labelMaxTB = null;
            _labelMinTB = null;
            _meterValueTB = null;
            _ledGrid = null;
        }

        public override void RefreshAllObjectElementsDisplay()
        {
            base.RefreshAllObjectElementsDisplay();
            UpdateLED();
            // The LEDs and the value text are redrawn after the base refresh; the range labels are
            // not touched here.
            UpdateMeterTextValue();
        }

        public override void RefreshObject()
        {
            // The font size goes to the value text only once the UI exists and _updatedFontSize is
            // set.
            if (_uiInstantiated == true && _updatedFontSize == true)
            {
                if (_meterValueTB != null)
                {
                    _meterValueTB.FontSize = _compFontSize;
                }
            }

            // The base refresh runs after the value text's font size is updated.
            base.RefreshObject();
        }

        /// <summary>
        /// Updates the textual value of the meter
        /// </summary>
        private void UpdateMeterTextValue()
        {
            if (_meterValueTB != null)
            {
                // The value text is the display string of _objectUIValue with the unit string
                // appended.
                _meterValueTB.Text = convertObjectValueDisplayString(_objectUIValue) + GetUnitString();
            }
        }

        /// <summary>
        /// Updates the LED of the meter control.
        /// </summary>
        protected virtual void UpdateLED()
        {
            if (_ledState == null || _leds == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioMeter->UpdateLED: LED state and LED object is null. Not ready for update");
                return;
            }
            // Fraction of the range the value covers: min 0, max 100 and value 40 give 0.4. LED i
            // has threshold i/16 and is lit when that is below the fraction, so LEDs 0 to 6 light
            // (6/16 = 0.375) and LED 7 onward (0.4375) stay dim. At min all LEDs are dim; at max
            // all 16 are lit. The division is done in doubles, so equal max and min give infinity
            // or NaN instead of an exception.
            double filledRatio = (Convert.ToDouble(_objectUIValue - _meter_min)) / (Convert.ToDouble(_meter_max - _meter_min));

            for (int i = 0; i < MAX_METER_LEVEL; i++)
            {
                double LED_THRESHOLD = Convert.ToDouble(i) / Convert.ToDouble(MAX_METER_LEVEL);
                if (LED_THRESHOLD >= filledRatio)
                {
                    // The opacity and the cache are updated together, and only for LEDs the
                    // template provided.
                    if (_ledState[i] != LED_OFF_VALUE)
                    {
                        if (_leds[i] != null)
                        {
                            _leds[i].Opacity = LED_OFF_VALUE;
                            _ledState[i] = LED_OFF_VALUE;
                        }
                    }
                }
                else
                {
                    if (_ledState[i] != LED_ON_VALUE)
                    {
                        if (_leds[i] != null)
                        {
                            _leds[i].Opacity = LED_ON_VALUE;
                            _ledState[i] = LED_ON_VALUE;
                        }
                    }
                }
            }
        }

        protected override void updateMaxMinValue()
        {
            int max = GetUIMaxValue();
            int min = GetUIMinValue();

            // A range where max does not exceed min is rejected, and the earlier limits and label
            // texts are kept.
            if (max <= min)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("EvlerioMeter->updateMaxMinValue: Invalid Max/Min value {0}/{1}", max, min));
                return;
            }

            if (max != _meter_max || min != _meter_min)
            {
                _meter_max = max;
                _meter_min = min;
            }

            // Labels are written on every call, so a new template's labels get the limits too.
            if (_labelMaxTB != null && _labelMinTB != null)
            {
                // Both labels must exist. Their text comes from GetUIMaxString and GetUIMinString,
                // not from the integer limits stored above.
                _labelMaxTB.Text = GetUIMaxString() + GetUnitString();
                _labelMinTB.Text = GetUIMinString() + GetUnitString();
            }
        }

        /// <summary>
        /// Fill in the property extension list and Load property from the list
        /// </summary>
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (base.LoadPropertyAttributes(propertyList) == false)
            {
                return false;
            }

            // The remote control property stays in the list for this control but is made
            // read-only.
            propertyList.SetPropertyReadOnly(EvlerioPropertyType.ID_TYPE_CONTROLWORKREMOTE);

            return true;
        }
    }
}
