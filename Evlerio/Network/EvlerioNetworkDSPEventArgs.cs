namespace Evlerio.Network
{
    /// <summary>
    /// EvlerioNetworkDSPEventArgs - drive DSP with these arguments.
    /// </summary>
    public class EvlerioNetworkDSPEventArgs : Evlerio.Event.EvlerioEventArgs
    {
        /// <summary>
        /// Raw DSP value from the network.
        /// </summary>
        public int _value;

        /// <summary>
        /// Target device, NA for this argument type.
        /// </summary>
        public ulong _deviceID;

        /// <summary>
        /// Given DSP key.
        /// </summary>
        public string _dspObjectKey; // not using DSP Paramater because this message does not need to decode from DSP param to string key to DSP param
                             // To skip unessary streamline, use string directly from source and cache the string in the blocks where the event is raised
        public EvlerioNetworkDSPEventArgs(int value, ulong deviceID, string key) 
        {
            // The key is stored as given rather than resolved to a parameter object, so the
            // raising block can reuse its cached string.
            _value = value;
            _deviceID = deviceID;
            _dspObjectKey = key;
        }
    }
}
