using System;

using System.IO;

using Evlerio.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Short device info message. The total length is the 18-byte header plus the size reported by
    /// the payload.
    /// </summary>
    public class EvlerioCPUShortDeviceInfoMessage : EvlerioCPUMessage
    {
        #region constants
        private const ushort X_PAYLOAD_EXT_MESSAGE_LENGTH = 0;
        #endregion

        public EvlerioCPUShortDeviceInfoMessage()
        {
            this._messPayload = new CPUShortDeviceInfoPayload();
        }

        /// <summary>
        /// Calculate the message length
        /// </summary>
        override public uint CalculateMessageSize()
        {
            uint messageLength;

            messageLength = base.CalculateMessageSize();

            if (this._messPayload != null)
            {
                messageLength += this._messPayload.CalculateMessageSize();
            }

            return messageLength;
        }

        /// <summary>
        /// Read Message Attributes from the Byte Array 
        /// </summary> 
        public override bool ReadByteArray(BinaryReader reader)
        {
            bool ret = false;

            if (!base.ReadByteArray(reader)) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read byte array for cpu short device info message"); return false; }

            // The cast requires that _messPayload is the CPUShortDeviceInfoPayload set in the
            // constructor. Reassigning it to another type makes this throw.
            ret = ((CPUShortDeviceInfoPayload)_messPayload).ReadByteArray(reader);

            return ret;
        }

        /// <summary>
        /// Write Message Attributes into Byte Array 
        /// </summary> 
        public override bool WriteByteArray(BinaryWriter writer)
        {
            bool ret = false;
            if (!base.WriteByteArray(writer)) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write byte array to cpu short device info message"); return false; }

            ret = ((CPUShortDeviceInfoPayload)_messPayload).WriteByteArray(writer);

            return ret;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            // The base method runs first so the header addressing and length are set before the
            // payload fills in its own fields.
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to load cpu short device info message response"); return; }

            ((CPUShortDeviceInfoPayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base result is discarded. The value returned comes only from the payload.
            int result = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null) { EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read from message the cpu short device info message response"); return 0; }

            return ((CPUShortDeviceInfoPayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }
    }
}
