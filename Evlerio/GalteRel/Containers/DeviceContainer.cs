/*
 * Represents one hardware device in a project as a templated UI container. Initialize registers an
 * offline device named after the container with EvlerioDeviceManager, and Cleanup releases it. A
 * mapping to a physical device is loaded from and saved to XML attributes, or chosen from a popup
 * menu that lists every manager device whose model name matches this container's definition name.
 * While a device is mapped, its upload-progress and status events arrive on a network thread and
 * are passed to the UI thread with Dispatcher.Invoke. There they drive the online indicator, the
 * unavailable label, the mute image and the upload progress bar. Every subscription made in
 * LoadXMLAttribute or in the mapping handler has to be undone by Cleanup or by remapping.
 */
using System;
using Microsoft.Win32;
using System.Windows;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Schema;
using System.Xml.XPath;

using Evlerio.Windows.Utilities;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.ObjectID;

namespace Evlerio.GalteRel.Containers
{
    public class DeviceContainer : EvlerioBaseContainer
    {
        /// <summary>
        /// UpdateXMLAttributes writes these attribute names and LoadXMLAttribute reads them back,
        /// so renaming one means saved files no longer restore that value.
        /// </summary>
        private const string XML_CHILD_HASH_CODE = "CHILD_HASH_CODE";
        private const string XML_CHILD_SAVE_TIME = "CHILD_SAVE_TIME";
        private const string XML_MAPPED_DEVICE_ID = "MAPPED_DEVICE_ID";

        /// <summary>
        /// OnApplyTemplate looks up these template part names. A part missing from the template
        /// leaves its field null, and every later use checks for null first.
        /// </summary>
        private const string XPART_DEVICE_IMAGE = "XPART_DeviceImage";
        private const string XPART_DEVICE_UNAVAILABLE_LABEL = "XPART_DeviceUnavailableLabel";
        private const string XPART_DEVICE_UPLOAD_PROGRESS = "XPART_DeviceUploadProgress";
        private const string XPART_DEVICE_UPLOAD_PROGRESS_LABEL = "XPART_DeviceUploadProgressLabel";
        private const string XPART_DEVICE_MUTE = "XPART_DeviceMute";
        private const string XPART_DEVICE_STATUS = "XPART_DeviceStatus";
        private const string XPART_MENU_MAP_DEVICE = "XPART_PopupMenu_MapDevice";
        /// <summary>
        /// Suffix that adds MAC text to a device name. The menu labels and the matching in
        /// physicalDeviceMapHandler both build the string with it, so the two must stay in step or
        /// no device will match.
        /// </summary>
        public const string MAC_ADDRESS_STRING = " ({0})";


        /// <summary>
        /// The physical device currently mapped, or null. While it is non-null, its UploadProgress
        /// and DeviceStatusUpdate events are wired to this container's handlers.
        /// </summary>
        protected EvlerioPhysicalDevice _mappedDevice;
        /// <summary>
        /// Can be nonzero while _mappedDevice is null. This happens when a loaded ID is not known
        /// to the device manager, and the ID is still saved again.
        /// </summary>
        protected ulong _mappedDeviceID;
        /// <summary>
        /// The offline device created in Initialize, with _offlineDeviceID as its manager ID. Zero
        /// means none is registered.
        /// </summary>
        protected EvlerioOfflineDevice _offlineDevice;
        protected ulong _offlineDeviceID;
        private Label _deviceUnavailableLabel;
        private ProgressBar _deviceUploadProgress;
        private Label _deviceUploadProgressLabel;
        private Ellipse _onlineIndicator;
        private Image _deviceImage;
        private Image _deviceMute;
        private MenuItem _popupMenuMapDevice;
        /// <summary>
        /// In this class these two values are only read from XML and written back; nothing here
        /// changes them.
        /// </summary>
        private string _childSaveTime;
        private string _childHashCode;

        public DeviceContainer() : base() {}

