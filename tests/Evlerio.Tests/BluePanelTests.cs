using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.Network;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Xunit;

namespace Evlerio.Tests
{
    /// <summary>
    /// Remote management of the BluePanel PC: BlueBridge sends its requests with
    /// EvlerioConfigMessageTCPClient to BluePanel's EvlerioConfigMessageTCPServer (started in
    /// MainWindow). The two are different machines, each with its own MAC in the static
    /// EvlerioSystemSettings, and the server ignores requests from its own MAC: so the panel PC
    /// runs on a second load of the library (an AssemblyLoadContext of its own), set up in
    /// MainWindow's order, and this test is BlueBridge. The panel PC's handlers of the events
    /// are WPF; the test asserts the events the server raises and the files it has written.
    /// </summary>
    public class BluePanelRemoteManagementTests : IDisposable
    {
        private const int TIMEOUT_MSEC = 10000;
        private static readonly byte[] PanelPcMac = { 0x02, 0x42, 0x50, 0x00, 0x00, 0x02 };
        private static readonly byte[] DesignerMac = { 0x02, 0x42, 0x42, 0x00, 0x00, 0x01 };
        private static readonly IPAddress Address = new IPAddress(new byte[] { 127, 0, 0, 58 });

        private readonly string _dir;
        private readonly Assembly _panelPcLibrary;
        private readonly object _server;
        private readonly EvlerioConfigMessageTCPClient _designer = new EvlerioConfigMessageTCPClient();
        private readonly EvlerioDeviceID _panelPc = new EvlerioDeviceID();
        private readonly BlockingCollection<dynamic> _named = new BlockingCollection<dynamic>();
        private readonly BlockingCollection<dynamic> _flashing = new BlockingCollection<dynamic>();
        private readonly BlockingCollection<dynamic> _reset = new BlockingCollection<dynamic>();
        private readonly byte[] _savedMac = EvlerioSystemSettings._macAddress;
        private readonly int _savedPort = EvlerioNetwork._deviceTCPPort;

