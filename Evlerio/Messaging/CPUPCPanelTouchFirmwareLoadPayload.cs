using System;
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Wire layout after the base header: a 32-char name, a uint32 size, then the firmware bytes.
	/// FIXED_PAYLOAD_SIZE is 36, which is 32 + 4.
	/// </summary>
	public class CPUPCPanelTouchFirmwareLoadPayload : CPUPCPayload
	{
		#region "Private Variables"

		private const ushort FIXED_PAYLOAD_SIZE = 36;
		private const int X_FIRMWARE_NAME_SIZE = 32;

		#endregion

		#region "Protected Variables"

		protected string _cpuFirmwareName;

		//max 32 bytes

		/// <summary>
		/// Unit:bytes
		/// </summary>
		protected uint _cpuFirmwareSize;

		protected byte[] _cpuFirmwareData;

		#endregion

		#region "Constructor"

		public CPUPCPanelTouchFirmwareLoadPayload ()
		{
			this._cpuCommand = 0x8204;
		}

		#endregion

		#region "Origin'l Methods"

		public override uint CalculateMessageSize ()
		{
			// The size uses the _cpuFirmwareSize field, while the writer emits the whole data
			// array, so the two must match for the sizes to agree.
			uint size = base.CalculateMessageSize () + FIXED_PAYLOAD_SIZE;
			size += this._cpuFirmwareSize;
			return size;
		}

		public override bool ReadByteArray (BinaryReader reader)
		{
			int i;
			char[] name = new char[X_FIRMWARE_NAME_SIZE];

			if (!base.ReadByteArray (reader)) {
				EvlerioLogger.Log(2, VText.ErrorReadingMessage);
				return false;
			}
			
			// ReadChars counts characters, not bytes, under the reader's encoding, so the name
			// takes 32 bytes only under a single-byte encoding.
			name = reader.ReadChars (X_FIRMWARE_NAME_SIZE);
			this._cpuFirmwareSize = Convert.ToUInt32 (reader.ReadUInt32 ());
			// Sizes above int.MaxValue are rejected so the cast to int below cannot go negative.
			if (this._cpuFirmwareSize > int.MaxValue) {
				EvlerioLogger.Log(2, VText.BadCPUPayloadData);
				return false;
			}
			i = (int)this._cpuFirmwareSize;
			// The data is read in 4096-byte chunks and stops early on end of stream, so the array
			// can be shorter than the declared size.
			this._cpuFirmwareData = ReadFirmwareBytes (reader, i);
			// The name ends at the first NUL or at a char code of 253 or higher. For example
			// "abc\0..." gives "abc".
			for (i = 0; i < X_FIRMWARE_NAME_SIZE; i++) {
				if ((name[i] == '\0') || (name[i] >= 253))
					break;
			}
			this._cpuFirmwareName = new string (name, 0, i);
			return true;
		}

		private static byte[] ReadFirmwareBytes (BinaryReader reader, int count)
		{
			const int chunkSize = 4096;
			using (MemoryStream ms = new MemoryStream ()) {
				int remaining = count;
				while (remaining > 0) {
					byte[] chunk = reader.ReadBytes (Math.Min (remaining, chunkSize));
					if (chunk.Length == 0)
						break;
					ms.Write (chunk, 0, chunk.Length);
					remaining -= chunk.Length;
				}
				return ms.ToArray ();
			}
		}

		public override bool WriteByteArray (BinaryWriter writer)
		{
			int i, maxLength;
			char[] name = new char[X_FIRMWARE_NAME_SIZE];
			if (this._cpuFirmwareData == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return false;
			}
			if (!base.WriteByteArray (writer)) {
				EvlerioLogger.Log(2, VText.ErrorWritingMessage);
				return false;
			}
			if (this._cpuFirmwareName != null) {
				// Longer names are cut to 32 chars. Shorter ones are padded with the NULs already
				// in the array, so exactly 32 chars are always written.
				maxLength = (this._cpuFirmwareName.Length > X_FIRMWARE_NAME_SIZE) ? X_FIRMWARE_NAME_SIZE : this._cpuFirmwareName.Length;
				this._cpuFirmwareName.CopyTo (0, name, 0, maxLength);
			} else {
				name[0] = '\0';
			}
			writer.Write (name);
			writer.Write (Convert.ToUInt32 (this._cpuFirmwareSize));
			// The whole array is written whatever _cpuFirmwareSize says.
			for (i = 0; i < this._cpuFirmwareData.Length; i++) {
				writer.Write (this._cpuFirmwareData[i]);
			}
			return true;
		}

		#endregion

		#region "Protocol Specific Methods"

		/// <summary>
		/// This function is used to load message buffer data. 
		/// </summary>
		/// <param name="name">file name.</param>
		/// <param name="size">file size.</param>
		/// <param name="data">file data.</param>
		/// <returns></returns>
		public void LoadMessageBuffer (string name, uint size, byte[] data)
		{
			if ((name == null) || (name == "")) {
				EvlerioLogger.Log(2, VText.badArgument);
				return;
			}
			// Invalid arguments leave the earlier name, size and data unchanged. The size is not
			// checked against data.Length.
			if ((size <= 0) || (data == null) || (data.Length <= 0)) {
				EvlerioLogger.Log(2, VText.badArgument);
				return;
			}
			this._cpuFirmwareName = name;
			this._cpuFirmwareSize = Convert.ToUInt32 (size);
			this._cpuFirmwareData = data;
		}

		public override void LoadMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
		{
			base.LoadMessage (deviceID, paramID, value);
		}

		/// <summary>
		/// This function is used to read buffer data from message received. Payload object is inside this message object.
		/// If the message type is unknown, use as below:
		/// EvlerioHelperCore.ReadFirmwareLoadMsg (EvlerioCPUMessage msg, out string name, out uint size, out byte[] data) function.
		/// This function will automatically figure out message type and read from it 
		/// </summary>
		/// <param name="name">file name.</param>
		/// <param name="buffer">pointer to file data. if It's null, will not read.</param>
		/// <returns>file size.</returns>
		public uint ReadMessageBuffer (ref string name, ref byte[] buffer)
		{
			// The stored name and array are returned by reference without copying; both are null
			// if nothing was loaded or read.
			name = this._cpuFirmwareName;
			buffer = this._cpuFirmwareData;
			return Convert.ToUInt32 (this._cpuFirmwareSize);
		}

		public override int ReadFromMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			int val = base.ReadFromMessage (deviceID, paramID);
			return 0; //Attention, int value is useless at this moment
		}

		#endregion
	}
}
