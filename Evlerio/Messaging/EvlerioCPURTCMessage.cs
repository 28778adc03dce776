/*
 * Wraps a CPURTCPayload in a CPU message that carries a clock string. Each operation runs the base
 * class step and then forwards to the payload through a cast. The byte stream is the base header
 * followed by the payload, and a header failure stops before the payload. LoadMessageBuffer and
 * ReadMessageBuffer set and fetch the clock string. When the payload is null they only log,
 * leaving the ref argument as passed.
 */
using System;

using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class EvlerioCPURTCMessage : EvlerioCPUMessage
    {
        private const UInt16 CLASS_VERSION = 0;

        /* internal operations */
        public EvlerioCPURTCMessage()
        {
            // The payload is made once. Later casts assume a CPURTCPayload.
            _messPayload = new CPURTCPayload();
        }

        public override uint CalculateMessageSize()
        {
            // Sum of the base header size and the payload size. With no payload, only the header
            // is counted.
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

            // If the header read fails, false is returned before the payload is touched.
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read the superclass information");

                return false;
            }

            // Reads the payload from where the base read stopped. Its result is the method's
            // result.
            result = ((CPURTCPayload)_messPayload).ReadByteArray(reader);
            
            return result;
        }

        public override Boolean WriteByteArray(System.IO.BinaryWriter writer)
        {
            Boolean result = false;

            // The header is written first, so the payload follows it in the stream.
            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write the superclass information");

                return false;
            }
            
            result = ((CPURTCPayload)_messPayload).WriteByteArray(writer);

            return result;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, Int32 value)
        {
            // The base class is loaded before the payload, and both get the same arguments.
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return;
            }

            ((CPURTCPayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        public override Int32 ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base result is not returned. Callers get the payload's value, or 0 when there is
            // no payload.
            Int32 result = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return 0;
            }

            return ((CPURTCPayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }

        /// <summary>
        /// The clock string is passed to the payload as given.
        /// </summary>
        public void LoadMessageBuffer(String clock)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPU Payload contents are null");

                return;
            }

            ((CPURTCPayload)_messPayload).LoadMessageBuffer(clock);
        }

        /// <summary>
        /// With a null payload, clock is left holding whatever the caller supplied.
        /// </summary>
        public void ReadMessageBuffer(ref String clock)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPU Payload contents are null");

                return;
            }

            ((CPURTCPayload)_messPayload).ReadMessageBuffer(ref clock);
        }
    }
}
