using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Text box for a UInt32 kept within [_min, _max]. Input is committed on Enter or on focus
    /// loss, and a change is reported only when the committed value differs from the stored one.
    /// </summary>
    public class UInt32InputTextBox : InputTextBox
    {
        private UInt32 _value;
        private uint _max;
        private uint _min;

        public UInt32InputTextBox()
        {
        }

        public void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname, uint max, uint min)
        {
            // Base initialisation runs before the argument checks, so it happens even when the
            // checks below reject the arguments.
            base.Initialize(type, maingrid , objname);

            if (maingrid == null || objname == null || objname == string.Empty)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, EvlerioLiteral.GetString(EvlerioLiteralID.INIT_ARGUMENTS_EXCEPTION));
                return;
            }
            // When the arguments are rejected, both limits stay 0 and no key or focus handlers are
            // attached. In that state SetTextValue accepts only 0.
            if (max <= min || min > max)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.MIN_MAX_ERROR) + "; max = {0} min = {1}", max, min));
                return;
            }

            _max = max;
            _min = min;
            if (_textbox == null)
            {
                return;
            }

            _textbox.KeyDown += new KeyEventHandler(UIThread_KeyDownHandler);
            _textbox.LostFocus += new RoutedEventHandler(_OnLostFocus);

        }

        public void SetTextValue(UInt32 value)
        {
            // An out-of-range value is logged and ignored, leaving the stored value and text
            // unchanged.
            if (value > _max || value < _min)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.MIN_MAX_ERROR) + "; max = {0} min = {1} Value = {2}", _max, _min, value));
                return;
            }
            if (_textbox != null)
            {
                _value = value;
                _textbox.Text = _value.ToString();

            }
        }

        public void SetMax(UInt32 max)
        {
            _max = max;
            // The new maximum is stored even when it is not above the minimum; the check only
            // logs.
            if (_max <= _min)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.MIN_MAX_ERROR) + "; max = {0} min = {1}", _max, _min));
            }
        }

        public void SetMin(UInt32 min)
        {
            // The new minimum is stored even when it is not below the maximum; the check only
            // logs.
            _min = min;
            if (_max <= _min)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.MIN_MAX_ERROR) + "; max = {0} min = {1}", _max, _min));
            }
        }

        private void _OnLostFocus()
        {
            UInt32 value;
            EvlerioPropertyData data = null ;
            if (_textbox == null )
            {   
                return;
            }

            if ( this.CheckNotSameValue (_textbox.Text) ) 
            {   
                return;
            }

            UInt32 previousValue = _value;
            try
            {
                value = UInt32.Parse(_textbox.Text);

                // In multi-edit with differing data, the range check is bypassed, so any parsed
                // value is sent.
                if ((_isMultiEdit == true && _isSameData == false) || ((value >= _min) && (value <= _max)))
                {
                    // Nothing is sent when the parsed value equals the stored one, outside a
                    // differing multi-edit. Pressing Enter and then losing focus therefore reports
                    // at most once.
                    if ((_isMultiEdit == true && _isSameData == false) || _value != value)
                    {
                        _value = value;
                        data = new EvlerioPropertyData(_type);
                        data.AddProperty(value, false,null, null);
                        InvokeUpdatedCallback(data);
                    }
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, EvlerioLiteral.GetString(EvlerioLiteralID.INPUT_VALUE_ERROR));
                    _textbox.Text = _value.ToString();
                }
            }
            catch (Exception ex)
            {
                _value = previousValue; // back to the value from before this edit
                // UInt32.Parse throws on empty text, non-digits, or values above 4294967295. The
                // text then reverts to the last stored value, or the UI is refreshed in mixed
                // multi-edit.
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, EvlerioLiteral.GetString(EvlerioLiteralID.TEXT_CONVERSION_ERROR) + ex.ToString());
                if (_isMultiEdit == true && _isSameData == false)
                {
                    this.SetMultipleDataValue();
                }
                else
                {
                    _textbox.Text = _value.ToString();
                }
            }
        }

        private void _OnLostFocus(object sender, RoutedEventArgs e)
        {
            this._OnLostFocus();
        }

        protected  void UIThread_KeyDownHandler(object sender, KeyEventArgs e)
        {
            // Enter commits the same way focus loss does and is marked handled.
            if (e.Key == Key.Enter)
            {
                this._OnLostFocus();
                e.Handled = true;
            }
            else if (( e.Key>=Key .D0 && e.Key <=Key .D9 ) || (e.Key>=Key.NumPad0 && e.Key <=Key .NumPad9 ))
            {
                //All good no action
            }
            else
            {
                //Input digits only
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, EvlerioLiteral.GetString(EvlerioLiteralID.DIGITS_ONLY));
                // Every other key, including Backspace, Delete, Tab and the arrow keys, is marked
                // handled.
                e.Handled = true;
            }
        }
    }
}
