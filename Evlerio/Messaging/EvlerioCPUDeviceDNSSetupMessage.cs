/*
 * Wraps a CPUDeviceDNSSetupPayload in a CPU message. Each operation runs the base class's step
 * first and then forwards to the payload, cast from the inherited _messPayload. Serialization puts
 * the base header ahead of the payload. A failure in the base step is logged and returns false
 * without touching the payload. LoadMessageBuffer passes an IP byte array straight to the payload.
 */
using System;


using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class EvlerioCPUDeviceDNSSetupMessage : EvlerioCPUMessage
    {
        private const UInt16 CLASS_VERSION = 0;

        /* internal operations */
        public EvlerioCPUDeviceDNSSetupMessage()
        {
            // The payload is created here and stays in place for the life of the object. The casts
            // in later methods rely on it being a CPUDeviceDNSSetupPayload.
            _messPayload = new CPUDeviceDNSSetupPayload();
        }

        public override uint CalculateMessageSize()
        {
            // The total is the base size plus the payload size. With no payload the base size
            // alone is returned.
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
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read the superclass information");

                return false;
            }

            // The result is that of the payload read. The header was already consumed by the base
            // call, so the reader is positioned at the payload.
            result = ((CPUDeviceDNSSetupPayload)_messPayload).ReadByteArray(reader);
            
            return result;
        }

        public override Boolean WriteByteArray(System.IO.BinaryWriter writer)
        {
            Boolean result = false;

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write the superclass information");

                return false;
            }
            
            // The payload goes after the base header. The result reports only whether the payload
            // write succeeded.
            result = ((CPUDeviceDNSSetupPayload)_messPayload).WriteByteArray(writer);

            return result;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, Int32 value)
        {
            // The base class loads the same device, parameter and value before the payload gets
            // them.
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return;
            }

            ((CPUDeviceDNSSetupPayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        public override Int32 ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base result is kept in a local, but the value returned comes from the payload,
            // or 0 when there is no payload.
            Int32 result = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return 0;
            }

            return ((CPUDeviceDNSSetupPayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }

        /// <summary>
        /// The byte array is handed to the payload as is, with no length check here. A missing
        /// payload is only logged.
        /// </summary>
        public void LoadMessageBuffer(Byte[] ip)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPU Payload contents are null");

                return;
            }

            ((CPUDeviceDNSSetupPayload)_messPayload).LoadMessageBuffer(ip);
        }
    }
}
