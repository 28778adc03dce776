/*
 * A device proxy marked NORMAL, so DSP parameter proxies on this device send their writes over the
 * network.
 */
using Evlerio.Utilities;
using Evlerio.Network;

namespace Evlerio.EvlerioProxys
{
	/// <summary>
	/// Summary description for EvlerioPhysicalDevicePreoxyObject.
	/// </summary>
	public class EvlerioPhysicalDeviceProxyObject : EvlerioDeviceProxyObject
	{

		public EvlerioPhysicalDeviceProxyObject():base()
		{
			_proxyType = DeviceProxyType.NORMAL;
		}

	}
}
