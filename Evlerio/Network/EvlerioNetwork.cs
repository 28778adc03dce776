/*
 * Sends framed CPU messages to devices over pooled TCP connections, waits for their replies and
 * decodes them, and delivers device events to callbacks on background threads. StartNetworkService
 * starts the connection pool, raises a shared readiness flag and launches two worker threads that
 * drain queues filled by ProcessDeviceInfoEvent and ProcessHeartBeatEvent.
 * SendCPUMessageAndGetReply gets a connection keyed by the destination IP, writes the frame with
 * SendTCPCPUMessage and reads it back with ReceiveTCPCPUMessage, retrying on failure. The two
 * sequence methods wrap it in a Begin, numbered segments, End transfer with progress callbacks.
 * StopNetworkService clears the flag, which ends the worker loops, retries and segment loops, so
 * sends only work after StartNetworkService.
 */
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
    /// All state here is static, so every instance and both worker threads share the same readiness
    /// flag, queues and device-type flags; an instance mainly serves as the sender passed to
    /// progress and config callbacks.
    /// </summary>
    public class EvlerioNetwork
    {
        #region DEFINES

        /// <summary>
        /// Default for _deviceTCPPort, the port every request/reply exchange dials on the device.
        /// </summary>
        public const int TCP_SERVER_PORT = 10001;
        public const int UDP_SERVER_PORT = 10002;
        public const int UDP_DATA_SERVER_PORT = 10003;
        public const int UDP_METER_SERVER_PORT = 10006;
        /// <summary>
        /// The IPv4 limited broadcast address, which reaches every host on the local segment.
        /// </summary>
        public const string BROADCAST_IP_ADDRESS = "255.255.255.255";
        /// <summary>
        /// Besides a delay value, this constant is the full-scale value of upload progress: the
        /// sequence senders report it as the final percentage, and segment percentages are computed
        /// against it.
        /// </summary>
        public const int UI_DELAY_MSEC = 100;               // miliseconds
        public const int UI_FILTER_DELAY_MSEC = 200;
        
        public const int NETLIST_MAX_SEGMENT = 64;

        public const int RD_PARTY_CONFIG_MAX_SEGMENT = 16;

        /// <summary>
        /// Start value of the retry counter in SendCPUMessageAndGetReply. The loop runs while retry
        /// &gt;= 0 and each failed send or receive lowers it by one, so 2 allows three attempts: 2
        /// to 1, 1 to 0, 0 to -1, with a 3-second pause after the first two failures only.
        /// </summary>
        public const int TCP_APPLICATION_RETRY_COUNT = 2;

        private const int MAX_DEVICE_NUM = 5;

        /// <summary>
        /// TCP port dialled on a device by SendCPUMessageAndGetReply. Tests may point it at another port.
        /// </summary>
        public static int _deviceTCPPort = TCP_SERVER_PORT;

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

        /// <summary>
        /// Shared gate: sends and retries, segment loops, both worker loops and both enqueue
        /// methods all check it, so clearing it winds all of them down.
        /// </summary>
        private static Boolean _networkServerReady = false;
        /// <summary>
        /// Worker that drains _evlerioDeviceInfoEvent; StartNetworkService replaces it only when it
        /// is null or has finished.
        /// </summary>
        private static Thread _evlerioDeviceInfoEventThread = null;
        /// <summary>
        /// Non-generic queue of EvlerioNetworkHandlerThreadArguments. Enqueue and Dequeue both lock
        /// on the queue object itself, because producers and the worker run on different threads.
        /// </summary>
        private static Queue _evlerioDeviceInfoEvent = new Queue();
        /// <summary>
        /// Worker that drains _evlerioCPUHeartBeatEvent, created and replaced under the same rule
        /// as the device info worker.
        /// </summary>
        private static Thread _evlerioCPUHeartBeatEventThread = null;
        /// <summary>
        /// Separate from the device info queue, so a slow callback on one queue does not hold up
        /// events on the other.
        /// </summary>
        private static Queue _evlerioCPUHeartBeatEvent = new Queue();

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Records the two device-type flags read back by IsConfigurableDevice and IsDSPProcessor,
        /// and logs each setting; it can be called at any time and simply overwrites the previous
        /// values.
        /// </summary>
        public static void SetEvlerioNetworkBehaviour(Boolean configable, Boolean dspProcessor)
        {
            _evlerioConfigableDevice = configable;
            _evlerioDSPProcessor = dspProcessor;

            if (_evlerioConfigableDevice == true)
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "This is configable device.");
            else
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "This is NOT configable device.");
            
            if (_evlerioDSPProcessor == true)
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "This is DSP processor device.");
            else
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "This is NOT DSP processor device.");
        }

        public static Boolean IsConfigurableDevice()
        {
            return _evlerioConfigableDevice;
        }

        public static Boolean IsDSPProcessor()
        {
            return _evlerioDSPProcessor;
        }

        /// <summary>
        /// True between StartNetworkService and StopNetworkService; callers can check it before
        /// starting a transfer that would otherwise fail at once.
        /// </summary>
        public static Boolean IsNetworkServerReady()
        {
            return _networkServerReady;
        }

        /// <summary>
        /// The readiness flag is set before the worker threads start because both worker loops exit
        /// as soon as they see it false. A worker is created when there is none or when the one
        /// before it has ended after a StopNetworkService.
        /// </summary>
        public static void StartNetworkService()
        {
            // The pool is started before the flag is raised, so a sender that sees the flag true
            // finds the pool already running.
            EvlerioNetworkTCPConnectionPool.StartTCPConnectionPool();
            _networkServerReady = true;

            // Threads made with new Thread are foreground threads by default, so these workers
            // keep the process alive until StopNetworkService clears the flag and their loops end.
            if (_evlerioDeviceInfoEventThread == null || !_evlerioDeviceInfoEventThread.IsAlive)
            {
                _evlerioDeviceInfoEventThread = new Thread(new ThreadStart(EvlerioDeviceInfoEvent));
                if (_evlerioDeviceInfoEventThread != null)
                {
                    _evlerioDeviceInfoEventThread.Start();
                }
                else
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to start Evlerio Device Info Event thread.");
            }

            // If StartNetworkService is called again while the old heart beat worker is still
            // running, that worker is kept and no second one is created.
            if (_evlerioCPUHeartBeatEventThread == null || !_evlerioCPUHeartBeatEventThread.IsAlive)
            {
                _evlerioCPUHeartBeatEventThread = new Thread(new ThreadStart(EvlerioCPUHeartBeatEvent));
                if (_evlerioCPUHeartBeatEventThread != null)
                {
                    _evlerioCPUHeartBeatEventThread.Start();
                }
                else
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to start Evlerio CPU Heart Beat Event thread.");
            }
        }

        public static void StopNetworkService()
        {
            // Queued events are not cleared here; anything still waiting stays in the queues and
            // is delivered after the next StartNetworkService starts new workers.
            EvlerioNetworkTCPConnectionPool.Cleanup();
            // Idle workers notice this within one 5 ms sleep; a send in progress stops retrying at
            // its next loop check, and a sequence upload stops before its next segment.
            _networkServerReady = false;
        }

        /// <summary>
        /// Sends one message to the device whose IP address is the message's destination IP, and
        /// waits for one reply. On success it returns the decoded reply, otherwise null. When
        /// xReplyMessage is given, the reply must carry the same command, and that same object is
        /// filled and returned. forceClose is passed on when the pooled connection is returned.
        /// </summary>
        protected EvlerioCPUMessage SendCPUMessageAndGetReply(EvlerioCPUMessage xMessage,
                                                                EvlerioCPUMessage xReplyMessage,
                                                                bool forceClose)
        {
            // Stays null unless a reply is decoded, so null is the only failure signal returned to
            // callers.
            EvlerioCPUMessage xReceived = null;
            EvlerioNetworkTCPConnection xConnection;
            String strIPAddress = null;
            int retry = TCP_APPLICATION_RETRY_COUNT;

            // Checked first because the destination IP and the final log line both read from the
            // message.
            if (xMessage == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Input message is NULL!");
                return null;
            }

            xReceived = null;
            // The IP string together with _deviceTCPPort is the key used to get and later release
            // the pooled connection.
            strIPAddress = EvlerioUtility.IpAddressToString(xMessage.GetDestinationIP());

            // Retries stop at once when the service is stopped, even if attempts remain.
            while (retry >= 0 && _networkServerReady)
            {
                try
                {
                    // When no connection is returned, retry is left unchanged, so the loop waits 3
                    // seconds and asks again for as long as the service stays ready.
                    xConnection = EvlerioNetworkTCPConnectionPool.GetConnection(strIPAddress, _deviceTCPPort);
                    // Every attempt that obtained a connection releases it after the send/receive,
                    // whether it succeeded or failed, and passes forceClose on so the caller
                    // decides whether the socket stays pooled.
                    if (xConnection != null)
                    {
                        // A null stream makes SendTCPCPUMessage write through the pooled
                        // connection.
                        if (SendTCPCPUMessage(xConnection, null, xMessage) == false)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "Failed to send!");
                            retry--;
                        }
                        else
                        {
                            xReceived = ReceiveTCPCPUMessage(xConnection, null, xReplyMessage);
                            // A null here covers a short read, a bad start word, a non-CPU
                            // payload, a command that does not match the reply template, or a
                            // command the decoder does not know; each of these costs one retry. On
                            // success retry becomes -1, which ends the loop and skips the pause.
                            if (xReceived == null)
                            {
                                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "Failed to receive!");
                                retry--;
                            }
                            else
                                retry = -1;
                        }

                        // close application connection
                        EvlerioNetworkTCPConnectionPool.ReleaseConnection(strIPAddress, _deviceTCPPort, forceClose);
                    }
                }
                catch (Exception e)
                {
                    // An exception leaves retry as it was, the same as when no connection is
                    // returned, so the next pass tries again after the pause.
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "Exception: " + e.Message);
                }
                // The 3-second pause runs only when another attempt follows; after success or the
                // last failure retry is -1 and the method returns at once.
                if (retry >= 0)
                    Thread.Sleep(3000);
            }

            // Reached with null when all attempts failed or the service stopped before a reply
            // arrived.
            if (xReceived == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "No response for this message: " + 
                                            xMessage.ReadCommandFromMessage());
            }

            return xReceived;
        }

        /// <summary>
        /// Runs a three-stage transfer: a Begin message built from beginCommand, then maxSegment
        /// data messages numbered 0 to maxSegment - 1, then an End message built from endCommand.
        /// Every reply must decode and carry result code 0. Each stage runs only if the one before
        /// it succeeded. progressHandler is called on the caller's thread after each good segment,
        /// once with done and success on completion, or once with done and failure. Returns true
        /// only when the End reply succeeded.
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
            // Begin uses the load-begin message type so it can carry the loadType byte; End only
            // needs a plain command message.
            EvlerioCPULoadBeginMessage xBegin = null;
            EvlerioCPUCommandMessage xEnd = null;
            EvlerioCPUMessage xReceivedCPUMessage = null;
            EvlerioCPUMessage xAppMessage = null;
            EvlerioCPUMessage xAppResultMessage = null;
            int segment = 0;
            // Starts true and is only ever cleared; any failed stage stops the remaining ones.
            bool success = true;

            // A null device ID returns before any message is sent and before any progress event is
            // raised.
            if (deviceID == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Device ID invalid!");
                return false;
            }

            // A caller-supplied message is used as the segment carrier and is changed in place for
            // each segment (sequence, preset, length), so after the call it holds the values of
            // the last segment sent.
            if (xMessage != null)
            {
                xAppMessage = xMessage;
            }
            else
            {
                // create cpu load
                xAppMessage = new EvlerioCPUCommandMessage();
                // Without a caller message, a bare command message for loadCommand is sent for
                // each segment, differing only in its sequence number.
                xAppMessage.PrepareCPUMessage(loadCommand, deviceID, 0, 0);
                xAppMessage.LoadMessagePresetNumber(presetNum);
            }

            // With no result template, each segment reply is decoded by the command switch in
            // ReceiveTCPCPUMessage instead of being matched against a template.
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
            // The Begin message carries the same preset number as every later segment and the End
            // message.
            xBegin.PrepareCPUMessage(beginCommand, deviceID, 0, 0);
            // loadType is written into the Begin message only; segments and End do not carry it.
            xBegin.LoadMessageBuffer(loadType);
            xBegin.LoadMessagePresetNumber(presetNum);

            // send message - Begin
            xReceivedCPUMessage = SendCPUMessageAndGetReply(xBegin, null, false);
            // A reply that decodes but has a non-zero header result code counts as a device-side
            // failure, and the segment loop is skipped.
            if (xReceivedCPUMessage == null || xReceivedCPUMessage.MessageHeaderResultCode() != 0)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error to send cpu messages: " + beginCommand.ToString());
                success = false;
            }
            else
            {
                // The loop stops after the first failed segment and also when the service is
                // stopped. With maxSegment 0 it does not run and the method goes straight to End.
                for (segment = 0; segment < maxSegment && success && _networkServerReady; segment++)
                {
                    if (xAppMessage != null)
                    {
                        // The sequence number is the loop index cast to ushort, so each segment's
                        // position travels in its header.
                        xAppMessage.LoadMessageSequence((ushort)segment);
                        xAppMessage.LoadMessagePresetNumber(presetNum);
                        // The length is reloaded after the header fields change, so the frame size
                        // written by SendTCPCPUMessage matches the current message.
                        xAppMessage.ReLoadMessageLength();
                    }

                    if (xAppResultMessage != null)
                    {
                        // The template gets the same sequence and preset as the outgoing segment
                        // before it is handed to the receiver.
                        xAppResultMessage.LoadMessageSequence((ushort)segment);
                        xAppResultMessage.LoadMessagePresetNumber(presetNum);
                    }

                    // send cpu messages
                    xReceivedCPUMessage = SendCPUMessageAndGetReply(xAppMessage, xAppResultMessage, false);
                    // False from this check also stops the for loop, because success is part of
                    // its condition.
                    if (xReceivedCPUMessage == null || xReceivedCPUMessage.MessageHeaderResultCode() != 0)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error to send cpu messages: " +
                                                    xAppMessage.ReadCommandFromMessage());
                        success = false;
                    }
                    else
                    {
                        if (progressHandler != null)
                        {
                            // The division is done in integers before the cast, so Math.Round has
                            // nothing to round. With maxSegment 64: segment 10 gives 10 * 100 / 64
                            // = 15, and the last segment 63 gives 6300 / 64 = 98. 100 is reported
                            // only by the End event.
                            int percentage = (int)Math.Round((double)(segment * UI_DELAY_MSEC / maxSegment));
                            // The same progressEvent object is filled and reused for every
                            // callback, so a handler that keeps it sees later values overwrite
                            // earlier ones.
                            progressEvent._percentage = percentage;
                            progressEvent._done = false;
                            progressEvent._success = true;
                            progressHandler(this, progressEvent);
                        }
                    }
                }

                // A stop during the loop marks the transfer as failed even if every segment sent
                // so far was accepted, so End is never sent for a partial upload.
                if (_networkServerReady == false)
                    success = false;

                if (success == true)
                {
                    // create cpu load end
                    xEnd = new EvlerioCPUCommandMessage();
                    // End is built fresh with endCommand and the same preset number; it carries no
                    // sequence number.
                    xEnd.PrepareCPUMessage(endCommand, deviceID, 0, 0);
                    xEnd.LoadMessagePresetNumber(presetNum);

                    // send message - End
                    xReceivedCPUMessage = SendCPUMessageAndGetReply(xEnd, null, false);
                    // Only a good End reply produces the done-and-success event; a bad one falls
                    // through to the failure event below.
                    if (xReceivedCPUMessage == null || xReceivedCPUMessage.MessageHeaderResultCode() != 0)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error to send cpu messages: " + endCommand.ToString());
                        success = false;
                    }
                    else
                    {
                        if (progressHandler != null)
                        {
                            // Completion is reported at full scale, 100, with done set.
                            progressEvent._percentage = UI_DELAY_MSEC;
                            progressEvent._done = true;
                            progressEvent._success = true;
                            progressHandler(this, progressEvent);
                        }
                    }
                }
            }

            // One failure event is raised whatever stage failed, so a handler always gets exactly
            // one event with done set, unless the device ID was null.
            if (success == false)
            {
                if (progressHandler != null)
                {
                    progressEvent._percentage = UI_DELAY_MSEC;
                    progressEvent._done = true;
                    progressEvent._success = false;
                    progressHandler(this, progressEvent);
                }
            }

            // True only when Begin, every segment and End all returned result code 0.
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
            // In this overload the caller builds the Begin and End messages, and they are cast to
            // EvlerioCPUMessage when sent; a message of another type raises InvalidCastException,
            // which this method does not catch.
            EvlerioCPUMessage xReceivedCPUMessage = null;
			EvlerioCPUMessage xMyResultMessage = null;
            int segment = 0;
            bool success = true;
            
            // As in the first overload, a null device ID returns false with no messages sent and
            // no progress event.
            if (deviceID == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Device ID invalid!");
                return false;
            }

			// Unlike the first overload there is no default segment message; the caller's xMessage
			// is the only segment carrier.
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
            // The Begin reply is judged the same way as in the first overload: it must decode and
            // have result code 0.
            if (xReceivedCPUMessage == null || xReceivedCPUMessage.MessageHeaderResultCode() != 0)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error to begin ");
                success = false;
            }
            else
            {
                // Same stop rules as the first overload: first failure, stopped service, or
                // maxSegment reached.
                for (segment = 0; segment < maxSegment && success && _networkServerReady; segment++)
                {
					if (xMessage != null)
					{
						// The caller's message is changed in place for each segment, so afterwards
						// it holds the last segment's sequence number.
						xMessage.LoadMessageSequence((ushort)segment);
						xMessage.LoadMessagePresetNumber(presetNum);
						// The length is reloaded after the header fields change, so the written
						// frame matches the message.
						xMessage.ReLoadMessageLength();
					}

					// Unlike the overload above, the result template also goes through
					// EvlerioPrepareCPUMessageData on each segment.
					if (xMyResultMessage != null)
					{
						xMyResultMessage.LoadMessageSequence((ushort)segment);
						xMyResultMessage.LoadMessagePresetNumber(presetNum);
						xMyResultMessage.ReLoadMessageLength();
					}
               
                    // send cpu messages
					xReceivedCPUMessage = SendCPUMessageAndGetReply(xMessage, xMyResultMessage, false);
                    // A decode failure or a non-zero result code ends the loop at this segment.
                    if (xReceivedCPUMessage == null || xReceivedCPUMessage.MessageHeaderResultCode() != 0)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error to send cpu messages: " +
                                                    xMessage.ReadCommandFromMessage());
                        success = false;
                    }
                    else
                    {
                        if (progressHandler != null)
                        {
                            // Same integer arithmetic as the first overload: with maxSegment 8,
                            // segment 3 reports 300 / 8 = 37.
                            int percentage = (int)Math.Round((double)(segment * UI_DELAY_MSEC / maxSegment));
                            progressEvent._percentage = percentage;
                            progressEvent._done = false;
                            progressEvent._success = true;
                            progressHandler(this, progressEvent);
                        }
                    }
                }

                // A stop mid-loop counts as failure, so the caller's End message is never sent for
                // a partial transfer.
                if (_networkServerReady == false)
                    success = false;

                if (success == true)
                {
                    // send message - End
                    xReceivedCPUMessage = SendCPUMessageAndGetReply((EvlerioCPUMessage)xEndMessage, null, false);
                    if (xReceivedCPUMessage == null || xReceivedCPUMessage.MessageHeaderResultCode() != 0)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Error to end ");
                        success = false;
                    }
                    else
                    {
                        if (progressHandler != null)
                        {
                            // Completion is reported at full scale with done set.
                            progressEvent._percentage = UI_DELAY_MSEC;
                            progressEvent._done = true;
                            progressEvent._success = true;
                            progressHandler(this, progressEvent);
                        }
                    }
                }
            }

            // One failure event with done set and success cleared, whatever stage failed.
            if (success == false)
            {
                if (progressHandler != null)
                {
                    progressEvent._percentage = UI_DELAY_MSEC;
                    progressEvent._done = true;
                    progressEvent._success = false;
                    progressHandler(this, progressEvent);
                }
            }

            return success;
        }

        /// <summary>
        /// Answers a request over a raw stream: the reply is stamped with this host's MAC address
        /// as source and the requester's source ID as destination, so it goes back to the sender. A
        /// send failure is only logged; the caller is not told.
        /// </summary>
        protected void SendTCPCPUResponseMessage(NetworkStream stream, EvlerioCPUMessage sourceMsg, EvlerioCPUMessage xMessage)
        {
            xMessage.LoadMessageHeaderSourceID(EvlerioSystemSettings._macAddress);
            xMessage.LoadMessageHeaderDestinationID(sourceMsg.MessageHeaderSourceID());

            // Passing a null connection makes SendTCPCPUMessage write straight to the stream.
            if (SendTCPCPUMessage(null, stream, xMessage) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to send evlerio message.");
                return;
            }
        }

        #endregion

        #region PRIVATE METHODS
        
        /// <summary>
        /// Serializes the message into a buffer two bytes larger than MessageLength() and writes it
        /// through the pooled connection, or through the raw stream when no connection is given.
        /// Only CPU and PC payloads are sent. A serialization failure or any exception returns
        /// false, which SendCPUMessageAndGetReply counts as a failed attempt.
        /// </summary>
        private Boolean SendTCPCPUMessage(EvlerioNetworkTCPConnection xConnection,
                                            System.Net.Sockets.NetworkStream stream,
                                            EvlerioCPUMessage xMessage)
        {
            // The extra two bytes match the +2 the receiver adds to the header length for the
            // start and stop flags; a MessageLength() of 272 gives a 274-byte frame.
            uint dataSize = xMessage.MessageLength() + 2;
            byte[] data = new byte[dataSize];

            if (xMessage == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Null data!");
                return false;
            }

            // Outgoing frames may be CPU or PC payloads, while ReceiveTCPCPUMessage accepts only
            // CPU payloads back.
            if (xMessage.MessageHeaderPayloadType() != PayloadType.CPU_PAYLOAD &&
                xMessage.MessageHeaderPayloadType() != PayloadType.PC_PAYLOAD)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Illegal CPU message payload type: " +
                                            xMessage.MessageHeaderPayloadType());
                return false;
            }

            // The command is read before serializing so the log lines can name it.
            CPUPayloadCommand xCPUPayloadType = xMessage.ReadCommandFromMessage();
            // WriteMessage fills the whole buffer; false here means the message could not be
            // copied, and nothing is sent.
            if (xMessage.WriteMessage(data) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to copy CPU message: "
                                            + xCPUPayloadType);
                return false;
            }

            try
            {
                // The connection takes precedence when both a connection and a stream are given.
                if (xConnection != null)
                {
                    xConnection.SendMessage(data, data.Length);

                    EvlerioLogger.DumpMsg(data, "Sent: " + xCPUPayloadType + " ", 0);
                }
                else if (stream != null)
                {
                    // The whole frame is written in one call at offset 0.
                    stream.Write(data, 0, data.Length);

                    EvlerioLogger.DumpMsg(data, "Sent: " + xCPUPayloadType + " ", 0);
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid input!");
                }
            }
            catch (Exception e)
            {
                // Socket and stream errors are turned into false so the caller can retry instead
                // of unwinding.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Exception: " + e.Message);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Reads one frame, keeps reading until the length taken from its header is complete,
        /// checks the start word and that it carries a CPU payload, then decodes it. With a reply
        /// template the frame's command must match the template's, and the template object is
        /// filled and returned. Otherwise the command selects a new message class in the switch.
        /// Any short read, mismatch, unknown command or exception gives null.
        /// </summary>
        private EvlerioCPUMessage ReceiveTCPCPUMessage(EvlerioNetworkTCPConnection xConnection,
                                                        System.Net.Sockets.NetworkStream stream,
                                                        EvlerioCPUMessage xReplyMessage)
        {
            int received, i;
            byte[] data = null;
            byte[] readBuffer = null;
            CPUPayloadCommand xReceivedCPUPayloadType;
            // Decides which decode path is used, template or switch, before anything is read.
            bool isValidReply = (xReplyMessage != null);

            EvlerioCPUMessage xMessage;

            try
            {
                // 4194304 is 4 * 1024 * 1024 bytes. A frame can be at most 65535 + 2 bytes because
                // its length is a ushort, so one buffer always holds a whole frame. Both buffers
                // are allocated again on every call.
                data = new byte[4194304];
                readBuffer = new byte[4194304];

                if (xConnection != null)
                {
                    received = xConnection.ReadMessage(data, data.Length);
                }
                else if (stream != null)
                {
                    received = stream.Read(data, 0, data.Length);
                }
                else
                {
                    // With neither a connection nor a stream, -1 sends the method straight to the
                    // null return below.
                    received = -1;
                }

                // Zero bytes from NetworkStream.Read means the remote side closed the connection;
                // either way nothing can be decoded.
                if (received <= 0)
                {
                    return null;
                }

                // The frame length is big-endian in bytes 1 and 2, as EvlerioMessage writes it. For
                // example, data[1] = 0x01 and data[2] = 0x10 give 1 * 256 + 16 = 272. It does not
                // count the start and stop flags, so the whole frame is totalBytes + 2 bytes.
                ushort messageLength = (ushort)(data[1] * 256 + data[2]);
                // The loop target is totalBytes + 2. For a length of 272 and a first read of 100
                // bytes, the method needs 274 and asks for up to 174 more.
                ushort totalBytes = messageLength;
                // When the first read already holds the whole frame, this loop is skipped.
                while (received < (totalBytes + 2))
                {
                    if (xConnection != null)
                    {
                        // Connection reads go into readBuffer and are copied to the end of data;
                        // each request is capped at the bytes still missing, so the copy never
                        // runs past the frame.
                        int count = xConnection.ReadMessage(readBuffer, (totalBytes + 2) - received);
                        if (count <= 0)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Incomplete message received.");
                            return null;
                        }
                        for (i = 0; i < count; i++)
                        {
                            data[received++] = readBuffer[i];
                        }
                    }
                    else if (stream != null)
                    {
                        // Stream reads write straight into data at the current offset, so no copy
                        // is needed.
                        int count = stream.Read(data, received, (totalBytes + 2) - received);
                        if (count <= 0)
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Incomplete message received.");
                            return null;
                        }
                        received += count;
                    }
                }

                // The start word is checked only after the whole frame is in, so a bad frame is
                // still read to its end before it is rejected.
                if (EvlerioMessage.ValidateMessage(data) == 0)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid start word");
                    return null;
                }

                // PC payloads, which SendTCPCPUMessage accepts, are rejected on receive.
                PayloadType messagePayloadType = EvlerioMessage.ChecktMessageHeaderPayloadType(data);
                if (messagePayloadType != PayloadType.CPU_PAYLOAD)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid payload type: " + messagePayloadType);
                    return null;
                }

                // The command is read from the raw frame and both selects the decode path and is
                // written to the receive log.
                xReceivedCPUPayloadType = EvlerioCPUMessage.GetMessageCommand(data);
                EvlerioLogger.DumpMsg(data, "Received: " + xReceivedCPUPayloadType + " ", received);

                if (isValidReply == true)
                {
                    // A command mismatch is treated as a failed receive, which
                    // SendCPUMessageAndGetReply counts against its retries.
                    if (xReceivedCPUPayloadType != xReplyMessage.ReadCommandFromMessage())
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Incorrect packet type!");
                        return null;
                    }
                    // The caller's template object is filled in place, so it is the same reference
                    // the caller passed in that comes back.
                    if (xReplyMessage.ReadMessage(data) == false)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to create new CPU message.");
                        return null;
                    }
                    return xReplyMessage;
                }

                // Each command is mapped to the message class that parses its body. Requests and
                // responses are both listed, so the same decoder handles frames arriving in either
                // direction. Commands whose frames carry no body beyond the header map to
                // EvlerioCPUCommandMessage, and any command mapped to null is rejected after the
                // switch.
                switch (xReceivedCPUPayloadType)
                {
                    // Reset and last-preset frames decode as plain command messages in both
                    // directions.
                    case CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_LAST_PRESET_NUMBER_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_RESET_DEVICE_REQUEST:
                    case CPUPayloadCommand.CPU_READ_LAST_PRESET_NUMBER_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // Password 0 uses a password message for the request only; its response is a
                    // plain command.
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD0_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PASSWORD0_REQUEST:
                        xMessage = new EvlerioCPUPasswordMessage();
                        break;
                    // Password 1 to 7 frames are mapped to null in both directions, so they are
                    // logged as invalid and return null.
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
                    // Writes carrying data use their own message type for the request and a plain
                    // command for the response; this pattern repeats for device name, Ethernet
                    // info and flash.
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_REQUEST:
                        xMessage = new EvlerioCPUDeviceNameMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_NAME_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_ETHERNET_INFO_REQUEST:
                        xMessage = new EvlerioCPUEthernetInfoMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_ETHERNET_INFO_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FLASH_REQUEST:
                        xMessage = new EvlerioCPUActionMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FLASH_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // Reads go the other way: the request is a plain command and the response
                    // carries the data, here device info.
                    case CPUPayloadCommand.CPU_READ_DEVICE_INFO_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DEVICE_INFO_RESPONSE:
                        xMessage = new EvlerioCPUDeviceInfoMessage();
                        break;
                    // Preset info uses separate multi-request and multi-response types rather than
                    // a plain command request.
                    case CPUPayloadCommand.CPU_READ_PRESET_INFO_REQUEST:
                        xMessage = new EvlerioCPUPresetInfoMultiRequestMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PRESET_INFO_RESPONSE:
                        xMessage = new EvlerioCPUPresetInfoMultiResponseMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_ENABLE_MASK_REQUEST:
                        xMessage = new EvlerioCPUPresetEnableMaskMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_ENABLE_MASK_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // Netlist, schematic, digital upgrade and preset loads share one layout: Begin
                    // requests are load-begin messages, data requests or responses use the
                    // matching load type, and all End frames and Begin responses are plain
                    // commands.
                    case CPUPayloadCommand.CPU_READ_NETLIST_INFO_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_NETLIST_INFO_RESPONSE:
                        xMessage = new EvlerioCPUNetlistInfoMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_INFO_REQUEST:
                        xMessage = new EvlerioCPUNetlistInfoMessage();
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
                        xMessage = new EvlerioCPUNetlistLoadMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_LOAD_REQUEST:
                        xMessage = new EvlerioCPUNetlistLoadMessage();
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
                        xMessage = new EvlerioCPUSchematicInfoMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_INFO_REQUEST:
                        xMessage = new EvlerioCPUSchematicInfoMessage();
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
                        xMessage = new EvlerioCPUSchematicLoadMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_SCHEMATIC_LOAD_REQUEST:
                        xMessage = new EvlerioCPUSchematicLoadMessage();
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
                    // Digital upgrade data segments, write request and read response, decode as
                    // firmware load messages.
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
                        xMessage = new EvlerioCPUFirmwareLoadMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DIGITAL_UPGRADE_REQUEST:
                        xMessage = new EvlerioCPUFirmwareLoadMessage();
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
                    // Run, uninit, upgrade-run and mute requests, and all of those responses
                    // except mute, decode as action messages.
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_RUN_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_UNINIT_FLAG_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_UPGRADE_RUN_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_MUTE_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_NETLIST_RUN_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_UNINIT_FLAG_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_UPGRADE_RUN_RESPONSE:
                        xMessage = new EvlerioCPUActionMessage();
                        break;
                    // The mute response is the one exception in this group and decodes as a plain
                    // command.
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
                        xMessage = new EvlerioCPUPresetLoadMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LOAD_REQUEST:
                        xMessage = new EvlerioCPUPresetLoadMessage();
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
                    // The CPUPC panel, panel image and touch firmware loads have only data
                    // requests here, each with its own type and a plain command response.
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_REQUEST:
                        xMessage = new EvlerioCPUPCPanelLoadMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_IMAGE_LOAD_REQUEST:
                        xMessage = new EvlerioCPUPCImageLoadMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_IMAGE_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_FIRMWARE_LOAD_REQUEST:
                        xMessage = new EvlerioCPUPCPanelTouchFirmwareLoadMessage();
                        break;
                    case CPUPayloadCommand.CPUPC_WRITE_PANEL_FIRMWARE_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // Short device info follows the read pattern: command request, data response.
                    case CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_SHORT_DEVICE_INFO_RESPONSE:
                        xMessage = new EvlerioCPUShortDeviceInfoMessage();
                        break;
                    // Panel mini load uses the same message type for the write request and the
                    // read response.
                    case CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_REQUEST:
                        xMessage = new EvlerioCPUPanelMiniLoadMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PANEL_MINI_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_PANEL_MINI_LOAD_RESPONSE:
                        xMessage = new EvlerioCPUPanelMiniLoadMessage();
                        break;
                    // Renewed-netlist and renewed-IP frames carry no body beyond the command in
                    // either direction.
                    case CPUPayloadCommand.CPU_READ_NETLIST_RENEWED_REQUEST:
                    case CPUPayloadCommand.CPU_READ_DEVICE_IP_RENEWED_REQUEST:
                    case CPUPayloadCommand.CPU_READ_NETLIST_RENEWED_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_DEVICE_IP_RENEWED_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // Panel mini Begin requests, write and read, are load-begin messages; the read
                    // Begin response is grouped with the End frames below as a plain command.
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
                    // TCP and UDP test frames decode as plain commands both ways.
                    case CPUPayloadCommand.CPU_WRITE_TCP_TEST_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_UDP_TEST_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_TCP_TEST_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_UDP_TEST_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // File transfers use a file-specific begin message instead of the general
                    // load-begin type.
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_BEGIN_REQUEST:
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_BEGIN_REQUEST:
                        xMessage = new EvlerioCPUFileLoadBeginMessage();
                        break;
                    // File data travels in the write request and the read response, so both use
                    // the file load message.
                    case CPUPayloadCommand.CPU_WRITE_DEVICE_FILE_REQUEST:
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_RESPONSE:
                        xMessage = new EvlerioCPUFileLoadMessage();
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
                    // The file info request decodes as the base CPU message type, not a subclass.
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_INFO_REQUEST:
                        xMessage = new EvlerioCPUMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_DEVICE_FILE_INFO_RESPONSE:
                        xMessage = new EvlerioCPUFileInfoMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LIST_RECALL_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_PRESET_LIST_RECALL_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // The real-time clock message carries the clock in the write request and the
                    // read response.
                    case CPUPayloadCommand.CPU_WRITE_REAL_TIME_CLOCK_REQUEST:
                        xMessage = new EvlerioCPURTCMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_REAL_TIME_CLOCK_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_REAL_TIME_CLOCK_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_REAL_TIME_CLOCK_RESPONSE:
                        xMessage = new EvlerioCPURTCMessage();
                        break;
                    // Reload-config, clear-config, clear-all-user-data and project-list frames
                    // decode as plain commands.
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
                    // File delete uses its own message type for the request and a plain command
                    // for the response.
                    case CPUPayloadCommand.CPU_WRITE_DELETE_FILE_REQUEST:
                        xMessage = new EvlerioCPUFileDeleteMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DELETE_FILE_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_UPDATE_PROJECT_LIST_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_UPDATE_PROJECT_LIST_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // DNS, time zone and email setup each carry their settings in the request and
                    // answer with a plain command.
                    case CPUPayloadCommand.CPU_WRITE_DNS_SERVER_REQUEST:
                        xMessage = new EvlerioCPUDeviceDNSSetupMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_DNS_SERVER_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_TIME_ZONE_SETUP_REQUEST:
                        xMessage = new EvlerioCPUDeviceTimeZoneSetupMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_TIME_ZONE_SETUP_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_EMAIL_SETUP_REQUEST:
                        xMessage = new EvlerioCPUDeviceEmailSetupMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_EMAIL_SETUP_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // Centrol info follows the read pattern, with a dedicated response type.
                    case CPUPayloadCommand.CPU_READ_CENTROL_INFO_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_CENTROL_INFO_RESPONSE:
                        xMessage = new EvlerioCPUDeviceCentroInfoMessage();
                        break;
                    // Console app requests decode as action messages, the same type as the run
                    // requests above.
                    case CPUPayloadCommand.CPU_WRITE_CONSOLE_APP_REQUEST:
                        xMessage = new EvlerioCPUActionMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_CONSOLE_APP_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // 3rd party config Begin requests, write and read, are load-begin messages.
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_BEGIN_REQUEST:
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_BEGIN_REQUEST:
                        xMessage = new EvlerioCPULoadBeginMessage();
                        break;
                    // The write config request decodes as a plain command, while the read request
                    // and response below use the 3rd party config load type.
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_REQUEST:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_REQUEST:
                        xMessage = new EvlerioCPU3rdPartyConfigLoadMessage();
                        break;
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_RESPONSE:
                        xMessage = new EvlerioCPU3rdPartyConfigLoadMessage();
                        break;
                    // 3rd party End requests and all Begin and End responses decode as plain
                    // commands.
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_END_REQUEST:
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_END_REQUEST:
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_BEGIN_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_BEGIN_RESPONSE:
                    case CPUPayloadCommand.CPU_WRITE_3RD_PARTY_CONFIG_END_RESPONSE:
                    case CPUPayloadCommand.CPU_READ_3RD_PARTY_CONFIG_END_RESPONSE:
                        xMessage = new EvlerioCPUCommandMessage();
                        break;
                    // Commands not listed are refused here instead of being decoded with a guessed
                    // type.
                    default:
                        xMessage = null;
                        break;
                }

                // Both the default case and the commands mapped to null end here and are logged
                // with the received command.
                if (xMessage == null)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid message: " + xReceivedCPUPayloadType);
                    return null;
                }

                // ReadMessage parses the body into the chosen type; false means the frame did not
                // fit it.
                if (xMessage.ReadMessage(data) == false)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to create new CPU message.");
                    return null;
                }
            }

            catch (Exception e)
            {
                // Any exception during reading or decoding, including one from ReadMessage,
                // becomes null so the caller's retry logic applies.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Exception: " + e.Message);
                return null;
            }

            return xMessage;
        }

        #endregion

        #region EvlerioNetwork Events

        /// <summary>
        /// Runs EvlerioNetworkConfigHandler on a new thread for each call, so the caller does not
        /// wait for the callback. Null arguments are ignored without logging.
        /// </summary>
        public void StartNetworkConfigHandler(EvlerioNetworkHandlerThreadArguments threadArgs)
        {
            Thread thread = null;
            if (threadArgs == null)
                return;

            // Thread.Start(threadArgs) passes the arguments through to EvlerioNetworkConfigHandler
            // as its object parameter.
            thread = new Thread(new ParameterizedThreadStart(EvlerioNetworkConfigHandler));
            if (thread != null)
            {
                thread.Start(threadArgs);
            }
            else
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to start worker thread for Network handler.");
        }

        /// <summary>
        /// Picks the delegate and event-args pair that matches the event type and invokes it with
        /// this instance as sender. _handlerEvent is cast to the args type of the chosen case; a
        /// mismatched type throws, and the catch below logs it.
        /// </summary>
        protected void EvlerioNetworkConfigHandler(object data)
        {
            // A null argument object is logged and dropped before any cast.
            if (data == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid network handler arguments!");
                return;
            }

            NetworkEventType eventType;
            EvlerioNetworkHandlerThreadArguments threadArgs = (EvlerioNetworkHandlerThreadArguments)data;
            eventType = threadArgs._eventType;

            try
            {
                // Each case reads only its own handler field, so the other handler fields of the
                // arguments object may be null.
                switch (eventType)
                {
                    case NetworkEventType.CONFIG_INFO_EVENT:
                        {
                            NetworkConfigInfoEventHandler configEvent = threadArgs._networkConfigHandler;
                            // A null delegate or null args skips the call without logging.
                            EvlerioNetworkConfigInfoEventArgs configArgs = (EvlerioNetworkConfigInfoEventArgs)threadArgs._handlerEvent;

                            if (configEvent != null && configArgs != null)
                            {
                                configEvent(this, configArgs);
                            }
                        }
                        break;

                    case NetworkEventType.DEVICE_INFO_EVENT:
                        {
                            NetworkDeviceInfoEventHandler infoEvent = threadArgs._networkDeviceInfoHandler;
                            EvlerioNetworkDeviceInfoEventArgs infoArgs = (EvlerioNetworkDeviceInfoEventArgs)threadArgs._handlerEvent;

                            if (infoEvent != null && infoArgs != null)
                            {
                                infoEvent(this, infoArgs);
                            }
                        }
                        break;

                    case NetworkEventType.UPLOAD_PROGRESS_EVENT:
                        {
                            NetworkUploadProgressEventHandler progressEvent = threadArgs._networkUploadProgressHandler;
                            EvlerioNetworkUploadProgressEventArgs progressArgs = (EvlerioNetworkUploadProgressEventArgs)threadArgs._handlerEvent;

                            if (progressEvent != null && progressArgs != null)
                            {
                                progressEvent(this, progressArgs);
                            }
                        }
                        break;

                    case NetworkEventType.DSP_VALUE_EVENT:
                        {
                            NetworkDSPEventHandler valueEvent = threadArgs._networkDSPValueUpdateHandler;
                            EvlerioNetworkDSPEventArgs valueArgs = (EvlerioNetworkDSPEventArgs)threadArgs._handlerEvent;

                            if (valueEvent != null && valueArgs != null)
                            {
                                valueEvent(this, valueArgs);
                            }
                        }
                        break;

                    // Event types with no case here are ignored.
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the casts or from the invoked callback are logged here, so they
                // do not escape this worker thread.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Hands a device info event to the device info worker. Events are accepted only while the
        /// service is ready; otherwise they are dropped with a log line.
        /// </summary>
        public static void ProcessDeviceInfoEvent(EvlerioNetworkHandlerThreadArguments threadArgs)
        {
            // Avoid to destroy the main queue
            if (_networkServerReady && _evlerioDeviceInfoEvent != null)
            {
                // The lock matches the one around Dequeue in EvlerioDeviceInfoEvent, so producer
                // threads and the worker never touch the queue at the same time.
                lock (_evlerioDeviceInfoEvent)
                {
                    _evlerioDeviceInfoEvent.Enqueue(threadArgs);
                }
            }
            else
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Device detected, but queue is null");
        }

        /// <summary>
        /// Worker loop: while the service is ready it takes one queued event at a time and invokes
        /// its device info callback on this thread with a null sender, because there is no instance
        /// here. A callback that blocks delays every later event in this queue.
        /// </summary>
        private static void EvlerioDeviceInfoEvent()
        {
            while (_networkServerReady)
            {
                // Count is read without the lock. Dequeue only happens in this loop, so a non-zero
                // count can only grow until this thread dequeues. When the queue is empty it
                // sleeps 5 ms before checking again.
                if (_evlerioDeviceInfoEvent.Count <= 0)
                {
                    Thread.Sleep(5);
                    continue;
                }

                EvlerioNetworkHandlerThreadArguments threadArgs;
                // Only the Dequeue is locked; the callback runs outside the lock, so producers can
                // keep enqueueing while it runs.
                lock (_evlerioDeviceInfoEvent)
                {
                    threadArgs = (EvlerioNetworkHandlerThreadArguments)_evlerioDeviceInfoEvent.Dequeue();
                }

                // Only device info events are delivered; any other event type is dequeued and
                // discarded.
                if (threadArgs._eventType == NetworkEventType.DEVICE_INFO_EVENT)
                {
                    NetworkDeviceInfoEventHandler infoEvent = threadArgs._networkDeviceInfoHandler;
                    EvlerioNetworkDeviceInfoEventArgs infoArgs = (EvlerioNetworkDeviceInfoEventArgs)threadArgs._handlerEvent;

                    if (infoEvent != null && infoArgs != null)
                    {
                        // Callbacks get a null sender from this static worker.
                        infoEvent(null, infoArgs);
                    }
                }
            }
        }


        /// <summary>
        /// Hands an event to the heart beat worker under the same readiness rule and locking as
        /// ProcessDeviceInfoEvent, but through its own queue and thread.
        /// </summary>
        public static void ProcessHeartBeatEvent(EvlerioNetworkHandlerThreadArguments threadArgs)
        {
            // Avoid to destroy the main queue
            if (_networkServerReady && _evlerioCPUHeartBeatEvent != null)
            {
                // Locked against the matching Dequeue in EvlerioCPUHeartBeatEvent.
                lock (_evlerioCPUHeartBeatEvent)
                {
                    _evlerioCPUHeartBeatEvent.Enqueue(threadArgs);
                }
            }
            else
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPU detected, but queue is null");
        }

        /// <summary>
        /// Same polling loop as EvlerioDeviceInfoEvent, running on its own thread over the heart
        /// beat queue, so a slow callback here does not delay device info events.
        /// </summary>
        private static void EvlerioCPUHeartBeatEvent()
        {
            while (_networkServerReady)
            {
                // The 5 ms idle sleep also bounds how long this worker takes to notice
                // StopNetworkService.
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

                // Heart beat entries are delivered through the device info handler and args type,
                // so they must be queued with the DEVICE_INFO_EVENT type or they are discarded.
                if (threadArgs._eventType == NetworkEventType.DEVICE_INFO_EVENT)
                {
                    NetworkDeviceInfoEventHandler infoEvent = threadArgs._networkDeviceInfoHandler;
                    EvlerioNetworkDeviceInfoEventArgs infoArgs = (EvlerioNetworkDeviceInfoEventArgs)threadArgs._handlerEvent;

                    if (infoEvent != null && infoArgs != null)
                    {
                        // Invoked with a null sender on the heart beat worker thread.
                        infoEvent(null, infoArgs);
                    }
                }
            }
        }

        #endregion
    }
}
