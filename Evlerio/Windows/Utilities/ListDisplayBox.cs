using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Evlerio.Utilities;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Supporting classes
    /// </summary>
    public class ListDisplayBox : PropertyInputUI
    {
        /// <summary>
        /// Container found by the object name plus "StackPanel"; each list entry is added to it as
        /// its own label.
        /// </summary>
        private StackPanel _listcontainer;
        private string[] _currentList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListDisplayBox"/> class.
        /// </summary>
        public ListDisplayBox() 
        {
            //noop
        }

        /// <summary>
        /// Initializes the specified type.<para />
        /// Initialize with Properties from the XML and the UI threads
        /// </summary>
        /// <param name="type">Property Type</param>
        /// <param name="maingrid">UI thread container</param>
        /// <param name="objname">Name of the UIObject</param>
        /// <param name="values">Initieate with none</param>
        public void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname, string[] values = null)
        {
            base.Initialize(type, maingrid, objname);//not really needed but will be used for error checking

            if (maingrid == null || objname == null || objname == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid Initialize Parameters during initialization of ListDisplayBox");
                return;
            }

            //get the 1 UI object
            if (_listcontainer == null)
                _listcontainer = (maingrid.FindName(objname + "StackPanel")) as StackPanel;

            if (_listcontainer == null)//if still null
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Could not find the list container for the UI Object with Name {0} during initialization of ListDisplayBox", objname));
                return;
            }
        }

        /// <summary>
        /// Method to make the object readonly or not
        /// </summary>
        public override void SetEditable(bool edit)
        {
            base.SetEditable(edit);            
        }

        /// <summary>
        /// Method to set the Multiple Values flag if a data is missing
        /// </summary>
        public override void SetMultipleDataValue()
        {
            if (_listcontainer != null)//clear the list and show the same data text
            {
                // Replaces the list with a single placeholder label for differing values across a
                // multi-selection.
                _listcontainer.Children.Clear();
                this.AddLabel(NOT_SELECTED_VALUE);
            }            
        }

        /// <summary>
        /// Method to Set List values into the Display
        /// </summary>
        public void SetListValue(string[] value)
        {
            // The array is kept by reference, not copied; a null or empty array only clears the
            // display and leaves the last stored list in place.
            if (_listcontainer != null && value != null && value.Length > 0) // null check before assigning
            {
                _currentList = value;

                _listcontainer.Children.Clear();
                for (int i = 0; i < value.Length; i++)
                    AddLabel(_currentList[i]); //add the items to the stackpanel - Maunal Data Binding makes it easier to set the values based on event
            }
            else if (_listcontainer != null)
                _listcontainer.Children.Clear();
        }

        /// <summary>
        /// Adds the label to the list with the text pased in.
        /// </summary>
        /// <param name="text">The text.</param>
        private void AddLabel(string text)
        {
            // Requires the container to be set; callers check it before adding.
            Label tLabel = new Label();
            tLabel.Foreground = Brushes.White;
            tLabel.Background = _listcontainer.Background;
            // NaN width and height let the label size itself to its text.
            tLabel.Width = Double.NaN;
            tLabel.Height = Double.NaN;
            tLabel.HorizontalAlignment = HorizontalAlignment.Left;
            tLabel.VerticalAlignment = VerticalAlignment.Top;
            tLabel.Content = text;
            tLabel.FontSize = 8;
            tLabel.FontFamily = new FontFamily(EvlerioWindowsUtility.UI_FONT_TYPE);
            Int32 index = _listcontainer.Children.Add(tLabel);//if needed get the index            
        }
    }
}
