using TalveTo.Runtime;
using System;
using System.Collections.Generic;
using System.IO;

using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Evlerio CPU Firmware File Info payload
    /// This class provides methods that should be overriden to handle CPU File Info payloads in a derived class.
    /// 
    /// CPU File Info Payload Command: 32835
    /// CPU File Info payload class
    /// </summary>
    public class CPUFileInfoPayload : CPUPayload
    {
        /// <summary>
        /// 32 hash characters plus a 4-byte file size.
        /// </summary>
        const ushort X_CPU_FILE_INFO_SIZE = 36;
        protected string _cpuFileHash;
        protected uint _cpuFileSize;

        public CPUFileInfoPayload()
        {
            _cpuCommand = 32835;
        }

        /// <summary>
        /// Determine the total message size
        /// </summary>
        /// <returns>the size of the message</returns>
        public override uint CalculateMessageSize()
        {
            return base.CalculateMessageSize() + X_CPU_FILE_INFO_SIZE;
        }

        /// <summary>
        /// Read and interpret the binary data from the io stream
        /// </summary>
        /// <param name="reader">the BinaryReader pointing to an unprocessed io stream</param>
        /// <returns>true if data read successfully, false otherwise</returns>
        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            int index;

            // Read the data hash as a string of 32 characters
            char[] fileHash = new char[32];

            // Read the base part of the message payload
            if (!base.ReadByteArray(reader))
            {
                // Error: could not read byte array
                EvlerioLogger.Log(2, StringTable.Get(1346));
                return false;
            }

            // ReadChars decodes using the reader's encoding, so 32 characters take exactly 32
            // bytes only when every character is single-byte.
            fileHash = reader.ReadChars(32);
            _cpuFileSize = EvlerioUtility.SwapUInt32(reader.ReadUInt32());

            // The hash ends at the first NUL or a character of 253 or above. For example, "AB"
            // followed by NULs gives "AB".
            for (index = 0; index < 32; index++)
            {
                if (fileHash[index] == 0 || fileHash[index] >= 253)
                    break;
            }
            _cpuFileHash = new string(fileHash, 0, index);

            return true;
        }

        /// <summary>
        /// Write the payload to the IO writer
        /// </summary>
        /// <param name="writer">the BinaryWriter pointing to an io stream</param>
        /// <returns>true if data write successfully, false otherwise</returns>
        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            // Write the data hash as a string of 32 characters
            char[] fileHash = new char[32];

            // Write the base part of the message payload
            if (!base.WriteByteArray(writer))
            {
                // Error: could not write byte array
                EvlerioLogger.Log(2, StringTable.Get(1482));
                return false;
            }

            // Hashes longer than 32 characters are truncated. Shorter ones are padded with the NUL
            // characters already in the fresh array.
            int altLen = _cpuFileHash.Length > 32 ? 32 : _cpuFileHash.Length;

            _cpuFileHash.CopyTo(0, fileHash, 0, altLen);
            writer.Write(fileHash);

            writer.Write(EvlerioUtility.SwapUInt32(_cpuFileSize));

            return true;
        }

        /// <summary>
        /// Prepare message with the file information
        /// </summary>
        /// <param name="hash">the hash string</param>
        /// <param name="size">the file size</param>
        public void LoadMessageBuffer(string hash, uint size)
        {
            // Null or empty input is stored as an empty string, so writing never dereferences
            // null; this is logged at level 1.
            if (hash == null || hash == "")
            {
                EvlerioLogger.Log(1, StringTable.Get(1620));
                _cpuFileHash = "";
            }
            else
                _cpuFileHash = hash;

            _cpuFileSize = size;
        }

        /// <summary>
        /// Read the file information from a message, called after successful
        /// Read command
        /// </summary>
        /// <param name="hash">the hash string</param>
        /// <returns>size of file</returns>
        public uint ReadMessageBuffer(ref string hash)
        {
            hash = _cpuFileHash;

            return _cpuFileSize;
        }
    }
}
