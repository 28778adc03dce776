using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Evlerio.Messaging;
using Evlerio.Network;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// UDP: a PC's device-info announcement (EvlerioConfigMessageUDPClient) reaching another PC's
    /// configuration server (EvlerioConfigMessageUDPServer), on 127.0.0.1.
    /// </summary>
    public class NetworkUdpTests : IDisposable
    {
        private static readonly byte[] PcMac = { 0x02, 0x00, 0x00, 0x00, 0x00, 0x01 };
        private static readonly byte[] PanelPcMac = { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 };
        private static readonly TimeSpan Bound = TimeSpan.FromSeconds(10);

        private readonly byte[] _savedMac = (byte[])EvlerioSystemSettings._macAddress.Clone();
        private readonly byte[] _savedLocalIp = (byte[])EvlerioSystemSettings._localIpAddress.Clone();
        private readonly object _savedSystemDevice = EvlerioSystemSettings._systemDevice;
        private readonly string _savedDestAddress = EvlerioConfigMessageUDPClient._udpDestinationAddress;
        private readonly int _savedDestPort = EvlerioConfigMessageUDPClient._udpDestinationPort;
        private readonly IPAddress _savedServerAddress = EvlerioConfigMessageUDPServer._serverAddress;
        private readonly int _savedServerPort = EvlerioConfigMessageUDPServer._serverPort;

        public NetworkUdpTests()
        {
            EvlerioSystemSettings.SetApplicationMac(PcMac);
            // StopServer wakes the receive loop with a datagram to this address.
            EvlerioSystemSettings.SetApplicationLocalIP(new byte[] { 127, 0, 0, 1 });
        }

        public void Dispose()
        {
            EvlerioSystemSettings.SetApplicationMac(_savedMac);
            EvlerioSystemSettings.SetApplicationLocalIP(_savedLocalIp);
            EvlerioSystemSettings.SetSystemDeviceObject(_savedSystemDevice);
            EvlerioConfigMessageUDPClient._udpDestinationAddress = _savedDestAddress;
            EvlerioConfigMessageUDPClient._udpDestinationPort = _savedDestPort;
            EvlerioConfigMessageUDPServer._serverAddress = _savedServerAddress;
            EvlerioConfigMessageUDPServer._serverPort = _savedServerPort;
        }

        private static int FreeUdpPort()
        {
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        /// <summary>
        /// Starts the config server on a free loopback port and sends it the frame until it raises
        /// DeviceInfoUpdate (the bind happens on the server's thread); gives that event's arguments.
        /// </summary>
        private static EvlerioNetworkDeviceInfoEventArgs DeviceInfoUpdateOn(byte[] frame)
        {
            int port = FreeUdpPort();
            EvlerioConfigMessageUDPServer._serverAddress = IPAddress.Loopback;
            EvlerioConfigMessageUDPServer._serverPort = port;
            EvlerioNetworkDeviceInfoEventArgs received = null;
            ManualResetEventSlim arrived = new ManualResetEventSlim(false);
            NetworkDeviceInfoEventHandler handler = (s, e) => { received = e; arrived.Set(); };
            EvlerioConfigMessageUDPServer.DeviceInfoUpdate += handler;
            EvlerioConfigMessageUDPServer server = new EvlerioConfigMessageUDPServer();
            try
            {
                server.StartServer();
                using (UdpClient wire = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    DateTime end = DateTime.UtcNow + Bound;
                    do
                        wire.Send(frame, frame.Length, new IPEndPoint(IPAddress.Loopback, port));
                    while (!arrived.Wait(100) && DateTime.UtcNow < end);
                }
            }
            finally
            {
                server.StopServer();
                EvlerioConfigMessageUDPServer.DeviceInfoUpdate -= handler;
            }

            Assert.True(arrived.IsSet, "no DeviceInfoUpdate within the bound");
            return received;
        }

        /// <summary>
        /// A PC announces itself (BluePanel answering BlueBridge's search) with the program's own
        /// UDP client; the frame, caught on its way, reaches the config server of another PC (another
        /// MAC address), which raises DeviceInfoUpdate with the first PC. Addressed to the sender's
        /// own MAC, the other PC's server dropped it.
        /// </summary>
        [Fact]
        public void PcAnnouncement_ReachesAnotherPcsConfigServer()
        {
            EvlerioDeviceID panelPc = new EvlerioDeviceID();
            panelPc.SetDeviceMac(PanelPcMac);
            panelPc.SetDeviceName("Panel PC");
            EvlerioSystemSettings.SetApplicationMac(PanelPcMac);
            EvlerioSystemSettings.SetSystemDeviceObject(panelPc);
            byte[] frame;
            using (UdpClient wire = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                wire.Client.ReceiveTimeout = (int)Bound.TotalMilliseconds;
                EvlerioConfigMessageUDPClient._udpDestinationAddress = "127.0.0.1";
                EvlerioConfigMessageUDPClient._udpDestinationPort = ((IPEndPoint)wire.Client.LocalEndPoint).Port;
                new EvlerioConfigMessageUDPClient().StartCPUDeviceInfoResponseClient(panelPc);
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                frame = wire.Receive(ref from);
            }

            // From here on this process is the other PC.
            EvlerioSystemSettings.SetApplicationMac(PcMac);
            EvlerioNetworkDeviceInfoEventArgs received = DeviceInfoUpdateOn(frame);
            Assert.Equal(PanelPcMac, received._deviceIDObject.GetDeviceMac());
            Assert.Equal("Panel PC", received._deviceIDObject.GetDeviceName());
        }
    }

    /// <summary>
    /// The PC's own listeners: the DSP value server (EvlerioDSPMessageTCPServer) takes one client
    /// after another, the network service's event workers start again after a stop, and the
    /// config server (EvlerioConfigMessageUDPServer) ends its thread when its port cannot be bound.
    /// </summary>
    public class NetworkServerTests : IDisposable
    {
        private readonly byte[] _savedLocalIp = (byte[])EvlerioSystemSettings._localIpAddress.Clone();
        private readonly IPAddress _savedServerAddress = EvlerioConfigMessageUDPServer._serverAddress;
        private readonly int _savedServerPort = EvlerioConfigMessageUDPServer._serverPort;

        public NetworkServerTests()
        {
            EvlerioSystemSettings.SetApplicationLocalIP(new byte[] { 127, 0, 0, 1 });
        }

        public void Dispose()
        {
            EvlerioSystemSettings.SetApplicationLocalIP(_savedLocalIp);
            EvlerioConfigMessageUDPServer._serverAddress = _savedServerAddress;
            EvlerioConfigMessageUDPServer._serverPort = _savedServerPort;
        }

        private static Thread ServerThread(object server, string field)
        {
            return (Thread)server.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
        }

        /// <summary>Connects once the server's thread has started to listen.</summary>
        private static TcpClient ConnectToDspServer()
        {
            for (int attempt = 0; ; attempt++)
            {
                try { return new TcpClient("127.0.0.1", EvlerioNetwork.TCP_SERVER_PORT); }
                catch (SocketException) when (attempt < 100) { Thread.Sleep(50); }
            }
        }

        private static byte[] DspWriteFrame(int value)
        {
            EvlerioDeviceID pc = new EvlerioDeviceID();
            pc.SetDeviceMac(new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x01 });
            EvlerioDSPParameterID param = new EvlerioDSPParameterID();
            param.SetModuleDefinitionName("GAIN");
            param.SetModulePermID(9);
            param.SetModuleType(3);
            param.SetChannelID(1);
            param.SetParameterID(2);
            EvlerioDSPWriteMessage write = new EvlerioDSPWriteMessage();
            write.LoadMessage(pc, param, value);
            byte[] frame = new byte[write.MessageLength() + 2];
            Assert.True(write.WriteMessage(frame));
            return frame;
        }

        /// <summary>
        /// Each client is read in turn, each frame once, whether two come in one read or one comes
        /// in two parts, and a handler added while the server runs is raised.
        /// </summary>
        [Fact]
        public void DspServer_ReadsEachClientInTurn()
        {
            byte[] first = DspWriteFrame(-12);
            byte[] second = DspWriteFrame(7);
            byte[] both = new byte[first.Length + second.Length];
            first.CopyTo(both, 0);
            second.CopyTo(both, first.Length);

            BlockingCollection<int> values = new BlockingCollection<int>();
            NetworkDSPEventHandler handler = (s, e) => values.Add(e._value);
            EvlerioDSPMessageTCPServer server = new EvlerioDSPMessageTCPServer();
            Thread thread = ServerThread(server, "_TalveToListenerThread");
            thread.IsBackground = true;
            server.StartServer();
            try
            {
                using (TcpClient sender = ConnectToDspServer())
                {
                    // Added once the server listens, as a panel opened later adds its handler.
                    EvlerioDSPMessageTCPServer.DSPValueUpdate += handler;
                    sender.GetStream().Write(both, 0, both.Length);
                    foreach (int expected in new[] { -12, 7 })
                    {
                        Assert.True(values.TryTake(out int value, 5000), "frame " + expected + " was not read");
                        Assert.Equal(expected, value);
                    }
                }
                using (TcpClient sender = ConnectToDspServer())
                {
                    sender.NoDelay = true;
                    sender.GetStream().Write(second, 0, 5);
                    Thread.Sleep(200);
                    sender.GetStream().Write(second, 5, second.Length - 5);
                    Assert.True(values.TryTake(out int value, 5000), "the second client was not read");
                    Assert.Equal(7, value);
                }
                Assert.False(values.TryTake(out int extra, 500), "a frame was read more than once");
            }
            finally
            {
                EvlerioDSPMessageTCPServer.DSPValueUpdate -= handler;
                server.StopServer();
                thread.Join(5000);
            }
        }

        /// <summary>
        /// A stop and a new start of the network service (each program's close and start) dispatch
        /// the queued device-info events again.
        /// </summary>
        [Fact]
        public void NetworkService_DispatchesDeviceInfoAfterARestart()
        {
            FieldInfo worker = typeof(EvlerioNetwork).GetField("_evlerioDeviceInfoEventThread", BindingFlags.NonPublic | BindingFlags.Static);
            EvlerioNetwork.StartNetworkService();
            EvlerioNetwork.StopNetworkService();
            Assert.True(((Thread)worker.GetValue(null)).Join(5000));
            EvlerioNetwork.StartNetworkService();
            try
            {
                ManualResetEventSlim dispatched = new ManualResetEventSlim(false);
                EvlerioNetworkHandlerThreadArguments args = new EvlerioNetworkHandlerThreadArguments();
                args._eventType = NetworkEventType.DEVICE_INFO_EVENT;
                args._networkDeviceInfoHandler = (s, e) => dispatched.Set();
                args._handlerEvent = new EvlerioNetworkDeviceInfoEventArgs(1, new EvlerioDeviceID(), 0);
                EvlerioNetwork.ProcessDeviceInfoEvent(args);
                Assert.True(dispatched.Wait(5000), "the device-info event was not dispatched");
            }
            finally
            {
                EvlerioNetwork.StopNetworkService();
            }
        }

        [Fact]
        public void ConfigServer_EndsItsThreadWhenThePortIsTaken()
        {
            using (UdpClient holder = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                EvlerioConfigMessageUDPServer._serverAddress = IPAddress.Loopback;
                EvlerioConfigMessageUDPServer._serverPort = ((IPEndPoint)holder.Client.LocalEndPoint).Port;
                EvlerioConfigMessageUDPServer server = new EvlerioConfigMessageUDPServer();
                server.StartServer();
                bool ended = ServerThread(server, "_UDPServerThread").Join(5000);
                server.StopServer();
                Assert.True(ended, "the receive loop kept running on an unbound socket");
            }
        }
    }

    /// <summary>
    /// A TCP exchange (EvlerioNetwork, the DSP client) holds its connection from GetConnection to
    /// ReleaseConnection, while the program's one-second poller runs CheckIdleTimeout.
    /// </summary>
    public class NetworkTcpConnectionTests
    {
        /// <summary>
        /// The idle countdown ends a connection the device has gone quiet on, but no second caller
        /// gets it before the holder releases it.
        /// </summary>
        [Fact]
        public void IdleTimeout_ClosesTheSocketButKeepsTheHoldersClaim()
        {
            TcpListener device = new TcpListener(IPAddress.Loopback, 0);
            device.Start();
            try
            {
                EvlerioNetworkTCPConnection connection = new EvlerioNetworkTCPConnection();
                Assert.True(connection.Initialize("127.0.0.1", ((IPEndPoint)device.LocalEndpoint).Port, 1000));
                Assert.True(connection.GetConnection());
                Assert.True(connection.SendMessage(new byte[] { 1 }, 1));

                for (int tick = 0; tick < 60; tick++)
                    connection.CheckIdleTimeout();

                byte[] reply = new byte[16];
                System.Threading.Tasks.Task<int> read = System.Threading.Tasks.Task.Run(() => connection.ReadMessage(reply, reply.Length));
                Assert.True(read.Wait(5000));
                Assert.Equal(-1, read.Result);
                Assert.False(connection.GetConnection());
                connection.ReleaseConnection();
                Assert.True(connection.GetConnection());
                connection.Cleanup();
            }
            finally
            {
                device.Stop();
            }
        }
    }
}
