using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.XPath;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.Network;
using Evlerio.ObjectID;
using Evlerio.Stubs;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// The device jobs of the management window and the panel, run through the program's own classes
    /// (EvlerioDevice's Start* jobs, EvlerioDeviceProxyObject, EvlerioDSPProxyObject, the config UDP
    /// server and client, EvlerioConfigMessageTCPClient) against the device stand-in
    /// (stubs/DeviceStandIn) on a loopback address of its own for each test. The program reaches it
    /// only through its settings: the UDP destination, the device TCP port, and the device IP that
    /// discovery reports.
    /// </summary>
    public class DeviceJobsTests : IClassFixture<DeviceTestBench>, IDisposable
    {
        private const int TIMEOUT_MSEC = 20000;
        private static readonly byte[] PcMac = { 0x02, 0x50, 0x43, 0x00, 0x00, 0x01 };
        private static int _testNumber;

        private readonly string _dir;
        private readonly IPAddress _deviceIp;
        private readonly DeviceStandIn _standIn;
        private readonly EvlerioConfigMessageTCPClient _client = new EvlerioConfigMessageTCPClient();
        private readonly string _savedUserData = EvlerioSystemSettings._user_data_directory;
        private readonly string _savedUserSystem = EvlerioSystemSettings._user_system_directory;
        private readonly byte[] _savedMac = EvlerioSystemSettings._macAddress;
        private readonly object _savedSystemDevice = EvlerioSystemSettings._systemDevice;
        private readonly string _savedUdpAddress = EvlerioConfigMessageUDPClient._udpDestinationAddress;
        private readonly int _savedUdpPort = EvlerioConfigMessageUDPClient._udpDestinationPort;
        private readonly int _savedTcpPort = EvlerioNetwork._deviceTCPPort;

        public DeviceJobsTests(DeviceTestBench bench)
        {
            int n = Interlocked.Increment(ref _testNumber);
            _dir = Path.Combine(Path.GetTempPath(), "devicejobs-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(_dir);
            EvlerioSystemSettings._user_data_directory = _dir;
            EvlerioSystemSettings._user_system_directory = _dir;
            EvlerioSystemSettings._macAddress = PcMac;
            EvlerioDeviceID pc = new EvlerioDeviceID();
            pc.SetDeviceMac(PcMac);
            EvlerioSystemSettings._systemDevice = pc;
            // The program's start loads the libraries, which hold the device's model definition
            // (and with it the device's online check); loaded here, not left to an earlier class.
            Assert.True(ComponentLibraryManager.Initialize());
            EvlerioNetwork.StartNetworkService();

            // A device of its own for each test (MAC and address), so that work a job left running
            // cannot reach the next test's device.
            _deviceIp = new IPAddress(new byte[] { 127, 0, 0, (byte)(20 + n) });
            _standIn = new DeviceStandIn(new byte[] { 0x02, 0x44, 0x45, 0x56, 0x00, (byte)n }, "Stage Left", "NEUTRINO_A0808");
        }

        public void Dispose()
        {
            // A job's worker may still be reading the device's reply (the test saw the effect first):
            // stopping the network under it fails the job. The pooled connection is free once it is done.
            if (EvlerioNetworkTCPConnectionPool.GetConnection(_deviceIp.ToString(), EvlerioNetwork._deviceTCPPort) != null)
                EvlerioNetworkTCPConnectionPool.ReleaseConnection(_deviceIp.ToString(), EvlerioNetwork._deviceTCPPort, false);
            _standIn.Stop();
            EvlerioNetwork.StopNetworkService();
            // As a new start of the program, so that no later test finds this test's device.
            DeviceTestBench.ForgetLoadedDevices();
            EvlerioSystemSettings._user_data_directory = _savedUserData;
            EvlerioSystemSettings._user_system_directory = _savedUserSystem;
            EvlerioSystemSettings._macAddress = _savedMac;
            EvlerioSystemSettings._systemDevice = _savedSystemDevice;
            EvlerioConfigMessageUDPClient._udpDestinationAddress = _savedUdpAddress;
            EvlerioConfigMessageUDPClient._udpDestinationPort = _savedUdpPort;
            EvlerioNetwork._deviceTCPPort = _savedTcpPort;
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        private static bool WaitFor(Func<bool> condition, int timeoutMsec = TIMEOUT_MSEC)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeoutMsec)
            {
                if (condition())
                    return true;
                Thread.Sleep(20);
            }
            return condition();
        }

        private static byte[] Pattern(int length, int seed)
        {
            byte[] data = new byte[length];
            for (int i = 0; i < length; i++)
                data[i] = (byte)(i * seed + i / 251);
            return data;
        }

        /// <summary>
        /// Switches the device on: it announces itself, the config UDP server and the device proxy
        /// put it in the device manager, and its heartbeat brings it online. The program finds it
        /// through its settings only.
        /// </summary>
        private EvlerioPhysicalDevice StartDevice()
        {
            // The program is pointed at the device before the device is switched on: the heartbeat
            // that brings it online starts the program's online check, which dials the device.
            int tcpPort = DeviceTestBench.FreeTcpPort(_deviceIp);
            int udpPort = DeviceTestBench.FreeUdpPort(_deviceIp);
            EvlerioConfigMessageUDPClient._udpDestinationAddress = _deviceIp.ToString();
            EvlerioConfigMessageUDPClient._udpDestinationPort = udpPort;
            EvlerioNetwork._deviceTCPPort = tcpPort;
            _standIn.Start(_deviceIp, tcpPort, udpPort, new IPEndPoint(IPAddress.Loopback, EvlerioConfigMessageUDPServer._serverPort));
            Assert.True(WaitFor(() => EvlerioDeviceManager.GetDevice(_standIn.DeviceID) != null));
            EvlerioPhysicalDevice device = EvlerioDeviceManager.GetDevice(_standIn.DeviceID);
            // The device jobs run once the heartbeat has brought the device online.
            Assert.True(WaitFor(device.IsOnline));
            // That heartbeat also starts the device's online check (deviceCheckAndGetNetlistSchematic),
            // which replaces the device's netlist and schematic buffers with what the device holds;
            // a job starts once the device has answered it (the check holds the buffers' lock till done).
            Assert.True(WaitFor(() => _standIn.SchematicInfoReadCount >= 1));
            return device;
        }

        /// <summary>
        /// Writes the device's project files as the designer leaves them for the upload job
        /// (loadNetlistDataFromFile reads the netlist file as data 4096, module number, channel, aux and
        /// parameter 8192 each, module type 4096, default value 16384, module name 4096, network
        /// configuration, perm ID and dynamic ID 1024 each) and uploads them, forced. The netlist has one
        /// row, the gain of a Level module (perm ID 7); preset 1 "Opening" holds -6 for it. The job ends
        /// by running the netlist; the device reports it renewed, the program reads it back and is ready.
        /// </summary>
        private string UploadProject(EvlerioPhysicalDevice device)
        {
            string files = _dir + device.GetDeviceID();
            byte[] netlistFile = new byte[64512];
            Pattern(4096, 3).CopyTo(netlistFile, 0);
            netlistFile[4097] = 7;
            netlistFile[4098] = netlistFile[4099] = 0xFF;
            netlistFile[28673] = 1;
            Encoding.ASCII.GetBytes("Level").CopyTo(netlistFile, 57344);
            netlistFile[62465] = 7;
            File.WriteAllBytes(files + "NetlistData.dat", netlistFile);
            File.WriteAllBytes(files + "Schematic.xml", Encoding.UTF8.GetBytes("<SCHEMATIC>" + new string('x', 1300) + "</SCHEMATIC>"));
            byte[] presets = new byte[70 * 20992];
            for (int i = 0; i < 70; i++)
                presets[i * 20992] = 1;
            presets[0] = 0;
            Encoding.ASCII.GetBytes("Opening").CopyTo(presets, 1);
            Encoding.ASCII.GetBytes("H0").CopyTo(presets, 33);
            new byte[] { 0xFF, 0xFF, 0xFF, 0xFA }.CopyTo(presets, 4608);
            File.WriteAllBytes(files + "Preset.dat", presets);
            byte[] thirdParty = Pattern(8192, 7);
            thirdParty[0] = 1;
            File.WriteAllBytes(files + "rdParty.dat", thirdParty);
            string message = null;

            Assert.True(device.StartDeviceNetlistSchematicLoad("Stage Right", true, ref message));

            Assert.True(WaitFor(() => _standIn.NetlistRunCount == 1, 60000));
            Assert.True(WaitFor(device.IsReady));
            return files;
        }

        /// <summary>The Level module's gain of the uploaded netlist, as the program keys its DSP proxies.</summary>
        private static EvlerioDSPParameterID LevelGain(EvlerioPhysicalDevice device)
        {
            EvlerioDSPParameterID param = new EvlerioDSPParameterID();
            param.SetDevicePhysicalID(device.GetDeviceID());
            param.SetModuleDefinitionName("Level");
            param.SetModulePermID(7);
            param.SetModuleType(0);
            param.SetChannelID(0);
            param.SetAuxID(0);
            param.SetParameterID(1);
            return param;
        }

        /// <summary>
        /// The device's DNS server, time zone, NTP and e-mail set-up as the program reads them, or null.
        /// </summary>
        private string[] CentreInfo(EvlerioPhysicalDevice device)
        {
            byte[] dns = new byte[4];
            string zone = null, receiver = null, sender = null, server = null, port = null, login = null, password = null;
            bool ntp = false;
            if (!_client.SynchronizedCentroInfoReadClient(device, ref dns, ref zone, ref ntp, ref receiver, ref sender, ref server, ref port, ref login, ref password))
                return null;
            return new[] { string.Join(".", dns), zone, ntp.ToString(), receiver, sender, server, port, login, password };
        }

        /// <summary>
        /// The management window's Refresh (NetworkManagement.refresh_ClickHandler): a device-info
        /// request from this PC's system device.
        /// </summary>
        private static void Refresh()
        {
            new EvlerioConfigMessageUDPClient().StartCPUDeviceInfoRequestClient((EvlerioDeviceID)EvlerioSystemSettings._systemDevice);
        }

        [Fact]
        public void DiscoveryJob_PutsTheDeviceInTheManagerWithItsNameAndAddress()
        {
            EvlerioPhysicalDevice device = StartDevice();

            Assert.Equal("Stage Left", device.GetDeviceName());
            Assert.Equal(_standIn.Ip, device.GetDeviceIp());
            Assert.Equal("NEUTRINO_A0808", device.GetDeviceModelName());
        }

        /// <summary>
        /// A value given to the DSP proxy (the one the program made from the netlist) is the device's live
        /// value; a preset recall replaces the live values, and a DSP read then gives the preset's value.
        /// </summary>
        [Fact]
        public void ParameterWriteJob_ValueGivenToTheDspProxyIsTheLiveValueUntilARecall()
        {
            EvlerioPhysicalDevice device = StartDevice();
            UploadProject(device);
            EvlerioDSPParameterID param = LevelGain(device);
            EvlerioDSPProxyObject proxy = EvlerioDSPProxyObject.GetProxyObject(param.GenerateDSPObjectKey());
            Assert.NotNull(proxy);

            Assert.True(proxy.UpdateNetwork(-20, 1));

            uint size = 20992;
            byte[] live = new byte[20992];
            Assert.True(WaitFor(() => _client.SynchronizeDeviceCurrentValueReadClient(device, ref size, ref live) && live[4611] == 0xEC));
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xEC }, live[4608..4612]);

            ManualResetEventSlim recalled = new ManualResetEventSlim();
            device.DeviceLastPresetRecallUpdate += (sender, preset) => recalled.Set();
            device.ApplyPreset(0);
            Assert.True(recalled.Wait(TIMEOUT_MSEC));
            int? read = null;
            NetworkDSPEventHandler readBack = (sender, e) => read = e._value;
            EvlerioDSPMessageTCPClient.DSPValueUpdate += readBack;
            try
            {
                new EvlerioDSPMessageTCPClient().SynchronizedDSPReadClient(device, param);
            }
            finally
            {
                EvlerioDSPMessageTCPClient.DSPValueUpdate -= readBack;
            }
            Assert.Equal(-6, read);
        }

        [Fact]
        public void PresetInfoReadJob_ShowsTheDevicePresetNames()
        {
            _standIn.LoadPreset(0, 0, "Morning", "A1");
            _standIn.LoadPreset(65, 0, "Evening", "B2");
            EvlerioPhysicalDevice device = StartDevice();
            byte[] enables = new byte[70];
            string[] names = new string[70];
            string[] hashs = new string[70];

            Assert.True(_client.SynchronizedPresetInfoReadClient(device, ref enables, ref names, ref hashs));

            Assert.Equal("Morning", names[0]);
            Assert.Equal("Evening", names[65]);
            Assert.Equal("B2", hashs[65]);
            Assert.Equal(0, enables[0]);
            Assert.Equal("Preset 2", names[1]);
            Assert.Equal(1, enables[1]);
        }

        [Fact]
        public void PresetRecallJob_ChangesTheDevicePresetAndTheDeviceSeesTheUpdate()
        {
            _standIn.LoadPreset(3, 0, "Night", "C3");
            EvlerioPhysicalDevice device = StartDevice();
            ManualResetEventSlim updated = new ManualResetEventSlim();
            device.DeviceLastPresetRecallUpdate += (sender, preset) => updated.Set();

            device.ApplyPreset(3);

            Assert.True(updated.Wait(TIMEOUT_MSEC));
            Assert.Equal(3, _standIn.LastPreset);
            Assert.Equal(3, device.GetDeviceLastRecalledPreset());
        }

        /// <summary>
        /// The forced upload (UploadProject): the job ends by running the new netlist, and the program
        /// is ready once the device reports it renewed (what the loading dialog waits for).
        /// </summary>
        [Fact]
        public void NetlistSchematicUploadJob_InfoReadShowsTheUploadedSizeAndHash()
        {
            EvlerioPhysicalDevice device = StartDevice();

            string files = UploadProject(device);

            byte[] netlist = new byte[4096];
            Array.Copy(File.ReadAllBytes(files + "NetlistData.dat"), netlist, netlist.Length);
            byte[] schematic = File.ReadAllBytes(files + "Schematic.xml");
            byte[] thirdParty = File.ReadAllBytes(files + "rdParty.dat");
            uint size = 0;
            string hash = null;
            Assert.True(_client.SynchronizedNetlistInfoReadClient(device, ref size, ref hash));
            Assert.Equal(4096u, size);
            Assert.Equal(EvlerioUtility.GenerateArrayHashCode(netlist), hash);
            Assert.True(_client.SynchronizedSchematicInfoReadClient(device, ref size, ref hash));
            Assert.Equal((uint)schematic.Length, size);
            Assert.Equal(EvlerioUtility.GenerateArrayHashCode(schematic), hash);
            Assert.Equal(netlist, _standIn.NetlistData);
            Assert.Equal(thirdParty, _standIn.ThirdParty);
            Assert.Equal("Opening", _standIn.GetPresetName(0));
            Assert.Equal(0, _standIn.GetPresetEnable(0));
            Assert.Equal("Stage Right", _standIn.Name);
        }

        [Fact]
        public void RenameJob_ChangesTheDeviceNameAndTheDeviceSeesIt()
        {
            EvlerioPhysicalDevice device = StartDevice();
            string message = null;

            Assert.True(device.StartDeviceNameLoad("Stage Right", ref message));

            Assert.True(WaitFor(() => _standIn.Name == "Stage Right"));
            Assert.True(WaitFor(() => device.GetDeviceName() == "Stage Right"));
        }

        [Fact]
        public void PasswordJob_SetsTheDevicePasswordWhichThenUnlocksIt()
        {
            EvlerioPhysicalDevice device = StartDevice();

            Assert.True(device.StartDevicePasswordLoad("1234"));

            Assert.True(WaitFor(() => _standIn.Password0 == "1234"));
            Assert.True(WaitFor(device.IsDeviceHasPassword));
            device.SetDeviceAuthentication("1234");
            Assert.False(device.IsDeviceLocked());
        }

        [Fact]
        public void WrongPassword_LeavesTheDeviceLocked()
        {
            EvlerioPhysicalDevice device = StartDevice();
            // A password set at the device itself shows after a Refresh.
            _standIn.SetPassword0("1234");
            Refresh();
            Assert.True(WaitFor(device.IsDeviceHasPassword));

            device.SetDeviceAuthentication("4321");

            Assert.True(device.IsDeviceLocked());
        }

        [Fact]
        public void FlashJob_TurnsTheDeviceFlashOnAndTheHeartbeatReportsIt()
        {
            EvlerioPhysicalDevice device = StartDevice();
            string message = null;

            Assert.True(device.StartDeviceSetFlashStatus(1, ref message));

            Assert.True(WaitFor(() => _standIn.Flashing));
            Assert.True(WaitFor(device.IsFlashing));
        }

        [Fact]
        public void MuteJob_MutesTheDeviceAndTheHeartbeatReportsIt()
        {
            EvlerioPhysicalDevice device = StartDevice();
            string message = null;

            Assert.True(device.StartDeviceSetMuteStatus(1, ref message));

            Assert.True(WaitFor(() => _standIn.Muted));
            Assert.True(WaitFor(device.IsMute));
        }

        [Fact]
        public void ResetJob_TheDeviceGoesOfflineAndComesBackWithoutItsFlash()
        {
            EvlerioPhysicalDevice device = StartDevice();
            string message = null;
            Assert.True(device.StartDeviceSetFlashStatus(1, ref message));
            Assert.True(WaitFor(device.IsFlashing));
            ManualResetEventSlim offline = new ManualResetEventSlim();
            ManualResetEventSlim online = new ManualResetEventSlim();
            device.DeviceStatusUpdate += (sender, e) =>
            {
                if (!e._online)
                    offline.Set();
                else if (offline.IsSet)
                    online.Set();
            };

            // The program's keep-alive monitor (started with the callbacks) takes it offline.
            device.ResetDevice();

            Assert.True(offline.Wait(TIMEOUT_MSEC));
            Assert.True(online.Wait(TIMEOUT_MSEC));
            Assert.True(WaitFor(() => !device.IsFlashing()));
        }

        [Fact]
        public void ClockSyncJob_SetsTheDeviceClockAndClearsTheClockError()
        {
            EvlerioPhysicalDevice device = StartDevice();
            Assert.True(WaitFor(device.IsClockError));

            Assert.True(device.StartDeviceSyncRTC());

            Assert.True(WaitFor(() => _standIn.ClockSet));
            Assert.InRange((_standIn.Clock - DateTime.Now).TotalSeconds, -5, 5);
            Assert.True(WaitFor(() => !device.IsClockError()));
        }

        /// <summary>
        /// DNS, time-zone and e-mail set-up show in the device's centre info; after the Ethernet set-up
        /// the device reports its new address and answers there.
        /// </summary>
        [Fact]
        public void NetworkSetupJobs_ChangeTheDeviceAddressDnsTimeZoneAndEmail()
        {
            EvlerioPhysicalDevice device = StartDevice();
            byte[] ip = _deviceIp.GetAddressBytes();
            ip[2] = 1;
            byte[] gateway = { 127, 0, 1, 1 };
            byte[] mask = { 255, 255, 255, 0 };

            Assert.True(device.StartDeviceDNSSetup(new byte[] { 127, 0, 1, 53 }));
            Assert.True(WaitFor(() => CentreInfo(device)?[0] == "127.0.1.53"));
            Assert.True(device.StartDeviceTimeZoneSetup("Europe/Vienna", true));
            Assert.True(WaitFor(() => CentreInfo(device)?[1] == "Europe/Vienna"));
            Assert.True(device.StartDeviceEmailSetup("ops@hall", "dsp@hall", "smtp.hall", "25", "dsp", "secret"));
            Assert.True(WaitFor(() => CentreInfo(device)?[8] == "secret"));
            Assert.True(device.StartDeviceEthernetInfoLoad(ip, gateway, mask, false,
                new byte[4], new byte[4], new byte[4], false, new byte[4], new byte[4], new byte[4], false));

            Assert.True(WaitFor(() => device.GetDeviceIp()[2] == 1));
            Assert.Equal(ip, device.GetDeviceIp());
            Assert.Equal(gateway, device.GetDeviceGateway());
            Assert.Equal(mask, device.GetDeviceSubnetMask());
            Assert.Equal(new[] { "127.0.1.53", "Europe/Vienna", "True", "ops@hall", "dsp@hall", "smtp.hall", "25", "dsp", "secret" },
                CentreInfo(device));
        }

        [Fact]
        public void ClearUserDataJob_ClearsPresetsAndPassword()
        {
            _standIn.LoadPreset(5, 0, "Show", "D4");
            _standIn.SetPassword0("1234");
            EvlerioPhysicalDevice device = StartDevice();
            // The job ends, once the device has replied, by taking the device offline (it restarts).
            ManualResetEventSlim offline = new ManualResetEventSlim();
            device.DeviceStatusUpdate += (sender, e) => { if (!e._online) offline.Set(); };

            Assert.True(device.StartDeviceClearAllUserData());

            Assert.True(WaitFor(() => _standIn.Password0 == ""));
            Assert.Equal("Preset 6", _standIn.GetPresetName(5));
            Assert.Equal(1, _standIn.GetPresetEnable(5));
            Assert.True(offline.Wait(TIMEOUT_MSEC));
        }

        [Fact]
        public void SiteManagerBackupJob_FileIsListedReadBackAndDeleted()
        {
            EvlerioPhysicalDevice device = StartDevice();
            string remote = "project_files/Hall/v1.pjxml";
            string local = _dir + "v1.pjxml";
            byte[] content = Pattern(10000, 5);
            File.WriteAllBytes(local, content);
            AutoResetEvent done = new AutoResetEvent(false);
            device.DeviceFileLoadAllDone += (sender, e) => done.Set();
            device.DeviceFileReadAllDone += (sender, e) => done.Set();
            device.DeviceFileDeleteAllDone += (sender, e) => done.Set();

            Assert.True(device.StartDeviceFileListLoad(new[] { local }, new[] { remote }));
            Assert.True(done.WaitOne(TIMEOUT_MSEC));
            Assert.Equal(content, _standIn.GetFile(remote));

            string list = _dir + "project_files.xml";
            Assert.True(device.StartDeviceProjectListRead(list, DeviceStandIn.PROJECT_LIST_FILE));
            Assert.True(done.WaitOne(TIMEOUT_MSEC));
            XPathNavigator project = new XPathDocument(list).CreateNavigator().SelectSingleNode("PROJECT_TREE/DIRECTORY[NAME='Hall']/FILE");
            Assert.Equal("v1.pjxml", project.Value);

            string back = _dir + "back.pjxml";
            Assert.True(device.StartDeviceFileListRead(new[] { back }, new[] { remote }));
            Assert.True(done.WaitOne(TIMEOUT_MSEC));
            Assert.Equal(content, File.ReadAllBytes(back));

            Assert.True(device.StartDeviceFileListDelete(new[] { remote }));
            Assert.True(done.WaitOne(TIMEOUT_MSEC));
            Assert.Null(_standIn.GetFile(remote));
        }

        /// <summary>
        /// The site master's sync (NeutrinoSiteMasterDeviceContainer -> StartDeviceWebServerFileListLoad)
        /// clears the site manager's configuration, loads the new files and reloads it: a configuration
        /// file the sync did not send is gone, the project backups stay.
        /// </summary>
        [Fact]
        public void SiteManagerSyncJob_ReplacesTheConfigurationAndKeepsTheProjectBackups()
        {
            EvlerioPhysicalDevice device = StartDevice();
            string local = _dir + "file";
            File.WriteAllBytes(local, Pattern(3000, 5));
            AutoResetEvent loaded = new AutoResetEvent(false);
            device.DeviceFileLoadAllDone += (sender, e) => loaded.Set();
            Assert.True(device.StartDeviceFileListLoad(new[] { local, local }, new[] { "project_files/Hall/v1.pjxml", "../conf/old.conf" }));
            Assert.True(loaded.WaitOne(TIMEOUT_MSEC));

            // The job ends, after the files, by setting the device name and raising DeviceReady.
            ManualResetEventSlim ready = new ManualResetEventSlim();
            device.DeviceFileLoadAllDone += (sender, e) => ready.Reset();
            device.DeviceReady += (sender, e) => ready.Set();

            Assert.True(device.StartDeviceWebServerFileListLoad("Stage Left", new[] { local }, new[] { "../conf/project.conf" }));

            Assert.True(loaded.WaitOne(TIMEOUT_MSEC));
            Assert.True(ready.Wait(TIMEOUT_MSEC));
            string hash = null;
            uint size = 1;
            Assert.True(_client.SynchronizedFileInfoReadClient(device, "../conf/old.conf", ref hash, ref size));
            Assert.Equal(0u, size);
            Assert.True(_client.SynchronizedFileInfoReadClient(device, "../conf/project.conf", ref hash, ref size));
            Assert.Equal(3000u, size);
            Assert.True(_client.SynchronizedFileInfoReadClient(device, "project_files/Hall/v1.pjxml", ref hash, ref size));
            Assert.Equal(3000u, size);
        }

        /// <summary>
        /// The device runs the upgrade and comes up uninitialized, which its device info tells the
        /// program; the program's initialize request (EvlerioDevice.StartDeviceInitialized) clears it.
        /// </summary>
        [Fact]
        public void FirmwareUploadJob_TheDeviceComesUpUninitializedUntilTheProgramInitializesIt()
        {
            EvlerioPhysicalDevice device = StartDevice();
            byte[] image = Pattern(4096, 9);
            string message = null;
            ManualResetEventSlim uninitialized = new ManualResetEventSlim();
            ManualResetEventSlim initialized = new ManualResetEventSlim();
            NetworkDeviceInfoEventHandler info = (sender, e) =>
            {
                if (e._deviceID != device.GetDeviceID())
                    return;
                if (e._deviceIDObject.GetDeviceUnInitialized())
                    uninitialized.Set();
                else if (uninitialized.IsSet)
                    initialized.Set();
            };
            EvlerioConfigMessageUDPServer.DeviceInfoUpdate += info;
            try
            {
                Assert.True(device.StartDeviceFirmwareUpload(image, 0, ref message));

                Assert.True(uninitialized.Wait(TIMEOUT_MSEC));
                Assert.Equal(image, _standIn.Firmware);
                device.StartDeviceInitialized();
                Assert.True(initialized.Wait(TIMEOUT_MSEC));
            }
            finally
            {
                EvlerioConfigMessageUDPServer.DeviceInfoUpdate -= info;
            }
        }

        [Fact]
        public void DeviceOffline_CommandFailsAfterItsRetries()
        {
            EvlerioPhysicalDevice device = StartDevice();
            _standIn.Stop();

            Assert.False(_client.SynchronizedDeviceNameWriteClient(device, "Stage Right"));
        }

        [Fact]
        public void ReplyWithNonZeroResult_FileTheDeviceDoesNotHoldIsNotDeleted()
        {
            EvlerioPhysicalDevice device = StartDevice();

            Assert.False(_client.SynchronizedFileDeleteClient(device, "project_files/Hall/none.pjxml"));
        }
    }
}
