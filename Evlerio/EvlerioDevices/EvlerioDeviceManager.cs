using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Xml.XPath;
using Evlerio.ObjectID;
using Evlerio.EvlerioProxys;
using Evlerio.Utilities;

namespace Evlerio.EvlerioDevices
{
    /// <summary>
    /// Class to manage all Evlerio Devices
    /// including physical and virtual devices.
    /// 
    /// This class actually manages
    /// all EvlerioDevices, both physical and virtual.
    /// Virtual means offline device. 
    /// Physical means online device.
    /// 
    /// The following is the overall strategy in handling
    /// devices, in terms of persistent storage operations (Load and Update)
    /// 1. Loading devices from XML file during initialization as configured
    /// 2. Added by Device Manager at runtime when detected by network
    /// 3. Added when imported in
    /// 4. Updated when device property changes and needs to be restored after restart
    /// 
    /// Rules of XML operation:
    /// 1. After loading, no new data is entered, except version 
    /// 2. Except version field, all data modification after loading is 
    ///     stored in memory data, and will be persistent
    ///     only in both of the following two conditions
    ///     a. When device is locked
    ///     b. When device is deleted 
    /// 3. Loading XML is always in the order of Devices first, then Schematic, and finally Netlist
    /// 
    /// </summary>
    public class EvlerioDeviceManager
    {
        ///////////////////////////////////////////////////////////
        // Data Member
        ///////////////////////////////////////////////////////////
        private static Hashtable _deviceTable		        = new Hashtable();
        private static Hashtable _offlineDeviceTable        = new Hashtable();
        
        //Locks
        private static Object _hashLock		        = new Object();
        private static Object _virtualHashLock        = new Object();
        private static Object _offlineHashLock        = new Object();
        private static Object _systemFileLock               = new Object();

        /// <summary>
        /// Passed to a proxy's Initialize to tell a physical device from an offline one.
        /// </summary>
        public const bool PHYSICAL_DEVICE           = true;
        public const bool OFFLINE_DEVICE            = false;

         ///////////////////////////////////////////////////////////
        // Constants
        ///////////////////////////////////////////////////////////
        private const string DEVICE_XML_FILE = "Devices.xml";
        private const string DEVICE_DEFAULT_XML_FILE = "DefaultDevices.xml";
        /// <summary>
        /// Absolute XPath from the document root. Each matching DEVICE element becomes one device.
        /// </summary>
        private const string DEVICE_NODE = "EVLERIO/DEVICES/DEVICE";
        private const string EVLERIO_NODE = "EVLERIO";
        private const string DEVICES_NODE = "DEVICES";

        /// <summary>
        /// 0 is reserved for NEUCONSOLE_DEVICE_ID, so offline IDs run from 1 up to but not
        /// including MAX_OFFLINE_DEVICE_ID.
        /// </summary>
        private const UInt64 NEUCONSOLE_DEVICE_ID   = (UInt64) 0;
        private const UInt64 MIN_OFFLINE_DEVICE_ID  = (UInt64) 1;
        private const UInt64 MAX_OFFLINE_DEVICE_ID  = (UInt64)256;
        
        /////////////////////////////////////////////////////////
        /// Event Callbacks
        ///////////////////////////////////////////////////////////
        public static event NewDeviceEventHandler NewDeviceUpdate;
        public static event DeleteDeviceEventHandler DeleteDeviceUpdate;

        ///////////////////////////////////////////////////////////
        // Singleton
        ///////////////////////////////////////////////////////////
        private static EvlerioDeviceManager instance;

        /// <summary>
        /// By default, the Evlerio device manager object will be constructed
        /// on loading, but not yet initialized. Initialization is performed
        /// by calling static method LoaderXML() explicitly by the outside 
        /// world at an opportune time
        /// </summary>
        public EvlerioDeviceManager()
        {
        }

        /// <summary>
        /// Singleton
        /// </summary>
        public static EvlerioDeviceManager Instance
        {
            // Creation isn't locked, but every table, lock and event of this class is static, so
            // any extra instance shares the same state.
            get { if (instance == null) instance = new EvlerioDeviceManager(); return instance; }
        }

