/*
 * Broadcasts DSP write messages as single UDP datagrams to BROADCAST_IP_ADDRESS on
 * UDP_DATA_SERVER_PORT, both inherited from EvlerioNetwork. StartDSPWriteClient builds the message
 * and sends it from a new thread that is not tracked anywhere. SynchronizedDSPWriteClient does the
 * same on the caller's thread. The worker serializes into CalculateMessageSize() + 2 bytes, sends
 * once and reads no reply.
 */
using System;
using System.Net.Sockets;
using System.Threading;

using Evlerio.ObjectID;
using Evlerio.Messaging;
using Evlerio.Utilities;

namespace Evlerio.Network
{
    public class EvlerioDSPMessageUDPClient : EvlerioNetwork
    {
        /* internal operations */
        public EvlerioDSPMessageUDPClient() : base()
        {
        }

        /// <summary>
        /// Unlike the TCP client, the thread is not registered, so no cleanup method can abort it.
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

                thread.Start(message);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to create a thread context to handle this operation");
            }
        }

        /// <summary>
        /// Blocks only for serialization and one send, because the UDP path never waits for a
        /// reply.
        /// </summary>
        public void SynchronizedDSPWriteClient(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, Int32 value)
        {
            EvlerioDSPWriteMessage message = new EvlerioDSPWriteMessage();

            message.LoadMessageHeaderSourceID(EvlerioSystemSettings._macAddress);
            message.LoadMessage(deviceID, paramID, value);

            /* now call the client handler */
            AsynchronousDSPWriteClient(message);
        }


        /// <summary>
        /// A new UdpClient is created on each call. Connect fixes the default remote endpoint,
        /// which is why Send takes only the buffer and its length.
        /// </summary>
        private void AsynchronousDSPWriteClient(Object state)
        {
            Byte[] buffer = null;
            String localAddress = null;
            EvlerioDSPWriteMessage message = null;
            UInt32 bytesToWrite = 0;

            /* do some context checking */
            if (state == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to pass context parameter into a local thread context");

                return;
            }

            /* get this machines network settings */
            UdpClient client = new UdpClient() { EnableBroadcast = true };
            message = (EvlerioDSPWriteMessage)state;

            // The 2 extra bytes follow the same buffer sizing as the TCP client.
            bytesToWrite = message.CalculateMessageSize() + 2;
            buffer = new byte[bytesToWrite];
            try
            {
                client.Connect(BROADCAST_IP_ADDRESS, UDP_DATA_SERVER_PORT);
                /* lets attempt to write the appropriate data to the buffer */
                if (!message.WriteMessage(buffer))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Network Message failed to serialize it contents into an array");
                }
                else
                {
                    // The string is only the label passed to DumpMsg. The datagram's destination
                    // was already fixed by Connect.
                    localAddress = "224.168.10.";
                    EvlerioLogger.DumpMsg(buffer, localAddress, 0);
                    // The datagram is sent once, with no acknowledgement read and no retry.
                    client.Send(buffer, buffer.Length);
                }

                /* now lets close this connection because its only slowing things down */
                client.Close();
            }
            catch (Exception e)
            {
                // Any exception is logged and the message is dropped. There is no retry loop as in
                // the TCP client.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Exception thrown when trying to setup operation - " + e);
            }

        }


        public void Cleanup()
        {
            
        }
    }
}
