using System;
using System.IO;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Payload carrying the NTP enable flag and a fixed-width time zone string. The body is always
    /// 81 bytes, one flag byte then 80 characters, whatever the string length.
    /// </summary>
    public class CPUDeviceTimeZoneSetupPayload : CPUPayload
    {
        /// <summary>
        /// 80 characters plus one flag byte gives 81, which must match what WriteByteArray emits.
        /// </summary>
        private const ushort TimeZoneInfoSize = 0x0050 * sizeof(byte) + sizeof(byte);
        public const int X_MAX_TIME_ZONE_CHAR = 0x0050;

        protected byte _ntpEnable;
        protected String _timeZone;

        public CPUDeviceTimeZoneSetupPayload()
        {
            _cpuCommand = (ushort)MessgeToCPUCommand.CPU_DEVICE_TIMEZONE_SETTING;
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
                EvlerioLogger.Log(EvlerioLogLevel.LOG_ERROR, "CPUMessage :: Read :: BaseRead failed !!");
                return false;
            }
            _ntpEnable = EvlerioSerializer.ReadByte(reader);
            data = EvlerioSerializer.ReadCharArray(reader, X_MAX_TIME_ZONE_CHAR);

            // Stops at the first NUL or at a character of 0xFD or above, so padding or filler is
            // left out of the string.
            for (i = 0; i < X_MAX_TIME_ZONE_CHAR; i++)
            {
                if (data[i] == 0) break;
                if (data[i] >= 0xFD) break;
            }

            _timeZone = EvlerioConverter.CharArrayToString_s(data, 0, i);

            return true;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            Int32 size;
            Char[] data = new Char[X_MAX_TIME_ZONE_CHAR];

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogLevel.LOG_ERROR, "CPUMessage :: WriteByteArray :: BaseWrite failed !!");
                return false;
            }

            // Names longer than 80 characters are cut to 80 so the field width never changes.
            if (EvlerioConverter.StringLenght_s(_timeZone) > X_MAX_TIME_ZONE_CHAR)
                size = X_MAX_TIME_ZONE_CHAR;
            else
                size = EvlerioConverter.StringLenght_s(_timeZone);

            EvlerioConverter.StringToCharArray_s(_timeZone, 0, data, 0, size);

            EvlerioSerializer.WriteByte(writer, _ntpEnable);
            // The whole 80-slot array is written, and unused slots stay zero as padding.
            EvlerioSerializer.WriteCharArray(writer, data);

            return true;
        }

        #endregion SerializeImpl

        public void LoadMessageBuffer(String timezone, bool ntpEnable)
        {
            _ntpEnable = EvlerioConverter.BoolToByte_s(ntpEnable);
            _timeZone = timezone;
        }
    }
}
