/*
 * Wraps a CPUFileDeletePayload in the common CPU message frame. The constructor creates the
 * payload. The serializers handle the base header and then the payload, so payload bytes follow
 * the header on the stream, and a failed base step stops before them. Overridden load and read
 * calls run the base first and then forward to the payload cast to CPUFileDeletePayload, so
 * _messPayload must keep that type. The size is the base size plus the payload size when a payload
 * exists.
 */
using System;
using System.IO;

using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Message wrapper for deleting a file on the unit, identified by name.
    /// </summary>
    public class EvlerioCPUFileDeleteMessage : EvlerioCPUMessage
    {
        private const ushort NODATA_MESSAGE_SIZE = 0;

        public EvlerioCPUFileDeleteMessage()
        {
            _messPayload = new CPUFileDeletePayload();
        }

        public override UInt32 CalculateMessageSize()
        {
            UInt32 size = base.CalculateMessageSize();

            // A null payload adds nothing to the base size.
            if (_messPayload != null)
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

            // Runs only after a successful base read. Its result is the method's result.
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

            // A failed base write has already returned false, so no payload bytes follow a missing
            // header.
            ret = _messPayload.WriteByteArray(writer);

            return ret;
        }

        /// <summary>
        /// The base message is loaded first, then the payload gets the same arguments.
        /// </summary>
        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);

            // When the payload is missing, the base has already been loaded and stays loaded.
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUFileDeleteMessage :: LoadMessage error");
                return;
            }

            ((CPUFileDeletePayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        /// <summary>
        /// The payload's result is returned and the base result is dropped. It returns 0 when there
        /// is no payload.
        /// </summary>
        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            int ret = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUFileDeleteMessage :: ReadFromMessage error");
                return 0;
            }

            return ((CPUFileDeletePayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }

        public void LoadMessageBuffer(String name)
        {
            // Only the payload receives the name. Unlike the netlist and panel wrappers in this
            // namespace, no LoadMessage call follows here.
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUFileDeleteMessage :: LoadMessageBuffer error");
                return;
            }

            ((CPUFileDeletePayload)_messPayload).LoadMessageBuffer(name);
        }

        /// <summary>
        /// Returns 0 and leaves name unchanged when there is no payload.
        /// </summary>
        public UInt32 ReadMessageBuffer(ref String name)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUFileDeleteMessage :: ReadMessageBuffer error");
                return 0;
            }

            // Returns whatever UInt32 the payload's ReadMessageBuffer gives while it fills name.
            return ((CPUFileDeletePayload)_messPayload).ReadMessageBuffer(ref name);
        }
    }
}
