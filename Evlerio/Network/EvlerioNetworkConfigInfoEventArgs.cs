/*
 * Event data carrying a device ID, file name and file size, plus, for configuration files, the
 * device object and the file bytes.
 */
using System;

using Evlerio.ObjectID;
using Evlerio.Event;

namespace Evlerio.Network
{
    public class EvlerioNetworkConfigInfoEventArgs : EvlerioEventArgs
    {
        public UInt64 _deviceID;
        public EvlerioDeviceID _deviceObject;
        public String _filename;
        public Byte[] _data;
        public UInt32 _filesize;

        public EvlerioNetworkConfigInfoEventArgs()
        {
            
        }

        public void SetConfigFileInfo(UInt64 deviceID, EvlerioDeviceID deviceObject, String filename, Byte[] data, UInt32 size)
        {
            _deviceID = deviceID;
            _deviceObject = deviceObject;
            _filename = filename;
            _data = data;
            _filesize = size;
        }

        /// <summary>
        /// Sets only the ID, name and size. _deviceObject and _data keep whatever values they held
        /// before, which is null on a fresh instance.
        /// </summary>
        public void SetNetlistInfo(UInt64 deviceID, String filename, UInt32 size)
        {
            _deviceID = deviceID;
            _filename = filename;
            _filesize = size;
        }

        /// <summary>
        /// Fills the same three fields as SetNetlistInfo and leaves the rest unchanged.
        /// </summary>
        public void SetSchematicInfo(UInt64 deviceID, String filename, UInt32 size)
        {
            _deviceID = deviceID;
            _filename = filename;
            _filesize = size;
        }
    }
}
