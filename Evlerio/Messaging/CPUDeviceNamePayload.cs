using System.IO;
using TalveTo.Runtime;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Evlerio CPU device name property payload
    /// 
    /// CPU Device Name Payload Command: 11
    /// A word that sets CPU device name
    /// </summary>
    public class CPUDeviceNamePayload : CPUPayload
    {
        /// <summary>
        /// 32 characters on the wire, padded with NULs.
        /// </summary>
        const ushort X_CPU_DEVICE_NAME_SIZE = 32;
        protected string _cpuDeviceName;

        public CPUDeviceNamePayload()
        {
            _cpuCommand = 11;
        }

        /// <summary>
        /// Determine the total message size
        /// </summary>
        /// <returns>the size of the message</returns>
        public override uint CalculateMessageSize()
        {
            return base.CalculateMessageSize() + X_CPU_DEVICE_NAME_SIZE;
        }

        /// <summary>
        /// Read and interpret the binary data from the io stream
        /// </summary>
        /// <param name="reader">the BinaryReader pointing to an unprocessed io stream</param>
        /// <returns>true if data read successfully, false otherwise</returns>
        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            int i;
            char[] deviceName = new char[32];

            if (!base.ReadByteArray(reader))
            {
                // Error: could not read byte array
                EvlerioLogger.Log(2, StringTable.Get(2017));
                return false;
            }

            // The name ends at the first NUL or a character of 253 or above. A full 32-character
            // name has no terminator.
            deviceName = reader.ReadChars(32);
            for (i = 0; i < 32; i++)
            {
                if (deviceName[i] == 0 || deviceName[i] >= 253)
                    break;
            }

            _cpuDeviceName = new string(deviceName, 0, i);
            return true;
        }

        /// <summary>
        /// Write the payload to the IO writer
        /// </summary>
        /// <param name="writer">the BinaryWriter pointing to an io stream</param>
        /// <returns>true if data write successfully, false otherwise</returns>
        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            int i, max;
            char[] deviceName = new char[32];

            if (!base.WriteByteArray(writer))
            {
                // Error: could not write byte array
                EvlerioLogger.Log(2, StringTable.Get(2157));
                return false;
            }

            // Longer names are truncated to 32 characters; unused slots stay NUL.
            max = _cpuDeviceName.Length > 32 ? 32 : _cpuDeviceName.Length;

            for (i = 0; i < max; i++)
                deviceName[i] = _cpuDeviceName[i];

            writer.Write(deviceName);

            return true;
        }

        /// <summary>
        /// Prepare message to be sent to CPU
        /// </summary>
        /// <param name="name">the device name</param>
        public void LoadMessageBuffer(string name)
        {
            // Null or empty input becomes an empty string at log level 1, so writing never sees
            // null.
            if (name == null || name == "")
            {
                EvlerioLogger.Log(1, StringTable.Get(2299));
                _cpuDeviceName = "";
            }
            else
                _cpuDeviceName = name;
        }

        /// <summary>
        /// Call this method to retrieve device name
        /// </summary>
        /// <param name="name">hold device name retrieved from the message buffer</param>
        public void ReadMessageBuffer(ref string name)
        {
            name = _cpuDeviceName;
        }
    }
}
