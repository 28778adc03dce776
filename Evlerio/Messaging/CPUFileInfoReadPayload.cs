using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Payload carrying a fixed-width file name field, used to request information about that file.
	/// </summary>
	public class CPUFileInfoReadPayload : CPUPayload
	{
		private const ushort	FILE_INFO_PAYLOAD_STATIC_SIZE	=	(ushort)
			(PAYLOAD_STATIC_SIZE
			+	MAX_CPU_FILE_NAME_CHARS
			);

		protected string	_cpuFileName;					// Zip file name or full path (byte[120])

		public CPUFileInfoReadPayload ()										// default contructor
		{
			_cpuCommand			=	(ushort)CPUPayloadCommand.CPU_READ_DEVICE_FILE_INFO_REQUEST;
		}

		public override uint CalculateMessageSize ()			// override virtual function
		{
			uint	messSize = base.CalculateMessageSize ();					// calculate the meta data size

			messSize += (uint)MAX_CPU_FILE_NAME_CHARS;			// add static name size

			return	messSize;														// return the current size
		}

		public override Boolean ReadByteArray (BinaryReader reader)					// read from byte array
		{
			int	index;
			char[] name = new char[MAX_CPU_FILE_NAME_CHARS];

			if (!base.ReadByteArray (reader))											// read header        
			{
				EvlerioLogger.Log(2, "Fail to read the CPU File Info Read packet.");
				return	false;
			}

			// ReadChars decodes using the reader's encoding, so the chars read match
			// MAX_CPU_FILE_NAME_CHARS only for single-byte encodings.
			name 			= reader.ReadChars (MAX_CPU_FILE_NAME_CHARS);			// read static array

			// find length of names
			for (index = 0; index < MAX_CPU_FILE_NAME_CHARS; index++)
			{
				// The name ends at the first NUL or at a char of 0xFD or above; padding past it is
				// dropped.
				if (name[index] == '\0')	break;								// extract at NULL
				if (name[index] >= 0xFD)	break;								// extract at invalid character

			}

			_cpuFileName = new string (name, 0, index);							// until index

			return	true;														// done
		}

		public override Boolean WriteByteArray (BinaryWriter writer)				// write packed integer array
		{
			int index;
			// Unused tail chars stay '\0', so shorter names are NUL-padded to the full width.
			Char[] name = new Char[MAX_CPU_FILE_NAME_CHARS];

			if (!base.WriteByteArray (writer))											// write header        
			{
				EvlerioLogger.Log(2, "Fail to write the CPU File Info Read packet.");
				return	false;
			}

			// Names longer than the field are truncated to MAX_CPU_FILE_NAME_CHARS.
			index = (_cpuFileName.Length > MAX_CPU_FILE_NAME_CHARS ? MAX_CPU_FILE_NAME_CHARS : _cpuFileName.Length);	// get string size
			_cpuFileName.CopyTo (0, name, 0, index);							// copy into fixed size array

			writer.Write (name);												// dump in

			return	true;
		}

		public void LoadMessageBuffer (string name)									// load payload from buffer
		{
			// Null or empty becomes "", so WriteByteArray never sees a null name after this call.
			if (name == null || name == "")
			{
				EvlerioLogger.Log(1, "Loading null or empty file name");
				_cpuFileName = "";
				return;
			}

			_cpuFileName		= name;
		}

		public void ReadMessageBuffer (ref string name)
		{
			name = _cpuFileName;
		}
	}
}
