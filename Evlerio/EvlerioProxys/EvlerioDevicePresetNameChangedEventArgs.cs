/*
 * Two event-argument classes that hold plain data: each constructor copies its arguments,
 * unchanged, into public fields, and no method reads or checks them. Both derive from
 * EvlerioEventArgs, and their fields stay writable after construction.
 */
using Evlerio.Event;

namespace Evlerio.EvlerioProxys
{
    public class EvlerioDevicePresetNameChangedEventArgs : EvlerioEventArgs
    {
        public ulong _deviceID;
        public ushort _presetNumber;
        public string _presetName;
        public string _presetHash;
        /// <summary>
        /// The only constructor always assigns this field, so the 255 initializer is replaced by
        /// whatever enable value the caller passes.
        /// </summary>
        public byte   _presetEnable = 255; //255 nomean

        /// <summary>
        /// Argument order differs from field order: enable comes before name and hash.
        /// </summary>
        public EvlerioDevicePresetNameChangedEventArgs(ulong deviceID, ushort number, byte enable, string name, string hash)
        {
            _deviceID = deviceID;
            _presetNumber = number;
            _presetEnable = enable;
            _presetName = name;
            _presetHash = hash;
        }
    }

    public class EvlerioDSPProxyValueSaveEventArgs : EvlerioEventArgs
    {
        public int    _value;
        public int    _uiValue;

        public ulong  _deviceID;
        public string _dspModuleName;
        public uint   _dspComponentTypeID;
        public ushort _dspModuleID;
        public ushort _dspModuleType;
        public ushort _dspChannelID;
        public ushort _dspAuxID;
        public ushort _dspParameterID;

        /// <summary>
        /// The component type ID comes before the module name here, and value and uiValue come
        /// last; both are stored as given, with no conversion between them.
        /// </summary>
        public EvlerioDSPProxyValueSaveEventArgs( ulong deviceID, uint compTypeID, string moduleName, ushort moduleID, ushort moduleType,
                                                ushort channelID, ushort auxID, ushort paramID, int value, int uiValue)
        {
            _value          = value;
            _uiValue        = uiValue;
            _deviceID       = deviceID;
            _dspComponentTypeID = compTypeID;
            _dspModuleName  = moduleName;
            _dspModuleID    = moduleID;
            _dspModuleType  = moduleType;
            _dspChannelID   = channelID;
            _dspAuxID       = auxID;
            _dspParameterID = paramID;
        }
    }
     
}
