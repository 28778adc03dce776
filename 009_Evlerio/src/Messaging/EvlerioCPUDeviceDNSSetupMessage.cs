using System;


using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
    /// <summary>
    /// DNS setup command: CPU header plus a payload holding an IP address as bytes.
    /// </summary>
    public class EvlerioCPUDeviceDNSSetupMessage : EvlerioCPUMessage
    {
        private const UInt16 CLASS_VERSION = 0;

        /* internal operations */
        public EvlerioCPUDeviceDNSSetupMessage()
        {
            // Every cast in this class depends on this payload type.
            _messPayload = new CPUDeviceDNSSetupPayload();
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

            // Reads the payload only after the header succeeds; an invalid cast throws instead of
            // returning false.
            result = ((CPUDeviceDNSSetupPayload)_messPayload).ReadByteArray(reader);
            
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
            
            result = ((CPUDeviceDNSSetupPayload)_messPayload).WriteByteArray(writer);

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

            ((CPUDeviceDNSSetupPayload)_messPayload).LoadMessageBuffer(deviceID, paramID, value);
        }

        public override Int32 ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base value is ignored; the payload's value, or 0, is returned.
            Int32 result = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLog.AddNetworkLogMessage((int)(EvlerioNetworkLogLevel.LOG_LEVEL_ERROR), "DSP Payload contents are null");

                return 0;
            }

            return ((CPUDeviceDNSSetupPayload)_messPayload).ReadMessageBuffer(deviceID, paramID);
        }

        /// <summary>
        /// Passes the address bytes as they are; this method doesn't check length or null.
        /// </summary>
        public void LoadMessageBuffer(Byte[] ip)
        {
            if (_messPayload == null)
            {
                EvlerioLog.AddNetworkLogMessage((int)(EvlerioNetworkLogLevel.LOG_LEVEL_ERROR), "CPU Payload contents are null");

                return;
            }

            ((CPUDeviceDNSSetupPayload)_messPayload).LoadMessageBuffer(ip);
        }
    }
}
