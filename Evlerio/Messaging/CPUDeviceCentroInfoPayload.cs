/*
 * Holds the device's time-zone, NTP flag, DNS address and e-mail settings and moves them to and
 * from a fixed-layout binary record that follows the base CPUPayload header. ReadByteArray and
 * WriteByteArray each handle the base class first and then the fields in one shared order: NTP
 * byte, time zone, four DNS bytes, then receiver, sender, server, port, login name and password.
 * Text fields are fixed-width character blocks. Writing truncates long values and pads short ones
 * with NUL, and reading cuts each block at the first NUL or character at or above 0xFD.
 * ReadMessageBuffer hands the decoded values to the caller.
 */
using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class CPUDeviceCentroInfoPayload : CPUPayload
    {
        /// <summary>
        /// Payload length added to the base size, counting one byte per character: 1 NTP + 80 time
        /// zone + 4 DNS + 5 × 33 e-mail fields + 6 port + 768 filler = 1024.
        /// </summary>
        private const ushort CentroInfoSize = 1024;
        /// <summary>
        /// Number of filler bytes WriteByteArray appends after the password so the record reaches
        /// CentroInfoSize.
        /// </summary>
        private const int CentroDummySize = 768;

        /// <summary>
        /// The time-zone field is 80 characters wide. The e-mail fields use X_MAX_EMAIL_CHAR (32)
        /// plus one, which is 33, and the port field uses 32 / 5, which integer division makes 6.
        /// </summary>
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
        /// <summary>
        /// Written out in full after the text fields; as allocated it holds only zeros.
        /// </summary>
        protected Byte[] _cpuDummy = new Byte[CentroDummySize];

        public CPUDeviceCentroInfoPayload()
        {
            _cpuCommand = (ushort)CPUPayloadCommand.CPU_READ_CENTROL_INFO_REQUEST;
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
            Char[] receiver = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] sender = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] mailserver = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] port = new Char[X_MAX_EMAIL_CHAR / 5];
            Char[] loginName = new Char[X_MAX_EMAIL_CHAR + 1];
            Char[] password = new Char[X_MAX_EMAIL_CHAR + 1];

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUDeviceCentroInfoPayload :: Read Error !!");
                return false;
            }
            // The order here must match WriteByteArray exactly, since the fields carry no tags or
            // lengths.
            _ntpEnable = reader.ReadByte();
            data = reader.ReadChars(X_MAX_TIME_ZONE_CHAR);

            for (i = 0; i < 4; i++)
            {
                _dnsIPAddress[i] = reader.ReadByte();
            }

            receiver = reader.ReadChars(X_MAX_EMAIL_CHAR + 1);
            sender = reader.ReadChars(X_MAX_EMAIL_CHAR + 1);
            mailserver = reader.ReadChars(X_MAX_EMAIL_CHAR + 1);
            port = reader.ReadChars(X_MAX_EMAIL_CHAR / 5);
            loginName = reader.ReadChars(X_MAX_EMAIL_CHAR + 1);
            password = reader.ReadChars(X_MAX_EMAIL_CHAR + 1);

            // Finds the text length: i stops at the first NUL or character at or above 0xFD, or
            // reaches 80 if neither occurs. For example, "UTC+3" followed by NUL gives i = 5.
            for (i = 0; i < X_MAX_TIME_ZONE_CHAR; i++)
            {
                if (data[i] == 0) break;
                if (data[i] >= 0xFD) break;
            }

            _timeZone = new string(data, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR + 1; i++)
            {
                if (receiver[i] == 0) break;
                if (receiver[i] >= 0xFD) break;
            }
            _emailReceiver = new string(receiver, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR + 1; i++)
            {
                if (sender[i] == 0) break;
                if (sender[i] >= 0xFD) break;
            }
            _emailSender = new string(sender, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR + 1; i++)
            {
                if (mailserver[i] == 0) break;
                if (mailserver[i] >= 0xFD) break;
            }
            _emailServer = new string(mailserver, 0, i);

            // The same scan runs over the 6-character port block; a full block with no terminator
            // keeps all 6 characters.
            for (i = 0; i < X_MAX_EMAIL_CHAR / 5; i++)
            {
                if (port[i] == 0) break;
                if (port[i] >= 0xFD) break;
            }
            _emailPort = new string(port, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR + 1; i++)
            {
                if (loginName[i] == 0) break;
                if (loginName[i] >= 0xFD) break;
            }
            _emailLoginName = new string(loginName, 0, i);

            for (i = 0; i < X_MAX_EMAIL_CHAR + 1; i++)
            {
                if (password[i] == 0) break;
                if (password[i] >= 0xFD) break;
            }
            _emailPassword = new string(password, 0, i);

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
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: WriteByteArray :: BaseWrite failed !!");
                return false;
            }

            // Each string field must be non-null here. Longer values are truncated to the field
            // width, and shorter ones leave the rest of the zero-initialised array as NUL padding,
            // so every field is written at its full width.
            if (_timeZone.Length > X_MAX_TIME_ZONE_CHAR)
                size = X_MAX_TIME_ZONE_CHAR;
            else
                size = _timeZone.Length;

            _timeZone.CopyTo(0, data, 0, size);

            size = _emailReceiver.Length > X_MAX_EMAIL_CHAR + 1 ? X_MAX_EMAIL_CHAR + 1 : _emailReceiver.Length;
            _emailReceiver.CopyTo(0, receiver, 0, size);

            size = _emailSender.Length > X_MAX_EMAIL_CHAR + 1 ? X_MAX_EMAIL_CHAR + 1 : _emailSender.Length;
            _emailSender.CopyTo(0, sender, 0, size);

            size = _emailServer.Length > X_MAX_EMAIL_CHAR + 1 ? X_MAX_EMAIL_CHAR + 1 : _emailServer.Length;
            _emailServer.CopyTo(0, mailserver, 0, size);

            // The port is capped at 6 characters; a longer string loses everything past the sixth
            // character.
            size = _emailPort.Length > X_MAX_EMAIL_CHAR / 5 ? X_MAX_EMAIL_CHAR / 5 : _emailPort.Length;
            _emailPort.CopyTo(0, port, 0, size);

            size = _emailLoginName.Length > X_MAX_EMAIL_CHAR + 1 ? X_MAX_EMAIL_CHAR + 1 : _emailLoginName.Length;
            _emailLoginName.CopyTo(0, loginName, 0, size);

            size = _emailPassword.Length > X_MAX_EMAIL_CHAR + 1 ? X_MAX_EMAIL_CHAR + 1 : _emailPassword.Length;
            _emailPassword.CopyTo(0, password, 0, size);

            // The write order mirrors ReadByteArray, with the filler appended last.
            writer.Write(_ntpEnable);
            writer.Write(data);

            for (i = 0; i < 4; i++)
            {
                writer.Write(_dnsIPAddress[i]);
            }

            writer.Write(receiver);
            writer.Write(sender);
            writer.Write(mailserver);
            writer.Write(port);
            writer.Write(loginName);
            writer.Write(password);

            for (i = 0; i < CentroDummySize; i++)
            {
                writer.Write(_cpuDummy[i]);
            }
            return true;
        }

        #endregion SerializeImpl

        /// <summary>
        /// Copies the decoded values into the caller's variables. dnsIP must have room for at least
        /// four bytes, and ntpEnable is true for any nonzero stored byte.
        /// </summary>
        public void ReadMessageBuffer(ref Byte[] dnsIP, ref String timezone, ref bool ntpEnable, ref String receiver, ref String sender, ref String server, ref String port, ref String loginName, ref String password)
        {
            for (int i = 0; i < 4; i++)
                dnsIP[i] = _dnsIPAddress != null ? _dnsIPAddress[i] : (Byte)0;

            timezone = _timeZone;
            ntpEnable = (_ntpEnable != 0);
            receiver = _emailReceiver;
            sender = _emailSender;
            server = _emailServer;
            port = _emailPort;
            loginName = _emailLoginName;
            password = _emailPassword;
        }
    }
}
