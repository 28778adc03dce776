using System;

using System.Windows.Controls;
using System.Windows.Input;

using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Colour picker for one property; the selected item's text is the value sent on.
    /// </summary>
    public class ColorComboBox : PropertyInputUI
    {
        ComboBox m_comboBox;
        string m_previousData;

        public ColorComboBox()
            : base() { }

        /// <summary>
        /// The combo box is looked up only once; a later call with a different name keeps the first
        /// one found.
        /// </summary>
        public override void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname)
        {
            base.Initialize(type, maingrid, objname);

            if (maingrid == null || objname == null || objname == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "Main stackpanel and control name must not be empty. Unable to bind the data.");
                return;
            }

            if (m_comboBox == null)
                m_comboBox = maingrid.FindName(objname) as ComboBox;

            if (m_comboBox == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_DEBUG, "Editable control not found in stack panel." + objname);
                return;
            }

            // Each call adds the handlers again, so calling Initialize twice on the same control
            // raises each event twice.
            m_comboBox.SelectionChanged += new SelectionChangedEventHandler(this.OnComboBoxChanged);
            m_comboBox.KeyDown += new KeyEventHandler(this.OnComboBox_KeyDown);
        }

        public override void SetEditable(bool edit)
        {
            base.SetEditable(edit);

            if (m_comboBox != null)
            {
                m_comboBox.Opacity = edit ? 1.0 : NON_EDITABLE_OPACITY;
                foreach (ComboBoxItem item in m_comboBox.Items)
                    item.IsEnabled = edit ? true : false;
            }
        }

        /// <summary>
        /// Handlers are detached while the value is set from code, so that change is not sent back
        /// as a user edit.
        /// </summary>
        public override void SetMultipleDataValue()
        {
            if (m_comboBox != null)
            {
                m_comboBox.SelectionChanged -= this.OnComboBoxChanged;
                m_comboBox.KeyDown -= this.OnComboBox_KeyDown;
                m_comboBox.SelectedValue = NOT_SELECTED_VALUE;
                m_comboBox.SelectionChanged += new SelectionChangedEventHandler(this.OnComboBoxChanged);
                m_comboBox.KeyDown += new KeyEventHandler(this.OnComboBox_KeyDown);
            }
        }

        public void SetColorValue(string value)
        {
            if (m_comboBox != null) 
            {
                m_comboBox.SelectionChanged -= this.OnComboBoxChanged;
                m_comboBox.KeyDown -= this.OnComboBox_KeyDown;

                // A null value shows the multi-value text instead of clearing the selection.
                if (value != null)
                    m_previousData = value;
                else
                    m_previousData = NOT_SELECTED_VALUE;

                m_comboBox.SelectedValue = m_previousData;

                m_comboBox.SelectionChanged += new SelectionChangedEventHandler(this.OnComboBoxChanged);
                m_comboBox.KeyDown += new KeyEventHandler(this.OnComboBox_KeyDown);
            }
        }

        private void OnComboBoxChanged(object sender, SelectionChangedEventArgs e) 
        {
            if (this.m_comboBox == null || this.m_comboBox.SelectedItem == null)
                return;

            string previousValue = m_previousData;
            try
            {
                string newData = (string)((ComboBoxItem)this.m_comboBox.SelectedItem).Content;
                if (CheckNotSameValue(newData))
                    return;

                // During multi-edit of differing values, picking the same colour still sends an
                // update so every object gets it.
                if ((_isMultiEdit && !_isSameData) || newData != m_previousData)
                {
                    m_previousData = newData;
                    EvlerioPropertyData propertyData = new EvlerioPropertyData(_type);
                    propertyData.AddProperty(m_previousData, false, null, null);
                    this.InvokeUpdatedCallback(propertyData);
                }
            }
            catch (Exception ex)
            {
                m_previousData = previousValue; // back to the value from before this edit
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Editable control fails to update data. " + ex.ToString());
                // Puts back the last good value in the box after a failed update.
                this.m_comboBox.SelectedValue = m_previousData;
            }
        }
        private void OnComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
    }
}