        public BluePanelRemoteManagementTests()
        {
            _dir = Path.Combine(Path.GetTempPath(), "bluepanel-remote-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(_dir);
            TcpListener free = new TcpListener(Address, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            // The panel PC: its address, MAC and folders, the callbacks and the device manager,
            // the server's events, then the server.
            _panelPcLibrary = new AssemblyLoadContext("BluePanel PC").LoadFromAssemblyPath(typeof(EvlerioSystemSettings).Assembly.Location);
            SetOnPanelPc(typeof(EvlerioSystemSettings), nameof(EvlerioSystemSettings._localIpAddress), Address.GetAddressBytes());
            SetOnPanelPc(typeof(EvlerioSystemSettings), nameof(EvlerioSystemSettings._macAddress), PanelPcMac);
            SetOnPanelPc(typeof(EvlerioSystemSettings), nameof(EvlerioSystemSettings._user_data_directory), _dir);
            SetOnPanelPc(typeof(EvlerioSystemSettings), nameof(EvlerioSystemSettings._user_system_directory), _dir);
            SetOnPanelPc(typeof(EvlerioConfigMessageTCPServer), nameof(EvlerioConfigMessageTCPServer._serverPort), port);
            CallOnPanelPc(typeof(EvlerioDeviceProxyObject), nameof(EvlerioDeviceProxyObject.SetUpCallback));
            CallOnPanelPc(typeof(EvlerioDeviceManager), nameof(EvlerioDeviceManager.Initialize));
            Listen(nameof(EvlerioConfigMessageTCPServer.DeviceNameSet), _named);
            Listen(nameof(EvlerioConfigMessageTCPServer.DeviceFlashingChanged), _flashing);
            Listen(nameof(EvlerioConfigMessageTCPServer.DeviceResetRequest), _reset);
            _server = Activator.CreateInstance(OnPanelPc(typeof(EvlerioConfigMessageTCPServer)));
            ((dynamic)_server).StartServer();

            // BlueBridge reaches the panel PC like a device.
            EvlerioSystemSettings._macAddress = DesignerMac;
            EvlerioNetwork._deviceTCPPort = port;
            EvlerioNetwork.StartNetworkService();
            _panelPc.SetDeviceMac(PanelPcMac);
            _panelPc.SetDeviceIp(Address.GetAddressBytes());
        }

        public void Dispose()
        {
            // File > Exit on the panel PC (MainWindow_Closing) stops the server and the keep-alive
            // monitor; BlueBridge hangs up. The server thread is a foreground thread: waited for.
            ((dynamic)_server).StopServer();
            EvlerioNetwork.StopNetworkService();
            ServerThread().Join(TIMEOUT_MSEC);
            CallOnPanelPc(typeof(EvlerioDeviceKeepAlive), nameof(EvlerioDeviceKeepAlive.Cleanup));
            EvlerioNetwork._deviceTCPPort = _savedPort;
            EvlerioSystemSettings._macAddress = _savedMac;
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        private Type OnPanelPc(Type type)
        {
            return _panelPcLibrary.GetType(type.FullName, true);
        }

        private void SetOnPanelPc(Type type, string field, object value)
        {
            OnPanelPc(type).GetField(field).SetValue(null, value);
        }

        private void CallOnPanelPc(Type type, string method)
        {
            OnPanelPc(type).GetMethod(method, Type.EmptyTypes).Invoke(null, null);
        }

        private void Listen(string serverEvent, BlockingCollection<dynamic> raised)
        {
            EventInfo info = OnPanelPc(typeof(EvlerioConfigMessageTCPServer)).GetEvent(serverEvent);
            Action<object, object> handler = (sender, e) => raised.Add(e);
            info.AddEventHandler(null, Delegate.CreateDelegate(info.EventHandlerType, handler.Target, handler.Method));
        }

        private static dynamic Next(BlockingCollection<dynamic> raised)
        {
            Assert.True(raised.TryTake(out dynamic e, TIMEOUT_MSEC));
            return e;
        }

        /// <summary>No API hands the server thread out; it is read by reflection only to wait for its end.</summary>
        private Thread ServerThread()
        {
            return (Thread)_server.GetType().GetField("_tcpServerThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_server);
        }

        [Fact]
        public void TestNameFlashAndReset_ReachThePanelPc()
        {
            Assert.True(_designer.SynchronizedTCPTestWriteClient(_panelPc));

            Assert.True(_designer.SynchronizedDeviceNameWriteClient(_panelPc, "Lobby Panel"));
            Assert.Equal("Lobby Panel", (string)Next(_named)._deviceIDObject.GetDeviceName());

            Assert.True(_designer.SynchronizedDeviceFlashWriteClient(_panelPc, 1));
            Assert.Equal(1, (int)Next(_flashing)._deviceStatusFlag);

            _designer.StartCPUResetDeviceClient(_panelPc);
            Next(_reset);
        }

        /// <summary>
        /// A PC panel upload lands where BluePanel's reloadPanel reads it (the user system folder),
        /// an image in the user data folder. The panel is larger than 64 KB (its frame carries the
        /// extended length); the message rounds its size up to a multiple of 8.
        /// </summary>
        [Fact]
        public void PanelAndImageUpload_AreWrittenWhereThePanelPcReadsThem()
        {
            byte[] panel = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<EVLERIO>\n" +
                "<NEUPANEL_PC_DEVICE COMP_NAME=\"Lobby\">\n<!--" + new string('x', 100001) + "-->\n</NEUPANEL_PC_DEVICE>\n</EVLERIO>");
            byte[] image = Encoding.ASCII.GetBytes("not really a PNG");

            Assert.True(_designer.SynchronizedNeuPanelWriteClient(_panelPc, "PCPanel.xml", (uint)panel.Length, panel));
            Assert.True(_designer.SynchronizedPanelImageWriteClient(_panelPc, "Logo.png", (uint)image.Length, image));

            Assert.Equal(panel, File.ReadAllBytes(_dir + "PCPanel.xml").Take(panel.Length));
            Assert.Equal(image, File.ReadAllBytes(_dir + "Logo.png"));
        }

        /// <summary>
        /// File > Exit on the panel PC (MainWindow_Closing) stops the server while BlueBridge is
        /// connected: the server thread must end rather than listen again (it is a foreground
        /// thread, so the program would not end).
        /// </summary>
        [Fact]
        public void Exit_EndsTheServerWhileBlueBridgeIsConnected()
        {
            Assert.True(_designer.SynchronizedTCPTestWriteClient(_panelPc));

            ((dynamic)_server).StopServer();

            Assert.True(ServerThread().Join(TIMEOUT_MSEC));
        }

        /// <summary>A request addressed to another machine is refused and raises nothing.</summary>
        [Fact]
        public void RequestForAnotherMachine_IsRefused()
        {
            EvlerioDeviceID other = new EvlerioDeviceID();
            other.SetDeviceMac(new byte[] { 0x02, 0x42, 0x50, 0x00, 0x00, 0x03 });
            other.SetDeviceIp(Address.GetAddressBytes());

            Assert.False(_designer.SynchronizedDeviceNameWriteClient(other, "Lobby Panel"));
            Assert.Empty(_named);
        }
    }
}
