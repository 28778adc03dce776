using System;
using Evlerio.Event;

namespace Evlerio.EvlerioProxys
{
	/// <summary>
	/// The status flag carries the device status flags of a heartbeat, or zero for other
	/// reports.
	/// </summary>
	public class EvlerioDeviceProxyStatusChangedEventArgs : EvlerioEventArgs
	{
		public bool _online;
        public UInt16 _statusFlag;

		public EvlerioDeviceProxyStatusChangedEventArgs(bool online, UInt16 status):base()
		{
			_online = online;
            _statusFlag = status;
		}
	}
}
