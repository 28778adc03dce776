/*
 * Represents one networked device on the host side: it routes asynchronous network notifications
 * to the matching proxy and offers blocking upload, verify and command operations. Initialize
 * fills a static table keyed by device ID, guarded by a shared lock. The static network handlers
 * registered in SetUpCallback use that table to find the proxy for each incoming message and raise
 * its instance events. Updates, heartbeats and transfer progress refresh a per-proxy countdown,
 * which CheckAllDeviceOnlineStatus decrements, switching the proxy OFFLINE when it runs out. The
 * Synchronized methods issue sequential calls on a TCP client shared by every proxy. They usually
 * write data, read it back and compare byte by byte, and on failure they log, fill a message and
 * in most cases show an error box before returning false.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading;
using System.IO;

namespace Evlerio.EvlerioProxys
{
	public partial class EvlerioDeviceProxyObject
	{
		#region internal properties

		/// <summary>
		/// Value loaded into _keepAliveTimer on each refresh. With DEVICE_KEEPALIVE_INTERVAL at 2,
		/// CheckOnlineStatus counts it 4, then 2, then 0, so a proxy goes OFFLINE on the second
		/// check after its last refresh.
		/// </summary>
		private const int DEVICE_TIMEOUT_SEC = 4;
        /// <summary>
        /// Amount subtracted from _keepAliveTimer per CheckOnlineStatus call. The number of checks
        /// a proxy survives without a refresh is DEVICE_TIMEOUT_SEC divided by this value, rounded
        /// up; with 5 and 2 the timer would go 5, 3, 1, -1 and drop offline on the third check.
        /// </summary>
        private const int DEVICE_KEEPALIVE_INTERVAL = 2;
        private const int DEVICE_STATUS_UPDATE_COUNT = 20;
        /// <summary>
        /// Milliseconds for which StartDeviceReset blocks its caller with Thread.Sleep between the
        /// TCP reset command and the UDP reset request.
        /// </summary>
        private const int RESET_UDP_DELAY = 2000;

		/// <summary>
		/// Registry of every initialized proxy, keyed by the UInt64 from GetDeviceID. The static
		/// network handlers look proxies up here, and a device with no entry gets no instance
		/// events. Reads and writes take _hashLock.
		/// </summary>
		private static Hashtable _deviceProxyTable = new Hashtable();
        /// <summary>
        /// One TCP client shared by all proxies. Every Start command and Synchronized method passes
        /// this proxy's _deviceID to pick the target device.
        /// </summary>
        private static Evlerio.Network.EvlerioConfigMessageTCPClient _netConfigClient = new Evlerio.Network.EvlerioConfigMessageTCPClient();
        /// <summary>
        /// One UDP client shared by all proxies. It is used for device info requests, the UDP half
        /// of a reset and the UDP test.
        /// </summary>
        private static Evlerio.Network.EvlerioConfigMessageUDPClient _xnetBCClient = new Evlerio.Network.EvlerioConfigMessageUDPClient();
        /// <summary>
        /// Guards _deviceProxyTable. CheckAllDeviceOnlineStatus holds it while taking each proxy's
        /// _timeLock, so code that needs both locks should take them in that order.
        /// </summary>
        private static object _hashLock = new object();
        /// <summary>
        /// Taken around the write of _status in UpdateProxyStatus. IsDeviceOnline and the status
        /// checks in UpdateProxyStatus read _status without it.
        /// </summary>
        private object _thisLock = new object();
        /// <summary>
        /// Guards _keepAliveTimer between the refreshes made from network handlers and the
        /// countdown in CheckOnlineStatus.
        /// </summary>
        private object _timeLock = new object();

		protected DeviceProxyType _proxyType;
		protected DeviceProxyStatus _status;
        /// <summary>
        /// Set by ForceDeviceOffline. While it is set, the next request to go ONLINE is swallowed
        /// and clears the flag instead. A device that keeps sending heartbeats therefore comes back
        /// online on the second heartbeat after being forced offline.
        /// </summary>
        private bool _forcedOffline = false;
        
		#endregion
		#region internal device properties

		/// <summary>
		/// Identity of the device this proxy talks to; it stays null until Initialize receives a
		/// non-null ID. Every network call passes it, and IsDeviceModified and
		/// IsDeviceNetworkModified compare incoming IDs against it.
		/// </summary>
		private Evlerio.ObjectID.EvlerioDeviceID _deviceID = null;
        /// <summary>
        /// Countdown in the units of DEVICE_TIMEOUT_SEC. Zero means nothing is running, and
        /// CheckOnlineStatus then leaves the status alone, so a proxy that was never refreshed
        /// keeps whatever status it had.
        /// </summary>
        private int _keepAliveTimer = 0;

		#endregion
		#region public event handler

		/// <summary>
		/// Raised by UpdateProxyStatus only when the status actually changes to ONLINE or OFFLINE.
		/// The proxy is the sender and the args carry an online flag.
		/// </summary>
		public event StatusChangedEventHandler DeviceStatusUpdate;
        /// <summary>
        /// Raised on every heartbeat, after the status has been pushed toward ONLINE. The second
        /// argument carries the device's status flag.
        /// </summary>
        public event StatusChangedEventHandler DeviceHeartBeatUpdate;
        /// <summary>
        /// Raised from the full device update when IsDeviceModified reports a change. The args hold
        /// the ID object from the network message, not this proxy's stored _deviceID.
        /// </summary>
        public event DeviceModifiedEventHandler DeviceModified;
        /// <summary>
        /// Raised from the short update, and only when IsDeviceNetworkModified reports a change.
        /// </summary>
        public event DeviceModifiedEventHandler DeviceNetworkModified;
        /// <summary>
        /// Raised from the last-preset-recall message, gated by the same IsDeviceModified test as
        /// DeviceModified.
        /// </summary>
        public event DeviceModifiedEventHandler DeviceLastPresetRecallUpdate;
        /// <summary>
        /// Raised from the netlist-renewed message, also gated by IsDeviceModified.
        /// </summary>
        public event DeviceModifiedEventHandler DeviceNetlistRenewed;
        /// <summary>
        /// Raised for the progress of every TCP transfer type subscribed in SetUpCallback and for
        /// USB upgrade progress, after the keep-alive timer has been refreshed.
        /// </summary>
        public event DeviceProxyUploadProgressEventHandler UploadProgress;
        /// <summary>
        /// Raised when the shared TCP client reports a TCP test success for this device's ID; the
        /// args are (true, 0).
        /// </summary>
        public event StatusChangedEventHandler DeviceTCPTestOkay;
        /// <summary>
        /// Raised when the UDP server reports a UDP test success for this device's ID; the args are
        /// (true, 0).
        /// </summary>
        public event StatusChangedEventHandler DeviceUDPTestOkay;
        /// <summary>
        /// Static: raised for every config file upload reported by the TCP server, for whichever
        /// device it concerns, with no proxy lookup.
        /// </summary>
        public static event DeviceConfigFileUploadedEventHandler ConfigFileUploaded;
        /// <summary>
        /// Static counterpart of ConfigFileUploaded for image file uploads.
        /// </summary>
        public static event DeviceConfigFileUploadedEventHandler ImageFileUploaded;

        /// <summary>
        /// Static: raised when a full device update arrives for an ID that has no entry in
        /// _deviceProxyTable.
        /// </summary>
        public static event NewDeviceDetectedEventHandler NewDeviceDetectedUpdate;

        #endregion
        #region constructor/destructor

		/// <summary>
		/// Leaves the proxy unregistered and without an ID. Initialize must run before any network
		/// call, because those calls pass _deviceID.
		/// </summary>
		public EvlerioDeviceProxyObject()
		{
			_status = DeviceProxyStatus.UNKNOWN;
		}
		#endregion
		#region public methods
        
        /// <summary>
        /// Binds the proxy to a device and registers it. If another proxy already holds the same
        /// ID, the table keeps the earlier one; this instance then receives no routed events,
        /// though its own commands still reach the device. A null ID is logged and the method
        /// returns with nothing changed.
        /// </summary>
        public void Initialize(Evlerio.ObjectID.EvlerioDeviceID deviceID, bool queryDevice)
		{
            if (deviceID == null)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->Initialize: Null deviceID. Cannot proceed");
                return;
            }

            _deviceID = deviceID;

			lock (_hashLock)
			{
                // The ContainsKey check guards the Add, because Hashtable.Add throws on a
                // duplicate key.
                if(!_deviceProxyTable.ContainsKey(_deviceID.GetDeviceID()))
                    _deviceProxyTable.Add(_deviceID.GetDeviceID(), this);
			}

            // The info request is sent only when the caller asks for it and the network server
            // reports ready; otherwise nothing is sent.
            if (queryDevice && Evlerio.Network.EvlerioNetwork.IsNetworkServerReady())
                _xnetBCClient.StartCPUDeviceInfoRequestClient(_deviceID);
		}

        /// <summary>
        /// Subscribes the static routing handlers to the static events of the network classes, then
        /// starts the online monitor. Each call adds another full set of subscriptions, and every
        /// handler would then run once per set, so this belongs in one-time startup.
        /// </summary>
        public static void SetUpCallback()
        {
            // device status update
            Evlerio.Network.EvlerioConfigMessageUDPServer.DeviceInfoUpdate += new Evlerio.Network.NetworkDeviceInfoEventHandler(NetThread_NetworkDeviceUpdateHandler);
            // The short update feeds network-change detection only. Unlike the full update, it
            // does not refresh the keep-alive timer.
            Evlerio.Network.EvlerioConfigMessageUDPServer.DeviceInfoShortUpdate += new Evlerio.Network.NetworkDeviceInfoEventHandler(NetThread_NetworkDeviceShortUpdateHandler);
            // Heartbeats refresh the timer and also request ONLINE through UpdateHeartBeatEvent.
            Evlerio.Network.EvlerioConfigMessageUDPServer.DeviceHeartBeatInfo += new Evlerio.Network.NetworkDeviceInfoEventHandler(NetThread_NetworkDeviceHeartBeatInfoHandler);
            Evlerio.Network.EvlerioConfigMessageUDPServer.DeviceLastPresetRecallInfo += new Evlerio.Network.NetworkDeviceInfoEventHandler(NetThread_NetworkDeviceLastPresetRecallInfoHandler);
            Evlerio.Network.EvlerioConfigMessageUDPServer.DeviceNetlistRenewed += new Evlerio.Network.NetworkDeviceInfoEventHandler(NetThread_NetworkDeviceNetlistRenewedInfoHandler);
            Evlerio.Network.EvlerioConfigMessageUDPServer.DeviceUDPTestOkay += new Evlerio.Network.NetworkDeviceInfoEventHandler(NetThread_DeviceUDPTestOkayHandler);
            // Every TCP progress event, whatever the transfer, funnels into the same handler,
            // which routes by the device ID carried in the event args.
            Evlerio.Network.EvlerioConfigMessageTCPClient.DeviceNetlsitUploadProgress += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
            Evlerio.Network.EvlerioConfigMessageTCPClient.DeviceSchematicUploadProgress += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
            Evlerio.Network.EvlerioConfigMessageTCPClient.DeviceFirmwareUploadProgress += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
            Evlerio.Network.EvlerioConfigMessageTCPClient.DevicePresetUploadProgress += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
            Evlerio.Network.EvlerioConfigMessageTCPClient.Device3rdPartyConfigUploadProgress += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
            Evlerio.Network.EvlerioConfigMessageTCPClient.DevicePresetInfoReadProgress += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
            Evlerio.Network.EvlerioConfigMessageTCPClient.DevicePanelMiniUploadProgress += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
            Evlerio.Network.EvlerioConfigMessageTCPClient.DeviceValueReadProgress += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
            // TCP test success arrives as a device-info event rather than a progress event, so it
            // has its own handler.
            Evlerio.Network.EvlerioConfigMessageTCPClient.DeviceTCPTestOkay += new Evlerio.Network.NetworkDeviceInfoEventHandler(NetThread_DeviceTCPTestOkayHandler);
            Evlerio.Network.EvlerioConfigMessageTCPClient.DeviceFileLoadProgress += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
            // Config and image uploads reported by the TCP server are forwarded to the static
            // events without any per-proxy routing.
            Evlerio.Network.EvlerioConfigMessageTCPServer.DeviceConfigFileUplaoded += new Evlerio.Network.NetworkConfigInfoEventHandler(NetThread_DeviceConfigFileUplaodedHandler);
            Evlerio.Network.EvlerioConfigMessageTCPServer.DeviceImageFileUploaded += new Evlerio.Network.NetworkConfigInfoEventHandler(NetThread_DeviceImageFileUplaodedHandler);

            EvlerioDeviceKeepAlive.StartOnlineMonitor();
        }
		
		/// <summary>
		/// Unregisters the proxy for the ID. Later full updates for that ID fall into the
		/// new-device path of the full update handler. An unknown ID is ignored.
		/// </summary>
		public static void RemoveDeviceProxy(UInt64 deviceID)
		{
			lock (_hashLock)
			{
                if (_deviceProxyTable.ContainsKey(deviceID))
                    _deviceProxyTable.Remove(deviceID);
			}
            
		}
        #region network messages
        
        /// <summary>
        /// Routes a UDP test success to the matching proxy. _hashLock is held only for the lookup
        /// and the event is raised outside it, so subscribers may call methods that take _hashLock.
        /// </summary>
        private static void NetThread_DeviceUDPTestOkayHandler(object sender, Evlerio.Network.EvlerioNetworkDeviceInfoEventArgs e)
        {
            EvlerioDeviceProxyObject proxy;
            
            if (e == null)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->NetThread_DeviceUDPTestOkayHandler: Null event passed");
                return;
            }

            lock (_hashLock)
            {
                // Hashtable's indexer returns null for a missing key, so a message for an
                // unregistered device falls through silently.
                proxy = (EvlerioDeviceProxyObject)_deviceProxyTable[e._deviceID];
            }

            if (proxy != null && proxy.DeviceUDPTestOkay != null)
            {
                EvlerioDeviceProxyStatusChangedEventArgs eventArgs = new EvlerioDeviceProxyStatusChangedEventArgs(true, 0);
                // The network sender is passed on unchanged, rather than the proxy.
                proxy.DeviceUDPTestOkay(sender, eventArgs);
            }
        }

        /// <summary>
        /// Same routing as the UDP variant, for the TCP client's test success.
        /// </summary>
        private static void NetThread_DeviceTCPTestOkayHandler(object sender, Evlerio.Network.EvlerioNetworkDeviceInfoEventArgs e)
        {
            EvlerioDeviceProxyObject proxy;

            if (e == null)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->NetThread_DeviceTCPTestOkayHandler: Null event passed");
                return;
            }

            lock (_hashLock)
            {
                proxy = (EvlerioDeviceProxyObject)_deviceProxyTable[e._deviceID];
            }

            if (proxy != null && proxy.DeviceTCPTestOkay != null)
            {
                EvlerioDeviceProxyStatusChangedEventArgs eventArgs = new EvlerioDeviceProxyStatusChangedEventArgs(true, 0);
                proxy.DeviceTCPTestOkay(sender, eventArgs);
            }
        }
        
		/// <summary>
		/// The Start commands return void and do not look at the command's outcome. They use the
		/// shared TCP client with this proxy's ID.
		/// </summary>
		public void StartDevicePresetRecall(UInt16 presetNumber)
		{
			_netConfigClient.StartCPUPresetRecallClient(_deviceID, presetNumber);
		}

		public void StartDeviceInitialized()
		{
			_netConfigClient.StartCPUInitializedDeviceClient(_deviceID);
		}

		/// <summary>
		/// Sends the reset over TCP, blocks the calling thread for RESET_UDP_DELAY (2000 ms), then
		/// sends a reset request over UDP. A caller on a UI thread is frozen for those two seconds.
		/// </summary>
		public void StartDeviceReset()
		{
			_netConfigClient.StartCPUResetDeviceClient(_deviceID);
            Thread.Sleep(RESET_UDP_DELAY);
            _xnetBCClient.StartCPUResetDeviceRequest(_deviceID);
		}

        public void StartDeviceConfigReload()
        {
            _netConfigClient.StartCPUReloadDeviceConfigClient(_deviceID);
        }

        public void StartDeviceConfigClear()
        {
            _netConfigClient.StartCPUClearDeviceConfigClient(_deviceID);
        }

		#endregion
		#region general utility functions

		/// <summary>
		/// Returns null when no proxy is registered under the ID.
		/// </summary>
		public static EvlerioDeviceProxyObject GetProxyObject(UInt64 deviceID)
		{
			lock (_hashLock)
			{
				return (EvlerioDeviceProxyObject)_deviceProxyTable[deviceID];
			}
		}

		public DeviceProxyType GetProxyType()
		{
			return _proxyType;
		}

		/// <summary>
		/// Reads _status without _thisLock. Both UNKNOWN and OFFLINE give false.
		/// </summary>
		public bool IsDeviceOnline()
		{
			return _status == DeviceProxyStatus.ONLINE ? true : false;
		}

		/// <summary>
		/// Reloads the countdown to DEVICE_TIMEOUT_SEC. It is called from the full update, preset,
		/// netlist, heartbeat and progress handlers, and it does not change the status by itself.
		/// </summary>
		public void UpdateKeepAliveTimer()
		{
			lock(_timeLock)
			{
				_keepAliveTimer = DEVICE_TIMEOUT_SEC;
			}
		}
		#endregion

		#region internal functions
        /// <summary>
        /// Runs the countdown for every registered proxy while holding _hashLock. Any
        /// DeviceStatusUpdate handler fired from here runs under that lock and must not add or
        /// remove table entries, because Hashtable enumeration throws if the table changes during
        /// the foreach. Lookups on other threads wait until the pass ends.
        /// </summary>
        public static void CheckAllDeviceOnlineStatus()
        {
			lock (_hashLock)
			{
                foreach (UInt64 deviceID in _deviceProxyTable.Keys)
                {
                    ((EvlerioDeviceProxyObject)_deviceProxyTable[deviceID]).CheckOnlineStatus();
                }
			}
        }

        /// <summary>
        /// Sets OFFLINE first, which raises DeviceStatusUpdate if the status changes, then sets
        /// _forcedOffline. Example: after this call a heartbeat's ONLINE request only clears the
        /// flag, and the status stays OFFLINE until the next heartbeat.
        /// </summary>
        public void ForceDeviceOffline()
        {
            UpdateProxyStatus(DeviceProxyStatus.OFFLINE);
            _forcedOffline = true;
        }

        /// <summary>
        /// Goes through the same forced-offline gate. Right after ForceDeviceOffline, one call here
        /// only clears the flag, and a second call is needed to go ONLINE.
        /// </summary>
        public void ForceDeviceOnline()
        {
            UpdateProxyStatus(DeviceProxyStatus.ONLINE);
        }
        
        /// <summary>
        /// Decrements only a running countdown. Example: refreshed to 4, the first check leaves 2,
        /// the second reaches 0 and sets OFFLINE, and further checks do nothing until a refresh
        /// reloads 4. UpdateProxyStatus runs under _timeLock here, so DeviceStatusUpdate handlers
        /// fire with both _hashLock and _timeLock held.
        /// </summary>
        private void CheckOnlineStatus()
        {
            lock (_timeLock)
            {
                if (_keepAliveTimer > 0)
                {
                    _keepAliveTimer -= DEVICE_KEEPALIVE_INTERVAL;
                    if (_keepAliveTimer <= 0)
                        UpdateProxyStatus(DeviceProxyStatus.OFFLINE);
                }
            }
        }

		/// <summary>
		/// Applies a status and raises DeviceStatusUpdate only on an actual change. The delegate is
		/// copied first, so a handler removed on another thread between the null check and the call
		/// cannot leave a null to invoke.
		/// </summary>
		private void UpdateProxyStatus(DeviceProxyStatus status)
		{
			StatusChangedEventHandler onStatusChangedEvent = DeviceStatusUpdate;

            // The forced flag intercepts ONLINE only. OFFLINE requests pass through and leave the
            // flag set.
            if (_forcedOffline && status == DeviceProxyStatus.ONLINE)
            {
                _forcedOffline = false;
                return;
            }

			// Repeated requests for the current status, such as heartbeats on an ONLINE proxy, end
			// here without an event.
			if (_status == status)
				return;

			lock(_thisLock)
			{
				_status = status;
			}

			// UNKNOWN is still stored before this log, but no event is raised for it.
			if (_status == DeviceProxyStatus.UNKNOWN)
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->UpdateProxyStatus: Invalid Device Proxy Status of UNKNOWN");
				return;
			}
            
			if (onStatusChangedEvent != null)
			{
				EvlerioDeviceProxyStatusChangedEventArgs eventArgs = new 
                    EvlerioDeviceProxyStatusChangedEventArgs(_status == DeviceProxyStatus.ONLINE, 0);
				onStatusChangedEvent(this, eventArgs);
			}
		}

        /// <summary>
        /// Requests ONLINE, which raises DeviceStatusUpdate on a transition, then raises
        /// DeviceHeartBeatUpdate with the device's flag. The online flag in those args reads
        /// _status after the request. It is therefore false when the forced-offline gate has just
        /// swallowed the ONLINE request.
        /// </summary>
        private void UpdateHeartBeatEvent(ushort status)
        {
            StatusChangedEventHandler onHeartBeatEvent = DeviceHeartBeatUpdate;

            UpdateProxyStatus(DeviceProxyStatus.ONLINE);

            if (onHeartBeatEvent != null)
            {
                EvlerioDeviceProxyStatusChangedEventArgs eventArgs = new
                EvlerioDeviceProxyStatusChangedEventArgs(_status == DeviceProxyStatus.ONLINE, status);
                onHeartBeatEvent(this, eventArgs);
            }
        }

		/// <summary>
		/// Decides whether a full update differs from the stored ID, and returns false until
		/// Initialize has stored one. An upgrade error code other than 255, or a DSP status other
		/// than 1, counts as modified before any comparison; otherwise IsTheSame decides. The
		/// stored _deviceID is not replaced here, so repeated identical updates keep giving the
		/// same answer.
		/// </summary>
		private bool IsDeviceModified(Evlerio.ObjectID.EvlerioDeviceID deviceID)
		{
            if (_deviceID == null)
                return false;

            if (deviceID.GetDeviceUpgradeErrorCode() != 255)
                return true;

            if (deviceID.GetDeviceDSPStatus() != 1)
                return true;

			return !_deviceID.IsTheSame(deviceID);
		}

        /// <summary>
        /// Network-only comparison used by the short update. It returns false before Initialize has
        /// stored an ID.
        /// </summary>
        private bool IsDeviceNetworkModified(Evlerio.ObjectID.EvlerioDeviceID deviceID)
		{
            if (_deviceID == null)
                return false;
            
            return !_deviceID.IsTheSameNetwork(deviceID);
		}
			
        #endregion
		
		#region carry our async network communications

        /// <summary>
        /// Cleans up the static UDP client. Every proxy shares that client, so calling this on one
        /// proxy affects all of them.
        /// </summary>
        public void Cleanup()
        {
            if (_xnetBCClient != null)
                _xnetBCClient.Cleanup();
        }
        #region UDP syncbeat messages

		/// <summary>
		/// Full device update. For a registered device, it raises DeviceModified when
		/// IsDeviceModified says so and always refreshes the keep-alive timer. For an unregistered
		/// ID, it raises the static NewDeviceDetectedUpdate instead. It does not change the proxy
		/// status.
		/// </summary>
		private static void NetThread_NetworkDeviceUpdateHandler(object sender, Evlerio.Network.EvlerioNetworkDeviceInfoEventArgs e)
		{
            EvlerioDeviceProxyObject proxy;
            

            if (e == null)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->NetThread_NetworkDeviceUpdateHandler: Null event passed");
                return;
            }

            // Copied before the lookup, so the null check and the call below use the same
            // delegate.
            NewDeviceDetectedEventHandler newDeviceEvent = NewDeviceDetectedUpdate;

            lock (_hashLock)
            {
                proxy = (EvlerioDeviceProxyObject)_deviceProxyTable[e._deviceID];
            }
            
            if (proxy != null)
            {
                if (proxy.IsDeviceModified(e._deviceIDObject))
                {
                    DeviceModifiedEventHandler statusEvent = proxy.DeviceModified;
                    if (statusEvent != null)
                    {
                        // A fresh args object is built for each event, and _online is set true
                        // unconditionally.
                        EvlerioDeviceProxyNewDeviceEventArgs eventArgs = new EvlerioDeviceProxyNewDeviceEventArgs();
                        eventArgs._online = true;
                        eventArgs._deviceID = e._deviceID;
                        eventArgs._deviceIDObject = e._deviceIDObject;
                        statusEvent(sender, eventArgs);
                    }
                }
                // The timer is refreshed whether or not the device was modified and whether or not
                // DeviceModified has subscribers.
                proxy.UpdateKeepAliveTimer();
            }
            else if (newDeviceEvent != null)//wasn't proxied
            {
                EvlerioDeviceProxyNewDeviceEventArgs eventArgs = new EvlerioDeviceProxyNewDeviceEventArgs();
                eventArgs._online = true;
                eventArgs._deviceID = e._deviceID;
                eventArgs._deviceIDObject = e._deviceIDObject;

                newDeviceEvent(sender, eventArgs);
            }
        }

        /// <summary>
        /// Short update: raises DeviceNetworkModified on a network change. It neither refreshes the
        /// timer nor raises a new-device event for unknown IDs.
        /// </summary>
        private static void NetThread_NetworkDeviceShortUpdateHandler(object sender, Evlerio.Network.EvlerioNetworkDeviceInfoEventArgs e)
        {
            EvlerioDeviceProxyObject proxy;

            if (e == null)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->NetThread_NetworkDeviceShortUpdateHandler: Null event passed");
                return;
            }

            lock (_hashLock)
            {
                proxy = (EvlerioDeviceProxyObject)_deviceProxyTable[e._deviceID];
            }

            if (proxy != null)
            {
                if (proxy.IsDeviceNetworkModified(e._deviceIDObject))
                {
                    DeviceModifiedEventHandler networkEvent = proxy.DeviceNetworkModified;
                    if (networkEvent != null)
                    {
                        EvlerioDeviceProxyNewDeviceEventArgs eventArgs = new EvlerioDeviceProxyNewDeviceEventArgs();
                        eventArgs._online = true;
                        eventArgs._deviceID = e._deviceID;
                        eventArgs._deviceIDObject = e._deviceIDObject;
                        networkEvent(sender, eventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Heartbeat: refreshes the timer before UpdateHeartBeatEvent, so the countdown is reloaded
        /// by the time the proxy goes ONLINE. Messages for unknown IDs are dropped.
        /// </summary>
        private static void NetThread_NetworkDeviceHeartBeatInfoHandler(object sender, Evlerio.Network.EvlerioNetworkDeviceInfoEventArgs e)
        {
            EvlerioDeviceProxyObject proxy;

            if (e == null)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->NetThread_NetworkDeviceHeartBeatInfoHandler: Null event passed");
                return;
            }

            lock (_hashLock)
            {
                proxy = (EvlerioDeviceProxyObject)_deviceProxyTable[e._deviceID];
            }

            if (proxy != null)
            {
                proxy.UpdateKeepAliveTimer();
                proxy.UpdateHeartBeatEvent(e._deviceStatusFlag);
            }
        }

        /// <summary>
        /// Last preset recall: raises DeviceLastPresetRecallUpdate only when IsDeviceModified
        /// reports a change, then refreshes the timer either way.
        /// </summary>
        private static void NetThread_NetworkDeviceLastPresetRecallInfoHandler(object sender, Evlerio.Network.EvlerioNetworkDeviceInfoEventArgs e)
        {
            EvlerioDeviceProxyObject proxy;

            if (e == null)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->NetThread_NetworkDeviceLastPresetRecallInfoHandler: Null event passed");
                return;
            }

            lock (_hashLock)
            {
                proxy = (EvlerioDeviceProxyObject)_deviceProxyTable[e._deviceID];
            }

            if (proxy != null)
            {
                if (proxy.IsDeviceModified(e._deviceIDObject))
                {
                    DeviceModifiedEventHandler statusEvent = proxy.DeviceLastPresetRecallUpdate;
                    if (statusEvent != null)
                    {
                        EvlerioDeviceProxyNewDeviceEventArgs eventArgs = new EvlerioDeviceProxyNewDeviceEventArgs();
                        eventArgs._online = true;
                        eventArgs._deviceID = e._deviceID;
                        eventArgs._deviceIDObject = e._deviceIDObject;
                        statusEvent(sender, eventArgs);
                    }
                }
                proxy.UpdateKeepAliveTimer();
            }
        }
		
        /// <summary>
        /// Netlist renewed: same shape as the preset-recall handler, but raises
        /// DeviceNetlistRenewed.
        /// </summary>
        private static void NetThread_NetworkDeviceNetlistRenewedInfoHandler(object sender, Evlerio.Network.EvlerioNetworkDeviceInfoEventArgs e)
        {
            EvlerioDeviceProxyObject proxy;

            if (e == null)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->NetThread_NetworkDeviceNetlistRenewedInfoHandler: Null event passed");
                return;
            }

            lock (_hashLock)
            {
                proxy = (EvlerioDeviceProxyObject)_deviceProxyTable[e._deviceID];
            }

            if (proxy != null)
            {
                if (proxy.IsDeviceModified(e._deviceIDObject))
                {
                    DeviceModifiedEventHandler statusEvent = proxy.DeviceNetlistRenewed;
                    if (statusEvent != null)
                    {
                        EvlerioDeviceProxyNewDeviceEventArgs eventArgs = new EvlerioDeviceProxyNewDeviceEventArgs();
                        eventArgs._online = true;
                        eventArgs._deviceID = e._deviceID;
                        eventArgs._deviceIDObject = e._deviceIDObject;
                        statusEvent(sender, eventArgs);
                    }
                }

                proxy.UpdateKeepAliveTimer();
            }
        }
		#endregion

        #region TCP Upload messages
		/// <summary>
		/// Shared by all TCP transfer progress events and by USB upgrade progress. It refreshes the
		/// timer, so a long transfer keeps the countdown from running out. It then copies the
		/// network args field by field into proxy args for UploadProgress.
		/// </summary>
		private static void NetThread_DeviceUploadProgressHandler(object sender, Evlerio.Network.EvlerioNetworkUploadProgressEventArgs e)
		{
            EvlerioDeviceProxyObject proxy;
            
            if (e == null)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->NetThread_DeviceUploadProgressHandler: Null event passed");
                return;
            }

            lock (_hashLock)
            {
                proxy = (EvlerioDeviceProxyObject)_deviceProxyTable[e._deviceID];
            }
            
            if (proxy != null)
            {
                proxy.UpdateKeepAliveTimer();
                
                DeviceProxyUploadProgressEventHandler uploadEvent = proxy.UploadProgress;
                if (uploadEvent != null)
                {
                    EvlerioDeviceProxyUploadProgressEventArgs eventArgs = new EvlerioDeviceProxyUploadProgressEventArgs(e._deviceID, e._commandName, e._done, e._bufferSize, e._percentage, e._success);
                    uploadEvent(sender, eventArgs);
                }
            }
        }

        /// <summary>
        /// Public instance method used as the USB client's info handler. It shows e._commandName in
        /// an info box, ignores null args and does no proxy lookup.
        /// </summary>
        public void NetThread_DeviceUSBUploadInfoHandler(object sender, Evlerio.Network.EvlerioNetworkUploadProgressEventArgs e)
        {

            if (e == null)
            {
                return;
            }

            Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowInfoMessageBox(e._commandName);
        }

        /// <summary>
        /// Forwards a config file upload to the static ConfigFileUploaded event, copying the ID, ID
        /// object, file name, data and size. With no subscriber, no args object is built.
        /// </summary>
        private static void NetThread_DeviceConfigFileUplaodedHandler(object sender, Evlerio.Network.EvlerioNetworkConfigInfoEventArgs e)
        {
            DeviceConfigFileUploadedEventHandler fileUploadedEvent = ConfigFileUploaded;
            EvlerioDeviceProxyConfigFileUploadEventArgs eventArgs = null;

            if (fileUploadedEvent != null)
            {
                eventArgs = new EvlerioDeviceProxyConfigFileUploadEventArgs();
                eventArgs._deviceID = e._deviceID;
                eventArgs._deviceIDObject = e._deviceObject;
                eventArgs._filename = e._filename;
                eventArgs._data = e._data;
                eventArgs._filesize = e._filesize;
                fileUploadedEvent(sender, eventArgs);
            }
        }

        /// <summary>
        /// Same as the config handler, but raises ImageFileUploaded.
        /// </summary>
        private static void NetThread_DeviceImageFileUplaodedHandler(object sender, Evlerio.Network.EvlerioNetworkConfigInfoEventArgs e)
        {
            DeviceConfigFileUploadedEventHandler fileUploadedEvent = ImageFileUploaded;
            EvlerioDeviceProxyConfigFileUploadEventArgs eventArgs = null;

            if (fileUploadedEvent != null)
            {
                eventArgs = new EvlerioDeviceProxyConfigFileUploadEventArgs();
                eventArgs._deviceID = e._deviceID;
                eventArgs._deviceIDObject = e._deviceObject;
                eventArgs._filename = e._filename;
                eventArgs._data = e._data;
                eventArgs._filesize = e._filesize;
                fileUploadedEvent(sender, eventArgs);
            }
        }

        #endregion

        //====Synchronized methods===
        #region TCP Synhcronized messages
        
        public bool SynchronizedDeviceNetlistSchematicLoad(
            string deviceName,
            bool forceReload, 
            string netlistHash, 
            uint netlistSize, 
            byte[] netlistData, 
            byte[] permID, 
            byte[] dynamicID, 
            byte[] modNumber, 
            byte[] channelNumber, 
            byte[] auxNumber, 
            byte[] paramNumber, 
            byte[] modType, 
            byte[] defaultValue, 
            byte[] modName, 
            byte[] networkConf, 
            string schematicHash, 
            byte[] schematicData, 
            uint schematicSize, 
            byte[] rdPartyData, 
            uint rdPartySize, 
            ref bool reloaded, 
            ref string message)
		{
            // Uploads the project to the device with verification. The schematic info read decides
            // whether netlist and schematic are re-sent, rdPartyData is sent when its first byte
            // is nonzero, and the device name is written last. Each step ends the method at its
            // first failure with a log, a message and an error box. These fixed-size buffers are
            // only the starting arrays passed by ref to the netlist read; the comparison uses
            // whatever arrays the read leaves in them.
            byte[] rdNetlistData = new byte[4096];
            byte[] rdPermID = new byte[1024];
            byte[] rdDynamicID = new byte[1024];


            byte[] rdModNumber = new byte[8192];
            byte[] rdChannelNumber = new byte[8192];
            byte[] rdAuxNumber = new byte[8192];
            byte[] rdParamNumber = new byte[8192];
            byte[] rdModType = new byte[4096];
            byte[] rdDefaultValue = new byte[16384];
            byte[] rdModName = new byte[4096];
            byte[] rdNetworkConf = new byte[1024];

			// Filled by the schematic info read and compared with the caller's size and hash.
			uint rdSchematicSize = 0;
			byte[] rdSchematicData = null;
			string rdSchematicHash = null;

            // Set from rdPartyData.Length before that upload and compared with the rdPartySize
            // argument during verification.
            uint rdRdPartySize = 0;

			// This read is the only check for whether an upload is needed; the netlist hash and
			// size are not read here. Example: the device reports 1000 bytes with hash A, the
			// caller passes 1000 and A without force, so netlist and schematic are both skipped
			// and reloaded is left untouched.
			if (!(_netConfigClient.SynchronizedSchematicInfoReadClient(_deviceID, ref rdSchematicSize, ref rdSchematicHash)))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->StartDeviceNetlistSchematicLoad: Error in obtaining schematic infor from device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_SYNCHRONIZED_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}

			// A forced reload, a size mismatch or a hash mismatch each re-sends both the netlist
			// and the schematic.
			if (forceReload ||
				rdSchematicSize != schematicSize ||
				rdSchematicHash != schematicHash)
			{
				//Update devices
                if (!_netConfigClient.SynchronizedUploadNetListWriteClient(_deviceID, netlistData, permID, dynamicID, modNumber, channelNumber, auxNumber, paramNumber, modType, defaultValue, modName, networkConf) ||
                    !_netConfigClient.SynchronizedNetlistInfoWriteClient(_deviceID, netlistSize, netlistHash) ||
                    !_netConfigClient.SynchronizedUploadNetListReadClient(_deviceID, ref rdNetlistData, ref rdPermID, ref rdDynamicID, ref rdModNumber, ref rdChannelNumber, ref rdAuxNumber, ref rdParamNumber, ref rdModType, ref rdDefaultValue, ref rdModName, ref rdNetworkConf))
				{
					// Reached when the netlist write, the netlist info write or the read-back
					// returns false. Short-circuiting skips the later calls after the first false.
					Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->StartDeviceNetlistSchematicLoad: Error in writing Netlist data");
                    message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_SYNCHRONIZED_MESSAGE);
                    Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                    return false;
				}

                // Verifies eleven arrays in order. Each stage compares only while match is still
                // true, and it needs both arrays non-null and of equal length, otherwise it sets
                // false. One null or one size mismatch therefore fails the whole check. Example: a
                // 512-byte netlistData against a 4096-byte read-back fails on length without
                // comparing any bytes.
                bool match = true;

                //comparing dev and project
                if (match &&
                    rdNetlistData != null && netlistData != null &&
                    rdNetlistData.Length == netlistData.Length)
                {
                    // Stops at the first differing byte.
                    for (int i = 0; i < rdNetlistData.Length; i++)
                    {
                        if (rdNetlistData[i] != netlistData[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;


                // Once match is false the condition fails and the else sets false again, so every
                // later stage passes straight through without comparing.
                if (match &&
                    rdPermID != null && permID != null &&
                    rdPermID.Length == permID.Length)
                {
                    for (int i = 0; i < rdPermID.Length; i++)
                    {
                        if (rdPermID[i] != permID[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;

                if (match &&
                    rdDynamicID != null && dynamicID != null &&
                    rdDynamicID.Length == dynamicID.Length)
                {
                    for (int i = 0; i < rdDynamicID.Length; i++)
                    {
                        if (rdDynamicID[i] != dynamicID[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;

                if (match &&
                    rdModNumber != null && modNumber != null &&
                    rdModNumber.Length == modNumber.Length)
                {
                    for (int i = 0; i < rdModNumber.Length; i++)
                    {
                        if (rdModNumber[i] != modNumber[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;


                if (match &&
                    rdChannelNumber != null && channelNumber != null &&
                    rdChannelNumber.Length == channelNumber.Length)
                {
                    for (int i = 0; i < rdChannelNumber.Length; i++)
                    {
                        if (rdChannelNumber[i] != channelNumber[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;


                if (match &&
                    rdAuxNumber != null && auxNumber != null &&
                    rdAuxNumber.Length == auxNumber.Length)
                {
                    for (int i = 0; i < rdAuxNumber.Length; i++)
                    {
                        if (rdAuxNumber[i] != auxNumber[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;


                if (match &&
                    rdParamNumber != null && paramNumber != null &&
                    rdParamNumber.Length == paramNumber.Length)
                {
                    for (int i = 0; i < rdParamNumber.Length; i++)
                    {
                        if (rdParamNumber[i] != paramNumber[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;

                if (match &&
                    rdModType != null && modType != null &&
                    rdModType.Length == modType.Length)
                {
                    for (int i = 0; i < rdModType.Length; i++)
                    {
                        if (rdModType[i] != modType[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;

                if (match &&
                    rdDefaultValue != null && defaultValue != null &&
                    rdDefaultValue.Length == defaultValue.Length)
                {
                    for (int i = 0; i < rdDefaultValue.Length; i++)
                    {
                        if (rdDefaultValue[i] != defaultValue[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;


                if (match &&
                    rdModName != null && modName != null &&
                    rdModName.Length == modName.Length)
                {
                    for (int i = 0; i < rdModName.Length; i++)
                    {
                        if (rdModName[i] != modName[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;


                if (match &&
                    rdNetworkConf != null && networkConf != null &&
                    rdNetworkConf.Length == networkConf.Length)
                {
                    for (int i = 0; i < rdNetworkConf.Length; i++)
                    {
                        if (rdNetworkConf[i] != networkConf[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;

				// All eleven stages must pass; one mismatch aborts before any schematic is sent.
				if (!match)
				{
					Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->StartDeviceNetlistSchematicLoad: Netlist Verification failed");
                    message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_SYNCHRONIZED_MESSAGE);
                    Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                    return false;
				}

                //uploading schematic to device
                if (schematicData != null)
                {
                    // The read-back buffer is sized from the data length, and rdSchematicSize is
                    // overwritten with that length before it goes by ref into the read. A null
                    // schematicData can never pass the verification below, because the compare
                    // requires it to be non-null.
                    rdSchematicData = new byte[schematicData.Length];
                    rdSchematicSize = (uint)schematicData.Length;
                }

                if (!_netConfigClient.SynchronizedUploadSchematicWriteClient(_deviceID, schematicSize, schematicData) ||
                    !_netConfigClient.SynchronizedSchematicInfoWriteClient(_deviceID, schematicSize, schematicHash) ||
                    !_netConfigClient.SynchronizedUploadSchematicReadClient(_deviceID, ref rdSchematicSize, ref rdSchematicData))
                {
                    // Reached when the schematic write, the schematic info write or the read-back
                    // fails; the first false skips the remaining calls.
                    Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->StartDeviceNetlistSchematicLoad: Error in writing Schematic data");
                    message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_SYNCHRONIZED_MESSAGE);
                    Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                    return false;
                }

                // Passes only when the read-back array matches schematicData in length and content
                // and the size left by the read equals the schematicSize argument. Example: 2048
                // bytes with schematicSize 2048 and an identical read-back pass, while the same
                // data with schematicSize 2000 fails.
                match = true;
                if (match && rdSchematicData != null &&
                    schematicData != null &&
                    rdSchematicData.Length == schematicData.Length &&
                    rdSchematicSize == schematicSize)
                {
                    for (int i = 0; i < rdSchematicData.Length; i++)
                    {
                        if (rdSchematicData[i] != schematicData[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;

                if (!match)
                {
                    Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->StartDeviceNetlistSchematicLoad: Schematic Verification failed");
                    message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_SYNCHRONIZED_MESSAGE);
                    Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                    return false;
                }

                // Set only after both uploads verify. On the skip path the caller's value is left
                // as it was.
                reloaded = true;

            }
            
            // Example: {0, 5, 7} is skipped because its first byte is zero, while {1} is uploaded.
            // A null or empty array is skipped too.
            if (rdPartyData != null && rdPartyData.Length > 0 && rdPartyData[0] != 0)
            {
                //uploading 3rdPartyData to device
                rdNetlistData = new byte[rdPartyData.Length];
                // rdNetlistData is reused as the read-back buffer for rdPartyData, sized to its
                // length, and rdRdPartySize records that length.
                rdRdPartySize = (uint)rdPartyData.Length;

                if (!_netConfigClient.SynchronizedUpload3rdPartyConfigWriteClient(_deviceID, rdPartyData) ||
                    !_netConfigClient.SynchronizedUpload3rdPartyConfigReadClient(_deviceID, ref rdNetlistData))
                {
                    Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->StartDeviceNetlistSchematicLoad: Error in writing 3rd Party Config data");
                    message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_SYNCHRONIZED_MESSAGE);
                    Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                    return false;
                }

                // Needs equal lengths, equal bytes, and rdRdPartySize equal to the rdPartySize
                // argument. Example: 300 bytes with rdPartySize 300 and an identical read-back
                // pass, but rdPartySize 0 fails even when every byte matches.
                bool match = true;
                if (match && rdNetlistData != null &&
                    rdPartyData != null &&
                    rdNetlistData.Length == rdPartyData.Length &&
                    rdRdPartySize == rdPartySize)
                {
                    for (int i = 0; i < rdNetlistData.Length; i++)
                    {
                        if (rdNetlistData[i] != rdPartyData[i])
                        {
                            match = false;
                            break;
                        }
                    }
                }
                else match = false;

                if (!match)
                {
                    Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->StartDeviceNetlistSchematicLoad: 3rd Party Config Verification failed");
                    message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_SYNCHRONIZED_MESSAGE);
                    Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                    return false;
                }
            }

            // Runs on every path that got this far, including when nothing else was uploaded. Its
            // failure uses the rename message.
            if (!_netConfigClient.SynchronizedDeviceNameWriteClient(_deviceID, deviceName))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->StartDeviceNetlistSchematicLoad: Device Name Set Failed");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_RENAME_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }
            return true;
		}

        /// <summary>
        /// Writes the name alone; a failure sets the rename message and shows an error box.
        /// </summary>
        public bool SynchronizedDeviceNameLoad(string deviceName, ref string message)
        {
            if (!_netConfigClient.SynchronizedDeviceNameWriteClient(_deviceID, deviceName))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceNameLoad: Device Name Set Failed");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_RENAME_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }
            return true;
        }

		/// <summary>
		/// Sends the netlist run command; a failure uses the netlist run message.
		/// </summary>
		public bool SynchronizedDeviceNetlistRun(ref string message)
		{
			
			if (!_netConfigClient.SynchronizedNetlistRunClient(_deviceID))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->StartDeviceNetlistSchematicLoad: Error Resetting device for new Netlist");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_NETLIST_RUN_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}

			return true;
		}

        /// <summary>
        /// Sends the console application byte. On failure only a log entry is written: message is
        /// left unchanged and no box is shown.
        /// </summary>
        public bool SynchronizedDeviceSetConsoleApp(ref string message, byte app)
        {
            if (!_netConfigClient.SynchronizedSetConsoleAppClient(_deviceID, app))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceSetConsoleApp: Error Setting console application");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the initialize command. On failure, message is formatted with the device's name,
        /// MAC and IP, but no error box is shown.
        /// </summary>
        public bool SynchronizedInitializedDevice(ref string message)
		{
			if (!_netConfigClient.SynchronizedInitializedDeviceClient(_deviceID))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedInitializedDevice: Device Initialization Failed");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(
                    Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_FIRMWARE_MESSAGE),
                    _deviceID.GetDeviceName(),
                    Evlerio.Utilities.EvlerioUtility.MacAddressToString(_deviceID.GetDeviceMac()),
                    Evlerio.Utilities.EvlerioUtility.IpAddressToString(_deviceID.GetDeviceIp()));
				return false;
			}
            return true;
		}

		/// <summary>
		/// Uploads the presets that differ from the device and updates the enable mask.
		/// presetEnables, presetNames, presetHashs and presetData must each have at least
		/// X_MAX_DEVICE_PRESET entries, because every index is visited.
		/// </summary>
		public bool SynchronizedDevicePresetLoad(
			byte[] presetEnables, 
			string[] presetNames,
			string[] presetHashs,
			byte[][] presetData,
			ref string message)
		{
			// Set by any upload or by any enable byte that differs from the device; it gates the
			// final mask write.
			bool modified = false;
			bool match = true;

			byte[] rdPresetEnables = new byte[Evlerio.Utilities.EvlerioConstant.X_MAX_DEVICE_PRESET];
			string[] rdPresetNames = new string[Evlerio.Utilities.EvlerioConstant.X_MAX_DEVICE_PRESET];
			string[] rdPresetHashs = new string[Evlerio.Utilities.EvlerioConstant.X_MAX_DEVICE_PRESET];
            // One read-back buffer of X_MAX_PRESET_SIZE bytes, reused for every preset.
            byte[] rdPresetData = new byte[Evlerio.Utilities.EvlerioConstant.X_MAX_PRESET_SIZE];

            // Reads the device's enable bytes, names and hashes for comparison with the caller's.
            if (!_netConfigClient.SynchronizedPresetInfoReadClient(_deviceID, ref rdPresetEnables, ref rdPresetNames, ref rdPresetHashs))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDevicePresetLoad: Error reading preset info from device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_PRESET_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}
			
			for(int preset = 0; preset < Evlerio.Utilities.EvlerioConstant.X_MAX_DEVICE_PRESET; preset++)
			{
				// A preset is re-sent only when its byte in presetEnables is 0 and its name or
				// hash differs from the device's. Example: preset 3 with byte 0 and a new hash is
				// uploaded, while preset 5 whose only difference is its enable byte is not
				// uploaded but still sets modified.
				if(presetEnables[preset] == 0 &&
					(presetNames[preset] != rdPresetNames[preset] ||
					presetHashs[preset] != rdPresetHashs[preset]))
				{
					modified = true;

					// A null presetData entry for a preset that needs upload aborts the whole
					// load. The write sends the entry's full length, and the read asks for the
					// buffer's full length.
					if (presetData[preset] == null ||
                        !_netConfigClient.SynchronizedUploadPresetWriteClient(_deviceID, (UInt16)preset, (UInt32)presetData[preset].Length, presetData[preset]) ||
                        !_netConfigClient.SynchronizedUploadPresetReadClient(_deviceID, (UInt16)preset, (UInt32)rdPresetData.Length, ref rdPresetData))
                    {
                        Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDevicePresetLoad: Error loading preset data to device. Operation aborted");
                        message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_PRESET_MESSAGE);
                        Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                        return false;
                    }

                    match = true;
                    // Compares the first X_MAX_PRESET_SIZE bytes, so every uploaded presetData
                    // entry must hold at least that many bytes or the indexing throws.
                    for (int i = 0; match && i < Evlerio.Utilities.EvlerioConstant.X_MAX_PRESET_SIZE; i++)
                    {
                        if (rdPresetData[i] != presetData[preset][i])
                            match = false;
                    }

                    if (!match)
                    {
                        Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDevicePresetLoad: Error loading preset data to device. Verification Error. Operation aborted");
                        message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_PRESET_MESSAGE);
                        Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                        return false;
                    }
				}

				if(presetEnables[preset] != rdPresetEnables[preset])
					modified = true;
			}

			// The mask is sent once after the loop, and only if something changed. A failure here
			// comes after any changed preset data has already been written.
			if(modified && !_netConfigClient.SynchronizedPresetEnableMaskWriteClient(_deviceID, presetEnables))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDevicePresetLoad: Error Updating Preset Mask to device. Operation aborted");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_PRESET_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}
			return true;
		}

		/// <summary>
		/// Uploads panel data and its XML, verifies both, writes the name and then starts a reset.
		/// The panel size and hash go through the netlist info write, and the XML uses the
		/// schematic calls.
		/// </summary>
		public bool SynchronizedDeviceMiniPanelLoad(
			string deviceName,
			string miniPanelHash,
			uint miniPanelSize,
			byte[] miniPanelData,
			string miniPanelXMLHash,
			byte[] miniPanelXMLData,
			uint miniPanelXMLSize,
			ref string message)
		{
			// The read-back buffer and the expected size start from miniPanelSize; the read may
			// change rdMiniPanelSize through ref.
			byte[] rdMiniPanelData = new byte[miniPanelSize];
			UInt32 rdMiniPanelSize = miniPanelSize;

			byte[] rdMiniPanelXMLData = null;
			UInt32 rdMiniPanelXMLSize = 0;

			bool match = true;

			if(!_netConfigClient.SynchronizedUploadPanelMiniWriteClient(_deviceID, miniPanelSize, miniPanelData) ||
                !_netConfigClient.SynchronizedNetlistInfoWriteClient(_deviceID, miniPanelSize, miniPanelHash) ||
				!_netConfigClient.SynchronizedUploadPanelMiniReadClient(_deviceID, ref rdMiniPanelSize, ref rdMiniPanelData))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceMiniPanelLoad: Error in writing mini panel data");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(
                    Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_MINIPANEL_MESSAGE),
                    _deviceID.GetDeviceName(),
                    Evlerio.Utilities.EvlerioUtility.MacAddressToString(_deviceID.GetDeviceMac()),
                    Evlerio.Utilities.EvlerioUtility.IpAddressToString(_deviceID.GetDeviceIp()));
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}
                
            match = true;
            // Compares as many bytes as the read left in rdMiniPanelSize, indexing miniPanelData
            // directly, so the data must be at least that long. A size of 0 skips the loop and
            // counts as a match.
            for (int i = 0; match && i < rdMiniPanelSize; i++)
            {
                if (rdMiniPanelData[i] != miniPanelData[i])
                    match = false;
            }
            if (!match)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceMiniPanelLoad: Error loading panel mini data to device. Verification Error. Operation aborted");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(
                    Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_MINIPANEL_MESSAGE),
                    _deviceID.GetDeviceName(),
                    Evlerio.Utilities.EvlerioUtility.MacAddressToString(_deviceID.GetDeviceMac()),
                    Evlerio.Utilities.EvlerioUtility.IpAddressToString(_deviceID.GetDeviceIp()));
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

			// With null XML data no read-back buffer is allocated and rdMiniPanelXMLSize stays 0
			// going into the read. Such data can never pass verification, because the compare
			// requires miniPanelXMLData to be non-null.
			if (miniPanelXMLData != null)
			{
				rdMiniPanelXMLData = new byte[miniPanelXMLData.Length];
				rdMiniPanelXMLSize = (uint)miniPanelXMLData.Length;
			}
            //Note it is a schematic write
			if(!_netConfigClient.SynchronizedUploadSchematicWriteClient(_deviceID, miniPanelXMLSize, miniPanelXMLData) ||
                !_netConfigClient.SynchronizedSchematicInfoWriteClient(_deviceID, miniPanelXMLSize, miniPanelXMLHash) ||
				!_netConfigClient.SynchronizedUploadSchematicReadClient(_deviceID, ref rdMiniPanelXMLSize, ref rdMiniPanelXMLData))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceMiniPanelLoad: Error in writing mini panel XML data");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(
                    Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_MINIPANEL_MESSAGE),
                    _deviceID.GetDeviceName(),
                    Evlerio.Utilities.EvlerioUtility.MacAddressToString(_deviceID.GetDeviceMac()),
                    Evlerio.Utilities.EvlerioUtility.IpAddressToString(_deviceID.GetDeviceIp()));
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}
		    
            match = true;
            // Same rule as the project schematic check: equal lengths, equal bytes, and the size
            // left by the read equal to miniPanelXMLSize.
            if (match && rdMiniPanelXMLData != null &&
                miniPanelXMLData != null &&
                rdMiniPanelXMLData.Length == miniPanelXMLData.Length &&
                rdMiniPanelXMLSize == miniPanelXMLSize)
            {
                for (int i = 0; i < rdMiniPanelXMLData.Length; i++)
                {
                    if (rdMiniPanelXMLData[i] != miniPanelXMLData[i])
                    {
                        match = false;
                        break;
                    }
                }
            }
            else match = false;

            if (!match)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceMiniPanelLoad: Mini Panel XML Verification failed");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(
                    Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_MINIPANEL_MESSAGE),
                    _deviceID.GetDeviceName(),
                    Evlerio.Utilities.EvlerioUtility.MacAddressToString(_deviceID.GetDeviceMac()),
                    Evlerio.Utilities.EvlerioUtility.IpAddressToString(_deviceID.GetDeviceIp()));
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

			if(!_netConfigClient.SynchronizedDeviceNameWriteClient(_deviceID, deviceName))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceMiniPanelLoad: Device Name Set Failed");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_RENAME_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}

			// The reset starts only after every step has passed, and the method then returns true
			// without any further check.
			_netConfigClient.StartCPUResetDeviceClient(_deviceID);

			return true;
		}

        /// <summary>
        /// Sends the panel XML under filename, then each image file from the user data directory,
        /// then the name, and finally starts a reset. Any failure returns false after a log, a
        /// message and an error box.
        /// </summary>
        public bool SynchronizedDeviceNeuPanelLoad(
            string name, string filename, 
            System.Collections.ArrayList imageFiles, 
            string neuPanelXMLHash, 
            byte[] neuPanelXMLData,
            uint neuPanelXMLSize, 
            ref string message)
        {
            if(!_netConfigClient.SynchronizedNeuPanelWriteClient(_deviceID, filename, neuPanelXMLSize, neuPanelXMLData))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceNeuPanelLoad: Error in writing Neupanel XML data");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.NEU_PANEL_UPLOAD_FAILED_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            if (imageFiles != null)
            {
                System.IO.FileStream fs = null;
                uint imgSize = 0;
                byte[] img = null;
                string path;
                for (int i = 0; i < imageFiles.Count; i++)
                {
                    // Entries in imageFiles are paths relative to
                    // EvlerioSystemSettings._user_data_directory, and the bare entry is what the
                    // device receives as the file name.
                    path = Path.Combine(Evlerio.Utilities.EvlerioSystemSettings._user_data_directory, (string)imageFiles[i]);
                    // The try also covers the image write call, so an exception thrown by it is
                    // logged as a read error.
                    try
                    {
                        fs = System.IO.File.Open(path, System.IO.FileMode.Open);

                        // Convert.ToUInt32 throws for a length above UInt32.MaxValue, which lands
                        // in the catch.
                        imgSize = Convert.ToUInt32(fs.Length);

                        img = new byte[imgSize];

                        fs.Read(img, 0, (int)imgSize);

                        fs.Close();

                        // A false from the write stops the loop, and later images are not sent.
                        if(!_netConfigClient.SynchronizedPanelImageWriteClient(_deviceID, (string)imageFiles[i], imgSize, img))
                        {
                            Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, String.Format("EvlerioDeviceProxyObject->SynchronizedDeviceNeuPanelLoad: Error on Loading Image File \"{0}\" to device.", (string)imageFiles[i]));
                            message = String.Format(Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.NEU_PANEL_IMAGE_UPLOAD_FAILED_MESSAGE), (string)imageFiles[i]);
                            Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                            return false;
                        }
                    }
                    catch(Exception)
                    {
                        Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, String.Format("EvlerioDeviceProxyObject->SynchronizedDeviceNeuPanelLoad: Error on Reading Image File \"{0}\".", (string)imageFiles[i]));
                        message = String.Format(Evlerio.Utilities.EvlerioLiteral.GetString(
                            Evlerio.Utilities.EvlerioLiteralID.NEU_PANEL_IMAGE_UPLOAD_FAILED_MESSAGE), (string)imageFiles[i]);
                        Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                        return false;
                    }
                }
            }

            // The device name is written only after the XML and all images have succeeded.
            if (!_netConfigClient.SynchronizedDeviceNameWriteClient(_deviceID, name))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceNeuPanelLoad: Device Name Set Failed");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_RENAME_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            _netConfigClient.StartCPUResetDeviceClient(_deviceID);

            return true;
        }
        
        /// <summary>
        /// Writes the touch firmware once under filename, with no read-back or compare.
        /// </summary>
        public bool SynchronizedDeviceNeuPanelTouchFirmwareLoad(string filename, byte[] neuPanelTouchFirmwareData, uint neuPanelTouchFirmwareSize, ref string message)
        {
            if (!_netConfigClient.SynchronizedPanelTouchFirmwareWriteClient(_deviceID, filename, neuPanelTouchFirmwareSize, neuPanelTouchFirmwareData))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceNeuPanelTouchFirmwareLoad: Error in writing Neupanel Touch Firmware data");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.PROJECT_TOUCH_FAILED_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends newDevice's Ethernet settings to the device currently addressed by _deviceID. The
        /// stored _deviceID is not changed here.
        /// </summary>
        public bool SynchronizedDeviceEthernetInfoLoad(
			Evlerio.ObjectID.EvlerioDeviceID newDevice,
			ref string message)
		{
            if (!_netConfigClient.SynchronizedEthernetInfoWriteClient(_deviceID, newDevice))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceEthernetInfoLoad: Error in writing ethernet info to device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.NETWORK_CHANGE_FAILED_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}
			return true;
		}

        /// <summary>
        /// Writes the password once; a failure uses the password literal and shows an error box.
        /// </summary>
        public bool SynchronizedDevicePasswordLoad(
			string password,
			ref string message)
		{
            if (!_netConfigClient.SynchronizedPasswordWriteClient(_deviceID, password))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDevicePasswordLoad: Error in writing password to device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.PASSWORD_CHANGE_FAILED_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}
			return true;
		}

        /// <summary>
        /// Sends the TCP test; true means only that the write call succeeded. The proxy's
        /// DeviceTCPTestOkay event is raised separately, from the TCP client's test-okay event.
        /// </summary>
        public bool SynchronizedDeviceTCPTest(
            ref string message)
        {
            if (!_netConfigClient.SynchronizedTCPTestWriteClient(_deviceID))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceTCPTest: Error in writing TCP test to device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.TCP_TEST_FAILED_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Sends the UDP test request and always returns true without setting message. Any success
        /// is seen only through DeviceUDPTestOkay, which the UDP server's test event raises.
        /// </summary>
        public bool SynchronizedDeviceUDPTest(
            ref string message)
        {
            _xnetBCClient.StartCPUDeviceUDPTestWrite(_deviceID);
            return true;
        }

        /// <summary>
        /// Reads the device clock first and aborts if that fails, then writes the clock; the string
        /// read is discarded. Neither failure shows an error box.
        /// </summary>
        public bool SynchronizedSyncRTC(ref string message)
        {
            string rdStr = null;

            if (!_netConfigClient.SynchronizedDeviceRTCReadClient(_deviceID, ref rdStr))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedSyncRTC: Error on reading device clock");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.SYNC_DATE_TIME_FAIL_MESSAGE);
                return false;
            }

            if (!_netConfigClient.SynchronizedDeviceRTCWriteClient(_deviceID))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedSyncRTC: Error on writing device clock");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.SYNC_DATE_TIME_FAIL_MESSAGE);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the clock and returns ValidateDateTime of the string. A false from validation
        /// leaves message untouched, unlike a read failure.
        /// </summary>
        public bool SynchronizedCheckRTC(ref string message)
        {
            string rdStr = null;

            if (!_netConfigClient.SynchronizedDeviceRTCReadClient(_deviceID, ref rdStr))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedCheckRTC: Error on reading device clock");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.SYNC_DATE_TIME_FAIL_MESSAGE);
                return false;
            }
            
            return Evlerio.Utilities.EvlerioUtility.ValidateDateTime(rdStr);
        }

        /// <summary>
        /// Writes the DNS IP once; a failure uses the DNS literal and shows an error box.
        /// </summary>
        public bool SynchronizedDeviceDNSLoad(
            byte[] ip,
            ref string message)
        {
            if (!_netConfigClient.SynchronizedDNSSetupClient(_deviceID, ip))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceDNSLoad: Error in writing DNS IP to device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.DNS_UPDATE_FAIL_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the time zone and the NTP flag together in one call.
        /// </summary>
        public bool SynchronizedDeviceTimeZoneLoad(string timezone, bool ntpEnable, ref string message)
        {
            if (!_netConfigClient.SynchronizedTimeZoneSetupClient(_deviceID, timezone, ntpEnable))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceTimeZoneLoad: Error in writing Time Zone to device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.TIME_ZONE_UPDATE_FAIL_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends all email settings in one call, and any failure uses the email literal.
        /// </summary>
        public bool SynchronizedDeviceEmailLoad(
            string receiver, string sender, string server, string port, string loginName, string password, 
            ref string message)
        {
            if (!_netConfigClient.SynchronizedEmailSetupClient(_deviceID, receiver, sender, server, port, loginName, password))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceEmailLoad: Error in writing Email Setting to device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.CENTRO_EMAIL_UPDATE_FAIL_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads DNS, time zone, NTP and email settings straight into the caller's ref arguments.
        /// On failure only a log entry is written and message is left unchanged.
        /// </summary>
        public bool SynchronizedDeviceCentroInfoRead(
            ref byte[] dnsIP,
            ref string timezone, ref bool ntpEnabled, 
            ref string receiver, ref string sender, ref string server, ref string port, ref string loginName, ref string password, 
            ref string message)
        {
            if (!_netConfigClient.SynchronizedCentroInfoReadClient(_deviceID, ref dnsIP, ref timezone, ref ntpEnabled, ref receiver, ref sender, ref server, ref port, ref loginName, ref password))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceCentroInfoRead: Error in reading Centro Info from device");
                return false;
            }
            return true;
        }

		/// <summary>
		/// Reports whether the device's netlist or schematic differs from the caller's and, if so,
		/// replaces the caller's arrays with the device's. Failures set message but show no box.
		/// </summary>
		public bool SynchronizedCheckAndGetDeviceNetlistSchematic(
			ref bool modified,
			ref string netlistHash, ref uint netlistSize, ref byte[] netlistData,
			ref byte[] permID, ref byte[] dynamicID,
			ref byte[] modNumber, ref byte[] channelNumber, ref byte[] auxNumber, ref byte[] paramNumber, 
			ref byte[] modType, ref byte[] defaultValue, ref byte[] modName, 
			ref byte[] networkConf,
			ref string schematicHash, ref byte[] schematicData, ref uint schematicSize,
			ref string message)
		{
			UInt32 rdNetlistSize = 0;
			string rdNetlistHash = null;

			UInt32 rdSchematicSize = 0;
			string rdSchematicHash = null;

			byte[] rdNetlistData = new byte[4096];
            byte[] rdPermID = new byte[1024];
            byte[] rdDynamicID = new byte[1024];
            byte[] rdModNumber = new byte[8192];
			byte[] rdChannelNumber = new byte[8192];
			byte[] rdAuxNumber = new byte[8192];
			byte[] rdParamNumber = new byte[8192];
			byte[] rdModType = new byte[4096];
			byte[] rdDefaultValue = new byte[16384];
			byte[] rdModName = new byte[4096];
			byte[] rdNetworkConf = new byte[1024];
            
			byte[] rdSchematicData = null;

			// Reset first, so every return path below leaves it set.
			modified = false;

			// Both info reads must succeed; the && skips the schematic info read when the netlist
			// info read fails.
			if (!(_netConfigClient.SynchronizedNetlistInfoReadClient(_deviceID, ref rdNetlistSize, ref rdNetlistHash) &&
				_netConfigClient.SynchronizedSchematicInfoReadClient(_deviceID, ref rdSchematicSize, ref rdSchematicHash)))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedCheckAndGetDeviceNetlistSchematic: Error on setting Netlist or Schematic Info");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.RETRIEVE_SCHEMATIC_FAIL_MESSAGE);
                return false;
			}

            // A netlist size outside 1..65536 or a schematic size outside 1..262144 is treated as
            // no usable project. Every out value is cleared, modified is set true, and the call
            // still returns true. Example: a netlist size of 0 clears everything without reading
            // any data.
            if (rdNetlistSize > 65536u || rdNetlistSize == 0 ||
				rdSchematicSize > 262144u || rdSchematicSize == 0)
			{
				netlistHash = null;
				netlistSize = 0;
				netlistData = null;

				permID = null;
				dynamicID = null;

				modNumber = null;
				channelNumber = null;
				auxNumber = null;
				paramNumber = null;

				modType = null;
				defaultValue = null;
				modName = null;
				networkConf = null;

				schematicHash = null;
				schematicData = null;
				schematicSize = 0;
				modified = true;
				return true;
			}

			// A single difference in either hash or either size triggers a full read of both. If
			// all four match, the caller's values are kept and modified is false.
			if (rdNetlistHash != netlistHash ||
				rdNetlistSize != netlistSize ||
				rdSchematicHash != schematicHash ||
				rdSchematicSize != schematicSize)
			{
				// Sized from the schematic size the device reported, which the check above has
				// already capped at 262144.
				rdSchematicData = new byte[rdSchematicSize];

				if(!(_netConfigClient.SynchronizedUploadNetListReadClient(_deviceID, ref rdNetlistData, ref rdPermID, ref rdDynamicID, ref rdModNumber, ref rdChannelNumber, ref rdAuxNumber, ref rdParamNumber, ref rdModType, ref rdDefaultValue, ref rdModName, ref rdNetworkConf)) ||
                    !(_netConfigClient.SynchronizedUploadSchematicReadClient(_deviceID, ref rdSchematicSize, ref rdSchematicData)))
				{
					Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedCheckAndGetDeviceNetlistSchematic: Error in Reading Schematic data");
                    message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.RETRIEVE_SCHEMATIC_FAIL_MESSAGE);
                    return false;
				}
				// The caller's references are replaced with the read buffers, not copied into.
				netlistHash = rdNetlistHash;
				netlistSize = rdNetlistSize;
				netlistData = rdNetlistData;

                permID = rdPermID;
                dynamicID = rdDynamicID;

				modNumber = rdModNumber;
				channelNumber = rdChannelNumber;
				auxNumber = rdAuxNumber;
				paramNumber = rdParamNumber;
				modType = rdModType;
				defaultValue = rdDefaultValue;
				modName = rdModName;
				networkConf = rdNetworkConf;

				schematicHash = rdSchematicHash;
				schematicSize = rdSchematicSize;
				schematicData = rdSchematicData;
				modified = true;
			}
			else modified = false;

			return true;
		}
        		
        /// <summary>
        /// Netlist-only version of the check above, with the same 1..65536 range rule; the
        /// schematic is neither read nor touched.
        /// </summary>
        public bool SynchronizedCheckAndGetDeviceNetlist(
			ref bool modified,
			ref string netlistHash, ref uint netlistSize, ref byte[] netlistData,
			ref byte[] permID, ref byte[] dynamicID,
			ref byte[] modNumber, ref byte[] channelNumber, ref byte[] auxNumber, ref byte[] paramNumber, 
			ref byte[] modType, ref byte[] defaultValue, ref byte[] modName, 
			ref byte[] networkConf,
			ref string message)
		{
			UInt32 rdNetlistSize = 0;
			string rdNetlistHash = null;

			byte[] rdNetlistData = new byte[4096];
			byte[] rdPermID = new byte[1024];
			byte[] rdDynamicID = new byte[1024];
			byte[] rdModNumber = new byte[8192];
			byte[] rdChannelNumber = new byte[8192];
			byte[] rdAuxNumber = new byte[8192];
			byte[] rdParamNumber = new byte[8192];
			byte[] rdModType = new byte[4096];
			byte[] rdDefaultValue = new byte[16384];
			byte[] rdModName = new byte[4096];
			byte[] rdNetworkConf = new byte[1024];
			
			modified = false;

			if (!(_netConfigClient.SynchronizedNetlistInfoReadClient(_deviceID, ref rdNetlistSize, ref rdNetlistHash)))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedCheckAndGetDeviceNetlist: Error on setting Netlist Info");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.RETRIEVE_SCHEMATIC_FAIL_MESSAGE);
                return false;
			}
            if (rdNetlistSize > 65536u ||
                rdNetlistSize == 0)
			{
				netlistHash = null;
				netlistSize = 0;
				netlistData = null;

				permID = null;
				dynamicID = null;

				modNumber = null;
				channelNumber = null;
				auxNumber = null;
				paramNumber = null;

				modType = null;
				defaultValue = null;
				modName = null;
				networkConf = null;
				modified = true;

				return true;
			}

			if (rdNetlistHash != netlistHash ||
				rdNetlistSize != netlistSize)
			{
				// This is logged at error level on every retrieval, not only on failure.
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, String.Format("EvlerioDeviceProxyObject->SynchronizedCheckAndGetDeviceNetlist: retrieving Netlist for Device \"{0}\"", _deviceID.GetDeviceName()));

				if (!(_netConfigClient.SynchronizedUploadNetListReadClient(_deviceID, ref rdNetlistData, ref rdPermID, ref rdDynamicID, ref rdModNumber, ref rdChannelNumber, ref rdAuxNumber, ref rdParamNumber, ref rdModType, ref rdDefaultValue, ref rdModName, ref rdNetworkConf)))
				{
					Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedCheckAndGetDeviceNetlist: Error in Reading Schematic data");
                    message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.RETRIEVE_SCHEMATIC_FAIL_MESSAGE);
                    return false;
                }
				netlistHash = rdNetlistHash;
				netlistSize = rdNetlistSize;
				netlistData = rdNetlistData;

				permID = rdPermID;
				dynamicID = rdDynamicID;

				modNumber = rdModNumber;
				channelNumber = rdChannelNumber;
				auxNumber = rdAuxNumber;
				paramNumber = rdParamNumber;
				modType = rdModType;
				defaultValue = rdDefaultValue;
				modName = rdModName;
				networkConf = rdNetworkConf;
				modified = true;
			}
			else modified = false;

			return true;
		}
        
        /// <summary>
        /// Thin pass-through to the current value read. A failure sets message but shows no box.
        /// </summary>
        public bool SynchronizedCurrentValueRead(
			ref uint dataSize,
			ref byte[] valueData,
			ref string message)
		{
			if (!_netConfigClient.SynchronizeDeviceCurrentValueReadClient(_deviceID, ref dataSize, ref valueData))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedCurrentValueRead: Error in Reading Current Value Data");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.RETRIEVE_SCHEMATIC_FAIL_MESSAGE);
                return false;
            }

			return true;
		}

        /// <summary>
        /// Writes the firmware with loadType, reads it back with the same loadType, compares, and
        /// then starts the upgrade run. Null firmware leaves the read-back buffer null going into
        /// the read, and the compare requires firmwareData to be non-null, so such a call cannot
        /// verify.
        /// </summary>
        public bool SynchronizedDeviceFirmwareUpgrade(byte[] firmwareData, byte loadType, ref string message)
		{
			byte[] rdFirmwareData = null;
			int rdFirmwareSize = 0;
			bool match = true;

			if (firmwareData != null)
			{
				rdFirmwareData = new byte[firmwareData.Length];
				// The read does not touch rdFirmwareSize, so its check below only re-confirms the
				// original length. The read-back array's own length is what can differ.
				rdFirmwareSize = firmwareData.Length;
			}

			if (!_netConfigClient.SynchronizedFirmwareWriteClient(_deviceID, firmwareData, loadType) ||
				!_netConfigClient.SynchronizedFirmwareReadClient(_deviceID, ref rdFirmwareData, loadType))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFirmwareUpgrade: Error in writing Firmware data");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(
                    Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_FIRMWARE_MESSAGE),
                    _deviceID.GetDeviceName(),
                    Evlerio.Utilities.EvlerioUtility.MacAddressToString(_deviceID.GetDeviceMac()),
                    Evlerio.Utilities.EvlerioUtility.IpAddressToString(_deviceID.GetDeviceIp()));
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}
            
            match = true;
            if (match && rdFirmwareData != null &&
                    firmwareData != null &&
                    rdFirmwareData.Length == firmwareData.Length &&
                    rdFirmwareSize == firmwareData.Length)
            {
                for (int i = 0; i < rdFirmwareData.Length; i++)
                {
                    if (rdFirmwareData[i] != firmwareData[i])
                    {
                        match = false;
                        break;
                    }
                }
            }
            else match = false;

            if (!match)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFirmwareUpgrade: Firmware Verification failed");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(
                    Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_FIRMWARE_MESSAGE),
                    _deviceID.GetDeviceName(),
                    Evlerio.Utilities.EvlerioUtility.MacAddressToString(_deviceID.GetDeviceMac()),
                    Evlerio.Utilities.EvlerioUtility.IpAddressToString(_deviceID.GetDeviceIp()));
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }
			// The run command is sent only after verification. Its return value is not used, and
			// true is returned regardless.
			_netConfigClient.SynchronizedFirmwareUpgradeRunClient(_deviceID);
			return true;
		}

        /// <summary>
        /// Same write, read-back, compare and run sequence as SynchronizedDeviceFirmwareUpgrade,
        /// using the zip firmware write and read calls.
        /// </summary>
        public bool SynchronizedDeviceZipFirmwareUpgrade(byte[] firmwareData, byte loadType, ref string message)
        {
            byte[] rdFirmwareData = null;
            int rdFirmwareSize = 0;
            bool match = true;

            if (firmwareData != null)
            {
                rdFirmwareData = new byte[firmwareData.Length];
                rdFirmwareSize = firmwareData.Length;
            }

            if (!_netConfigClient.SynchronizedZipFirmwareWriteClient(_deviceID, firmwareData, loadType) ||
                !_netConfigClient.SynchronizedZipFirmwareReadClient(_deviceID, ref rdFirmwareData, loadType))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceZipFirmwareUpgrade: Error in writing Firmware data");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(
                    Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_FIRMWARE_MESSAGE),
                    _deviceID.GetDeviceName(),
                    Evlerio.Utilities.EvlerioUtility.MacAddressToString(_deviceID.GetDeviceMac()),
                    Evlerio.Utilities.EvlerioUtility.IpAddressToString(_deviceID.GetDeviceIp()));
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            match = true;
            if (match && rdFirmwareData != null &&
                    firmwareData != null &&
                    rdFirmwareData.Length == firmwareData.Length &&
                    rdFirmwareSize == firmwareData.Length)
            {
                for (int i = 0; i < rdFirmwareData.Length && match != false; i++)
                {
                    if (rdFirmwareData[i] != firmwareData[i])
                    {
                        match = false;
                        break;
                    }
                }
            }
            else match = false;

            if (!match)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceZipFirmwareUpgrade: Firmware Verification failed");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(
                    Evlerio.Utilities.EvlerioLiteralID.UPLOAD_FAILED_FIRMWARE_MESSAGE),
                    _deviceID.GetDeviceName(),
                    Evlerio.Utilities.EvlerioUtility.MacAddressToString(_deviceID.GetDeviceMac()),
                    Evlerio.Utilities.EvlerioUtility.IpAddressToString(_deviceID.GetDeviceIp()));
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }
            _netConfigClient.SynchronizedFirmwareUpgradeRunClient(_deviceID);
            return true;
        }

        /// <summary>
        /// Starts a USB upgrade on port, creating a new USB client on each call. A busy client
        /// returns false with the busy message. Otherwise progress goes through the shared progress
        /// handler, which routes by this device's ID, and info messages open an info box. Failures
        /// set message but show no box.
        /// </summary>
        public bool SynchronizedDeviceUSBFirmwareUpgrade(byte[] firmwareData, int firmwareSize, string productName, string port, ref string message)
        {
            Evlerio.USB.EvlerioUSBUpgradeClient _usbUpgradeClient = new Evlerio.USB.EvlerioUSBUpgradeClient();

            // Initial progress args: this device's ID, the command name "USB Upgrade", not done,
            // zero size and percentage, and success true.
            Evlerio.Network.EvlerioNetworkUploadProgressEventArgs eventArg = new Evlerio.Network.EvlerioNetworkUploadProgressEventArgs(_deviceID.GetDeviceID(), "USB Upgrade", false, 0, 0, true);
            

            // IsInUse is static, so the check covers USB upgrades started by any proxy.
            if (Evlerio.USB.EvlerioUSBUpgradeClient.IsInUse())
            {
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.USB_UPGRADE_BUSY_MESSAGE);
                return false;
            }
            
            // The subscriptions are made before StartUSBUpgrade, so events it raises are
            // delivered.
            _usbUpgradeClient.DeviceUSBUploadProgress += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUploadProgressHandler);
            _usbUpgradeClient.DeviceUSBUploadInfo += new Evlerio.Network.NetworkUploadProgressEventHandler(NetThread_DeviceUSBUploadInfoHandler);
            
            // productName is passed for two parameters.
            if (!_usbUpgradeClient.StartUSBUpgrade(port, firmwareData, firmwareSize, productName, productName, eventArg))
            {
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.USB_UPGRADE_FAILED_MESSAGE);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Sends the flash action byte; a failure uses the flash literal and shows an error box.
        /// </summary>
        public bool SynchronizedDeviceFlash(byte action, ref string message)
		{
			if (!_netConfigClient.SynchronizedDeviceFlashWriteClient(_deviceID, action))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFlash: Error setting Device Flashing status");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.DEVICE_FLASH_FAILED_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}
			return true;
		}

        /// <summary>
        /// Sends the mute action byte; a failure uses the mute literal and shows an error box.
        /// </summary>
        public bool SynchronizedDeviceMute(byte action, ref string message)
		{
			if (!_netConfigClient.SynchronizedDeviceMuteWriteClient(_deviceID, action))
			{
				Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceMute: Error setting Device Mute status");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.DEVICE_MUTE_FAILED_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
			}
			return true;
		}

        /// <summary>
        /// Uploads one file unless the device already holds the same hash and size, then verifies
        /// by reading the info and the content back.
        /// </summary>
        public bool SynchronizedDeviceFileLoad(string fileName, string fileHash, uint fileSize, byte[] fileData, bool forceReload, ref string message)
        {
            uint rdFileSize = 0;
            string rdFileHash = null;
            bool match = true;

            // Rejects an empty name or hash, a zero size (fileSize is unsigned, so <= 0 means 0),
            // and data whose length differs from fileSize. Example: fileSize 10 with 12 bytes of
            // data is rejected before any network call.
            if (fileName == null || fileName == "" || fileSize <= 0 || fileHash == null || fileHash == "" || fileData == null || fileData.Length != fileSize)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFileLoad: Error in file name or hash");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.FILE_LOAD_FAIL_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            // With forceReload the pre-check read is skipped entirely, and the upload always
            // happens.
            if (!forceReload && !_netConfigClient.SynchronizedFileInfoReadClient(_deviceID, fileName, ref rdFileHash, ref rdFileSize))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFileLoad: Error in obtaining file info from device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.FILE_LOAD_FAIL_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            // Example: the device reports hash H and 4096 bytes, and the caller passes H and 4096
            // without force, so the method returns true with nothing sent.
            if (!forceReload && rdFileHash == fileHash && rdFileSize == fileSize)
            {
                return true;
            }

            byte[] rdFileData = new byte[fileSize];

            if (!_netConfigClient.SynchronizedFileLoadClient(_deviceID, fileName, fileHash, fileSize, fileData) ||
                !_netConfigClient.SynchronizedFileInfoReadClient(_deviceID, fileName, ref rdFileHash, ref rdFileSize) ||
                !(fileHash == rdFileHash && fileSize == rdFileSize) ||
                !_netConfigClient.SynchronizedFileReadClient(_deviceID, fileName, rdFileHash, rdFileSize, rdFileData))
            {
                // Reached when any of these fails, in order: the upload, the info re-read, the
                // hash and size match against the caller's values, or the content read. The first
                // failure skips the rest.
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFileLoad: Error in obtaining file info from device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.FILE_LOAD_FAIL_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            match = true;
            // Byte compare of the read-back content; the loop stops once match turns false.
            if (rdFileData != null && fileData != null && rdFileData.Length == fileData.Length)
            {
                for (int i = 0; i < rdFileData.Length && match != false; i++)
                {
                    if (rdFileData[i] != fileData[i])
                    {
                        match = false;
                    }
                }
            }
            else match = false;

            if(!match)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFileLoad: Error in obtaining file info from device");
                message = Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.FILE_LOAD_FAIL_MESSAGE);
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the device to update its project list, then reads fileName through
        /// SynchronizedDeviceFileRead, which fills the caller's hash, size and data.
        /// </summary>
        public bool SynchronizedDeviceProjectListFileRead(string fileName, ref string fileHash, ref uint fileSize, ref byte[] fileData, ref string message)
        {
            if (fileName == null || fileName == "")
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceProjectListFileRead: Error in file name");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_PROJECT_LIST_FAIL_MESSAGE), fileName, _deviceID.GetDeviceName());
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            if (!_netConfigClient.SynchronizedUpdateProjectListClient(_deviceID))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceProjectListFileRead: Error in updating the project list file");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_PROJECT_LIST_FAIL_MESSAGE), fileName, _deviceID.GetDeviceName());
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            return SynchronizedDeviceFileRead(fileName, ref fileHash, ref fileSize, ref fileData, ref message);
        }

        /// <summary>
        /// Reads a device file into the caller's refs. The info read writes fileHash and fileSize
        /// directly, a size of 0 counts as failure, and fileData is replaced with a new array of
        /// that size. If a later step fails, the caller's hash and size already hold the device's
        /// values.
        /// </summary>
        public bool SynchronizedDeviceFileRead(string fileName, ref string fileHash, ref uint fileSize, ref byte[] fileData, ref string message)
        {
            if (fileName == null || fileName == "")
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFileRead: Error in file name");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_PROJECT_LIST_FAIL_MESSAGE), fileName, _deviceID.GetDeviceName());
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            if (!_netConfigClient.SynchronizedFileInfoReadClient(_deviceID, fileName, ref fileHash, ref fileSize) || fileSize <= 0)
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFileRead: Error in obtaining file info from device");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_PROJECT_LIST_FAIL_MESSAGE), fileName, _deviceID.GetDeviceName());
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            fileData = new byte[fileSize];
            
            if (!_netConfigClient.SynchronizedFileReadClient(_deviceID, fileName, fileHash, fileSize, fileData))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFileRead: Error in obtaining file info from device");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.UPLOAD_PROJECT_LIST_FAIL_MESSAGE), fileName, _deviceID.GetDeviceName());
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the clear-all-user-data command; a failure uses the clear literal formatted with
        /// the device name.
        /// </summary>
        public bool SynchronizedDeviceClearAllUserData(ref string message)
        {
            if (!_netConfigClient.SynchronizedDeviceClearAllUserDataClient(_deviceID))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceClearAllUserData: Error in clearing user data");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.CLEAR_ALL_USER_DATA_FAIL_MESSAGE), _deviceID.GetDeviceName());
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes filename on the device. The failure message includes both the file name and the
        /// device name.
        /// </summary>
        public bool SynchronizedDeviceFileDelete(string filename, ref string message)
        {
            if (!_netConfigClient.SynchronizedFileDeleteClient(_deviceID, filename))
            {
                Evlerio.Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, "EvlerioDeviceProxyObject->SynchronizedDeviceFileDelete: Error in clearing user data");
                message = string.Format(Evlerio.Utilities.EvlerioLiteral.GetString(Evlerio.Utilities.EvlerioLiteralID.DELETE_FILE_FAIL_MESSAGE), filename, _deviceID.GetDeviceName());
                Evlerio.Windows.Utilities.EvlerioWindowsUtility.ShowErrorMessageBox(message);
                return false;
            }

            return true;
        }

        #endregion
        #endregion
        #endregion
    }
}
