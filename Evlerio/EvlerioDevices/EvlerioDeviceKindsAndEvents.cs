/*
 * Defines two device subclasses, the delegate signatures for device discovery, property, editing,
 * upload, preset-recall, deletion, save and netlist events, the argument classes that carry those
 * events' data, and enums for editing and saved-XML states. The event-args classes expose public
 * fields, which callers can set directly or through the setter methods.
 */
using Evlerio.Event;
using Evlerio.EvlerioProxys;

namespace Evlerio.EvlerioDevices
{
	/// <summary>
	/// Adds no members to EvlerioDevice, so only the type itself sets it apart.
	/// </summary>
	public class EvlerioPhysicalDevice : EvlerioDevice
	{

		public EvlerioPhysicalDevice()
		{
		}
	}

	public class EvlerioOfflineDevice : EvlerioDevice
	{

		public EvlerioOfflineDevice()
		{
		}
	}

	/// <summary>
	/// Event handler to handle a newly found device.
	/// </summary>
	public delegate void NewDeviceEventHandler(object sender, EvlerioDeviceProxyNewDeviceEventArgs e);

	public delegate void NetworkDeviceModifiedEventHandler(object sender, EvlerioDevicePropertyChangedEventArgs e);

	/// <summary>
	/// Event handler to handle the property change of the device properties.
	/// </summary>
	public delegate void PropertyChangedEventHandler(object sender, EvlerioDevicePropertyChangedEventArgs e);

	public delegate void EditingStateChangedEventHandler(object sender, EvlerioDevicePropertyChangedEventArgs e);

	public delegate void DeviceUploadProgressEventHandler(object sender, EvlerioDeviceUploadProgressEventArgs e);

	/// <summary>
	/// Passes the recalled preset ID as a bare ushort instead of an event-args object.
	/// </summary>
	public delegate void DeviceLastPresetRecallUpdateHandler(object sender, ushort presetID);

	public delegate void DeleteDeviceEventHandler(object sender, EvlerioDevicePropertyChangedEventArgs e);

	public delegate void DeviceSavedEventHandler(object sender, EvlerioDevicePropertyChangedEventArgs e);

	public delegate void DeviceNetlistSchematicReadHandler(object sender, EvlerioDeviceNetlistSchematicInfoEventArgs e);

	/// <summary>
	/// Unless a setter is called, the fields keep these values: _unInitialized false, _editingState
	/// NORMAL (0, the enum default), _UpgradeErrorCode 255 and _DSPStatus 1.
	/// </summary>
	public class EvlerioDevicePropertyChangedEventArgs:EvlerioEventArgs
	{
        public bool _unInitialized;
        public DeviceEditingStatus _editingState;
        public byte _UpgradeErrorCode = 255;
        public byte _DSPStatus = 1;
        public EvlerioDevicePropertyChangedEventArgs()
            : base()
        {
            _unInitialized = false;
        }

        /// <summary>
        /// No method here sets the flag back to false, so resetting it means writing the public
        /// field or creating a new instance.
        /// </summary>
        public void SetUnInitialized()
        {
            _unInitialized = true;
        }

        public void SetEditingState(DeviceEditingStatus state)
        {
            _editingState = state;
        }
        public void SetUpgradeErrorCode(byte code)
        {
            _UpgradeErrorCode = code;
        }
        public void SetDSPStatus(byte status)
        {
            _DSPStatus = status;
        }
	}

	/// <summary>
	/// Triggered when upload progress changed
	/// </summary>
	public class EvlerioDeviceUploadProgressEventArgs : EvlerioEventArgs
	{
		public ulong _deviceID;
		public string _commandName;
		public bool _done;

		public uint _bufferSize;
		public int _percentage;
		public bool _success = true;
		/// <summary>
		/// The constructor assigns every field, so the initializer value true on _success is always
		/// replaced by the success argument.
		/// </summary>
		public EvlerioDeviceUploadProgressEventArgs(ulong deviceID,string commandName,bool done, uint bufferSize,int percentage,bool success)
		{
			_deviceID = deviceID;
			_commandName  = commandName;
			_done = done;
			_bufferSize = bufferSize;
			_percentage = percentage;
			_success = success;
		}
	}

	public enum DeviceEditingStatus
	{
		NORMAL					= 0,
		DEVICE_EDITING			= 1,
		DEVICE_PRESET_MANAGING	= 2
	}

	public enum DeviceXMLStatus
	{
		UNKNOWN					= 0,
		NEW						= 1,
		/// <summary>
		/// Together with PENDING_DELETE and PENDING_UPDATE, these values mark work that has not yet
		/// been saved.
		/// </summary>
		MODIFIED				= 2,	// indicate this device program value has been dirtied since last save
		PENDING_DELETE			= 3,	// Deletion is pending
		PENDING_UPDATE			= 4,	// Update is pending
		XML_UPDATED				= 5
	}

	/// <summary>
	/// Unlike the sender-based delegates above, this one reports progress as plain values, with no
	/// sender or event-args object.
	/// </summary>
	public delegate void UploadProgressHandler(int percent, string command, bool done);
}
