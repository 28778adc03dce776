/*
 * Carries a discovered or modified device's numeric ID, ID object and online flag, all left for
 * the caller to fill.
 */
using Evlerio.Event;
#region Console Remove
#endregion
using Evlerio.ObjectID;

namespace Evlerio.EvlerioProxys
{
    public class EvlerioDeviceProxyNewDeviceEventArgs : EvlerioEventArgs
    {
        public bool _online;
        public ulong _deviceID;
        public EvlerioDeviceID _deviceIDObject;

        public EvlerioDeviceProxyNewDeviceEventArgs()
			: base()
        {
        }
    }
}
