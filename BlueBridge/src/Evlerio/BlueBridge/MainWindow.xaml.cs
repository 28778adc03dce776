/*
 * Builds the main editor window and runs the whole application startup from its constructor. That
 * startup loads settings, logging and localized text, refuses a second running copy, picks the
 * local IP or falls back to offline editing, and loads devices and component libraries. It then
 * looks up named XAML parts, wires their handlers and, when online, starts the UDP servers and
 * device heartbeat. At most one project is open at a time, held as the pair _currentProject and
 * _currentProjectEditor; editProject creates that pair and closeCurrentProject tears it down after
 * the save prompts. updateProjectMenuStatus is called after those changes so the menus follow
 * whether a project is open. Dialogs are created lazily and released by their Closed handlers, and
 * closing the window stops every service the constructor may have started.
 */
using System.IO;
using System.Windows;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.Event;
using Evlerio.NeuConsolePanels;
using Evlerio.Network;
using Evlerio.ObjectID;

namespace Evlerio.BlueBridge
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Width a side panel column collapses to; it is written to both Width and MaxWidth, so the
        /// column cannot grow past it until reopened.
        /// </summary>
        private const double PANEL_HIDE_WIDTH = 25d;
        /// <summary>
        /// MaxWidth given back to a side column when it is reopened; WPF clamps the laid-out width
        /// to it, so a saved width of 620 is shown at 500.
        /// </summary>
        private const double PANEL_MAX_WIDTH = 500d;

        /// <summary>
        /// Set to this instance only after the duplicate-process and no-adapter exits, so it stays
        /// null when startup stops at either check.
        /// </summary>
        private static Window _mainWindow;

        /// <summary>
        /// Describes this computer as a device, loaded from its saved configuration; its MAC goes
        /// into system settings, and the same object is handed to the heartbeat and device-info
        /// clients.
        /// </summary>
        private EvlerioDevices.EvlerioPhysicalDevice _systemDevice;

        /// <summary>
        /// Column 0 of _projectGrid is collapsed by the device-panel buttons and column 2 by the
        /// property-panel buttons; _networkGrid is the alternate view shown instead of
        /// _projectGrid.
        /// </summary>
        private Grid _rootGrid;
        private Grid _projectGrid;
        private Grid _networkGrid;
        /// <summary>
        /// editProject adds the project editor as a child of this canvas and closeCurrentProject
        /// removes it, so both need this part to exist.
        /// </summary>
        private Canvas _projectCanvas;
        private Grid _ComponentsTreeGrid;
        private Grid _propertyGrid;
        private Label _propertyObjectPropertyLabel;

        /// <summary>
        /// Created only when both view buttons and both view grids were found; Cleanup is called on
        /// it when the window closes.
        /// </summary>
        private NetworkViewPanel _networkViewPanel;

        /// <summary>
        /// The two view buttons toggle which grid is visible, and the button for the view currently
        /// shown is disabled.
        /// </summary>
        private Button _viewProject;
        private Button _viewNetwork;
        private Button _refreshNetwork;

        /// <summary>
        /// Menu headers come from EvlerioLabelText, and updateProjectMenuStatus sets IsEnabled for
        /// the items that depend on an open project.
        /// </summary>
        private MenuItem _menuMainFile;
        private MenuItem _menuMainSetting;
        private MenuItem _menuMainProject;
        private MenuItem _menuMainHelp;
        private MenuItem _menuMainAbout;
        private MenuItem _menuFileOpenProject;
        private MenuItem _menuFileNewProject;
        private MenuItem _menuFileSaveProject;
        private MenuItem _menuFileSaveAsProject;
        private MenuItem _menuFileCloseProject;
        private MenuItem _menuFileRetrieveProject;
        private MenuItem _menuExit;
        private MenuItem _menuSetting;
        private MenuItem _menuAbout;
        private MenuItem _menuHelpContacts;
        private MenuItem _menuHelp;
        private MenuItem _menuProjectPreset;
        private MenuItem _menuProjectPassword;
        private MenuItem _menuProjectPasswordClear;
        private MenuItem _menuProjectBOM;
        private MenuItem _menuProjectBackup;

        /// <summary>
        /// Most dialogs here are created on first use; each Closed handler calls Cleanup and sets
        /// its field back to null, so the next use builds a fresh instance.
        /// </summary>
        private GalteRel.Dialogs.About _aboutDialog;
        private GalteRel.Dialogs.Setting _settingDialog;
        private GalteRel.Dialogs.ConsoleStartup _startupDialog;
        private GalteRel.Dialogs.ApplicationLogo _logoDialog;
        private GalteRel.Dialogs.PresetManagement _presetDialog;
        private GalteRel.Dialogs.SiteManagerBackup _backupDialog;

        /// <summary>
        /// Each close button collapses its column; the matching open button is visible only while
        /// that column is collapsed.
        /// </summary>
        private Button _closeDevicePanel;
        private Button _closePropertyPanel;
        private Button _openDevicePanel;
        private Button _openPropertyPanel;

        /// <summary>
        /// Width each side column had when it was last collapsed, written back when it is reopened;
        /// both start at 0.
        /// </summary>
        private double _devicePanelWidth;
        private double _propertyPanelWidth;

        /// <summary>
        /// The open project and the editor that shows it; editProject sets both,
        /// closeCurrentProject clears both, and the project commands check them for null first.
        /// </summary>
        private GalteRel.Editors.EvlerioProjectEditor _currentProjectEditor;
        private GalteRel.Containers.ProjectContainer _currentProject;

        /// <summary>
        /// Filled by GetSystemIPList during startup; only the first address is used, and an empty
        /// address list switches the application to offline editing.
        /// </summary>
        private string[] _ipDescriptions;
        private string[] _ipAddresses;

        /// <summary>
        /// These UDP objects are built with the window but started only when not offline; the
        /// Closing handler stops them whether or not they were started.
        /// </summary>
        private EvlerioConfigMessageUDPClient _configUDPClient = new EvlerioConfigMessageUDPClient();
        /// <summary>
        /// The two DSP servers are the same type and differ only in the port number handed to their
        /// constructors.
        /// </summary>
        private EvlerioDSPMessageUDPServer _dspDataServer = new EvlerioDSPMessageUDPServer(10003);
        private EvlerioDSPMessageUDPServer _dspMeterServer = new EvlerioDSPMessageUDPServer(10006);
        private EvlerioConfigMessageUDPServer _configServer = new EvlerioConfigMessageUDPServer();
        /// <summary>
        /// Kept in a field, unlike the other component trees, because editProject points it at the
        /// open project and closeCurrentProject clears it.
        /// </summary>
        private GalteRel.Trees.PresetCompTree _presetTree = new GalteRel.Trees.PresetCompTree();
        private byte[] _ip = new byte[4];

        /// <summary>
        /// The steps run in a fixed order: settings first, then text tables before any message box,
        /// then the duplicate and network checks before anything is started, then devices, UI
        /// wiring and component trees, and servers last. An early Close() therefore returns before
        /// any server, heartbeat or Closing handler exists.
        /// </summary>
        public MainWindow()
        {
            // Builds the XAML tree; every FindName lookup further down depends on it having run
            // first.
            InitializeComponent();

            // ****************************************************
            // Load NeuConsole Settings
            // ****************************************************
            EvlerioSystemSettings.LoadXML("Atlas", "BlueBridge", "BlueBridge Designer", "Harbor Audio", "AtlasLogo.png");
            // Set right after the settings are loaded and before the logger and device setup that
            // follow.
            EvlerioSystemSettings.SetSystemRegion("North America");

            // ****************************************************
            // Initialze Application Level Logger
            // ****************************************************
            EvlerioLogger.LogInit(EvlerioSystemSettings._logToFile);

            // ******************************************
            // Initialize Literal String
            // ******************************************
            EvlerioLiteral.LiteralInit();
            // SetLanguage must follow LiteralInit. The message boxes further down, including the
            // single-instance warning, read their text through EvlerioLiteral.
            EvlerioLiteral.SetLanguage(EvlerioSystemSettings._application_language);

            // *******************************************
            // Initialze Label Text
            // *******************************************
            EvlerioLabelText.LabelTextInit();
            // Label text must be initialized before any header or button Content below is set from
            // EvlerioLabelText.
            EvlerioLabelText.SetLanguage(EvlerioSystemSettings._application_language);

            // ******************************************
            // Load Time Zone from Setting File
            // ******************************************
            EvlerioTimeZone.LoadXML();

            // ******************************************
            // Detect Another NeuConsole is Running
            // Exit Application if Running already
            // ******************************************
            Process[] processes = Process.GetProcessesByName("BlueBridge");
            // GetProcessesByName also returns this process, so a count above one means another
            // copy is running; example: one other copy gives a length of 2 and startup stops here.
            if (processes.Length > 1)
            {
                // The warning text is read through EvlerioLiteral, which is why the text tables
                // are loaded before this check.
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.LITERAL_MESSAGE_DUPLICATE_APPLICATION_PROCESS));
                EvlerioLogger.Log(2, "NeuConsole: Detected another NeuConsole is running. Exiting");
                // Close() during the constructor ends startup; Closing has no handler attached
                // yet, so neither the save prompts nor the server shutdown run.
                Close();
                return;
            }

            // *******************************************
            // Copy Sample Files from Application Folder
            // to User Documents Folder.
            // *******************************************
            EvlerioUtility.CopySampleFiles();

            // ******************************************
            // Get System IP, Exit Application if no
            // network adapter is present.
            // ******************************************
            EvlerioUtility.GetSystemIPList(ref _ipDescriptions, ref _ipAddresses);
            // With no network adapter, the project can still be edited offline; the flag set here
            // later keeps the servers, network service and heartbeat from starting.
            if (_ipAddresses.Length <= 0)
            {
                EvlerioSystemSettings._offlineEditingMode = true;

                // The confirmation text is a format string filled with the application's official
                // name; Cancel closes the window before the Closing handler is attached, the same
                // way as the duplicate-process exit.
                if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(
                    String.Format(
                        EvlerioLiteral.GetString(EvlerioLiteralID.INFO_NO_IP_FOUND_CONFIRM),
                        EvlerioSystemSettings._applicationOfficalName)))
                {
                    Close();
                    return;
                }

                // In offline mode the zero address becomes the local IP that is stored in system
                // settings below.
                EvlerioUtility.IPAddressToByteArray("0.0.0.0", _ip);
            }
            else
            {
                // Only the first entry from GetSystemIPList is used, so on a machine with several
                // adapters their order decides which address is stored as the local IP.
                EvlerioUtility.IPAddressToByteArray(_ipAddresses[0], _ip);
            }

            // Show Startup Screen
            _logoDialog = new GalteRel.Dialogs.ApplicationLogo();
            // The splash window takes the main window's icon and stays topmost while the loading
            // steps below run; it is closed just before the startup dialog appears.
            _logoDialog.LoadIcon(this.Icon);
            _logoDialog.Topmost = true;
            _logoDialog.Show();

            // ******************************************
            // Load Component Libraries
            // ******************************************
            EvlerioComponentDefinition.ComponentLibraryManager.Initialize();

            // ******************************************
            // Create the system device
            // Then Load System Device Configuration from
            // Xml. 
            // ******************************************
            _systemDevice = new EvlerioDevices.EvlerioPhysicalDevice();
            // Loads the saved configuration of the system device; the MAC read from it and the IP
            // chosen above are written to system settings next.
            _systemDevice.LoadSystemDevice();

            // ******************************************
            // Store mac address and ip in system settings
            // etc
            // ******************************************
            EvlerioSystemSettings.SetApplicationMac(_systemDevice.GetDeviceMac());
            EvlerioSystemSettings.SetApplicationLocalIP(_ip);

            // ******************************************
            // Intialize Network Settings
            // ******************************************
            EvlerioNetwork.SetEvlerioNetworkBehaviour(false, false);

            // ******************************************
            // Store the Physical System Device to System
            // Settings for later use
            // ******************************************
            EvlerioSystemSettings.SetSystemDeviceObject(_systemDevice);

            // ******************************************
            // Setup Proxy Object Callback
            // ******************************************
            EvlerioProxys.EvlerioDSPProxyObject.SetUpCallback();
            EvlerioProxys.EvlerioDeviceProxyObject.SetUpCallback();

            // ******************************************
            // Load Device Data Base
            // ******************************************
            EvlerioDevices.EvlerioDeviceManager.LoadXML();
            // Initialize follows LoadXML, so it works on the device database that was just read.
            EvlerioDevices.EvlerioDeviceManager.Initialize();

            // ******************************************
            // Hook up exit request handler
            // ******************************************
            Closing += new CancelEventHandler(MainWindow_Closing);

            // Assigned only after every early-exit check has passed.
            _mainWindow = this;

            // ******************************************
            // Cast main window part to proper types
            // Initialize object accordingly
            // ******************************************
            _rootGrid = FindName("XPART_Root_Grid") as Grid;
            // FindName returns null for an unknown name and the as-cast gives null for a part of
            // another type, so any of these fields can be null.
            _projectGrid = FindName("XPART_Project_Main_Grid") as Grid;
            _networkGrid = FindName("XPART_Network_Main_Grid") as Grid;
            _projectCanvas = FindName("XPART_Neuconsole_Main_Canvas") as Canvas;
            _ComponentsTreeGrid = FindName("XPART_Components_Object_Grid") as Grid;
            // Handed to NewPropertyEditor.Initialize further down; a failure there is only logged.
            _propertyGrid = FindName("XPART_Property_Editor_BaseGrid") as Grid;
            _propertyObjectPropertyLabel = FindName("XPART_Object_Property_Label") as Label;

            // The panel buttons are wired only if found; the open buttons start hidden because
            // both side panels start open.
            _closeDevicePanel = FindName("XPART_Close_Device_Panel") as Button;
            _closePropertyPanel = FindName("XPART_Close_Property_Panel") as Button;
            _openDevicePanel = FindName("XPART_Open_Device_Panel") as Button;
            _openPropertyPanel = FindName("XPART_Open_Property_Panel") as Button;

            // Refresh is wired separately from the view buttons, so it works even if the view
            // switch could not be set up.
            _viewProject = FindName("XPART_View_Project") as Button;
            _viewNetwork = FindName("XPART_View_Network") as Button;
            _refreshNetwork = FindName("XPART_Network_Refresh") as Button;

            // Top-level menus get only a header; the items inside them get both a click handler
            // and a header.
            _menuMainFile = FindName("XPART_Menu_File") as MenuItem;
            _menuFileOpenProject = FindName("XPART_File_OpenProject") as MenuItem;
            _menuFileNewProject = FindName("XPART_File_NewProject") as MenuItem;
            _menuFileSaveProject = FindName("XPART_File_SaveProject") as MenuItem;
            _menuFileSaveAsProject = FindName("XPART_File_SaveAsProject") as MenuItem;
            _menuFileCloseProject = FindName("XPART_File_CloseProject") as MenuItem;
            _menuFileRetrieveProject = FindName("XPART_File_RetrieveProject") as MenuItem;
            _menuExit = FindName("XPART_File_Exit") as MenuItem;

            _menuMainSetting = FindName("XPART_Menu_Settings") as MenuItem;
            _menuSetting = FindName("XPART_Settings_Preference") as MenuItem;

            _menuMainProject = FindName("XPART_Menu_Project") as MenuItem;
            _menuProjectPreset = FindName("XPART_Project_Preset") as MenuItem;
            _menuProjectPassword = FindName("XPART_Project_Password") as MenuItem;
            _menuProjectPasswordClear = FindName("XPART_Project_PasswordClear") as MenuItem;
            _menuProjectBOM = FindName("XPART_Project_BOM") as MenuItem;
            _menuProjectBackup = FindName("XPART_Project_Backup") as MenuItem;

            _menuMainAbout = FindName("XPART_Menu_About") as MenuItem;
            _menuAbout = FindName("XPART_About_About") as MenuItem;

            _menuMainHelp = FindName("XPART_Menu_Help") as MenuItem;
            _menuHelpContacts = FindName("XPART_Help_Contact") as MenuItem;
            _menuHelp = FindName("XPART_Help_Help") as MenuItem;

            // Each handler below is attached only when its part was found, so a missing XAML part
            // disables that command instead of throwing.
            if (_closeDevicePanel != null)
            {
                _closeDevicePanel.Click += new RoutedEventHandler(_closeDevicePanel_Click);
            }
            if (_closePropertyPanel != null)
            {
                _closePropertyPanel.Click += new RoutedEventHandler(_closePropertyPanel_Click);
            }

            if (_openDevicePanel != null)
            {
                // Hidden until _closeDevicePanel_Click collapses the column and shows it.
                _openDevicePanel.Visibility = Visibility.Hidden;
                _openDevicePanel.Click += new RoutedEventHandler(_openDevicePanel_Click);
            }

            if (_openPropertyPanel != null)
            {
                // Hidden until _closePropertyPanel_Click collapses the column and shows it.
                _openPropertyPanel.Visibility = Visibility.Hidden;
                _openPropertyPanel.Click += new RoutedEventHandler(_openPropertyPanel_Click);
            }

            // New and Open are also reached from the startup dialog's choices, through
            // Dispatcher.Invoke, with the same handlers.
            if (_menuFileOpenProject != null)
            {
                _menuFileOpenProject.Click += new RoutedEventHandler(fileOpenProject_ClickHandler);
            }
            if (_menuFileNewProject != null)
            {
                _menuFileNewProject.Click += new RoutedEventHandler(fileNewProject_ClickHandler);
            }
            if (_menuFileSaveProject != null)
            {
                _menuFileSaveProject.Click += new RoutedEventHandler(fileSaveProject_ClickHandler);
            }
            if (_menuFileSaveAsProject != null)
            {
                _menuFileSaveAsProject.Click += new RoutedEventHandler(fileSaveAsProject_ClickHandler);
            }
            if (_menuFileCloseProject != null)
            {
                _menuFileCloseProject.Click += new RoutedEventHandler(fileCloseProject_ClickHandler);
            }
            if (_menuFileRetrieveProject != null)
            {
                _menuFileRetrieveProject.Click += new RoutedEventHandler(fileRetrieveProject_ClickHandler);
            }
            if (_menuExit != null)
            {
                _menuExit.Click += new RoutedEventHandler(_menuExit_Click);
            }

            // The Preferences item opens the setting dialog, which reloads its values on every
            // open.
            if (_menuSetting != null)
            {
                _menuSetting.Click += new RoutedEventHandler(_menuSetting_Click);
            }

            // This header is set again in the label block below with the same label id, so both
            // assignments give the same text.
            if (_menuAbout != null)
            {
                _menuAbout.Click += new RoutedEventHandler(_menuAbout_Click);
                _menuAbout.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpAbout);
            }

            if (_menuHelp != null)
            {
                _menuHelp.Click += new RoutedEventHandler(_menuHelp_Click);
                _menuHelp.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpHelp);
            }
            // The contact text shown by this item is fixed in code, not read from EvlerioLiteral.
            if (_menuHelpContacts != null)
            {
                _menuHelpContacts.Click += new RoutedEventHandler(_menuHelpContact_Click);
                _menuHelpContacts.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpContacts);
            }

            // Each Project menu command returns early when no project is open, and
            // updateProjectMenuStatus also disables the whole Project menu in that case.
            if (_menuProjectPreset != null)
            {
                _menuProjectPreset.Click += new RoutedEventHandler(_menuProjectPreset_Click);
            }
            if (_menuProjectPassword != null)
            {
                _menuProjectPassword.Click += new RoutedEventHandler(_menuProjectPassword_Click);
            }
            if (_menuProjectPasswordClear != null)
            {
                _menuProjectPasswordClear.Click += new RoutedEventHandler(_menuProjectPasswordClear_Click);
            }
            if (_menuProjectBOM != null)
            {
                _menuProjectBOM.Click += new RoutedEventHandler(_menuProjectBOM_Click);
            }
            if (_menuProjectBackup != null)
            {
                _menuProjectBackup.Click += new RoutedEventHandler(_menuProjectBackup_Click);
            }

            // The view switch is wired only when both buttons and both grids exist; the network
            // panel is created in the same block, so it stays null if any of the four is missing.
            if (_viewProject != null
                && _viewNetwork != null
                && _projectGrid != null
                && _networkGrid != null)
            {
                // Start in project view, the same state projectView_ClickHandler sets: the project
                // button is disabled and the network grid is hidden.
                _viewNetwork.IsEnabled = true;
                _viewProject.IsEnabled = false;
                _projectGrid.Visibility = Visibility.Visible;
                _networkGrid.Visibility = Visibility.Hidden;
                _viewNetwork.Click += new RoutedEventHandler(networkView_ClickHandler);
                _viewProject.Click += new RoutedEventHandler(projectView_ClickHandler);

                // The network panel is given _networkGrid through Initialize.
                _networkViewPanel = new NetworkViewPanel();
                _networkViewPanel.Initialize(_networkGrid);
            }

            if (_refreshNetwork != null)
            {
                _refreshNetwork.Click += new RoutedEventHandler(networkRefresh_ClickHandler);
            }

            if (_projectCanvas != null)
            {
                // Canvas size changes are passed on to the open editor; see
                // projectCanvas_SizeChangedHandler.
                _projectCanvas.SizeChanged += new SizeChangedEventHandler(projectCanvas_SizeChangedHandler);
            }

            // No project exists yet, so among the items this method manages only Open, New and
            // Retrieve end up enabled, and the Project menu is disabled.
            updateProjectMenuStatus();
            // *****************************************
            // Initialize Labels
            // *****************************************
            if (_propertyObjectPropertyLabel != null)
            {
                // The property panel heading uses a label id from the message-box group.
                _propertyObjectPropertyLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MessageBoxObjectProperty);
            }
            // Each text below is set only when its part was found; a missing part simply keeps
            // whatever the XAML gave it.
            if (_menuMainFile != null)
            {
                _menuMainFile.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFile);
            }
            if (_menuFileOpenProject != null)
            {
                _menuFileOpenProject.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFileOpenProject);
            }
            if (_menuFileNewProject != null)
            {
                _menuFileNewProject.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFileNewProject);
            }
            if (_menuFileSaveProject != null)
            {
                _menuFileSaveProject.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFileSaveProject);
            }
            if (_menuFileSaveAsProject != null)
            {
                _menuFileSaveAsProject.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFileSaveAsProject);
            }
            if (_menuFileCloseProject != null)
            {
                _menuFileCloseProject.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFileCloseProject);
            }
            if (_menuFileRetrieveProject != null)
            {
                _menuFileRetrieveProject.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFileRetrieveProject);
            }
            if (_menuExit != null)
            {
                _menuExit.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainFileExit);
            }

            if (_menuMainSetting != null)
            {
                _menuMainSetting.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainSetting);
            }
            if (_menuSetting != null)
            {
                _menuSetting.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainSettingPreference);
            }
            if (_menuMainProject != null)
            {
                _menuMainProject.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainProject);
            }
            if (_menuProjectPreset != null)
            {
                _menuProjectPreset.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainProjectPreset);
            }
            if (_menuProjectPassword != null)
            {
                _menuProjectPassword.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainProjectPassword);
            }
            if (_menuProjectPasswordClear != null)
            {
                _menuProjectPasswordClear.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainProjectPasswordClear);
            }
            if (_menuProjectBOM != null)
            {
                _menuProjectBOM.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainProjectsBOM);
            }
            if (_menuProjectBackup != null)
            {
                _menuProjectBackup.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainProjectBackup);
            }

            if (_menuMainAbout != null)
            {
                // The top-level About and Help menus reuse the same label ids as the items inside
                // them, so each menu and its item show the same text.
                _menuMainAbout.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpAbout);
            }
            if (_menuAbout != null)
            {
                // Repeats the header already set when the About handler was attached, with the
                // same id and so the same text.
                _menuAbout.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpAbout);
            }

            if (_menuMainHelp != null)
            {
                _menuMainHelp.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpHelp);
            }
            if (_menuHelp != null)
            {
                _menuHelp.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MenuMainHelpHelp);
            }

            // Button captions come from the same label table as the menu headers.
            if (_viewNetwork != null)
            {
                _viewNetwork.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ButtonNetworkView);
            }
            if (_viewProject != null)
            {
                _viewProject.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ButtonProjectView);
            }
            if (_openDevicePanel != null)
            {
                _openDevicePanel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ButtonOpenLibrary);
            }
            if (_openPropertyPanel != null)
            {
                _openPropertyPanel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ButtonOpenProperty);
            }

            // *********************************************
            // Create the components tree for each component 
            // library
            // *********************************************
            if (!GalteRel.Editors.NewPropertyEditor.Initialize(_propertyGrid))
            {
                // A failed property editor setup is only logged; startup goes on and the component
                // trees are still built.
                EvlerioLogger.Log(2,
                                    "MainWindow->MainWindow: CannotInitialize Property Editor");
            }

            // All four component trees are initialized with the same _ComponentsTreeGrid as their
            // parent, one after another in this order.
            GalteRel.Trees.SchematicCompTree schematicComp = new GalteRel.Trees.SchematicCompTree();
            schematicComp.Initialize(_ComponentsTreeGrid);

            GalteRel.Trees.ControlCompTree controlComp = new GalteRel.Trees.ControlCompTree();
            controlComp.Initialize(_ComponentsTreeGrid);

            GalteRel.Trees.SystemCompTree systemComp = new GalteRel.Trees.SystemCompTree();
            systemComp.Initialize(_ComponentsTreeGrid);

            // Replaces the instance created by the field initializer before Initialize is called
            // on it.
            _presetTree = new GalteRel.Trees.PresetCompTree();
            _presetTree.Initialize(_ComponentsTreeGrid);

            // ******************************************
            // Start Server
            // ******************************************
            if (!EvlerioSystemSettings._offlineEditingMode)
            {
                // Online only: the config server and both DSP servers start first, then the shared
                // network service, then the heartbeat and device-info clients that use
                // _systemDevice.
                if (_configServer != null)
                {
                    _configServer.StartServer();
                }
                if (_dspDataServer != null)
                {
                    _dspDataServer.StartServer();
                }
                if (_dspMeterServer != null)
                {
                    _dspMeterServer.StartServer();
                }

                EvlerioNetwork.StartNetworkService();

                // *********************************************
                // Start CPU Device HeartBeat
                // and Device Info request listener
                // *********************************************
                _configUDPClient.StartCPUDeviceHeartBeat(_systemDevice);
                // The request and response clients both receive the system device; the Refresh
                // button calls StartCPUDeviceInfoRequestClient again later.
                _configUDPClient.StartCPUDeviceInfoRequestClient(_systemDevice);
                _configUDPClient.StartCPUDeviceInfoResponseClient(_systemDevice);
            }

            // ******************************************
            // Close Startup Screen
            // ******************************************
            if (_logoDialog != null)
            {
                // The splash screen closes only after every loading step above has finished; the
                // field is nulled once it is closed.
                _logoDialog.Close();
                _logoDialog = null;
            }

            // ******************************************
            // Show Startup Dialog
            // ******************************************
            if (EvlerioSystemSettings._showStartup)
            {
                // Shown only when the startup setting asks for it, after the splash screen is gone
                // and the services are running.
                _startupDialog = new GalteRel.Dialogs.ConsoleStartup();
                _startupDialog.LoadIcon(this.Icon);
                _startupDialog.Closed += new EventHandler(_startupDialog_Closed);
                // ShowDialog blocks the constructor until the startup dialog closes.
                _startupDialog.ShowDialog();

                string action = _startupDialog.GetAction();

                // The returned action picks the first command to run; null or any unmatched string
                // leaves the window open with no project.
                if (action != null)
                {
                    // Each choice is routed through Dispatcher.Invoke to the same handler a menu
                    // or view button uses, with this window as sender and empty RoutedEventArgs.
                    switch (action)
                    {
                        case "New Project":
                            Dispatcher.Invoke(
                                new EvlerioButtonHandler(fileNewProject_ClickHandler),
                                this, new RoutedEventArgs());
                            break;
                        case "Open Project":
                            Dispatcher.Invoke(
                                new EvlerioButtonHandler(fileOpenProject_ClickHandler),
                                this, new RoutedEventArgs());
                            break;
                        case "Open Network":
                            Dispatcher.Invoke(
                                new EvlerioButtonHandler(networkView_ClickHandler),
                                this, new RoutedEventArgs());
                            break;
                        // The Closing handler is attached by now, so closing here stops the
                        // services started above.
                        case "Exit Application":
                            Close();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Method:         ApplicationExitHandler
        /// Parameters:     EvlerioEventArgs e - event arguments
        /// Returns:        void
        /// Description:    This method handles the exit request event.
        /// </summary>
        private void ApplicationExitHandler(object sender, EvlerioEventArgs e)
        {
            // Close() raises Closing, so the online-editor and unsaved-project checks in
            // MainWindow_Closing can still cancel this exit.
            Close();
        }

        /// <summary>
        /// Method:     projectView_ClickHandler
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Show Project Window
        /// </summary>
        private void projectView_ClickHandler(object sender, RoutedEventArgs e)
        {
            // Requires the same four parts the constructor needed to wire the view switch; without
            // them the click does nothing.
            if (_viewProject != null
                && _viewNetwork != null
                && _projectGrid != null
                && _networkGrid != null)
            {
                // Disabling the button for the view that is shown keeps it from being clicked
                // again; after either view handler exactly one grid is visible.
                _viewProject.IsEnabled = false;
                _viewNetwork.IsEnabled = true;
                _projectGrid.Visibility = Visibility.Visible;
                _networkGrid.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Method:     networkView_ClickHandler
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Show Device Window
        /// </summary>
        private void networkView_ClickHandler(object sender, RoutedEventArgs e)
        {
            // Mirror of projectView_ClickHandler; it is also run by the startup dialog's Open
            // Network choice.
            if (_viewProject != null
                && _viewNetwork != null
                && _projectGrid != null
                && _networkGrid != null)
            {
                _viewProject.IsEnabled = true;
                _viewNetwork.IsEnabled = false;
                _projectGrid.Visibility = Visibility.Hidden;
                _networkGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Method:     _closeDevicePanel_Click
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    close device panel
        /// </summary>
        private void _closeDevicePanel_Click(object sender, RoutedEventArgs e)
        {
            if (_projectGrid != null
                && _openDevicePanel != null)
            {
                // Saves the column's current Width.Value before collapsing; _openDevicePanel_Click
                // later writes it back as a pixel GridLength.
                _devicePanelWidth = _projectGrid.ColumnDefinitions[0].Width.Value;
                // Width and MaxWidth are both set to 25, which pins the column; example: a column
                // 240 wide saves 240 and drops to 25.
                _projectGrid.ColumnDefinitions[0].Width = new GridLength(PANEL_HIDE_WIDTH);
                _projectGrid.ColumnDefinitions[0].MaxWidth = PANEL_HIDE_WIDTH;

                // The open button is the way back to the saved width.
                _openDevicePanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Method:     _closePropertyPanel_Click
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    close property panel
        /// </summary>
        private void _closePropertyPanel_Click(object sender, RoutedEventArgs e)
        {
            if (_projectGrid != null
                && _openPropertyPanel != null)
            {
                // Same steps as the device panel, but on column 2 with its own saved width, so the
                // two panels collapse and restore independently.
                _propertyPanelWidth = _projectGrid.ColumnDefinitions[2].Width.Value;
                _projectGrid.ColumnDefinitions[2].Width = new GridLength(PANEL_HIDE_WIDTH);
                _projectGrid.ColumnDefinitions[2].MaxWidth = PANEL_HIDE_WIDTH;

                _openPropertyPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Method:     _openDevicePanel_Click
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    open device panel
        /// </summary>
        private void _openDevicePanel_Click(object sender, RoutedEventArgs e)
        {
            if (_projectGrid != null
                && _openDevicePanel != null)
            {
                // MaxWidth is raised before Width is restored, so the 25 cap no longer applies; a
                // saved width above 500 is shown at 500.
                _projectGrid.ColumnDefinitions[0].MaxWidth = PANEL_MAX_WIDTH;
                _projectGrid.ColumnDefinitions[0].Width = new GridLength(_devicePanelWidth);

                // The open button becomes visible only after a close click, so the width restored
                // above was saved by that close.
                _openDevicePanel.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Method:     _openPropertyPanel_Click
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    open property panel
        /// </summary>
        private void _openPropertyPanel_Click(object sender, RoutedEventArgs e)
        {
            if (_projectGrid != null
                && _openPropertyPanel != null)
            {
                // Mirror of the device panel restore, on column 2 and using _propertyPanelWidth.
                _projectGrid.ColumnDefinitions[2].MaxWidth = PANEL_MAX_WIDTH;
                _projectGrid.ColumnDefinitions[2].Width = new GridLength(_propertyPanelWidth);

                _openPropertyPanel.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Method:     projectCanvas_SizeChangedHandler
        /// Returns:    void
        /// Parameters: object, SizeChangedEventArgs
        /// Actions:    Resize project in edit
        /// </summary>
        private void projectCanvas_SizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            if (_currentProjectEditor != null)
            {
                // The editor gets the canvas width minus 5 and the full height, the same sizing
                // editProject uses at creation; example: an 800 by 600 canvas gives SetSize(795,
                // 600). Convert.ToInt32 rounds to the nearest integer.
                _currentProjectEditor.SetSize(System.Convert.ToInt32(_projectCanvas.ActualWidth) - 5, System.Convert.ToInt32(_projectCanvas.ActualHeight));
            }
        }



        /// <summary>
        /// Method:     _menuAbout_Click
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Show About Dialog
        /// </summary>
        private void _menuAbout_Click(object sender, RoutedEventArgs e)
        {
            // Created on first use; the Closed handler nulls the field, so each click after a
            // close builds a new dialog.
            if (_aboutDialog == null)
            {
                _aboutDialog = new GalteRel.Dialogs.About();
                _aboutDialog.LoadIcon(this.Icon);
                _aboutDialog.Closed += new EventHandler(_aboutDialog_Closed);
            }

            // Modal: the click handler waits here until the About dialog closes.
            _aboutDialog.ShowDialog();
        }

        /// <summary>
        /// Method:     _menuSetting_Click
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Show Setting Dialog
        /// </summary>
        private void _menuSetting_Click(object sender, RoutedEventArgs e)
        {
            // Same lazy creation as the About dialog, released by _settingDialog_Closed.
            if (_settingDialog == null)
            {
                _settingDialog = new GalteRel.Dialogs.Setting();
                _settingDialog.LoadIcon(this.Icon);
                _settingDialog.Closed += new EventHandler(_settingDialog_Closed);
            }
            // LoadSetting runs on every open, so the dialog shows the current settings even when
            // an instance is reused.
            _settingDialog.LoadSetting();
            _settingDialog.ShowDialog();
        }

        /// <summary>
        /// Method:     _menuHelp_Click
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Show help document
        /// </summary>
        private void _menuHelp_Click(object sender, RoutedEventArgs e)
        {
            // ************************************************************
            // Start help file process
            // ************************************************************
            try
            {
                // The install directory is joined to the relative help path without a separator,
                // so it must already end with a backslash.
                string helpFileName
                    = EvlerioSystemSettings._application_install_directory + "Help\\BlueBridge.chm";

                Process proc = new Process();
                proc.StartInfo.FileName = helpFileName;
                // Starting a .chm file by name depends on it being opened by its associated
                // program; any exception is caught and logged, and the user sees no message.
                proc.Start();
            }
            catch (Exception)
            {
                EvlerioLogger.Log(2,
                                    "NeuConsole: Cannot start Help file");
            }
        }

        /// <summary>
        /// Method:     _menuHelpContact_Click
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Show Help Contacts
        /// </summary>
        private void _menuHelpContact_Click(object sender, RoutedEventArgs e)
        {
            // The support text is fixed in English here, unlike the other messages, which come
            // from EvlerioLiteral.
            EvlerioWindowsUtility.ShowInfoMessageBox(
                "Support Contacts:" + "\n\n" +
                "    support@harboraudio.example" + "\n\n" +
                "    https://support.harboraudio.example/home" + "\n");
        }

        private void _menuProjectPreset_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens only when a project is open and it returns a preset; otherwise the
            // click does nothing.
            GalteRel.Systems.SystemPreset preset = null;

            if (_currentProject != null)
            {
                preset = _currentProject.GetProjectPreset();
            }

            if (preset == null)
            {
                return;
            }

            // Lazily created and released by _presetDialog_Closed, like the other dialogs.
            if (_presetDialog == null)
            {
                _presetDialog = new GalteRel.Dialogs.PresetManagement();
                _presetDialog.LoadIcon(this.Icon);
                _presetDialog.Closed += new EventHandler(_presetDialog_Closed);
            }
            // Loaded with both the project and its preset on every open, even when the instance is
            // reused.
            _presetDialog.LoadSystemPreset(_currentProject, preset);
            _presetDialog.ShowDialog();

            // After the modal dialog closes, the editor is told which offline preset was last
            // applied, but only while the project is in editing state.
            if (_currentProject != null
                && _currentProjectEditor != null
                && _currentProject.IsEditing())
            {
                _currentProjectEditor.CheckPresetAvailable(preset.GetLastAppliedOfflinePreset());
            }
        }

        private void _menuProjectPassword_Click(object sender, RoutedEventArgs e)
        {
            // The project key holds a hash: entered text is passed through
            // GeneratePasswordHashCode before it is compared or stored.
            if (_currentProject == null)
            {
                return;
            }

            string oldPassword = _currentProject.GetProjectKey();
            string newPassword;

            // When a key is set, the current password must be entered first; a null, empty or
            // wrong entry shows the invalid-password warning and changes nothing.
            if (oldPassword != null
                && oldPassword != "")
            {
                newPassword = EvlerioWindowsUtility.GetUserInput(
                    EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_ENTER_CURRENT_PASSWORD),
                    EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_TITLE), null);

                if (newPassword == null
                    || newPassword == ""
                    || EvlerioUtility.GeneratePasswordHashCode(newPassword) != oldPassword)
                {
                    EvlerioWindowsUtility.ShowWarningMessageBox(
                        EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_INVALID_PASSWORD));
                    return;
                }
            }

            // The new password is asked for twice, and both prompts run before either answer is
            // checked.
            newPassword = EvlerioWindowsUtility.GetUserInput(
                EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_ENTER_NEW_PASSWORD),
                EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_TITLE), null);

            string validatePassword = EvlerioWindowsUtility.GetUserInput(
                EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_ENTER_NEW_PASSWORD_CONFIRM),
                EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_TITLE), null);



            // Null, empty or mismatched entries abort without touching the key; example: entering
            // abc and then abd shows the warning.
            if (newPassword == null
                || newPassword == ""
                || newPassword != validatePassword)
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(
                    EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_INVALID_PASSWORD));
                return;
            }

            // Only the hash is stored; the menu refresh follows because the Clear Password item
            // depends on the key.
            _currentProject.SetProjectKey(EvlerioUtility.GeneratePasswordHashCode(newPassword));
            updateProjectMenuStatus();
        }

        private void _menuProjectPasswordClear_Click(object sender, RoutedEventArgs e)
        {
            if (_currentProject == null)
            {
                return;
            }

            string oldPassword = _currentProject.GetProjectKey();

            // Same current-password check as when changing it; with no key set, the check is
            // skipped and only the confirmation is asked.
            if (oldPassword != null
                && oldPassword != "")
            {
                string newPassword = EvlerioWindowsUtility.GetUserInput(
                    EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_ENTER_CURRENT_PASSWORD),
                    EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_TITLE), null);

                if (newPassword == null
                    || newPassword == ""
                    || EvlerioUtility.GeneratePasswordHashCode(newPassword) != oldPassword)
                {
                    EvlerioWindowsUtility.ShowWarningMessageBox(
                        EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_INVALID_PASSWORD));
                    return;
                }
            }

            // Choosing Cancel at the confirmation leaves the key unchanged.
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(
                EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_CONFIRM_CLEAR_PASSWORD)))
            {
                return;
            }

            // The key is replaced by the result of hashing an empty string, and the menus are then
            // refreshed.
            _currentProject.SetProjectKey(EvlerioUtility.GeneratePasswordHashCode(""));
            updateProjectMenuStatus();
        }

        private void _menuProjectBOM_Click(object sender, RoutedEventArgs e)
        {
            // The save dialog offers .doc files under the user data folder; nothing is written
            // unless a project and editor are open and a file name is chosen.
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.InitialDirectory = EvlerioSystemSettings._user_data_directory;
            dlg.Filter = "Word Document File (.doc)|*.doc";

            if (_currentProject == null
                || _currentProjectEditor == null)
            {
                return;
            }

            string filename;
            // ShowDialog returns a nullable bool, and .Value is true only when the user confirms a
            // file.
            if (dlg.ShowDialog().Value)
            {
                filename = dlg.FileName;
            }
            else
            {
                filename = null;
            }

            if (filename == null
                || filename == "")
            {
                return;
            }

            // The delete and every write below run inside this try, so any IO or writer error is
            // logged and reported with its message instead of escaping the handler.
            try
            {
                // An existing file at the chosen path is removed before the new document is
                // written.
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                // Six header labels for the table; the count must match the 6 columns passed to
                // WriteBeginTable.
                String[] columns = new String[6];
                columns[0] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.BOMRow1nColumn1);
                columns[1] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.BOMRow1nColumn2);
                columns[2] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.BOMRow1nColumn3);
                columns[3] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.BOMRow1nColumn4);
                columns[4] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.BOMRow1nColumn5);
                columns[5] = EvlerioLabelText.GetLabel(EvlerioLabelTextID.BOMRow1nColumn6);

                // Layout order: begin, the project description as a title, the current date and
                // time, a blank line, a boxed title built from the official name and the report
                // title, another blank line, then the table and the end of the document.
                FileStream fs = File.Open(filename, FileMode.Create);
                WordDocWriter.BeginDoc(fs, EvlerioLabelText.GetLabel(EvlerioLabelTextID.BOMTitle));
                WordDocWriter.WriteTitle(fs, 30, _currentProject.GetProjectDescription());
                WordDocWriter.WriteTitle(fs, 26, System.DateTime.Now.ToString());
                WordDocWriter.WriteEmptyLine(fs);
                WordDocWriter.WriteBoxedTitle(fs, 50, 10, "FF0000",
                                            EvlerioSystemSettings._applicationOfficalName + " " + EvlerioLabelText.GetLabel(EvlerioLabelTextID.BOMTitle));
                WordDocWriter.WriteEmptyLine(fs);
                WordDocWriter.WriteBeginTable(fs, 6);
                // The header row is written first, then PrintBOM writes the project's own rows
                // into the same stream before the table is closed.
                WordDocWriter.WriteTableRow(fs, columns, 26, true, true, true, 0, 24);
                _currentProject.PrintBOM(fs);
                WordDocWriter.WriteEndTable(fs);
                WordDocWriter.EndDoc(fs);
                fs.Close();

                // The success message is a format string filled with the file path.
                EvlerioWindowsUtility.ShowInfoMessageBox(
                    String.Format(
                        EvlerioLiteral.GetString(EvlerioLiteralID.INFO_BOM_EXPORT_SUCESS),
                        filename));
            }
            catch (Exception Ex)
            {
                // The failure is logged and also shown to the user, both with the exception
                // message.
                EvlerioLogger.Log(2,
                                    String.Format(
                                        "BlueBridge->_menuProjectBOM_Click: Error exporting BOM {0}",
                                        Ex.Message));

                EvlerioWindowsUtility.ShowErrorMessageBox(
                    String.Format(
                        EvlerioLiteral.GetString(EvlerioLiteralID.INFO_BOM_EXPORT_ERROR),
                        Ex.Message));
            }

            // Runs on the success and the failure path, but not on the early returns above.
            updateProjectMenuStatus();
        }

        private void _menuProjectBackup_Click(object sender, RoutedEventArgs e)
        {
            // Backup needs both an open project and its editor.
            if (_currentProject == null
                || _currentProjectEditor == null)
            {
                return;
            }

            // Shares _backupDialog with the Retrieve command; whichever runs first creates it.
            if (_backupDialog == null)
            {
                _backupDialog = new GalteRel.Dialogs.SiteManagerBackup();
                _backupDialog.LoadIcon(this.Icon);
                _backupDialog.Closed += new EventHandler(_backupDialog_Closed);
            }

            // A modified project is offered a save before backup; Cancel aborts, and the editor's
            // modify state is cleared only when the save succeeds.
            if (_currentProject.IsModified())
            {
                if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(
                    EvlerioLiteral.GetString(EvlerioLiteralID.INFO_SAVE_BEFORE_UPLOAD)))
                {
                    return;
                }

                if (_currentProject.SaveProjectXML(null))
                {
                    _currentProjectEditor.SetModifyState(false);
                }
            }

            // Initialize receives true with the project's object name and file name here, whereas
            // the Retrieve command passes false and two nulls.
            _backupDialog.Initialize(true, _currentProject.GetObjectName(), _currentProject.GetFilename());
            _backupDialog.ShowDialog();
        }

        /// <summary>
        /// Method:             _settingDialog_Closed
        /// Parameters:         object, EventArgs
        /// Returns:            void
        /// Description:        Remove setting dialog object from memory
        ///                     when closed
        /// </summary>
        private void _settingDialog_Closed(object sender, EventArgs e)
        {
            // The null check matters because the Closing handler also closes this dialog; Cleanup
            // then runs once and the field is nulled, so the next menu click creates a new
            // instance.
            if (_settingDialog != null)
            {
                _settingDialog.Cleanup();
                _settingDialog = null;
            }
        }

        private void _backupDialog_Closed(object sender, EventArgs e)
        {
            // Releases the dialog shared by Backup and Retrieve, so either command builds a new
            // one next time.
            if (_backupDialog != null)
            {
                _backupDialog.Cleanup();
                _backupDialog = null;
            }
        }

        /// <summary>
        /// Method:             _aboutDialog_Closed
        /// Parameters:         object, EventArgs
        /// Returns:            void
        /// Description:        Remove about dialog object from memory
        ///                     when closed.
        /// </summary>
        private void _aboutDialog_Closed(object sender, EventArgs e)
        {
            // Same release pattern as the setting dialog: clean up once, then null the field.
            if (_aboutDialog != null)
            {
                _aboutDialog.Cleanup();
                _aboutDialog = null;
            }
        }

        /// <summary>
        /// Method:             _startupDialog_Closed
        /// Parameters:         object, EventArgs
        /// Returns:            void
        /// Description:        Remove startup dialog object from memory
        ///                     when closed.
        /// </summary>
        private void _startupDialog_Closed(object sender, EventArgs e)
        {
            // Runs when the startup dialog closes, whether the user picked an action or not.
            if (_startupDialog != null)
            {
                _startupDialog.Cleanup();
                _startupDialog = null;
            }
        }

        /// <summary>
        /// Method:             _presetDialog_Closed
        /// Parameters:         object, EventArgs
        /// Returns:            void
        /// Description:        Remove preset dialog object from memory
        ///                     when closed.
        /// </summary>
        private void _presetDialog_Closed(object sender, EventArgs e)
        {
            // After this the preset command builds a new dialog on its next click.
            if (_presetDialog != null)
            {
                _presetDialog.Cleanup();
                _presetDialog = null;
            }
        }

        /// <summary>
        /// Method:     _menuExit_Click
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Close Applicaition
        /// </summary>
        private void _menuExit_Click(object sender, RoutedEventArgs e)
        {
            // Close() leads into MainWindow_Closing, where an online editor or a cancelled save
            // prompt can still keep the window open.
            EvlerioLogger.Log(2,
                                "MainWindow->_menuExit_Click: ");
            Close();
        }

        /// <summary>
        /// Method:     fileOpenProject_ClickHandler
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Prompt old project save
        ///             Prompt new project for open
        /// </summary>
        private void fileOpenProject_ClickHandler(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // The current project is closed first; if that is refused, because the editor is
            // online or the save was cancelled or failed, no file dialog appears, but the window
            // still switches to project view below.
            if (closeCurrentProject())
            {
                // Only .pjxml project files are offered, starting in the user data folder.
                dlg.DefaultExt = ".pjxml";
                dlg.InitialDirectory = EvlerioSystemSettings._user_data_directory;
                dlg.Filter = "BlueBridge Project File (.pjxml)|*.pjxml";

                string filename;
                if (dlg.ShowDialog().Value)
                {
                    filename = dlg.FileName;
                }
                else
                {
                    filename = null;
                }

                // At this point the old project is already closed, so a missing path shows the
                // cannot-open error and leaves the window with no project.
                if (filename == null
                    || filename == ""
                    || !File.Exists(filename))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(
                        String.Format(
                        EvlerioLiteral.GetString(EvlerioLiteralID.XERROR_CANNOT_OPEN_FILE),
                        filename));
                    return;
                }

                // editProject returns false when the password check fails; the handler then
                // returns before the view switch and the menu refresh.
                if (!editProject(filename))
                {
                    return;
                }
            }

            // Switching to project view shows the editor even when the command came from the
            // network view or the startup dialog.
            projectView_ClickHandler(sender, e);

            updateProjectMenuStatus();
        }

        /// <summary>
        /// Method:     fileNewProject_ClickHandler
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Prompt old project save
        ///             Create new project
        /// </summary>
        private void fileNewProject_ClickHandler(object sender, RoutedEventArgs e)
        {
            // editProject(null) builds an empty project marked as modified, because
            // File.Exists(null) is false.
            if (closeCurrentProject())
            {
                editProject(null);
            }

            projectView_ClickHandler(sender, e);

            updateProjectMenuStatus();
        }

        /// <summary>
        /// Method:     fileSaveProject_ClickHandler
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Prompt file save
        /// </summary>
        private void fileSaveProject_ClickHandler(object sender, RoutedEventArgs e)
        {
            // Saving goes through the editor rather than straight to the container.
            if (_currentProject != null
                && _currentProjectEditor != null)
            {
                _currentProjectEditor.SaveProject();
            }

            updateProjectMenuStatus();
        }

        /// <summary>
        /// Method:     fileSaveAsProject_ClickHandler
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Prompt for Save As
        /// </summary>
        private void fileSaveAsProject_ClickHandler(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = ".pjxml";
            dlg.InitialDirectory = EvlerioSystemSettings._user_data_directory;
            dlg.Filter = "BlueBridge Project File (.pjxml)|*.pjxml";

            // The dialog is built before this check, but it is shown only when a project and
            // editor exist.
            if (_currentProject == null
                || _currentProjectEditor == null)
            {
                return;
            }

            string filename;
            if (dlg.ShowDialog().Value)
            {
                filename = dlg.FileName;
            }
            else
            {
                filename = null;
            }

            if (filename == null
                || filename == "")
            {
                return;
            }

            // An existing file at the chosen path is deleted before the project's file name is
            // changed and the project is saved through the editor.
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            // SetFilename changes the open project's file, so later Save commands write to the new
            // path.
            _currentProject.SetFilename(filename);
            _currentProjectEditor.SaveProject();

            updateProjectMenuStatus();
        }

        /// <summary>
        /// Method:     fileCloseProject_ClickHandler
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Prompt Save Old Project
        ///             Close Project
        /// </summary>
        private void fileCloseProject_ClickHandler(object sender, RoutedEventArgs e)
        {
            // The result is not used; when closing is refused, nothing changes and the menu
            // refresh leaves the state as it was.
            closeCurrentProject();
            updateProjectMenuStatus();
        }

        /// <summary>
        /// Method:     fileRetrieveProject_ClickHandler
        /// Parameters: object, RoutedEventArgs
        /// Returns:    void
        /// Actions:    Show retrieve dialog to save as another file
        /// </summary>
        private void fileRetrieveProject_ClickHandler(object sender, RoutedEventArgs e)
        {
            // Reuses _backupDialog with different Initialize arguments; the Retrieve item is
            // enabled only when no project is open, as set by updateProjectMenuStatus.
            if (_backupDialog == null)
            {
                _backupDialog = new GalteRel.Dialogs.SiteManagerBackup();
                _backupDialog.LoadIcon(this.Icon);
                _backupDialog.Closed += new EventHandler(_backupDialog_Closed);
            }

            _backupDialog.Initialize(false, null, null);
            _backupDialog.ShowDialog();
        }

        /// <summary>
        /// Method:     MainWindow_Closing
        /// Parameters: object, CancelEventArgs
        /// Returns:    void
        /// Actions:    Prompt for save, stop services and close dialogs
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            EvlerioLogger.Log(2,
                                "MainWindow->MainWindow_Closing: ");

            // An online editor blocks shutdown outright: the warning is shown and Cancel is set,
            // with no way to proceed from here.
            if (_currentProjectEditor != null
                && _currentProjectEditor.IsOnline())
            {
                string warningStr = EvlerioLiteral.GetString(EvlerioLiteralID.INFO_CLOSING_ONLINE_PROJECT);

                EvlerioWindowsUtility.ShowWarningMessageBox(warningStr);

                e.Cancel = true;

                return;
            }


            // Unsaved changes: Yes saves and cancels the close if the save fails, No discards
            // them, and any other answer keeps the window open.
            if (_currentProject != null
                && _currentProject.IsModified())
            {
                string warningStr = EvlerioLiteral.GetString(EvlerioLiteralID.INFO_CLOSING_MODIFIED_PROJECT);

                string result = EvlerioWindowsUtility.ShowYesNoCancelMessageBox(warningStr);

                switch (result)
                {
                    case "Yes":
                        if (!_currentProject.SaveProjectXML(null))
                        {
                            e.Cancel = true;
                            return;
                        }
                        break;

                    case "No":
                        break;

                    default:
                        e.Cancel = true;
                        return;
                }
            }

            // Shutdown begins only after both checks pass, so a cancelled close leaves every
            // service running. Order: heartbeat, DSP data and meter servers, config server,
            // network panel, open dialogs, shared selection dialog, network service, keep-alive.
            if (_configUDPClient != null)
            {
                _configUDPClient.StopCPUDeviceHeartBeat();
            }

            if (_dspDataServer != null)
            {
                _dspDataServer.StopServer();
            }

            if (_dspMeterServer != null)
            {
                _dspMeterServer.StopServer();
            }

            if (_configServer != null)
            {
                _configServer.StopServer();
            }

            if (_networkViewPanel != null)
            {
                _networkViewPanel.Cleanup();
            }

            // Closing each dialog raises its Closed handler, which calls Cleanup and nulls the
            // field.
            if (_aboutDialog != null)
            {
                _aboutDialog.Close();
            }

            if (_settingDialog != null)
            {
                _settingDialog.Close();
            }

            if (_startupDialog != null)
            {
                _startupDialog.Close();
            }

            if (_presetDialog != null)
            {
                _presetDialog.Close();
            }

            if (_backupDialog != null)
            {
                _backupDialog.Close();
            }

            GalteRel.Controls.BaseControl.CleanupSelectionDialog();

            // The network service is stopped after the servers and panels that were started before
            // it.
            EvlerioNetwork.StopNetworkService();

            EvlerioProxys.EvlerioDeviceKeepAlive.Cleanup();
        }

        /// <summary>
        /// Method:     editProject
        /// Returns:    void
        /// Parameters: string
        /// Actions:    If filename is not null create new project else open from file
        /// </summary>
        private bool editProject(string filename)
        {
            // The container comes from the component factory, cast to ProjectContainer, and
            // replaces _currentProject before the file is loaded or the password is checked.
            _currentProject = (GalteRel.Containers.ProjectContainer)
                                GalteRel.ComponentFactory.CreateComponent(
                                    null,
                                    EvlerioObjectType.OBJECT_CONTAINER_PROJECT);

            // File.Exists is false for null and for a missing path, so New Project and an unknown
            // path both create an empty project marked modified instead of loading one.
            if (File.Exists(filename))
            {
                _currentProject.LoadProjectXML(filename);
            }
            else
            {
                _currentProject.SetModifyState(true);
            }

            // A project with a key asks for the password; the hash of the entry must equal the
            // stored key, otherwise false is returned before any editor is created.
            if (_currentProject.GetProjectKey() != null
                && _currentProject.GetProjectKey() != "")
            {
                string passWord = EvlerioWindowsUtility.GetUserInput(
                    EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_ENTER_CURRENT_PASSWORD),
                    EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_TITLE), null);

                if (passWord == null
                    || passWord == ""
                    || _currentProject.GetProjectKey() != EvlerioUtility.GeneratePasswordHashCode(passWord))
                {
                    EvlerioWindowsUtility.ShowWarningMessageBox(
                        EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_INVALID_PASSWORD));
                    return false;
                }
            }

            _currentProject.SetFilename(filename);
            // Initialize receives the container's own ID, name and link checkers, and the project
            // is then set as its own project container.
            _currentProject.Initialize(null,
                                        _currentProject.GetContainerIDChecker(),
                                        _currentProject.GetContainerNameChecker(),
                                        _currentProject.GetContainerLinkChecker());

            _currentProject.SetProjectContainer(_currentProject);
            // The editor is added as a canvas child and then initialized with the project and the
            // same canvas.
            _currentProjectEditor = new GalteRel.Editors.EvlerioProjectEditor();
            _projectCanvas.Children.Add(_currentProjectEditor);

            _currentProjectEditor.Initialize(_currentProject,
                                                _projectCanvas, null, true);
            _currentProjectEditor.SetEditingState(true);
            // An ObjectDeleteRequest from the editor closes the whole project through
            // currentProjectExitRequestHandler; closeCurrentProject detaches this handler again.
            _currentProjectEditor.ObjectDeleteRequest
                += new ObjectDeleteRequestHandler(currentProjectExitRequestHandler);

            _currentProjectEditor.SetEditorInFocus(true);
            // The display area is the canvas size minus 5 in width, the same sizing the
            // SizeChanged handler applies later.
            _currentProjectEditor.SetEditorDisplayMode(GalteRel.Editors.EvlerioBaseEditor.EditorDisplayMode.NORMAL,
                                                        0,
                                                        0,
                                                        System.Convert.ToInt32(_projectCanvas.ActualWidth) - 5,
                                                        System.Convert.ToInt32(_projectCanvas.ActualHeight)
                                                        );

            // Points the preset tree at the new project; closeCurrentProject clears it again.
            if (_presetTree != null)
            {
                _presetTree.SetCurrentProjectPreset(_currentProject);
            }

            return true;
        }

        /// <summary>
        /// Method:     closeCurruentProject
        /// Returns:    bool
        /// Parameters: none
        /// Actions:    Close Current project if there is one, prompt for save if needed
        /// </summary>
        private bool closeCurrentProject()
        {
            // Returns false and changes nothing when the editor is online or when the save is
            // cancelled or fails; it returns true once any project and editor are gone, including
            // when none was open.
            if (_currentProject != null)
            {
                if (_currentProjectEditor != null
                    && _currentProjectEditor.IsOnline())
                {
                    string warningStr = EvlerioLiteral.GetString(EvlerioLiteralID.INFO_OPEN_ONLINE_PROJECT);

                    EvlerioWindowsUtility.ShowWarningMessageBox(warningStr);

                    return false;
                }

                // Yes saves and stops the close if the save fails, No discards the changes, and
                // any other answer cancels the close.
                if (_currentProject.IsModified())
                {
                    string warningStr = EvlerioLiteral.GetString(EvlerioLiteralID.INFO_OPEN_MODIFIED_PROJECT);

                    string result = EvlerioWindowsUtility.ShowYesNoCancelMessageBox(warningStr);

                    switch (result)
                    {
                        case "Yes":
                            if (!_currentProject.SaveProjectXML(null))
                            {
                                return false;
                            }
                            break;

                        case "No":
                            break;

                        default:
                            return false;
                    }
                }
            }

            // Teardown runs in order: container cleanup and preset tree clear first, then the
            // editor.
            if (_currentProject != null)
            {
                _currentProject.Cleanup();
                _currentProject = null;

                if (_presetTree != null)
                {
                    _presetTree.ClearAll();
                }
            }

            if (_currentProjectEditor != null)
            {
                // Removing a new delegate works because delegate removal matches on target and
                // method, so the editor no longer holds this window's handler before Cleanup.
                _currentProjectEditor.ObjectDeleteRequest
                    -= new ObjectDeleteRequestHandler(currentProjectExitRequestHandler);
                _currentProjectEditor.Cleanup();
                // Removing the editor from the canvas leaves the project area empty until
                // editProject adds a new one.
                _projectCanvas.Children.Remove(_currentProjectEditor);
                _currentProjectEditor = null;
            }

            // Refreshing here keeps the menus right for callers that do not refresh themselves,
            // such as the delete-request handler.
            updateProjectMenuStatus();

            return true;
        }

        /// <summary>
        /// Method:         networkRefresh_ClickHandler
        /// Parameters:     object, RoutedEventArgs
        /// Returns:        void
        /// Actions:        Refresh network device
        /// </summary>
        private void networkRefresh_ClickHandler(object sender, RoutedEventArgs e)
        {
            // Refresh repeats the startup call on the same client; unlike startup, it is not
            // skipped in offline editing mode.
            if (_configUDPClient != null)
            {
                // ************************************************
                // Send All Device Info request
                // ************************************************
                _configUDPClient.StartCPUDeviceInfoRequestClient(_systemDevice);
            }
        }

        /// <summary>
        /// Method:         currentProjectExitRequestHandler
        /// Parameters:     object, EvlerioObjectEditingEventArgs
        /// Returns:        void
        /// Actions:        Close Current Project
        /// </summary>
        private void currentProjectExitRequestHandler(object sender,
                                                        EvlerioObjectEditingEventArgs e)
        {
            // Ignores the event arguments and closes the whole project, with the usual online and
            // save prompts; the menus are refreshed inside closeCurrentProject.
            closeCurrentProject();
        }

        /// <summary>
        /// Method:         updateProjectMenuStatus
        /// Parameters:     none
        /// Returns:        void
        /// Actions:        Update menu status
        /// </summary>
        private void updateProjectMenuStatus()
        {
            // Open and New are always enabled; Save, Save As, Close, the Project menu, BOM and
            // Backup need an open project, and Retrieve is the reverse, enabled only when none is
            // open.
            if (_menuFileOpenProject != null)
            {
                _menuFileOpenProject.IsEnabled = true;
            }
            if (_menuFileNewProject != null)
            {
                _menuFileNewProject.IsEnabled = true;
            }
            if (_menuFileSaveProject != null)
            {
                _menuFileSaveProject.IsEnabled = _currentProject != null;
            }
            if (_menuFileSaveAsProject != null)
            {
                _menuFileSaveAsProject.IsEnabled = _currentProject != null;
            }
            if (_menuFileCloseProject != null)
            {
                _menuFileCloseProject.IsEnabled = _currentProject != null;
            }
            if (_menuFileRetrieveProject != null)
            {
                _menuFileRetrieveProject.IsEnabled = _currentProject == null;
            }
            // Disabling the top-level Project menu also blocks the Preset and Password items,
            // which this method never sets itself.
            if (_menuMainProject != null)
            {
                _menuMainProject.IsEnabled = _currentProject != null;
            }
            if (_menuProjectPasswordClear != null)
            {
                // Clear Password also needs a stored key that is neither null nor empty.
                _menuProjectPasswordClear.IsEnabled = _currentProject != null
                                                       && _currentProject.GetProjectKey() != null
                                                       && _currentProject.GetProjectKey() != "";
            }
            if (_menuProjectBOM != null)
            {
                _menuProjectBOM.IsEnabled = _currentProject != null;
            }
            if (_menuProjectBackup != null)
            {
                _menuProjectBackup.IsEnabled = _currentProject != null;
            }
        }
    }
}
