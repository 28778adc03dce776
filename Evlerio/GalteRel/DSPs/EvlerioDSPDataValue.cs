/*
 * Holds one DSP parameter's preset value and a keyed set of third-party controls, and saves both
 * as XML. EvlerioDSPDataValue keeps a local value that it keeps in step with a shared proxy object
 * in both directions. SetDataValue pushes a change out through the proxy, while the proxy's
 * DSPValueUpdate event and polling through GetDataValue bring changes in. Each of these three
 * paths raises DataModified only when the value actually differs. DSP3rdPartyList stores
 * DSP3rdPartyControl items in a Hashtable keyed by a six-part identity string, and most access to
 * it goes through one lock object. Items are created on demand, cloned, written to XML and binary,
 * and rekeyed when the module's permanent ID changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.IO;

using System.Xml.XPath;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.Event;
using Evlerio.GalteRel.Systems;
using Evlerio.GalteRel.Controls;

using Evlerio.EvlerioProxys;



namespace Evlerio.GalteRel.DSPs
{
    /// <summary>
    /// A parameter identity from the base class paired with one integer value, which is mirrored to
    /// and from the device through an optional proxy.
    /// </summary>
    public class EvlerioDSPDataValue : EvlerioDSPParameterID
    {
        public const string XML_DATA_ITEM_NODE = "DSP_V";										// xml data item node
        const string XML_PRESET_VALUE = "V";

        public const int PRESET_DATA_FLAG_OFFSET = 0x200;
        public const int PRESET_DATA_VALUE_OFFSET = 0x1000;    // data offset used for storing parameter data inside preset
        public const int PRESET_DATA_MAX_NAME = 32;    //32 bytes ASCII text
        public const int PRESET_DATA_MAX_ID = 32; //32bytes for unique id


        private int _value;                                 // stereo 24bits left & right
        /// <summary>
        /// Set only by GeneratePresetObjectKey; GetPresetObjectKey returns null until that has been
        /// called.
        /// </summary>
        private string _presetObjectKey;               // unique key         

        /// <summary>
        /// May be shared with other objects, because AttachProxyObject reuses any proxy already
        /// registered under the same DSP object key.
        /// </summary>
        private EvlerioDSPProxyObject _proxy;                   // proxy object for connection with firmware

        public event ObjectModifiedEventHandler DataModified;

        //  construct
        public EvlerioDSPDataValue()
        {

        }

        // clone
        public void Clone(EvlerioDSPDataValue obj)
        {
            // A null target is logged and ignored, so the caller's object stays untouched.
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDSPDataValue->Clone: Null object passed in");
                return;
            }

            // Copies the six identity fields and the value, but not the proxy, the preset key or
            // the DataModified subscribers, so the copy starts detached from the device.
            obj._dspModuleDefName = _dspModuleDefName;
            obj._dspModulePermID = _dspModulePermID;
            obj._dspModuleType = _dspModuleType;
            obj._dspChannelID = _dspChannelID;
            obj._dspAuxID = _dspAuxID;
            obj._dspParameterID = _dspParameterID;

            obj._value = _value;
        }

        public void Cleanup()
        {
            // Detaches only the handler; unlike ReleaseProxyObject, the proxy reference is kept,
            // so GetDataValue still reads from it afterwards.
            if (_proxy != null)
            {
                _proxy.DSPValueUpdate -= new ValueChangedEventHandler(netThreadDSPValueUpdateHandler);
            }
        }

        // load xml attribute
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            string str;
            int v;

            base.LoadXMLAttribute(nav);

            // A missing or empty V attribute leaves _value as it was, which pairs with
            // UpdateXMLAttributes leaving out a zero value.
            str = nav.GetAttribute(XML_PRESET_VALUE, string.Empty);
            if ((str != null) && (str != ""))
            {
                // Convert.ToInt32 throws FormatException or OverflowException when the attribute
                // is not a valid 32-bit integer.
                v = Convert.ToInt32(str);
                _value = v;
            }

            return;
        }

        //	Update XML Attribute
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string str = null;
            base.UpdateXMLAttributes(fs);

            // Zero is not written, so a value of 0 only round-trips because a new object already
            // starts at 0.
            if (_value != 0)
                str += string.Format(" {0}=\"{1}\"", XML_PRESET_VALUE, _value);

            EvlerioUtility.FileAddText(fs, str);
        }

        // update XML
        public override void UpdateXML(FileStream fs)
        {
            string str = null;

            // The element is written as "<DSP_V", then the base and value attributes, then
            // "></DSP_V>", giving for example <DSP_V … V="5"></DSP_V>.
            str = String.Format("<{0}", XML_DATA_ITEM_NODE);
            EvlerioUtility.FileAddText(fs, str);
            UpdateXMLAttributes(fs);

            str = String.Format("></{0}>\n", XML_DATA_ITEM_NODE);
            EvlerioUtility.FileAddText(fs, str);
        }

        public string GeneratePresetObjectKey()
        {
            // The key is built in the order type, definition name, permanent ID, channel, aux,
            // parameter; type 3, name "Gain", perm 7, channel 1, aux 0 and parameter 2 give
            // "3-Gain-7-1-0-2".
            _presetObjectKey = String.Format("{0}-{1}-{2}-{3}-{4}-{5}",
                                        _dspModuleType,
                                        _dspModuleDefName, _dspModulePermID,
                                        _dspChannelID, _dspAuxID,
                                        _dspParameterID);
            return _presetObjectKey;
        }


        /// <summary>
        /// Any earlier proxy is released first, so the handler is never subscribed twice to the old
        /// proxy.
        /// </summary>
        public void AttachProxyObject(EvlerioDeviceID deviceID)
        {
            if (_proxy != null)
            {
                ReleaseProxyObject();
                _proxy = null;
            }

            // With no device, the object is left with no proxy and reads and writes stay local.
            if (deviceID == null)
                return;

            // The physical device ID must be set before GenerateDSPObjectKey, so the lookup key
            // refers to this device.
            SetDevicePhysicalID(deviceID.GetDeviceID());


            _proxy = EvlerioDSPProxyObject.GetProxyObject(GenerateDSPObjectKey());
            if (_proxy == null)
            {
                // A new proxy is seeded with the current local value and then asked to check
                // whether the device is online.
                _proxy = new EvlerioDSPProxyObject();

                _proxy.Initialize(deviceID, this, _value);

                _proxy.CheckOnlineStatus();
            }

            if (_proxy != null)
            {
                // Subscribes whether the proxy was found or created, so remote value changes reach
                // netThreadDSPValueUpdateHandler.
                _proxy.DSPValueUpdate += new ValueChangedEventHandler(netThreadDSPValueUpdateHandler);
            }
        }

        public void ReleaseProxyObject()
        {
            if (_proxy != null)
            {
                _proxy.DSPValueUpdate -= new ValueChangedEventHandler(netThreadDSPValueUpdateHandler);
                _proxy = null;
            }
        }

        /// <summary>
        /// Changes only the permanent ID; _presetObjectKey keeps its old text until
        /// GeneratePresetObjectKey is called again.
        /// </summary>
        public void UpdateModuleID(ushort modID)
        {
            _dspModulePermID = modID;
        }

        //  invoke callback
        private void invokeDataModifiedEvent()
        {
            if (DataModified != null)
            {
                DataModified(this, new EvlerioEventArgs());
            }
        }

        public string GetPresetObjectKey()
        {
            return _presetObjectKey;
        }

        /// <summary>
        /// Polls the proxy when one is attached: it returns the UI default value when the proxy
        /// reports IsNoRead, and the proxy's UI value otherwise.
        /// </summary>
        public int GetDataValue()
        {
            int currentValue = _value;

            if (_proxy != null)
            {
                currentValue = _proxy.IsNoRead() ? _proxy.GetUIDefaultValue() : _proxy.GetUIValue();
            }

            // A plain read can therefore change _value and raise DataModified when the device
            // value has moved since the last read.
            if (currentValue != _value)
            {
                _value = currentValue;
                invokeDataModifiedEvent();
            }

            return _value;
        }

        public void SetDataValue(int value)
        {
            // Writing the same value again does nothing: nothing is sent to the network and no
            // event fires.
            if (_value != value)
            {
                _value = value;
                UpdateDataValue();

                invokeDataModifiedEvent();
            }
        }

        public void UpdateDataValue()
        {
            if (_proxy != null)
            {
                // Sends the current local value through the proxy; with no proxy attached the
                // change stays local.
                _proxy.UpdateNetwork(_value, 1);
            }
        }

        // network value update handler
        private void netThreadDSPValueUpdateHandler(object sender, EvlerioDSPProxyValueChangedEventArgs e)
        {
            int currentDataValue = e._value;

            if (currentDataValue != _value)
            {
                _value = currentDataValue;

                invokeDataModifiedEvent();
            }
        }

        /// <summary>
        /// Returns the proxy's UI value directly, without the IsNoRead check and without updating
        /// _value; -99999 means no proxy is attached.
        /// </summary>
        public int QCGetRawDataValue()
        {
            if (_proxy != null)
            {
                return _proxy.GetUIValue();
            }
            else
                return -99999;
        }

    }

    /// <summary>
    /// A thread-guarded collection of DSP3rdPartyControl items keyed by their generated control
    /// key, with XML, binary, naming and module-ID operations over the whole set.
    /// </summary>
    public class DSP3rdPartyList : EvlerioBaseObject
    {
        public const string XML_3RD_PARTY_LIST_NODE = "DSP_3RDPARTY_LIST";

        /// <summary>
        /// Maps the key string from Generate3rdPartyControlKey to its DSP3rdPartyControl;
        /// AddDataItem keeps the keys unique.
        /// </summary>
        private Hashtable _3rdPartyControlList = new Hashtable();
        private object _lock = new object();

        //  construct
        public DSP3rdPartyList()
        {

        }

        /// <summary>
        /// Empties the target's list first, then gives it a fresh copy of each item made through
        /// DSP3rdPartyControl.Clone, so the two lists share no item objects.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP3rdPartyList->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);

            DSP3rdPartyList thisObj = (DSP3rdPartyList)obj;

            // Clearing drops the target's entries without calling their Cleanup.
            if (thisObj._3rdPartyControlList != null)
                thisObj._3rdPartyControlList.Clear();

            lock (_lock)
            {
                if (_3rdPartyControlList != null && _3rdPartyControlList.Count > 0)
                {
                    foreach (DSP3rdPartyControl dataItem in _3rdPartyControlList.Values)
                    {
                        if (dataItem != null)
                        {
                            DSP3rdPartyControl newDataItem = new DSP3rdPartyControl();
                            dataItem.Clone(newDataItem);

                            thisObj.AddDataItem(newDataItem);
                        }
                    }
                }
            }
        }

        // cleanup
        public override void Cleanup()
        {
            ClearControlObject();
            //  remove object from cache
            base.Cleanup();
        }

        // load XML
        public override void LoadXML(XPathNavigator nav)
        {
            XPathNavigator chldNav = null;
            XPathNodeIterator it = null;
            DSP3rdPartyControl dataItem;

            base.LoadXML(nav);

            // Does not clear existing entries first, so loading adds to the current list, and
            // items whose key already exists are skipped by AddDataItem.
            lock (_lock)
            {
                // Reads only direct DSP_3RD_PARTY child elements; each one becomes a new control
                // loaded from its own cloned navigator.
                it = nav.Select("./DSP_3RD_PARTY");
                while (it.MoveNext())
                {
                    chldNav = it.Current.Clone();
                    dataItem = new DSP3rdPartyControl();
                    dataItem.LoadXML(chldNav);
                    AddDataItem(dataItem);
                }
            }
        }

        //  load xml attribute
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);

            return;
        }

        // update XML
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // The list element opens here, the base class writes its part, then each item writes
            // its own XML before the closing tag.
            string str = String.Format("<{0}", XML_3RD_PARTY_LIST_NODE);
            EvlerioUtility.FileAddText(fs, str);

            // update base object
            base.UpdateXML(fs, fullPreset, fullControl);

            DSP3rdPartyControl dataItem;

            lock (_lock)
            {
                //    item contents
                if (_3rdPartyControlList != null && _3rdPartyControlList.Count > 0)
                {
                    // Items are written in Hashtable enumeration order, not in the order they were
                    // added.
                    foreach (string obj in _3rdPartyControlList.Keys)
                    {
                        dataItem = (DSP3rdPartyControl)_3rdPartyControlList[obj];
                        if (dataItem != null)
                        {
                            dataItem.UpdateXML(fs);
                        }
                    }
                }
            }

            str = String.Format("</{0}>\n", XML_3RD_PARTY_LIST_NODE);
            EvlerioUtility.FileAddText(fs, str);
        }

        //	Update XML Attribute
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string str = null;
            base.UpdateXMLAttributes(fs);

            EvlerioUtility.FileAddText(fs, str);
        }

        //  add object
        public void AddDataItem(DSP3rdPartyControl dataItem)
        {
            // The key is generated outside the lock; RemoveDataItem and ClearControlObject later
            // look items up with Get3rdPartyControKey, so that must return this same key.
            string itemKey = dataItem.Generate3rdPartyControlKey();

            lock (_lock)
            {
                // A duplicate key is ignored silently, keeping the first item and avoiding the
                // exception Hashtable.Add would throw.
                if (!_3rdPartyControlList.Contains(itemKey))
                {
                    _3rdPartyControlList.Add(itemKey, dataItem);
                }
            }
        }

        //  clear the group
        public void ClearControlObject()
        {
            // Calls Cleanup on every item before emptying the table, while the lock is held.
            lock (_lock)
            {
                if (_3rdPartyControlList != null && _3rdPartyControlList.Count > 0)
                {
                    DSP3rdPartyControl dataItem;
                    foreach (string obj in _3rdPartyControlList.Keys)
                    {
                        dataItem = (DSP3rdPartyControl)_3rdPartyControlList[obj];
                        if (dataItem != null)
                        {
                            dataItem.Cleanup();
                        }
                    }
                    _3rdPartyControlList.Clear();
                }
            }
        }

        // clear the object on parameter
        public void ClearControlObject(string moduleDefName,
                                            ushort modulePermID,
                                            ushort moduleType,
                                            ushort channelID,
                                            ushort auxID,
                                            ushort paramID)
        {
            DSP3rdPartyControl dataItem = SearchDataItem(moduleDefName, modulePermID,
                                            moduleType,
                                            channelID,
                                            auxID,
                                            paramID);

            // The entry is removed under the lock, but the item's Cleanup runs after the lock is
            // released.
            if (dataItem != null)
            {
                string key = dataItem.Get3rdPartyControKey();

                lock (_lock)
                {
                    if (_3rdPartyControlList.Contains(key))
                    {
                        _3rdPartyControlList.Remove(key);
                    }
                }
                dataItem.Cleanup();
            }
        }

        // clear all objects and release their names
        public void ClearControlObjectName(EvlerioUniqueObjectName nameChecker, ref int objectCount)
        {
            lock (_lock)
            {
                // With a null nameChecker nothing is cleared; otherwise each non-null item's name
                // is released, the item is cleaned up and objectCount drops by one.
                if (nameChecker != null && _3rdPartyControlList != null && _3rdPartyControlList.Count > 0)
                {
                    DSP3rdPartyControl dataItem;
                    foreach (string obj in _3rdPartyControlList.Keys)
                    {
                        dataItem = (DSP3rdPartyControl)_3rdPartyControlList[obj];
                        if (dataItem != null)
                        {
                            nameChecker.RemoveObjectName(dataItem._3rdPartyName);
                            dataItem.Cleanup();
                            objectCount--;
                        }
                    }
                    _3rdPartyControlList.Clear();
                }
            }
        }

        // has data object in preset file
        public bool HasData()
        {
            // Reads without taking the lock.
            return ((_3rdPartyControlList != null) && (_3rdPartyControlList.Count > 0));
        }

        // search object, if not found create and add a new one
        public DSP3rdPartyControl LocateDataItem(string moduleDefName, ushort modulePermID,
                                            ushort modType,
                                            ushort channelID,
                                            ushort auxID,
                                            ushort paramID)
        {
            // Returns the existing item when the six-part key matches; otherwise it builds,
            // registers and returns a new one.
            DSP3rdPartyControl dataItem = SearchDataItem(moduleDefName, modulePermID, modType, channelID, auxID, paramID);

            if (dataItem != null)
                return dataItem;
            else
            {
                //  Not Exist
                dataItem = new DSP3rdPartyControl();
                // Each identity field is set before the key is generated, because the key is built
                // from them.
                dataItem.SetModuleDefinitionName(moduleDefName);
                dataItem.SetModulePermID(modulePermID);
                dataItem.SetModuleType(modType);
                dataItem.SetChannelID(channelID);
                dataItem.SetAuxID(auxID);
                dataItem.SetParameterID(paramID);
                dataItem.Generate3rdPartyControlKey();

                AddDataItem(dataItem);
                return dataItem;
            }
        }

        // search object, if not found create and add a new one
        public DSP3rdPartyControl LocateDataItem(EvlerioDSPControlID controlID)
        {
            // Same lookup-or-create as the overload above, but the new item gets its fields from
            // the DSP3rdPartyControl constructor that takes a control ID.
            DSP3rdPartyControl dataItem = SearchDataItem(controlID.GetModuleDefinitionName(), controlID.GetModulePermID(),
                                            controlID.GetModuleType(),
                                            controlID.GetChannelID(),
                                            controlID.GetAuxID(),
                                            controlID.GetParameterID());
            if (dataItem != null)
                return dataItem;
            else
            {
                //  Not Exist
                dataItem = new DSP3rdPartyControl(controlID);
                AddDataItem(dataItem);
                return dataItem;
            }
        }


        // search object, if fail return null
        public DSP3rdPartyControl SearchDataItem(string moduleDefName, ushort modulePermID,
                                            ushort modType,
                                            ushort channelID,
                                            ushort auxID,
                                            ushort paramID)
        {
            // A match happens only if the stored key has the same
            // "type-name-perm-channel-aux-param" order and formatting, e.g. "3-Gain-7-1-0-2".
            string key = String.Format("{0}-{1}-{2}-{3}-{4}-{5}", modType, moduleDefName, modulePermID,
                                        channelID, auxID, paramID);

            lock (_lock)
            {
                if (_3rdPartyControlList.Contains(key))
                {
                    DSP3rdPartyControl dataItem = (DSP3rdPartyControl)_3rdPartyControlList[key];
                    // A key that maps to a null value is reported as not found.
                    if (dataItem != null)
                        return dataItem;
                }
            }
            return null;
        }

        public DSP3rdPartyControl SearchDataItem(EvlerioDSPControlID controlID)
        {
            string key = String.Format("{0}-{1}-{2}-{3}-{4}-{5}", controlID.GetModuleType(),
                                            controlID.GetModuleDefinitionName(), controlID.GetModulePermID(),
                                            controlID.GetChannelID(), controlID.GetAuxID(),
                                            controlID.GetParameterID());

            lock (_lock)
            {
                if (_3rdPartyControlList.Contains(key))
                {
                    DSP3rdPartyControl dataItem = (DSP3rdPartyControl)_3rdPartyControlList[key];
                    if (dataItem != null)
                        return dataItem;
                }
            }
            return null;
        }

        //  remove object from list
        public void RemoveDataItem(DSP3rdPartyControl dataItem)
        {
            // Uses the key stored in the item, so an item rekeyed elsewhere without updating the
            // table is not found here.
            string itemKey = dataItem.Get3rdPartyControKey();
            lock (_lock)
            {
                if (_3rdPartyControlList.Contains(itemKey))
                {
                    _3rdPartyControlList.Remove(itemKey);
                }
            }
        }

        // Update Module ID
        public void UpdateModuleID(ushort modID)
        {
            DSP3rdPartyControl obj;
            // Keys include the permanent ID, so the table is rebuilt: items whose ID changes get
            // the new ID and a regenerated key, while the rest keep their old key.
            Hashtable newList = new Hashtable();

            if (_3rdPartyControlList != null && _3rdPartyControlList.Count > 0)
            {
                foreach (string key in _3rdPartyControlList.Keys)
                {
                    obj = (DSP3rdPartyControl)_3rdPartyControlList[key];

                    // Null entries are dropped from the rebuilt table.
                    if (obj != null)
                    {
                        if (obj.GetModulePermID() != modID)
                        {
                            obj.UpdateModuleID(modID);
                            // Hashtable.Add throws on a duplicate, so the regenerated keys must
                            // stay distinct from each other and from the kept ones.
                            newList.Add(obj.Generate3rdPartyControlKey(), obj);
                        }
                        else
                        {
                            newList.Add(key, obj);
                        }
                    }
                }

                // reassign the list
                _3rdPartyControlList = newList;
            }
        }

        /// <summary>
        /// Registers each item's name with nameChecker and counts only names that were newly added;
        /// a name already in use is logged and not counted.
        /// </summary>
        public void Reconstruct3rdPartyControlName(EvlerioUniqueObjectName nameChecker, ref int numOfControl)
        {
            if (_3rdPartyControlList != null && _3rdPartyControlList.Count > 0)
            {
                DSP3rdPartyControl dataItem;
                foreach (string obj in _3rdPartyControlList.Keys)
                {
                    dataItem = (DSP3rdPartyControl)_3rdPartyControlList[obj];
                    if (dataItem != null)
                    {
                        if (!nameChecker.IsObjectNameUsed(dataItem._3rdPartyName))
                        {
                            numOfControl++;
                            nameChecker.AddObjectName(dataItem._3rdPartyName);
                        }
                        else
                        {
                            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("DSP3rdPartyList->Reconstruct3rdPartyControlName: Duplicate name detected {0}", dataItem._3rdPartyName));
                        }
                    }
                }
            }
        }

        // write data out
        public bool Write3rdPartyData(DSPParameterDefinition[] paramDefsCache, BinaryWriter rdPartyWriter, ref uint index)
        {
            // The same index is passed by reference through every item in Hashtable order, so each
            // write continues from where the previous item left off; the result is always true.
            if (_3rdPartyControlList != null && _3rdPartyControlList.Count > 0)
            {
                DSP3rdPartyControl dataItem;
                foreach (string obj in _3rdPartyControlList.Keys)
                {
                    dataItem = (DSP3rdPartyControl)_3rdPartyControlList[obj];
                    if (dataItem != null)
                    {
                        dataItem.Write3rdPartyData(paramDefsCache, rdPartyWriter, ref index);
                    }
                }

            }

            return true;
        }
    }
}
