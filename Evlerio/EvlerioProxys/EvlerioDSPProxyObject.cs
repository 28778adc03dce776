using System;
using System.Collections;
using System.Net.NetworkInformation;
using System.Runtime;
using System.Threading;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.Network;
using Evlerio.EvlerioComponentDefinition;

namespace Evlerio.EvlerioProxys
{
	/// <summary>
	/// Summary description for EvlerioDSPProxyObject.
	/// </summary> 
	public class EvlerioDSPProxyObject
	{
        public const int X_DEFAULT_VALUE = 0;              // Default Value set at the CONSOLE LEVEL.
        private const int PROXY_IDLE_UPDATE_COUNT = 1;

        // Singleton HASH
		private static Hashtable _dspProxyTable = new Hashtable();
		private static object _hashLock = new object();

		// Proxy Specific
		private EvlerioDSPParameterID _dspParamID;
		private EvlerioDeviceID _dspDeviceID;
		private string _dspProxyKey;

		// Cache DSP Parameter Defintion
		DSPParameterDefinition _dspParamDefinitionCache = null;

		// Device proxy for status update and params checking
		EvlerioDeviceProxyObject _deviceProxy = null;
		private bool _networkProxy = false;
		private bool _networkSending = false;

		// This function is to Set up Callback for Network Object
		public static void SetUpCallback(){

			// EvlerioDSPMessageTCPClient - for Console to Processor comm
			EvlerioDSPMessageTCPClient.DSPValueUpdate += new NetworkDSPEventHandler(NetThread_NetworkDSPValueUpdateHandler);
            // Console-to-processor TCP traffic and processor-to-processor UDP traffic both feed
            // the same static handler, which looks up the target proxy by key.
            EvlerioDSPMessageTCPServer.DSPValueUpdate += new NetworkDSPEventHandler(NetThread_NetworkDSPValueUpdateHandler);
            
			// EvlerioDSPMessageUDPServer - for Processor to Processor comm
			EvlerioDSPMessageUDPServer.DSPValueUpdate += new NetworkDSPEventHandler(NetThread_NetworkDSPValueUpdateHandler);
        }


