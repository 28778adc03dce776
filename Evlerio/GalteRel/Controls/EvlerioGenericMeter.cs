using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.XPath;
using System.IO;
using Evlerio.Utilities;
using Evlerio.EvlerioDevices;
using Evlerio.ObjectID;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Containers;

using System.Timers;


namespace Evlerio.GalteRel.Controls
{
    /// <summary>
    /// Follow steps 1a or 1b and  2 to use this custom control in a XAML file.
    ///
    /// Step 1a) Using this custom control in a XAML file that exists in the current project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:Evlerio.GalteRel.Controls"
    ///
    ///
    /// Step 1b) Using this custom control in a XAML file that exists in a different project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:Evlerio.GalteRel.Controls;assembly=Evlerio.GalteRel.Controls"
    ///
    /// You will also need to add a project reference from the project where the XAML file lives
    /// to this project and Rebuild to avoid compilation errors:
    ///
    ///     Right click on the target project in the Solution Explorer and
    ///     "Add Reference"->"Projects"->[Browse to and select this project]
    ///
    ///
    /// Step 2)
    /// Go ahead and use your control in the XAML file.
    ///
    ///     <MyNamespace:EvlerioGenericMeter/>
    ///
    /// </summary>
    /// 

    /// <summary>
    /// A bar meter of MAX_METER_LEVEL LEDs driven from _objectUIValue, with a red peak LED held for
    /// PEAK_HOLD_INTERVAL ms when the template supplies a peak line part. It serves both vertical
    /// and horizontal meter types, so the template is picked per instance instead of being fixed by
    /// a style resource.
    /// </summary>
    public class EvlerioGenericMeter : BaseControl
    {

        private const string XPART_LED = "XPART_LED_";
        private const string XPART_LABEL_MAX = "XPART_Label_Max";
        private const string XPART_LABEL_MIN = "XPART_Label_Min";
        private const string XPART_METER_VALUE = "XPART_Meter_Value";
        private const string XPART_LED_GRID = "XPART_LED_Grid";
        private const string XPART_PEAK_LINE = "XPART_PeakLine";
        private const int DEFAULT_COMPONENT_WIDTH = 20;
        private const int DEFAULT_COMPONENT_HEIGHT = 20;

        private const double LED_ON_VALUE = 1.0;
        private const double LED_OFF_VALUE = 0.2;
        private const int MAX_METER_LEVEL = 16;
        /// <summary>
        /// Timer interval in milliseconds; each elapse moves the held peak down to the highest
        /// level seen since the previous elapse.
        /// </summary>
        private const int PEAK_HOLD_INTERVAL = 2000; // 2 second
        
        /// <summary>
        /// Both start at 0, so until updateMaxMinValue stores a valid range the normalising
        /// division in UpdateLED divides by zero and yields infinity or NaN.
        /// </summary>
        protected int _meter_max = 0;
        protected int _meter_min = 0;

        private const string NORMAL_LED_COLOR = "#FF00A0DC";
        private const string PEAK_LED_COLOR = "Red";
        /// <summary>
        /// The names are crossed: _onColor holds the peak red and _offColor holds the normal blue.
        /// On and off brightness is set through Opacity, not through these brushes.
        /// </summary>
        private static SolidColorBrush _onColor = new BrushConverter().ConvertFromString(PEAK_LED_COLOR) as SolidColorBrush;
        private static SolidColorBrush _offColor = new BrushConverter().ConvertFromString(NORMAL_LED_COLOR) as SolidColorBrush;
        
        /// <summary>
        /// Holds the last opacity written to each LED, so UpdateLED only touches a Rectangle when
        /// its state really changes.
        /// </summary>
        protected double[] _ledState = new double[MAX_METER_LEVEL];
        protected Rectangle[] _leds = new Rectangle[MAX_METER_LEVEL];
        
        private TextBlock _labelMaxTB = null;
        private TextBlock _labelMinTB = null;
        private TextBlock _meterValueTB = null;
        private Grid _ledGrid = null;
        private System.Windows.Shapes.Path _peakLine = null;
        /// <summary>
        /// Index of the LED drawn as the peak; -1 means no peak is shown.
        /// </summary>
        private int _peakLED = -1;
        /// <summary>
        /// The LED currently painted red, kept so it can be restored to the normal colour when the
        /// peak moves.
        /// </summary>
        private int _lastPeakLED = -1;
        /// <summary>
        /// Highest level seen since the last timer elapse; it becomes the held peak when the timer
        /// fires.
        /// </summary>
        private int _nextPeakLED = -1;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so its handler has to
        /// marshal LED changes to the UI thread.
        /// </summary>
        private Timer _peakTimer = new System.Timers.Timer(PEAK_HOLD_INTERVAL);


