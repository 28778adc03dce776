using System;
using System.Linq;
using System.Xml.XPath;
using System.IO;
using Evlerio.Utilities;
using Evlerio.EvlerioDevices;
using Evlerio.ObjectID;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Containers;
using Evlerio.EvlerioProxys;

namespace Evlerio.GalteRel.Controls
{
    /// <summary> 
    /// Class for all the Evlerio DSP control type. This is the module container for all the
    /// control parameters that is assigned to a control. It handles all the XML operation for
    /// the control
    /// </summary>
    /// 
    public delegate void ControlNetworkUpdateHandler(object sender, EvlerioDSPProxyValueChangedEventArgs e);

    /// <summary>
    /// Links a panel control to one parameter of a physical device. It keeps the device's project
    /// permID and physical ID, forwards proxy events to the UI, and reads and writes the
    /// DSP_CONTROL XML element.
    /// </summary>
    public class EvlerioDSPControlID : EvlerioDSPParameterID
    {
        #region MACRO DEFINITION

        // XML tag
        public const string XML_CONTROL_ID_NODE = "DSP_CONTROL";
        /// <summary>
        /// Written only when the permID is non-zero and read back with Convert.ToUInt16, so the
        /// stored text must be a decimal between 0 and 65535.
        /// </summary>
        public const string XML_DEVICE_PERM_ID = "DEVICE_PERM_ID";
        
        // XML TAG
        private const string XML_CONTROL_DEVICE_ID = "DEVICE_PHYSICAL_ID";
        /// <summary>
        /// Used as the proxy's starting value when no parameter definition is found.
        /// </summary>
        private const int DEFAULT_OBJECT_VALUE = 0;

        #endregion

        #region DATA MEMBER

        // Event handler
        public event ControlNetworkUpdateHandler ControlValueUpdated;
        public event ControlNetworkUpdateHandler ControlOnlineStatusChanged;

        // Proxy object to handle the acutal connection to the DSP proxy
        private EvlerioDSPProxyObject _dspProxy = null;

        // Device ID of the control
        private EvlerioDeviceID _dspDeviceID = null;

        // Control online status
        private bool _online = false;

        // Parameter definition cache of the control.
        // This mainly used to generate the description of the parameter
        private DSPParameterDefinition _dspParameterDefinitionCache = null;

        // Description of the control
        // This is decouples from the object ID because the reference can change but does not update the value.
        // We will try to always reset this value when we need to reference it
        // The reason we need this is that for most of the objects, we would not need them. But for preset it is another story.
        // We need to be able to refer back to this information with the least amount of hassle
        private string _deviceName = null;
        /// <summary>
        /// Set from outside and used only in GetControlDescription; while null it formats as an
        /// empty string.
        /// </summary>
        private string _moduleName = null;

        // Devie project permID
        private UInt16 _controlDeviceProjectPermID = 0;

        #endregion

        #region CONSTRUCTOR

        /// <summary> Constructor </summary>
        public EvlerioDSPControlID()
            : base()
        { }

        #endregion

        #region PUBLIC OPERATION

        /// <summary> Cleanup this control and disassociate this control to the proxy layer </summary>
        public void Cleanup()
        {
            // Both handlers are removed so the shared proxy no longer calls this control after it
            // is discarded.
            if (_dspProxy != null)
            {
                _dspProxy.DSPValueUpdate -= new ValueChangedEventHandler(netThread_DSPProxyValueUpdatedHandler);
                _dspProxy.DSPOnlineStatusChanged -= new OnlineStateChangedEventHandler(netThread_DSPOnlineStatusChangedHandler);
            }

            _dspProxy = null;
        }
        
        /// <summary> Load the control DSP parameter type and assign type </summary>
        /// <param name="nav">XPathNavigator for the data input</param>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            // The base attributes load first; the device attributes read afterwards then override
            // any device state the base set.
            base.LoadXMLAttribute(nav);

            // Scan for the Control Device ID here
            String devicePhysicalID;
            devicePhysicalID = nav.GetAttribute(XML_DEVICE_PERM_ID, string.Empty);
            if (devicePhysicalID != null && devicePhysicalID != "")
            {
                // Convert.ToUInt16 throws FormatException or OverflowException on non-numeric or
                // out-of-range text, and that aborts the load.
                _controlDeviceProjectPermID = Convert.ToUInt16(devicePhysicalID);
            }

