// Stand-in for an audio DSP device (not the product): message classes of the device side.
// The program's message classes are written for the PC side, so a few fields that only a device
// writes (last preset in the device info, the centre info reply) or only a device reads (DNS,
// time-zone and e-mail set-up) have no public member. These subclasses of the project's own classes reach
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
    /// E-mail set-up request as the device reads it: receiver, sender, server, port, login name, password.
    /// </summary>
    public class StandInEmailSetupMessage : EvlerioCPUDeviceEmailSetupMessage
    {
        private class Payload : CPUDeviceEmailSetupPayload
        {
            public string[] Get() { return new[] { _emailReceiver, _emailSender, _emailServer, _emailPort, _emailLoginName, _emailPassword }; }
        }

        public StandInEmailSetupMessage()
        {
            _messPayload = new Payload();
        }

        public string[] ReadEmailSetup()
        {
            return ((Payload)_messPayload).Get();
        }
    }

    /// <summary>
    /// Centre info reply (DNS server, time zone, NTP, the six e-mail set-up fields) as the device writes it.
    /// </summary>
    public class StandInCentroInfoMessage : EvlerioCPUDeviceCentroInfoMessage
    {
        private class Payload : CPUDeviceCentroInfoPayload
        {
            public void Load(byte[] dnsIP, string timezone, bool ntpEnable, string[] email)
            {
                Array.Copy(dnsIP, _dnsIPAddress, 4);
                _timeZone = timezone ?? "";
                _ntpEnable = (byte)(ntpEnable ? 1 : 0);
                _emailReceiver = email[0];
                _emailSender = email[1];
                _emailServer = email[2];
                _emailPort = email[3];
                _emailLoginName = email[4];
                _emailPassword = email[5];
            }
        }

        public StandInCentroInfoMessage()
        {
            _messPayload = new Payload();
        }

        public void LoadMessageBuffer(byte[] dnsIP, string timezone, bool ntpEnable, string[] email)
        {
            ((Payload)_messPayload).Load(dnsIP, timezone, ntpEnable, email);
        }
    }
}
