/*
 * A CPU message whose body is one CPUDeviceInfoPayload, created in the constructor. Each read,
 * write, load or query calls the base message first and then the payload with the same stream or
 * arguments. Its size is the base size plus the payload's.
 */
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	public class EvlerioCPUDeviceInfoMessage : EvlerioCPUMessage
	{
		private const ushort MESSAGE_PAYLOAD_NUMBER = 0;

		public EvlerioCPUDeviceInfoMessage() 
		{
			_messPayload = new CPUDeviceInfoPayload();
		}

		public override uint CalculateMessageSize()
		{
			uint totalSize = base.CalculateMessageSize();

			if (_messPayload != null)
			{
				totalSize += _messPayload.CalculateMessageSize();
			}
		
			return totalSize;
		}

		public override bool ReadByteArray(BinaryReader reader)
		{
			bool result = false;

			// A failed header read returns false before the payload is touched.
			if (!base.ReadByteArray(reader))
			{
				EvlerioLogger.Log(2, "received message is not a device email response");
				return false;
			}

			result = ((CPUDeviceInfoPayload)_messPayload).ReadByteArray(reader);

			return result;
		}

		public override bool WriteByteArray(BinaryWriter writer)
		{
			bool result = false;

			if (!base.WriteByteArray(writer))
			{
				EvlerioLogger.Log(2, "device info payload wrong message type so can't be written");
				return false;
			}

			// The payload follows the header on the same writer, so the byte order matches what
			// ReadByteArray expects.
			result = ((CPUDeviceInfoPayload)_messPayload).WriteByteArray(writer);

			return result;
		}
 
		public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)	
		{
			base.LoadMessage(deviceID, paramID, value);

			if (_messPayload == null)
			{
				EvlerioLogger.Log(2, "invalid CPU payload computer");
				return;
			}

			((CPUDeviceInfoPayload)_messPayload).LoadMessage(deviceID, paramID, value);
		}

		public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			// The base result is discarded; only the payload's value is returned.
			int result = base.ReadFromMessage(deviceID, paramID);

			if (_messPayload == null)
			{
				EvlerioLogger.Log(2, "invalid CPU payload computer");
				return 0;
			}

			return ((CPUDeviceInfoPayload)_messPayload).ReadFromMessage(deviceID, paramID); 
		}
	}
}
