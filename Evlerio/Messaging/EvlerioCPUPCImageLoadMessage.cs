/*
 * Carries a CPUPCImageLoadPayload behind the CPU-PC message header. Size, read and write each
 * combine a base header step with the matching payload step. A read or write logs and returns
 * false when the header step fails, and the payload is skipped. LoadMessageBuffer places a name,
 * size and data block in the payload and then updates the header length, while ReadMessageBuffer
 * hands them back through ref arguments and returns the payload's UInt32 result. The load and read
 * paths log and return a neutral result when the payload is null.
 */
using System;
using Evlerio.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
	public class EvlerioCPUPCImageLoadMessage : EvlerioCPUPCMessage
	{
        const ushort MAX_ITEM_NUMBER = 0;

		public EvlerioCPUPCImageLoadMessage()
		{
            // Every other method casts _messPayload to CPUPCImageLoadPayload, so it must keep this
            // type.
            _messPayload = new CPUPCImageLoadPayload();
		}

        public override UInt32 CalculateMessageSize()
        {
            // Built on the base class size (the message header).
            UInt32 size = base.CalculateMessageSize();
            
            if (_messPayload != null)
                size += _messPayload.CalculateMessageSize();
            
            return size;
        }

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            bool isStatus = false;

            // The header is read first because the payload follows it in the stream; a failure
            // leaves the reader where the base read stopped.
            if (base.ReadByteArray(reader) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.TCP_FAIL_READ_CPU_PC_IMAGELOAD);
                return false;
            }
            
            // The cast throws if _messPayload was replaced with another payload type.
            isStatus = ((CPUPCImageLoadPayload)_messPayload).ReadByteArray(reader);
            return isStatus;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            bool isStatus = false;

            if (base.WriteByteArray(writer) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.TCP_FAIL_WRITE_CPU_PC_IMAGELOAD);
	            return false;
            }

            // Payload bytes follow the header in the same order that ReadByteArray expects.
            isStatus = ((CPUPCImageLoadPayload)_messPayload).WriteByteArray(writer);
            return isStatus;
        }

        public void LoadMessageBuffer(string name, UInt32 size, byte[] data)
        {
            // With no payload, nothing is loaded and the header length is left as it was.
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return;
            }

            ((CPUPCImageLoadPayload)_messPayload).LoadMessageBuffer(name, size, data);
            // The length, which sizes the checksum, is refreshed after the buffer is loaded, so
            // loading the payload any other way leaves it stale.
            ReLoadMessageLength();
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            // The base fills its fields before the payload gets the same arguments.
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return;
            }

            ((CPUPCImageLoadPayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        public UInt32 ReadMessageBuffer(ref string name, ref byte[] buffer)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return 0;
            }

            // Returns 0 when there is no payload; otherwise the value comes from the payload's
            // ReadMessageBuffer.
            return ((CPUPCImageLoadPayload)_messPayload).ReadMessageBuffer(ref name, ref buffer);
        }

        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base value is not used; only the payload's result is returned, or 0 when there
            // is no payload.
            int param = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return 0;
            }

            return ((CPUPCImageLoadPayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }
	}
}
