/*
 * Wraps a CPUPresetEnableMaskPayload in a CPU message. The constructor creates the payload, and
 * every serialise, load and read call runs the base message's step first, then forwards to the
 * payload. Two byte-array methods pass a mask into and out of the payload, and the size reported
 * is the base size plus the payload size.
 */
namespace Evlerio.Messaging
{
    using System;
    using System.IO;
    using Evlerio.ObjectID;
    using Evlerio.Utilities;

    public class EvlerioCPUPresetEnableMaskMessage : EvlerioCPUMessage
    {
        private const ushort MESSAGE_SIZE = 0;

        public EvlerioCPUPresetEnableMaskMessage()
        {
            _messPayload = new CPUPresetEnableMaskPayload();
        }

        public override uint CalculateMessageSize()
        {
            uint totalSize = base.CalculateMessageSize();

            if (_messPayload != null)
            {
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

            // The payload starts reading where the base header stopped in the same stream.
            ret = ((CPUPresetEnableMaskPayload)_messPayload).ReadByteArray(reader);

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
            ret = ((CPUPresetEnableMaskPayload)_messPayload).WriteByteArray(writer);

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

            ((CPUPresetEnableMaskPayload)_messPayload).LoadMessage(deviceID, paramID, value);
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

            return ((CPUPresetEnableMaskPayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }

        /// <summary>
        /// The mask array goes to the payload as given; a missing payload is logged and nothing
        /// changes.
        /// </summary>
        public void LoadMessageBuffer(Byte[] mask)
        {
            if (this._messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, VText.BufferEmpty);
                return;
            }

            ((CPUPresetEnableMaskPayload)this._messPayload).LoadMessageBuffer(mask);
        }

        /// <summary>
        /// Returns nothing, so any result reaches the caller only through the array it passed in.
        /// </summary>
        public void ReadMessageBuffer(Byte[] mask)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, VText.BufferEmpty);
                return;
            }

            ((CPUPresetEnableMaskPayload)_messPayload).ReadMessageBuffer(mask);
        }
    }
}
