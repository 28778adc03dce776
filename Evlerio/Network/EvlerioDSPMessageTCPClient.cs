/*
 * Sends DSP write and read requests to devices over pooled TCP connections, either on a new thread
 * (the Start methods) or on the caller's thread (the Synchronized methods). Each path builds a
 * message with the source ID from EvlerioSystemSettings._macAddress and the loaded parameter, then
 * passes it to a worker. The worker resolves the destination IP from the message, serializes into
 * a buffer of CalculateMessageSize() + 2 bytes, sends it and reads a reply. It makes up to three
 * attempts when exceptions occur. The read worker decodes the reply as an EvlerioDSPWriteMessage
 * and raises the static DSPValueUpdate event. Threads started by the Start methods are registered
 * in a static lock-guarded table so ThreadCleanup can abort them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

using Evlerio.ObjectID;
using Evlerio.Messaging;
using Evlerio.Utilities;

namespace Evlerio.Network
{
    public class EvlerioDSPMessageTCPClient : EvlerioNetwork
    {
        /// <summary>
        /// Milliseconds the read worker sleeps before connecting. The synchronized read path spends
        /// this delay on the caller's thread.
        /// </summary>
        private const Int32 HIBERNATION_WAIT_MS = 200;

        /* thread abort optimization */
        private static Hashtable _serverModeThreadTable = new Hashtable();
        /// <summary>
        /// Guards _serverModeThreadTable, which maps ManagedThreadId to Thread. Registration,
        /// self-removal by workers and enumeration in ThreadCleanup all take this lock.
        /// </summary>
        private static Object _serverModeLockObject = new Object();

        /* internal operations */
        public EvlerioDSPMessageTCPClient() : base()
        {
        }

        /* public interface */
        public static event NetworkDSPEventHandler DSPValueUpdate;

        /// <summary>
        /// Builds the same write message the clients send and returns its bytes as hex text, or
        /// null when WriteMessage fails. For example, a CalculateMessageSize of 18 gives a 20-byte
        /// buffer and a 59-character string: 40 hex digits plus 19 hyphens.
        /// </summary>
        public String GenerateDSPWriteMessageString(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, Int32 value)
        {
            EvlerioDSPWriteMessage message = null;
            Int32 lengthOfData = 0;
            Byte[] buffer = null;

            message = new EvlerioDSPWriteMessage();

            message.LoadMessageHeaderSourceID(EvlerioSystemSettings._macAddress);
            message.LoadMessage(deviceID, paramID, value);

            lengthOfData = (Int32)(message.CalculateMessageSize()) + 2; /* 2 bytes for suffix */

            buffer = new Byte[lengthOfData];
            if (message.WriteMessage(buffer) == true)
            {
                Char[] arrayData = null;

                // BitConverter.ToString gives "AA-BB-..", about three characters per byte, so
                // the whole converted text is returned to keep every byte.
                arrayData = System.BitConverter.ToString(buffer, 0, lengthOfData).ToCharArray();

                return new String(arrayData);
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Same as the write version, but for a read request, in the same hyphenated hex format.
        /// The value argument is passed as 0 because a read request does not carry one.
        /// </summary>
        public String GenerateDSPReadMessageString(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            EvlerioDSPReadMessage message = null;
            Int32 lengthOfData = 0;
            Byte[] buffer = null;


            message = new EvlerioDSPReadMessage();

            message.LoadMessageHeaderSourceID(EvlerioSystemSettings._macAddress);
            message.LoadMessage(deviceID, paramID, 0);

            lengthOfData = (Int32)(message.CalculateMessageSize()) + 2; /* 2 bytes for suffix */

            buffer = new Byte[lengthOfData];
            if (message.WriteMessage(buffer) == true)
            {
                Char[] arrayData = null;

                arrayData = System.BitConverter.ToString(buffer, 0, lengthOfData).ToCharArray();

                return new String(arrayData);
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// The message is built on the caller's thread and passed to the new thread as its start
        /// argument.
        /// </summary>
        public void StartDSPWriteClient(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, Int32 value)
        {
            System.Threading.Thread thread = null;
            EvlerioDSPWriteMessage message = null;

            /* create a thread handler */
            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(AsynchronousDSPWriteClient));
            if (thread != null)
            {
                message = new EvlerioDSPWriteMessage();

                message.LoadMessageHeaderSourceID(EvlerioSystemSettings._macAddress);
                message.LoadMessage(deviceID, paramID, value);

                // Registration happens before Start. Otherwise a fast worker could reach its
                // removal step first and leave a stale entry that ThreadCleanup would later abort.
                lock (_serverModeLockObject)
                {
                    _serverModeThreadTable.Add(thread.ManagedThreadId, thread);
                }


                thread.Start(message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to create a thread context to handle this operation");
            }
        }

        /// <summary>
        /// Runs the write worker directly, so the caller blocks for up to three connection
        /// attempts. The ContainsKey check at the worker's end keeps the removal from acting when
        /// the caller's thread is not in the table.
        /// </summary>
        public void SynchronizedDSPWriteClient(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, Int32 value)
        {
            EvlerioDSPWriteMessage message = new EvlerioDSPWriteMessage();

            message.LoadMessageHeaderSourceID(EvlerioSystemSettings._macAddress);
            message.LoadMessage(deviceID, paramID, value);
            /* now call the client handler */
            AsynchronousDSPWriteClient(message);
        }


        public void StartDSPReadClient(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            System.Threading.Thread thread = null;
            EvlerioDSPReadMessage message = null;

            /* create a thread handler */
            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(AsynchronousDSPReadClient));
            if (thread != null)
            {
                message = new EvlerioDSPReadMessage();

                message.LoadMessageHeaderSourceID(EvlerioSystemSettings._macAddress);
                message.LoadMessage(deviceID, paramID, 0);

                // Registered before Start for the same ordering reason as in StartDSPWriteClient.
                lock (_serverModeLockObject)
                {
                    _serverModeThreadTable.Add(thread.ManagedThreadId, thread);
                }

                thread.Start(message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to create a thread context to handle this operation");
            }
        }

        /// <summary>
        /// Runs on the caller's thread, including the HIBERNATION_WAIT_MS sleep. Any DSPValueUpdate
        /// handlers are invoked on this same thread.
        /// </summary>
        public void SynchronizedDSPReadClient(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            EvlerioDSPReadMessage message = new EvlerioDSPReadMessage();

            message.LoadMessageHeaderSourceID(EvlerioSystemSettings._macAddress);
            message.LoadMessage(deviceID, paramID, 0);

            AsynchronousDSPReadClient(message);
        }


        /// <summary>
        /// The state must be an EvlerioDSPWriteMessage. The cast is outside the try, so another
        /// type throws InvalidCastException here rather than being logged.
        /// </summary>
        private void AsynchronousDSPWriteClient(Object state)
        {
            EvlerioDSPWriteMessage message = null;
            EvlerioNetworkTCPConnection connection;
            String evlerioDeviceAddress = null;
            UInt32 bytesToWrite = 0;
            // The loop runs while counter >= 0, so it allows three attempts (2, 1, 0). Only an
            // exception decrements it, and any pass that does not throw sets it to -1.
            Int32 counter = 2;
            // Reply buffer of 4 MiB (4 * 1024 * 1024), allocated on every call.
            Byte[] buffer = new Byte[4194304];


            if (state == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to pass context parameter into a local thread context");

                return;
            }

            message = (EvlerioDSPWriteMessage)state;
            evlerioDeviceAddress = EvlerioUtility.IpAddressToString(message.GetDestinationIP());
            
            // The extra 2 bytes match the suffix allowance used in the Generate methods.
            bytesToWrite = message.CalculateMessageSize() + 2;

            Byte[] writeBuffer = new Byte[bytesToWrite];

            while (counter >= 0)
            {
                try
                {
                    // A null connection skips sending entirely. Because counter is still set to -1
                    // afterward, that case is not retried.
                    connection = EvlerioNetworkTCPConnectionPool.GetConnection(evlerioDeviceAddress, _deviceTCPPort);
                    if (connection != null)
                    {
                        /* lets attempt to write the appropriate data to the buffer */
                        if (!message.WriteMessage(writeBuffer))
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Network Message failed to serialize it contents into an array");
                        }
                        else
                        {
                            connection.SendMessage(writeBuffer, writeBuffer.Length);
                            EvlerioLogger.DumpMsg(writeBuffer, "DSP Write Request", 0);
                        }

                        // The reply is read and discarded. This read also happens when
                        // serialization failed and nothing was sent.
                        connection.ReadMessage(buffer, buffer.Length);

                        EvlerioNetworkTCPConnectionPool.ReleaseConnection(evlerioDeviceAddress, _deviceTCPPort, false);
                    }

                    // Reached after any pass that did not throw, including a null connection or a
                    // failed serialization, so neither case is retried.
                    counter = -1;

                }
                catch (Exception e)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Exception thrown when trying to setup operation - " + e);
                    counter--;
                }

            }

            /* dont forget to clean up the context */
            lock (_serverModeLockObject)
            {
                /* after the operation, just remove it */
                if(_serverModeThreadTable.ContainsKey(System.Threading.Thread.CurrentThread.ManagedThreadId))
                {
                    _serverModeThreadTable.Remove(System.Threading.Thread.CurrentThread.ManagedThreadId);
                }
            }

        }

        /// <summary>
        /// Sends a read request and waits for the reply. It parses the reply into inputMessage,
        /// copies the device and parameter into deviceOut and parameterOut, and raises
        /// DSPValueUpdate with the value. Empty replies, parse failures and exceptions each use up
        /// one of three attempts.
        /// </summary>
        private void AsynchronousDSPReadClient(Object state)
        {
            EvlerioDSPReadMessage message = null;
            EvlerioDSPWriteMessage inputMessage = null;
            EvlerioNetworkTCPConnection connection;
            String evlerioDeviceAddress = null;
            UInt32 bytesToWrite = 0;
            EvlerioDeviceID deviceOut = new EvlerioDeviceID();
            EvlerioDSPParameterID parameterOut = new EvlerioDSPParameterID();
            UInt32 dataLength = 0;
            // The event delegate is captured once at entry. Handlers subscribed later in this call
            // are not invoked, and a null snapshot means no one is notified.
            NetworkDSPEventHandler publisher = DSPValueUpdate;
            EvlerioNetworkDSPEventArgs args;
            // Decremented on an exception, an empty reply or a reply that fails to parse. A
            // successful parse sets it to -1.
            Int32 counter = 2;
            Byte[] buffer = new Byte[4194304];
            // If no connection is obtained on the first attempt, this stays 0 and that attempt is
            // counted as a missing response.
            Int32 bytesRead = 0;

            if (state == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to pass context parameter into a local thread context");

                return;
            }

            /* wait for two hundred ms, this way the UDP packet sent in the encapsulated object can go first */
            System.Threading.Thread.Sleep(HIBERNATION_WAIT_MS);

            message = (EvlerioDSPReadMessage)state;
            evlerioDeviceAddress = EvlerioUtility.IpAddressToString(message.GetDestinationIP());

            // This message is used only to parse the reply. Its payload type matches what the
            // device sends back with the value.
            inputMessage = new EvlerioDSPWriteMessage();
            dataLength = inputMessage.CalculateMessageSize();

            bytesToWrite = message.CalculateMessageSize() + 2;
            Byte[] writeBuffer = new Byte[bytesToWrite];

            while (counter >= 0)
            {
                try
                {
                    connection = EvlerioNetworkTCPConnectionPool.GetConnection(evlerioDeviceAddress, _deviceTCPPort);

                    if (connection != null)
                    {
                        /* lets attempt to write the appropriate data to the buffer */
                        if (!message.WriteMessage(writeBuffer))
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Network Message failed to serialize it contents into an array");
                        }
                        else
                        {
                            connection.SendMessage(writeBuffer, writeBuffer.Length);
                            EvlerioLogger.DumpMsg(writeBuffer, "DSP Read Request", 0);
                        }

                        // The number of bytes received decides between the parse branch and the
                        // no-response branch below.
                        bytesRead = connection.ReadMessage(buffer, buffer.Length);

                        EvlerioNetworkTCPConnectionPool.ReleaseConnection(evlerioDeviceAddress, _deviceTCPPort, false);
                    }

                    if (bytesRead > 0)
                    {
                        // Only the bytes actually received are dumped, not the whole 4 MiB buffer.
                        EvlerioLogger.DumpMsg(buffer, "DSP Read Response", bytesRead);
                        /* lets attempt to write the appropriate data to the buffer */
                        if (!inputMessage.ReadMessage(buffer))
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Network Message failed to serialize it contents into an array");
                            counter--;
                        }
                        else
                        {
                            /* value output */
                            Int32 value = inputMessage.ReadFromMessage(deviceOut, parameterOut);

                            if (publisher != null)
                            {
                                // deviceOut and parameterOut were filled by ReadFromMessage from
                                // the reply, not taken from the original request.
                                args = new EvlerioNetworkDSPEventArgs(value, deviceOut.GetDeviceID(), parameterOut.GenerateDSPObjectKey());
                                // Handlers run on the worker thread, or on the caller's thread in
                                // the synchronized path.
                                publisher(this, args);
                            }

                            // Ends the retry loop after the first reply that parses.
                            counter = -1;
                        }
                    }
                    else
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to receive a response from the device");
                        counter--;
                    }
                }
                catch (Exception e)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Exception thrown when trying to setup operation - " + e);
                    counter--;
                }

            }

            /* dont forget to clean up the context */
            lock (_serverModeLockObject)
            {
                /* after the operation, just remove it */
                if (_serverModeThreadTable.ContainsKey(System.Threading.Thread.CurrentThread.ManagedThreadId))
                {
                    _serverModeThreadTable.Remove(System.Threading.Thread.CurrentThread.ManagedThreadId);
                }
            }


        }


        public void Cleanup()
        {
        }

        /// <summary>
        /// Aborts every thread still registered. Holding the lock during the loop keeps workers
        /// from removing their entries mid-enumeration, which would make the Hashtable enumerator
        /// throw.
        /// </summary>
        public static void ThreadCleanup()
        {
            lock (_serverModeLockObject)
            {
                foreach (Int32 threadID in _serverModeThreadTable.Keys)
                {
                    Thread thread = (Thread)_serverModeThreadTable[threadID];
                    thread.Abort();
                }
            }
        }

    }
}
