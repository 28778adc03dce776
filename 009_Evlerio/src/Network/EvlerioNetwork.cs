namespace Evlerio.Network
{
    using System;
    using System.Collections;
    using System.Threading;
    using System.Net.Sockets;

    using Evlerio.ObjectID;
    using Evlerio.Messaging;
    using Evlerio.Utilities;

    /// <summary>
    /// Owns TCP command exchange with devices, the segmented upload sequence, and the two
    /// background queues that deliver device info and heartbeat events. Most state is static, so
    /// every instance shares one readiness flag and one pair of queues.
    /// </summary>
    public class EvlerioNetwork
    {
        #region DEFINES

        public const int TCP_SERVER_PORT = 10001;
        public const int UDP_SERVER_PORT = 10002;
        public const int UDP_DATA_SERVER_PORT = 10003;
        public const int UDP_METER_SERVER_PORT = 10006;
        public const string BROADCAST_IP_ADDRESS = "255.255.255.255";
        /// <summary>
        /// Also used as the full-scale value for upload progress, so 100 here means 100 percent in
        /// the upload methods.
        /// </summary>
        public const int UI_DELAY_MSEC = 100;               // miliseconds
        public const int UI_FILTER_DELAY_MSEC = 200;
        
        public const int NETLIST_MAX_SEGMENT = 64;

        public const int RD_PARTY_CONFIG_MAX_SEGMENT = 16;

        /// <summary>
        /// The retry count allows three attempts per message: retry counts down through 2, 1 and 0.
        /// </summary>
        public const int TCP_APPLICATION_RETRY_COUNT = 2;

        private const int MAX_DEVICE_NUM = 5;

        #endregion

        #region PROTECTED MEMBERS

        // This variable is true is the application is configurable
        // CSS, DSP6, MS, etc
        protected static Boolean _evlerioConfigableDevice = false;   
        
        // This variable is true if the application is DSP Card
        // DSP6, MS12, MS20
        protected static Boolean _evlerioDSPProcessor = false;

        #endregion

        #region PRIVATE MEMBERS

        private static Boolean _networkServerReady = false;
        private static Thread _evlerioDeviceInfoEventThread = null;
        private static Queue _evlerioDeviceInfoEvent = new Queue();
        private static Thread _evlerioCPUHeartBeatEventThread = null;
        private static Queue _evlerioCPUHeartBeatEvent = new Queue();

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Stores the two behaviour flags for the whole process. Both are static, so the last call
        /// wins for every instance.
        /// </summary>
        public static void SetEvlerioNetworkBehaviour(Boolean configable, Boolean dspProcessor)
        {
            _evlerioConfigableDevice = configable;
            _evlerioDSPProcessor = dspProcessor;

            if (_evlerioConfigableDevice == true)
                Logger.Log(LogUtil.INFO_3, "This is configable device.");
            else
                Logger.Log(LogUtil.INFO_3, "This is NOT configable device.");
            
            if (_evlerioDSPProcessor == true)
                Logger.Log(LogUtil.INFO_3, "This is DSP processor device.");
            else
                Logger.Log(LogUtil.INFO_3, "This is NOT DSP processor device.");
        }

        public static Boolean IsConfigurableDevice()
        {
            return _evlerioConfigableDevice;
        }

        public static Boolean IsDSPProcessor()
        {
            return _evlerioDSPProcessor;
        }

        public static Boolean IsNetworkServerReady()
        {
            return _networkServerReady;
        }

        /// <summary>
        /// The readiness flag is set before the worker threads start because both worker loops exit
        /// as soon as they see it false. Each worker is created only while its field is null, and
        /// nothing here clears those fields.
        /// </summary>
        public static void StartNetworkService()
        {
            XUDPServerSocketService.EvlerioDiscoveryServerService();
            _networkServerReady = true;

            if (_evlerioDeviceInfoEventThread == null)
            {
                _evlerioDeviceInfoEventThread = new Thread(new ThreadStart(EvlerioDeviceInfoEvent));
                if (_evlerioDeviceInfoEventThread != null)
                {
                    _evlerioDeviceInfoEventThread.Start();
                }
                else
                    Logger.Log(LogUtil.INFO_2, "Failed to start Evlerio Device Info Event thread.");
            }

            if (_evlerioCPUHeartBeatEventThread == null)
            {
                _evlerioCPUHeartBeatEventThread = new Thread(new ThreadStart(EvlerioCPUHeartBeatEvent));
                if (_evlerioCPUHeartBeatEventThread != null)
                {
                    _evlerioCPUHeartBeatEventThread.Start();
                }
                else
                    Logger.Log(LogUtil.INFO_2, "Failed to start Evlerio CPU Heart Beat Event thread.");
            }
        }

        /// <summary>
        /// Clearing the flag ends both worker loops, stops retries in SendCPUMessageAndGetReply,
        /// and makes any running upload sequence fail before its End message.
        /// </summary>
        public static void StopNetworkService()
        {
            XTCPServerSocketService.EvlerioTCPServerService();
            XUDPServerSocketService.UDPControlServerService();
            XUDPServerSocketService.UDPMeteringServerService();
            _networkServerReady = false;
        }

        /// <summary>
        /// Sends one message to the device whose address is taken from the message's SourceID, and
        /// waits for one reply. On success it returns the decoded reply, otherwise null. When
        /// xReplyMessage is given, the reply must carry the same command, and that same object is
        /// filled and returned. forceClose is passed on when the pooled connection is returned.
        /// </summary>
        protected EvlerioCPUMessage SendCPUMessageAndGetReply(EvlerioCPUMessage xMessage,
                                                                EvlerioCPUMessage xReplyMessage,
                                                                bool forceClose)
        {
            EvlerioCPUMessage xReceived = null;
            EvlerioNetworkTCPConnection xConnection;
            String strIPAddress = null;
            int retry = TCP_APPLICATION_RETRY_COUNT;

            if (xMessage == null)
            {
                Logger.Log(LogUtil.INFO_2, "Input message is NULL!");
                return null;
            }

            xReceived = null;
            strIPAddress = XUtil.GetIPAddressString(xMessage.SourceID.Address);

            // Only a failed send or a failed receive counts against retry. An exception, or
            // GetConnection returning null, leaves retry unchanged and tries again after the same
            // pause, so in that case the loop ends only when the readiness flag goes false.
            while (retry >= 0 && _networkServerReady)
            {
                try
                {
                    xConnection = XTCPSocketService.GetConnection(strIPAddress, TCP_SERVER_PORT);
                    if (xConnection != null)
                    {
                        if (SendTCPCPUMessage(xConnection, null, xMessage) == false)
                        {
                            Logger.Log(LogUtil.INFO_1, "Failed to send!");
                            retry--;
                        }
                        else
                        {
                            xReceived = ReceiveTCPCPUMessage(xConnection, null, xReplyMessage);
                            if (xReceived == null)
                            {
                                Logger.Log(LogUtil.INFO_1, "Failed to receive!");
                                retry--;
                            }
                            else
                                retry = -1;
                        }

                        // close application connection
                        XTCPSocketService.ReturnConnection(strIPAddress, TCP_SERVER_PORT, forceClose);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(LogUtil.INFO_1, "Exception: " + XUtil.GetFirstLineExceptionMessage(e));
                }
                // The 3000 ms pause comes between attempts. It is skipped only once retry falls
                // below zero, so three failed exchanges cost at least about 6 seconds.
                if (retry >= 0)
                    Thread.Sleep(3000);
            }

            if (xReceived == null)
            {
                Logger.Log(LogUtil.INFO_2, "No response for this message: " + 
                                            EvlerioCommon.EvlerioCPUMessageCPUPayloadCommand(xMessage));
            }

            return xReceived;
        }

        /// <summary>
        /// Runs Begin, then maxSegment load messages, then End, stopping at the first failure.
        /// Every step needs a reply with payload result 0. Returns true only if End succeeds. With
        /// a handler, the caller's progressEvent object is updated and dispatched after each
        /// segment and once more at the end.
        /// </summary>
        public Boolean SendCPUMessageSequenceAndGetReply(EvlerioDeviceID deviceID,
                                                                EvlerioCPUMessage xMessage,
                                                                EvlerioCPUMessage xResultMessage,
                                                                int maxSegment,
                                                                ushort presetNum,
                                                                Byte loadType,
                                                                CPUPayloadCommand beginCommand,
                                                                CPUPayloadCommand loadCommand,
                                                                CPUPayloadCommand endCommand,
                                                                NetworkUploadProgressEventHandler progressHandler,
                                                                EvlerioNetworkUploadProgressEventArgs progressEvent)
        {
            EvlerioCPULoadBeginMessage xBegin = null;
            EvlerioCPUCommandMessage xEnd = null;
            EvlerioCPUMessage xReceivedCPUMessage = null;
            EvlerioCPUMessage xAppMessage = null;
            EvlerioCPUMessage xAppResultMessage = null;
            int segment = 0;
            bool success = true;

            if (deviceID == null)
            {
                Logger.Log(LogUtil.INFO_2, "Device ID invalid!");
                return false;
            }

            // With no caller message, a plain command message for loadCommand is built. The same
            // object is reused for every segment and only its segment and preset numbers change.
            if (xMessage != null)
            {
                xAppMessage = xMessage;
            }
            else
            {
                // create cpu load
                xAppMessage = new EvlerioCPUCommandMessage();
                EvlerioCommon.CreateEvlerioMessage(xAppMessage, loadCommand, deviceID, 0, 0);
                EvlerioCommon.SetCPUPayloadPresetNumber(xAppMessage, presetNum);
            }

            if (xResultMessage != null)
            {
                xAppResultMessage = xResultMessage;
            }
            else
            {
                xAppResultMessage = null;
            }

            // create cpu load being
            xBegin = new EvlerioCPULoadBeginMessage();
            EvlerioCommon.CreateEvlerioMessage(xBegin, beginCommand, deviceID, 0, 0);
            EvlerioCommon.SetLoadBeginType(xBegin, loadType);
            EvlerioCommon.SetCPUPayloadPresetNumber(xBegin, presetNum);

            // send message - Begin
            xReceivedCPUMessage = SendCPUMessageAndGetReply(xBegin, null, false);
            // A null reply and a nonzero result code are treated alike: the load is not started
            // and the failure path below reports completion.
            if (xReceivedCPUMessage == null || EvlerioCommon.EvlerioCPUPayloadResult(xReceivedCPUMessage) != 0)
            {
                Logger.Log(LogUtil.INFO_2, "Error to send cpu messages: " + beginCommand.ToString());
                success = false;
            }
            else
            {
                // Segments are numbered from 0 to maxSegment - 1. With maxSegment 0 or less, no
                // load messages are sent and the sequence goes straight to End.
                for (segment = 0; segment < maxSegment && success && _networkServerReady; segment++)
                {
                    if (xAppMessage != null)
                    {
                        // The segment number is written, and the data is prepared again, on each
                        // pass. The device sees a different segment number each time even though
                        // the message object is the same.
                        EvlerioCommon.SetCPUMessageSegmentNumber(xAppMessage, (ushort)segment);
                        EvlerioCommon.SetCPUPayloadPresetNumber(xAppMessage, presetNum);
                        EvlerioCommon.EvlerioPrepareCPUMessageData(xAppMessage);
                    }

                    // The reply template gets the same segment and preset, since the reply is
                    // matched only by command and the template object is reused for every segment.
                    if (xAppResultMessage != null)
                    {
                        EvlerioCommon.SetCPUMessageSegmentNumber(xAppResultMessage, (ushort)segment);
                        EvlerioCommon.SetCPUPayloadPresetNumber(xAppResultMessage, presetNum);
                    }

                    // send cpu messages
                    xReceivedCPUMessage = SendCPUMessageAndGetReply(xAppMessage, xAppResultMessage, false);
                    if (xReceivedCPUMessage == null || EvlerioCommon.EvlerioCPUPayloadResult(xReceivedCPUMessage) != 0)
                    {
                        Logger.Log(LogUtil.INFO_2, "Error to send cpu messages: " +
                                                    EvlerioCommon.EvlerioCPUMessageCPUPayloadCommand(xAppMessage));
                        success = false;
                    }
                    else
                    {
                        if (progressHandler != null)
                        {
                            // The division is integer division and happens before rounding. For
                            // example, segment 3 of 64 gives 300 / 64 = 4. The first segment
                            // reports 0, and the last reports 98 for 64 segments. Exactly 100 is
                            // reported only after End.
                            int percentage = XMath.RoundDouble(segment * UI_DELAY_MSEC / maxSegment);
                            progressEvent._percentage = percentage;
                            progressEvent._done = false;
                            progressEvent._success = true;
                            XUtil.TalveToEventDispatcher(progressHandler, this, progressEvent);
                        }
                    }
                }

                // If the service stopped during the loop, the sequence counts as failed and End is
                // never sent.
                if (_networkServerReady == false)
                    success = false;

                if (success == true)
                {
                    // create cpu load end
                    xEnd = new EvlerioCPUCommandMessage();
                    EvlerioCommon.CreateEvlerioMessage(xEnd, endCommand, deviceID, 0, 0);
                    EvlerioCommon.SetCPUPayloadPresetNumber(xEnd, presetNum);

                    // send message - End
                    xReceivedCPUMessage = SendCPUMessageAndGetReply(xEnd, null, false);
                    if (xReceivedCPUMessage == null || EvlerioCommon.EvlerioCPUPayloadResult(xReceivedCPUMessage) != 0)
                    {
                        Logger.Log(LogUtil.INFO_2, "Error to send cpu messages: " + endCommand.ToString());
                        success = false;
                    }
                    else
                    {
                        if (progressHandler != null)
                        {
                            // The same progress object is reused, so the handler gets one final
                            // event with _done true at 100 percent.
                            progressEvent._percentage = UI_DELAY_MSEC;
                            progressEvent._done = true;
                            progressEvent._success = true;
                            XUtil.TalveToEventDispatcher(progressHandler, this, progressEvent);
                        }
                    }
                }
            }

            // Every failure ends with one event at 100 percent with _done true and _success false,
            // so a progress display can close whether or not a step failed.
            if (success == false)
            {
                if (progressHandler != null)
                {
                    progressEvent._percentage = UI_DELAY_MSEC;
                    progressEvent._done = true;
                    progressEvent._success = false;
                    XUtil.TalveToEventDispatcher(progressHandler, this, progressEvent);
                }
            }

            return success;
        }

		// This method uses different begin/end command.
		public Boolean SendCPUMessageSequenceAndGetReply(EvlerioDeviceID deviceID,
															EvlerioCPUMessage xMessage,
															EvlerioCPUMessage xResultMessage,
															int maxSegment,
															ushort presetNum,
															Byte loadType,
															EvlerioMessage xBeginMessage,
															EvlerioMessage xEndMessage,
															NetworkUploadProgressEventHandler progressHandler,
															EvlerioNetworkUploadProgressEventArgs progressEvent)
        {
            EvlerioCPUMessage xReceivedCPUMessage = null;
			EvlerioCPUMessage xMyResultMessage = null;
            int segment = 0;
            bool success = true;
            
            if (deviceID == null)
            {
                Logger.Log(LogUtil.INFO_2, "Device ID invalid!");
                return false;
            }

			if (xResultMessage != null)
			{
				xMyResultMessage = xResultMessage;
			}
			else
			{
				xMyResultMessage = null;
			}

            // send message - Begin
            xReceivedCPUMessage = SendCPUMessageAndGetReply((EvlerioCPUMessage)xBeginMessage, null, false);
            if (xReceivedCPUMessage == null || EvlerioCommon.EvlerioCPUPayloadResult(xReceivedCPUMessage) != 0)
            {
                Logger.Log(LogUtil.INFO_2, "Error to begin ");
                success = false;
            }
            else
            {
                for (segment = 0; segment < maxSegment && success && _networkServerReady; segment++)
                {
					if (xMessage != null)
					{
						EvlerioCommon.SetCPUMessageSegmentNumber(xMessage, (ushort)segment);
						EvlerioCommon.SetCPUPayloadPresetNumber(xMessage, presetNum);
						EvlerioCommon.EvlerioPrepareCPUMessageData(xMessage);
					}

					// Unlike the overload above, the result template also goes through
					// EvlerioPrepareCPUMessageData on each segment.
					if (xMyResultMessage != null)
					{
						EvlerioCommon.SetCPUMessageSegmentNumber(xMyResultMessage, (ushort)segment);
						EvlerioCommon.SetCPUPayloadPresetNumber(xMyResultMessage, presetNum);
						EvlerioCommon.EvlerioPrepareCPUMessageData(xMyResultMessage);
					}
               
                    // send cpu messages
					xReceivedCPUMessage = SendCPUMessageAndGetReply(xMessage, xMyResultMessage, false);
                    if (xReceivedCPUMessage == null || EvlerioCommon.EvlerioCPUPayloadResult(xReceivedCPUMessage) != 0)
                    {
                        Logger.Log(LogUtil.INFO_2, "Error to send cpu messages: " +
                                                    EvlerioCommon.EvlerioCPUMessageCPUPayloadCommand(xMessage));
                        success = false;
                    }
                    else
                    {
                        if (progressHandler != null)
                        {
                            // The same integer arithmetic as above applies: segment * 100 /
                            // maxSegment is truncated before rounding.
                            int percentage = XMath.RoundDouble(segment * UI_DELAY_MSEC / maxSegment);
                            progressEvent._percentage = percentage;
                            progressEvent._done = false;
                            progressEvent._success = true;
                            XUtil.TalveToEventDispatcher(progressHandler, this, progressEvent);
                        }
                    }
                }

                if (_networkServerReady == false)
                    success = false;

                if (success == true)
                {
                    // send message - End
                    xReceivedCPUMessage = SendCPUMessageAndGetReply((EvlerioCPUMessage)xEndMessage, null, false);
                    if (xReceivedCPUMessage == null || EvlerioCommon.EvlerioCPUPayloadResult(xReceivedCPUMessage) != 0)
                    {
                        Logger.Log(LogUtil.INFO_2, "Error to end ");
                        success = false;
                    }
                    else
                    {
                        if (progressHandler != null)
                        {
                            progressEvent._percentage = UI_DELAY_MSEC;
                            progressEvent._done = true;
                            progressEvent._success = true;
                            XUtil.TalveToEventDispatcher(progressHandler, this, progressEvent);
                        }
                    }
                }
            }

            if (success == false)
            {
                if (progressHandler != null)
                {
                    progressEvent._percentage = UI_DELAY_MSEC;
                    progressEvent._done = true;
                    progressEvent._success = false;
                    XUtil.TalveToEventDispatcher(progressHandler, this, progressEvent);
                }
            }

            return success;
        }

        /// <summary>
        /// Replies on an existing stream. The source ID is set to this host's MAC and the
        /// destination ID is taken from the request's source, so the reply goes back to the
        /// requester. A failed send is only logged.
        /// </summary>
        protected void SendTCPCPUResponseMessage(NetworkStream stream, EvlerioCPUMessage sourceMsg, EvlerioCPUMessage xMessage)
        {
            EvlerioCommon.SetCPUMessageSourceID(xMessage, EvlerioSystemSettings._macAddress);
            EvlerioCommon.SetCPUMessageDestinationID(xMessage, EvlerioCommon.EvlerioCPUMessageSourceID(sourceMsg));

            if (SendTCPCPUMessage(null, stream, xMessage) == false)
            {
                Logger.Log(LogUtil.INFO_2, "Failed to send evlerio message.");
                return;
            }
        }

        #endregion

        #region PRIVATE METHODS
        
        /// <summary>
        /// Serialises the message and writes it either to a pooled connection or to a raw stream,
        /// with the connection taking priority. It returns true even when both are null, in which
        /// case only a log line is written.
        /// </summary>
        private Boolean SendTCPCPUMessage(EvlerioNetworkTCPConnection xConnection,
                                            System.Net.Sockets.NetworkStream stream,
                                            EvlerioCPUMessage xMessage)
        {
            // The buffer is the message length plus 2 bytes, matching the receive side, which
            // reads totalBytes + 2 bytes per frame.
            uint dataSize = EvlerioCommon.EvlerioCPUMessageLength(xMessage) + 2;
            byte[] data = new byte[dataSize];

            if (xMessage == null)
            {
                Logger.Log(LogUtil.INFO_2, "Null data!");
                return false;
            }

            // Only CPU or PC payloads can be sent. The receive side accepts only CPU payloads.
            if (EvlerioCommon.EvlerioCPUMessagePayloadType(xMessage) != PayloadType.CPU_PAYLOAD &&
                EvlerioCommon.EvlerioCPUMessagePayloadType(xMessage) != PayloadType.PC_PAYLOAD)
            {
                Logger.Log(LogUtil.INFO_2, "Illegal CPU message payload type: " +
                                            EvlerioCommon.EvlerioCPUMessagePayloadType(xMessage));
                return false;
            }

            CPUPayloadCommand xCPUPayloadType = EvlerioCommon.EvlerioCPUMessageCPUPayloadCommand(xMessage);
            if (EvlerioCommon.CopyEvlerioCPUMessageData(xMessage, data) == false)
            {
                Logger.Log(LogUtil.INFO_2, "Failed to copy CPU message: "
                                            + xCPUPayloadType);
                return false;
            }

            try
            {
                if (xConnection != null)
                {
                    XTCPSocketService.SendTCPCPUMessage(xConnection, data, data.Length);

                    XUtil.DumpBuffer(data, "Sent: " + xCPUPayloadType + " ", -1);
                }
                else if (stream != null)
                {
                    stream.Write(data, 0, data.Length);

                    XUtil.DumpBuffer(data, "Sent: " + xCPUPayloadType + " ", -1);
                }
                else
                {
                    Logger.Log(LogUtil.INFO_2, "Invalid input!");
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogUtil.INFO_2, "Exception: " + XUtil.GetFirstLineExceptionMessage(e));
                return false;
            }

            return true;
        }
        
        private EvlerioCPUMessage ReceiveTCPCPUMessage(EvlerioNetworkTCPConnection xConnection,
                                                        System.Net.Sockets.NetworkStream stream,
                                                        EvlerioCPUMessage xReplyMessage)
        {
            int received, i;
            byte[] data = null;
            byte[] readBuffer = null;
            CPUPayloadCommand xReceivedCPUPayloadType;
            bool isValidReply = (xReplyMessage != null);

            EvlerioCPUMessage xMessage;

            try
            {
                // Both buffers are 4 MiB (4 * 1024 * 1024) and are allocated on every call. A
                // frame length is read from two bytes, so it fits well within this size.
                data = new byte[4194304];
                readBuffer = new byte[4194304];

                if (xConnection != null)
                {
                    received = XTCPSocketService.ReceiveTCPData(xConnection, data, data.Length);
                }
                else if (stream != null)
                {
                    received = XTCPSocketService.ReceiveTCPData(stream, data, 0, data.Length);
                }
                else
                {
                    received = -1;
                }

                // Zero or negative means the peer closed the connection, the read failed, or no
                // transport was given. All of these are reported as no reply.
                if (received <= 0)
                {
                    return null;
                }

                // The frame length is little-endian in bytes 1 and 2. For example, data[1] = 0x10
                // and data[2] = 0x01 give 16 + 1 * 256 = 272.
                ushort messageLength = (ushort)(data[1] + data[2] * 256);
                ushort totalBytes = XCommon.EvlerioNumBytesSubtractOne(messageLength);
                // TCP may deliver the frame in pieces, so reading continues until totalBytes + 2
                // bytes are in. Only the remaining byte count is requested, so the next frame is
                // not read into this one.
                while (received < (totalBytes + 2))
                {
                    if (xConnection != null)
                    {
                        // The connection path reads into readBuffer and copies the bytes across.
                        // The stream path reads straight into data at the current offset.
                        int count = XTCPSocketService.ReceiveTCPData(xConnection, readBuffer, (totalBytes + 2) - received);
                        if (count <= 0)
                        {
                            Logger.Log(LogUtil.INFO_2, "Incomplete message received.");
                            return null;
                        }
                        for (i = 0; i < count; i++)
                        {
                            data[received++] = readBuffer[i];
                        }
                    }
                    else if (stream != null)
                    {
                        int count = XTCPSocketService.ReceiveTCPData(stream, data, received, (totalBytes + 2) - received);
                        if (count <= 0)
                        {
                            Logger.Log(LogUtil.INFO_2, "Incomplete message received.");
                            return null;
                        }
                        received += count;
                    }
                }

                // Checks are done in order: start word, payload type, then command. A frame
                // failing any of them yields null, with no partial message.
                if (EvlerioCommon.CheckStartWord(data) == 0)
                {
                    Logger.Log(LogUtil.INFO_2, "Invalid start word");
                    return null;
                }

                PayloadType messagePayloadType = EvlerioCommon.EvlerioCPUPayloadType(data);
                if (messagePayloadType != PayloadType.CPU_PAYLOAD)
                {
                    Logger.Log(LogUtil.INFO_2, "Invalid payload type: " + messagePayloadType);
                    return null;
                }

                xReceivedCPUPayloadType = EvlerioCommon.EvlerioCPUPayloadCommand(data);
                XUtil.DumpBuffer(data, "Received: " + xReceivedCPUPayloadType + " ", received);

                // With a reply template, the command must match the template's, and no new object
                // is created. The type switch below is used only when no template is given.
                if (isValidReply == true)
                {
                    if (xReceivedCPUPayloadType != EvlerioCommon.EvlerioCPUMessageCPUPayloadCommand(xReplyMessage))
                    {
                        Logger.Log(LogUtil.INFO_2, "Incorrect packet type!");
                        return null;
                    }
                    if (EvlerioCommon.NewEvlerioCPUMessage(xReplyMessage, data) == false)
                    {
                        Logger.Log(LogUtil.INFO_2, "Failed to create new CPU message.");
                        return null;
                    }
                    return xReplyMessage;
                }

                // Maps each command to the message class that decodes it. Commands mapped to null,
                // such as password slots 1 to 7, and any unlisted command, are rejected below as
                // invalid.
                switch (xReceivedCPUPayloadType)
                {
                    case CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_LAST_PRESET_NUMBER_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST:
                    case CPUPayloadCommand.CPU_READ_LAST_PRESET_NUMBER_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD0_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD0_REQUEST:
                        xMessage = new EvlerioChangePasswordMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD1_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD2_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD3_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD4_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD5_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD6_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD7_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD1_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD2_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD3_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD4_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD5_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD6_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD7_REQUEST:
                        xMessage = null;
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_REQUEST:
                        xMessage = new EvlerioDeviceNameMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_ETHERNET_INFO_REQUEST:
                        xMessage = new EvlerioIPAddrMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_ETHERNET_INFO_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FLASH_REQUEST:
                        xMessage = new EvlerioCPUGetMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FLASH_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DEVICE_INFO_RESPONSE:
                        xMessage = new EvlerioCPUDataMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PRESET_INFO_REQUEST:
                        xMessage = new EvlerioPresetReadMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PRESET_INFO_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PRESET_ENABLE_MASK_REQUEST:
                        xMessage = new EvlerioPresetMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_ENABLE_MASK_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_NETLIST_INFO_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_NETLIST_INFO_RESPONSE:
                        xMessage = new EvlerioCPUDataMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_INFO_REQUEST:
                        xMessage = new EvlerioCPUDataMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_INFO_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_NETLIST_LOAD_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_NETLIST_LOAD_BEGIN_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_BEGIN_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_NETLIST_LOAD_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_NETLIST_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUDataMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_REQUEST:
                        xMessage = new EvlerioCPUDataMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_NETLIST_LOAD_END_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_END_REQUEST:
                    case CPUPayloadCommand.CPU_READ_NETLIST_LOAD_END_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_END_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_SCHEMATIC_INFO_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_SCHEMATIC_INFO_RESPONSE:
                        xMessage = new EvlerioCPUDataMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_INFO_REQUEST:
                        xMessage = new EvlerioCPUDataMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_INFO_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_BEGIN_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_BEGIN_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_RESPONSE:
                        xMessage = new EvlerioSchematicLoadMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_REQUEST:
                        xMessage = new EvlerioSchematicLoadMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_END_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_END_REQUEST:
                    case CPUPayloadCommand.CPU_READ_SCHEMATIC_LOAD_END_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_END_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_BEGIN_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_BEGIN_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_RESPONSE:
                        xMessage = new EvlerioDigitalUpgradeMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_REQUEST:
                        xMessage = new EvlerioDigitalUpgradeMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_END_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_END_REQUEST:
                    case CPUPayloadCommand.CPU_READ_DIGITAL_UPGRADE_END_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_END_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_RUN_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_UNINIT_FLAG_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_UPGRADE_RUN_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_MUTE_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_RUN_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_UNINIT_FLAG_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_UPGRADE_RUN_RESPONSE:
                        xMessage = new EvlerioCPUGetMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_MUTE_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PRESET_LOAD_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PRESET_LOAD_BEGIN_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_BEGIN_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PRESET_LOAD_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PRESET_LOAD_RESPONSE:
                        xMessage = new EvlerioNetlistDataMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_REQUEST:
                        xMessage = new EvlerioNetlistDataMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PRESET_LOAD_END_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_END_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_PRESET_RECALL_REQUEST:
                    case CPUPayloadCommand.CPU_READ_PRESET_LOAD_END_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_END_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PRESET_RECALL_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_REQUEST:
                        xMessage = new EvlerioPanelAppLoadMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_IMAGE_LOAD_REQUEST:
                        xMessage = new EvlerioPanelImageLoadMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_IMAGE_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_FIRMWARE_LOAD_REQUEST:
                        xMessage = new EvlerioPanelImageLoadMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_FIRMWARE_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_REQUEST:
                        xMessage = new EvlerioCPUShortDataRequestMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_RESPONSE:
                        xMessage = new EvlerioCPUDataMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_REQUEST:
                        xMessage = new EvlerioPanelMiniLoadMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_RESPONSE:
                        xMessage = new EvlerioPanelMiniLoadMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_NETLIST_RENEWED_REQUEST:
                    case CPUPayloadCommand.CPU_READ_DEVICE_IP_RENEWED_REQUEST:
                    case CPUPayloadCommand.CPU_READ_NETLIST_RENEWED_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_DEVICE_IP_RENEWED_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_BEGIN_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_END_REQUEST:
                    case CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_END_REQUEST:
                    case CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_BEGIN_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_END_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_END_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_TCP_TEST_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_UDP_TEST_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_TCP_TEST_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_UDP_TEST_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_BEGIN_REQUEST:
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_BEGIN_REQUEST:
                        xMessage = new EvlerioCPUFileBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_REQUEST:
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_RESPONSE:
                        xMessage = new EvlerioCPUFileTransferMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_END_REQUEST:
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_END_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_BEGIN_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_BEGIN_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_END_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_END_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_INFO_REQUEST:
                        xMessage = new EvlerioCPUMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_INFO_RESPONSE:
                        xMessage = new EvlerioFileInfoMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LIST_RECALL_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LIST_RECALL_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_REAL_TIME_CLOCK_REQUEST:
                        xMessage = new EvlerioCPUTimeMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_REAL_TIME_CLOCK_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_REAL_TIME_CLOCK_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_REAL_TIME_CLOCK_RESPONSE:
                        xMessage = new EvlerioCPUTimeMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_RELOAD_CONFIG_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_RELOAD_CONFIG_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_CLEAR_CONFIG_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_CLEAR_ALL_USER_DATA_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_CLEAR_CONFIG_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_CLEAR_ALL_USER_DATA_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DELETE_FILE_REQUEST:
                        xMessage = new EvlerioDeleteFileMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DELETE_FILE_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_UPDATE_PROJECT_LIST_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_UPDATE_PROJECT_LIST_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DNS_SERVER_REQUEST:
                        xMessage = new EvlerioDNSServerMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DNS_SERVER_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_TIME_ZONE_SETUP_REQUEST:
                        xMessage = new EvlerioTimesMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_TIME_ZONE_SETUP_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_EMAIL_SETUP_REQUEST:
                        xMessage = new EvlerioEmailSetupMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_EMAIL_SETUP_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_CENTROL_INFO_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_CENTROL_INFO_RESPONSE:
                        xMessage = new EvlerioDebugMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_CONSOLE_APP_REQUEST:
                        xMessage = new EvlerioCPUGetMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_CONSOLE_APP_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_BEGIN_REQUEST:
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_REQUEST:
                        xMessage = new EvlerioCPU3RdPartyConfigMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_RESPONSE:
                        xMessage = new EvlerioCPU3RdPartyConfigMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_END_REQUEST:
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_END_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_BEGIN_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_BEGIN_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_END_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_END_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    default:
                        xMessage = null;
                        break;
                }

                if (xMessage == null)
                {
                    Logger.Log(LogUtil.INFO_2, "Invalid message: " + xReceivedCPUPayloadType);
                    return null;
                }

                if (EvlerioCommon.NewEvlerioCPUMessage(xMessage, data) == false)
                {
                    Logger.Log(LogUtil.INFO_2, "Failed to create new CPU message.");
                    return null;
                }
            }

            catch (Exception e)
            {
                Logger.Log(LogUtil.INFO_2, "Exception: " + XUtil.GetFirstLineExceptionMessage(e));
                return null;
            }

            return xMessage;
        }

        #endregion

        #region EvlerioNetwork Events

        /// <summary>
        /// Each call starts a new thread, so handlers run off the caller's thread, and the order
        /// between separate calls is not fixed.
        /// </summary>
        public void StartNetworkConfigHandler(EvlerioNetworkHandlerThreadArguments threadArgs)
        {
            Thread thread = null;
            if (threadArgs == null)
                return;

            thread = new Thread(new ParameterizedThreadStart(EvlerioNetworkConfigHandler));
            if (thread != null)
            {
                thread.Start(threadArgs);
            }
            else
                Logger.Log(LogUtil.INFO_2, "Failed to start worker thread for Network handler.");
        }

        /// <summary>
        /// Dispatches one event to the handler field that matches _eventType. A missing handler or
        /// missing arguments skip the dispatch. A wrong argument type throws at the cast and is
        /// only logged.
        /// </summary>
        private void EvlerioNetworkConfigHandler(object data)
        {
            if (data == null)
            {
                Logger.Log(LogUtil.INFO_2, "Invalid network handler arguments!");
                return;
            }

            NetworkEventType eventType;
            EvlerioNetworkHandlerThreadArguments threadArgs = (EvlerioNetworkHandlerThreadArguments)data;
            eventType = threadArgs._eventType;

            try
            {
                switch (eventType)
                {
                    case NetworkEventType.CONFIG_INFO_EVENT:
                        {
                            NetworkConfigInfoEventHandler configEvent = threadArgs._networkConfigHandler;
                            EvlerioNetworkConfigInfoEventArgs configArgs = (EvlerioNetworkConfigInfoEventArgs)threadArgs._handlerEvent;

                            if (configEvent != null && configArgs != null)
                            {
                                XUtil.TalveToEventDispatcher(configEvent, this, configArgs);
                            }
                        }
                        break;

                    case NetworkEventType.DEVICE_INFO_EVENT:
                        {
                            NetworkDeviceInfoEventHandler infoEvent = threadArgs._networkDeviceInfoHandler;
                            EvlerioNetworkDeviceInfoEventArgs infoArgs = (EvlerioNetworkDeviceInfoEventArgs)threadArgs._handlerEvent;

                            if (infoEvent != null && infoArgs != null)
                            {
                                XUtil.TalveToEventDispatcher(infoEvent, this, infoArgs);
                            }
                        }
                        break;

                    case NetworkEventType.UPLOAD_PROGRESS_EVENT:
                        {
                            NetworkUploadProgressEventHandler progressEvent = threadArgs._networkUploadProgressHandler;
                            EvlerioNetworkUploadProgressEventArgs progressArgs = (EvlerioNetworkUploadProgressEventArgs)threadArgs._handlerEvent;

                            if (progressEvent != null && progressArgs != null)
                            {
                                XUtil.TalveToEventDispatcher(progressEvent, this, progressArgs);
                            }
                        }
                        break;

                    case NetworkEventType.DSP_VALUE_EVENT:
                        {
                            NetworkDSPEventHandler valueEvent = threadArgs._networkDSPValueUpdateHandler;
                            EvlerioNetworkDSPEventArgs valueArgs = (EvlerioNetworkDSPEventArgs)threadArgs._handlerEvent;

                            if (valueEvent != null && valueArgs != null)
                            {
                                XUtil.TalveToEventDispatcher(valueEvent, this, valueArgs);
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogUtil.INFO_2, "Exception: " + XUtil.GetFirstLineExceptionMessage(e));
            }
        }

        /// <summary>
        /// Events that arrive while the service is not ready are dropped, with only a log line.
        /// </summary>
        public static void ProcessDeviceInfoEvent(EvlerioNetworkHandlerThreadArguments threadArgs)
        {
            // Avoid to destroy the main queue
            if (_networkServerReady && _evlerioDeviceInfoEvent != null)
            {
                lock (_evlerioDeviceInfoEvent)
                {
                    _evlerioDeviceInfoEvent.Enqueue(threadArgs);
                }
            }
            else
                Logger.Log(LogUtil.INFO_2, "Device detected, but queue is null");
        }

        /// <summary>
        /// Polls every 5 ms while the service is ready. Count is read outside the lock, but this
        /// thread is the only one that dequeues, so a nonzero count still holds when Dequeue runs.
        /// Only DEVICE_INFO_EVENT entries are dispatched. Other types are removed and discarded.
        /// </summary>
        private static void EvlerioDeviceInfoEvent()
        {
            while (_networkServerReady)
            {
                if (_evlerioDeviceInfoEvent.Count <= 0)
                {
                    Thread.Sleep(5);
                    continue;
                }

                EvlerioNetworkHandlerThreadArguments threadArgs;
                lock (_evlerioDeviceInfoEvent)
                {
                    threadArgs = (EvlerioNetworkHandlerThreadArguments)_evlerioDeviceInfoEvent.Dequeue();
                }

                if (threadArgs._eventType == NetworkEventType.DEVICE_INFO_EVENT)
                {
                    NetworkDeviceInfoEventHandler infoEvent = threadArgs._networkDeviceInfoHandler;
                    EvlerioNetworkDeviceInfoEventArgs infoArgs = (EvlerioNetworkDeviceInfoEventArgs)threadArgs._handlerEvent;

                    if (infoEvent != null && infoArgs != null)
                    {
                        // The sender is null because this method is static and has no instance to
                        // pass.
                        XUtil.TalveToEventDispatcher(infoEvent, null, infoArgs);
                    }
                }
            }
        }


        /// <summary>
        /// Events that arrive while the service is not ready are dropped, with only a log line.
        /// </summary>
        public static void ProcessHeartBeatEvent(EvlerioNetworkHandlerThreadArguments threadArgs)
        {
            // Avoid to destroy the main queue
            if (_networkServerReady && _evlerioCPUHeartBeatEvent != null)
            {
                lock (_evlerioCPUHeartBeatEvent)
                {
                    _evlerioCPUHeartBeatEvent.Enqueue(threadArgs);
                }
            }
            else
                Logger.Log(LogUtil.INFO_2, "CPU detected, but queue is null");
        }

        /// <summary>
        /// Same polling loop as the device info worker, on its own queue. It dispatches only
        /// entries tagged DEVICE_INFO_EVENT, through the device info handler.
        /// </summary>
        private static void EvlerioCPUHeartBeatEvent()
        {
            while (_networkServerReady)
            {
                if (_evlerioCPUHeartBeatEvent.Count <= 0)
                {
                    Thread.Sleep(5);
                    continue;
                }

                EvlerioNetworkHandlerThreadArguments threadArgs;
                lock (_evlerioCPUHeartBeatEvent)
                {
                    threadArgs = (EvlerioNetworkHandlerThreadArguments)_evlerioCPUHeartBeatEvent.Dequeue();
                }

                if (threadArgs._eventType == NetworkEventType.DEVICE_INFO_EVENT)
                {
                    NetworkDeviceInfoEventHandler infoEvent = threadArgs._networkDeviceInfoHandler;
                    EvlerioNetworkDeviceInfoEventArgs infoArgs = (EvlerioNetworkDeviceInfoEventArgs)threadArgs._handlerEvent;

                    if (infoEvent != null && infoArgs != null)
                    {
                        XUtil.TalveToEventDispatcher(infoEvent, null, infoArgs);
                    }
                }
            }
        }

        #endregion
    }
}
