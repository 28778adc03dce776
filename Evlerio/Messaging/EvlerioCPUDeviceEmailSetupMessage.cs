/*
 * A CPU message whose body is one CPUDeviceEmailSetupPayload, created in the constructor. Each
 * operation runs the base message step first and then hands the same reader, writer or arguments
 * to that payload, so header and body pass through one stream in that order. LoadMessageBuffer
 * forwards the six text settings unchanged to the payload.
 */
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	public class EvlerioCPUDeviceEmailSetupMessage : EvlerioCPUMessage
	{
		private const ushort MESSAGE_PAYLOAD_NUMBER = 0;

		public EvlerioCPUDeviceEmailSetupMessage() 
		{
			_messPayload = new CPUDeviceEmailSetupPayload();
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

			// If the header fails to read, the payload is not read at all and the call returns
			// false.
			if (!base.ReadByteArray(reader))
			{
				EvlerioLogger.Log(2, "received message is not a device email response");
				return false;
			}

			result = ((CPUDeviceEmailSetupPayload)_messPayload).ReadByteArray(reader);

			return result;
		}

		public override bool WriteByteArray(BinaryWriter writer)
		{
			bool result = false;

			if (!base.WriteByteArray(writer))
			{
				EvlerioLogger.Log(2, "device email payload wrong message type so can't be written");
				return false;
			}

			// The casts rely on _messPayload still being the payload from the constructor; any
			// other type would throw InvalidCastException.
			result = ((CPUDeviceEmailSetupPayload)_messPayload).WriteByteArray(writer);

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

			((CPUDeviceEmailSetupPayload)_messPayload).LoadMessage(deviceID, paramID, value);
		}

		public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			// The base result is discarded; the value returned comes from the payload alone.
			int result = base.ReadFromMessage(deviceID, paramID);

			if (_messPayload == null)
			{
				EvlerioLogger.Log(2, "invalid CPU payload computer");
				return 0;
			}

			return ((CPUDeviceEmailSetupPayload)_messPayload).ReadFromMessage(deviceID, paramID); 
		}

		public void LoadMessageBuffer(string receiver, string sender, string server, string port, string loginName, string password)
		{
			if (_messPayload == null)
			{
				EvlerioLogger.Log(2, "invalid CPU payload computer");
				return;
			}

			((CPUDeviceEmailSetupPayload)_messPayload).LoadMessageBuffer(receiver, sender, server, port, loginName, password);
		}

	}
}
