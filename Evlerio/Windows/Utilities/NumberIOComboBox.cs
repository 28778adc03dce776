// Stand-in: the number drop-down used by the property editor (I/O counts, frequency bands, line
// thickness, font size). The class was not in the tree; it is written here after its siblings
// StringComboBox and BooleanComboBox.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Drop-down of whole numbers. The choices come from SetSelectionValues or from the items the
    /// combo box already holds; the chosen number is written to the property as an int.
    /// </summary>
    public class NumberIOComboBox : PropertyInputUI
    {
        private ComboBox _comboBox;
        private int _value;

        public NumberIOComboBox()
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
                foreach (object item in _comboBox.Items)
                {
                    if (item is ComboBoxItem)
                        ((ComboBoxItem)item).IsEnabled = edit;
                }
            }
        }

        public override void SetMultipleDataValue()
        {
            if (_comboBox != null)
            {
                // Handlers are detached while Text is set, so the placeholder is not committed.
                _comboBox.SelectionChanged -= (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown -= new KeyEventHandler(EventHandlerKeypressed);
                _comboBox.Text = NOT_SELECTED_VALUE;
                _comboBox.SelectionChanged += (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown += new KeyEventHandler(EventHandlerKeypressed);
            }
        }

        /// <summary>
        /// Replaces the choices. Null, which the editor passes when the selected objects differ,
        /// leaves the list empty. The item equal to the current value is selected.
        /// </summary>
        public void SetSelectionValues(ushort[] values)
        {
            if (_comboBox != null)
            {
                _comboBox.SelectionChanged -= (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown -= new KeyEventHandler(EventHandlerKeypressed);

                _comboBox.Items.Clear();
                ComboBoxItem selected = null;
                if (values != null)
                {
                    for (int i = 0; i < values.Length; ++i)
                    {
                        ComboBoxItem ci = new ComboBoxItem();
                        ci.BorderBrush = new SolidColorBrush();
                        ci.Foreground = _comboBox.Foreground;
                        ci.Background = _comboBox.Background;
                        ci.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        ci.VerticalContentAlignment = VerticalAlignment.Stretch;
                        ci.Content = values[i].ToString();
                        if (values[i] == _value)
                            selected = ci;
                        _comboBox.Items.Add(ci);
                    }
                }
                _comboBox.SelectedItem = selected;

                _comboBox.SelectionChanged += (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown += new KeyEventHandler(EventHandlerKeypressed);
            }
        }

        /// <summary>
        /// Shows the value without reporting it back as a user change.
        /// </summary>
        public void SetIOValue(int value)
        {
            if (_comboBox != null)
            {
                _comboBox.SelectionChanged -= (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown -= new KeyEventHandler(EventHandlerKeypressed);
                _value = value;

                // Text selects the item whose text is the number, if the list holds one.
                _comboBox.Text = _value.ToString();

                _comboBox.SelectionChanged += (SelectionChangedEventHandler)EventHandlerValueChanged;
                _comboBox.KeyDown += new KeyEventHandler(EventHandlerKeypressed);
            }
        }

        private void EventHandlerValueChanged(Object sender, SelectionChangedEventArgs e)
        {
            if (_comboBox == null || _comboBox.SelectedItem == null)
            {
                return;
            }
            int previousValue = _value;
            try
            {
                // Items may be ComboBoxItems (built here or in XAML) or plain values.
                object item = _comboBox.SelectedItem;
                String text = Convert.ToString((item is ComboBoxItem) ? ((ComboBoxItem)item).Content : item);

                if (CheckNotSameValue(text))
                    return;

                int newValue = Int32.Parse(text);

                // In a differing multi-edit, even an unchanged choice is written, so every
                // selected item receives it.
                if ((_isMultiEdit && _isSameData == false) || (newValue != _value))
                {
                    _value = newValue;

                    EvlerioPropertyData widgetData = new EvlerioPropertyData(_type);
                    widgetData.AddProperty(_value, false, null, null);

                    InvokeUpdatedCallback(widgetData);
                }
            }
            catch (Exception error)
            {
                _value = previousValue; // back to the value from before this edit
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "number combo box change failed: " + error.Message);

                if (_isMultiEdit && _isSameData == false)
                {
                    SetMultipleDataValue();
                    return;
                }
                SetIOValue(_value); //roll back
            }
        }

        private void EventHandlerKeypressed(Object sender, KeyEventArgs e)
        {
            // Keys do not change the choice; only the mouse selects.
            e.Handled = true;
        }
    }
}
