/*
 * Startup window that asks the user to start a new project, open a project, open a network or
 * exit, and records the choice. The constructor looks up each named element from the XAML, skips
 * any that is not found, and fills in labels, the logo and click handlers. Each click handler
 * stores one of the public action strings in _action and hides the window, so the caller reads the
 * choice afterwards through GetAction. The new, open and open-network handlers also save the
 * "don't show at startup" checkbox to the system settings; exit does not.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Evlerio.Utilities;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Dialogs
{
    /// <summary>
    /// This a window that is shown at the startup. These following options are available:
    ///     1) Create a new CA project
    ///     2) Open an existing CA project
    ///     3) Open an existing network
    ///     4) Exit the application
    /// </summary>
    public partial class ConsoleStartup : Window
    {
        #region public constants

        /// <summary>
        /// Values returned by GetAction. They identify which button was pressed and are not shown
        /// to the user.
        /// </summary>
        public const string NEW_PROJECT = "New Project";
        public const string OPEN_PROJECT = "Open Project";
        public const string OPEN_NETWORK = "Open Network";
        public const string EXIT_APPLICATION = "Exit Application";

        #endregion //public constants

        #region private constants - x part names

        /// <summary>
        /// Names of elements declared in the XAML, resolved with FindName in the constructor.
        /// </summary>
        private const string APPLICATION_LOGO = "XPART_ApplicationLogo";
        private const string XPART_NEW_PROJECT = "XPART_NewProject";
        private const string XPART_OPEN_PROJECT = "XPART_OpenProject";
        private const string XPART_OPEN_NETWORK = "XPART_OpenNetwork";
        private const string XPART_EXIT = "XPART_Exit";
        private const string XPART_NO_STARTUP = "XPART_NoStartup";
        private const string XPART_HEADING = "XPART_Heading";
        private const string XPART_NEW_MESSAGE = "XPART_NewMessage";
        private const string XPART_OPEN_MESSAGE = "XPART_OpenMessage";
        private const string XPART_NETWORK_MESSAGE = "XPART_NetworkMessage";
        #endregion //private constants - x part names

        #region private stuff

        private Image _applicationLogo = null;
        private Button _newProject = null;
        private Button _openProject = null;
        private Button _openNetwork = null;
        private Button _exit = null;
        private CheckBox _noStartup = null;

        /// <summary>
        /// Stays null until a button handler runs, so GetAction returns null if the window goes
        /// away without a button click.
        /// </summary>
        private string _action = null;

        private TextBox _heading = null;
        private TextBox _newMessage = null;
        private TextBox _openMessage = null;
        private TextBox _networkMessage = null;

        #endregion //private stuff

        #region constructor

        public ConsoleStartup()
            : base()
        {            
            this.InitializeComponent();

            // A lookup that fails leaves the field null. Every block below checks for null first,
            // so a missing element only skips its own setup.
            _applicationLogo = this.FindName(APPLICATION_LOGO) as Image;
            _newProject = this.FindName(XPART_NEW_PROJECT) as Button;
            _openProject = this.FindName(XPART_OPEN_PROJECT) as Button;
            _openNetwork = this.FindName(XPART_OPEN_NETWORK) as Button;
            _exit = this.FindName(XPART_EXIT) as Button;
            _noStartup = this.FindName(XPART_NO_STARTUP) as CheckBox;
            _heading = this.FindName(XPART_HEADING) as TextBox;
            _newMessage = this.FindName(XPART_NEW_MESSAGE) as TextBox;
            _openMessage = this.FindName(XPART_OPEN_MESSAGE) as TextBox;
            _networkMessage = this.FindName(XPART_NETWORK_MESSAGE) as TextBox;

            // The logo is loaded only when a logo image name is configured. The first frame of the
            // decoded PNG becomes the image source.
            if ((_applicationLogo != null) && (EvlerioSystemSettings._logoImageName != null) && (EvlerioSystemSettings._logoImageName != ""))
            {
                PngBitmapDecoder source = EvlerioWindowsUtility.LoadSystemImage(EvlerioSystemSettings._logoImageName);
                _applicationLogo.Source = source.Frames[0];
            }

            if (_newProject != null)
            {
                _newProject.Click += new RoutedEventHandler(newProjectClickHandler);
                _newProject.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ButtonNewProject);
            }

            if (_openProject != null)
            {
                _openProject.Click += new RoutedEventHandler(openProjectClickHandler);
                _openProject.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ButtonOpenProject);
            }

            if (_openNetwork != null)
            {
                _openNetwork.Click += new RoutedEventHandler(openNetworkClickHandler);
                _openNetwork.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ButtonOpenNetwork);
            }

            if (_exit != null)
            {
                _exit.Click += new RoutedEventHandler(exitClickHandler);
                _exit.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFileExit);
            }

            if (_noStartup != null)
            {                
                // The checkbox means "don't show at startup", so it shows the inverse of the
                // stored _showStartup flag.
                _noStartup.IsChecked = !EvlerioSystemSettings._showStartup;
                _noStartup.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.StartupNoStartup);

            }

            if (_heading != null)
            {
                // The heading joins the application's official name and the localized welcome text
                // with a space.
                _heading.Text = EvlerioSystemSettings._applicationOfficalName + " " + EvlerioLabelText.GetLabel(EvlerioLabelTextID.StartupWelcomeText);
            }

            if (_newMessage != null)
            {
                _newMessage.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.StartupWelcomeText1);
            }

            if (_openMessage != null)
            {
                _openMessage.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.StartupWelcomeText2);
            }

            if (_networkMessage != null)
            {
                _networkMessage.Text = EvlerioLabelText.GetLabel(EvlerioLabelTextID.StartupWelcomeText3);
            }
        }

        #endregion //constructor

        #region public methods


        public void Cleanup()
        {

        }

        public void LoadIcon(ImageSource iconImage)
        {
            this.Icon = iconImage;
        }

        #endregion //public methods

        #region accessor methods

        /// <summary>
        /// Returns one of NEW_PROJECT, OPEN_PROJECT, OPEN_NETWORK or EXIT_APPLICATION, or null if
        /// no button was clicked.
        /// </summary>
        public string GetAction()
        {
            return _action;
        }    

        #endregion //accessor methods

        #region event handler

        private void newProjectClickHandler(object sender, RoutedEventArgs e)
        {
            // The checkbox is inverted back into _showStartup and written to the settings file
            // before the choice is recorded.
            EvlerioSystemSettings._showStartup = (!_noStartup.IsChecked).Value;
            EvlerioSystemSettings.UpdateXML();
            _action = NEW_PROJECT;
            // The window is hidden, not closed, so this object and its _action value can still be
            // read by the caller.
            this.Hide();
        }

        private void openProjectClickHandler(object sender, RoutedEventArgs e)
        {
            EvlerioSystemSettings._showStartup = (!_noStartup.IsChecked).Value;
            EvlerioSystemSettings.UpdateXML();
            _action = OPEN_PROJECT;

            this.Hide();
        }

        private void openNetworkClickHandler(object sender, RoutedEventArgs e)
        {
            EvlerioSystemSettings._showStartup = (!_noStartup.IsChecked).Value;
            EvlerioSystemSettings.UpdateXML();
            _action = OPEN_NETWORK;
            this.Hide();
        }

        private void exitClickHandler(object sender, RoutedEventArgs e)
        {
            // Exit records only the action. The checkbox state is not saved on this path.
            _action = EXIT_APPLICATION;
            this.Hide();
        }
        #endregion //event handler
    }
}