        /// <summary>
        /// Reset all the parameters in the Control object to default
        /// </summary>
        public static void ResetPresetValue(EvlerioDeviceID deviceID)
        {
            EvlerioDSPProxyObject proxyObject;
            // The table lock is held for the whole walk so proxies cannot be added
            // mid-enumeration.
            lock (_hashLock)
            {
                foreach (string key in _dspProxyTable.Keys)
                {
                    proxyObject = (EvlerioDSPProxyObject)_dspProxyTable[key];
                    if (proxyObject != null && proxyObject._dspParamID != null)
                    {
                        if (proxyObject._dspDeviceID == deviceID)
                        {
                            proxyObject.UpdateLocalProxyWithDefaultValue();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Save all the parameters in the Control object
        /// </summary>
        public static void SavePresetValue(EvlerioDeviceID deviceID)
        {
            EvlerioDSPProxyObject proxyObject;

            // Process Control Proxy Module Preset
            DSPPresetSaveEventHandler handler = DSPPresetSave;
            // Nothing is built when no listener is attached to the static save event.
            if (handler != null)
            {
                EvlerioDSPProxyValueSaveEventArgs _ValueSave;
                lock (_hashLock)
                {
                    foreach (string key in _dspProxyTable.Keys)
                    {
                        proxyObject = (EvlerioDSPProxyObject)_dspProxyTable[key];
                        if (proxyObject != null && proxyObject._dspParamID != null)
                        {
                            if (proxyObject._dspDeviceID == deviceID)
                            {
                                _ValueSave = new EvlerioDSPProxyValueSaveEventArgs(deviceID.GetDeviceID(),
                                    proxyObject._dspParamID.GetDSPComponentIDType(), proxyObject._dspParamID.GetModuleDefinitionName(), proxyObject._dspParamID.GetModulePermID(),
                                    proxyObject._dspParamID.GetModuleType(), proxyObject._dspParamID.GetChannelID(), proxyObject._dspParamID.GetAuxID(),
                                    proxyObject._dspParamID.GetParameterID(), proxyObject._value, proxyObject.GetUIValue());
                                // The handler runs while the table lock is held, so it must not
                                // call back into anything that takes this lock.
                                handler(proxyObject, _ValueSave);
                            }
                        }
                    }
                }
            }
        }

		public static EvlerioDSPProxyObject GetProxyObject(string proxyObjectKey)
		{
			lock(_hashLock)
			{
				return (EvlerioDSPProxyObject)_dspProxyTable[proxyObjectKey];
			}
		}
		
		// Proxy Specific
		// We need these values in the thread ...
		private int _value;
		private ProxyStatus _status; 
        private bool _onLineStatus;
        private bool _valueInitialized;
        private bool _noRead;
		//PROCESSING DEVICE
		public int GetUIValue()
		{
			return _value;
		}

		public int GetUIDefaultValue()
		{

			if(_dspParamDefinitionCache != null) 
			{
				// proxy->modifying->module definition->parameter definition->default value
				return _dspParamDefinitionCache.GetDefaultValue();
			}
			return 0x00000000;
		}

        public double GetUIDoubleValue()
        {
            double convertedReturnValue;
            if (_dspParamDefinitionCache != null)
            {
                convertedReturnValue = _dspParamDefinitionCache.ConvertDSPToDoubleDisplayValue(_value);
                return convertedReturnValue;
            }
            return (double)_value;
        }

		public string GenerateWriteMessageString()
		{
			if(_xnetTCPClient != null)
				return _xnetTCPClient.GenerateDSPWriteMessageString(_dspDeviceID, _dspParamID, _value);

			return null;
		}

		public string GenerateWriteMessageString(int value)
		{
			if(_xnetTCPClient != null)
				return _xnetTCPClient.GenerateDSPWriteMessageString(_dspDeviceID, _dspParamID, value);

			return null;
		}

		public string GenerateReadMessageString()
		{
			if(_xnetTCPClient != null)
				return _xnetTCPClient.GenerateDSPReadMessageString(_dspDeviceID, _dspParamID);

			return null;
		}

		private EvlerioDSPMessageTCPClient _xnetTCPClient = new EvlerioDSPMessageTCPClient();
        private EvlerioDSPMessageUDPClient _xnetUDPClient = new EvlerioDSPMessageUDPClient();
        private object _thisLock = new object();

		public EvlerioDSPProxyObject()
		{
		} 

		// ################## Pubic Functions

		/// Need to Call after constructor to get things initialized
		public void Initialize(EvlerioDeviceID deviceID, EvlerioDSPParameterID dspID, int initUIValue)
		{
			DSPModulesDefinition _MD = null;

			if(deviceID == null || dspID == null){
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"EvlerioDSPProxyObject->Initialize: Null deviceID or dspID. Cannot proceed");
				return; }
			
			// Setup internal DSP and Device ID objects
			_dspDeviceID = deviceID;
			_dspParamID = dspID;

			// Genrate Unique Key
			_dspProxyKey = _dspParamID.GenerateDSPObjectKey();

			// Do we already have one ?
			lock(_hashLock)
			{
				// With a duplicate key the first proxy stays in the table and this one never
				// receives network updates.
				if (!_dspProxyTable.Contains( _dspProxyKey ))
					_dspProxyTable.Add(_dspProxyKey, this);
				else
					EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, 
						String.Format("EvlerioDSPProxyObject->Initialize: Duplicating control object proxy detected {0}. Skipping", 
						_dspProxyKey));
			}

			_MD = (DSPModulesDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, dspID.GetModuleDefinitionName());

          if (_MD != null)
          {
              _dspParamDefinitionCache = _MD.GetParameterDefinition(dspID.GetParameterID());

              if (_dspParamDefinitionCache == null)
              {
                  EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioDSPProxyObject->Initialize: Null Parameter definition");
              }
              else
              {
                  // A no-read parameter is never read back from the device, so its local value
                  // counts as initialized once online.
                  _noRead = _dspParamDefinitionCache.GetIsNoRead();
              }
          }
          else
          {
              _dspParamDefinitionCache = null;
              EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDSPProxyObject->Initialize: Null Module definition");
          }

			// Network specific part
			_deviceProxy = EvlerioDeviceProxyObject.GetProxyObject(deviceID.GetDeviceID());
			if(_deviceProxy != null)
			{

				_deviceProxy.DeviceStatusUpdate += new StatusChangedEventHandler(this.NetThread_DeviceStatusUpdateHandler);

				// Check Network needed
				_networkProxy = _deviceProxy.GetProxyType() == DeviceProxyType.NORMAL;
			}
			else
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
					"EvlerioDSPProxyObject->Initialize: Cannot find Device Proxy, Device status may not work properly");

			}

			// Initialize cache value
			int initValue = initUIValue;
			// Sets both value and status under one lock so the proxy starts idle.
			ChangeValue(initValue, ProxyStatus.NO_ACTION);

		}

		public void SetOnlineStatus(bool state)
		{
            OnlineStateChangedEventHandler handler = DSPOnlineStatusChanged;
            
            // Only an offline-to-online change decides whether the value must be read again.
            if (!_onLineStatus)
            {
                if (state)
                {
                    if (!EvlerioNetwork.IsDSPProcessor() &&
                        !_noRead &&
                        _networkProxy)
                    {
                        // These applications read the value back from the device on reconnect, so
                        // the cached value is marked stale until that read arrives.
                        if (EvlerioSystemSettings._application_name == "NeuConsole" ||
                            EvlerioSystemSettings._application_name == "FocuxConsole" ||
                            EvlerioSystemSettings._application_name == "BlueBridge" ||
                            EvlerioSystemSettings._application_name == "SCcom" ||
                            EvlerioSystemSettings._application_name == "Galaxy" ||
                            EvlerioSystemSettings._application_name == "MPConsole" ||
                            EvlerioSystemSettings._application_name == "DConsole"
                            )
                        {
                            _valueInitialized = false;
                        }
                    }
                    else if (_noRead)
                    {
                        _valueInitialized = true;
                    }
                    else if (!_networkProxy)
                    {
                        _valueInitialized = true;
                    }
                }
            }
            _onLineStatus = state;
            // Going offline always marks the value stale.
            if (!_onLineStatus)
            {
                _valueInitialized = false;
            }

			if (handler != null)
			{
                EvlerioDSPProxyValueChangedEventArgs e = new EvlerioDSPProxyValueChangedEventArgs(_onLineStatus, _valueInitialized);
				handler(this, e);                
			}
		}

		public void UpdateProxyBatchReadValue(int dspValue)
		{
			int updateUIValue = 0;
			if(UpdateUIObject(dspValue))
			{
				if(ProcessUIStatus(ref updateUIValue) == true)
				{
					NetThread_InvokeDSPValueUpdateCallback(updateUIValue);
				}
			}

			// A batch read counts as proof the device is online, whether or not the UI changed.
			_valueInitialized = true;
            _onLineStatus = true;
		}
		
		/// <summary>
		/// Update Control object to default value
		/// </summary>
		/// <returns></returns>
		public bool UpdateLocalProxyWithDefaultValue()
		{
			if(_dspParamDefinitionCache != null)
			{
				lock(_thisLock)
				{
					_value = _dspParamDefinitionCache.GetDefaultValue();
				}
				return true;
			}
			return false;
		}

		public bool UpdateNetwork(int value, int numOfControl)
		{
			// Value Passed in is a display view
			int convertedValue = value;

			lock(_thisLock)
			{
				// Filter out repeated value
				if (_value == convertedValue && _valueInitialized && _noRead == false)
                    return false;
			
				ProxyStatus objectStatus = _status;
				switch(objectStatus)
				{
					case ProxyStatus.NO_ACTION: 

						_value = convertedValue;	// _value is the backend one on which we operate

						// Change the status to UPDATE_NETWORK
						// we are in a different thread, need to signal the thread to update
						_status = ProxyStatus.UPDATE_NETWORK;
						// Each start from NO_ACTION or FILTER_UI_UPDATE spawns a new thread; while
						// UPDATE_NETWORK is pending, later values just overwrite _value and ride
						// on that thread.
						StartNetworkUpdateThread(numOfControl);  

						break;

					case ProxyStatus.UPDATE_NETWORK:

						// Other thread is waiting to run since there is a pending update
						// only update our value, the thread will check against this...
						_value = convertedValue;

						break;

					case ProxyStatus.FILTER_UI_UPDATE:

						// we need to run again to update network
						// Change the value and state			
						_value = convertedValue;

						// we are in a different thread, need to signal the thread to update
						_status = ProxyStatus.UPDATE_NETWORK;
						StartNetworkUpdateThread(numOfControl); 

						break;

				}
			}
			return true;
			
		}

		public bool UpdateNetwork(double value, int numOfControl)
		{
			// Value Passed in is a display view
			if (_dspParamDefinitionCache != null)
			{
				return UpdateNetwork(_dspParamDefinitionCache.ConvertDoubleToDisplayValue(value), numOfControl);
			}

			return UpdateNetwork(Convert.ToInt32(value), numOfControl);
		}

		// Called in RECEIVING DEVICE
		public bool UpdateUIObject(int value)
		{
		bool updateUI = false;

			if(_dspParamDefinitionCache != null)
			{
				// Incoming values are clamped into the parameter's range before comparison, so
				// out-of-range repeats also filter.
				if(value > _dspParamDefinitionCache.GetMaxValue()) value = _dspParamDefinitionCache.GetMaxValue();
				if(value < _dspParamDefinitionCache.GetMinValue()) value = _dspParamDefinitionCache.GetMinValue();
			}
			
			lock(_thisLock) 
			{

				// Filter out repeated value
                if (_value == value && _valueInitialized)
                {
                    // We will try to check against idle count
			        
                    if(_valueInitialized)
                    {
                        // A repeated value is ignored until the idle count runs out; with a count
                        // of 1 the first repeat is dropped and the second goes through.
                        if (_valueIdleCount-- > 0)
                            return false;
                    }
                }

                // Any accepted value resets the idle allowance for the next repeat.
                _valueIdleCount = 1;

				ProxyStatus objectStatus = _status;

				switch(objectStatus)
				{
					case ProxyStatus.NO_ACTION: // signaling to update UI status

						_value = value;
						updateUI = true;

						// dont worry about _onlineStatus Changed
						_status = ProxyStatus.UPDATE_UI; // need UI to run, 

						break;
					case ProxyStatus.UPDATE_UI: 

						// UI thread is still waiting to process
						// DO NOT CHANGE STATUS!!!!!!!!!!!
						_value = value;

						break;
					// While a network write is in flight, incoming values are dropped so the
					// device echo does not overwrite the user's value.
					case ProxyStatus.FILTER_UI_UPDATE: // We don't want to run UI Again.

						// do nothing
						break;
				}
			}

			return updateUI;
		}

		// Called in RECEIVING DEVICE
		public bool ProcessNetworkStatus(ref int value)
		{
			lock(_thisLock) 
			{
				if(_status != ProxyStatus.UPDATE_NETWORK)
				{
					EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, 
						"EvlerioDSPProxyObject->ProcessNetworkStatus - Proxy Object already changed status");
					return false;
				}
				
				value = _value;
				// FILTER_UI_UPDATE holds off device echoes until the write thread finishes.
				_status = ProxyStatus.FILTER_UI_UPDATE;  // filter out UI Update
			}
			
			return true;
		}

