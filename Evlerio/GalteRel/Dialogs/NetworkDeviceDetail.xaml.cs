/*
 * Shows one physical device's status and settings in a reusable WPF window, and lets the user
 * rename it, set or clear its password, edit its control-network, audio-network and clock
 * settings, and run TCP and UDP reachability tests. The constructor looks up the named XAML parts,
 * fills in their captions, wires the buttons and locks every editable field. LoadDeviceDetail
 * attaches four device events and refreshes the window. Done and the Closing handler detach those
 * events and hide the window. Events raised on network threads are passed to the UI thread with
 * Dispatcher.Invoke, and every path ends in RefreshObject, which re-reads the device and skips the
 * editable fields while edit mode is on.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Threading;

using Evlerio.Windows.Utilities;
using Evlerio.Utilities;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;

namespace Evlerio.GalteRel.Dialogs
{
    /// <summary>
    /// Interaction logic for NetworkDeviceDetail.xaml
    /// </summary>
    public partial class NetworkDeviceDetail : Window
    {
		/// <summary>
		/// The device being shown. LoadDeviceDetail sets it and doneHandler sets it back to null.
		/// RefreshObject does nothing while it is null, but the button handlers for editing and
		/// testing use it without checking.
		/// </summary>
		protected EvlerioPhysicalDevice		_device;

        /// <summary>
        /// Section grids. RefreshObject shows or hides each one from a device capability check and
        /// sets its height to 0 or NaN to match.
        /// </summary>
        private Grid                    _deviceNameGrid;
        private Grid                    _securityGrid;
        private Grid                    _networkGrid;
        private Grid                    _controlNetworkGrid;
        private Grid                    _siteManagerNetworkGrid;
        private Grid                    _danteNetworkGrid;

        /// <summary>
        /// Holds the Change, Apply and Cancel buttons. RefreshObject shows this row only while the
        /// device is online.
        /// </summary>
        private Grid                    _networkApplyGrid;
        private Grid                    _testNetworkGrid;

        /// <summary>
        /// Status icons. Each is Visible or Hidden on every refresh, following IsMute, IsFlashing
        /// and IsOverheat.
        /// </summary>
        private Image		            _deviceMute;
        private Image		            _deviceFlash;
        private Image                   _deviceOverheat;

        /// <summary>
        /// Header elements. RefreshObject rewrites them all on each refresh from the device's name,
        /// online state, MAC, model and firmware version.
        /// </summary>
        private Rectangle               _onlineIndicator;
        private Label                   _onlineText;
        private TextBlock		        _deviceName;
        private Rectangle               _deviceColor;
        private TextBlock	            _deviceMac;
        private TextBlock               _deviceModel;
        private TextBlock               _deviceVersion;

        /// <summary>
        /// The rename row. The Label shows the current name, and the button opens the rename
        /// prompt.
        /// </summary>
        private Label                   _updateDeviceNameLabel;
        private Button                  _updateDeviceNameButton;
        private Label                   _updateDeviceName;

        /// <summary>
        /// The status Label shows one of two literal strings, depending on whether the device has a
        /// password.
        /// </summary>
        private Label                   _deviceSecurityLabel;
        private Label                   _deviceSecurityStatus;

        /// <summary>
        /// At most one of these two icons is visible, and neither is when the device has no
        /// password.
        /// </summary>
        private Image                   _deviceLocked;
        private Image                   _deviceUnlocked;
        private Button                  _devicePasswordUpdate;
        private Button                  _devicePasswordClear;

        private Label                   _deviceNetworkLabel;
        private Label                   _deviceControlNetworkLabel;

        /// <summary>
        /// Control-network labels. The constructor fills their text from the label table.
        /// </summary>
        private Label                   _deviceIpLabel;
        private Label                   _deviceGatewayLabel;
        private Label                   _deviceNetmaskLabel;
        private Label                   _deviceDHCPLabel;

        /// <summary>
        /// Control-network values. They stay read-only except in edit mode, and Apply parses them
        /// into four-byte addresses.
        /// </summary>
        private TextBox                 _deviceIp;
        private TextBox                 _deviceGateway;
        private TextBox                 _deviceNetmask;
        private CheckBox                _deviceDHCP;

        /// <summary>
        /// Clock-section labels. The section is shown only for devices where NeedCheckClock is
        /// true.
        /// </summary>
        private Label                   _deviceSiteMananagerNetworkLabel;
        private Label                   _deviceDNSLabel;
        private Label                   _deviceTimeZoneLabel;
        private Label                   _deviceCustomTimeZoneLabel;
        private Label                   _deviceDLSLabel;
        private Label                   _deviceNTPLabel;

        /// <summary>
        /// Clock-section values. The combo box lists the "Custom" entry followed by the known zone
        /// names. The custom-zone box holds the zone value string that Apply compares and sends.
        /// </summary>
        private TextBox                 _deviceDNS;
        private ComboBox                _deviceTimeZone;
        private TextBox                 _deviceCustomTimeZone;
        private CheckBox                _deviceDLS;
        private CheckBox                _deviceNTP;

        /// <summary>
        /// Headings for the two audio-network ports. The IP, gateway, netmask and DHCP labels below
        /// are shared by both port columns.
        /// </summary>
        private Label                   _danteNetworkLabel_1;
        private Label                   _danteNetworkLabel_2;

        private Label                   _danteIpLabel;
        private Label                   _danteGatewayLabel;
        private Label                   _danteNetmaskLabel;
        private Label                   _danteDHCPLabel;

        /// <summary>
        /// Fields for port 1. They are blanked while that port uses DHCP.
        /// </summary>
        private TextBox                 _danteIp_1;
        private TextBox                 _danteGateway_1;
        private TextBox                 _danteNetmask_1;
        private CheckBox                _danteDHCP_1;

        /// <summary>
        /// Fields for port 2, handled the same way as port 1.
        /// </summary>
        private TextBox                 _danteIp_2;
        private TextBox                 _danteGateway_2;
        private TextBox                 _danteNetmask_2;
        private CheckBox                _danteDHCP_2;

        /// <summary>
        /// Edit-mode buttons. The visibility of Apply doubles as the edit-mode flag that
        /// RefreshObject and doneHandler read.
        /// </summary>
        private Button                  _deviceNetworkChange;
        private Button                  _deviceNetworkApply;
        private Button                  _deviceNetworkCancel;

        /// <summary>
        /// Test widgets. Each result text starts as the N/A literal. When a test finishes, the
        /// ready icon or the warning icon is shown.
        /// </summary>
        private Label                   _deviceNetworkTestLabel;
        private Button                  _deviceTCPTest;
        private Button                  _deviceUDPTest;
        private TextBlock               _deviceTCPTestResult;
        private TextBlock               _deviceUDPTestResult;
        private Image                   _tcpReady;
        private Image                   _tcpWarning;
        private Image                   _udpReady;
        private Image                   _udpWarning;

        private Button                  _done;

		/// <summary>
		/// Names of the XAML elements that the constructor looks up with FindName. A name with no
		/// matching x:Name, or an element of a different type, leaves its field null, and the
		/// constructor's null checks then skip it.
		/// </summary>
		private const string XPART_DEVICE_NAME_GRID = "XPART_DeviceName_Grid";
		private const string XPART_SECURITY_GRID = "XPART_Security_Grid";
		private const string XPART_NETWORK_GRID = "XPART_Network_Grid";
		private const string XPART_CONTROL_NETWORK_GRID = "XPART_ControlNetwork_Grid";
        private const string XPART_SITE_MANAGER_GRID = "XPART_SiteManager_Grid";
        private const string XPART_DANTE_GRID = "XPART_DanteGrid";

		private const string XPART_NETWORK_APPLY_GRID = "XPART_NetworkApplyGrid";
		private const string XPART_TEST_GRID = "XPART_NetworkTestGrid";

		private const string XPART_DEVICE_STATUS = "XPART_DeviceStatus";
		private const string XPART_DEVICE_STATUS_TEXT = "XPART_DeviceStatusText";
		private const string XPART_DEVICE_COLOR = "XPART_DeviceColor";
		private const string XPART_DEVICE_NAME = "XPART_DeviceName";
		private const string XPART_DEVICE_MUTE = "XPART_DeviceMute";
		private const string XPART_DEVICE_OVERHEAT = "XPART_DeviceOverheat";
		private const string XPART_DEVICE_FLASH = "XPART_DeviceFlash";
		private const string XPART_DEVICE_MAC = "XPART_DeviceMac";
        private const string XPART_DEVICE_MODEL = "XPART_DeviceModel";
        private const string XPART_DEVICE_VERSION = "XPART_DeviceFWVersion";

        private const string XPART_UPDATE_DEVICE_NAME_LABEL = "XPART_UpdateDeviceNameLabel";
		private const string XPART_UPDATE_DEVICE_NAME_BUTTON = "XPART_UpdateDeviceNameButton";
		private const string XPART_UPDATE_DEVICE_NAME = "XPART_UpdateDeviceName";

		private const string XPART_PASSWORD_UPDATE = "XPART_UpdatePassword";
		private const string XPART_PASSWORD_CLEAR = "XPART_ClearPassword";
		private const string XPART_PASSWORD_STATUS = "XPART_DeviceSecurityStatus";
		private const string XPART_PASSWORD_LABEL = "XPART_DeviceSecurityLabel";
		private const string XPART_DEVICE_LOCK = "XPART_Locked";
		private const string XPART_DEVICE_UNLOCK = "XPART_Unlocked";

		private const string XPART_DEVICE_NETWORK_LABEL = "XPART_DeviceNetworkLabel";
		private const string XPART_CONTROL_NETWORK_LABEL = "XPART_ControlNetworkLabel";
		private const string XPART_DEVICE_IP_LABEL = "XPART_DeviceIpLabel";
		private const string XPART_DEVICE_GATEWAY_LABEL = "XPART_DeviceGatewayLabel";
		private const string XPART_DEVICE_NETMASK_LABEL = "XPART_DeviceNetmaskLabel";
		private const string XPART_DEVICE_DHCP_LABEL = "XPART_DeviceDHCPLabel";
		private const string XPART_DEVICE_IP = "XPART_DeviceIp";
		private const string XPART_DEVICE_GATEWAY = "XPART_DeviceGateway";
		private const string XPART_DEVICE_NETMASK = "XPART_DeviceNetmask";
		private const string XPART_DEVICE_DHCP = "XPART_DeviceDHCP";

        private const string XPART_SITE_MANAGER_NETWORK_LABEL = "XPART_SiteManagerNetworkLabel";
        private const string XPART_SITE_MANAGER_DNS_LABEL = "XPART_DeviceDNSLabel";
        private const string XPART_SITE_MANAGER_TIME_ZONE_LABEL = "XPART_DeviceTimeZoneLabel";
        private const string XPART_SITE_MANAGER_CUSTOM_TIME_ZONE_LABEL = "XPART_DeviceCustomTimeZoneLabel";
        private const string XPART_SITE_MANAGER_DLS_LABEL = "XPART_DeviceDLSLabel";
        private const string XPART_SITE_MANAGER_NTP_LABEL = "XPART_DeviceNTPLabel";
        private const string XPART_SITE_MANAGER_DNS = "XPART_DeviceDNS";
        private const string XPART_SITE_MANAGER_TIME_ZONE = "XPART_DeviceTimeZone";
        private const string XPART_SITE_MANAGER_DLS = "XPART_DeviceDLS";
        private const string XPART_SITE_MANAGER_NTP = "XPART_DeviceNTP";
        private const string XPART_SITE_MANAGER_CUSTOM_TIME_ZONE = "XPART_DeviceCustomTimeZone";

        private const string XPART_DANTE_NETWORK_LABEL_1 = "XPART_DanteNetworkLabel_1";
        private const string XPART_DANTE_NETWORK_LABEL_2 = "XPART_DanteNetworkLabel_2";
        private const string XPART_DANTE_IP_LABEL = "XPART_DanteIpLabel";
        private const string XPART_DANTE_GATEWAY_LABEL = "XPART_DanteGatewayLabel";
        private const string XPART_DANTE_NETMASK_LABEL = "XPART_DanteNetmaskLabel";
        private const string XPART_DANTE_DHCP_LABEL = "XPART_DanteDHCPLabel";
        private const string XPART_DANTE_IP_1 = "XPART_DanteIp_1";
        private const string XPART_DANTE_GATEWAY_1 = "XPART_DanteGateway_1";
        private const string XPART_DANTE_NETMASK_1 = "XPART_DanteNetmask_1";
        private const string XPART_DANTE_DHCP_1 = "XPART_DanteDHCP_1";
        private const string XPART_DANTE_IP_2 = "XPART_DanteIp_2";
        private const string XPART_DANTE_GATEWAY_2 = "XPART_DanteGateway_2";
        private const string XPART_DANTE_NETMASK_2 = "XPART_DanteNetmask_2";
        private const string XPART_DANTE_DHCP_2 = "XPART_DanteDHCP_2";

		private const string XPART_NETWORK_CHANGE_CONFIG = "XPART_ChangeNetworkConfig";
		private const string XPART_NETWORK_APPLY_CONFIG = "XPART_ApplyNetworkConfig";
		private const string XPART_NETWORK_CANCEL_CONFIG = "XPART_CancelNetworkConfig";

		private const string XPART_NETWORK_TEST_LABEL = "XPART_NetworkTestLabel";
		private const string XPART_TCP_TEST = "XPART_TCPTest";
		private const string XPART_UDP_TEST = "XPART_UDPTest";
		private const string XPART_TCP_TEST_RESULT = "XPART_TCPTestResult";
		private const string XPART_UDP_TEST_RESULT = "XPART_UDPTestResult";
		private const string XPART_TCP_READY = "XPART_TCP_Ready";
		private const string XPART_TCP_WARNING = "XPART_TCP_Warning";
		private const string XPART_UDP_READY = "XPART_UDP_Ready";
		private const string XPART_UDP_WARNING = "XPART_UDP_Warning";

		private const string XPART_DONE = "XPART_Done";

        /// <summary>
        /// Content of combo-box item 0. The SelectionChanged handler, deviceNetworkChangeHandler
        /// and RefreshObject all find the custom entry by comparing against this exact string.
        /// </summary>
        private const string CUSTOM_TIME_ZONE = "Custom";

        /// <summary>
        /// Read-only fields are dimmed to half opacity instead of being disabled, so their text
        /// stays readable.
        /// </summary>
        private const double FIELD_DISABLED                 = 0.5;
        /// <summary>
        /// Full opacity, restored on the fields that deviceNetworkChangeHandler unlocks for
        /// editing.
        /// </summary>
        private const double FIELD_ENABLED                  = 1.0;

        /// <summary>
        /// Test timeouts, in milliseconds, passed to Thread.Sleep.
        /// </summary>
        private const int TCP_TEST_TIMER                    = 1000;
        /// <summary>
        /// UDP gets 4000 ms compared with 1000 ms for TCP, so its timeout thread sleeps four times
        /// as long before reporting failure.
        /// </summary>
        private const int UDP_TEST_TIMER                    = 4000;

        /// <summary>
        /// Cached online state. The status handler writes it on a network thread and RefreshObject
        /// writes it on the UI thread. It decides the name colour, which buttons are enabled and
        /// whether the edit row is visible.
        /// </summary>
        private bool                    _online;

        /// <summary>
        /// Per-test state. The button handler sets InProgress and clears Okay, a success event sets
        /// Okay, and the UI-thread check clears InProgress when it shows a result.
        /// </summary>
        private bool                    _tcpTestInProgress      = false;
        private bool                    _tcpTestOkay            = false;
        private bool                    _udpTestInProgress      = false;
        private bool                    _udpTestOkay            = false;
        /// <summary>
        /// Static on purpose or not, it serialises network-modified refreshes across all open
        /// detail windows, not just this one.
        /// </summary>
        private static object           _updateLock             = new object();

        /// <summary>
        /// Set only by ExitDialog. While false, the Closing handler cancels every close and the
        /// window is only hidden.
        /// </summary>
        private bool                    _exit                   = false;

        /// <summary>
        /// Builds the window once. A device is attached later through LoadDeviceDetail, and the
        /// same instance is reused for later devices.
        /// </summary>
        public NetworkDeviceDetail()
        {
            // Must run before any FindName call, because the named elements exist only after the
            // XAML has been loaded.
            InitializeComponent();

            // FindName with "as" returns null for a missing name or a wrong element type instead
            // of throwing, so each part is used below only after a null check.
            _onlineIndicator            = this.FindName(XPART_DEVICE_STATUS) as Rectangle;
            _onlineText                 = this.FindName(XPART_DEVICE_STATUS_TEXT) as Label;
            _deviceName                 = this.FindName(XPART_DEVICE_NAME) as TextBlock;
            _deviceColor                = this.FindName(XPART_DEVICE_COLOR) as Rectangle;
            _deviceMac                  = this.FindName(XPART_DEVICE_MAC) as TextBlock;
            _deviceModel                = this.FindName(XPART_DEVICE_MODEL) as TextBlock;
            _deviceVersion              = this.FindName(XPART_DEVICE_VERSION) as TextBlock;

            _deviceLocked               = this.FindName(XPART_DEVICE_LOCK) as Image;
            _deviceUnlocked             = this.FindName(XPART_DEVICE_UNLOCK) as Image;
            _deviceMute                 = this.FindName(XPART_DEVICE_MUTE) as Image;
            _deviceFlash                = this.FindName(XPART_DEVICE_FLASH) as Image;
            _deviceOverheat             = this.FindName(XPART_DEVICE_OVERHEAT) as Image;

            _deviceNameGrid             = this.FindName(XPART_DEVICE_NAME_GRID) as Grid;
            _securityGrid               = this.FindName(XPART_SECURITY_GRID) as Grid;
            _networkGrid                = this.FindName(XPART_NETWORK_GRID) as Grid;
            _controlNetworkGrid         = this.FindName(XPART_CONTROL_NETWORK_GRID) as Grid;
            _siteManagerNetworkGrid     = this.FindName(XPART_SITE_MANAGER_GRID) as Grid;
            _danteNetworkGrid           = this.FindName(XPART_DANTE_GRID) as Grid;

            _networkApplyGrid           = this.FindName(XPART_NETWORK_APPLY_GRID) as Grid;
            _testNetworkGrid            = this.FindName(XPART_TEST_GRID) as Grid;

            _updateDeviceNameLabel      = this.FindName(XPART_UPDATE_DEVICE_NAME_LABEL) as Label;
            _updateDeviceName           = this.FindName(XPART_UPDATE_DEVICE_NAME) as Label;

            _deviceSecurityLabel        = this.FindName(XPART_PASSWORD_LABEL) as Label;
            _deviceSecurityStatus       = this.FindName(XPART_PASSWORD_STATUS) as Label;

            _deviceNetworkLabel         = this.FindName(XPART_DEVICE_NETWORK_LABEL) as Label;
            _deviceControlNetworkLabel  = this.FindName(XPART_CONTROL_NETWORK_LABEL) as Label;
            _deviceSiteMananagerNetworkLabel   = this.FindName(XPART_SITE_MANAGER_NETWORK_LABEL) as Label;

            _deviceIpLabel              = this.FindName(XPART_DEVICE_IP_LABEL) as Label;
            _deviceGatewayLabel         = this.FindName(XPART_DEVICE_GATEWAY_LABEL) as Label;
            _deviceNetmaskLabel         = this.FindName(XPART_DEVICE_NETMASK_LABEL) as Label;
            _deviceDHCPLabel            = this.FindName(XPART_DEVICE_DHCP_LABEL) as Label;

            _deviceDNSLabel             = this.FindName(XPART_SITE_MANAGER_DNS_LABEL) as Label;
            _deviceTimeZoneLabel        = this.FindName(XPART_SITE_MANAGER_TIME_ZONE_LABEL) as Label;
            _deviceCustomTimeZoneLabel  = this.FindName(XPART_SITE_MANAGER_CUSTOM_TIME_ZONE_LABEL) as Label;
            _deviceDLSLabel             = this.FindName(XPART_SITE_MANAGER_DLS_LABEL) as Label;
            _deviceNTPLabel             = this.FindName(XPART_SITE_MANAGER_NTP_LABEL) as Label;

            _danteNetworkLabel_1        = this.FindName(XPART_DANTE_NETWORK_LABEL_1) as Label;
            _danteNetworkLabel_2        = this.FindName(XPART_DANTE_NETWORK_LABEL_2) as Label;

            _danteIpLabel               = this.FindName(XPART_DANTE_IP_LABEL) as Label;
            _danteGatewayLabel          = this.FindName(XPART_DANTE_GATEWAY_LABEL) as Label;
            _danteNetmaskLabel          = this.FindName(XPART_DANTE_NETMASK_LABEL) as Label;
            _danteDHCPLabel             = this.FindName(XPART_DANTE_DHCP_LABEL) as Label;

            _deviceNetworkTestLabel     = this.FindName(XPART_NETWORK_TEST_LABEL) as Label;

            _updateDeviceNameButton     = this.FindName(XPART_UPDATE_DEVICE_NAME_BUTTON) as Button;
            _devicePasswordUpdate       = this.FindName(XPART_PASSWORD_UPDATE) as Button;
            _devicePasswordClear        = this.FindName(XPART_PASSWORD_CLEAR) as Button;

            _deviceNetworkChange        = this.FindName(XPART_NETWORK_CHANGE_CONFIG) as Button;
            _deviceNetworkApply         = this.FindName(XPART_NETWORK_APPLY_CONFIG) as Button;
            _deviceNetworkCancel        = this.FindName(XPART_NETWORK_CANCEL_CONFIG) as Button;

            _deviceTCPTest              = this.FindName(XPART_TCP_TEST) as Button;
            _deviceUDPTest              = this.FindName(XPART_UDP_TEST) as Button;

            _done                       = this.FindName(XPART_DONE) as Button;

            _deviceIp                   = this.FindName(XPART_DEVICE_IP) as TextBox;
            _deviceGateway              = this.FindName(XPART_DEVICE_GATEWAY) as TextBox;
            _deviceNetmask              = this.FindName(XPART_DEVICE_NETMASK) as TextBox;
            _deviceDHCP                 = this.FindName(XPART_DEVICE_DHCP) as CheckBox;

            _deviceDNS                  = this.FindName(XPART_SITE_MANAGER_DNS) as TextBox;
            _deviceTimeZone             = this.FindName(XPART_SITE_MANAGER_TIME_ZONE) as ComboBox;
            _deviceCustomTimeZone       = this.FindName(XPART_SITE_MANAGER_CUSTOM_TIME_ZONE) as TextBox;
            _deviceDLS                  = this.FindName(XPART_SITE_MANAGER_DLS) as CheckBox;
            _deviceNTP                  = this.FindName(XPART_SITE_MANAGER_NTP) as CheckBox;

            _danteIp_1                  = this.FindName(XPART_DANTE_IP_1) as TextBox;
            _danteGateway_1             = this.FindName(XPART_DANTE_GATEWAY_1) as TextBox;
            _danteNetmask_1             = this.FindName(XPART_DANTE_NETMASK_1) as TextBox;
            _danteDHCP_1                = this.FindName(XPART_DANTE_DHCP_1) as CheckBox;

            _danteIp_2                  = this.FindName(XPART_DANTE_IP_2) as TextBox;
            _danteGateway_2             = this.FindName(XPART_DANTE_GATEWAY_2) as TextBox;
            _danteNetmask_2             = this.FindName(XPART_DANTE_NETMASK_2) as TextBox;
            _danteDHCP_2                = this.FindName(XPART_DANTE_DHCP_2) as CheckBox;


            _deviceTCPTestResult        = this.FindName(XPART_TCP_TEST_RESULT) as TextBlock;
            _deviceUDPTestResult        = this.FindName(XPART_UDP_TEST_RESULT) as TextBlock;
            _tcpReady                   = this.FindName(XPART_TCP_READY) as Image;
            _tcpWarning                 = this.FindName(XPART_TCP_WARNING) as Image;
            _udpReady                   = this.FindName(XPART_UDP_READY) as Image;
            _udpWarning                 = this.FindName(XPART_UDP_WARNING) as Image;

            // Button and label captions come from the label table by ID rather than from the XAML,
            // so they follow whatever text that table returns.
            if(_devicePasswordUpdate != null)
            {
                _devicePasswordUpdate.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_PASSWORD_UPDATE);
            }
            if(_devicePasswordClear != null)
            {
                _devicePasswordClear.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_PASSWORD_CLEAR);
            }

            if(_deviceNetworkChange != null)
            {
                _deviceNetworkChange.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_CONFIG_CHANGE); 
            }
            if(_deviceNetworkApply != null)
            {
                _deviceNetworkApply.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_CONFIG_APPLY); 
            }
            if(_deviceNetworkCancel != null)
            {
                _deviceNetworkCancel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_159); 
            }

            if(_updateDeviceNameLabel != null)
            {
                _updateDeviceNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_DEVICE_NAME); 
            }

            if(_deviceSecurityLabel != null)
            {
                _deviceSecurityLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_DEVICE_PASSWORD); 
            }

            if(_deviceNetworkLabel != null)
            {
                _deviceNetworkLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_DEVICE_NETWORK); 
            }
            if(_deviceControlNetworkLabel != null)
            {
                _deviceControlNetworkLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_CONTROL_NETWORK); 
            }
            if(_deviceIpLabel != null)
            {
                _deviceIpLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_IP); 
            }
            if(_deviceGatewayLabel != null)
            {
                _deviceGatewayLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_GATEWAY); 
            }
            if(_deviceNetmaskLabel != null)
            {
                _deviceNetmaskLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_NETMASK); 
            }
            if(_deviceDHCPLabel != null)
            {
                _deviceDHCPLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_DHCP); 
            }

            if(_deviceSiteMananagerNetworkLabel != null)
            {
                _deviceSiteMananagerNetworkLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_SITE_MANAGER_NETWORK); 
            }
            if(_deviceDNSLabel != null)
            {
                _deviceDNSLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_SITE_MANAGER_DNS); 
            }
            if(_deviceTimeZoneLabel != null)
            {
                _deviceTimeZoneLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_SITE_MANAGER_TIMEZONE); 
            }
            if(_deviceCustomTimeZoneLabel != null)
            {
                _deviceCustomTimeZoneLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_SITE_MANAGER_CUSTOM_TIMEZONE); 
            }
            if(_deviceDLSLabel != null)
            {
                _deviceDLSLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_SITE_MANAGER_DLS); 
            }
            if(_deviceNTPLabel != null)
            {
                _deviceNTPLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_SITE_MANAGER_NTP); 
            }

            if(_danteNetworkLabel_1 != null)
            {
                _danteNetworkLabel_1.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_DANTE_NETWORK_1); 
            }
            if(_danteNetworkLabel_2 != null)
            {
                _danteNetworkLabel_2.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_DANTE_NETWORK_2); 
            }
            // The audio-network column labels reuse the same IP, gateway, netmask and DHCP label
            // IDs as the control-network labels.
            if(_danteIpLabel != null)
            {
                _danteIpLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_IP); 
            }
            if(_danteGatewayLabel != null)
            {
                _danteGatewayLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_GATEWAY); 
            }
            if(_danteNetmaskLabel != null)
            {
                _danteNetmaskLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_NETMASK); 
            }
            if(_danteDHCPLabel != null)
            {
                _danteDHCPLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_DHCP); 
            }
            if(_deviceNetworkTestLabel != null)
            {
                _deviceNetworkTestLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DEVICELIST_NETWORK_TEST_LABEL); 
            }

            // Each button is wired only if it was found. A missing button simply has no handler.
            if (_updateDeviceNameButton != null)
            {
                _updateDeviceNameButton.Click += new RoutedEventHandler(this.updateDeviceNameHandler);
            }

            if(_devicePasswordUpdate != null)
            {
                _devicePasswordUpdate.Click += new RoutedEventHandler(this.passwordChangeHandler);
            }

            if(_devicePasswordClear != null)
            {
                _devicePasswordClear.Click += new RoutedEventHandler(this.passwordClearHandler);
            }

            if(_deviceNetworkChange != null)
            {
                _deviceNetworkChange.Click += new RoutedEventHandler(this.deviceNetworkChangeHandler);
            }

            if(_deviceNetworkApply != null)
            {
                _deviceNetworkApply.Click += new RoutedEventHandler(this.deviceNetworkApplyHandler);
                // Hiding Apply at start sets the not-editing state. RefreshObject treats a visible
                // Apply as edit mode, so it must be hidden before the first refresh.
                _deviceNetworkApply.Visibility = Visibility.Hidden;
            }

            if(_deviceNetworkCancel != null){
                _deviceNetworkCancel.Click += new RoutedEventHandler(this.deviceNetworkCancelHandler);
                _deviceNetworkCancel.Visibility = Visibility.Hidden;
            }

            if(_deviceTCPTest != null)
            {
                _deviceTCPTest.Click += new RoutedEventHandler(this.deviceTCPTestHandler);
            }

            if(_deviceUDPTest != null)
            {
                _deviceUDPTest.Click += new RoutedEventHandler(this.deviceUDPTestHandler);
            }

            if(_done != null)
            {
                _done.Click += new RoutedEventHandler(this.doneHandler);
            }

            // Every control-network field starts locked. deviceNetworkChangeHandler unlocks them,
            // and Apply or Cancel lock them again.
            if(_deviceIp != null)
            {
                // Text boxes are made read-only through Focusable=false plus dimming rather than
                // IsEnabled. Check boxes and the combo box also get IsEnabled=false, because a
                // mouse click toggles them even when they are not focusable.
                _deviceIp.Focusable = false;
                _deviceIp.Opacity = FIELD_DISABLED;
            }
            if(_deviceGateway != null)
            {
                _deviceGateway.Focusable = false;
                _deviceGateway.Opacity = FIELD_DISABLED;
            }
            if(_deviceNetmask != null)
            {
                _deviceNetmask.Focusable = false;
                _deviceNetmask.Opacity = FIELD_DISABLED;
            }
            if(_deviceDHCP != null)
            {
                _deviceDHCP.Focusable = false;
                _deviceDHCP.IsEnabled = false;
                _deviceDHCP.Opacity = FIELD_DISABLED;
            }

            if(_danteIp_1 != null) {
                _danteIp_1.Focusable = false;
                _danteIp_1.Opacity = FIELD_DISABLED;
            }
            if(_danteGateway_1 != null)
            {
                _danteGateway_1.Focusable = false;
                _danteGateway_1.Opacity = FIELD_DISABLED;
            }
            if(_danteNetmask_1 != null)
            {
                _danteNetmask_1.Focusable = false;
                _danteNetmask_1.Opacity = FIELD_DISABLED;
            }
            if(_danteDHCP_1 != null)
            {
                _danteDHCP_1.Focusable = false;
                _danteDHCP_1.Opacity = FIELD_DISABLED;
            }

            if(_danteIp_2 != null) {
                _danteIp_2.Focusable = false;
                _danteIp_2.Opacity = FIELD_DISABLED;
            }
            if(_danteGateway_2 != null)
            {
                _danteGateway_2.Focusable = false;
                _danteGateway_2.Opacity = FIELD_DISABLED;
            }
            if(_danteNetmask_2 != null)
            {
                _danteNetmask_2.Focusable = false;
                _danteNetmask_2.Opacity = FIELD_DISABLED;
            }
            if(_danteDHCP_2 != null)
            {
                _danteDHCP_2.Focusable = false;
                _danteDHCP_2.Opacity = FIELD_DISABLED;
            }

            if(_deviceDNS != null)
            {
                _deviceDNS.Focusable = false;
                _deviceDNS.Opacity = FIELD_DISABLED;
            }
            if(_deviceTimeZone != null)
            {
                // Names of the known zones, in the order they will appear after the custom entry.
                string[] timeZoneNameList = EvlerioTimeZone.GetTimeZoneNameList(); 

                // Item 0 is always the "Custom" entry, and the known zone names follow it in list
                // order. Both the selection handler and the refresh code find the custom entry by
                // that content string.
                _deviceTimeZone.Items.Clear();
                // The handler is attached here, so any later change of selection runs it,
                // including selections caused by RefreshObject assigning the combo box's Text.
                _deviceTimeZone.SelectionChanged += new SelectionChangedEventHandler(this._deviceTimeZone_SelectionChanged);

                // Each item copies the combo box's colours and size so that the list entries look
                // the same as the closed box.
                ComboBoxItem item = new ComboBoxItem();
                item.Style              = EvlerioWindowsUtility.GetComboBoxItemStyle();
                item.Foreground         = _deviceTimeZone.Foreground;
                item.Background         = _deviceTimeZone.Background;
                item.Width              = _deviceTimeZone.Width;
                item.Height             = _deviceTimeZone.Height;
                item.HorizontalAlignment= HorizontalAlignment.Stretch;
                item.VerticalAlignment  = VerticalAlignment.Stretch;
                _deviceTimeZone.Items.Add(item);
                item.Content            = CUSTOM_TIME_ZONE;

                // A null name list leaves only the "Custom" entry.
                for(int i = 0; timeZoneNameList != null && i < timeZoneNameList.Length; i++)
                {
                    item                = new ComboBoxItem();
                    item.Style          = EvlerioWindowsUtility.GetComboBoxItemStyle();
                    item.Foreground     = _deviceTimeZone.Foreground;
                    item.Background     = _deviceTimeZone.Background;
                    item.Width          = _deviceTimeZone.Width;
                    item.Height         = _deviceTimeZone.Height;
                    item.HorizontalAlignment    = HorizontalAlignment.Stretch;
                    item.VerticalAlignment  = VerticalAlignment.Stretch;
                    item.Content        = timeZoneNameList[i];
                    _deviceTimeZone.Items.Add(item);
                }

                // The combo box starts locked like the other clock fields. It is unlocked only in
                // edit mode on devices that need the clock section.
                _deviceTimeZone.Focusable = false;
                _deviceTimeZone.IsEnabled = false;
                _deviceTimeZone.Opacity = FIELD_DISABLED;
            }
            if(_deviceCustomTimeZone != null)
            {
                _deviceCustomTimeZone.Focusable = false;
                _deviceCustomTimeZone.Opacity = FIELD_DISABLED;
            }
            if(_deviceDLS != null)
            {
                _deviceDLS.Focusable = false;
                _deviceDLS.IsEnabled = false;
                _deviceDLS.Opacity = FIELD_DISABLED;
            }
            if(_deviceNTP != null)
            {
                _deviceNTP.Focusable = false;
                _deviceNTP.IsEnabled = false;
                _deviceNTP.Opacity = FIELD_DISABLED;
            }

            // The result text is dimmed and disabled, because it is only output.
            if(_deviceTCPTestResult != null)
            {
                _deviceTCPTestResult.IsEnabled = false;
                _deviceTCPTestResult.Opacity = FIELD_DISABLED;
            }
            if(_deviceUDPTestResult != null)
            {
                _deviceUDPTestResult.IsEnabled = false;
                _deviceUDPTestResult.Opacity = FIELD_DISABLED;
            }

            // Both icon pairs stay hidden until a test has produced a result.
            if(_tcpReady != null) {
                _tcpReady.Visibility = Visibility.Hidden;
            }
            if(_tcpWarning != null)
            {
                _tcpWarning.Visibility = Visibility.Hidden;
            }
            if(_udpReady != null)
            {
                _udpReady.Visibility = Visibility.Hidden;
            }
            if(_udpWarning != null)
            {
                _udpWarning.Visibility = Visibility.Hidden;
            }

            // Closing is routed through networkDeviceDetail_ClosingHandler so the window can be
            // hidden instead of closed.
            this.Closing += new System.ComponentModel.CancelEventHandler(this.networkDeviceDetail_ClosingHandler);

            // The window starts out treated as offline until a device is loaded and refreshed.
            _online = false;

            if(_device != null)
            {
                _online = _device.IsOnline();

                this.RefreshObject();
            }
        }

        public void Cleanup()
        {
        }

        /// <summary>
        /// Sets the window icon to the given image.
        /// </summary>
        public void LoadIcon(ImageSource iconImage)
        {
            this.Icon = iconImage;
        }

        /// <summary>
        /// Close raises Closing, and networkDeviceDetail_ClosingHandler then detaches the device
        /// through doneHandler before deciding whether to cancel.
        /// </summary>
        public void ExitDialog()
        {
            // Set _exit before Close so the Closing handler lets this close go through instead of
            // cancelling it.
            _exit = true;
            this.Close();
		}

        /// <summary>
        /// Attaches a device and shows it. The device's events then drive later refreshes until
        /// Done detaches them.
        /// </summary>
        public void LoadDeviceDetail(EvlerioPhysicalDevice device)
        {
			if(device == null)
			{
                // On a null device the dialog keeps whatever device and subscriptions it already
                // had.
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NetworkNeutrinoDeviceDetailUI->LoadDeviceDetail: Device is NULL cannot proceed.");
				return;
			}

            // Each call attaches the four device handlers. Done is the matching detach, so every
            // load should be paired with a Done.
            _device = device;
            // These four subscriptions feed RefreshObject from the device: property changes
            // directly, and status, network and ready changes through Dispatcher.Invoke.
            _device.DevicePropertyChanged       += new PropertyChangedEventHandler(devicePropertyChangedHandler);
            _device.DeviceStatusUpdate          += new StatusChangedEventHandler(this.netThread_DeviceStatusUpdateHandler);
            _device.NetworkModified             += new NetworkDeviceModifiedEventHandler(this.netThread_DeviceNetworkModifiedHandler);
            _device.DeviceReady                 += new StatusChangedEventHandler(this.netThread_DeviceReady);

            // Icons from a test on the previous device are cleared. The result texts are reset to
            // N/A by the refresh that follows.
            if(_tcpReady != null && _tcpWarning != null && _udpReady != null && _udpWarning != null)
            {
                _tcpReady.Visibility            = Visibility.Hidden;
                _tcpWarning.Visibility          = Visibility.Hidden;
                _udpReady.Visibility            = Visibility.Hidden;
                _udpWarning.Visibility          = Visibility.Hidden;
            }

            // Fills every section from the newly attached device.
            this.RefreshObject();
        }

        /// <summary>
        /// Rebuilds the whole window from the device's current state on the UI thread. It is called
        /// on load, on cancel and from every device event handler. It has no effect while no device
        /// is loaded.
        /// </summary>
        public void RefreshObject()
        {
            if(_device != null){

                // Devices with the "Neutrino_img" firmware type carry separate analog-board and
                // front-panel versions, which are shown next to the firmware version.
                bool isFWv4 = false;

                // While the network settings are being edited, a refresh leaves the edited fields
                // and the Apply/Cancel layout as they are.
                bool editing = (_deviceNetworkApply != null && _deviceNetworkApply.Visibility == Visibility.Visible);

                // Only devices that support firmware upgrade with the "Neutrino_img" type show the
                // extended version line. That line reads elements [0] and [1] of the analog-board
                // and front-panel info arrays.
                isFWv4 = (_device.IsSupportFWUpgrade() && _device.GetSupportFWType() == "Neutrino_img");

                // The name is rewritten on every refresh, including during edit mode.
                if(_deviceName != null)
                {
                    _deviceName.Text     = _device.GetDeviceName();
                    // This colour is based on _online before it is re-read on the next line.
                    _deviceName.Foreground = _online ? Brushes.White : Brushes.Pink;
                }

                // The cached state is refreshed from the device here and then used by every check
                // below.
                _online = _device.IsOnline();

                if(_onlineIndicator != null && _onlineText != null)
                {
                    // Status precedence when online: a DSP status other than 1 wins, then an
                    // upgrade error code other than 255, then IsReady. Only when all three pass
                    // does the indicator turn green.
                    if(_online)
                    {
                        // Example: an online device with DSP status 0 shows a yellow indicator,
                        // the tooltip reports code 0, and the status text is blank rather than ON.
                        if (_device.GetDeviceDSPStatus() != 1)
                        {
                            // The DSP status value is passed into the format string so the tooltip
                            // shows the actual code.
                            this.ToolTip = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_DSP), _device.GetDeviceDSPStatus());

                            _onlineIndicator.Fill = Brushes.Yellow;

                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                        }
                        else if (_device.GetDeviceUpgradeErrorCode() != 255)
                        {
                            this.ToolTip = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_UPGRADE), _device.GetDeviceUpgradeErrorCode());

                            _onlineIndicator.Fill = Brushes.Yellow;

                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                        }
                        else if (!_device.IsReady())
                        {
                            this.ToolTip = String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_DEVICE_NOT_READY));

                            _onlineIndicator.Fill = Brushes.Yellow;

                            _onlineText.ToolTip = "Not Ready";
                            _onlineText.Content = "";
                        }
                        else
                        {
                            this.ToolTip = null;

                            _onlineIndicator.Fill = Brushes.Green;

                            _onlineText.ToolTip = "Online";
                            _onlineText.Content = "ON";
                        }
                    }
                    else
                    {
                        // Offline wins over every other check: red, OFF and no window tooltip,
                        // whatever the DSP or upgrade state is.
                        this.ToolTip = null;

                        _onlineIndicator.Fill = Brushes.Red;

                        _onlineText.ToolTip = "Offline";
                        _onlineText.Content = "OFF";
                    }
                }

                if(_deviceColor != null)
                {
                    _deviceColor.Fill    = _online ? Brushes.Black : Brushes.Black;
                }

                if(_deviceMac != null)
                {
                    // The MAC is formatted by EvlerioUtility.MacAddressToString and prefixed with
                    // a fixed "MAC : " label.
                    _deviceMac.Text      = "MAC : " + EvlerioUtility.MacAddressToString(_device.GetDeviceMac());
                }

                if(_deviceModel != null)
                {
                    // For example, a description "Amp" and model name "X4" produce "Model : Amp
                    // (X4)".
                    _deviceModel.Text    = "Model : " + _device.GetDeviceModelDescription() + " (" + _device.GetDeviceModelName() + ")" ;
                }

                if(_deviceVersion != null)
                {
                    // Each info getter is called twice here, once for element [0] and once for
                    // element [1], so both arrays need at least two entries.
                    if(isFWv4){
                        _deviceVersion.Text    = "Version :   Firmware (" + _device.GetDeviceVersion()
                                                                + ")   Analog Board (" + _device.GetDeviceAnalogInfo()[0] + ":" + _device.GetDeviceAnalogInfo()[1] + ")   FrontPanel (" + _device.GetDeviceFrontPanelInfo()[0] + ":" + _device.GetDeviceFrontPanelInfo()[1] + ")";
                    }else{
                        _deviceVersion.Text    = "Version : " + _device.GetDeviceVersion();
                    }
                }

                if(_updateDeviceName != null)
                {
                    _updateDeviceName.Content = "Device Name : " + _device.GetDeviceName();
                }

                // Each editable field is skipped while editing so that a refresh caused by a
                // device event does not overwrite what the user is typing.
                if(!editing && _deviceIp != null)
                {
                    _deviceIp.Text       = EvlerioUtility.IpAddressToString(_device.GetDeviceIp());
                }
                if(!editing && _deviceGateway != null)
                {
                    _deviceGateway.Text  = EvlerioUtility.IpAddressToString(_device.GetDeviceGateway());
                }
                if(!editing && _deviceNetmask != null)
                {
                    _deviceNetmask.Text  = EvlerioUtility.IpAddressToString(_device.GetDeviceSubnetMask());
                }
                if(!editing && _deviceDHCP != null)
                {
                    _deviceDHCP.IsChecked = _device.GetDeviceDHCP();
                }

                // When an audio-network port uses DHCP, its static fields are shown blank instead
                // of showing the stored addresses.
                bool isDCP1 = _device.GetDanteDHCP_1();
                if(!editing && _danteIp_1 != null)
                {
                    _danteIp_1.Text      = isDCP1 ? "" : EvlerioUtility.IpAddressToString(_device.GetDanteIp_1());
                }
                if (!editing && _danteGateway_1 != null)
                {
                    _danteGateway_1.Text = isDCP1 ? "" : EvlerioUtility.IpAddressToString(_device.GetDanteGateway_1());
                }
                if (!editing && _danteNetmask_1 != null)
                {
                    _danteNetmask_1.Text = isDCP1 ? "" : EvlerioUtility.IpAddressToString(_device.GetDanteSubnetMask_1());
                }
                if (!editing && _danteDHCP_1 != null)
                {
                    _danteDHCP_1.IsChecked = isDCP1;
                }


                // Port 2 follows the same rule, with its own DHCP flag.
                bool isDCP2 = _device.GetDanteDHCP_2();
                if (!editing && _danteIp_2 != null)
                {
                    _danteIp_2.Text = isDCP2 ? "" : EvlerioUtility.IpAddressToString(_device.GetDanteIp_2());
                }
                if (!editing && _danteGateway_2 != null)
                {
                    _danteGateway_2.Text = isDCP2 ? "" : EvlerioUtility.IpAddressToString(_device.GetDanteGateway_2());
                }
                if (!editing && _danteNetmask_2 != null)
                {
                    _danteNetmask_2.Text = isDCP2 ? "" : EvlerioUtility.IpAddressToString(_device.GetDanteSubnetMask_2());
                }
                if (!editing && _danteDHCP_2 != null)
                {
                    _danteDHCP_2.IsChecked = isDCP2;
                }

                // Each icon is shown only while its device condition is true.
                if(_deviceMute != null)
                {
                    _deviceMute.Visibility          = (_device.IsMute() ? Visibility.Visible : Visibility.Hidden);
                }
                if(_deviceFlash != null)
                {
                    _deviceFlash.Visibility          = (_device.IsFlashing() ? Visibility.Visible : Visibility.Hidden);
                }
                if(_deviceOverheat != null)
                {
                    _deviceOverheat.Visibility      = (_device.IsOverheat() ? Visibility.Visible : Visibility.Hidden);
                }

                if(_deviceNameGrid != null)
                {
                    // The section is hidden on devices that do not support setting a name, and it
                    // collapses to zero height.
                    _deviceNameGrid.Visibility = (_device.IsSupportSetName()? Visibility.Visible : Visibility.Hidden);
                    // Hidden still reserves layout space. Setting the height to 0 collapses the
                    // section, and NaN restores automatic height when it is shown again.
                    _deviceNameGrid.Height     = (_device.IsSupportSetName()? double.NaN : 0 );
                    // Renaming needs both device support and the device being online.
                    _updateDeviceNameButton.IsEnabled = (_device.IsSupportSetName() && _online);
                }

                // NeedCheckClock also decides whether Apply, Change and Cancel handle the clock
                // fields, so this section and those handlers switch together.
                if(_siteManagerNetworkGrid != null)
                {
                    _siteManagerNetworkGrid.Visibility = (_device.NeedCheckClock()? Visibility.Visible : Visibility.Hidden);
                    _siteManagerNetworkGrid.Height     = (_device.NeedCheckClock()? double.NaN : 0 );
                }
                if (_danteNetworkGrid != null)
                {
                    // The audio-network section is shown only for devices where IsDante is true.
                    // The Apply handler still parses and sends both ports' fields in either case.
                    _danteNetworkGrid.Visibility = (_device.IsDante() ? Visibility.Visible : Visibility.Hidden);
                    _danteNetworkGrid.Height = (_device.IsDante() ? double.NaN : 0);
                }

                // Password set and locked shows the locked icon. Password set and unlocked shows
                // the unlocked icon. No password shows neither icon.
                if(_deviceLocked != null && _deviceUnlocked != null)
                {
                    _deviceLocked.Visibility        = (_device.IsDeviceHasPassword() && _device.IsDeviceLocked() ? Visibility.Visible : Visibility.Hidden);
                    _deviceUnlocked.Visibility      = (_device.IsDeviceHasPassword() && !_device.IsDeviceLocked() ? Visibility.Visible : Visibility.Hidden);
                }

                // The test section is shown only for devices that support the network test.
                if(_testNetworkGrid != null)
                {
                    _testNetworkGrid.Visibility     = (_device.IsSupportNetworkTest()? Visibility.Visible : Visibility.Hidden);
                    _testNetworkGrid.Height         = (_device.IsSupportNetworkTest()? double.NaN : 0 );
                }

                if(_securityGrid != null)
                {
                    _securityGrid.Visibility        = (_device.IsSupportPassword() ? Visibility.Visible : Visibility.Hidden);
                    _securityGrid.Height            = (_device.IsSupportPassword() ? double.NaN : 0 );

                    // Password buttons appear only while online. Clear is enabled only when a
                    // password is set.
                    _devicePasswordUpdate.Visibility = _online ? Visibility.Visible : Visibility.Hidden;
                    _devicePasswordClear.Visibility = _online ? Visibility.Visible : Visibility.Hidden;

					// With no password there is nothing to clear, so the Clear button is disabled
					// while it stays visible.
					_devicePasswordClear.IsEnabled	= _device.IsDeviceHasPassword();

					_deviceSecurityStatus.Content	= _device.IsDeviceHasPassword()? EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_265) : EvlerioLiteral.GetString(EvlerioLiteralID.MESSAGE_ID_266);
                }

                if(_networkGrid != null)
                {
                    // The network section is shown only for devices whose network can be set.
                    _networkGrid.Visibility         = (_device.IsSupportSetNetwork() ? Visibility.Visible : Visibility.Hidden);
                    _networkGrid.Height             = (_device.IsSupportSetNetwork() ? double.NaN : 0 );

                    if(_networkApplyGrid != null)
                    {
                        // The change/apply row appears only while online. Its height follows the
                        // same 0/NaN rule as the sections above.
                        _networkApplyGrid.Visibility = _online ? Visibility.Visible : Visibility.Hidden;
                        _networkApplyGrid.Height     = _online ? double.NaN : 0;

                        // Outside editing, every refresh puts the buttons back into the not-editing
                        // layout: Change shown, Apply and Cancel hidden.
                        if(!editing)
                        {
                            _deviceNetworkApply.Visibility = Visibility.Hidden;
                            _deviceNetworkCancel.Visibility = Visibility.Hidden;
                            _deviceNetworkChange.Visibility = Visibility.Visible;
                        }
                    }
                }

                // This block runs only when all four test widgets exist. It also runs in edit mode
                // and in the middle of a test, replacing a "wait" text with N/A.
                if(_deviceTCPTest != null && _deviceTCPTestResult != null && _deviceUDPTest != null && _deviceUDPTestResult != null)
                {
                    // Tests can be started only while online. Every refresh resets both results to
                    // "N/A".
                    _deviceTCPTest.IsEnabled            = _online;
                    _deviceTCPTestResult.Text           = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_N_A);

                    _deviceUDPTest.IsEnabled            = _online;
                    _deviceUDPTestResult.Text           = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_N_A);
                }

                // Clock fields are filled only for devices that show the clock section, and never
                // during editing.
                if(_device.NeedCheckClock() && !editing){
                    if(_deviceDNS != null)
                    {
                        // The DNS address is shown in the same dotted form as the other addresses.
                        _deviceDNS.Text      = EvlerioUtility.IpAddressToString(_device.GetDNSIP());
                    }
                    // The device stores its zone as a value string. If no known zone matches that
                    // value, the combo box shows "Custom" and daylight saving is unchecked. The
                    // raw value always goes into the custom-zone box.
                    EvlerioTimeZoneItem timeZone = EvlerioTimeZone.GetTimeZoneByValue(_device.GetTimeZone());
                    if(_deviceTimeZone != null)
                    {
                        if(timeZone != null)
                        {
                            // Assigning Text to this non-editable combo box selects the item whose
                            // content matches, which can raise SelectionChanged. The custom box
                            // and daylight-saving box are written after this, so their values take
                            // effect.
                            _deviceTimeZone.Text    = timeZone.GetName();
                        }
                        else
                        {
                            _deviceTimeZone.Text    = CUSTOM_TIME_ZONE;
                        }
                    }
                    if(_deviceCustomTimeZone != null)
                    {
                        // The raw value is written even when a named zone matched, so the box
                        // matches the value a named selection would have copied in.
                        _deviceCustomTimeZone.Text   = _device.GetTimeZone();
                    }
                    if(_deviceDLS != null)
                    {
                        _deviceDLS.IsChecked   = (timeZone != null) && timeZone.HasDayLightSaving();
                    }
                    if(_deviceNTP != null)
                    {
                        // NTP is shown as the device reports it, independent of the zone.
                        _deviceNTP.IsChecked   = _device.GetDeviceNTPEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Any device property change redraws the whole dialog.
        /// </summary>
        private void devicePropertyChangedHandler(object sender, EvlerioDevicePropertyChangedEventArgs e)
        {
            // This handler is attached directly, with no Dispatcher.Invoke, so it relies on the
            // event being raised on the UI thread.
            this.RefreshObject();
        }

        /// <summary>
        /// Asks for a new name, confirms it, and sends it to the device. The name shown updates
        /// later, through the device's own change events.
        /// </summary>
        private void updateDeviceNameHandler(object sender, RoutedEventArgs e)
        {
            // userInput and result hold the typed name and the error message returned by the
            // device call.
            string  userInput;
            string  result = null;

            // Renaming is refused up front while offline.
            if((_device == null) || !_device.IsOnline() )
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DEVICE_MUST_BE_ONLINE_TO_SET_NAME));
                return;
            }

			// A null or empty return both go to the "name not blank" error below, so cancelling
			// the prompt also shows that message.
			userInput = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SET_DEVICE_NAME), EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_DEVICE_NAME_TITLE), null);

            // Only non-empty input is sent. The user confirms the new name before
            // StartDeviceNameLoad. On failure, the device call's message is shown as given.
            if(userInput != null && userInput != "")
            {
                if(EvlerioWindowsUtility.ShowOKCancelMessageBox(String.Format(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_UPDATE_NAME),userInput))){
                    // StartDeviceNameLoad returns false on failure and writes its reason into
                    // result, which is shown unchanged.
                    if(!_device.StartDeviceNameLoad(userInput, ref result))
                    {
                        EvlerioWindowsUtility.ShowErrorMessageBox(result);
                    }
                }
            }
			else
			{
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_NOT_BLANK));
			}
        }

        /// <summary>
        /// Sets a new password. It checks the current one when it exists, asks for the new one
        /// twice, validates it, and then stores it on the device and in the saved device list.
        /// </summary>
        private void passwordChangeHandler(object sender, RoutedEventArgs e)
        {
            string  userInput;
            string  userInputConfirm;
            string	currentPassword;
			string	result = null;

            // With no device loaded, the click does nothing.
            if(_device == null)
			{
				return;
			}

			// A current password is asked for only when one is set on the device.
			currentPassword = _device.GetPassword0();

			if(currentPassword != null && currentPassword != "")
			{
				userInput = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_ENTER_CURRENT_PASSWORD), EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_TITLE), null);
                // A null return from the prompt stops here without a message. An empty string goes
                // on to the comparison.
                if(userInput == null)
                {
                    return;
                }

                // Input is upper-cased before comparing, so the match is case-insensitive only if
                // the stored password is itself upper case.
                userInput = userInput.ToUpper();

				// Example: if the stored password is "ABC1", typing "abc1" is upper-cased to
				// "ABC1" and passes.
				if(userInput != currentPassword)
				{
                    EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_NOT_MATCH));
					return;
				}
			}

			userInput = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_ENTER_NEW_PASSWORD), EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_TITLE), null);
            // A null return stops silently. An empty new password is left for CheckValidPassword
            // to accept or refuse.
            if(userInput == null)
            {
                return;
            }
            // New passwords are always upper case, both here and in the confirmation.
            userInput = userInput.ToUpper();

			userInputConfirm = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_ENTER_NEW_PASSWORD_CONFIRM), EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_TITLE), null);
            if(userInputConfirm == null)
            {
                return;
            }
            userInputConfirm = userInputConfirm.ToUpper();

			// Both entries are already upper case, so "pass" and "PASS" count as matching.
			if(userInput != userInputConfirm)
			{
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_NOT_MATCH_NEW));
				return;
			}
			else
			{
				// The format check runs only after both entries match, so a mismatch is reported
				// before any format error.
				if(!EvlerioUtility.CheckValidPassword(userInput, ref result))
				{
                    EvlerioWindowsUtility.ShowWarningMessageBox(result);

					return;
				}
			}

			// The device is told first, then the local authentication is set to the same value,
			// and then the device list is saved. The saved list then holds the new password.
			_device.StartDevicePasswordLoad(userInput);
			_device.SetDeviceAuthentication(userInput);
            EvlerioDeviceManager.UpdateXML();
        }

        /// <summary>
        /// Clears the device's password after the current one has been checked and the user has
        /// confirmed.
        /// </summary>
        private void passwordClearHandler(object sender, RoutedEventArgs e)
        {
            string  userInput;
            string	currentPassword;

            if(_device == null)
            {
                return;
            }

			// A device with no current password goes straight to the confirmation prompt.
			currentPassword = _device.GetPassword0();

            if(currentPassword != null && currentPassword != "")
			{
				// Same current-password check as changing the password, with the same
				// upper-casing.
				userInput = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_ENTER_CURRENT_PASSWORD), EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_TITLE), null);
                if(userInput == null)
                {
                    return;
                }
                userInput = userInput.ToUpper();
				if(userInput != currentPassword)
				{
                    EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_PASSWORD_NOT_MATCH));
					return;
				}
			}

            // Cancelling the confirmation leaves the password unchanged.
            if(EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_CONFIRM_CLEAR_PASSWORD)))
            {
				// An empty string is what clears the password on the device. The local
				// authentication and the saved list are left as they were.
				_device.StartDevicePasswordLoad("");
            }
		}


        /// <summary>
        /// Validates every edited address, leaves edit mode, sends the network settings if any
        /// differ from the device, clears the test results, and then handles the clock settings
        /// separately.
        /// </summary>
        private void deviceNetworkApplyHandler(object sender, RoutedEventArgs e)
        {
            // Four-byte buffers that IPAddressToByteArray fills from the dotted text of each
            // field.
            Byte[]  addr1            = new Byte[4];
            Byte[]  mask1            = new Byte[4];
            Byte[]  gate1            = new Byte[4];
            bool    isDHCP1;

            Byte[]  dante1            = new Byte[4];
            Byte[]  danteMask1        = new Byte[4];
            Byte[]  danteGate1        = new Byte[4];
            bool    isDanteDHCP1;

            Byte[]  dante2            = new Byte[4];
            Byte[]  danteMask2        = new Byte[4];
            Byte[]  danteGate2        = new Byte[4];
            bool    isDanteDHCP2;

            // The clock values are only filled in when the device needs the clock section.
            Byte[]  dns               = new Byte[4];
            bool    ntp;
            String customTime;

            // Reused for two separate comparisons: first the network values, then the clock
            // values.
            bool    changed;

            // Every address field is parsed into four bytes before anything is sent. The first
            // invalid field stops the apply and leaves edit mode on.
            if (!EvlerioUtility.IPAddressToByteArray(_deviceIp.Text,addr1)){
                // Each message names the field that failed, so the user can tell which of the nine
                // addresses is wrong.
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_INVALID_IP_1));
                return;
            }
            if (!EvlerioUtility.IPAddressToByteArray(_deviceGateway.Text, gate1)){
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_INVALID_GATEWAY_1));
                return;
            }
            if (!EvlerioUtility.IPAddressToByteArray(_deviceNetmask.Text, mask1)){
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_INVALID_NETMASK_1));
                return;
            }

            // Port 1 is parsed from its text boxes. A DHCP port whose boxes were blanked by
            // RefreshObject is still parsed here.
            if (!EvlerioUtility.IPAddressToByteArray(_danteIp_1.Text, dante1)){
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_INVALID_DANTE_1_IP_1));
                return;
            }
            if (!EvlerioUtility.IPAddressToByteArray(_danteGateway_1.Text, danteGate1)){
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_INVALID_DANTE_1_GATEWAY_1));
                return;
            }
            if (!EvlerioUtility.IPAddressToByteArray(_danteNetmask_1.Text, danteMask1)){
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_INVALID_DANTE_1_NETMASK_1));
                return;
            }

            // Port 2 is parsed the same way.
            if (!EvlerioUtility.IPAddressToByteArray(_danteIp_2.Text, dante2)){
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_INVALID_DANTE_2_IP_1));
                return;
            }
            if (!EvlerioUtility.IPAddressToByteArray(_danteGateway_2.Text, danteGate2)){
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_INVALID_DANTE_2_GATEWAY_1));
                return;
            }
            if (!EvlerioUtility.IPAddressToByteArray(_danteNetmask_2.Text, danteMask2)){
                EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_INVALID_DANTE_2_NETMASK_1));
                return;
            }

            // The cast assumes IsChecked is never null. That holds for these check boxes, which
            // are not three-state.
            isDHCP1 = (bool)_deviceDHCP.IsChecked;
            isDanteDHCP1 = (bool) _danteDHCP_1.IsChecked;
            isDanteDHCP2 = (bool)_danteDHCP_2.IsChecked;

			// From here on the fields are locked and edit mode ends, whether or not anything
			// changed and whether or not the device accepts the change.
			_deviceNetworkChange.Visibility = Visibility.Visible;
			_deviceNetworkApply.Visibility = Visibility.Hidden;
			_deviceNetworkCancel.Visibility = Visibility.Hidden;

            // The lock-down repeats the constructor's read-only state field by field. Changing how
            // a field is locked means changing it here, in Cancel, and in the constructor.
            _deviceIp.Focusable               = false;
            _deviceIp.Opacity                 = FIELD_DISABLED;
            _deviceGateway.Focusable          = false;
            _deviceGateway.Opacity            = FIELD_DISABLED;
            _deviceNetmask.Focusable          = false;
            _deviceNetmask.Opacity            = FIELD_DISABLED;
            _deviceDHCP.Focusable             = false;
            _deviceDHCP.IsEnabled             = false;
            _deviceDHCP.Opacity               = FIELD_DISABLED;

            _danteIp_1.Focusable           = false;
            _danteIp_1.Opacity             = FIELD_DISABLED;
            _danteGateway_1.Focusable      = false;
            _danteGateway_1.Opacity        = FIELD_DISABLED;
            _danteNetmask_1.Focusable      = false;
            _danteNetmask_1.Opacity        = FIELD_DISABLED;
            _danteDHCP_1.Focusable         = false;
            _danteDHCP_1.IsEnabled         = false;
            _danteDHCP_1.Opacity           = FIELD_DISABLED;

            _danteIp_2.Focusable           = false;
            _danteIp_2.Opacity             = FIELD_DISABLED;
            _danteGateway_2.Focusable      = false;
            _danteGateway_2.Opacity        = FIELD_DISABLED;
            _danteNetmask_2.Focusable      = false;
            _danteNetmask_2.Opacity        = FIELD_DISABLED;
            _danteDHCP_2.Focusable         = false;
            _danteDHCP_2.IsEnabled         = false;
            _danteDHCP_2.Opacity           = FIELD_DISABLED;


            // The clock fields are locked here whether or not the device needs the clock section.
            _deviceDNS.Focusable              = false;
            _deviceDNS.Opacity                = FIELD_DISABLED;
            _deviceTimeZone.Focusable         = false;
            _deviceTimeZone.IsEnabled         = false;
            _deviceTimeZone.Opacity           = FIELD_DISABLED;
            _deviceCustomTimeZone.Focusable   = false;
            _deviceCustomTimeZone.Opacity     = FIELD_DISABLED;
            _deviceNTP.Focusable              = false;
            _deviceNTP.IsEnabled              = false;
            _deviceNTP.Opacity                = FIELD_DISABLED;
            _deviceDLS.Focusable              = false;
            _deviceDLS.IsEnabled              = false;
            _deviceDLS.Opacity                = FIELD_DISABLED;

            // ethernet
            changed =   !EvlerioUtility.IsSameIP(addr1, _device.GetDeviceIp()) ||
                        !EvlerioUtility.IsSameIP(gate1, _device.GetDeviceGateway()) ||
                        !EvlerioUtility.IsSameIP(mask1, _device.GetDeviceSubnetMask()) ||

                        isDHCP1 != _device.GetDeviceDHCP() ||

                        !EvlerioUtility.IsSameIP(dante1, _device.GetDanteIp_1()) ||
                        !EvlerioUtility.IsSameIP(danteGate1, _device.GetDanteGateway_1()) ||
                        !EvlerioUtility.IsSameIP(danteMask1, _device.GetDanteSubnetMask_1()) ||

                        isDanteDHCP1 != _device.GetDanteDHCP_1() ||

                        !EvlerioUtility.IsSameIP(dante2, _device.GetDanteIp_2()) ||
                        !EvlerioUtility.IsSameIP(danteGate2, _device.GetDanteGateway_2()) ||
                        !EvlerioUtility.IsSameIP(danteMask2, _device.GetDanteSubnetMask_2()) ||

                        isDanteDHCP2!= _device.GetDanteDHCP_2();

            // Ethernet and audio-network settings go out as one request, sent only when at least
            // one of the twelve values differs from what the device reports.
            if(changed){
                // Example: if only the DHCP box was toggled, the change check is true and all
                // twelve values are sent, including the unchanged addresses. The IsChecked casts
                // give the same values as the flags read earlier.
                if(_device.StartDeviceEthernetInfoLoad(addr1, gate1, mask1, (bool)_deviceDHCP.IsChecked,
                                                        dante1, danteGate1, danteMask1, (bool)_danteDHCP_1.IsChecked,
                                                        dante2, danteGate2, danteMask2, (bool)_danteDHCP_2.IsChecked))
				{
                    // A true return shows an info message. The displayed values change only when
                    // the device reports back through its events.
                    EvlerioWindowsUtility.ShowInfoMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_APPLIED_WARN));
				}
				else
				{
                    // A false return shows a warning. The fields stay locked, showing the values
                    // the user typed, until the next refresh.
                    EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_CAN_NOT_APPLY));
				}
            }

            // Earlier test results no longer apply to the new addresses, so they are cleared.
            _tcpReady.Visibility = Visibility.Hidden;
            _tcpWarning.Visibility = Visibility.Hidden;
            _udpReady.Visibility = Visibility.Hidden;
            _udpWarning.Visibility = Visibility.Hidden;
            _deviceTCPTestResult.Text = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_N_A);
            _deviceUDPTestResult.Text = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_N_A);


            // Clock settings are handled after the network request is already sent. An invalid DNS
            // here stops only this part.
            if(_device.NeedCheckClock()){
                // An invalid DNS reuses the device-IP error message. The clock values are then
                // neither sent nor stored.
                if (!EvlerioUtility.IPAddressToByteArray(_deviceDNS.Text, dns))
                {
                    EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_SETTING_INVALID_IP_1));
                    return;
                }

                // The cast assumes a two-state check box, as with the DHCP boxes above.
                ntp = (bool)_deviceNTP.IsChecked;
                // The custom-zone box always holds the zone value, because choosing a named zone
                // copies its value there. That is why it alone is compared and sent.
                customTime = _deviceCustomTimeZone.Text;

                // Example: a zone value that is the same as the device's, an unchanged DNS, and
                // NTP switched from off to on still count as a change, so both setup requests are
                // sent.
                changed =       !EvlerioUtility.IsSameIP(dns, _device.GetDNSIP()) ||
                                ntp != _device.GetDeviceNTPEnabled() ||
                                customTime !=_device.GetTimeZone();

                if(changed){
                    // Both setup requests go to the device before the local copies are updated, so
                    // the next comparison is made against the values just sent.
                    _device.StartDeviceDNSSetup(dns);
                    _device.StartDeviceTimeZoneSetup(customTime, ntp);

                    // Updating the local copies at once means that RefreshObject, run before the
                    // device reports back, shows these values rather than the old ones.
                    _device.SetTimeZone(customTime);
                    _device.SetDNSIP(dns);
                    _device.SetDeviceNTPEnabled(ntp);
                }
            }
        }

        /// <summary>
        /// Leaves edit mode without sending anything. The refresh at the end reloads every field
        /// from the device and discards the edits.
        /// </summary>
        private void deviceNetworkCancelHandler(object sender, RoutedEventArgs e)
        {
            // Hiding Apply here clears the edit-mode flag before RefreshObject runs, so the
            // refresh overwrites every editable field.
            _deviceNetworkChange.Visibility = Visibility.Visible;
            _deviceNetworkApply.Visibility = Visibility.Hidden;
            _deviceNetworkCancel.Visibility = Visibility.Hidden;

            _deviceIp.Focusable                 = false;
            _deviceIp.Opacity                   = FIELD_DISABLED;
            _deviceGateway.Focusable            = false;
            _deviceGateway.Opacity              = FIELD_DISABLED;
            _deviceNetmask.Focusable            = false;
            _deviceNetmask.Opacity              = FIELD_DISABLED;
            _deviceDHCP.Focusable               = false;
            _deviceDHCP.IsEnabled               = false;
            _deviceDHCP.Opacity                 = FIELD_DISABLED;

            // Each port's field lock is repeated separately, matching the Apply handler's
            // lock-down.
            _danteIp_1.Focusable                = false;
            _danteIp_1.Opacity                  = FIELD_DISABLED;
            _danteGateway_1.Focusable           = false;
            _danteGateway_1.Opacity             = FIELD_DISABLED;
            _danteNetmask_1.Focusable           = false;
            _danteNetmask_1.Opacity             = FIELD_DISABLED;
            _danteDHCP_1.Focusable              = false;
            _danteDHCP_1.IsEnabled              = false;
            _danteDHCP_1.Opacity                = FIELD_DISABLED;

            _danteIp_2.Focusable                = false;
            _danteIp_2.Opacity                  = FIELD_DISABLED;
            _danteGateway_2.Focusable           = false;
            _danteGateway_2.Opacity             = FIELD_DISABLED;
            _danteNetmask_2.Focusable           = false;
            _danteNetmask_2.Opacity             = FIELD_DISABLED;
            _danteDHCP_2.Focusable              = false;
            _danteDHCP_2.IsEnabled              = false;
            _danteDHCP_2.Opacity                = FIELD_DISABLED;

            // The clock fields are relocked only on devices that show that section.
            if (_device.NeedCheckClock()) { 
                _deviceDNS.Focusable                = false;
                _deviceDNS.Opacity                  = FIELD_DISABLED;
                _deviceTimeZone.Focusable           = false;
                _deviceTimeZone.IsEnabled           = false;
                _deviceTimeZone.Opacity             = FIELD_DISABLED;
                _deviceCustomTimeZone.Focusable     = false;
                _deviceCustomTimeZone.Opacity       = FIELD_DISABLED;
                _deviceNTP.Focusable                = false;
                _deviceNTP.IsEnabled                = false;
                _deviceNTP.Opacity                  = FIELD_DISABLED;
                _deviceDLS.Focusable                = false;
                _deviceDLS.IsEnabled                = false;
                _deviceDLS.Opacity                  = FIELD_DISABLED;
            }
            // With Apply hidden, this refresh reloads all fields, which discards the user's edits.
            this.RefreshObject();
        }

        /// <summary>
        /// Enters edit mode. Apply and Cancel are the only ways out.
        /// </summary>
        private void deviceNetworkChangeHandler(object sender, RoutedEventArgs e)
        {
            // After Apply becomes visible, RefreshObject leaves the editable fields alone until
            // Apply or Cancel hides it again.
            _deviceNetworkChange.Visibility = Visibility.Hidden;
            _deviceNetworkApply.Visibility = Visibility.Visible;
            _deviceNetworkCancel.Visibility = Visibility.Visible;
            // The check boxes get IsEnabled=true as well, because the constructor and the
            // lock-down paths disable them and not only make them unfocusable.
            _deviceIp.Focusable                 = true;
            _deviceIp.Opacity                   = FIELD_ENABLED;
            _deviceGateway.Focusable            = true;
            _deviceGateway.Opacity              = FIELD_ENABLED;
            _deviceNetmask.Focusable            = true;
            _deviceNetmask.Opacity              = FIELD_ENABLED;
            _deviceDHCP.Focusable               = true;
            _deviceDHCP.IsEnabled               = true;
            _deviceDHCP.Opacity                 = FIELD_ENABLED;

            // Both audio-network ports are unlocked even on devices whose audio-network section is
            // hidden.
            _danteIp_1.Focusable                = true;
            _danteIp_1.Opacity                  = FIELD_ENABLED;
            _danteGateway_1.Focusable           = true;
            _danteGateway_1.Opacity             = FIELD_ENABLED;
            _danteNetmask_1.Focusable           = true;
            _danteNetmask_1.Opacity             = FIELD_ENABLED;
            _danteDHCP_1.Focusable              = true;
            _danteDHCP_1.IsEnabled              = true;
            _danteDHCP_1.Opacity                = FIELD_ENABLED;

            _danteIp_2.Focusable                = true;
            _danteIp_2.Opacity                  = FIELD_ENABLED;
            _danteGateway_2.Focusable           = true;
            _danteGateway_2.Opacity             = FIELD_ENABLED;
            _danteNetmask_2.Focusable           = true;
            _danteNetmask_2.Opacity             = FIELD_ENABLED;
            _danteDHCP_2.Focusable              = true;
            _danteDHCP_2.IsEnabled              = true;
            _danteDHCP_2.Opacity                = FIELD_ENABLED;

            // Clock fields are unlocked only when the section is shown. The DLS check box is not
            // unlocked here, so it stays read-only and follows the zone selection.
            if (_device.NeedCheckClock())
            {
                _deviceDNS.Focusable = true;
                _deviceDNS.Opacity = FIELD_ENABLED;
                _deviceTimeZone.Focusable = true;
                _deviceTimeZone.IsEnabled = true;
                _deviceTimeZone.Opacity = FIELD_ENABLED;
                _deviceNTP.Focusable = true;
                _deviceNTP.IsEnabled = true;
                _deviceNTP.Opacity = FIELD_ENABLED;
                // The custom-zone box becomes editable only when "Custom" is selected. Otherwise
                // it shows the value of the chosen zone.
                ComboBoxItem timeZoneItem = (ComboBoxItem)_deviceTimeZone.SelectedItem;
                // tzi stays null when nothing is selected, which unlocks nothing and leaves the
                // custom box read-only.
                string tzi = null;
                if (timeZoneItem != null)
                {
                    tzi = (string)timeZoneItem.Content;
                }
                if (tzi == CUSTOM_TIME_ZONE)
                {
                    _deviceCustomTimeZone.Focusable = true;
                    _deviceCustomTimeZone.Opacity = FIELD_ENABLED;
                }
                else
                {
                    _deviceCustomTimeZone.Focusable = false;
                    _deviceCustomTimeZone.Opacity = FIELD_DISABLED;
                }
            }
        }

        /// <summary>
        /// Starts a TCP test and a 1000 ms timeout thread. The result is shown by whichever arrives
        /// first, the success event or the timeout.
        /// </summary>
        private void deviceTCPTestHandler(object sender, RoutedEventArgs e)
        {
            Thread  tcpTimerThread;

            // A new Thread is a foreground thread by default, so it runs its full sleep even while
            // the window is hidden.
            tcpTimerThread = new Thread(checkTCPtest);

            // The result text shows the "wait" literal until uiThread_CheckTCPTest replaces it.
            _deviceTCPTestResult.Text = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_TCP_UDP_WAIT);
            // The button stays disabled until uiThread_CheckTCPTest has shown a result, so only
            // one TCP test runs at a time.
            _deviceTCPTest.IsEnabled = false;
            _tcpTestInProgress = true;
            // Clearing the success flag first means a success event left over from an earlier test
            // cannot count for this one.
            _tcpTestOkay = false;

            // Subscribe before starting the test so a reply that arrives quickly is not missed.
            _device.DeviceTCPTestOkay += new StatusChangedEventHandler(netThread_DeviceTCPTestOkayHandler);

            // The result comes back in one of two ways: through
            // netThread_DeviceTCPTestOkayHandler, or through the timeout thread after
            // TCP_TEST_TIMER. uiThread_CheckTCPTest accepts only the first of them, because it
            // clears _tcpTestInProgress.
            _device.StartDeviceTCPTest();
            _tcpReady.Visibility = Visibility.Hidden;
            _tcpWarning.Visibility = Visibility.Hidden;

           // The timer starts after the request is sent, so the 1000 ms window is measured from
           // after the send.
           tcpTimerThread.Start();
        }

        /// <summary>
        /// Starts a UDP test with a 4000 ms timeout, following the same pattern as the TCP test.
        /// </summary>
        private void deviceUDPTestHandler(object sender, RoutedEventArgs e)
        {
            Thread udpTimerThread;

            udpTimerThread = new Thread(checkUDPtest);

           // The result text shows the "wait" literal until uiThread_CheckUDPTest replaces it.
           _deviceUDPTestResult.Text = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_UDP_WAIT);
            // The button stays disabled until uiThread_CheckUDPTest has shown a result, so only
            // one UDP test runs at a time.
            _deviceUDPTest.IsEnabled = false;
            _udpTestInProgress = true;
            // Clearing the success flag first means only a success event after this point counts.
            _udpTestOkay = false;

            // This subscribes to a static event on EvlerioDevice, not to an event on _device. The
            // handler receives every raise of that event for as long as the subscription lasts.
            EvlerioDevice.DeviceUDPTestOkay += new StatusChangedEventHandler(netThread_DeviceUDPTestOkayHandler);

            _device.StartDeviceUDPTest();
            _udpReady.Visibility = Visibility.Hidden;
            _udpWarning.Visibility = Visibility.Hidden;

            // The UDP timeout window starts after the request has been sent.
            udpTimerThread.Start();
        }

        /// <summary>
        /// Runs on a worker thread. After TCP_TEST_TIMER (1000 ms) it stops listening and asks the
        /// UI thread to settle the result. If no success event came in by then, the test is
        /// reported as failed.
        /// </summary>
        private void checkTCPtest(){

            Thread.Sleep(TCP_TEST_TIMER);
            // After Done, _device is null. In that case the timer ends quietly and the button
            // stays disabled until the next refresh re-enables it.
            if(_device != null){
                // Unsubscribing at the timeout means a reply after 1000 ms is not counted. The UI
                // check would ignore it anyway, because the in-progress flag is already cleared by
                // then.
                _device.DeviceTCPTestOkay -= new StatusChangedEventHandler(netThread_DeviceTCPTestOkayHandler);
                // Invoke blocks this worker thread until the UI thread has run the check.
                this.Dispatcher.Invoke(new UpdateUIObject(this.uiThread_CheckTCPTest), new object[] { });
            }
        }

        private void checkUDPtest(){

            // The UDP test allows UDP_TEST_TIMER (4000 ms) for a reply before the UI thread
            // reports failure.
            Thread.Sleep(UDP_TEST_TIMER);

            // Unsubscribing here means a UDP reply after the 4 s window is not counted. The UI
            // check would ignore it anyway, because _udpTestInProgress is cleared by then.
            EvlerioDevice.DeviceUDPTestOkay -= new StatusChangedEventHandler(netThread_DeviceUDPTestOkayHandler);
            // The UI-thread check shows a failure unless the success handler set _udpTestOkay
            // before this call.
            this.Dispatcher.Invoke(new UpdateUIObject(this.uiThread_CheckUDPTest), new object[] { });
        }

        /// <summary>
        /// Runs on the thread that raises the device's success event, not on the UI thread.
        /// </summary>
        private void netThread_DeviceTCPTestOkayHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            // Set the flag before handing over to the UI thread so that uiThread_CheckTCPTest
            // reads it as true.
            _tcpTestOkay = true;
            this.Dispatcher.Invoke(new UpdateUIObject(this.uiThread_CheckTCPTest), new object[] { });
        }

        /// <summary>
        /// Because the subscription is static, this handler also runs for UDP success events raised
        /// by other devices while the test window is open.
        /// </summary>
        private void netThread_DeviceUDPTestOkayHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            // Set the flag before handing over to the UI thread so that uiThread_CheckUDPTest
            // reads it as true.
            _udpTestOkay = true;
            this.Dispatcher.Invoke(new UpdateUIObject(this.uiThread_CheckUDPTest), new object[] { });
        }

        /// <summary>
        /// Ends the session with the current device and hides the window. It is called by the Done
        /// button and by the Closing handler.
        /// </summary>
        private void doneHandler(object sender, RoutedEventArgs e)
        {
			if(_device != null)
			{
                // Edits not yet applied are dropped, so the next device's refresh fills the fields.
                if (_deviceNetworkApply != null && _deviceNetworkApply.Visibility == Visibility.Visible)
                    this.deviceNetworkCancelHandler(sender, e);
                // Removing with a freshly built delegate works because delegates compare equal by
                // target and method. These must list the same four handlers that LoadDeviceDetail
                // attaches.
                _device.DevicePropertyChanged       -= new PropertyChangedEventHandler(devicePropertyChangedHandler);
                _device.DeviceStatusUpdate          -= new StatusChangedEventHandler(netThread_DeviceStatusUpdateHandler);
                _device.NetworkModified             -= new NetworkDeviceModifiedEventHandler(netThread_DeviceNetworkModifiedHandler);
                _device.DeviceReady                 -= new StatusChangedEventHandler(netThread_DeviceReady);

                // After this, RefreshObject does nothing, and a pending TCP timeout skips its UI
                // update, until another device is loaded.
                _device = null;
			}

			// Done hides rather than closes. Before that it detaches all four device events and
			// drops _device, so a later LoadDeviceDetail starts with no handlers left from the
			// previous device.
			this.Hide();
        }

		/// <summary>
		/// Runs whenever the window is asked to close, including from ExitDialog.
		/// </summary>
		private void networkDeviceDetail_ClosingHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // doneHandler is called with a null RoutedEventArgs, which it does not read. The
            // device is detached even when the close is allowed to go through.
            this.doneHandler(sender, null);

            // The window is reused rather than destroyed. Closing is cancelled unless ExitDialog
            // set _exit first, so the title-bar close button only hides it, the same as Done.
            if(e != null && !_exit)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs on a network thread each time the device reports a status change.
        /// </summary>
        private void netThread_DeviceStatusUpdateHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            // A null argument is logged and dropped, leaving the online state unchanged.
            if(e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NetworkDeviceDetail->NetThread_DeviceStatusUpdateHandler: Event argument is null. not processed");

                return;
            }

            // This is written on a network thread. RefreshObject reads IsOnline again anyway, on
            // the UI thread.
            _online = e._online;

            // Invoke blocks this network thread until the UI thread has finished the refresh.
            this.Dispatcher.Invoke(new UpdateUIObject(this.uiThread_SetDeviceOnlineStatusHandler), new object[] { } );
        }

        /// <summary>
        /// Runs on a network thread when the device reports new network settings. The refresh
        /// leaves the fields alone while the user is editing.
        /// </summary>
        private void netThread_DeviceNetworkModifiedHandler(object sender, EvlerioDevicePropertyChangedEventArgs e)
        {
            // _updateLock is static, so it is shared by every instance of this dialog.
            // Dispatcher.Invoke blocks until the UI thread has run the refresh, so
            // network-modified refreshes from several threads happen one at a time.
            lock(_updateLock)
            {
                this.Dispatcher.Invoke(new UpdateUIDeviceModified(this.uiThread_DeviceNetworkModifiedHandler), new object[] { });
            }
        }

        /// <summary>
        /// Runs on a network thread when the device reports whether it is ready.
        /// </summary>
        private void netThread_DeviceReady(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            if(e == null)
            {
                // A null argument is logged and dropped, and no refresh happens.
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NetworkDeviceDetail->netThread_DeviceReady: Event argument is null. not processed");

                return;
            }

            // Both branches end in the same full refresh. Each is kept as a separate handler for
            // its own state.
            if(e._online)
            {
                this.Dispatcher.Invoke(new UpdateUIObject(this.uiThread_EnableDeviceHandler), new object[] { } );
            }
            else
            {
                this.Dispatcher.Invoke(new UpdateUIObject(this.uiThread_DisableDeviceHandler), new object[] { } );
            }
        }

        /// <summary>
        /// Each of these UI-thread targets matches the argument-free delegate passed to
        /// Dispatcher.Invoke, and each performs the same full refresh.
        /// </summary>
        private void uiThread_SetDeviceOnlineStatusHandler()
        {
            this.RefreshObject();
        }

        private void uiThread_DeviceNetworkModifiedHandler()
        {
            this.RefreshObject();
        }

        private void uiThread_DisableDeviceHandler()
        {
            this.RefreshObject();
        }

        private void uiThread_EnableDeviceHandler()
        {
            this.RefreshObject();
        }

        /// <summary>
        /// Runs on the UI thread, from either the TCP success handler or the TCP timeout thread.
        /// </summary>
        private void uiThread_CheckTCPTest()
        {
            // Both the success event and the timeout end up here. Whichever arrives first shows
            // the result and clears the flag, so the second call does nothing.
            if(_tcpTestInProgress)
            {
                _tcpTestInProgress = false;

                if(_tcpTestOkay)
                {
                    // Success shows the ready icon and hides the warning icon. Failure does the
                    // opposite.
                    _deviceTCPTestResult.Text = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_TCP_OKAY);
                    _tcpReady.Visibility = Visibility.Visible;
                    _tcpWarning.Visibility = Visibility.Hidden;
                }
                else
                {
                    _deviceTCPTestResult.Text = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_TCP_FAIL);
                    _tcpReady.Visibility = Visibility.Hidden;
                    _tcpWarning.Visibility = Visibility.Visible;
                }

                // The button is re-enabled even when the device has gone offline in the meantime.
                // The next refresh sets it from the online state again.
                _deviceTCPTest.IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread, from either the UDP success handler or the UDP timeout thread.
        /// </summary>
        private void uiThread_CheckUDPTest()
        {
            // Both the success event and the timeout end up here. Whichever arrives first shows
            // the result and clears the flag, so the second call does nothing.
            if(_udpTestInProgress)
            {
                _udpTestInProgress = false;

                if(_udpTestOkay)
                {
                    // Success shows the ready icon and hides the warning icon. Failure does the
                    // opposite.
                    _deviceUDPTestResult.Text = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_UDP_OKAY);
                    _udpReady.Visibility = Visibility.Visible;
                    _udpWarning.Visibility = Visibility.Hidden;
                }
                else
                {
                    _deviceUDPTestResult.Text = EvlerioLiteral.GetString(EvlerioLiteralID.DIALOG_NETWORK_NAME_UDP_FAIL);
                    _udpReady.Visibility = Visibility.Hidden;
                    _udpWarning.Visibility = Visibility.Visible;
                }

                // The button is enabled again so another UDP test can be started.
                _deviceUDPTest.IsEnabled = true;
            }
        }

        /// <summary>
        /// For a named zone, the zone's value is written into the custom box and its
        /// daylight-saving flag is copied, so Apply sends that value. "Custom" unchecks daylight
        /// saving and lets the value be typed in.
        /// </summary>
        void _deviceTimeZone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem timeZoneItem;
            string tzi = null;
            // This reads the item that is selected now. Assigning Text in RefreshObject changes
            // the selection before this handler runs.
            timeZoneItem = (ComboBoxItem)_deviceTimeZone.SelectedItem;
            if (timeZoneItem != null)
            {
                tzi = (string)timeZoneItem.Content;
            }
            if (tzi == CUSTOM_TIME_ZONE)
            {
                // The typed value is kept when switching to Custom. Only daylight saving is
                // cleared.
                _deviceDLS.IsChecked = false;
                _deviceCustomTimeZone.Focusable = true;
                _deviceCustomTimeZone.Opacity = FIELD_ENABLED;
            }
            else
            {
                // A name with no match, including no selection at all, blanks the value and
                // unchecks daylight saving.
                EvlerioTimeZoneItem item = EvlerioTimeZone.GetTimeZoneByName(tzi);
                if (item != null)
                {
                    _deviceCustomTimeZone.Text = item.GetValue();
                    _deviceDLS.IsChecked = item.HasDayLightSaving();
                }
                else
                {
                    _deviceCustomTimeZone.Text = "";
                    _deviceDLS.IsChecked = false;
                }
                // A named zone always locks the custom box again, even if it was unlocked under
                // Custom.
                _deviceCustomTimeZone.Focusable = false;
                _deviceCustomTimeZone.Opacity = FIELD_DISABLED;
            }
        }
    }
}