        /// <summary>
        /// Detaches this container's handlers from the mapped device, then releases the offline
        /// device and zeroes its ID, so a second call does not release it again. The base cleanup
        /// runs last.
        /// </summary>
        public override void Cleanup()
        {
            if (_mappedDevice != null)
            {
                // Removing a newly created delegate works because delegate equality compares the
                // target and the method, so this removes the handler that was added earlier.
                _mappedDevice.UploadProgress -= new DeviceUploadProgressEventHandler(netThread_DeviceUploadProgressHandler);
                _mappedDevice.DeviceStatusUpdate -= new StatusChangedEventHandler(netThread_DeviceStatusUpdateHandler);
            }
            if (_offlineDeviceID != 0)
            {
                EvlerioDeviceManager.ReleaseOfflineDevice(_offlineDeviceID);
                if (_offlineDevice != null) _offlineDevice = null;
                _offlineDeviceID = 0;
            }
            base.Cleanup();
        }

		#region EvlerioBaseContainer Implementation

        /// <summary>
        /// Returns false without registering anything if the base initialization fails. The offline
        /// device is created only when no ID and no instance exist yet, so repeated calls do not
        /// register duplicates. It is then forced online.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }

			if(_offlineDeviceID == 0 && _offlineDevice == null)
			{
				_offlineDevice = new EvlerioOfflineDevice();
				_offlineDevice.SetDeviceName(_name);
				_offlineDeviceID = EvlerioDeviceManager.AddOfflineDevice(_offlineDevice);
                _offlineDevice.ForceDeviceOnline();
			}
            return true;
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);
            
            // A missing or empty attribute leaves _mappedDeviceID as it was. Convert.ToUInt64
            // throws on text that is not numeric or does not fit in a ulong.
            string mdevid = nav.GetAttribute(XML_MAPPED_DEVICE_ID, string.Empty);
            if (mdevid != null && mdevid != "")
            {
                _mappedDeviceID = Convert.ToUInt64(mdevid);
            }
            // XPathNavigator.GetAttribute returns an empty string for a missing attribute. These
            // fields therefore become "" rather than null, and UpdateXMLAttributes writes them
            // back as empty attributes.
            _childSaveTime = nav.GetAttribute(XML_CHILD_SAVE_TIME, string.Empty);
            _childHashCode = nav.GetAttribute(XML_CHILD_HASH_CODE, string.Empty);

