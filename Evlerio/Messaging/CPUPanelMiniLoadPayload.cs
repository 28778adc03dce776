using System;
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Payload for one fixed 1024-byte segment of panel mini data. Unlike file load, every segment
	/// is full length, with padding at the end.
	/// </summary>
	public class CPUPanelMiniLoadPayload : CPUPayload
	{
		private const ushort	PANEL_MINI_LOAD_STATIC_SIZE	=	PAYLOAD_STATIC_SIZE;

		public const int		X_PANEL_MINI_SEGMENT_SIZE		=	1024;


		protected uint		_cpuPanelMiniSize;				// CPU file size in bytes
		protected byte[]	_cpuPanelMiniData;				// buffer to hold CPU file data

		public CPUPanelMiniLoadPayload()												// default contructor
		{
			_cpuCommand			=	(ushort)CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_REQUEST;
		}

		/// <summary>
		/// Always adds a full segment, even for the last one, matching the 0xFF padding written by
		/// WriteByteArray.
		/// </summary>
		public override uint CalculateMessageSize ()			// override virtual function
		{
			uint	messSize = base.CalculateMessageSize ();					// calculate the meta data size

			if( _cpuPanelMiniData != null )
			{
				if (_cpuPanelMiniSize > 0)												// valid filesize
				{
					messSize += X_PANEL_MINI_SEGMENT_SIZE;								// add byte file length only

				}
			}

			return	messSize;													// return the current size
		}

		public override Boolean ReadByteArray (BinaryReader reader)					// read from byte array
		{
			int	index;

			if (!base.ReadByteArray (reader))											// read header        
			{
				EvlerioLogger.Log(2, "Fail to read the CPU Panel Mini segment packet.");
				return	false;
			}
			if (_cpuPanelMiniSize > (_cpuPayloadNumber * X_PANEL_MINI_SEGMENT_SIZE))				// sanity check
			{
				int startIdx		= (_cpuPayloadNumber * X_PANEL_MINI_SEGMENT_SIZE);			// calculate beginning of current segment ONLY
				int	bufferEndIdx	= startIdx + X_PANEL_MINI_SEGMENT_SIZE;						// calculate proposed ending of current segment

				// On the last segment the end is rounded up to 4 bytes from the data size, not to
				// the full 1024 bytes.
				if (bufferEndIdx >= _cpuPanelMiniSize)										// at end
				{
					bufferEndIdx	= (int)((_cpuPanelMiniSize + 3) & ~3u);	// calculate 4 byte boundary
				}
				// Clamps the read to the buffer length so no index runs past the array.
				if (bufferEndIdx >= _cpuPanelMiniData.Length)								// error condition
				{
					bufferEndIdx = _cpuPanelMiniData.Length;
				}

				index	= startIdx;
				while (index < bufferEndIdx)											// for all expected bytes
				{
					_cpuPanelMiniData[index] = reader.ReadByte ();							// read one byte from reader
					index++;															// next byte
				}
			}
			else
			{
				EvlerioLogger.Log(2, "Bytes read unexpectedly returned 0.");
			}

			return	true;															// done
		}

		/// <summary>
		/// Data must be loaded before writing, and this check runs before the header, so nothing is
		/// written on failure.
		/// </summary>
		public override Boolean WriteByteArray (BinaryWriter writer)				// write packed integer array
		{
			if (_cpuPanelMiniData == null)
			{
				EvlerioLogger.Log(2, "Fail to write the CPU Panel Mini segment packet. no data to write");
				return false;
			}
			if (!base.WriteByteArray (writer))											// write header        
			{
				EvlerioLogger.Log(2, "Fail to write the CPU Panel Mini segment packet.");
				return	false;
			}
			if (_cpuPanelMiniSize > (_cpuPayloadNumber * X_PANEL_MINI_SEGMENT_SIZE))				// sanity check
			{
				int startIdx		= (_cpuPayloadNumber * X_PANEL_MINI_SEGMENT_SIZE);			// calculate beginning of current segment ONLY
				int bufferEndIdx	= startIdx + X_PANEL_MINI_SEGMENT_SIZE;						// calculate such that final index is found
				int length			= _cpuPanelMiniData.Length;
				// Always emits 1024 bytes. Example: 1500 bytes of data make segment 1 hold 476
				// data bytes followed by 548 bytes of 0xFF.
				for (int i = startIdx; i < bufferEndIdx; i++)							// for all bytes in data buffer
				{
					if (i >= length)													// overshoot on case where length is not multiple of 4 (1024)
					{
						writer.Write ((byte)0xFF);										// fill filler with 0xFF
					}
					else
					{
						writer.Write (_cpuPanelMiniData[i]);						// write data
					}
				}
			}
			else
			{
				EvlerioLogger.Log(2, "Bytes written unexpectedly returned 0.");
			}

			return	true;
		}

		/// <summary>
		/// Zero size or a null or empty array is ignored. The array is kept by reference, not
		/// copied.
		/// </summary>
		public void LoadMessageBuffer (uint dataSize, byte[] data)					// load payload from buffer
		{
			if (dataSize <= 0 || data == null || data.Length <= 0)
			{
				EvlerioLogger.Log(2, "invalid arguments to Load Message Buffer");
				return;															// done
			}

			_cpuPanelMiniSize	= dataSize;
			_cpuPanelMiniData	= data;										// save buffer for later
		}


		public void LoadMessageSize (uint dataSize)									// load payload from buffer
		{
			if (dataSize <= 0)
			{
				EvlerioLogger.Log(2, "invalid arguments to Load Message Buffer");
				return;															// done
			}

			_cpuPanelMiniSize	= dataSize;
		}


		public override void LoadMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
		{
			base.LoadMessage (deviceID, paramID, value);
		}

		public override int ReadFromMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			base.ReadFromMessage (deviceID, paramID);

			return	0;
		}

		public uint GetBufferMiniDataSize ()												// helper function
		{
			return	_cpuPanelMiniSize;
		}
	}
}
