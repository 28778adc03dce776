/*
 * Carries a CPUDeviceCentroInfoPayload behind the CPU message header. Each size, read, write, load
 * and read-back call runs the base class step for the header first and then hands the same
 * arguments to the payload, so header bytes come before payload bytes in the stream. A failed
 * header read or write is logged and returns false before the payload is touched. In the load and
 * read-back paths a null payload is logged and gives a neutral result rather than an exception.
 * ReadMessageBuffer hands back the payload's nine fields through ref arguments.
 */
using System;
using Evlerio.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
	public class EvlerioCPUDeviceCentroInfoMessage : EvlerioCPUMessage
	{
        const ushort MAX_ITEM_NUMBER = 0;

		public EvlerioCPUDeviceCentroInfoMessage()
		{
            // Every other method casts _messPayload to CPUDeviceCentroInfoPayload, so it must keep
            // this type for the life of the message.
            _messPayload = new CPUDeviceCentroInfoPayload();
		}

        public override UInt32 CalculateMessageSize()
        {
            // Header length plus payload size; a null payload adds nothing.
            UInt32 size = base.CalculateMessageSize();
            
            if (_messPayload != null)
                size += _messPayload.CalculateMessageSize();

            return size;
        }

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            bool isStatus = false;

            // The header is consumed first because the payload follows it in the stream; if that
            // fails, the reader is left wherever the base read stopped.
            if (base.ReadByteArray(reader) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.TCP_FAIL_READ_CENTROLINK);
                return false;
            }

            // The cast throws if _messPayload holds any other payload type.
            isStatus = ((CPUDeviceCentroInfoPayload)_messPayload).ReadByteArray(reader);
            return isStatus;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            bool isStatus = false;

            if (base.WriteByteArray(writer) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.TCP_FAIL_WRITE_CENTROLINK);
	            return false;
            }

            // Payload bytes are written straight after the header, in the order ReadByteArray
            // reads them back.
            isStatus = ((CPUDeviceCentroInfoPayload)_messPayload).WriteByteArray(writer);
            return isStatus;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            // The base class loads its own fields first; the payload then receives the same three
            // arguments.
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return;
            }

            ((CPUDeviceCentroInfoPayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base result is discarded; the value comes from the payload alone.
            int param = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return 0;
            }

            // A null payload also yields 0, so a caller can't tell the two cases apart from the
            // return value alone.
            return ((CPUDeviceCentroInfoPayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }

        /// <summary>
        /// All arguments stay unchanged when the payload is null, so callers must set them
        /// beforehand.
        /// </summary>
        public void ReadMessageBuffer( ref byte[] dnsIP, ref string timezone, ref bool ntpEnable,
                                      ref string receiver, ref string sender, ref string server,
                                      ref string port, ref string loginName, ref string password)
        {
            if(_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return;
            }

            ((CPUDeviceCentroInfoPayload)_messPayload).ReadMessageBuffer(ref dnsIP, ref timezone, ref ntpEnable,
                                                            ref receiver, ref sender, ref server,
                                                            ref port, ref loginName, ref password);
        }
    }
}
