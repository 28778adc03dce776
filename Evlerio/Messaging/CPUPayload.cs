using System.IO;
using TalveTo.Runtime;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Evlerio CPU payload: defines a class for CPU payloads.
    /// This class provides methods that should be overriden to handle CPU payloads in its derived classes.
    /// </summary>
    public class CPUPayload : EvlerioPayload
    {
        /// <summary>
        /// Three 16-bit fields go on the wire in this order: command, preset number, payload
        /// number.
        /// </summary>
        const ushort X_CPU_PAYLOAD_SIZE = 6;
        protected const ushort PAYLOAD_STATIC_SIZE = X_CPU_PAYLOAD_SIZE;   // command, preset number, payload number
        protected const int MAX_CPU_FILE_NAME_CHARS = 120;                  // file name field width on the wire
        protected const int MAX_CPU_PRESET_NAME_CHARS = 32;                 // preset name field width on the wire
        protected ushort _cpuCommand;
        protected ushort _cpuPresetNumber;
        protected ushort _cpuPayloadNumber;

        public CPUPayload()
        {
        }

        /// <summary>
        /// Determine the total message size
        /// </summary>
        /// <returns>the size of the message</returns>
        public override uint CalculateMessageSize()
        {
            // Base CPU Payload is 6 bytes.
            // Override this method in a derived class to add the size of the sub data payload further.
            return base.CalculateMessageSize() + X_CPU_PAYLOAD_SIZE;
        }

        /// <summary>
        /// Read and interpret the binary data from the io stream
        /// </summary>
        /// <param name="reader">the BinaryReader pointing to an unprocessed io stream</param>
        /// <returns>true if data read successfully, false otherwise</returns>
        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            // Read the base part of the message payload
            if (!base.ReadByteArray(reader))
            {
                // Error: could not read byte array
                EvlerioLogger.Log(2, StringTable.Get(1));
                return false;
            }

            // The read order must match WriteByteArray exactly. Each field passes through
            // EvlerioUtility.SwapUInt16 on both sides.
            _cpuCommand = EvlerioUtility.SwapUInt16(reader.ReadUInt16());
            _cpuPresetNumber = EvlerioUtility.SwapUInt16(reader.ReadUInt16());
            _cpuPayloadNumber = EvlerioUtility.SwapUInt16(reader.ReadUInt16());

            return true;
        }

        /// <summary>
        /// Write the payload to the IO writer
        /// </summary>
        /// <param name="writer">the BinaryWriter pointing to an io stream</param>
        /// <returns>true if data write successfully, false otherwise</returns>
        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            // Write the base part of the message payload
            if (!base.WriteByteArray(writer))
            {
                // Error: could not write byte array
                EvlerioLogger.Log(2, StringTable.Get(120));
                return false;
            }

            // Same order and swapping as ReadByteArray; changing only one side breaks the round
            // trip.
            writer.Write(EvlerioUtility.SwapUInt16(_cpuCommand));
            writer.Write(EvlerioUtility.SwapUInt16(_cpuPresetNumber));
            writer.Write(EvlerioUtility.SwapUInt16(_cpuPayloadNumber));

            return true;
        }

        /// <summary>
        /// Load Payload Command in message
        /// Payload Command is defined in CPUPayloadCommand enum
        /// </summary>
        /// <param name="command">CPUPayloadCommand enum</param>
        public void LoadMessageCommand(CPUPayloadCommand command)
        {
            // Derived constructors preset the command, so calling this replaces the value they
            // chose.
            _cpuCommand = (ushort)command;
        }

        /// <summary>
        /// Load Payload Sequence Number in message
        /// </summary>
        /// <param name="num">must be 0 for non-sequential messages, 1st sequential message expect 0.
        /// 2nd sequential message expect 1 ... subsequent messages expect 2... etc.</param>
        public void LoadMessageSequence(ushort num)
        {
            // For segmented uploads the payload number also selects the 512-byte segment. For
            // example, 2 addresses bytes 1024 to 1535.
            _cpuPayloadNumber = num;
        }

        /// <summary>
        /// Load Payload Preset Number in message
        /// Preset Number must be specified when sending/receiving preset from/to CPU
        /// </summary>
        /// <param name="presetNum">the preset number</param>
        public void LoadMessagePresetNumber(ushort presetNum)
        {
            _cpuPresetNumber = presetNum;
        }

        /// <summary>
        /// Receive Payload Preset Number from message
        /// Preset Number is received when getting preset from CPU
        /// </summary>
        public ushort ReadPresetNumberFromMessage()
        {
            return _cpuPresetNumber;
        }

        /// <summary>
        /// Receive Payload Sequence Number from message
        /// </summary>
        /// <returns>the sequence number</returns>
        public ushort ReadPayloadNumberFromMessage()
        {
            return _cpuPayloadNumber;
        }

        /// <summary>
        /// Receive Payload Command from message
        /// Payload Command is defined in CPUPayloadCommand enum
        /// </summary>
        /// <returns>the message command</returns>
        public CPUPayloadCommand ReadCommandFromMessage()
        {
            // The cast does not check that the value is a defined enum member.
            return (CPUPayloadCommand)_cpuCommand;
        }

    }
}
