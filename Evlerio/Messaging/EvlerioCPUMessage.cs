using System;


using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Base for CPU command messages. Subclasses must assign _messPayload, because the sequence and
    /// preset setters do not check it for null.
    /// </summary>
    public class EvlerioCPUMessage : EvlerioMessage
    {
        #region constants
        private const ushort X_PAYLOAD_CPU_EXT_MESSAGE_LENGTH = 0;
        protected const ushort CPU_MESSAGE_STATIC_SIZE = X_BASE_MESSAGE_LENGTH;   // message header without the start and stop flags

        //******* DSP Payload constants ******
        private const int X_CPU_PAYLOAD_VALIDATE_INDEX = 19;                    //Validate Payload Length
        #endregion

        #region ProtectedVariables
        //Message Byte containers:
        protected CPUPayload _messPayload;  //payload varies per command
        #endregion

        public EvlerioCPUMessage()
        {
            this.LoadMessageHeaderPayloadType(PayloadType.CPU_PAYLOAD);
        }

        /// <summary>
        /// Calculate the message length
        /// </summary>
        override public uint CalculateMessageSize()
        {
            uint messageLength;

            messageLength = base.CalculateMessageSize();

            return messageLength;
        }

        /// <summary>
        /// Get the command from the buffer
        /// </summary>
        static public CPUPayloadCommand GetMessageCommand(byte[] buffer)
        {
            CPUPayloadCommand command;

            // A short or null buffer returns CPU_READ_STATUS_REQUEST, so that value also stands
            // for "unreadable".
            if (buffer == null || buffer.Length < X_CPU_PAYLOAD_VALIDATE_INDEX + 2) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to get command from message"); return CPUPayloadCommand.CPU_READ_STATUS_REQUEST; }

            //get the command
            byte byte0 = buffer[X_CPU_PAYLOAD_VALIDATE_INDEX];
            // The command is the 16-bit value at offsets 19 and 20, combined low-first and then
            // passed through htons, like the header length.
            byte byte1 = buffer[X_CPU_PAYLOAD_VALIDATE_INDEX + 1];
            ushort temp = (ushort)(byte0 + (byte1 * 256));
            temp = EvlerioUtility.SwapUInt16(temp);
            command = (CPUPayloadCommand)temp;

            return command;
        }

        public void PrepareCPUMessage(CPUPayloadCommand command, EvlerioDeviceID deviceID, int sequence, byte result)
        {
            // The command must be loaded before LoadMessage, because subclass overrides of
            // LoadMessage can rely on the payload and recompute the length.
            LoadMessageHeaderSourceID(EvlerioSystemSettings._macAddress);
            LoadMessageCommand(command);
            LoadMessage(deviceID, null, 0);
            LoadMessageSequence(Convert.ToUInt16(sequence));
            LoadResultCode(result);
        }

        virtual public void LoadMessageCommand(CPUPayloadCommand command)
        {
            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to load message command to null message"); return; }

            _messPayload.LoadMessageCommand(command);
        }

        virtual public void LoadMessageSequence(ushort num)
        {
            // This throws if no subclass has created a payload.
            _messPayload.LoadMessageSequence(num);
        }

        virtual public void LoadMessagePresetNumber(ushort num)
        {
            _messPayload.LoadMessagePresetNumber(num);
        }

        public CPUPayloadCommand ReadCommandFromMessage()
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read command from null message");
                return CPUPayloadCommand.CPU_READ_STATUS_REQUEST;
            }

            return _messPayload.ReadCommandFromMessage();
        }

        public ushort ReadPresetNumberFromMessage()
        {
            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read preset number from null message"); return 0; }

            return _messPayload.ReadPresetNumberFromMessage();
        }

        public ushort ReadPayloadNumberFromMessage()
        {
            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read payload number from null message"); return 0; }

            return _messPayload.ReadPayloadNumberFromMessage();
        }
    }
}