            // If the manager does not know the ID, _mappedDevice stays null and no events are
            // wired, but the ID is kept so the mapping is saved again.
            if (_mappedDeviceID != 0)
            {
                _mappedDevice = EvlerioDeviceManager.GetDevice(_mappedDeviceID);
                if (_mappedDevice != null)
                {
                    _mappedDevice.UploadProgress += new DeviceUploadProgressEventHandler(netThread_DeviceUploadProgressHandler);
                    _mappedDevice.DeviceStatusUpdate += new StatusChangedEventHandler(netThread_DeviceStatusUpdateHandler);
                }
            }
        }

        /// <summary>
        /// Appends this class's attributes to the stream after the base has written its own.
        /// Concatenating onto a null string yields the appended text. For example, ID 42 with save
        /// time "t" produces ` MAPPED_DEVICE_ID="42" CHILD_SAVE_TIME="t"`.
        /// </summary>
        public override void UpdateXMLAttributes(System.IO.FileStream fs)
        {
            string outStr = null;
            base.UpdateXMLAttributes(fs);
            if (_mappedDeviceID != 0)
            {
                outStr += string.Format(" {0}=\"{1}\"", XML_MAPPED_DEVICE_ID, _mappedDeviceID);
            }
            if(_childSaveTime != null)
            {
                outStr += string.Format(" {0}=\"{1}\"", XML_CHILD_SAVE_TIME, _childSaveTime);
            }
            if(_childHashCode != null) 
            {
                outStr += string.Format(" {0}=\"{1}\"", XML_CHILD_HASH_CODE, _childHashCode);
            }
            EvlerioUtility.FileAddText(fs, outStr);
        }

		#endregion

		#region FrameworkElement implementation

        public override void OnApplyTemplate()
        {
            // Each part is looked up only while its field is null, so parts already found are kept
            // when the template is applied again.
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
            if (_onlineIndicator == null)
            {
                _onlineIndicator = GetTemplateChild(XPART_DEVICE_STATUS) as Ellipse;
            }
            if (_popupMenuMapDevice == null)
            {
                _popupMenuMapDevice = GetTemplateChild(XPART_MENU_MAP_DEVICE) as MenuItem;
            }
            if (_deviceImage == null)
            {
                _deviceImage = GetTemplateChild(XPART_DEVICE_IMAGE) as Image;
            }
            if (_deviceMute == null)
            {
                _deviceMute = GetTemplateChild(XPART_DEVICE_MUTE) as Image;
            }
            base.OnApplyTemplate();

            // The image file comes from the component definition. The image is hidden when there
            // is no file or the PNG fails to load; otherwise the first frame is shown.
            if (_deviceImage != null)
            {
                string file = _compDef.GetImageFile();
                if (file == null) { _deviceImage.Visibility = Visibility.Hidden; }
                else
                {
                    PngBitmapDecoder myImage = EvlerioWindowsUtility.LoadSystemImage(file);
                    if (myImage != null) _deviceImage.Source = myImage.Frames[0];
                    else _deviceImage.Visibility = Visibility.Hidden;
                }
            }
            // The menu's entries are built lazily in popupMenuMapDevice_MouseEnterHandler, so only
            // the header is set here.
            if (_popupMenuMapDevice != null)
            {
                _popupMenuMapDevice.MouseEnter += new MouseEventHandler(popupMenuMapDevice_MouseEnterHandler);
                _popupMenuMapDevice.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MAP_PHYSICAL_DEVICE);
            }
        }

        /// <summary>
        /// Does nothing of its own unless the UI exists and a refresh has been requested. The grid
        /// is drawn at 0.7 opacity while no device is mapped. Editing mode hides every status part.
        /// When no device is mapped and the container is not editing, the indicators are left as
        /// they were. base.RefreshObject runs in every case.
        /// </summary>
        public override void RefreshObject()
        {
            bool isErr = false;
            if (_uiInstantiated && _needUIRefresh)
            {
                if (_componentGrid != null) _componentGrid.Opacity = (_mappedDevice != null) ? 1 : 0.7;
                if (base.IsEditing())
                {
                    if (_onlineIndicator != null) _onlineIndicator.Visibility = Visibility.Hidden;
                    if (_deviceUnavailableLabel != null) _deviceUnavailableLabel.Visibility = Visibility.Hidden;
                    if (_deviceUploadProgress != null) _deviceUploadProgress.Visibility = Visibility.Hidden;
                    if (_deviceUploadProgressLabel != null) _deviceUploadProgressLabel.Visibility = Visibility.Hidden;
                    if (_deviceMute != null) _deviceMute.Visibility = Visibility.Hidden;
                }
                else
                {
                    if (_mappedDevice != null)
                    {
                        if (_onlineIndicator != null)
                        {
                            _onlineIndicator.Visibility = Visibility.Visible;

                            // Status colours: red when offline; yellow with a tooltip when online
                            // with a DSP or upgrade error; green otherwise.
                            if (_mappedDevice.IsOnline())
                            {
                                // The DSP check comes first, so when both errors are present only
                                // the DSP message is shown.
                                if (_mappedDevice.GetDeviceDSPStatus() != EvlerioDeviceID.DSP_OK)
                                {
                                    this.ToolTip = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_DSP), _mappedDevice.GetDeviceDSPStatus());
                                    _onlineIndicator.Fill = Brushes.Yellow;
                                    isErr = true;
                                }
                                else if (_mappedDevice.GetDeviceUpgradeErrorCode() != 0xFF)
                                {
                                    this.ToolTip = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.COMMON_XILICADEVICE_PROPERTY_STATUS_MESSAGE_ERROR_UPGRADE), _mappedDevice.GetDeviceUpgradeErrorCode());
                                    _onlineIndicator.Fill = Brushes.Yellow;
                                    isErr = true;
                                }
                                else
                                {
                                    this.ToolTip = null;
                                    _onlineIndicator.Fill = Brushes.Green;
                                    isErr = false;
                                }
                            }
                            else
                            {
                                this.ToolTip = null;
                                _onlineIndicator.Fill = Brushes.Red;
                                isErr = false;
                            }
                        }
                        if (_deviceUnavailableLabel != null)
                        {
                            // isErr is set only in the two yellow branches, so an offline device
                            // shows this label only when the container is disabled.
                            _deviceUnavailableLabel.Visibility = (_disable || isErr) ? Visibility.Visible:Visibility.Hidden;
                        }
                        if (_deviceMute != null)
                        {
                            _deviceMute.Visibility = (_mappedDevice.IsMute() ? Visibility.Visible : Visibility.Hidden);
                        }
                    }
                }
            }
            base.RefreshObject();
        }

        /// <summary>
        /// Entering edit mode hides the status parts. Leaving it restores nothing here; they
        /// reappear on the next refresh that RefreshObject acts on.
        /// </summary>
        public override void SetEditingState(bool edit)
        {
            base.SetEditingState (edit);
            if (edit)
            {
                if (_onlineIndicator != null) _onlineIndicator.Visibility = Visibility.Hidden;
                if (_deviceUnavailableLabel != null) _deviceUnavailableLabel.Visibility = Visibility.Hidden;
                if (_deviceUploadProgress != null) _deviceUploadProgress.Visibility = Visibility.Hidden;
                if (_deviceUploadProgressLabel != null) _deviceUploadProgressLabel.Visibility = Visibility.Hidden;
            }
        }

		#endregion

		#region DeviceContainer Virtual function

        /// <summary>
        /// Both default to false. Derived containers override them; NeuPanelDeviceContainer
        /// overrides CompileDeviceData.
        /// </summary>
        public virtual bool CompileDeviceData() { return false; }
        public virtual bool SynchronizeProjectToDevice(bool forceReload) { return false; }

		#endregion

		#region EvlerioBaseContainer protected Implementation

		protected override EvlerioBaseObject createChildObject()
		{
            // Children created through this hook are IO-system components of the project
            // container.
            return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_IO_SYSTEM);
		}

		#endregion

		#region public function Implementation

        /// <summary>
        /// The definition name is also the value that device model names are compared with when
        /// building and matching the mapping menu.
        /// </summary>
        public string GetDeviceModelName() { return base.GetEvlerioObjectDefinitionName(); }

        public string GetDeviceModelDescription()
        {
            // The `is` test already rules out null. Non-device definitions fall back to the model
            // name.
            if(_compDef != null && _compDef is DeviceDefinition)
            {
                return ((DeviceDefinition)_compDef).GetDescription();
            }
            return GetDeviceModelName();
        }

        public ulong GetMappedDeviceID() { return _mappedDeviceID; }
        public EvlerioDevice GetMappedDevice() { return _mappedDevice; }

        public ulong GetOfflineDeviceID() { return _offlineDeviceID; }
        public EvlerioDevice GetOfflineDevice() { return _offlineDevice; }

        /// <summary>
        /// Sets only the ID. It neither looks up the device nor changes event wiring, so
        /// _mappedDevice can still refer to another device until the next load or mapping.
        /// </summary>
        public void SetMappedDeviceID(ulong deviceID) 
        {
            _mappedDeviceID = deviceID;
        }

		#endregion

		#region event Handler Implementation

        /// <summary>
        /// Rebuilds the menu on every mouse enter so it reflects the manager's current devices.
        /// Each device of this model gets a checkbox labelled with its name, the MAC suffix built
        /// from its ID, and " (Locked)" when locked. Locked devices are disabled, and the currently
        /// mapped device starts checked. With no match, or a null ID list, a single "no hardware"
        /// item is shown.
        /// </summary>
        private void popupMenuMapDevice_MouseEnterHandler(object sender, MouseEventArgs e)
        {
            ulong[] deviceIDs = null;
            EvlerioDevice dev = null;
            string item;
            CheckBox cb;
            MenuItem mi;
            bool found = false;
            byte[] tempMac = new byte[6];

            _popupMenuMapDevice.Items.Clear();

            deviceIDs = EvlerioDeviceManager.GetDeviceIDList();
            if (deviceIDs != null)
            {
                for (int i = 0; i < deviceIDs.Length; i++)
                {
                    dev = EvlerioDeviceManager.GetDevice(deviceIDs[i]);
                    if (dev != null && dev.GetDeviceModelName() == base.GetEvlerioObjectDefinitionName())
                    {
                        item = dev.GetDeviceName();
                        EvlerioUtility.ULongToMacAddress(deviceIDs[i], tempMac);
                        item += String.Format(MAC_ADDRESS_STRING, EvlerioUtility.MacAddressToString(tempMac));
                        if (dev.IsDeviceLocked())
                        {
                            item += ((" (Locked)"));
                        }
                        cb = new CheckBox();
                        cb.Content = item;
                        if (_mappedDevice!=null && dev.GetDeviceID() == _mappedDevice.GetDeviceID())
                        {
                            // IsChecked is set before the handlers are attached, so pre-checking
                            // the current mapping does not call physicalDeviceMapHandler.
                            cb.IsChecked = true;
                        }
                        _popupMenuMapDevice.Items.Add(cb);
                        cb.Checked += new RoutedEventHandler(physicalDeviceMapHandler);
                        cb.Unchecked += new RoutedEventHandler(physicalDeviceMapHandler);
                        cb.IsEnabled = !dev.IsDeviceLocked();
                        found = true;
                    }
                }
            }
            if (!found)
            {
                mi = new MenuItem();
                mi.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MENU_NO_HARDWARE);
                _popupMenuMapDevice.Items.Add(mi);
            }
            return;
        }

        /// <summary>
        /// Handles both Checked and Unchecked, and always drops the current mapping first.
        /// Unchecking any box therefore clears the mapping, whatever device that box named. On
        /// check, the device whose name plus MAC suffix equals the box text is mapped and its
        /// events are wired. The container then reports the change, refreshes and closes the menu.
        /// A failure such as box content that is not a string is logged and reported.
        /// </summary>
        private void physicalDeviceMapHandler(object sender, RoutedEventArgs e)
        {
            ulong[] deviceIDs = null;
            string name;
            EvlerioPhysicalDevice dev = null;
            string check;
            byte[] tempMac = new byte[6];
            if (sender == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DeviceContainer->physicalDeviceMapHandler: Null handler obtained. Skipping operation");
                return;
            }
            try
            {
                if (_mappedDevice != null)
                {
                    _mappedDevice.UploadProgress -= new DeviceUploadProgressEventHandler(netThread_DeviceUploadProgressHandler);
                    _mappedDevice.DeviceStatusUpdate -= new StatusChangedEventHandler(netThread_DeviceStatusUpdateHandler);
                    _mappedDevice = null;
                    _mappedDeviceID = 0;
                }
                check = (string)((CheckBox)sender).Content;
                if (check != null && ((CheckBox)sender).IsChecked == true)
                {
                    deviceIDs = EvlerioDeviceManager.GetDeviceIDList();
                    if (deviceIDs == null)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "DeviceContainer->physicalDeviceMapHandler: No device available to map");
                        Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.MAPPED_NO_PHYSICAL_DEVICE_FOUND));
                        hideComponentPopupMenu();
                        return;
                    }
                    // The matching label is rebuilt without the " (Locked)" suffix, so only
                    // unlocked labels can match.
                    _mappedDevice = null;
                    _mappedDeviceID = 0;
                    // The loop does not stop at a match; if two devices produce the same label,
                    // the last one wins.
                    for (int i = 0; i < deviceIDs.Length; i++)
                    {
                        dev = EvlerioDeviceManager.GetDevice(deviceIDs[i]);
                        if (dev != null && dev.GetDeviceModelName() == base.GetEvlerioObjectDefinitionName())
                        {
                            name = dev.GetDeviceName();
                            EvlerioUtility.ULongToMacAddress(deviceIDs[i], tempMac);
                            name += String.Format(MAC_ADDRESS_STRING, EvlerioUtility.MacAddressToString(tempMac));
                            if (check == name)
                            {
                                _mappedDevice = dev;
                            }
                        }
                    }
                    if (_mappedDevice != null)
                    {
                        _mappedDevice.UploadProgress += new DeviceUploadProgressEventHandler(netThread_DeviceUploadProgressHandler);
                        _mappedDevice.DeviceStatusUpdate += new StatusChangedEventHandler(netThread_DeviceStatusUpdateHandler);
                        _mappedDeviceID = _mappedDevice.GetDeviceID();
                    }
                    else
                    {
                        _mappedDeviceID = 0;
                    }
                }
                else
                {
                    _mappedDeviceID = 0;
                    _mappedDevice = null;
                }
                invokeObjectModifiedCallback();
                _needUIRefresh = true;
                RefreshObject();
            }
            catch (Exception exc)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DeviceContainer->physicalDeviceMapHandler: Error in mapping physical device - {0}", exc.Message));
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.MAP_PHYSICAL_DEVICE_FAILED));
                hideComponentPopupMenu();
                return;
            }
            hideComponentPopupMenu();
            return;
        }

        /// <summary>
        /// Runs on the device's thread. Dispatcher.Invoke blocks until the UI-thread handler
        /// finishes. Events that arrive before the UI exists are dropped.
        /// </summary>
        private void netThread_DeviceUploadProgressHandler(object sender, EvlerioDeviceUploadProgressEventArgs e)
        {
            if (!_uiInstantiated) return;
            this.Dispatcher.Invoke(new UploadProgressHandler(uiThread_DeviceUploadProgressHandler), e._percentage, e._commandName, e._done);
        }

        /// <summary>
        /// Apart from the null check, the event contents are ignored; any status change just
        /// triggers a full refresh on the UI thread.
        /// </summary>
        private void netThread_DeviceStatusUpdateHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DeviceContainer->NetThread_DeviceStatusUpdateHandler: Event argument is null. not processed");
                return;
            }
            base.Dispatcher.Invoke(new UpdateUIObject(uIThread_SetDeviceOnlineStatusHandler));
        }

        private void uIThread_SetDeviceOnlineStatusHandler()
        {
            _needUIRefresh = true;
            RefreshObject();
        }

        /// <summary>
        /// Updates are shown only when both progress parts exist and the container is not editing;
        /// otherwise they are dropped. The bar takes the percentage value and the label shows the
        /// command name until done is true, which hides both.
        /// </summary>
        private void uiThread_DeviceUploadProgressHandler(int percent, string command, bool done)
        {
            if (_deviceUploadProgress != null && _deviceUploadProgressLabel != null && IsEditing() == false)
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
            return;
        }
		#endregion

        /// <summary>
        /// After the base fills the list, removes the DSP, IO and ultratouch groups and the
        /// per-instance gain, mute, polarity and source properties. A base failure returns false
        /// with nothing removed.
        /// </summary>
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (base.LoadPropertyAttributes(propertyList) == false) return false;

            propertyList.ClearProperty(EvlerioPropertyType.PROPERTY_GROUP_DSP);
            propertyList.ClearProperty(EvlerioPropertyType.PROPERTY_GROUP_IO);
            propertyList.ClearProperty(EvlerioPropertyType.PROPERTY_GROUP_ULTRATOUCH);

            propertyList.ClearProperty(EvlerioPropertyType.PROPERTY_INSTANCE_GAIN);
            propertyList.ClearProperty(EvlerioPropertyType.PROPERTY_INSTANCE_MUTE);
            propertyList.ClearProperty(EvlerioPropertyType.PROPERTY_INSTANCE_POLARITY);
            propertyList.ClearProperty(EvlerioPropertyType.PROPERTY_INSTANCE_SOURCE);
            return true;
        }

	}
}
