using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The online job: a device's status responses (heartbeats) reach its proxy through the
    /// config UDP server and keep it online; the keep-alive monitor sweeps every proxy
    /// (EvlerioDeviceProxyObject.CheckAllDeviceOnlineStatus, every 2 s in the program, by hand
    /// here) and takes a proxy offline once two sweeps pass without a heartbeat.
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

            EvlerioDeviceProxyObject.CheckAllDeviceOnlineStatus();
            Assert.True(_proxy.IsDeviceOnline());          // one missed sweep is allowed
            EvlerioDeviceProxyObject.CheckAllDeviceOnlineStatus();
            Assert.False(_proxy.IsDeviceOnline());
            Assert.False(_device.IsOnline());
            EvlerioDeviceProxyObject.CheckAllDeviceOnlineStatus();

            HeartBeat();
            Assert.True(_proxy.IsDeviceOnline());
            Assert.True(_device.IsOnline());
            // Listeners see each change once: no repeated online on the second heartbeat, no
            // repeated offline on the third sweep.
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
    }
}
