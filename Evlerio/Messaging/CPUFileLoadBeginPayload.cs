/*
 * Describes a file about to be sent to the device, with its full name, hash and byte size, for the
 * file-load-begin write request. LoadMessageBuffer stores the values and ReadMessageBuffer returns
 * them. After the base header, the serializers write and read a 120-character name block, a
 * 32-character hash block and a four-byte size. Text blocks are NUL-padded on write and cut at the
 * first NUL or character at or above 0xFD on read.
 */
using System;
using System.IO;

using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class CPUFileLoadBeginPayload : CPUPayload
    {
        /// <summary>
        /// Sum of the three fields, counting one byte per character: 120 + 32 + 4 = 156.
        /// </summary>
        private const ushort MaxMessageSize = 156;
        private const int X_MAX_FILE_NAME_LENGTH = 120;
        private const int X_MAX_FILE_HASH_LENGTH = 32;

        // File Name 120
        // Hash      32 
        // Size      4

        protected String _cpuFileFullName;
        protected String _cpuFileHash;
        protected UInt32 _cpuFileSize;

        public CPUFileLoadBeginPayload()
        {
            _cpuCommand = (ushort)CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_BEGIN_REQUEST;
        }

        public override UInt32 CalculateMessageSize()
        {
            return base.CalculateMessageSize() + MaxMessageSize;
        }

        #region SerializeImpl

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            int i;

            Char[] filename = new Char[X_MAX_FILE_NAME_LENGTH];
            Char[] filehash = new Char[X_MAX_FILE_HASH_LENGTH];

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: Read :: BaseRead failed !!");
                return false;
            }

            filename = reader.ReadChars(X_MAX_FILE_NAME_LENGTH);
            filehash = reader.ReadChars(X_MAX_FILE_HASH_LENGTH);
            // The size passes through SwapUInt32 here and in WriteByteArray, so both directions
            // use the same byte order.
            _cpuFileSize = EvlerioUtility.SwapUInt32(reader.ReadUInt32());

            // The name length is the index of the first NUL or character at or above 0xFD, or 120
            // if the block has neither.
            for (i = 0; i < X_MAX_FILE_NAME_LENGTH; i++)
            {
                if (filename[i] == 0) break;
                if (filename[i] >= 0xFD) break;
            }

            _cpuFileFullName = new string(filename, 0, i);

            for (i = 0; i < X_MAX_FILE_HASH_LENGTH; i++)
            {
                if (filehash[i] == 0) break;
                if (filehash[i] >= 0xFD) break;
            }

            _cpuFileHash = new string(filehash, 0, i);

            return true;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            Char[] filename = new Char[X_MAX_FILE_NAME_LENGTH];
            Char[] filehash = new Char[X_MAX_FILE_HASH_LENGTH];

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: WriteByteArray :: BaseWrite failed !!");
                return false;
            }

            // A null name or hash becomes an all-NUL block; non-null values longer than their
            // field are truncated.
            if (_cpuFileFullName != null)
            {
                int size = _cpuFileFullName.Length > X_MAX_FILE_NAME_LENGTH ? X_MAX_FILE_NAME_LENGTH : _cpuFileFullName.Length;
                _cpuFileFullName.CopyTo(0, filename, 0, size);
            }
            else
                filename[0] = '\0';

            if (_cpuFileHash != null)
            {
                int size = _cpuFileHash.Length > X_MAX_FILE_HASH_LENGTH ? X_MAX_FILE_HASH_LENGTH : _cpuFileHash.Length;
                _cpuFileHash.CopyTo(0, filehash, 0, size);
            }
            else
                filehash[0] = '\0';

            writer.Write(filename);
            writer.Write(filehash);
            writer.Write(EvlerioUtility.SwapUInt32(_cpuFileSize));

            return true;
        }

        #endregion SerializeImpl

        public void LoadMessageBuffer(String name, String hash, uint size)
        {
            // A null or empty name is logged and rejected, leaving all three fields as they were.
            // The hash is not checked and may be null.
            if (name == null || name.Equals(""))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUFileLoadBeginPayload :: LoadMessageBuffer :: Name is null !!");
                return;
            }

            _cpuFileFullName = name;
            _cpuFileHash = hash;
            _cpuFileSize = size;
        }
 
        /// <summary>
        /// Returns the size and passes the name and hash back through the ref arguments.
        /// </summary>
        public UInt32 ReadMessageBuffer(ref String name, ref String hash)
        {
            name = _cpuFileFullName;
            hash = _cpuFileHash;

            return _cpuFileSize;
        }
    }
}
