using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.Messaging;
using Evlerio.Network;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The online job: a device's status responses (heartbeats) reach its proxy through the
    /// config UDP server and keep it online; the keep-alive monitor that the program's start runs
    /// (EvlerioDeviceKeepAlive, started by EvlerioDeviceProxyObject.SetUpCallback) sweeps every
    /// proxy every 2 s and takes a proxy offline once two sweeps pass without a heartbeat.
    /// </summary>
    public class DeviceProxyTests : IClassFixture<DeviceTestBench>, IDisposable
    {
        private const ulong DeviceID = 0x020000000033;
        private const string Device = "<DEVICE ID=\"2199023255603\" NAME=\"amp\" MODEL_NAME=\"M3\" IP=\"127.0.0.7\" MAC=\"02-00-00-00-00-33\"></DEVICE>";

        private readonly DeviceTestBench _bench;
        private readonly string _root;
        private readonly string _savedDataDir;
        private readonly EvlerioPhysicalDevice _device;
        private readonly EvlerioDeviceProxyObject _proxy;
        private readonly List<bool> _statusEvents = new List<bool>();
        private readonly AutoResetEvent _heartBeat = new AutoResetEvent(false);
        private readonly AutoResetEvent _offline = new AutoResetEvent(false);
        private bool _lastHeartBeatOnline;

        public DeviceProxyTests(DeviceTestBench bench)
        {
            _bench = bench;
            _root = Path.Combine(Path.GetTempPath(), "evlerio-proxies-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(_root);
            _savedDataDir = EvlerioSystemSettings._user_data_directory;
            EvlerioSystemSettings._user_data_directory = _root;
            DeviceTestBench.ForgetLoadedDevices();

            // The device and its proxy as the program's start makes them.
            File.WriteAllText(_root + "Devices.xml", DeviceTestBench.DeviceDatabase(Device));
            Assert.True(EvlerioDeviceManager.LoadXML());
            _device = EvlerioDeviceManager.GetDevice(DeviceID);
            _proxy = EvlerioDeviceProxyObject.GetProxyObject(DeviceID);
            _proxy.DeviceStatusUpdate += OnStatus;
            _proxy.DeviceHeartBeatUpdate += OnHeartBeat;
        }

        public void Dispose()
        {
            _proxy.DeviceStatusUpdate -= OnStatus;
            _proxy.DeviceHeartBeatUpdate -= OnHeartBeat;
            DeviceTestBench.ForgetLoadedDevices();
            EvlerioSystemSettings._user_data_directory = _savedDataDir;
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        private void OnStatus(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            lock (_statusEvents)
                _statusEvents.Add(e._online);
            if (!e._online)
                _offline.Set();
        }

        private void OnHeartBeat(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)
        {
            _lastHeartBeatOnline = e._online;
            _heartBeat.Set();
        }

        // The server hands each heartbeat on from a pool thread: wait until the proxy has it.
        private void HeartBeat()
        {
            _bench.SendHeartBeat(_device);
            Assert.True(_heartBeat.WaitOne(5000));
        }

        [Fact]
        public void ProxyGoesOfflineWhenHeartBeatsStopAndOnlineWhenOneArrives()
        {
            Assert.False(_proxy.IsDeviceOnline());

            HeartBeat();
            Assert.True(_proxy.IsDeviceOnline());
            Assert.True(_device.IsOnline());
            HeartBeat();
            Stopwatch silence = Stopwatch.StartNew();

            Assert.True(_offline.WaitOne(10000));
            Assert.True(silence.ElapsedMilliseconds > 1500);   // one missed sweep is allowed
            Assert.False(_device.IsOnline());
            Thread.Sleep(2500);                                 // a further sweep

            HeartBeat();
            Assert.True(_proxy.IsDeviceOnline());
            Assert.True(_device.IsOnline());
            // Listeners see each change once: no repeated online on the second heartbeat, no
            // repeated offline on the further sweep.
            lock (_statusEvents)
                Assert.Equal(new[] { true, false, true }, _statusEvents);
        }

        [Fact]
        public void AfterForcedOfflineTheFirstHeartBeatIsSwallowedAndTheSecondBringsTheDeviceBack()
        {
            HeartBeat();
            _device.ForceDeviceOffline();
            Assert.False(_device.IsOnline());

            HeartBeat();
            Assert.False(_lastHeartBeatOnline);
            Assert.False(_device.IsOnline());

            HeartBeat();
            Assert.True(_lastHeartBeatOnline);
            Assert.True(_device.IsOnline());
        }

        /// <summary>
        /// Values and meters the device pushes to the PC's DSP data port (EvlerioDSPMessageUDPServer,
        /// which both programs start) reach the DSP proxy of that parameter.
        /// </summary>
        [Fact]
        public void PushedDspValue_ReachesTheParametersDspProxy()
        {
            EvlerioDSPParameterID param = new EvlerioDSPParameterID();
            param.SetDevicePhysicalID(DeviceID);
            param.SetModuleDefinitionName("GAIN");
            param.SetModulePermID(7);
            param.SetModuleType(3);
            param.SetChannelID(1);
            param.SetAuxID(0);
            param.SetParameterID(2);
            EvlerioDSPProxyObject proxy = new EvlerioDSPProxyObject();
            proxy.Initialize(_device, param, 0);

            // The device's frame, from its MAC to this PC's.
            EvlerioDeviceID pc = new EvlerioDeviceID();
            pc.SetDeviceMac(EvlerioSystemSettings._macAddress);
            EvlerioDSPWriteMessage push = new EvlerioDSPWriteMessage();
            push.LoadMessage(pc, param, -30);
            push.LoadMessageHeaderSourceID(_device.GetDeviceMac());
            byte[] frame = new byte[push.MessageLength() + 2];
            Assert.True(push.WriteMessage(frame));

            int port = DeviceTestBench.FreeUdpPort(IPAddress.Loopback);
            EvlerioDSPMessageUDPServer server = new EvlerioDSPMessageUDPServer(port);
            server.StartServer();
            try
            {
                // The server binds on its own thread; the device sends its values again and again.
                Stopwatch watch = Stopwatch.StartNew();
                using (UdpClient device = new UdpClient())
                    while (proxy.GetUIValue() != -30 && watch.ElapsedMilliseconds < 10000)
                    {
                        device.Send(frame, frame.Length, new IPEndPoint(IPAddress.Loopback, port));
                        Thread.Sleep(50);
                    }
                Assert.Equal(-30, proxy.GetUIValue());
            }
            finally
            {
                server.StopServer();
            }
        }

        /// <summary>
        /// The third-party command text that a control's description shows
        /// (EvlerioDSPControlID.GenerateThirdPartyControlString) holds the whole write and read frames.
        /// </summary>
        [Fact]
        public void ThirdPartyCommandText_HoldsTheWholeWriteAndReadFrames()
        {
            EvlerioDSPParameterID param = new EvlerioDSPParameterID();
            param.SetDevicePhysicalID(DeviceID);
            param.SetModuleDefinitionName("GAIN");
            param.SetModulePermID(8);  // a parameter of its own: DSP proxies are registered once per key
            param.SetModuleType(3);
            param.SetChannelID(1);
            param.SetParameterID(2);
            EvlerioDSPProxyObject proxy = new EvlerioDSPProxyObject();
            proxy.Initialize(_device, param, 0);

            foreach (string text in new[] { proxy.GenerateWriteMessageString(-30), proxy.GenerateReadMessageString() })
            {
                byte[] frame = Convert.FromHexString(text.Replace("-", ""));
                Assert.Equal((uint)frame.Length, EvlerioMessage.ValidateMessage(frame));
            }
        }
    }
}
