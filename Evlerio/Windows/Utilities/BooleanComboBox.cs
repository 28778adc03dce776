using System;
using System.Windows;
using System.Windows.Controls;
using Evlerio.Utilities;
using System.Windows.Input;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Drop-down whose item texts "true" and "false" map to the boolean property.
    /// </summary>
    public class BooleanComboBox : PropertyInputUI
    {
        private ComboBox _comboBox;
        private Boolean _value;

        public BooleanComboBox()
        {
        }
        public override void Initialize(EvlerioPropertyType type, StackPanel maingrid, String objname)
        {
            base.Initialize(type, maingrid, objname);

            if ((maingrid == null) || (objname == null) || (objname.Equals("")))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "null argument exception");
                return;
            }
            if (_comboBox == null)
            {
                _comboBox = maingrid.FindName(objname) as ComboBox;
            }
            if (_comboBox == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "combo box " + objname);
                return;
            }
            _comboBox.SelectionChanged += (SelectionChangedEventHandler)EventHandlerValueChanged;
            _comboBox.KeyDown += new KeyEventHandler(EventHandlerKeypressed);
        }
        public override void SetEditable(bool edit)
        {
            base.SetEditable(edit);
            if (_comboBox != null)
            {
                _comboBox.Opacity = (edit ? 1 : NON_EDITABLE_OPACITY);
                foreach (ComboBoxItem item in _comboBox.Items)
                {
                    if (item != null)
                        item.IsEnabled = edit;
                }
            }
        }
        public void SetBooleanValue(Boolean value)
        {
            if (_comboBox != null)
            {
                // Handlers are detached so setting Text from code is not committed as a user
                // change.
                _comboBox.SelectionChanged -= (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown -= new KeyEventHandler(EventHandlerKeypressed);
                _value = value;

                // Text must match an item's content exactly for the selection to follow.
                _comboBox.Text = _value ? "true" : "false";

                _comboBox.SelectionChanged += (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown += new KeyEventHandler(EventHandlerKeypressed);
            }
        }
        private void EventHandlerValueChanged(Object sender, SelectionChangedEventArgs e)
        {
            Boolean boolValue;
            String text;

            if (_comboBox == null || _comboBox.SelectedItem == null)
            {
                return;
            }
            Boolean previousValue = _value;
            try
            {
                text = (String)((ComboBoxItem)_comboBox.SelectedItem).Content;

                // Only the exact, case-sensitive text "true" reads as true. Any other text, or
                // null, reads as false.
                if (text != null)
                    boolValue = text.Equals("true");
                else
                    boolValue = false;

                // There is no multi-edit branch here; only a changed value is written.
                if (boolValue != _value)
                {
                    _value = boolValue;

                    EvlerioPropertyData widgetData = new EvlerioPropertyData(_type);

                    Boolean ret = widgetData.AddProperty(_value, false, null, null);

                    InvokeUpdatedCallback(widgetData);
                }
            }
            catch (Exception error)
            {
                _value = previousValue; // back to the value from before this edit
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "combox changes failed due to" + error.Message);
                // The rollback sets Text with handlers attached. The handler then sees _value and
                // writes nothing.
                _comboBox.Text = _value ? "true" : "false"; //roll back
            }
        }

        private void EventHandlerKeypressed(Object sender, KeyEventArgs e)
        {
            // All keys are swallowed, so keyboard input does not change the selection through this
            // handler.
            e.Handled = true;
        }
    }
}
