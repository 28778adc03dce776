/*
 * Wraps a CPUEthernetInfoPayload in a CPU message. The constructor creates the payload, and every
 * serialise, load and read call runs the base message's step first, then forwards to the payload.
 * The total size is the base size plus the payload size, so serialisation covers the header
 * followed by the payload.
 */
namespace Evlerio.Messaging
{
    using System;
    using System.IO;
    using Evlerio.ObjectID;
    using Evlerio.Utilities;

    public class EvlerioCPUEthernetInfoMessage : EvlerioCPUMessage
    {
        private const ushort MESSAGE_SIZE = 0;

        public EvlerioCPUEthernetInfoMessage()
        {
            _messPayload = new CPUEthernetInfoPayload();
        }

        public override uint CalculateMessageSize()
        {
            uint totalSize = base.CalculateMessageSize();

            if (_messPayload != null)
            {
                // A null payload adds nothing, leaving only the base size.
                totalSize += _messPayload.CalculateMessageSize();
            }

            return totalSize;
        }

        public override bool ReadByteArray(BinaryReader reader)
        {
            Boolean ret = false;

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, VText.Error_BufferEmpty);
                return false;
            }

            // The payload reads only after the base has consumed its part of the stream, so the
            // payload fields start where the header stopped.
            ret = ((CPUEthernetInfoPayload)_messPayload).ReadByteArray(reader);

            return ret;
        }


        public override bool WriteByteArray(BinaryWriter writer)
        {
            Boolean ret = false;

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, VText.Error_Writing);
                return false;
            }

            // Header bytes go out before payload bytes, the same order ReadByteArray expects.
            ret = ((CPUEthernetInfoPayload)_messPayload).WriteByteArray(writer);

            return ret;
        }


        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            // The base is loaded even when the payload is missing; only the payload step is
            // skipped after logging.
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, VText.Error_BufferEmpty);
                return;
            }

            ((CPUEthernetInfoPayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        public override Int32 ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base result is discarded. The payload's result is returned, or 0 when there is
            // no payload.
            base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, VText.BufferEmpty);
                return 0;
            }

            return ((CPUEthernetInfoPayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }

        /// <summary>
        /// Passes the device ID straight to the payload; a missing payload is logged and nothing
        /// changes.
        /// </summary>
        public void LoadMessageBuffer(EvlerioDeviceID newDevice)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, VText.BufferEmpty);
                return;
            }

            ((CPUEthernetInfoPayload)_messPayload).LoadMessageBuffer(newDevice);
        }
    }
}
