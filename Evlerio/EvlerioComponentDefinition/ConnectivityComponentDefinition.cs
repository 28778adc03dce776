namespace Evlerio.EvlerioComponentDefinition
{
    using System;
    using System.Collections.Generic;
    using System.Xml.XPath;
    
    using Evlerio.ObjectID;
    using Evlerio.Utilities;
    

    /// <summary>
    /// I/O pin component defintion
    /// </summary>
    public class ConnectivityComponentDefinition : ComponentDefinition
    {
        // Connectivity component definition attribute name
        // Connectivity component OEM name
        private const string COMPONENT_OEM_NAME = "OEM";
        // Connectivity component OEM 'Region'
        private const string COMPONENT_REGION_NAME = "REGION";

        /// <summary>
        /// The names below are joined with group, type and pin numbers to build attribute names.
        /// For example, group 1, type 2 gives "GROUP_1_TYPE_2_IN", and its pin 0 label is
        /// "GROUP_1_TYPE_2_IN_0".
        /// </summary>
        private const string COMPONENT_ISSAMEINPUTOUTPUT = "IS_SAME_INPUTOUTPUT";
        private const string COMPONENT_INPUTOUTPUT_OFFSET = "INPUTOUTPUT_OFFSET";
        /// <summary>
        /// This has the same text as COMPONENT_IN, but it is used for channel-group flags such as
        /// "IN_5", not for pin labels.
        /// </summary>
        private const string COMPONENT_INPUTGROUP = "IN_";
        private const string COMPONENT_OUTPUTGROUP = "OUT_";
        private const string COMPONENT_GROUP = "GROUP_";
        private const string COMPONENT_TYPE = "TYPE_";
        private const string COMPONENT_IN = "IN_";
        private const string COMPONENT_OUT = "OUT_";

        //Connectivity component definition node name
        private const string DSPIO_DEFINITION_NODE = "./DSP_IO";

        /// <summary>
        /// Max pin number
        /// </summary>
        public const int MAX_IO_PINS = 32; // Dolby 32 outputs

        /// <summary>
        /// OEM name
        /// </summary>
        private string _oem;

        /// <summary>
        /// 'Region' string
        /// </summary>
        private string _region;

        /// <summary>
        /// Are the inputs and outputs of this component the same or different?
        /// </summary>
        private bool _isSameInputOutput;

        /// <summary>
        /// Offset between input and output of this component
        /// </summary>
        private int _inputOutputOffset;

        /// <summary>
        /// IO pin dimension [IO GROUP][IO TYPE][INPUT/OUTPUT]
        /// </summary>
        private uint[,,] _ioDimension = new uint[EvlerioIOPoint.MAX_IO_GROUP,EvlerioIOPoint.MAX_IO_TYPE,EvlerioIOPoint.MAX_IO_INOUT];

        /// <summary>
        /// IO pin label array 
        /// [IO GROUP 1-3][IO TYPE 1-9][INPUT/OUTPUT]
        /// [IO MAX PINS (32 for Dolby)]
        /// </summary>
        private string[,,,] _pinLabels = new string[EvlerioIOPoint.MAX_IO_GROUP,EvlerioIOPoint.MAX_IO_TYPE,EvlerioIOPoint.MAX_IO_INOUT,MAX_IO_PINS];

        /// <summary>
        /// Valid IO groups that the instrument allow
        /// </summary>
        private Dictionary<ushort,ushort>           _possibleInGroups = new Dictionary<ushort,ushort>();
        private Dictionary<ushort,ushort>           _possibleOutGroups = new Dictionary<ushort,ushort>();

        public ConnectivityComponentDefinition()
        {}
        /// <summary>
        /// Loads the XML values into the data if this component definition
        /// </summary>
        /// <param name="nav">XPath Navigator</param>
        /// <returns>
        /// Object ID
        /// </returns>
        public override uint LoadXML(XPathNavigator nav)
        {
            // Loads the base attributes first, then the optional DSP_IO child. Only the first
            // DSP_IO child is read. If there is none, the pin counts stay 0 and the group lists
            // stay empty.
            uint ret;
            // Variable
            string strValue = null;
            string strEnable = null;
            string tagName = null;
            ushort k = 0;
            int i;
            int j, l;
            XPathNodeIterator ioPinXmlIter = null;
            XPathNavigator ioPinXml = null;

            
            ret = base.LoadXML(nav);

            // Read OEM, Region String
            _oem = nav.GetAttribute(COMPONENT_OEM_NAME, string.Empty);

            _region = nav.GetAttribute(COMPONENT_REGION_NAME, string.Empty);

            // Read component definition node
            ioPinXmlIter = nav.Select(DSPIO_DEFINITION_NODE);
            // I/O pin definition
            if(ioPinXmlIter.MoveNext())
            {
                // Get Navigator of I/O pin
                ioPinXml = (ioPinXmlIter.Current).Clone();

                // Get Input/Output same setting
                strEnable = ioPinXml.GetAttribute(COMPONENT_ISSAMEINPUTOUTPUT, string.Empty);
                // Only an exact "TRUE" gives true. An absent or empty attribute gives false.
                _isSameInputOutput = (strEnable == null || strEnable == "") ? false : (strEnable == "TRUE") ? true : false;

                // Get Input/Output offset
                strValue = ioPinXml.GetAttribute(COMPONENT_INPUTOUTPUT_OFFSET, string.Empty);
                // An absent offset leaves the earlier value in place, which is 0 on a new object.
                if (strValue != null && strValue != "")
                    _inputOutputOffset = Convert.ToInt32(strValue);



                // Get I/O Size
                for(i=0; i<EvlerioIOPoint.MAX_IO_GROUP; i++)
                {
                    // Every group and type pair is given a value, and a missing count becomes 0.
                    // The label loops below rely on these counts, so this loop must run first.
                    for(j=0; j<EvlerioIOPoint.MAX_IO_TYPE; j++)
                    {
                        // Input
                        tagName = COMPONENT_GROUP + i + "_" + COMPONENT_TYPE
                                     + j + "_IN";
                        strValue = ioPinXml.GetAttribute(tagName, string.Empty);
                        _ioDimension[i,j,(int)IOINOUT.IN] = (strValue == null || strValue == "") ? 0 : Convert.ToUInt32(strValue);

                        // Output
                        tagName = COMPONENT_GROUP + i + "_" + COMPONENT_TYPE
                                     + j + "_OUT";
                        strValue = ioPinXml.GetAttribute(tagName, string.Empty);
                        _ioDimension[i,j,(int)IOINOUT.OUT] = (strValue == null || strValue == "") ? 0 : Convert.ToUInt32(strValue);
                    }

                }


                // Get I/O Label Array (pre-defined labels)
                for(i=0; i<EvlerioIOPoint.MAX_IO_GROUP; i++)
                {
                    // A pin count above MAX_IO_PINS (32) makes the label write go outside the
                    // array and throw.
                    for(j=0; j<EvlerioIOPoint.MAX_IO_TYPE; j++)
                    {
                        // Input
                        for(l=0; l<(long)_ioDimension[i,j,(int)IOINOUT.IN]; l++)
                        {
                            tagName = COMPONENT_GROUP + i + "_" + COMPONENT_TYPE
                                         + j + "_" + COMPONENT_IN + l;
                    
                            _pinLabels[i,j,(int)IOINOUT.IN,l] = ioPinXml.GetAttribute(tagName, string.Empty);
                        
                        }
                        // Output
                        for(l=0; l<(long)_ioDimension[i,j,(int)IOINOUT.OUT]; l++)
                        {
                            tagName = COMPONENT_GROUP + i + "_" + COMPONENT_TYPE
                                         + j + "_" + COMPONENT_OUT + l;
                    
                            _pinLabels[i,j,(int)IOINOUT.OUT,l] = ioPinXml.GetAttribute(tagName, string.Empty);
                        
                        }
                    }
                }


                // Get the valid IO group that the instrument allows
                for(k=1; k<33; k++)
                {
                    // Read input
                    strEnable = ioPinXml.GetAttribute((COMPONENT_INPUTGROUP+k), string.Empty);
                    // Group numbers 1 to 32 are checked. Calling LoadXML twice on the same object
                    // would call Add again for a key already present, and Dictionary.Add throws on
                    // a duplicate key.
                    if(strEnable != null && strEnable == "TRUE")
                        _possibleInGroups.Add(k,k);
                    

                    // Read output
                    strEnable = ioPinXml.GetAttribute((COMPONENT_OUTPUTGROUP+k), string.Empty);
                    if(strEnable != null && strEnable == "TRUE")
                        _possibleOutGroups.Add(k,k);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns null and logs an error when an index is out of range, that is at or above a MAX
        /// value or, for num, at or above the pin count.
        /// </summary>
        public string GetComponentPinLabel(IOGroupType group, IOPointType type, IOINOUT inout, uint num)
        {
            if((uint)group >= (uint)EvlerioIOPoint.MAX_IO_GROUP ||
               (uint)type  >= (uint)EvlerioIOPoint.MAX_IO_TYPE ||
               (uint)inout >= (uint)EvlerioIOPoint.MAX_IO_INOUT ||
                num        >= _ioDimension[(int)group,(int)type,(int)inout])
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,"EvlerioConnectivityComponentDefinition->GetComponentPinLabel: Invalid array boundary");
                return null;
            }

            return _pinLabels[(int)group, (int)type, (int)inout, num];
        }


        /// <summary>
        /// Returns null, not an empty array, when no input group is allowed. Dictionary order is
        /// not guaranteed, so callers should not assume the list is sorted.
        /// </summary>
        public ushort[] GetInputGroupList()
        {
            ushort[] grouplist = null;
            int count;

            count = _possibleInGroups.Count;
            if(count <= 0)
                return null;

            grouplist = new ushort[count];

            count = 0;
            foreach(KeyValuePair<ushort,ushort> itr in _possibleInGroups)
            {
                grouplist[count++] = itr.Key;
            }

            return grouplist;
        }

        /// <summary>
        /// Returns null, not an empty array, when no output group is allowed.
        /// </summary>
        public ushort[] GetOutputGroupList()
        {
            ushort[] grouplist = null;
            int count;

            count = _possibleOutGroups.Count;
            if(count <= 0)
                return null;

            grouplist = new ushort[count];

            count = 0;
            foreach(KeyValuePair<ushort,ushort> itr in _possibleOutGroups)
            {
                grouplist[count++] = itr.Key;
            }

            return grouplist;
        }

        /// <summary>
        /// Returns 0 for an out-of-range index, one at or above its MAX value.
        /// </summary>
        public uint GetComponentDimension(IOGroupType group, IOPointType type, IOINOUT inout)
        {
            if((uint)group >= (uint)EvlerioIOPoint.MAX_IO_GROUP ||
               (uint)type  >= (uint)EvlerioIOPoint.MAX_IO_TYPE ||
               (uint)inout >= (uint)EvlerioIOPoint.MAX_IO_INOUT)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,"EvlerioConnectivityComponentDefinition->GetComponentDimension: Invalid array boundary");
                return 0;
            }

            return _ioDimension[(int)group, (int)type, (int)inout];
        }

        public bool GetIsSameInputOutput()
        {
            return _isSameInputOutput;
        }

        public int GetInputOutputOffset()
        {
            return _inputOutputOffset;
        }


        public string GetOEMName()
        {
            return _oem;
        }

        public string GetRegionName()
        {
            return _region;
        }
    }
}
