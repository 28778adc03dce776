using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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
    /// Test bench for the device tests: sets the device layer up in the program's order
    /// (EvlerioDSPProxyObject and EvlerioDeviceProxyObject.SetUpCallback, then EvlerioDeviceManager.Initialize, as
    /// BlueBridge's and BluePanel's MainWindow do; the tests then call LoadXML) and runs the
    /// program's config UDP server on loopback, so that frames sent to it take the program's own
    /// path: server -> EvlerioDeviceProxyObject -> EvlerioDevice / EvlerioDeviceManager.
    /// </summary>
    public class DeviceTestBench : IDisposable
    {
        private static readonly object SetUpLock = new object();
        private static bool _callbacksSetUp;

        private readonly EvlerioConfigMessageUDPServer _server = new EvlerioConfigMessageUDPServer();
        private readonly IPAddress _savedServerAddress;
        private readonly int _savedServerPort;
        private readonly byte[] _savedLocalIp;
        private readonly int _port;

        public DeviceTestBench()
        {
            SetUpCallbacksOnce();

            _savedServerAddress = EvlerioConfigMessageUDPServer._serverAddress;
            _savedServerPort = EvlerioConfigMessageUDPServer._serverPort;
            _savedLocalIp = EvlerioSystemSettings._localIpAddress;

            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                _port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            EvlerioConfigMessageUDPServer._serverAddress = IPAddress.Loopback;
            EvlerioConfigMessageUDPServer._serverPort = _port;
            // StopServer wakes the receive loop with a datagram to this address.
            EvlerioSystemSettings._localIpAddress = new byte[] { 127, 0, 0, 1 };
            _server.StartServer();
            WaitUntilServerReceives();
        }

        /// <summary>
        /// The server binds its socket on its own thread, and a frame sent before that is lost:
        /// heartbeats of a device that has no proxy (so nothing else sees them) are sent until
        /// the server hands one on.
        /// </summary>
        private void WaitUntilServerReceives()
        {
            EvlerioDeviceID probe = Announced(0x02000000FFFF, "probe", "probe", 9);
            ManualResetEventSlim received = new ManualResetEventSlim();
            NetworkDeviceInfoEventHandler onHeartBeat = (sender, e) => { if (e._deviceID == probe.GetDeviceID()) received.Set(); };
            EvlerioConfigMessageUDPServer.DeviceHeartBeatInfo += onHeartBeat;
            try
            {
                for (int i = 0; i < 50 && !received.IsSet; i++)
                {
                    SendHeartBeat(probe);
                    received.Wait(100);
                }
            }
            finally
            {
                EvlerioConfigMessageUDPServer.DeviceHeartBeatInfo -= onHeartBeat;
            }
            Assert.True(received.IsSet);
        }

        public void Dispose()
        {
            // The receive thread is a foreground thread; no API hands it out, so it is read by
            // reflection only to wait (bounded) until StopServer has ended it.
            Thread thread = (Thread)typeof(EvlerioConfigMessageUDPServer)
                .GetField("_UDPServerThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_server);
            _server.StopServer();
            thread.Join(5000);
            EvlerioConfigMessageUDPServer._serverAddress = _savedServerAddress;
            EvlerioConfigMessageUDPServer._serverPort = _savedServerPort;
            EvlerioSystemSettings._localIpAddress = _savedLocalIp;
        }

        /// <summary>
        /// The subscriptions are static and would double if made twice, so they are made once per
        /// run. SetUpCallback also starts the keep-alive monitor, which sweeps the proxies every
        /// two seconds for the rest of the run.
        /// </summary>
        private static void SetUpCallbacksOnce()
        {
            lock (SetUpLock)
            {
                if (_callbacksSetUp)
                    return;
                EvlerioDSPProxyObject.SetUpCallback();
                EvlerioDeviceProxyObject.SetUpCallback();
                EvlerioDeviceManager.Initialize();
                _callbacksSetUp = true;
            }
        }

        /// <summary>
        /// Sends a frame built with the project's message class, as the device would: from the
        /// device's MAC to this PC's MAC.
        /// </summary>
        public void SendFromDevice(EvlerioCPUMessage message, CPUPayloadCommand command, EvlerioDeviceID device, int sequence)
        {
            message.PrepareCPUMessage(command, device, sequence, 0);
            message.LoadMessageHeaderSourceID(device.GetDeviceMac());
            message.LoadMessageHeaderDestinationID(EvlerioSystemSettings._macAddress);
            byte[] frame = new byte[message.MessageLength() + 2];
            Assert.True(message.WriteMessage(frame));
            using (UdpClient sender = new UdpClient())
                sender.Send(frame, frame.Length, new IPEndPoint(IPAddress.Loopback, _port));
        }

        public void SendDeviceInfo(EvlerioDeviceID device)
        {
            SendFromDevice(new EvlerioCPUDeviceInfoMessage(), CPUPayloadCommand.CPU_READ_DEVICE_INFO_RESPONSE, device, 0);
        }

        public void SendHeartBeat(EvlerioDeviceID device)
        {
            SendFromDevice(new EvlerioCPUCommandMessage(), CPUPayloadCommand.CPU_READ_STATUS_RESPONSE, device, 0);
        }

        /// <summary>
        /// Free ports on a device's own loopback address, so that the program can be pointed at
        /// the device before the device is switched on.
        /// </summary>
        public static int FreeTcpPort(IPAddress ip)
        {
            TcpListener probe = new TcpListener(ip, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static int FreeUdpPort(IPAddress ip)
        {
            using (UdpClient probe = new UdpClient(new IPEndPoint(ip, 0)))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        public static EvlerioDeviceID Announced(ulong id, string name, string model, byte lastIpByte)
        {
            EvlerioDeviceID device = new EvlerioDeviceID();
            device.SetDeviceID(id);
            device.SetDeviceName(name);
            device.SetDeviceModelName(model);
            device.SetDeviceIp(new byte[] { 127, 0, 0, lastIpByte });
            return device;
        }

        /// <summary>
        /// Stands for a new start of the program: the proxies go through the API
        /// (RemoveDeviceProxy); the device table has no API that clears it, so it is reset by
        /// reflection.
        /// </summary>
        public static void ForgetLoadedDevices()
        {
            ulong[] ids = EvlerioDeviceManager.GetDeviceIDList();
            if (ids != null)
                foreach (ulong id in ids)
                    EvlerioDeviceProxyObject.RemoveDeviceProxy(id);
            typeof(EvlerioDeviceManager).GetField("_deviceTable", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new Hashtable());
        }

        public static string DeviceDatabase(params string[] devices)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<EVLERIO>\n<EVLERIO_HEADER XML_TYPE=\"4\" />\n  <DEVICES>\n" +
                string.Concat(devices.Select(d => "    " + d + "\n")) + "  </DEVICES>\n</EVLERIO>";
        }
    }

    /// <summary>
    /// The device database job: at start the program loads Devices.xml from the user data folder
    /// (EvlerioDeviceManager.LoadXML), a device that announces itself on the network is added and
    /// the database is written again, and the next start loads it back.
    /// </summary>
    public class DeviceManagerTests : IClassFixture<DeviceTestBench>, IDisposable
    {
        private const ulong FirstID = 0x020000000011;
        private const ulong SecondID = 0x020000000022;
        private const string First = "<DEVICE ID=\"2199023255569\" NAME=\"first\" MODEL_NAME=\"M1\" IP=\"127.0.0.5\" MAC=\"02-00-00-00-00-11\"></DEVICE>";
        private const string Second = "<DEVICE ID=\"2199023255586\" NAME=\"second\" MODEL_NAME=\"M2\" IP=\"127.0.0.6\" MAC=\"02-00-00-00-00-22\"></DEVICE>";

        private readonly DeviceTestBench _bench;
        private readonly string _root;
        private readonly string _dataDir;
        private readonly string _installDir;
        private readonly string _savedDataDir;
        private readonly string _savedInstallDir;

        public DeviceManagerTests(DeviceTestBench bench)
        {
            _bench = bench;
            _root = Path.Combine(Path.GetTempPath(), "evlerio-devices-" + Guid.NewGuid().ToString("N"));
            _dataDir = Path.Combine(_root, "data") + Path.DirectorySeparatorChar;
            _installDir = Path.Combine(_root, "install") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(_dataDir);
            Directory.CreateDirectory(_installDir);
            _savedDataDir = EvlerioSystemSettings._user_data_directory;
            _savedInstallDir = EvlerioSystemSettings._application_install_directory;
            EvlerioSystemSettings._user_data_directory = _dataDir;
            EvlerioSystemSettings._application_install_directory = _installDir;
            DeviceTestBench.ForgetLoadedDevices();
        }

        public void Dispose()
        {
            DeviceTestBench.ForgetLoadedDevices();
            EvlerioSystemSettings._user_data_directory = _savedDataDir;
            EvlerioSystemSettings._application_install_directory = _savedInstallDir;
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        private string Database { get { return _dataDir + "Devices.xml"; } }

        // The server and the device table are shared by every device test, and another class's
        // device may still announce itself late: only this class's devices are looked at.
        private static ulong[] OwnDevices()
        {
            ulong[] ids = EvlerioDeviceManager.GetDeviceIDList() ?? new ulong[0];
            return ids.Where(id => id == FirstID || id == SecondID).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void AnnouncedDeviceIsAddedToTheLoadedDatabaseWhichLoadsBack()
        {
            File.WriteAllText(Database, DeviceTestBench.DeviceDatabase(First));
            Assert.True(EvlerioDeviceManager.LoadXML());
            Assert.Equal(new[] { FirstID }, OwnDevices());

            EvlerioDeviceProxyNewDeviceEventArgs added = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            NewDeviceEventHandler onNew = (sender, e) => { if (e._deviceID == SecondID) { added = e; done.Set(); } };
            EvlerioDeviceManager.NewDeviceUpdate += onNew;
            try
            {
                _bench.SendDeviceInfo(DeviceTestBench.Announced(SecondID, "second", "M2", 6));
                Assert.True(done.Wait(5000));
            }
            finally
            {
                EvlerioDeviceManager.NewDeviceUpdate -= onNew;
            }
            Assert.Equal(SecondID, added._deviceID);
            Assert.Same(EvlerioDeviceManager.GetDevice(SecondID), added._deviceIDObject);
            Assert.NotNull(EvlerioDeviceProxyObject.GetProxyObject(SecondID));

            // Next start.
            DeviceTestBench.ForgetLoadedDevices();
            Assert.True(EvlerioDeviceManager.LoadXML());
            Assert.Equal(new[] { FirstID, SecondID }, OwnDevices());
            EvlerioPhysicalDevice second = EvlerioDeviceManager.GetDevice(SecondID);
            Assert.Equal("second", second.GetDeviceName());
            Assert.Equal("M2", second.GetDeviceModelName());
            Assert.Equal("127.0.0.6", EvlerioUtility.IpAddressToString(second.GetDeviceIp()));
            Assert.Equal("first", EvlerioDeviceManager.GetDevice(FirstID).GetDeviceName());
        }

        [Fact]
        public void AnnouncementOfAKnownDeviceUpdatesItsEntryInsteadOfAddingOne()
        {
            File.WriteAllText(Database, DeviceTestBench.DeviceDatabase(First));
            Assert.True(EvlerioDeviceManager.LoadXML());
            EvlerioPhysicalDevice first = EvlerioDeviceManager.GetDevice(FirstID);

            ManualResetEventSlim added = new ManualResetEventSlim();
            ManualResetEventSlim done = new ManualResetEventSlim();
            NewDeviceEventHandler onNew = (sender, e) => { if (e._deviceID == FirstID) added.Set(); };
            NetworkDeviceModifiedEventHandler onModified = (sender, e) => done.Set();
            EvlerioDeviceManager.NewDeviceUpdate += onNew;
            first.NetworkModified += onModified;
            try
            {
                _bench.SendDeviceInfo(DeviceTestBench.Announced(FirstID, "renamed", "M1", 5));
                Assert.True(done.Wait(5000));
                // The same pool thread would announce it as new right after: give it that time.
                Assert.False(added.Wait(500));
            }
            finally
            {
                EvlerioDeviceManager.NewDeviceUpdate -= onNew;
                first.NetworkModified -= onModified;
            }
            Assert.Equal(new[] { FirstID }, OwnDevices());
            Assert.Equal("renamed", first.GetDeviceName());

            DeviceTestBench.ForgetLoadedDevices();
            Assert.True(EvlerioDeviceManager.LoadXML());
            Assert.Equal("renamed", EvlerioDeviceManager.GetDevice(FirstID).GetDeviceName());
        }

        [Fact]
        public void DeviceMarkedForDeletionLeavesTheDatabaseOnTheNextSave()
        {
            // As the device's delete menu does (007 NetworkNeutrinoDeviceUI.deviceDeleteHandler).
            File.WriteAllText(Database, DeviceTestBench.DeviceDatabase(First, Second));
            Assert.True(EvlerioDeviceManager.LoadXML());
            EvlerioPhysicalDevice second = EvlerioDeviceManager.GetDevice(SecondID);

            object deleted = null;
            DeleteDeviceEventHandler onDelete = (sender, e) => deleted = sender;
            EvlerioDeviceManager.DeleteDeviceUpdate += onDelete;
            try
            {
                second.SetXMLStatus(DeviceXMLStatus.PENDING_DELETE);
                Assert.True(EvlerioDeviceManager.UpdateXML());
            }
            finally
            {
                EvlerioDeviceManager.DeleteDeviceUpdate -= onDelete;
            }
            Assert.Same(second, deleted);
            Assert.Null(EvlerioDeviceManager.GetDevice(SecondID));
            Assert.Null(EvlerioDeviceProxyObject.GetProxyObject(SecondID));

            DeviceTestBench.ForgetLoadedDevices();
            Assert.True(EvlerioDeviceManager.LoadXML());
            Assert.Equal(new[] { FirstID }, OwnDevices());
        }

        [Fact]
        public void FirstStartCopiesTheDefaultDatabaseFromTheInstallFolder()
        {
            string defaults = Path.Combine(_installDir, "XMLs", "DefaultDevices.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(defaults));
            File.WriteAllText(defaults, DeviceTestBench.DeviceDatabase(First));

            Assert.True(EvlerioDeviceManager.LoadXML());

            Assert.True(File.Exists(Database));
            Assert.Equal("first", EvlerioDeviceManager.GetDevice(FirstID).GetDeviceName());
        }

        [Fact]
        public void WithoutAnyDatabaseLoadAndSaveFailAndWriteNothing()
        {
            Assert.False(EvlerioDeviceManager.LoadXML());
            Assert.Empty(OwnDevices());

            Assert.False(EvlerioDeviceManager.UpdateXML());
            Assert.Empty(Directory.GetFiles(_dataDir));
        }
    }
}