        /// <summary>
        /// Since the singleton object is only getting by the call
        /// to get the instance explicitly, the construction does not
        /// create the object yet; thus, the initialization is not done
        /// 
        /// This is necessary because booting of the application 
        /// needs to be coordinated properly. There is no guarantee
        /// that it will only be executed after deivce manager has
        /// already been constructed as a singleton object
        /// </summary>
        /// <returns></returns>
        public static void Initialize()
        {
            // Call once. Each call adds the three handlers again, and a second call would have
            // every detection and upload handled twice.
            EvlerioDeviceProxyObject.NewDeviceDetectedUpdate += new NewDeviceDetectedEventHandler(NetThread_NewDeviceDetectedHandler);
            EvlerioDeviceProxyObject.ConfigFileUploaded += new DeviceConfigFileUploadedEventHandler(NetThread_ConfigFileUploadedHandler);
            EvlerioDeviceProxyObject.ImageFileUploaded += new DeviceConfigFileUploadedEventHandler(NetThread_ImageFileUploadedHandler);
        }       

        /// <summary>
        /// Fucntion to load from the XML file.
        /// On loading, the XML, config and image 
        /// files needs to be loaded as well
        /// </summary>
        /// <returns></returns>
        public static bool LoadXML()
        {
            //load default first, if non exist, load previously saved, if nor more exists, create the variable directory and pull from system file directory
            String file_name = EvlerioSystemSettings._user_data_directory + DEVICE_XML_FILE;
            // The user copy always wins. DefaultDevices.xml from the install directory is copied
            // in only when no user copy exists, and later saves go to the user copy only.
            if (System.IO.File.Exists(file_name) == false)
            {
                String sys_file_name = System.IO.Path.Combine(EvlerioSystemSettings._application_install_directory, "XMLs", DEVICE_DEFAULT_XML_FILE);
                if (System.IO.File.Exists(sys_file_name) == false)
                {
                    EvlerioLogger.Log(2, String.Format("EvlerioDeviceManager->LoadXML: File not exists: {0}. Abort Device Loading", sys_file_name));
                    return false;
                }
                else
                    EvlerioLogger.Log(3, "EvlerioDeviceManager->LoadXML:User Device XML not found, creating from system default");

                if (System.IO.File.Exists(sys_file_name))
                    System.IO.File.Copy(sys_file_name, file_name);
            }

            if (System.IO.File.Exists(file_name) == false)
            {
                EvlerioLogger.Log(2, String.Format("EvlerioDeviceManager->LoadXML: File not exists: {0}. Abort Device Loading", file_name));
                return false;
            }

            try
            {
                XPathDocument xpathDoc = null;
                XPathNavigator xpathNav = null;
                XPathNavigator xpathNode = null;
                XPathNodeIterator xpathIter = null;

                // The whole read holds _systemFileLock so it can't interleave with UpdateXML or an
                // upload writing files.
                lock (_systemFileLock)
                {
                    //initialize the variable and the variables in it
                    xpathDoc = new XPathDocument(file_name);
                    xpathNav = xpathDoc.CreateNavigator();
                    xpathIter = xpathNav.Select(DEVICE_NODE);

				
			        //load the devices to the variable
			        while (xpathIter.MoveNext())
			        {
				        xpathNode	    = xpathIter.Current.Clone();
				
				        // UpdateXML writes only the physical device table, so everything read back
				        // from this file is created as a physical device.
				        EvlerioDevice xlDev = new EvlerioPhysicalDevice();

                        //Returned ID should equal ID
				        UInt64 dev_id =  xlDev.LoadXML(xpathNode);
                        
                        lock (_hashLock)
                        {
				            // Hashtable.Add throws on a duplicate ID. That lands in the catch
				            // below, so LoadXML returns false and the devices read so far stay in
				            // the table.
				            _deviceTable.Add(dev_id, xlDev);
                        }

                        // Proxies are looked up by ID alone. An existing proxy for this ID is
                        // bound to the freshly loaded device; otherwise a new physical proxy is
                        // created and bound.
                        EvlerioDeviceProxyObject xlDevObj = EvlerioDeviceProxyObject.GetProxyObject(dev_id);
                        if (xlDevObj == null)
                        {
                            xlDevObj = new EvlerioPhysicalDeviceProxyObject();
                            xlDevObj.Initialize(xlDev, PHYSICAL_DEVICE);
                            xlDev.SetDeviceProxy(xlDevObj);
                        }
                        else
                        {
                            xlDev.SetDeviceProxy(xlDevObj);
                        }
			        }
                }

			    return true;
            }
            catch (Exception e)
            {
                string msg;
                if (e != null)
                    msg = e.Message;
                else
                    msg = "Null Exception e";

                EvlerioLogger.Log(2, String.Format("EvlerioDeviceManager->LoadXML: Load Error {0}", msg));
                return false;
            }
        }

