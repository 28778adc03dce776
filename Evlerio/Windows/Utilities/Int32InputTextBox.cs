using System.Windows.Controls;
using Evlerio.Utilities;
using System.Windows.Input;
using System.Windows;
using System;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Text box for whole numbers within [min, max], both bounds inclusive. The value is committed
    /// on Enter or when focus is lost.
    /// </summary>
    public class Int32InputTextBox : InputTextBox
    {
        private int txtBoxValue = 0;
        private int txtBoxMaxValue = 0;
        private int txtBoxMinValue = 0;

        public Int32InputTextBox ()
        {
        }
        /// <summary>
        /// Init TextBox with proper values
        /// </summary>
        /// <param name="type">what kind of type user want to control</param>
        /// <param name="maingrid">user layout stack panel</param>
        /// <param name="objname">UI object name in WPF</param>
        /// <param name="max">maxValue required in text box</param>
        /// <param name="min">minValue required in text box</param>
        public void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname, int max, int min)
        {
            base.Initialize(type, maingrid, objname);

            if ((maingrid == null) || (objname == null) || (objname.Equals("")))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "This null or empty should not happen");
                return;
            }

            // Equal or reversed bounds return before the handlers are attached. The box then never
            // commits typed text.
            if (max == min || min > max)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("max {0} min {1} argument exception", max, min));
                return;
            }
            
            txtBoxMaxValue = max;
            txtBoxMinValue = min;
            if (_textbox == null)
            {
                return;
            }

            // Each successful Initialize call attaches another pair of handlers.
            _textbox.KeyDown += new KeyEventHandler(delegate(object s, KeyEventArgs e) { EventHandlerKeypressed(s, e); });
            _textbox.LostFocus += new RoutedEventHandler(delegate(object s, RoutedEventArgs e) { EventHandlerLostFocus(s, e); });
 
        }
       /// <summary>
       /// Update Text Box as well as local member value, with new value
       /// </summary>
       /// <param name="value">text will be set into TextBox</param>
        public void SetTextValue(Int32 value)
        {
            // Before a successful Initialize both bounds are 0, so only 0 is accepted.
            if (value > txtBoxMaxValue || value < txtBoxMinValue)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("UInt32InputTextBox set text value Failed! max value is {0} min value is {1} input value is {2}", txtBoxMaxValue, txtBoxMinValue, value));
                return;
            }

            if (_textbox != null)
            {
                // txtBoxValue is set together with the text. A later focus-loss commit then finds
                // no change and raises nothing.
                txtBoxValue = value;
                _textbox.Text = txtBoxValue.ToString();
            }
        }
         /// <summary>
        /// Set a new maximum value for the text box.
        /// </summary>
        /// <param name="max">new maximum value.</param>
        public void SetMax(int max)
        {
            // The bound is stored even when it conflicts; only a warning is logged. Example: min
            // 10 with SetMax(5) makes every value fail the range checks.
            txtBoxMaxValue = max;

            if (txtBoxMaxValue == txtBoxMinValue || txtBoxMinValue > txtBoxMaxValue)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("UInt32InputTextBox set max value Failed! max value is {0} min value is {1}", txtBoxMaxValue, txtBoxMinValue));
            }
        }
        /// <summary>
        /// Set a new minimum value for the text box.
        /// </summary>
        /// <param name="min">new minimum value.</param>
        public void SetMin(int min)
        {
            txtBoxMinValue = min;

            if (txtBoxMaxValue == txtBoxMinValue || txtBoxMinValue > txtBoxMaxValue)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("UInt32InputTextBox set min value Failed! max value is {0} min value is {1}", txtBoxMaxValue, txtBoxMinValue));
            }            
        }
        /// <summary>
        /// Validate the text of the text box and commit it as the new value.
        /// </summary>
        private void EventHandlerValueChanged()
        {
            Int32 textValue;

            if (_textbox == null)
            {
                return;
            }
            // The multiple-values placeholder (or no text) is not a value and must not be
            // committed.
            if (CheckNotSameValue(_textbox.Text))
                return; //we're rolling back the value of this instance; no event required.
            int previousValue = txtBoxValue;
            try
            {
                textValue = Int32.Parse(_textbox.Text);

                // When several items with differing values are edited together, any parsed number
                // is taken. Otherwise it must lie within [min, max].
                if ((_isMultiEdit && _isSameData == false) || (textValue >= txtBoxMinValue && textValue <= txtBoxMaxValue))
                {
                    // An unchanged value writes nothing, so Enter followed by focus loss commits
                    // only once; in a differing multi-edit it is written to every item.
                    if ((_isMultiEdit && _isSameData == false) || txtBoxValue != textValue)
                    {
                        txtBoxValue = textValue;

                        EvlerioPropertyData widgetData = new EvlerioPropertyData(_type);

                        widgetData.AddProperty(textValue, false, null, null);

                        InvokeUpdatedCallback(widgetData);
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "UInt32InputTextBox set text failed due to value can not be set!");
                    // Out-of-range text is replaced with the last committed value.
                    _textbox.Text = txtBoxValue.ToString();
                }
            }
            catch (Exception error)
            {
                txtBoxValue = previousValue; // back to the value from before this edit
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "UInt32InputTextBox set value failed!" + error.Message);
                // In a differing multi-edit, a failed parse or write puts the multiple-values
                // placeholder back, since there is no single previous value.
                if (_isMultiEdit && _isSameData == false)
                {
                    SetMultipleDataValue();
                }
                else
                {
                    _textbox.Text = txtBoxValue.ToString(); //roll back
                }
            }
        }
        /// <summary>
        /// event handler when Textbox loses focus.
        /// </summary>
        /// <param name="sender">text box.</param>
        /// <param name="e">eventargs.</param>
        private void EventHandlerLostFocus(object sender, RoutedEventArgs e)
        {
            EventHandlerValueChanged();
        }
        /// <summary>
        /// event handler when Textbox get key down event.
        /// </summary>
        /// <param name="sender">text box.</param>
        /// <param name="e">eventargs.</param>
        private void EventHandlerKeypressed(object sender, KeyEventArgs e)
        {
            if (_textbox == null)
            {
                return;
            }
            if (e.Key == Key.Return)
            {
                // Enter commits and is then marked handled so it goes no further.
                EventHandlerValueChanged();

                e.Handled = true;
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9)
                || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                )
            {
                //we allow this case!
            }
            else if (((e.Key == Key.OemMinus) || (e.Key == Key.Subtract))
                && (_textbox.Text.Length <= 1))
            {
                //we allow this case!
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "key base limit.");

                // Keys other than digits and the allowed minus are marked handled here. The commit
                // still checks the range on its own.
                e.Handled = true;
            }
        }
    } //class Int32InputTextBox : InputTextBox
} //namespace Evlerio.Windows.Utilities