		// Called in RECEIVING DEVICE
		public bool ProcessUIStatus(ref int value)
		{
			lock(_thisLock) 
			{
				if(_status != ProxyStatus.UPDATE_UI)
				{
					return false;
				}
				
				value = _value;
				// Back to idle once the UI has taken the value.
				_status = ProxyStatus.NO_ACTION;  
			}
			return true;
		}

		// Called in RECEIVING DEVICE
		public bool ProcessUIFilterStatus(ref int value)
		{
			lock(_thisLock) 
			{
				if(_status != ProxyStatus.FILTER_UI_UPDATE)
				{
					return false;
				}
				
				value = _value;
				// Releases the echo filter after the write and its settle delay.
				_status = ProxyStatus.NO_ACTION;  
			}
			return true;
		}

		public void CheckOnlineStatus()
		{
			if(_deviceProxy != null) 
				SetOnlineStatus( _deviceProxy.IsDeviceOnline() );

		}

		public bool IsNoRead()
		{
			return _noRead;
		}

		// ################## Priavte Functions
		// Used to Set DSPProxyObject Value
		private void ChangeValue(int value, ProxyStatus status)
		{
			lock(_thisLock) // Need to change value and status on same time
			{
				_value = value;
				_status = status;
			}
		}

		// Used to Read DSPProxyObject Value
		private void ReadValue(ref int value)
		{
			lock(_thisLock) // Just read value
			{
				value = _value;
			}
		}

