using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Evlerio.Windows.Utilities;
using Evlerio.Utilities;
using Evlerio.GalteRel.DeviceUIs;
using Evlerio.ObjectID;
using Evlerio.EvlerioProxys;
using Evlerio.Network;
using Evlerio.GalteRel.Containers;
using System.IO;
using Evlerio.EvlerioDevices;
using System.Threading;

namespace Evlerio.GalteRel.Dialogs
{
    /// <remarks>
    /// A window that contains viewer of entire networks of devices connected.
    /// </remarks>
    public partial class NetworkManagement : Window
    {
        private static object _updateLock = new object();

        #region XPart Variable Names
        private const string XPART_GRID     = "XPART_Network_Main_Grid";
        private const string XPART_SCROLL   = "XPART_Network_Main_Scroll";
        private const string XPART_CANVAS   = "XPART_Network_Main_Canvas";
        private const string XPART_REFRESH  = "XPART_Refresh";
        private const string XPART_CLOSE    = "XPART_Close";
        #endregion

        #region Unit Placement Related Variables
        private const int X_POSITION_INCREMENT      = 270;
        private const int Y_POSITION_INCREMENT      = 170;
        private const int X_START_POS               = 20;
        private const int Y_START_POS               = 20;

        private int _current_X = X_START_POS;
        private int _current_Y = Y_START_POS;
        #endregion

        private Grid _networkGrid;
        private ScrollViewer _scrollviewer;
        private Canvas _canvas;

        private Button _close;
        private Button _refresh;

        private Hashtable _deviceList = new Hashtable();

        private int _max_width = 0;
        private int _max_height = 0;
        private bool _exit = false;

        private EvlerioConfigMessageUDPClient _configUDPClient = null;
        private EvlerioPhysicalDevice _systemDevice = null;

        /// <remarks>
        /// Class Constructor
        /// </remarks>
        public NetworkManagement()
        {
            this.InitializeComponent();

            ulong[] deviceList = null;
            EvlerioPhysicalDevice device = null;

            _networkGrid    = this.FindName(XPART_GRID)     as Grid;
            _scrollviewer   = this.FindName(XPART_SCROLL)   as ScrollViewer;
            _canvas         = this.FindName(XPART_CANVAS)   as Canvas;

            _close          = this.FindName(XPART_CLOSE)    as Button;
            _refresh        = this.FindName(XPART_REFRESH)  as Button;

            // Without these three parts the window shows no device tiles and attaches no handlers,
            // not even the close handler, so a close from the title bar is not turned into a hide.
            if ((_networkGrid == null) || (_canvas == null) || (_scrollviewer == null))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkManagement->Initialize: Null Grid or Scroll or Canvas");
                return; //sanity check
            }

            deviceList = EvlerioDeviceManager.GetDeviceIDList();

            if ( deviceList != null )
            {
                for ( int deviceNumber = 0; deviceNumber < deviceList.Count(); deviceNumber++ )
                {
                    device = EvlerioDeviceManager.GetDevice(deviceList[deviceNumber]);

                    if (device != null)
                    {
                        this.addDeviceToPanel(device);
                    }
                }
            }

            _scrollviewer.SizeChanged += new SizeChangedEventHandler(this.canvasResizeHandler);

            if ( _close != null )
            {
                _close.Click += new RoutedEventHandler(this.close_ClickHandler);
            }

            if (_refresh != null)
            {
                _refresh.Click += new RoutedEventHandler(this.refresh_ClickHandler);
            }

            this.Closing += new System.ComponentModel.CancelEventHandler(this.networkManagement_ClosingHandler);
            // The subscription is never removed here; it stays as long as the window is hidden
            // rather than closed.
            EvlerioDeviceManager.NewDeviceUpdate +=new NewDeviceEventHandler(this.NetworkThread_NewDeviceUpdateHandler);
        }

