using System;
using System.IO;

using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Header for starting a file upload: a 120-character name, a 32-character hash and a 4-byte
    /// size, 156 bytes in total.
    /// </summary>
    public class CPUFileLoadBeginPayload : CPUPayload
    {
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
            _cpuCommand = (ushort)MessgeToCPUCommand.CPU_DEVICE_BEGIN_LOADDING_FILE;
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
                EvlerioLogger.Log(EvlerioLogLevel.LOG_ERROR, "CPUMessage :: Read :: BaseRead failed !!");
                return false;
            }

            filename = EvlerioSerializer.ReadCharArray(reader, X_MAX_FILE_NAME_LENGTH);
            filehash = EvlerioSerializer.ReadCharArray(reader, X_MAX_FILE_HASH_LENGTH);
            // The size arrives in network byte order and is turned into host order.
            _cpuFileSize = EvlerioConverter.NetworkToHostOrderUint_s(EvlerioSerializer.ReadUint(reader));

            // The name and hash each end at their first NUL or first character of 0xFD or above.
            for (i = 0; i < X_MAX_FILE_NAME_LENGTH; i++)
            {
                if (filename[i] == 0) break;
                if (filename[i] >= 0xFD) break;
            }

            _cpuFileFullName = EvlerioConverter.CharArrayToString_s(filename, 0, i);

            for (i = 0; i < X_MAX_FILE_HASH_LENGTH; i++)
            {
                if (filehash[i] == 0) break;
                if (filehash[i] >= 0xFD) break;
            }

            _cpuFileHash = EvlerioConverter.CharArrayToString_s(filehash, 0, i);

            return true;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            Char[] filename = new Char[X_MAX_FILE_NAME_LENGTH];
            Char[] filehash = new Char[X_MAX_FILE_HASH_LENGTH];

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogLevel.LOG_ERROR, "CPUMessage :: WriteByteArray :: BaseWrite failed !!");
                return false;
            }

            // A null name or hash is sent as an all-zero field of full width.
            if (_cpuFileFullName != null)
            {
                int size = EvlerioConverter.StringLenght_s(_cpuFileFullName) > X_MAX_FILE_NAME_LENGTH ? X_MAX_FILE_NAME_LENGTH : EvlerioConverter.StringLenght_s(_cpuFileFullName);
                EvlerioConverter.StringToCharArray_s(_cpuFileFullName, 0, filename, 0, size);
            }
            else
                filename[0] = '\0';

            if (_cpuFileHash != null)
            {
                int size = EvlerioConverter.StringLenght_s(_cpuFileHash) > X_MAX_FILE_HASH_LENGTH ? X_MAX_FILE_HASH_LENGTH : EvlerioConverter.StringLenght_s(_cpuFileHash);
                EvlerioConverter.StringToCharArray_s(_cpuFileHash, 0, filehash, 0, size);
            }
            else
                filehash[0] = '\0';

            EvlerioSerializer.WriteCharArray(writer, filename);
            EvlerioSerializer.WriteCharArray(writer, filehash);
            // The size is converted to network order before being written, matching the read side.
            EvlerioSerializer.WriteUint(writer, EvlerioConverter.HostToNetworkOrderUint_s(_cpuFileSize));

            return true;
        }

        #endregion SerializeImpl

        /// <summary>
        /// A null or empty name is rejected with the old values kept. The hash may be null.
        /// </summary>
        public void LoadMessageBuffer(String name, String hash, uint size)
        {
            if (name == null || name.Equals(""))
            {
                EvlerioLogger.Log(EvlerioLogLevel.LOG_ERROR, "CPUFileLoadBeginPayload :: LoadMessageBuffer :: Name is null !!");
                return;
            }

            _cpuFileFullName = name;
            _cpuFileHash = hash;
            _cpuFileSize = size;
        }
 
        public UInt32 ReadMessageBuffer(ref String name, ref String hash)
        {
            name = _cpuFileFullName;
            hash = _cpuFileHash;

            return _cpuFileSize;
        }
    }
}
