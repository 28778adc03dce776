using System;
using System.Net.Sockets;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Network
{
    /// <summary>
    /// This class represents a TCP connection.
    /// </summary>
    public class EvlerioNetworkTCPConnection
    {
        /// <summary>
        /// A pooled connection, opened lazily on the first send and closed by the idle countdown,
        /// on a send or read error, or right after use when the timeout is 0 or less.
        /// </summary>
        private string _tcpIpAddr;
        private int _tcpPortNumber;
        private TcpClient _tcpClient;
        private NetworkStream _tcpStream;
        private int _tcpIdleTimeout;
        private bool _tcpConnCreated;
        private bool _tcpConnInitialized;
        private bool _tcpConnInUse;
        private bool _tcpConnConnecting;
        private int _tcpConnectionTimeout;
        private object _lockObject = new object();

        #region "Constructor, Destructor"

        /// <summary>
        /// Default constructor
        /// </summary>
        public EvlerioNetworkTCPConnection()
        {
        }

        #endregion

        #region Methods

        public bool Initialize(string ipaddress, int port, int timeout)
        {
            // Validation happens before the lock; a second Initialize is refused until Cleanup
            // clears _tcpConnInitialized.
            if ((ipaddress == null) || (ipaddress == "") || (port <= 0))
            {
                EvlerioLogger.Log(2, VText.badArgument);
                return false;
            }

            if (_tcpConnInitialized)
            {
                EvlerioLogger.Log(2, "TCP connection is already initialized, Cleanup first");
                return false;
            }

            lock (_lockObject)
            {
                //save the ip address and port number, we don't do any actual connecting until a Message Send
                //is requested
                _tcpIpAddr = ipaddress;
                _tcpPortNumber = port;
                _tcpConnInUse = false;
                _tcpConnConnecting = false;
                _tcpConnInitialized = true;
                _tcpConnectionTimeout = timeout;
                _tcpIdleTimeout = 0;
            }
            return true;
        }

        public void SetConnectionTimeout(int timeout)
        {
            _tcpConnectionTimeout = timeout;//In ms
        }

        /// <summary>
        /// This does not block: it returns false at once when another caller holds the connection,
        /// so callers must retry.
        /// </summary>
        public bool GetConnection()
        {
            //this function acquires a lock on a TCP connection
            //once you acquire a TCP Connection lock, only you can send to
            //the TCP Connection
            //your wait would be "over" only when the function returns true
            //impo: you must have a ReleaseConnection for every succesful GetConnection

            lock (_lockObject)
            {
                if (_tcpConnInUse == false)
                {
                    _tcpConnInUse = true;
                    _tcpIdleTimeout = _tcpConnectionTimeout;//In ms
                    return true;
                }
                return false;
            }
        }

        public void ReleaseConnection()
        {
            lock (_lockObject)
            {
                _tcpConnInUse = false;
                _tcpConnConnecting = false;
                // A timeout of 0 or less means no reuse, so the socket is closed on every release.
                if (_tcpConnectionTimeout <= 0)
                {
                    CloseTCPConnection();
                }
            }
        }

        public void ReleaseAndCloseConnection()
        {
            lock (_lockObject)
            {
                _tcpConnInUse = false;
                _tcpConnConnecting = false;
                CloseTCPConnection();
            }
        }

        public void CheckIdleTimeout()
        {
            // This is skipped while a connect is in progress so the poller does not close a
            // half-built socket. The flag is read outside the lock.
            if (!_tcpConnConnecting)
                lock (_lockObject)
                {
                    if (_tcpConnCreated)
                    {
                        // Example: a 5000 ms timeout reaches 0 after five ticks and the socket
                        // closes. A value that is already 0 closes it on the next tick.
                        if (_tcpIdleTimeout > 0)
                            _tcpIdleTimeout -= 1000;//timer checking period is 1 second
                        if (_tcpIdleTimeout <= 0)
                        {
                            // The countdown also ends a read that the device never answers; a
                            // holder keeps its claim until it calls ReleaseConnection.
                            bool inUse = _tcpConnInUse;
                            CloseTCPConnection();
                            _tcpConnInUse = inUse;
                        }
                    }
                }
        }

        public bool SendMessage(byte[] msg, int length)
        {
            if (!_tcpConnInitialized)
            {
                EvlerioLogger.Log(2, VText.invalidTCPConn);
                return false;
            }
            if (!CreateTCPConnection())
            {
                EvlerioLogger.Log(2, VText.invalidTCPConn);
                return false;
            }
            try
            {
                _tcpStream.Write(msg, 0, length);
            }
            catch (IOException ex)
            {
                EvlerioLogger.Log(1, VText.SendMessageException + "\r\n" + ex.ToString());
                // On an IOException the socket is reopened and the write is retried once; a second
                // failure closes the socket and returns false.
                try
                {
                    CloseTCPConnection();
                    if (CreateTCPConnection())
                    {
                        _tcpStream.Write(msg, 0, length);
                    }
                    else
                        return false;
                }
                catch (System.Exception ex1)
                {
                    EvlerioLogger.Log(2, VText.SendMessageException + "\r\n" + ex1.ToString());
                    CloseTCPConnection();
                    return false;
                }
            }
            catch (System.Exception ex2)
            {
                EvlerioLogger.Log(2, VText.SendMessageException + "\r\n" + ex2.ToString());
                CloseTCPConnection();
                return false;
            }
           
            if (_tcpConnectionTimeout <= 0)
            {
                CloseTCPConnection();
            }
            else
            {
                // After a successful send, the connection stays alive for the timeout plus 55000
                // ms. With 5000 ms that is 60000 ms, about 60 polling ticks.
                _tcpIdleTimeout = _tcpConnectionTimeout + 55000;//In ms this case is for spead up by sending directly without creating a new connection
            }

            return true;
        }

        public int ReadMessage(byte[] msg, int length)
        {
            //if the Connection has not been created yet, do not try to
            //read anything, as the reason of Connnection not open is because
            //of hardware not working. Hence, we should avoid all cost of more
            //bandwidth or time to retry on an unusable connection
            if (!_tcpConnInitialized || (!CheckForConnection()))
            {
                EvlerioLogger.Log(2, VText.invalidTCPConn + " " + _tcpIpAddr);
                return -1;
            }
            if ( msg == null || length <= 0)
            {
                EvlerioLogger.Log(2, VText.badArgument);
                return -1;
            }
            //there should be a tcp connection otherwise CheckForConnection
            //would have returned false
            if (_tcpStream == null)
            {
                EvlerioLogger.Log(2, "tcp issues");
                //if we didn't get a good stream close the connection,
                //as it could be issue at the source and prognosticating
                //to continue communications
                CloseTCPConnection();
                return -1;
            }
            try
            {
                int count = _tcpStream.Read(msg, 0, length);
                // Any received data resets the idle countdown. A count of 0 means the peer closed
                // its side, so the socket is closed here.
                if (count > 0)
                {
                    _tcpIdleTimeout = _tcpConnectionTimeout;
                    return count;
                }
                else
                {
                    //bad speculation on the other side. It might have closed
                    //the TCP Connection. Lets close it here and wait 
                    //for next instance to open a new connection
                    EvlerioLogger.Log(2, "tcp connection closed");
                    CloseTCPConnection();
                    return -1;
                }
            }
            catch (System.Exception exc)
            {
                //most likely, the other end closed the connection
                //close our connection too.
                EvlerioLogger.Log(2, VText.ReceiveMessageException + "\r\n" + exc.ToString());
                CloseTCPConnection();
                return -1;
            }
        }

        //have any other calls obtain a mutex on this connection before this call
        //internal calls from GetConnection etc., are locked for internal use
        //others may call anytime, especially true for the timout polling thread
        private bool CreateTCPConnection()
        {
            // If the connection already exists this returns true at once. TcpClient(host, port)
            // connects synchronously, so the lock is held for the whole connect.
            lock (_lockObject)
            {
                if (_tcpConnCreated == true)
                {
                    return true;
                }
                else
                {
                    try
                    {
                        //the connection is being setup
                        _tcpConnConnecting = true;
                        //create and assign a TCP Connection
                        _tcpClient = new TcpClient(_tcpIpAddr, _tcpPortNumber);
                        _tcpStream = _tcpClient.GetStream();
                        _tcpConnCreated = true;
                        _tcpIdleTimeout = _tcpConnectionTimeout;
                        _tcpConnConnecting = false;
                        return true;
                    }
                    catch (System.Exception exc)
                    {
                        _tcpConnConnecting = false;
                        EvlerioLogger.Log(2, VText.CreateTCPConnectionException + "\r\n" + exc.ToString());
                        CloseTCPConnection();
                        return false;
                    }
                }
            }
        }

        private bool CheckForConnection()
        {
            lock (_lockObject)
            {
                if (_tcpConnCreated)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// All state is reset even if Close throws, so the next send always tries a fresh connect.
        /// It also clears _tcpConnInUse, which drops any holder's claim.
        /// </summary>
        private void CloseTCPConnection()
        {
            lock (_lockObject)
            {
                try
                {
                    if (_tcpStream != null)
                    {
                        _tcpStream.Close();
                    }
                    if (_tcpClient != null)
                        _tcpClient.Close();
                }
                catch (System.Exception exc)
                {
                    EvlerioLogger.Log(2, VText.CloseTCPConnectionException + "\r\n" + exc.ToString());
                }
                _tcpConnCreated = false;
                _tcpIdleTimeout = 0;
                _tcpConnInUse = false;
                _tcpClient = null;
                _tcpStream = null;
            }
        }
        /// <summary>
        /// After this, Initialize can be called again.
        /// </summary>
        public void Cleanup()
        {
            if (_tcpConnCreated)
                CloseTCPConnection();
            _tcpConnInitialized = false;
            _tcpConnInUse = false;
        }
        #endregion

    }
}
