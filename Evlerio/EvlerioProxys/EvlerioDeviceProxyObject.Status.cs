/*
 * Declares the device status and proxy-type enums, plus the part of the abstract device proxy that
 * holds its upload, config-file and schematic events, the locks its threads share, and the device
 * ID that Initialize stores.
 */
using System;
using System.Collections;
using Evlerio.ObjectID;
using Evlerio.Network;
using Evlerio.Utilities;
#region Console Remove
#endregion
using System.Net;

namespace Evlerio.EvlerioProxys
{
    public enum DeviceProxyStatus
    {
        UNKNOWN,
        ONLINE,
        OFFLINE
    }

    public enum DeviceProxyType
    {
        NORMAL,
        OFFLINE
    }

	/// <summary>
	/// Summary description for EvlerioDevicePreoxy.
	///	This class needs to be thread safe
	/// </summary>
	public abstract partial class EvlerioDeviceProxyObject
	{
	
		// Event Handlers, AKA callbacks
		public event DeviceProxyUploadProgressEventHandler DeviceUploadProgressUpdate;
		public event DeviceConfigFileUploadedEventHandler DeviceConfigFileUploaded;
		public event DeviceNetlistSchematicInfoEventHandler DeviceNetlistSchematicInfo;

		// Synchronization Objects
		public static object _deviceHashLock = new object();
		private static object _staticSyncThreadLock = new object();
		private object _syncThreadLock = new object();

		/// <summary>
		/// Overrides of this method store the device ID only if they call this base version.
		/// </summary>
		public virtual void Initialize(EvlerioDeviceID deviceID)
		{

			_deviceID = deviceID;

		}

	
		/// <summary>
		/// Returns the stored status without taking a lock. Offline proxies set it to ONLINE in
		/// their constructor.
		/// </summary>
		public DeviceProxyStatus GetDeviceStatus() 
		{
			return _status; 
		}

    }
}