        /// <summary>
        /// Function to update device data to the XML file
        /// 
        /// Normal devices only updates when a particular
        /// device is locked or deleted. 
        /// On deletion, we need to throw the delete device
        /// event to the schemeboard, and also try
        /// to delete the schematic
        /// The following tasks are performed
        /// </summary>
        /// <returns></returns>
        public static bool UpdateXML()
        {
            bool deleteDevice = false;
            UInt64 deleteID = 0;
            // Copied to a local so that a subscriber leaving between the null check and the call
            // can't cause a null invoke.
            DeleteDeviceEventHandler deleteDeviceUpdate = DeleteDeviceUpdate;

            string file_name = EvlerioSystemSettings._user_data_directory + DEVICE_XML_FILE;
            string temp_file_name = file_name + "_temp";
            if (System.IO.File.Exists(file_name) == false)
            {
                EvlerioLogger.Log(2, String.Format("EvlerioDeviceManager->UpdateXML: File not exists: {0}. Abort Device Loading", file_name));
                return false;
            }

            lock (_systemFileLock)
            {
                // Everything is written to Devices.xml_temp first and swapped in only at the end,
                // so a failure part way through never truncates the saved list. FileMode.Create
                // overwrites a temp file left by an earlier run.
                System.IO.FileStream ofs = System.IO.File.Open(temp_file_name, System.IO.FileMode.Create);

                //first write header
                EvlerioXMLFile.WriteXMLHeader(ofs, EvlerioXMLType.SYSTEM_XML);

                string addString = String.Format("  <{0}>\n", DEVICES_NODE);
                EvlerioUtility.FileAddText(ofs, addString);

                EvlerioPhysicalDevice xlDev = null;
                lock (_hashLock)
                {
                    // Devices marked PENDING_DELETE are skipped here and so are left out of the
                    // file. The table can't change while it is being enumerated, so removal waits
                    // until after the loop. deleteID holds only the last such device found, and
                    // only that one is removed and announced by this call.
                    foreach (UInt64 id in _deviceTable.Keys)
                    {
                        xlDev = (EvlerioPhysicalDevice)_deviceTable[id];
                        if (xlDev != null)
                        {
                            if (xlDev.GetXMLStatus() == DeviceXMLStatus.PENDING_DELETE)
                            {
                                //device marked for deletion is not written
                                deleteDevice = true;
                                deleteID = id;
                            }
                            else if (xlDev.UpdateXML(ofs) == false)
                            {
                                ofs.Close();
                                // The existing Devices.xml is not touched on this path, so the
                                // previous saved state survives. The partly written temp file
                                // stays on disk.
                                return false;
                            }
                        }
                    }
                }

                if (deleteDevice)
                {
                    lock (_hashLock)
                    {
                        xlDev = (EvlerioPhysicalDevice)_deviceTable[deleteID];
                        _deviceTable.Remove(deleteID);
                        EvlerioDeviceProxyObject.RemoveDeviceProxy(deleteID);
                    }

                    //Throw the delete event externally
                    if (deleteDeviceUpdate != null)
                    {
                        EvlerioDevicePropertyChangedEventArgs args = new EvlerioDevicePropertyChangedEventArgs();
                        // The removed device is the sender. Handlers run while _systemFileLock is
                        // held and before the closing tags are written.
                        deleteDeviceUpdate.Invoke(xlDev, args);
                    }
                }

                addString = String.Format("  </{0}>\n", DEVICES_NODE);
                EvlerioUtility.FileAddText(ofs, addString);

                EvlerioXMLFile.WriteXMLFooter(ofs);;
            
                ofs.Close();

                //replace the old file with the newly written one
                if (System.IO.File.Exists(file_name))
                    System.IO.File.Delete(file_name);

                if (System.IO.File.Exists(temp_file_name))
                    System.IO.File.Move(temp_file_name, file_name);
            }
            return true;
        }


