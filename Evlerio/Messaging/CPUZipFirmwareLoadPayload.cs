using System;
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Payload that sends one fixed-size segment of a firmware image per message, selected by
	/// _cpuPayloadNumber. Command 0x8023.
	/// </summary>
	public class CPUZipFirmwareLoadPayload : CPUPayload
	{
		#region "Private Variables"

		private const ushort ZERO = 0;

		/// <summary>
		/// Unit:bytes!
		/// </summary>
		public const int X_ZIP_FIRMWARE_SEGMENT_SIZE = 1024 * 4;	//X_FIRMWARE_SEGMENT_SIZE should be less than 65535

		#endregion

		#region "Protected Variables"

		/// <summary>
		/// Unit:bytes!!
		/// </summary>
		protected uint _cpuFirmwareSize;

		protected byte[] _cpuFirmwareData;

		#endregion

		#region "Constructor, Destructor"

		/// <summary>
		/// We use this equal to ZNET 1400 for instance cause this payload is unique and will not be used by other device
		/// CMD_FIRMWARE_LOAD_PAC (0x8023)
		/// </summary>
		public CPUZipFirmwareLoadPayload()
		{
			this._cpuCommand = 0x8023;
		}

		#endregion

		#region "Methods"

		#region "Protocol Specific"

		/// <summary>
		/// The function is used to calculate message size according this message data.It include cpu header and this payload.
		/// </summary>
		/// <returns>message size for this message,including cpu header size and user payload size.</returns>
		public override uint CalculateMessageSize ()
		{
			// Segment length example with 10000 bytes: segments 0 and 1 carry 4096 each and
			// segment 2 carries 10000 - 8192 = 1808. With no data, only the base size is counted.
			uint size = base.CalculateMessageSize ();
		
			if (this._cpuFirmwareData == null) {
				size += 0;
			} else {
				if (this._cpuFirmwareSize > ((_cpuPayloadNumber + 1) * X_ZIP_FIRMWARE_SEGMENT_SIZE)) {
					size += X_ZIP_FIRMWARE_SEGMENT_SIZE;
				} else {
					size += (uint)(this._cpuFirmwareSize - (_cpuPayloadNumber * X_ZIP_FIRMWARE_SEGMENT_SIZE));
				}
			}
			return size;
		}
		
		public override bool ReadByteArray (BinaryReader reader)
		{
			if (!base.ReadByteArray (reader)) {
				EvlerioLogger.Log(2, VText.ErrorReadingCPUHeader);
				return false;
			}
			
			// Bytes are read only when the segment start lies inside the declared size. The buffer
			// is not allocated here, so it must already exist with room for the data.
			if (this._cpuFirmwareSize > (_cpuPayloadNumber * X_ZIP_FIRMWARE_SEGMENT_SIZE)) {
				int i, iMaxIndex = _cpuPayloadNumber * X_ZIP_FIRMWARE_SEGMENT_SIZE;
				int iMinIndex = iMaxIndex + X_ZIP_FIRMWARE_SEGMENT_SIZE;
				// The end index is clamped first to the declared size and then to the buffer
				// length, so the copy never runs past either of them.
				if (iMinIndex >= this._cpuFirmwareSize) {
					iMinIndex = Convert.ToInt32 (this._cpuFirmwareSize);
				}
				if (iMinIndex >= _cpuFirmwareData.Length) {
					iMinIndex = _cpuFirmwareData.Length;
				}
				for (i = iMaxIndex; i < iMinIndex; i++) {
					this._cpuFirmwareData [i] = reader.ReadByte();
				}
			} else {
				EvlerioLogger.Log(2, VText.BadCPUPayloadData);
			}
			// This returns true even when no segment bytes were read.
			return true;
		}
		
		public override bool WriteByteArray (BinaryWriter writer)
		{
			if (this._cpuFirmwareData == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return false;
			}
			// Data is checked before the header is written, so a missing image writes nothing.
			if (!base.WriteByteArray (writer)) {
				EvlerioLogger.Log(2, VText.ErrorWritingCPUHeader);
				return false;
			}
			if (this._cpuFirmwareData == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return false;
			}
			
			// The same segment window as in reading. For example, segment 1 of 5000 bytes writes
			// indexes 4096 to 4999.
			if (this._cpuFirmwareSize > (_cpuPayloadNumber * X_ZIP_FIRMWARE_SEGMENT_SIZE)) {
				int i,  iMaxIndex = _cpuPayloadNumber * X_ZIP_FIRMWARE_SEGMENT_SIZE;
				int iMinIndex = iMaxIndex + X_ZIP_FIRMWARE_SEGMENT_SIZE;
				if (iMinIndex >= _cpuFirmwareSize) {
					iMinIndex = (int)_cpuFirmwareSize;
				}
				if (iMinIndex >= _cpuFirmwareData.Length) {
					iMinIndex = _cpuFirmwareData.Length;
				}
				for (i = iMaxIndex; i < iMinIndex; i++) {
					writer.Write (this._cpuFirmwareData [i]);
				}
			} else {
				EvlerioLogger.Log(2, VText.BadCPUPayloadData);
			}
			return true;
		}

		#endregion

		#region "Public"

		/// <summary>
		/// this function is used to load message buffer data.If the buffer is null, It will not load
		/// </summary>
		/// <param name="firmware"></param>
		public void LoadMessageBuffer (byte[] firmware)
		{
			// An empty or null image leaves the previous data unchanged. The array is kept by
			// reference, not copied.
			if (firmware == null || firmware.Length <= 0) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return;
			}
			this._cpuFirmwareData = firmware;
			this._cpuFirmwareSize = (uint)firmware.Length;
		}

		/// <summary>
		/// generally,this function is not used.use helperCore static function instead.
		/// </summary>
		/// <returns></returns>
		public ushort GetMaxSegment ()
		{
			// Segment count rounds up: 10000 bytes gives 2 full segments plus 1, so 3.
			// Convert.ToUInt16 throws if the count is above 65535.
			ushort maxSegment = 0;
			
			if (this._cpuFirmwareData != null) {
				maxSegment = Convert.ToUInt16 (this._cpuFirmwareData.Length / X_ZIP_FIRMWARE_SEGMENT_SIZE);
				if ((this._cpuFirmwareData.Length % X_ZIP_FIRMWARE_SEGMENT_SIZE) != 0) {
					maxSegment++;
				}
			}
			return maxSegment;
		}

		#endregion
		
		#region "EvlerioObject Related"

		public override void LoadMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
		{
			base.LoadMessage (deviceID, paramID, value);
		}

		public override int ReadFromMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			int val = base.ReadFromMessage (deviceID, paramID);
			return 0; //Attention, int value is useless at this moment
		}

		#endregion

		#endregion
	}
}
