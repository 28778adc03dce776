/*
 * Builds one submenu per device signature and fills it with checkable items for live devices whose
 * model name matches, both during Initialize and as the device manager reports new devices.
 * Choosing an item runs a connect flow: find the signature by its stored project ID, unlock a
 * passcode-protected device, confirm, and upload compiled data when the netlist or schematic size
 * or hash differs. It then remaps the PC container's proxy for that project to the device.
 * Initialize must run before any handler, because it creates the hashtables and menu array the
 * other methods use; the registered-device table makes each device appear at most once.
 */
using System;
using System.Text;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections;
using System.Windows.Threading;

using Evlerio.EvlerioDevices;
using Evlerio.GalteRel;
using Evlerio.GalteRel.DeviceUIs;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Dialogs;
using Evlerio.EvlerioProxys;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.NeuConsolePanels
{
    public class PanelDeviceConnectMenu : Control
    {
        /// <summary>
        /// Static, so one lock is shared by every instance; it is held while devices are added to
        /// menus, at start-up and from the UI-thread handler.
        /// </summary>
        private static Object _updateLock = new Object();

        private MenuItem _connectMenu = null;
        /// <summary>
        /// Signature at index i owns the submenu at _deviceMenuList[i]; the two arrays are
        /// parallel.
        /// </summary>
        private EvlerioDeviceSignature[] _deviceList = null;
        private NeuPanelPCDeviceContainer _pcDevice = null;
        private MenuItem [] _deviceMenuList = null;
        /// <summary>
        /// Device ID to device, so a device that was already filed under a signature is not added
        /// again.
        /// </summary>
        private Hashtable _registeredDeviceList = null;
        /// <summary>
        /// Device ID to the project permanent ID of the signature it matched, read back when the
        /// item is clicked.
        /// </summary>
        private Hashtable _deviceProjectIDList = null;

        public PanelDeviceConnectMenu()
        {
        }

        /// <summary>
        /// An empty or null signature list logs and returns before anything is allocated; a null
        /// pcDevice is accepted but makes every later click return at once.
        /// </summary>
        public virtual void Initialize(NeuPanelPCDeviceContainer pcDevice, MenuItem connectMenu, EvlerioDeviceSignature[] deviceList)
        {
            if (connectMenu == null || deviceList == null || deviceList.Count() <= 0)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelDeviceConnectMenu->Initialize: Null Menu Item or null device list");
                return;
            }

            _connectMenu = connectMenu;
            _deviceList = deviceList;
            _pcDevice = pcDevice;

            _deviceMenuList = new MenuItem [deviceList.Count()];
            _registeredDeviceList = new Hashtable();
            _deviceProjectIDList = new Hashtable();

            for(int count=0; count < deviceList.Count(); count++)
            {
                MenuItem deviceMenuitem = new MenuItem();
                // Submenu header reads "object name (model description)" for each signature.
                deviceMenuitem.Header = _deviceList[count].GetObjectName() + " (" + deviceList[count].GetModelDescription() + ")";
                _connectMenu.Items.Add(deviceMenuitem);
                _deviceMenuList[count] = deviceMenuitem;
            }

            lock (_updateLock)
            {
                ulong[] deviceIDList = EvlerioDeviceManager.GetDeviceIDList();
                if (deviceIDList != null)
                {
                    for (int count = 0; count < deviceIDList.Count(); count++)
                    {
                        EvlerioDevice d = EvlerioDeviceManager.GetDevice(deviceIDList[count]);
                        if (d != null)
                        {
                            addDeviceToMenu(d);
                        }
                    }
                }
            }
            EvlerioDeviceManager.NewDeviceUpdate += new NewDeviceEventHandler(networkThread_NewDeviceUpdateHandler);
        }

        /// <summary>
        /// Files the device under the first signature whose model name equals the device's; setting
        /// isMatch ends the loop. A device with no matching model is not registered, so a later
        /// call for the same device tries again.
        /// </summary>
        private void addDeviceToMenu(EvlerioDevice device)
        {
            if (device == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelDeviceConnectMenu->addDeviceToMenu: Null device object");
                return;
            }

            if (_registeredDeviceList.ContainsKey(device.GetDeviceID()))
            {
                return;
            }

            bool isMatch = false;
            for (int i = 0; i < _deviceList.Count() && isMatch == false; i++)
            {
                if (device.GetDeviceModelName() == _deviceList[i].GetModelName())
                {
                    isMatch = true;
                    MenuItem deviceMenuitem = new MenuItem();
                    deviceMenuitem.IsCheckable = true;
                    // The boxed UInt64 ID is read back by an unboxing cast in the click handler,
                    // which needs this exact type.
                    deviceMenuitem.DataContext = device.GetDeviceID();
                    deviceMenuitem.Click += new RoutedEventHandler(deviceConnect_Handler);
                    // Item header reads "device name (MAC as text)".
                    deviceMenuitem.Header = device.GetDeviceName() + " (" + EvlerioUtility.MacAddressToString(device.GetDeviceMac()) + ")";
                    _deviceMenuList[i].Items.Add(deviceMenuitem);
                    _registeredDeviceList.Add(device.GetDeviceID(), device);
                    _deviceProjectIDList.Add(device.GetDeviceID(), _deviceList[i].GetProjectPermID());
                }
            }
        }

        /// <summary>
        /// A checkable MenuItem flips its own IsChecked when clicked, so each failure or cancel
        /// path below unchecks the item again; only a finished connection leaves it checked and
        /// clears its siblings.
        /// </summary>
        private void deviceConnect_Handler(object sender, RoutedEventArgs e)
        {
            EvlerioPhysicalDevice device = null;
            UInt64 deviceid;
            UInt16 projectID;
            EvlerioDeviceSignature deviceSignature = null;
            string tempStr = null;
            int index;
            NetworkDeviceLoading netLoader = null;
            string userinput;
            bool isConnected = true;

            if (_pcDevice == null)
            {
                return;
            }

            if (sender != null && sender is MenuItem)
            {
                MenuItem deviceMenuitem = (MenuItem)sender;
                // The clicked item's parent is the signature submenu it was added to, whose other
                // items are cleared after a successful connect.
                MenuItem parentMenuItem = (MenuItem)deviceMenuitem.Parent;
                // The cast to EvlerioPhysicalDevice throws if the manager returns another
                // EvlerioDevice type.
                deviceid = (UInt64)deviceMenuitem.DataContext;
                device = EvlerioDeviceManager.GetDevice(deviceid);
                if (_deviceProjectIDList.ContainsKey(deviceid))
                {
                    // The signature is found again through the project ID recorded when the item
                    // was created, not by model name; a click for an ID without a recorded project
                    // does nothing.
                    projectID = (UInt16)_deviceProjectIDList[deviceid];
                    for (index = 0; index < _deviceList.Count(); index++)
                    {
                        if (_deviceList[index] != null && _deviceList[index].GetProjectPermID() == projectID)
                        {
                            deviceSignature = _deviceList[index];
                            break;
                        }
                    }

                    if (device == null || deviceSignature == null)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelDeviceConnectMenu->deviceConnect_Handler : Cannot locate device signature.");
                        EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.COMPLIB_COULD_NOT_LOCATE_DEVICE_SIGNATURE));
                        deviceMenuitem.IsChecked = false;
                        return;
                    }

                    if (device.IsDeviceLocked() == true)
                    {
                        EvlerioWindowsUtility.ShowInfoMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.MMC_DEVICE_IS_PASSCODE_PROTECTED));
                        userinput = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.IPDEVICE_CONNECT_WARNING), EvlerioLiteral.GetString(EvlerioLiteralID.IPDEVICE_ASK_PASSCODE), null);
                        // Input is upper-cased before comparison; blank or cancelled input counts
                        // as a failed unlock.
                        if (userinput != null && userinput != "")
                            userinput = userinput.ToUpper();
                        if (userinput != null && userinput != "" && userinput == device.GetPassword0())
                        {
                            device.SetDeviceAuthentication(userinput);
                        }
                        else
                        {
                            EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.MMC_COULD_NOT_AUTHENTICATE_DEVICE));
                            deviceMenuitem.IsChecked = false;
                            return;
                        }
                    }

                    if (EvlerioWindowsUtility.ShowOKCancelMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.MMC_CONNECT_DEVICE), device.GetDeviceName())) == false)
                    {
                        deviceMenuitem.IsChecked = false;
                        return;
                    }

                    // A mismatch in any one of the four netlist or schematic size and hash values
                    // requires an upload, which needs a second confirmation.
                    if (deviceSignature.GetNetlistSize() != device.GetDeviceNetlistSize()
                        || deviceSignature.GetNetlistHash() != device.GetDeviceNetlistHash()
                        || deviceSignature.GetSchematicSize() != device.GetDeviceSchematicSize()
                        || deviceSignature.GetSchematicHash() != device.GetDeviceSchematicHash())
                    {
                        if (EvlerioWindowsUtility.ShowOKCancelMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.MMC_UPDATE_DEVICE_ALLOW), device.GetDeviceName())) == false)
                        {
                            deviceMenuitem.IsChecked = false;
                            return;
                        }

                        // Compiled data is saved for this device ID before the loader window is
                        // prepared and the device load is started.
                        deviceSignature.SaveCompiledDataToDevice(deviceid);

                        netLoader = new NetworkDeviceLoading();
                        netLoader.LoadDeviceDetail(device);

                        netLoader.Topmost = true;

                        // On failure tempStr carries the text shown in the error box.
                        if (device.StartDeviceNetlistSchematicLoad(device.GetDeviceName(), true, ref tempStr) == false)
                        {
                            EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.MMC_COULDNOT_UPDATE_DEVICE), tempStr));
                            deviceMenuitem.IsChecked = false;
                            return;
                        }
                        // ShowDialog blocks until the loader window closes; an abort there sets
                        // isConnected to false.
                        netLoader.ShowDialog();
                        isConnected = !netLoader.IsAborted();
                    }
                    // An aborted upload leaves the proxy where it was.
                    if (isConnected == true)
                    {
                        // Points the PC container's proxy for this project at the chosen device.
                        _pcDevice.RemapDSPProxy(projectID, deviceid);
                        EvlerioWindowsUtility.ShowInfoMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.MMC_CONNECT_DEVICE_SUCCESS));
                        if (parentMenuItem != null)
                        {
                            // Makes the submenu act like a radio group: after a connect, only the
                            // chosen device is checked under its signature.
                            foreach (MenuItem subMenu in parentMenuItem.Items)
                            {
                                if (subMenu != deviceMenuitem && subMenu != null)
                                {
                                    subMenu.IsChecked = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        deviceMenuitem.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Rejects a null sender as well as bad event data, then blocks until the UI thread has
        /// handled the new device.
        /// </summary>
        private void networkThread_NewDeviceUpdateHandler(Object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            if (sender == null || e == null || e._deviceIDObject == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelDeviceConnectMenu->networkThread_DeviceReadyHandler: invalid sender or event.");
                return;
            }
            this.Dispatcher.Invoke(new NewDeviceUI(uiThread_NewDeviceHandler), new Object[] { sender, e });
        }

        private void uiThread_NewDeviceHandler(Object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            // The type test lets the cast to EvlerioDevice below succeed; other device-ID objects
            // are logged and ignored.
            if (sender == null || e == null || e._deviceIDObject == null || e._deviceIDObject is EvlerioDevice == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PanelDeviceConnectMenu->uiThread_NewDeviceHandler: invalid sender or event.");
                return;
            }

            lock (_updateLock)
            {
                addDeviceToMenu((EvlerioDevice)e._deviceIDObject);
            }
        }
    }
}
