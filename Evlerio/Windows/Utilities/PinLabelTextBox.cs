/*
 * Adds 32 input and 32 output pin label text boxes to a property editor, finding them by formatted
 * name in the given panel. It can then fill all of them with the multiple-values marker, or enable
 * or disable them and dim them together with the base control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    public class PinLabelTextBox : PropertyInputUI
    {
        private const string _INPINLABELTEXTPART = "XPART_InPinLabel";

        private const string _OUTPINLABELTEXTPART = "XPART_OutPinLabel";

        /// <summary>
        /// One slot per pin index from 0 to 31; a slot stays null when no element with the
        /// formatted name exists or that element is not a TextBox, and the other methods skip null
        /// slots.
        /// </summary>
        protected TextBox[] _inPinLabels = new TextBox[32];

        protected TextBox[] _outPinLabels = new TextBox[32];

        public PinLabelTextBox()
        {

        }

        public override void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname)
        {

            base.Initialize(type, maingrid, objname);
            // Checked after the base set-up; on failure the arrays stay all null, so the later
            // methods change nothing.
            if ((maingrid == null) || (objname == null) || (objname == ""))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, Strings.LogError_Invalid_RegisteredSubSystem);
                return;
            }
            for (int i = 0; i < 32; i++)
            {
                // Pin index i fills the name format, so the elements in the panel must be numbered
                // the same way, starting at 0.
                _inPinLabels[i] = maingrid.FindName(String.Format(Strings.PinLabel_In, i)) as TextBox;
                _outPinLabels[i] = maingrid.FindName(String.Format(Strings.PinLabel_Out, i)) as TextBox;
            }
        }

        public override void SetMultipleDataValue()
        {
            for (int i = 0; i < 32; i++)
            {

                if (_inPinLabels[i] != null)
                {
                    _inPinLabels[i].Text = Evlerio.Utilities.Strings.common_text_multiple_values;
                }
                if (_outPinLabels[i] != null)
                {
                    _outPinLabels[i].Text = Evlerio.Utilities.Strings.common_text_multiple_values;
                }
            }
        }

        public override void SetEditable(bool edit)
        {
            base.SetEditable(edit);

            for (int i = 0; i < 32; i++)
            {
                if (_inPinLabels[i] != null)
                {
                    _inPinLabels[i].IsEnabled = edit ? true : false;
                    // Disabled boxes are also dimmed to the base class opacity.
                    _inPinLabels[i].Opacity = edit ? 1.0 : NON_EDITABLE_OPACITY;
                }
                if (_outPinLabels[i] != null)
                {
                    _outPinLabels[i].IsEnabled = edit ? true : false;
                    _outPinLabels[i].Opacity = edit ? 1.0 : NON_EDITABLE_OPACITY;
                }
            }
        }
    }
}
