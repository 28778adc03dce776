using Evlerio;
using Evlerio.Messaging;
using Evlerio.ObjectID;
using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	#region CPUNetlistLoadPayload class
	/// <summary>
	/// Class Declarations
	/// </summary>
	public class CPUNetlistLoadPayload : CPUPayload
    {
    	#region Constructors

        /// <summary>
        /// Constructor Function
        /// 
        /// </summary>
    	public CPUNetlistLoadPayload() : base()
    	{
    		//Initialize payload constancts
    		_cpuCommand = 32789; //0x8015;
            
    	}
        #endregion
        #region Private or Protected Members

        private const ushort NULLTERM = 0;

        /// <summary>
        /// Every netlist payload carries exactly one segment of this many bytes, whichever table it
        /// belongs to.
        /// </summary>
        public const int X_NETLIST_SEGMENT_SIZE = 1024;

        protected uint _cpuNetlistSize;
        protected byte[] _cpuNetlistData;
        protected byte[] _cpuNetlistPermID;
        protected byte[] _cpuNetlistDynamicID;
        protected byte[] _cpuNetlistModNumber;
        protected byte[] _cpuNetlistChannelNumber;
        protected byte[] _cpuNetlistAuxNumber;
        protected byte[] _cpuNetlistParamNumber;
        protected byte[] _cpuNetlistModType;
        protected byte[] _cpuNetlistDefaultValue;
        protected byte[] _cpuNetlistModuleName;
        protected byte[] _cpuNetlistNetworkConf;
        #endregion

        // Public Methods
        #region Public Methods
        /// <summary>
        /// Payload packet size calculations
        /// </summary>
        public override uint CalculateMessageSize()
        {
            // Header size from the base, plus one fixed segment once a netlist has been loaded; an
            // unloaded payload counts no segment bytes.
            uint size;
            //Calculate payload size
            size = base.CalculateMessageSize();
        	if (_cpuNetlistData != null)
                size += X_NETLIST_SEGMENT_SIZE;
            return size;
        }

        public override bool ReadByteArray(BinaryReader reader)
        {
            byte[] segmentBuffer;
            int segmentStart;
            int i;

            //Request to Header class
            if (base.ReadByteArray(reader) != true)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUNetlistLoadPayload.ReadByteArray: Command Read Failure");
                return false;
            }

            //Read the segment selected by the payload number
            if (GetSegment(out segmentBuffer, out segmentStart))
            {
                // The selected table must hold a whole segment from its start offset, or the
                // reader would index past the array. For payload 3 of the data table the start is
                // 3 * 1024 = 3072, so the table needs at least 4096 bytes.
                if ((segmentBuffer == null) || (segmentStart < 0) ||
                    (segmentBuffer.Length - segmentStart < X_NETLIST_SEGMENT_SIZE))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUNetlistLoadPayload.ReadByteArray: Netlist Segment Out Of Range");
                    return false;
                }

                // Read bytes land in the caller's table arrays given to LoadMessageBuffer, not in
                // a copy, so each payload number fills its own slice in place.
                for (i = segmentStart; i < segmentStart + X_NETLIST_SEGMENT_SIZE; i++)
                {
                    segmentBuffer[i] = reader.ReadByte();
                }
            }

            // A payload number outside 0 to 62 reads only the header and still returns true; no
            // segment bytes are consumed.
            return true;
        }

        public override bool WriteByteArray(BinaryWriter writer)
        {
            byte[] segmentBuffer;
            int segmentStart;
            int i;

            // Writing needs loaded tables, because a selected segment is taken straight from them.
            if (_cpuNetlistData == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUNetlistLoadPayload.WriteByteArray: Netlist Buffer Empty");
                return false;
            }

            //Update Command Message with Header info
            //Request to Header class
            if (base.WriteByteArray(writer) != true)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUNetlistLoadPayload.WriteByteArray: Command Write Failure");
                return false;
            }

            //Write the segment selected by the payload number, or an empty segment
            if (GetSegment(out segmentBuffer, out segmentStart))
            {
                // As in the read path, the table must hold a whole segment from its start offset.
                if (segmentBuffer.Length - segmentStart < X_NETLIST_SEGMENT_SIZE)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUNetlistLoadPayload.WriteByteArray: Netlist Segment Out Of Range");
                    return false;
                }

                for (i = segmentStart; i < segmentStart + X_NETLIST_SEGMENT_SIZE; i++)
                {
                    writer.Write(segmentBuffer[i]);
                }
            }
            else
            {
                // Unknown payload numbers still send a full zero segment, so the written size
                // always matches CalculateMessageSize.
                for (i = 0; i < X_NETLIST_SEGMENT_SIZE; i++)
                {
                    writer.Write((byte)0);
                }
            }

            return true;
        }

        public void LoadMessageBuffer(byte[] data, byte[] permID, byte[] dynamicID, byte[] modNumber, byte[] channelNumber, byte[] auxNumber, byte[] paramNumber, byte[] modType, byte[] defaultValue, byte[] modName, byte[] networkConf)
        {
            //Every netlist table must be present
            if ((data == null) || (data.Length <= 0) ||
                (modNumber == null) || (modNumber.Length <= 0) ||
                (channelNumber == null) || (channelNumber.Length <= 0) ||
                (auxNumber == null) || (auxNumber.Length <= 0) ||
                (paramNumber == null) || (paramNumber.Length <= 0) ||
                (permID == null) || (permID.Length <= 0) ||
                (dynamicID == null) || (dynamicID.Length <= 0) ||
                (modType == null) || (modType.Length <= 0) ||
                (defaultValue == null) || (defaultValue.Length <= 0) ||
                (modName == null) || (modName.Length <= 0) ||
                (networkConf == null) || (networkConf.Length <= 0))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUNetlistLoadPayload.LoadMessageBuffer: Command Load Validation Failure");
                return;
            }

            // The arrays are stored by reference, and ReadByteArray later writes into them.
            _cpuNetlistData = data;
            _cpuNetlistPermID = permID;
            _cpuNetlistDynamicID = dynamicID;
            _cpuNetlistModNumber = modNumber;
            _cpuNetlistChannelNumber = channelNumber;
            _cpuNetlistAuxNumber = auxNumber;
            _cpuNetlistParamNumber = paramNumber;
            _cpuNetlistModType = modType;
            _cpuNetlistDefaultValue = defaultValue;
            _cpuNetlistModuleName = modName;
            _cpuNetlistNetworkConf = networkConf;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);
        }

        /// <summary>
        /// The base result is discarded; this payload always reports 0.
        /// </summary>
        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            base.ReadFromMessage(deviceID, paramID);
            return 0;
        }
        #endregion

        #region Private Methods
        //Maps the payload number to the netlist table and the start offset of its segment
        //
        private bool GetSegment(out byte[] segmentBuffer, out int segmentStart)
        {
            // Segment layout by payload number: data 0-3, module number 4-11, channel 12-19, aux
            // 20-27, param 28-35, module type 36-39, default value 40-55, module name 56-59, then
            // one segment each for network config (60), perm ID (61) and dynamic ID (62). Example:
            // payload 45 is default-value segment 5, starting at (45 - 40) * 1024 = 5120.
            switch (_cpuPayloadNumber)
            {
                case 0: case 1: case 2: case 3:
                    segmentBuffer = _cpuNetlistData;
                    segmentStart = _cpuPayloadNumber * X_NETLIST_SEGMENT_SIZE;
                    return true;
                case 4: case 5: case 6: case 7:
                case 8: case 9: case 10: case 11:
                    segmentBuffer = _cpuNetlistModNumber;
                    segmentStart = (_cpuPayloadNumber - 4) * X_NETLIST_SEGMENT_SIZE;
                    return true;
                case 12: case 13: case 14: case 15:
                case 16: case 17: case 18: case 19:
                    segmentBuffer = _cpuNetlistChannelNumber;
                    segmentStart = (_cpuPayloadNumber - 12) * X_NETLIST_SEGMENT_SIZE;
                    return true;
                case 20: case 21: case 22: case 23:
                case 24: case 25: case 26: case 27:
                    segmentBuffer = _cpuNetlistAuxNumber;
                    segmentStart = (_cpuPayloadNumber - 20) * X_NETLIST_SEGMENT_SIZE;
                    return true;
                case 28: case 29: case 30: case 31:
                case 32: case 33: case 34: case 35:
                    segmentBuffer = _cpuNetlistParamNumber;
                    segmentStart = (_cpuPayloadNumber - 28) * X_NETLIST_SEGMENT_SIZE;
                    return true;
                case 36: case 37: case 38: case 39:
                    segmentBuffer = _cpuNetlistModType;
                    segmentStart = (_cpuPayloadNumber - 36) * X_NETLIST_SEGMENT_SIZE;
                    return true;
                case 40: case 41: case 42: case 43:
                case 44: case 45: case 46: case 47:
                case 48: case 49: case 50: case 51:
                case 52: case 53: case 54: case 55:
                    segmentBuffer = _cpuNetlistDefaultValue;
                    segmentStart = (_cpuPayloadNumber - 40) * X_NETLIST_SEGMENT_SIZE;
                    return true;
                case 56: case 57: case 58: case 59:
                    segmentBuffer = _cpuNetlistModuleName;
                    segmentStart = (_cpuPayloadNumber - 56) * X_NETLIST_SEGMENT_SIZE;
                    return true;
                case 60:
                    segmentBuffer = _cpuNetlistNetworkConf;
                    segmentStart = 0;
                    return true;
                case 61:
                    segmentBuffer = _cpuNetlistPermID;
                    segmentStart = 0;
                    return true;
                case 62:
                    segmentBuffer = _cpuNetlistDynamicID;
                    segmentStart = 0;
                    return true;
                default:
                    segmentBuffer = null;
                    segmentStart = 0;
                    return false;
            }
        }
        #endregion
    }
    #endregion
}
