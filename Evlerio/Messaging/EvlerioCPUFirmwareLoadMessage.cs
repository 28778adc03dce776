using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Firmware load message whose payload is split into segments. The load type is kept only in
	/// this object and is never serialized here.
	/// </summary>
	public class EvlerioCPUFirmwareLoadMessage : EvlerioCPUMessage
	{
		#region "Private Variables"

		private const ushort ZERO = 0;

		private byte _loadType;

		#endregion

		#region "Constructor"

		public EvlerioCPUFirmwareLoadMessage ()
		{
			this._messPayload = new CPUFirmwareLoadPayload();
		}

		#endregion

		#region "Origin'l Methods"

		public override uint CalculateMessageSize ()
		{
			uint size = base.CalculateMessageSize();
			if (this._messPayload != null)
				size += this._messPayload.CalculateMessageSize ();
			return size;
		}

		/// <summary>
		/// This function is used to read segment max number.
		/// </summary>
		/// <returns>max segment number</returns>
		public ushort GetMaxSegment ()
		{
			// This returns 0 both when the payload is null and when no firmware has been loaded.
			if (this._messPayload != null)
				return ((CPUFirmwareLoadPayload)this._messPayload).GetMaxSegment ();
			return 0;
		}

		/// <summary>
		/// This function is used to get file load type
		/// </summary>
		/// <returns></returns>
		public byte GetLoadType ()
		{
			return this._loadType;
		}

		/// <summary>
		/// This function is used to set file load type
		/// </summary>
		/// <param name="loadType">load type, its values could come from FILE_TYPE_APP, FILE_TYPE_RESON, etc...</param>
		public void SetLoadType (byte loadType)
		{
			this._loadType = loadType;
		}
		
		/// <summary>
		/// This function is used to load message buffer data. 
		/// </summary>
		/// <param name="firmware">firmware data.</param>
		public void LoadMessageBuffer (byte[] firmware)
		{
			if (this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return;
			}
			((CPUFirmwareLoadPayload)this._messPayload).LoadMessageBuffer (firmware);
			// The CPU header is loaded after the payload so it reflects the new firmware data.
			this.ReLoadMessageLength ();		//internal call
		}

		public override bool ReadByteArray (BinaryReader reader)
		{
			bool bres = false;

			if (!base.ReadByteArray(reader)) {
				EvlerioLogger.Log(2, VText.ErrorReadingMessage);
				return false;
			}
			bres = ((CPUFirmwareLoadPayload)this._messPayload).ReadByteArray (reader);
			return bres;
		}

		public override bool WriteByteArray (BinaryWriter writer)
		{
			bool bres = false;

			if (!base.WriteByteArray(writer)) {
				EvlerioLogger.Log(2, VText.ErrorWritingMessage);
				return false;
			}
			bres = ((CPUFirmwareLoadPayload)this._messPayload).WriteByteArray (writer);
			return bres;
		}

		#endregion
	}
}
