/*
 * Renders one networked device as a tile on a shared canvas and runs device commands from the
 * tile's popup menu. InitializeDevice resolves the device and subscribes to its events.
 * OnApplyTemplate then finds the named parts, attaches menu click handlers and calls
 * RefreshObject, which rebuilds indicator, label and menu state from the device and the cached
 * _online flag. Events raised on network threads store values in fields such as _online,
 * _qcMessage and _qcDone, then use Dispatcher.Invoke to run a refresh on the UI thread. In each
 * firmware handler the file loader fills _firmwareData and _firmwareSize, and the upload call that
 * follows reads them. A QC run keeps its container in _qcSchematic until an error or a failed
 * start clears it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using Evlerio.ObjectID;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.GalteRel.Dialogs;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Editors;
using Evlerio.Event;

namespace Evlerio.GalteRel.DeviceUIs
{
    /// <summary>
    /// Network-view tile for one physical device. It caches named parts from its template, keeps
    /// status, alarm and menu state in step with the device through RefreshObject, and runs
    /// firmware, login, mute, flash and QC actions from its popup menu. Device events arrive on
    /// other threads and are passed to the UI thread with Dispatcher.Invoke.
    /// </summary>
    public class NetworkDialogDeviceUI : EvlerioPopupMenuComponent
    {

        #region Private Constants

        /// <summary>
        /// Resource key of the ControlTemplate that the constructor assigns as this tile's
        /// Template. The named parts listed below must exist inside that template for the matching
        /// features to work.
        /// </summary>
        private const string EVLERIO_TEMPLATE = "NetworkDialogDeviceTemplate";

        /// <summary>
        /// Names of parts inside the template. OnApplyTemplate finds each one with GetTemplateChild
        /// and casts it with as. A missing name, or a part of another element type, leaves the
        /// matching field null, and every feature that uses that field is then skipped.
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

        /// <summary>
        /// Status icons and labels whose Visibility RefreshObject sets from device flags. Most of
        /// them show or hide directly from one device query.
        /// </summary>
        private const string XPART_DEVICE_MUTE = "XPART_DeviceMute";
        private const string XPART_DEVICE_CLOCK_OK = "XPART_DeviceClockOk";
        private const string XPART_DEVICE_CLOCK_WARNING = "XPART_DeviceClockWarning";
        private const string XPART_DEVICE_FLASH = "XPART_DeviceFlash";
        private const string XPART_DEVICE_OVERHEAT = "XPART_DeviceOverheat";
        private const string XPART_DEVICE_BUSY = "XPART_DeviceBusy";
        private const string XPART_DEVICE_VERSION_WARNING = "XPART_VersionWarning";
        private const string XPART_DEVICE_VERSION_ERROR = "XPART_VersionError";

        /// <summary>
        /// Text box that RefreshObject shows while the device reports a firmware upgrade in
        /// progress.
        /// </summary>
        private const string XPART_DEVICE_UPGRADE_IN_PROGRESS = "XPART_DeviceUpgradeInProgress";

        /// <summary>
        /// Popup menu items. OnApplyTemplate sets each header from localized label text and
        /// attaches its click handler. RefreshObject sets their enabled state and, for some of
        /// them, their visibility and height.
        /// </summary>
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
        private const string XPART_MENU_DEVICE_DIAGNOSTIC = "XPART_PopupMenu_Diagnostic";
        private const string XPART_MENU_DEVICE_LOGIN = "XPART_PopupMenu_Login";
        private const string XPART_MENU_DEVICE_LOGOUT = "XPART_PopupMenu_Logout";
        private const string XPART_MENU_DEVICE_TEST_SCHEMATIC = "XPART_PopupMenu_TestSchematic";
        private const string XPART_MENU_DEVICE_TEST_SCHEMATIC_RANDOM = "XPART_PopupMenu_TestSchematicRandom";
        private const string XPART_MENU_DEVICE_SYNC_CLOCK = "XPART_PopupMenu_DeviceSyncClock";

        /// <summary>
        /// Text box for QC progress messages. It is hidden when a template is applied and shown by
        /// uiThread_QCProgressHandler.
        /// </summary>
        private const string XPART_QC_INFO = "XPART_QCInfo";

        private const int TEST_PANEL_WIDTH = 600;
        private const int TEST_NEUTRINO_PANEL_HEIGHT = 750;
        private const int TEST_NEUPANEL_PANEL_HEIGHT = 420;
        private const int TEST_NEUCONSOLE_PANEL_HEIGHT = 500;

        private const string NEUTRINO_TYPE = "Neutrino";
        private const string NEUPANEL_TYPE = "NeuPanel";
        private const string NEUCONSOLE_TYPE = "NeuConsole";

        private const int EDITOR_ZORDER = 101;

        #endregion

        #region Constructor
        /// <summary>
        /// Only the template is set here. The device, canvas and scroll viewer arrive later through
        /// InitializeDevice, so OnApplyTemplate may run before a device exists and must tolerate a
        /// null _device.
        /// </summary>
        public NetworkDialogDeviceUI()
        {
            // The template comes from application resources by key. If the key is missing,
            // Template becomes null and OnApplyTemplate finds no parts, so every later use of a
            // part is guarded by a null check.
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// The detail and diagnostic dialogs are static, so they are shared by every tile. Cleaning
        /// up any one tile closes them for all tiles.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            if (_deviceDetailUI != null)
            {
                // ExitDialog closes the shared property dialog. The field is cleared so that the
                // next property request creates a new dialog.
                _deviceDetailUI.ExitDialog();
                _deviceDetailUI = null;
            }

            if (_qcSchematic != null)
            {
                // StopQCTest stops a run this tile started. Clearing the field also makes
                // IsQCInProgress return false and makes uiThread_QCProgressHandler ignore any
                // progress events that arrive later.
                _qcSchematic.StopQCTest();
                _qcSchematic = null;
            }

            if (_diagnosticDialog != null)            
            {
                // The shared diagnostic dialog follows the same pattern. deviceDiagnosticHandler
                // creates a new one the next time it is opened.
                _diagnosticDialog.ExitDialog();
                _diagnosticDialog = null;
            }
        }

        /// <summary>
        /// A null ID only logs and returns, which leaves _device unset. Events are subscribed only
        /// when the manager returns a device, so a tile with no device never refreshes from events.
        /// </summary>
        public virtual void InitializeDevice(EvlerioDeviceID deviceID, Canvas canvas, ScrollViewer parentScroll)
        {
            if (deviceID == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkDialogDeviceUI->InitializeDevice: Null Device ID");
                return;
            }

            // The device is looked up by its numeric ID. If the manager returns null, the tile has
            // no device, and the code paths in this class that check _device skip their device
            // work.
            _device = EvlerioDevices.EvlerioDeviceManager.GetDevice(deviceID.GetDeviceID());
            // startControlHandler uses the canvas and scroll viewer to place the schematic editor
            // on the same canvas and to offset it by the current scroll position.
            _workAreaCanvas = canvas;
            _parentScroll = parentScroll;

            // SetEditingState(true) is a base-class call. It runs whether or not a device was
            // found.
            SetEditingState(true);

            if (_device != null)
            {
                // Five device events are subscribed. The status, network, upload and ready
                // handlers pass their work to the UI thread through Dispatcher.Invoke. The
                // property-changed handler calls RefreshObject directly on whatever thread raises
                // the event.
                _device.DevicePropertyChanged += new PropertyChangedEventHandler(DevicePropertyChangedHandler);                
                _device.DeviceStatusUpdate += new StatusChangedEventHandler(NetThread_DeviceStatusUpdateHandler);
                _device.NetworkModified += new NetworkDeviceModifiedEventHandler(NetThread_DeviceNetworkModifiedHandler);
                _device.UploadProgress += new DeviceUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
                _device.DeviceReady += new StatusChangedEventHandler(netThread_DeviceReady);
            }
        }

        /// <summary>
        /// Each part is looked up only while its field is null. SwitchObjectTemplate clears the
        /// fields so that a new template is searched again. Click handlers below are added on every
        /// call, so applying a template twice adds a second handler to any part that was kept.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The status rectangle and its text label are used as a pair. RefreshObject updates
            // them only when both parts were found.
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
                // The device picture. Its source is set further down from the device's model image
                // file, and only when a device is present.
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

            // The start-control button. Its click handler and caption are set below, and
            // RefreshObject controls its visibility.
            if (_deviceStartControl == null)
            {
                _deviceStartControl = GetTemplateChild(XPART_DEVICE_START_CONTROL) as Button;
            }

            if (_deviceUnavailableLabel == null)
            {
                _deviceUnavailableLabel = GetTemplateChild(XPART_DEVICE_UNAVAILABLE_LABEL) as Label;
            }

            // The progress bar and its label are also used only as a pair. Upload progress appears
            // only when both parts exist.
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

            // The locked and unlocked icons are likewise updated only when both parts exist.
            if (_deviceLocked == null)
            {
                _deviceLocked = GetTemplateChild(XPART_DEVICE_LOCK) as Image;
            }

            if (_deviceUnlocked == null)
            {
                _deviceUnlocked = GetTemplateChild(XPART_DEVICE_UNLOCK) as Image;
            }

            // Menu items are looked up with the same rule: a field is filled only while it is
            // still null.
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

            if (_menuDeviceDiagnostic == null)
            {
                _menuDeviceDiagnostic = GetTemplateChild(XPART_MENU_DEVICE_DIAGNOSTIC) as MenuItem;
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
                _qcInfo = GetTemplateChild(XPART_QC_INFO) as TextBox;
            }

            // The base class handles its part of the template after this class has cached its own
            // parts.
            base.OnApplyTemplate();


            // Only the first frame of the model image is used.
            if ((_deviceImage != null) && (_device != null))
            {
                // LoadSystemImage returns a bitmap decoder for the device's model image file. A
                // null result leaves the image source unchanged.
                BitmapDecoder bmpdecoder = EvlerioWindowsUtility.LoadSystemImage(_device.GetDeviceModelImageFile());

                if (bmpdecoder != null)
                {
                    _deviceImage.Source = bmpdecoder.Frames[0];
                }
            }

            if (_deviceStartControl != null)
            {
                _deviceStartControl.Click += new RoutedEventHandler(startControlHandler);
            }

            // The progress bar and its label stay hidden until an upload reports progress.
            if((_deviceUploadProgress != null) && (_deviceUploadProgressLabel != null))
            {
                _deviceUploadProgress.Visibility = Visibility.Hidden;
                _deviceUploadProgressLabel.Visibility = Visibility.Hidden;
            }

            // Headers come from localized label text keyed by ID, so changing menu wording means
            // changing the label table rather than this code.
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

            if (_menuDeviceDiagnostic != null)
            {
                // This header is looked up with a plain string key, while the other items use a
                // label ID.
                _menuDeviceDiagnostic.Header = EvlerioLabelText.GetLabel("Diagnostic");
                _menuDeviceDiagnostic.Click += new RoutedEventHandler(deviceDiagnosticHandler);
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

            // This hide is only temporary. When a device is present, RefreshObject runs at the end
            // of this method and sets the start button's visibility again from the same two
            // checks.
            if ((_deviceStartControl != null) && (_device != null) && !_device.NeedCheckSchematic() && !_device.IsDeviceLocked())
            {
                _deviceStartControl.Visibility = Visibility.Hidden;
            }

            if (_deviceStartControl != null)
            {
                // The caption is the localized start-edit label. It is set whether or not the
                // button is currently visible.
                _deviceStartControl.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOG_DIAGRAMVIEWER_START_EDIT);
            }

            if (_qcInfo != null)
            {
                // The QC box stays hidden until a progress update through
                // uiThread_QCProgressHandler makes it visible.
                _qcInfo.Visibility = Visibility.Hidden;
            }

            // Without a device the tile counts as offline and no refresh runs here. With a device,
            // the online state is read once now and then kept current by status events.
            _online = false;

            if (_device != null)
            {
                // Reads the current online state directly from the device. After this, only
                // NetThread_DeviceStatusUpdateHandler writes _online.
                _online = _device.IsOnline();
                // _needUIRefresh is not declared in this class, so it belongs to the base class.
                // It is raised here and in the event handlers before they refresh. The login and
                // logout handlers refresh without raising it.
                _needUIRefresh = true;
                RefreshObject();
            }
        }

        /// <summary>
        /// Clears the cached parts so that the next OnApplyTemplate takes them from the new
        /// template.
        /// </summary>
        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);

            // All cached parts are cleared, including the upgrade-in-progress box. A part left off
            // this list would keep pointing into the old visual tree. Device state such as _device
            // and _online is not touched.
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
            _menuDeviceDiagnostic = null;
            _menuDeviceLogin = null;
            _menuDeviceLogout = null;
            _menuDeviceTestSchematic = null;
            _menuDeviceTestSchematicRandom = null;
            _menuDeviceSyncClock = null;
            _qcInfo = null;
            _deviceFirmareUpgradeInProgress = null;
            _deviceStartControl = null;
        }

        /// <summary>
        /// Opens a control-mode schematic editor for this device, built from the schematic file
        /// stored under the device ID. The device must be online and the file must exist.
        /// </summary>
        private void startControlHandler(object sender, RoutedEventArgs e)
        {
            // Base editor position in canvas units. The scroll offsets are added below when a
            // scroll viewer is known.
            int x = 100;
            int y = 100;

            if (_device == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkDialogDeviceUI->startControlHandler: Device is Null cannot proceed");
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DIAGRAMVIEWER_MESSAGE_NULL_DEVICE));
                return;
            }

            // An offline device gets a warning rather than an error, and no editor is opened.
            if (!_device.IsOnline())
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DIAGRAMVIEWER_MESSAGE_DEVICE_OFFLINE));
                return;
            }
            
            // The per-device schematic path is the user system directory, then the numeric device
            // ID, then "Schematic.xml". The export and QC handlers use the same path.
            string schematicPath = EvlerioSystemSettings._user_system_directory + _device.GetDeviceID() + "Schematic.xml";
            
            if (File.Exists(schematicPath))
            {
                if (_parentScroll != null)
                {
                    // The scroll offsets are added so the editor opens 100 px inside the visible
                    // area. For example, a horizontal offset of 350 places it at x = 450.
                    x += (int)_parentScroll.HorizontalOffset;
                    y += (int)_parentScroll.VerticalOffset;
                }

                // The factory result is cast to SchematicContainer, so a component of another type
                // would throw here.
                SchematicContainer schematicContainer = (SchematicContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);

                // The XML is loaded before Initialize. Initialize receives a new 16-bit unique ID
                // and null for the other arguments.
                schematicContainer.LoadSchematicXML(schematicPath);
                schematicContainer.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);

                EvlerioSchematicEditor schematicPanel = (EvlerioSchematicEditor)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_EDITOR_SCHEMATIC);
                // The editor uses the canvas and scroll viewer this tile received in
                // InitializeDevice, and it is added to that same canvas further down.
                schematicPanel.Initialize(schematicContainer, _workAreaCanvas, _parentScroll, false);
                schematicPanel.SetEditingPhysicalDeviceName(_device.GetDeviceName());
                schematicPanel.SetPosition(x, y);
                // The editor opens in control mode, not editing mode.
                schematicPanel.SetEditingState(false);
                schematicPanel.SetControllingState(true);
                // Selections inside the editor are passed through
                // schematicPanelObjectSelectedHandler to this tile's own ObjectSelected listeners.
                schematicPanel.ObjectSelected += new ObjectSelectedEventHandler(schematicPanelObjectSelectedHandler);

                _workAreaCanvas.Children.Add(schematicPanel);
                // EDITOR_ZORDER keeps the editor above the device tiles on the shared canvas.
                Canvas.SetZIndex(schematicPanel, EDITOR_ZORDER);

                // Listeners are told that a schematic editor has opened. The event carries the
                // container object type, the panel itself and a final flag set to true.
                EvlerioObjectEditingEventArgs args = new EvlerioObjectEditingEventArgs(EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC, schematicPanel, true);
                invokeObjectSelectedCallback(args);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("NetworkDialogDeviceUI->startControlHandler: Cannot locate schematic file \"{0}\"", schematicPath));
                EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DIAGRAMVIEWER_MESSAGE_MISSING_SCHEMATIC_FILE), schematicPath));
            }
        }

        /// <summary>
        /// Recomputes every indicator and menu state from the device. The base refresh runs first.
        /// </summary>
        public override void RefreshObject()
        {
            bool enabled;
            bool online;
            // idle is true when enabled is computed a few lines down. The status branches change
            // idle only after that point, so enabled follows IsReady alone.
            bool idle = true;
            bool usbUpgradeSupport;
            bool needSchematic;
            bool locked;
            
            // The base refresh runs first. With no device, nothing below runs and every part keeps
            // its last value.
            base.RefreshObject();

            if (_device != null)
            {
                // Initialize
                enabled = _device.IsReady() && idle;
                needSchematic = _device.NeedCheckSchematic();
                locked = _device.IsDeviceLocked();
                // The rescue, analog and front-panel menus need firmware upgrade support and the
                // "Neutrino_img" firmware type.
                usbUpgradeSupport = _device.IsSupportFWUpgrade() && (_device.GetSupportFWType() == "Neutrino_img");

                // Update Device Status
                if (_deviceName != null)
                {
                    // The name turns pink while the tile's cached _online flag is false. The
                    // device itself is not asked.
                    _deviceName.Text = _device.GetDeviceName();
                    _deviceName.Foreground = (_online) ? Brushes.White : Brushes.Pink;
                }

                if ((_onlineIndicator != null) && (_onlineText != null))
                {
                    if (_online)
                    {
                        // The checks run in order. A DSP error comes before an upgrade error, and
                        // an upgrade error comes before the not-ready message. Only the last
                        // branch shows green.
                        if (_device.GetDeviceDSPStatus() != 1)   // 1 = DSP Ready
                        {
                            // The tile's own tooltip shows the localized DSP error message with
                            // the raw status value filled in.
                            ToolTip = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_DSP), _device.GetDeviceDSPStatus());

                            _onlineIndicator.Fill = Brushes.Yellow;
                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                            idle = false;
                        }
                        else if (_device.GetDeviceUpgradeErrorCode() != 0xFF)
                        {
                            ToolTip = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_UPGRADE), _device.GetDeviceUpgradeErrorCode());

                            _onlineIndicator.Fill = Brushes.Yellow;
                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                            idle = false;
                        }
                        else if (!_device.IsReady())
                        {
                            // The device supplies its own not-ready message, which becomes the
                            // tooltip.
                            ToolTip = _device.GetDeviceReadyMessage();

                            _onlineIndicator.Fill = Brushes.Yellow;
                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                        }
                        else
                        {
                            // Clearing the tooltip removes any error text left by an earlier
                            // refresh.
                            ToolTip = null;

                            _onlineIndicator.Fill = Brushes.Green;
                            _onlineText.ToolTip = "Online";
                            _onlineText.Content = "ON"; 
                            idle = true;
                        }
                    }
                    else
                    {
                        ToolTip = null;

                        // When offline, the device's DSP, upgrade and ready states are not
                        // checked. The indicator is simply red with OFF.
                        _onlineIndicator.Fill = Brushes.Red;
                        _onlineText.ToolTip = "Offline";
                        _onlineText.Content = "OFF";
                        idle = true;
                    }
                }

                if (_deviceColor != null)
                {
                    _deviceColor.Fill = _online ? Brushes.Black : Brushes.Black;
                }

                if (_deviceIp != null)
                {
                    // The IP line ends with the DHCP or fixed-IP flag. For a device with DHCP on,
                    // the text reads "IP : " followed by the formatted address and " (DHCP)".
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

                // The busy, mute, flash and overheat icons follow device flags directly and do not
                // depend on _online.
                if (_deviceBusy != null)
                {
                    _deviceBusy.Visibility = _device.IsBusy() ? Visibility.Visible : Visibility.Hidden;
                }

                if (_deviceMute != null)
                {
                    _deviceMute.Visibility = _device.IsMute() ? Visibility.Visible : Visibility.Hidden;
                }

                // The clock icons appear only for online devices that need a clock check. Exactly
                // one of them is shown, depending on IsClockError.
                if (_deviceClockOk != null)
                {
                    _deviceClockOk.Visibility = (_online && _device.NeedCheckClock() && (!_device.IsClockError())) ? Visibility.Visible : Visibility.Hidden;
                }

                if (_deviceClockWarning != null)
                {
                    _deviceClockWarning.Visibility = (_online && _device.NeedCheckClock() && (_device.IsClockError())) ? Visibility.Visible : Visibility.Hidden;
                }

                if (_deviceFlash != null)
                {
                    _deviceFlash.Visibility = _device.IsFlashing() ? Visibility.Visible : Visibility.Hidden;
                }

                if (_deviceOverheat != null)
                {
                    _deviceOverheat.Visibility = _device.IsOverheat() ? Visibility.Visible : Visibility.Hidden;
                }

                // A version error takes priority, so the warning icon is hidden whenever the error
                // icon is shown.
                if (_deviceVersionWarning != null)
                {
                    _deviceVersionWarning.Visibility = (!_device.IsVersionError() && _device.IsVersionWarning()) ? Visibility.Visible : Visibility.Hidden;
                }

                if (_deviceVersionError != null)
                {
                    _deviceVersionError.Visibility = _device.IsVersionError() ? Visibility.Visible : Visibility.Hidden;
                }

                if (_deviceUnavailableLabel != null)
                {
                    // The unavailable label is the inverse of enabled, so it shows whenever
                    // IsReady returns false.
                    _deviceUnavailableLabel.Visibility = enabled ? Visibility.Hidden : Visibility.Visible; 
                }

                if (_deviceFirmareUpgradeInProgress != null)
                {
                    _deviceFirmareUpgradeInProgress.Visibility = _device.IsDeviceFirmwareUpgradeInProgress() ? Visibility.Visible : Visibility.Hidden;
                }

                // Login is enabled only while the device is locked. Logout needs a password to be
                // set and the device to be unlocked.
                if (_menuDeviceLogin != null)
                {
                    _menuDeviceLogin.IsEnabled = _device.IsDeviceLocked();
                }

                if (_menuDeviceLogout != null)
                {
                    _menuDeviceLogout.IsEnabled = _device.IsDeviceHasPassword() && (!locked);
                }    
            
                // Properties are blocked while the device is locked. The diagnostic item gets a
                // first value here that is replaced further down in this method.
                if (_menuDeviceProperty != null)
                {
                    _menuDeviceProperty.IsEnabled = !locked;
                }

                if (_menuDeviceDiagnostic != null)
                {
                    _menuDeviceDiagnostic.IsEnabled = !locked && _device.NeedCheckSchematic();
                }

                // Here supportUpgrade means general firmware upgrade support. It controls the
                // digital upgrade item only.
                bool supportUpgrade = _device.IsSupportFWUpgrade();

                if (_menuDigitalFWUpgrade != null)
                {
                    _menuDigitalFWUpgrade.Visibility = supportUpgrade ? Visibility.Visible : Visibility.Hidden;
                    // Hidden alone would still take up space in the menu. Height 0 collapses the
                    // item, and NaN restores automatic height.
                    _menuDigitalFWUpgrade.Height = supportUpgrade ? Double.NaN : 0;
                    // The item must be unlocked, online and supported to be enabled. A supported
                    // item stays visible but disabled while the device is locked or offline.
                    _menuDigitalFWUpgrade.IsEnabled = (locked || (!_online) || (!supportUpgrade)) ? false : true;
                }

                // The analog and front-panel upgrades appear only in the "NeutrinoTool" and
                // "NeutrinoInternal" applications, and only for "Neutrino_img" devices.
                // supportUpgrade is reused here with that narrower meaning.
                supportUpgrade = ((EvlerioSystemSettings._application_name == "NeutrinoTool") 
                               || (EvlerioSystemSettings._application_name == "NeutrinoInternal")) ? usbUpgradeSupport : false;

                // The analog and front-panel items share the narrowed supportUpgrade, so they
                // always appear and disappear together.
                if (_menuAnalogFWUpgrade != null)
                {
                    _menuAnalogFWUpgrade.Visibility = supportUpgrade ? Visibility.Visible : Visibility.Hidden;
                    _menuAnalogFWUpgrade.Height = supportUpgrade ? Double.NaN : 0;
                    _menuAnalogFWUpgrade.IsEnabled = (locked || (!_online) || (!supportUpgrade)) ? false : true;
                }

                if (_menuFrontPanelFWUpgrade != null)
                {
                    _menuFrontPanelFWUpgrade.Visibility = supportUpgrade ? Visibility.Visible : Visibility.Hidden;
                    _menuFrontPanelFWUpgrade.Height = supportUpgrade ? Double.NaN : 0;
                    _menuFrontPanelFWUpgrade.IsEnabled = (locked || (!_online) || (!supportUpgrade)) ? false : true;
                }

                // Rescue is offered only while the device is offline, because it uploads over a
                // COM port rather than the network.
                if (_menuFWRescue != null)
                {
                    _menuFWRescue.Visibility = ((!_online) && usbUpgradeSupport) ? Visibility.Visible : Visibility.Hidden;
                    _menuFWRescue.Height = ((!_online) && usbUpgradeSupport) ? Double.NaN : 0;
                    _menuFWRescue.IsEnabled = (_online || (!usbUpgradeSupport)) ? false : true;
                }

                if (_menuMuteOn != null)
                {
                    // Mute on needs an unlocked, ready device that supports mute and is not muted.
                    // Mute off needs the same conditions but a muted device. At most one of the
                    // two is enabled at a time.
                    _menuMuteOn.IsEnabled = (locked || (!enabled) || (!_device.IsSupportMute()) || _device.IsMute()) ? false : true;
                }

                if (_menuMuteOff != null)
                {
                    _menuMuteOff.IsEnabled = (locked || (!enabled) || (!_device.IsSupportMute()) || (!_device.IsMute())) ? false : true;
                }

                if (_menuFlashOn != null)
                {
                    // The flash items test _online instead of enabled, so flash can be switched on
                    // an online device that is not ready yet. As with mute, at most one flash item
                    // is enabled.
                    _menuFlashOn.IsEnabled = (locked || (!_online) || (!_device.IsSupportFlash()) || _device.IsFlashing()) ? false : true;
                }

                if (_menuFlashOff != null)
                {
                    _menuFlashOff.IsEnabled = (locked || (!_online) || (!_device.IsSupportFlash()) || (!_device.IsFlashing())) ? false : true;
                }

                if (_menuExportSchematic != null)
                {
                    // Export needs an unlocked, ready device that needs a schematic. Only the
                    // no-schematic case changes the item's height and visibility.
                    _menuExportSchematic.IsEnabled = (locked || (!enabled) || (!needSchematic)) ? false : true;

                    if (!needSchematic)
                    {
                        _menuExportSchematic.Height = 0;
                        _menuExportSchematic.Visibility = Visibility.Hidden;
                    }
                }

                // The test items also need _qcDone, so they disappear while a QC run is in
                // progress, and they appear only in development mode.
                if(_menuDeviceTestSchematic != null)
                {
                    _menuDeviceTestSchematic.IsEnabled = (!locked && enabled && needSchematic && _qcDone && EvlerioSystemSettings._developmentMode) ? true : false;                        
                    _menuDeviceTestSchematic.Height = (!locked && enabled && needSchematic && _qcDone && EvlerioSystemSettings._developmentMode) ? Double.NaN : 0;
                    _menuDeviceTestSchematic.Visibility = (!locked && enabled && needSchematic && _qcDone && EvlerioSystemSettings._developmentMode) ? Visibility.Visible : Visibility.Hidden;
                }

                if (_menuDeviceTestSchematicRandom != null)
                {
                    _menuDeviceTestSchematicRandom.IsEnabled = (!locked && enabled && needSchematic && _qcDone && EvlerioSystemSettings._developmentMode) ? true : false;                        
                    _menuDeviceTestSchematicRandom.Height = (!locked && enabled && needSchematic && _qcDone && EvlerioSystemSettings._developmentMode) ? Double.NaN : 0;
                    _menuDeviceTestSchematicRandom.Visibility = (!locked && enabled && needSchematic && _qcDone && EvlerioSystemSettings._developmentMode) ? Visibility.Visible : Visibility.Hidden;
                }

                if (_menuDeviceSyncClock != null)
                {
                    // Clock sync needs an unlocked, ready device that reports a clock check.
                    // Visibility, height and enabled all use the same condition.
                    _menuDeviceSyncClock.IsEnabled = (!locked && enabled && _device.NeedCheckClock()) ? true : false;
                    _menuDeviceSyncClock.Height = (!locked && enabled && _device.NeedCheckClock()) ? Double.NaN : 0;
                    _menuDeviceSyncClock.Visibility = (!locked && enabled && _device.NeedCheckClock()) ? Visibility.Visible : Visibility.Hidden;
                }

                // This overrides the IsEnabled value set earlier and also requires the
                // "NeutrinoTool" application. The item collapses when it is not available.
                if (_menuDeviceDiagnostic != null)
                {
                    _menuDeviceDiagnostic.IsEnabled = (locked || (!_device.NeedCheckSchematic()) || EvlerioSystemSettings._application_name != "NeutrinoTool") ? false : true;
                    _menuDeviceDiagnostic.Height = (!locked && _device.NeedCheckSchematic() && EvlerioSystemSettings._application_name == "NeutrinoTool") ? Double.NaN : 0;
                    _menuDeviceDiagnostic.Visibility = (!locked && _device.NeedCheckSchematic() && EvlerioSystemSettings._application_name == "NeutrinoTool") ? Visibility.Visible : Visibility.Hidden;
                }

                if (_menuClearAllUserData != null)
                {
                    // Clear-all-user-data is visible whenever the device supports it. It is
                    // enabled only when the device is also unlocked and online.
                    _menuClearAllUserData.IsEnabled = (locked || (!_online) || (!_device.IsSupportClearAllUserData())) ? false : true;
                    _menuClearAllUserData.Height = (_device.IsSupportClearAllUserData()) ? Double.NaN : 0;
                    _menuClearAllUserData.Visibility = (_device.IsSupportClearAllUserData()) ? Visibility.Visible : Visibility.Hidden;
                }

                if (_menuRemoteReset != null)
                {
                    // Remote reset keeps its place in the menu and is only disabled when
                    // unsupported, locked or offline.
                    _menuRemoteReset.IsEnabled = (locked || (!_online) || (!_device.IsSupportRemoteReset())) ? false : true;
                }

                // A device can be removed from the list only while it is offline.
                if (_menuRemoveDevice != null)
                {
                    _menuRemoveDevice.IsEnabled = (!_online) ? true : false;
                }

                if((_deviceLocked != null) && (_deviceUnlocked != null))
                {
                    // Neither lock icon shows for a device without a password. With a password,
                    // exactly one of them shows, depending on locked.
                    _deviceLocked.Visibility = _device.IsDeviceHasPassword() && locked ? Visibility.Visible : Visibility.Hidden;
                    _deviceUnlocked.Visibility = _device.IsDeviceHasPassword() && (!locked) ? Visibility.Visible : Visibility.Hidden;
                }

                // The start button shows only for devices that need a schematic and are not
                // locked.
                if((_deviceStartControl != null))
                {
                    _deviceStartControl.Visibility = needSchematic && (!_device.IsDeviceLocked()) ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Places the tile on the canvas with Canvas.SetTop and Canvas.SetLeft. The position is
        /// also kept in _device_X and _device_Y.
        /// </summary>
        public override void SetPosition(int x, int y)
        {
            // Canvas.SetTop and Canvas.SetLeft are attached properties. They take effect only
            // while the tile is a child of a Canvas.
            _device_X = x;
            _device_Y = y;

            Canvas.SetTop(this, _device_Y);
            Canvas.SetLeft(this, _device_X);
        }
   
        /// <summary>
        /// Starts a burn-in QC run of the given schematic. The device must exist, be online and be
        /// unlocked, and the schematic must not be null. The call blocks the calling thread until
        /// the device is ready.
        /// </summary>
        public void PerformSchematicBurnInHandler(SchematicContainer schematic)
        {
            // A failed precondition returns without any message, so the caller cannot tell a
            // skipped run from a started one.
            if (_device == null || _device.IsDeviceLocked() || _device.IsOnline() == false || schematic == null)
            {
                return;
            }
            // _qcSchematic is set before the readiness wait. IsQCInProgress therefore reports true
            // from this point on, including while the loop below is waiting.
            _qcSchematic = schematic;
            // _qcError is reset so that an offline error from an earlier run does not stop the
            // progress updates of this run.
            _qcError = false;

            EvlerioQCEventArgs args = new EvlerioQCEventArgs();

            if (_qcInfo != null)
            {
                args._done = false;
                args._message = "Starting...";
                // Because _qcSchematic was set just above, uiThread_QCProgressHandler does not
                // skip this first message. On the UI thread, Dispatcher.Invoke runs the handler
                // inline.
                xThread_QCProgressHandler(null, args);
            }

            // Wait until device no longer busy
            while(!_device.IsReady())
            {
                // The loop has no upper bound. It ends only when IsReady returns true.
                System.Threading.Thread.Sleep(1000);
            }

            string error = null;
            // Flash and mute must both succeed before the test starts. If flash succeeds and mute
            // fails, the flash is not undone here.
            if (!_device.StartDeviceSetFlashStatus(1, ref error)
             || !_device.StartDeviceSetMuteStatus(1, ref error))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox("Cannot Flash or Mute Device to start Test\n" + error);

                // reset QC
                args._done = false;
                args._message = "";
                xThread_QCProgressHandler(null, args);
                return;
            }

            // Listens for status changes so the run is stopped and marked as an error if the
            // device goes offline.
            _device.DeviceStatusUpdate += new StatusChangedEventHandler(netTrhead_QCDeviceStatusChangeHandler);

            // Progress events from the container go through the same cross-thread handler as the
            // manual messages above.
            _qcSchematic.QCProgress += new EvlerioQCEventHandler(xThread_QCProgressHandler);
            // Both flags are true here. The single-pass menu test passes false for both, and the
            // random-loop menu test passes true and false.
            if (!_qcSchematic.StartQCTestSchematic(_device, true, true, ref error))
            {
                string errorstring = string.Format("NetworkDialogDeviceUI->PerformSchematicRandomHandler: Error testing schematic\n                error : {0} ", error);

                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, errorstring);
                EvlerioWindowsUtility.ShowErrorMessageBox(errorstring);
                // Clearing _qcSchematic makes IsQCInProgress return false after a failed start.
                _qcSchematic = null;
            }
        }

        /// <summary>
        /// True from the moment a QC schematic is set until an error or a failed start clears it.
        /// </summary>
        public bool IsQCInProgress()
        {
            return !(_qcSchematic == null);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads a firmware file into _firmwareData and, when needValidate is set, checks its
        /// trailing ID bytes against the device. Returns false after showing a message on any
        /// failure or if the file dialog is cancelled. checkOnline is false only for the rescue
        /// path, which targets an offline unit.
        /// </summary>
        private bool loadValidateFirmwareFile(EvlerioDevice device, byte fwType, bool checkOnline, bool needValidate, bool boundaryAlign)
        {
            string errorMessage;
            string filePath;
            string systemId = null;
            string analogId = null;
            string frontPanelId = null;
            String firmwareTypeNN;
            byte[] buffer;
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

            // The rescue path passes checkOnline false, but a null device still fails here,
            // because only the online test is skipped.
            if ((device == null) || (checkOnline && (!device.IsOnline())))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_NULL_DEVICE));
                return false;
            }


            // Validated images use .img. Unvalidated uploads use .zip.
            if (needValidate)
            {
                openFileDialog.DefaultExt = "img";
                openFileDialog.InitialDirectory = EvlerioSystemSettings._user_data_directory;
                openFileDialog.Filter = "Firmware File (.img)|*.img";
            }
            else
            {
                openFileDialog.DefaultExt = "zip";
                openFileDialog.InitialDirectory = EvlerioSystemSettings._user_data_directory;
                openFileDialog.Filter = "Firmware File (.zip)|*.zip";
            }
            
            // ShowDialog returns a nullable bool. Cancelling or closing the dialog gives false,
            // and the method returns false without a message.
            if (openFileDialog.ShowDialog().Value)
            {
                filePath = openFileDialog.FileName;
            }
            else
            {
                return false;
            }

            // The chosen file is checked again, which also covers a file removed between the
            // dialog and the open.
            if (!File.Exists(filePath))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_FILE_NOT_FOUND), filePath));
                return false;
            }

            try
            {
                // The file is opened read-only. Any open or read failure is caught by the outer
                // catch below.
                FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read);
                // Convert.ToInt32 throws for files longer than Int32.MaxValue. The outer catch
                // reports that as a file error.
                _firmwareSize = Convert.ToInt32(fs.Length);

                if (boundaryAlign)
                {
                    // A size already on a 512-byte boundary, such as 1024, is kept as it is.
                    // Either way the buffer is never smaller than the file.
                    if ((_firmwareSize % 512) == 0)
                    {
                        _firmwareBufferSize = _firmwareSize;
                    }
                    else
                    {
                        // Rounds the buffer size up to the next multiple of 512. For example, a
                        // size of 1000 gives ((1000 / 512) + 1) * 512 = 1024.
                        _firmwareBufferSize = ((_firmwareSize / 512) + 1) * 512;
                    }
                }
                else
                {
                    _firmwareBufferSize = _firmwareSize;
                }

                // Rejects empty files, so the tail checks below always have at least one byte to
                // index.
                if ((_firmwareSize <= 0) || (_firmwareBufferSize <= 0) || (_firmwareBufferSize < _firmwareSize))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_INVALID_FILE_SIZE));
                    return false;
                }

                // Bytes beyond _firmwareSize stay zero, which pads the buffer to the aligned size.
                // The tail checks index from _firmwareSize, so they read the file's own last bytes
                // and not the padding.
                _firmwareData = new byte[_firmwareBufferSize];

                fs.Read(_firmwareData, 0, _firmwareSize);
                fs.Close();

                if (needValidate)
                {
                    // These ID strings only fill the error messages. The boot ID is written as
                    // four lowercase hex digits, so 0x1a2b becomes "1a2b".
                    systemId = String.Format("{0:x4}", device.GetDeviceBootID());
                    buffer = device.GetDeviceAnalogInfo();

                    if (buffer != null)
                    {
                        // Only byte 0 of the analog and front-panel info is used. A null info
                        // buffer leaves the message string null.
                        analogId = String.Format("{0:x2}", buffer[0]);
                    }

                    buffer = device.GetDeviceFrontPanelInfo();

                    if (buffer != null)
                    {
                        frontPanelId = String.Format("{0:x2}", buffer[0]);
                    }

                    // fwType 2 formats to "02". The comparison below checks each character against
                    // one trailing byte of the file.
                    firmwareTypeNN = String.Format("{0:x2}", fwType);

                    // The last two bytes of the file must be the ASCII hex digits of fwType. For
                    // example, fwType 1 needs '0' then '1' at the end.
                    if ((firmwareTypeNN.Length != 2) || (firmwareTypeNN[0] != _firmwareData[_firmwareSize - 2])
                     || (firmwareTypeNN[1] != _firmwareData[_firmwareSize - 1]))
                    {
                        EvlerioWindowsUtility.ShowErrorMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE7_BYTE8), 
                            _firmwareData[_firmwareSize - 2], _firmwareData[_firmwareSize - 1]));
                        return false;
                    }

                    // The type is recorded only after the trailer check passes.
                    _firmwareType = fwType;

                    // The switch has no default case, so any fwType other than 0, 1 or 2 passes
                    // once the trailer check succeeds.
                    switch (fwType)
                    {
                        case 0: // System
                            try
                            {
                                // Bytes size-6 to size-3 hold the boot ID as four ASCII hex
                                // characters. For example, "1A2B" is parsed to 0x1A2B and compared
                                // with GetDeviceBootID.
                                char[] bootid = new char[4] 
                                {
                                    (char)_firmwareData[_firmwareSize - 6],
                                    (char)_firmwareData[_firmwareSize - 5],
                                    (char)_firmwareData[_firmwareSize - 4],
                                    (char)_firmwareData[_firmwareSize - 3]
                                };

                                string fwBootID = new string(bootid);

                                // Convert.ToUInt16 with base 16 throws on non-hex characters. The
                                // catch below reports that as the same mismatch message.
                                if (device.GetDeviceBootID() != Convert.ToUInt16(fwBootID, 16))
                                {
                                    // The message shows the four raw trailer bytes as numbers,
                                    // followed by the device's boot ID string.
                                    errorMessage = String.Format(
                                       EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                       _firmwareData[_firmwareSize - 6], _firmwareData[_firmwareSize - 5],
                                       _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3],
                                       systemId);
                                    EvlerioWindowsUtility.ShowErrorMessageBox(errorMessage);
                                    return false;
                                }
                            }
                            catch (Exception)
                            {
                                errorMessage = String.Format(
                                       EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                       _firmwareData[_firmwareSize - 6], _firmwareData[_firmwareSize - 5],
                                       _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3],
                                       systemId);
                                EvlerioWindowsUtility.ShowErrorMessageBox(errorMessage);
                                return false;
                            }
                            break;
                        case 1: // Analog
                            try
                            {
                                // The analog ID is two ASCII hex characters at size-4 and size-3,
                                // compared with byte 0 of the device's analog info. If that info
                                // is null, the exception is caught and reported as a mismatch.
                                char[] analogid = new char[2] 
                                {
                                    (char)_firmwareData[_firmwareSize - 4],
                                    (char)_firmwareData[_firmwareSize - 3]
                                };

                                string fwAnalogID = new string(analogid);

                                // This compares against _device, not the device parameter. Every
                                // caller in this class passes _device, so both are the same
                                // object.
                                if (_device.GetDeviceAnalogInfo()[0] != Convert.ToByte(fwAnalogID, 16))
                                {
                                    errorMessage = String.Format(
                                       EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                       ' ', ' ', _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3], analogId);
                                    EvlerioWindowsUtility.ShowErrorMessageBox(errorMessage);
                                    return false;
                                }
                            }
                            catch (Exception)
                            {
                                errorMessage = String.Format(
                                       EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                       ' ', ' ', _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3], analogId);
                                EvlerioWindowsUtility.ShowErrorMessageBox(errorMessage);
                                return false;
                            }
                            break;
                        case 2: // FrontPanel
                            try
                            {
                                // The front-panel ID uses the same two-character layout, compared
                                // with byte 0 of the front-panel info.
                                char[] frontPanelid = new char[2] 
                                {
                                    (char)_firmwareData[_firmwareSize - 4],
                                    (char)_firmwareData[_firmwareSize - 3]
                                };

                                string fwFrontPanelID = new string(frontPanelid);

                                if (_device.GetDeviceFrontPanelInfo()[0] != Convert.ToByte(fwFrontPanelID, 16))
                                {
                                    errorMessage = String.Format(
                                       EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                       ' ', ' ', _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3], frontPanelId);
                                    EvlerioWindowsUtility.ShowErrorMessageBox(errorMessage);
                                    return false;
                                }
                            }
                            catch (Exception)
                            {
                                errorMessage = String.Format(
                                       EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_MISMATCH_BYTE3_BYTE6),
                                       ' ', ' ', _firmwareData[_firmwareSize - 4], _firmwareData[_firmwareSize - 3], frontPanelId);
                                EvlerioWindowsUtility.ShowErrorMessageBox(errorMessage);
                                return false;
                            }
                            break;
                    }
                }
            }
            catch(Exception e)
            {
                // An exception from reading or validating ends here. That includes an overflowing
                // length and a file too short for the tail indexes, which throws an index error.
                // The user sees a generic file error, and the exception message is logged.
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_FILE_ERROR));
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkDialogDeviceUI->loadValidateFirmwareFile: Exception {0}", e.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads a zip file unchanged, with no size alignment or ID check. The device must be
        /// online.
        /// </summary>
        private bool loadAndroidFirmwareFile(EvlerioDevice device)
        {
            string filePath;
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

            if ((device == null) || (!device.IsOnline()))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_NULL_DEVICE));
                return false;
            }

            openFileDialog.DefaultExt = "zip";
            openFileDialog.InitialDirectory = EvlerioSystemSettings._user_data_directory;
            openFileDialog.Filter = "Firmware File (.zip)|*.zip";

            if (openFileDialog.ShowDialog().Value)
            {
                filePath = openFileDialog.FileName;
            }
            else
            {
                return false;
            }

            if (!File.Exists(filePath))
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_FILE_NOT_FOUND), filePath));
                return false;
            }

            try
            {
                FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read);
                // An empty file is accepted here and gives a size of 0. Unlike the validating
                // loader, this one has no size check.
                _firmwareSize = Convert.ToInt32(fs.Length);

                // Only _firmwareData and _firmwareSize are set. _firmwareBufferSize keeps whatever
                // value an earlier validated load left.
                _firmwareData = new byte[_firmwareSize];

                fs.Read(_firmwareData, 0, _firmwareSize);
                fs.Close();
            }
            catch (Exception e)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_MESSAGE_FILE_ERROR));
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkNeutrinoDeviceUI->loadAndroidFirmwareFile: Exception {0}", e.Message));
                return false;
            }

            return true;
        }

        #endregion



        #region Accessor Methods

        /// <summary>
        /// Becomes true when the user confirms removal in deviceRemoveHandler. No code in this
        /// class sets it back to false.
        /// </summary>
        public bool isRemoved()
        {
            return _removed;
        }
        /// <summary>
        /// Returns 0 when no device is attached.
        /// </summary>
        public UInt64 GetDeviceID()
        {
            if (_device != null)
            {
                return _device.GetDeviceID();
            }
            return 0;
        }
        
        #endregion

        #region Private EventHandler

        /// <summary>
        /// Exports the stored schematic, filled with the device's current values, to an .sxml file
        /// the user chooses. The device must be online and the stored schematic file must exist.
        /// </summary>
        private void deviceExportSchematicHandler(object sender, RoutedEventArgs e)
        {
            SchematicContainer newschematicContainer;
            string xmlFile;
            string exportFile;

            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

            if (_device == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,"NetworkDialogDeviceUI->deviceExportSchematicHandler: Device is Null cannot proceed");
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_EXPORT_SCHEMATIC_MESSAGE_NULL_DEVICE));
                return;
            }

            if (!_device.IsOnline())
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DIAGRAMVIEWER_MESSAGE_DEVICE_OFFLINE));
                return;
            }

            // Show save file dialog box
            xmlFile = EvlerioSystemSettings._user_system_directory + _device.GetDeviceID() + "Schematic.xml";
            hideComponentPopupMenu();

            saveFileDialog.DefaultExt = ".sxml";
            saveFileDialog.InitialDirectory = EvlerioSystemSettings._user_data_directory;
            saveFileDialog.Filter = "Device Design File (.sxml)|*.sxml";

            if (saveFileDialog.ShowDialog().Value)
            {
                exportFile = saveFileDialog.FileName;
            }
            else
            {
                exportFile = null;
            }
                
            // A cancelled or empty selection returns without any message.
            if ((exportFile == null) || (exportFile == ""))
            {
                return;
            }

            // Save file
            if (File.Exists(xmlFile))
            {
                newschematicContainer = (SchematicContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);
                newschematicContainer.LoadSchematicXML(xmlFile);
                newschematicContainer.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);
                // Attaching the device and pulling its current proxy values means the exported
                // file reflects the device's live settings.
                newschematicContainer.SetDeviceDefinition(((EvlerioDevice)_device).GetDeviceDefinition());
                newschematicContainer.AttachOfflineDevice(_device);
                newschematicContainer.UpdateCurrentValueFromProxy();

                // The second argument to SaveSchematicXML is true. A false return is logged and
                // shown, and a successful save shows nothing.
                if (!newschematicContainer.SaveSchematicXML(exportFile, true))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkNeutrinoDeviceUI->deviceExportSchematicHandler: Error in saving schematic file");
                    EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_EXPORT_SCHEMATIC_MESSAGE_SAVE_FAILED));
                    return;
                }
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkDialogDeviceUI->deviceExportSchematicHandler: Cannot export schematic file");
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_EXPORT_SCHEMATIC_MESSAGE_SAVE_FAILED));
            }
        }

        /// <summary>
        /// The dialog is static and shared. It is created on first use and reloaded with this
        /// tile's device each time it opens.
        /// </summary>
        private void devicePropertyHandler(object sender, RoutedEventArgs e)
        {
            if (_deviceDetailUI == null)
            {
                _deviceDetailUI = new NetworkDeviceDetail();                
            }
            // LoadDeviceDetail runs on every open, so the shared dialog always shows the device of
            // the tile that opened it last. ShowDialog is modal, so the popup is hidden only after
            // the dialog closes.
            _deviceDetailUI.LoadDeviceDetail(_device);
            _deviceDetailUI.ShowDialog();

            hideComponentPopupMenu();
        }

        /// <summary>
        /// Works like devicePropertyHandler but uses the shared diagnostic dialog. RefreshObject
        /// enables its menu item only in the NeutrinoTool application.
        /// </summary>
        private void deviceDiagnosticHandler(object sender, RoutedEventArgs e)
        {
            if (_diagnosticDialog == null)
            {
                _diagnosticDialog = new DeviceDiagnostic();
            }
            _diagnosticDialog.LoadDeviceDetail(_device);
            _diagnosticDialog.ShowDialog();

            hideComponentPopupMenu();
        }

        private void deviceLoginHandler(object sender, RoutedEventArgs e)
        {
            string password = null;

            // Login is ignored unless the device is currently locked.
            if (_device == null || _device.IsDeviceLocked() == false)
            {
                hideComponentPopupMenu();
                return;
            }

            password = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_LOGIN), 
                                                         EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_ENTER_PASSWORD_TO_LOGIN), 
                                                         null);

            if (password != null && password != "")
            {
                // Input is upper-cased before the comparison. An empty or cancelled entry falls
                // through to the invalid-password warning.
                password = password.ToUpper();
            }

            // The upper-cased input must equal GetPassword0 exactly. For example, "abc" is
            // compared as "ABC".
            if (password != null && password != "" && password == _device.GetPassword0())
            {
                // Authentication is persisted with UpdateXML, then the tile is refreshed to update
                // the lock icons and menu items.
                _device.SetDeviceAuthentication(password);
                EvlerioDeviceManager.UpdateXML();

                RefreshObject();
            }
            else
            {
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_AUTHENTICATION_MESSAGE_INVALID_PASSWORD));
            }

            hideComponentPopupMenu();
        }

        private void deviceLogoutHandler(object sender, RoutedEventArgs e)
        {
            // Logout is ignored while the device is locked or absent. In both cases the popup is
            // simply hidden.
            if (_device == null || _device.IsDeviceLocked())
            {
                hideComponentPopupMenu();
                return;
            }

            // An empty string clears the authentication, which is this tile's logout. The change
            // is then persisted.
            _device.SetDeviceAuthentication("");
            EvlerioDeviceManager.UpdateXML();

            RefreshObject();
            hideComponentPopupMenu();
        }

        /// <summary>
        /// Single QC pass using the stored schematic. The device is muted first, because the test
        /// can produce audio. If the schematic file is missing, nothing happens after the
        /// confirmation.
        /// </summary>
        private void testSchematicHandler(object sender, RoutedEventArgs e)
        {
            string schematicPath;
            string error = null;
            string errorstring;
            EvlerioQCEventArgs args = new EvlerioQCEventArgs();

            if (_device == null || _device.IsDeviceLocked() || _device.IsOnline() == false)
            {
                hideComponentPopupMenu();
                return;
            }

            // The popup is hidden before the confirmation box appears, so the menu does not stay
            // open behind it.
            hideComponentPopupMenu();

            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox("Will Perform DSP QC Testing.\n\n" +
                "WARNING!!!\n\n" +
                "This test may generate unexpected audio. Please turn all speaker OFF!\n\n" +
                "Do you want to proceed"))
                return;

            schematicPath = EvlerioSystemSettings._user_system_directory + _device.GetDeviceID() + "Schematic.xml";

            if (File.Exists(schematicPath))
            {
                args._done = false;
                args._message = "Starting...";
                // _qcSchematic is assigned only further down, so unless an earlier run left it
                // set, uiThread_QCProgressHandler returns before showing this message.
                xThread_QCProgressHandler(null, args);

                // Only mute is set here. Unlike the burn-in run, flash is not turned on before the
                // test.
                if (!_device.StartDeviceSetMuteStatus(1, ref error))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox("Cannot Mute Device to start Test\n" + error);

                    // reset QC
                    args._done = false;
                    args._message = "";
                    xThread_QCProgressHandler(null, args);
                    return;
                }

                // A new container replaces any earlier QC schematic held in _qcSchematic.
                _qcSchematic = (SchematicContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);

                _qcSchematic.LoadSchematicXML(schematicPath);
                _qcSchematic.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);

                _qcSchematic.QCProgress += new EvlerioQCEventHandler(xThread_QCProgressHandler);
                // When the start fails, the error is logged and shown, and the mute set above
                // stays on.
                if (!_qcSchematic.StartQCTestSchematic(_device, false, false, ref error))
                {
                    errorstring = string.Format("NetworkNeutrinoDeviceUI->testSchematicHandler: Error testing schematic\n                error : {0} ", error);

                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, errorstring);
                    EvlerioWindowsUtility.ShowErrorMessageBox(errorstring);
                }
            }
        }
        
        /// <summary>
        /// Same as testSchematicHandler, but passes true as the second start argument, which the
        /// confirmation text describes as a random loop that runs forever.
        /// </summary>
        private void testSchematicRandomHandler(object sender, RoutedEventArgs e)
        {
            string schematicPath;
            string error = null;
            string errorstring;
            EvlerioQCEventArgs args = new EvlerioQCEventArgs();

            if (_device == null || _device.IsDeviceLocked() || _device.IsOnline() == false)
            {
                hideComponentPopupMenu();
                return;
            }

            hideComponentPopupMenu();

            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox("Will Perform DSP Random QC LOOP FOREVER Testing.\n\n" +
                "WARNING!!!\n\n" +
                "This test may generate unexpected audio. Please turn all speaker OFF!\n\n" + 
                "Do you want to proceed"))
                return;

            schematicPath = EvlerioSystemSettings._user_system_directory + _device.GetDeviceID() + "Schematic.xml";

            if (File.Exists(schematicPath))
            {
                // The progress message here is gated on _qcInfo, unlike testSchematicHandler.
                if (_qcInfo != null)
                {
                    args._done = false;
                    args._message = "Starting...";
                    xThread_QCProgressHandler(null, args);
                }

                if (!_device.StartDeviceSetMuteStatus(1, ref error))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox("Cannot Mute Device to start Test\n" + error);

                    // reset QC
                    args._done = false;
                    args._message = "";
                    xThread_QCProgressHandler(null, args);
                    return;
                }

                _qcSchematic = (SchematicContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);

                _qcSchematic.LoadSchematicXML(schematicPath);
                _qcSchematic.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);

                _qcSchematic.QCProgress += new EvlerioQCEventHandler(xThread_QCProgressHandler);
                // Here the second flag is true and the third is false. This differs from both the
                // single-pass test and the burn-in run.
                if (!_qcSchematic.StartQCTestSchematic(_device, true, false, ref error))
                {
                    errorstring = string.Format("NetworkNeutrinoDeviceUI->testSchematicRandomHandler: Error testing schematic\n                error : {0} ", error);

                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, errorstring);
                    EvlerioWindowsUtility.ShowErrorMessageBox(errorstring);
                }
            }
        }

        private void syncClockHandler(object sender, RoutedEventArgs e)
        {
            if (_device == null || _device.IsDeviceLocked() || _device.IsOnline() == false)
            {
                hideComponentPopupMenu();
                return;
            }

            hideComponentPopupMenu();

            // The confirmation text includes the current date and time from EvlerioUtility. The
            // result of StartDeviceSyncRTC is not used.
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(
                String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_RTCCONFIG_MESSAGE_CONFIRM_SYNC), EvlerioUtility.GetCurrentDateTime())))
            {
                return;
            }

            _device.StartDeviceSyncRTC();
        }

        /// <summary>
        /// Unlike the flash and mute handlers, this one and deviceResetHandler do not check _device
        /// for null.
        /// </summary>
        private void deviceClearAllUserDataHandler(object sender, RoutedEventArgs e)
        {
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_CLEAR_ALL_USER_DATA_MESSAGE_CONFIRM)))
            {
                return;
            }

            // The popup is hidden only after a confirmed request. Cancelling returns with the
            // popup still open.
            _device.StartDeviceClearAllUserData();
            hideComponentPopupMenu();
        }

        private void deviceResetHandler(object sender, RoutedEventArgs e)
        {
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_REMOTE_RESET_MESSAGE_CONFIRM)))
            {
                return;
            }

            // As with clear-all-user-data, the popup stays open when the user cancels.
            _device.ResetDevice();
            hideComponentPopupMenu();
        }

        /// <summary>
        /// The device is marked removed in the XML and persisted before listeners are told the tile
        /// was deleted.
        /// </summary>
        private void deviceRemoveHandler(object sender, RoutedEventArgs e)
        {
            hideComponentPopupMenu();

            if (_device != null)
            {
                string message = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_DELETE_MESSAGE_CONFIRM), _device.GetDeviceName());
                if(EvlerioWindowsUtility.ShowOKCancelMessageBox(message))
                {
                    // PENDING_DELETE is written through the manager's XML update. This method does
                    // not take the tile off the canvas.
                    _device.SetXMLStatus(DeviceXMLStatus.PENDING_DELETE);
                    EvlerioDeviceManager.UpdateXML();
                    _removed = true;
                    invokeObjectDeletedCallback();
                }
            }
        }
        
        private void deviceMuteOnHandler(object sender, RoutedEventArgs e)
        {
            if (_device != null)
            {
                string message = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_MUTE_ON_MESSAGE_CONFIRM), _device.GetDeviceName());
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(message))
                {
                    // message is reused as the ref error argument. Anything the device writes into
                    // it is not shown.
                    _device.StartDeviceSetMuteStatus(1, ref message);
                }
            }
            hideComponentPopupMenu();
        }

        private void deviceMuteOffHandler(object sender, RoutedEventArgs e)
        {
            if (_device != null)
            {
                string message = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_MUTE_OFF_MESSAGE_CONFIRM), _device.GetDeviceName());
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(message))
                {
                    // 0 turns mute off. As with mute on, the boolean result and the error text are
                    // not used.
                    _device.StartDeviceSetMuteStatus(0, ref message);
                }
            }
            hideComponentPopupMenu();
        }

        private void deviceFlashOnHandler(object sender, RoutedEventArgs e)
        {
            if (_device != null)
            {
                string message = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FLASH_ON_MESSAGE_CONFIRM), _device.GetDeviceName());
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(message))
                {
                    // 1 turns flash on. The result is not used here.
                    _device.StartDeviceSetFlashStatus(1, ref message);
                }
            }
            hideComponentPopupMenu();
        }

        private void deviceFlashOffHandler(object sender, RoutedEventArgs e)
        {
            if (_device != null)
            {
                string message = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FLASH_OFF_MESSAGE_CONFIRM), _device.GetDeviceName());
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(message))
                {
                    // 0 turns flash off, the same value the QC handler uses after a run.
                    _device.StartDeviceSetFlashStatus(0, ref message);
                }
            }
            hideComponentPopupMenu();
        }
		
        /// <summary>
        /// The upload path is chosen by the firmware type the device reports. "Android_zip" and
        /// "Neutrino_zip" are loaded without ID checks. "Neutrino_img" is validated and padded to
        /// 512-byte blocks. Any other type is only logged.
        /// </summary>
        private void fwDigitalUpgradeHandler(object sender, RoutedEventArgs e)
        {
            string message = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEIVCE_FIRMWARE_UPGRADE_DIGITAL_MESSAGE_CONFIRM);
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(message))
            {
                return;
            }

            // The firmware type the device reports selects both the file loader and the upload
            // call.
            if (_device.GetSupportFWType() == "Android_zip")
            {
                message = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEIVCE_FIRMWARE_UPGRADE_REMINDER_APPLICATION_VERSION);
                EvlerioWindowsUtility.ShowInfoMessageBox(message);

                // load android application zip file
                if (!loadAndroidFirmwareFile(_device))
                {
                    return;
                }
                
                message = null;
                // The Android path uploads under the fixed name AndroidApp.zip, with the file size
                // cast to uint.
                _device.StartDeviceNeuPanelTouchFirmwareLoad("AndroidApp.zip", _firmwareData, (uint)_firmwareSize, ref message);
            }
            else if (_device.GetSupportFWType() == "Neutrino_zip")
            {
                // The zip path reads the file without trailer checks or alignment, because
                // needValidate and boundaryAlign are both false. It still requires an online
                // device.
                if (!loadValidateFirmwareFile(_device, 0, true, false, false))
                {
                    return;
                }

                message = null;
                // The 0 passed here matches the fwType 0 used when loading.
                _device.StartDeviceZipFirmwareUpload(_firmwareData, 0, ref message);
            }
            else if (_device.GetSupportFWType() == "Neutrino_img")
            {
                if (!loadValidateFirmwareFile(_device, 0, true, true, true))
                {
                    return;
                }

                message = null;
                _device.StartDeviceFirmwareUpload(_firmwareData, 0, ref message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("NetworkDialogDeviceUI->fwDigitalUpgradeHandler: Invalid firmware type \"{0}\"", _device.GetSupportFWType()));
            }
        }

        private void fwRescueHandler(object sender, RoutedEventArgs e)
        {
            string message = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_UPGRADE_USB_RESCUE_MESSAGE_CONIFRM);
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(message))
            {
                return;
            }

            // checkOnline is false because rescue is offered only while the device is offline.
            if (!loadValidateFirmwareFile(_device, 0, false, true, true))
            {
                return;
            }

            // The user picks a COM port from a selection dialog. The rescue upload then sends the
            // padded buffer together with the real file size, not the buffer size.
            string[] ports = EvlerioUtility.GetComPortList();
            UserSelection portSelection = new UserSelection(ports, EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_SELECTION_MESSAGE_SELECT_COM_PORT));
            portSelection.ShowDialog();

            string comPort = portSelection.GetSelection();

            // "<-->" is treated the same as no selection.
            if (comPort == null || comPort == "" || comPort == "<-->")
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_FIRMWARE_UPGRADE_USB_RESCUE_MESSAGE_INVALID_PORT));
                return;
            }

            // begin upload
            message = null;
            _device.StartDeviceUSBFirmwareUpload(_firmwareData, _firmwareSize, comPort, ref message);
        }

        private void fwAnalogUpgradeHandler(object sender, RoutedEventArgs e)
        {
            string message = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEIVCE_FIRMWARE_UPGRADE_ANALOG_MESSAGE_CONFIRM);
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(message))
            {
                return;
            }

            // fwType 1 selects the analog trailer check, and the same 1 is passed to the upload as
            // its target.
            if (!loadValidateFirmwareFile(_device, 1, true, true, true))
            {
                return;
            }

            message = null;
            _device.StartDeviceFirmwareUpload(_firmwareData, 1, ref message);
        }

        private void fwFrontPanelUpgradeHandler(object sender, RoutedEventArgs e)
        {
            string message = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEIVCE_FIRMWARE_UPGRADE_FRONTPANEL_MESSAGE_CONFIRM);
            if (!EvlerioWindowsUtility.ShowOKCancelMessageBox(message))
            {
                return;
            }

            // fwType 2 selects the front-panel check and the front-panel upload target.
            if (!loadValidateFirmwareFile(_device, 2, true, true, true))
            {
                return;
            }

            message = null;
            _device.StartDeviceFirmwareUpload(_firmwareData, 2, ref message);
        }

        private void DevicePropertyChangedHandler(object sender, EvlerioDevicePropertyChangedEventArgs e)
        {
            // Refreshes on the calling thread without Dispatcher.Invoke, unlike the other device
            // event handlers.
            _needUIRefresh = true;
            RefreshObject();
        }

        private void schematicPanelObjectSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            // Editor selections are passed straight through to this tile's listeners unchanged.
            invokeObjectSelectedCallback(e);
        }

        /// <summary>
        /// Runs on a network thread. _online is written here, before the UI-thread refresh that
        /// reads it.
        /// </summary>
        private void NetThread_DeviceStatusUpdateHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkNeutrinoDeviceUI->NetThread_DeviceStatusUpdateHandler: Event argument is null. not processed");
                return;
            }

            _online = e._online;

            // Dispatcher.Invoke is synchronous, so the network thread waits until the refresh
            // finishes.
            Dispatcher.Invoke(new UpdateUIObject(UIThread_SetDeviceOnlineStatusHandler));
        }

        private void NetThread_DeviceNetworkModifiedHandler(object sender, EvlerioDevicePropertyChangedEventArgs e)
        {
            // _updateLock is static, so network-modified updates from all tiles are handled one at
            // a time.
            lock (_updateLock)
            {
                Dispatcher.Invoke(new UpdateUIDeviceModified(UIThread_DeviceNetworkModifiedHandler));
            }
        }

        private void NetThread_DeviceUploadProgressHandler(object sender, EvlerioDeviceUploadProgressEventArgs e)
        {
            // The arguments are passed to Dispatcher.Invoke separately, so the UI handler receives
            // plain values rather than the event object.
            Dispatcher.Invoke(new UploadProgressHandler(UIThread_DeviceUploadProgressHandler), 
                                                        e._percentage, e._commandName, e._done);
        }

        /// <summary>
        /// e._online is used here as a ready flag. It enables or disables the tile rather than
        /// changing the online indicator.
        /// </summary>
        private void netThread_DeviceReady(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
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

        /// <summary>
        /// done hides the bar. Otherwise the bar is shown with the reported percent and command
        /// name.
        /// </summary>
        private void UIThread_DeviceUploadProgressHandler(int percent, string command, bool done)
        {
            // The try block keeps a failure in this update from reaching the network thread, which
            // would otherwise get it back through Dispatcher.Invoke.
            try
            {
                if ((_deviceUploadProgress != null) && (_deviceUploadProgressLabel != null))
                {
                    if (!done)
                    {
                        _deviceUploadProgress.Visibility = Visibility.Visible;
                        _deviceUploadProgressLabel.Visibility = Visibility.Visible;
                        // percent is written directly to Value. ProgressBar limits it to its
                        // range, which is 0 to 100 by default.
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
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkDialogDeviceUI->UIThread_DeviceUploadProgressHandler: Unexpected exception: {0}", e.Message));
            }
        }

        /// <summary>
        /// Runs on the UI thread after NetThread_DeviceStatusUpdateHandler has stored the new
        /// online state.
        /// </summary>
        private void UIThread_SetDeviceOnlineStatusHandler()
        {
            try
            {
                _needUIRefresh = true;
                RefreshObject();
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkDialogDeviceUI->UIThread_SetDeviceOnlineStatusHandler: Unexpected exception: {0}", e.Message));
            }
        }

        /// <summary>
        /// Network changes such as a new IP or DHCP flag appear through this full refresh.
        /// </summary>
        private void UIThread_DeviceNetworkModifiedHandler()
        {
            try
            {
                _needUIRefresh = true;
                RefreshObject();
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkDialogDeviceUI->UIThread_DeviceNetworkModifiedHandler: Unexpected exception: {0}", e.Message));
            }
        }

        private void uiThread_DisableDeviceHandler()
        {
            try
            {
                // SetDisableState belongs to the base class. The refresh after it rebuilds menu
                // and indicator state.
                SetDisableState(true);
                _needUIRefresh = true;
                RefreshObject();
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkDialogDeviceUI->uiThread_DisableDeviceHandler: Unexpected exception: {0}", e.Message));
            }
        }

        private void uiThread_EnableDeviceHandler()
        {
            try
            {
                // Mirror of the disable path: the base state is cleared, then the tile is
                // refreshed.
                SetDisableState(false);
                _needUIRefresh = true;
                RefreshObject();
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkDialogDeviceUI->uiThread_EnableDeviceHandler: Unexpected exception: {0}", e.Message));
            }
        }
        /// <summary>
        /// Can be called from any thread. It copies the state into fields, then hands off to the UI
        /// thread.
        /// </summary>
        private void xThread_QCProgressHandler(object sender, EvlerioQCEventArgs e)
        {
            if (e == null) return;
            
            try
            {
                // The message and done flag are passed through fields because the UpdateUIObject
                // callback takes no arguments.
                _qcMessage = e._message;
                _qcDone = e._done;
                Dispatcher.Invoke(new UpdateUIObject(uiThread_QCProgressHandler));
            }
            catch (Exception xcp)
            {
                 EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkDialogDeviceUI->xThread_QCProgressHandler: Unexpected exception: {0}", xcp.Message));
            }
        }

        /// <summary>
        /// Ignores progress once no QC schematic is set, for example after an error.
        /// </summary>
        private void uiThread_QCProgressHandler()
        {
            string error = null;

            if (_qcSchematic == null) return;

            try
            {
                if (_qcInfo != null)
                {
                    // The info box stays visible while a run is in progress or after an error, and
                    // hides only on a clean finish.
                    _qcInfo.Visibility = (_qcDone && (!_qcError)) ? Visibility.Hidden : Visibility.Visible;
                    // Each message is shown below the current local time.
                    _qcInfo.Text = System.DateTime.Now + "\n" + _qcMessage;
                }

                // Unmute waits for confirmation. Flash is always turned off at the end.
                if (_qcDone)
                {
                    // The prompt blocks until the user answers. Choosing Cancel leaves the device
                    // muted.
                    if (EvlerioWindowsUtility.ShowOKCancelMessageBox("Test Finished! Okay to Unmute Device?"))
                    {
                        _device.StartDeviceSetMuteStatus(0, ref error);
                    } 

                    // Flash is switched off after every finished run, including single-pass tests
                    // that never switched it on.
                    _device.StartDeviceSetFlashStatus(0, ref error);
                }

                // An error clears the QC schematic, which stops later progress updates and makes
                // IsQCInProgress false.
                if (_qcError)
                {
                    _qcSchematic = null;
                    // On an error _qcDone is false, so only this flash-off runs and the unmute
                    // prompt is skipped.
                    _device.StartDeviceSetFlashStatus(0, ref error);
                }
            }
            catch (Exception xcp)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkDialogDeviceUI->uiThread_QCProgressHandler: Unexpected exception: {0}", xcp.Message));
            }
        }

        /// <summary>
        /// Only the offline transition matters. It is reported as an error that is not done, so the
        /// unmute prompt is skipped, and the test is then stopped.
        /// </summary>
        private void netTrhead_QCDeviceStatusChangeHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            if (e == null) return;

            try
            {
                if (e._online == false)
                {
                    _qcMessage = "Detected Device OFFLINE";
                    _qcDone = false;
                    _qcError = true;
                    // A local copy is taken because the UI handler sets _qcSchematic to null when
                    // _qcError is set. The copy keeps the reference that StopQCTest needs.
                    SchematicContainer qcSchematic = _qcSchematic;
                    Dispatcher.Invoke(new UpdateUIObject(uiThread_QCProgressHandler));
                    if (qcSchematic != null)
                    {
                        qcSchematic.StopQCTest();
                    }
                }
            }
            catch (Exception xcp)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("NetworkDialogDeviceUI->netTrhead_QCDeviceStatusChangeHandler: Unexpected exception: {0}", xcp.Message));
            }
        }

        #endregion
        

        #region Private variables
        /// <summary>
        /// Static members are shared by every tile instance.
        /// </summary>
        private static object _updateLock = new object();
        /// <summary>
        /// Created on first use by the property and diagnostic handlers, and cleared by Cleanup.
        /// </summary>
        private static NetworkDeviceDetail _deviceDetailUI = null;
        private static DeviceDiagnostic _diagnosticDialog = null;

        /// <summary>
        /// Protected so that derived tiles can use the device. It stays null when InitializeDevice
        /// got a null ID or the manager found no device.
        /// </summary>
        protected EvlerioPhysicalDevice _device;
        private Canvas _workAreaCanvas;
        private ScrollViewer _parentScroll;

        private Image _deviceImage;
        private Image _deviceMute;
        private Image _deviceClockWarning;
        private Image _deviceClockOk;
        private Image _deviceBusy;
        private Label _deviceFlash;
        private Image _deviceOverheat;
        private Image _deviceVersionWarning;
        private Image _deviceVersionError;
        private TextBox _deviceFirmareUpgradeInProgress;
        private Rectangle _onlineIndicator;
        private Label _onlineText;
        private TextBlock _deviceName;
        private Rectangle _deviceColor;
        private Image _deviceLocked;
        private Image _deviceUnlocked;

        private MenuItem _menuDigitalFWUpgrade;
        private MenuItem _menuAnalogFWUpgrade;
        private MenuItem _menuFrontPanelFWUpgrade;
        private MenuItem _menuFWRescue;
        private MenuItem _menuClearAllUserData;
        private MenuItem _menuRemoteReset;
        private MenuItem _menuRemoveDevice;
        private MenuItem _menuFlashOn;
        private MenuItem _menuFlashOff;
        private MenuItem _menuMuteOn;
        private MenuItem _menuMuteOff;
        private MenuItem _menuExportSchematic;
        private MenuItem _menuDeviceProperty;
        private MenuItem _menuDeviceDiagnostic;
        private MenuItem _menuDeviceLogin;
        private MenuItem _menuDeviceLogout;
        private MenuItem _menuDeviceTestSchematic;
        private MenuItem _menuDeviceTestSchematicRandom;
        private MenuItem _menuDeviceSyncClock;
        
        private TextBlock _deviceIp;
        private TextBlock _deviceMac;
        private TextBlock _deviceModel;
        private TextBlock _deviceVersion;
        private Button _deviceStartControl;
        private Label _deviceUnavailableLabel;
        private ProgressBar _deviceUploadProgress;
        private Label _deviceUploadProgressLabel;

        /// <summary>
        /// Last position passed to SetPosition.
        /// </summary>
        private int _device_X = 0;
        private int _device_Y = 0;

        /// <summary>
        /// Filled by the file loaders and read by the upload call that follows in the same handler.
        /// It keeps the last file's bytes until the next load.
        /// </summary>
        private byte[] _firmwareData;
        /// <summary>
        /// Length of the file itself, without any 512-byte padding.
        /// </summary>
        private int _firmwareSize;
        /// <summary>
        /// Buffer length, rounded up to a multiple of 512 when alignment was requested. Only
        /// loadValidateFirmwareFile sets it.
        /// </summary>
        private int _firmwareBufferSize;
        /// <summary>
        /// Set by loadValidateFirmwareFile only after the trailer check passes.
        /// </summary>
        private byte _firmwareType;

        /// <summary>
        /// Written on a network thread by the status handler, and read by RefreshObject on the UI
        /// thread.
        /// </summary>
        private bool _online;
        private bool _removed;

        TextBox _qcInfo;
        /// <summary>
        /// Latest QC message, set by the progress handler and by the offline handler.
        /// </summary>
        string _qcMessage;
        /// <summary>
        /// Starts as true so the test menu items are available before any run has begun.
        /// </summary>
        bool _qcDone = true;
        /// <summary>
        /// Set only by the offline handler, and reset when a burn-in run starts.
        /// </summary>
        bool _qcError;
        /// <summary>
        /// Non-null while a QC run is tracked. IsQCInProgress and the UI progress handler both
        /// check it.
        /// </summary>
        SchematicContainer _qcSchematic = null;

        #endregion

    }
}
