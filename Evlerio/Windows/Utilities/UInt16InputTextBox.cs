using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evlerio.Utilities;


namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Class to Abstact a UInt16 Input textbox ie unsigned 16-bit number <para/>
    /// can be extended to 32 bit also
    /// </summary>
    public class UInt16InputTextBox : InputTextBox
    {
        /// <summary>
        /// Last accepted value; restored into the box whenever typed text is rejected.
        /// </summary>
        private UInt16 _current;//Store the last good value
        private UInt16 _max;
        private UInt16 _min;

        /// <summary>
        /// Initializes a new instance of the <see cref="UInt16InputTextBox" /> class.
        /// </summary>
        public UInt16InputTextBox() 
        {
            //noop
        }        

        /// <summary>
        /// Initialize with Properties from the XML and the UI threads
        /// </summary>
        /// <param name="type">Property Type</param>
        /// <param name="maingrid">UI thread container(Grid usually)</param>
        /// <param name="objname">Name of the UIObject</param>
        public void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname, UInt16 max, UInt16 min)
        {
            base.Initialize(type, maingrid, objname);//not really needed but will be used for error checking

            if (maingrid == null || objname == null || objname == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid Initialize Parameters during initialization of UInt16InputTextBox");
                return;
            }

            // Requires min strictly below max, e.g. min 5 with max 5 is refused and the old bounds
            // stay.
            if (max == min || min > max)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Invalid Max or Min Parameters because Min cannot be >= Max during initialization of UInt6InputTextBox, Pramater Set Max - {0} , Min - {1}", max, min));
                return;
            }

            this._max = max;
            this._min = min;

            if (_textbox != null)
            {
                //Add the keypress eventhandler
                _textbox.KeyDown += new KeyEventHandler(UIThread_KeyDownHandler);
                _textbox.LostFocus += new RoutedEventHandler(MainUIThread_TextBox_LostFocus);
            }
        }
        
        /// <summary>
        /// Sets the text value or the textbox
        /// </summary>
        public void SetTextValue(UInt16 value)
        {
            // Values outside min..max inclusive are logged and not shown; the box keeps its
            // previous text.
            if (value > _max || value < _min)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Error in SetValue() call to UInt16InputTextBox, value passed overflow or underflows values of Max - {0} , Min - {1} , Value - {2}", _max, _min, value));
                return;
            }

            if (_textbox != null)
            {
                _current = value;
                _textbox.Text = _current.ToString();
            }
        }

        /// <summary>
        /// Sets the max.
        /// </summary>
        /// <param name="max">The max.</param>
        public void SetMax(UInt16 max)
        {
            // The bound is stored even when invalid; the check only logs it, so set the bounds in
            // an order that keeps min below max.
            this._max = max;
            if (_max == _min || _min > _max)//check for validity for max and min values
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Invalid Max or Min Parameters because Min cannot be >= Max during initialization of SetMax() method in UInt6InputTextBox, Pramater Set Max - {0} , Min - {1}", _max, _min));
        }

        public void SetMin(UInt16 min)
        {
            this._min = min;
            if (_max == _min || _min > _max)
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Invalid Max or Min Parameters because Min cannot be >= Max during initialization of SetMin() method in UInt6InputTextBox, Pramater Set Max - {0} , Min - {1}", _max, _min));
        }

        /// <summary>
        /// Method for the Validating value when focus is lost
        /// </summary>
        private void ValidateValue()
        {
            if (_textbox == null) return; //noop

            // Returns when the helper reports the string as bad, leaving the text as typed.
            if (CheckNotSameValue(_textbox.Text)) return; //return when the string is bad, this check is here in case this method becomes a handler                

            UInt16 previousValue = _current;
            try
            {
                // Throws on empty text, non digits, or values above 65535; the catch handles all
                // of these.
                UInt16 temp = Convert.ToUInt16(_textbox.Text);

                // While editing several objects that share one value, the bounds check is skipped;
                // otherwise only min..max inclusive is accepted.
                if ((_isMultiEdit && _isSameData) || (temp >= _min && temp <= _max)) //check to see if the values are withing the bounds       
                {
                    // Unchanged values send nothing, so leaving focus after Return does not send
                    // the same value twice.
                    if ((_isMultiEdit && !_isSameData) || _current != temp)//update only when the values are different, or all items get one value
                    {
                        _current = temp;

                        //create a data packet and send it up to the dispatcher
                        EvlerioPropertyData data = new EvlerioPropertyData(_type); ;
                        bool __flg = data.AddProperty(temp, false, null, null);
                        InvokeUpdatedCallback(data);
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "Bad String in nput save");
                    _textbox.Text = _current.ToString();
                }
            }
            catch (Exception e)
            {
                _current = previousValue; // back to the value from before this edit
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, string.Format("Error Saving UInt16 Value {0}", e.Message));
                // With differing values in a multi-edit there is no single value to restore, so
                // the multiple-values placeholder is shown instead.
                if (_isMultiEdit && !_isSameData) SetMultipleDataValue();//show the multiple-values placeholder for the bad input
                else
                    _textbox.Text = _current.ToString();
            }
        }

        /// <summary>
        /// Eventhandler for the Lost focus of the textbox
        /// </summary>
        private void MainUIThread_TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.ValidateValue();
        }

        /// <summary>
        /// KeyDown Handler for the textbox, checks for the Return Key to Save the Input <para /> and also checks for bad characters entered
        /// </summary>
        protected void UIThread_KeyDownHandler(object sender, KeyEventArgs e)
        {
            // Return commits the value immediately and is marked handled so it goes no further.
            if (e.Key == Key.Return)
            {
                this.ValidateValue();
                e.Handled = true; return;
            }

            // Non digit keys are only logged, not blocked; bad text is caught when the value is
            // validated.
            if (!((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))) //Conditions to check if keys other than digits are entered
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Bad Keys entered for StringInput, ignored , doing nothing");
        }
    }
}