        /// <summary>
        /// Function to obtain a EvlerioDevice by its ID index into the device variable
        /// </summary>
        /// <param name="index"></param>
        /// <returns>EvlerioPhysicalDevice object</returns>
        public static EvlerioPhysicalDevice GetDevice(UInt64 id)
        {
            lock (_hashLock)
            {
                // The Hashtable indexer gives null for an unknown ID, so callers get null rather
                // than an exception.
                return ((EvlerioPhysicalDevice)_deviceTable[id]);
            }
        }

        /// <summary>
        /// Function to obtain a EvlerioDevice by its name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static EvlerioPhysicalDevice GetDevice(string name)
        {
            EvlerioPhysicalDevice xlDev = null;
            lock (_hashLock)
            {
                foreach (UInt64 id in _deviceTable.Keys)
                {
                    xlDev = (EvlerioPhysicalDevice)_deviceTable[id];

                    // The first match wins. The comparison is ordinal and case-sensitive, and
                    // uniqueness of names is not checked here.
                    if ((xlDev != null) && (xlDev.GetDeviceName() == name))
                    {
                        return xlDev;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get all device IDs this manager contains. This is used to provide 
        /// mechanism for external parties to traverse through all devices 
        /// this manager contains
        /// </summary>
        /// <returns></returns>
        public static UInt64[] GetDeviceIDList()
        {
            lock (_hashLock)
            {
                // Returns null, not an empty array, when there are no devices. The order follows
                // the Hashtable and is not sorted.
                int size = _deviceTable.Count;
                if (size > 0)
                {
                    UInt64[] ids = new UInt64[size];

                    int index = 0;
                    foreach (UInt64 id in _deviceTable.Keys)
                    {
                        ids[index++] = id;
                    }
                    return ids;
                }
                else
                    return null;
            }
        }


        /// <summary>
        /// Similar function to get all device IDs. Given the consideration
        /// that most clients are likely interested in the device names, not
        /// the device IDs, this time provide a mechanism to get all device name
        /// 
        /// Instead of returning Array List, return String[] due to its sortability
        /// </summary>
        /// <returns></returns>
        public static string[] GetDeviceNameList()
        {
            lock (_hashLock)
            {
                // Returns null, not an empty array, when the table is empty. The array may hold
                // null names, and its order follows the Hashtable, not the IDs.
                int size = _deviceTable.Count;
                if (size > 0)
                {
                    string[] names = new string[size];

                    int index = 0;
                    foreach (ulong id in _deviceTable.Keys)
                    {
                        EvlerioPhysicalDevice dev = (EvlerioPhysicalDevice)_deviceTable[id]; 
                        if (dev != null)
                        {
                            names[index++] = dev.GetDeviceName();
                        }
                        else
                        {
                            names[index++] = null;      //this is ok, it just cannot be obtained from any device in the list
                        }
                    }
                    return names;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Function to check if any device needs to be updated.
        /// Used by EvlerioSystem only to update XML
        /// 
        /// This version of check is more complicated. Since
        /// multiple devices can be updated simultaneously,
        /// and that each device manages its own update, we 
        /// need to traverse all devices to see if any one 
        /// needs an update
        /// </summary>
        /// <returns></returns>
        public static bool IsUpdateRequired()
        {
            EvlerioPhysicalDevice xlDev = null;
            lock (_hashLock)
            {
                foreach (ulong id in _deviceTable.Keys)
                {
                    xlDev = (EvlerioPhysicalDevice)_deviceTable[id];
                    // Only PENDING_UPDATE counts. A device marked PENDING_DELETE on its own
                    // doesn't make this true.
                    if (xlDev != null && xlDev.GetXMLStatus() == DeviceXMLStatus.PENDING_UPDATE)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Function to add an off line device to device manager
        /// 
        /// This is a little different from adding a
        /// device from XML, or detected
        /// Those two situations are auto-initiated
        /// i.e., they do NOT need to have a unique
        /// ID generated at run time
        /// </summary>
        /// <param name="device_id"></param>
        public static UInt64 AddOfflineDevice(EvlerioOfflineDevice offlineDevice)
        {
            if (offlineDevice == null)
            {
                EvlerioLogger.Log(2, "EvlerioDeviceManager->AddOfflineDevice: Null device passed in. Abort");
                // 0 is the failure value for callers. It can't clash with a real offline ID
                // because those start at 1.
                return 0;
            }
              

            lock (_offlineHashLock)
            {
                //assume that Device ID 0 is by default taken
                for (UInt64 index = 1; index < MAX_OFFLINE_DEVICE_ID; index++)
                {
                    if (_offlineDeviceTable.Contains(index) == false)
                    {
                        offlineDevice.SetDeviceID(index);

                        _offlineDeviceTable.Add(index, offlineDevice);

                        // The same ID-keyed proxy lookup serves physical devices. An existing
                        // proxy with this number is bound to the offline device instead of a new
                        // one being made.
                        EvlerioDeviceProxyObject xlDevObj = EvlerioDeviceProxyObject.GetProxyObject(index);
                        if (xlDevObj == null)
                        {
                            xlDevObj = new EvlerioOfflineDeviceProxyObject();
                            xlDevObj.Initialize(offlineDevice, OFFLINE_DEVICE);
                            offlineDevice.SetDeviceProxy(xlDevObj);
                        }
                        else
                        {
                            offlineDevice.SetDeviceProxy(xlDevObj);
                        }
                        return index;
                    }
                }
            }
            //when exceeding the virtual device table length limit
            EvlerioLogger.Log(2, "EvlerioDeviceManager->AddOfflineDevice: Offline Device ID exceed maximum. Abort");
            return 0;
        }

        /// <summary>
        /// Function to get an offline device by id
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static EvlerioOfflineDevice GetOfflineDevice(UInt64 deviceID)
        {
            lock (_offlineHashLock)
            {
                return ((EvlerioOfflineDevice)_offlineDeviceTable[deviceID]);
            }
        }

        /// <summary>
        /// Function to obtain an offline device by its name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static EvlerioOfflineDevice GetOfflineDevice(string name)
        {
            EvlerioOfflineDevice xlDev = null;
            lock (_offlineHashLock)
            {
                foreach (UInt64 id in _offlineDeviceTable.Keys)
                {
                    xlDev = (EvlerioOfflineDevice)_offlineDeviceTable[id];

                    if ((xlDev != null) && (xlDev.GetDeviceName() == name))
                    {
                        return xlDev;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Function to release an offline device based on its ID
        /// </summary>
        /// <param name="deviceID"></param>
        public static void ReleaseOfflineDevice(UInt64 deviceID)
        {
            lock (_offlineHashLock)
            {
                if (_offlineDeviceTable.Contains(deviceID))
                    _offlineDeviceTable.Remove(deviceID);
                else
                    EvlerioLogger.Log(2, String.Format("EvlerioDeviceManager->ReleaseOfflineDevice: Device ID {0} not found", deviceID));
            }
        }

        /// <summary>
        /// Function to process new device detection notification
        /// from a given device (most likely NeuCore)
        /// 
        /// Upon each new device detection, do the following:
        /// 1. Determine if the device has already been loaded from XML
        /// 2.  If no, a new EvlerioPhysicalDevice instance needs to be built
        ///     a. Assign a proxy object to the device instance .... This step is not performed by device manager
        ///     b. mark the device in dirty status so it's added to XML when updated
        ///     c. Notify the object that a new device has been added
        ///     d. Check the firmware status of the newly found device
        /// 3. If yes, do the following:
        ///     a. Unbind the given proxy from the old device
        ///     b. Rebind the device instance with this proxy, in case that is not the case
        /// 6. Update the XML if a new device has been added
        /// </summary>
        /// <param name="comm_id">The communication ID object of the device</param>
        /// <returns></returns>
        private static void NetThread_NewDeviceDetectedHandler(object sender, EvlerioDeviceProxyNewDeviceEventArgs e)
        {
            //prepare throw this event externally to EvlerioSystem
            NewDeviceEventHandler newDeviceUpdate = NewDeviceUpdate;

            if (e == null)
            {
                EvlerioLogger.Log(2, "EvlerioDeviceManager->NetThread_NewDeviceDetectedHandler: Event is null, operation ignored");
                return;
            }

            EvlerioLogger.Log(3, String.Format("EvlerioDeviceManager->NetThread_NewDeviceDetectedHandler: modelname {0}", e._deviceIDObject.GetDeviceModelName()));
            
            //do not store the device ID, it might be a fake one
            //store the ID for later processing use only
            UInt64 intDeviceID = e._deviceID;

            //make a copy of the given device identity in case that given ID object is an EvlerioFakeID
            //
            //Note: This device ID object is NEVER deleted externally throughout the lifetime of certain device
            //      since it is referenced by proxy object. As such, we need to make a copy of this device ID 
            //      object instead.
            EvlerioPhysicalDevice xlDev = new EvlerioPhysicalDevice();
            xlDev.DeviceCopy(e._deviceIDObject);

            //Set the XML status to ensure it will be updated on next cycle
            xlDev.SetXMLStatus(DeviceXMLStatus.PENDING_UPDATE);

            //add a device to device manager or update proxy in device manager
            lock (_hashLock)
            {
                //When device size remains the same. Reused by previous device by changed by
                //different devices (but same type). This activity falls into category of Device Profile
                //Modification (XSC-298)
                if (_deviceTable.ContainsKey(intDeviceID) == false)
                {
                    // Only a new ID is stored. When the ID is already present the table keeps its
                    // earlier device; the fresh copy is still bound to the proxy below and sent
                    // with the event.
                    _deviceTable.Add(intDeviceID, xlDev);
                }
            }

            EvlerioDeviceProxyObject xlProxy = EvlerioDeviceProxyObject.GetProxyObject(intDeviceID);
            if (xlProxy == null)
            {
                xlProxy = new EvlerioPhysicalDeviceProxyObject();
                xlProxy.Initialize(xlDev, OFFLINE_DEVICE);
                xlDev.SetDeviceProxy(xlProxy);

                // The keep-alive timer is updated only for a proxy created here. A reused proxy's
                // timer is left as it is.
                xlProxy.UpdateKeepAliveTimer();
            }
            else
            {
                xlDev.SetDeviceProxy(xlProxy);
            }

            //Check device version here
            xlDev.CheckDeviceVersion();

            // Saves on every detection, new or not. It returns false without writing when the user
            // Devices.xml is missing.
            UpdateXML();

            //Throw this event externally
            if (newDeviceUpdate != null)
            {
                //handler could be null here because we do not know if it's registered to listen to this event
                e._deviceIDObject = xlDev;    //The device id is converted from fake to real
                // The args were changed in place just before this call, so subscribers receive the
                // copy made above rather than the object the proxy sent. That swap happens only
                // when someone is subscribed.
                newDeviceUpdate.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Handles file upload completion event from the proxy
        /// We simply need to output the files to the file system
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void NetThread_ConfigFileUploadedHandler(object sender, EvlerioDeviceProxyConfigFileUploadEventArgs e)
        {
            if (e == null)
            {
                EvlerioLogger.Log(2, "EvlerioDeviceManager->NetThread_ConfigFileUploadedHandler: Null event detected, cannot save uplaoded file");
                return;
            }

            //try to save this file
            String file_name = ResolveUploadFileName(EvlerioSystemSettings._user_system_directory, e._filename);
            if (file_name == null)
            {
                EvlerioLogger.Log(2, String.Format("EvlerioDeviceManager->NetThread_ConfigFileUploadedHandler: Invalid file name {0}, cannot save uploaded file", e._filename));
                return;
            }
            EvlerioLogger.Log(3, String.Format("Config File Name Received: {0}", file_name));

            int file_size;
            lock (_systemFileLock)
            {
                System.IO.FileStream ofs = System.IO.File.Open(file_name, System.IO.FileMode.Create);
                // _filesize must fit in an Int32, or Convert throws OverflowException. It must
                // also not exceed _data.Length, or Write throws. FileMode.Create replaces any file
                // of the same name.
                file_size = Convert.ToInt32(e._filesize);
                ofs.Write(e._data, 0, file_size);
                ofs.Close();
            }
        }

        /// <summary>
        /// Processing logic to handle uploaded image file from device. This is 
        /// almost the same as the system file upload
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void NetThread_ImageFileUploadedHandler(object sender, EvlerioDeviceProxyConfigFileUploadEventArgs e)
        {
            if (e == null)
            {
                EvlerioLogger.Log(2, "EvlerioDeviceManager->NetThread_ImageFileUploadedHandler: Null event detected, cannot save uplaoded file");
                return;
            }

            //try to save this file
            String file_name = ResolveUploadFileName(EvlerioSystemSettings._user_data_directory, e._filename);
            if (file_name == null)
            {
                EvlerioLogger.Log(2, String.Format("EvlerioDeviceManager->NetThread_ImageFileUploadedHandler: Invalid file name {0}, cannot save uploaded file", e._filename));
                return;
            }
            EvlerioLogger.Log(3, String.Format("Image File Name Received: {0}", file_name));

            int file_size;
            lock (_systemFileLock)
            {
                System.IO.FileStream ofs = System.IO.File.Open(file_name, System.IO.FileMode.Create);
                // Same size rules as the config upload: _filesize must fit an Int32 and stay
                // within _data. An existing file of the same name is replaced.
                file_size = Convert.ToInt32(e._filesize);
                ofs.Write(e._data, 0, file_size);
                ofs.Close();
            }

        }

        /// <summary>
        /// Builds the full path of an uploaded file below the given directory.
        /// Returns null when the name is empty, invalid or leads outside that directory.
        /// </summary>
        private static String ResolveUploadFileName(String baseDirectory, String fileName)
        {
            if (String.IsNullOrEmpty(fileName))
                return null;

            try
            {
                // The trailing separator added below stops C:\Data from accepting a sibling such
                // as C:\Data2\file. An empty base falls back to the current directory.
                String basePath = System.IO.Path.GetFullPath(String.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
                if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    basePath += System.IO.Path.DirectorySeparatorChar;

                // The name is appended to the raw baseDirectory, so the base must already end with
                // a separator. C:\Data plus a.cfg gives C:\Dataa.cfg, which fails the prefix test
                // and returns null.
                String fullPath = System.IO.Path.GetFullPath(baseDirectory + fileName);
                // GetFullPath has already folded any ".." segments, so a name that climbs out of
                // the base fails this prefix test. The length test rejects a name that resolves to
                // the base directory itself. Example: base C:\Data\ with name ..\x.cfg gives
                // C:\x.cfg, which is refused. Case is ignored, as in Windows paths.
                if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) || fullPath.Length == basePath.Length)
                    return null;

                return fullPath;
            }
            catch (Exception)
            {
                // GetFullPath throws on illegal characters or an overlong path, and such names are
                // treated like any other rejected name.
                return null;
            }
        }
    }//end of class
}//end of namespace
