/*
 * Edits one unsigned 64-bit property in a text box that accepts only digit keys, within an
 * inclusive minimum and maximum. Initialize checks the range and hooks Enter and focus loss to
 * AcceptValue. AcceptValue parses the text, range-checks it and sends an update through the base
 * callback. SetTextValue, SetMax and SetMin change the shown value and the bounds from code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    public class UInt64InputTextBox : InputTextBox
    {
        private UInt64 _value_stored;

        /// <summary>
        /// Both bounds start at 0, so until a valid range is set SetTextValue accepts only 0.
        /// </summary>
        private UInt64 _max_value;

        private UInt64 _min_value;

        public UInt64InputTextBox()
        {

        }

        public void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname, ulong max, ulong min)
        {
            base.Initialize(type, maingrid, objname);
            if (maingrid == null || objname == null || objname == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, Strings.LogError_Invalid_RegisteredSubSystem);
                return;
            }
            // An empty or reversed range logs and returns before the bounds are stored and the
            // handlers hooked, so the box then never commits edits.
            if (max == min || min > max)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format(Strings.Uint64InputTextBox_Format, max, min));
                return;
            }
            _max_value = max;
            _min_value = min;
            if (_textbox == null)
            {
                return;
            }

            this._textbox.PreviewKeyDown += new KeyEventHandler(this.PreviewKeyDown);
            this._textbox.LostFocus += new RoutedEventHandler(this.LostFocus);
        }

        public void SetTextValue(UInt64 value)
        {
            // Out-of-range values are logged and ignored, leaving the previous text and stored
            // value in place.
            if ((value > _max_value) || (value < _min_value))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format(Strings.Uint64InputTextBox_OutOfRangeErr, _max_value, _min_value, value));
                return;
            }
            if (_textbox != null)
            {
                _value_stored = value;
                this._textbox.Text = _value_stored.ToString();
            }
        }

        /// <summary>
        /// The new bound is kept even when it makes the range invalid, and only an error is logged;
        /// SetMin behaves the same way.
        /// </summary>
        public void SetMax(UInt64 max)
        {
            _max_value = max;
            if ((_max_value != _min_value) && (_min_value <= _max_value))
            {
                // valid
            }
            else
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format(Strings.Uint64InputTextBox_Format, _max_value, _min_value));
        }

        public void SetMin(UInt64 min)
        {
            _min_value = min;
            if ((_max_value == _min_value) || (_min_value > _max_value))
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format(Strings.Uint64InputTextBox_Format, _max_value, _min_value));
            else
            {
                // valid
            }
        }

        private void AcceptValue()
        {
            UInt64 data;
            EvlerioPropertyData param = null;
            if (_textbox == null)
                return;
            // if input text is same as stored text, just return
            if (this.CheckNotSameValue(this._textbox.Text)) return;

            UInt64 previousValue = _value_stored;
            try
            {
                // UInt64.Parse throws on empty text, on non-digits and on values above
                // UInt64.MaxValue, and the catch below handles these cases.
                data = UInt64.Parse(this._textbox.Text);
                // Example with min 1 and max 100: typing 150 logs a warning and restores the
                // stored text, but in a multi-edit with differing values 150 is sent without a
                // range check.
                if (_isMultiEdit && !_isSameData || ((data >= _min_value) && (data <= _max_value)))
                {
                    // A change is sent only when the value differs from the stored one, or to
                    // give every item of a differing multi-edit the one value.
                    if ((_isMultiEdit && !_isSameData) || _value_stored != data)
                    {
                        _value_stored = data;
                        param = new EvlerioPropertyData(_type);
                        param.AddProperty(data, false, null, null);
                        this.InvokeUpdatedCallback(param);
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, Strings.LogWarn_invalideinput);
                    this._textbox.Text = _value_stored.ToString();
                }
            }
            catch (Exception e)
            {
                _value_stored = previousValue; // back to the value from before this edit
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format(Strings.LogWarn_exception + "{0}", e));
                if (_isMultiEdit && !_isSameData)
                    this.SetMultipleDataValue();
                else
                    this._textbox.Text = _value_stored.ToString();
            }
        }

        private void LostFocus(object sender, RoutedEventArgs e)
        {
            this.AcceptValue();
        }

        private void PreviewKeyDown(object o, KeyEventArgs e)
        {
            if ((e.Key == Key.Return))
            {
                this.AcceptValue();
                e.Handled = true;
            }
            else if ((e.Key < Key.D0) || (e.Key > Key.D9 && e.Key < Key.NumPad0) || (e.Key > Key.NumPad9))
            {
                // Reached for any key except the digit-row and keypad digit keys; Backspace,
                // Delete, Tab and the arrow keys have Key values below D0, so they are blocked and
                // logged as well.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, Evlerio.Utilities.Strings.LogError_InputNotAllowed);
                e.Handled = true;
            }

        }
    }
}