        /// <summary> Constructor </summary>
        public EvlerioGenericMeter()
        {
        }

        /// <summary>
        /// Initialize the object. This function will be called after the component object
        /// is created. This function should always be called before other operations
        /// are run on the object.
        /// Note that for meter objects, there are special controls in that we need to have
        /// both horizontal and vertical meter controls. As a result, we cannot set the resource.
        /// Please see the switchObjectTemplate
        /// </summary>
        /// <param name="container">Container of the object</param>
        /// <param name="idChecker">Object unique ID checker</param>
        /// <param name="nameChecker">Object unique name checker</param>
        /// <param name="linkChecker">Object unique link checker</param>
        /// <returns>true - Initialize success, false - Initialize fail</returns>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            // The base sets up IDs, the component definition and the template name that the
            // template lookup below depends on.
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }

            // Initialize all the object
            _supportedControlType = new uint[4] { (uint)EvlerioObjectType.OBJECT_CONTROL_VERTICAL_METER, (uint)EvlerioObjectType.OBJECT_CONTROL_HORIZONTAL_METER, (uint)EvlerioObjectType.OBJECT_CONTROL_VERTICAL_PEAK_METER, (uint)EvlerioObjectType.OBJECT_CONTROL_HORIZONTAL_PEAK_METER };

            // Proper styling setup to make sure the control colour matches
            if (_controlTemplate == null || _controlTemplate == "")
            {
                // A template named by the object's own definition wins; otherwise the definition
                // for the first supported type, vertical meter, supplies the default.
                if (_compDef != null && _compDef is ControlDefinition)
                {
                    _controlTemplate = ((ControlDefinition)_compDef).GetTemplate();
                }
                else
                {
                    ControlDefinition controlDefinition = (ControlDefinition)ComponentLibraryManager.GetComponentDefinition(_supportedControlType[0]);
                    if (controlDefinition != null)
                    {
                        _controlTemplate = controlDefinition.GetTemplate();
                    }
                    else
                    {
                        _controlTemplate = null;
                    }
                }
            }
            // FindResource throws if the key is missing, so only a non-empty name reaches it.
            if (_controlTemplate != null && _controlTemplate != "")
            {
                // Set the default template
                this.Template = this.FindResource(_controlTemplate) as ControlTemplate;
            }

            // Start the peak hold timer
            _peakTimer.Elapsed += new System.Timers.ElapsedEventHandler(PeakTimer_Elapsed);
            // OnApplyTemplate subscribes this same handler again when a peak line exists, after
            // removing this subscription, so the handler runs once per elapse.
            _peakTimer.Start();

