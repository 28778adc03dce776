using System.IO;

using TalveTo.Runtime;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Evlerio CPU Schematic Load payload: load schematic to CPU
    /// This class provides methods that should be overriden to handle CPU Schematic Load payloads in a derived class.
    /// 
    /// CPU Schematic Load Payload Command: 30
    /// CPU Schematic Load payload class
    /// </summary>
    public class CPUSchematicLoadPayload : CPUPayload
    {
        const ushort X_CPU_PRESET_AL_SIZE = 0;
        public const int X_SCHEMATIC_SEGMENT_SIZE = 512;
        /// <summary>
        /// Total schematic length. A segment is read or written only while this exceeds the
        /// segment's start offset.
        /// </summary>
        protected uint _cpuSchematicSize;
        protected byte[] _cpuSchematicData;

        public CPUSchematicLoadPayload()
        {
            _cpuCommand = 30;
        }

        /// <summary>
        /// Determine the total message size
        /// </summary>
        /// <returns>the size of the message</returns>
        public override uint CalculateMessageSize()
        {
            uint tot_size = base.CalculateMessageSize();

            // One full 512-byte segment is counted once a size is set. With size 0 only the 6-byte
            // header is counted.
            if (_cpuSchematicSize > 0)
                tot_size += X_SCHEMATIC_SEGMENT_SIZE;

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
                EvlerioLogger.Log(2, StringTable.Get(241));
                return false;
            }

            // Example: size 1300 with payload number 2 gives start 1024, which is below 1300, so
            // the segment is processed.
            if (_cpuSchematicSize > _cpuPayloadNumber * X_SCHEMATIC_SEGMENT_SIZE)
            {
                int start, end;

                start = _cpuPayloadNumber * X_SCHEMATIC_SEGMENT_SIZE;
                end = start + X_SCHEMATIC_SEGMENT_SIZE;

                // The read end is clipped to both the size and the array length. For size 1300 the
                // last segment reads only 276 bytes.
                if (end >= _cpuSchematicSize)
                    end = (int)_cpuSchematicSize;

                // _cpuSchematicData must already be supplied through LoadMessageBuffer before
                // reading.
                if (end > _cpuSchematicData.Length)
                    end = _cpuSchematicData.Length;

                for (int i = start; i < end; i++)
                {
                    _cpuSchematicData[i] = reader.ReadByte();
                }
            }
            else
            {
                // A segment past the end is logged, but the method still reports success.
                EvlerioLogger.Log(2, StringTable.Get(387));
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
            // Write the base part of the message payload
            if (!base.WriteByteArray(writer))
            {
                // Error: could not write byte array
                EvlerioLogger.Log(2, StringTable.Get(551));
                return false;
            }

            if (_cpuSchematicSize > _cpuPayloadNumber * X_SCHEMATIC_SEGMENT_SIZE)
            {
                int start, end;

                start = _cpuPayloadNumber * X_SCHEMATIC_SEGMENT_SIZE;
                end = start + X_SCHEMATIC_SEGMENT_SIZE;

                int schematicMaxOffset = _cpuSchematicData.Length;
                // Always emits a full 512 bytes, padding with zeros past the end of the data
                // array.
                for (int i = start; i < end; i++)
                {
                    if (i >= schematicMaxOffset)
                        writer.Write((byte)0);
                    else
                        writer.Write(_cpuSchematicData[i]);
                }
            }
            else
            {
                EvlerioLogger.Log(2, StringTable.Get(699));
            }

            return true;
        }

        /// <summary>
        /// Prepare message to load schematic called after successful Data Retrieve: Preset Data command
        /// </summary>
        /// <param name="schematicSize">size of schematic</param>
        /// <param name="schematicData">byte array of schematic data</param>
        public void LoadMessageBuffer(uint schematicSize, byte[] schematicData)
        {
            // Null or empty input is logged and leaves the previous size and data unchanged.
            if (schematicSize <= 0 || schematicData == null || schematicData.Length <= 0)
            {
                EvlerioLogger.Log(2, StringTable.Get(867));
                EvlerioLogger.Log(2, string.Format(StringTable.Get(994), schematicSize));
                if (schematicData == null)
                    EvlerioLogger.Log(2, StringTable.Get(1099));
                return;
            }

            _cpuSchematicSize = schematicSize;
            _cpuSchematicData = schematicData;
        }

        /// <summary>
        /// Sets only the size and leaves the data array as it is; zero is logged and ignored.
        /// </summary>
        public void LoadMessageSize(uint schematicSize)
        {
            if (schematicSize <= 0)
            {
                EvlerioLogger.Log(2, StringTable.Get(1216));
                return;
            }

            _cpuSchematicSize = schematicSize;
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

        public uint GetBufferSchematicSize()
        {
            return _cpuSchematicSize;
        }
    }
}
