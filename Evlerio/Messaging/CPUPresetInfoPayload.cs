using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Payload carrying a protection byte, a fixed-width preset name and a fixed-width hash.
	/// </summary>
	public class CPUPresetInfoPayload : CPUPayload
	{
		private const ushort	MIXER_ENABLE_STATIC_SIZE	=	(ushort)
			(PAYLOAD_STATIC_SIZE
			+	1
			+	MAX_CPU_PRESET_NAME_CHARS
			+	MAX_CPU_PRESET_HASH_CHARS
			);

		/// <summary>
		/// Hash field width; the name width comes from MAX_CPU_PRESET_NAME_CHARS.
		/// </summary>
		private const int	MAX_CPU_PRESET_HASH_CHARS	=	32;

		protected byte	_cpuPresetEnable;					// preset protection
		protected string	_cpuPresetName;					// preset name (max of 32 chars)
		protected string	_cpuPresetHash;					// preset hash (max of 32 chars)

		public CPUPresetInfoPayload()												// default contructor
		{
			_cpuCommand			=	(ushort)CPUPayloadCommand.CPU_READ_PRESET_INFO_REQUEST;
		}

		public override uint CalculateMessageSize ()			// override virtual function
		{
			uint	messSize = base.CalculateMessageSize ();					// calculate the meta data size

			// 1 enable byte, 32 name and 32 hash chars, which assumes a 32-char name field and one
			// byte per char on the wire.
			messSize += 65;															// add static name, hash size, enable flag

			return	messSize;														// return the current size
		}

		public override Boolean ReadByteArray (BinaryReader reader)					// read from byte array
		{
			int	index;
			char[]	name = new char[MAX_CPU_PRESET_NAME_CHARS];
			char[]	hash = new char[MAX_CPU_PRESET_HASH_CHARS];

			if (!base.ReadByteArray (reader))											// read header        
			{
				EvlerioLogger.Log(2, "Fail to read the CPU Preset Info packet.");
				return	false;
			}

			// Field order must match WriteByteArray: enable, then name, then hash.
			_cpuPresetEnable	= reader.ReadByte ();									// read byte
			name	= reader.ReadChars (MAX_CPU_PRESET_NAME_CHARS);						// read static array
			hash	= reader.ReadChars (MAX_CPU_PRESET_HASH_CHARS);						// read static array

			// find length of names
			for (index = 0; index < MAX_CPU_PRESET_NAME_CHARS; index++)
			{
				// A field ends at the first NUL or at a char of 0xFD or above.
				if (name[index] == '\0')	break;								// extract at NULL
				if (name[index] >= 0xFD)	break;								// extract at invalid character

			}
			_cpuPresetName	= new string (name, 0, index);						// until index

			for (index = 0; index < MAX_CPU_PRESET_HASH_CHARS; index++)
			{
				if (hash[index] == '\0')	break;								// extract at NULL
				if (hash[index] >= 0xFD)	break;								// extract at invalid character

			}
			_cpuPresetHash	= new string (hash, 0, index);							// until index


			return	true;														// done
		}

		public override Boolean WriteByteArray (BinaryWriter writer)				// write packed integer array
		{
			int index;
			Char[]	nameArray	= new Char[MAX_CPU_PRESET_NAME_CHARS];
			Char[]	hashArray	= new Char[MAX_CPU_PRESET_HASH_CHARS];

			if (!base.WriteByteArray (writer))											// write header        
			{
				EvlerioLogger.Log(2, "Fail to write the CPU Preset Info packet.");
				return	false;
			}

			// Over-long strings are truncated; shorter ones are NUL-padded by the fresh arrays.
			index	= (_cpuPresetName.Length > MAX_CPU_PRESET_NAME_CHARS ? MAX_CPU_PRESET_NAME_CHARS : _cpuPresetName.Length);	// get string size
			_cpuPresetName.CopyTo (0, nameArray, 0, index);								// copy into fixed size array

			index	= (_cpuPresetHash.Length > MAX_CPU_PRESET_HASH_CHARS ? MAX_CPU_PRESET_HASH_CHARS : _cpuPresetHash.Length);	// get string size
			_cpuPresetHash.CopyTo (0, hashArray, 0, index);								// copy into fixed size array

			writer.Write (_cpuPresetEnable);
			writer.Write (nameArray);													// dump in
			writer.Write (hashArray);													// dump in
			return	true;
		}

		/// <summary>
		/// An empty or null name rejects the whole call, leaving all three fields unchanged. A null
		/// hash is stored and would make WriteByteArray throw.
		/// </summary>
		public void LoadMessageBuffer (byte enable, string name, string hash)		// load payload from buffer
		{
			if (name == null || name == "")
			{
				EvlerioLogger.Log(2, "Loading null or empty preset name");
				return;
			}

			_cpuPresetEnable	= enable;
			_cpuPresetName		= name;
			_cpuPresetHash		= hash;
		}

		public void ReadMessageBuffer (ref byte enable, ref string name, ref string hash)
		{
			enable	= _cpuPresetEnable;
			name	= _cpuPresetName;
			hash	= _cpuPresetHash;
		}
	}
}
