// Stand-in for an audio DSP device (not the product). It lets the program's device jobs run on one
// machine: it listens on a loopback address and ports given to it, reads and writes every frame with
// the project's own message classes, and answers from the state it holds, which the requests change.
// UDP: device info at start and when asked, a status heartbeat every second, the last preset after a
// recall, "netlist renewed" after a netlist run. TCP: the CPU requests of EvlerioConfigMessageTCPClient
// and the DSP reads and writes of EvlerioDSPMessageTCPClient.
// The live values are one buffer in the layout of a preset: DSP writes and reads reach it through the
// netlist the device holds, a recall replaces it, the live-value read returns it.
// A reset or an upgrade run restarts the device: it is silent on UDP for RESTART_MSEC (long enough for
// the program to see it go offline), flash and mute are off, and after an upgrade run it comes up
// uninitialized until the uninit-flag request. An Ethernet write moves it to its new (loopback) address.
// The site manager's configuration is the files it holds: clearing it removes all but the project
// backups and their list.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using Evlerio.Messaging;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Stubs
{
    public class DeviceStandIn
    {
        #region Constants

        public const int PRESET_COUNT = 70;
        /// <summary>Preset number under which the program reads the live values.</summary>
        public const int CURRENT_VALUE_PRESET = 70;
        public const int PRESET_SIZE = 0x5200;
        public const int THIRD_PARTY_SIZE = 16 * CPU3rdPartyConfigLoadPayload.X_3RD_PARTY_CONFIG_SEGMENT_SIZE;
        public const string PROJECT_LIST_FILE = "project_files.xml";
        public const string PROJECT_FILE_PREFIX = "project_files/";
        public const string CLOCK_FORMAT = "yyyy-MM-ddTHH:mm:ss";
        /// <summary>Where a preset's (and the live) values start: four bytes, big-endian, per netlist row.</summary>
        public const int VALUE_OFFSET = 4608;

        /// <summary>
        /// Netlist tables in the order of EvlerioCPUNetlistLoadMessage.LoadMessageBuffer: data, perm ID,
        /// dynamic ID, module number, channel, aux, parameter, module type, default value, module name,
        /// network configuration; sizes as the program reads them back.
        /// </summary>
        public static readonly int[] NETLIST_TABLE_SIZES = { 4096, 1024, 1024, 8192, 8192, 8192, 8192, 4096, 16384, 4096, 1024 };

        // Heartbeat status flags, as EvlerioDevice reads them
        private const ushort STATUS_FLASHING = 0x0002;
        private const ushort STATUS_MUTE = 0x0004;
        private const ushort STATUS_RTC_ERROR = 0x0020;

        private const int HEARTBEAT_INTERVAL_MSEC = 1000;
        private const int RESTART_MSEC = 6000;
        private const int STOP_WAIT_MSEC = 2000;
        private const ushort RESPONSE_BIT = 0x8000;

        #endregion

        #region State

        private readonly object _lock = new object();
        private readonly byte[] _mac;
        private readonly EvlerioDeviceID _identity = new EvlerioDeviceID();
        private byte _lastPreset;
        private bool _flashing;
        private bool _muted;
        private bool _restarting;
        private bool _unInitialized;
        private int _netlistRunCount;
        private int _schematicInfoReadCount;
        private DateTime _clock = new DateTime(2000, 1, 1);
        private DateTime _clockSetAt = DateTime.Now;
        private bool _clockSet;
        private byte[] _dnsIp = new byte[4];
        private string _timeZone = "";
        private bool _ntpEnabled;
        private string[] _email = { "", "", "", "", "", "" };
        private byte[][] _netlist = NewNetlist();
        private string _netlistHash = "";
        private uint _netlistSize;
        private byte[] _schematic = new byte[0];
        private string _schematicHash = "";
        private uint _schematicSize;
        private byte[] _thirdParty = new byte[THIRD_PARTY_SIZE];
        private readonly byte[] _presetEnables = new byte[PRESET_COUNT];
        private readonly string[] _presetNames = new string[PRESET_COUNT];
        private readonly string[] _presetHashs = new string[PRESET_COUNT];
        private readonly byte[][] _presetData = new byte[PRESET_COUNT][];
        private byte[] _currentValues = new byte[PRESET_SIZE];
        private byte[] _firmware;
        private byte _firmwareLoadType;
        private readonly Dictionary<string, StoredFile> _files = new Dictionary<string, StoredFile>();

        private class StoredFile
        {
            public string Hash;
            public byte[] Data;
        }

        #endregion

        #region Transport

        private volatile TcpListener _listener;
        private volatile UdpClient _udp;
        private IPEndPoint _pcUdp;
        private volatile bool _running;
        private Thread _acceptThread;
        private Thread _udpThread;
        private Thread _heartbeatThread;
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private readonly List<Thread> _clientThreads = new List<Thread>();

        /// <summary>
        /// What one TCP connection is in the middle of: the request being answered and the data of a
        /// segmented transfer between its Begin and End.
        /// </summary>
        private class Session
        {
            public byte[] Frame;
            public EvlerioDeviceID Requester;
            public ushort Preset;
            public ushort Segment;
            public Action AfterReply;
            public byte[][] Netlist;
            public byte[] Schematic;
            public byte[] PresetBuffer;
            public ushort PresetNumber;
            public byte[] ThirdParty;
            public byte[] Firmware;
            public byte FirmwareLoadType;
            public string FileName;
            public StoredFile File;
            public StoredFile ReadFile;
        }

        #endregion

        // The hardware family's boot ID, which the device model library (XMLs/EvlerioDeviceModelComponentConf.xml) knows.
        private const ushort BOOT_ID = 0x0010;

        public DeviceStandIn(byte[] mac, string name, string modelName)
        {
            _mac = (byte[])mac.Clone();
            _identity.SetDeviceMac(_mac);
            _identity.SetDeviceName(name);
            _identity.SetDeviceModelName(modelName);
            _identity.SetDeviceVersion("1.0.0");
            _identity.SetDeviceBootID(BOOT_ID);
            _identity.SetDevicePassword0("");
            for (int i = 0; i < PRESET_COUNT; i++)
                ClearPreset(i);
        }

        #region Public state

        public int TcpPort { get; private set; }
        public int UdpPort { get; private set; }
        public ulong DeviceID { get { return _identity.GetDeviceID(); } }
        public string Name { get { lock (_lock) return _identity.GetDeviceName(); } }
        public string Password0 { get { lock (_lock) return _identity.GetPassword0(); } }
        public byte[] Ip { get { lock (_lock) return (byte[])_identity.GetDeviceIp().Clone(); } }
        public bool Dhcp { get { lock (_lock) return _identity.GetDeviceDHCP(); } }
        public ushort BootID { get { lock (_lock) return _identity.GetDeviceBootID(); } }
        public byte ConsoleApp { get { lock (_lock) return _identity.GetConsoleApp(); } }
        public byte LastPreset { get { lock (_lock) return _lastPreset; } }
        public bool Flashing { get { lock (_lock) return _flashing; } }
        public bool Muted { get { lock (_lock) return _muted; } }
        public int NetlistRunCount { get { lock (_lock) return _netlistRunCount; } }
        public int SchematicInfoReadCount { get { lock (_lock) return _schematicInfoReadCount; } }
        public bool ClockSet { get { lock (_lock) return _clockSet; } }
        public DateTime Clock { get { lock (_lock) return _clock + (DateTime.Now - _clockSetAt); } }
        public string NetlistHash { get { lock (_lock) return _netlistHash; } }
        public uint NetlistSize { get { lock (_lock) return _netlistSize; } }
        public byte[] NetlistData { get { lock (_lock) return (byte[])_netlist[0].Clone(); } }
        public string SchematicHash { get { lock (_lock) return _schematicHash; } }
        public uint SchematicSize { get { lock (_lock) return _schematicSize; } }
        public byte[] ThirdParty { get { lock (_lock) return (byte[])_thirdParty.Clone(); } }
        public byte[] Firmware { get { lock (_lock) return _firmware == null ? null : (byte[])_firmware.Clone(); } }
        public byte FirmwareLoadType { get { lock (_lock) return _firmwareLoadType; } }

        public byte GetPresetEnable(int preset) { lock (_lock) return _presetEnables[preset]; }
        public string GetPresetName(int preset) { lock (_lock) return _presetNames[preset]; }
        public string GetPresetHash(int preset) { lock (_lock) return _presetHashs[preset]; }

        public string[] GetFileNames()
        {
            lock (_lock)
            {
                string[] names = new string[_files.Count];
                _files.Keys.CopyTo(names, 0);
                return names;
            }
        }

        public byte[] GetFile(string name)
        {
            lock (_lock)
            {
                StoredFile file;
                return _files.TryGetValue(name, out file) ? (byte[])file.Data.Clone() : null;
            }
        }

        public void SetPassword0(string password)
        {
            lock (_lock) _identity.SetDevicePassword0(password);
        }

        /// <summary>
        /// Stores a preset as an upload would: enable byte, name and hash at the head of the data.
        /// </summary>
        public void LoadPreset(int preset, byte enable, string name, string hash)
        {
            byte[] data = new byte[PRESET_SIZE];
            data[0] = enable;
            Encoding.ASCII.GetBytes(name, 0, Math.Min(name.Length, 32), data, 1);
            Encoding.ASCII.GetBytes(hash, 0, Math.Min(hash.Length, 32), data, 33);
            lock (_lock)
            {
                StorePreset(preset, data);
                _presetEnables[preset] = enable;
            }
        }

        #endregion

        #region Start / Stop

        /// <summary>
        /// Listens on ip:tcpPort and ip:udpPort (0 picks a free port; TcpPort and UdpPort tell which)
        /// and sends its UDP messages to pcUdp. The device info it gives carries ip as its address.
        /// Loopback addresses only.
        /// </summary>
        public void Start(IPAddress ip, int tcpPort, int udpPort, IPEndPoint pcUdp)
        {
            if (!IPAddress.IsLoopback(ip) || !IPAddress.IsLoopback(pcUdp.Address))
                throw new ArgumentException("DeviceStandIn: loopback addresses only");
            _pcUdp = pcUdp;
            lock (_lock) _identity.SetDeviceIp(ip.GetAddressBytes());

            _listener = new TcpListener(ip, tcpPort);
            _listener.Start();
            TcpPort = ((IPEndPoint)_listener.LocalEndpoint).Port;

            _udp = new UdpClient(new IPEndPoint(ip, udpPort));
            UdpPort = ((IPEndPoint)_udp.Client.LocalEndPoint).Port;

            _running = true;
            _stopEvent.Reset();
            _acceptThread = StartThread(AcceptLoop);
            _udpThread = StartThread(UdpLoop);

            SendDeviceInfo();
            _heartbeatThread = StartThread(HeartbeatLoop);
        }

        /// <summary>
        /// Closes the sockets (which ends every loop and drops the program's pooled connection) and
        /// waits for the threads.
        /// </summary>
        public void Stop()
        {
            if (!_running)
                return;
            _running = false;
            _stopEvent.Set();
            _listener.Stop();
            _udp.Close();
            List<Thread> threads;
            lock (_clients)
            {
                foreach (TcpClient client in _clients)
                    client.Close();
                threads = new List<Thread>(_clientThreads);
            }
            threads.Add(_acceptThread);
            threads.Add(_udpThread);
            threads.Add(_heartbeatThread);
            foreach (Thread thread in threads)
                thread.Join(STOP_WAIT_MSEC);
        }

        private static Thread StartThread(ThreadStart body)
        {
            Thread thread = new Thread(body) { IsBackground = true };
            thread.Start();
            return thread;
        }

        #endregion

        #region UDP

        private void UdpLoop()
        {
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            while (_running)
            {
                byte[] data;
                try
                {
                    data = _udp.Receive(ref from);
                }
                catch (Exception)
                {
                    continue;
                }

                if (Restarting || EvlerioMessage.ValidateMessage(data) == 0 ||
                    EvlerioMessage.ChecktMessageHeaderPayloadType(data) != PayloadType.CPU_PAYLOAD)
                    continue;

                EvlerioCPUCommandMessage request = new EvlerioCPUCommandMessage();
                if (!request.ReadMessage(data))
                    continue;

                // A device-info request is a query to every device (the program addresses it with
                // its own system device); the others must name this device or all.
                CPUPayloadCommand command = request.ReadCommandFromMessage();
                if (command == CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST)
                {
                    SendDeviceInfo();
                    continue;
                }
                if (!request.CheckDestionationMacAddress(_mac))
                    continue;

                switch (command)
                {
                    case CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST:
                        Restart(false);
                        break;
                    case CPUPayloadCommand.CPU_WRITE_UDP_TEST_REQUEST:
                        EvlerioCPUCommandMessage reply = new EvlerioCPUCommandMessage();
                        reply.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_UDP_TEST_RESPONSE, _identity, 0, EvlerioMessage.X_RESULT_OK);
                        reply.LoadMessageHeaderDestinationID(request.MessageHeaderSourceID());
                        reply.LoadMessageHeaderPortType(PortType.UDP_BROADCAST);
                        SendUdp(reply);
                        break;
                }
            }
        }

        private void HeartbeatLoop()
        {
            while (_running)
            {
                if (!Restarting)
                {
                    EvlerioCPUCommandMessage heartbeat = new EvlerioCPUCommandMessage();
                    heartbeat.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_STATUS_RESPONSE, _identity, StatusFlags(), EvlerioMessage.X_RESULT_OK);
                    heartbeat.SetMessageToConfigBroadcast();
                    SendUdp(heartbeat);
                }
                _stopEvent.WaitOne(HEARTBEAT_INTERVAL_MSEC);
            }
        }

        private ushort StatusFlags()
        {
            lock (_lock)
            {
                ushort flags = 0;
                if (_flashing) flags |= STATUS_FLASHING;
                if (_muted) flags |= STATUS_MUTE;
                if (!_clockSet) flags |= STATUS_RTC_ERROR;
                return flags;
            }
        }

        public void SendDeviceInfo()
        {
            StandInDeviceInfoMessage info = new StandInDeviceInfoMessage();
            lock (_lock)
            {
                info.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_INFO_RESPONSE, _identity, 0, EvlerioMessage.X_RESULT_OK);
                info.LoadLastPreset(_lastPreset, _unInitialized);
            }
            info.SetMessageToConfigBroadcast();
            SendUdp(info);
        }

        private void SendLastPreset()
        {
            EvlerioCPUCommandMessage message = new EvlerioCPUCommandMessage();
            message.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_LAST_PRESET_NUMBER_RESPONSE, _identity, 0, EvlerioMessage.X_RESULT_OK);
            message.LoadMessagePresetNumber(LastPreset);
            message.SetMessageToConfigBroadcast();
            SendUdp(message);
        }

        /// <summary>The new netlist runs: the program reads it and the live values again.</summary>
        private void SendNetlistRenewed()
        {
            EvlerioCPUCommandMessage message = new EvlerioCPUCommandMessage();
            message.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_NETLIST_RENEWED_RESPONSE, _identity, 0, EvlerioMessage.X_RESULT_OK);
            message.SetMessageToConfigBroadcast();
            SendUdp(message);
        }

        private void SendUdp(EvlerioCPUMessage message)
        {
            byte[] frame = Frame(message);
            try
            {
                if (_running)
                    _udp.Send(frame, frame.Length, _pcUdp);
            }
            catch (Exception)
            {
                // the socket was closed by Stop
            }
        }

        private byte[] Frame(EvlerioMessage message)
        {
            message.LoadMessageHeaderSourceID(_mac);
            message.ReLoadMessageLength();
            byte[] frame = new byte[message.MessageLength() + EvlerioMessage.X_START_STOP_LENGTH];
            message.WriteMessage(frame);
            return frame;
        }

        #endregion

        #region TCP

        private void AcceptLoop()
        {
            while (_running)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    continue;
                }

                lock (_clients)
                {
                    _clients.Add(client);
                    _clientThreads.Add(StartThread(() => Serve(client)));
                }
            }
        }

        private void Serve(TcpClient client)
        {
            Session session = new Session();
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] frame;
                while (_running && (frame = ReadFrame(stream)) != null)
                {
                    byte[] reply = Answer(session, frame);
                    if (reply == null)
                        break;
                    stream.Write(reply, 0, reply.Length);
                    if (session.AfterReply != null)
                    {
                        session.AfterReply();
                        session.AfterReply = null;
                    }
                }
            }
            catch (Exception)
            {
                // the program or Stop closed the connection
            }
            client.Close();
            lock (_clients)
                _clients.Remove(client);
        }

        /// <summary>
        /// One frame: start flag, two length bytes (big-endian, without the start and stop flags),
        /// the rest. Null when the connection ends or the start flag is wrong.
        /// </summary>
        private static byte[] ReadFrame(NetworkStream stream)
        {
            byte[] head = new byte[3];
            if (!ReadExactly(stream, head, 0, 3) || head[0] != 0x04)
                return null;
            int length = (head[1] << 8) + head[2];
            byte[] frame = new byte[length + EvlerioMessage.X_START_STOP_LENGTH];
            Array.Copy(head, frame, 3);
            return ReadExactly(stream, frame, 3, frame.Length - 3) ? frame : null;
        }

        private static bool ReadExactly(NetworkStream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int read = stream.Read(buffer, offset, count);
                if (read <= 0)
                    return false;
                offset += read;
                count -= read;
            }
            return true;
        }

        private byte[] Answer(Session s, byte[] frame)
        {
            if (EvlerioMessage.ValidateMessage(frame) == 0)
                return null;

            switch (EvlerioMessage.ChecktMessageHeaderPayloadType(frame))
            {
                case PayloadType.DSP_PAYLOAD:
                    return Frame(AnswerDSP(frame));
                case PayloadType.CPU_PAYLOAD:
                    EvlerioCPUCommandMessage head = new EvlerioCPUCommandMessage();
                    head.ReadMessage(frame);
                    s.Frame = frame;
                    s.Requester = new EvlerioDeviceID();
                    s.Requester.SetDeviceMac(head.MessageHeaderSourceID());
                    s.Preset = head.ReadPresetNumberFromMessage();
                    s.Segment = head.ReadPayloadNumberFromMessage();

                    EvlerioCPUMessage reply = AnswerCPU(s, head.ReadCommandFromMessage());
                    reply.LoadMessageHeaderDestinationID(head.MessageHeaderSourceID());
                    reply.LoadMessageSequence(s.Segment);
                    reply.LoadMessagePresetNumber(s.Preset);
                    return Frame(reply);
                default:
                    return null;
            }
        }

        #endregion

        #region DSP requests

        /// <summary>
        /// A DSP write stores the value in the live values, at the netlist row of the parameter
        /// address; a read returns the live value. Both are answered with a DSP write frame carrying
        /// the address and the value. An address the netlist lacks changes nothing and is echoed.
        /// </summary>
        private EvlerioMessage AnswerDSP(byte[] frame)
        {
            EvlerioDSPWriteMessage write = new EvlerioDSPWriteMessage();
            bool isWrite = frame.Length == write.CalculateMessageSize() + EvlerioMessage.X_START_STOP_LENGTH;
            EvlerioMessage request = isWrite ? (EvlerioMessage)write : new EvlerioDSPReadMessage();
            EvlerioDeviceID requester = new EvlerioDeviceID();
            EvlerioDSPParameterID param = new EvlerioDSPParameterID();

            request.ReadMessage(frame);
            int value = request.ReadFromMessage(requester, param);
            param.SetDevicePhysicalID(_identity.GetDeviceID());
            requester.SetDeviceMac(request.MessageHeaderSourceID());

            string key = param.GenerateDSPObjectKey();
            lock (_lock)
            {
                int row = ParameterRow(key);
                if (row >= 0 && isWrite)
                    WriteValue(_currentValues, row, value);
                else if (row >= 0)
                    value = ReadValue(_currentValues, row);
            }

            EvlerioDSPWriteMessage reply = new EvlerioDSPWriteMessage();
            reply.LoadMessage(requester, param, value);
            return reply;
        }

        #endregion

        #region CPU requests

        private EvlerioCPUMessage AnswerCPU(Session s, CPUPayloadCommand command)
        {
            switch (command)
            {
                // identity, network and status
                case CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST:
                    s.AfterReply = () => Restart(false);
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_UNINIT_FLAG_REQUEST:
                    lock (_lock) _unInitialized = false;
                    s.AfterReply = SendDeviceInfo;
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_REQUEST:
                    {
                        EvlerioCPUDeviceNameMessage request = Read(new EvlerioCPUDeviceNameMessage(), s);
                        string name = null;
                        request.ReadMessageBuffer(ref name);
                        lock (_lock) _identity.SetDeviceName(name);
                        s.AfterReply = SendDeviceInfo;
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_PASSWORD0_REQUEST:
                    {
                        EvlerioCPUPasswordMessage request = Read(new EvlerioCPUPasswordMessage(), s);
                        string password = null;
                        request.ReadMessageBuffer(ref password);
                        lock (_lock) _identity.SetDevicePassword0(password);
                        s.AfterReply = SendDeviceInfo;
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_ETHERNET_INFO_REQUEST:
                    {
                        EvlerioDeviceID network = new EvlerioDeviceID();
                        Read(new EvlerioCPUEthernetInfoMessage(), s).ReadFromMessage(network, null);
                        IPAddress ip = new IPAddress(network.GetDeviceIp());
                        if (!IPAddress.IsLoopback(ip))
                            return Reply(s, command, false);
                        lock (_lock)
                        {
                            _identity.SetDeviceIp(network.GetDeviceIp());
                            _identity.SetDeviceGateway(network.GetDeviceGateway());
                            _identity.SetDeviceSubnetMask(network.GetDeviceSubnetMask());
                            _identity.SetDeviceDHCP(network.GetDeviceDHCP());
                        }
                        s.AfterReply = () => { MoveTo(ip); SendDeviceInfo(); };
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_DNS_SERVER_REQUEST:
                    {
                        byte[] dns = Read(new StandInDNSSetupMessage(), s).ReadDNSAddress();
                        lock (_lock) _dnsIp = dns;
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_TIME_ZONE_SETUP_REQUEST:
                    {
                        bool ntp = false;
                        string zone = Read(new StandInTimeZoneSetupMessage(), s).ReadTimeZone(ref ntp);
                        lock (_lock) { _timeZone = zone; _ntpEnabled = ntp; }
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_EMAIL_SETUP_REQUEST:
                    {
                        string[] email = Read(new StandInEmailSetupMessage(), s).ReadEmailSetup();
                        lock (_lock) _email = email;
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_READ_CENTROL_INFO_REQUEST:
                    {
                        StandInCentroInfoMessage reply = Reply(new StandInCentroInfoMessage(), s, command, true);
                        lock (_lock) reply.LoadMessageBuffer(_dnsIp, _timeZone, _ntpEnabled, _email);
                        return reply;
                    }
                case CPUPayloadCommand.CPU_WRITE_DEVICE_FLASH_REQUEST:
                    {
                        byte action = ReadAction(s);
                        lock (_lock) _flashing = action != 0;
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_DEVICE_MUTE_REQUEST:
                    {
                        byte action = ReadAction(s);
                        lock (_lock) _muted = action != 0;
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_CONSOLE_APP_REQUEST:
                    {
                        byte action = ReadAction(s);
                        lock (_lock) _identity.SetConsoleApp(action);
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_TCP_TEST_REQUEST:
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_REAL_TIME_CLOCK_REQUEST:
                    {
                        string text = null;
                        Read(new EvlerioCPURTCMessage(), s).ReadMessageBuffer(ref text);
                        DateTime clock;
                        if (!DateTime.TryParseExact(text, CLOCK_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out clock))
                            return Reply(s, command, false);
                        lock (_lock) { _clock = clock; _clockSetAt = DateTime.Now; _clockSet = true; }
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_READ_REAL_TIME_CLOCK_REQUEST:
                    {
                        EvlerioCPURTCMessage reply = Reply(new EvlerioCPURTCMessage(), s, command, true);
                        reply.LoadMessageBuffer(Clock.ToString(CLOCK_FORMAT, CultureInfo.InvariantCulture));
                        return reply;
                    }
                case CPUPayloadCommand.CPU_WRITE_CLEAR_ALL_USER_DATA_REQUEST:
                    ClearUserData();
                    s.AfterReply = SendDeviceInfo;
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_NETLIST_RUN_REQUEST:
                    lock (_lock) _netlistRunCount++;
                    s.AfterReply = SendNetlistRenewed;
                    return Reply(new EvlerioCPUActionMessage(), s, command, true);

                // netlist
                case CPUPayloadCommand.CPU_READ_NETLIST_INFO_REQUEST:
                    {
                        EvlerioCPUNetlistInfoMessage reply = Reply(new EvlerioCPUNetlistInfoMessage(), s, command, true);
                        lock (_lock) reply.LoadMessageBuffer(_netlistHash, _netlistSize);
                        return reply;
                    }
                case CPUPayloadCommand.CPU_WRITE_NETLIST_INFO_REQUEST:
                    {
                        string hash = null;
                        uint size = Read(new EvlerioCPUNetlistInfoMessage(), s).ReadMessageBuffer(ref hash);
                        lock (_lock) { _netlistHash = hash; _netlistSize = size; }
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_BEGIN_REQUEST:
                    s.Netlist = NewNetlist();
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_REQUEST:
                    if (s.Netlist == null)
                        return Reply(s, command, false);
                    Read(NetlistMessage(s.Netlist), s);
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_END_REQUEST:
                    if (s.Netlist == null)
                        return Reply(s, command, false);
                    lock (_lock) _netlist = s.Netlist;
                    s.Netlist = null;
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_READ_NETLIST_LOAD_BEGIN_REQUEST:
                case CPUPayloadCommand.CPU_READ_NETLIST_LOAD_END_REQUEST:
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_READ_NETLIST_LOAD_REQUEST:
                    {
                        byte[][] netlist;
                        lock (_lock) netlist = _netlist;
                        return Reply(NetlistMessage(netlist), s, command, true);
                    }

                // schematic
                case CPUPayloadCommand.CPU_READ_SCHEMATIC_INFO_REQUEST:
                    {
                        EvlerioCPUSchematicInfoMessage reply = Reply(new EvlerioCPUSchematicInfoMessage(), s, command, true);
                        lock (_lock) { reply.LoadMessageBuffer(_schematicHash, _schematicSize); _schematicInfoReadCount++; }
                        return reply;
                    }
                case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_INFO_REQUEST:
                    {
                        string hash = null;
                        uint size = Read(new EvlerioCPUSchematicInfoMessage(), s).ReadMessageBuffer(ref hash);
                        lock (_lock) { _schematicHash = hash; _schematicSize = size; }
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_BEGIN_REQUEST:
                    s.Schematic = new byte[0];
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_REQUEST:
                    {
                        if (s.Schematic == null)
                            return Reply(s, command, false);
                        s.Schematic = Grow(s.Schematic, (s.Segment + 1) * CPUSchematicLoadPayload.X_SCHEMATIC_SEGMENT_SIZE);
                        EvlerioCPUSchematicLoadMessage request = new EvlerioCPUSchematicLoadMessage();
                        request.LoadMessageBuffer((uint)s.Schematic.Length, s.Schematic);
                        Read(request, s);
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_END_REQUEST:
                    if (s.Schematic == null)
                        return Reply(s, command, false);
                    lock (_lock) _schematic = s.Schematic;
                    s.Schematic = null;
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_BEGIN_REQUEST:
                case CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_END_REQUEST:
                    return Reply(s, command, SchematicSize > 0);
                case CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_REQUEST:
                    {
                        EvlerioCPUSchematicLoadMessage reply = new EvlerioCPUSchematicLoadMessage();
                        lock (_lock)
                        {
                            if (_schematicSize == 0 || _schematic.Length == 0)
                                return Reply(s, command, false);
                            reply.LoadMessageBuffer(_schematicSize, _schematic);
                        }
                        return Reply(reply, s, command, true);
                    }

                // presets and live values
                case CPUPayloadCommand.CPU_READ_PRESET_INFO_REQUEST:
                    {
                        ushort first = Read(new EvlerioCPUPresetInfoMultiRequestMessage(), s).ReadPresetNumberFromMessage();
                        int count = EvlerioCPUPresetInfoMultiResponseMessage.MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER;
                        if (first + count > PRESET_COUNT)
                            return Reply(s, command, false);
                        byte[] enables = new byte[count];
                        string[] names = new string[count];
                        string[] hashs = new string[count];
                        lock (_lock)
                        {
                            Array.Copy(_presetEnables, first, enables, 0, count);
                            Array.Copy(_presetNames, first, names, 0, count);
                            Array.Copy(_presetHashs, first, hashs, 0, count);
                        }
                        EvlerioCPUPresetInfoMultiResponseMessage reply = Reply(new EvlerioCPUPresetInfoMultiResponseMessage(), s, command, true);
                        reply.LoadMessageBuffer(enables, names, hashs);
                        return reply;
                    }
                case CPUPayloadCommand.CPU_WRITE_PRESET_ENABLE_MASK_REQUEST:
                    {
                        byte[] mask = new byte[PRESET_COUNT];
                        Read(new EvlerioCPUPresetEnableMaskMessage(), s).ReadMessageBuffer(mask);
                        lock (_lock) Array.Copy(mask, _presetEnables, PRESET_COUNT);
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_BEGIN_REQUEST:
                    if (s.Preset >= PRESET_COUNT)
                        return Reply(s, command, false);
                    s.PresetBuffer = new byte[PRESET_SIZE];
                    s.PresetNumber = s.Preset;
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_REQUEST:
                    {
                        if (s.PresetBuffer == null || s.Preset != s.PresetNumber)
                            return Reply(s, command, false);
                        EvlerioCPUPresetLoadMessage request = new EvlerioCPUPresetLoadMessage();
                        request.LoadMessageBuffer(PRESET_SIZE, s.PresetBuffer);
                        Read(request, s);
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_END_REQUEST:
                    if (s.PresetBuffer == null || s.Preset != s.PresetNumber)
                        return Reply(s, command, false);
                    lock (_lock) StorePreset(s.PresetNumber, s.PresetBuffer);
                    s.PresetBuffer = null;
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_READ_PRESET_LOAD_BEGIN_REQUEST:
                case CPUPayloadCommand.CPU_READ_PRESET_LOAD_END_REQUEST:
                    return Reply(s, command, PresetData(s.Preset) != null);
                case CPUPayloadCommand.CPU_READ_PRESET_LOAD_REQUEST:
                    {
                        byte[] data = PresetData(s.Preset);
                        if (data == null)
                            return Reply(s, command, false);
                        EvlerioCPUPresetLoadMessage reply = new EvlerioCPUPresetLoadMessage();
                        reply.LoadMessageBuffer(PRESET_SIZE, data);
                        return Reply(reply, s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_PRESET_RECALL_REQUEST:
                    lock (_lock)
                    {
                        if (s.Preset >= PRESET_COUNT || _presetData[s.Preset] == null)
                            return Reply(s, command, false);
                        _lastPreset = (byte)s.Preset;
                        _currentValues = (byte[])_presetData[s.Preset].Clone();
                    }
                    s.AfterReply = SendLastPreset;
                    return Reply(s, command, true);

                // third-party configuration
                case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_BEGIN_REQUEST:
                    s.ThirdParty = new byte[THIRD_PARTY_SIZE];
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_REQUEST:
                    {
                        if (s.ThirdParty == null)
                            return Reply(s, command, false);
                        EvlerioCPU3rdPartyConfigLoadMessage request = new EvlerioCPU3rdPartyConfigLoadMessage();
                        request.LoadMessageBuffer(s.ThirdParty);
                        Read(request, s);
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_END_REQUEST:
                    if (s.ThirdParty == null)
                        return Reply(s, command, false);
                    lock (_lock) _thirdParty = s.ThirdParty;
                    s.ThirdParty = null;
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_BEGIN_REQUEST:
                case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_END_REQUEST:
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_REQUEST:
                    {
                        EvlerioCPU3rdPartyConfigLoadMessage reply = new EvlerioCPU3rdPartyConfigLoadMessage();
                        lock (_lock) reply.LoadMessageBuffer(_thirdParty);
                        return Reply(reply, s, command, true);
                    }

                // firmware
                case CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_BEGIN_REQUEST:
                    {
                        byte loadType = 0;
                        Read(new EvlerioCPULoadBeginMessage(), s).ReadMessageBuffer(ref loadType);
                        s.Firmware = new byte[0];
                        s.FirmwareLoadType = loadType;
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_REQUEST:
                    {
                        if (s.Firmware == null)
                            return Reply(s, command, false);
                        s.Firmware = Grow(s.Firmware, (s.Segment + 1) * CPUFirmwareLoadPayload.X_FIRMWARE_SEGMENT_SIZE);
                        EvlerioCPUFirmwareLoadMessage request = new EvlerioCPUFirmwareLoadMessage();
                        request.LoadMessageBuffer(s.Firmware);
                        Read(request, s);
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_END_REQUEST:
                    if (s.Firmware == null || s.Firmware.Length == 0)
                        return Reply(s, command, false);
                    lock (_lock) { _firmware = s.Firmware; _firmwareLoadType = s.FirmwareLoadType; }
                    s.Firmware = null;
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_BEGIN_REQUEST:
                    {
                        byte loadType = 0;
                        Read(new EvlerioCPULoadBeginMessage(), s).ReadMessageBuffer(ref loadType);
                        lock (_lock) return Reply(s, command, _firmware != null && loadType == _firmwareLoadType);
                    }
                case CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_END_REQUEST:
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_REQUEST:
                    {
                        EvlerioCPUFirmwareLoadMessage reply = new EvlerioCPUFirmwareLoadMessage();
                        lock (_lock)
                        {
                            if (_firmware == null || (s.Segment + 1) * CPUFirmwareLoadPayload.X_FIRMWARE_SEGMENT_SIZE > _firmware.Length)
                                return Reply(s, command, false);
                            reply.LoadMessageBuffer(_firmware);
                        }
                        return Reply(reply, s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_UPGRADE_RUN_REQUEST:
                    s.AfterReply = () => Restart(true);
                    return Reply(new EvlerioCPUActionMessage(), s, command, true);

                // files
                case CPUPayloadCommand.CPU_READ_DEVICE_FILE_INFO_REQUEST:
                    {
                        string name = null;
                        Read(new EvlerioCPUFileInfoReadMessage(), s).ReadMessageBuffer(ref name);
                        EvlerioCPUFileInfoMessage reply = Reply(new EvlerioCPUFileInfoMessage(), s, command, true);
                        lock (_lock)
                        {
                            StoredFile file;
                            if (_files.TryGetValue(name, out file))
                                reply.LoadMessageBuffer(file.Hash, (uint)file.Data.Length);
                            else
                                reply.LoadMessageBuffer("", 0);
                        }
                        return reply;
                    }
                case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_BEGIN_REQUEST:
                    {
                        string name = null, hash = null;
                        uint size = Read(new EvlerioCPUFileLoadBeginMessage(), s).ReadMessageBuffer(ref name, ref hash);
                        if (size == 0)
                            return Reply(s, command, false);
                        s.FileName = name;
                        s.File = new StoredFile { Hash = hash, Data = new byte[size] };
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_REQUEST:
                    {
                        if (s.File == null)
                            return Reply(s, command, false);
                        EvlerioCPUFileLoadMessage request = new EvlerioCPUFileLoadMessage();
                        request.LoadMessageBuffer((uint)s.File.Data.Length, s.File.Data);
                        Read(request, s);
                        return Reply(s, command, true);
                    }
                case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_END_REQUEST:
                    if (s.File == null)
                        return Reply(s, command, false);
                    lock (_lock) _files[s.FileName] = s.File;
                    s.File = null;
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_READ_DEVICE_FILE_BEGIN_REQUEST:
                    {
                        string name = null, hash = null;
                        Read(new EvlerioCPUFileLoadBeginMessage(), s).ReadMessageBuffer(ref name, ref hash);
                        lock (_lock)
                        {
                            StoredFile file;
                            s.ReadFile = _files.TryGetValue(name, out file) ? file : null;
                        }
                        return Reply(s, command, s.ReadFile != null);
                    }
                case CPUPayloadCommand.CPU_READ_DEVICE_FILE_REQUEST:
                    {
                        if (s.ReadFile == null)
                            return Reply(s, command, false);
                        EvlerioCPUFileLoadMessage reply = new EvlerioCPUFileLoadMessage();
                        reply.LoadMessageBuffer((uint)s.ReadFile.Data.Length, s.ReadFile.Data);
                        return Reply(reply, s, command, true);
                    }
                case CPUPayloadCommand.CPU_READ_DEVICE_FILE_END_REQUEST:
                    s.ReadFile = null;
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_DELETE_FILE_REQUEST:
                    {
                        string name = null;
                        Read(new EvlerioCPUFileDeleteMessage(), s).ReadMessageBuffer(ref name);
                        bool removed;
                        lock (_lock) removed = _files.Remove(name);
                        return Reply(s, command, removed);
                    }
                case CPUPayloadCommand.CPU_WRITE_UPDATE_PROJECT_LIST_REQUEST:
                    WriteProjectList();
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_CLEAR_CONFIG_REQUEST:
                    ClearConfig();
                    return Reply(s, command, true);
                case CPUPayloadCommand.CPU_WRITE_RELOAD_CONFIG_REQUEST:
                    // The configuration is the files held, which are served as they are stored:
                    // there is nothing else to read again.
                    return Reply(s, command, true);

                default:
                    // a request this device does not serve
                    return Reply(s, command, false);
            }
        }

        /// <summary>A reply with no body: the request's command plus 0x8000 and the result.</summary>
        private EvlerioCPUMessage Reply(Session s, CPUPayloadCommand request, bool ok)
        {
            return Reply(new EvlerioCPUCommandMessage(), s, request, ok);
        }

        private T Reply<T>(T reply, Session s, CPUPayloadCommand request, bool ok) where T : EvlerioCPUMessage
        {
            reply.PrepareCPUMessage((CPUPayloadCommand)((ushort)request | RESPONSE_BIT), s.Requester, 0,
                ok ? EvlerioMessage.X_RESULT_OK : EvlerioMessage.X_RESULT_NOTOK);
            return reply;
        }

        private static T Read<T>(T request, Session s) where T : EvlerioMessage
        {
            request.ReadMessage(s.Frame);
            return request;
        }

        private static byte ReadAction(Session s)
        {
            byte action = 0;
            Read(new EvlerioCPUActionMessage(), s).ReadMessageBuffer(ref action);
            return action;
        }

        private static EvlerioCPUNetlistLoadMessage NetlistMessage(byte[][] t)
        {
            EvlerioCPUNetlistLoadMessage message = new EvlerioCPUNetlistLoadMessage();
            message.LoadMessageBuffer(t[0], t[1], t[2], t[3], t[4], t[5], t[6], t[7], t[8], t[9], t[10]);
            return message;
        }

        #endregion

        #region State changes

        private static byte[][] NewNetlist()
        {
            byte[][] tables = new byte[NETLIST_TABLE_SIZES.Length][];
            for (int i = 0; i < tables.Length; i++)
                tables[i] = new byte[NETLIST_TABLE_SIZES[i]];
            return tables;
        }

        private static byte[] Grow(byte[] buffer, int length)
        {
            if (buffer.Length >= length)
                return buffer;
            byte[] grown = new byte[length];
            Array.Copy(buffer, grown, buffer.Length);
            return grown;
        }

        private byte[] PresetData(int preset)
        {
            lock (_lock)
            {
                if (preset == CURRENT_VALUE_PRESET)
                    return _currentValues;
                return preset < PRESET_COUNT ? _presetData[preset] : null;
            }
        }

        /// <summary>
        /// A preset's name and hash are the 32-character fields after its enable byte, as the program
        /// writes its preset blocks.
        /// </summary>
        private void StorePreset(int preset, byte[] data)
        {
            _presetData[preset] = data;
            _presetNames[preset] = Field(data, 1);
            _presetHashs[preset] = Field(data, 33);
        }

        private static string Field(byte[] data, int offset)
        {
            int length = 0;
            while (length < 32 && data[offset + length] != 0 && data[offset + length] < 0xFD)
                length++;
            return Encoding.ASCII.GetString(data, offset, length);
        }

        /// <summary>An empty preset slot: disabled, with the default name the device lists it under.</summary>
        private void ClearPreset(int preset)
        {
            _presetEnables[preset] = 1;
            _presetNames[preset] = "Preset " + (preset + 1);
            _presetHashs[preset] = "";
            _presetData[preset] = null;
        }

        private bool Restarting { get { lock (_lock) return _restarting; } }

        /// <summary>
        /// The device restarts: flash and mute are off, it is silent on UDP for RESTART_MSEC and then
        /// announces itself (uninitialized after an upgrade run). A reset while it restarts is lost.
        /// </summary>
        private void Restart(bool unInitialized)
        {
            lock (_lock)
            {
                if (_restarting)
                    return;
                _restarting = true;
                _flashing = false;
                _muted = false;
                _unInitialized |= unInitialized;
            }
            StartThread(() =>
            {
                _stopEvent.WaitOne(RESTART_MSEC);
                lock (_lock) _restarting = false;
                SendDeviceInfo();
            });
        }

        /// <summary>
        /// Listens on the new address (same ports) and closes the old sockets and connections; the
        /// loops go on with the new sockets.
        /// </summary>
        private void MoveTo(IPAddress ip)
        {
            TcpListener listener = new TcpListener(ip, TcpPort);
            listener.Start();
            UdpClient udp = new UdpClient(new IPEndPoint(ip, UdpPort));
            TcpListener oldListener = _listener;
            UdpClient oldUdp = _udp;
            _listener = listener;
            _udp = udp;
            oldListener.Stop();
            oldUdp.Close();
            lock (_clients)
            {
                foreach (TcpClient client in _clients)
                    client.Close();
            }
        }

        /// <summary>
        /// Netlist row of a DSP parameter address (EvlerioDSPParameterID.GenerateDSPObjectKey of this
        /// device), or -1. The rows are read as the program reads the netlist (applyDeviceCurrentValue):
        /// module number, type, channel, aux and parameter per row up to the 0xFFFF end mark, the
        /// module name by the module number from the perm ID and name tables.
        /// </summary>
        private int ParameterRow(string key)
        {
            byte[][] t = _netlist;
            Dictionary<int, string> names = new Dictionary<int, string>();
            for (int i = 0; i < 510; i++)
            {
                int perm = (t[1][i * 2] << 8) + t[1][i * 2 + 1];
                if (!names.ContainsKey(perm))
                    names[perm] = Encoding.ASCII.GetString(t[9], i * 8, 8).Split('\0')[0];
            }
            for (int row = 0; row < 4096; row++)
            {
                int module = (t[3][row * 2] << 8) + t[3][row * 2 + 1];
                if (module == 0xFFFF)
                    break;
                string name;
                if (!names.TryGetValue(module, out name))
                    continue;
                EvlerioDSPParameterID param = new EvlerioDSPParameterID();
                param.SetDevicePhysicalID(_identity.GetDeviceID());
                param.SetModuleDefinitionName(name);
                param.SetModulePermID((ushort)module);
                param.SetModuleType(t[7][row]);
                param.SetChannelID((ushort)((t[4][row * 2] << 8) + t[4][row * 2 + 1]));
                param.SetAuxID((ushort)((t[5][row * 2] << 8) + t[5][row * 2 + 1]));
                param.SetParameterID((ushort)((t[6][row * 2] << 8) + t[6][row * 2 + 1]));
                if (param.GenerateDSPObjectKey() == key)
                    return row;
            }
            return -1;
        }

        private static int ReadValue(byte[] values, int row)
        {
            int i = VALUE_OFFSET + row * 4;
            return (values[i] << 24) + (values[i + 1] << 16) + (values[i + 2] << 8) + values[i + 3];
        }

        private static void WriteValue(byte[] values, int row, int value)
        {
            int i = VALUE_OFFSET + row * 4;
            values[i] = (byte)(value >> 24);
            values[i + 1] = (byte)(value >> 16);
            values[i + 2] = (byte)(value >> 8);
            values[i + 3] = (byte)value;
        }

        /// <summary>Clears the site manager's configuration: every file but the project backups and their list.</summary>
        private void ClearConfig()
        {
            lock (_lock)
            {
                foreach (string name in new List<string>(_files.Keys))
                    if (name != PROJECT_LIST_FILE && !name.StartsWith(PROJECT_FILE_PREFIX))
                        _files.Remove(name);
            }
        }

        /// <summary>Clears what a user stored: presets, live values, password and files.</summary>
        private void ClearUserData()
        {
            lock (_lock)
            {
                for (int i = 0; i < PRESET_COUNT; i++)
                    ClearPreset(i);
                _currentValues = new byte[PRESET_SIZE];
                _lastPreset = 0;
                _identity.SetDevicePassword0("");
                _files.Clear();
            }
        }

        /// <summary>
        /// Writes the project list the site manager dialog reads: one DIRECTORY per project under
        /// project_files/, holding its NAME and one FILE per file.
        /// </summary>
        private void WriteProjectList()
        {
            lock (_lock)
            {
                SortedDictionary<string, List<string>> projects = new SortedDictionary<string, List<string>>();
                foreach (string name in _files.Keys)
                {
                    if (!name.StartsWith(PROJECT_FILE_PREFIX))
                        continue;
                    string[] parts = name.Substring(PROJECT_FILE_PREFIX.Length).Split(new[] { '/' }, 2);
                    if (parts.Length < 2)
                        continue;
                    if (!projects.ContainsKey(parts[0]))
                        projects[parts[0]] = new List<string>();
                    projects[parts[0]].Add(parts[1]);
                }

                StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<PROJECT_TREE>\n");
                foreach (KeyValuePair<string, List<string>> project in projects)
                {
                    xml.Append("  <DIRECTORY>\n    <NAME>").Append(SecurityElement.Escape(project.Key)).Append("</NAME>\n");
                    foreach (string file in project.Value)
                        xml.Append("    <FILE>").Append(SecurityElement.Escape(file)).Append("</FILE>\n");
                    xml.Append("  </DIRECTORY>\n");
                }
                xml.Append("</PROJECT_TREE>\n");

                byte[] data = Encoding.UTF8.GetBytes(xml.ToString());
                _files[PROJECT_LIST_FILE] = new StoredFile { Hash = EvlerioUtility.GenerateArrayHashCode(data), Data = data };
            }
        }

        #endregion
    }
}
