/*
 * Builds and parses a DSP read request on top of EvlerioMessage. The constructor marks the header
 * as DSP_PAYLOAD and creates a DSPReadPayload kept in this class's own _messPayload field. Every
 * operation runs the base class step first and then the payload's. The byte stream is the base
 * header followed by the payload. LoadMessage sets the DSP payload type in the header again after
 * the base load whenever a parameter ID is given.
 */
using System;

using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class EvlerioDSPReadMessage : EvlerioMessage
    {
        private const UInt16 CLASS_VERSION = 0;

        /* internal data */
        protected DSPReadPayload _messPayload;
        
        /* internal operations */
        public EvlerioDSPReadMessage() : base()
        {
            // The header type is set before the payload exists, so even an unloaded message
            // serializes as a DSP message.
            LoadMessageHeaderPayloadType(PayloadType.DSP_PAYLOAD);

            _messPayload = new DSPReadPayload();
        }

        public override UInt32 CalculateMessageSize()
        {
            // Size is the header from EvlerioMessage plus the DSPReadPayload.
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

            // A header read failure is logged and returns false, leaving the payload unread.
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read the superclass information");

                return false;
            }

            // Unlike the CPU messages, no cast is needed because the field already has the payload
            // type.
            result = _messPayload.ReadByteArray(reader);
            
            return result;
        }

        public override Boolean WriteByteArray(System.IO.BinaryWriter writer)
        {
            Boolean result = false;

            // The payload is written only after the header write succeeds.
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

            // Setting the type after base.LoadMessage means the header ends up as DSP_PAYLOAD for
            // any non-null parameter. With a null paramID the header keeps whatever the base call
            // left.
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
            // Only the payload's value is returned, or 0 if the payload is null.
            base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return 0;
            }

            return _messPayload.ReadFromMessage(deviceID, paramID);
        }
    }
}
