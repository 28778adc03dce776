/*
 * Serializes a DNS server write request. The constructor tags it with the DNS write command. On
 * both read and write the base payload goes first and exactly four address bytes follow in index
 * order, and a failed base step returns false before any address byte moves. CalculateMessageSize
 * adds 4 to the base size, which must equal the bytes the loops move. LoadMessageBuffer copies
 * caller bytes in before a write.
 */
using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Payload that carries only the 4-byte DNS server address.
    /// </summary>
    public class CPUDeviceDNSSetupPayload : CPUPayload
    {
        /// <summary>
        /// 0x0004 * sizeof(byte) is 4 * 1 = 4, one per address byte.
        /// </summary>
        private const ushort DNSInfoSize = 0x0004 * sizeof(byte);

        protected Byte[] _dnsIPAddress = new Byte[4];

        public CPUDeviceDNSSetupPayload()
        {
            _cpuCommand = (ushort)CPUPayloadCommand.CPU_WRITE_DNS_SERVER_REQUEST;
        }

        public override UInt32 CalculateMessageSize()
        {
            return base.CalculateMessageSize() + DNSInfoSize;
        }

        #region SerializeImpl

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUDeviceDNSSetupPayload :: Read Error !!");
                return false;
            }

            // Index 0 is the first byte after the base fields.
            for (int i = 0; i < 4; i++)
            {
                _dnsIPAddress[i] = reader.ReadByte();
            }

            return true;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: WriteByteArray :: BaseWrite failed !!");
                return false;
            }

            for (int i = 0; i < 4; i++)
            {
                writer.Write(_dnsIPAddress[i]);
            }

            return true;
        }

        #endregion SerializeImpl

        public void LoadMessageBuffer(Byte[] dnsIP)
        {
            // A null array sets the address to zero. A non-null array must hold at least 4 bytes.
            for (int i = 0; i < 4; i++)
                _dnsIPAddress[i] = dnsIP == null ? (Byte)0 : dnsIP[i];
        }
    }
}
