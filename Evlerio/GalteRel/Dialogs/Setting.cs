/*
 * A WPF settings window that edits values held in static EvlerioSystemSettings fields. The
 * constructor finds the named XAML elements, wires the Save and Cancel buttons, and fills the
 * labels with localized text. LoadSetting copies the current settings into the controls. The Save
 * handler writes edited values back, persists them through UpdateXML and hides the window. Both
 * buttons hide the window instead of closing it, so the same instance can be loaded and shown
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO.Packaging;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Evlerio.Utilities;

namespace Evlerio.GalteRel.Dialogs
{
    public partial class Setting : Window
    {
        #region Members

        #region Member Constants

        /// <summary>
        /// Dims the two display-only text boxes filled in LoadSetting.
        /// </summary>
        private const Double NON_EDITABLE_OPACITY = 0.3;

        #region XAML Declaration Constants

        /// <summary>
        /// These names must match x:Name values in the XAML; on a mismatch FindName returns null
        /// and that control is skipped by every null check below.
        /// </summary>
        private const string XPART_SAVE_BUTTON = "XPART_Save";
        private const string XPART_CANCEL_BUTTON = "XPART_Cancel";
        private const string XPART_LANGUAGE = "XPART_Language";
        private const string XPART_LOGTOFILE = "XPART_LogToFile";
        private const string XPART_LOGFILENAME = "XPART_LogFileName";
        private const string XPART_SHOWSTARTUP = "XPART_ShowStartup";
        private const string XPART_SYSTEM_DATA_DIRECTORY = "XPART_SystemDataDirectory";
        private const string XPART_REGION = "XPART_Region";

        private const string XPART_HEADING = "XPART_Heading";
        private const string XPART_LANGUAGE_LABEL = "XPART_LanguageLabel";
        private const string XPART_LOGTOFILE_LABEL = "XPART_LogToFileLabel";
        private const string XPART_SHOWSTARTUP_LABEL = "XPART_ShowStartupLabel";
        private const string XPART_MESSAGE_LABEL = "XPART_MessageLabel";
        private const string XPART_SYSTEM_DATA_DIRECTORY_LABEL = "XPART_SystemDataDirectoryLabel";
        private const string XPART_REGION_LABEL = "XPART_RegionLabel";

        #endregion

        #endregion
        #region Member Fields

        /// <summary>
        /// Each field stays null if its element is missing or has a different type, because lookups
        /// use "as" rather than a cast.
        /// </summary>
        private Button _saveButton;
        private Button _cancelButton;
        private ComboBox _language;
        private CheckBox _logToFile;
        private TextBox _logFileName;
        private CheckBox _showStartup;
        private TextBox _systemDataDirectory;
        private ComboBox _region;

        private TextBox _headingLabel;
        private TextBox _languageLabel;
        private TextBox _logToFileLabel;
        private TextBox _showStartupLabel;
        private TextBox _messageLabel;
        private TextBox _sysetmDataDirectoryLabel;
        private TextBox _regionLabel;

        #endregion

        #endregion
        #region Constructors

        public Setting()
        {
            InitializeComponent();

            // Lookups must follow InitializeComponent, since the named elements exist only after
            // the XAML is loaded.
            _saveButton = this.FindName(XPART_SAVE_BUTTON) as Button;
            _cancelButton = this.FindName(XPART_CANCEL_BUTTON) as Button;
            _language = this.FindName(XPART_LANGUAGE) as ComboBox;
            _logToFile = this.FindName(XPART_LOGTOFILE) as CheckBox;
            _logFileName = this.FindName(XPART_LOGFILENAME) as TextBox;
            _showStartup = this.FindName(XPART_SHOWSTARTUP) as CheckBox;
            _systemDataDirectory = this.FindName(XPART_SYSTEM_DATA_DIRECTORY) as TextBox;
            _region = this.FindName(XPART_REGION) as ComboBox;

            _headingLabel = this.FindName(XPART_HEADING) as TextBox;
            _languageLabel = this.FindName(XPART_LANGUAGE_LABEL) as TextBox;
            _logToFileLabel = this.FindName(XPART_LOGTOFILE_LABEL) as TextBox;
            _showStartupLabel = this.FindName(XPART_SHOWSTARTUP_LABEL) as TextBox;
            _messageLabel = this.FindName(XPART_MESSAGE_LABEL) as TextBox;
            _sysetmDataDirectoryLabel = this.FindName(XPART_SYSTEM_DATA_DIRECTORY_LABEL) as TextBox;
            _regionLabel = this.FindName(XPART_REGION_LABEL) as TextBox;

            // Handlers are attached once per window instance, because the constructor is the only
            // place that wires them.
            if (_saveButton != null)
            {
                _saveButton.Click += new RoutedEventHandler(saveClickHandler);
                _saveButton.Content = EvlerioLabelText.GetLabel (EvlerioLabelTextID.DIALOGS_BUTTON_SAVE);
            }

            if (_cancelButton != null)
            {
                _cancelButton.Click += new RoutedEventHandler(cancelClickHandler);
                _cancelButton.Content = EvlerioLabelText.GetLabel (EvlerioLabelTextID.LABEL_ID_159);
            }

            if (_headingLabel != null)
            {
                // The heading is the official application name, then a space, then the localized
                // settings label.
                _headingLabel.Text = EvlerioSystemSettings._applicationOfficalName + " " + EvlerioLabelText.GetLabel(EvlerioLabelTextID.APPLICATION_SETTINGS);
            }

            if (_languageLabel != null)
            {
                _languageLabel.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOGS_LANGUAGE);
            }

            if (_logToFileLabel != null)
            {
                _logToFileLabel.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LOG_TO_FILE);
            }

            if (_showStartupLabel != null)
            {
                _showStartupLabel.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SHOW_STARTUP);
            }

            if (_messageLabel != null)
            {
                _messageLabel.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOGS_APPLICATION_RESTART_MESSAGE);
            }

            if (_sysetmDataDirectoryLabel != null)
            {
                _sysetmDataDirectoryLabel.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SYSTEM_FILE_DIRECTORY);
            }

            if (_regionLabel != null)
            {
                _regionLabel.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.INFO_SETTINGS_PREFERED_LANGUAGE_LABEL);
                // The region label and combo box are shown only when _regionSelection is set;
                // Hidden, unlike Collapsed, keeps their layout space.
                _regionLabel.Visibility = EvlerioSystemSettings._regionSelection ? Visibility.Visible : Visibility.Hidden;
            }

            if (_region != null)
            {
                _region.Visibility = EvlerioSystemSettings._regionSelection ? Visibility.Visible : Visibility.Hidden;
            }
        }

        #endregion
        #region Methods

        public void Cleanup()
        {
        }

        public void LoadIcon(ImageSource iconImage)
        {
            this.Icon = iconImage;
        }

        /// <summary>
        /// The constructor does not call this, so it must run before the window is shown for the
        /// controls to reflect current settings.
        /// </summary>
        public void LoadSetting()
        {
            if (_language != null)
            {
                _language.Text = EvlerioSystemSettings._application_language;
            }
            if (_logToFile != null)
            {
                _logToFile.IsChecked = EvlerioSystemSettings._logToFile;
            }
            if (_logFileName != null)
            {
                // The path is built by plain concatenation with no separator added; for example,
                // directory "D:\Data\" and name "App" give "D:\Data\App.log".
                _logFileName.Text = EvlerioSystemSettings._user_system_directory + EvlerioSystemSettings._application_name + @".log";
                // This box is display only: it cannot take focus and the Save handler never reads
                // it back.
                _logFileName.Focusable = false;
                _logFileName.Opacity = NON_EDITABLE_OPACITY;
            }
            if (_showStartup != null)
            {
                _showStartup.IsChecked = EvlerioSystemSettings._showStartup;
            }
            if (_systemDataDirectory != null)
            {
                // Also display only; the Save handler leaves _user_system_directory unchanged.
                _systemDataDirectory.Text = EvlerioSystemSettings._user_system_directory;
                _systemDataDirectory.Focusable = false;
                _systemDataDirectory.Opacity = NON_EDITABLE_OPACITY;
            }
            if (_region != null)
            {
                _region.Text = EvlerioSystemSettings._region;
            }
        }

        /// <summary>
        /// Copies only language, log-to-file, show-startup and region back into the settings; both
        /// path boxes are ignored.
        /// </summary>
        private void saveClickHandler(object sender, RoutedEventArgs e)
        {
            if (_language != null)
            {
                EvlerioSystemSettings._application_language = _language.Text;
            }
            if (_logToFile != null)
            {
                EvlerioSystemSettings._logToFile = (Boolean)_logToFile.IsChecked;
            }
            if (_showStartup != null)
            {
                EvlerioSystemSettings._showStartup = (Boolean)_showStartup.IsChecked;
            }
            if (_region != null)
            {
                EvlerioSystemSettings.SetSystemRegion(_region.Text);
            }

            // Persists only after every field has been assigned, so the saved state includes all
            // edits from this dialog.
            EvlerioSystemSettings.UpdateXML();
            this.Hide();
        }

        /// <summary>
        /// Edits stay in the controls after hiding, and only a later LoadSetting call replaces them
        /// with the stored values.
        /// </summary>
        private void cancelClickHandler(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        #endregion
    }
}
