using System.Linq;
using System.IO;

using Evlerio.ObjectID;
using Evlerio.Utilities;


namespace Evlerio.Messaging
{
	/// <summary>
	/// Summary description for EvlerioCPUPasswordMessage.
	/// </summary>
	public class EvlerioCPUPasswordMessage : EvlerioCPUMessage
	{
		#region Constants

		// size constants

		#endregion

		#region Variables

		#endregion

		#region Constructor

		public EvlerioCPUPasswordMessage()
		{
			// use default values from base class
			_messPayload = new CPUPasswordPayload();
		}

		#endregion

		#region EvlerioMessage virtual methods

		/// <summary>
		/// Header size plus the payload's own size. With no payload, only the header counts.
		/// </summary>
		public override uint CalculateMessageSize()
		{
			uint messageSize =
				base.CalculateMessageSize();
			if (_messPayload != null)
			{
				messageSize += 
					_messPayload.CalculateMessageSize();
			}
			return messageSize;
		}
	
		#endregion

		#region EvlerioCPUMessage virtual methods

		public override bool ReadByteArray(BinaryReader reader)
		{
			bool retVal = false;
			if (!base.ReadByteArray(reader))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"Password - Read Error");

				return false;
			}

			// The payload is read only after the CPU header parsed, so the stream sits at the
			// payload. The cast throws if it is not a CPUPasswordPayload.
			retVal = ((CPUPasswordPayload)_messPayload).ReadByteArray(reader);
			
			return retVal;		
		}
		
		public override bool WriteByteArray(BinaryWriter writer)
		{
			bool retVal = false;

			if (!base.WriteByteArray(writer))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"Load Begin - Write Error");

				return false;
			}

			// Header first, then payload, the same order ReadByteArray expects.
			retVal = ((CPUPasswordPayload)_messPayload).WriteByteArray(writer);

			return retVal;		
		}
		
		#endregion

		#region EvlerioCPUMessage implemented methods

		public override void LoadMessage(EvlerioDeviceID deviceID,
			EvlerioDSPParameterID paramID, int value)
		{
			// Header fields are loaded before the null check, so they are set even when there is
			// no payload.
			base.LoadMessage(deviceID, paramID, value);
			if (_messPayload == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"Network message payload is null");

				return;
			}
			((CPUPasswordPayload)_messPayload).LoadMessage(deviceID, paramID, value);
		}

		public override int ReadFromMessage(
			EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{		
			base.ReadFromMessage(deviceID, paramID);
			if (_messPayload == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"Network message payload is null");

				return 0;
			}
			return 	((CPUPasswordPayload)_messPayload).ReadFromMessage(
				deviceID, paramID);
		}
		/// <summary>
		/// Hands the name to the payload. With no payload, the call only traces.
		/// </summary>
		public void LoadMessageBuffer(string name)
		{
			if (_messPayload == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "No memory for Payload..."); 

				return;
			}
			((CPUPasswordPayload)_messPayload).LoadMessageBuffer(name);
		}
		/// <summary>
		/// With no payload, name keeps the caller's value.
		/// </summary>
		public void ReadMessageBuffer(ref string name)
		{
			if (_messPayload == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "No memory for Payload..."); 

				return;
			}
			((CPUPasswordPayload)_messPayload).ReadMessageBuffer(ref name);
		}

		#endregion
	}
}
