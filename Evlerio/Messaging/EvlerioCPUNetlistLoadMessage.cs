/*
 * Wraps a CPUNetlistLoadPayload in a CPU message. Its size is the base message size plus the
 * payload's own size. Reading or writing handles the base part first and then delegates the rest
 * to the payload, stopping with false if the base part fails, so the payload bytes follow the base
 * bytes.
 */
using System;
using System.IO;

using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class EvlerioCPUNetlistLoadMessage : EvlerioCPUMessage
    {
        private const ushort NODATA_MESSAGE_SIZE = 0;

        public EvlerioCPUNetlistLoadMessage()
        {
            _messPayload = new CPUNetlistLoadPayload();
        }

        public override UInt32 CalculateMessageSize()
        {
            UInt32 size = base.CalculateMessageSize();

            if (_messPayload != null)
            {
                size += _messPayload.CalculateMessageSize();
            }

            return size;
        }

        /// <summary>
        /// The eleven arrays are forwarded unchanged to the payload, and only then is LoadMessage
        /// called with null arguments and zero. If no payload exists, the call is logged and
        /// nothing is stored.
        /// </summary>
        public void LoadMessageBuffer(Byte[] data, Byte[] permID, Byte[] dynamicID, Byte[] modNumber, Byte[] channelNumber, Byte[] auxNumber, Byte[] paramNumber, Byte[] modType, Byte[] defaultValue, Byte[] modName, Byte[] networkConf)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUNetlistLoadMessage :: LoadMessageBuffer Error !!");
                return;
            }

            ((CPUNetlistLoadPayload)_messPayload).LoadMessageBuffer(data, permID, dynamicID, modNumber, channelNumber, auxNumber, paramNumber, modType, defaultValue, modName, networkConf);
            LoadMessage(null, null, 0);
        }

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            bool ret = false;

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: Read :: BaseRead failed !!");
                return false;
            }

            // Returns the payload's result, so a failure inside the payload reaches the caller as
            // false.
            ret = _messPayload.ReadByteArray(reader);

            return ret;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            bool ret = false;

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: WriteByteArray :: BaseWrite failed !!");
                return false;
            }

            ret = _messPayload.WriteByteArray(writer);

            return ret;
        }
    }
}
