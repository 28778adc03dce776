using System;
using System.Windows;
using System.Windows.Controls;
using Evlerio.Utilities;
using System.Windows.Input;
using System.Windows.Media;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Drop-down of strings. The first item, Strings.text_none, stands for no value and is written
    /// to the property as null.
    /// </summary>
    public class StringComboBox : PropertyInputUI
    {
        private ComboBox _comboBox;
        private String _value;

        public StringComboBox()
        {
        }
        // values defaults, so the editor's three-argument call reaches this set-up.
        public void Initialize(EvlerioPropertyType type, StackPanel maingrid, String objname, String[] values = null)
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
                // Each item is cast to ComboBoxItem, so the list must hold only ComboBoxItems, as
                // SetSelectionValues adds.
                foreach (ComboBoxItem item in _comboBox.Items)
                {
                    item.IsEnabled = edit;
                }
            }
        }

        public override void SetMultipleDataValue()
        {
            if (_comboBox != null)
            {
                // Handlers are detached while Text is set, so this programmatic change is not
                // committed. Removing with a new delegate instance works because delegates compare
                // by target and method.
                _comboBox.SelectionChanged -= (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown -= new KeyEventHandler(EventHandlerKeypressed);
                _comboBox.Text = NOT_SELECTED_VALUE;
                _comboBox.SelectionChanged += (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown += new KeyEventHandler(EventHandlerKeypressed);
            }
        }

        public void SetSelectionValues(String[] values)
        {
            if (_comboBox != null)
            {
                if (_comboBox.Items != null)
                {
                    _comboBox.Items.Clear();

                    int valueLength;
                    int i;
                    // The default item is always first. It stays selected when _value matches no
                    // entry. Example: values {"a","b"} with _value "b" gives DEFAULT, a, b with b
                    // selected.
                    ComboBoxItem ci = new ComboBoxItem();
                    ci.BorderBrush = new SolidColorBrush();
                    ci.Height = _comboBox.Height;
                    ci.Width = _comboBox.Width;
                    ci.Foreground = _comboBox.Foreground;
                    ci.Background = _comboBox.Background;
                    ci.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    ci.VerticalContentAlignment = VerticalAlignment.Stretch;
                    ci.Content = Strings.text_none;
                    _comboBox.Items.Add(ci);
                    ComboBoxItem comboxItem = ci;

                    if (values != null && values.Length > 0)
                    {
                        valueLength = values.Length;
                        for (i = 0; i < valueLength; ++i)
                        {
                            ci = new ComboBoxItem();
                            ci.BorderBrush = new SolidColorBrush();
                            ci.Height = _comboBox.Height;
                            ci.Width = _comboBox.Width;
                            ci.Foreground = _comboBox.Foreground;
                            ci.Background = _comboBox.Background;
                            ci.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                            ci.VerticalContentAlignment = VerticalAlignment.Stretch;
                            ci.Content = values[i];
                            // Entries must be non-null. If _value occurs more than once, the last
                            // match is selected.
                            if (values[i].Equals(_value))
                                comboxItem = ci;
                            _comboBox.Items.Add(ci);
                        }
                    }

                    // Handlers are detached while the item is selected, as in SetStringValue, so
                    // filling the list writes nothing to the property.
                    _comboBox.SelectionChanged -= (SelectionChangedEventHandler)EventHandlerValueChanged;
                    _comboBox.SelectedItem = comboxItem;
                    _comboBox.SelectionChanged += (SelectionChangedEventHandler)EventHandlerValueChanged;
                }
            }
        }
        public void SetStringValue(String value)
        {
            if (_comboBox != null)
            {
                _comboBox.SelectionChanged -= (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown -= new KeyEventHandler(EventHandlerKeypressed);

                // Null is stored as the default text, so _value is never null after this call.
                if (value != null)
                    _value = value;
                else
                    _value = Strings.text_none;

                _comboBox.Text = _value;

                _comboBox.SelectionChanged += (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown += new KeyEventHandler(EventHandlerKeypressed);
            }
        }
        private void EventHandlerValueChanged(Object sender, SelectionChangedEventArgs e)
        {
            String newValue;
            if (_comboBox == null || _comboBox.SelectedItem == null)
            {
                return;
            }
            String previousValue = _value;
            try
            {
                // Items must be ComboBoxItems with string content. Anything else throws into the
                // catch.
                newValue = (String)((ComboBoxItem)_comboBox.SelectedItem).Content;

                if (CheckNotSameValue(newValue))
                    return;

                // In a differing multi-edit, even an unchanged choice is written, so every
                // selected item receives it.
                if (((_isMultiEdit == true) && (_isSameData == false)) || (newValue != _value))
                {
                    _value = newValue;

                    String settingValue;
                    // The default entry clears the property by writing null.
                    if (_value.Equals(Strings.text_none))
                        settingValue = null;
                    else
                        settingValue = _value;

                    EvlerioPropertyData widgetData = new EvlerioPropertyData(_type);
                    Boolean ret = widgetData.AddProperty(settingValue, false, null, null);
                    
                    InvokeUpdatedCallback(widgetData);
                }

            }
            catch (Exception error)
            {
                _value = previousValue; // back to the value from before this edit
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "combox changes failed due to" + error.Message);

                // In a differing multi-edit there is no single previous value, so the
                // multiple-values placeholder is shown again instead of the local rollback.
                if (_isMultiEdit && _isSameData == false)
                {
                    SetMultipleDataValue();
                    return;
                }

                _comboBox.Text = _value; //roll back
            }
        }

        private void EventHandlerKeypressed(Object sender, KeyEventArgs e)
        {
            // Every key reaching this handler is marked handled, so none bubbles further.
            e.Handled = true;
        }
    }
}
