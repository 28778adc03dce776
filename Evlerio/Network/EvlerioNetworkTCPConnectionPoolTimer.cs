using System.Threading;
using Evlerio.Utilities;

namespace Evlerio.Network
{
    /// <summary>
    /// This class is a constantly running thread that control the timeout of TCP connection
    /// </summary>
    public class EvlerioNetworkTCPConnectionPoolTimer
    {
        private static EvlerioNetworkTCPConnectionPoolTimer _instance;
        private static Thread _tcpConnectionThread;
        private static bool _bexit = false;

        #region "Constructor, Destructor"

        /// <summary>
        /// Default constructor
        /// </summary>
        public EvlerioNetworkTCPConnectionPoolTimer()
        {
        }

        /// <summary>
        /// Area Singelton implementation
        /// </summary>
        static EvlerioNetworkTCPConnectionPoolTimer()
        {
        }

        /// <summary>
        /// this object is a singleton class
        /// </summary>
        public static EvlerioNetworkTCPConnectionPoolTimer Instance
        {
            get
            {

                if (_instance == null)
                    _instance = new EvlerioNetworkTCPConnectionPoolTimer();
                return _instance;
            }
        }

        #endregion

        #region "Functions"

        public static void StartTCPConnectionPoolTimer()
        {
            // Each call creates and starts a new polling thread; no check is made for a thread
            // that is already running.
            _tcpConnectionThread = new Thread(new ThreadStart(EvlerioNetworkTCPConnectionPoolTimer.CheckTCPConnection));
            if (_tcpConnectionThread != null)
                _tcpConnectionThread.Start();
            else
                EvlerioLogger.Log(2, "can not create a new TCP Connection pool Timer!!");
        }

        /// <summary>
        /// Ticks about once a second, and the one-second step taken off the idle time in
        /// CheckIdleTimeout assumes this period.
        /// </summary>
        public static void CheckTCPConnection()
        {
            while (!_bexit)
            {
                Thread.Sleep(1000);
                EvlerioNetworkTCPConnectionPool.CheckIdleTimeout();
            }
        }

        public static void Cleanup()
        {
            if (_tcpConnectionThread != null)
            {
                // The flag only stops the loop at its next check, so the thread can finish one
                // more sleep and check after Cleanup returns. The flag is never cleared, so a
                // later start exits at once.
                _bexit = true;
                _tcpConnectionThread = null;
            }
        }
        #endregion

    }
}
