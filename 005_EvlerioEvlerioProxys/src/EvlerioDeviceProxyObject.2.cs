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
	
		protected EvlerioDeviceID _deviceID;
		protected DeviceProxyStatus _status;
		protected DeviceProxyType _proxyType;
		internal static Hashtable _deviceProxyTable = new Hashtable();
		internal static object _hashLock = new object();

		// Event Handlers, AKA callbacks
		public event StatusChangedEventHandler DeviceStatusUpdate;
		public event DeviceUploadProgressEventHandler DeviceUploadProgressUpdate;
		public event DeviceConfigFileUploadedEventHandler DeviceConfigFileUploaded;
		public event DeviceNetlistSchematicInfoEventHandler DeviceNetlistSchematicInfo;

		// Synchronization Objects
		public static object _deviceHashLock = new object();
		private static object _staticSyncThreadLock = new object();
		private object _syncThreadLock = new object();

		//STATIC: ! USED BY DISCOVER FOR PROCESSOR, NON NORMAL PROCESSORS 

        /// <summary>
        /// Check ALL device online status at the Proxy Level. 
        /// </summary>
		public static void CheckAllDeviceOnlineStatus()
		{
			lock(_hashLock) 
			{
				foreach(string key in _deviceProxyTable.Keys)
				{
					EvlerioDeviceProxyObject proxyObject = (EvlerioDeviceProxyObject) _deviceProxyTable[ key ];
					if(proxyObject != null) 
					{
						if(proxyObject._deviceID != null)
						{
							IPAddress ipAddr = EvlerioNetwork.FindDeviceIPAddress(proxyObject._deviceID.GetDeviceID());
							if(ipAddr != null)
							{
                                bool status = proxyObject.IsDeviceOnline();
								proxyObject.UpdateDeviceStatus( ipAddr,  status);
							}else{ 
								EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
									"EvlerioDeviceProxyObject->CheckAllDeviceOnlineStatus : Device Proxy cannot find Device ID in arp cache");
							}

						} else {
							EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
								"EvlerioDeviceProxyObject->CheckAllDeviceOnlineStatus : Device Proxy has null device ID Object");
						}

					} else {
						EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
							"EvlerioDeviceProxyObject->CheckAllDeviceOnlineStatus : Device Proxy has null device ID ");
					}
				}
			}
		}

		public static EvlerioDeviceProxyObject GetProxyObject(ulong deviceID)
		{
			lock(_hashLock) 
			{
				return (EvlerioDeviceProxyObject)_deviceProxyTable[ deviceID ];
			}
		}
	
		public virtual void Initialize(EvlerioDeviceID deviceID)
		{

			_deviceID = deviceID;

		}

	
		public DeviceProxyStatus GetDeviceStatus() 
		{
			return _status; 
		}

        public bool IsDeviceOnline()
        {
#if VALIDATE_PROCESSOR_ONLINE_STATUS
            return ValidateDeviceOnline();
#else
            switch (_status)
            {
                case DeviceProxyStatus.ONLINE:
                    return true;
                case DeviceProxyStatus.UNKNOWN:
                    return ValidateDeviceOnline();
                case DeviceProxyStatus.OFFLINE:
                    return false;
            }
            return false;
#endif

        }


		// Common attribute for ProxyStatus in multiple thread
		public void UpdateDeviceStatus(IPAddress ipAddr, bool online)
		{

            UInt16 diffFlag = 0;
			// Unknown Status
			if(_status == DeviceProxyStatus.UNKNOWN)
			{
				_status = online ? DeviceProxyStatus.ONLINE : DeviceProxyStatus.OFFLINE; 
				// Trigger an initial callback
            
				DeviceProxyStatusChangedCallback(this, online, diffFlag);

            // Change from offline to online 
			} else if(_status == DeviceProxyStatus.OFFLINE && online)
			{
                diffFlag = (UInt16)DeviceIPAddressStatusManager.DeviceStatusEvent.DEVICE_NEW_IP;

				_status = DeviceProxyStatus.ONLINE;
				DeviceProxyStatusChangedCallback(this, online, diffFlag);

			} 
			else if(_status == DeviceProxyStatus.ONLINE && !online)
			{
                diffFlag = (UInt16)DeviceIPAddressStatusManager.DeviceStatusEvent.DEVICE_OFFLINE;
				
				_status = DeviceProxyStatus.OFFLINE;
				DeviceProxyStatusChangedCallback(this, online, diffFlag);
			}
 
			DeviceIPAddressStatusManager.Instance.AssignDeviceIPAddress(
                _deviceID.GetDeviceID(), ipAddr, _status, diffFlag);
		}

        public bool ValidateDeviceOnline()
        {
            IPAddress ipAddress = EvlerioNetwork.FindDeviceIPAddress(_deviceID.GetDeviceID());

            if (ipAddress == null)
            {
                // No device in ARP Table -> Not Send
                return false;
            }

            return IsDeviceOnline(ipAddress);
        }

        public bool IsDeviceOnline(IPAddress ipAddress)
        {
            lock (EvlerioDeviceProxyObject._deviceHashLock)
            {
                if (EvlerioNetwork.ValidateDeviceOnline(ipAddress,
                    _deviceID.GetDeviceID(), 2000) == false)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetDeviceOffline()
        {
            if (this._status != DeviceProxyStatus.OFFLINE)
            {
                UInt16 diffFlag = (UInt16)DeviceIPAddressStatusManager.DeviceStatusEvent.DEVICE_OFFLINE;
                this._status = DeviceProxyStatus.OFFLINE;
                this.DeviceProxyStatusChangedCallback(this, false, diffFlag);
            }

            DeviceIPAddressStatusManager.Instance.AssignDeviceIPAddress(
                _deviceID.GetDeviceID(), null, DeviceProxyStatus.OFFLINE, (UInt16)DeviceIPAddressStatusManager.DeviceStatusEvent.DEVICE_NO_STATUS_EVENT);
        }



    }
}
