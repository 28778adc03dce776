/*
 * Runs a background loop that, every 2000 ms, asks the device proxies to recheck whether each
 * device is online. StartOnlineMonitor starts the loop on a new thread, and Cleanup sets the stop
 * flag that ends it.
 */
using System.Threading;
using Evlerio.Utilities;
using Evlerio.EvlerioProxys;

namespace Evlerio.EvlerioProxys
{
	/// <summary>
	/// Summary description for EvlerioDeviceKeepAlive.
	/// </summary>
	public class EvlerioDeviceKeepAlive
	{
		
		private const int DEVICE_KEEPALIVE_TIMER = 2000;

		private static EvlerioDeviceKeepAlive instance;

		public EvlerioDeviceKeepAlive()
		{
			
		}

		public static EvlerioDeviceKeepAlive Instance
		{
			get 
			{
				// Singleton
				if (instance == null)
				{	
					instance = new  EvlerioDeviceKeepAlive();
				}

				return instance; 
			}

		}

		private static Thread _keepAliveThread = null;
		private static bool _done = false;

		public static void StartOnlineMonitor()
		{
			_keepAliveThread = new Thread(EvlerioDeviceKeepAlive.KeepAlive);
			if(_keepAliveThread != null)
				_keepAliveThread.Start();
			else
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"EvlerioDeviceKeepAlive->StartOnlineMonitor Cannot create Keep Alive Thread");
			
		}

		public static void KeepAlive()
		{
			while(!_done) 
			{
				Thread.Sleep( DEVICE_KEEPALIVE_TIMER );
				
				EvlerioDeviceProxyObject.CheckAllDeviceOnlineStatus();
			}
		}

		public static void Cleanup()
		{
			if(_keepAliveThread !=null)
			{
				// The loop reads this flag only after it wakes, so one more status check can run
				// before the thread exits.
				_done = true;
				_keepAliveThread = null;
			}
		}

	}
}
