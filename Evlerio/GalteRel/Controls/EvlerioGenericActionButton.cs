/*
 * A panel button that, when its label or circle is clicked, sets its value to the configured
 * action value and darkens an on/off mask to show state. When the parameter cannot be read back, a
 * click darkens the mask and a one-shot 200 ms timer lightens it again; the timer fires on another
 * thread, so the update goes through the UI dispatcher. Otherwise the mask stays dark while the
 * current value differs from the action value. The button also writes its entry into the generated
 * web page and script files, and lets the action value be edited as a property within the UI
 * range.
 */
using System;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.Windows;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Containers;

using Image = System.Windows.Controls.Image;

namespace Evlerio.GalteRel.Controls
{
    public class EvlerioGenericActionButton : BaseControl
    {
        private const string XPART_ACTION_LABEL = "XPART_Action_Label";
        private const string XPART_ACTION_ELLIPSE = "XPART_Action_Ellipse";
        private const string XPART_ROUND_ONOFF_MASK = "XPART_ComponentRoundOnOffMask";
        private const string XPART_ONOFF_MASK = "XPART_ComponentOnOffMask";

        private const int DEFAULT_COMPONENT_WIDTH = 20;
        private const int DEFAULT_COMPONENT_HEIGHT = 20;

        /// <summary>
        /// Length in milliseconds of the pressed look after a click.
        /// </summary>
        private const int BUTTON_ACTION_TIME = 200;

        private Label _actionLabel = null;
        private System.Windows.Shapes.Ellipse _actionEllispe = null;
        private System.Windows.Shapes.Rectangle _onOffMask = null;
        private System.Windows.Shapes.Ellipse _roundOnOffMask = null;

        /// <summary>
        /// Elapsed is raised on a thread-pool thread because no synchronizing object is set, so its
        /// handler must not touch UI elements directly.
        /// </summary>
        private System.Timers.Timer _timer = new Timer(BUTTON_ACTION_TIME);
        /// <summary>
        /// True from a click until the timer elapses; while set, the masks are darkened.
        /// </summary>
        private bool _buttonDown = false;
        /// <summary>
        /// Cached at Initialize; it chooses between the timed pressed look and following the
        /// read-back value.
        /// </summary>
        private bool _parameterNoRead = false;

        public EvlerioGenericActionButton()
            : base()
        {

        }

        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }

            // The first type doubles as the fallback when no template name is set and no control
            // definition is attached.
            _supportedControlType = new uint[] { (uint)EvlerioObjectType.OBJECT_CONTROL_ACTION_ROUND_BUTTON, (uint)EvlerioObjectType.OBJECT_CONTROL_ACTION_BUTTON };

            // A template name that is already set is kept; otherwise it comes from the attached
            // definition or, failing that, from the library definition of the first supported
            // type.
            if (_controlTemplate == null || _controlTemplate == "")
            {
                if ((_compDef != null) && (_compDef is ControlDefinition))
                {
                    _controlTemplate = ((ControlDefinition)_compDef).GetTemplate();
                }
                else
                {
                    ControlDefinition controlDef = (ControlDefinition)ComponentLibraryManager.GetComponentDefinition(_supportedControlType[0]);
                    if (controlDef != null)
                    {
                        _controlTemplate = controlDef.GetTemplate();
                    }
                    else
                    {
                        _controlTemplate = null;
                    }
                }
            }

            // With no template name, the control keeps whatever template it already had.
            if ((_controlTemplate != null) && (_controlTemplate != ""))
            {
                this.Template = this.FindResource(_controlTemplate) as ControlTemplate;
            }

            _parameterNoRead = this.isControlParameterNoRead();

            _timer.Elapsed += new ElapsedEventHandler(timer_ElapsedHandler);

