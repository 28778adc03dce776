using Evlerio;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Class Declarations
	/// </summary>
	public class EvlerioCPUPresetLoadMessage : EvlerioCPUMessage
	{

        /// <summary>
        /// Constructor Function
        /// 
        /// </summary>
    	public EvlerioCPUPresetLoadMessage()
		{
			// The payload type is fixed here, and the casts in the methods below rely on it.
			_messPayload = new CPUPresetLoadPayload();
		}
		#region Private or Protected Members

		private const ushort NULLTERM = 0;

		#endregion

		#region Public Methods

		/// <summary>
		/// Total size is the message header plus the preset payload's own size.
		/// </summary>
		public override uint CalculateMessageSize()
		{
			uint size;
			//Calculate payload size
			size = base.CalculateMessageSize();
			if (_messPayload != null)
				size = size + _messPayload.CalculateMessageSize();
			return size;
		}

		/// <summary>
		/// The stored message length is refreshed after the payload is loaded.
		/// </summary>
		public void LoadMessageBuffer(uint presetSize, byte[] presetData)
		{
			if (_messPayload == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioCPUCommandMessage.LoadMessageBuffer: Message Load Failure");
				return;
			}

			//Load Payload
			((CPUPresetLoadPayload)_messPayload).LoadMessageBuffer(presetSize, presetData);

			//Refresh the message length from the payload object
			ReLoadMessageLength();
		}

		/// <summary>
		/// Sets only the size on the payload and leaves the buffer untouched.
		/// </summary>
		public void LoadMessageSize(uint presetSize)
		{
			if (_messPayload == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioCPUCommandMessage.LoadMessageBuffer: Message Load Failure");
				return;
			}

			//Load Payload
			((CPUPresetLoadPayload)_messPayload).LoadMessageSize(presetSize);			
		}

		/// DESCRIPTION		: 
		/// This method loads the message buffer
		/// 
		public override bool ReadByteArray(BinaryReader reader)
		{
			bool retVal = false;
			bool success;

			//Request to Header class
			success = base.ReadByteArray(reader);
			if (success != true)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioCPUCommandMessage.ReadByteArray : Message Read Failure");
				return retVal;
			}

			retVal = ((CPUPresetLoadPayload)_messPayload).ReadByteArray(reader);

			return retVal;
		}

		/// DESCRIPTION		: 
		/// This method returns the message buffer
		/// 
		public override bool WriteByteArray(BinaryWriter writer)
		{
			bool retVal = false;
			bool success;

			//Update Command Message with Header info
			//Request to Header class
			success = base.WriteByteArray(writer);
			if (success != true)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioCPUCommandMessage.ReadByteArray : Header Read Failure");
				return retVal;
			}

			retVal = ((CPUPresetLoadPayload)_messPayload).WriteByteArray(writer);
			return retVal;
		}

		/// <summary>
		/// Returns the size held by the preset payload.
		/// </summary>
		public uint GetBufferPresetSize()
		{
			return ((CPUPresetLoadPayload)_messPayload).GetBufferPresetSize();
		}

		#endregion
	}
}
