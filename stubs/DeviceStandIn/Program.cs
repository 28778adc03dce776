// Stand-in for an audio DSP device (not the product): runs one DeviceStandIn on loopback addresses
// until Enter, end of input or Ctrl+C.
//   dotnet run --project stubs/DeviceStandIn -- <device ip> <tcp port> <udp port> <pc ip> <pc udp port> [name]
// The program side reaches it through its settings: EvlerioConfigMessageUDPClient._udpDestinationAddress
// and _udpDestinationPort (device ip and udp port), EvlerioConfigMessageUDPServer._serverAddress and
// _serverPort (pc ip and udp port), EvlerioNetwork._deviceTCPPort (tcp port).
using System;
using System.Net;
using System.Threading;

namespace Evlerio.Stubs
{
    public static class Program
    {
        /// <summary>Locally administered MAC address, so it can be no real device's.</summary>
        private static readonly byte[] STAND_IN_MAC = { 0x02, 0x53, 0x54, 0x41, 0x4E, 0x44 };

        public static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.Error.WriteLine("usage: DeviceStandIn <device ip> <tcp port> <udp port> <pc ip> <pc udp port> [name]");
                return 2;
            }

            IPAddress ip = IPAddress.Parse(args[0]);
            IPEndPoint pc = new IPEndPoint(IPAddress.Parse(args[3]), int.Parse(args[4]));

            DeviceStandIn device = new DeviceStandIn(STAND_IN_MAC, args.Length > 5 ? args[5] : "StandIn", "NEUTRINO_A0808");
            device.Start(ip, int.Parse(args[1]), int.Parse(args[2]), pc);
            Console.WriteLine("DeviceStandIn {0} at {1} tcp {2} udp {3}, reporting to {4}",
                device.Name, ip, device.TcpPort, device.UdpPort, pc);

            ManualResetEvent done = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            Thread input = new Thread(() => { Console.In.ReadLine(); done.Set(); }) { IsBackground = true };
            input.Start();
            done.WaitOne();

            device.Stop();
            return 0;
        }
    }
}
