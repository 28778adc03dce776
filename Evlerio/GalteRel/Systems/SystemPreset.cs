/*
 * Holds a fixed table of device presets, one slot per index below X_MAX_DEVICE_PRESET. Each slot
 * has an enabled flag, a name and a mute flag, and the table also records the last preset IDs
 * applied online and offline. Slots are filled from PROJECT_PRESET XML elements, written back in
 * the same form, changed through AddSystemPreset and ClearSystemPreset (which raise
 * PresetModified), and looked up by ID or by name. The static readers and PreparePresetData share
 * one byte layout: byte 0 is the enable flag, bytes 1 to 32 the name, bytes 33 to 64 a hash string
 * and byte 65 the mute flag. Setting either last-applied ID raises PresetApplied.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.XPath;
using Evlerio.ObjectID;
using Evlerio.Network;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel.Systems
{
    public class SystemPreset : EvlerioBaseObject
    {
        #region Private data members
        //
        // Constant
        //
        public const string XML_PRESET_NODE = "PROJECT_PRESET";

        /// <summary>
        /// Attribute names that LoadXML reads and UpdateXML writes on each PROJECT_PRESET element.
        /// </summary>
        private const string XML_PRESET_NAME = "NAME";
        private const string XML_PRESET_ID = "ID";
        /// <summary>
        /// Present, with value TRUE, only for a preset that is not muted, so the stored attribute
        /// is the inverse of _presetMute.
        /// </summary>
        private const string XML_PRESET_RELAY_NOMUTE = "NOMUTE";
        private const string XML_LAST_ONLINE = "ONLINE";
        private const string XML_LAST_OFFLINE = "OFFLINE";
        //
        // Events
        //
        public event ObjectSelectedEventHandler PresetModified;
        /// <summary>
        /// PresetModified fires on add, clear and SetPresetModified; PresetApplied fires when
        /// either last-applied ID is set.
        /// </summary>
        public event ObjectSelectedEventHandler PresetApplied;

        /// <summary>
        /// Three parallel arrays indexed by preset ID. Most queries treat a slot as in use only
        /// when it is enabled and also has a non-empty name.
        /// </summary>
        private bool[] _presetEnable = new bool[EvlerioConstant.X_MAX_DEVICE_PRESET];
        private string[] _presetNames = new string[EvlerioConstant.X_MAX_DEVICE_PRESET];
        private bool[] _presetMute = new bool[EvlerioConstant.X_MAX_DEVICE_PRESET];

        /// <summary>
        /// Both start at X_CURRENT_PRESET_ID; the name getters return a name only for IDs below
        /// X_MAX_DEVICE_PRESET.
        /// </summary>
        private uint _lastAppliedOnlinePreset = EvlerioConstant.X_CURRENT_PRESET_ID;
        private uint _lastAppliedOfflinePreset = EvlerioConstant.X_CURRENT_PRESET_ID;
        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public SystemPreset()
            : base()
        {
            int i;

            // Every slot starts disabled, unnamed and muted, the same state that ClearSystemPreset
            // restores.
            for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
            {
                _presetEnable[i] = false;
                _presetNames[i] = null;
                _presetMute[i] = true;
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();
        }

        /// <summary>
        /// Use XPathNavigator to parse XML to get object initialization values
        /// </summary>
        /// <param name="nav">XPathNavigator</param>
        public override void LoadXML(XPathNavigator nav)
        {
            XPathNavigator infoNav = null;
            XPathNodeIterator infoIterator = null;
            string name;
            string mute;
            UInt32 pid = EvlerioConstant.X_CURRENT_PRESET_ID;

            // Each PROJECT_PRESET child of nav fills the slot given by its ID attribute, and
            // out-of-range IDs are ignored. Slots not mentioned in the XML keep their current
            // contents, so loading adds to the table rather than resetting it.
            infoIterator = nav.Select("./" + XML_PRESET_NODE);

            while (infoIterator.MoveNext())
            {
                infoNav = infoIterator.Current.Clone();

                name = infoNav.GetAttribute(XML_PRESET_NAME, string.Empty);
                mute = infoNav.GetAttribute(XML_PRESET_RELAY_NOMUTE, string.Empty);

                string tmp = infoNav.GetAttribute(XML_PRESET_ID, string.Empty);
                if (tmp != null && tmp != "")
                {
                    // Convert.ToUInt32 throws FormatException or OverflowException for text that
                    // is not a valid unsigned number.
                    pid = System.Convert.ToUInt32(tmp);
                }

                if (pid >= 0 && pid < EvlerioConstant.X_MAX_DEVICE_PRESET)
                {
                    _presetEnable[pid] = true;
                    _presetNames[pid] = name;
                    // A preset is muted unless NOMUTE is exactly TRUE: NOMUTE="TRUE" gives
                    // _presetMute false, and a missing attribute gives true.
                    _presetMute[pid] = (mute == null || mute != "TRUE") ? true : false;
                }
            }
        }

        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            int i;
            string temp = null;

            // Writes one element per enabled slot, in ID order, such as <PROJECT_PRESET ID="3"
            // NAME="Hall" NOMUTE="TRUE"></PROJECT_PRESET>. NAME is left out when empty and
            // XML-escaped otherwise, and NOMUTE appears only for unmuted presets, so LoadXML reads
            // back the same flags.
            for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
            {
                if (_presetEnable[i] == true)
                {
                    temp = string.Format("<{0}", XML_PRESET_NODE);
                    temp += string.Format(" {0}=\"{1}\"", XML_PRESET_ID, i);

                    if (_presetNames[i] != null && _presetNames[i] != "")
                    {
                        temp += string.Format(" {0}=\"{1}\"", XML_PRESET_NAME, System.Security.SecurityElement.Escape(_presetNames[i]));
                    }

                    if (_presetMute[i] == false)
                    {
                        temp += string.Format(" {0}=\"{1}\"", XML_PRESET_RELAY_NOMUTE, "TRUE");
                    }

                    temp += string.Format("></{0}>\n", XML_PRESET_NODE);
                    EvlerioUtility.FileAddText(fs, temp);
                }
            }
        }

        public static byte GetPresetEnableFromData(byte[] presetData)
        {
            // Arrays of 64 bytes or fewer are rejected with 0xFF, the same byte PreparePresetData
            // writes for a disabled slot; otherwise byte 0 is returned unchanged.
            if (presetData == null || presetData.Length <= 64)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "SystemPreset->GetPresetEnableFromData: Null preset data. Operation aborted!");
                return (byte)0xFF;
            }

            return presetData[0];
        }

        public static string GetPresetNameFromData(byte[] presetData)
        {
            int i;
            char[] data = new char[32];

            if (presetData == null || presetData.Length <= 64)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "SystemPreset->GetPresetNameFromData: Null preset data. Operation aborted!");
                return null;
            }

            // Copies name bytes 1 to 32 as one char per byte and stops at a 0x00 or 0xFD byte,
            // which is left out of the result. The bytes 'A', 'B', 0x00 give "AB"; with no stop
            // byte all 32 bytes are used.
            for (i = 0; i < 32; i++)
            {
                data[i] = (char)presetData[i + 1];
                if (presetData[i + 1] == 0x0 || presetData[i + 1] == 0xFD)
                {
                    break;
                }
            }

            return (new string(data, 0, i));
        }

        public static string GetPresetHashCodeFromData(byte[] presetData)
        {
            int i;
            char[] data = new char[32];

            if (presetData == null || presetData.Length <= 64)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "SystemPreset->GetPresetNameFromData: Null preset data. Operation aborted!");
                return null;
            }

            // The same scan as GetPresetNameFromData, run over bytes 33 to 64, where
            // PreparePresetData stores the hash string.
            for (i = 0; i < 32; i++)
            {
                data[i] = (char)presetData[i + 1 + 32];
                if (presetData[i + 1 + 32] == 0x0 || presetData[i + 1 + 32] == 0xFD)
                {
                    break;
                }
            }

            return (new string(data, 0, i));
        }

        public void AddSystemPreset(uint presetID, string presetName, bool mute)
        {
            // An out-of-range ID is logged and ignored, and PresetModified is not raised.
            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("SystemPreset->AddSystemPreset: Invalid preset number \"{0}\"", presetID));
                return;
            }

            // Overwrites any existing slot; this method does not check that the name is unique,
            // which is what CheckPresetName does.
            _presetEnable[presetID] = true;
            _presetNames[presetID] = presetName;
            _presetMute[presetID] = mute;
            invokePresetModifiedCallback();
        }

        public void ClearSystemPreset(uint presetID)
        {
            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("SystemPreset->ClearSystemPreset: Invalid preset number \"{0}\"", presetID));
                return;
            }

            _presetEnable[presetID] = false;
            _presetNames[presetID] = null;
            _presetMute[presetID] = true;
            invokePresetModifiedCallback();
        }

        public string PreparePresetData(uint presetID, byte[] presetData, bool mute)
        {
            char[] name = new char[32];
            char[] hashcode = new char[32];

            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("SystemPreset->PreparePresetData: Invalid preset number \"{0}\"", presetID));
                return null;
            }

            if (presetData == null || presetData.Length <= 64)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "SystemPreset->PreparePresetData: Null preset data. Operation aborted!");
                return null;
            }

            // The enable byte is 0x00 for an enabled slot and 0xFF otherwise.
            presetData[0] = (_presetEnable[presetID] == true) ? (byte)0x00 : (byte)0xFF;

            // The name is cut to 32 chars, and the unused tail of name stays '\0', so "Hall" fills
            // bytes 1 to 4 and zeroes bytes 5 to 32. The (byte) cast keeps only the low 8 bits of
            // each char. With a null name, bytes 1 to 32 keep whatever the caller passed in.
            if (_presetNames[presetID] != null)
            {
                int copylen;

                copylen = (_presetNames[presetID].Length > 32) ? 32 : (_presetNames[presetID].Length);
                _presetNames[presetID].CopyTo(0, name, 0, copylen);
                int j;

                for (j = 0; j < 32; j++)
                {
                    presetData[j + 1] = (byte)name[j];
                }
            }

            // Byte 65 takes the mute argument, not the stored _presetMute: 0xFF when true and 0x00
            // when false.
            presetData[1 + 64] = (mute == true) ? (byte)0xFF : (byte)0x0;

            int i;

            // The hash field is filled with 0xFF before hashing, so the hash covers the buffer
            // with that field in a fixed state. The first 32 chars of the hash then replace those
            // bytes, padded with zeros if the hash is shorter; a null hash leaves the 0xFF bytes
            // in place.
            for (i = 0; i < 32; i++)
            {
                presetData[32 + i + 1] = (byte)0xFF;
            }

            string presetString = EvlerioUtility.GenerateArrayHashCode(presetData);

            if (presetString != null)
            {
                int copylen;

                copylen = (presetString.Length > 32) ? 32 : (presetString.Length);
                presetString.CopyTo(0, hashcode, 0, copylen);
                int j;

                for (j = 0; j < 32; j++)
                {
                    presetData[32 + j + 1] = (byte)hashcode[j];
                }
            }

            // Returns the full hash string, which may be longer than the 32 chars stored, or null
            // when the hash helper gave null.
            return presetString;
        }

        public string[] GetPresetList()
        {
            int i;
            int count = 0;

            // The first pass counts qualifying slots to size the array, and the second fills it in
            // slot order; enabled slots without a name are left out.
            for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
            {
                if (_presetEnable[i] == true && _presetNames[i] != null && _presetNames[i] != "")
                {
                    count++;
                }
            }

            string[] presetList = new string[count];
            i = 0;
            count = 0;

            for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
            {
                if (_presetEnable[i] == true && _presetNames[i] != null && _presetNames[i] != "")
                {
                    presetList[count++] = _presetNames[i];
                }
            }

            return presetList;
        }

        public bool IsPresetEnable(uint presetID)
        {
            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("SystemPreset->IsPresetEnable: Invalid preset number \"{0}\"", presetID));
                return false;
            }

            // Requires a non-empty name as well as the enabled flag, a stricter test than
            // GetPresetName uses.
            return (_presetEnable[presetID] == true && _presetNames[presetID] != null && _presetNames[presetID] != "");
        }

        public bool IsPresetMute(uint presetID)
        {
            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("SystemPreset->IsPresetMute: Invalid preset number \"{0}\"", presetID));
                return false;
            }

            return (_presetMute[presetID]);
        }

        public uint GetPresetIDFromName(string name)
        {
            uint i;

            for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
            {
                // An exact, case-sensitive match over enabled slots; the first match wins, and 70
                // is returned when nothing matches.
                if (_presetEnable[i] == true && _presetNames[i] == name)
                {
                    return i;
                }
            }

            return 70;
        }

        public string GetPresetName(uint presetID)
        {
            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("SystemPreset->AddSystemPreset: Invalid preset number \"{0}\"", presetID));
                return null;
            }

            // Returns the stored name of an enabled slot even when that name is null or empty.
            if (_presetEnable[presetID] == true)
            {
                return _presetNames[presetID];
            }

            return null;
        }

        /// <summary>
        /// Checks to see if the preset name is unique.
        /// </summary>
        /// <param name="name">Preset to check for</param>
        /// <returns>true if unique. false otherwise.</returns>
        public bool CheckPresetName(string name)
        {
            // A null name is reported as not unique.
            if (name == null)
            {
                return false;
            }

            uint i;

            for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
            {
                if (_presetEnable[i] == true && _presetNames[i] == name)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks to see if the preset name is unique.
        /// </summary>
        /// <param name="name">Preset to check for</param>
        /// <returns>true if unique. false otherwise.</returns>
        public bool CheckPresetName(uint presetID, string name)
        {
            if (name == null)
            {
                return false;
            }

            uint i;

            for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
            {
                // Skips the preset's own slot, so keeping the current name while editing preset 3
                // still passes.
                if (i != presetID && _presetEnable[i] == true && _presetNames[i] == name)
                {
                    return false;
                }
            }

            return true;
        }

        public uint GetNextPresetID()
        {
            uint i;

            for (i = 0; i < EvlerioConstant.X_MAX_DEVICE_PRESET; i++)
            {
                // Returns the first slot that is disabled or unnamed, so an enabled slot without a
                // name counts as free; returns 70 when every slot is taken.
                if (_presetEnable[i] == false || _presetNames[i] == null || _presetNames[i] == "")
                {
                    return i;
                }
            }

            return 70;
        }

        public void SetPresetModified()
        {
            // Raises PresetModified without changing any slot.
            invokePresetModifiedCallback();
        }

        /// <summary>
        /// Invokes the editing value changed event.
        /// </summary>
        private void invokePresetModifiedCallback()
        {
            if (PresetModified != null)
            {
                // The event args carry the object type, this instance and true.
                EvlerioObjectEditingEventArgs e = new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, true);
                PresetModified(this, e);
            }
        }

        /// <summary>
        /// Invokes the editing value changed event.
        /// </summary>
        private void invokePresetAppliedCallback()
        {
            if (PresetApplied != null)
            {
                EvlerioObjectEditingEventArgs e = new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, true);
                PresetApplied(this, e);
            }
        }


        public uint GetLastAppliedOnlinePreset()
        {
            return _lastAppliedOnlinePreset;
        }

        public string GetLastAppliedOnlinePresetName()
        {
            // An ID at or above X_MAX_DEVICE_PRESET gives null; an ID in range returns that slot's
            // name even if the slot is disabled.
            if (_lastAppliedOnlinePreset < EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                return _presetNames[_lastAppliedOnlinePreset];
            }

            return null;
        }

        public uint GetLastAppliedOfflinePreset()
        {
            return _lastAppliedOfflinePreset;
        }

        public string GetLastAppliedOfflinePresetName()
        {
            if (_lastAppliedOfflinePreset < EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                return _presetNames[_lastAppliedOfflinePreset];
            }

            return null;
        }

        public void SetLastAppliedOnlinePreset(uint presetID)
        {
            // Any ID is stored without a range check, and PresetApplied is raised for online and
            // offline changes alike.
            _lastAppliedOnlinePreset = presetID;

            if (PresetApplied != null)
            {
                invokePresetAppliedCallback();
            }
        }

        public void SetLastAppliedOfflinePreset(uint presetID)
        {
            _lastAppliedOfflinePreset = presetID;

            if (PresetApplied != null)
            {
                invokePresetAppliedCallback();
            }
        }
    }
}
