using System.IO;

using TalveTo.Runtime;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Evlerio CPU 3rd Party Config Load payload: load 3rd party config file to CPU
    /// This class provides methods that should be overriden to handle CPU 3rd Party Config Load payloads in a derived class.
    /// 
    /// CPU 3rd Party Config Load Payload Command: 32852
    /// CPU 3rd Party Config Load payload class
    /// </summary>
    public class CPU3rdPartyConfigLoadPayload : CPUPayload
    {
        const ushort X_CPU_3RD_PARTY_AL_SIZE = 0;
        public const int X_3RD_PARTY_CONFIG_SEGMENT_SIZE = 512;
        protected uint _cpuConfigSize;
        protected byte[] _cpuConfigData;

        public CPU3rdPartyConfigLoadPayload()
        {
            _cpuCommand = 32852;
        }

        /// <summary>
        /// Determine the total message size
        /// </summary>
        /// <returns>the size of the message</returns>
        public override uint CalculateMessageSize()
        {
            uint tot_size = base.CalculateMessageSize();

            // The size depends on whether data is present, not on its length: any loaded buffer
            // adds one full segment.
            if (_cpuConfigData != null) // must have _cpuConfigData != null
                tot_size += X_3RD_PARTY_CONFIG_SEGMENT_SIZE; // 512 bytes to represent a config buffer

            return tot_size;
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
                EvlerioLogger.Log(2, StringTable.Get(2453));
                return false;
            }

            // The data array must be supplied through LoadMessageBuffer first, since reading fills
            // it in place.
            if (_cpuConfigData == null)
            {
                EvlerioLogger.Log(2, StringTable.Get(2609));
                return false;
            }

            int head, tail;

            head = _cpuPayloadNumber * X_3RD_PARTY_CONFIG_SEGMENT_SIZE;
            tail = head + X_3RD_PARTY_CONFIG_SEGMENT_SIZE;

            int configMaxOffset = _cpuConfigData.Length;
            // Always consumes 512 bytes to keep the stream aligned, discarding bytes past the
            // array's end. For example, length 700 with payload number 1 keeps 188 bytes.
            for (int i = head; i < tail; i++)
            {
                byte value = reader.ReadByte();
                if (i < configMaxOffset)
                    _cpuConfigData[i] = value;
            }

            return true;
        }

        /// <summary>
        /// Write the payload to the IO writer
        /// </summary>
        /// <param name="writer">the BinaryWriter pointing to an io stream</param>
        /// <returns>true if data write successfully, false otherwise</returns>
        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            // Checked before the header, so a missing buffer writes nothing at all.
            if (_cpuConfigData == null)
            {
                EvlerioLogger.Log(2, StringTable.Get(2609));
                return false;
            }

            // Write the base part of the message payload
            if (!base.WriteByteArray(writer))
            {
                // Error: could not write byte array
                EvlerioLogger.Log(2, StringTable.Get(2751));
                return false;
            }

            int head, tail;

            head = _cpuPayloadNumber * X_3RD_PARTY_CONFIG_SEGMENT_SIZE;
            tail = head + X_3RD_PARTY_CONFIG_SEGMENT_SIZE;
            int configMaxOffset = _cpuConfigData.Length;
            for (int i = head; i < tail; i++)
                writer.Write(i < configMaxOffset ? _cpuConfigData[i] : (byte)0);

            return true;
        }

        /// <summary>
        /// Prepare message to load 3rd party config data
        /// </summary>
        /// <param name="data">byte array of config data</param>
        public void LoadMessageBuffer(byte[] data)
        {
            // Null or empty input is logged and leaves the previous data unchanged.
            if (data == null || data.Length <= 0)
            {
                EvlerioLogger.Log(2, StringTable.Get(2909));
                return;
            }

            _cpuConfigData = data;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);
        }

        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            base.ReadFromMessage(deviceID, paramID);

            return 0;
        }
    }
}