		// Used to Read DSPProxyObject Value
		private ProxyStatus ReadStatus()
		{
			ProxyStatus status;
			
			lock(_thisLock) // Just read value
			{
				status = _status;
			}
			return status;
		}


		// ################## Call back related functions

		//Call back handlers
		public event ValueChangedEventHandler DSPValueUpdate;
        public event OnlineStateChangedEventHandler DSPOnlineStatusChanged;

		public static event DSPPresetSaveEventHandler DSPPresetSave;

        //Call When Thread found new UI Value for the proxy
		//Forward the event to whoever is interested
		private void NetThread_InvokeDSPValueUpdateCallback(int value)
		{
			ValueChangedEventHandler 	handler	= DSPValueUpdate;
			// Any value delivered to the UI is treated as current.
			_valueInitialized = true;
			if (handler != null)
			{
				EvlerioDSPProxyValueChangedEventArgs e = new EvlerioDSPProxyValueChangedEventArgs(value);
				handler(this, e);                
			}

		}

        // Call Back from the network object
		private static void NetThread_NetworkDSPValueUpdateHandler(
			object sender, EvlerioNetworkDSPEventArgs e)
		{
			EvlerioDSPProxyObject proxyObject;
			int updateUIValue = 0;

			if(e == null) 
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
					"EvlerioDSPProxyObject->NetThread_NetworkDSPValueUpdateHandler: Null event passed");
				return;
			}

