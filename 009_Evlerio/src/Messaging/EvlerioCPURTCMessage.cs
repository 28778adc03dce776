using System;

using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Real-time clock command: CPU header plus a clock string payload.
    /// </summary>
    public class EvlerioCPURTCMessage : EvlerioCPUMessage
    {
        private const UInt16 CLASS_VERSION = 0;

        /* internal operations */
        public EvlerioCPURTCMessage()
        {
            // The casts in the methods below assume this payload type.
            _messPayload = new CPURTCPayload();
        }

        public override uint CalculateMessageSize()
        {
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

            if (!base.ReadByteArray(reader))
            {
                EvlerioLog.AddNetworkLogMessage((int)(EvlerioNetworkLogLevel.LOG_LEVEL_ERROR), "Failed to read the superclass information");

                return false;
            }

            // Reads the payload only after the header has been read without error.
            result = ((CPURTCPayload)_messPayload).ReadByteArray(reader);
            
            return result;
        }

        public override Boolean WriteByteArray(System.IO.BinaryWriter writer)
        {
            Boolean result = false;

            if (!base.WriteByteArray(writer))
            {
                EvlerioLog.AddNetworkLogMessage((int)(EvlerioNetworkLogLevel.LOG_LEVEL_ERROR), "Failed to write the superclass information");

                return false;
            }
            
            result = ((CPURTCPayload)_messPayload).WriteByteArray(writer);

            return result;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, Int32 value)
        {
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null)
            {
                EvlerioLog.AddNetworkLogMessage((Int32)EvlerioNetworkLogLevel.LOG_LEVEL_ERROR, "DSP Payload contents are null");

                return;
            }

            ((CPURTCPayload)_messPayload).LoadMessageBuffer(deviceID, paramID, value);
        }

        public override Int32 ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base value is ignored in favour of the payload's value.
            Int32 result = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLog.AddNetworkLogMessage((int)(EvlerioNetworkLogLevel.LOG_LEVEL_ERROR), "DSP Payload contents are null");

                return 0;
            }

            return ((CPURTCPayload)_messPayload).ReadMessageBuffer(deviceID, paramID);
        }

        /// <summary>
        /// Sets the clock string to send; with no payload the call only logs.
        /// </summary>
        public void LoadMessageBuffer(String clock)
        {
            if (_messPayload == null)
            {
                EvlerioLog.AddNetworkLogMessage((int)(EvlerioNetworkLogLevel.LOG_LEVEL_ERROR), "CPU Payload contents are null");

                return;
            }

            ((CPURTCPayload)_messPayload).LoadMessageBuffer(clock);
        }

        /// <summary>
        /// With no payload, clock keeps the caller's value.
        /// </summary>
        public void ReadMessageBuffer(ref String clock)
        {
            if (_messPayload == null)
            {
                EvlerioLog.AddNetworkLogMessage((int)(EvlerioNetworkLogLevel.LOG_LEVEL_ERROR), "CPU Payload contents are null");

                return;
            }

            ((CPURTCPayload)_messPayload).ReadMessageBuffer(ref clock);
        }
    }
}
