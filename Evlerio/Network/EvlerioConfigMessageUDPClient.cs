/*
 * Sends configuration messages as UDP datagrams to a static destination address and port, each on
 * a new thread. Each Start method prepares a CPU message for a command and a device, optionally
 * marks it as broadcast, and hands it to a thread. That thread runs either SendConfigMessage,
 * which sends once, or SendHeartBeat, which resends every second while a shared static flag stays
 * set. SendConfigMessage chooses the concrete message type from the header's payload type and the
 * command, serialises into a buffer of the message length plus 2, and sends only when
 * serialisation succeeded. The flag and destination are static, so they are shared by every
 * instance and thread.
 */
namespace Evlerio.Network
{
    using System;
    using System.Net.Sockets;
    using System.Threading;
    using Evlerio.ObjectID;
    using Evlerio.Messaging;
    using Evlerio.Utilities;
    using TalveTo.Runtime;

    public class EvlerioConfigMessageUDPClient : EvlerioNetwork
    {
        /// <summary>
        /// Milliseconds passed to Thread.Sleep between heartbeats, so one heartbeat per second.
        /// </summary>
        private const Int32 CONFIG_MESSAGE_DELAY_BETWEEN_TX = 1000;
        /// <summary>
        /// Static, so StopCPUDeviceHeartBeat on any instance ends every running heartbeat loop,
        /// including a second one started by another StartCPUDeviceHeartBeat call.
        /// </summary>
        private static Boolean _heartBeatActive = false;
        /// <summary>
        /// Destination of every datagram this class sends: the device network's broadcast address
        /// and the configuration port. Tests may point them at a loopback address and another port.
        /// </summary>
        public static String _udpDestinationAddress = BROADCAST_IP_ADDRESS;
        /// <summary>
        /// Static and shared like the address; changing it affects every later send from any
        /// instance.
        /// </summary>
        public static Int32 _udpDestinationPort = UDP_SERVER_PORT;
        


        public EvlerioConfigMessageUDPClient() {}

        public void StartCPUDeviceInfoRequestClient(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = new Thread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUCommandMessage message = new EvlerioCPUCommandMessage();

                message.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST, deviceID, 0, 0);
                // The search (sent with this host's own device) is for every device and PC on the network.
                if (deviceID == EvlerioSystemSettings._systemDevice) { message.SetMessageToConfigBroadcast(); }

