using System;
using System.IO;
using TalveTo.Runtime;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Evlerio CPU Ethernet Information payload: responsible for the CPU property dialog box's static and dynamic IP settings.
    /// This class provides methods that should be overriden to handle CPU Ethernet payloads in a derived class.
    /// 
    /// CPU Ethernet Info Payload Command: 12
    /// CPU Ethernet Info payload class
    /// </summary>
    public class CPUEthernetInfoPayload : CPUPayload
    {
        /// <summary>
        /// Three groups, each an address, gateway and mask of 4 bytes plus a DHCP flag byte: 3 × 13
        /// = 39.
        /// </summary>
        const ushort X_CPU_ETHERNET_INFO_SIZE = 39;
        protected byte[] _cpuIPAddress = new byte[4];
        protected byte[] _cpuGateway = new byte[4];
        protected byte[] _cpuSubnetMask = new byte[4];
        protected byte _cpuDHCP;
        protected byte[] _dante1IPAddress = new byte[4];
        protected byte[] _dante1Gateway = new byte[4];
        protected byte[] _dante1SubnetMask = new byte[4];
        protected byte _dante1DHCP;
        protected byte[] _dante2IPAddress = new byte[4];
        protected byte[] _dante2Gateway = new byte[4];
        protected byte[] _dante2SubnetMask = new byte[4];
        protected byte _dante2DHCP;

        public CPUEthernetInfoPayload()
        {
            _cpuCommand = 12;
        }

        /// <summary>
        /// Determine the total message size
        /// </summary>
        /// <returns>the size of the message</returns>
        public override uint CalculateMessageSize()
        {
            return base.CalculateMessageSize() + X_CPU_ETHERNET_INFO_SIZE;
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
                EvlerioLogger.Log(2, StringTable.Get(1727));
                return false;
            }

            // IP Address
            for (int i = 0; i < 4; i++)
                _cpuIPAddress[i] = reader.ReadByte();

            // Gateway
            for (int i = 0; i < 4; i++)
                _cpuGateway[i] = reader.ReadByte();

            // Subnet Mask
            for (int i = 0; i < 4; i++)
                _cpuSubnetMask[i] = reader.ReadByte();

            // Each group's DHCP flag follows its three addresses. This order must match
            // WriteByteArray.
            _cpuDHCP = reader.ReadByte();

            // IP Address
            for (int i = 0; i < 4; i++)
                _dante1IPAddress[i] = reader.ReadByte();

            // Gateway
            for (int i = 0; i < 4; i++)
                _dante1Gateway[i] = reader.ReadByte();

            // Subnet Mask
            for (int i = 0; i < 4; i++)
                _dante1SubnetMask[i] = reader.ReadByte();

            _dante1DHCP = reader.ReadByte();

            // IP Address
            for (int i = 0; i < 4; i++)
                _dante2IPAddress[i] = reader.ReadByte();

            // Gateway
            for (int i = 0; i < 4; i++)
                _dante2Gateway[i] = reader.ReadByte();

            // Subnet Mask
            for (int i = 0; i < 4; i++)
                _dante2SubnetMask[i] = reader.ReadByte();

            _dante2DHCP = reader.ReadByte();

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
                EvlerioLogger.Log(2, StringTable.Get(1871));
                return false;
            }

            // Mirrors ReadByteArray exactly: address, gateway, mask and flag for the CPU, then
            // Dante1, then Dante2.
            for (int i = 0; i < 4; i++)
                writer.Write(_cpuIPAddress[i]);

            for (int i = 0; i < 4; i++)
                writer.Write(_cpuGateway[i]);

            for (int i = 0; i < 4; i++)
                writer.Write(_cpuSubnetMask[i]);

            writer.Write(_cpuDHCP);

            for (int i = 0; i < 4; i++)
                writer.Write(_dante1IPAddress[i]);

            for (int i = 0; i < 4; i++)
                writer.Write(_dante1Gateway[i]);

            for (int i = 0; i < 4; i++)
                writer.Write(_dante1SubnetMask[i]);

            writer.Write(_dante1DHCP);

            for (int i = 0; i < 4; i++)
                writer.Write(_dante2IPAddress[i]);

            for (int i = 0; i < 4; i++)
                writer.Write(_dante2Gateway[i]);

            for (int i = 0; i < 4; i++)
                writer.Write(_dante2SubnetMask[i]);

            writer.Write(_dante2DHCP);

            return true;
        }

        /// <summary>
        /// Prepare message to store Ethernet configuration
        /// </summary>
        public void LoadMessageBuffer(EvlerioDeviceID deviceID)
        {
            // A null device leaves the current arrays unchanged.
            if (deviceID != null)
            {
                // Each address is later written as exactly four bytes, so the device arrays need
                // at least four entries.
                _cpuIPAddress = deviceID.GetDeviceIp();
                _cpuSubnetMask = deviceID.GetDeviceSubnetMask();
                _cpuGateway = deviceID.GetDeviceGateway();
                // Convert.ToByte maps true to 1 and false to 0.
                _cpuDHCP = Convert.ToByte(deviceID.GetDeviceDHCP());
                _dante1IPAddress = deviceID.GetDanteIp_1();
                _dante1SubnetMask = deviceID.GetDanteSubnetMask_1();
                _dante1Gateway = deviceID.GetDanteGateway_1();
                _dante1DHCP = Convert.ToByte(deviceID.GetDanteDHCP_1());
                _dante2IPAddress = deviceID.GetDanteIp_2();
                _dante2SubnetMask = deviceID.GetDanteSubnetMask_2();
                _dante2Gateway = deviceID.GetDanteGateway_2();
                _dante2DHCP = Convert.ToByte(deviceID.GetDanteDHCP_2());
            }
        }

        /// <summary>
        /// Copies the decoded settings into the device. A null device is ignored, and 0 is always
        /// returned.
        /// </summary>
        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            base.ReadFromMessage(deviceID, paramID);

            if (deviceID != null)
            {
                deviceID.SetDeviceIp(_cpuIPAddress);
                deviceID.SetDeviceGateway(_cpuGateway);
                deviceID.SetDeviceSubnetMask(_cpuSubnetMask);
                // Any nonzero flag byte counts as DHCP on.
                deviceID.SetDeviceDHCP(_cpuDHCP == 0 ? false : true);

                deviceID.SetDanteIp_1(_dante1IPAddress);
                deviceID.SetDanteGateway_1(_dante1Gateway);
                deviceID.SetDanteSubnetMask_1(_dante1SubnetMask);
                deviceID.SetDanteDHCP_1(_dante1DHCP == 0 ? false : true);

                deviceID.SetDanteIp_2(_dante2IPAddress);
                deviceID.SetDanteGateway_2(_dante2Gateway);
                deviceID.SetDanteSubnetMask_2(_dante2SubnetMask);
                deviceID.SetDanteDHCP_2(_dante2DHCP == 0 ? false : true);
            }
            return 0;
        }
    }
}
