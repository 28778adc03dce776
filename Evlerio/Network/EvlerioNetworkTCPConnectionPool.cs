using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Evlerio.Utilities;
using Evlerio.Messaging;
using Evlerio.Network;
using Evlerio;
using System.Collections;
using System.Timers;

namespace Evlerio.Network
{
	/// <summary>
	/// Summary description for EvlerioNetworkTCPConnectionPool.
	/// </summary>
	public partial class EvlerioNetworkTCPConnectionPool
	{
		#region Public Constants
		/// <summary>
		/// Default connect timeout in milliseconds for new pooled connections.
		/// </summary>
		public const int CONNECTION_TIMEOUT = 2000;
		public const int REQUEST_TIMEOUT = 55000;
		public const int TIMER_INTERVAL = 1000;
		public const int TCP_RETRY_WAIT_INTERVAL = 3000;
		#endregion

		/// <summary>
		/// Milliseconds to sleep between failed attempts to acquire a busy connection.
		/// </summary>
		private const int TCP_ACQUIRE_RETRY_INTERVAL = 1;

		#region Constructors
		/// <summary>
		/// Constructor Function
		/// 
		/// </summary>
		public EvlerioNetworkTCPConnectionPool()
		{
		}
		#endregion

		#region Private or Protected Members
		private static EvlerioNetworkTCPConnectionPool _instance = null;

		private static Hashtable _tcpConnectionPool = new Hashtable();
		private static Object _threadLock = new Object();

		private static bool _tcpConnectionPool_started = false;

		private static int _conTimeout = CONNECTION_TIMEOUT;

		#endregion

		#region Public static methods
		/// <summary>
		/// Lazy creation with no lock, so two threads arriving first at the same moment can each
		/// create an instance.
		/// </summary>
		public static EvlerioNetworkTCPConnectionPool Instance
		{
			get
			{
				if (_instance == null)
					_instance = new EvlerioNetworkTCPConnectionPool ();
				return _instance;
			}
		}

		public static void StartTCPConnectionPool()
		{
			_tcpConnectionPool_started = true;

			EvlerioNetworkTCPConnectionPoolTimer.StartTCPConnectionPoolTimer();
		}

		/// <summary>
		/// The new timeout applies to connections already in the pool as well as to connections
		/// created later.
		/// </summary>
		public static void SetConnectionTimeout(int timeoutMS)
		{
			_conTimeout = timeoutMS;

			EvlerioNetworkTCPConnection tcpCon;
			String conKey;

			lock(_threadLock)
			{
				IDictionaryEnumerator tcpConEnumerator = _tcpConnectionPool.GetEnumerator();

				while (tcpConEnumerator.MoveNext())
				{
					conKey = (String)tcpConEnumerator.Key;
					tcpCon = (EvlerioNetworkTCPConnection)_tcpConnectionPool[conKey];
					if (tcpCon != null)
					{
						tcpCon.SetConnectionTimeout(_conTimeout);
					}
				}
			}
		}

		/// <summary>
		/// One pooled connection per "address:port" key; the first request for a key connects while
		/// holding the pool lock, so other callers wait on that connect.
		/// </summary>
		public static EvlerioNetworkTCPConnection GetConnection(String ipaddress, int port)
		{
			String connectionKey;
			EvlerioNetworkTCPConnection tcpConnection = null;

			connectionKey = ipaddress + ":" + port;

			lock(_threadLock)
			{
				if (_tcpConnectionPool.ContainsKey(connectionKey))
				{
					tcpConnection = (EvlerioNetworkTCPConnection)_tcpConnectionPool[connectionKey];
				}
				else
				{
					tcpConnection = new EvlerioNetworkTCPConnection();

					// The connection is stored whatever the outcome of Connect, so a failed
					// connect stays in the pool under its key.
					tcpConnection.Initialize(ipaddress, port, _conTimeout);
						
					_tcpConnectionPool[connectionKey] = tcpConnection;
				}
			}

			if (tcpConnection == null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNetworkTCPConnectionPool.GetConnection - TCP Stream entry missing from connection pool" + connectionKey);
				return null;
			}

			// Spins until the connection is acquired; it returns null only when the pool is
			// stopped, before or during the wait.
			while (_tcpConnectionPool_started == true)
			{
				if (tcpConnection.GetConnection())
					break;
				Thread.Sleep(TCP_ACQUIRE_RETRY_INTERVAL);
			};

			if (_tcpConnectionPool_started == true)
				return tcpConnection;

			return null;
		}

		/// <summary>
		/// The caller passes the same address and port as for GetConnection. forceClose closes the
		/// connection but keeps its pool entry; otherwise it is just released for the next caller.
		/// </summary>
		public static void ReleaseConnection(String ipaddress, int port, bool forceClose)
		{
			String connectionKey;
			EvlerioNetworkTCPConnection tcpConnection = null;

			connectionKey = ipaddress + ":" + port;

			lock(_threadLock)
			{
				if (_tcpConnectionPool.ContainsKey(connectionKey))
				{
					tcpConnection = (EvlerioNetworkTCPConnection)_tcpConnectionPool[connectionKey];

					if (tcpConnection != null)
					{
						if (forceClose)
						{
							tcpConnection.ReleaseAndCloseConnection();
						}
						else
						{
							tcpConnection.ReleaseConnection();
						}
					}
				}
				else
				{
					EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNetworkTCPConnectionPool.ReleaseConnection - TCP Stream entry missing from connection pool" + connectionKey);
				}
			}
		}


		/// <summary>
		/// Runs each connection's own idle check under the pool lock, so the pool is not modified
		/// while it is enumerated.
		/// </summary>
		public static void CheckIdleTimeout()
		{
			EvlerioNetworkTCPConnection tcpConnection;
			String conKey;

			lock(_threadLock)
			{
				IDictionaryEnumerator tcpConEnumerator = _tcpConnectionPool.GetEnumerator();

				while (tcpConEnumerator.MoveNext())
				{
					conKey = (String)tcpConEnumerator.Key;
					tcpConnection = (EvlerioNetworkTCPConnection)_tcpConnectionPool[conKey];
					if (tcpConnection == null)
						continue;

					tcpConnection.CheckIdleTimeout();
				}
			}
		}

		public static void Cleanup()
		{
			// Clearing the flag first lets threads spinning in GetConnection stop and return null.
			_tcpConnectionPool_started = false;

			EvlerioNetworkTCPConnectionPoolTimer.Cleanup();

			EvlerioNetworkTCPConnection tcpConnection;
			String conKey;

			lock(_threadLock)
			{
				IDictionaryEnumerator tcpConEnumerator = _tcpConnectionPool.GetEnumerator();

				while (tcpConEnumerator.MoveNext())
				{
					conKey = (String)tcpConEnumerator.Key;
					tcpConnection = (EvlerioNetworkTCPConnection)_tcpConnectionPool[conKey];
					if (tcpConnection != null)
					{
						tcpConnection.ReleaseAndCloseConnection();
					}
				}

				// The table is emptied after every connection is closed, so a later GetConnection
				// makes a fresh connection.
				_tcpConnectionPool.Clear();
			}
		}

		#endregion
	}
}
