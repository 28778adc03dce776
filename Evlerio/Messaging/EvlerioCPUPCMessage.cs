using Evlerio.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Messages of the PC payload type. They are always marked extended, so WriteByteArray writes
    /// 0xFFFF as the header length and moves the real length into the payload.
    /// </summary>
    public class EvlerioCPUPCMessage : EvlerioCPUMessage
    {
        #region constants
        private const ushort X_PAYLOAD_EXT_MESSAGE_LENGTH = 0;
        #endregion

        public EvlerioCPUPCMessage()
        {
            this.LoadMessageHeaderPayloadType(PayloadType.PC_PAYLOAD);

            //Force use of Extended Messaging
            _messExtended = true;
        }

        /// <summary>
        /// Calculate the message length
        /// </summary>
        override public uint CalculateMessageSize()
        {
            uint messageLength = 0;

            messageLength = base.CalculateMessageSize();

            return messageLength;
        }

        /// <summary>
        /// Load the extended message length after the buffer has been built
        /// </summary>
        public void LoadExtendedMessageLength(uint length)
        {
            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write a null cpu pc message payload"); return; }

            ((CPUPCPayload)_messPayload).LoadExtendedMessageLength(length);
        }

        public uint ReadExtendedMessageLength()
        {
            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read a null cpu pc message payload"); return 0; }

            return ((CPUPCPayload)_messPayload).ReadExtendedMessageLength();
        }
    }
}
