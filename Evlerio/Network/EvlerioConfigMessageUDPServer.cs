/*
 * Runs a dedicated thread that listens for IPv4 UDP configuration datagrams, validates each one,
 * and routes CPU-payload commands by type to a reusable parser and a matching Process method.
 * Every Process method first drops messages whose source MAC is the local one or
 * _pendingMACAddress, and any message not addressed to the local MAC. Request messages are
 * answered through a fresh EvlerioConfigMessageUDPClient, while response messages raise one of six
 * static events, most of them queued to the thread pool. StartServer creates the thread, which
 * then creates and binds the socket itself. StopServer clears the run flag and sends one local
 * datagram so that the blocked Receive returns and the loop can exit.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

using Evlerio.ObjectID;
using Evlerio.Messaging;
using Evlerio.Utilities;

namespace Evlerio.Network
{
    public class EvlerioConfigMessageUDPServer : EvlerioNetwork
    {
        /// <summary>
        /// Set by the first StartServer and never cleared here, so every later StartServer call
        /// resumes this thread instead of creating a new one.
        /// </summary>
        private Thread _UDPServerThread;
        /// <summary>
        /// Created and bound on the receive thread, not in StartServer. StopServer treats null as
        /// no listening socket and then sends nothing.
        /// </summary>
        private UdpClient _UDPSocket;
        /// <summary>
        /// Checked only once per pass of the receive loop, after Receive returns. Clearing it alone
        /// does not stop a thread that is blocked waiting for a datagram.
        /// </summary>
        private bool _IfThreadKeepRunning;
        /// <summary>
        /// Size in bytes (100 KiB) requested for the socket's kernel receive buffer. It does not
        /// limit the size of one datagram, which Receive returns whole.
        /// </summary>
        private const int UDP_RECEIVE_BUFFER_SIZE = 102400;
        /// <summary>
        /// Compared with the source MAC of each message in every Process method; a match drops the
        /// message, the same way a message from the local MAC is dropped.
        /// </summary>
        private Byte[] _pendingMACAddress;
        /// <summary>
        /// Address and port the server binds to: every local IPv4 interface on UDP_SERVER_PORT.
        /// Tests may bind it to a loopback address and another port before StartServer.
        /// </summary>
        public static IPAddress _serverAddress = IPAddress.Any;
        /// <summary>
        /// Read only when the receive thread binds, so changing it after startup has no effect on
        /// the running socket. StopServer also reads it to aim its wake-up datagram.
        /// </summary>
        public static Int32 _serverPort = UDP_SERVER_PORT;
        
        /// <summary>
        /// Backing delegates for the six public events. Each Process method copies its delegate
        /// into a local before the null test, so a concurrent remove cannot leave a null between
        /// the test and the use.
        /// </summary>
        private static NetworkDeviceInfoEventHandler _DeviceInfoUpdateHandler;
        private static NetworkDeviceInfoEventHandler _DeviceInfoShortUpdateHandler;
        private static NetworkDeviceInfoEventHandler _DeviceHeartBeatInfoHandler;
        private static NetworkDeviceInfoEventHandler _DeviceLastPresetRecallInfoHandler;
        private static NetworkDeviceInfoEventHandler _DeviceNetlistRenewedHandler;
        private static NetworkDeviceInfoEventHandler _DeviceUDPTestOkayHandler;

        /// <summary>
        /// Synchronized accessors on a static event lock on the type, so add and remove calls on
        /// all six events run one at a time against each other.
        /// </summary>
        public static event NetworkDeviceInfoEventHandler DeviceInfoUpdate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _DeviceInfoUpdateHandler = (NetworkDeviceInfoEventHandler)Delegate.Combine(_DeviceInfoUpdateHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _DeviceInfoUpdateHandler = (NetworkDeviceInfoEventHandler)Delegate.Remove(_DeviceInfoUpdateHandler, value); }
        }

        public static event NetworkDeviceInfoEventHandler DeviceInfoShortUpdate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _DeviceInfoShortUpdateHandler = (NetworkDeviceInfoEventHandler)Delegate.Combine(_DeviceInfoShortUpdateHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _DeviceInfoShortUpdateHandler = (NetworkDeviceInfoEventHandler)Delegate.Remove(_DeviceInfoShortUpdateHandler, value); }
        }

        public static event NetworkDeviceInfoEventHandler DeviceHeartBeatInfo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _DeviceHeartBeatInfoHandler = (NetworkDeviceInfoEventHandler)Delegate.Combine(_DeviceHeartBeatInfoHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _DeviceHeartBeatInfoHandler = (NetworkDeviceInfoEventHandler)Delegate.Remove(_DeviceHeartBeatInfoHandler, value); }
        }

        public static event NetworkDeviceInfoEventHandler DeviceLastPresetRecallInfo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _DeviceLastPresetRecallInfoHandler = (NetworkDeviceInfoEventHandler)Delegate.Combine(_DeviceLastPresetRecallInfoHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _DeviceLastPresetRecallInfoHandler = (NetworkDeviceInfoEventHandler)Delegate.Remove(_DeviceLastPresetRecallInfoHandler, value); }
        }

        public static event NetworkDeviceInfoEventHandler DeviceNetlistRenewed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _DeviceNetlistRenewedHandler = (NetworkDeviceInfoEventHandler)Delegate.Combine(_DeviceNetlistRenewedHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _DeviceNetlistRenewedHandler = (NetworkDeviceInfoEventHandler)Delegate.Remove(_DeviceNetlistRenewedHandler, value); }
        }

        public static event NetworkDeviceInfoEventHandler DeviceUDPTestOkay
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _DeviceUDPTestOkayHandler = (NetworkDeviceInfoEventHandler)Delegate.Combine(_DeviceUDPTestOkayHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _DeviceUDPTestOkayHandler = (NetworkDeviceInfoEventHandler)Delegate.Remove(_DeviceUDPTestOkayHandler, value); }
        }

        /// <summary>
        /// Resumes a thread that already exists. When there is no thread, it creates and starts the
        /// receive thread and logs the open message.
        /// </summary>
        public void StartServer()
        {
            // Once a thread exists, this only calls Resume. The run flag is not set again and no
            // new socket is made.
            if (_UDPServerThread != null)
            {
                _UDPServerThread.Resume();
                return;
            }

            // The flag is set before Start so that the loop's first check already sees true.
            _IfThreadKeepRunning = true;
            _UDPServerThread = new Thread(new ThreadStart(UDPServerMain));
            _UDPServerThread.Start();
            Debug.WriteLine(UDPServerText._udpServerOpenMesg);
        }

        public void StopServer()
        {
            Debug.WriteLine(UDPServerText._udpServerCloseMesg);

            // A null socket means the receive thread has not yet bound or its setup failed. In
            // that case neither the flag nor the network is touched.
            if (_UDPSocket != null)
            {
                // Cleared before the wake-up datagram is sent, so that when Receive returns with
                // it, the while test ends the loop.
                _IfThreadKeepRunning = false;
                // A short-lived client whose only job is to unblock Receive. The stop text reaches
                // the loop like any packet and goes through the same validation first.
                UdpClient udpSenderClient = new UdpClient();
                try
                {
                    udpSenderClient.Connect(new IPAddress(EvlerioSystemSettings._localIpAddress),
                                                                            _serverPort);
                    byte[] requestBuffer = new ASCIIEncoding().GetBytes(UDPServerText._udpServerStopMesg);
                    int recvSize = udpSenderClient.Send(requestBuffer, requestBuffer.Length);
                    // Close runs only on the success path; on an exception the client is left to
                    // the catch, which just logs.
                    udpSenderClient.Close();
                }
                catch (Exception err)
                {
                    Debug.WriteLine(UDPServerText._udpServerSendErrorMesg + err.ToString());
                }
            }
        }

        private void UDPServerMain()
        {
            // One parser object per message kind, reused for every packet. ReadMessage refills
            // each one, and they are touched only by this thread.
            byte[] msgBuffer = null;
            EvlerioCPUCommandMessage cpuCommandMessage = new EvlerioCPUCommandMessage();
            EvlerioCPUDeviceInfoMessage deviceInfoMessage = new EvlerioCPUDeviceInfoMessage();
            EvlerioCPUShortDeviceInfoMessage shortDeviceInfoMessage = new EvlerioCPUShortDeviceInfoMessage();
            EvlerioCPUCommandMessage heartBeatMessage = new EvlerioCPUCommandMessage();
            EvlerioCPUCommandMessage lastRecallMessage = new EvlerioCPUCommandMessage();
            EvlerioCPUCommandMessage netlistRenewedMessage = new EvlerioCPUCommandMessage();
            EvlerioCPUCommandMessage udpTestMessage = new EvlerioCPUCommandMessage();
            EvlerioCPUCommandMessage shortInfoRequestMessage = new EvlerioCPUCommandMessage();

            try
            {
                // IPv4 only. ReuseAddress is set before Bind so another socket may share the same
                // address and port.
                _UDPSocket = new UdpClient(AddressFamily.InterNetwork);
                _UDPSocket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                _UDPSocket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, UDP_RECEIVE_BUFFER_SIZE);
                // If binding fails, the catch below returns and the thread ends; _UDPSocket then
                // stays non-null but unbound.
                _UDPSocket.Client.Bind(new IPEndPoint(_serverAddress, _serverPort));
            }
            catch (Exception err)
            {
                // A setup failure is logged and ends the thread: an unbound socket receives nothing.
                Debug.WriteLine(UDPServerText._udpServerConfigErrorMesg + err.ToString());
                return;
            }

            try
            {
                // Receive overwrites this with the sender's address and port on every call. The
                // port given here filters nothing.
                IPEndPoint clientEndPoint = new IPEndPoint(IPAddress.Any, _serverPort);
                while (_IfThreadKeepRunning)
                {
                    try
                    {
                        // Blocks until a datagram arrives, which is why StopServer must send one
                        // rather than only clear the flag.
                        msgBuffer = _UDPSocket.Receive(ref clientEndPoint);

                        int recvSize = msgBuffer.Length;
                        // ValidateMessage yields the size the message declares, and 0 means
                        // invalid. A declared size larger than the bytes received marks a
                        // truncated datagram, for example msgSize 48 with recvSize 40. Both cases
                        // are skipped with no log.
                        UInt32 msgSize = EvlerioMessage.ValidateMessage(msgBuffer);
                        if (msgSize <= 0 || msgSize > (UInt32)recvSize)
                            continue;

                        PayloadType payLoadType = EvlerioMessage.ChecktMessageHeaderPayloadType(msgBuffer);
                        // The dump is limited to the declared size, so bytes trailing past msgSize
                        // in the datagram are not printed.
                        EvlerioLogger.DumpMsg(msgBuffer, UDPServerText._hexaPrinter, (int)msgSize);

                        switch (payLoadType)
                        {
                            case PayloadType.CPU_PAYLOAD:
                                // Only CPU payloads are decoded further; the second switch picks
                                // both the parser and the Process method from the command.
                                CPUPayloadCommand cpuPayLoadCommand = EvlerioCPUMessage.GetMessageCommand(msgBuffer);
                                Debug.WriteLine(UDPServerText._udpCpuPayloadMesg + cpuPayLoadCommand);
                                switch (cpuPayLoadCommand)
                                {
                                    // Both request commands share one parser and one method.
                                    // ProcessDeviceInfoRequest reads the command again to choose
                                    // which reply to send.
                                    case CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST:
                                    case CPUPayloadCommand.CPU_WRITE_UDP_TEST_REQUEST:
                                        if (cpuCommandMessage.ReadMessage(msgBuffer))
                                            ProcessDeviceInfoRequest(cpuCommandMessage);
                                        else
                                            Debug.WriteLine(UDPServerText._udpCpuPayloadMesg + UDPServerText._udpErrorMesg519);
                                        break;
                                    // Each response kind whose ReadMessage succeeds goes to its
                                    // own Process method. A parse failure only logs a fixed error
                                    // text, and the full and short info responses share the same
                                    // text.
                                    case CPUPayloadCommand.CPU_READ_DEVICE_INFO_RESPONSE:
                                        if (deviceInfoMessage.ReadMessage(msgBuffer))
                                            ProcessDeviceInfoMessage(deviceInfoMessage);
                                        else
                                            Debug.WriteLine(UDPServerText._udpCpuPayloadMesg + UDPServerText._udpErrorMesg547);
                                        break;
                                    case CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_RESPONSE:
                                        if (shortDeviceInfoMessage.ReadMessage(msgBuffer))
                                            ProcessShortDeviceInfoMessage(shortDeviceInfoMessage);
                                        else
                                            Debug.WriteLine(UDPServerText._udpCpuPayloadMesg + UDPServerText._udpErrorMesg547);
                                        break;
                                    case CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_REQUEST:
                                        if (shortInfoRequestMessage.ReadMessage(msgBuffer))
                                            ProcessShortDeviceInfoRequest(shortInfoRequestMessage);
                                        else
                                            Debug.WriteLine(UDPServerText._udpCpuPayloadMesg + UDPServerText._udpErrorMesg585);
                                        break;
                                    case CPUPayloadCommand.CPU_READ_STATUS_RESPONSE:
                                        if (heartBeatMessage.ReadMessage(msgBuffer))
                                            ProcessHeartBeatMessage(heartBeatMessage);
                                        else
                                            Debug.WriteLine(UDPServerText._udpCpuPayloadMesg + UDPServerText._udpErrorMesg605);
                                        break;
                                    case CPUPayloadCommand.CPU_READ_LAST_PRESET_NUMBER_RESPONSE:
                                        if (lastRecallMessage.ReadMessage(msgBuffer))
                                            ProcessLastPresetRecallInfoMessage(lastRecallMessage);
                                        else
                                            Debug.WriteLine(UDPServerText._udpCpuPayloadMesg + UDPServerText._udpErrorMesg633);
                                        break;
                                    case CPUPayloadCommand.CPU_READ_NETLIST_RENEWED_RESPONSE:
                                        if (netlistRenewedMessage.ReadMessage(msgBuffer))
                                            ProcessNetlistRenewedInfoMessage(netlistRenewedMessage);
                                        else
                                            Debug.WriteLine(UDPServerText._udpCpuPayloadMesg + UDPServerText._udpErrorMesg663);
                                        break;
                                    case CPUPayloadCommand.CPU_WRITE_UDP_TEST_RESPONSE:
                                        if (udpTestMessage.ReadMessage(msgBuffer))
                                            ProcessUDPTestResponseMessage(udpTestMessage);
                                        else
                                            Debug.WriteLine(UDPServerText._udpCpuPayloadMesg + UDPServerText._udpErrorMesg691);
                                        break;
                                    // Commands not listed are logged together with their value and
                                    // ignored.
                                    default:
                                        Debug.WriteLine(UDPServerText._udpCpuPayloadMesg + UDPServerText._udpErrorMesg748 + cpuPayLoadCommand);
                                        break;
                                }
                                break;
                            // DSP and PC payloads are only logged; nothing decodes them on this
                            // path.
                            case PayloadType.DSP_PAYLOAD:
                                Debug.WriteLine(UDPServerText._udpDspPayloadMesg + UDPServerText._udpErrorMesg767);
                                break;
                            case PayloadType.PC_PAYLOAD:
                                Debug.WriteLine(UDPServerText._udpPcPayloadMesg + UDPServerText._udpErrorMesg777);
                                break;
                            default:
                                Debug.WriteLine(UDPServerText._udpDefaultPayloadMesg + UDPServerText._udpErrorMesg786);
                                break;
                        }
                    }
                    catch (Exception err)
                    {
                        // Per-packet catch: an exception from Receive, parsing, a reply or a
                        // synchronous event subscriber is logged, and the loop goes on to the next
                        // datagram.
                        Debug.WriteLine(UDPServerText._udpMainPacketErrorMesg + err.ToString());
                    }
                }
                // Reached only after the flag is cleared. The socket is closed on this thread, the
                // one that created it, but the field keeps the closed object.
                Debug.WriteLine(UDPServerText._udpClosingTmpConnectionMesg);
                _UDPSocket.Close();
            }
            catch (Exception err)
            {
                // Outer catch for failures outside the per-packet handling, chiefly Close itself.
                Debug.WriteLine(UDPServerText._udpMainPacketErrorMesg + err.ToString());
            }
        }

        /// <summary>
        /// Filters the message, fills a new device ID from the full info response, and queues a
        /// DeviceInfoUpdate event for the thread pool.
        /// </summary>
        private void ProcessDeviceInfoMessage(EvlerioCPUDeviceInfoMessage messageRecv)
        {
            EvlerioDeviceID DeviceID = new EvlerioDeviceID();
            // The handler is copied before the filters run, so a subscriber added while this
            // message is being handled does not receive it.
            NetworkDeviceInfoEventHandler localHandler = _DeviceInfoUpdateHandler;

            // The first two checks drop echoes of this station's own broadcasts and of the pending
            // MAC. The third drops messages meant for another station.
            if (messageRecv.CheckSourceMacAddress(EvlerioSystemSettings._macAddress))
                return;

            if (messageRecv.CheckSourceMacAddress(_pendingMACAddress))
                return;

            if (!messageRecv.CheckDestionationMacAddress(EvlerioSystemSettings._macAddress))
                return;

            // Fills DeviceID from the message with a null second argument; the returned count is
            // not used afterwards.
            int deviceNumber = messageRecv.ReadFromMessage(DeviceID
                                                                        , null);

            if (localHandler != null)
            {
                // Handler, event type and event arguments are bundled and queued, so subscriber
                // code runs on a pool thread and cannot stall reception.
                EvlerioNetworkHandlerThreadArguments handlerThreadArgs = new EvlerioNetworkHandlerThreadArguments();
                // The number argument is 0 here; only the heartbeat path passes a value read from
                // the message.
                EvlerioNetworkDeviceInfoEventArgs devInfoEvent =
                                                    new EvlerioNetworkDeviceInfoEventArgs
                                                    (DeviceID.GetDeviceID(),
                                                        DeviceID, 0);
                // Every queued event in this class uses DEVICE_INFO_EVENT, so which delegate is
                // queued is what separates the event kinds.
                handlerThreadArgs._eventType = NetworkEventType.DEVICE_INFO_EVENT;
                handlerThreadArgs._networkDeviceInfoHandler = localHandler;
                handlerThreadArgs._handlerEvent = devInfoEvent;
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.EvlerioNetworkConfigHandler), (object)handlerThreadArgs);
            }
        }

        /// <summary>
        /// Same filter, read and queue sequence as the full device info response, but it uses the
        /// short parser and the DeviceInfoShortUpdate subscribers.
        /// </summary>
        private void ProcessShortDeviceInfoMessage(EvlerioCPUShortDeviceInfoMessage messageRecv)
        {
            EvlerioDeviceID DeviceID = new EvlerioDeviceID();
            NetworkDeviceInfoEventHandler localHandler = _DeviceInfoShortUpdateHandler;

            if (messageRecv.CheckSourceMacAddress(EvlerioSystemSettings._macAddress))
                return;

            if (messageRecv.CheckSourceMacAddress(_pendingMACAddress))
                return;

            if (!messageRecv.CheckDestionationMacAddress(EvlerioSystemSettings._macAddress))
                return;

            int deviceNumber = messageRecv.ReadFromMessage(DeviceID
                                                                        , null);

            if (localHandler != null)
            {
                EvlerioNetworkHandlerThreadArguments handlerThreadArgs = new EvlerioNetworkHandlerThreadArguments();
                EvlerioNetworkDeviceInfoEventArgs devInfoEvent =
                                                    new EvlerioNetworkDeviceInfoEventArgs
                                                    (DeviceID.GetDeviceID(),
                                                        DeviceID, 0);
                handlerThreadArgs._eventType = NetworkEventType.DEVICE_INFO_EVENT;
                handlerThreadArgs._networkDeviceInfoHandler = localHandler;
                handlerThreadArgs._handlerEvent = devInfoEvent;
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.EvlerioNetworkConfigHandler), (object)handlerThreadArgs);
            }
        }

        /// <summary>
        /// Answers requests instead of raising events. A new client object is created on every
        /// call, even when a filter then returns early.
        /// </summary>
        private void ProcessDeviceInfoRequest(EvlerioCPUCommandMessage messageRecv)
        {
            EvlerioDeviceID DeviceID;
            EvlerioConfigMessageUDPClient udpClient = new EvlerioConfigMessageUDPClient();

            if (messageRecv.CheckSourceMacAddress(EvlerioSystemSettings._macAddress))
                return;

            if (messageRecv.CheckSourceMacAddress(_pendingMACAddress))
                return;

            if (!messageRecv.CheckDestionationMacAddress(EvlerioSystemSettings._macAddress))
                return;

            // The command is read again from the parsed message, because the dispatcher routes two
            // different commands here.
            CPUPayloadCommand cpuPayLoadCommand = messageRecv.ReadCommandFromMessage();
            if (cpuPayLoadCommand == CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST)
            {
                // reply with our device info
                EvlerioDeviceID AssignedDevice = ((EvlerioDeviceID)EvlerioSystemSettings._systemDevice);

                // With no assigned system device, a device info request gets no reply at all.
                if (AssignedDevice != null)
                {
                    udpClient.StartCPUDeviceInfoResponseClient(AssignedDevice);
                }
            }
            else if (cpuPayLoadCommand == CPUPayloadCommand.CPU_WRITE_UDP_TEST_REQUEST)
            {
                // For a UDP test request, the reply is built from the device ID carried in the
                // request, not from the local system device.
                DeviceID = new EvlerioDeviceID();
                int deviceNumber = messageRecv.ReadFromMessage(DeviceID
                                                                            , null);

                udpClient.StartCPUDeviceUDPTestResponseWrite(DeviceID);
            }
        }

        /// <summary>
        /// Filters the status response, reads the device ID, then reads the payload number and
        /// raises DeviceHeartBeatInfo with it.
        /// </summary>
        private void ProcessHeartBeatMessage(EvlerioCPUCommandMessage messageRecv)
        {
            EvlerioDeviceID DeviceID = new EvlerioDeviceID();
            NetworkDeviceInfoEventHandler localHandler = _DeviceHeartBeatInfoHandler;

            if (messageRecv.CheckSourceMacAddress(EvlerioSystemSettings._macAddress))
                return;

            if (messageRecv.CheckSourceMacAddress(_pendingMACAddress))
                return;

            if (!messageRecv.CheckDestionationMacAddress(EvlerioSystemSettings._macAddress))
                return;

            int deviceNumber = messageRecv.ReadFromMessage(DeviceID
                                                                        , null);

            // Read after ReadFromMessage. This is the only Process method whose event carries a
            // non-zero number argument.
            ushort devNumber = messageRecv.ReadPayloadNumberFromMessage();

            if (localHandler != null)
            {
                EvlerioNetworkHandlerThreadArguments handlerThreadArgs = new EvlerioNetworkHandlerThreadArguments();
                EvlerioNetworkDeviceInfoEventArgs devInfoEvent =
                                                    new EvlerioNetworkDeviceInfoEventArgs
                                                    (DeviceID.GetDeviceID(),
                                                        DeviceID, devNumber);
                handlerThreadArgs._eventType = NetworkEventType.DEVICE_INFO_EVENT;
                handlerThreadArgs._networkDeviceInfoHandler = localHandler;
                handlerThreadArgs._handlerEvent = devInfoEvent;
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.EvlerioNetworkConfigHandler), (object)handlerThreadArgs);
            }
        }

        /// <summary>
        /// Raises DeviceLastPresetRecallInfo with the preset number stored inside the device ID
        /// object.
        /// </summary>
        private void ProcessLastPresetRecallInfoMessage(EvlerioCPUCommandMessage messageRecv)
        {
            UInt16 iPresetNumber;

            EvlerioDeviceID DeviceID = new EvlerioDeviceID();
            NetworkDeviceInfoEventHandler localHandler = _DeviceLastPresetRecallInfoHandler;

            if (messageRecv.CheckSourceMacAddress(EvlerioSystemSettings._macAddress))
                return;

            if (messageRecv.CheckSourceMacAddress(_pendingMACAddress))
                return;

            if (!messageRecv.CheckDestionationMacAddress(EvlerioSystemSettings._macAddress))
                return;

            int deviceNumber = messageRecv.ReadFromMessage(DeviceID
                                                                        , null);

            // The preset number is attached to DeviceID before the event is built. Subscribers
            // therefore read it from the device object, since the number argument stays 0.
            iPresetNumber = messageRecv.ReadPresetNumberFromMessage();
            DeviceID.SetDeviceLastRecalledPreset(iPresetNumber); 
            if (localHandler != null)
            {
                EvlerioNetworkHandlerThreadArguments handlerThreadArgs = new EvlerioNetworkHandlerThreadArguments();
                EvlerioNetworkDeviceInfoEventArgs devInfoEvent =
                                                    new EvlerioNetworkDeviceInfoEventArgs
                                                    (DeviceID.GetDeviceID(),
                                                        DeviceID, 0);
                handlerThreadArgs._eventType = NetworkEventType.DEVICE_INFO_EVENT;
                handlerThreadArgs._networkDeviceInfoHandler = localHandler;
                handlerThreadArgs._handlerEvent = devInfoEvent;
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.EvlerioNetworkConfigHandler), (object)handlerThreadArgs);
            }
        }

        /// <summary>
        /// Same filter, read and queue sequence as the full info response, sent to
        /// DeviceNetlistRenewed subscribers with a number argument of 0.
        /// </summary>
        private void ProcessNetlistRenewedInfoMessage(EvlerioCPUCommandMessage messageRecv)
        {
            EvlerioDeviceID DeviceID = new EvlerioDeviceID();
            NetworkDeviceInfoEventHandler localHandler = _DeviceNetlistRenewedHandler;

            if (messageRecv.CheckSourceMacAddress(EvlerioSystemSettings._macAddress))
                return;

            if (messageRecv.CheckSourceMacAddress(_pendingMACAddress))
                return;

            if (!messageRecv.CheckDestionationMacAddress(EvlerioSystemSettings._macAddress))
                return;

            int deviceNumber = messageRecv.ReadFromMessage(DeviceID
                                                                        , null);

            if (localHandler != null)
            {
                EvlerioNetworkHandlerThreadArguments handlerThreadArgs = new EvlerioNetworkHandlerThreadArguments();
                EvlerioNetworkDeviceInfoEventArgs devInfoEvent =
                                                    new EvlerioNetworkDeviceInfoEventArgs
                                                    (DeviceID.GetDeviceID(),
                                                        DeviceID, 0);
                handlerThreadArgs._eventType = NetworkEventType.DEVICE_INFO_EVENT;
                handlerThreadArgs._networkDeviceInfoHandler = localHandler;
                handlerThreadArgs._handlerEvent = devInfoEvent;
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.EvlerioNetworkConfigHandler), (object)handlerThreadArgs);
            }
        }

        /// <summary>
        /// Unlike the other events, DeviceUDPTestOkay is raised directly on the receive thread,
        /// with this server as sender.
        /// </summary>
        private void ProcessUDPTestResponseMessage(EvlerioCPUCommandMessage messageRecv)
        {
            EvlerioDeviceID DeviceID = new EvlerioDeviceID();
            NetworkDeviceInfoEventHandler localHandler = _DeviceUDPTestOkayHandler;

            if (messageRecv.CheckSourceMacAddress(EvlerioSystemSettings._macAddress))
                return;

            if (messageRecv.CheckSourceMacAddress(_pendingMACAddress))
                return;

            if (!messageRecv.CheckDestionationMacAddress(EvlerioSystemSettings._macAddress))
                return;

            int deviceNumber = messageRecv.ReadFromMessage(DeviceID
                                                                        , null);

            if (localHandler != null)
            {
                EvlerioNetworkDeviceInfoEventArgs devInfoEvent = new EvlerioNetworkDeviceInfoEventArgs(DeviceID.GetDeviceID(), DeviceID, 0);
                // A synchronous call: the next Receive waits until every subscriber returns, and
                // an exception thrown by a subscriber ends up in the loop's per-packet catch.
                localHandler(this, devInfoEvent);
            }
        }

        /// <summary>
        /// Answers a short info request with a short info response built from the device ID in the
        /// request. It never uses the local system device.
        /// </summary>
        private void ProcessShortDeviceInfoRequest(EvlerioCPUCommandMessage messageRecv)
        {
            EvlerioConfigMessageUDPClient udpClient = new EvlerioConfigMessageUDPClient();

            if (messageRecv.CheckSourceMacAddress(EvlerioSystemSettings._macAddress))
                return;

            if (messageRecv.CheckSourceMacAddress(_pendingMACAddress))
                return;

            if (!messageRecv.CheckDestionationMacAddress(EvlerioSystemSettings._macAddress))
                return;

            CPUPayloadCommand cpuPayLoadCommand = messageRecv.ReadCommandFromMessage();
            // Any command other than the short info request ends the method without a reply, even
            // though the client was already created.
            if (cpuPayLoadCommand != CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_REQUEST)
                return;

            EvlerioDeviceID DeviceID = new EvlerioDeviceID();

            // Fills a new device ID from the request; the returned count is not used afterwards.
            int deviceNumber = messageRecv.ReadFromMessage(DeviceID
                                                                        , null);

            // The reply goes out through the client created at the start of this method, one per
            // request.
            udpClient.StartCPUShortDeviceInfoResponseClient(DeviceID);

        }
    }
}
