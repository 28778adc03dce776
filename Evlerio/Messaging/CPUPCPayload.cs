using System;

using System.IO;

using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class CPUPCPayload : CPUPayload
    {
        #region constants
        private const UInt16 X_PAYLOAD_EXT_MESSAGE_LENGTH = 0;
        #endregion

        public CPUPCPayload()
        {
        }

        override public uint CalculateMessageSize()
        {
            return base.CalculateMessageSize();
        }

        /// <summary>
        /// Read Message Attributes from the Byte Array 
        /// </summary>
        override public bool ReadByteArray(BinaryReader reader)
        {
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read cpu pc payload as the parent class failed to do so");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Write Message Attributes into Byte Array 
        /// </summary>
        override public bool WriteByteArray(BinaryWriter writer)
        {
            if (!base.WriteByteArray(writer)) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write cpu pc payload as the parent class failed to do so"); return false; }

            return true;
        }

        /// <summary>
        /// For example, a length of 0x00012345 stores 0x0001 as the preset and 0x2345 as the
        /// sequence.
        /// </summary>
        public void LoadExtendedMessageLength(uint length)
        {
            UInt16 temp1 = 0;
            UInt16 temp2 = 0;


            temp1 = (UInt16)((length & 0xFFFF0000) >> 16);
            temp2 = (UInt16)(length & 0x0000FFFF);

            this.LoadMessagePresetNumber(temp1);
            this.LoadMessageSequence(temp2);

        }

        public uint ReadExtendedMessageLength()
        {
            UInt16 temp1 = 0;
            UInt16 temp2 = 0;
            UInt32 retVal = 0;

            temp1 = this.ReadPresetNumberFromMessage();
            temp2 = this.ReadPayloadNumberFromMessage();

            // PresetNumber is the high half and PayloadNumber the low half, as
            // LoadExtendedMessageLength writes them.
            retVal = temp1 * 256u * 256u + temp2;

            return retVal;
        }

    }
}
