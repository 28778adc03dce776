/*
 * Builds and parses a DSP write message on top of EvlerioMessage, holding a DSPWritePayload in its
 * own typed _messPayload field. The constructor marks the header as DSP_PAYLOAD. Each operation
 * runs the base class step first and then the payload's, so the stream is the header followed by
 * the payload. The TCP client uses this type both for outgoing writes and for decoding the
 * device's reply to a read.
 */
using System;

using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class EvlerioDSPWriteMessage : EvlerioMessage
    {
        private const UInt16 CLASS_VERSION = 0;

        /* internal data */
        protected DSPWritePayload _messPayload;

        /* internal operations */
        public EvlerioDSPWriteMessage() : base()
        {
            // The header type is set before the payload is created, so a fresh message already
            // reports DSP_PAYLOAD.
            LoadMessageHeaderPayloadType(PayloadType.DSP_PAYLOAD);

            _messPayload = new DSPWritePayload();
        }

        public override uint CalculateMessageSize()
        {
            // The header size from EvlerioMessage plus the payload size gives the length callers
            // use for buffers. The clients add 2 more bytes.
            UInt32 size = base.CalculateMessageSize();

            if (_messPayload != null)
            {
                size += _messPayload.CalculateMessageSize();
            }

            return size;
        }

        public override Boolean ReadByteArray(System.IO.BinaryReader reader)
        {
            Boolean result = false;

            // A failed header read returns false without reading the payload.
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read the superclass information");

                return false;
            }

            // Reads the device, parameter and value fields that ReadFromMessage later hands back.
            result = _messPayload.ReadByteArray(reader);
            
            return result;
        }

        public override Boolean WriteByteArray(System.IO.BinaryWriter writer)
        {
            Boolean result = false;

            // Header first, then payload. A header failure skips the payload.
            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write the superclass information");

                return false;
            }
            
            result = _messPayload.WriteByteArray(writer);

            return result;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, Int32 value)
        {
            base.LoadMessage(deviceID, paramID, value);

            // Applied after the base load so the header says DSP_PAYLOAD whenever a parameter ID
            // is given.
            if (paramID != null)
            {
                LoadMessageHeaderPayloadType(PayloadType.DSP_PAYLOAD);
            }

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return;
            }

            _messPayload.LoadMessage(deviceID, paramID, value);
        }

        public override Int32 ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base result is ignored. The value comes from the payload, or is 0 without one.
            Int32 result = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return 0;
            }

            return _messPayload.ReadFromMessage(deviceID, paramID);
        }

    }
}