            devicePhysicalID = nav.GetAttribute(XML_CONTROL_DEVICE_ID, string.Empty);
            if (devicePhysicalID != null && devicePhysicalID != "")
            {
                // Convert.ToUInt64 throws on bad text, the same as the permID above.
                SetDevicePhysicalID(Convert.ToUInt64(devicePhysicalID));
            }
        }

        /// <summary> Update the control XML </summary>
        /// <param name="fs">FileStream to write to</param>
        public override void UpdateXML(FileStream fs)
        {
            string itemStr = null;
            // The element is written as an open tag, then the attributes, then an explicit close
            // tag with no content.
            itemStr = string.Format("<{0}", XML_CONTROL_ID_NODE);
            EvlerioUtility.FileAddText(fs, itemStr);
            UpdateXMLAttributes(fs);

            itemStr = string.Format("></{0}>\n", XML_CONTROL_ID_NODE);
            EvlerioUtility.FileAddText(fs, itemStr);
        }

        /// <summary> Update the attribute associated with the control ID </summary>,
        /// <param name="fs">FileStream to write to</param>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string itemStr = null;
            // The base writes its own attributes to the stream first; this method then appends its
            // own. Values are written unescaped, which is fine because they are numbers.
            base.UpdateXMLAttributes(fs);

            if (_controlDeviceProjectPermID != 0)
            {
                // itemStr starts out null; += on a null string concatenates as if it were empty.
                itemStr += string.Format(" {0}=\"{1}\"", XML_DEVICE_PERM_ID, _controlDeviceProjectPermID);
            }

            // We need to also update the physical ID of the device that we are mapping this control to
            if (GetDevicePhysicalID() != 0)
            {
                itemStr += string.Format(" {0}=\"{1}\"", XML_CONTROL_DEVICE_ID, GetDevicePhysicalID());
            }

