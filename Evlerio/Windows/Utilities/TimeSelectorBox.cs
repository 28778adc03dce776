using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Class to Abstract TimeSelectorBox functionality
    /// </summary>
    public class TimeSelectorBox : PropertyInputUI
    {
        private const string HOUR_LIST = "Hour";
        private const string MIN_LIST = "Minute";
        private ComboBox _hourbox;
        private ComboBox _minbox;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeSelectorBox" /> class.
        /// </summary>
        public TimeSelectorBox()
        {
            //do nothing
        }

        /// <summary>
        /// Initialize with Properties from the XML and the UI threads <para/>
        /// This version of initialize uses an hour and a minute combobox to keep track of Data internally
        /// </summary>
        /// <param name="type">Property Type</param>
        /// <param name="maingrid">UI thread container(Grid usually)</param>
        /// <param name="objname">Name of the UIObject</param>
        public override void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname)
        {
            base.Initialize(type, maingrid, objname); //not really needed but will be used for error checking 
            if (maingrid == null || objname == null || objname == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid Initialize Parameters during initialization of TimeSelectorBox");
                return;
            }
            _hourbox = maingrid.FindName(objname + HOUR_LIST) as ComboBox;
            _minbox = maingrid.FindName(objname + MIN_LIST) as ComboBox;

            if (_hourbox != null && _minbox != null)
            {
                _hourbox.SelectionChanged += new SelectionChangedEventHandler(MainUIThread_Combobox_SelectionChanged);
                _minbox.SelectionChanged += new SelectionChangedEventHandler(MainUIThread_Combobox_SelectionChanged);
            }
        }

        /// <summary>
        /// Shows the hour and minute of the given value as two-digit text, e.g. 7:05 becomes "07"
        /// and "05"; the date part is ignored.
        /// </summary>
        public void SetValue(DateTime data)
        {
            if ((_hourbox == null) || (_minbox == null)) return; //noop

            //Disconnect Selection change handler
            _hourbox.SelectionChanged -= new SelectionChangedEventHandler(MainUIThread_Combobox_SelectionChanged);
            _minbox.SelectionChanged -= new SelectionChangedEventHandler(MainUIThread_Combobox_SelectionChanged);

            // The handler is detached around these writes so that showing a value does not report
            // it back as a user edit.
            _hourbox.Text = data.Hour.ToString("00");
            _minbox.Text = data.Minute.ToString("00");

            //Reconnect Selection change handler
            _hourbox.SelectionChanged += new SelectionChangedEventHandler(MainUIThread_Combobox_SelectionChanged);
            _minbox.SelectionChanged += new SelectionChangedEventHandler(MainUIThread_Combobox_SelectionChanged);
        }

        /// <summary>
        /// Method to set whether the boxes can be used
        /// </summary>
        public override void SetEditable(bool edit)
        {
            if ((_hourbox == null) || (_minbox == null)) return; //noop

            _hourbox.IsEnabled = edit;
            _minbox.IsEnabled = edit;
        }

        /// <summary>
        /// Method to set the Multiple Values flag if a data is missing
        /// </summary>
        public override void SetMultipleDataValue()
        {
            if ((_hourbox == null) || (_minbox == null)) return; //noop

            _hourbox.SelectionChanged -= new SelectionChangedEventHandler(MainUIThread_Combobox_SelectionChanged);
            _minbox.SelectionChanged -= new SelectionChangedEventHandler(MainUIThread_Combobox_SelectionChanged);

            // "--" marks differing values across a multi-selection; the handler is detached so
            // this placeholder is not sent as a change.
            _hourbox.Text = "--";
            _minbox.Text = "--";            

            _hourbox.SelectionChanged += new SelectionChangedEventHandler(MainUIThread_Combobox_SelectionChanged);
            _minbox.SelectionChanged += new SelectionChangedEventHandler(MainUIThread_Combobox_SelectionChanged);
        }

        /// <summary>
        /// Method for the Combo box selection change handler
        /// </summary>
        private void MainUIThread_Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Does nothing until Initialize has found both combo boxes.
            if ((_hourbox == null) || (_minbox == null)) return;

            DateTime temp;
            int _hours = 0, _mins = 0;
            try
            {
                // An empty selection counts as zero, so picking only an hour yields that hour with
                // zero minutes.
                if (_hourbox.SelectedItem != null && ((ComboBoxItem)_hourbox.SelectedItem).Content != null)
                    _hours = Convert.ToInt16((_hourbox.SelectedItem as ComboBoxItem).Content);
                if (_minbox.SelectedItem != null && ((ComboBoxItem)_minbox.SelectedItem).Content != null)
                    _mins = Convert.ToInt16((_minbox.SelectedItem as ComboBoxItem).Content);
            }
            catch (Exception)
            {
                // Any item whose content does not convert to a number resets both parts to zero
                // rather than failing the edit.
                _hours = 0; _mins = 0;
            }
            // Only hour and minute matter; the date is fixed at 1/1/0001, so 14 and 30 give
            // 0001-01-01 14:30 local time.
            temp = new DateTime(1, 1, 1, _hours, _mins, 0, DateTimeKind.Local);
            
            EvlerioPropertyData data = new EvlerioPropertyData(_type);            
            bool __flg = data.AddProperty(temp, false, null, null);
            InvokeUpdatedCallback(data);
        }
    }
}
