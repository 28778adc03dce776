using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Message wrapper for the panel touch firmware load; the header comes from the base class and
	/// the name, size and data live in the payload.
	/// </summary>
	public class EvlerioCPUPCPanelTouchFirmwareLoadMessage : EvlerioCPUPCMessage
	{
		private const ushort ZERO = 0;

		#region "Constructor"

		public EvlerioCPUPCPanelTouchFirmwareLoadMessage ()
		{
			this._messPayload = new CPUPCPanelTouchFirmwareLoadPayload();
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
				size += this._messPayload.CalculateMessageSize ();
			return size;
		}

		/// <summary>
		/// The header is read first; if it fails, the payload is not touched and false is returned.
		/// </summary>
		public override bool ReadByteArray (BinaryReader reader)
		{
			bool bres = false;

			if (!base.ReadByteArray(reader)) {
				EvlerioLogger.Log(2, VText.ErrorReadingMessage);
				return false;
			}
			bres = ((CPUPCPanelTouchFirmwareLoadPayload)this._messPayload).ReadByteArray (reader);
			return bres;
		}

		/// <summary>
		/// The header must be written before the payload so the bytes appear on the wire in that
		/// order.
		/// </summary>
		public override bool WriteByteArray (BinaryWriter writer)
		{
			bool bres = false;

			if (!base.WriteByteArray(writer)) {
				EvlerioLogger.Log(2, VText.ErrorWritingMessage);
				return false;
			}
			bres = ((CPUPCPanelTouchFirmwareLoadPayload)this._messPayload).WriteByteArray (writer);
			return bres;
		}

		#endregion

		#region "Protocol Specific Methods"

		/// <summary>
		/// This function is used to load message buffer data. 
		/// </summary>
		/// <param name="name">firmware name.</param>
		/// <param name="size">firmware size.</param>
		/// <param name="data">pointer to firmware data. if It's null, will not load.</param>
		/// <returns></returns>
		public void LoadMessageBuffer (string name, uint size, byte[] data)
		{
			if(this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return;
			}
			((CPUPCPanelTouchFirmwareLoadPayload)this._messPayload).LoadMessageBuffer (name, size, data);
			// The CPU header is loaded after the payload so that it is built from the payload data
			// just set.
			this.ReLoadMessageLength ();
		}

		public override void LoadMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
		{
			base.LoadMessage (deviceID, paramID, value);
			if(this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return;
			}
			((CPUPCPanelTouchFirmwareLoadPayload)this._messPayload).LoadMessage (deviceID, paramID, value);
		}

		/// <summary>
		/// This function is used to read buffer data from message received. Payload object is inside this message object.
		/// If the message type is unknown, use as below:
		/// EvlerioHelperCore.ReadFirmwareLoadMsg (EvlerioCPUMessage msg, out string name, out uint size, out byte[] data) function.
		/// This function will automatically figure out message type and read from it 
		/// </summary>
		/// <param name="name">firmware name.</param>
		/// <param name="buffer">pointer to firmware data. if It's null, will not read.</param>
		/// <returns>firmware size.</returns>
		public uint ReadMessageBuffer (ref string name, ref byte[] buffer)
		{
			if(this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return 0;
			}
			return ((CPUPCPanelTouchFirmwareLoadPayload)this._messPayload).ReadMessageBuffer (ref name, ref buffer);
		}

		/// <summary>
		/// The base result is discarded; the value comes only from the payload, which always
		/// returns 0.
		/// </summary>
		public override int ReadFromMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			int val = base.ReadFromMessage (deviceID, paramID);
			if(this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return 0;
			}
			return ((CPUPCPanelTouchFirmwareLoadPayload)this._messPayload).ReadFromMessage (deviceID, paramID);
		}

		#endregion
	}
}
