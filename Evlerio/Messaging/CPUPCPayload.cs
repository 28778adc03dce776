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
            UInt16 highWord = 0;
            UInt16 lowWord = 0;


            highWord = (UInt16)((length & 0xFFFF0000) >> 16);
            lowWord = (UInt16)(length & 0x0000FFFF);

            this.LoadMessagePresetNumber(highWord);
            this.LoadMessageSequence(lowWord);

        }

        public uint ReadExtendedMessageLength()
        {
            UInt16 highWord = 0;
            UInt16 lowWord = 0;
            UInt32 retVal = 0;

            highWord = this.ReadPresetNumberFromMessage();
            lowWord = this.ReadPayloadNumberFromMessage();

            // PresetNumber is the high half and PayloadNumber the low half, as
            // LoadExtendedMessageLength writes them.
            retVal = highWord * 256u * 256u + lowWord;

            return retVal;
        }

    }
}
