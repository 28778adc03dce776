using System;
using System.IO;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Combined settings payload covering NTP, time zone, the DNS address and e-mail alert fields,
    /// always sized at 1024 bytes after the base.
    /// </summary>
    public class CPUDeviceCentroInfoPayload : CPUPayload
    {
        private const ushort CentroInfoSize = 1024;
        /// <summary>
        /// A 768-byte zero tail fills the body out to the 1024 bytes that CalculateMessageSize
        /// reports.
        /// </summary>
        private const int CentroDummySize = 768;

        private const int X_MAX_TIME_ZONE_CHAR = 0x0050;
        private const int X_MAX_EMAIL_CHAR = 0x0020;

        protected byte _ntpEnable;
        protected String _timeZone;
        protected String _emailReceiver;
        protected String _emailSender;
        protected String _emailServer;
        protected String _emailPort;
        protected String _emailLoginName;
        protected String _emailPassword;

        protected Byte[] _dnsIPAddress = new Byte[4];
        protected Byte[] _cpuDummy = new Byte[CentroDummySize];

        public CPUDeviceCentroInfoPayload()
        {
            _cpuCommand = (ushort)MessgeToCPUCommand.CPU_DEVICE_CENTROINFO_SETTING;
        }

        public override UInt32 CalculateMessageSize()
        {
            return base.CalculateMessageSize() + CentroInfoSize;
        }

        #region SerializeImpl

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            Int32 i;
            Char[] data = new Char[X_MAX_TIME_ZONE_CHAR];
            // E-mail text fields are 33 characters wide, the 32-character limit plus one slot.
            Char[] receiver = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] sender = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] mailserver = new Char[X_MAX_EMAIL_CHAR + 1];
            // The port field is 32 / 5 = 6 characters wide because of integer division.
            Char[] port = new Char[X_MAX_EMAIL_CHAR / 5];
            Char[] loginName = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] password = new Char[X_MAX_EMAIL_CHAR + 1];

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogLevel.LOG_ERROR, "CPUDeviceCentroInfoPayload :: Read Error !!");
                return false;
            }
            // The read order must match the write order exactly: flag, time zone, DNS, receiver,
            // sender, server, port, login, password.
            _ntpEnable = EvlerioSerializer.ReadByte(reader);
            data = EvlerioSerializer.ReadCharArray(reader, X_MAX_TIME_ZONE_CHAR);

            for (i = 0; i < 4; i++)
            {
                _dnsIPAddress[i] = EvlerioSerializer.ReadByte(reader);
            }

            receiver = EvlerioSerializer.ReadCharArray(reader, X_MAX_EMAIL_CHAR + 1);
            sender = EvlerioSerializer.ReadCharArray(reader, X_MAX_EMAIL_CHAR + 1);
            mailserver = EvlerioSerializer.ReadCharArray(reader, X_MAX_EMAIL_CHAR + 1);
            port = EvlerioSerializer.ReadCharArray(reader, X_MAX_EMAIL_CHAR / 5);
            loginName = EvlerioSerializer.ReadCharArray(reader, X_MAX_EMAIL_CHAR + 1);
            password = EvlerioSerializer.ReadCharArray(reader, X_MAX_EMAIL_CHAR + 1);

            // Each field is cut at its first NUL or its first character of 0xFD or above. A field
            // with no terminator keeps its full width.
            for (i = 0; i < X_MAX_TIME_ZONE_CHAR; i++)
            {
                if (data[i] == 0) break;
                if (data[i] >= 0xFD) break;
            }

            _timeZone = EvlerioConverter.CharArrayToString_s(data, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR + 1; i++)
            {
                if (receiver[i] == 0) break;
                if (receiver[i] >= 0xFD) break;
            }
            _emailReceiver = EvlerioConverter.CharArrayToString_s(receiver, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR + 1; i++)
            {
                if (sender[i] == 0) break;
                if (sender[i] >= 0xFD) break;
            }
            _emailSender = EvlerioConverter.CharArrayToString_s(sender, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR + 1; i++)
            {
                if (mailserver[i] == 0) break;
                if (mailserver[i] >= 0xFD) break;
            }
            _emailServer = EvlerioConverter.CharArrayToString_s(mailserver, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR / 5; i++)
            {
                if (port[i] == 0) break;
                if (port[i] >= 0xFD) break;
            }
            _emailPort = EvlerioConverter.CharArrayToString_s(port, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR + 1; i++)
            {
                if (loginName[i] == 0) break;
                if (loginName[i] >= 0xFD) break;
            }
            _emailLoginName = EvlerioConverter.CharArrayToString_s(loginName, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR + 1; i++)
            {
                if (password[i] == 0) break;
                if (password[i] >= 0xFD) break;
            }
            _emailPassword = EvlerioConverter.CharArrayToString_s(password, 0, i);

            return true;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            Int32 i, size;
            Char[] data = new Char[X_MAX_TIME_ZONE_CHAR];
            Char[] receiver = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] sender = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] mailserver = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] port = new Char[X_MAX_EMAIL_CHAR / 5];
            Char[] loginName = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] password = new Char[X_MAX_EMAIL_CHAR + 1];

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogLevel.LOG_ERROR, "CPUMessage :: WriteByteArray :: BaseWrite failed !!");
                return false;
            }

            if (EvlerioConverter.StringLenght_s(_timeZone) > X_MAX_TIME_ZONE_CHAR)
                size = X_MAX_TIME_ZONE_CHAR;
            else
                size = EvlerioConverter.StringLenght_s(_timeZone);

            EvlerioConverter.StringToCharArray_s(_timeZone, 0, data, 0, size);

            // Values are clipped to the field width. A value that fills all 33 slots is sent with
            // no NUL terminator.
            size = EvlerioConverter.StringLenght_s(_emailReceiver) > X_MAX_EMAIL_CHAR + 1 ? X_MAX_EMAIL_CHAR + 1 : EvlerioConverter.StringLenght_s(_emailReceiver);
            EvlerioConverter.StringToCharArray_s(_emailReceiver, 0, receiver, 0, size);

            size = EvlerioConverter.StringLenght_s(_emailSender) > X_MAX_EMAIL_CHAR + 1 ? X_MAX_EMAIL_CHAR + 1 : EvlerioConverter.StringLenght_s(_emailSender);
            EvlerioConverter.StringToCharArray_s(_emailSender, 0, sender, 0, size);

            size = EvlerioConverter.StringLenght_s(_emailServer) > X_MAX_EMAIL_CHAR + 1 ? X_MAX_EMAIL_CHAR + 1 : EvlerioConverter.StringLenght_s(_emailServer);
            EvlerioConverter.StringToCharArray_s(_emailServer, 0, mailserver, 0, size);

            size = EvlerioConverter.StringLenght_s(_emailPort) > X_MAX_EMAIL_CHAR / 5 ? X_MAX_EMAIL_CHAR / 5 : EvlerioConverter.StringLenght_s(_emailPort);
            EvlerioConverter.StringToCharArray_s(_emailPort, 0, port, 0, size);

            size = EvlerioConverter.StringLenght_s(_emailLoginName) > X_MAX_EMAIL_CHAR + 1 ? X_MAX_EMAIL_CHAR + 1 : EvlerioConverter.StringLenght_s(_emailLoginName);
            EvlerioConverter.StringToCharArray_s(_emailLoginName, 0, loginName, 0, size);

            size = EvlerioConverter.StringLenght_s(_emailPassword) > X_MAX_EMAIL_CHAR + 1 ? X_MAX_EMAIL_CHAR + 1 : EvlerioConverter.StringLenght_s(_emailPassword);
            EvlerioConverter.StringToCharArray_s(_emailPassword, 0, password, 0, size);

            EvlerioSerializer.WriteByte(writer, _ntpEnable);
            EvlerioSerializer.WriteCharArray(writer, data);

            for (i = 0; i < 4; i++)
            {
                EvlerioSerializer.WriteByte(writer, _dnsIPAddress[i]);
            }

            EvlerioSerializer.WriteCharArray(writer, receiver);
            EvlerioSerializer.WriteCharArray(writer, sender);
            EvlerioSerializer.WriteCharArray(writer, mailserver);
            EvlerioSerializer.WriteCharArray(writer, port);
            EvlerioSerializer.WriteCharArray(writer, loginName);
            EvlerioSerializer.WriteCharArray(writer, password);

            // Writes the 768-byte tail from _cpuDummy. The read path does not consume this tail.
            for (i = 0; i < CentroDummySize; i++)
            {
                EvlerioSerializer.WriteByte(writer, _cpuDummy[i]);
            }
            return true;
        }

        #endregion SerializeImpl

        /// <summary>
        /// Copies the last parsed values into the caller's references. dnsIP must hold at least 4
        /// bytes.
        /// </summary>
        public void ReadMessageBuffer(ref Byte[] dnsIP, ref String timezone, ref bool ntpEnable, ref String receiver, ref String sender, ref String server, ref String port, ref String loginName, ref String password)
        {
            for (int i = 0; i < 4; i++)
                dnsIP[i] = _dnsIPAddress != null ? _dnsIPAddress[i] : (Byte)0;

            timezone = _timeZone;
            ntpEnable = EvlerioConverter.ByteToBool_s(_ntpEnable);
            receiver = _emailReceiver;
            sender = _emailSender;
            server = _emailServer;
            port = _emailPort;
            loginName = _emailLoginName;
            password = _emailPassword;
        }
    }
}
