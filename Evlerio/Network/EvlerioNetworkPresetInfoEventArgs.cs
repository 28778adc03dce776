/*
 * Event arguments describing a preset on a device: the device ID, preset number, enable byte, name
 * and hash. All are public fields set by the constructor.
 */
using System;

using Evlerio.Event;

namespace Evlerio.Network
{
    public class EvlerioNetworkPresetInfoEventArgs : EvlerioEventArgs
    {
        public UInt64 _deviceID;
        public UInt16 _presetNumber;
        /// <summary>
        /// The constructor always overwrites this, so the 255 initializer never survives
        /// construction.
        /// </summary>
        public Byte _presetEnable = 255;
        public String _presetName;
        public String _presetHash;

        public EvlerioNetworkPresetInfoEventArgs(UInt64 deviceID, UInt16 number, Byte enable, String name, String hash) : base()
        {
            _deviceID = deviceID;
            _presetNumber = number;
            _presetEnable = enable;
            _presetName = name;
            _presetHash = hash;
        }
    }
}
