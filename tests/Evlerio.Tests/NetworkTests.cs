using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Evlerio.Messaging;
using Evlerio.Network;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// What a device on the network does, played on 127.0.0.1: it decodes a frame with the steps
    /// EvlerioNetwork's receive path runs, in its order (ValidateMessage, payload type, command,
    /// ReadMessage), and it frames replies the way EvlerioMessage writes them.
    /// </summary>
    internal static class NetworkPeer
    {
        public static readonly byte[] PcMac = { 0x02, 0x00, 0x00, 0x00, 0x00, 0x01 };
        public static readonly byte[] DeviceMac = { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 };

        /// <summary>Runs the decoding steps; the message is returned only if the frame passes all of them.</summary>
        public static T Decode<T>(byte[] frame, PayloadType payloadType) where T : EvlerioMessage, new()
        {
            Assert.Equal((uint)frame.Length, EvlerioMessage.ValidateMessage(frame));
            Assert.Equal(payloadType, EvlerioMessage.ChecktMessageHeaderPayloadType(frame));
            T message = new T();
            Assert.True(message.ReadMessage(frame));
            return message;
        }

        public static byte[] Frame(EvlerioMessage message)
        {
            byte[] frame = new byte[message.MessageLength() + 2];
            Assert.True(message.WriteMessage(frame));
            return frame;
        }

        /// <summary>Reads one whole frame (big-endian length in bytes 1-2); null when the peer closed.</summary>
        public static byte[] ReadFrame(NetworkStream stream)
        {
            byte[] head = new byte[3];
            if (!ReadExactly(stream, head, 0, 3))
                return null;
            byte[] frame = new byte[head[1] * 256 + head[2] + 2];
            Array.Copy(head, frame, 3);
            return ReadExactly(stream, frame, 3, frame.Length - 3) ? frame : null;
        }

        private static bool ReadExactly(NetworkStream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n <= 0)
                    return false;
                offset += n;
                count -= n;
            }
            return true;
        }
    }

    /// <summary>
    /// A device's TCP command port on 127.0.0.1 (EvlerioNetwork._deviceTCPPort points at it). For
    /// every request frame it calls the handler and writes back the chunks the handler returns,
    /// 50 ms apart, so that a reply can arrive in pieces. It always answers, because the
    /// library's read has no timeout.
    /// </summary>
    internal sealed class LoopbackDevice : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Thread _thread;
        private readonly Func<byte[], byte[][]> _handler;
        private volatile bool _stop;
        private TcpClient _client;

        public readonly List<Exception> Errors = new List<Exception>();
        public int Port { get; }

        public LoopbackDevice(Func<byte[], byte[][]> handler)
        {
            _handler = handler;
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        private void Serve()
        {
            try
            {
                while (!_stop)
                {
                    _client = _listener.AcceptTcpClient();
                    NetworkStream stream = _client.GetStream();
                    byte[] request;
                    while (!_stop && (request = NetworkPeer.ReadFrame(stream)) != null)
                    {
                        byte[][] reply = _handler(request);
                        for (int i = 0; i < reply.Length; i++)
                        {
                            if (i > 0)
                                Thread.Sleep(50);
                            stream.Write(reply[i], 0, reply[i].Length);
                            stream.Flush();
                        }
                    }
                    _client.Close();
                }
            }
            catch (Exception) when (_stop) { }
            catch (Exception e) { lock (Errors) Errors.Add(e); }
        }

        public void Dispose()
        {
            _stop = true;
            _listener.Stop();
            _client?.Close();
            _thread.Join(5000);
        }
    }

    /// <summary>
    /// TCP jobs: a request goes through EvlerioNetwork.SendCPUMessageAndGetReply (reached through
    /// the public EvlerioConfigMessageTCPClient methods the device proxies call) to a device played
    /// on 127.0.0.1.
    /// </summary>
    public class NetworkTcpTests : IDisposable
    {
        private static readonly TimeSpan Bound = TimeSpan.FromSeconds(20);

        private readonly byte[] _savedMac = (byte[])EvlerioSystemSettings._macAddress.Clone();
        private readonly int _savedPort = EvlerioNetwork._deviceTCPPort;
        private readonly EvlerioDeviceID _device = new EvlerioDeviceID();
        private LoopbackDevice _peer;

        public NetworkTcpTests()
        {
            EvlerioSystemSettings.SetApplicationMac(NetworkPeer.PcMac);
            _device.SetDeviceMac(NetworkPeer.DeviceMac);
            _device.SetDeviceIp(new byte[] { 127, 0, 0, 1 });
        }

        private void StartDevice(Func<byte[], byte[][]> handler)
        {
            _peer = new LoopbackDevice(handler);
            EvlerioNetwork._deviceTCPPort = _peer.Port;
            EvlerioNetwork.StartNetworkService();
        }

        public void Dispose()
        {
            // Closes the pooled connections (this also ends a read still waiting for a reply)
            // and stops the pool's timer thread.
            EvlerioNetwork.StopNetworkService();
            _peer?.Dispose();
            EvlerioNetwork._deviceTCPPort = _savedPort;
            EvlerioSystemSettings.SetApplicationMac(_savedMac);
        }

        /// <summary>A reply from the device to the PC, with the given result code.</summary>
        private static byte[] CommandReply(CPUPayloadCommand command, byte result)
        {
            EvlerioCPUCommandMessage reply = new EvlerioCPUCommandMessage();
            EvlerioDeviceID pc = new EvlerioDeviceID();
            pc.SetDeviceMac(NetworkPeer.PcMac);
            reply.PrepareCPUMessage(command, pc, 0, result);
            reply.LoadMessageHeaderSourceID(NetworkPeer.DeviceMac);
            return NetworkPeer.Frame(reply);
        }

        private T Run<T>(Func<T> job)
        {
            Task<T> task = Task.Run(job);
            bool done = task.Wait(Bound);
            lock (_peer.Errors)
                Assert.True(done, "no answer within the bound; device: " + string.Join("; ", _peer.Errors));
            return task.Result;
        }

        [Fact]
        public void CommandJob_DeviceDecodesRequestAndAnOkReplySucceeds()
        {
            List<EvlerioCPUCommandMessage> requests = new List<EvlerioCPUCommandMessage>();
            StartDevice(frame =>
            {
                Assert.Equal(CPUPayloadCommand.CPU_WRITE_UNINIT_FLAG_REQUEST, EvlerioCPUMessage.GetMessageCommand(frame));
                lock (requests) requests.Add(NetworkPeer.Decode<EvlerioCPUCommandMessage>(frame, PayloadType.CPU_PAYLOAD));
                return new[] { CommandReply(CPUPayloadCommand.CPU_WRITE_UNINIT_FLAG_RESPONSE, EvlerioMessage.X_RESULT_OK) };
            });

            bool ok = Run(() => new EvlerioConfigMessageTCPClient().SynchronizedInitializedDeviceClient(_device));

            Assert.Empty(_peer.Errors);
            Assert.True(ok);
            EvlerioCPUCommandMessage request = Assert.Single(requests);
            Assert.Equal(CPUPayloadCommand.CPU_WRITE_UNINIT_FLAG_REQUEST, request.ReadCommandFromMessage());
            Assert.Equal(NetworkPeer.PcMac, request.MessageHeaderSourceID());
            Assert.Equal(NetworkPeer.DeviceMac, request.MessageHeaderDestinationID());
            Assert.Equal(EvlerioMessage.X_RESULT_OK, request.MessageHeaderResultCode());
        }
    }

    /// <summary>
    /// UDP jobs: the device-info request the PC sends (EvlerioConfigMessageUDPClient) and the
    /// device-info reply the configuration server receives (EvlerioConfigMessageUDPServer), both
    /// on 127.0.0.1.
    /// </summary>
    public class NetworkUdpTests : IDisposable
    {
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
            EvlerioSystemSettings.SetApplicationMac(NetworkPeer.PcMac);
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

        [Fact]
        public void DeviceInfoRequestJob_DatagramDecodesWithSameFields()
        {
            EvlerioDeviceID system = new EvlerioDeviceID();
            system.SetDeviceMac(NetworkPeer.PcMac);
            EvlerioSystemSettings.SetSystemDeviceObject(system);
            using (UdpClient device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                device.Client.ReceiveTimeout = (int)Bound.TotalMilliseconds;
                EvlerioConfigMessageUDPClient._udpDestinationAddress = "127.0.0.1";
                EvlerioConfigMessageUDPClient._udpDestinationPort = ((IPEndPoint)device.Client.LocalEndPoint).Port;

                // As the program's device search does.
                new EvlerioConfigMessageUDPClient().StartCPUDeviceInfoRequestClient((EvlerioDeviceID)EvlerioSystemSettings._systemDevice);

                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] frame = device.Receive(ref from);

                Assert.Equal(CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST, EvlerioCPUMessage.GetMessageCommand(frame));
                EvlerioCPUCommandMessage request = NetworkPeer.Decode<EvlerioCPUCommandMessage>(frame, PayloadType.CPU_PAYLOAD);
                Assert.Equal(CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST, request.ReadCommandFromMessage());
                Assert.Equal(NetworkPeer.PcMac, request.MessageHeaderSourceID());
                Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, request.MessageHeaderDestinationID());
                Assert.Equal(0, request.ReadPayloadNumberFromMessage());
                Assert.Equal(EvlerioMessage.X_RESULT_OK, request.MessageHeaderResultCode());
            }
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
            panelPc.SetDeviceMac(NetworkPeer.DeviceMac);
            panelPc.SetDeviceName("Panel PC");
            EvlerioSystemSettings.SetApplicationMac(NetworkPeer.DeviceMac);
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
            EvlerioSystemSettings.SetApplicationMac(NetworkPeer.PcMac);
            EvlerioNetworkDeviceInfoEventArgs received = DeviceInfoUpdateOn(frame);
            Assert.Equal(NetworkPeer.DeviceMac, received._deviceIDObject.GetDeviceMac());
            Assert.Equal("Panel PC", received._deviceIDObject.GetDeviceName());
        }

        /// <summary>
        /// The device search's answer: a device broadcasts its device info and the server raises
        /// DeviceInfoUpdate with it. The old StartServer never made its receive thread, so no
        /// event ever came.
        /// </summary>
        [Fact]
        public void ConfigServer_DeviceInfoReplyRaisesDeviceInfoUpdateWithSenderFields()
        {
            EvlerioDeviceID sender = new EvlerioDeviceID();
            sender.SetDeviceMac(NetworkPeer.DeviceMac);
            sender.SetDeviceIp(new byte[] { 127, 0, 0, 2 });
            sender.SetDeviceName("Stage Left");
            sender.SetDeviceModelName("DSP6");
            sender.SetDeviceVersion("4.1.7");
            EvlerioCPUDeviceInfoMessage info = new EvlerioCPUDeviceInfoMessage();
            info.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_INFO_RESPONSE, sender, 0, 0);
            info.LoadMessageHeaderSourceID(NetworkPeer.DeviceMac);
            info.SetMessageToConfigBroadcast();
            byte[] frame = NetworkPeer.Frame(info);

            EvlerioNetworkDeviceInfoEventArgs received = DeviceInfoUpdateOn(frame);
            Assert.Equal(EvlerioUtility.MacAddressToULong(NetworkPeer.DeviceMac), received._deviceID);
            EvlerioDeviceID device2 = received._deviceIDObject;
            Assert.Equal(NetworkPeer.DeviceMac, device2.GetDeviceMac());
            Assert.Equal(new byte[] { 127, 0, 0, 2 }, device2.GetDeviceIp());
            Assert.Equal("Stage Left", device2.GetDeviceName());
            Assert.Equal("DSP6", device2.GetDeviceModelName());
            Assert.Equal("4.1.7", device2.GetDeviceVersion());
        }
    }
}
