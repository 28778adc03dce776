/*
 * Presents one integer value as a rotary dial, an up/down dial with optional 1X/5X/10X step
 * scaling, or a horizontal or vertical slider, and also writes matching HTML and script entries
 * for web export. The value lives in the inherited _objectUIValue and is changed by five input
 * paths: thumb drag, slider, value text box, step or max/min buttons, and scale buttons. Each path
 * clamps the value to the cached _dial_min.._dial_max range, redraws the dial rotation or line
 * margin, the slider and the text, and most finish with updateNetworkValue. Initialize picks and
 * applies a control template, and OnApplyTemplate then looks up the named parts and hooks their
 * events. It sets the range with updateMaxMinValue before the first redraw, because every redraw
 * and clamp reads that range.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.IO;
using System.Windows.Shapes;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioComponentDefinition;

namespace Evlerio.GalteRel.Controls
{
    /// <summary>
    /// Fields used here but not declared, such as _objectUIValue, _componentGrid, _controlTemplate
    /// and _componentID, are inherited from BaseControl or its ancestors.
    /// </summary>
    public class EvlerioGenericDial : BaseControl
    {
        #region Template Parts
        /// <summary>
        /// Names of template parts that OnApplyTemplate fetches with GetTemplateChild. A template
        /// may leave out any part; the matching field then stays null and the code guarded by that
        /// null check does nothing.
        /// </summary>
        private const string XPART_DIAL_GRID = "XPART_DialGrid";
        private const string XPART_DIAL_PRESSED = "XPART_PressedDial";
        private const string XPART_DIAL_RELEASED = "XPART_ReleasedDial";
        private const string XPART_DIAL_OBJECT = "XPART_Dial";              //Object: Dial | Vertical Fader
        private const string XPART_SLIDER = "XPART_Slider";          //Object: Horizontal Fader
        private const string XPART_DIAL_FOREGROUND = "XPART_Foreground";
        private const string XPART_DIAL_VALUE = "XPART_Dial_Value";
        private const string XPART_DIAL_THUMB = "XPART_Dial_Thumb";
        private const string XPART_DIAL_LINE = "XPART_Dial_Line";
        private const string XPART_DIAL_MAX_BUTTON = "XPART_Max_Button";
        private const string XPART_DIAL_MIN_BUTTON = "XPART_Min_Button";
        private const string XPART_DIAL_UP_BUTTON = "XPART_Up_Button";
        private const string XPART_DIAL_DOWN_BUTTON = "XPART_Down_Button";
        private const string XPART_DIAL_1X = "XPART_Scale_1X";
        private const string XPART_DIAL_5X = "XPART_Scale_5X";
        private const string XPART_DIAL_10X = "XPART_Scale_10X";

        #endregion
        #region Constant
        /// <summary>
        /// Height offset given to rotary dials, which OnApplyTemplate treats as any template with a
        /// pressed-dial part.
        /// </summary>
        private const int DEFAULT_VALUE_HEIGHT = 20;
        /// <summary>
        /// Default minimum size, set on every template apply before OnApplyTemplate checks whether
        /// the template is a rotary dial.
        /// </summary>
        private const int DEFAULT_COMPONENT_WIDTH = 20;
        private const int DEFAULT_COMPONENT_HEIGHT = 20;
        /// <summary>
        /// Minimum size used instead of the default when the template is a rotary dial.
        /// </summary>
        private const int ROTARY_DIAL_WIDTH = 60;
        private const int ROTARY_DIAL_HEIGHT = 80;
        /// <summary>
        /// Vertical drag distance, in pixels, that moves the value across its whole range at normal
        /// sensitivity. With range 0..100, a 150 px upward drag adds 100.
        /// </summary>
        private const int CONTROL_THUMB_HEIGHT = 150;

        /// <summary>
        /// Divisor for drag movement and for the angle sweep; at 1 it changes neither.
        /// </summary>
        private const double SENSITIVITY = 1;
        /// <summary>
        /// Divisor used while Shift is held, so dragging is forty times finer than at SENSITIVITY.
        /// </summary>
        private const double LOW_SENSITIVITY = 40;
        /// <summary>
        /// Half of the rotary sweep in degrees. Before the offset, the angle runs from -115 at the
        /// minimum to +115 at the maximum, a 230 degree sweep.
        /// </summary>
        private const double MAX_ANGLE = 115;


        /// <summary>
        /// Added to every angle, so the sweep actually runs from -160 degrees at the minimum to +70
        /// degrees at the maximum.
        /// </summary>
        private const double OFFSET_ANGLE = -45;
        #endregion
        #region define
        /// <summary>
        /// Z-index the control is raised to while its thumb is dragged; DragCompleted restores the
        /// saved value.
        /// </summary>
        private const int INFOCUS_ZINDEX = 100;

        #endregion
        #region Private Members
        private Grid _dialGrid;
        private FrameworkElement _dialPressed;
        private FrameworkElement _dialReleased;
        private TextBox _dialValueTB;
        private Thumb _dialThumb;
        private Rectangle _dialLine;
        private Button _toMaxButton;
        private Button _toMinButton;
        private Button _stepUpButton;
        private Button _stepDownButton;
        private Button _dialScale1X;
        private Button _dialScale5X;
        private Button _dialScale10X;

        private Slider _slider;

        private FrameworkElement _dial;  //The dial object
        private FrameworkElement _foreground;


        /// <summary>
        /// True only between DragStarted and DragCompleted. It selects which of the pressed and
        /// released visuals is shown.
        /// </summary>
        private bool _isDragging;
        /// <summary>
        /// Cached range and step. updateMaxMinValue writes them only when the UI max is above the
        /// UI min, and every clamp in this class reads them.
        /// </summary>
        protected int _dial_max;
        protected int _dial_min;
        protected int _dial_step;

        /// <summary>
        /// Previous e.VerticalChange within the current drag. DragDelta subtracts it so that each
        /// event uses only the movement added since the last event.
        /// </summary>
        private double _lastVerticalChange;
        /// <summary>
        /// Value change gathered over several drag events that is not yet applied. It is reset when
        /// the drag starts, when a change is applied and when a limit is reached.
        /// </summary>
        private double _cumulativeDelta;
        private double _percentage;
        private double _angle;
        /// <summary>
        /// Z-index saved at drag start so DragCompleted can restore it.
        /// </summary>
        private int _dial_zorder;
        /// <summary>
        /// Multiplier for the step up and step down buttons; the scale buttons set it to 1, 5 or
        /// 10.
        /// </summary>
        private int _dialScale = 1;

        #endregion
        #region Constructors
        public EvlerioGenericDial()
        {

        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Returns false without further work when base initialisation fails. Otherwise it returns
        /// true, even if no template could be found.
        /// </summary>
        public override bool Initialize(Containers.EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }

            // Object types this control serves. Index 0, the plain dial, is also the fallback type
            // for the default template below.
            this._supportedControlType = new uint[] {	(uint)EvlerioObjectType.OBJECT_CONTROL_DIAL,
                                                        (uint)EvlerioObjectType.OBJECT_CONTROL_TEXT_DIAL,
                                                        (uint)EvlerioObjectType.OBJECT_CONTROL_UPDOWN_DIAL, 
                                                        (uint)EvlerioObjectType.OBJECT_CONTROL_UPDOWN_SCALE_DIAL,
                                                        (uint)EvlerioObjectType.OBJECT_CONTROL_VERTICAL_SLIDER, 
                                                        (uint)EvlerioObjectType.OBJECT_CONTROL_HORIZONTAL_SLIDER};

            // A template name already set is kept. Only a missing or empty name is filled, first
            // from this component's definition and then from the library's definition for the
            // plain dial.
            if (this._controlTemplate == null || this._controlTemplate == "")
            {
                if (_compDef != null && _compDef is ControlDefinition)
                {
                    this._controlTemplate = (_compDef as ControlDefinition).GetTemplate();
                }
                else
                {
                    //Get default Dial control template for the case when we re-export an object not from Visio
                    ControlDefinition defaultBLControl = ComponentLibraryManager.GetComponentDefinition(this._supportedControlType[0]) as ControlDefinition;
                    if (defaultBLControl != null)
                    {
                        this._controlTemplate = defaultBLControl.GetTemplate();
                    }
                    else
                    {
                        // Clearing the name here makes the check below skip applying a template,
                        // so Template keeps its current value.
                        this._controlTemplate = null;
                    }
                }
            }

            if (this._controlTemplate != null && this._controlTemplate != "")
            {
                // WPF FindResource throws when the name is not a resource key, so any name that
                // reaches this line must exist in the resources.
                this.Template = this.FindResource(this._controlTemplate) as ControlTemplate;
            }

            return true;
        }

        /// <summary>
        /// Writes one script entry shaped as "G_objectList[n] =\n{ ... \n};", with the body filled
        /// by the base class, then appends HTML markup for the object type to webFS. Each element
        /// id follows X_{componentID}_{Part}, for example X_7_Value.
        /// </summary>
        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            // The post-increment uses the current index for this entry and passes the next index
            // on. With ctlIndex 3 this writes G_objectList[3] and leaves ctlIndex at 4 for the
            // next control and for the base call.
            String writeString = String.Format("G_objectList[{0}] =\n", ctlIndex++);
            EvlerioUtility.FileAddText(jsFs, writeString);

            //write the block to Neutrino page.js
            EvlerioUtility.FileAddText(jsFs, "{\n");
            if (!base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex))
            {
                return false;
            }
            EvlerioUtility.FileAddText(jsFs, "\n};\n");

            // Each case opens an outer _Obj div and ends with an XControlOff div followed by the
            // closing tag of that outer div. Object types without a case write no HTML but still
            // return true.
            switch (_evlerioObjectType)
            {
                case EvlerioObjectType.OBJECT_CONTROL_HORIZONTAL_SLIDER:
                    EvlerioUtility.FileAddText(webFS, "   <!-- Horizontal Slider -->\n");
                    // The ValueHolder div opened on this line is closed by the "</div>" at the end
                    // of the input line that follows.
                    writeString = String.Format("   <div class=\"XHorizontalSliderObject\" id=\"X_{0}_Obj\" >\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XHorizontalSliderSlit\" id=\"X_{0}_Slit\"></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XHorizontalSliderThumb\" id=\"X_{0}_Thumb\"></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XHorizontalSliderValueHolder\" id=\"X_{0}_ValueHolder\">\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    // The value input gets the readonly attribute when _nonControllable is set, so
                    // a non-controllable object only shows its value.
                    writeString = String.Format("   <input class=\"XHorizontalSliderValue\" id=\"X_{0}_Value\" type=\"text\" {1}></div>\n", _componentID, (this._nonControllable) ? "readonly" : "");
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    break;
                case EvlerioObjectType.OBJECT_CONTROL_VERTICAL_SLIDER:
                    EvlerioUtility.FileAddText(webFS, "   <!-- Vertical Slider -->\n");
                    writeString = String.Format("   <div class=\"XVerticalSliderObject\" id=\"X_{0}_Obj\" >\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XVerticalSliderSlit\" id=\"X_{0}_Slit\"></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XVerticalSliderThumb\" id=\"X_{0}_Thumb\"></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XVerticalSliderValueHolder\" id=\"X_{0}_ValueHolder\">\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <input class=\"XVerticalSliderValue\" id=\"X_{0}_Value\" type=\"text\" {1}></div>\n", _componentID, (this._nonControllable) ? "readonly" : "");
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    break;
                // The plain dial has a rotate thumb plus up and down elements. The text dial has a
                // thumb and an indicator instead. The up/down dial has only up and down. The scale
                // dial adds 1X, 5X and 10X elements.
                case EvlerioObjectType.OBJECT_CONTROL_DIAL:
                    EvlerioUtility.FileAddText(webFS, "   <!-- Dial -->\n");
                    writeString = String.Format("   <div class=\"XDialObject\" id=\"X_{0}_Obj\" >\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialRotateThumb\" id=\"X_{0}_RotateThumb\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialUp\" id=\"X_{0}_Up\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialDown\" id=\"X_{0}_Down\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialValueHolder\" id=\"X_{0}_ValueHolder\">\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <input class=\"XDialValue\" id=\"X_{0}_Value\" type=\"text\" {1}></div>\n", _componentID, (this._nonControllable) ? "readonly" : "");
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    break;
                case EvlerioObjectType.OBJECT_CONTROL_TEXT_DIAL:
                    EvlerioUtility.FileAddText(webFS, "   <!-- Text Dial -->\n");
                    writeString = String.Format("   <div class=\"XDialObject\" id=\"X_{0}_Obj\" >\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialThumb\" id=\"X_{0}_Thumb\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialIndicator\" id=\"X_{0}_Indicator\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialValueHolder\" id=\"X_{0}_ValueHolder\">\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <input class=\"XDialValue\" id=\"X_{0}_Value\" type=\"text\" {1}></div>\n", _componentID, (this._nonControllable) ? "readonly" : "");
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    break;
                case EvlerioObjectType.OBJECT_CONTROL_UPDOWN_DIAL:
                    EvlerioUtility.FileAddText(webFS, "   <!-- Up Down Dial -->\n");
                    writeString = String.Format("   <div class=\"XDialObject\" id=\"X_{0}_Obj\" >\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialUp\" id=\"X_{0}_Up\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialDown\" id=\"X_{0}_Down\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialValueHolder\" id=\"X_{0}_ValueHolder\">\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <input class=\"XDialValue\" id=\"X_{0}_Value\" type=\"text\" {1}></div>\n", _componentID, (this._nonControllable) ? "readonly" : "");
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    break;
                case EvlerioObjectType.OBJECT_CONTROL_UPDOWN_SCALE_DIAL:
                    EvlerioUtility.FileAddText(webFS, "   <!-- Up Down Scale Dial -->\n");
                    writeString = String.Format("   <div class=\"XDialObject\" id=\"X_{0}_Obj\" >\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialUp\" id=\"X_{0}_Up\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialDown\" id=\"X_{0}_Down\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDial1X\" id=\"X_{0}_1X\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDial5X\" id=\"X_{0}_5X\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDial10X\" id=\"X_{0}_10X\" ></div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XDialValueHolder\" id=\"X_{0}_ValueHolder\">\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <input class=\"XDialValue\" id=\"X_{0}_Value\" type=\"text\" {1}></div>\n", _componentID, (this._nonControllable) ? "readonly" : "");
                    EvlerioUtility.FileAddText(webFS, writeString);
                    writeString = String.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
                    EvlerioUtility.FileAddText(webFS, writeString);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Each part is fetched only while its field is null. After SwitchObjectTemplate clears the
        /// fields they are read from the new template; otherwise the earlier references are kept.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Defaults are set before base.OnApplyTemplate runs. They are overridden after it only
            // when the template is a rotary dial.
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            if (_dialGrid == null) _dialGrid = GetTemplateChild(XPART_DIAL_GRID) as Grid;
            if (_dial == null) _dial = GetTemplateChild(XPART_DIAL_OBJECT) as FrameworkElement;
            if (_foreground == null) _foreground = GetTemplateChild(XPART_DIAL_FOREGROUND) as FrameworkElement;

            if (_dialPressed == null) _dialPressed = GetTemplateChild(XPART_DIAL_PRESSED) as FrameworkElement;
            if (_dialReleased == null) _dialReleased = GetTemplateChild(XPART_DIAL_RELEASED) as FrameworkElement;

            if (_dialValueTB == null) _dialValueTB = GetTemplateChild(XPART_DIAL_VALUE) as TextBox;
            if (_dialThumb == null) _dialThumb = GetTemplateChild(XPART_DIAL_THUMB) as Thumb;
            if (_dialLine == null) _dialLine = GetTemplateChild(XPART_DIAL_LINE) as Rectangle;
            if (_toMaxButton == null) _toMaxButton = GetTemplateChild(XPART_DIAL_MAX_BUTTON) as Button;
            if (_toMinButton == null) _toMinButton = GetTemplateChild(XPART_DIAL_MIN_BUTTON) as Button;
            if (_stepUpButton == null) _stepUpButton = GetTemplateChild(XPART_DIAL_UP_BUTTON) as Button;
            if (_stepDownButton == null) _stepDownButton = GetTemplateChild(XPART_DIAL_DOWN_BUTTON) as Button;
            if (_dialScale1X == null) _dialScale1X = GetTemplateChild(XPART_DIAL_1X) as Button;
            if (_dialScale5X == null) _dialScale5X = GetTemplateChild(XPART_DIAL_5X) as Button;
            if (_dialScale10X == null) _dialScale10X = GetTemplateChild(XPART_DIAL_10X) as Button;
            if (_slider == null) _slider = GetTemplateChild(XPART_SLIDER) as Slider;

            base.OnApplyTemplate();

            // A template with a pressed-dial part is treated as a rotary dial. It gets the larger
            // minimum size, equal width and height, and the value-box height offset.
            if (_dialPressed != null)
            {
                _componentMinWidth = ROTARY_DIAL_WIDTH;
                _componentMinHeight = ROTARY_DIAL_HEIGHT;
                _sameWidthHeight = true;
                _heightOffset = DEFAULT_VALUE_HEIGHT;
            }

            if (_dialGrid != null && _componentGrid != null)
            {
                // Height is set from the component grid's Width, not its Height, which keeps the
                // dial grid square.
                _dialGrid.Width = _componentGrid.Width;
                _dialGrid.Height = _componentGrid.Width;
            }

            if (_dialThumb != null)
            {
                _dialThumb.DragStarted += new DragStartedEventHandler(_dialThumb_DragStarted);
                _dialThumb.DragCompleted += new DragCompletedEventHandler(_dialThumb_DragCompleted);
                _dialThumb.DragDelta += new DragDeltaEventHandler(_dialThumb_DragDelta);
            }

            if (_slider != null)
            {
                _slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_slider_ValueChanged);
            }


            // The max/min buttons are hooked only as a pair, and so are the step buttons. A
            // template with just one button of a pair leaves that button unhooked.
            if (_toMaxButton != null && _toMinButton != null)
            {
                _toMaxButton.Click += new RoutedEventHandler(_toMaxButton_Click);
                _toMinButton.Click += new RoutedEventHandler(_toMinButton_Click);
            }

            if (_stepUpButton != null && _stepDownButton != null)
            {
                _stepUpButton.Click += new RoutedEventHandler(_stepUpButton_Click);
                _stepDownButton.Click += new RoutedEventHandler(_stepDownButton_Click);
            }

            if (_dialScale1X != null)
            {
                _dialScale1X.Click += new RoutedEventHandler(Dial1XHandler);
            }

            if (_dialScale5X != null)
            {
                _dialScale5X.Click += new RoutedEventHandler(Dial5XHandler);
            }

            if (_dialScale10X != null)
            {
                _dialScale10X.Click += new RoutedEventHandler(Dial10XHandler);
            }

            if (_dialPressed != null && _dialReleased != null)
            {
                // Shows the visual that matches the drag state. Outside a drag _isDragging is
                // false, so the released visual is shown.
                _dialReleased.Visibility = ((_isDragging == true) ? Visibility.Hidden : Visibility.Visible);
                _dialPressed.Visibility = ((_isDragging == true) ? Visibility.Visible : Visibility.Hidden);
            }

            if (_dialValueTB != null)
            {
                _dialValueTB.TextChanged += TextChangedHandler;
                _dialValueTB.GotMouseCapture += TextGotMouseCaptureHandler;
                _dialValueTB.LostFocus += TextLostFocusHandler;
            }

            // The range must be set first. The redraw methods below compute the dial percentage
            // and clamp the slider against _dial_min and _dial_max.
            updateMaxMinValue();
            UpdateDialTextValue();
            UpdateDialObjectValue();

            UpdateSliderObjectValue();


            updateScaleDisplay();
        }

        /// <summary>
        /// Switch template
        /// </summary>
        public override void SwitchObjectTemplate(string newTemplate)
        {
            // Does nothing when the name has not changed. Otherwise it clears every part reference
            // so that the OnApplyTemplate call triggered by the new Template fetches parts from
            // the new template instead of keeping the old ones.
            if (newTemplate != _controlTemplate)
            {
                base.SwitchObjectTemplate(newTemplate);

                _dialGrid = null;
                _dial = null;
                _foreground = null;

                _dialPressed = null;
                _dialReleased = null;

                _dialValueTB = null;
                _dialThumb = null;
                _dialLine = null;
                _toMaxButton = null;
                _toMinButton = null;
                _stepUpButton = null;
                _stepDownButton = null;
                _dialScale1X = null;
                _dialScale5X = null;
                _dialScale10X = null;
                _slider = null;

                _controlTemplate = newTemplate;
                this.Template = this.FindResource(newTemplate) as ControlTemplate;
            }
        }


        /// <summary>
        /// After the base resize, keeps the dial grid square at the component grid's width, as
        /// OnApplyTemplate does.
        /// </summary>
        public override void SetSize(int width, int height)
        {
            base.SetSize(width, height);
            if (_dialGrid != null && _componentGrid != null)
            {
                _dialGrid.Width = _componentGrid.Width;
                _dialGrid.Height = _componentGrid.Width;
            }
        }

        public override void RefreshObject()
        {

            // The text box font is updated only once the UI exists and the font size is marked as
            // changed.
            if (_uiInstantiated && _updatedFontSize)
            {
                // Check if UI is instantiated
                if (_dialValueTB != null)
                {
                    _dialValueTB.FontSize = (double)_compFontSize;
                }
            }
            base.RefreshObject();
        }

        public override void RefreshAllObjectElementsDisplay()
        {
            //Set max min first in the base class.
            base.RefreshAllObjectElementsDisplay();
            // Redraws text, dial and slider from the range and value that the base refresh has
            // just set.
            UpdateDialTextValue();
            UpdateDialObjectValue();
            UpdateSliderObjectValue();
        }

        /// <summary>
        /// Take the EvlerioUIValue and convert it to a design object value
        /// </summary>
        protected virtual void UpdateDialObjectValue()
        {
            // Returns when neither rotating foreground nor line exists. If both exist, only the
            // foreground is rotated.
            if (_foreground == null && _dialLine == null)  return;
            if (_componentGrid == null) return;
            RotateTransform rt = null;

            if ((_dial_max - _dial_min) > 0)
            {
                // Example with range 0..100 and value 25: percentage is 0.25, so the angle is -115
                // + 0.25 × 230 - 45 = -102.5 degrees. The percentage is not clamped, so a value
                // outside the range gives an angle outside the sweep.
                _percentage = (double)((_objectUIValue - _dial_min) * 1.0 / (_dial_max - _dial_min));
                _angle = (-1 * MAX_ANGLE) + (_percentage * 2 * (MAX_ANGLE / SENSITIVITY)) + OFFSET_ANGLE;
            }
            else
            {
                // An empty or inverted range parks the dial at its minimum angle of -160 degrees
                // and avoids dividing by zero.
                _percentage = 0;
                _angle = (-1 * MAX_ANGLE) + OFFSET_ANGLE;
            }

            int height = System.Convert.ToInt32(_componentGrid.Height);
            // For line templates the bottom margin grows with the value. With a grid 102 high and
            // percentage 0.25 the margin is 25, leaving 2 units at the top when the value is full.
            double marginHeight = (height - 2) * _percentage;

            if (_foreground != null)
            {
                rt = new RotateTransform(_angle);
                _foreground.RenderTransform = rt;

            }
            else
            {
                if (_dialLine != null)
                {
                    _dialLine.Margin = new Thickness(0, 0, 0, marginHeight);
                }
            }
        }


        /// <summary>
        /// Brings the slider into line with _objectUIValue. It acts only when the slider's rounded
        /// value differs, and Convert.ToInt32 rounds half to even, so 2.5 compares as 2.
        /// </summary>
        private void UpdateSliderObjectValue()
        {
            if (_slider != null)
            {
                //check if the object's value is within slider's range
                double uiValue = _slider.Value;
                int uiValueInt = System.Convert.ToInt32(uiValue);

                if (uiValueInt != _objectUIValue)
                {
                    // Reset range to min/max if _objectUIValue is beyond	
                    if (_objectUIValue > _dial_max)
                    {
                        // Out-of-range values set the slider to the nearest limit with the
                        // ValueChanged handler detached. That keeps _slider_ValueChanged from
                        // writing the limit back into _objectUIValue, which stays out of range.
                        _slider.ValueChanged -= _slider_ValueChanged;
                        _slider.Value = System.Convert.ToDouble(_dial_max);
                        _slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_slider_ValueChanged);
                    }
                    else if (_objectUIValue < _dial_min)
                    {
                        _slider.ValueChanged -= _slider_ValueChanged;
                        _slider.Value = System.Convert.ToDouble(_dial_min);
                        _slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_slider_ValueChanged);
                    }
                    else
                    {
                        // The handler stays attached here. It fires, reads back the same value,
                        // finds _objectUIValue already equal and does nothing more.
                        _slider.Value = System.Convert.ToDouble(_objectUIValue);
                    }
                }
            }
        }

        /// <summary>
        /// Display the object value with its unit in the value text box
        /// </summary>
        protected virtual void UpdateDialTextValue()
        {
            if (_dialValueTB != null)
            {
                // Assigning Text raises TextChanged, so every redraw of the text re-enters
                // TextChangedHandler.
                _dialValueTB.Text = convertObjectValueDisplayString(_objectUIValue) + GetUnitString();
            }
        }

        /// <summary>
        /// Keeps the old range and only logs when the UI max is not above the min, for example
        /// 10/10. The step is re-read only when max or min changes.
        /// </summary>
        protected override void updateMaxMinValue()
        {
            int max = GetUIMaxValue();
            int min = GetUIMinValue();
            if (max <= min)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioGenericDial->updateMaxMinValue: Invalid Max/Min value {0}/{1}", max, min));
                return;
            }

            if ((max != _dial_max) || (min != _dial_min))
            {
                _dial_max = GetUIMaxValue();
                _dial_min = GetUIMinValue();
                _dial_step = GetUIStepValue();

                if (_slider != null)
                {
                    // The handler is detached while the range changes. Changing Maximum or Minimum
                    // can coerce the slider's Value and raise ValueChanged, which would otherwise
                    // write that value into _objectUIValue.
                    _slider.ValueChanged -= _slider_ValueChanged;
                    _slider.Maximum = (double)_dial_max;
                    _slider.Minimum = (double)_dial_min;
                    _slider.TickFrequency = (double)_dial_step;
                    // Snapping to ticks at the step keeps slider drags on multiples of the step
                    // measured from the minimum.
                    _slider.IsSnapToTickEnabled = true;
                    _slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_slider_ValueChanged);
                }
            }
        }
        #endregion
        #region Handler
        /// <summary>
        /// Highlights the active scale button in white and the others in dark gray. It does nothing
        /// unless all three buttons exist.
        /// </summary>
        private void updateScaleDisplay()
        {
            if (_dialScale1X != null && _dialScale5X != null && _dialScale10X != null)
            {
                _dialScale1X.Foreground = _dialScale == 1 ? Brushes.White : Brushes.DarkGray;
                _dialScale5X.Foreground = _dialScale == 5 ? Brushes.White : Brushes.DarkGray;
                _dialScale10X.Foreground = _dialScale == 10 ? Brushes.White : Brushes.DarkGray;
            }
        }
        /// <summary>
        /// Central setter for the drag and text paths. It clamps to the range, so 120 with max 100
        /// becomes 100, then redraws dial, slider and text and updates the network value.
        /// </summary>
        protected void _dial_ValueChanged(int value)
        {
            if (value < _dial_min)
            {
                _objectUIValue = _dial_min;
            }
            else if (value > _dial_max)
            {
                _objectUIValue = _dial_max;
            }
            else
            {
                _objectUIValue = value;
            }
            UpdateDialObjectValue();
            UpdateSliderObjectValue();
            UpdateDialTextValue();

            updateNetworkValue();
            return;
        }

        /// <summary>
        /// Handles slider input. Example: a raw value of 7.6 rounds to 8, and setting the slider to
        /// 8 raises this handler again. The nested call finds 8 unchanged on the slider, stores it
        /// and updates the network once. The outer call then sees the value already equal and
        /// stops. The dial rotation is not redrawn on this path.
        /// </summary>
        private void _slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_slider == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioGenericDial->_slider_ValueChanged: Slider object is null.");
                return;
            }

            double uiSliderValue = _slider.Value;
            int newValue = System.Convert.ToInt32(uiSliderValue);
            if (newValue < _dial_min)
            {
                newValue = _dial_min;
            }
            else if (newValue > _dial_max)
            {
                newValue = _dial_max;
            }

            _slider.Value = System.Convert.ToDouble(newValue);

            if (_objectUIValue != newValue)
            {
                _objectUIValue = newValue;

                UpdateSliderObjectValue();
                UpdateDialTextValue();
                updateNetworkValue();
            }
        }

        /// <summary>
        /// Handles typing in the value box. Nothing happens until EvlerioUtility.CheckReturn
        /// accepts the whole text; then the last two characters are dropped and the rest must pass
        /// CheckNumber.
        /// </summary>
        public virtual void TextChangedHandler(object sender, TextChangedEventArgs e)
        {
            string text = null;
            string textValue = null;
            int length = 0;
            if (_dialValueTB == null)
            {
                return;
            }

            try
            {
                text = _dialValueTB.Text;
                // Text is only parsed once EvlerioUtility.CheckReturn accepts it. Anything shorter
                // than two characters is ignored.
                if ((text == null) || (text.Length < 2) || (!EvlerioUtility.CheckReturn(text))) return;
                length = text.Length - 2;
                textValue = text.Substring(0, length);

                if (!EvlerioUtility.CheckNumber(textValue))
                {
                    UpdateDialTextValue();
                    return;
                }
                //set new text value
                int number;
                // Parsing uses the control's _provider format. convertDoubleToDisplayValue turns
                // the parsed number into the integer scale that the range uses.
                double tempValue = System.Convert.ToDouble(textValue, _provider);
                number = convertDoubleToDisplayValue(tempValue);
                // Out-of-range entries are not clamped. The text is redrawn from the current
                // value, so the typed number is discarded.
                if (number <= _dial_max && number >= _dial_min)
                {
                    this._dial_ValueChanged(number);
                }
                else
                {
                    UpdateDialTextValue();
                }

            }
            catch (Exception ex)
            {
                // Any parse or conversion exception is logged and the text is redrawn from the
                // current value.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioGenericDial->TextChangedHandler: Error getting new text value. Exception: {0}", ex.Message));
                UpdateDialTextValue();
                return;
            }
        }

        public void TextGotMouseCaptureHandler(object sender, MouseEventArgs e)
        {
            if (_dialValueTB == null)
            {
                return;
            }
            // Selects the whole text on mouse capture, so typed input replaces the shown value and
            // unit.
            _dialValueTB.Select(0, _dialValueTB.Text.Length);
        }

        /// <summary>
        /// Unlike TextChangedHandler, this handler checks the whole text without dropping
        /// characters. An empty text is left as it is.
        /// </summary>
        public void TextLostFocusHandler(object sender, RoutedEventArgs e)
        {
            string text = null;
            if (_dialValueTB == null)
            {
                return;
            }

            try
            {
                text = _dialValueTB.Text;
                if (text == null || text.Length == 0) return;

                if (!EvlerioUtility.CheckNumber(text))
                {
                    UpdateDialTextValue();
                    return;
                }
                //set new text value
                int number;
                double tempValue = System.Convert.ToDouble(text, _provider);
                number = convertDoubleToDisplayValue(tempValue);

                // Applies only in-range numbers; other numbers make the text be redrawn from the
                // current value.
                if (number <= _dial_max && number >= _dial_min)
                {
                    this._dial_ValueChanged(number);
                }
                else
                {
                    UpdateDialTextValue();
                }
            }
            catch (Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioGenericDial->TextChangedHandler: Error getting new text value. Exception: {0}", ex.Message));
                UpdateDialTextValue();
                return;
            }

        }

        /// <summary>
        /// Resets both drag accumulators, so movement from an earlier drag cannot carry over, then
        /// raises the control and shows the pressed visual.
        /// </summary>
        private void _dialThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // move it higher while dragging to prevent overlap		
            _isDragging = true;
            _cumulativeDelta = 0.0;
            _lastVerticalChange = 0.0;
            _dial_zorder = System.Windows.Controls.Panel.GetZIndex(this);
            System.Windows.Controls.Panel.SetZIndex(this, INFOCUS_ZINDEX);

            if (_dialPressed != null && _dialReleased != null)
            {
                _dialReleased.Visibility = ((_isDragging == true) ? Visibility.Hidden : Visibility.Visible);
                _dialPressed.Visibility = ((_isDragging == true) ? Visibility.Visible : Visibility.Hidden);
            }

            if (_dialThumb != null)
            {
                // The thumb turns yellow while dragged; DragCompleted sets it to the thumb's
                // Foreground brush, not to its earlier background.
                _dialThumb.Background = Brushes.Yellow;
            }
        }

        /// <summary>
        /// Restores the Z-index saved at drag start and switches back to the released visual.
        /// </summary>
        private void _dialThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // restore original Z-order
            _isDragging = false;
            System.Windows.Controls.Panel.SetZIndex(this, _dial_zorder);

            if (_dialPressed != null && _dialReleased != null)
            {
                _dialReleased.Visibility = ((_isDragging == true) ? Visibility.Hidden : Visibility.Visible);
                _dialPressed.Visibility = ((_isDragging == true) ? Visibility.Visible : Visibility.Hidden);
            }

            if (_dialThumb != null)
            {
                _dialThumb.Background = _dialThumb.Foreground;
            }
        }

        private void _dialThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // calculate increment from vertical mouse movement

            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioGenericDial->_dialThumb_DragDelta: Event Data is Null - Cannot control"));
                return;
            }

            int newValue;
            double tempFloat;

            // Turns new vertical movement into a value change scaled by the range. Example with
            // range 0..100: moving up 3 px gives -3 × 100 / 150 = -2. The subtraction on the next
            // line makes that +2, so moving up raises the value.
            tempFloat = ((e.VerticalChange - _lastVerticalChange) * (_dial_max - _dial_min)
                        / CONTROL_THUMB_HEIGHT);
            _lastVerticalChange = e.VerticalChange;

            // Holding Shift divides the change by 40. With range 0..100 each 3 px step then adds
            // only 0.05, and eleven such steps (0.55) are needed before rounding gives 1.
            _cumulativeDelta -= tempFloat / ((System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift) ? LOW_SENSITIVITY : SENSITIVITY);


            // Movement toward a limit the value has already reached is discarded, so reversing
            // direction takes effect at once instead of first undoing stored movement.
            if (_cumulativeDelta > 0.0)
                _cumulativeDelta = (_objectUIValue >= _dial_max) ? 0.0 : _cumulativeDelta;
            else
                _cumulativeDelta = (_objectUIValue <= _dial_min) ? 0.0 : _cumulativeDelta;

            // Applies the change only once its rounded size reaches the step in either direction.
            // With step 5, an accumulated 4.4 waits and 5.2 applies +5. A step of 0 lets every
            // event apply its rounded change, even 0.
            if (System.Convert.ToInt32(_cumulativeDelta) >= _dial_step ||
                System.Convert.ToInt32(_cumulativeDelta) <= _dial_step * -1)
            {
                newValue = _objectUIValue + System.Convert.ToInt32(_cumulativeDelta);

                _dial_ValueChanged(newValue);
                _cumulativeDelta = 0.0;
            }
        }
        /// <summary>
        /// Steps by the current UI step times the scale. Example: at 95 with step 1 and scale 10,
        /// 105 reaches the max of 100, so the value becomes 100. Only the upper limit is checked.
        /// </summary>
        private void _stepUpButton_Click(object sender, RoutedEventArgs e)
        {
            int newObjectValue;

            newObjectValue = _objectUIValue + GetUIStepValue() * _dialScale;
            if (newObjectValue >= _dial_max) _objectUIValue = _dial_max;
            else _objectUIValue = newObjectValue;
            UpdateDialObjectValue();
            UpdateSliderObjectValue();

            UpdateDialTextValue();
            updateNetworkValue();
        }

        /// <summary>
        /// Mirrors step up, checking only the lower limit. At 3 with step 1 and scale 5, -2 is
        /// clamped to a min of 0.
        /// </summary>
        private void _stepDownButton_Click(object sender, RoutedEventArgs e)
        {
            int newObjectValue;

            newObjectValue = _objectUIValue - GetUIStepValue() * _dialScale;
            if (newObjectValue <= _dial_min) _objectUIValue = _dial_min;
            else _objectUIValue = newObjectValue;
            UpdateDialObjectValue();
            UpdateSliderObjectValue();

            UpdateDialTextValue();
            updateNetworkValue();
        }


        /// <summary>
        /// Jumps straight to the cached maximum and runs the same redraw and network update as the
        /// other paths.
        /// </summary>
        private void _toMaxButton_Click(object sender, RoutedEventArgs e)
        {
            _objectUIValue = _dial_max;
            UpdateDialObjectValue();
            UpdateSliderObjectValue();

            UpdateDialTextValue();
            updateNetworkValue();
        }

        /// <summary>
        /// Jumps straight to the cached minimum, with the same redraws and network update.
        /// </summary>
        private void _toMinButton_Click(object sender, RoutedEventArgs e)
        {
            _objectUIValue = _dial_min;
            UpdateDialObjectValue();
            UpdateSliderObjectValue();

            UpdateDialTextValue();
            updateNetworkValue();
        }

        /// <summary>
        /// The scale only changes how far the step buttons move the value; dragging, the slider and
        /// the text box ignore it.
        /// </summary>
        private void Dial1XHandler(object sender, RoutedEventArgs e)
        {
            _dialScale = 1;
            updateScaleDisplay();
        }

        private void Dial5XHandler(object sender, RoutedEventArgs e)
        {
            // Sets the multiplier to five and moves the highlight to the 5X button.
            _dialScale = 5;
            updateScaleDisplay();
        }

        private void Dial10XHandler(object sender, RoutedEventArgs e)
        {
            // Sets the multiplier to ten and moves the highlight to the 10X button.
            _dialScale = 10;
            updateScaleDisplay();
        }
        #endregion
    }
}
