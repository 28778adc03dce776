/*
 * Converts a fixed block of device identity to and from the stream after the base payload fields,
 * and moves those values between the payload and an EvlerioDeviceID. A read consumes the preset
 * byte, the 32-character name, MAC, IP, gateway, mask and padding in that order, then trims the
 * name. A write produces the same order. LoadMessage fills the fields from a device before a
 * write, and ReadFromMessage pushes parsed values into a device after a read. The constructor tags
 * the payload with the short-device-info read command.
 */
using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Short device identity, always 128 bytes: preset, name, MAC, IP, gateway, subnet mask, then
    /// padding.
    /// </summary>
    public class CPUShortDeviceInfoPayload : CPUPayload
    {
        /// <summary>
        /// Added to the base size: 1 + 32 + 6 + 4 + 4 + 4 + 77 = 128, the sum of every field both
        /// serializers move. That sum counts the 32-character name as 32 bytes, which holds only
        /// while each name character encodes to a single byte.
        /// </summary>
        private const ushort MaxMessageSize = 128;

        private const int X_MAX_DEVICE_NAME_CHAR = 32;
        private const int X_MAX_DEVICE_MAC_ADDRESS_CHAR = 6;
        private const int X_MAX_DEVICE_IP_ADDRESS_CHAR = 4;
        private const int X_MAX_DEVICE_GATEWAY_ADDRESS_CHAR = 4;
        private const int X_MAX_DEVICE_SUBNETMASK_ADDRESS_CHAR = 4;
        /// <summary>
        /// Padding is 128 - 1 - 32 - 6 - 4 - 4 - 4 = 77 bytes. It must be recomputed if any field
        /// width changes.
        /// </summary>
        private const int X_MAX_DUMMY_ADDRESS_CHAR = MaxMessageSize - 1 - 32 - 6 - 4 - 4 - 4;


        /// <summary>
        /// Written as the first body byte and handed to the device only in ReadFromMessage.
        /// LoadMessage never sets it, so a write sends the value last read, or 0 before any read.
        /// </summary>
        protected byte _cpuLastRecalledPreset;
        protected String _cpuModelName;
        protected Byte[] _cpuMacAddress = new Byte[6];
        protected Byte[] _cpuIPAddress = new Byte[4];
        protected Byte[] _cpuGateway = new Byte[4];
        protected Byte[] _cpuSubnetMask = new Byte[4];
        /// <summary>
        /// Starts as 77 zero bytes. After a read it holds the received padding, which a later write
        /// sends back as it is.
        /// </summary>
        protected Byte[] _cpuDummy = new Byte[X_MAX_DUMMY_ADDRESS_CHAR];

        public CPUShortDeviceInfoPayload()
        {
            _cpuCommand = (ushort)CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_REQUEST;
        }

        public override UInt32 CalculateMessageSize()
        {
            return base.CalculateMessageSize() + MaxMessageSize;
        }

        #region SerializeImpl

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            int i;
            Char[] name = new Char[X_MAX_DEVICE_NAME_CHAR];

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUShortDeviceInfoPayload :: Read Error");
                return false;
            }

            // These reads must follow the order in WriteByteArray field for field, or every later
            // field is misplaced.
            _cpuLastRecalledPreset = reader.ReadByte();
            name = reader.ReadChars(X_MAX_DEVICE_NAME_CHAR);

            for (i = 0; i < X_MAX_DEVICE_MAC_ADDRESS_CHAR; i++)
            {
                _cpuMacAddress[i] = reader.ReadByte();
            }
            for (i = 0; i < X_MAX_DEVICE_IP_ADDRESS_CHAR; i++)
            {
                _cpuIPAddress[i] = reader.ReadByte();
            }
            for (i = 0; i < X_MAX_DEVICE_GATEWAY_ADDRESS_CHAR; i++)
            {
                _cpuGateway[i] = reader.ReadByte();
            }
            for (i = 0; i < X_MAX_DEVICE_SUBNETMASK_ADDRESS_CHAR; i++)
            {
                _cpuSubnetMask[i] = reader.ReadByte();
            }
            // The padding is read into _cpuDummy so the reader ends up after the full 128 bytes.
            for (i = 0; i < X_MAX_DUMMY_ADDRESS_CHAR; i++)
            {
                _cpuDummy[i] = reader.ReadByte();
            }

            // Trimming runs after the padding is consumed, so the stream is already past the
            // block. Example: "DSP-8" followed by NUL stops at i = 5, and a name filling all 32
            // slots keeps i = 32.
            for (i = 0; i < X_MAX_DEVICE_NAME_CHAR; i++)
            {
                if (name[i] == 0) break;
                if (name[i] >= 0xFD) break;
            }

            _cpuModelName = new string(name, 0, i);
            return true;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            int i, size;
            Char[] name = new Char[X_MAX_DEVICE_NAME_CHAR];

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUShortDeviceInfoPayload :: Write Error");
                return false;
            }

            writer.Write(_cpuLastRecalledPreset);

            // A null name still writes 32 zero characters so the layout keeps its width.
            if (_cpuModelName != null)
            {
                // A longer name is cut to 32 characters. A shorter one leaves the rest of the
                // array zero, so the unit gets NUL padding.
                size = _cpuModelName.Length > X_MAX_DEVICE_NAME_CHAR ? X_MAX_DEVICE_NAME_CHAR : _cpuModelName.Length;
                _cpuModelName.CopyTo(0, name, 0, size);
            }
            else
            {
                name[0] = '\0';
            }
            writer.Write(name);

            for (i = 0; i < X_MAX_DEVICE_MAC_ADDRESS_CHAR; i++)
            {
                writer.Write(_cpuMacAddress[i]);
            }
            for (i = 0; i < X_MAX_DEVICE_IP_ADDRESS_CHAR; i++)
            {
                writer.Write(_cpuIPAddress[i]);
            }
            for (i = 0; i < X_MAX_DEVICE_GATEWAY_ADDRESS_CHAR; i++)
            {
                writer.Write(_cpuGateway[i]);
            }
            for (i = 0; i < X_MAX_DEVICE_SUBNETMASK_ADDRESS_CHAR; i++)
            {
                writer.Write(_cpuSubnetMask[i]);
            }
            for (i = 0; i < X_MAX_DUMMY_ADDRESS_CHAR; i++)
            {
                writer.Write(_cpuDummy[i]);
            }

            return true;
        }

        #endregion SerializeImpl

        /// <summary>
        /// Stores references to the device's arrays without copying them. The write loops need the
        /// MAC array to hold 6 bytes and the IP, gateway and mask arrays to hold 4 each.
        /// </summary>
        public override void LoadMessage(Evlerio.ObjectID.EvlerioDeviceID deviceID, Evlerio.ObjectID.EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);

            // With a null deviceID only the base is loaded, and earlier field values remain for
            // the next write.
            if (deviceID != null)
            {
                _cpuModelName = deviceID.GetDeviceModelName();
                _cpuMacAddress = deviceID.GetDeviceMac();
                _cpuIPAddress = deviceID.GetDeviceIp();
                _cpuSubnetMask = deviceID.GetDeviceSubnetMask();
                _cpuGateway = deviceID.GetDeviceGateway();
            }
        }

        public override int ReadFromMessage(Evlerio.ObjectID.EvlerioDeviceID deviceID, Evlerio.ObjectID.EvlerioDSPParameterID paramID)
        {
            int ret = base.ReadFromMessage(deviceID, paramID);

            // A null deviceID updates nothing here, and the method still returns 0.
            if (deviceID != null)
            {
                // Passes the payload's own arrays out, so deviceID shares them with this payload.
                deviceID.SetDeviceLastRecalledPreset(_cpuLastRecalledPreset);
                deviceID.SetDeviceModelName(_cpuModelName);
                deviceID.SetDeviceMac(_cpuMacAddress);
                deviceID.SetDeviceIp(_cpuIPAddress);
                deviceID.SetDeviceGateway(_cpuGateway);
                deviceID.SetDeviceSubnetMask(_cpuSubnetMask);
            }

            // Always returns 0, whatever the base call returned.
            return 0;
        }
    }
}
