using System;
using System.Collections.Generic;
using System.IO;

using Evlerio.ObjectID;
using Evlerio.Utilities;


namespace Evlerio.Messaging
{
	/// <summary>
	/// Summary description for CPUPCImageLoadPayload.
	/// </summary>
	public class CPUPCImageLoadPayload : CPUPCPayload
	{
		#region Constants

		private const int CPU_IMAGE_NAME_LENGTH = 32;
		/// <summary>
		/// 32-character name followed by a four-byte size field.
		/// </summary>
		private const ushort CPU_IMAGE_PAYLOAD_LENGTH = CPU_IMAGE_NAME_LENGTH
			+ 4;
		#endregion

		#region Variables
		/// <summary>
		/// Firmware image filename (max 32 characters)
		/// </summary>
		protected string _cpuImageName;
		protected uint _cpuImageSize;
		protected byte[] _cpuImageData;

		#endregion

		#region Constructor

		public CPUPCImageLoadPayload()
		{
			_cpuCommand = 33282;
		}

		#endregion

		#region EvlerioPayload virtual methods

		public override uint CalculateMessageSize()
		{
			uint messageSize =
				base.CalculateMessageSize() +
					CPU_IMAGE_PAYLOAD_LENGTH; 	// Filename and data size
			messageSize += _cpuImageSize;
			return messageSize;
		}
	
		#endregion

		#region CPUCommandPayload virtual methods

		public override bool ReadByteArray(BinaryReader reader)
		{
			int i;
			char[] cpuImageName = new char[CPU_IMAGE_NAME_LENGTH];

			if (!base.ReadByteArray(reader))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"M761CPU Load image Read ByteArray Error");

				return false;
			}
			
			// Maximum of 32 character filename
			cpuImageName = reader.ReadChars(CPU_IMAGE_NAME_LENGTH);
			// The size comes before the data. It must fit in an int and, on a seekable stream, in
			// the bytes left, before anything is allocated.
			_cpuImageSize = EvlerioUtility.SwapUInt32(
				reader.ReadUInt32());
			if (_cpuImageSize > int.MaxValue ||
				(reader.BaseStream.CanSeek &&
				_cpuImageSize > reader.BaseStream.Length - reader.BaseStream.Position))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"M761CPU Load image size Error");

				return false;
			}
			int test = Convert.ToInt32(_cpuImageSize);
			// ReadBytes returns fewer bytes if the stream ends early. On a non-seekable stream,
			// this is the only limit on the length.
			_cpuImageData = reader.ReadBytes(test);
			// The name ends at the first NUL or at any character 253 or above. If neither appears,
			// all 32 characters are kept.
			for (i = 0; i < CPU_IMAGE_NAME_LENGTH; i++)
			{		
				if (cpuImageName[i] == 0 || cpuImageName[i] >= 253)
				{
					break;
				}
			}
			_cpuImageName = new String(cpuImageName, 0, i);

			return true;
		}
		
		public override bool WriteByteArray(BinaryWriter writer)
		{
			int i;
			char[] cpuImageName = new char[CPU_IMAGE_NAME_LENGTH];
				
			// Checked before the header so a payload without data writes nothing.
			if (_cpuImageData == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"M761CPU Load image Write ByteArray Error");

				return false;
			}

			if (!base.WriteByteArray(writer))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"M761CPU Load image Write ByteArray Error");

				return false;
			}

			if (_cpuImageName != null)
			{
				int Length = (_cpuImageName.Length > CPU_IMAGE_NAME_LENGTH) ? 
					CPU_IMAGE_NAME_LENGTH : _cpuImageName.Length;
				_cpuImageName.CopyTo(0, cpuImageName, 0, Length);
			}
			else
			{
				cpuImageName[0] = '\0';
			}
			// Name as 32 characters, NUL-padded or cut, then the size, then the raw data bytes.
			writer.Write(cpuImageName);
			writer.Write(
				EvlerioUtility.SwapUInt32(_cpuImageSize));	

			for (i = 0; i < _cpuImageData.Length; i++)
			{
				writer.Write(_cpuImageData[i]);
			}			

			return true;
		}
		#endregion

		#region CPUCommandPayload implemented methods

		/// <summary>
		/// A name and non-empty data are both required. If either is missing, earlier values stay
		/// as they were.
		/// </summary>
		public void LoadMessageBuffer(string name, uint size, byte[] data)
		{
			if (name == null || name == "")
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"Load Image Name is invalid");

				return;
			}
			if (size <= 0 || data == null || data.Length <= 0)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"Load Image data is empty");

				return;
			}
				
			_cpuImageName = name;
			// Kept in host order, as the message size and the reader use it; the writer swaps it.
			_cpuImageSize = size;
			_cpuImageData = data;
		}
		#endregion

		#region CPUCommandPayload overridden methods
		
		public override void LoadMessage(
			EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
		{
			base.LoadMessage(deviceID, paramID, value);
		}
		
		public uint ReadMessageBuffer(ref string name, ref byte[] buffer)
		{
			name = _cpuImageName;
			buffer = _cpuImageData;

			return _cpuImageSize;
			
		}

		public override int ReadFromMessage(
			EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			// The base result is discarded; this method always returns 0.
			int retVal = base.ReadFromMessage(deviceID, paramID);

			return 0;
		}

		#endregion
	}
}
