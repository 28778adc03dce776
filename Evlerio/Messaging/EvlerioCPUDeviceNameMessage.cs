/*
 * Wraps a CPUDeviceNamePayload in a CPU message whose operations each run the base class step
 * first and then forward to the payload through a cast. Size is the base size plus the payload
 * size. The byte stream carries the base header and then the payload. LoadMessageBuffer and
 * ReadMessageBuffer move a device name string into and out of the payload. When the payload is
 * null they log and leave their arguments untouched.
 */
using System;

using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class EvlerioCPUDeviceNameMessage : EvlerioCPUMessage
    {
        private const UInt16 CLASS_VERSION = 0;

        /* internal operations */
        public EvlerioCPUDeviceNameMessage()
        {
            // Set once here. Every later cast assumes a CPUDeviceNamePayload.
            _messPayload = new CPUDeviceNamePayload();
        }

        public override uint CalculateMessageSize()
        {
            // Adds the payload's own size to the header size from the base class.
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

            // If the base header fails to read, the payload is not attempted and false is
            // returned.
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read the superclass information");

                return false;
            }

            // The result reflects only the payload read. The header was handled above.
            result = ((CPUDeviceNamePayload)_messPayload).ReadByteArray(reader);
            
            return result;
        }

        public override Boolean WriteByteArray(System.IO.BinaryWriter writer)
        {
            Boolean result = false;

            // The header is written before the payload, and the payload is skipped if the header
            // fails.
            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write the superclass information");

                return false;
            }
            
            result = ((CPUDeviceNamePayload)_messPayload).WriteByteArray(writer);

            return result;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, Int32 value)
        {
            // The base class loads first. Then the payload receives the same arguments, unless it
            // is null, which is only logged.
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return;
            }

            ((CPUDeviceNamePayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        public override Int32 ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base return value is dropped here. The caller gets the payload's value, or 0 if
            // the payload is missing.
            base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return 0;
            }

            return ((CPUDeviceNamePayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }

        /// <summary>
        /// The name string goes to the payload unchanged. No length or null check happens at this
        /// level.
        /// </summary>
        public void LoadMessageBuffer(String name)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPU Payload contents are null");

                return;
            }

            ((CPUDeviceNamePayload)_messPayload).LoadMessageBuffer(name);
        }

        /// <summary>
        /// When the payload is null, name keeps the value the caller passed in.
        /// </summary>
        public void ReadMessageBuffer(ref String name)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPU Payload contents are null");

                return;
            }

            ((CPUDeviceNamePayload)_messPayload).ReadMessageBuffer(ref name);
        }
    }
}
