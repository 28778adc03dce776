using System;

using System.IO;

using Evlerio.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Panel file load message. Its payload holds a name and a data buffer, so the length must be
    /// refreshed whenever they change.
    /// </summary>
    public class EvlerioCPUPCPanelLoadMessage : EvlerioCPUPCMessage
    {
        #region constants
        private const ushort X_PAYLOAD_EXT_MESSAGE_LENGTH = 0;
        #endregion

        public EvlerioCPUPCPanelLoadMessage()
        {
            this._messPayload = new CPUPCPanelLoadPayload();
        }

        /// <summary>
        /// Calculate the message length
        /// </summary>
        override public uint CalculateMessageSize()
        {
            uint messageLength = 0;

            messageLength = base.CalculateMessageSize();

            if (this._messPayload != null)
            {
                messageLength += _messPayload.CalculateMessageSize();
            }

            return messageLength;
        }

        /// <summary>
        /// Read Message Attributes from the Byte Array 
        /// </summary> 
        public override bool ReadByteArray(BinaryReader reader)
        {
            bool ret = false;

            if (!base.ReadByteArray(reader)) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read byte array for cpu pc panel load message"); return false; }

            ret = ((CPUPCPanelLoadPayload)_messPayload).ReadByteArray(reader);

            return ret;
        }

        /// <summary>
        /// Write Message Attributes into Byte Array 
        /// </summary> 
        public override bool WriteByteArray(BinaryWriter writer)
        {
            bool ret = false;
            if (!base.WriteByteArray(writer)) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write byte array to cpu pc panel load message"); return false; }

            ret = ((CPUPCPanelLoadPayload)_messPayload).WriteByteArray(writer);

            return ret;
        }

        /// <summary>
        /// Always recalculates the length afterwards, because WriteMessage checks buffer size and
        /// the checksum span against the stored length.
        /// </summary>
        public void LoadMessageBuffer(string name, UInt32 size, byte[] data)
        {
            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to load message buffer into null pc panel load message"); return; }

            ((CPUPCPanelLoadPayload)_messPayload).LoadMessageBuffer(name, size, data);

            //Recalculate the message length after buffer information
            this.ReLoadMessageLength();
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to prepare for loading of file download request into this null message"); return; }

            ((CPUPCPanelLoadPayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        public UInt32 ReadMessageBuffer(ref string name, ref byte[] buffer)
        {
            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read message buffer from null pc panel load message"); return 0; }

            return ((CPUPCPanelLoadPayload)_messPayload).ReadMessageBuffer(ref name, ref buffer);
        }

        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The header addressing is read first. Its return value is ignored, and the result
            // comes from the panel load payload.
            int result = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read from message the miginal pa net header request"); return 0; }

            return ((CPUPCPanelLoadPayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }
    }
}
