/*
 * Event arguments for a device report, carrying its 64-bit ID, its EvlerioDeviceID object and a
 * 16-bit status flag. The fields are public and stored as passed to the constructor.
 */
using System;

using Evlerio.Event;
using Evlerio.ObjectID;

namespace Evlerio.Network
{
    public class EvlerioNetworkDeviceInfoEventArgs : EvlerioEventArgs
    {
        public UInt64 _deviceID;
        public EvlerioDeviceID _deviceIDObject;
        public UInt16 _deviceStatusFlag;


        public EvlerioNetworkDeviceInfoEventArgs(UInt64 deviceID, EvlerioDeviceID device, UInt16 statusFlag) : base()
        {
            _deviceID = deviceID;
            _deviceIDObject = device;
            _deviceStatusFlag = statusFlag;
        }

    }
}
