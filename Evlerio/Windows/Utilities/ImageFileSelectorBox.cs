/*
 * Adds a browse button to a string input box so the user can pick an image path. Initialize runs
 * the base setup, then finds a button named after the control plus the Selector suffix and hooks
 * its click. The click handler shows an open-file dialog and checks that the chosen file exists
 * and loads as an image. Only then does it put the path into the inherited text box and call
 * AcceptValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Drawing;
using Microsoft.Win32;
using System.IO;

using Evlerio.Utilities;
using Evlerio.Windows.Utilities;


namespace Evlerio.Windows.Utilities
{
    public class ImageFileSelectorBox : StringInputBox
    {
        // Constants
        private const String SELECTOR_BUTTON_SUFFIX = "Selector";

        // Private Variables
        private Button _selectorButton;
        public ImageFileSelectorBox() : base() 
        {
        }
        public override void Initialize(EvlerioPropertyType type, StackPanel maingrid, string objname, int max, int min)

        {
            base.Initialize(type, maingrid,objname, max, min);
            // Base.Initialize has already run with the same arguments when this returns early;
            // only the button lookup and wiring are skipped.
            if (maingrid == null ||( objname == null || objname == ""))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Images file selector box name has problem - [UDControlManager]");
                return;
            }
            // The button must be a logical descendant of maingrid named objname plus "Selector",
            // for example "LogoSelector" for objname "Logo". If none is found or it is not a
            // Button, the box works without a browse button.
            _selectorButton = LogicalTreeHelper.FindLogicalNode(maingrid, objname + SELECTOR_BUTTON_SUFFIX) as Button;
            if (_selectorButton != null)
            {
                // Attach the selector button
                _selectorButton.Click += new RoutedEventHandler(_btn_LBtnClick);
            }
        }
        private void _btn_LBtnClick(object e, RoutedEventArgs v)
        {
            String fileName = null;
            bool? result;
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "Select an image file to upload in the control panel";
            dlg.InitialDirectory = EvlerioSystemSettings._user_data_directory;
            dlg.Filter = "Images Files (*.png,*.jpg)|*.png;*.jpg|All files (*.*)|*.*";
    	    // A cancelled dialog leaves fileName null, which leads to the warning below with an
    	    // empty path.
    	    result = dlg.ShowDialog();
            if (result == true)
            {
                fileName = dlg.FileName;
            }

            if (fileName == null || fileName == "" || !File.Exists(fileName))
            {
                EvlerioWindowsUtility.ShowWarningMessageBox("[Warning] The selected file does not exist.. Please select the valid one... Path : " + fileName);
                return;
            }

            // Read the file.
                try
                {
                    // Loading with System.Drawing checks that the file decodes as an image. A file
                    // that exists but does not decode throws and reaches the catch, leaving the
                    // text box and accepted value unchanged.
                    System.Drawing.Image img = System.Drawing.Image.FromFile(fileName);
                    if (_textbox != null)
                    {
                        _textbox.Text = fileName;
                    }
                    AcceptValue();
                }
                catch (Exception )
                {
                    EvlerioWindowsUtility.ShowWarningMessageBox("[Warning] The selected file failed to read...please select the valid one ... Path : " + fileName);

                }
        
        }
    }
}
