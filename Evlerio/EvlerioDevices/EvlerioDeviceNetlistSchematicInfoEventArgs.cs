/*
 * Event arguments holding a device ID, name, size and match flag, each stored unchanged by the
 * constructor.
 */
using System;

using Evlerio.Event;

namespace Evlerio.EvlerioDevices
{
    public class EvlerioDeviceNetlistSchematicInfoEventArgs : EvlerioEventArgs
    {
        public UInt64 _deviceID;
        public String _name;
        public UInt32 _size;
        public Boolean _match;

        /// <summary>
        /// The fields are public and writable, so any handler can change them after construction.
        /// </summary>
        public EvlerioDeviceNetlistSchematicInfoEventArgs(UInt64 deviceID, String name, UInt32 size, Boolean match)
        {
            _deviceID = deviceID;
            _name = name;
            _size = size;
            _match = match;
        }
    }
}
