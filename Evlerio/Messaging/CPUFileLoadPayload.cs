using System;
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Payload that carries one fixed-size segment of a CPU file per message; _cpuPayloadNumber
	/// selects which segment is read or written.
	/// </summary>
	public class CPUFileLoadPayload : CPUPayload
	{
		private const ushort	FILE_LOAD_STATIC_SIZE	=	PAYLOAD_STATIC_SIZE;

		/// <summary>
		/// Segment length in bytes; only the final segment of a file may be shorter.
		/// </summary>
		public const int		X_FILE_SEGMENT_SIZE		=	4096;


		protected uint		_cpuFileSize;				// CPU file size in bytes
		protected byte[]	_cpuFileData;				// buffer to hold CPU file data

		public CPUFileLoadPayload()												// default contructor
		{
			_cpuCommand			=	(ushort)CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_REQUEST;
		}

		public override uint CalculateMessageSize ()			// override virtual function
		{
			uint	messSize = base.CalculateMessageSize ();					// calculate the meta data size

			if (_cpuFileSize > 0)												// valid filesize
			{
				// Example: file of 10000 bytes, segment 2 gives 12288 > 10000, so the last segment
				// holds 10000 - 8192 = 1808 bytes.
				int sizeCheck = (_cpuPayloadNumber + 1) * X_FILE_SEGMENT_SIZE;		// calculate such that final index is found
				if (sizeCheck <= _cpuFileSize)									// for segments smaller than a byte array
				{
					messSize += X_FILE_SEGMENT_SIZE;								// add byte file length only
				}
				else																// when last segment demanded
				{
					messSize += (uint)(_cpuFileSize - (_cpuPayloadNumber * X_FILE_SEGMENT_SIZE));		// add remaining file length
				}
			}

			return	messSize;													// return the current size
		}

		/// <summary>
		/// Fills the slice of _cpuFileData for this segment in place, so the buffer must already be
		/// sized for the whole file before reading.
		/// </summary>
		public override Boolean ReadByteArray (BinaryReader reader)					// read from byte array
		{
			int	index;

			if (!base.ReadByteArray (reader))											// read header        
			{
				EvlerioLogger.Log(2, "Fail to read the CPU file segment packet.");
				return	false;
			}
			// Segment numbers at or past the end of the file read no body bytes but still return
			// true.
			if (_cpuFileSize > (_cpuPayloadNumber * X_FILE_SEGMENT_SIZE))				// sanity check
			{
				int startIdx		= (_cpuPayloadNumber * X_FILE_SEGMENT_SIZE);			// calculate beginning of current segment ONLY
				int	bufferEndIdx;
				int  sizeCheck	= (_cpuPayloadNumber + 1) * X_FILE_SEGMENT_SIZE;			// calculate proposed ending of current segment

				if (sizeCheck <= _cpuFileSize)											// for segments smaller than a byte array
				{
					bufferEndIdx = startIdx + X_FILE_SEGMENT_SIZE;							// done
				}
				else																	// when last segment demanded
				{
					bufferEndIdx	= (int)_cpuFileSize;										// fix the index to file size
				}

				// On the last segment the read end is rounded up to a 4-byte boundary, so a
				// 1808-byte tail is read in full and any padding bytes the sender added are
				// consumed.
				if (bufferEndIdx >= _cpuFileSize)										// at end
				{
					bufferEndIdx	= (int)((_cpuFileSize + 3) & ~3u);	// calculate 4 byte boundary
				}
				// Clamps the read to the buffer so padding beyond the end of a short buffer is not
				// stored.
				if (bufferEndIdx >= _cpuFileData.Length)								// error condition
				{
					bufferEndIdx = _cpuFileData.Length;
				}

				index	= startIdx;
				while (index < bufferEndIdx)											// for all expected bytes
				{
					_cpuFileData[index] = reader.ReadByte ();							// read one byte from reader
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
		/// Writes only the real file bytes of the segment, with no padding, so the size from
		/// CalculateMessageSize matches the bytes written.
		/// </summary>
		public override Boolean WriteByteArray (BinaryWriter writer)				// write packed integer array
		{
			if (!base.WriteByteArray (writer))											// write header        
			{
				EvlerioLogger.Log(2, "Fail to write the CPU file segment packet.");
				return	false;
			}
			if (_cpuFileSize > (_cpuPayloadNumber * X_FILE_SEGMENT_SIZE))				// sanity check
			{
				int startIdx		= (_cpuPayloadNumber * X_FILE_SEGMENT_SIZE);			// calculate beginning of current segment ONLY
				int	bufferEndIdx;
				int sizeCheck	= (_cpuPayloadNumber + 1) * X_FILE_SEGMENT_SIZE;			// calculate such that final index is found
				if (sizeCheck <= _cpuFileSize)											// for segments smaller than a byte array
				{
					bufferEndIdx = startIdx + X_FILE_SEGMENT_SIZE;							// fix the index
				}
				else																	// when last segment demanded
				{
					bufferEndIdx	= (int)_cpuFileSize;										// fix the index to file size
				}

				for (int i = startIdx; i < bufferEndIdx; i++)							// for all bytes in data buffer
				{
					writer.Write (_cpuFileData[i]);
				}
			}
			else
			{
				EvlerioLogger.Log(2, "Bytes written unexpectedly returned 0.");
			}

			return	true;
		}

		/// <summary>
		/// A zero size or a null or empty buffer leaves the previous size and data unchanged. The
		/// array is stored by reference, not copied.
		/// </summary>
		public void LoadMessageBuffer (uint fileSize, byte[] fileData)				// load payload from buffer
		{
			if (fileSize <= 0  ||  fileData == null  ||  fileData.Length <= 0)
			{
				EvlerioLogger.Log(2, "invalid arguments to Load Message Buffer");
				EvlerioLogger.Log(2, "fileSize - " + fileSize);
				if (fileData == null)
				{
					EvlerioLogger.Log(2, "fileData == null");
				}
				return;															// done
			}

			_cpuFileSize	= fileSize;
			_cpuFileData	= fileData;											// save buffer for later
		}


		/// <summary>
		/// Sets only the size, as used on the receiving side before segments arrive; zero is
		/// ignored.
		/// </summary>
		public void LoadMessageSize (uint fileSize)									// load payload from buffer
		{
			if (fileSize <= 0)
			{
				EvlerioLogger.Log(2, "invalid arguments to Load Message Buffer");
				return;															// done
			}

			_cpuFileSize	= fileSize;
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

		public uint GetBufferFileSize ()												// helper function
		{
			return	_cpuFileSize;
		}
	}
}
