using System;
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Message wrapping a CPU3rdPartyConfigLoadPayload, serialised as the base CPU message then the
    /// payload.
    /// </summary>
    public class EvlerioCPU3rdPartyConfigLoadMessage : EvlerioCPUMessage
    {
        private const ushort MESSAGE_SIZE = 0;

        public EvlerioCPU3rdPartyConfigLoadMessage()
        {
            _messPayload = new CPU3rdPartyConfigLoadPayload();
        }


        /// <summary>
        /// A missing payload adds nothing, so the size then covers only the base message.
        /// </summary>
        public override uint CalculateMessageSize()
        {
            uint totalSize = base.CalculateMessageSize();

            if (_messPayload != null)
            {
                totalSize += _messPayload.CalculateMessageSize();
            }

            return totalSize;
        }


        /// <summary>
        /// Loads the payload data and then refreshes the stored length, which sizes the transport
        /// checksum, so the checksum always matches the data just loaded.
        /// </summary>
        public void LoadMessageBuffer(Byte[] data)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, VText.BufferEmpty);
                return;
            }

            ((CPU3rdPartyConfigLoadPayload)_messPayload).LoadMessageBuffer(data);
            // Must follow the payload load; calling it first would leave the length (and the
            // checksum span) of the old data.
            ReLoadMessageLength();
        }


        public override bool ReadByteArray(BinaryReader reader)
        {
            Boolean ret = false;

            // The payload is read only after the base part succeeds, keeping the reader on the
            // right offset.
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, VText.ReadingBufferEmpty);
                return false;
            }

            ret = ((CPU3rdPartyConfigLoadPayload)_messPayload).ReadByteArray(reader);

            return ret;
        }


        public override bool WriteByteArray(BinaryWriter writer)
        {
            Boolean ret = false;

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, VText.WritingBufferEmpty);
                return false;
            }

            ret = ((CPU3rdPartyConfigLoadPayload)_messPayload).WriteByteArray(writer);

            return ret;
        }
    }
}
