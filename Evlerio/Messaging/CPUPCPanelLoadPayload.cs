/*
 * Serializes a panel image transfer: a 32-character name, a big-endian 32-bit size and the image
 * bytes, after the base payload's own fields. A sender fills the fields through LoadMessageBuffer,
 * which rounds the size up to a multiple of 8. CalculateMessageSize and WriteByteArray then both
 * use that stored size. A receiver calls ReadByteArray, which reads the data padded to a multiple
 * of 4, then takes the name and data out through ReadMessageBuffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	public class CPUPCPanelLoadPayload : CPUPCPayload
	{
		private const ushort PAYLOAD_SIZE     = (32 +             // panel name - 32 bytes
											   	4);              // image size - 4 bytes
												 
		private const int CPU_PC_PANEL_NAME_SIZE  = 32;

		protected string _cpuPanelName;
		protected UInt32 _cpuPanelSize;
		protected byte[] _cpuPanelData;

		public CPUPCPanelLoadPayload() 
		{
			_cpuCommand = (ushort)CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_REQUEST;
		}

		public override uint CalculateMessageSize()
		{
			uint totalSize = base.CalculateMessageSize() +
									PAYLOAD_SIZE;
									
			// The stored (rounded) size is what WriteByteArray writes.
			totalSize += _cpuPanelSize;

			return totalSize;
		}

		public override bool ReadByteArray(BinaryReader reader)
		{
			int totalLength;
			char[] panelName = new char[CPU_PC_PANEL_NAME_SIZE];

			if (!base.ReadByteArray(reader))
			{
				EvlerioLogger.Log(2, "CPU basic payload read error");
				return false;
			}
			
			panelName = reader.ReadChars(CPU_PC_PANEL_NAME_SIZE);
			_cpuPanelSize = EvlerioUtility.SwapUInt32(reader.ReadUInt32());
			// The cap keeps size + 3 within int range, so the rounded value cast below stays
			// non-negative.
			if (_cpuPanelSize > (UInt32)(int.MaxValue - 3))
			{
				EvlerioLogger.Log(2, "CPU panel size exceeds message length");
				return false;
			}

			// Rounds up to a multiple of 4 only for the bytes read: a size of 10 reads 12 bytes
			// while _cpuPanelSize keeps 10.
			totalLength = (int)((_cpuPanelSize + 3) & ~3u);
			// The remaining-length check is possible only on seekable streams; on other streams
			// ReadBytes can return fewer bytes than asked.
			if ((totalLength < 0) ||
				(reader.BaseStream.CanSeek && totalLength > reader.BaseStream.Length - reader.BaseStream.Position))
			{
				EvlerioLogger.Log(2, "CPU panel size exceeds message length");
				return false;
			}

			_cpuPanelData = reader.ReadBytes(totalLength);

			int length;
			// null terminator can be any where in the string
			for (length = 0; length < CPU_PC_PANEL_NAME_SIZE; length++)
			{
				if (panelName[length] == '\0')
					break;
				if (panelName[length] >= 253)
					break;
			}
			_cpuPanelName = new string(panelName, 0, length);  // strip the 0 off of the end

			return true;
		}

		public override bool WriteByteArray(BinaryWriter writer)
		{
			char[] panelName = new char[CPU_PC_PANEL_NAME_SIZE];
			
			if (_cpuPanelData == null)
			{
				EvlerioLogger.Log(2, "CPU panel data is null");
				return false;
			}

			if (!base.WriteByteArray(writer))
			{
				EvlerioLogger.Log(2, "CPU basic payload write error");
				return false;
			}

			if (_cpuPanelName != null)
			{
				// Longer names are cut to 32 characters, and unused slots stay '\0', so the char
				// array written is always 32 characters.
				int length = _cpuPanelName.Length <= CPU_PC_PANEL_NAME_SIZE ?
								_cpuPanelName.Length : CPU_PC_PANEL_NAME_SIZE;

				_cpuPanelName.CopyTo(0, panelName, 0, length);
			}
			else
			{
				panelName[0] = '\0';
			}

			writer.Write(panelName);  // null writer array writes phrase to 32 bytes
			writer.Write(EvlerioUtility.SwapUInt32(_cpuPanelSize));
			// Writes as many bytes as the size written before it: the data, then zeros up to the
			// rounded size, so the frame ends where its length says.
			for (int count = 0; count < _cpuPanelSize; count++)
			{
				writer.Write(count < _cpuPanelData.Length ? _cpuPanelData[count] : (byte)0);
			}

			return true;
		}

		public void LoadMessageBuffer(string name, UInt32 size, byte[] data)
		{
			if ((name == null) || name.Equals(""))
			{
				EvlerioLogger.Log(2, "Invalid PC panel bitmap name");
				return;
			}

			if ((size <= 0) || (data == null) || (data.Length <= 0))
			{
				EvlerioLogger.Log(2, "Invalid PC panel bitmap data");
				return;
			}

			_cpuPanelName = name;
			// Rounds up to a multiple of 8, so 13 becomes 16; for a uint, size <= 0 rejects only
			// 0, and a rejected call leaves earlier fields as they were.
			_cpuPanelSize = (size + 7) & ~7u;
			_cpuPanelData = data;
		}

		public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
		{
			base.LoadMessage(deviceID, paramID, value);
		}

		public UInt32 ReadMessageBuffer(ref string name, ref byte[] buffer)
		{
			name = _cpuPanelName;
			buffer = _cpuPanelData;
			// Rounds to 8 without changing the stored size: a size of 12 read from a frame is
			// returned as 16 while the buffer holds 12 bytes.
			return (_cpuPanelSize + 7) & ~7u;
		}

		public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			int result = base.ReadFromMessage(deviceID, paramID);
			
			return 0;
		}
	}
}