        /// <remarks>
        /// Cleanup the UIs and the device list
        /// </remarks>
        public void Cleanup()
        {
            EvlerioDeviceManager.NewDeviceUpdate -= new NewDeviceEventHandler(this.NetworkThread_NewDeviceUpdateHandler);
            lock (_updateLock)
            {
                NetworkDialogDeviceUI ndui = null;

                foreach (ulong deviceID in _deviceList.Keys)
                {
                    ndui = (NetworkDialogDeviceUI)_deviceList[deviceID];

                    if (ndui != null)
                    {
                        ndui.Cleanup();
                    }
                }

                // Each tile is cleaned up before the list is emptied; the tiles stay on the canvas
                // until the next relayout.
                _deviceList.Clear();
            }
        }

        /// <remarks>
        /// Load the icon for the dialog
        /// </remarks>
        public void LoadIcon(ImageSource iconImage)
        {
            this.Icon = iconImage;
        }

        public void LoadNetowrkConfigClient(EvlerioConfigMessageUDPClient configUDPClient, EvlerioPhysicalDevice systemDevice)
        {
            _configUDPClient = configUDPClient;
            _systemDevice = systemDevice;
        }

        public void ExitDialog()
        {
            _exit = true;

            this.Close();
        }

        #region Private Methods

        /// <remarks>
        /// Add a device into the UI, if the device exist, repace it,
        /// the position will determine if there is any enough space on one line
        /// left to put all the UIs
        /// </remarks>
        private void addDeviceToPanel(EvlerioDeviceID deviceID)
        {
            if (deviceID == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkManagement->addDeviceToPanel: Null device object");
                return;
            }

            if ( _canvas != null )
            {
                _max_width = Convert.ToInt32(_canvas.ActualWidth);
            }

            // A device already shown is skipped rather than replaced, so repeated discovery events
            // for one device ID add no second tile.
            if (!_deviceList.ContainsKey(deviceID.GetDeviceID()))
            {
                // Tiles are 270 wide, so with a canvas 900 wide and a start at 20 the fourth tile
                // would need 20 + 3*270 + 270 = 1100 > 900 and wraps; three tiles fit per row.
                // When the canvas has no width yet every tile wraps to its own row.
                if (_current_X + X_POSITION_INCREMENT > _max_width)
                {
                    _current_X = X_START_POS;
                    _current_Y += Y_POSITION_INCREMENT;
                }

                if (_current_Y + Y_POSITION_INCREMENT > _max_height)
                {
                    _max_height = _current_Y + Y_POSITION_INCREMENT;
                    // The canvas is kept at least as tall as the visible scroll area and grows
                    // with the rows, so the vertical scroll bar appears only once the tiles
                    // overflow.
                    _canvas.Height = (_max_height > _scrollviewer.ActualHeight) ? _max_height : _scrollviewer.ActualHeight;
                }

                NetworkDialogDeviceUI nd = new NetworkDialogDeviceUI();
                nd.InitializeDevice(deviceID, _canvas, _scrollviewer);
                nd.ObjectDeleted += new ObjectSelectedEventHandler(deviceObjectDeletedHandler);
                nd.ObjectSelected += new ObjectSelectedEventHandler(deviceObjectSelectedHandler);
                _canvas.Children.Add(nd);

                nd.SetPosition(_current_X, _current_Y);

                _deviceList.Add(deviceID.GetDeviceID(), nd);

                _current_X += X_POSITION_INCREMENT;
            }
        }

        /// <remarks>
        /// Reposition the UI, when a new device is added/removed
        /// </remarks>
        private void repositionDeviceUI( )
        {
            // Layout restarts from the top left on every call; tiles are placed in the order of
            // the hashtable keys, which is not the order they were added, so positions may shift
            // after a relayout.
            _current_X = X_START_POS;
            _current_Y = Y_START_POS;
            _max_height = 0;
            
            //Synchronize use
            lock (_updateLock)
            {
                NetworkDialogDeviceUI nd = null;

                foreach (ulong deviceID in _deviceList.Keys)
                {
                    nd = (NetworkDialogDeviceUI)_deviceList[deviceID];

                    if (nd != null)
                    {
                        //remove if this is the case, do not remove it, let the singnal thread checks
                        if (nd.isRemoved())
                        {
                            //remove the device UI from the panel
                            _canvas.Children.Remove(nd);
                        }
                        else
                        {
                            if (_current_X + X_POSITION_INCREMENT > _max_width)
                            {
                                _current_X = X_START_POS;
                                _current_Y += Y_POSITION_INCREMENT;
                            }

                            if (_current_Y + Y_POSITION_INCREMENT > _max_height)
                            {
                                _max_height = _current_Y + Y_POSITION_INCREMENT;
                            }

                            nd.SetPosition(_current_X, _current_Y);

                            _current_X += X_POSITION_INCREMENT;
                        }
                    }
                }

                _canvas.Height = (_max_height > _scrollviewer.ActualHeight) ? _max_height : _scrollviewer.ActualHeight;
            }
        }
        #endregion