			lock(_hashLock)
			{
				proxyObject = (EvlerioDSPProxyObject)_dspProxyTable[e._dspObjectKey];
			}

			// We do have needed Proxy Object
			if(proxyObject != null && proxyObject.UpdateUIObject(e._value))
			{
				// Need to Process UI Thread at this moment
				if(proxyObject.ProcessUIStatus(ref updateUIValue) == true)
					proxyObject.NetThread_InvokeDSPValueUpdateCallback(updateUIValue);

			} 
		}

        // Call Back from the thread found device status is updating
		private void NetThread_DeviceStatusUpdateHandler(object sender, EvlerioDeviceProxyStatusChangedEventArgs e)

		{
			if(e == null) 
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
					"EvlerioDSPProxyObject->NetThread_DeviceStatusUpdateHandler: Null event passed");
				return;
			}

			SetOnlineStatus(e._online);
		}


		private void StartNetworkUpdateThread(int numOfControl)
		{
			Thread thread = null;
			thread = new Thread(this.ProcessNetworkUpdate);

			if(thread != null)
			{
				thread.Start(numOfControl);
			} else {
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"EvlerioDSPProxyObject->StartNetworkUpdateThread - Cannot start network update thread");
			}

		}

        private int _valueIdleCount = 1;

        // Need to Wait Until Data is Sent to network ...
		private void ProcessNetworkUpdate (Object data)
		{
			// Fallback if the status check fails; then the value is never sent.
			int updateNetworkValue = X_DEFAULT_VALUE;
            int numberOfControl = 1;

            if (data != null)
            {
                numberOfControl = (int)data;
            }

			// A short delay lets rapid UI changes coalesce so one write carries the latest value.
			Thread.Sleep(100);
			// Waits for another write from this proxy to finish before claiming the sender.
			while(_networkSending)
			{
				Thread.Sleep(20);
			}

			if(_networkProxy)
			{
				lock(_thisLock) 
				{
					_networkSending = true;
				}
			}

			if(!ProcessNetworkStatus(ref updateNetworkValue)) 
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, 
					"EvlerioDSPProxyObject->ProcessNetworkUpdate - Do Not Need to Update Network anymore ... return");
				return;
			}

			if(_networkProxy)
			{
				if( EvlerioNetwork.IsDSPProcessor() )
				{
					_xnetUDPClient.SynchronizedDSPWriteClient(_dspDeviceID, _dspParamID, updateNetworkValue);
				} else 
				{
					_xnetTCPClient.SynchronizedDSPWriteClient(_dspDeviceID, _dspParamID, updateNetworkValue);
				}
				
				lock(_thisLock) 
				{
					_networkSending = false;
				}
				
				// Settle time scales with the number of controls being changed, e.g. 3 controls
				// gives 600 ms, before echo filtering is lifted.
				Thread.Sleep(200*numberOfControl);
			}
			
			// Reports the value actually sent so the UI matches the device.
			if(ProcessUIFilterStatus(ref updateNetworkValue))
					NetThread_InvokeDSPValueUpdateCallback(updateNetworkValue);

		}

		public void Cleanup()
		{
			if( _xnetTCPClient != null)
				_xnetTCPClient.Cleanup();
			if( _xnetUDPClient != null)
				_xnetUDPClient.Cleanup();

		}
	}
}
