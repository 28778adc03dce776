using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Class to Abstract DateSelectorBox functionality
    /// </summary>
    public class DateSelectorBox : PropertyInputUI
    {
        /// <summary>
        /// The framework date picker; its SelectedDate is nullable.
        /// </summary>
        private DatePicker _datepicker;
        /// <summary>
        /// Last date shown by SetValue, used to restore the picker when a user edit cannot be read.
        /// </summary>
        private DateTime _currentDate;        

        /// <summary>
        /// Initializes a new instance of the <see cref="DateSelectorBox" /> class.
        /// </summary>
        public DateSelectorBox() 
        {
            //noop
        }

        /// <summary>
        /// Initialize with Properties from the XML and the UI threads
        /// </summary>
        /// <param name="type">Property Type</param>
        /// <param name="maingrid">UI thread container(Grid usually)</param>
        /// <param name="objname">Name of the UIObject</param>
        public override void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname)
        {
            base.Initialize(type, maingrid, objname);//not really needed but will be used for error checking

            if (maingrid == null || objname == null || objname == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid Initialize Parameters during initialization of DateSelectorBox");
                return;
            }

            _datepicker = maingrid.FindName(objname) as DatePicker;

            if (_datepicker != null)
                _datepicker.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(MainUIThread_DatePicker_SelectionChanged);
        }
        
        /// <summary>
        /// Sets the date value for the datepicker
        /// </summary>
        /// <param name="data">Data from property</param>
        public void SetValue(DateTime data)
        {
            if (_datepicker == null) return; //noop

            // Detached so a date set from code is not echoed back as a user change.
            _datepicker.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(MainUIThread_DatePicker_SelectionChanged);
            _currentDate = data;
            _datepicker.SelectedDate = _currentDate;            
            _datepicker.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(MainUIThread_DatePicker_SelectionChanged);
        }

        /// <summary>
        /// Method to set whether the datepicker can be used
        /// </summary>
        public override void SetEditable(bool edit)
        {
            _datepicker.IsEnabled = edit;
        }

        /// <summary>
        /// Method to set the Multiple Values flag if a data is missing
        /// </summary>
        public override void SetMultipleDataValue()
        {
            _datepicker.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(MainUIThread_DatePicker_SelectionChanged);

            // DateTime.MinValue is used as the marker for differing values across a
            // multi-selection.
            _datepicker.SelectedDate = DateTime.MinValue; 

            _datepicker.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(MainUIThread_DatePicker_SelectionChanged);          
        }

        public void SetVisibility(Visibility visible)
        {
            if (_datepicker != null)
                _datepicker.Visibility = visible;
        }

        /// <summary>
        /// Datepicker selection changed handler for the UI thread
        /// </summary>
        private void MainUIThread_DatePicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EvlerioPropertyData data = null; 
            try
            {
                // Throws when the user clears the date; the catch then puts back the last date set
                // from code.
                DateTime __datetime = _datepicker.SelectedDate.Value;                

                data = new EvlerioPropertyData(_type); ;
                bool __flg = data.AddProperty(__datetime, false, null, null);
                InvokeUpdatedCallback(data);
            }
            catch (Exception)
            {
                _datepicker.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(MainUIThread_DatePicker_SelectionChanged);
                _datepicker.SelectedDate = _currentDate;
                _datepicker.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(MainUIThread_DatePicker_SelectionChanged);
            }
        }
    }
}