            // When both IDs are zero, itemStr is still null here and nothing device-specific is
            // written.
            EvlerioUtility.FileAddText(fs, itemStr);
        }

        /// <summary> Function to generate the third party string for the control </summary>
        /// <param name="controlString">Existing control string</param>
        /// <returns>true - success, false - faiure</returns>
        public bool GenerateThirdPartyControlString(ref String controlString)
        {
            // Without a proxy nothing is appended, yet the method still returns true.
            if (_dspProxy != null)
            {
                controlString += "    WRITE Command:  " + _dspProxy.GenerateWriteMessageString() + "\n";
                controlString += "    READ  Command:  " + _dspProxy.GenerateReadMessageString() + "\n";
            }

            return true;
        }

        /// <summary> Function to generate the Preset third party string for the control </summary>
        /// <param name="controlString">Existing control string</param>
        /// <returns>true - success, false - faiure</returns>
        public bool GenerateThirdPartyPresetControlString(ref String controlString, int value)
        {
            if (_dspProxy != null)
            {
                controlString += "   PRESET Command:  " + _dspProxy.GenerateWriteMessageString(value) + "\n";
            }

            return true;
        }

        /// <summary> Copy the EvlerioDSPControlID to the existing object </summary>
        public override void Copy(EvlerioDSPParameterID dspid)
        {
            if (dspid == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioDSPControlID->Copy: Null DSP ID");
                return;
            }

            if (dspid is EvlerioDSPControlID)
            {
                EvlerioDSPControlID devId = (EvlerioDSPControlID)dspid;
                _controlDeviceProjectPermID = devId._controlDeviceProjectPermID;
                _dspDeviceID = devId._dspDeviceID;
            }

            base.Copy(dspid);
        }

        /// <summary> Get the control description in string </summary>
        /// <returns>Control in description</returns>
        public string GetControlDescription()
        {
            // Can we cache the generated name!
            if (_dspParameterDefinitionCache == null)
            {
                // If the module or parameter definition cannot be found, the cache stays null and
                // the parameter name below is left empty.
                regenerateParameterDefinitionCache();
            }

            // The output has the form "Desk" "Mixer(Gain)" Ch-2 Aux-0, with quotes around the
            // device name and module name.
            string label = "\"{0}\" \"{1}({2})\" Ch-{3} Aux-{4}";
            return string.Format(label, _deviceName, _moduleName, _dspParameterDefinitionCache == null ? string.Empty : _dspParameterDefinitionCache.GetName(), _dspChannelID, _dspAuxID);
        }

        /// <summary> Check if the control has preset data available </summary>
        /// <param name="projectContainer">ProjectContainer for the project</param>
        /// <param name="presetID">preset ID to check</param>
        /// <returns>true - loaded successfully, false - load unsuccessful</returns>
        public bool CheckPresetAvailable(ProjectContainer projectContainer, uint presetID)
        {
            // Both checks work only through the device container found by permID; any other
            // container type gives false.
            if (projectContainer != null && _controlDeviceProjectPermID != 0)
            {
                EvlerioComponent deviceContainer = projectContainer.GetProjectComponent(_controlDeviceProjectPermID);
                if (deviceContainer != null && deviceContainer is NeutrinoDeviceContainer)
                {
                    return ((NeutrinoDeviceContainer)deviceContainer).HasPresetData(presetID, GetModuleDefinitionName(), GetModulePermID(), GetModuleType(), GetChannelID(), GetAuxID(), GetParameterID());
                }
            }
            return false;
        }

        /// <summary> Check if the control has preset data available </summary>
        /// <param name="projectContainer">ProjectContainer for the project</param>
        /// <returns>true - loaded successfully, false - load unsuccessful</returns>
        public bool Check3rdPartyControlAvailable(ProjectContainer projectContainer)
        {
            if (projectContainer != null && _controlDeviceProjectPermID != 0)
            {
                EvlerioComponent deviceContainer = projectContainer.GetProjectComponent(_controlDeviceProjectPermID);
                if (deviceContainer != null && deviceContainer is NeutrinoDeviceContainer)
                {
                    return ((NeutrinoDeviceContainer)deviceContainer).Has3rdPartyConfigData(GetModuleDefinitionName(), GetModulePermID(), GetModuleType(), GetChannelID(), GetAuxID(), GetParameterID());
                }
            }
            return false;
        }

        /// <summary> Reassociate the control to the device IF there is a match </summary>
        /// <param name="deviceName">Device name for the device. This helps the mapping done before Neutrino_Device is inited</param>
        /// <param name="physical">true - use phisical Name, false - use offline name</param>
        /// <returns> EvlerioDSPProxyObject - Proxy object or null if reConnect was not successful</returns>
        public EvlerioDSPProxyObject ReMapDSPProxy(ProjectContainer projectContainer, String deviceName, bool physical)
        {
            // Device lookup order: the project container by permID, giving the mapped device or
            // the offline device; then the device manager by name, only when physical; then the
            // stored physical ID.
            EvlerioDevice device = null;
            if (projectContainer != null)
            {
                // First we try the device permID
                EvlerioComponent deviceContainer = projectContainer.GetProjectComponent(_controlDeviceProjectPermID);
                // The container must be a DeviceContainer here, whereas the preset checks need a
                // NeutrinoDeviceContainer.
                if (deviceContainer != null && deviceContainer is DeviceContainer)
                {
                    if (physical)
                    {
                        device = ((DeviceContainer)deviceContainer).GetMappedDevice();
                    }
                    else
                    {
                        device = ((DeviceContainer)deviceContainer).GetOfflineDevice();
                    }
                }
            }

            // If we do not know the name, we normally do not do anything here. But if we know the device name, we should be able to try again
            if (device == null)
            {
                if (deviceName != null)
                {
                    if (physical)
                    {
                        device = EvlerioDeviceManager.GetDevice(deviceName);
                    }
                }
            }
            
            if (device != null)
            {
                // A device found by permID or name updates the stored physical ID, so the link
                // that gets saved follows the current device.
                SetDevicePhysicalID(device.GetDeviceID());
            }
            else
            {
                device = EvlerioDeviceManager.GetDevice(GetDevicePhysicalID());
            }

            // Check the device and see if we need to search for the device
            if (device != null)
            {
                // mapDSPProxy reuses the current proxy when the device is the same one already
                // mapped.
                _dspProxy = mapDSPProxy(device);
                if (_dspProxy == null)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioDSPControlID->ReMapDSPProxy: Cannot create new proxy object");
                }
            }

            // When no device is found, the previous proxy is returned unchanged, which may be
            // null.
            return _dspProxy;
        }

        /// <summary> Reassociate the control to the device IF there is a match </summary>
        /// <param name="deviceProjectID">Project permID of the device</param>
        /// <param name="deviceID">Physical ID of the device</param>
        /// <returns> EvlerioDSPProxyObject - Proxy object or null if reConnect was not successful</returns>
        public EvlerioDSPProxyObject ReMapDSPProxy(UInt16 deviceProjectID, UInt64 deviceID)
        {
            // Only controls bound to this project permID are remapped; others keep their current
            // proxy.
            if (GetControlDeviceProjectPermID() == deviceProjectID)
            {
                EvlerioDevice device = EvlerioDeviceManager.GetDevice(deviceID);

                if (device != null)
                {
                    _dspProxy = mapDSPProxy(device);
                    if (_dspProxy == null)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioDSPControlID->ReMapDSPProxy: Cannot create new proxy object");
                    }
                }

            }

            return _dspProxy;
        }

        /// <summary> Update the network with the new parameter information </summary>
        /// <param name="objectUIValue">Updated value of the control</param>
        public void UpdateNetworkValue(int objectUIValue, int numOfControl)
        {
            // Invoke the proxy object
            if (_dspProxy != null)
            {
                // numOfControl is passed through unchanged to the proxy.
                _dspProxy.UpdateNetwork(objectUIValue, numOfControl);
            }
        }

        #endregion

        #region PRIVATE OPERATION

        /// <summary> Map and setup 
        /// </summary>
        /// <returns></returns>
        private EvlerioDSPProxyObject mapDSPProxy(EvlerioDeviceID deviceID)
        {
            string hashKey = null;
            EvlerioDSPProxyObject dspProxy = null;

            // Device IDs can never change. But the DSP parameter ID can change
            // so we need to generate a hashKey and see what we should do
            if (deviceID != null && (deviceID != _dspDeviceID || _dspProxy == null))
            {
                _dspDeviceID = deviceID;
                _devicePhysicalID = deviceID.GetDeviceID();

                // The old proxy's handlers are removed before rebinding, so events from the
                // previous device no longer reach this control.
                if (_dspProxy != null)
                {
                    // We need to reset our parameters and all the things here
                    _dspProxy.DSPValueUpdate -= new ValueChangedEventHandler(netThread_DSPProxyValueUpdatedHandler);
                    _dspProxy.DSPOnlineStatusChanged -= new OnlineStateChangedEventHandler(netThread_DSPOnlineStatusChangedHandler);
                    _dspProxy = null;
                }

                // The key comes from this control's parameter identity, so controls with the same
                // key share one proxy from GetProxyObject.
                hashKey = GenerateDSPObjectKey();

                // Regenerate the cache
                regenerateParameterDefinitionCache();

                dspProxy = EvlerioDSPProxyObject.GetProxyObject(hashKey);
                if (dspProxy == null)
                {
                    dspProxy = new EvlerioDSPProxyObject();
                    // A new proxy is given this control as its parameter source and begins at the
                    // parameter's default value.
                    dspProxy.Initialize(deviceID, this, getParameterDefaultValue());
                }
                if (dspProxy != null)
                {
                    // Handlers are added only on the remap path; the reuse branch keeps the
                    // subscriptions it already has.
                    dspProxy.DSPValueUpdate += new ValueChangedEventHandler(netThread_DSPProxyValueUpdatedHandler);
                    dspProxy.DSPOnlineStatusChanged += new OnlineStateChangedEventHandler(netThread_DSPOnlineStatusChangedHandler);
                }
            }
            else
            {
                // Reuse what we had
                dspProxy = _dspProxy;
            }

            // Check the online status
            if (dspProxy != null)
            {
                // Runs on both paths, so the proxy can report the current online state through its
                // events.
                dspProxy.CheckOnlineStatus();
            }
            return dspProxy;
        }

        /// <summary> 
        /// Regenerate our cache parameters for the control
        /// </summary>
        private void regenerateParameterDefinitionCache()
        {
            DSPModulesDefinition dspModule = null;
            DSPParameterDefinition dspParameter = null;


            // Regenerate the name for later use
            dspModule = (DSPModulesDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, GetModuleDefinitionName());
            if (dspModule != null)
            {
                dspParameter = dspModule.GetParameterDefinition(GetParameterID());
            }

            // A definition that cannot be found clears any earlier cache instead of leaving a
            // stale one.
            if (dspParameter != null)
            {
                _dspParameterDefinitionCache = dspParameter;
            }
            else
            {
                _dspParameterDefinitionCache = null;
            }

        }

        /// <summary>
        /// Get the parameter default read back value of the network 
        /// </summary>
        /// <returns></returns>
        private int getParameterDefaultValue()
        {
            if (_dspParameterDefinitionCache == null)
            {
                // We return OFF here because this is a generic control and it will be controled from ON/OFF values
                return DEFAULT_OBJECT_VALUE;
            }
            return _dspParameterDefinitionCache.GetDefaultValue();
        }
        #endregion

        #region ACCESSOR

        /// <summary>
        /// Use this only for display purpose only!
        /// </summary>
        /// <returns>true - link is found, false - link not found</returns>
        public bool IsOnline()
        {
            // Updated from proxy events on the network thread without synchronisation, so it is
            // only a display hint.
            return _online;
        }

        /// <summary>
        /// Accessor function to return the control device project ID
        /// </summary>
        /// <returns></returns>
        public UInt16 GetControlDeviceProjectPermID()
        {
            return _controlDeviceProjectPermID;
        }

        /// <summary>
        /// Accessor function to return the DSP device ID
        /// </summary>
        /// <returns></returns>
        public EvlerioDeviceID GetControlDeviceID()
        {
            return _dspDeviceID;
        }

        /// <summary> Set the device name of the control </summary>
        /// <param name="name">Name to set</param>
        public void SetDeviceName(String name)
        {
            _deviceName = name;
        }

        /// <summary> Set the module name of the control </summary>
        /// <param name="name">Name to set</param>
        public void SetModuleName(String name)
        {
            _moduleName = name;
        }

        /// <summary>Set the control device project ID </summary>
        /// <param name="id">PermID of the device</param>
        public void SetControlDeviceProjectPermID(UInt16 id)
        {
            _controlDeviceProjectPermID = id;
        }

        #endregion

        #region EVENT HANLDER

        /// <summary> Called when the network thread data is update </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguement that is passed in</param>
        void netThread_DSPProxyValueUpdatedHandler(Object sender, EvlerioDSPProxyValueChangedEventArgs e)
        {
            Boolean onlineChanged = false;

            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioDSPControlID->netThread_DSPProxyValueUpdatedHandler: Null event object");
                return;
            }

            // The control counts as online only when the device is online and the value has been
            // read at least once.
            onlineChanged = (_online != (e._onlineStatus && e._valueInitialized));
            _online = e._onlineStatus && e._valueInitialized;

            if (ControlValueUpdated != null)
            {
                // Raised on every value update, on the network thread, so subscribers must marshal
                // UI changes themselves.
                ControlValueUpdated(sender, e);
            }

            // The status event fires only when the combined state actually flips, after the value
            // event.
            if (onlineChanged && ControlOnlineStatusChanged != null)
            {
                ControlOnlineStatusChanged(sender, e);
            }
        }

        /// <summary> Called when the network thread data is updated with the new online/offline status </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguement that is passed in</param>
        void netThread_DSPOnlineStatusChangedHandler(Object sender, EvlerioDSPProxyValueChangedEventArgs e)
        {
            Boolean onlineChanged = false;

            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioDSPControlID->NetThread_DSPOnlineStatusChangedHandler: Null event object");
                return;
            }

            // Uses the same online rule as the value handler, so both events agree on when the
            // status counts as changed.
            onlineChanged = (_online != (e._onlineStatus && e._valueInitialized));
            _online = e._onlineStatus && e._valueInitialized;

            if (onlineChanged && ControlOnlineStatusChanged != null)
            {
                ControlOnlineStatusChanged(sender, e);
            }
        }

        #endregion
    };
}
