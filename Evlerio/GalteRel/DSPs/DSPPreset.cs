/*
 * Keeps one preset: an ID, a name, a hash string and a table of DSP data values keyed by each
 * value's preset object key. Values arrive from XML, from other presets or through LocateDataItem.
 * Each added value is attached to the preset's current device proxy and subscribed to, and
 * AttachDevice and ReleaseDevice move all values between proxies together. A change in any value
 * is passed to the UI thread and reported as a change of the preset itself. Methods that add,
 * remove, clone, serialize or re-attach values hold _lock while they touch the table.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml.XPath;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.Event;

namespace Evlerio.GalteRel.DSPs
{
    public class DSPPreset : EvlerioBaseObject
    {
        public const string XML_PRESET_NODE = "PRESET";
        private const string XML_PRESET_NAME = "N";
        private const string XML_PRESET_ID = "ID";
        private const string XML_PRESET_HASHCODE = "HASH";

        private uint _presetID = 0;
        private string _presetName = null;
        private string _presetHashcode = null;

        /// <summary>
        /// Device the values' proxies are attached to; null while no device is attached, in which
        /// case ApplyAllValuesToProxy does nothing.
        /// </summary>
        private EvlerioDeviceID _deviceID = null;
        /// <summary>
        /// Keys are unique; a value whose generated key is already present is not added again.
        /// </summary>
        private Hashtable _presetDataList = new Hashtable();
        /// <summary>
        /// C# Monitor locks are reentrant, so methods holding _lock can call AddDataItem, which
        /// takes it again, without deadlocking.
        /// </summary>
        private object _lock = new object();

        ///////////////////////////////////////////////////////////
        // Version, Settings and Basic Features
        ///////////////////////////////////////////////////////////
        public DSPPreset()
        {

        }

        /// <summary>
        /// Copies this preset into obj, not the other way round. Scalars and the device reference
        /// are shared, while each data value is copied into a new EvlerioDSPDataValue. That copy is
        /// added through AddDataItem, which attaches it to the device just copied over. obj must be
        /// a DSPPreset or the cast throws InvalidCastException; null is only logged.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(2, "DSPPreset->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);

            DSPPreset preset = (DSPPreset)obj;
            preset._presetID = _presetID;
            preset._presetName = _presetName;
            preset._presetHashcode = _presetHashcode;
            preset._deviceID = _deviceID;
            
            // The target's table is emptied before the copy, so it ends with the source's non-null
            // values.
            if (preset._presetDataList != null)
            {
                preset._presetDataList.Clear();
            }

            EvlerioDSPDataValue newdata;
            // Only this preset's lock is taken; the target is filled while the source's lock is
            // held.
            lock (_lock)
            {
                if (_presetDataList != null && _presetDataList.Count > 0)
                {
                    foreach (EvlerioDSPDataValue dataitem in _presetDataList.Values)
                    {
                        if (dataitem != null)
                        {
                            newdata = new EvlerioDSPDataValue();
                            dataitem.Clone(newdata);
                            preset.AddDataItem(newdata);
                        }
                    }
                }
            }
        }

        public override void Cleanup()
        {
            // Values are unsubscribed and cleaned up before the base cleanup runs.
            ClearPreset();
            base.Cleanup();
        }

        ///////////////////////////////////////////////////////////
        // XML Import / Export
        /////////////////////////////////////////////////////////// 
        public override void LoadXML(XPathNavigator nav)
        {
            // LOAD PARENT ATTRIBUTES and CHILD OBJECTS
            XPathNavigator newnav = null;
            XPathNodeIterator iter = null;
            base.LoadXML(nav);

            EvlerioDSPDataValue dataitem;
            lock (_lock)
            {
                // Each DSP_V child element becomes a new value. A value whose key is already in
                // the table is dropped by AddDataItem, so for repeated entries the first one read
                // is kept.
                iter = nav.Select("./DSP_V");
                while (iter.MoveNext())
                {
                    newnav = iter.Current.Clone();
                    dataitem = new EvlerioDSPDataValue();
                    dataitem.LoadXML(newnav);
                    AddDataItem(dataitem);
                }
            }
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);
            
            // XPathNavigator.GetAttribute returns an empty string for a missing attribute, so a
            // missing name or hash leaves an empty string, not null.
            _presetName = nav.GetAttribute(XML_PRESET_NAME, string.Empty);
            _presetHashcode = nav.GetAttribute(XML_PRESET_HASHCODE, string.Empty);

            // A missing ID keeps the current value. A non-numeric, negative or too-large ID makes
            // Convert.ToUInt32 throw, and that exception is not caught here.
            string numstr = nav.GetAttribute(XML_PRESET_ID, string.Empty);
            if (numstr != null && numstr != "")
            {
                _presetID = Convert.ToUInt32(numstr);
            }
        }

        /// <summary>
        /// Writes the PRESET open tag without a closing bracket, then the base output, then one
        /// element per non-null value, then the end tag. Values come out in Hashtable enumeration
        /// order, which does not follow insertion order.
        /// </summary>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            string temp = string.Format("<{0}", XML_PRESET_NODE);
            EvlerioUtility.FileAddText(fs, temp);

            //extend the parent definition first
            base.UpdateXML(fs, fullPreset, fullControl);

            EvlerioDSPDataValue dataItem;
            lock (_lock)
            {
                if (_presetDataList != null && _presetDataList.Count > 0) //save the list of items
                {
                    foreach (string key in _presetDataList.Keys)
                    {
                        dataItem = (EvlerioDSPDataValue)(_presetDataList[key]);
                        if (dataItem != null)
                        {
                            dataItem.UpdateXML(fs);
                        }
                    }
                }            	
            }
            
            temp = string.Format("</{0}>\n", XML_PRESET_NODE);
            EvlerioUtility.FileAddText(fs, temp);
        }

        public override void UpdateXMLAttributes(FileStream fs)
        {
            // Starts as null; string concatenation treats null as empty, so the first += yields
            // just the ID attribute.
            string output = null;

            base.UpdateXMLAttributes(fs);
            // The ID is always written, even 0, while name and hash appear only when non-empty.
            // E.g. ID 2 named Hall with no hash gives ID="2" N="Hall", each attribute with a
            // leading space.
            output += string.Format(" {0}=\"{1}\"", XML_PRESET_ID, _presetID);

            if (_presetName != null && _presetName != "")
            {
                output += string.Format(" {0}=\"{1}\"", XML_PRESET_NAME, _presetName);
            }

            if (_presetHashcode != null && _presetHashcode != "")
            {
                output += string.Format(" {0}=\"{1}\"", XML_PRESET_HASHCODE, _presetHashcode);
            }
            EvlerioUtility.FileAddText(fs, output);
        }

        ///////////////////////////////////////////////////////////
        // DSP Value Controls
        ///////////////////////////////////////////////////////////
        public void AddDataItem(EvlerioDSPDataValue dataItem)
        {
            // Adds the value only when its generated key is new; a duplicate is ignored silently,
            // without attaching or subscribing it. The new value is attached to the current device
            // even when that is null, and its DataModified event is routed to this preset. A null
            // dataItem throws NullReferenceException.
            lock (_lock)
            {
                if (!_presetDataList.Contains(dataItem.GeneratePresetObjectKey()))
                {
                    _presetDataList.Add(dataItem.GetPresetObjectKey(), dataItem);
                    dataItem.AttachProxyObject(_deviceID);
                    dataItem.DataModified += new ObjectModifiedEventHandler(dataItemDataModifiedHandler);
                }
            }
        }


        /////////////////////////////////////////////////////////////
        // Device controls
        /////////////////////////////////////////////////////////////
        public void AttachDevice(EvlerioDeviceID deviceID)
        {
            // Moves every value from the old device to deviceID. Proxies are released only when an
            // old device existed and attached only when the new one is non-null, so
            // AttachDevice(null) detaches everything. Passing the current device changes nothing.
            if (_deviceID != deviceID)
            {
                EvlerioDSPDataValue dataItem;

                lock (_lock)
                {
                    if (_presetDataList != null && _presetDataList.Count > 0)
                    {
                        foreach (string key in _presetDataList.Keys)
                        {
                            dataItem = (EvlerioDSPDataValue)(_presetDataList[key]);
                            if (dataItem != null)
                            {
                                if (_deviceID != null)
                                {
                                    dataItem.ReleaseProxyObject();
                                }

                                if (deviceID != null)
                                {
                                    dataItem.AttachProxyObject(deviceID);
                                }
                            }
                        }
                    }
                }

                _deviceID = deviceID;                
            }
        }

        /// <summary>
        /// Releases each proxy if a device was attached; _deviceID is null afterwards in every
        /// case.
        /// </summary>
        public void ReleaseDevice()
        {
            EvlerioDSPDataValue dataItem;

            lock (_lock)
            {
                if (_presetDataList != null && _presetDataList.Count > 0)
                {
                    foreach (string key in _presetDataList.Keys)
                    {
                        dataItem = (EvlerioDSPDataValue)(_presetDataList[key]);
                        if (dataItem != null && _deviceID != null)
                        {
                            dataItem.ReleaseProxyObject();
                        }
                    }
                }
            }

            _deviceID = null;
        }

        /// <summary>
        /// Each value is unsubscribed and cleaned up before the table is emptied. Removing a
        /// handler with a new delegate instance works because delegates compare equal when they
        /// wrap the same method on the same object.
        /// </summary>
        public void ClearPreset()
        {
            EvlerioDSPDataValue dataItem;

            lock (_lock)
            {
                if (_presetDataList != null && _presetDataList.Count > 0)
                {
                    foreach (string key in _presetDataList.Keys)
                    {
                        dataItem = (EvlerioDSPDataValue)(_presetDataList[key]);
                        if (dataItem != null)
                        {
                            dataItem.DataModified -= new ObjectModifiedEventHandler(dataItemDataModifiedHandler);
                            dataItem.Cleanup();
                        }
                    }

                    _presetDataList.Clear();
                }
            }
        }

        /// <summary>
        /// Removes and cleans up the one value found by its six identifying fields; if no value
        /// matches, nothing happens.
        /// </summary>
        public void ClearPreset(string moduleDefName, ushort modulePermID, ushort moduleType, ushort channelID, ushort auxID, ushort paramID)
        {
            EvlerioDSPDataValue dataItem = SearchDataItem(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);

            if (dataItem != null)
            {
                lock (_lock)
                {
                    if (_presetDataList.Contains(dataItem.GeneratePresetObjectKey()))
                    {
                        _presetDataList.Remove(dataItem.GeneratePresetObjectKey());
                    }
                }

                dataItem.DataModified -= new ObjectModifiedEventHandler(dataItemDataModifiedHandler);
                dataItem.Cleanup();
            }
        }

        /// <summary>
        /// Merges every non-null value of the other preset into this one. Keys present here take
        /// the other value, and missing keys are created here with it through LocateDataItem,
        /// attached to this preset's device. Nothing is removed, so values only in this preset keep
        /// their own data.
        /// </summary>
        public void CopyValueFromOther(DSPPreset presetObject)
        {
            if (presetObject == null || presetObject._presetDataList == null)
            {
                EvlerioLogger.Log(2, "DSPPreset->CopyValueFromOther: Null presetObject.");
                return;
            }

            EvlerioDSPDataValue othervalue, myvalue;

            foreach (string key in presetObject._presetDataList.Keys)
            {
                othervalue = (EvlerioDSPDataValue)(presetObject._presetDataList[key]);

                if (othervalue != null)
                {
                    if (this._presetDataList.ContainsKey(key))
                    {
                        //If value exist, assign it
                        myvalue = (EvlerioDSPDataValue)(_presetDataList[key]);

                        if (myvalue != null)
                        {
                            myvalue.SetDataValue(othervalue.GetDataValue());
                        }
                    }
                    else
                    {
                        //If it dont exist, create it
                        myvalue = LocateDataItem(othervalue.GetModuleDefinitionName(), 
                                                 othervalue.GetModulePermID(), 
                                                 othervalue.GetModuleType(),
                                                 othervalue.GetChannelID(),
                                                 othervalue.GetAuxID(),
                                                 othervalue.GetParameterID(),
                                                 othervalue.GetDataValue());                        
                    }
                }
            }
        }

        /// <summary>
        /// The local value is created with 0 before the other preset is checked, so when the other
        /// preset lacks it, this preset still ends up with a zero-valued entry.
        /// </summary>
        public void CopyValueFromOther(DSPPreset presetObject, string moduleDefName, ushort modulePermID, ushort moduleType, ushort channelID, ushort auxID, ushort paramID)
        {
            if (presetObject == null || presetObject._presetDataList == null)
            {
                EvlerioLogger.Log(2, "DSPPreset->CopyValueFromOther: Null presetObject.");
                return;
            }

            EvlerioDSPDataValue othervalue = presetObject.SearchDataItem(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
            EvlerioDSPDataValue myvalue = LocateDataItem(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID, 0);

            if (othervalue != null && myvalue != null)
            {
                myvalue.SetDataValue(othervalue.GetDataValue());
            }
        }

        /// <summary>
        /// Only keys already in this preset are updated. The Hashtable indexer returns null for a
        /// key the other preset lacks, and such a value is left as it is.
        /// </summary>
        public void UpdateValueFromOther(DSPPreset presetObject)
        {
            if (presetObject == null || presetObject._presetDataList == null)
            {
                EvlerioLogger.Log(2, "DSPPreset->UpdateValueFromOther: Null presetObject.");
                return;
            }

            EvlerioDSPDataValue myvalue, othervalue;

            foreach (string key in this._presetDataList.Keys)
            {
                myvalue = (EvlerioDSPDataValue)(_presetDataList[key]);

                if (myvalue != null)
                {
                    othervalue = (EvlerioDSPDataValue)(presetObject._presetDataList[key]); ;
                    if (othervalue != null)
                    {
                        myvalue.SetDataValue(othervalue.GetDataValue());
                    }
                }
            }
        }

        /// <summary>
        /// False when the table is empty.
        /// </summary>
        public bool HasData()
        {
            return (_presetDataList != null && _presetDataList.Count > 0);
        }

        /// <summary>
        /// Returns an existing value for these six fields unchanged, ignoring initValue; only a
        /// newly created value gets initValue and is added to the table.
        /// </summary>
        public EvlerioDSPDataValue LocateDataItem(string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID, int initValue)
        {
            //check existance
            EvlerioDSPDataValue result = SearchDataItem(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
            if (result != null)
            {
                return result;
            }
            
            result = new EvlerioDSPDataValue();
            result.SetModuleDefinitionName(moduleDefName);
            result.SetModulePermID(modulePermID);
            result.SetModuleType(modType);
            result.SetChannelID(channelID);
            result.SetAuxID(auxID);
            result.SetParameterID(paramID);
            result.GeneratePresetObjectKey();
            
            result.SetDataValue(initValue);
            AddDataItem(result);

            return result;
        }

        /// <summary>
        /// Builds the lookup key as type, name, permanent ID, channel, aux and parameter joined by
        /// hyphens, e.g. 3, EQ, 12, 0, 1, 7 gives 3-EQ-12-0-1-7. Only a value stored under exactly
        /// that string is found, and a null name leaves an empty segment.
        /// </summary>
        public EvlerioDSPDataValue SearchDataItem(string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID)
        {
            string result = string.Format("{0}-{1}-{2}-{3}-{4}-{5}", modType, moduleDefName, modulePermID, 
                                                                     channelID, auxID, paramID);

            lock (_lock)
            {
                if (_presetDataList.Contains(result))
                {
                    EvlerioDSPDataValue value = (EvlerioDSPDataValue)(_presetDataList[result]);
                    if (value != null)
                    {
                        return value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Without an attached device nothing is pushed and nothing is logged; otherwise each
        /// value's UpdateDataValue is called.
        /// </summary>
        public void ApplyAllValuesToProxy()
        {
            if (_deviceID == null)
            {
                return;
            }

            if (_presetDataList != null && _presetDataList.Count > 0)
            {
                EvlerioDSPDataValue dataItem;
                foreach (string key in _presetDataList.Keys)
                {
                    dataItem = (EvlerioDSPDataValue)(_presetDataList[key]);
                    if (dataItem != null)
                    {
                        dataItem.UpdateDataValue();
                    }
                }
            }
        }

        /// <summary>
        /// A missing device is logged here; each value's GetDataValue is then called, and its
        /// result is not kept.
        /// </summary>
        public void ReadAllValuesFromProxy()
        {
            if (_deviceID == null)
            {
                EvlerioLogger.Log(2, "DSPPreset->ReadAllValuesFromProxy: Null device ID. Operation aborted");
                return;
            }

            if (_presetDataList != null && _presetDataList.Count > 0)
            {
                EvlerioDSPDataValue dataItem;
                foreach (string key in _presetDataList.Keys)
                {
                    dataItem = (EvlerioDSPDataValue)(_presetDataList[key]);
                    if (dataItem != null)
                    {
                        dataItem.GetDataValue();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the value from the table and unsubscribes it, but neither cleans it up nor
        /// releases its proxy; the caller keeps it.
        /// </summary>
        public void RemoveDataItem(EvlerioDSPDataValue dataItem)
        {
            lock (_lock)
            {
                if (_presetDataList.Contains(dataItem.GeneratePresetObjectKey()))
                {
                    _presetDataList.Remove(dataItem.GetPresetObjectKey());
                }

                dataItem.DataModified -= new ObjectModifiedEventHandler(dataItemDataModifiedHandler);
            }
        }

        /// <summary>
        /// Rebuilds the table. Values with a different permanent module ID get modID and a
        /// regenerated key, and the rest keep their key. Null entries are dropped and an empty
        /// table is left untouched. If two values end up with the same key, Hashtable.Add throws
        /// ArgumentException and the old table stays, though values already updated keep their new
        /// ID.
        /// </summary>
        public void UpdateModuleID(ushort modID)
        {
            EvlerioDSPDataValue dataItem;

            Hashtable newtable = new Hashtable();

            if (_presetDataList != null && _presetDataList.Count > 0)
            {
                foreach (string key in _presetDataList.Keys)
                {
                    dataItem = (EvlerioDSPDataValue)(_presetDataList[key]);
                    if (dataItem != null)
                    {
                        if (dataItem.GetModulePermID() != modID)
                        {
                            dataItem.UpdateModuleID(modID);
                            newtable.Add(dataItem.GeneratePresetObjectKey(), dataItem);
                        }
                        else
                        {
                            newtable.Add(key, dataItem);
                        }
                    }
                }

                _presetDataList = newtable;
            }
        }




        public uint GetPresetID()
        {
            return _presetID;
        }

        public string GetPresetName()
        {
            return _presetName;
        }

        public string GetPresetHashCode()
        {
            return _presetHashcode;
        }

        public EvlerioDeviceID GetDeviceID()
        {
            return _deviceID;
        }        


        public void SetPresetID(uint id)
        {
            _presetID = id;
        }

        public void SetPresetName(string name)
        {
            _presetName = name;
        }


        ///////////////////////////////////////////////////////////
        // EvlerioDSPValueObject Modified Handler 
        ///////////////////////////////////////////////////////////
        private void dataItemDataModifiedHandler(object sender, EvlerioEventArgs e)
        {
            // Runs on whichever thread raised the value's event. Dispatcher.Invoke runs the
            // UI-thread handler and waits for it, so the caller blocks until the preset's own
            // modified callback has run.
            Dispatcher.Invoke(new UIObjectModifiedHandler(uiThread_DataItemModifiedHeandler));
        }

        private void uiThread_DataItemModifiedHeandler()
        {
            invokeObjectModifiedCallback();
        }
    }
}