                // The prepared message is handed to the thread and not kept by this object.
                thread.Start(message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(192));
            }
        }

        public void StartCPUDeviceInfoResponseClient(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = new Thread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUDeviceInfoMessage message = new EvlerioCPUDeviceInfoMessage();

                message.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_DEVICE_INFO_RESPONSE, deviceID, 0, 0);
                // The response is always marked broadcast, while the request is marked broadcast
                // only when sent for the local system device.
                message.SetMessageToConfigBroadcast();

                thread.Start(message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(202));
            }
        }

        public void StartCPUShortDeviceInfoResponseClient(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = new Thread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUShortDeviceInfoMessage message = new EvlerioCPUShortDeviceInfoMessage();

                // Loaded with the local system device, then the target ID and broadcast port type
                // are set on the message separately.
                message.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_RESPONSE, (EvlerioDeviceID)EvlerioSystemSettings._systemDevice, 0, 0);
                // The target comes from deviceID's MAC, while the message body describes the local
                // system device.
                message.LoadMessageHeaderDestinationID(deviceID.GetDeviceMac());
                message.LoadMessageHeaderPortType(PortType.UDP_BROADCAST);
                thread.Start(message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(202));
            }
        }
        

        public void StartCPUDeviceHeartBeat(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = new Thread(new ParameterizedThreadStart(SendHeartBeat));
            if (thread != null)
            {
                EvlerioCPUCommandMessage message = new EvlerioCPUCommandMessage();

                // Set before the thread starts, so SendHeartBeat's loop sees true and does not
                // exit at once.
                _heartBeatActive = true;

                message.PrepareCPUMessage(CPUPayloadCommand.CPU_READ_STATUS_RESPONSE, deviceID, 0, 0);
                message.SetMessageToConfigBroadcast();

                thread.Start(message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(214));
            }
        }

        public void StartCPUDeviceUDPTestWrite(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = new Thread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUCommandMessage message = new EvlerioCPUCommandMessage();

                // The test write, its response and the reset request are sent as prepared, without
                // broadcast marking.
                message.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_UDP_TEST_REQUEST, deviceID, 0, 0);

                thread.Start(message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(224));
            }
        }

        public void StartCPUDeviceUDPTestResponseWrite(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = new Thread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUCommandMessage message = new EvlerioCPUCommandMessage();
                message.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_UDP_TEST_RESPONSE, deviceID, 0, 0);

                thread.Start(message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(236));
            }
        }
        
        public void StartCPUResetDeviceRequest(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = new Thread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUCommandMessage message = new EvlerioCPUCommandMessage();

                message.PrepareCPUMessage(CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST, deviceID, 0, 0);

                thread.Start(message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(246));
            }
        }

        public void StopCPUDeviceHeartBeat()
        {
            // The loop notices this only after its current sleep, and one more heartbeat can go
            // out up to a second later.
            _heartBeatActive = false;
        }

        /// <summary>
        /// Thread entry point: serialises the message, checksum included, into a buffer sized from
        /// the message plus its start and stop flags, then sends it once. A null message is logged
        /// and ignored.
        /// </summary>
        private void SendConfigMessage(Object obj)
        {
            Byte[] send = null;
            String str = null;
            UInt32 messageSize = 0;
            PayloadType payloadType;
            Boolean flag = false;
            UdpClient udpClient;
            CPUPayloadCommand command;
            // The address is read once when the thread starts, while the port is read later, at
            // Connect.
            String ip = _udpDestinationAddress;

            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(258));
                return;
            }

            // The cast throws for anything that is not a EvlerioCPUMessage, before the try block,
            // so such input ends the thread with an unhandled exception.
            payloadType = ((EvlerioMessage)obj).MessageHeaderPayloadType();
            // The command is read for every message, though it is used only to dispatch CPU
            // payloads.
            command = ((EvlerioCPUMessage)obj).ReadCommandFromMessage();

            // EnableBroadcast is needed for the socket to send to a broadcast address.
            udpClient = new UdpClient() { EnableBroadcast = true };

            //	Two extra bytes for the start and stop flags.
            messageSize = ((EvlerioMessage)obj).MessageLength() + 2;

            // Example: a message length of 20 gives a 22-byte buffer.
            send = new Byte[messageSize];

            try
            {
                // For UDP, Connect only sets the default remote endpoint that Send uses; no
                // handshake takes place.
                udpClient.Connect(ip, _udpDestinationPort);

                switch (payloadType)	//	Verify the Message Payload Type.
                {
                    case PayloadType.DSP_PAYLOAD:
                        // DSP payloads are serialised as EvlerioDSPWriteMessage, while the Start
                        // methods here build only CPU messages.
                        flag = ((EvlerioDSPWriteMessage)obj).WriteMessage(send);
                        str = StringTable.Get(272);
                        break;
                    case PayloadType.CPU_PAYLOAD:
                        switch (command)
                        {
                            // These three requests share one message class and one log label.
                            case CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST:
                            case CPUPayloadCommand.CPU_WRITE_UDP_TEST_REQUEST:
                            case CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST:
                                flag = ((EvlerioCPUCommandMessage)obj).WriteMessage(send);
                                str = StringTable.Get(277);
                                break;
                            case CPUPayloadCommand.CPU_READ_DEVICE_INFO_RESPONSE:
                                flag = ((EvlerioCPUDeviceInfoMessage)obj).WriteMessage(send);
                                str = StringTable.Get(295);
                                break;
                            case CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_RESPONSE:
                                flag = ((EvlerioCPUShortDeviceInfoMessage)obj).WriteMessage(send);
                                str = StringTable.Get(310);
                                break;
                            case CPUPayloadCommand.CPU_WRITE_UDP_TEST_RESPONSE:
                                flag = ((EvlerioCPUCommandMessage)obj).WriteMessage(send);
                                str = StringTable.Get(323);
                                break;
                            // An unrecognised command, like an unknown payload type below, sends
                            // nothing and ends in the error logged after the switch.
                            default:    //	Unknown
                                flag = false;
                                str = StringTable.Get(334);
                                break;
                        }

                        break;
                    default:
                        flag = false;
                        str = StringTable.Get(334);
                        break;
                }

                if (flag == true)
                {
                    EvlerioLogger.DumpMsg(send, str, 0);
                    // The whole buffer is sent, start and stop flag bytes included.
                    udpClient.Send(send, send.Length);
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(342));
                }

                //	Close connection.
                udpClient.Close();
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(360) + e);
            }
        }

        private void SendHeartBeat(Object obj)
        {
            Byte[] send = null;
            String str = null;
            UInt32 messageSize = 0;
            UdpClient udpClient;
            Boolean flag = false;

            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(431));
                return;
            }

            // One client serves every heartbeat of this thread.
            udpClient = new UdpClient() { EnableBroadcast = true };

            //	Two extra bytes for the start and stop flags.
            messageSize = ((EvlerioMessage)obj).MessageLength() + 2;

            send = new Byte[messageSize];

            // While the flag stays set, the outer loop repeats connect-and-send, including after a
            // logged exception.
            while (_heartBeatActive)
            {
                try
                {
                    udpClient.Connect(_udpDestinationAddress, _udpDestinationPort);

                    // The message is serialised once up front, and the same buffer is resent each
                    // tick until the flashing state changes.
                    if (((EvlerioCPUCommandMessage)obj).WriteMessage(send))
                    {
                        // str is never assigned here, so the dump carries no label.
                        EvlerioLogger.DumpMsg(send, str, 0);
                        while (_heartBeatActive)
                        {
                            // The sleep comes before each send, so the first heartbeat goes out
                            // one second after the thread starts.
                            Thread.Sleep(CONFIG_MESSAGE_DELAY_BETWEEN_TX);	//	Sleep 1 second between each consecutive heart beats

                            //	Set Flashing bits, if necessary
                            if (flag != EvlerioSystemSettings._deviceFlashing)
                            {
                                flag = EvlerioSystemSettings._deviceFlashing;

                                ((EvlerioCPUCommandMessage)obj).LoadMessageSequence((UInt16)(flag ? 2 : 0));

                                ((EvlerioCPUCommandMessage)obj).WriteMessage(send);
                            }

                            udpClient.Send(send, send.Length);
                        }
                    }
                    else
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(443));
                    }

                    //	Close connection.
                    udpClient.Close();
                }
                catch (Exception e)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(454) + e);
                }
            }
        }

        /// <summary>
        /// Does nothing; heartbeat threads end only through StopCPUDeviceHeartBeat.
        /// </summary>
        public void Cleanup()
        {
        }
    }
}
