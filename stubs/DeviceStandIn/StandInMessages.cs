// Stand-in for an audio DSP device (not the product): message classes of the device side.
// The program's message classes are written for the PC side, so a few fields that only a device
// writes (last preset in the device info, the centre info reply) or only a device reads (DNS and
// time-zone set-up) have no public member. These subclasses of the project's own classes reach
// those protected fields; the wire format stays the project's.
using System;
using Evlerio.Messaging;

namespace Evlerio.Stubs
{
    /// <summary>
    /// Device-info reply that also carries the last recalled preset and the uninitialized flag.
    /// </summary>
    public class StandInDeviceInfoMessage : EvlerioCPUDeviceInfoMessage
    {
        private class Payload : CPUDeviceInfoPayload
        {
            public void SetLastPreset(byte preset, bool unInitialized)
            {
                _cpuLastRecalledPreset = preset;
                _cpuDeviceUnInitialized = (byte)(unInitialized ? 1 : 0);
            }
        }

        public StandInDeviceInfoMessage()
        {
            _messPayload = new Payload();
        }

        public void LoadLastPreset(byte preset, bool unInitialized)
        {
            ((Payload)_messPayload).SetLastPreset(preset, unInitialized);
        }
    }

    /// <summary>
    /// DNS set-up request as the device reads it.
    /// </summary>
    public class StandInDNSSetupMessage : EvlerioCPUDeviceDNSSetupMessage
    {
        private class Payload : CPUDeviceDNSSetupPayload
        {
            public byte[] GetIp() { return (byte[])_dnsIPAddress.Clone(); }
        }

        public StandInDNSSetupMessage()
        {
            _messPayload = new Payload();
        }

        public byte[] ReadDNSAddress()
        {
            return ((Payload)_messPayload).GetIp();
        }
    }

    /// <summary>
    /// Time-zone set-up request as the device reads it.
    /// </summary>
    public class StandInTimeZoneSetupMessage : EvlerioCPUDeviceTimeZoneSetupMessage
    {
        private class Payload : CPUDeviceTimeZoneSetupPayload
        {
            public string GetTimeZone() { return _timeZone; }
            public bool GetNtpEnable() { return _ntpEnable != 0; }
        }

        public StandInTimeZoneSetupMessage()
        {
            _messPayload = new Payload();
        }

        public string ReadTimeZone(ref bool ntpEnable)
        {
            ntpEnable = ((Payload)_messPayload).GetNtpEnable();
            return ((Payload)_messPayload).GetTimeZone();
        }
    }

    /// <summary>
    /// Centre info reply (DNS server, time zone, NTP; no e-mail set-up is held) as the device writes it.
    /// </summary>
    public class StandInCentroInfoMessage : EvlerioCPUDeviceCentroInfoMessage
    {
        private class Payload : CPUDeviceCentroInfoPayload
        {
            public void Load(byte[] dnsIP, string timezone, bool ntpEnable)
            {
                Array.Copy(dnsIP, _dnsIPAddress, 4);
                _timeZone = timezone ?? "";
                _ntpEnable = (byte)(ntpEnable ? 1 : 0);
                _emailReceiver = _emailSender = _emailServer = _emailPort = _emailLoginName = _emailPassword = "";
            }
        }

        public StandInCentroInfoMessage()
        {
            _messPayload = new Payload();
        }

        public void LoadMessageBuffer(byte[] dnsIP, string timezone, bool ntpEnable)
        {
            ((Payload)_messPayload).Load(dnsIP, timezone, ntpEnable);
        }
    }
}
