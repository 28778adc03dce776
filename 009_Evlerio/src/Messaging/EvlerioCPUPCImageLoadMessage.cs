using System;
using Evlerio.Unit;
using Evlerio.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
	public class EvlerioCPUPCImageLoadMessage : EvlerioCPUPCMessage
	{
        const ushort MAX_ITEM_NUMBER = 0;

		public EvlerioCPUPCImageLoadMessage()
		{
            _messPayload = new CPUPCImageLoadPayload();
		}

        public override UInt32 CalculateMessageSize()
        {
            // Built on the base class size, unlike the CPU messages, which start from
            // CommonHeaderLength.
            UInt32 size = base.CalculateMessageSize();
            
            if (_messPayload != null)
                size += _messPayload.Size;
            
            return size;
        }

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            bool isStatus = false;

            if (ReadHeader(reader) == false)
            {
                Logger.Log(LogLevel.ERROR, StringLiteral.TCP_FAIL_READ_CPU_PC_IMAGELOAD);
                return false;
            }
            
            // The cast throws if _messPayload was replaced with another payload type.
            isStatus = Payload.ReadByteArray((CPUPCImageLoadPayload)_messPayload, reader);
            return isStatus;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            bool isStatus = false;

            if (WriteHeader(writer) == false)
            {
                Logger.Log(LogLevel.ERROR, StringLiteral.TCP_FAIL_WRITE_CPU_PC_IMAGELOAD);
	            return false;
            }

            isStatus = Payload.WriteByteArray((CPUPCImageLoadPayload)_messPayload, writer);
            return isStatus;
        }

        public void LoadMessageBuffer(string name, UInt32 size, byte[] data)
        {
            if (_messPayload == null)
            {
                Logger.Log(LogLevel.ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return;
            }

            ((CPUPCImageLoadPayload)_messPayload).Load(name, size, data);
            // The checksum is recalculated after the buffer is loaded, so loading the payload any
            // other way leaves it stale.
            GenerateChecksum();
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null)
            {
                Logger.Log(LogLevel.ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return;
            }

            ((CPUPCImageLoadPayload)_messPayload).LoadPayload(deviceID, paramID, value);
        }

        public UInt32 ReadMessageBuffer(ref string name, ref byte[] buffer)
        {
            if (_messPayload == null)
            {
                Logger.Log(LogLevel.ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return 0;
            }

            // Returns 0 when there is no payload; otherwise the value comes from the payload's
            // Read.
            return ((CPUPCImageLoadPayload)_messPayload).Read(ref name, ref buffer);
        }

        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            int param = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                Logger.Log(LogLevel.ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return 0;
            }

            return ((CPUPCImageLoadPayload)_messPayload).ReadPayload(deviceID, paramID);
        }
	}
}
