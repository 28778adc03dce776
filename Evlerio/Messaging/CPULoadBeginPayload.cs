/*
 * Adds a one-byte load type after the fields that CPUPayload serializes. The constructor fixes the
 * command code at 11. Reads and writes handle the base fields first and then this byte, so the
 * size is the base size plus one.
 */
using System;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class CPULoadBeginPayload : CPUPayload
    {
        private const UInt16 CLASS_VERSION = 1;

        /* internal data */
        protected byte _cpuLoadType;

        public CPULoadBeginPayload()
        {
            _cpuCommand = 11;
        }

        public override UInt32 CalculateMessageSize()
        {
            // The extra byte is _cpuLoadType, which comes after the base fields on the wire.
            return base.CalculateMessageSize() + sizeof(byte);
        }

        public override Boolean ReadByteArray(System.IO.BinaryReader reader)
        {
            if(!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read the superclass information");
                return false;
            }

            // This is reached only after the base fields were read, so the stream is already
            // positioned at the load-type byte.
            _cpuLoadType = reader.ReadByte();

            return true;
        }

        public override Boolean WriteByteArray(System.IO.BinaryWriter writer)
        {
            if(!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write the superclass information");
                return false;
            }

            writer.Write(_cpuLoadType);

            return true;
        }

        public void LoadMessageBuffer(byte loadType)
        {
            _cpuLoadType = loadType;
        }

        /// <summary>
        /// Returns through a ref parameter the value last set by LoadMessageBuffer or read from the
        /// stream.
        /// </summary>
        public void ReadMessageBuffer(ref byte loadType)
        {
            loadType = _cpuLoadType;
        }
    }
}
