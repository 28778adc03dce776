using System;
using System.Windows;
using System.Windows.Controls;
using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Binds a CheckBox, found by name in the StackPanel, to one property. It writes the checked
    /// state into that property's data object and raises a change event.
    /// </summary>
    public class BooleanCheckBox : PropertyInputUI
    {
        private CheckBox _checkBox;
        private Boolean _value = false;

        public BooleanCheckBox()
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
            if (_checkBox == null)
            {
                _checkBox = maingrid.FindName(objname) as CheckBox;
            }
            if (_checkBox == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "combo box " + objname);
                return;
            }
            // WPF raises only one of Checked or Unchecked per toggle, so both go to the same
            // handler.
            _checkBox.Unchecked += new RoutedEventHandler(delegate (object s, RoutedEventArgs e) { EventHandlerValueChanged(s, e); });
            _checkBox.Checked += new RoutedEventHandler(delegate (object s, RoutedEventArgs e) { EventHandlerValueChanged(s, e); });
        }
        public override void SetEditable(bool edit)
        {
            base.SetEditable(edit);
            if (_checkBox != null)
            {
                _checkBox.IsEnabled = edit;
                _checkBox.Opacity = (edit ? 1 : NON_EDITABLE_OPACITY);
            }
        }
        public void SetBooleanValue(Boolean value)
        {
            if (_checkBox != null)
            {
                // _value is updated before IsChecked. When the Checked/Unchecked handler runs, it
                // finds no difference, so it writes nothing and raises no event.
                _value = value;
                _checkBox.IsChecked = _value;
            }
        }
        private void EventHandlerValueChanged(Object sender, RoutedEventArgs e)
        {
            if (_checkBox == null)
            {
                return;
            }
            Boolean previousValue = _value;
            try
            {
                // IsChecked.Value throws while IsChecked is null. That lands in the catch below.
                Boolean checkBoxValue = _checkBox.IsChecked.Value;

                if (checkBoxValue != _value)
                {
                    _value = checkBoxValue;

                    EvlerioPropertyData widgetData = new EvlerioPropertyData(_type);

                    Boolean ret = widgetData.AddProperty(_value, false, null, null);

                    InvokeUpdatedCallback(widgetData);
                }
            }
            catch (Exception error)
            {
                _value = previousValue; // back to the value from before this edit
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "checkbox changes value error" + error.Message);
                // Setting IsChecked here re-enters the handler. It equals _value there, so no
                // second write happens.
                _checkBox.IsChecked = _value;
            }
        }
    }
}
