using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Class to Abstact a Percentage Display Box 
    /// </summary>
    public class PercentageDisplayBox : PropertyInputUI
    {
        /// <summary>
        /// The label is found by appending this suffix to the object name, e.g. "Battery" gives
        /// "BatteryLabel".
        /// </summary>
        private const string displayLabel = "Label";
        private ProgressBar _pbar;
        private Label _label;        
        private double _percent;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PercentageDisplayBox" /> class.
        /// </summary>
        public PercentageDisplayBox()
        {
            //Do nothing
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
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid Initialize Parameters during initialization of PercentageDisplayBox");
                return;
            }

            string __labelname = objname + displayLabel; //create the label name here

            //find the UI Object
            if (_pbar == null)
                _pbar = (maingrid.FindName(objname)) as ProgressBar;
            if (_label == null)
                _label = (maingrid.FindName(__labelname)) as Label;

            if (_pbar == null || _label == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Could not find the progress bar or the display label for the UI Object with Name {0} during initialization of PercentageDisplayBox", objname));
                return;
            }

            // The bar is scaled 0 to 100 so that a percentage maps straight onto it.
            _pbar.Maximum = 100;
        }
        
        /// <summary>
        /// Method to set the Multiple Values flag if a data is missing
        /// </summary>
        public override void SetMultipleDataValue()
        {
            if (_pbar != null) _pbar.Value = 0;

            if (_label != null)
                _label.Content = "--";
        }

        /// <summary>
        /// Values above 100 still fill the bar completely but turn it red; the label shows the raw
        /// number, e.g. "120 %".
        /// </summary>
        public void SetPercentageValue(double value)
        {
            _percent = value;

            if (_pbar != null)
            {
                _pbar.Value = _percent;

                if (_percent > 100 )//just make sure if what just went in is not exceeding our MAX
                    _pbar.Foreground = Brushes.Red;
                else
                    _pbar.Foreground = Brushes.White;
            }

            if (_label != null)
                _label.Content = string.Format("{0} %" , _percent);
        }
    }
}
