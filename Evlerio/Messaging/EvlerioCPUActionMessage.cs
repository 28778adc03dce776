/*
 * Wraps a CPUActionPayload in the common CPU message frame. The constructor creates the payload.
 * Every other member sums the base and payload sizes, serializes the base and then the payload, or
 * forwards a call to the payload after the base has run. The base header is handled before the
 * payload on both read and write, so payload bytes follow it on the stream. Buffer accessors cast
 * _messPayload to CPUActionPayload, so it must keep that type.
 */
using System;
using System.IO;

using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Message wrapper for a single-byte action command.
    /// </summary>
    public class EvlerioCPUActionMessage : EvlerioCPUMessage
    {
        private const ushort NODATA_MESSAGE_SIZE = 0;

        public EvlerioCPUActionMessage()
        {
            _messPayload = new CPUActionPayload();
        }

        public override UInt32 CalculateMessageSize()
        {
            UInt32 size = base.CalculateMessageSize();

            // Without a payload the size is the base header alone.
            if(_messPayload != null)
            {
                size += _messPayload.CalculateMessageSize();
            }

            return size;
        }

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            bool ret = false;

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: Read :: BaseRead failed !!");
                return false;
            }

            // Reached only after a successful base read. The payload's result becomes the method's
            // result.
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

            // A failed base write returns false before any payload byte is written.
            ret = _messPayload.WriteByteArray(writer);

            return ret;
        }

        /// <summary>
        /// The base message is loaded first, then the same arguments are forwarded to the payload.
        /// </summary>
        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);

            // If the payload is missing, the base has already been loaded and stays loaded.
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUActionMessage :: LoadMessage error");
                return;
            }

            ((CPUActionPayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        /// <summary>
        /// Only the payload's value is returned, and the base value is ignored.
        /// </summary>
        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            int ret = base.ReadFromMessage(deviceID, paramID);

            // Without a payload the result is 0, after the base call has already run.
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUActionMessage :: ReadFromMessage error");
                return 0;
            }

            return ((CPUActionPayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }

        public void LoadMessageBuffer(Byte action)
        {
            // The byte is stored in the payload only. The base message is not reloaded here.
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUActionMessage :: LoadMessageBuffer error");
                return;
            }

            ((CPUActionPayload)_messPayload).LoadMessageBuffer(action);
        }

        /// <summary>
        /// Leaves action unchanged when there is no payload.
        /// </summary>
        public void ReadMessageBuffer(ref Byte action)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUActionMessage :: ReadMessageBuffer error");
                return;
            }

            ((CPUActionPayload)_messPayload).ReadMessageBuffer(ref action);
        }
    }
}