            return true;
        }

        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref System.Collections.Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            string fileTextString = null;

            // ctlIndex is increased before the base call, so the base and later controls see the
            // next slot; for example with ctlIndex 3 this object becomes G_objectList[3] and the
            // base receives 4.
            fileTextString = string.Format("G_objectList[{0}] =\n", ctlIndex++);
            EvlerioUtility.FileAddText(jsFs, fileTextString);
            EvlerioUtility.FileAddText(jsFs, "{\n");

            // The base writes the shared members of the script object between the braces; on
            // failure this method stops here.
            if (!base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex))
            {
                return false;
            }

            // The comma separates the base members from actionValue, which carries the value a
            // click applies.
            EvlerioUtility.FileAddText(jsFs, ",\n");

            fileTextString = string.Format("actionValue:{0}\n", _objValue);
            EvlerioUtility.FileAddText(jsFs, fileTextString);

            EvlerioUtility.FileAddText(jsFs, "\n};\n");

            EvlerioUtility.FileAddText(webFS, "   <!-- Action Button -->\n");
            // Each element id embeds the component id, for example X_7_Obj and X_7_Action for
            // component 7, so ids stay distinct per button.
            fileTextString = string.Format("   <div class=\"XButtonObject\" id=\"X_{0}_Obj\" >\n", _componentID);
            EvlerioUtility.FileAddText(webFS, fileTextString);

            fileTextString = string.Format("   <div class=\"XButtonOffMask\" id=\"X_{0}_OffMask\"></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, fileTextString);

            fileTextString = string.Format("   <div class=\"XButtonName\" id=\"X_{0}_Name\"></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, fileTextString);

            fileTextString = string.Format("   <div class=\"XButtonAction\" id=\"X_{0}_Action\"></div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, fileTextString);

            fileTextString = string.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, fileTextString);

            return true;
        }

        public override void OnApplyTemplate()
        {
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            // Parts are fetched only while unset; SwitchObjectTemplate clears them so a new
            // template supplies fresh ones.
            if (_actionLabel == null)
            {
                _actionLabel = this.GetTemplateChild(XPART_ACTION_LABEL) as Label;
            }

            if (_actionEllispe == null)
            {
                _actionEllispe = this.GetTemplateChild(XPART_ACTION_ELLIPSE) as System.Windows.Shapes.Ellipse;
            }

            if (_roundOnOffMask == null)
            {
                _roundOnOffMask = this.GetTemplateChild(XPART_ROUND_ONOFF_MASK) as System.Windows.Shapes.Ellipse;
            }

            if (_onOffMask == null)
            {
                _onOffMask = this.GetTemplateChild(XPART_ONOFF_MASK) as System.Windows.Shapes.Rectangle;
            }

            base.OnApplyTemplate();

            // Clicks on either the label or the circle run the same action.
            if (_actionLabel != null)
            {
                _actionLabel.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(actionLabel_MouseLeftButtonDownHandler);
            }

            if (_actionEllispe != null)
            {
                _actionEllispe.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(actionLabel_MouseLeftButtonDownHandler);
            }

            // Mask opacity is set from the current state as soon as the parts exist.
            updateButtonDisplay();
        }

        public override void SwitchObjectTemplate(string newTemplate)
        {
            // Switching to the same template name does nothing, which keeps the existing parts and
            // handlers.
            if (newTemplate != _controlTemplate)
            {
                base.SwitchObjectTemplate(newTemplate);

                // References into the old template are dropped before the new one is applied, so
                // OnApplyTemplate looks them up again.
                _actionLabel = null;
                _actionEllispe = null;
                _onOffMask = null;
                _roundOnOffMask = null;

                _controlTemplate = newTemplate;
                this.Template = this.FindResource(newTemplate) as ControlTemplate;
            }
        }

        public override void RefreshAllObjectElementsDisplay()
        {
            base.RefreshAllObjectElementsDisplay();
            updateButtonDisplay();
        }

        private void timer_ElapsedHandler(object sender, ElapsedEventArgs e)
        {
            _buttonDown = false;
            // Invoke blocks the timer thread until the display update has run on the UI thread.
            base.Dispatcher.Invoke(new UpdateUIObject(uiThread_UpdateButton), new object[] { });
        }

        private void uiThread_UpdateButton()
        {
            updateButtonDisplay();
        }

        private void actionLabel_MouseLeftButtonDownHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click sets the UI value to the action value, then calls updateNetworkValue.
            _objectUIValue = _objValue;
            updateNetworkValue();
            // The pressed effect only applies when read-back is disabled; otherwise the mask
            // follows the compared value. The timer fires Elapsed once per click.
            if ((_timer != null) && (_parameterNoRead == true))
            {
                _buttonDown = true;
                // Stopping first restarts the wait on repeated clicks, so the pressed look lasts
                // 200 ms from the last click.
                _timer.Stop();
                _timer.AutoReset = false;
                _timer.Start();
            }
            updateButtonDisplay();
        }

        private void updateButtonDisplay()
        {
            if (_roundOnOffMask != null)
            {
                // Opacity 0 hides the mask and 0.7 darkens the button. With read-back disabled, a
                // click sets _buttonDown and gives 0.7 until the timer clears it and gives 0; with
                // read-back enabled, a UI value of 5 against an action value of 5 gives 0, and any
                // other value gives 0.7.
                _roundOnOffMask.Opacity = ((_objectUIValue == _objValue) || (_parameterNoRead == true)) && (_buttonDown == false) ? 0.0 : 0.7;
            }
            if (_onOffMask != null)
            {
                // Same rule for the square mask, so whichever mask the template holds shows the
                // state.
                _onOffMask.Opacity = ((_objectUIValue == _objValue) || (_parameterNoRead == true)) && (_buttonDown == false) ? 0.0 : 0.7;
            }
        }

        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (!base.LoadPropertyAttributes(propertyList))
            {
                return false;
            }

            // Each entry is the UI string with the unit text appended.
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_VALUE_MAX, GetUIMaxString() + GetUnitString(), true);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_VALUE_MIN, GetUIMinString() + GetUnitString(), true);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_VALUE_STEP, GetUIStepString() + GetUnitString(), true);

            // The action value is listed through the display conversion, so it reads as it would
            // in the UI.
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_VALUE_VALUE, convertObjectValueDisplayString(_objValue) + GetUnitString(), false);

            return true;
        }

        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            bool ret = false;
            EvlerioPropertyType propertyType;
            String strVal = null;
            int index = 0;

            // A property that the base handles is finished there and counts as success.
            if (base.UpdatePropertyAtributes(propertyData))
            {
                return true;
            }

            // A read-only object still returns true, so the edit counts as handled while nothing
            // is changed.
            if (_readOnly)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioGenericActionButton->UpdatePropertyAtributes: Cannot update ReadOnly object. Update Aborted");
                return true;
            }

            propertyType = propertyData.GetPropertyType();
            switch (propertyType)
            {
                case EvlerioPropertyType.OBJECT_VALUE_VALUE:
                    propertyData.GetPropertyData(ref strVal);
                    // The text is parsed into index and accepted only inside the inclusive UI
                    // range; with min 0 and max 100, 100 is stored and 150 is rejected with false.
                    if (convertStringToDisplayValue(strVal, ref index))
                    {
                        if ((index <= GetUIMaxValue()) && (index >= GetUIMinValue()))
                        {
                            _objValue = index;
                            ret = true;
                        }
                    }
                    break;
                default:
                    ret = false;
                    break;
            }

            // Only a stored change marks the control modified and invokes the modified callback.
            if (ret)
            {
                this.MarkUIModified();
                this.invokeObjectModifiedCallback();
            }

            return ret;
        }
    }
}
