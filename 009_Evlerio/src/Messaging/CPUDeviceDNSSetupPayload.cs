using System;
using System.IO;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Payload that carries only the 4-byte DNS server address.
    /// </summary>
    public class CPUDeviceDNSSetupPayload : CPUPayload
    {
        private const ushort DNSInfoSize = 0x0004 * sizeof(byte);

        protected Byte[] _dnsIPAddress = new Byte[4];

        public CPUDeviceDNSSetupPayload()
        {
            _cpuCommand = (ushort)MessgeToCPUCommand.CPU_DEVICE_DNS_SETTING;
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
                EvlerioLogger.Log(EvlerioLogLevel.LOG_ERROR, "CPUDeviceDNSSetupPayload :: Read Error !!");
                return false;
            }

            for (int i = 0; i < 4; i++)
            {
                _dnsIPAddress[i] = EvlerioSerializer.ReadByte(reader);
            }

            return true;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogLevel.LOG_ERROR, "CPUMessage :: WriteByteArray :: BaseWrite failed !!");
                return false;
            }

            for (int i = 0; i < 4; i++)
            {
                EvlerioSerializer.WriteByte(writer, _dnsIPAddress[i]);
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
