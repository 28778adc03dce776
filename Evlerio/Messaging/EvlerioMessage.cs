using System;
using System.IO;

using Evlerio.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Frame layout: start flag, then an 18-byte header (length, checksum, port type, source,
    /// destination, payload type, result), then any payload, then the stop flag. Subclasses append
    /// payload bytes through ReadByteArray and WriteByteArray.
    /// </summary>
    public class EvlerioMessage
    {
        #region constants
        //******* Message constants ******
        public const int X_MAX_BUFFER_SIZE = 4194304;                    //Maximum length of a Message buffer

        //******* Message Sending Protocols******
        public const UInt32 X_EXTENDED_MESSAGE_LENGTH = 65535;             //Used to check the value of the extended message length

        //******* Global Message constants ******
        private const int X_MESSAGE_LENGTH_INDEX = 17;
        private const UInt16 X_MESSAGE_BASE_LENGTH = 18;                //Message Base length= Length+CRC+PortType+SourceID+DesID+PLType+Result
        /// <summary>
        /// Offset 21 is where the 4-byte extended length is read when the 2-byte length field holds
        /// 0xFFFF.
        /// </summary>
        public const int EXTEDED_MESSAGE_LENGTH_OFFSET = (X_MESSAGE_LENGTH_INDEX + 4);
        private const byte X_MESSAGE_START_FLAG = 4;                       //Value of the start flag
        private const byte X_MESSAGE_STOP_FLAG = 5;                        //Value of the stop flag
        /// <summary>
        /// The smallest valid buffer is 20 bytes: the 18-byte base plus the start and stop flags.
        /// </summary>
        private const int X_MESSAGE_MIN_LENGTH = 20;                       //Base length plus start and stop flags

        //******* Message Header constants ******
        private const byte X_HEADER_CRC = 0;                          	//Message Header CRC

        //******* Message Results constants ******
        public const byte X_RESULT_OK = 0x00;                              //Result is OK
        public const byte X_RESULT_NOTOK = 0x01;                              //Result is notOK

        //******* Start and stop flags and Length constants ******
        public const int X_START_STOP_LENGTH = 2;                             //Number of start and stop byte = Starting flag + Ending flag
        public const int X_BASE_MESSAGE_LENGTH = 18;

        //******* Message CRC constants ******
        private const int X_MESSAGE_CRC_INDEX = 3;
        #endregion

        #region ProtectedVariables
        //Message Byte containers:
        protected byte _messStartFlag;               //1 Byte - 00: This octet indicates the beginning of the Message via PORT and contains the value ‘0x04’ 

        protected uint _messLength;                    //2 Bytes- 01-02: This octet pair indicates the length of the Message; valid values are 0x000 0xFFFF
        //If the length field is 0XFFFF, then consider the below data also for length calculation.
        //21-24: These octets indicate the extended length of the Message

        protected byte _messCRC;                       //1 Byte - 03: This octet holds the low byte of the sum of the octets between the Start Flag and the Stop Flag

        protected byte _messPortType;                  //1 Byte - 04: This octet identifies the message PortType: 0x00-TCP; 0x01-UDP;0x02-UDP-BROADCAST; 0x03-UDP-METER

        protected byte[] _messSourceID = new byte[6];  //6 Bytes- 05-10: This 6Bytes pair represents the source node MAC address
        protected byte _messPLType;                    //1 Byte- 17: This octet identifies the association for the Message Payload: 0x00- DSP_PAYLOAD; 0x01-CPU_PAYLOAD, 0x02-MULTI_DSP_RAW_PAYLOAD

        protected byte[] _messDestID = new byte[6];    //6 Bytes- 11-16: This 6bytes pair represents the destination node MAC address
        protected byte _messResult;                    //1 Byte- 18: This octet indicates the result of the recieved Message: 0x00-NACK; 0x01-ACK; 0x02-FIRE_AND_FORGET; 0x03-AVAILABLE; 0xFF-UNDEFINED

        protected byte _messStopFlag;                  //1 Byte- last: This octet contains the value ‘0x05’ and indicates the termination of the Message via PORT

        protected bool _messExtended;                  //to check if the current message is extended

        private byte[] _macDestinationIP = new byte[4];
        #endregion

        public EvlerioMessage()
        {
            _messStartFlag = X_MESSAGE_START_FLAG;
            // Set to the framed minimum of 20, not the 18 that CalculateMessageSize returns; call
            // ReLoadMessageLength before writing so the length field matches the content.
            _messLength = X_MESSAGE_MIN_LENGTH;
            _messCRC = X_HEADER_CRC;
            _messPortType = (byte)PortType.TCP;
            _messPLType = (byte)PayloadType.DSP_PAYLOAD;
            _messStopFlag = X_MESSAGE_STOP_FLAG;
            _messResult = X_RESULT_OK;
            _messExtended = false;
        }

        /// <summary>
        /// Calculate the message length
        /// </summary>
        virtual public uint CalculateMessageSize()
        {
            return X_MESSAGE_BASE_LENGTH;
        }

        /// <summary>
        /// Set the message length
        /// </summary>
        public void ReLoadMessageLength()
        {
            // Call again after changing payload content, since the stored length is not updated by
            // itself and WriteMessage sizes its checks and checksum from it.
            _messLength = this.CalculateMessageSize();
        }

        /// <summary>
        /// Validate the message held in the buffer and return its length
        /// </summary>
        public static uint ValidateMessage(byte[] bytes)
        {
            ushort msgLength;
            uint fullLength;

            if (bytes == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to validate null message"); return 0; }

            //smallest message
            if (bytes.Length < X_MESSAGE_MIN_LENGTH)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("Failed to valid message due to invalid length {0}", bytes.Length));
                return 0;
            }

            if (bytes[0] != X_MESSAGE_START_FLAG)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("Failed to valid message with invalid start indicator {0:X}", bytes[0]));
                return 0;
            }

            byte byte1 = bytes[1];
            byte byte0 = bytes[2];

            // Bytes 1 and 2 are combined low-first and then passed through htons. For example,
            // bytes 0x00 0x14 give 0x1400, which htons turns into 20, so the frame is 22 bytes.
            msgLength = (ushort)(byte1 + (byte0 * 256));
            msgLength = EvlerioUtility.SwapUInt16(msgLength);
            fullLength = (uint)msgLength + X_START_STOP_LENGTH; //start/ end byte includes

            // A length of 0xFFFF is the marker for an extended message, so only values below it
            // are real lengths.
            if (msgLength < X_EXTENDED_MESSAGE_LENGTH)
            {
                if (bytes.Length < fullLength)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("Failed to valid message since actual length is less than packet length {0}", fullLength));
                    return 0;
                }
                else
                {
                    return fullLength;
                }
            }
            else
            { //the message is of an extended length
                ushort byte6;
                ushort byte7;

                // ready and extended message
                if (bytes.Length < EXTEDED_MESSAGE_LENGTH_OFFSET + 4)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("Message length {0} too short for an extended message", bytes.Length));
                    return 0;
                }

                // Offset 22 is taken as the high 16 bits and offsets 23 and 24 as the low 16 bits,
                // each through htons. The byte at offset 21 is not used.
                byte6 = bytes[EXTEDED_MESSAGE_LENGTH_OFFSET + 1];
                byte6 *= 256;
                byte6 = EvlerioUtility.SwapUInt16(byte6);
                byte7 = bytes[EXTEDED_MESSAGE_LENGTH_OFFSET + 2];
                byte7 += (ushort)(bytes[EXTEDED_MESSAGE_LENGTH_OFFSET + 3] * 256);
                byte7 = EvlerioUtility.SwapUInt16(byte7);

                // For example, a high part of 1 and a low part of 0x0010 give 65552 + 2 = 65554
                // bytes.
                fullLength = byte6 * 256u * 256u + byte7;
                fullLength += X_START_STOP_LENGTH;

                if (bytes.Length < fullLength)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("Packet too short for Extented message, supposed {0}", fullLength));
                    return 0;
                }

                return fullLength;
            }
        }

        /// <summary>
        /// Reads the payload type at offset 17, which is the same index the length constant holds.
        /// There is no length check, so a buffer shorter than 18 bytes throws.
        /// </summary>
        static public PayloadType ChecktMessageHeaderPayloadType(byte[] bytes)
        {
            byte pltype;

            if (bytes == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to get payload type from null message"); return PayloadType.INVALID; }

            pltype = bytes[X_MESSAGE_LENGTH_INDEX];

            switch (pltype)
            {
                case ((byte)PayloadType.DSP_PAYLOAD):
                    return PayloadType.DSP_PAYLOAD;
                case ((byte)PayloadType.CPU_PAYLOAD):
                    return PayloadType.CPU_PAYLOAD;
                case ((byte)PayloadType.MULTI_DSP_PAYLOAD):
                    return PayloadType.MULTI_DSP_PAYLOAD;
                case ((byte)PayloadType.PC_PAYLOAD):
                    return PayloadType.PC_PAYLOAD;
                default:
                    return PayloadType.INVALID;
            }
        }

        /// <summary>
        /// Read buffer containing message
        /// </summary>  
        virtual public bool ReadMessage(byte[] bytes)
        {
            bool ret = false;
            ushort msgLength2;
            uint msgLength;

            if (bytes == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to reading message from null buffer"); return false; }

            if (bytes.Length < X_MESSAGE_MIN_LENGTH)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("Failed to reading message from buffer size {0}", bytes.Length));
                return false;
            }

            byte byte1 = bytes[1];
            byte byte0 = bytes[2];
            msgLength2 = (ushort)(byte1 + (byte0 * 256));
            msgLength2 = EvlerioUtility.SwapUInt16(msgLength2);

            // If the 0xFFFF marker appears but the buffer is too short to hold the extended field,
            // the message is read as a normal one with length 0xFFFF.
            if (msgLength2 == X_EXTENDED_MESSAGE_LENGTH)
            {
                ushort byte6;
                ushort byte7;

                if (bytes.Length >= (EXTEDED_MESSAGE_LENGTH_OFFSET + 4))
                {
                    byte6 = bytes[EXTEDED_MESSAGE_LENGTH_OFFSET + 1];
                    byte6 *= 256;
                    byte6 = EvlerioUtility.SwapUInt16(byte6);
                    byte7 = bytes[EXTEDED_MESSAGE_LENGTH_OFFSET + 2];
                    byte7 += (ushort)(bytes[EXTEDED_MESSAGE_LENGTH_OFFSET + 3] * 256);
                    byte7 = EvlerioUtility.SwapUInt16(byte7);
                    msgLength = byte6 * 256u * 256u + byte7;
                    this._messExtended = true;
                }
                else
                {
                    this._messExtended = false;
                    msgLength = msgLength2;
                }
            }
            else
            {
                msgLength = msgLength2;
                this._messExtended = false;
            }

            //the length does not match hte buffer
            if (bytes.Length < msgLength)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("Failed to reading message from buffer size {0} of recorded message {1}", bytes.Length, msgLength));
                return false;
            }

            BinaryReader reader = new BinaryReader(new MemoryStream(bytes, false));
            try
            {
                _messStartFlag = reader.ReadByte();

                ret = this.ReadByteArray(reader);

                _messStopFlag = reader.ReadByte();
            }
            finally
            {
                if (reader != null) { reader.Close(); }

            }

            // Set after parsing, so it overrides the 2-byte value that ReadByteArray stored,
            // including the extended length.
            _messLength = msgLength;
            return ret;
        }

        /// <summary>
        /// Write buffer from message
        /// </summary> 
        virtual public bool WriteMessage(byte[] bytes)
        {
            bool ret = false;
            byte crc;
            uint temp;

            if (bytes == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write message into a null buffer"); return false; }

            // The buffer must fit the stored length plus both flags. The checksum below covers
            // exactly that span.
            if (bytes.Length < (_messLength + X_START_STOP_LENGTH))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, String.Format("Failed to write message into a small buffer {0}", bytes.Length));
                return false;
            }

            BinaryWriter writer = new BinaryWriter(new MemoryStream(bytes, true));
            try
            {
                writer.Write(_messStartFlag);

                ret = this.WriteByteArray(writer);

                writer.Write(_messStopFlag);
            }
            finally
            {
                if (writer != null) { writer.Close(); }

            }

            // The checksum is patched in after the whole frame has been serialized, because it
            // sums the bytes that were written, including the checksum slot's prior value.
            temp = _messLength + X_START_STOP_LENGTH;
            crc = ComputeMessageCRC(bytes, temp);
            bytes[X_MESSAGE_CRC_INDEX] = crc;

            return ret;
        }

        /// <summary>
        /// Read Message Attributes from the Byte Array 
        /// </summary>    
        virtual public bool ReadByteArray(BinaryReader reader)
        {
            _messLength = EvlerioUtility.SwapUInt16(reader.ReadUInt16());
            _messCRC = reader.ReadByte();
            _messPortType = reader.ReadByte();

            for (int i = 0; i < 6; i++)
            {
                _messSourceID[i] = reader.ReadByte();
            }

            for (int i = 0; i < 6; i++)
            {
                _messDestID[i] = reader.ReadByte();
            }

            _messPLType = reader.ReadByte();
            _messResult = reader.ReadByte();
            
            return true;
        }

        /// <summary>
        /// Write Message Attributes into Byte Array 
        /// </summary>    
        virtual public bool WriteByteArray(BinaryWriter writer)
        {
            UInt16 tempLength = 0x0000;

            // If a message is an extended message then the length is carried in the payload
            if (this._messExtended == true && this is EvlerioCPUPCMessage)
            {
                tempLength = 0xFFFF;
                ((EvlerioCPUPCMessage)this).LoadExtendedMessageLength(_messLength);
            }
            else
            {
                // The length is truncated to 16 bits, so a non-PC message of 65536 bytes or more
                // loses its high bits.
                tempLength = (ushort)(_messLength);
            }

            writer.Write(EvlerioUtility.SwapUInt16(tempLength));

            writer.Write(_messCRC);
            writer.Write(_messPortType);

            for (int i = 0; i < 6; i++)
            {
                writer.Write(_messSourceID[i]);
            }

            for (int i = 0; i < 6; i++)
            {
                writer.Write(_messDestID[i]);
            }
            
            writer.Write(_messPLType);
            writer.Write(_messResult);
            return true;
        }

        /// <summary>
        /// This base version only sets the TCP port, the destination MAC and the device IP as the
        /// destination IP, then refreshes the length. The paramID and value
        /// arguments are not used here.
        /// </summary>
        virtual public void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            if (deviceID != null)
            {
                LoadMessageHeaderPortType(PortType.TCP);
                LoadMessageHeaderDestinationID(deviceID.GetDeviceMac());
                byte[] id = deviceID.GetDeviceIp();
                for (int i = 0; i < 4; i++) { _macDestinationIP[i] = id[i]; }
            }

            ReLoadMessageLength();
        }

        virtual public int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            if (deviceID != null) { deviceID.SetDeviceMac(_messSourceID); }

            if (paramID != null)
            {
                // A message sent by this machine names the parameter's device in the
                // destination address; one received from a device, in the source address.
                if (CheckSourceMacAddress(EvlerioSystemSettings._macAddress))
                {
                    paramID.SetDevicePhysicalID(EvlerioUtility.MacAddressToULong(_messDestID));
                }
                else
                {
                    paramID.SetDevicePhysicalID(EvlerioUtility.MacAddressToULong(_messSourceID));
                }
            }

            return 0;
        }

        public void LoadMessageHeaderPortType(PortType type)
        {
            _messPortType = (byte)type;
        }

        public void LoadMessageHeaderSourceID(byte[] sourceID)
        {
            if (sourceID == null || sourceID.Length != 6)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to load sourceID");
                return;
            }

            for (int i = 0; i < 6; i++) { _messSourceID[i] = sourceID[i]; }
        }

        public void LoadMessageHeaderDestinationID(byte[] destID)
        {
            if (destID == null || destID.Length != 6)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to load destinationID");
                return;
            }
            for (int i = 0; i < 6; i++) { _messDestID[i] = destID[i]; }
        }

        public void LoadMessageHeaderPayloadType(PayloadType PLtype)
        {
            _messPLType = (byte)PLtype;
        }

        public void LoadResultCode(byte result)
        {
            _messResult = result;
        }

        public UInt32 MessageLength()
        {
            return _messLength;
        }

        public PortType MessageHeaderPortType()
        {
            return (PortType)_messPortType;
        }

        public byte[] MessageHeaderSourceID()
        {
            return _messSourceID;
        }

        public byte[] MessageHeaderDestinationID()
        {
            return _messDestID;
        }

        public PayloadType MessageHeaderPayloadType()
        {
            return (PayloadType)_messPLType;
        }

        public byte MessageHeaderResultCode()
        {
            return _messResult;
        }

        public byte[] GetDestinationIP()
        {
            return _macDestinationIP;
        }

        /// <summary>
        /// Config broadcast sends to all-0xFF MAC and IP addresses over UDP broadcast. DSP
        /// broadcast changes only the MAC and uses the meter port.
        /// </summary>
        public void SetMessageToConfigBroadcast()
        {
            for (int i = 0; i < 6; i++)
            {
                _messDestID[i] = 0xFF;
            }

            for (int i = 0; i < 4; i++)
            {
                _macDestinationIP[i] = 0xFF;
            }

            LoadMessageHeaderPortType(PortType.UDP_BROADCAST);
        }

        public void SetMessageToDSPBroadcast()
        {
            for (int i = 0; i < 6; i++)
            {
                _messDestID[i] = 0xFF;
            }

            LoadMessageHeaderPortType(PortType.UDP_METER);
        }

        /// <summary>
        /// Check Source Mac Address against local message header
        /// </summary>
        /// <param name="macAddr"> "the mac address to compare" </param>
        public bool CheckSourceMacAddress(byte[] macAddr)
        {
            if (macAddr == null || macAddr.Length != 6)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to check mac address with null or invalid mac address");
                return false;
            }

            for (int i = 0; i < 6; i++)
            {
                if (macAddr[i] != _messSourceID[i]) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Check Destiantioan Mac Address against local message header
        /// </summary>
        /// <param name="macAddr"> "the mac address to compare" </param>
        public bool CheckDestionationMacAddress(byte[] macAddr)
        {
            // An all-0xFF destination matches any address, so broadcast messages are accepted by
            // every receiver.
            bool broadcastID = true;

            if (macAddr == null || macAddr.Length != 6)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to check mac address with null or invalid mac address");
                return false;
            }

            //check for broadcast
            for (int i = 0; i < 6; i++)
            {
                if (_messDestID[i] != 0xFF) { broadcastID = false; break; }
            }

            if (broadcastID) { return true; }

            for (int i = 0; i < 6; i++)
            {
                if (macAddr[i] != _messDestID[i]) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Each inner byte is written as two nibbles offset by 0x30, and the first and last bytes
        /// are copied as is. For example, 0x3A becomes 0x33 0x3A. The output must be exactly
        /// 2*length-2 bytes, otherwise nothing is written.
        /// </summary>
        public static void EncodeMessage(byte[] enc_msg, byte[] msg, int length)
        {
            // make sure they are valid pointers
            if (msg == null || msg.Length != length || enc_msg == null || enc_msg.Length != length * 2 - 2)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to encode message due to invalid array size");
                return;
            }

            enc_msg[0] = msg[0];
            int dotsCount = 1;

            for (int i = 1; i < length - 1; i++)
            {
                //get the first half of the byte
                enc_msg[dotsCount++] = (byte)((((int)msg[i] & 0xF0) >> 4) + 0x30);
                //get the second half of the byte
                enc_msg[dotsCount++] = (byte)(((int)msg[i] & 0x0F) + 0x30);
            }

            enc_msg[dotsCount] = msg[length - 1];									//set the last byte
        }

        public static void DecodeMessage(byte[] msg, byte[] enc_msg, int length)
        {
            int dotsCount;

            // This reverses EncodeMessage. For example, an encoded length of 8 gives (8+2)/2 = 5
            // decoded bytes. Only the low nibble of each encoded byte is kept.
            int msgLength = (length + X_START_STOP_LENGTH) / 2;

            // make sure they are valid pointers
            if (msg == null || msg.Length < msgLength || enc_msg == null || enc_msg.Length < length)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to decode message due to invalid array size");
                return;
            }

            //decrypt from the dots to hex values. The encrypted message will be twice as big as the
            //encrypted array therefore we are going to:
            msg[0] = enc_msg[0];
            dotsCount = 1;

            for (int i = 1; i < msgLength - 1; i++)
            {
                msg[i] = (byte)(((((int)enc_msg[dotsCount++]) & 0x0F) << 4) + (((int)enc_msg[dotsCount++]) & 0x0F));
            }

            msg[msgLength - 1] = enc_msg[length - 1];
        }

        static byte ComputeMessageCRC(byte[] buffer, UInt32 bufferlen)
        {
            int byteSum = 0;                          // reset crc
            byte XMessageCRC = 0;

            if (buffer == null || buffer.Length < bufferlen || buffer.Length <= X_MESSAGE_CRC_INDEX)
            {
                return 0;
            }

            //sum up the message between the start and stop flags
            for (int i = 1; i < bufferlen - 1; i++) { byteSum += buffer[i]; }

            XMessageCRC = (byte)(byteSum & 0x00FF);
            return XMessageCRC;
        }
    }
}
