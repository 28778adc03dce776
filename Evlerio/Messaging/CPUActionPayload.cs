/*
 * Carries one action byte after the fields that the CPUPayload base reads and writes. The
 * constructor fixes the command code, and the size adds one byte to the base size. Reading and
 * writing both put the byte right after the base fields.
 */
using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class CPUActionPayload : CPUPayload
    {
        const UInt16 MAX_SEND_BUFF_SIZE = 0x0001;
        protected Byte _cpuAction;

        public CPUActionPayload()
        {
            _cpuCommand = 13;
        }


        public override UInt32 CalculateMessageSize()
        {
            return base.CalculateMessageSize() + MAX_SEND_BUFF_SIZE;
        }

        public override bool ReadByteArray(BinaryReader reader)
        {
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, Lang.HEADER_NOT_FULLY_READ);
                return false;
            }
            // This runs only after the base fields are read, so the byte comes from the same
            // position where WriteByteArray puts it.
            _cpuAction = reader.ReadByte();
            return true;
        }

        public override bool WriteByteArray(BinaryWriter writer)
        {
            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, Lang.HEADER_NOT_FULLY_WRITTEN);
                return false;
            }
            writer.Write(_cpuAction);
            return true;
        }

        public void LoadMessageBuffer(Byte action)
        {
            _cpuAction = action;
        }
        
        public void ReadMessageBuffer(ref Byte action)
        {
            action = _cpuAction;
        }
    }
}
