using System;
using System.Linq;

using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;



namespace Evlerio.Messaging
{
	/// <summary>
	/// Summary description for CPUFirmwareLoadPayload.
	/// </summary>
	public class CPUFirmwareLoadPayload : CPUPayload
	{
		#region Constants

		// size constants
		public const int X_FIRMWARE_SEGMENT_SIZE = 512;
		
		#endregion

		#region Variables

		protected uint _cpuFirmwareSize;
		protected byte[] _cpuFirmwareData;

		#endregion

		#region Constructor

		public CPUFirmwareLoadPayload()
		{
			// use default values from base class
			_cpuCommand = 32803;
		}

		#endregion

		#region EvlerioPayload virtual methods

		/// <summary>
		/// One 512-byte segment is counted once firmware is loaded. Without data, only the CPU
		/// header counts.
		/// </summary>
		public override uint CalculateMessageSize()
		{
			uint messageSize =
				base.CalculateMessageSize();
			if (_cpuFirmwareData != null)
			{
				messageSize += X_FIRMWARE_SEGMENT_SIZE;
			}
			return messageSize;
		}
	
		#endregion

		#region CPUCommandPayload virtual methods

		public override bool ReadByteArray(BinaryReader reader)
		{
			if (!base.ReadByteArray(reader))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"M761CPU Load firmware Read ByteArray Error");

				return false;
			}


			// Segment n covers bytes n*512 up to n*512+511; for example, segment 3 is bytes 1536
			// to 2047. The whole segment must lie inside the image.
			if (_cpuFirmwareData == null || ((_cpuPayloadNumber + 1) * 
				X_FIRMWARE_SEGMENT_SIZE > _cpuFirmwareData.Length))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"M761CPU Load firmware segment size Error");

				return false;
			}
			int i;
			// Reading fills the already loaded image buffer in place, so LoadMessageBuffer must
			// come first.
			int startRange = _cpuPayloadNumber * X_FIRMWARE_SEGMENT_SIZE;
			int endRange = startRange + X_FIRMWARE_SEGMENT_SIZE;
			for (i = startRange; i < endRange; i++)
			{
				_cpuFirmwareData[i] = reader.ReadByte();
			}
			return true;
		}
		
		public override bool WriteByteArray(BinaryWriter writer)
		{

			// Checked before the header so nothing is written when there is no image.
			if (_cpuFirmwareData == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"M761CPU Load firmware Write ByteArray Error");

				return false;
			}
			if (!base.WriteByteArray(writer))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"M761CPU Load firmware Write ByteArray Error");
				// This will cause the transfer to stop when there is an error in
				// writing to the packet.
				return false;
			}

			if (_cpuFirmwareData == null || ((_cpuPayloadNumber + 1) * 
				X_FIRMWARE_SEGMENT_SIZE > _cpuFirmwareData.Length))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"M761CPU Load firmware segment size Error");

				return false;
			}
			int i;
			int startRange = _cpuPayloadNumber * X_FIRMWARE_SEGMENT_SIZE;
			int endRange = startRange + X_FIRMWARE_SEGMENT_SIZE;
			for (i = startRange; i < endRange; i++)
			{
				writer.Write(_cpuFirmwareData[i]);
			}	
			return true;
		}
		#endregion

		#region CPUCommandPayload implemented methods

		/// <summary>
		/// Keeps the caller's array itself. A null or empty array is ignored and leaves the
		/// previous image.
		/// </summary>
		public void LoadMessageBuffer(byte[] firmware)
		{
			if (firmware == null || firmware.Length <= 0)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"Firmware Load Data is emptt");

				return;
			}
			_cpuFirmwareData = firmware;
		}

		/// <summary>
		/// Counts whole segments only: a 1300-byte image gives 2, and its last 276 bytes fall in no
		/// segment. Convert.ToUInt16 throws OverflowException at 65536 or more segments.
		/// </summary>
		public ushort GetMaxSegment()
		{
			ushort maxSeg;
			if (_cpuFirmwareData != null)
			{
				maxSeg = Convert.ToUInt16(_cpuFirmwareData.Length / 
					X_FIRMWARE_SEGMENT_SIZE);
			}
			else
			{
				maxSeg = 0;
			}
			return maxSeg;
		}
		#endregion

		#region CPUCommandPayload overridden methods
		
		public override void LoadMessage(
			EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
		{
			base.LoadMessage(deviceID, paramID, value);
		}
		
		public override int ReadFromMessage(
			EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			base.ReadFromMessage(deviceID, paramID);
			return 0;
		}

		#endregion
	}
}
