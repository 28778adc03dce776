/*
 * A device proxy that needs no network. It reports itself online from the start and has the
 * OFFLINE type, so DSP parameters on it skip network writes.
 */
using Evlerio.Network;

namespace Evlerio.EvlerioProxys
{
	/// <summary>
	/// Summary description for EvlerioOfflineDevicePreoxyObject.
	/// </summary>
	public class EvlerioOfflineDeviceProxyObject : EvlerioDeviceProxyObject
	{

		public EvlerioOfflineDeviceProxyObject():base()
		{
			_status = DeviceProxyStatus.ONLINE;
			_proxyType = DeviceProxyType.OFFLINE;
		}

	}
}
