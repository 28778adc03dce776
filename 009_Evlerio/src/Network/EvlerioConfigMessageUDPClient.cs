namespace Evlerio.Network
{
    using System;
    using System.Net.Sockets;
    using System.Threading;
    using Evlerio.ObjectID;
    using Evlerio.Messaging;
    using Evlerio.Utilities;

    /// <summary>
    /// Sends configuration and status messages over UDP broadcast, one worker thread per request;
    /// each thread builds its own client, sends and closes it.
    /// </summary>
    public class EvlerioConfigMessageUDPClient : EvlerioNetwork
    {
        /// <summary>
        /// Delay in milliseconds between consecutive heartbeat sends.
        /// </summary>
        private const Int32 CONFIG_MESSAGE_DELAY_BETWEEN_TX = 1000;
        /// <summary>
        /// Static, so it is shared by every instance: stopping the heartbeat from any instance
        /// stops every running heartbeat loop.
        /// </summary>
        private static Boolean _heartBeatActive = false;
        


        public EvlerioConfigMessageUDPClient() {}

        public void StartCPUDeviceInfoRequestClient(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = EvlerioUtil.CreateConfigThread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUCommandMessage message = EvlerioMessageUtil.CreateCPUCommandMessage();

                // The transport checksum is set after loading, so any later change to the message
                // header would leave it stale.
                message.LoadMessage(CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST, deviceID, 0, 0);
                message.SetCPUMessageTransportChecksum();

                EvlerioUtil.StartConfigThread(thread, message);
            }
            else
            {
                EvlerioLog.Error(LanguageString._192);
            }
        }

        public void StartCPUDeviceInfoResponseClient(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = EvlerioUtil.CreateConfigThread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUDeviceInfoMessage message = EvlerioMessageUtil.CreateCPUDeviceInfoMessage();

                message.LoadMessage(CPUPayloadCommand.CPU_READ_DEVICE_INFO_RESPONSE, deviceID, 0, 0);
                message.SetCPUMessageTransportChecksum();

                EvlerioUtil.StartConfigThread(thread, message);
            }
            else
            {
                EvlerioLog.Error(LanguageString._202);
            }
        }

        public void StartCPUShortDeviceInfoResponseClient(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = EvlerioUtil.CreateConfigThread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUShortDeviceInfoMessage message = EvlerioMessageUtil.CreateCPUShortDeviceInfoMessage();

                // Loaded with the local system device, then the target ID and broadcast port type
                // are set on the message separately; no transport checksum is set here.
                message.LoadMessage(CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_RESPONSE, EvlerioSystemSettings._systemDevice, 0, 0);
                message.CPUMessageDeviceID(deviceID);
                message.CPUMessagePortType(PortType.UDP_BROADCAST);
                EvlerioUtil.StartConfigThread(thread, message);
            }
            else
            {
                EvlerioLog.Error(LanguageString._202);
            }
        }
        

        public void StartCPUDeviceHeartBeat(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = EvlerioUtil.CreateConfigThread(new ParameterizedThreadStart(SendHeartBeat));
            if (thread != null)
            {
                EvlerioCPUCommandMessage message = EvlerioMessageUtil.CreateCPUCommandMessage();

                // Set before the thread starts so the send loop does not exit at once on its first
                // check.
                _heartBeatActive = true;

                message.LoadMessage(CPUPayloadCommand.CPU_READ_STATUS_RESPONSE, deviceID, 0, 0);
                message.SetCPUMessageTransportChecksum();

                EvlerioUtil.StartConfigThread(thread, message);
            }
            else
            {
                EvlerioLog.Error(LanguageString._214);
            }
        }

        public void StartCPUDeviceUDPTestWrite(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = EvlerioUtil.CreateConfigThread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUCommandMessage message = EvlerioMessageUtil.CreateCPUCommandMessage();

                // Unlike the info and heartbeat requests, no transport checksum is set on this
                // message.
                message.LoadMessage(CPUPayloadCommand.CPU_WRITE_UDP_TEST_REQUEST, deviceID, 0, 0);

                EvlerioUtil.StartConfigThread(thread, message);
            }
            else
            {
                EvlerioLog.Error(LanguageString._224);
            }
        }

        public void StartCPUDeviceUDPTestResponseWrite(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = EvlerioUtil.CreateConfigThread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUCommandMessage message = EvlerioMessageUtil.CreateCPUCommandMessage();
                message.LoadMessage(CPUPayloadCommand.CPU_WRITE_UDP_TEST_RESPONSE, deviceID, 0, 0);

                EvlerioUtil.StartConfigThread(thread, message);
            }
            else
            {
                EvlerioLog.Error(LanguageString._236);
            }
        }
        
        public void StartCPUResetDeviceRequest(EvlerioDeviceID deviceID)
        {
            Thread thread = null;

            thread = EvlerioUtil.CreateConfigThread(new ParameterizedThreadStart(SendConfigMessage));
            if (thread != null)
            {
                EvlerioCPUCommandMessage message = EvlerioMessageUtil.CreateCPUCommandMessage();

                message.LoadMessage(CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST, deviceID, 0, 0);

                EvlerioUtil.StartConfigThread(thread, message);
            }
            else
            {
                EvlerioLog.Error(LanguageString._246);
            }
        }

        /// <summary>
        /// Only clears the shared flag; a running heartbeat stops after its current one-second
        /// sleep and a last send.
        /// </summary>
        public void StopCPUDeviceHeartBeat()
        {
            _heartBeatActive = false;
        }

        /// <summary>
        /// Thread entry point: serialises the message into a buffer sized from the message plus a
        /// two-byte payload checksum, then sends it once. A null message is logged and ignored.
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
            String ip = LanguageString._9;

            if (obj == null)
            {
                EvlerioLog.Error(LanguageString._258);
                return;
            }

            // The cast throws for anything that is not a EvlerioCPUMessage, before the try block,
            // so such input ends the thread with an unhandled exception.
            payloadType = EvlerioUtil.GetMessagePayloadType((EvlerioMessage)obj);
            command = EvlerioUtil.GetCPUCommand((EvlerioCPUMessage)obj);
            ip = EvlerioLib.ConvertDeviceIDIntoDottedIP(EvlerioUtil.GetMessageDeviceID((EvlerioCPUMessage)obj));

            udpClient = EvlerioUtil.CreateUDPBroadcastClient();

            //	Need two extra bytes to store the payload checksum.
            messageSize = EvlerioUtil.GetMessageSize((EvlerioMessage)obj) + 2;

            // If serialisation writes fewer bytes than this size, the remaining bytes stay zero
            // and are still sent.
            send = new Byte[messageSize];

            try
            {
                EvlerioLib.UDPClientConnect(udpClient, ip, UDP_SERVER_PORT);

                // Payload type and CPU command choose the serialiser; unknown combinations leave
                // the flag false so nothing is sent.
                switch (payloadType)	//	Verify the Message Payload Type.
                {
                    case PayloadType.DSP_PAYLOAD:
                        flag = EvlerioMessageUtil.CreateDSPWriteMessageByteArray((EvlerioDSPWriteMessage)obj, send);
                        str = LanguageString._272;
                        break;
                    case PayloadType.CPU_PAYLOAD:
                        switch (command)
                        {
                            case CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST:
                            case CPUPayloadCommand.CPU_WRITE_UDP_TEST_REQUEST:
                            case CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST:
                                flag = EvlerioMessageUtil.CreateCPUCommandMessageByteArray((EvlerioCPUCommandMessage)obj, send);
                                str = LanguageString._277;
                                break;
                            case CPUPayloadCommand.CPU_READ_DEVICE_INFO_RESPONSE:
                                flag = EvlerioMessageUtil.CreateCPUDeviceInfoMessageByteArray((EvlerioCPUDeviceInfoMessage)obj, send);
                                str = LanguageString._295;
                                break;
                            case CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_RESPONSE:
                                flag = EvlerioMessageUtil.CreateCPUShortDeviceInfoMessageByteArray((EvlerioCPUShortDeviceInfoMessage)obj, send);
                                str = LanguageString._310;
                                break;
                            case CPUPayloadCommand.CPU_WRITE_UDP_TEST_RESPONSE:
                                flag = EvlerioMessageUtil.CreateCPUCommandMessageByteArray((EvlerioCPUCommandMessage)obj, send);
                                str = LanguageString._323;
                                break;
                            default:    //	Unknown
                                flag = false;
                                str = LanguageString._334;
                                break;
                        }

                        break;
                    default:
                        flag = false;
                        str = LanguageString._334;
                        break;
                }

                if (flag == true)
                {
                    // The checksum goes in only after the body is written, because it covers the
                    // serialised payload.
                    EvlerioUtil.SetMessagePayloadChecksum(send, str);	//	Set the Payload checksum.
                    udpClient.Send(send, send.Length);
                }
                else
                {
                    EvlerioLog.Error(LanguageString._342);
                }

                //	Close connection.
                EvlerioUtil.CloseUDPClient(udpClient);
            }
            catch (Exception e)
            {
                // The client is closed only on the success path; an exception skips the close.
                EvlerioLog.Error(LanguageString._360 + e);
            }
        }

        /// <summary>
        /// Thread entry point for the heartbeat: sends the same status message every second until
        /// the shared flag is cleared.
        /// </summary>
        private void SendHeartBeat(Object obj)
        {
            Byte[] send = null;
            String str = null;
            UInt32 messageSize = 0;
            UdpClient udpClient;
            Boolean flag = false;

            if (obj == null)
            {
                EvlerioLog.Error(LanguageString._431);
                return;
            }

            udpClient = EvlerioUtil.CreateUDPBroadcastClient();

            //	Need two extra bytes to store the payload checksum.
            messageSize = EvlerioUtil.GetMessageSize((EvlerioMessage)obj) + 2;

            send = new Byte[messageSize];

            // The outer loop retries connect and serialise after an exception as long as the
            // heartbeat is still active.
            while (_heartBeatActive)
            {
                try
                {
                    EvlerioLib.UDPClientConnect(udpClient, LanguageString._9, UDP_SERVER_PORT);

                    if (EvlerioMessageUtil.CreateCPUCommandMessageByteArray((EvlerioCPUCommandMessage)obj, send))
                    {
                        // Here the checksum is set once, before the loop; later re-serialisation
                        // for a flash-state change does not recompute it.
                        EvlerioUtil.SetMessagePayloadChecksum(send, str);	//	Set the Payload checksum.
                        while (_heartBeatActive)
                        {
                            Thread.Sleep(CONFIG_MESSAGE_DELAY_BETWEEN_TX);	//	Sleep 1 second between each consecutive heart beats

                            //	Set Flashing bits, if necessary
                            if (flag != EvlerioSystemSettings._deviceFlashing)
                            {
                                flag = EvlerioSystemSettings._deviceFlashing;

                                // Flash state is 2 while the device is flashing and 0 otherwise.
                                EvlerioUtil.SetCPUMessageFlashState((EvlerioCPUCommandMessage)obj, (UInt16)(flag ? 2 : 0));

                                EvlerioMessageUtil.CreateCPUCommandMessageByteArray((EvlerioCPUCommandMessage)obj, send);
                            }

                            udpClient.Send(send, send.Length);
                        }
                    }
                    else
                    {
                        EvlerioLog.Error(LanguageString._443);
                    }

                    //	Close connection.
                    EvlerioUtil.CloseUDPClient(udpClient);
                }
                catch (Exception e)
                {
                    EvlerioLog.Error(LanguageString._454 + e);
                }
            }
        }

        public void Cleanup()
        {
        }
    }
}
