/*
 * Builds and runs the main window that shows panel screens loaded from XML files in the user
 * system directory. The constructor runs a fixed start-up sequence: settings, logging, literal and
 * label languages, the single-instance check, the splash dialog, the component library and system
 * device, local IP selection, the proxy callbacks, the XAML part lookup, the first panel load, and
 * the start of the TCP and UDP servers. reloadPanel rebuilds the canvas, panel-name strip and
 * Panels, Logout and Connect menus whenever the panel source changes. Handlers for network events
 * reach the UI through the Dispatcher. Closing asks for confirmation and then stops every server
 * and dialog the constructor started.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Diagnostics;

using Evlerio.Network;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.EvlerioDevices;
using Evlerio.GalteRel;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioProxys;
using Evlerio.ObjectID;
using Evlerio.GalteRel.Controls;
using Evlerio.NeuConsolePanels;
using Evlerio.GalteRel.Containers;

using Microsoft.Win32;

namespace BluePanel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region constant
        /// <summary>
        /// Element names looked up with FindName in the constructor; each must match an x:Name in
        /// the XAML, otherwise FindName returns null and the matching field stays null.
        /// </summary>
        private const string XPART_MAIN_GRID                 = "XPART_Main_Grid";
        private const string XPART_MAIN_CANVAS               = "XPART_Main_Canvas";
        private const string XPART_MAIN_PANEL_NAME_SCROLL    = "XPART_PanelNamesScroll";
        private const string XPART_MAIN_PANEL_NAME_STACK     = "XPART_PanelNamesStack";
        private const string XPART_MAIN_PANEL_NAME_LEFT      = "XPART_LeftArrow";
        private const string XPART_MAIN_PANEL_NAME_RIGHT     = "XPART_RightArrow";
        private const string XPART_MAIN_FLASHING_LOGO        = "XPART_FlashingLogo";

        private const string XPART_MENU_FILE                 = "XPART_Menu_File";
        private const string XPART_MENU_DEVICES              = "XPART_Menu_Devices";
        private const string XPART_MENU_PANELS               = "XPART_Menu_Panels";
        private const string XPART_MENU_LOGOUT               = "XPART_Menu_Logout";
        private const string XPART_MENU_ABOUT                = "XPART_Menu_About";
        private const string XPART_MENU_HELP                 = "XPART_Menu_Help";

        private const string XPART_MENU_FILE_IMPORT_APPLICATION = "XPART_File_ImportApplication";
        private const string XPART_MENU_FILE_PREFERENCE         = "XPART_File_Preference";
        private const string XPART_MENU_FILE_EXIT               = "XPART_File_Exit";
        private const string XPART_MENU_DEVICES_CONECT          = "XPART_Devices_Connect";
        private const string XPART_MENU_DEVICES_MANAGEMENT      = "XPART_Devices_Management";
        private const string XPART_MENU_ABOUT_ABOUT             = "XPART_About_About";
        private const string XPART_MENU_HELP_HELP               = "XPART_Help_Help";
        
        /// <summary>
        /// Amount added to or taken from the panel-name scroller's horizontal offset per arrow
        /// click. Because reloadPanel sets CanContentScroll, a StackPanel that does its own
        /// scrolling measures this offset in items rather than pixels, so 1.0 moves one name.
        /// </summary>
        private const double ARROW_STEP_SIZE                 = 1.0;

        /// <summary>
        /// Path relative to the install directory and joined to it by plain string concatenation,
        /// so that directory string must already end with a separator.
        /// </summary>
        private const string HELP_FILE = "Help\\BluePanel.chm";
        #endregion

        #region public member variables
        /// <summary>
        /// The device object that represents this PC on the network; it is created and loaded in
        /// the constructor, then given the MAC and chosen IP, and renamed by
        /// netThread_DeviceNameSetHandler.
        /// </summary>
        public EvlerioPhysicalDevice _systemDevice   = null;
        #endregion

        #region private member variables
        //
        // main grid and canvas controls
        //
        private Grid   _mainGrid   = null;
        /// <summary>
        /// The canvas that InstantiateAllPanels draws panels onto; reloadPanel clears it before
        /// each rebuild.
        /// </summary>
        private Canvas _mainCanvas = null;

        /// <summary>
        /// Arrow buttons that step _panelNamesScroll left or right by ARROW_STEP_SIZE.
        /// </summary>
        private Button _panelNameLeft   = null;
        private Button _panelNameRight  = null;

        /// <summary>
        /// Scroller and stack holding the panel-name buttons, which PanelSelectMenu fills during
        /// reloadPanel.
        /// </summary>
        private ScrollViewer _panelNamesScroll  = null;
        private StackPanel   _panelNamesStack   = null;

        //
        // menus
        //
        private MenuItem     _menuMainFile      = null;
        private MenuItem     _menuMainDevices   = null;
        /// <summary>
        /// reloadPanel dereferences this field and _menuMainLogout without a null check, so the
        /// XAML must contain both items.
        /// </summary>
        private MenuItem     _menuMainPanels    = null;       
        private MenuItem     _menuMainLogout    = null;
        private MenuItem     _menuMainAbout     = null;
        private MenuItem     _menuMainHelp      = null;

        private MenuItem     _menuFileImportApplication     = null;
        private MenuItem     _menuFilePreference            = null;
        private MenuItem     _menuFileExit                  = null;
        /// <summary>
        /// Submenu that PanelDeviceConnectMenu fills; it is emptied on every reload.
        /// </summary>
        private MenuItem     _menuDevicesConnect            = null;
        private MenuItem     _menuDevicesManagement         = null;
        private MenuItem     _menuAbout                     = null;
        private MenuItem     _menuHelp                      = null;

        //
        // dialogs
        //
        private Evlerio.GalteRel.Dialogs.About              _aboutDialog     = null;
        /// <summary>
        /// About and Setting dialogs are created lazily on first use, and their Closed handlers
        /// null the fields, so every later open builds a new instance.
        /// </summary>
        private Evlerio.GalteRel.Dialogs.Setting            _settingDialog   = null;

        /// <summary>
        /// Splash dialog shown during start-up; it is closed as soon as a message box or picker
        /// needs the screen, or once start-up ends.
        /// </summary>
        private Evlerio.GalteRel.Dialogs.ApplicationLogo    _logoDialog      = null;

        /// <summary>
        /// Built once at the end of the constructor and reused by the Devices Management menu item
        /// until _networkDialog_Closed clears it.
        /// </summary>
        private Evlerio.GalteRel.Dialogs.NetworkManagement  _networkDialog   = null;
        /// <summary>
        /// Picker shown only when more than one local IP address is found.
        /// </summary>
        private Evlerio.GalteRel.Dialogs.NetworkSelection   _netDialog       = null;

        /// <summary>
        /// Image shown while the network reports this device as flashing and hidden otherwise.
        /// </summary>
        private Image _flashingLogo = null;

        /// <summary>
        /// Cached panel application container; reloadPanel reads PanelApplication.appxml into it
        /// only while it is null, and the import menu replaces it.
        /// </summary>
        private Evlerio.GalteRel.Containers.PanelApplicationContainer _panelApplication = null;
        /// <summary>
        /// Container whose panels are currently drawn; reloadPanel calls Cleanup on the old one
        /// before it builds a new one.
        /// </summary>
        private Evlerio.GalteRel.Containers.NeuPanelPCDeviceContainer _pcDevice = null;

        // network thread
        private EvlerioConfigMessageTCPServer _configTCPServer   = new EvlerioConfigMessageTCPServer();
        /// <summary>
        /// Client that announces this device and sends heartbeats; only its heartbeat is stopped
        /// explicitly in MainWindow_Closing.
        /// </summary>
        private EvlerioConfigMessageUDPClient _configUDPClient   = new EvlerioConfigMessageUDPClient();

        /// <summary>
        /// Two separate DSP UDP server instances built with different constructor arguments; both
        /// start in the constructor and stop in MainWindow_Closing.
        /// </summary>
        private EvlerioDSPMessageUDPServer    _dspDataServer     = new EvlerioDSPMessageUDPServer(10003);
        private EvlerioDSPMessageUDPServer    _dspMeterServer    = new EvlerioDSPMessageUDPServer(10006);

        private EvlerioConfigMessageUDPServer _configUDPServer   = new EvlerioConfigMessageUDPServer();

        /// <summary>
        /// Chosen local IPv4 address as four bytes, filled by IPAddressToByteArray and then passed
        /// to the settings and to _systemDevice.
        /// </summary>
        private byte     []_ip                  = new byte[4];

        /// <summary>
        /// Parallel arrays filled by GetSystemIPList, one description per address at the same
        /// index; their length decides whether the address picker is shown.
        /// </summary>
        private string   []_ipDescriptions      = null;  
        private string   []_ipAddresses         = null; 
        #endregion

        #region constructors
	    public MainWindow()
	    {
		    // InitializeComponent must run first so the named XAML elements exist when FindName is
		    // called further down.
		    InitializeComponent();

            //
            // load system setting from XML
            //
            EvlerioSystemSettings.LoadXML("Atlas", "BluePanel", "BluePanel", "Northwind Audio", "AtlasLogo.png");
         
            //
            // initilize the log
            //
            EvlerioLogger.LogInit(EvlerioSystemSettings._logToFile);

            //
            // initialize the literal database to store device internal string
            //
            EvlerioLiteral.LiteralInit();
            // The label database below is set to the same language, so literal messages and menu
            // headers match.
            EvlerioLiteral.SetLanguage(EvlerioSystemSettings._application_language);

            //
            // initialize the system label text database to store system label text
            //
            EvlerioLabelText.LabelTextInit();
            EvlerioLabelText.SetLanguage(EvlerioSystemSettings._application_language);

            //
            // intialize the time zone
            //
            EvlerioTimeZone.LoadXML();

            // 
            // check if there is already instance of BluePanel running
            //
            Process[] app = Process.GetProcessesByName("BluePanel");
            // GetProcessesByName also returns this process, so a count above one means another
            // copy is already running.
            if (1 < app.Length)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.LITERAL_MESSAGE_DUPLICATE_APPLICATION_PROCESS));
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BluePanel: Detected another BlueBridge BluePanel is running. Exiting");
                
                // The Closing handler is not attached yet at this point, so this Close does not
                // trigger the exit confirmation.
                this.Close();
                return;
            }

            // 
            // start application logo dialog
            //
            _logoDialog = new Evlerio.GalteRel.Dialogs.ApplicationLogo();
            // The splash is Topmost and shown modelessly, so start-up keeps running while it is on
            // screen.
            _logoDialog.LoadIcon(this.Icon);

            _logoDialog.Topmost = true;
            _logoDialog.Show();

            //
            // load all the device objects library (including device definition and operation definition)
            //
            ComponentLibraryManager.Initialize();
            _systemDevice = new EvlerioPhysicalDevice();
            // The system device has to exist before the network steps below give it a MAC and IP
            // and before the proxy callbacks are set up.
            _systemDevice.LoadSystemDevice();

            //
            // initialize IP / MAC 
            //
            EvlerioUtility.GetSystemIPList(ref _ipDescriptions, ref _ipAddresses);
            // With no local address there is nothing to bind the servers to, so the window closes
            // before any network service starts.
            if(_ipAddresses.Length == 0)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.LITERAL_MESSAGE_NO_IP_AVAILABLE));
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BluePanel: No network interface detected. Exiting");

                this.Close();
                return;
            }
            else if(1 < _ipAddresses.Length)
            {
                //
                // more than one ip address detected. close the loading screen and ask for user selection
                //
                if(_logoDialog != null)
                {
                    _logoDialog.Close();
                    _logoDialog = null;
                }

                // The picker gets the descriptions and addresses as parallel arrays, so each
                // description names the address at the same index.
                _netDialog = new Evlerio.GalteRel.Dialogs.NetworkSelection(_ipDescriptions, _ipAddresses);
                _netDialog.LoadIcon(this.Icon);

                // _netDialog_Closed runs on every close of the picker, calls Cleanup and sets
                // _netDialog to null.
                _netDialog.Closed += new EventHandler(_netDialog_Closed);
                _netDialog.ShowDialog();

                // Closing the picker from its title bar clears _netDialog, so no address is read then.
                EvlerioUtility.IPAddressToByteArray((_netDialog != null) ? _netDialog.GetAddress() : null, _ip);
            }
            else
            {
                // Exactly one address was found, so it is used directly without a picker.
                EvlerioUtility.IPAddressToByteArray(_ipAddresses[0], _ip);
            }

            //
            // set network adapter, local IP, and mac address
            //
            EvlerioSystemSettings.SetApplicationMac();
            // The MAC is set first and the chosen IP second; both must be in the settings before
            // multicast membership is configured on the next call.
            EvlerioSystemSettings.SetApplicationLocalIP(_ip);

            //
            // after network ip settle down, set up mcast membership
            //
            EvlerioNetwork.SetEvlerioNetworkBehaviour(true, false);

            // Giving the device the same MAC and IP that the settings hold keeps the announcements
            // from _configUDPClient consistent with the local address.
            _systemDevice.SetDeviceMac(EvlerioSystemSettings._macAddress);
            _systemDevice.SetDeviceIp(_ip);
            EvlerioSystemSettings.SetSystemDeviceObject(_systemDevice);

            //
            // start proxy server
            // this function must be called after object initialization
            //
            EvlerioDSPProxyObject.SetUpCallback();
            EvlerioDeviceProxyObject.SetUpCallback();

            //
            // event handler for window closing to ensure a proper shutdown
            //
            Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);

            //
            // initialize the important main grid and canvas controls
            //
            _mainGrid = FindName(XPART_MAIN_GRID) as Grid;
            // Both lookups use the as operator, so a missing or mistyped element leaves a null
            // field instead of throwing; the checks below act on that.
            _mainCanvas = FindName(XPART_MAIN_CANVAS) as Canvas;

            //
            // get panel name display
            //
            _panelNamesScroll   = FindName(XPART_MAIN_PANEL_NAME_SCROLL) as ScrollViewer;
            _panelNamesStack    = FindName(XPART_MAIN_PANEL_NAME_STACK) as StackPanel;

            _panelNameLeft      = FindName(XPART_MAIN_PANEL_NAME_LEFT) as Button;
            // Both arrow buttons are required by the check below; if either is missing, the
            // constructor stops before their click handlers are attached.
            _panelNameRight     = FindName(XPART_MAIN_PANEL_NAME_RIGHT) as Button;  

            //
            // flashing logo
            //
            _flashingLogo       = FindName(XPART_MAIN_FLASHING_LOGO) as Image;

            //
            // initialize the important menu controls
            //
            _menuMainFile       = FindName(XPART_MENU_FILE)     as MenuItem;
            _menuMainDevices    = FindName(XPART_MENU_DEVICES)  as MenuItem;
            _menuMainPanels     = FindName(XPART_MENU_PANELS)   as MenuItem;
            _menuMainLogout     = FindName(XPART_MENU_LOGOUT)   as MenuItem;
            _menuMainAbout      = FindName(XPART_MENU_ABOUT)    as MenuItem;
            _menuMainHelp       = FindName(XPART_MENU_HELP)     as MenuItem;

            _menuFileImportApplication  = FindName(XPART_MENU_FILE_IMPORT_APPLICATION)   as MenuItem;
            _menuFilePreference         = FindName(XPART_MENU_FILE_PREFERENCE)           as MenuItem;
            _menuFileExit               = FindName(XPART_MENU_FILE_EXIT)                 as MenuItem;
            _menuDevicesConnect         = FindName(XPART_MENU_DEVICES_CONECT)            as MenuItem;
            _menuDevicesManagement      = FindName(XPART_MENU_DEVICES_MANAGEMENT)        as MenuItem;
            _menuAbout                  = FindName(XPART_MENU_ABOUT_ABOUT)               as MenuItem;
            _menuHelp                   = FindName(XPART_MENU_HELP_HELP)                 as MenuItem;

            // Returning here skips the panel load, the server start-up and the network dialog, so
            // the window stays open without network services and the Management menu has no dialog
            // to show.
            if((_mainGrid == null) || (_mainCanvas == null))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BluePanel->MainWindow: Null Main Grid");
                return;
            }

            // The panel-name scroller, stack and both arrows are all required for the strip;
            // without them the rest of start-up is skipped in the same way.
            if((_panelNamesScroll == null) || (_panelNamesStack == null) || (_panelNameLeft == null) || (_panelNameRight == null))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BluePanel->MainWindow: Null Panel Name Control");
                return;
            }

            _panelNameLeft.Click += new RoutedEventHandler(panelNameLeft_ClickHandler);
            _panelNameRight.Click += new RoutedEventHandler(panelNameRight_ClickHandler);
                                    
            //
            // initialize the menu header labels
            //
            if(_menuMainFile != null)
            {
                _menuMainFile.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFile);
            }

            if(_menuMainDevices != null)
            {
                _menuMainDevices.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_TEXT_MAIN_MENU_DEVICES);
            }

            if(_menuMainPanels != null)
            {
                _menuMainPanels.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_TEXT_MAIN_MENU_PANELS);
            }

            if(_menuMainLogout != null)
            {
                _menuMainLogout.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_NETWORK_AUTHENTICATION_LOGOUT);
            }

            if(_menuMainAbout != null)
            {
                _menuMainAbout.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpAbout);
            }

            if(_menuMainHelp != null)
            {
                // When the help file is missing, the Help menu is disabled, collapsed and set to
                // zero width, so no empty entry is left in the menu bar.
                if(File.Exists(EvlerioSystemSettings._application_install_directory + HELP_FILE))
                {
                    _menuMainHelp.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpHelp);
                }
                else
                {
                    _menuMainHelp.IsEnabled = false;
                    _menuMainHelp.Visibility = System.Windows.Visibility.Collapsed;
                    _menuMainHelp.Width = 0.0;
                }
            }

            if(_menuFileImportApplication != null)
            {
                _menuFileImportApplication.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_TEXT_CONFIGURATION_BLUEPANEL_FILE_IMPORT_SCREEN);
                _menuFileImportApplication.Click += new RoutedEventHandler(_menuImportApplication_Click);
            }

            if(_menuFilePreference != null)
            {
                _menuFilePreference.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainSettingPreference);
                _menuFilePreference.Click += new RoutedEventHandler(_menuSetting_Click);
            }

            if(_menuFileExit != null)
            {
                // The exit header joins the localized label with the official application name,
                // for example the label text followed by a space and the name.
                _menuFileExit.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFileExit) + " " + EvlerioSystemSettings._applicationOfficalName;
                _menuFileExit.Click += new System.Windows.RoutedEventHandler(menuExitHandler);

            }

            // Connect gets only a header here; its items are created per reload by
            // PanelDeviceConnectMenu.
            if(_menuDevicesConnect != null)
            {
                _menuDevicesConnect.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_TEXT_CONFIGURATION_BLUEPANEL_CONNECT_SCREEN);
            }

            if(_menuDevicesManagement != null)
            {
                _menuDevicesManagement.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_TEXT_CONFIGURATION_BLUEPANEL_MANAGEMENT_SCREEN);
                _menuDevicesManagement.Click += new RoutedEventHandler(_menuNetworkManagement_Click);
            }

            if(_menuAbout != null)
            {
                _menuAbout.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpAbout);
                _menuAbout.Click += new RoutedEventHandler(_menuAbout_Click);
            }

            // The click handler is attached whether or not the help file exists; _menuHelp_Click
            // logs the failure if the start fails.
            if(_menuHelp != null)
            {
                _menuHelp.Click += new RoutedEventHandler(_menuHelp_Click);
                _menuHelp.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpHelp);
            }

            // The logo starts collapsed and is only shown when a flashing-change event reports a
            // non-zero status.
            if(_flashingLogo != null)
            {
                //
                // hide flashing logo to start
                //
                _flashingLogo.Visibility = System.Windows.Visibility.Collapsed;
            }
            
            //
            // load panel application
            //
            EvlerioDeviceManager.LoadXML();
            // The device manager is loaded and initialized before reloadPanel so that the panels
            // built there can use it.
            EvlerioDeviceManager.Initialize();
            this.reloadPanel();
            
            // These static events are subscribed before the servers start, so a request that
            // arrives at once still reaches its handler.
            EvlerioConfigMessageTCPServer.DeviceResetRequest += new NetworkDeviceInfoEventHandler(netThread_DeviceResetRequestHandler);
            EvlerioConfigMessageTCPServer.DeviceNameSet += new NetworkDeviceInfoEventHandler(netThread_DeviceNameSetHandler);
            EvlerioConfigMessageTCPServer.DeviceFlashingChanged += new NetworkDeviceInfoEventHandler(netThread_DeviceFlashingChangeHandler); 

            //
            // start tcp config thread after ip is obtained
            //
            _configTCPServer.StartServer();
            // Every server started here has a matching StopServer call in MainWindow_Closing.
            _configUDPServer.StartServer();

            _dspDataServer.StartServer();
            _dspMeterServer.StartServer();

            //
            // start network service
            //
            EvlerioNetwork.StartNetworkService();

            //
            // notify the rest of evlerio devices in the network
            //
            _configUDPClient.StartCPUDeviceInfoResponseClient(_systemDevice);
            // Start-up order: respond to info requests, begin the heartbeat, then ask other
            // devices for their info.
            _configUDPClient.StartCPUDeviceHeartBeat(_systemDevice);
            _configUDPClient.StartCPUDeviceInfoRequestClient(_systemDevice);
            
            _systemDevice.SetXMLStatus(DeviceXMLStatus.XML_UPDATED);
            // The XML status is marked updated before UpdateSystemDevice publishes the device with
            // its final MAC, IP and name.
            _systemDevice.UpdateSystemDevice();

            //
            // load up network management
            //
            _networkDialog = new Evlerio.GalteRel.Dialogs.NetworkManagement();
            _networkDialog.LoadIcon(this.Icon);

            // The dialog is handed the same UDP client and system device that the window uses, so
            // both act on one network state.
            _networkDialog.LoadNetowrkConfigClient(_configUDPClient, _systemDevice);
            _networkDialog.Closed += new System.EventHandler(_networkDialog_Closed);

            if(_logoDialog != null)
            {
                // Reaching this point means start-up finished, so the splash is dismissed unless
                // an earlier path already closed it.
                _logoDialog.Close();
                _logoDialog = null;
            }
	    }
        #endregion

        #region private member functions
        /// <summary>
        /// reloadPanel()
        /// 
        /// refresh the content of panel
        /// </summary>
        private void reloadPanel()
        {
            // Both containers are rebuilt below, so without either of them there is nothing to
            // refresh and the method returns without changing anything.
            if(_mainCanvas == null || _panelNamesStack == null)
            {
                return;
            }

            //
            // clear all the children controls
            //
            _mainCanvas.Children.Clear();
            _panelNamesStack.Children.Clear();

            //
            // clear the menu items
            //
            _menuMainPanels.Items.Clear();
            // Panels and Logout stay disabled after clearing; PanelSelectMenu.Initialize receives
            // both menus when a PC device is built.
            _menuMainPanels.IsEnabled = false;

            _menuMainLogout.Items.Clear();
            _menuMainLogout.IsEnabled = false;

            //
            // create panel
            //
            if(_pcDevice != null)
            {
                // The old container is cleaned up before any new one is made, so only one set of
                // panels is drawn on the canvas.
                _pcDevice.Cleanup();
                _pcDevice = null;
            }

            if(_menuDevicesConnect != null)
            {
                _menuDevicesConnect.Items.Clear();
            }

            // PCPanel.xml takes precedence over PanelApplication.appxml: the application file is
            // used only when the PC panel file is missing, which the import menu ensures by
            // deleting it.
            string neu_pc_device_filename   = EvlerioSystemSettings._user_system_directory + "PCPanel.xml";
            string neu_pc_apps_filename     = EvlerioSystemSettings._user_system_directory + "PanelApplication.appxml";

            if(File.Exists(neu_pc_device_filename))
            {
                // The factory result is cast directly, so a component of a different type would
                // throw here.
                _pcDevice = (NeuPanelPCDeviceContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_NEUPANEL_PC_DEVICE);
                _pcDevice.LoadNeuPanelPCXML(neu_pc_device_filename);

                ((EvlerioComponent)_pcDevice).Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);
                _pcDevice.InstantiateAllPanels(_mainCanvas);

                Evlerio.NeuConsolePanels.PanelSelectMenu _panelSelectMenu = new Evlerio.NeuConsolePanels.PanelSelectMenu();
                // PanelSelectMenu fills the name strip and the Panels and Logout menus from the
                // panels of this container.
                _panelSelectMenu.Initialize(_pcDevice, _panelNamesStack, _menuMainPanels, _menuMainLogout);

                if(_menuDevicesConnect != null)
                {
                    Evlerio.NeuConsolePanels.PanelDeviceConnectMenu _panelDeviceConnectMenu = new Evlerio.NeuConsolePanels.PanelDeviceConnectMenu();
                    // In this branch the signature list is null unless a panel application was
                    // loaded earlier, for example by an import in this session.
                    _panelDeviceConnectMenu.Initialize(_pcDevice, _menuDevicesConnect, (_panelApplication == null ? null : _panelApplication.GetDeviceSignatureList()));
                }
            }
            else if((_panelApplication != null) || File.Exists(neu_pc_apps_filename))
            {
                // The application file is read only while no container is cached; later reloads
                // reuse the object in memory, including one built by the import menu.
                if(_panelApplication == null)
                {
                    _panelApplication = (PanelApplicationContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_PANEL_APPLICATION);
                    _panelApplication.LoadPanelApplicationXML(neu_pc_apps_filename);
                }

                // The PC device comes from the application container; if it returns null, nothing
                // is drawn and the menus stay cleared and disabled.
                _pcDevice = _panelApplication.GetPCDevice();
                if(_pcDevice != null)
                {
                    ((EvlerioComponent)_pcDevice).Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);
                    _pcDevice.InstantiateAllPanels(_mainCanvas);

                    Evlerio.NeuConsolePanels.PanelSelectMenu _panelSelectMenu = new Evlerio.NeuConsolePanels.PanelSelectMenu();
                    _panelSelectMenu.Initialize(_pcDevice, _panelNamesStack, _menuMainPanels, _menuMainLogout);

                    if(_menuDevicesConnect != null)
                    {
                        Evlerio.NeuConsolePanels.PanelDeviceConnectMenu _panelDeviceConnectMenu = new Evlerio.NeuConsolePanels.PanelDeviceConnectMenu();
                        _panelDeviceConnectMenu.Initialize(_pcDevice, _menuDevicesConnect, (_panelApplication == null ? null : _panelApplication.GetDeviceSignatureList()));
                    }
                }
            }
            else
            {
                // The Topmost splash is closed first so it cannot cover the warning box.
                if(_logoDialog != null)
                {
                    _logoDialog.Close();
                    _logoDialog = null;
                }

                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.LITERAL_MESSAGE_NO_APPLICATION_AVAILABLE));
            }

            // After a rebuild, the name strip scrolls logically again and starts at its leftmost
            // name.
            _panelNamesScroll.CanContentScroll = true;
            _panelNamesScroll.ScrollToLeftEnd();            
        }
        #endregion

        #region function handlers for main windows class

        /// <summary>
        /// Handles every close path, including File Exit. Setting Cancel to false lets the close go
        /// ahead after all servers, dialogs and shared network state are shut down. Setting it to
        /// true leaves the window and every service running.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //
            // make sure the user wants to exit
            //
            if (EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_290) + " " + EvlerioSystemSettings._applicationOfficalName + "?"))
            {
                if (_configUDPClient != null)
                {
                    // The heartbeat stops before the servers, so other devices stop hearing from
                    // this PC before its sockets go down.
                    _configUDPClient.StopCPUDeviceHeartBeat();
                }

                if (_configTCPServer != null)
                {
                    _configTCPServer.StopServer();
                }

                if (_configUDPServer != null)
                {
                    _configUDPServer.StopServer();
                }

                if (_dspDataServer != null)
                {
                    _dspDataServer.StopServer();
                }

                if (_dspMeterServer != null)
                {
                    _dspMeterServer.StopServer();
                }

                if (_aboutDialog != null)
                {
                    _aboutDialog.Close();
                }

                if (_settingDialog != null)
                {
                    _settingDialog.Close();
                }

                if (_networkDialog != null)
                {
                    // The network dialog is shut down through ExitDialog rather than Close.
                    _networkDialog.ExitDialog();
                }

                if (_netDialog != null)
                {
                    _netDialog.Close();
                }

                // Shared dialog and network state is cleared only after the window's own servers
                // and dialogs are stopped.
                BaseControl.CleanupSelectionDialog();
                
                EvlerioNetwork.StopNetworkService();

                EvlerioDeviceKeepAlive.Cleanup();

                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs whenever the IP picker closes; it releases the picker and clears the field, so
        /// MainWindow_Closing does not close it again.
        /// </summary>
        private void _netDialog_Closed(object sender, System.EventArgs e)
        {
            if(_netDialog != null)
            {
                _netDialog.Cleanup();
                _netDialog = null;
            }
        }

        /// <summary>
        /// Moves the name strip one step left. Example: offset 3.0 minus 1.0 gives 2.0; the
        /// ScrollViewer clamps the value to its scrollable range, so a click at 0 leaves the strip
        /// at 0.
        /// </summary>
        private void panelNameLeft_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            if((_panelNamesScroll == null) || (_panelNamesStack == null))
            {
                return;
            }

            double newScroll = _panelNamesScroll.ContentHorizontalOffset - ARROW_STEP_SIZE;
            _panelNamesScroll.ScrollToHorizontalOffset(newScroll);
        }

        /// <summary>
        /// Mirror of the left handler: offset 2.0 plus 1.0 gives 3.0, clamped at the end of the
        /// strip.
        /// </summary>
        private void panelNameRight_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            if((_panelNamesScroll == null) || (_panelNamesStack == null))
            {
                return;
            }

            double newScroll = _panelNamesScroll.ContentHorizontalOffset + ARROW_STEP_SIZE;
            _panelNamesScroll.ScrollToHorizontalOffset(newScroll);
        }

        private void menuExitHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            // Goes through Close, so the confirmation in MainWindow_Closing still applies.
            this.Close();
        }

        private void _menuAbout_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The dialog is kept while open; once it closes, _aboutDialog_Closed cleans it up and
            // the next click builds a new one.
            if(_aboutDialog == null)
            {
                _aboutDialog = new Evlerio.GalteRel.Dialogs.About();
                _aboutDialog.LoadIcon(this.Icon);

                _aboutDialog.Closed += new EventHandler(_aboutDialog_Closed);
            }

            _aboutDialog.ShowDialog();
        }

        private void _menuSetting_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if(_settingDialog == null)
            {
                _settingDialog = new Evlerio.GalteRel.Dialogs.Setting();
                _settingDialog.LoadIcon(this.Icon);

                _settingDialog.Closed += new EventHandler(_settingDialog_Closed);
            }

            // Settings are loaded again on every open, so the dialog shows the current values even
            // when the instance is reused.
            _settingDialog.LoadSetting();
            _settingDialog.ShowDialog();
        }

        private void _menuHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try {
                // Starting the help file by its path leaves the choice of program to the shell;
                // any exception is caught and logged instead of reaching the UI.
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo.FileName = (EvlerioSystemSettings._application_install_directory + HELP_FILE);
                proc.Start();
            }
            catch (Exception) {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BluePanel: Cannot start Help file");
            }
        }

        private void _menuNetworkManagement_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Does nothing once _networkDialog_Closed has cleared the field; otherwise it opens
            // the dialog 100 units smaller than the main window in each dimension, for example
            // 1180 by 668 for a 1280 by 768 window.
            if(_networkDialog != null)
            {
                _networkDialog.Width = this.Width - 100;
                _networkDialog.Height = this.Height - 100;
                _networkDialog.ShowDialog();
            }
        }

        private void _menuImportApplication_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = ".appxml";
            dlg.InitialDirectory = EvlerioSystemSettings._user_data_directory;
            dlg.Filter = "Panel Application File (.appxml)|*.appxml";

            // OpenFileDialog.ShowDialog returns a nullable bool, so only an explicit true counts
            // as a choice; cancelling gives null and reaches the error box below.
            String filename = (dlg.ShowDialog() == true)? dlg.FileName : null;

            if ((filename == null) || (filename == "") || !File.Exists(filename))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.LITERAL_MESSAGE_PANEL_APPLICATION_NOT_FOUND), filename));
                return;
            }

            string new_application_filename     = EvlerioSystemSettings._user_system_directory + "PanelApplication.appxml";
            string orginal_neu_pc_device_filename = EvlerioSystemSettings._user_system_directory + "PCPanel.xml";

            // File.Copy without overwrite throws if the target exists, so the old application file
            // is deleted first.
            if (File.Exists(new_application_filename)) 
            {
                File.Delete(new_application_filename);
            }

            File.Copy(filename, new_application_filename);

            // Removing PCPanel.xml makes reloadPanel take the panel application branch, since that
            // file would otherwise take precedence.
            if (File.Exists(orginal_neu_pc_device_filename))
            {
                File.Delete(orginal_neu_pc_device_filename);
            }

            _panelApplication = (PanelApplicationContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_PANEL_APPLICATION);
            // The container is built from the chosen file and cached, so reloadPanel uses this
            // object instead of reading the copied appxml.
            _panelApplication.LoadPanelApplicationXML(filename);

            reloadPanel();
        }

        /// <summary>
        /// Cleans up the settings dialog and clears the field, so the next Preference click builds
        /// a new one.
        /// </summary>
        private void _settingDialog_Closed(object sender, System.EventArgs e)
        {
            if(_settingDialog != null)
            {
                _settingDialog.Cleanup();
                _settingDialog = null;
            }
        }

        private void _aboutDialog_Closed(object sender, System.EventArgs e)
        {
            if(_aboutDialog != null)
            {
                _aboutDialog.Cleanup();
                _aboutDialog = null;
            }
        }

        /// <summary>
        /// After this runs, _menuNetworkManagement_Click finds no dialog, and MainWindow_Closing
        /// skips ExitDialog.
        /// </summary>
        private void _networkDialog_Closed(object sender, System.EventArgs e)
        {
            if(_networkDialog != null)
            {
                _networkDialog.Cleanup();
                _networkDialog = null;
            }
        }
        #endregion

        #region network thread handler

        private void netThread_DeviceResetRequestHandler(object sender, EvlerioNetworkDeviceInfoEventArgs e)
        {
            // Invoke is synchronous, so the thread that raised the reset waits until the panels
            // have been rebuilt on the UI thread.
            this.Dispatcher.Invoke(new UpdateUIObject(this.uIThread_DeviceResetRequestHandler));
        }

        private void uIThread_DeviceResetRequestHandler()
        {
            this.reloadPanel();
        }

        /// <summary>
        /// Works on the thread that raised the event, without the Dispatcher: it copies the
        /// received device name into the system device and publishes it again.
        /// </summary>
        private void netThread_DeviceNameSetHandler(object sender, EvlerioNetworkDeviceInfoEventArgs e)
        {
            if(_systemDevice != null)
            {
                _systemDevice.SetDeviceName(e._deviceIDObject.GetDeviceName());
                _systemDevice.UpdateSystemDevice();
            }
        }

        private void netThread_DeviceFlashingChangeHandler(object sender, EvlerioNetworkDeviceInfoEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Any non-zero status flag counts as flashing, for example 2 gives true and 0 gives
            // false; the value is stored in the shared settings before the logo is updated.
            EvlerioSystemSettings._deviceFlashing = e._deviceStatusFlag == 0 ? false : true;
        
            if(EvlerioSystemSettings._deviceFlashing)
            {
                // The logo is a WPF element, so its visibility is changed through the Dispatcher
                // on the UI thread.
                this.Dispatcher.Invoke(new UpdateUIObject(this.uIThread_DeviceFlashingOnHandler));
            }
            else
            {
                this.Dispatcher.Invoke(new UpdateUIObject(this.uIThread_DeviceFlashingOffHandler));
            }
        }

        /// <summary>
        /// Shows the logo when the flashing state is on; it does nothing if the element was not
        /// found in the XAML.
        /// </summary>
        private void uIThread_DeviceFlashingOnHandler()        
        {
            if(_flashingLogo != null)
            {
                _flashingLogo.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Hides the logo again with Collapsed, the same state it starts in.
        /// </summary>
        private void uIThread_DeviceFlashingOffHandler()        
        {
            if(_flashingLogo != null)
            {
                _flashingLogo.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion
    }
}
