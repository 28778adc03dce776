/*
 * Shows one networked device as a templated card on a canvas and runs device actions from its
 * popup menu. InitializeDevice resolves the device and subscribes to its events. OnApplyTemplate
 * binds the named template parts and menu items, and RefreshObject recomputes labels, indicators
 * and menu states from the device and from the _online, _startedControl and _qcDone fields.
 * Status, network, upload, ready and QC progress reports store what they carry and pass through
 * Dispatcher.Invoke to handlers that update the card. Menu handlers ask for confirmation, then
 * start device operations such as firmware uploads, QC tests, mute, flash, clock sync or removal;
 * the firmware handlers first load a file into shared buffer fields.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Evlerio.Event;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioDevices;
using Evlerio.Windows.Utilities;
using Evlerio.EvlerioProxys;

namespace Evlerio.GalteRel.DeviceUIs
{
    /// <summary>
    /// A popup-menu component whose visuals come from a control template. Its behaviour depends on
    /// _device, which stays null when InitializeDevice gets a null or unknown ID; in that case most
    /// device-based updates below are skipped.
    /// </summary>
    public class NetworkNeutrinoDeviceUI : EvlerioPopupMenuComponent
    {
        /// <summary>
        /// Resource key of the control template loaded by the constructor; every XPART name below
        /// must match a named part inside that template.
        /// </summary>
        private const string EVLERIO_TEMPLATE = "NetworkNeutrinoDeviceTemplate";

        /// <summary>
        /// Names of visual parts that OnApplyTemplate looks up in the template. A name missing from
        /// the template leaves its field null, and each use below tests for null, so that part's
        /// update is skipped instead of failing.
        /// </summary>
        private const string XPART_DEVICE_IMAGE = "XPART_DeviceImage";
        private const string XPART_DEVICE_STATUS = "XPART_DeviceStatus";
        private const string XPART_DEVICE_STATUS_TEXT = "XPART_DeviceStatusText";
        private const string XPART_DEVICE_NAME = "XPART_DeviceName";
        private const string XPART_DEVICE_COLOR = "XPART_DeviceColor";
        private const string XPART_DEVICE_IP = "XPART_DeviceIp";
        private const string XPART_DEVICE_MAC = "XPART_DeviceMac";
        private const string XPART_DEVICE_MODEL = "XPART_DeviceModel";
        private const string XPART_DEVICE_VERSION = "XPART_DeviceFWVersion";
        private const string XPART_DEVICE_START_CONTROL = "XPART_StartControl";
        private const string XPART_DEVICE_LOCK = "XPART_Locked";
        private const string XPART_DEVICE_UNLOCK = "XPART_Unlocked";
        private const string XPART_DEVICE_UNAVAILABLE_LABEL = "XPART_DeviceUnavailableLabel";
        private const string XPART_DEVICE_UPLOAD_PROGRESS = "XPART_DeviceUploadProgress";
        private const string XPART_DEVICE_UPLOAD_PROGRESS_LABEL = "XPART_DeviceUploadProgressLabel";
        private const string XPART_DEVICE_MUTE = "XPART_DeviceMute";
        private const string XPART_DEVICE_CLOCK_OK = "XPART_DeviceClockOk";
        private const string XPART_DEVICE_CLOCK_WARNING = "XPART_DeviceClockWarning";
        private const string XPART_DEVICE_FLASH = "XPART_DeviceFlash";
        private const string XPART_DEVICE_OVERHEAT = "XPART_DeviceOverheat";
        private const string XPART_DEVICE_BUSY = "XPART_DeviceBusy";
        private const string XPART_DEVICE_VERSION_WARNING = "XPART_VersionWarning";
        private const string XPART_DEVICE_VERSION_ERROR = "XPART_VersionError";
        private const string XPART_DEVICE_UPGRADE_IN_PROGRESS = "XPART_DeviceUpgradeInProgress";
        /// <summary>
        /// Names of popup menu items in the same template; OnApplyTemplate gives each item it finds
        /// a header from the label table and wires its Click handler.
        /// </summary>
        private const string XPART_MENU_MAP_DEVICE = "XPART_PopupMenu_MapDevice";
        private const string XPART_MENU_DEVICE_DIGITAL_FW_UPGRADE = "XPART_PopupMenu_DigitalFW";
        private const string XPART_MENU_DEVICE_ANALOG_FW_UPGRADE = "XPART_PopupMenu_AnalogFW";
        private const string XPART_MENU_DEVICE_FRONTPANEL_FW_UPGRADE = "XPART_PopupMenu_FrontPanelFW";
        private const string XPART_MENU_DEVICE_USB_FW_RESUCE = "XPART_PopupMenu_FWRescue";
        private const string XPART_MENU_DEVICE_CLEAR_ALL_USER_DATA = "XPART_PopupMenu_DeviceClearAllUserData";
        private const string XPART_MENU_DEVICE_REMOTE_RESET = "XPART_PopupMenu_DeviceReset";
        private const string XPART_MENU_DEVICE_REMOVE_DEVICE = "XPART_PopupMenu_RemoveDevice";
        private const string XPART_MENU_DEVICE_FLASH_ON = "XPART_PopupMenu_DeviceFlashStart";
        private const string XPART_MENU_DEVICE_FLASH_OFF = "XPART_PopupMenu_DeviceFlashStop";
        private const string XPART_MENU_DEVICE_MUTE_ON = "XPART_PopupMenu_DeviceMute";
        private const string XPART_MENU_DEVICE_MUTE_OFF = "XPART_PopupMenu_DeviceUnMute";
        private const string XPART_MENU_DEVICE_EXPORT_SCHEMATIC = "XPART_PopupMenu_DeviceExportSchematic";
        private const string XPART_MENU_DEVICE_PROPERTY = "XPART_PopupMenu_Property";
        private const string XPART_MENU_DEVICE_LOGIN = "XPART_PopupMenu_Login";
        private const string XPART_MENU_DEVICE_LOGOUT = "XPART_PopupMenu_Logout";
        private const string XPART_MENU_DEVICE_TEST_SCHEMATIC = "XPART_PopupMenu_TestSchematic";
        private const string XPART_MENU_DEVICE_TEST_SCHEMATIC_RANDOM = "XPART_PopupMenu_TestSchematicRandom";
        private const string XPART_MENU_DEVICE_SYNC_CLOCK = "XPART_PopupMenu_DeviceSyncClock";
        private const string XPART_QC_INFO = "XPART_QCInfo";

        private const int TEST_PANEL_WIDTH = 600;
        private const int TEST_NEUTRINO_PANEL_HEIGHT = 750;
        private const int TEST_NEUPANEL_PANEL_HEIGHT = 420;
        private const int TEST_NEUCONSOLE_PANEL_HEIGHT = 500;

        private const string NEUTRINO_TYPE = "Neutrino";
        private const string NEUPANEL_TYPE = "NeuPanel";
        private const string NEUCONSOLE_TYPE = "NeuConsole";

        /// <summary>
        /// Z-index given to the schematic editor that startControlHandler adds to the work area
        /// canvas.
        /// </summary>
        private const int EDITOR_ZORDER = 101;

        /// <summary>
        /// Device shown by this card, resolved once in InitializeDevice. When it is null,
        /// RefreshObject runs only its base call and OnApplyTemplate loads no image and does no
        /// initial refresh.
        /// </summary>
        protected EvlerioPhysicalDevice _device;
        /// <summary>
        /// Canvas and scroll viewer passed to InitializeDevice; startControlHandler adds the
        /// schematic editor to this canvas and offsets its position by the viewer's scroll.
        /// </summary>
        private Canvas _workAreaCanvas = null;
        private ScrollViewer _parentScroll = null;

        private Image _deviceImage = null;
        private Image _deviceMute = null;
        private Image _deviceClockWarning = null;
        private Image _deviceClockOk = null;
        private Image _deviceBusy = null;
        private Label _deviceFlash = null;
        private Image _deviceOverheat = null;
        private Image _deviceVersionWarning = null;
        private Image _deviceVersionError = null;
        private TextBox _deviceFirmareUpgradeInProgress = null;

        private Rectangle _onlineIndicator = null;
        private Label _onlineText = null;
        private TextBlock _deviceName = null;
        private Rectangle _deviceColor = null;
        private Image _deviceLocked = null;
        private Image _deviceUnlocked = null;

        private MenuItem _menuDigitalFWUpgrade = null;
        private MenuItem _menuAnalogFWUpgrade = null;
        private MenuItem _menuFrontPanelFWUpgrade = null;
        private MenuItem _menuFWRescue = null;
        private MenuItem _menuClearAllUserData = null;
        private MenuItem _menuRemoteReset = null;
        private MenuItem _menuRemoveDevice = null;
        private MenuItem _menuFlashOn = null;
        private MenuItem _menuFlashOff = null;
        private MenuItem _menuMuteOn = null;
        private MenuItem _menuMuteOff = null;
        private MenuItem _menuExportSchematic = null;
        private MenuItem _menuDeviceProperty = null;
        private MenuItem _menuDeviceLogin = null;
        private MenuItem _menuDeviceLogout = null;
        private MenuItem _menuDeviceTestSchematic = null;
        private MenuItem _menuDeviceTestSchematicRandom = null;
        private MenuItem _menuDeviceSyncClock = null;

        private TextBlock _deviceIp = null;
        private TextBlock _deviceMac = null;
        private TextBlock _deviceModel = null;
        private TextBlock _deviceVersion = null;
        private Button _deviceStartControl = null;
        private Label _deviceUnavailableLabel = null;
        private ProgressBar _deviceUploadProgress = null;
        private Label _deviceUploadProgressLabel = null;

        /// <summary>
        /// Static, so one lock is shared by every instance: NetThread_DeviceNetworkModifiedHandler
        /// holds it across its synchronous Invoke, so network-modified refreshes from all cards run
        /// one at a time.
        /// </summary>
        private static object _updateLock = new object();

        /// <summary>
        /// Last position passed to SetPosition.
        /// </summary>
        private int _device_X = 0, _device_Y = 0;
        /// <summary>
        /// Static, so all cards share one property dialog: devicePropertyHandler creates it on
        /// first use and reloads it with its own device each time, and Cleanup on any instance
        /// closes it and clears the reference.
        /// </summary>
        static private Dialogs.NetworkDeviceDetail _deviceDetailUI = null;

        /// <summary>
        /// Firmware buffer filled by loadValidateFirmwareFile or loadAndroidFirmwareFile and read
        /// by the firmware handlers right after a load returns true. _firmwareSize holds the file
        /// length. _firmwareBufferSize is larger when the load pads to a multiple of 512, and those
        /// extra bytes stay zero because a new byte array starts zero-filled.
        /// </summary>
        private byte[] _firmwareData = null;
        private int _firmwareSize = 0;
        private int _firmwareBufferSize = 0;
        /// <summary>
        /// Set only after the file's trailing type bytes have matched the requested firmware type.
        /// </summary>
        private byte _firmwareType = 0;
        /// <summary>
        /// Last reported online state. OnApplyTemplate seeds it and status events update it, and
        /// RefreshObject reads this field instead of querying the device.
        /// </summary>
        private bool _online = false;
        /// <summary>
        /// Set once the user confirms removal in deviceRemoveHandler; exposed through isRemoved.
        /// </summary>
        private bool _removed = false;
        /// <summary>
        /// True while a schematic editor opened from this card is open; it hides the start button,
        /// and schematicEditorExitHandler clears it.
        /// </summary>
        private bool _startedControl = false;

        /// <summary>
        /// Text box showing QC progress. _qcMessage and _qcDone are written by
        /// xThread_QCProgressHandler before it invokes the UI handler that reads them. _qcDone
        /// starts true so the test menu items can be enabled before any test has run.
        /// </summary>
        private TextBox _qcInfo = null;
        private string _qcMessage = null;
        private bool _qcDone = true;

        public NetworkNeutrinoDeviceUI()
        {
            // FindResource throws when the key is not found; a resource of another type makes the
            // as-cast return null, leaving the control without a template.
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
        }

        public override void Cleanup()
        {
            // Beyond the base cleanup, this closes the shared property dialog. Because the dialog
            // is static, it is closed even when another card opened it.
            base.Cleanup();
            if (_deviceDetailUI != null)
            {
                _deviceDetailUI.ExitDialog();
                _deviceDetailUI = null;
            }
        }

        /// <summary>
        /// If the template is applied before this runs, the device image is never loaded and the
        /// initial refresh is skipped, because OnApplyTemplate tests _device for both.
        /// </summary>
        public virtual void InitializeDevice(EvlerioDeviceID deviceID, Canvas canvas, ScrollViewer parenetScroll)
        {
            if (deviceID == null)
            {
                // A null ID is logged and returns early, before canvas, scroll viewer or editing
                // state are stored.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkNeutrinoDeviceUI->InitializeDevice: Null Device ID");
                return;
            }

            // GetDevice can return null for an unknown ID. Canvas, scroll viewer and editing state
            // are still set, but no event is subscribed, so the card then gets no device-driven
            // refreshes.
            _device = EvlerioDeviceManager.GetDevice(deviceID.GetDeviceID());
            _workAreaCanvas = canvas;
            _parentScroll = parenetScroll;
            SetEditingState(true);

            if (_device != null)
            {
                // Property changes refresh directly; status, network, upload and ready events go
                // to the NetThread and netThread handlers, which pass their work to the UI thread
                // through Dispatcher.Invoke.
                _device.DevicePropertyChanged += new PropertyChangedEventHandler(DevicePropertyChangedHandler);
                _device.DeviceStatusUpdate += new StatusChangedEventHandler(NetThread_DeviceStatusUpdateHandler);
                _device.NetworkModified += new NetworkDeviceModifiedEventHandler(NetThread_DeviceNetworkModifiedHandler);
                _device.UploadProgress += new DeviceUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
                _device.DeviceReady += new StatusChangedEventHandler(netThread_DeviceReady);
            }
        }

        public override void OnApplyTemplate()
        {
            // Each lookup runs only while its field is null, so a repeated call keeps the existing
            // references. SwitchObjectTemplate clears all of them so that the next call binds the
            // parts of the new template.
            if (_onlineIndicator == null)
            {
                _onlineIndicator = GetTemplateChild(XPART_DEVICE_STATUS) as Rectangle;
            }
            if (_onlineText == null)
            {
                _onlineText = GetTemplateChild(XPART_DEVICE_STATUS_TEXT) as Label;
            }
            if (_deviceImage == null)
            {
                _deviceImage = GetTemplateChild(XPART_DEVICE_IMAGE) as Image;
            }
            if (_deviceName == null)
            {
                _deviceName = GetTemplateChild(XPART_DEVICE_NAME) as TextBlock;
            }
            if (_deviceColor == null)
            {
                _deviceColor = GetTemplateChild(XPART_DEVICE_COLOR) as Rectangle;
            }
            if (_deviceIp == null)
            {
                _deviceIp = GetTemplateChild(XPART_DEVICE_IP) as TextBlock;
            }
            if (_deviceMac == null)
            {
                _deviceMac = GetTemplateChild(XPART_DEVICE_MAC) as TextBlock;
            }
            if (_deviceModel == null)
            {
                _deviceModel = GetTemplateChild(XPART_DEVICE_MODEL) as TextBlock;
            }
            if (_deviceVersion == null)
            {
                _deviceVersion = GetTemplateChild(XPART_DEVICE_VERSION) as TextBlock;
            }
            if (_deviceFirmareUpgradeInProgress == null)
            {
                _deviceFirmareUpgradeInProgress = GetTemplateChild(XPART_DEVICE_UPGRADE_IN_PROGRESS) as TextBox;
            }
            if (_deviceStartControl == null)
            {
                _deviceStartControl = GetTemplateChild(XPART_DEVICE_START_CONTROL) as Button;
            }
            if (_deviceUnavailableLabel == null)
            {
                _deviceUnavailableLabel = GetTemplateChild(XPART_DEVICE_UNAVAILABLE_LABEL) as Label;
            }
            if (_deviceUploadProgress == null)
            {
                _deviceUploadProgress = GetTemplateChild(XPART_DEVICE_UPLOAD_PROGRESS) as ProgressBar;
            }
            if (_deviceUploadProgressLabel == null)
            {
                _deviceUploadProgressLabel = GetTemplateChild(XPART_DEVICE_UPLOAD_PROGRESS_LABEL) as Label;
            }
            if (_deviceMute == null)
            {
                _deviceMute = GetTemplateChild(XPART_DEVICE_MUTE) as Image;
            }
            if (_deviceClockOk == null)
            {
                _deviceClockOk = GetTemplateChild(XPART_DEVICE_CLOCK_OK) as Image;
            }
            if (_deviceClockWarning == null)
            {
                _deviceClockWarning = GetTemplateChild(XPART_DEVICE_CLOCK_WARNING) as Image;
            }
            if (_deviceFlash == null)
            {
                _deviceFlash = GetTemplateChild(XPART_DEVICE_FLASH) as Label;
            }
            if (_deviceOverheat == null)
            {
                _deviceOverheat = GetTemplateChild(XPART_DEVICE_OVERHEAT) as Image;
            }
            if (_deviceVersionWarning == null)
            {
                _deviceVersionWarning = GetTemplateChild(XPART_DEVICE_VERSION_WARNING) as Image;
            }
            if (_deviceVersionError == null)
            {
                _deviceVersionError = GetTemplateChild(XPART_DEVICE_VERSION_ERROR) as Image;
            }
            if (_deviceBusy == null)
            {
                _deviceBusy = GetTemplateChild(XPART_DEVICE_BUSY) as Image;
            }
            if (_deviceLocked == null)
            {
                _deviceLocked = GetTemplateChild(XPART_DEVICE_LOCK) as Image;
            }
            if (_deviceUnlocked == null)
            {
                _deviceUnlocked = GetTemplateChild(XPART_DEVICE_UNLOCK) as Image;
            }

            // Menu items follow the same rule: each is looked up once per template and kept until
            // SwitchObjectTemplate clears it.
            if (_menuDigitalFWUpgrade == null)
            {
                _menuDigitalFWUpgrade = GetTemplateChild(XPART_MENU_DEVICE_DIGITAL_FW_UPGRADE) as MenuItem;
            }
            if (_menuAnalogFWUpgrade == null)
            {
                _menuAnalogFWUpgrade = GetTemplateChild(XPART_MENU_DEVICE_ANALOG_FW_UPGRADE) as MenuItem;
            }
            if (_menuFrontPanelFWUpgrade == null)
            {
                _menuFrontPanelFWUpgrade = GetTemplateChild(XPART_MENU_DEVICE_FRONTPANEL_FW_UPGRADE) as MenuItem;
            }
            if (_menuFWRescue == null)
            {
                _menuFWRescue = GetTemplateChild(XPART_MENU_DEVICE_USB_FW_RESUCE) as MenuItem;
            }
            if (_menuClearAllUserData == null)
            {
                _menuClearAllUserData = GetTemplateChild(XPART_MENU_DEVICE_CLEAR_ALL_USER_DATA) as MenuItem;
            }
            if (_menuRemoteReset == null)
            {
                _menuRemoteReset = GetTemplateChild(XPART_MENU_DEVICE_REMOTE_RESET) as MenuItem;
            }
            if (_menuRemoveDevice == null)
            {
                _menuRemoveDevice = GetTemplateChild(XPART_MENU_DEVICE_REMOVE_DEVICE) as MenuItem;
            }
            if (_menuFlashOn == null)
            {
                _menuFlashOn = GetTemplateChild(XPART_MENU_DEVICE_FLASH_ON) as MenuItem;
            }
            if (_menuFlashOff == null)
            {
                _menuFlashOff = GetTemplateChild(XPART_MENU_DEVICE_FLASH_OFF) as MenuItem;
            }
            if (_menuMuteOn == null)
            {
                _menuMuteOn = GetTemplateChild(XPART_MENU_DEVICE_MUTE_ON) as MenuItem;
            }
            if (_menuMuteOff == null)
            {
                _menuMuteOff = GetTemplateChild(XPART_MENU_DEVICE_MUTE_OFF) as MenuItem;
            }
            if (_menuExportSchematic == null)
            {
                _menuExportSchematic = GetTemplateChild(XPART_MENU_DEVICE_EXPORT_SCHEMATIC) as MenuItem;
            }
            if (_menuDeviceProperty == null)
            {
                _menuDeviceProperty = GetTemplateChild(XPART_MENU_DEVICE_PROPERTY) as MenuItem;
            }
            if (_menuDeviceLogin == null)
            {
                _menuDeviceLogin = GetTemplateChild(XPART_MENU_DEVICE_LOGIN) as MenuItem;
            }
            if (_menuDeviceLogout == null)
            {
                _menuDeviceLogout = GetTemplateChild(XPART_MENU_DEVICE_LOGOUT) as MenuItem;
            }
            if (_menuDeviceTestSchematic == null)
            {
                _menuDeviceTestSchematic = GetTemplateChild(XPART_MENU_DEVICE_TEST_SCHEMATIC) as MenuItem;
            }
            if (_menuDeviceTestSchematicRandom == null)
            {
                _menuDeviceTestSchematicRandom = GetTemplateChild(XPART_MENU_DEVICE_TEST_SCHEMATIC_RANDOM) as MenuItem;
            }
            if (_menuDeviceSyncClock == null)
            {
                _menuDeviceSyncClock = GetTemplateChild(XPART_MENU_DEVICE_SYNC_CLOCK) as MenuItem;
            }
            if (_qcInfo == null)
            {
                _qcInfo = GetTemplateChild(XPART_QC_INFO) as System.Windows.Controls.TextBox;
            }
            
            base.OnApplyTemplate();

            if (_deviceImage != null && _device != null)
            {
                // Only the first frame of the decoded PNG is shown; a null decoder leaves the
                // image source as it was.
                PngBitmapDecoder decoder = EvlerioWindowsUtility.LoadSystemImage(_device.GetDeviceModelImageFile());
                if (decoder != null)
                {
                    _deviceImage.Source = decoder.Frames[0];
                }
            }
            // Click handlers are attached only to the elements the lookups found; a button or menu
            // item missing from the template gets no handler.
            if (_deviceStartControl != null)
            {
                _deviceStartControl.Click += new RoutedEventHandler(startControlHandler);
            }

            // Progress bar and label start hidden. Only UIThread_DeviceUploadProgressHandler shows
            // them, and only for reports that are not done.
            if (_deviceUploadProgress != null && _deviceUploadProgressLabel != null)
            {
                _deviceUploadProgress.Visibility = Visibility.Hidden;
                _deviceUploadProgressLabel.Visibility = Visibility.Hidden; 
            }

            // Headers are read from the label table by ID, so menu text comes from that table and
            // not from the template.
            if (_menuDigitalFWUpgrade != null)
            {
                _menuDigitalFWUpgrade.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_FIRMWARE_UPGRADE_DIGITAL);
                _menuDigitalFWUpgrade.Click += new RoutedEventHandler(fwDigitalUpgradeHandler);
            }
            if (_menuAnalogFWUpgrade != null)
            {
                _menuAnalogFWUpgrade.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_FIRMWARE_UPGRADE_ANALOG);
                _menuAnalogFWUpgrade.Click += new RoutedEventHandler(fwAnalogUpgradeHandler);
            }
            if (_menuFrontPanelFWUpgrade != null)
            {
                _menuFrontPanelFWUpgrade.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_FIRMWARE_UPGRADE_FRONTPANEL);
                _menuFrontPanelFWUpgrade.Click += new RoutedEventHandler(fwFrontPanelUpgradeHandler);
            }
            if (_menuFWRescue != null)
            {
                _menuFWRescue.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_NETWORK_FIRMWARE_UPGRADE_USB_RESCUE);
                _menuFWRescue.Click += new RoutedEventHandler(fwRescueHandler);
            }

            if (_menuClearAllUserData != null)
            {
                _menuClearAllUserData.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DIAGRAMVIEWER_MENU_DEVICE_CLEAR_ALL_USER_DATA);
                _menuClearAllUserData.Click += new RoutedEventHandler(deviceClearAllUserDataHandler);
            }
            if (_menuRemoteReset != null)
            {
                _menuRemoteReset.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_REMOTE_RESET);
                _menuRemoteReset.Click += new RoutedEventHandler(deviceResetHandler);
            }
            if (_menuRemoveDevice != null)
            {
                _menuRemoveDevice.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_DELETE);
                _menuRemoveDevice.Click += new RoutedEventHandler(deviceRemoveHandler);
            }
            if (_menuFlashOn != null)
            {
                _menuFlashOn.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_FLASH_ON);
                _menuFlashOn.Click += new RoutedEventHandler(deviceFlashOnHandler);
            }
            if (_menuFlashOff != null)
            {
                _menuFlashOff.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_FLASH_OFF);
                _menuFlashOff.Click += new RoutedEventHandler(deviceFlashOffHandler);
            }
            if (_menuMuteOn != null)
            {
                _menuMuteOn.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_MUTE_ON);
                _menuMuteOn.Click += new RoutedEventHandler(deviceMuteOnHandler);
            }
            if (_menuMuteOff != null)
            {
                _menuMuteOff.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_MUTE_OFF);
                _menuMuteOff.Click += new RoutedEventHandler(deviceMuteOffHandler);
            }
            if (_menuExportSchematic != null)
            {
                _menuExportSchematic.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_EXPORT_SCHEMATIC);
                _menuExportSchematic.Click += new RoutedEventHandler(deviceExportSchematicHandler);
            }
            if (_menuDeviceProperty != null)
            {
                _menuDeviceProperty.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_NETWORK_DEVICE_PROPERTY);
                _menuDeviceProperty.Click += new RoutedEventHandler(devicePropertyHandler);
            }
            if (_menuDeviceLogin != null)
            {
                _menuDeviceLogin.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_NETWORK_AUTHENTICATION_LOGIN);
                _menuDeviceLogin.Click += new RoutedEventHandler(deviceLoginHandler);
            }
            if (_menuDeviceLogout != null)
            {
                _menuDeviceLogout.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_NETWORK_AUTHENTICATION_LOGOUT);
                _menuDeviceLogout.Click += new RoutedEventHandler(deviceLogoutHandler);
            }
            if (_menuDeviceTestSchematic != null)
            {
                _menuDeviceTestSchematic.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DIAGRAMVIEWER_MENU_DEVICE_TEST_SCHEMATIC);
                _menuDeviceTestSchematic.Click += new RoutedEventHandler(testSchematicHandler);
            }
            if (_menuDeviceTestSchematicRandom != null)
            {
                _menuDeviceTestSchematicRandom.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DIAGRAMVIEWER_MENU_DEVICE_TEST_SCHEMATIC_RANDOM);
                _menuDeviceTestSchematicRandom.Click += new RoutedEventHandler(testSchematicRandomHandler);
            }
            if (_menuDeviceSyncClock != null)
            {
                _menuDeviceSyncClock.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DEVICE_SYNCCLOCK);
                _menuDeviceSyncClock.Click += new RoutedEventHandler(syncClockHandler);
            }

            // Hidden here only when the device needs no schematic check and is unlocked.
            // RefreshObject runs under the same non-null device condition just below and
            // recomputes this visibility with _startedControl included.
            if (_deviceStartControl != null)
            {
                if (_device != null && !_device.NeedCheckSchematic() && !_device.IsDeviceLocked())
                {
                    _deviceStartControl.Visibility = Visibility.Hidden;
                }
            }
            if (_deviceStartControl != null)
            {
                _deviceStartControl.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DIAGRAMVIEWER_START_EDIT);
            }

            if (_qcInfo != null)
            {
                _qcInfo.Visibility = Visibility.Hidden;
            }

            // Seeds _online from the device once; after this, only status events change it.
            // Without a device _online stays false and no refresh runs.
            _online = false;
            if (_device != null)
            {
                _online = _device.IsOnline();
                _needUIRefresh = true;
                RefreshObject();
            }
        }

        public override void SwitchObjectTemplate(string newTemplate)
        {
            // After the base switch, every part and menu reference is dropped so the next
            // OnApplyTemplate looks them up in the new template instead of keeping elements of the
            // old one.
            base.SwitchObjectTemplate(newTemplate);

            _onlineIndicator = null;
            _onlineText = null;
            _deviceImage = null;
            _deviceName = null;
            _deviceColor = null;
            _deviceIp = null;
            _deviceMac = null;
            _deviceModel = null;
            _deviceVersion = null;
            _deviceStartControl = null;
            _deviceUnavailableLabel = null;
            _deviceUploadProgress = null;
            _deviceUploadProgressLabel = null;
            _deviceMute = null;
            _deviceClockOk = null;
            _deviceClockWarning = null;
            _deviceFlash = null;
            _deviceOverheat = null;
            _deviceVersionWarning = null;
            _deviceVersionError = null;
            _deviceBusy = null;
            _deviceLocked = null;
            _deviceUnlocked = null;
            _deviceFirmareUpgradeInProgress = null;
            _qcInfo = null;

            _menuDigitalFWUpgrade = null;
            _menuAnalogFWUpgrade = null;
            _menuFrontPanelFWUpgrade = null;
            _menuFWRescue = null;
            _menuClearAllUserData = null;
            _menuRemoteReset = null;
            _menuRemoveDevice = null;
            _menuFlashOn = null;
            _menuFlashOff = null;
            _menuMuteOn = null;
            _menuMuteOff = null;
            _menuExportSchematic = null;
            _menuDeviceProperty = null;
            _menuDeviceLogin = null;
            _menuDeviceLogout = null;
            _menuDeviceTestSchematic = null;
            _menuDeviceTestSchematicRandom = null;
            _menuDeviceSyncClock = null;
        }

        //
        // Event Handlers
        //
        private void startControlHandler(Object sender, RoutedEventArgs e)
        {
            // Opens a live schematic editor for the device. The checks run in order: device
            // present, console app equal to NEUCONSOLE_APP, device online, then schematic file
            // present; each failure shows its own message and stops. The editor is placed 100
            // pixels into the visible area on each axis.
            int x = 100;
            int y = 100;

            if (_device == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkNeutrinoDeviceUI->startControlHandler: Device is Null cannot proceed");
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DIAGRAMVIEWER_MESSAGE_NULL_DEVICE));
                return;
            }

            if (_device.GetConsoleApp() != EvlerioDeviceID.NEUCONSOLE_APP)
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID._DEVICE_ST_ONLY));
                return;
            }

            if (_device.IsOnline() == false)
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DIAGRAMVIEWER_MESSAGE_DEVICE_OFFLINE));
                return;
            }

            // Path is the system directory string followed directly by the device ID in decimal
            // and "Schematic.xml"; for ID 42 the name ends in "42Schematic.xml". No separator is
            // inserted, so the directory value has to supply one. The export and test handlers
            // build the same path.
            String schematicFile = EvlerioSystemSettings._user_system_directory + _device.GetDeviceID().ToString() + "Schematic.xml";

            if (File.Exists(schematicFile))
            {
                if (_parentScroll != null)
                {
                    // Scroll offsets keep the editor inside the visible area: with a horizontal
                    // offset of 250.7 the int cast truncates to 250, so x becomes 350.
                    x += (int)_parentScroll.HorizontalOffset;
                    y += (int)_parentScroll.VerticalOffset;
                }

                // The container is loaded from XML, then given a new 16-bit object ID and the
                // device definition before the editor is built on it; the export and test handlers
                // repeat the first steps of this sequence.
                Containers.SchematicContainer newSchematic = (Containers.SchematicContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);
                newSchematic.LoadSchematicXML(schematicFile);
                newSchematic.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);
                newSchematic.SetDeviceDefinition(_device.GetDeviceDefinition());

                Editors.EvlerioSchematicEditor schematic = (Editors.EvlerioSchematicEditor)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_EDITOR_SCHEMATIC);
                schematic.Initialize(newSchematic, _workAreaCanvas, _parentScroll, false);
                schematic.SetEditingPhysicalDeviceName(_device.GetDeviceName());

                schematic.SetPosition(x, y);
                // Editing is turned off and controlling on. The editor's ObjectSelected events are
                // forwarded by schematicPanelObjectSelectedHandler, and its EditorExit clears
                // _startedControl.
                schematic.SetEditingState(false);
                schematic.SetControllingState(true);

                schematic.ObjectSelected += new ObjectSelectedEventHandler(schematicPanelObjectSelectedHandler);
                schematic.EditorExit += new ObjectSelectedEventHandler(schematicEditorExitHandler);

                _workAreaCanvas.Children.Add(schematic);
                Canvas.SetZIndex(schematic, EDITOR_ZORDER);

                // Announces the new editor to this card's listeners. Setting _startedControl
                // before the refresh hides the start button until the editor exits.
                EvlerioObjectEditingEventArgs args = new EvlerioObjectEditingEventArgs(EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC, schematic, true);
                invokeObjectSelectedCallback(args);

                _startedControl = true;
                RefreshObject();
            }
            else
            {
                // The path that was tried appears in both the log and the error box.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->startControlHandler: Cannot locate schematic file \"{0}\"", schematicFile));
                EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DIAGRAMVIEWER_MESSAGE_MISSING_SCHEMATIC_FILE), schematicFile));
            }
        }

        public override void RefreshObject()
        {
            // Recomputes every bound part and menu state from the device and from _online, _qcDone
            // and _startedControl; with _device null only the base call runs. Parts missing from
            // the template are skipped one at a time.
            base.RefreshObject();

            if (_device != null)
            {
                // Ready, schematic-check and lock states are read once and reused by many rules
                // below. supportFWUpg also requires the "Neutrino_img" firmware type and gates
                // only the rescue item.
                bool ready = _device.IsReady() ? true : false;
                bool contrlState = _device.NeedCheckSchematic();
                bool deviceLocked = _device.IsDeviceLocked();
                bool supportFWUpg = _device.IsSupportFWUpgrade() && _device.GetSupportFWType() == "Neutrino_img";

                if (_deviceName != null)
                {
                    _deviceName.Text = _device.GetDeviceName();
                    // The name turns pink while the card's _online flag is false.
                    _deviceName.Foreground = _online ? Brushes.White : Brushes.Pink;
                }
                if (_onlineIndicator != null && _onlineText != null)
                {
                    // The status is chosen in priority order: a DSP status other than 1, then an
                    // upgrade error code other than 255, then not ready. Each gives a yellow
                    // indicator, a blank label and a card tooltip for that case; the indicator is
                    // green "ON" only when all three pass. Offline is red "OFF" with no tooltip.
                    // For example, a ready online device with DSP status 1 and upgrade code 7
                    // shows yellow with the upgrade tooltip.
                    if (_online)
                    {
                        if (_device.GetDeviceDSPStatus() != 1)
                        {
                            ToolTip = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_DSP), _device.GetDeviceDSPStatus());
                            _onlineIndicator.Fill = Brushes.Yellow;
                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                        }
                        else if (_device.GetDeviceUpgradeErrorCode() != 255)
                        {
                            ToolTip = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_UPGRADE), _device.GetDeviceUpgradeErrorCode());
                            _onlineIndicator.Fill = Brushes.Yellow;
                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                        }
                        else if (!_device.IsReady())
                        {
                            ToolTip = _device.GetDeviceReadyMessage();
                            _onlineIndicator.Fill = Brushes.Yellow;
                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                        }
                        else
                        {
                            ToolTip = null;
                            _onlineIndicator.Fill = Brushes.Green;
                            _onlineText.ToolTip = "Online";
                            _onlineText.Content = "ON";
                        }
                    }
                    else
                    {
                        ToolTip = null;
                        _onlineIndicator.Fill = Brushes.Red;
                        _onlineText.ToolTip = "Offline";
                        _onlineText.Content = "OFF";
                    }
                }
                if (_deviceColor != null)
                {
                    _deviceColor.Fill = _online ? Brushes.Black : Brushes.Black;
                }
                if (_deviceIp != null)
                {
                    // A DHCP device reads "IP : ", then the formatted address, then " (DHCP)"; any
                    // other device ends in " (Fixed IP)".
                    _deviceIp.Text = "IP : " + EvlerioUtility.IpAddressToString(_device.GetDeviceIp()) + (_device.GetDeviceDHCP() ? " (DHCP)" : " (Fixed IP)");
                }
                if (_deviceMac != null)
                {
                    _deviceMac.Text = "MAC : " + EvlerioUtility.MacAddressToString(_device.GetDeviceMac());
                }
                if (_deviceModel != null)
                {
                    _deviceModel.Text = "Model : " + _device.GetDeviceModelDescription();
                }
                if (_deviceVersion != null)
                {
                    _deviceVersion.Text = "Version : " + _device.GetDeviceVersion();
                }

                if (_deviceBusy != null)
                {
                    // Busy, mute, flash and overheat icons follow the device flags directly,
                    // whether the card is online or not.
                    _deviceBusy.Visibility = (_device.IsBusy()) ? Visibility.Visible : Visibility.Hidden;
                }
                if (_deviceMute != null)
                {
                    _deviceMute.Visibility = _device.IsMute() ? Visibility.Visible : Visibility.Hidden;
                }
                if (_deviceClockOk != null)
                {
                    // Clock icons appear only while online and only when the device wants its
                    // clock checked. IsClockError then picks one of the two, so at most one is
                    // visible.
                    _deviceClockOk.Visibility = (_online && _device.NeedCheckClock() && !_device.IsClockError()) ? Visibility.Visible : Visibility.Hidden;
                }
                if (_deviceClockWarning != null)
                {
                    _deviceClockWarning.Visibility = (_online && _device.NeedCheckClock() && _device.IsClockError()) ? Visibility.Visible : Visibility.Hidden;
                }
                if (_deviceFlash != null)
                {
                    _deviceFlash.Visibility = _device.IsFlashing() ? Visibility.Visible : Visibility.Hidden;
                }
                if (_deviceOverheat != null)
                {
                    _deviceOverheat.Visibility = _device.IsOverheat() ? Visibility.Visible : Visibility.Hidden;
                }
                if (_deviceVersionWarning != null)
                {
                    // The warning icon is suppressed whenever the error icon shows, so the two
                    // version icons never appear together.
                    _deviceVersionWarning.Visibility = (_device.IsVersionError() == false && _device.IsVersionWarning()) ? Visibility.Visible : Visibility.Hidden;
                }
                if (_deviceVersionError != null)
                {
                    _deviceVersionError.Visibility = (_device.IsVersionError()) ? Visibility.Visible : Visibility.Hidden;
                }
                if (_deviceUnavailableLabel != null)
                {
                    // The unavailable label follows readiness, not online state, so an online but
                    // unready device still shows it.
                    _deviceUnavailableLabel.Visibility = ready ? Visibility.Hidden : Visibility.Visible;
                }

                if (_deviceFirmareUpgradeInProgress != null)
                {
                    _deviceFirmareUpgradeInProgress.Visibility = _device.IsDeviceFirmwareUpgradeInProgress() ? Visibility.Visible : Visibility.Hidden;
                }
                if (_menuDeviceLogin != null)
                {
                    // Login is enabled only while locked, logout only when a password exists and
                    // the device is unlocked, and properties only while unlocked.
                    _menuDeviceLogin.IsEnabled = _device.IsDeviceLocked();
                }
                if (_menuDeviceLogout != null)
                {
                    _menuDeviceLogout.IsEnabled = _device.IsDeviceHasPassword() && (!_device.IsDeviceLocked());
                }
                if (_menuDeviceProperty != null)
                {
                    _menuDeviceProperty.IsEnabled = !deviceLocked;
                }

                // Hidden menu items also get Height 0 because a Hidden element still keeps its
                // layout space; Height NaN returns WPF to automatic height when the item is shown
                // again.
                bool supportFirmwareUpgrade = _device.IsSupportFWUpgrade();
                if (_menuDigitalFWUpgrade != null)
                {
                    // The digital upgrade item is shown whenever upgrades are supported, but
                    // enabled only when the device is also unlocked and online.
                    _menuDigitalFWUpgrade.Visibility = supportFirmwareUpgrade ? Visibility.Visible : Visibility.Hidden;
                    _menuDigitalFWUpgrade.Height = supportFirmwareUpgrade ? Double.NaN : 0;
                    _menuDigitalFWUpgrade.IsEnabled = (!deviceLocked) && _online && supportFirmwareUpgrade ? true : false;
                }
                if (_menuAnalogFWUpgrade != null)
                {
                    // RefreshObject always hides, collapses and disables the analog and
                    // front-panel upgrade items, whatever the device reports.
                    _menuAnalogFWUpgrade.Height = 0;
                    _menuAnalogFWUpgrade.IsEnabled = false;
                    _menuAnalogFWUpgrade.Visibility = Visibility.Hidden;
                }
                if (_menuFrontPanelFWUpgrade != null)
                {
                    _menuFrontPanelFWUpgrade.Height = 0;
                    _menuFrontPanelFWUpgrade.IsEnabled = false;
                    _menuFrontPanelFWUpgrade.Visibility = Visibility.Hidden;
                }
                if (_menuFWRescue != null)
                {
                    // Rescue is offered only while offline and only for "Neutrino_img" firmware,
                    // which is the reverse of the digital upgrade item's online requirement.
                    _menuFWRescue.Visibility = ((_online == false) && supportFWUpg) ? Visibility.Visible : Visibility.Hidden;
                    _menuFWRescue.Height = ((_online == false) && supportFWUpg) ? Double.NaN : 0;
                    _menuFWRescue.IsEnabled = (_online == false && supportFWUpg) ? true : false;
                }

                if (_menuMuteOn != null)
                {
                    // Mute items require readiness, while the flash items below require only
                    // online state. In each pair the current mute or flash state enables at most
                    // one of the two items.
                    _menuMuteOn.IsEnabled = (deviceLocked == false && ready == true && _device.IsSupportMute() == true && _device.IsMute() == false) ? true : false;
                }
                if (_menuMuteOff != null)
                {
                    _menuMuteOff.IsEnabled = (deviceLocked == false && ready == true && _device.IsSupportMute() == true && _device.IsMute() == true) ? true : false;
                }
                if (_menuFlashOn != null)
                {
                    _menuFlashOn.IsEnabled = (deviceLocked == false && _online && _device.IsSupportFlash() == true && _device.IsFlashing() == false) ? true : false;
                }
                if (_menuFlashOff != null)
                {
                    _menuFlashOff.IsEnabled = (deviceLocked == false && _online && _device.IsSupportFlash() == true && _device.IsFlashing() == true) ? true : false;
                }

                if (_menuExportSchematic != null)
                {
                    // Export needs an unlocked, ready device that wants a schematic check; when no
                    // check is wanted the item is also collapsed and hidden.
                    _menuExportSchematic.IsEnabled = (deviceLocked == false && ready == true && contrlState == true) ? true : false;
                    if (contrlState == false)
                    {
                        _menuExportSchematic.Height = 0;
                        _menuExportSchematic.Visibility = Visibility.Hidden;
                    }
                }
                if (_menuDeviceTestSchematic != null)
                {
                    // The test items need the export conditions plus _qcDone and the
                    // development-mode setting. During a QC run _qcDone is false, so they collapse
                    // at the next refresh and come back after a done report and a refresh.
                    _menuDeviceTestSchematic.IsEnabled = (deviceLocked == false && ready == true && contrlState == true && _qcDone == true && EvlerioSystemSettings._developmentMode) ? true : false;
                    _menuDeviceTestSchematic.Height = (deviceLocked == false && ready == true && contrlState == true && _qcDone == true && EvlerioSystemSettings._developmentMode) ? Double.NaN : 0;
                    _menuDeviceTestSchematic.Visibility = (deviceLocked == false && ready == true && contrlState == true && _qcDone == true && EvlerioSystemSettings._developmentMode) ? Visibility.Visible : Visibility.Hidden;
                }
                if (_menuDeviceTestSchematicRandom != null)
                {
                    _menuDeviceTestSchematicRandom.IsEnabled = (deviceLocked == false && ready == true && contrlState == true && _qcDone == true && EvlerioSystemSettings._developmentMode) ? true : false;
                    _menuDeviceTestSchematicRandom.Height = (deviceLocked == false && ready == true && contrlState == true && _qcDone == true && EvlerioSystemSettings._developmentMode) ? Double.NaN : 0;
                    _menuDeviceTestSchematicRandom.Visibility = (deviceLocked == false && ready == true && contrlState == true && _qcDone == true && EvlerioSystemSettings._developmentMode) ? Visibility.Visible : Visibility.Hidden;
                }
                if (_menuDeviceSyncClock != null)
                {
                    // Clock sync needs an unlocked, ready device that wants its clock checked, and
                    // it collapses whenever any of these is missing.
                    _menuDeviceSyncClock.IsEnabled = (deviceLocked == false && ready == true && _device.NeedCheckClock()) ? true : false;
                    _menuDeviceSyncClock.Height = (deviceLocked == false && ready == true && _device.NeedCheckClock()) ? Double.NaN : 0;
                    _menuDeviceSyncClock.Visibility = (deviceLocked == false && ready == true && _device.NeedCheckClock()) ? Visibility.Visible : Visibility.Hidden;
                }

                if (_menuClearAllUserData != null)
                {
                    // Clear-all-user-data is shown whenever it is supported, but enabled only when
                    // the device is also unlocked and online.
                    _menuClearAllUserData.IsEnabled = (deviceLocked == false && _online && _device.IsSupportClearAllUserData() ) ? true : false;
                    _menuClearAllUserData.Height = (_device.IsSupportClearAllUserData ()) ? Double.NaN : 0;
                    _menuClearAllUserData.Visibility = (_device.IsSupportClearAllUserData()) ? Visibility.Visible : Visibility.Hidden;
                }
                if (_menuRemoteReset != null)
                {
                    _menuRemoteReset.IsEnabled = (deviceLocked == false && _online && _device.IsSupportRemoteReset()) ? true : false;
                }
                if (_menuRemoveDevice != null)
                {
                    // Removal is allowed only while offline.
                    _menuRemoveDevice.IsEnabled = _online ? false : true;
                }
                if (_deviceLocked != null && _deviceUnlocked != null)
                {
                    // Lock icons appear only for password-protected devices: one while locked, the
                    // other while unlocked.
                    _deviceLocked.Visibility = (_device.IsDeviceHasPassword() && deviceLocked) ? Visibility.Visible : Visibility.Hidden;
                    _deviceUnlocked.Visibility = (_device.IsDeviceHasPassword() && (deviceLocked == false)) ? Visibility.Visible : Visibility.Hidden;
                }
                if (_deviceStartControl != null)
                {
                    // The start button shows when a schematic check is needed, the device is
                    // unlocked, and no editor from this card is open.
                    _deviceStartControl.Visibility = (contrlState == true && deviceLocked == false && _startedControl == false) ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }

        public override void SetPosition(int x, int y)
        {
            // Stores the position and places the card through Canvas attached properties, which
            // only take effect while the card's parent is a Canvas.
            _device_X = x;
            _device_Y = y;

            Canvas.SetTop(this, _device_Y);
            Canvas.SetLeft(this, _device_X);
        }

        /// <summary>
        /// Asks the user for a firmware file and loads it into _firmwareData, returning true only
        /// if every step passes. checkOnline rejects an offline device. needValidate picks an .img
        /// file with trailer checks against the device, or a .zip file with none. boundaryAlign
        /// pads the buffer up to a multiple of 512. Each failure shows a message box and returns
        /// false; a cancelled dialog returns false silently.
        /// </summary>
        private bool loadValidateFirmwareFile(EvlerioDevice device, byte fwType, bool checkOnline, bool needValidate, bool boundaryAlign)
        {
            // A null device, and an offline one when checkOnline is set, both get the null-device
            // message.
            if (device == null || (checkOnline && device.IsOnline() == false))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_NULL_DEVICE));
                return false;
            }

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            if (needValidate)
            {
                dlg.DefaultExt = "img";
                dlg.InitialDirectory = EvlerioSystemSettings._user_data_directory;
                dlg.Filter = "Firmware File (.img)|*.img";
            }
            else
            {
                dlg.DefaultExt = "zip";
                dlg.InitialDirectory = EvlerioSystemSettings._user_data_directory;
                dlg.Filter = "Firmware File (.zip)|*.zip";
            }

            String fwFile;
            // Cancelling the open dialog returns false without any message.
            if ((bool)dlg.ShowDialog())
            {
                fwFile = dlg.FileName;
            }
            else
            {
                return false;
            }

            if (File.Exists(fwFile) == false)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_FILE_NOT_FOUND), fwFile));
                return false;
            }

            System.IO.FileStream file;
            string bootId = null;
            string analog = null;
            string frontPanel = null;
            string fwTypeStr;
            char[] stringPart;
            char[] stringPart2;
            char[] stringPart3;
            string bootIdStr;
            string analogStr;
            string frontPanelStr;

            try
            {
                file = File.Open(fwFile, System.IO.FileMode.Open);
                // Convert.ToInt32 throws for a file longer than int.MaxValue bytes; that exception
                // reaches the outer catch and shows the file-error message.
                _firmwareSize = Convert.ToInt32(file.Length);

                // Boundary align requires img file must be 512 bytes align
                if (boundaryAlign)
                {
                    // Rounds up to the next multiple of 512: a 1000-byte file gives 1000 % 512 =
                    // 488, so the buffer becomes (1000 / 512 + 1) * 512 = 1024; a 1024-byte file
                    // stays at 1024.
                    if ((_firmwareSize % 512) == 0)
                    {
                        _firmwareBufferSize = _firmwareSize;
                    }
                    else
                    {
                        _firmwareBufferSize = ((_firmwareSize / 512) + 1) * 512;
                    }
                }
                else
                {
                    _firmwareBufferSize = _firmwareSize;
                }

                // Rejects an empty file. The other two tests catch padding that wrapped: in the
                // default unchecked context a 2147483647-byte file pads to (4194303 + 1) * 512,
                // which overflows to a negative value and is refused here.
                if (_firmwareSize <= 0 || _firmwareBufferSize <= 0 || _firmwareBufferSize < _firmwareSize)
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_INVALID_FILE_SIZE));
                    return false;
                }

                // Only _firmwareSize bytes are read into the zero-filled buffer, so the padding
                // stays zero. Every trailer offset below counts back from _firmwareSize, the real
                // end of the file, not from the padded end.
                _firmwareData = new byte[_firmwareBufferSize];
                file.Read(_firmwareData, 0, _firmwareSize);
                file.Close();

                if (needValidate)
                {
                    // Required device info
                    bootId = String.Format("{0:x4}", device.GetDeviceBootID());

                    // bootId, analog and frontPanel are formatted only for the mismatch messages;
                    // the comparisons below use the device values directly. analog or frontPanel
                    // stays null when the device reports no info.
                    byte[] analogInfo = device.GetDeviceAnalogInfo();
                    if (analogInfo != null)
                    {
                        analog = String.Format("{0:x2}", analogInfo[0]);
                    }
                    byte[] frontPanelInfo = device.GetDeviceFrontPanelInfo();
                    if (frontPanelInfo != null)
                    {
                        frontPanel = String.Format("{0:x2}", frontPanelInfo[0]);
                    }

                    // Verify firmware file
                    fwTypeStr = String.Format("{0:x2}", fwType);
                    // The last two file bytes must be the ASCII characters of fwType written as
                    // two lowercase hex digits. A type of 3 needs '0' then '3', and a type of 10
                    // needs 'a', not 'A'; chars are compared with bytes by code value. A file
                    // under two bytes makes an index negative, and the exception reaches the outer
                    // catch.
                    if (fwTypeStr.Length != 2 ||
                        fwTypeStr[0] != _firmwareData[_firmwareSize - 2] ||
                        fwTypeStr[1] != _firmwareData[_firmwareSize - 1])
                    {
                        EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE7_BYTE8),
                            _firmwareData[_firmwareSize - 2], _firmwareData[_firmwareSize - 1]));
                        return false;
                    }
                    // The type is recorded before the type-specific check, so it is set even when
                    // that check then fails.
                    _firmwareType = fwType;
                    switch (fwType)
                    {
                        case EvlerioConstant.EVLERIO_DIGITAL_FIRMWARE:
                            // Verify bootId
                            try
                            {
                                // Bytes at size-6 to size-3 are taken in file order as four hex
                                // characters and parsed in base 16, which accepts either case:
                                // "1A2B" parses to 6699 and must equal the device boot ID. A
                                // non-hex character makes Convert throw, and the catch below
                                // reports the same mismatch.
                                stringPart = new Char[4];
                                stringPart[3] = (Char)_firmwareData[_firmwareSize - 3];
                                stringPart[2] = (Char)_firmwareData[_firmwareSize - 4];

                                stringPart[1] = (Char)_firmwareData[_firmwareSize - 5];
                                stringPart[0] = (Char)_firmwareData[_firmwareSize - 6];

                                bootIdStr = new String(stringPart);
                                if (device.GetDeviceBootID() != Convert.ToUInt16(bootIdStr, 16))
                                {
                                    String errMsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                        _firmwareData[_firmwareSize - 6], _firmwareData[_firmwareSize - 5],
                                        _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3], bootId);
                                    EvlerioWindowsUtility.ShowErrorMessageBox(errMsg);
                                    return false;
                                }
                            }
                            catch (Exception)
                            {
                                // For a file of two to five bytes this catch indexes out of range
                                // again; that exception propagates to the outer catch, which shows
                                // the file-error message.
                                String errMsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                        _firmwareData[_firmwareSize - 6], _firmwareData[_firmwareSize - 5],
                                        _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3], bootId);
                                EvlerioWindowsUtility.ShowErrorMessageBox(errMsg);
                                return false;
                            }
                            break;
                        case EvlerioConstant.EVLERIO_ANALOG_FIRMWARE:
                            // Verify analog
                            try
                            {
                                // Analog and front-panel checks read just two characters, at
                                // size-4 and size-3, and compare them with the first byte the
                                // device reports; "3f" parses to 63. Their messages fill the first
                                // two byte slots with spaces.
                                stringPart2 = new Char[2];
                                stringPart2[1] = (Char)_firmwareData[_firmwareSize - 3];
                                stringPart2[0] = (Char)_firmwareData[_firmwareSize - 4];
                                analogStr = new String(stringPart2);
                                // If the device reports no analog info, indexing it throws inside
                                // this try and is reported as the same mismatch message.
                                if (_device.GetDeviceAnalogInfo()[0] != Convert.ToByte(analogStr, 16))
                                {
                                    String errMsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                        ' ', ' ', _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3], analog);
                                    EvlerioWindowsUtility.ShowErrorMessageBox(errMsg);
                                    return false;
                                }
                            }
                            catch (Exception)
                            {
                                String errMsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                        ' ', ' ', _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3], analog);
                                EvlerioWindowsUtility.ShowErrorMessageBox(errMsg);
                                return false;
                            }
                            break;
                        case EvlerioConstant.EVLERIO_FRONTPANEL_FIRMWARE:
                            // Verify frontpanel
                            try
                            {
                                stringPart3 = new Char[2];
                                stringPart3[1] = (Char)_firmwareData[_firmwareSize - 3];
                                stringPart3[0] = (Char)_firmwareData[_firmwareSize - 4];
                                frontPanelStr = new String(stringPart3);
                                // Same two-character check as the analog case, against the first
                                // front-panel info byte; missing info is likewise reported as a
                                // mismatch.
                                if (_device.GetDeviceFrontPanelInfo()[0] != Convert.ToByte(frontPanelStr, 16))
                                {
                                    String errMsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                        ' ', ' ', _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3], frontPanel);
                                    EvlerioWindowsUtility.ShowErrorMessageBox(errMsg);
                                    return false;
                                }
                            }
                            catch (Exception)
                            {
                                String errMsg = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                        ' ', ' ', _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3], frontPanel);
                                EvlerioWindowsUtility.ShowErrorMessageBox(errMsg);
                                return false;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception not handled above, including open and read errors, ends here with
                // a generic message and a log entry.
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_FILE_ERROR));
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->loadValidateFirmwareFile: Exception {0}", ex.Message));
                return false;
            }

            return true;
        }

        private bool loadAndroidFirmwareFile(EvlerioDevice device)
        {
            // Loads a .zip without validation or padding into the same shared fields. The device
            // must be online, and a cancelled dialog returns false silently.
            if (device == null || device.IsOnline() == false)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_NULL_DEVICE));
                return false;
            }

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = "zip";
            dlg.InitialDirectory = EvlerioSystemSettings._user_data_directory;
            dlg.Filter = "Firmware File (.zip)|*.zip";

            String fwFile;
            if ((bool)dlg.ShowDialog())
            {
                fwFile = dlg.FileName;
            }
            else
            {
                return false;
            }

            if (File.Exists(fwFile) == false)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_FILE_NOT_FOUND), fwFile));
                return false;
            }

            System.IO.FileStream file;

            try
            {
                file = File.Open(fwFile, System.IO.FileMode.Open);
                _firmwareSize = Convert.ToInt32(file.Length);
                _firmwareData = new byte[_firmwareSize];
                file.Read(_firmwareData, 0, _firmwareSize);
                file.Close();

            }
            catch (Exception ex)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_FILE_ERROR));
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->loadAndroidFirmwareFile: Exception {0}", ex.Message));
                return false;
            }

            return true;
        }

        public bool isRemoved()
        {
            // True once the user has confirmed removal in deviceRemoveHandler.
            return _removed;
        }

        public ulong GetDeviceID()
        {
            // Returns 0 when no device is bound.
            if (_device != null)
            {
                return _device.GetDeviceID();
            }
            return 0;
        }


        private void deviceExportSchematicHandler(Object sender, RoutedEventArgs e)
        {
            // Writes the device's stored schematic to a .sxml file the user chooses. It checks
            // device presence, console app and online state before building anything, and hides
            // the popup menu before the save dialog opens.
            Containers.SchematicContainer schematic;
            String schematicFile;
            String selectedFile;
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            if (_device == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkNeutrinoDeviceUI->deviceExportSchematicHandler: Device is Null cannot proceed");
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_EXPORT_SCHEMATIC_MESSAGE_NULL_DEVICE));
                return;
            }

            if (_device.GetConsoleApp() != EvlerioDeviceID.NEUCONSOLE_APP)
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID._DEVICE_ST_ONLY));
                return;
            }

            if (_device.IsOnline() == false)
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DIAGRAMVIEWER_MESSAGE_DEVICE_OFFLINE));
                return;
            }

            schematicFile = EvlerioSystemSettings._user_system_directory + _device.GetDeviceID().ToString() + "Schematic.xml";

            hideComponentPopupMenu();

            dlg.DefaultExt = ".sxml"; // Default file extension
            dlg.InitialDirectory = EvlerioSystemSettings._user_data_directory;
            dlg.Filter = "Device Design File (.sxml)|*.sxml";

            // Show save file dialog box
            if ((bool)dlg.ShowDialog())
            {
                selectedFile = dlg.FileName;
            }
            else
            {
                selectedFile = null;
            }

            // A cancelled dialog and an empty file name both end silently.
            if (selectedFile == null || selectedFile == "")
            {
                return;
            }

            if (File.Exists(schematicFile))
            {
                schematic = (Containers.SchematicContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);
                schematic.LoadSchematicXML(schematicFile);
                schematic.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);
                schematic.SetDeviceDefinition(_device.GetDeviceDefinition());

                // Unlike startControlHandler, the container is attached to the device and
                // UpdateCurrentValueFromProxy is called before SaveSchematicXML writes the chosen
                // file; a false result from the save is logged and reported.
                schematic.AttachOfflineDevice(_device);
                schematic.UpdateCurrentValueFromProxy();

                if (schematic.SaveSchematicXML(selectedFile, true) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkNeutrinoDeviceUI->deviceExportSchematicHandler: Error in saving schematic file");
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_EXPORT_SCHEMATIC_MESSAGE_SAVE_FAILED));
                    return;
                }
            }
            else
            {
                // Without the stored schematic file there is nothing to export, so the save-failed
                // message is shown.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkNeutrinoDeviceUI->deviceExportSchematicHandler: Cannot export schematic file");
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_EXPORT_SCHEMATIC_MESSAGE_SAVE_FAILED));
            }
        }

        private void devicePropertyHandler(Object sender, RoutedEventArgs e)
        {
            // Reuses the static dialog and loads this card's device into it each time; the popup
            // menu is hidden only after ShowDialog returns.
            if (_deviceDetailUI == null)
            {
                _deviceDetailUI = new Dialogs.NetworkDeviceDetail();
            }

            _deviceDetailUI.LoadDeviceDetail(_device);
            _deviceDetailUI.ShowDialog();
            hideComponentPopupMenu();
        }

        private void deviceLoginHandler(Object sender, RoutedEventArgs e)
        {
            // Does nothing unless the device is locked; the popup menu is hidden on every path.
            if (_device == null || (_device.IsDeviceLocked() == false))
            {
                hideComponentPopupMenu();
                return;
            }

            String passString = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_LOGIN), EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_ENTER_PASSWORD_TO_LOGIN), null);
            if (passString != null && passString != "")
            {
                // Input is uppercased before the comparison, so typing "abc1" matches a stored
                // "ABC1". Null or empty input always counts as an invalid password.
                passString = passString.ToUpper();
            }

            if (passString != null && passString != "" && passString == _device.GetPassword0())
            {
                // On success the authentication is set, the device list is saved with UpdateXML,
                // and the refresh swaps which of login and logout is enabled.
                _device.SetDeviceAuthentication(passString);
                EvlerioDeviceManager.UpdateXML();
                RefreshObject();
            }
            else
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_INVALID_PASSWORD));
            }
            hideComponentPopupMenu();
        }

        private void deviceLogoutHandler(Object sender, RoutedEventArgs e)
        {
            // Does nothing while locked; otherwise passes an empty string to
            // SetDeviceAuthentication, saves the device list, and refreshes.
            if (_device == null || (_device.IsDeviceLocked() == true))
            {
                hideComponentPopupMenu();
                return;
            }

            _device.SetDeviceAuthentication("");
            EvlerioDeviceManager.UpdateXML();
            RefreshObject();
            hideComponentPopupMenu();
        }

        void schematicEditorExitHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            // Raised when the editor opened by startControlHandler exits; the refresh shows the
            // start button again.
            _startedControl = false;
            RefreshObject();
        }

        private void testSchematicHandler(Object sender, RoutedEventArgs e)
        {
            // Runs a QC test of the stored schematic on the device after a warning prompt. The
            // order matters: progress is shown first, then the device is muted, and only then does
            // the test start, so a failed mute means no test. Container progress goes through
            // xThread_QCProgressHandler, and a done report prompts the user to unmute.
            Containers.SchematicContainer schematic;
            String schematicFile;
            String tempStr = null;
            String tempStr2;
            EvlerioQCEventArgs args = new EvlerioQCEventArgs();

            if (_device == null || _device.IsDeviceLocked() == true || _device.IsOnline() == false)
            {
                hideComponentPopupMenu();
                return;
            }

            hideComponentPopupMenu();

            if (EvlerioWindowsUtility.ShowOKCancelMessageBox("Will Perform DSP QC Testing.\n\nWARNING!!!\n\nThis test may generate unexpected audio. Please turn all speaker OFF!\n\nDo you want to proceed") == false)
            {
                return;
            }

            schematicFile = EvlerioSystemSettings._user_system_directory + _device.GetDeviceID().ToString() + "Schematic.xml";

            if (File.Exists(schematicFile))
            {
                if (_qcInfo != null)
                {
                    // Calls the cross-thread handler directly. On the UI thread Dispatcher.Invoke
                    // runs the UI handler at once, showing "Starting..." and setting _qcDone
                    // false.
                    args._done = false;
                    args._message = "Starting...";
                    xThread_QCProgressHandler(null, args);
                }

                // Mute value 1 here and 0 in uiThread_QCProgressHandler bracket the test, the same
                // values the mute menu handlers use for on and off.
                if (_device.StartDeviceSetMuteStatus(1, ref tempStr) == false)
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox("Cannot Mute Device to start Test\n" + tempStr);
                    // On failure an empty message is reported with _done still false, so the QC
                    // box stays visible with no text.
                    args._done = false;
                    args._message = "";
                    xThread_QCProgressHandler(null, args);
                    return;
                }

                schematic = (Containers.SchematicContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);
                schematic.LoadSchematicXML(schematicFile);
                schematic.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);
                schematic.QCProgress += new EvlerioQCEventHandler(xThread_QCProgressHandler);

                // The first bool argument is the only difference from testSchematicRandomHandler,
                // which passes true. A false result is logged and shown with the error text
                // returned through tempStr.
                if (schematic.StartQCTestSchematic(_device, false, false, ref tempStr) == false)
                {
                    tempStr2 = String.Format("NetworkNeutrinoDeviceUI->testSchematicHandler: Error testing schematic\n                error : {0} "
                        , tempStr);
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, tempStr2);
                    EvlerioWindowsUtility.ShowErrorMessageBox(tempStr2);
                }
            }
        }

        public void testSchematicRandomHandler(Object sender, RoutedEventArgs e)
        {
            // Same sequence as testSchematicHandler, except the confirmation warns of an endless
            // loop and StartQCTestSchematic gets true as its first flag.
            Containers.SchematicContainer schematic;
            String schematicFile;
            String tempStr = null;
            String tempStr2;
            EvlerioQCEventArgs args = new EvlerioQCEventArgs();

            if (_device == null || _device.IsDeviceLocked() == true || _device.IsOnline() == false)
            {
                hideComponentPopupMenu();
                return;
            }

            hideComponentPopupMenu();

            if (EvlerioWindowsUtility.ShowOKCancelMessageBox("Will Perform DSP Random QC LOOP FOREVER Testing.\n\nWARNING!!!\n\nThis test may generate unexpected audio. Please turn all speaker OFF!\n\nDo you want to proceed") == false)
            {
                return;
            }

            schematicFile = EvlerioSystemSettings._user_system_directory + _device.GetDeviceID().ToString() + "Schematic.xml";

            if (File.Exists(schematicFile))
            {
                if (_qcInfo != null)
                {
                    args._done = false;
                    args._message = "Starting...";
                    xThread_QCProgressHandler(null, args);
                }

                if (_device.StartDeviceSetMuteStatus(1, ref tempStr) == false)
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox("Cannot Mute Device to start Test\n" + tempStr);
                    args._done = false;
                    args._message = "";
                    xThread_QCProgressHandler(null, args);
                    return;
                }

                schematic = (Containers.SchematicContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);
                schematic.LoadSchematicXML(schematicFile);
                schematic.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);
                schematic.QCProgress += new EvlerioQCEventHandler(xThread_QCProgressHandler);

                if (schematic.StartQCTestSchematic(_device, true, false, ref tempStr) == false)
                {
                    tempStr2 = String.Format("NetworkNeutrinoDeviceUI->testSchematicRandomHandler: Error testing schematic\n                error : {0} "
                        , tempStr);
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, tempStr2);
                    EvlerioWindowsUtility.ShowErrorMessageBox(tempStr2);
                }
            }
        }

        private void syncClockHandler(Object sender, RoutedEventArgs e)
        {
            // A missing, locked or offline device just hides the menu. The confirmation text
            // includes the date and time returned by EvlerioUtility.GetCurrentDateTime.
            if (_device == null || _device.IsDeviceLocked() == true || _device.IsOnline() == false)
            {
                hideComponentPopupMenu();
                return;
            }
            hideComponentPopupMenu();

            if (EvlerioWindowsUtility.ShowOKCancelMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_RTCCONFIG_MESSAGE_CONFIRM_SYNC), EvlerioUtility.GetCurrentDateTime())) == false)
            {
                return;
            }

            _device.StartDeviceSyncRTC();
        }

        private void deviceClearAllUserDataHandler(Object sender, RoutedEventArgs e)
        {
            // Here and in deviceResetHandler the popup menu is hidden only after a confirmed
            // request; cancelling returns before hideComponentPopupMenu.
            if (EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_CLEAR_ALL_USER_DATA_MESSAGE_CONFIRM)) == false)
            {
                return;
            }
            _device.StartDeviceClearAllUserData();
            hideComponentPopupMenu();
        }

        private void deviceResetHandler(Object sender, RoutedEventArgs e)
        {
            if (EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_REMOTE_RESET_MESSAGE_CONFIRM)) == false)
            {
                return;
            }
            _device.ResetDevice();
            hideComponentPopupMenu();
        }

        private void deviceRemoveHandler(object sender, RoutedEventArgs e)
        {
            // The menu is hidden first, so it is gone whether or not removal is confirmed.
            hideComponentPopupMenu();

            String tempWarnString;

            // Delete Device
            if (_device != null)
            {
                // The device is marked PENDING_DELETE and the device list is saved; setting
                // _removed and invoking the deleted callback let the owner drop this card.
                tempWarnString = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_DELETE_MESSAGE_CONFIRM), _device.GetDeviceName());
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(tempWarnString))
                {
                    _device.SetXMLStatus(DeviceXMLStatus.PENDING_DELETE);
                    EvlerioDeviceManager.UpdateXML();

                    _removed = true;
                    invokeObjectDeletedCallback();
                }
            }
        }

        private void deviceMuteOnHandler(Object sender, RoutedEventArgs e)
        {
            if (_device != null)
            {
                String tempWarnString;
                tempWarnString = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_MUTE_ON_MESSAGE_CONFIRM), _device.GetDeviceName());
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(tempWarnString))
                {
                    // tempWarnString is reused as the ref error output of
                    // StartDeviceSetMuteStatus, and the return value is not checked here.
                    _device.StartDeviceSetMuteStatus(1, ref tempWarnString);
                }
            }
            hideComponentPopupMenu();
        }

        private void deviceMuteOffHandler(Object sender, RoutedEventArgs e)
        {
            if (_device != null)
            {
                String tempWarnString;
                tempWarnString = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_MUTE_OFF_MESSAGE_CONFIRM), _device.GetDeviceName());
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(tempWarnString))
                {
                    // Value 0 is the unmute request, the same call uiThread_QCProgressHandler
                    // makes after a test.
                    _device.StartDeviceSetMuteStatus(0, ref tempWarnString);
                }
            }
            hideComponentPopupMenu();
        }

        private void deviceFlashOnHandler(Object sender, RoutedEventArgs e)
        {
            if (_device != null)
            {
                String tempWarnString;
                tempWarnString = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FLASH_ON_MESSAGE_CONFIRM), _device.GetDeviceName());
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(tempWarnString))
                {
                    // Flash on and off follow the mute handlers, calling StartDeviceSetFlashStatus
                    // with 1 and 0.
                    _device.StartDeviceSetFlashStatus(1, ref tempWarnString);
                }
            }
            hideComponentPopupMenu();
        }

        private void deviceFlashOffHandler(Object sender, RoutedEventArgs e)
        {
            if (_device != null)
            {
                String tempWarnString;
                tempWarnString = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FLASH_OFF_MESSAGE_CONFIRM), _device.GetDeviceName());
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(tempWarnString))
                {
                    _device.StartDeviceSetFlashStatus(0, ref tempWarnString);
                }
            }
            hideComponentPopupMenu();
        }

        private void fwDigitalUpgradeHandler(Object sender, RoutedEventArgs e)
        {
            // After one confirmation, dispatches on the device's firmware type string.
            // "Android_zip" shows a version reminder and sends the zip unvalidated under the name
            // "AndroidApp.zip"; "Neutrino_zip" loads a .zip with only the online check;
            // "Neutrino_img" loads a validated .img padded to 512 bytes. Any other type is only
            // logged, with no message to the user.
            String str;
            str = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEIVCE_FIRMWARE_UPGRADE_DIGITAL_MESSAGE_CONFIRM);
            if (EvlerioWindowsUtility.ShowOKCancelMessageBox(str) == false)
            {
                return;
            }

            if (_device.GetSupportFWType() == "Android_zip")
            {
                str = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEIVCE_FIRMWARE_UPGRADE_REMINDER_APPLICATION_VERSION);
                EvlerioWindowsUtility.ShowInfoMessageBox(str);
            }

            if (_device.GetSupportFWType() == "Android_zip")
            {
                if (loadAndroidFirmwareFile(_device) == false)
                {
                    return;
                }
                str = null;
                // The Android upload gets an explicit size, while the zip and img uploads get only
                // the buffer; for img that buffer includes the zero padding.
                _device.StartDeviceNeuPanelTouchFirmwareLoad("AndroidApp.zip", _firmwareData, (UInt32)_firmwareSize, ref str);

            }
            else if (_device.GetSupportFWType() == "Neutrino_zip")
            {
                if (loadValidateFirmwareFile(_device, EvlerioConstant.EVLERIO_DIGITAL_FIRMWARE, true, false, false) == false)
                {
                    return;
                }
                str = null;
                _device.StartDeviceZipFirmwareUpload(_firmwareData, EvlerioConstant.EVLERIO_DIGITAL_FIRMWARE, ref str);
            }
            else if (_device.GetSupportFWType() == "Neutrino_img")
            {
                if (loadValidateFirmwareFile(_device, EvlerioConstant.EVLERIO_DIGITAL_FIRMWARE, true, true, true) == false)
                {
                    return;
                }
                str = null;
                _device.StartDeviceFirmwareUpload(_firmwareData, EvlerioConstant.EVLERIO_DIGITAL_FIRMWARE, ref str);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkDialogDeviceUI->fwDigitalUpgradeHandler: Invalid firmware type \"{0}\"", _device.GetSupportFWType()));
            }
        }

        private void fwRescueHandler(Object sender, RoutedEventArgs e)
        {
            // Skips the online check, since the rescue item is offered only while offline, and
            // validates as a padded digital .img. A COM port is then chosen from the system list,
            // and a missing or empty choice aborts with an error. The USB upload receives the
            // padded buffer together with the unpadded _firmwareSize.
            String str;

            str = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_UPGRADE_USB_RESCUE_MESSAGE_CONIFRM);
            if (EvlerioWindowsUtility.ShowOKCancelMessageBox(str) == false)
            {
                return;
            }

            if (loadValidateFirmwareFile(_device, EvlerioConstant.EVLERIO_DIGITAL_FIRMWARE, false, true, true) == false)
            {
                return;
            }

            String[] comlist = EvlerioUtility.GetComPortList();
            GalteRel.Dialogs.UserSelection dlg = new GalteRel.Dialogs.UserSelection(comlist, EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_SELECTION_MESSAGE_SELECT_COM_PORT));
            dlg.ShowDialog();
            String selectedcom = dlg.GetSelection();
            dlg.Close();

            if (selectedcom == null || selectedcom == "")
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_UPGRADE_USB_RESCUE_MESSAGE_INVALID_PORT));
                return;
            }

            str = null;
            _device.StartDeviceUSBFirmwareUpload(_firmwareData, _firmwareSize, selectedcom, ref str);
        }

        private void fwAnalogUpgradeHandler(Object sender, RoutedEventArgs e)
        {
            // Analog and front-panel uploads validate an .img against their own trailer check and
            // send the padded buffer; RefreshObject keeps both menu items hidden.
            String str;
            str = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEIVCE_FIRMWARE_UPGRADE_ANALOG_MESSAGE_CONFIRM);
            if (EvlerioWindowsUtility.ShowOKCancelMessageBox(str) == false)
            {
                return;
            }
            if (loadValidateFirmwareFile(_device, EvlerioConstant.EVLERIO_ANALOG_FIRMWARE, true, true, true) == false)
            {
                return;
            }
            str = null;
            _device.StartDeviceFirmwareUpload(_firmwareData, EvlerioConstant.EVLERIO_ANALOG_FIRMWARE, ref str);
        }

        private void fwFrontPanelUpgradeHandler(Object sender, RoutedEventArgs e)
        {
            String str;
            str = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEIVCE_FIRMWARE_UPGRADE_FRONTPANEL_MESSAGE_CONFIRM);
            if (EvlerioWindowsUtility.ShowOKCancelMessageBox(str) == false)
            {
                return;
            }
            if (loadValidateFirmwareFile(_device, EvlerioConstant.EVLERIO_FRONTPANEL_FIRMWARE, true, true, true) == false)
            {
                return;
            }
            str = null;
            _device.StartDeviceFirmwareUpload(_firmwareData, EvlerioConstant.EVLERIO_FRONTPANEL_FIRMWARE, ref str);
        }

        void DevicePropertyChangedHandler(Object sender, EvlerioDevicePropertyChangedEventArgs e)
        {
            // Refresh UI with static information
            _needUIRefresh = true;
            // Refreshes directly on the raising thread, unlike the status, network and upload
            // events, which go through Dispatcher.Invoke.
            RefreshObject();
        }

        private void schematicPanelObjectSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            // Passes selections from the editor opened by startControlHandler to this card's
            // listeners unchanged.
            invokeObjectSelectedCallback(e);
        }

        void NetThread_DeviceStatusUpdateHandler(Object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            // A null argument is logged and ignored, leaving _online unchanged.
            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkNeutrinoDeviceUI->NetThread_DeviceStatusUpdateHandler: Event argument is null. not processed");
                return;
            }
            // _online is written before the synchronous Invoke, so the UI-thread refresh sees the
            // new value; the raising thread waits until that refresh finishes.
            _online = e._online;

            Dispatcher.Invoke(new UpdateUIObject(UIThread_SetDeviceOnlineStatusHandler));
        }

        void NetThread_DeviceNetworkModifiedHandler(Object sender, EvlerioDevicePropertyChangedEventArgs e)
        {
            // Holds the static lock across the synchronous Invoke, so refreshes from
            // network-modified events of all cards run one at a time.
            lock (_updateLock)
            {
                Dispatcher.Invoke(new UpdateUIDeviceModified(UIThread_DeviceNetworkModifiedHandler));
            }
        }

        void NetThread_DeviceUploadProgressHandler(Object sender, EvlerioDeviceUploadProgressEventArgs e)
        {
            // Percentage, command name and done flag are taken from the event and passed as Invoke
            // arguments, so the UI handler gets the values as they were when the event was raised.
            Dispatcher.Invoke(new UploadProgressHandler(UIThread_DeviceUploadProgressHandler), e._percentage, e._commandName, e._done);
        }


        void UIThread_DeviceUploadProgressHandler(int percent, String command, bool done)
        {
            // Shows the bar and label with the percentage and command name while not done, and
            // hides both when done; if either part is missing, neither is touched. Exceptions are
            // logged here instead of being rethrown to the thread waiting in Invoke.
            try
            {
                if (_deviceUploadProgress != null && _deviceUploadProgressLabel != null )
                {
                    if (done == false)
                    {
                        _deviceUploadProgress.Visibility = Visibility.Visible;
                        _deviceUploadProgressLabel.Visibility = Visibility.Visible;
                        _deviceUploadProgress.Value = percent;
                        _deviceUploadProgressLabel.Content = command;
                    }
                    else
                    {
                        _deviceUploadProgress.Visibility = Visibility.Hidden;
                        _deviceUploadProgressLabel.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (System.Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->UIThread_DeviceUploadProgressHandler: Unexpected exception: {0}", ex.Message));
            }
        }

        void netThread_DeviceReady(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            // A null argument is logged and ignored. Otherwise the event's online flag chooses
            // whether the whole card is enabled or disabled, and a refresh follows either way.
            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkNeutrinoDeviceUI->netThread_DeviceReady: Event argument is null. not processed");
                return;
            }

            if (e._online)
            {
                Dispatcher.Invoke(new UpdateUIObject(uiThread_EnableDeviceHandler));
            }
            else
            {
                Dispatcher.Invoke(new UpdateUIObject(uiThread_DisableDeviceHandler));
            }
        }

        void UIThread_SetDeviceOnlineStatusHandler()
        {
            // UI-thread half of the status event. Like the network-modified handler below, it sets
            // _needUIRefresh before RefreshObject and logs any exception instead of letting it
            // reach the raising thread through Invoke.
            try
            {
                _needUIRefresh = true;
                RefreshObject();
            }
            catch (System.Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->UIThread_SetDeviceOnlineStatusHandler: Unexpected exception: {0}", ex.Message));
            }
        }

        void UIThread_DeviceNetworkModifiedHandler()
        {
            try
            {
                _needUIRefresh = true;
                RefreshObject();
            }
            catch (System.Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->UIThread_DeviceNetworkModifiedHandler: Unexpected exception: {0}", ex.Message));
            }
        }

        void uiThread_DisableDeviceHandler()
        {
            // The disable and enable handlers differ only in the SetDisableState argument; both
            // then set _needUIRefresh and refresh.
            try
            {
                SetDisableState(true);
                _needUIRefresh = true;
                RefreshObject();
            }
            catch (System.Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->uiThread_DisableDeviceHandler: Unexpected exception: {0}", ex.Message));
            }
        }

        void uiThread_EnableDeviceHandler()
        {
            try
            {
                SetDisableState(false);
                _needUIRefresh = true;
                RefreshObject();
            }
            catch (System.Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->uiThread_EnableDeviceHandler: Unexpected exception: {0}", ex.Message));
            }
        }

        void xThread_QCProgressHandler(Object sender, EvlerioQCEventArgs e)
        {
            // Called both by the QC container's progress events and directly by the test handlers.
            // It stores the message and done flag in fields, then invokes the UI handler that
            // reads them; a null argument changes nothing.
            if (e == null)
            {
                return;
            }
            try
            {
                _qcMessage = e._message;
                _qcDone = e._done;

                Dispatcher.Invoke(new UpdateUIObject(uiThread_QCProgressHandler));
            }
            catch (System.Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->xThread_QCProgressHandler: Unexpected exception: {0}", ex.Message));
            }
        }

        void uiThread_QCProgressHandler()
        {
            String tempWarnString = null;
            try
            {
                // The QC box is visible only while a test is running, and it always takes the
                // latest message.
                if (_qcInfo != null)
                {
                    _qcInfo.Visibility = _qcDone ? Visibility.Hidden : Visibility.Visible;
                    _qcInfo.Text = _qcMessage;
                }

                // Any report with done set, whatever its source, prompts to unmute; if the user
                // cancels, the device stays muted.
                if (_qcDone == true)
                {
                    if (EvlerioWindowsUtility.ShowOKCancelMessageBox("Test Finished! Okay to Unmute Device?"))
                    {
                        _device.StartDeviceSetMuteStatus(0, ref tempWarnString);
                    }
                }
            }
            catch (System.Exception ex)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->uiThread_QCProgressHandler: Unexpected exception: {0}", ex.Message));
            }
        }
    }
}
