namespace Evlerio.Windows.Utilities
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Windows.Controls;
    using Evlerio.Utilities;

    /// <summary>
    /// This class contains all the UI utilities that can be used for Windows and XAML
    /// </summary>
    public class EvlerioWindowsUtility
    {
        #region Constants

        /// <summary>
        /// Fixed English keys returned by ShowYesNoCancelMessageBox. They do not depend on the
        /// button captions the user sees, so callers can compare against these constants.
        /// </summary>
        public const string MESSAGE_BOX_YES = "Yes";
        public const string MESSAGE_BOX_NO = "No";
        public const string MESSAGE_BOX_CANCEL = "Cancel";

        /// <summary>
        /// Font family of labels that are built in code, the face the editors use elsewhere.
        /// </summary>
        public const string UI_FONT_TYPE = "Arial";

        #endregion

        #region Private variables

        /// <summary>
        /// An instance of the Evlerio Windows Utilities class
        /// </summary>
        private static EvlerioWindowsUtility _evlerioWindowsUtility;

        /// <summary>
        /// MenuItem style to be used for horizontal and vertical content alignment
        /// </summary>
        private static Style _menuItemStyle = null;

        /// <summary>
        /// Combobox item style to be used for horizontal and vertical content alignment
        /// </summary>
        private static Style _comboBoxItemStyle = null;

        /// <summary>
        /// Chached ListBoxItem style
        /// </summary>
        private static Style _listBoxItemStyle = null;

        #endregion

        #region Public properties

        /// <summary>
        /// Singleton instance of the EvlerioWindowsUtility
        /// </summary>
        public static EvlerioWindowsUtility Instance
        {
            // Created on first access. The constructor is private, so this getter is the only way
            // to obtain an instance.
            get
            {
                if (_evlerioWindowsUtility == null)
                {
                    // Create a new instance
                    _evlerioWindowsUtility = new EvlerioWindowsUtility();
                }

                return _evlerioWindowsUtility;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The private constructor so that the instance cannot be created outside this class
        /// </summary>
        private EvlerioWindowsUtility()
        {
        }
        #endregion


        /// <summary>
        /// Load an image from the path
        /// </summary>
        /// <param name="imagename">The path for the image.</param>
        /// <returns>The png decoder for which further properties such tas pixels, frame and palette can be accessed</returns>
        public static PngBitmapDecoder LoadImage(string imagename)
        {
            //Initialize the PNGBitmapDecoder to Null
            PngBitmapDecoder _PNG_decoder = null;

            // A null or empty name returns null without touching the file system. Any other name
            // goes to new Uri, which throws UriFormatException unless it is an absolute URI or
            // path. BitmapCacheOption.OnLoad reads the whole image when the decoder is created, so
            // the file is not kept open afterwards.
            if (!string.IsNullOrEmpty(imagename))
            {
                // Create the decoder
                _PNG_decoder =
                  new PngBitmapDecoder(new Uri(imagename),
                  BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            }

            return _PNG_decoder;
        }

        /// <summary>
        /// Load a user image from the path
        /// </summary>
        /// <param name="imagename">The path for the user reference image.</param>
        /// <returns>The png decoder for which further properties such tas pixels, frame and palette can be accessed</returns>
        public static PngBitmapDecoder LoadUserImage(string imagename)
        {
            //Initialize the PNGBitmapDecoder to Null
            PngBitmapDecoder _PNG_decoder = null;
            // The directory and name are joined by plain concatenation with no separator added. If
            // the directory lacks a trailing separator, the name must supply one.
            string strPath = EvlerioSystemSettings._user_data_directory + imagename;
            if (!string.IsNullOrEmpty(strPath))
            {
                // Create the decoder
                _PNG_decoder =
                  new PngBitmapDecoder(new Uri(strPath),
                  BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            }

            return _PNG_decoder;
        }

        /// <summary>
        /// Load a user image from the path
        /// </summary>
        /// <param name="imagename">The path for the user reference image.</param>
        /// <returns>The png decoder for which further properties such tas pixels, frame and palette can be accessed</returns>
        public static PngBitmapDecoder LoadSystemImage(string imagename)
        {
            //Initialize the PNGBitmapDecoder to Null
            PngBitmapDecoder _PNG_decoder = null;
            // Plain concatenation of install directory, image folder and name. No
            // separator is inserted between the parts.
            string strPath = EvlerioSystemSettings._application_install_directory +
                EvlerioConstant.EVLERIO_IMAGE_DIR + imagename;
            if (!string.IsNullOrEmpty(strPath))
            {
                // Create the decoder
                _PNG_decoder =
                  new PngBitmapDecoder(new Uri(strPath),
                  BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            }

            return _PNG_decoder;
        }

        /// <summary>
        /// Show warning message box
        /// </summary>
        /// <param name="message">message to be displayed</param>
        public static void ShowWarningMessageBox(string message)
        {
            MessageBoxButton button = MessageBoxButton.OK;
            MessageBoxImage image = MessageBoxImage.Warning;
            // The resource-string prefix comes before the caller's message. The caption also comes
            // from the resource loader.
            MessageBoxResult messageBoxResult = MessageBox.Show(EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_5) + message,
                    EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_6), button, image);
        }

        /// <summary>
        /// Show error message box
        /// </summary>
        /// <param name="message">message to be displayed</param>
        public static void ShowErrorMessageBox(string message)
        {
            MessageBoxButton button = MessageBoxButton.OK;
            MessageBoxImage image = MessageBoxImage.Error;
            MessageBox.Show(EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_7)+ message,
                    EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_8), button, image);
        }

        /// <summary>
        /// Show message box
        /// </summary>
        /// <param name="message">message to be displayed</param>
        public static void ShowInfoMessageBox(string message)
        {
            MessageBoxButton button = MessageBoxButton.OK;
            MessageBoxImage image = MessageBoxImage.Information;
            MessageBox.Show(EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_9)+ message,
                     EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_10), button, image);
        }

        /// <summary>
        /// Ok cancel message box
        /// </summary>
        /// <param name="message">message to be displayed</param>
        /// <returns>true if OK button clicked; false if cancel button clicked</returns>
        public static bool ShowOKCancelMessageBox(string message)
        {
            MessageBoxButton button = MessageBoxButton.OKCancel;
            MessageBoxImage image = MessageBoxImage.Question;
            // Uses the same prefix and caption strings as ShowInfoMessageBox.
            MessageBoxResult messageBoxResult = MessageBox.Show(EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_9) + message,
                   EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_10), button, image);
            // Any result other than OK, including closing the box, gives false.
            return messageBoxResult == MessageBoxResult.OK;
        }

        /// <summary>
        /// Yes No Cancel message box
        /// </summary>
        /// <param name="message">message to be displayed</param>
        /// <returns>yes or no or cancel</returns>
        public static string ShowYesNoCancelMessageBox(string message)
        {
            MessageBoxButton button = MessageBoxButton.YesNoCancel;
            MessageBoxImage image = MessageBoxImage.Question;
            MessageBoxResult messageBoxResult = MessageBox.Show(EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_9)+ message,
                   EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_10), button, image);

            // Anything other than Yes or No, such as Escape or closing the box, maps to
            // MESSAGE_BOX_CANCEL.
            switch (messageBoxResult)
            {
                case MessageBoxResult.Yes:
                    return MESSAGE_BOX_YES;
                case MessageBoxResult.No:
                    return MESSAGE_BOX_NO;
                default:
                    return MESSAGE_BOX_CANCEL;
            }

        }

        /// <summary>
        /// Show input dialog
        /// </summary>
        /// <param name="prompt">Prompt message</param>
        /// <param name="title">Title message</param>
        /// <param name="initValue">Value to be initialized with</param>
        /// <returns>Null if cancel button clicked; input value if OK button clicked</returns>
        public static string GetUserInput(string prompt, string title, string initValue)
        {
            return InputBox.GetUserInput( prompt,  title,  initValue, -1,  -1);
        }

        /// <summary>
        /// Builds one shared Style on the first call and returns that same instance afterwards.
        /// Once WPF applies a Style it is sealed, so adding setters later throws
        /// InvalidOperationException.
        /// </summary>
        public static Style GetMenuItemStyle()
        {
            if (null == _menuItemStyle)
            {
                // Set horizontal and vertical center alignment for menu items
                _menuItemStyle = new Style(typeof(MenuItem));
                _menuItemStyle.Setters.Add(new Setter(MenuItem.VerticalContentAlignmentProperty,
                    VerticalAlignment.Center));
                _menuItemStyle.Setters.Add(new Setter(MenuItem.HorizontalContentAlignmentProperty,
                    HorizontalAlignment.Center));
            }
            return _menuItemStyle;
        }

        /// <summary>
        /// Shared, lazily built style with the same sealing rule as GetMenuItemStyle.
        /// </summary>
        public static Style GetComboBoxItemStyle()
        {
            if (null == _comboBoxItemStyle)
            {
                // Set horizontal and vertical center alignment for combo box items
                _comboBoxItemStyle = new Style(typeof(ComboBoxItem));
                _comboBoxItemStyle.Setters.Add(new Setter(ComboBoxItem.VerticalContentAlignmentProperty,
                    VerticalAlignment.Center));
                _comboBoxItemStyle.Setters.Add(new Setter(ComboBoxItem.HorizontalContentAlignmentProperty,
                    HorizontalAlignment.Center));
            }
            return _comboBoxItemStyle;
        }

        /// <summary>
        /// Shared, lazily built style with the same sealing rule as GetMenuItemStyle.
        /// </summary>
        public static Style GetListBoxItemStyle()
        {
            if (null == _listBoxItemStyle)
            {
                // Set horizontal and vertical center alignment for list box items
                _listBoxItemStyle = new Style(typeof(ListBoxItem));

                _listBoxItemStyle.Setters.Add(new Setter(ListBoxItem.VerticalContentAlignmentProperty,
                    VerticalAlignment.Center));
                _listBoxItemStyle.Setters.Add(new Setter(ListBoxItem.HorizontalContentAlignmentProperty,
                    HorizontalAlignment.Center));
            }
            return _listBoxItemStyle;
        }
    }
}
