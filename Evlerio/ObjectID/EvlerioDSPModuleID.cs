/*
 * Identifies a DSP module by a device physical ID, a numeric module ID and a module definition
 * name, plus a component ID type. LoadXML reads the name and ID from the MN and MID attributes of
 * the current element, and UpdateXML writes them back as attributes followed by the end of the
 * start tag. IsTheSame, IsSimilar and Copy take an EvlerioDSPParameterID and read its protected
 * fields directly, which C# allows only because that type derives from this one.
 */
namespace Evlerio.ObjectID
{
    using System;
    using System.Xml.XPath;
    using System.IO;

    using Evlerio.Utilities;

    public class EvlerioDSPModuleID
    {
        private const string XML_PRESET_MODULE_NAME = "MN";
        private const string XML_PRESET_MODULE_ID = "MID";

        protected uint _dspCompID;
        protected ulong _devicePhysicalID;
        protected ushort _dspModulePermID;
        protected string _dspModuleDefName;

        public EvlerioDSPModuleID()
        {}

        public virtual void LoadXML(XPathNavigator nav)
        {
            LoadXMLAttribute(nav);
        }

        /// <summary>
        /// A MID above 65535 or one that is not a number makes Convert.ToUInt16 throw; an absent
        /// MID leaves the previous ID in place.
        /// </summary>
        public virtual void LoadXMLAttribute(XPathNavigator nav)
        {
            _dspModuleDefName = nav.GetAttribute(XML_PRESET_MODULE_NAME, string.Empty);

            string modID = nav.GetAttribute(XML_PRESET_MODULE_ID, string.Empty);
            if(modID != null && modID != "")
                _dspModulePermID = Convert.ToUInt16(modID);

        }

        public virtual void UpdateXMLAttributes(FileStream fs)
        {
            // Each attribute is prefixed by a space, e.g. name EQ and ID 5 give the text  MN="EQ"
            // MID="5".
            string tmp = null;
            // V2 Additions
            // Module Name and ID
            if(_dspModuleDefName != null && _dspModuleDefName != "")
                tmp += string.Format(" {0}=\"{1}\"", XML_PRESET_MODULE_NAME, _dspModuleDefName);

            // Zero is treated as no ID and is not written, so a loaded MID="0" disappears on the
            // next write.
            if(_dspModulePermID != 0 )
                tmp += string.Format(" {0}=\"{1}\"", XML_PRESET_MODULE_ID, _dspModulePermID);


            // Append space between the beginning element and this attribute
            EvlerioUtility.FileAddText(fs, tmp);
        }

        public virtual void UpdateXML(FileStream fs)
        {
            UpdateXMLAttributes(fs);

            // The ">" closes the start tag, so the caller must already have written its opening
            // "<name" and any earlier attributes.
            EvlerioUtility.FileAddText(fs, ">\n");
        }

        /// <summary>
        /// Matches on device physical ID and module ID only; the definition name and component ID
        /// type are ignored.
        /// </summary>
        public virtual bool IsTheSame(EvlerioDSPParameterID dspid)
        {
            if(IsTheSameDevice(dspid._devicePhysicalID) == false
                ||IsTheSameModule(dspid._dspModulePermID) == false)
                return false;

            return true;
        }

        public virtual bool IsSimilar(EvlerioDSPParameterID dspid)
        {
            // String equality here is ordinal and case-sensitive, and two null names count as
            // similar.
            return (dspid.GetModuleDefinitionName() == _dspModuleDefName);          
        }

        private bool IsTheSameDevice(ulong deviceid)
        {
            return (_devicePhysicalID == deviceid);          
        }
     
        private bool IsTheSameModule(ushort id)
        {
            return (id == _dspModulePermID);
        }

        public virtual void Copy( EvlerioDSPParameterID dspid)
        {
            if(dspid == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioDSPModuleID->Copy: Null DSP ID");
                return;
            }

            _devicePhysicalID  = dspid._devicePhysicalID;
            _dspModulePermID    = dspid._dspModulePermID;

            // String.Copy gives this instance its own string object rather than sharing the
            // source's reference.
            if(dspid._dspModuleDefName != null)
                 _dspModuleDefName   = String.Copy(dspid._dspModuleDefName);
            else
                _dspModuleDefName = null;

            _dspCompID      = dspid._dspCompID;
        }

        public ulong GetDevicePhysicalID()
        {
            return _devicePhysicalID;
        }

        public ushort GetModulePermID()
        {
            return _dspModulePermID;
        }

        public string GetModuleDefinitionName()
        {
            return _dspModuleDefName;
        }

        public uint GetDSPComponentIDType()
        {
            return _dspCompID;
        }

        public void SetDevicePhysicalID(ulong id)
        {
            _devicePhysicalID = id;
        }

        public void SetModulePermID(ushort id)
        {
            _dspModulePermID = id;
        }

        public void SetModuleDefinitionName(string name)
        {
            _dspModuleDefName = name;
        }

        public void SetDSPComponentIDType(uint id)
        {
            _dspCompID = id;
        }
    }
}
