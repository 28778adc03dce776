using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Xml.XPath;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.GalteRel;
using Evlerio.GalteRel.Controls;
using Evlerio.Messaging;
using Evlerio.Network;
using Evlerio.ObjectID;
using Evlerio.Stubs;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// BluePanel's device jobs on the example panel application it ships
    /// (002_BluePanel/System/Samples/BluePanelExample.appxml), against the device stand-in on a
    /// loopback address of its own for each test. The panel, its menus and the progress dialog are
    /// WPF; the tests call, in the handlers' order, what those call: the application's device
    /// signature and the dial's DSP link (EvlerioDSPControlID, as BaseControl.LoadXML reads it),
    /// EvlerioDevice, EvlerioDSPProxyObject and the network classes.
    /// </summary>
    public class BluePanelDeviceTests : IClassFixture<DeviceTestBench>, IDisposable
    {
        private const int TIMEOUT_MSEC = 30000;
        private static readonly byte[] PcMac = { 0x02, 0x42, 0x50, 0x00, 0x00, 0x01 };
        private static int _testNumber;

        private readonly string _dir;
        private readonly IPAddress _deviceIp;
        private readonly DeviceStandIn _standIn;
        private readonly XPathNavigator _application;
        private readonly string _savedUserData = EvlerioSystemSettings._user_data_directory;
        private readonly string _savedUserSystem = EvlerioSystemSettings._user_system_directory;
        private readonly string _savedAppName = EvlerioSystemSettings._application_name;
        private readonly byte[] _savedMac = EvlerioSystemSettings._macAddress;
        private readonly object _savedSystemDevice = EvlerioSystemSettings._systemDevice;
        private readonly string _savedUdpAddress = EvlerioConfigMessageUDPClient._udpDestinationAddress;
        private readonly int _savedUdpPort = EvlerioConfigMessageUDPClient._udpDestinationPort;
        private readonly int _savedTcpPort = EvlerioNetwork._deviceTCPPort;

        public BluePanelDeviceTests(DeviceTestBench bench)
        {
            int n = Interlocked.Increment(ref _testNumber);
            _dir = Path.Combine(Path.GetTempPath(), "bluepanel-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(_dir);
            // MainWindow's start: settings (LoadXML names the application), the libraries, the PC's
            // MAC and system device, the network service.
            EvlerioSystemSettings._application_name = "BluePanel";
            EvlerioSystemSettings._user_data_directory = _dir;
            EvlerioSystemSettings._user_system_directory = _dir;
            Assert.True(ComponentLibraryManager.Initialize());
            EvlerioSystemSettings._macAddress = PcMac;
            EvlerioDeviceID pc = new EvlerioDeviceID();
            pc.SetDeviceMac(PcMac);
            EvlerioSystemSettings._systemDevice = pc;
            EvlerioNetwork.StartNetworkService();

            _deviceIp = new IPAddress(new byte[] { 127, 0, 0, (byte)(60 + n) });
            _standIn = new DeviceStandIn(new byte[] { 0x02, 0x42, 0x50, 0x44, 0x00, (byte)n }, "Stage DSP", "NEUTRINO_A0808");
            _application = ExampleApplication();
        }

        public void Dispose()
        {
            _standIn.Stop();
            EvlerioNetwork.StopNetworkService();
            EvlerioDeviceProxyObject.RemoveDeviceProxy(_standIn.DeviceID);
            EvlerioSystemSettings._application_name = _savedAppName;
            EvlerioSystemSettings._user_data_directory = _savedUserData;
            EvlerioSystemSettings._user_system_directory = _savedUserSystem;
            EvlerioSystemSettings._macAddress = _savedMac;
            EvlerioSystemSettings._systemDevice = _savedSystemDevice;
            EvlerioConfigMessageUDPClient._udpDestinationAddress = _savedUdpAddress;
            EvlerioConfigMessageUDPClient._udpDestinationPort = _savedUdpPort;
            EvlerioNetwork._deviceTCPPort = _savedTcpPort;
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// The shipped example, read as PanelApplicationContainer.LoadPanelApplicationXML does
        /// (the first EVLERIO/PANEL_APPLICATION).
        /// </summary>
        private static XPathNavigator ExampleApplication([CallerFilePath] string sourceFile = "")
        {
            string file = Path.Combine(Path.GetDirectoryName(sourceFile), "..", "..",
                "002_BluePanel", "System", "Samples", "BluePanelExample.appxml");
            return new XPathDocument(file).CreateNavigator().SelectSingleNode("EVLERIO/PANEL_APPLICATION");
        }

        /// <summary>BaseControl.LoadXML: each DSP_CONTROL child of a panel control becomes an EvlerioDSPControlID.</summary>
        private EvlerioDSPControlID DialLink(string panel, string dial)
        {
            EvlerioDSPControlID link = new EvlerioDSPControlID();
            link.LoadXML(_application.SelectSingleNode(
                "NEUPANEL_PC_DEVICE/PC_PANEL[@COMP_NAME='" + panel + "']/COMPONENT[@COMP_NAME='" + dial + "']/DSP_CONTROL"));
            return link;
        }

        private static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < TIMEOUT_MSEC)
            {
                if (condition())
                    return true;
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>The device is switched on: it announces itself and its heartbeat brings it online.</summary>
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
            Assert.True(WaitFor(device.IsOnline));
            // That heartbeat also starts the device's online check (deviceCheckAndGetNetlistSchematic),
            // which replaces the device's netlist and schematic buffers with what the device holds;
            // a job starts once the device has answered it (the check holds the buffers' lock till done).
            Assert.True(WaitFor(() => _standIn.SchematicInfoReadCount >= 1));
            return device;
        }

        /// <summary>
        /// Devices > Connect > device (PanelDeviceConnectMenu.deviceConnect_Handler): the device
        /// holds another netlist and schematic than the application's signature, so the signature is
        /// saved to the device's files and uploaded (the job ends by running the new netlist); then
        /// the panels' controls are bound to the device (NeuPanelDeviceContainer.RemapDSPProxy).
        /// </summary>
        private EvlerioDSPProxyObject Connect(EvlerioPhysicalDevice device, EvlerioDSPControlID dial)
        {
            EvlerioDeviceSignature signature = new EvlerioDeviceSignature();
            signature.LoadXML(_application.SelectSingleNode("DEVICE_SIGNATURE"));
            Assert.Equal(device.GetDeviceModelName(), signature.GetModelName());
            Assert.False(device.IsDeviceLocked());
            Assert.NotEqual(signature.GetSchematicHash(), device.GetDeviceSchematicHash());

            Assert.True(signature.SaveCompiledDataToDevice(device.GetDeviceID()));
            string message = null;
            Assert.True(device.StartDeviceNetlistSchematicLoad(device.GetDeviceName(), true, ref message), message);
            Assert.True(WaitFor(() => _standIn.NetlistRunCount == 1));

            // What the next connect compares: the device now holds the application's netlist and schematic.
            Assert.Equal(signature.GetNetlistSize(), _standIn.NetlistSize);
            Assert.Equal(signature.GetNetlistHash(), _standIn.NetlistHash);
            Assert.Equal(signature.GetSchematicSize(), _standIn.SchematicSize);
            Assert.Equal(signature.GetSchematicHash(), _standIn.SchematicHash);

            return dial.ReMapDSPProxy(signature.GetProjectPermID(), device.GetDeviceID());
        }

        /// <summary>
        /// The connect job, then a turn of the bound dial (EvlerioGenericDial -> BaseControl.updateNetworkValue
        /// -> EvlerioDSPControlID.UpdateNetworkValue) reaches the device. Fails while the signature
        /// does not write the "&lt;id&gt;rdParty.dat" file that the upload requires.
        /// </summary>
        [Fact]
        public void ConnectJob_UploadsTheApplicationAndTheBoundDialDrivesTheDevice()
        {
            EvlerioPhysicalDevice device = StartDevice();
            EvlerioDSPControlID dial = DialLink("Main", "Gain 1");

            Assert.NotNull(Connect(device, dial));
            dial.UpdateNetworkValue(-20, 1);

            int value = 0;
            Assert.True(WaitFor(() => _standIn.TryGetParameter(dial.GenerateDSPObjectKey(), out value)));
            Assert.Equal(-20, value);
        }

        /// <summary>
        /// A preset button (EvlerioPresetButton -> EvlerioDevice.ApplyPreset) recalls the
        /// application's preset "Speech"; the device reports the recall, the PC reads the device's
        /// current values and the bound dials show the preset's values (EvlerioDevice.applyDeviceCurrentValue).
        /// </summary>
        [Fact]
        public void PresetRecall_BoundDialsShowThePresetsValues()
        {
            EvlerioPhysicalDevice device = StartDevice();
            EvlerioDSPControlID dial = DialLink("Main", "Gain 1");
            EvlerioDSPControlID serviceDial = DialLink("Service", "Gain 2");
            EvlerioDSPProxyObject proxy = Connect(device, dial);
            EvlerioDSPProxyObject serviceProxy = serviceDial.ReMapDSPProxy(1, device.GetDeviceID());
            Assert.Equal(0, proxy.GetUIValue());

            device.ApplyPreset(1);

            Assert.True(WaitFor(() => proxy.GetUIValue() == -6 && serviceProxy.GetUIValue() == -6));
            Assert.Equal(1, _standIn.LastPreset);
        }

        /// <summary>
        /// Meters and values the device pushes (UDP to the DSP data port, EvlerioDSPMessageUDPServer)
        /// reach the bound dial.
        /// </summary>
        [Fact]
        public void PushedDeviceValue_ReachesTheBoundDial()
        {
            EvlerioPhysicalDevice device = StartDevice();
            EvlerioDSPControlID dial = DialLink("Main", "Gain 1");
            EvlerioDSPProxyObject proxy = dial.ReMapDSPProxy(1, device.GetDeviceID());
            int port;
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            EvlerioDSPMessageUDPServer server = new EvlerioDSPMessageUDPServer(port);
            server.StartServer();
            try
            {
                // The device sends its values again and again; the first may come before the server listens.
                Assert.True(WaitFor(() =>
                {
                    PushFromDevice(device, dial, -30, port);
                    return proxy.GetUIValue() == -30;
                }));
            }
            finally
            {
                server.StopServer();
            }
        }

        /// <summary>A DSP write frame from the device to this PC, as the device sends its values.</summary>
        private static void PushFromDevice(EvlerioDeviceID device, EvlerioDSPParameterID param, int value, int port)
        {
            EvlerioDeviceID pc = new EvlerioDeviceID();
            pc.SetDeviceMac(PcMac);
            EvlerioDSPWriteMessage push = new EvlerioDSPWriteMessage();
            push.LoadMessage(pc, param, value);
            push.LoadMessageHeaderSourceID(device.GetDeviceMac());
            byte[] frame = NetworkPeer.Frame(push);
            using (UdpClient sender = new UdpClient())
                sender.Send(frame, frame.Length, new IPEndPoint(IPAddress.Loopback, port));
        }
    }

    /// <summary>
    /// Remote management of the BluePanel PC: BlueBridge reaches it like a device, on TCP 10001
    /// (EvlerioConfigMessageTCPServer, started in MainWindow). The test is BlueBridge: it sends the
    /// request frames with the project's message classes, from its own MAC to the panel PC's, and
    /// reads the replies. The events are joined as MainWindow joins them (name -> the system device,
    /// flashing -> the settings flag, reset -> reloadPanel); uploads go through
    /// EvlerioDeviceProxyObject to EvlerioDeviceManager, which writes the files.
    /// </summary>
    public class BluePanelRemoteManagementTests : IClassFixture<DeviceTestBench>, IDisposable
    {
        private const int TIMEOUT_MSEC = 10000;
        private static readonly byte[] PanelPcMac = { 0x02, 0x42, 0x50, 0x00, 0x00, 0x02 };
        private static readonly byte[] DesignerMac = { 0x02, 0x42, 0x42, 0x00, 0x00, 0x01 };

        private readonly string _dir;
        private readonly EvlerioConfigMessageTCPServer _server = new EvlerioConfigMessageTCPServer();
        private readonly EvlerioPhysicalDevice _systemDevice = new EvlerioPhysicalDevice();
        private readonly EvlerioDeviceID _panelPc = new EvlerioDeviceID();
        private readonly IPAddress _address = new IPAddress(new byte[] { 127, 0, 0, 58 });
        private readonly int _port;
        private readonly ManualResetEventSlim _reset = new ManualResetEventSlim();
        private readonly ManualResetEventSlim _flashing = new ManualResetEventSlim();
        private readonly ManualResetEventSlim _named = new ManualResetEventSlim();
        private readonly string _savedUserData = EvlerioSystemSettings._user_data_directory;
        private readonly string _savedUserSystem = EvlerioSystemSettings._user_system_directory;
        private readonly string _savedInstall = EvlerioSystemSettings._application_install_directory;
        private readonly byte[] _savedMac = EvlerioSystemSettings._macAddress;
        private readonly byte[] _savedLocalIp = EvlerioSystemSettings._localIpAddress;
        private readonly int _savedPort = EvlerioConfigMessageTCPServer._serverPort;
        private readonly bool _savedFlashing = EvlerioSystemSettings._deviceFlashing;
        private readonly Thread _serverThread;
        private TcpClient _designer;

        public BluePanelRemoteManagementTests(DeviceTestBench bench)
        {
            _dir = Path.Combine(Path.GetTempPath(), "bluepanel-remote-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(_dir);
            EvlerioSystemSettings._user_data_directory = _dir;
            EvlerioSystemSettings._user_system_directory = _dir;

            // MainWindow's start: the system device from the install folder, the chosen local
            // address and the MAC, the server events, then the server.
            EvlerioSystemSettings._application_install_directory = Path.Combine(AppContext.BaseDirectory, "System") + Path.DirectorySeparatorChar;
            Assert.True(_systemDevice.LoadSystemDevice());
            EvlerioSystemSettings._macAddress = PanelPcMac;
            EvlerioSystemSettings._localIpAddress = _address.GetAddressBytes();
            _systemDevice.SetDeviceMac(PanelPcMac);
            _panelPc.SetDeviceMac(PanelPcMac);
            _panelPc.SetDeviceIp(_address.GetAddressBytes());

            TcpListener free = new TcpListener(_address, 0);
            free.Start();
            _port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            EvlerioConfigMessageTCPServer._serverPort = _port;
            EvlerioConfigMessageTCPServer.DeviceResetRequest += ResetRequest;
            EvlerioConfigMessageTCPServer.DeviceNameSet += NameSet;
            EvlerioConfigMessageTCPServer.DeviceFlashingChanged += FlashingChanged;
            _server.StartServer();
            // No API hands the server thread out; it is read by reflection only to wait for its end.
            _serverThread = (Thread)typeof(EvlerioConfigMessageTCPServer)
                .GetField("_tcpServerThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_server);
        }

        public void Dispose()
        {
            // The server thread is a foreground thread: StopServer (as MainWindow_Closing), then
            // BlueBridge hangs up, and the thread is waited for (bounded).
            _server.StopServer();
            _designer?.Close();
            _serverThread.Join(TIMEOUT_MSEC);
            EvlerioConfigMessageTCPServer.DeviceResetRequest -= ResetRequest;
            EvlerioConfigMessageTCPServer.DeviceNameSet -= NameSet;
            EvlerioConfigMessageTCPServer.DeviceFlashingChanged -= FlashingChanged;
            EvlerioConfigMessageTCPServer._serverPort = _savedPort;
            EvlerioSystemSettings._deviceFlashing = _savedFlashing;
            EvlerioSystemSettings._user_data_directory = _savedUserData;
            EvlerioSystemSettings._user_system_directory = _savedUserSystem;
            EvlerioSystemSettings._application_install_directory = _savedInstall;
            EvlerioSystemSettings._macAddress = _savedMac;
            EvlerioSystemSettings._localIpAddress = _savedLocalIp;
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        // MainWindow.netThread_DeviceResetRequestHandler: reloadPanel (WPF), here only noted.
        private void ResetRequest(object sender, EvlerioNetworkDeviceInfoEventArgs e)
        {
            _reset.Set();
        }

        // MainWindow.netThread_DeviceNameSetHandler
        private void NameSet(object sender, EvlerioNetworkDeviceInfoEventArgs e)
        {
            _systemDevice.SetDeviceName(e._deviceIDObject.GetDeviceName());
            _systemDevice.UpdateSystemDevice();
            _named.Set();
        }

        // MainWindow.netThread_DeviceFlashingChangeHandler (the logo is WPF)
        private void FlashingChanged(object sender, EvlerioNetworkDeviceInfoEventArgs e)
        {
            EvlerioSystemSettings._deviceFlashing = e._deviceStatusFlag == 0 ? false : true;
            _flashing.Set();
        }

        /// <summary>A command without data from BlueBridge to the panel PC; returns the reply.</summary>
        private EvlerioCPUCommandMessage Send(CPUPayloadCommand command)
        {
            EvlerioCPUCommandMessage request = new EvlerioCPUCommandMessage();
            request.PrepareCPUMessage(command, _panelPc, 0, 0);
            request.LoadMessageHeaderSourceID(DesignerMac);
            return Send(request);
        }

        /// <summary>Sends one request frame and reads the reply frame.</summary>
        private EvlerioCPUCommandMessage Send(EvlerioCPUMessage request)
        {
            if (_designer == null)
            {
                // StartServer only starts the thread; BlueBridge retries until it listens.
                Stopwatch watch = Stopwatch.StartNew();
                while (_designer == null)
                {
                    TcpClient client = new TcpClient();
                    try
                    {
                        client.Connect(_address, _port);
                        _designer = client;
                    }
                    catch (SocketException) when (watch.ElapsedMilliseconds < TIMEOUT_MSEC)
                    {
                        client.Close();
                        Thread.Sleep(20);
                    }
                }
                _designer.ReceiveTimeout = TIMEOUT_MSEC;
                _designer.SendTimeout = TIMEOUT_MSEC;
            }
            byte[] frame = new byte[request.MessageLength() + 2];
            Assert.True(request.WriteMessage(frame));
            NetworkStream stream = _designer.GetStream();
            stream.Write(frame, 0, frame.Length);
            byte[] replyFrame = NetworkPeer.ReadFrame(stream);
            Assert.NotNull(replyFrame);
            EvlerioCPUCommandMessage reply = new EvlerioCPUCommandMessage();
            Assert.True(reply.ReadMessage(replyFrame));
            Assert.Equal(DesignerMac, reply.MessageHeaderDestinationID());
            Assert.Equal(PanelPcMac, reply.MessageHeaderSourceID());
            return reply;
        }

        [Fact]
        public void TestNameFlashAndReset_AreAnsweredAndReachThePanel()
        {
            EvlerioCPUCommandMessage reply = Send(CPUPayloadCommand.CPU_WRITE_TCP_TEST_REQUEST);
            Assert.Equal(CPUPayloadCommand.CPU_WRITE_TCP_TEST_RESPONSE, reply.ReadCommandFromMessage());
            Assert.Equal(EvlerioMessage.X_RESULT_OK, reply.MessageHeaderResultCode());

            EvlerioCPUDeviceNameMessage name = new EvlerioCPUDeviceNameMessage();
            name.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_REQUEST, _panelPc, 0, 0);
            name.LoadMessageBuffer("Lobby Panel");
            name.LoadMessageHeaderSourceID(DesignerMac);
            reply = Send(name);
            Assert.Equal(CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_RESPONSE, reply.ReadCommandFromMessage());
            Assert.Equal(EvlerioMessage.X_RESULT_OK, reply.MessageHeaderResultCode());
            Assert.True(_named.Wait(TIMEOUT_MSEC));
            // The system device is written back to the user's SystemDevice.xml and loads with the new name.
            EvlerioPhysicalDevice reloaded = new EvlerioPhysicalDevice();
            Assert.True(reloaded.LoadSystemDevice());
            Assert.Equal("Lobby Panel", reloaded.GetDeviceName());

            EvlerioCPUActionMessage flash = new EvlerioCPUActionMessage();
            flash.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DEVICE_FLASH_REQUEST, _panelPc, 0, 0);
            flash.LoadMessageBuffer(1);
            flash.LoadMessageHeaderSourceID(DesignerMac);
            reply = Send(flash);
            Assert.Equal(CPUPayloadCommand.CPU_WRITE_DEVICE_FLASH_RESPONSE, reply.ReadCommandFromMessage());
            Assert.True(_flashing.Wait(TIMEOUT_MSEC));
            Assert.True(EvlerioSystemSettings._deviceFlashing);

            reply = Send(CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST);
            Assert.Equal(CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_RESPONSE, reply.ReadCommandFromMessage());
            Assert.Equal(EvlerioMessage.X_RESULT_OK, reply.MessageHeaderResultCode());
            Assert.True(_reset.Wait(TIMEOUT_MSEC));
        }

        /// <summary>
        /// A PC panel upload lands where reloadPanel reads it (the user system folder) and loads as
        /// reloadPanel loads it (NeuPanelPCDeviceContainer.LoadNeuPanelPCXML); an image lands in the
        /// user data folder. The panel is larger than 64 KB (its frame carries the extended length)
        /// and its length is no multiple of 8 (the message rounds the size up).
        /// </summary>
        [Fact]
        public void PanelAndImageUpload_AreWrittenWhereThePanelReadsThem()
        {
            byte[] panel = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<EVLERIO>\n" +
                "<NEUPANEL_PC_DEVICE COMP_NAME=\"Lobby\">\n<!--" + new string('x', 100001) + "-->\n</NEUPANEL_PC_DEVICE>\n</EVLERIO>");
            Assert.NotEqual(0, panel.Length % 8);
            EvlerioCPUPCPanelLoadMessage panelLoad = new EvlerioCPUPCPanelLoadMessage();
            panelLoad.PrepareCPUMessage(CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_REQUEST, _panelPc, 0, 0);
            panelLoad.LoadMessageBuffer("PCPanel.xml", (uint)panel.Length, panel);
            panelLoad.LoadMessageHeaderSourceID(DesignerMac);

            EvlerioCPUCommandMessage reply = Send(panelLoad);

            Assert.Equal(CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_RESPONSE, reply.ReadCommandFromMessage());
            Assert.Equal(EvlerioMessage.X_RESULT_OK, reply.MessageHeaderResultCode());
            string panelFile = EvlerioSystemSettings._user_system_directory + "PCPanel.xml";
            Assert.Equal(panel, File.ReadAllBytes(panelFile).Take(panel.Length));
            XPathNavigator pcDevice = new XPathDocument(panelFile).CreateNavigator().SelectSingleNode("EVLERIO/NEUPANEL_PC_DEVICE");
            Assert.Equal("Lobby", pcDevice.GetAttribute("COMP_NAME", string.Empty));

            byte[] image = Encoding.ASCII.GetBytes("not really a PNG");
            EvlerioCPUPCImageLoadMessage imageLoad = new EvlerioCPUPCImageLoadMessage();
            imageLoad.PrepareCPUMessage(CPUPayloadCommand.CPUPC_WRITE_PANEL_IMAGE_LOAD_REQUEST, _panelPc, 0, 0);
            imageLoad.LoadMessageBuffer("Logo.png", (uint)image.Length, image);
            imageLoad.LoadMessageHeaderSourceID(DesignerMac);

            reply = Send(imageLoad);

            Assert.Equal(EvlerioMessage.X_RESULT_OK, reply.MessageHeaderResultCode());
            Assert.Equal(image, File.ReadAllBytes(EvlerioSystemSettings._user_data_directory + "Logo.png"));
        }

        /// <summary>
        /// File > Exit (MainWindow_Closing) stops the server while BlueBridge is connected: closing
        /// the connection wakes the server thread, which must end rather than listen again (it is a
        /// foreground thread, so the program would not end).
        /// </summary>
        [Fact]
        public void Exit_EndsTheServerWhileBlueBridgeIsConnected()
        {
            Assert.Equal(EvlerioMessage.X_RESULT_OK, Send(CPUPayloadCommand.CPU_WRITE_TCP_TEST_REQUEST).MessageHeaderResultCode());

            _server.StopServer();

            Assert.True(_serverThread.Join(TIMEOUT_MSEC));
        }

        /// <summary>A request addressed to another machine is refused (result 1) and changes nothing.</summary>
        [Fact]
        public void RequestForAnotherMachine_IsRefused()
        {
            EvlerioCPUDeviceNameMessage name = new EvlerioCPUDeviceNameMessage();
            EvlerioDeviceID other = new EvlerioDeviceID();
            other.SetDeviceMac(new byte[] { 0x02, 0x42, 0x50, 0x00, 0x00, 0x03 });
            name.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_REQUEST, other, 0, 0);
            name.LoadMessageBuffer("Lobby Panel");
            name.LoadMessageHeaderSourceID(DesignerMac);

            EvlerioCPUCommandMessage reply = Send(name);

            Assert.Equal(CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_RESPONSE, reply.ReadCommandFromMessage());
            Assert.Equal(EvlerioMessage.X_RESULT_NOTOK, reply.MessageHeaderResultCode());
            Assert.False(_named.IsSet);
        }
    }
}
