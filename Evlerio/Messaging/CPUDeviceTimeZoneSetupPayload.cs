/*
 * Carries the NTP on/off flag and a time-zone string for the time-zone setup write request.
 * LoadMessageBuffer stores the values. WriteByteArray emits the base header, then one NTP byte and
 * an 80-character NUL-padded time-zone block. ReadByteArray decodes the same layout, cutting the
 * text at the first NUL or character at or above 0xFD.
 */
using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class CPUDeviceTimeZoneSetupPayload : CPUPayload
    {
        /// <summary>
        /// Counts 80 time-zone characters plus the NTP byte, 81 in total, at one byte per
        /// character.
        /// </summary>
        private const ushort TimeZoneInfoSize = 0x0050 * sizeof(byte) + sizeof(byte);
        public const int X_MAX_TIME_ZONE_CHAR = 0x0050;

        protected byte _ntpEnable;
        protected String _timeZone;

        public CPUDeviceTimeZoneSetupPayload()
        {
            _cpuCommand = (ushort)CPUPayloadCommand.CPU_WRITE_TIME_ZONE_SETUP_REQUEST;
        }

        public override UInt32 CalculateMessageSize()
        {
            return base.CalculateMessageSize() + TimeZoneInfoSize;
        }

        #region SerializeImpl

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            Int32 i;
            Char[] data = new Char[X_MAX_TIME_ZONE_CHAR];

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: Read :: BaseRead failed !!");
                return false;
            }
            _ntpEnable = reader.ReadByte();
            data = reader.ReadChars(X_MAX_TIME_ZONE_CHAR);

            // Stops at the terminator or after 80 characters; the count becomes the string length.
            for (i = 0; i < X_MAX_TIME_ZONE_CHAR; i++)
            {
                if (data[i] == 0) break;
                if (data[i] >= 0xFD) break;
            }

            _timeZone = new string(data, 0, i);

            return true;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            Int32 size;
            Char[] data = new Char[X_MAX_TIME_ZONE_CHAR];

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: WriteByteArray :: BaseWrite failed !!");
                return false;
            }

            // Requires _timeZone to be set, normally through LoadMessageBuffer. Values over 80
            // characters are truncated.
            if (_timeZone.Length > X_MAX_TIME_ZONE_CHAR)
                size = X_MAX_TIME_ZONE_CHAR;
            else
                size = _timeZone.Length;

            _timeZone.CopyTo(0, data, 0, size);

            writer.Write(_ntpEnable);
            writer.Write(data);

            return true;
        }

        #endregion SerializeImpl

        public void LoadMessageBuffer(String timezone, bool ntpEnable)
        {
            // Any true value is stored as 1 and false as 0.
            _ntpEnable = (byte)(ntpEnable ? 1 : 0);
            _timeZone = timezone;
        }
    }
}
