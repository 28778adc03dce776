/*
 * Presents a ranged integer parameter as a drop-down list of discrete steps, both in the WPF
 * editor and as an HTML select in generated web files. When the template is applied it finds the
 * grid and combo box parts, sizes the grid to the component grid, reads the UI max, min and step
 * from the base class, and then fills the list. Each list entry stands for min + index * step, and
 * a selection is turned back into a value by the same formula. That value is sent to the network
 * only when it is in range and differs from the current one. A template switch drops the cached
 * parts, so the next OnApplyTemplate looks them up again.
 */
using System;
using System.IO;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Media; 
using System.Windows.Controls;
using System.Collections;

using Evlerio;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Controls
{
    public class EvlerioOptionDial : BaseControl
    {
        #region Class Variables

        //
        // Constants
        //
        private const string EVLERIO_TEMPLATE = "ControlOptionDialTemplate";

        /// <summary>
        /// Names of parts expected inside the ControlOptionDialTemplate; OnApplyTemplate looks up
        /// the grid and the combo box by these names.
        /// </summary>
        private const string XPART_DIAL_OBJECT_GRID = "XPART_Object_Grid";
        private const string XPART_DIAL_OBJECT = "XPART_Dial";
        private const string XPART_DIAL_COMBOBOX = "XPART_Dial_ComboBox";

        // object internal property
        private const int INFOCUS_ZINDEX = 100;
        private const int DEFAULT_COMPONENT_WIDTH = 60;  
        private const int DEFAULT_COMPONENT_HEIGHT = 20;

        //
        // Control Data
        private Grid _dialObjectGrid = null;
        /// <summary>
        /// Protected so derived dials can reach the list that UpdateDialValue rebuilds and
        /// DialSelectionChangedHandler reads.
        /// </summary>
        protected ComboBox _dialValueCB = null;

        //
        // Object Properities
        //
        protected int _dial_max;
        /// <summary>
        /// Cached UI range and step, set only by updateMaxMinValue; they are used both to build the
        /// entries and to map a selected index back to a value.
        /// </summary>
        protected int _dial_min;
        protected int _dial_step;

        #endregion

        #region Class Methods

        //
        // Constructor
        //
        public EvlerioOptionDial()
            : base()
        {
            // The template comes from resources here, but its parts cannot be reached until
            // OnApplyTemplate runs.
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
        }


        //
        // InitializeNetwork()
        //
        public override void InitializeNetwork(ulong deviceID, uint modType, string moduleName, ushort moduleID, ushort paramID)
        {
            // The type tag is set before the base call so the base initialisation already sees
            // this object as an option dial.
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_OPTION_DIAL;

            base.InitializeNetwork(deviceID, modType, moduleName, moduleID, paramID);

            return;
        }

        public override void InitializeNetwork(EvlerioDSPParameterID controlData)
        {
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_OPTION_DIAL;

            base.InitializeNetwork(controlData);

            return;
        }


        //
        // GenerateNeutrinoWebFiles() - 
        //
        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            string str;

            // Opens a JavaScript object literal in the object list; ctlIndex is post-incremented,
            // so this control takes the current slot and the next control gets the following one.
            // The base fills in the fields, and the closing brace is written only if the base
            // succeeds.
            str = String.Format("G_objectList[{0}] =\n", ctlIndex++);
            EvlerioUtility.FileAddText(jsFs, str);
            EvlerioUtility.FileAddText(jsFs, "{\n");

            // Base Class first
            if (!base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex))
                return false;

            EvlerioUtility.FileAddText(jsFs, "\n};\n");

            // ----- web file -----
            EvlerioUtility.FileAddText(webFS, "   <!-- Option Dial -->\n");

            str = String.Format("   <div class=\"XOptionObject\" id=\"X_{0}_Obj\" >\n", _componentID);
            EvlerioUtility.FileAddText(webFS, str);

            // The select is written empty and gets the disabled attribute when the object is
            // non-controllable; the X_{id}_ ids tie this HTML to the matching entry in the
            // JavaScript list.
            str = String.Format("   <select class=\"XOptionSelect\" id=\"X_{0}_Select\" {1}></select>\n", _componentID, _nonControllable ? "disabled" : "");
            EvlerioUtility.FileAddText(webFS, str);

            str = String.Format("   <div class=\"XControlOff\" id=\"X_{0}_Off\"></div>\n   </div>\n", _componentID);
            EvlerioUtility.FileAddText(webFS, str);

            return true;
        }


        //
        // OnApplyTemplate() - Apply Tempate overwrite
        //
        public override void OnApplyTemplate()
        {
            // default component size
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;
            // Width and height are not forced equal, so the dial can keep its 60 by 20 default
            // shape.
            _sameWidthHeight = false;

            // the object is not valid
            // Find it
            if (_dialObjectGrid == null)
                _dialObjectGrid = GetTemplateChild(XPART_DIAL_OBJECT_GRID) as Grid;

            // Parts are fetched only while null, so after SwitchObjectTemplate clears them they
            // are taken from the new template.
            if (_dialValueCB == null)
                _dialValueCB = GetTemplateChild(XPART_DIAL_COMBOBOX) as ComboBox;


            // Call the base
            base.OnApplyTemplate();

            // Runs after the base call, so the dial grid takes whatever size the component grid
            // has at that point.
            if (_dialObjectGrid != null && _componentGrid != null)
            {
                _dialObjectGrid.Width = _componentGrid.Width;
                _dialObjectGrid.Height = _componentGrid.Height;
            }


            if (_dialValueCB != null)
                _dialValueCB.SelectionChanged += DialSelectionChangedHandler;

            // The range is read before the list is built, because UpdateDialValue builds its
            // entries from _dial_min, _dial_max and _dial_step.
            updateMaxMinValue();
            UpdateDialValue();
        }

        //
        // SwitchObjectTemplate() - Apply tempate
        //
        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);

            // Clearing the cached parts makes the next OnApplyTemplate find them in the new
            // template.
            _dialObjectGrid = null;
            _dialValueCB = null;
        }

        //
        // RefreshObject() -  override base call to make sure we refresh everything
        //
        public override void RefreshObject()
        {
            // Handle Text Size updates
            if (_uiInstantiated && _updatedFontSize && _dialValueCB != null)
                _dialValueCB.FontSize = _compFontSize;

            // Do not updateNetworkValue
            base.RefreshObject();
        }
        #endregion


        #region Handling Network Requests

        //
        // updateMaxMinValue()
        //
        protected override void updateMaxMinValue()
        {
            int devMax = GetUIMaxValue();
            int devMin = GetUIMinValue();

            // A range whose max is not above min is logged and ignored, which leaves the last good
            // range and step in place.
            if (devMax <= devMin)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("EvlerioOptionDial->updateMaxMinValue: Invalid Max/Min value {0}/{1}", devMax, devMin));
                return;
            }

            // Max, min and step are re-read together, but only when either bound differs from the
            // cached one.
            if (devMax != _dial_max || devMin != _dial_min)
            {
                _dial_max = GetUIMaxValue();
                _dial_min = GetUIMinValue();
                _dial_step = GetUIStepValue();
            }
        }

        //
        // DialSelectionChangedHandler() - Selection Change Event handler
        //

        protected virtual void DialSelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            if (_dialValueCB == null)
                return;

            try
            {
                // Example: with min 0, step 5 and max 20 the entries are 0, 5, 10, 15 and 20, so
                // index 3 gives 3*5+0 = 15. With no selection SelectedIndex is -1, which gives min
                // - step and fails the range test below.
                int uiValue = _dialValueCB.SelectedIndex * _dial_step + _dial_min;

                // The equality test stops UpdateDialValue's own reselection of the current item
                // from sending the same value back to the network.
                if (uiValue <= _dial_max && uiValue >= _dial_min && uiValue != _objectUIValue)
                {
                    _objectUIValue = uiValue; 

                    // update the dsp
                    updateNetworkValue();
                }
            }
            catch (System.Exception exc)
            {
                // value is not valid
                // Force a reload from DSP
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, String.Format("EvlerioOptionDial->DialSelectionChangedHandler:  {0}. Revert data", exc.Message));
                // On any exception the list is rebuilt from the stored _objectUIValue, so the
                // display returns to the last accepted value.
                UpdateDialValue();
            }
        }


        //
        // RefreshAllObjectElementsDisplay() - Refresh the displayed elements
        //
        // Called from base class
        public override void RefreshAllObjectElementsDisplay()
        {
            // base call
            base.RefreshAllObjectElementsDisplay();

            // The list is rebuilt after the base refresh so it shows the current value and range.
            UpdateDialValue();
        }

        //
        // updateDialValue() - Update the value the DialValue Text
        //
        protected virtual void UpdateDialValue()
        {
            if (_dialValueCB != null)
            {
                // Items are rebuilt from scratch on every call.
                _dialValueCB.Items.Clear();

                ComboBoxItem selectItem = null;
                // The loop runs only while step is positive; with a step of 0 or less the list
                // stays empty and nothing is selected.
                for (int index = _dial_min; _dial_step > 0 && index <= _dial_max; index += _dial_step)
                {
                    // Add combo box
                    ComboBoxItem comboitem = new ComboBoxItem();
                    //set the combo box style to control the rolldown list
                    comboitem.Style = EvlerioWindowsUtility.GetComboBoxItemStyle();
                    // Each item copies the combo box's foreground and size and the component font
                    // size, and is drawn on a black background.
                    comboitem.Foreground = _dialValueCB.Foreground;
                    comboitem.Background = Brushes.Black;
                    comboitem.Width = _dialValueCB.Width;
                    comboitem.Height = _dialValueCB.Height;
                    comboitem.HorizontalAlignment = HorizontalAlignment.Stretch;
                    comboitem.VerticalAlignment = VerticalAlignment.Stretch;
                    comboitem.FontSize = _compFontSize;
                    // The text is the display form of the value plus the unit string; an item's
                    // position in the list is its only link back to the value.
                    comboitem.Content = convertObjectValueDisplayString(index) + GetUnitString();

                    _dialValueCB.Items.Add(comboitem);

                    // Only an entry exactly equal to _objectUIValue is selected; a value between
                    // steps, such as 7 with step 5, leaves nothing selected.
                    if (_objectUIValue == index)
                        selectItem = comboitem;
                }

                _dialValueCB.SelectedItem = selectItem;
            }
        }
        #endregion
    }
}
