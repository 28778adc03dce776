/*
 * Packs six email settings into fixed-width character fields after the base header, and unpacks
 * them again. LoadMessageBuffer must run before WriteByteArray, because writing takes the Length
 * of each field and a null field would throw. Writing pads or cuts each value to its width.
 * Reading takes each field up to its first zero, or its first character at or above 253. So a
 * value comes back unchanged when it fits its width and holds neither.
 */
using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class CPUDeviceEmailSetupPayload : CPUPayload
    {
        /// <summary>
        /// Equals the sum of the field widths written after the header: five fields of 33
        /// characters plus the 6-character port, 171 in all.
        /// </summary>
        const UInt16 MAX_SEND_BUFF_SIZE = 0x00ab;

        /// <summary>
        /// These are the widths of every name field and of the port field. Reading and writing both
        /// step through the fields in the same order with these widths.
        /// </summary>
        public const Int32 EMAIL_NAME_SIZE = 33;
        public const Int32 EMAIL_PORT_SIZE = 6;

        protected String _emailReceiver;
        protected String _emailSender;
        protected String _emailServer;
        protected String _emailPort;
        protected String _emailLoginName;
        protected String _emailPassword;

        public CPUDeviceEmailSetupPayload()
        {
            _cpuCommand = 78;
        }

        public override UInt32 CalculateMessageSize()
        {
            return base.CalculateMessageSize() + MAX_SEND_BUFF_SIZE;
        }

        public override bool ReadByteArray(BinaryReader reader)
        {
            Int32 index;

            char[] receiverBuffer = new char[EMAIL_NAME_SIZE];
            char[] senderBuffer = new char[EMAIL_NAME_SIZE];
            char[] serverBuffer = new char[EMAIL_NAME_SIZE];
            char[] portBuffer = new char[EMAIL_PORT_SIZE];
            char[] loginNameBuffer = new char[EMAIL_NAME_SIZE];
            char[] passwordBuffer = new char[EMAIL_NAME_SIZE];

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, Lang.HEADER_NOT_FULLY_READ);
                return false;
            }

            receiverBuffer = reader.ReadChars(EMAIL_NAME_SIZE);
            senderBuffer = reader.ReadChars(EMAIL_NAME_SIZE);
            serverBuffer = reader.ReadChars(EMAIL_NAME_SIZE);
            portBuffer = reader.ReadChars(EMAIL_PORT_SIZE);
            loginNameBuffer = reader.ReadChars(EMAIL_NAME_SIZE);
            passwordBuffer = reader.ReadChars(EMAIL_NAME_SIZE);

            // The fields are read in turn, so a body that ends early leaves the last one short.
            if (passwordBuffer.Length < EMAIL_NAME_SIZE)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Email setup body not fully read");
                return false;
            }

            // Scans for the end of the text. For a receiver written as "abc", the scan stops at
            // index 3 on the zero padding and gives a three-character string. A full 33-character
            // value has no terminator and keeps all 33.
            for (index = 0; index < EMAIL_NAME_SIZE; ++index)
            {
                if (receiverBuffer[index] == 0 || receiverBuffer[index] >= 253)
                    break;
            }
            _emailReceiver = new string(receiverBuffer, 0, index);

            for (index = 0; index < EMAIL_NAME_SIZE; ++index)
            {
                if (senderBuffer[index] == 0 || senderBuffer[index] >= 253)
                    break;
            }
            _emailSender = new string(senderBuffer, 0, index);

            for (index = 0; index < EMAIL_NAME_SIZE; ++index)
            {
                if (serverBuffer[index] == 0 || serverBuffer[index] >= 253)
                    break;
            }
            _emailServer = new string(serverBuffer, 0, index);

            for (index = 0; index < EMAIL_PORT_SIZE && index < portBuffer.Length; ++index)
            {
                if (portBuffer[index] == 0 || portBuffer[index] >= 253)
                    break;
            }
            _emailPort = new string(portBuffer, 0, index);

            for (index = 0; index < EMAIL_NAME_SIZE; ++index)
            {
                if (loginNameBuffer[index] == 0 || loginNameBuffer[index] >= 253)
                    break;
            }
            _emailLoginName = new string(loginNameBuffer, 0, index);

            for (index = 0; index < EMAIL_NAME_SIZE; ++index)
            {
                if (passwordBuffer[index] == 0 || passwordBuffer[index] >= 253)
                    break;
            }
            _emailPassword = new string(passwordBuffer, 0, index);

            return true;
        }

        public override bool WriteByteArray(BinaryWriter writer)
        {
            Int32 length;

            // New char arrays start as all '\0'. Any part of a field that the copied text does not
            // cover is written as zeros, which the reading loops treat as the end of the field.
            char[] receiverBuffer = new char[EMAIL_NAME_SIZE];
            char[] senderBuffer = new char[EMAIL_NAME_SIZE];
            char[] serverBuffer = new char[EMAIL_NAME_SIZE];
            char[] portBuffer = new char[EMAIL_PORT_SIZE];
            char[] loginNameBuffer = new char[EMAIL_NAME_SIZE];
            char[] passwordBuffer = new char[EMAIL_NAME_SIZE];

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, Lang.HEADER_NOT_FULLY_WRITTEN);
                return false;
            }

            // The copy is clamped to the field width, so longer text is cut: a 40-character
            // receiver keeps only its first 33. For a port of "587", the buffer becomes '5', '8',
            // '7' and three zeros.
            length = (_emailReceiver.Length > EMAIL_NAME_SIZE) ? EMAIL_NAME_SIZE : _emailReceiver.Length;
            _emailReceiver.CopyTo(0, receiverBuffer, 0, length);
            length = (_emailSender.Length > EMAIL_NAME_SIZE) ? EMAIL_NAME_SIZE : _emailSender.Length;
            _emailSender.CopyTo(0, senderBuffer, 0, length);
            length = (_emailServer.Length > EMAIL_NAME_SIZE) ? EMAIL_NAME_SIZE : _emailServer.Length;
            _emailServer.CopyTo(0, serverBuffer, 0, length);
            length = (_emailPort.Length > EMAIL_PORT_SIZE) ? EMAIL_PORT_SIZE : _emailPort.Length;
            _emailPort.CopyTo(0, portBuffer, 0, length);
            length = (_emailLoginName.Length > EMAIL_NAME_SIZE) ? EMAIL_NAME_SIZE : _emailLoginName.Length;
            _emailLoginName.CopyTo(0, loginNameBuffer, 0, length);
            length = (_emailPassword.Length > EMAIL_NAME_SIZE) ? EMAIL_NAME_SIZE : _emailPassword.Length;
            _emailPassword.CopyTo(0, passwordBuffer, 0, length);

            // Fields go out in the same order that ReadByteArray reads them. Changing either order
            // or any width breaks the match with the read side and with MAX_SEND_BUFF_SIZE.
            writer.Write(receiverBuffer);
            writer.Write(senderBuffer);
            writer.Write(serverBuffer);
            writer.Write(portBuffer);
            writer.Write(loginNameBuffer);
            writer.Write(passwordBuffer);

            return true;
        }

        public void LoadMessageBuffer(String receiver, String sender, String server, String port, String loginName, String password)
        {
            // Null arguments become empty strings so that WriteByteArray can take their Length. An
            // empty field is written as all zeros.
            _emailReceiver = receiver ?? "";
            _emailSender = sender ?? "";
            _emailServer = server ?? "";
            _emailPort = port ?? "";
            _emailLoginName = loginName ?? "";
            _emailPassword = password ?? "";
        }
    }
}
