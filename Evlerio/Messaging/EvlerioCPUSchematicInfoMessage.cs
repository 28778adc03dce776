using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Message wrapper for schematic info, carrying a file name and a size in its payload.
	/// </summary>
	public class EvlerioCPUSchematicInfoMessage : EvlerioCPUMessage
	{
		#region "Private Variables"

		private const ushort ZERO = 0;

		#endregion

		#region "Constructor"

		public EvlerioCPUSchematicInfoMessage()
		{
			this._messPayload = new CPUSchematicInfoPayload();
		}
		
		#endregion
		
		#region "Origin'l Methods"

		/// <summary>
		/// Total size is the header plus the payload size; if the payload is null only the header
		/// is counted.
		/// </summary>
		public override uint CalculateMessageSize ()
		{
			uint size = base.CalculateMessageSize();
			if (this._messPayload != null)
				size += this._messPayload.CalculateMessageSize();
			return size;
		}

		/// <summary>
		/// The header is parsed first; if it fails, the payload is left untouched.
		/// </summary>
		public override bool ReadByteArray (BinaryReader reader)
		{
			bool bres = false;

			if(!base.ReadByteArray(reader)){
				EvlerioLogger.Log(2, VText.ErrorReadingMessage);
				return false;
			}
			bres = ((CPUSchematicInfoPayload)this._messPayload).ReadByteArray(reader);
			return bres;
		}

		/// <summary>
		/// The header is written before the payload; a header failure returns false with no payload
		/// bytes written.
		/// </summary>
		public override bool WriteByteArray (BinaryWriter writer)
		{
			bool bres = false;

			if(!base.WriteByteArray(writer)){
				EvlerioLogger.Log(2, VText.ErrorWritingMessage);
				return false;
			}
			bres = ((CPUSchematicInfoPayload)this._messPayload).WriteByteArray(writer);
			return bres;
		}

		#endregion
		
		#region "Protocol Specific Methods"

		public override void LoadMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
		{
			base.LoadMessage (deviceID, paramID, value);
			if(this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return;
			}
			((CPUSchematicInfoPayload)this._messPayload).LoadMessage (deviceID, paramID, value);
		}


		public override int ReadFromMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			// The base return value is ignored; the result comes only from the payload.
			base.ReadFromMessage (deviceID, paramID);
			if(this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return 0;
			}
			return ((CPUSchematicInfoPayload)this._messPayload).ReadFromMessage (deviceID, paramID);
		}

		/// <summary>
		/// This function is used to load message buffer data. 
		/// </summary>
		/// <param name="name">file name.</param>
		/// <param name="size">file size.</param>
		public void LoadMessageBuffer (string name, uint size)
		{
			if(this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return;
			}
			((CPUSchematicInfoPayload)this._messPayload).LoadMessageBuffer (name, size);
		}

		/// <summary>
		/// This function is used to read buffer data from message received. Payload object is inside this message object.
		/// If the message type is unknown, use as below:
		/// EvlerioHelperCore.ReadFirmwareLoadMsg (EvlerioCPUMessage msg, out string name, out uint size, out byte[] data) function.
		/// This function will automatically figure out message type and read from it 
		/// </summary>
		/// <param name="name">file name.</param>
		/// <returns>file size.</returns>
		public uint ReadMessageBuffer (ref string name)
		{
			if(this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return 0;
			}
			return ((CPUSchematicInfoPayload)this._messPayload).ReadMessageBuffer(ref name);
		}

		#endregion
	}
}