            return true;
        }

        /// <summary>
        /// Writes the meter's JavaScript object entry into jsFs, wrapped around what the base
        /// emits, and then the matching HTML block into webFS. Element ids are built from
        /// _componentID, and the same id pattern is used for both orientations.
        /// </summary>
        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            // JS file generation
            string itemStr = string.Format("G_objectList[{0}] =\n", ctlIndex++);
            EvlerioUtility.FileAddText(jsFs, itemStr);
            EvlerioUtility.FileAddText(jsFs, "{\n");
                // On failure the brace opened above is left unclosed and no HTML is written for
                // this control.
                if (!base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex))
                {
                    return false;
                }
            EvlerioUtility.FileAddText(jsFs, "\n};\n"); 
            // Any other object type writes no HTML but still returns true.
            switch(_evlerioObjectType)
            {
                case EvlerioObjectType.OBJECT_CONTROL_HORIZONTAL_METER:
                case EvlerioObjectType.OBJECT_CONTROL_HORIZONTAL_PEAK_METER:
                    {
                        EvlerioUtility.FileAddText(webFS, "   <!-- Horizontal Meter -->\n");
                        itemStr = string.Format("   <div class=\"XHorizontalMeterObject\" id=\"X_{0}_Obj\" >\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <div class=\"XHorizontalMeterScale\" id=\"X_{0}_Scale\"></div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <div class=\"XHorizontalMeterMask\" id=\"X_{0}_Mask\"></div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <div class=\"XHorizontalMeterOffMask\" id=\"X_{0}_OffMask\"></div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <div class=\"XHorizontalMeterPeak\" id=\"X_{0}_Peak\"></div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        // The value holder div opened here is closed at the end of the input line
                        // that follows.
                        itemStr = string.Format("   <div class=\"XHorizontalMeterValueHolder\" id=\"X_{0}_ValueHolder\">\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <input class=\"XHorizontalMeterValue\" id=\"X_{0}_Value\" type=\"text\" readonly></div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        // The trailing closing div ends the outer object div opened first.
                        itemStr = string.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);
                    }
                    break;

                case EvlerioObjectType.OBJECT_CONTROL_VERTICAL_METER:
                case EvlerioObjectType.OBJECT_CONTROL_VERTICAL_PEAK_METER:
                    {
                        EvlerioUtility.FileAddText(webFS, "   <!-- Vertical Meter -->\n");
                        itemStr = string.Format("   <div class=\"XVerticalMeterObject\" id=\"X_{0}_Obj\" >\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <div class=\"XVerticalMeterScale\" id=\"X_{0}_Scale\"></div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <div class=\"XVerticalMeterMask\" id=\"X_{0}_Mask\"></div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <div class=\"XVerticalMeterOffMask\" id=\"X_{0}_OffMask\"></div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <div class=\"XVerticalMeterPeak\" id=\"X_{0}_Peak\"></div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <div class=\"XVerticalMeterValueHolder\" id=\"X_{0}_ValueHolder\">\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <input class=\"XVerticalMeterValue\" id=\"X_{0}_Value\" type=\"text\" readonly></div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);

                        itemStr = string.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
                        EvlerioUtility.FileAddText(webFS, itemStr);
                    }
                    break;

            }
            
            return true;
        }

        /// <summary> Function that will be called after the object is initialized and before UI creation </summary>
        public override void OnApplyTemplate()
        {

            // Initialize the common object parameters
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            // WPF calls this again each time Template is replaced, for example after
            // SwitchObjectTemplate, so every part lookup below must tolerate re-entry.
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            // Get the part object from the raw template
            if (this._labelMaxTB == null)
                this._labelMaxTB = this.GetTemplateChild(XPART_LABEL_MAX) as TextBlock;

            // A part is looked up only if the field is null; SwitchObjectTemplate clears these
            // fields so a new template gets fresh lookups.
            if (this._labelMinTB == null)
                this._labelMinTB = this.GetTemplateChild(XPART_LABEL_MIN) as TextBlock;

            if (this._meterValueTB == null)
                this._meterValueTB = this.GetTemplateChild(XPART_METER_VALUE) as TextBlock;

            if (this._ledGrid == null)
                this._ledGrid = this.GetTemplateChild(XPART_LED_GRID) as Grid;

            if (this._peakLine == null)
                this._peakLine = this.GetTemplateChild(XPART_PEAK_LINE) as System.Windows.Shapes.Path;

            // The base runs after the meter parts are fetched and before the LEDs are scanned,
            // keeping its own setup ahead of the reading updates at the end.
            base.OnApplyTemplate();

            // Display the background accordingly
            // In the case of the meter, since the default template is in background
            // we do not need to fix it
            for (int i = 0; i < MAX_METER_LEVEL; i++)
            {
                // LED parts are named XPART_LED_0 upward, e.g. XPART_LED_15 for the last of 16.
                // Index 0 is the lowest level.
                string label = XPART_LED + string.Format("{0}",i);
                _leds[i] = this.GetTemplateChild(label) as Rectangle;

                // Reset our display
                _ledState[i] = 0.0;
                // A missing LED leaves a null slot; UpdateLED and UpdatePeakLED skip null slots
                // when they check them.
                if (_leds[i] == null)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioMeter->OnApplyTemplate: LED object not found");
                    continue;
                }
                _leds[i].Opacity = LED_OFF_VALUE;
            }

            // Check for existance of the meter original components and do not proceed if we cannot find them
            if (this._meterValueTB == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioMeter->OnApplyTemplate: Meter Basic Components are missing. Object not usable");
                // Without the value text the meter is treated as unusable: the timer is left
                // alone, dragging stays allowed and no reading is applied.
                return;
            }
            
            // Check for PEAK_LINE, the most recently added object. If it does not exist, we just stop the timer
            if (this._peakLine != null)
            {
                // Any earlier subscription is removed first, so only one remains.
                _peakTimer.Elapsed -= new System.Timers.ElapsedEventHandler(PeakTimer_Elapsed);
                _peakTimer.Elapsed += new System.Timers.ElapsedEventHandler(PeakTimer_Elapsed);
                _peakTimer.Start();
            }
            else
            {
                // This removes one subscription per call, since delegates to the same instance
                // method compare equal. The timer itself keeps running.
                _peakTimer.Elapsed -= new System.Timers.ElapsedEventHandler(PeakTimer_Elapsed);
            }

            // Additional removal of the thumb drag handler for the metering to improve user experience
            if (_dragThumb != null)
            {
                // Meters only display values, so the drag thumb stops accepting drops.
                _dragThumb.AllowDrop = false;
            }

            // Finally, let's update all the readings 
            this.UpdateLED();
            // The LEDs are drawn before the range is refreshed, so this first pass uses the
            // previous _meter_min and _meter_max.
            this.updateMaxMinValue();
            this.UpdateMeterTextValue();
        }

        /// <summary>
        /// We need to implement our own version of Meter switching since it is possible that
        /// the user wants to flip it betwee horizontal and vertical. This will load in a new set
        /// of template and we need to handle it ourselves.
        /// </summary>
        /// <param name="newTemplate"></param>
        public override void SwitchObjectTemplate(string newTemplate)
        {
            // Re-applying the current template name is skipped, since it would only rebuild the
            // same parts.
            if (newTemplate != _controlTemplate)
            {
                base.SwitchObjectTemplate(newTemplate);

                // Cached parts belong to the old template; clearing them makes OnApplyTemplate
                // fetch the ones from the new template.
                _labelMaxTB = null;
                _labelMinTB = null;
                _meterValueTB = null;
                _ledGrid = null;
                _peakLine = null;
                _controlTemplate = newTemplate;

                // Setting Template makes WPF apply the new template, which runs OnApplyTemplate
                // again.
                this.Template = this.FindResource(newTemplate) as ControlTemplate;
            }
        }

        /// <summary> Refresh the UI when the project is loaded again </summary>
        public override void RefreshAllObjectElementsDisplay()
        {
            base.RefreshAllObjectElementsDisplay();

            // Update the display
            UpdateLED();
            UpdateMeterTextValue();
        }

        /// <summary> Refresh that object after the network updated all the values </summary>
        public override void RefreshObject()
        {
            // Update the overall size
            if (_uiInstantiated)
            {
                // Update our font size
                if (_updatedFontSize)
                {
                    // The value text is the only text part that follows the component font size;
                    // the max and min labels keep the template's size.
                    if (_meterValueTB != null)
                        _meterValueTB.FontSize = _compFontSize;
                }
            }


            base.RefreshObject();
        }

        // PRIVATE FUNCTION

        /// <summary> Display the meter value in text. This can be displayed or hide by the user </summary>
        private void UpdateMeterTextValue()
        {
            if (_meterValueTB != null)
            {
                // Shows the current UI value with its unit, e.g. "-12" followed by the unit
                // string.
                _meterValueTB.Text = convertObjectValueDisplayString(_objectUIValue) + GetUnitString();
            }
        }

        /// <summary>
        /// For the metering object itself. For now there is no difference to switch or to
        /// get the value in the network.
        /// </summary>
        protected virtual void UpdateLED()
        {
            if (_ledState == null || _leds == null)
            {
                EvlerioLogger.Log(1, "EvlerioMeter->UpdateLED: LED state and LED object is null. Not ready for update");
                return;
            }
            
            // Get the fraction of where we are
            double _normalized = (double)(_objectUIValue - _meter_min) / (double)(_meter_max - _meter_min);

            // Go through each led and find where it stops
            for (int i = 0; i < MAX_METER_LEVEL; i++)
            {
                // Get the normalized value of this LED level
                double _ledNormalized = (double)(i) / (double)(MAX_METER_LEVEL);

                // Compare
                if (_ledNormalized >= _normalized)
                {
                    // Check for changes
                    if (_ledState[i] != LED_OFF_VALUE && _leds[i] != null)
                    {
                        _leds[i].Opacity = LED_OFF_VALUE;
                        _ledState[i] = LED_OFF_VALUE;
                    }
                }
                else
                {
                    // Check for changes
                    if (_ledState[i] != LED_ON_VALUE && _leds[i] != null)
                    {
                        _leds[i].Opacity = LED_ON_VALUE;
                        _ledState[i] = LED_ON_VALUE;
                    }
                }
            }
            
            // If peak line exists, it means we need to switch to peak mode
            if (this._peakLine != null)
            {
                // Free form search for the lowest state that is ON
                Int32 index = MAX_METER_LEVEL - 1;
                // Scans from the top for the highest lit LED; index ends at -1 when none is lit.
                for (; index >= 0; index--)
                {
                    if (_ledState[index] == LED_ON_VALUE)
                        break;
                }

                // Compare the index and see what we need to do
                if (index > _peakLED)
                {
                    // If it is higher than the peak, start the peaking sequence
                    _peakLED = index;
                    UpdatePeakLED();
                }
                else if (index > _nextPeakLED)
                {
                    // Set it to be the next peak
                    _nextPeakLED = index;
                }
                // Runs on every update, so when the peak is unchanged its LED is forced back to
                // full opacity after the loop above may have dimmed it.
                UpdatePeakLED();
            }
        }

        /// <summary> Update the Maximum and Minimum value of the control </summary>
        protected override void updateMaxMinValue()
        {
            // The UI max and min come from the base control. An invalid range keeps the previous
            // one, so the labels and normalisation stay as they were.
            int _maxValue = GetUIMaxValue();
            int _minValue = GetUIMinValue();

            // Equal or inverted limits would make the range in UpdateLED zero or negative.
            if (_maxValue <= _minValue)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("EvlerioMeter->updateMaxMinValue: Invalid Max/Min value {0}/{1}", _maxValue, _minValue));
                return;
            }

            // The labels are rewritten only when the range really changes.
            if (_maxValue != _meter_max || _minValue != _meter_min)
            {
                // We need to update our max min value
                _meter_max = _maxValue;
                _meter_min = _minValue;

                // Update the display as well
                if (this._labelMaxTB != null & this._labelMinTB != null)
                {
                    _labelMaxTB.Text = this.GetUIMaxString() + GetUnitString();
                    _labelMinTB.Text = this.GetUIMinString() + GetUnitString();
                }
            }
        }

        /// <summary> Update the peak LED so it is not the same color </summary>
        private void UpdatePeakLED()
        {
            // Need to check if the LED are available first
            if (_leds == null)
                return;

            // Check if a new peak has arrived
            if (_lastPeakLED != _peakLED)
            {
                // set the last peak off
                if (_lastPeakLED >= 0 && _leds[_lastPeakLED] != null)
                {
                    // Restores the old peak to the normal colour and to the opacity its level
                    // currently has.
                    _leds[_lastPeakLED].Fill = _offColor;
                    _leds[_lastPeakLED].Opacity = _ledState[_lastPeakLED];
                }

                // set the new one as peak
                if (_peakLED >= 0 && _leds[_peakLED] != null)
                {
                    // The new peak is red and fully lit even when the current level is below it.
                    _leds[_peakLED].Fill = _onColor;
                    _leds[_peakLED].Opacity = LED_ON_VALUE; // Peaks are always full on
                }

               // Set this generation
               _lastPeakLED = _peakLED;
                
            }
            else
            {
                // Set our last peak back to normal on status
                if (_lastPeakLED >= 0)
                {
                    // Unlike the branch above, this does not check for a null LED slot.
                    _leds[_lastPeakLED].Opacity = LED_ON_VALUE;
                }
            }
        }

        /// <summary> Callback from the peak LED when it is time to switch to the next bracket </summary>
        private void PeakTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Promotes the highest level seen during the last interval, or -1 if nothing was seen,
            // which clears the peak on the next UpdatePeakLED.
            _peakLED = _nextPeakLED;
            _nextPeakLED = -1;
            // Calling Start on a running System.Timers.Timer resets its countdown, so the next
            // elapse comes a full interval from now.
            _peakTimer.Start();

            // Dispatcher.Invoke blocks this timer thread until the UI thread has run the update.
            Dispatcher.Invoke(new UpdateUIObject(UIThread_UpdatePeakLED));
        }

        private void UIThread_UpdatePeakLED()
        {
            UpdatePeakLED();
        }

        /// <summary> 
        /// Function to load the property that is available for the object
        /// This is a recursive function. This function will load all the default properties
        /// available to this object first then load the object's only properties after
        /// </summary>
        /// <param name="propertyList">EvlerioSystemProperties object to store all the properties</param>
        /// <returns></returns>
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            // First load in all the default properties
            if (!base.LoadPropertyAttributes(propertyList))
            {
                // A failed base load stops here, before the colour property is locked.
                return false;
            }

            // Do not allow the color changes on this
            propertyList.SetPropertyReadOnly(EvlerioPropertyType.OBJECT_COLOR);

            return true;
        }
    }
}
