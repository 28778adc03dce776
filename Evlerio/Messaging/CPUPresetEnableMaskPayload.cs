using System;
using System.IO;
using Evlerio.Network;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Payload holding the 70-byte mask of enabled presets, sent with the preset read/write
    /// command.
    /// </summary>
    public class CPUPresetEnableMaskPayload : CPUPayload
    {
        /// <summary>
        /// Fixed mask length. It is used as the wire size, the loop counts and the only buffer
        /// length that is accepted.
        /// </summary>
        private const UInt16 MESS_PAYLOAD_PRESET_ENABLE_MASK = 70;
        protected byte[] _cpuDevicePresetEnableMask = new byte[MESS_PAYLOAD_PRESET_ENABLE_MASK];
        public CPUPresetEnableMaskPayload()
        {
            _cpuCommand = (ushort)CPUPayloadCommand.CPU_WRITE_PRESET_ENABLE_MASK_REQUEST;
        }
        /// <summary>
        /// This functions overrides the base class function. It calculates the message 
        /// size for this current message.
        /// </summary>
        /// <returns>Returns the calculated variable for message size</returns>
        public override UInt32 CalculateMessageSize()
        {
            UInt32 messageSize;
            messageSize = base.CalculateMessageSize();
            messageSize += MESS_PAYLOAD_PRESET_ENABLE_MASK;
            return messageSize;
        }

        /// <summary>
        /// This function copies the data from the given file to the class variables.
        /// </summary>
        /// <param name="reader">The input file stream Buffer to the function</param>
        /// <returns>Returns the status if this operation is successful or not</returns>
        public override bool ReadByteArray(BinaryReader reader)
        {
            int loop;

            // Now read the base class, Always check whether the base class is completely read
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Calling the read byte function of base class CPUPayload fails.");
                return false;
            }

            // Always reads exactly 70 bytes after the base payload.
            for (loop = 0; loop < MESS_PAYLOAD_PRESET_ENABLE_MASK; loop++)
            {
                _cpuDevicePresetEnableMask[loop] = reader.ReadByte();
            }

            return true;
        }

        /// <summary>
        /// This function writes the data from the class variables to the given file stream.
        /// </summary>
        /// <param name="writer">The input Buffer to the function</param>
        /// <returns>Returns the status if this operation is successful or not</returns>
        public override bool WriteByteArray(BinaryWriter writer)
        {
            int loop;

            // Always write the base class first to the buffer, then only this class data
            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Calling the write byte function of base class CPUPayload fails.");
                return false;
            }

            for (loop = 0; loop < MESS_PAYLOAD_PRESET_ENABLE_MASK; loop++)
            {
                writer.Write(_cpuDevicePresetEnableMask[loop]);
            }
            return true;
        }

        /// <summary>
        /// This function is used by the main message to load a preset mask
        /// </summary>
        /// <param name="mask">The mask data to be loaded</param>
        public void LoadMessageBuffer(byte[] mask)
        {
            int loop;

            // Rejects a null mask or any length other than 70, leaving the stored mask unchanged;
            // the caller sees only a log entry.
            if ((mask == null) || (mask.Length != MESS_PAYLOAD_PRESET_ENABLE_MASK))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Input buffer passed to NetworkPresetEnableMaskPayload is incorrect");
                return;
            }

            // Copied element by element, so the caller's array can be reused without affecting the
            // payload.
            for (loop = 0; loop < MESS_PAYLOAD_PRESET_ENABLE_MASK; loop++)
            {
                _cpuDevicePresetEnableMask[loop] = mask[loop];
            }
            return;
        }

        /// <summary>
        /// This function is used by the main message to get the preset enable mask
        /// </summary>
        /// <param name="mask">The buffer to be loaded with the mask data</param>
        public void ReadMessageBuffer(byte[] mask)
        {
            int loop;

            if ((mask == null) || (mask.Length != MESS_PAYLOAD_PRESET_ENABLE_MASK))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Input buffer passed to NetworkPresetEnableMaskPayload is incorrect");
                return;
            }

            for (loop = 0; loop < MESS_PAYLOAD_PRESET_ENABLE_MASK; loop++)
            {
                mask[loop] = _cpuDevicePresetEnableMask[loop];
            }
            return;
        }
    }
}