        #region Event Handlers
        /// <remarks>
        /// When there are new devices detected, this gets call via other thread,
        /// dispatch to UI thread via invoke method
        /// </remarks>
        private void NetworkThread_NewDeviceUpdateHandler(object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            // This runs on the device manager's thread, so only argument checks happen here; every
            // touch of the canvas or the device list is deferred to the UI thread below.
            if (e == null || e._deviceIDObject == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "NetworkManagement->EvlerioDeviceManager_NewDeviceUpdate: Null device detected");
                return;
            }

            //### UI Thread Needed
            this.Dispatcher.Invoke(new NewDeviceUI(UIThread_NewDeviceUpdateHandler), sender, e);
            //#### END UI Thread Needed
        }

        /// <remarks>
        /// This is the UI thread operations of adding device UI
        /// </remarks>
        private void UIThread_NewDeviceUpdateHandler(object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            // The same lock guards the device list in Cleanup, repositionDeviceUI and the delete
            // handler, so adding a tile cannot interleave with a relayout or removal.
            lock (_updateLock)
            {
                this.addDeviceToPanel(e._deviceIDObject);
            }
        }

        /// <remarks>
        /// Handles when the panel is closing (note- this is desired and 
        /// will never really do a close, simply hide the panel
        /// </remarks>
        private void networkManagement_ClosingHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The window is hidden in every case; only ExitDialog sets _exit, so any other close,
            // including the title bar button, is cancelled and the window and its event
            // subscriptions stay alive for reuse.
            this.Hide();

            if (e != null && (!_exit))
            {
                e.Cancel = true;
            }
        }

        /// <remarks>
        /// Resize the canvas and reposition the UI
        /// </remarks>
        private void canvasResizeHandler(object sender, SizeChangedEventArgs e)
        {
            // The width used for wrapping is refreshed from the canvas before relayout, so a
            // resize changes how many tiles fit per row.
            _max_width = Convert.ToInt32(_canvas.ActualWidth);
            _max_height = 0;

            repositionDeviceUI();
        }

        /// <remarks>
        /// UI is notified that a device is deleted, re-arrange all the device
        /// </remarks>
        private void deviceObjectDeletedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            //Remove the handler
            ((NetworkDialogDeviceUI)sender).ObjectDeleted -= deviceObjectDeletedHandler;
            // The relayout runs before the deleted device leaves the list; it relies on the tile
            // reporting itself as removed so that it takes no slot in the new layout.
            repositionDeviceUI();

            //start removing from device list
            ulong deviceID = ((NetworkDialogDeviceUI)sender).GetDeviceID();

            lock (_updateLock)
            {
                if (_deviceList.ContainsKey(deviceID))
                {
                    _deviceList.Remove(deviceID);
                }
            }
        }

        /// <remarks>
        /// Notified when a device UI gets selected, deselect all others
        /// </remarks>
        private void deviceObjectSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        { 
            //UI is selected, deselect other UIs
            if ( _deviceList != null && _deviceList.Count > 0 )
            {
                NetworkDialogDeviceUI ndui = null;

                foreach ( ulong deviceID in _deviceList.Keys )
                {
                    ndui = (NetworkDialogDeviceUI)_deviceList[deviceID];

                    if (ndui != null)
                    {
                        // Reference comparison: exactly the tile carried in the event is selected
                        // and every other tile is cleared, so at most one tile is selected at a
                        // time.
                        if (( ndui == (NetworkDialogDeviceUI)e._object ) )
                        {
                            ndui.SetSelectState(true);
                        }
                        else
                        {
                            ndui.SetSelectState(false);
                        }
                    }
                }
            }
        }

        /// <remarks>
        /// Simply hide the dialog
        /// </remarks>
        private void close_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        /// <remarks>
        /// Sends out a device info request to the network
        /// </remarks>
        private void refresh_ClickHandler(object sender, RoutedEventArgs e)
        {
            if ( _configUDPClient != null && _systemDevice != null )
            {
                _configUDPClient.StartCPUDeviceInfoRequestClient((EvlerioDeviceID)_systemDevice);
            }
        }

        #endregion

        #region Device Actions
        /// <remarks>
        /// Initiates a schematic burn in test
        /// </remarks>
        public void StartDeviceBurnInTest(ulong deviceID)
        {
            // Zero is treated as no device; the unsigned ID cannot be negative.
            if (deviceID <= 0)
                return;

            // Retrieve the physical device corresponding the deviceID.
            EvlerioPhysicalDevice physicalDevice = EvlerioDeviceManager.GetDevice(deviceID);
            // The hashtable returns null for a missing key, so a device that has no tile fails the
            // check below and no test starts.
            NetworkDialogDeviceUI nddeviceUI = (NetworkDialogDeviceUI)_deviceList[deviceID];

            // Check if a qc test is already in progress.
            // If not, bring up a dialog box to ask for user confirmation to erase the device data.
            if ( physicalDevice != null &&
                 physicalDevice.IsOnline() &&
                 physicalDevice.NeedCheckSchematic() && 
                 nddeviceUI != null &&
                 !nddeviceUI.IsQCInProgress() && 
                 EvlerioWindowsUtility.ShowOKCancelMessageBox(
                                        String.Format("Detected Device {0} - {1}, Will erase data for this device and start test!\n\n Do you want to proceed?", 
                                           physicalDevice.GetDeviceName(), physicalDevice.GetDeviceModelDescription())) )
            {
                // Create the schematic.
                string schematicPath = EvlerioSystemSettings._application_install_directory + "BurnInTestSchematic\\" + physicalDevice.GetDeviceModelName() + "Schematic.xml";

                // Check if the file can be loaded from the schematic path.
                if ( File.Exists(schematicPath) )
                {
                    // Load the schematic.
                    // Edit mode is not applicable.
                    SchematicContainer schematicContainer = (SchematicContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC);
                    schematicContainer.LoadSchematicXML(schematicPath);
                    // The schematic is fully loaded and initialized on the UI thread before the
                    // worker thread starts, so the thread receives a ready container.
                    schematicContainer.Initialize(null, new EvlerioUniqueObjectID16bits(), null, null);

                    // Start the burn in test thread.
                    Thread qcTestThread  = new Thread(qcTestStart);

                    if (qcTestThread != null)
                    {
                        object[] data = new object[2];
                        data[0] = physicalDevice;
                        data[1] = schematicContainer;
                        // The array order is fixed: qcTestStart reads element 0 as the physical
                        // device and element 1 as the schematic container, so both sides must
                        // change together.
                        qcTestThread.Start(data);
                    }
                }
            }
        }

        private void qcTestStart(object data)
        {
            if (data == null || !(data is object[]))
                return;
            
            // Retrieve the physical device and the loaded schematic.
            EvlerioPhysicalDevice physicalDevice = (EvlerioPhysicalDevice)((object[])data)[0];
            SchematicContainer schematicContainer = (SchematicContainer)((object[])data)[1];

            // Initialize the burn in test.
            string errorMessage = null;

            // This runs on the worker thread; the error box is shown from here rather than through
            // the dispatcher.
            if (!physicalDevice.SynchronizedDeviceBurnInTestInitialize(physicalDevice.GetDeviceName(), ref errorMessage))
            {
                // Show an error message and return if schematic burn in test could not be initialized.
                EvlerioWindowsUtility.ShowErrorMessageBox(errorMessage);
                return;
            }

            // Perform the burn in test.
            NetworkDialogDeviceUI nddeviceUI = (NetworkDialogDeviceUI)_deviceList[physicalDevice.GetDeviceID()];

            if (nddeviceUI != null)
            {
                nddeviceUI.PerformSchematicBurnInHandler(schematicContainer);
            }
        }

        #endregion
    }
}
