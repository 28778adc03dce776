/*
 * Reads the DSP-specific data of one component definition from its XML node and serves it through
 * getters. LoadXML first runs the base class load and keeps its returned ID. It then reads flags
 * and model strings from the node's own attributes and resource figures from the first DSP_MIPS
 * child. Next it reads the allowed frequency and delay indices from the first DSP_FREQUENCY and
 * DSP_DELAY children, and builds one DSPParameterDefinition per DSP_PARAMETER child. The
 * collections are filled only by LoadXML and never cleared, so each instance expects a single
 * LoadXML call. Before that call the getters return false, 0 or null.
 */
namespace Evlerio.EvlerioComponentDefinition
{
    // System
    using System;
    using System.Xml.XPath;
    using System.Collections.Generic;

    // Utilities
    using Evlerio.Utilities;

    /*  ***** Description ***** 
        DSP Module Defintion
    */
    public class DSPModulesDefinition : ConnectivityComponentDefinition
    {
        // Constants
        private const string COMPONENT_ISSOURCE            = "IS_SIGNAL_SOURCE";
        /// <summary>
        /// Attribute names read from the definition element itself; a flag counts as set only for
        /// the exact value TRUE.
        /// </summary>
        private const string COMPONENT_ISOUTPUT            = "IS_SIGNAL_OUTPUT";
        private const string COMPONENT_ISPHYSICAL_IO       = "IS_PHYSICAL_IO";
        private const string COMPONENT_ISNETWORK_IO        = "IS_NETWORK_IO";
        private const string COMPONNET_ISUSEAUX            = "IS_USE_AUX";
        private const string COMPONENT_ISMULTICHL          = "IS_MULTI_CHANNEL";
        private const string COMPONENT_ISMULTIFRQ          = "IS_MULTI_FREQUENCY";
        private const string COMPONENT_ISUSER_DEFINED      = "USER_DEFINED";
        private const string COMPONENT_SUPPORTED_MODEL     = "SUPPORTED_MODEL";
        private const string COMPONENT_EXCLUDED_MODEL      = "EXCLUDED_MODEL";
        private const string COMPONENT_SINGLE_MIPS         = "SINGLE_MIPS";
        private const string COMPONENT_SINGLE_MIPS_GROUP   = "SINGLE_MIPS_GROUP";
        private const string COMPONENT_ISADD_UDO_ALLOW     = "ALLOW_ADD_USER";
        
        /// <summary>
        /// Prefixes that LoadXML completes with an index to form FRQ_1 to FRQ_32 and DELAY_1 to
        /// DELAY_8.
        /// </summary>
        private const string COMPONENT_FRQEUENCY           = "FRQ_";
        private const string COMPONENT_DELAY               = "DELAY_";

        /// <summary>
        /// These twelve attribute names are read from the DSP_MIPS child, not from the definition
        /// element.
        /// </summary>
        private const string COMPONENT_MIPS_BASE           = "MIPS_BASE";
        private const string COMPONENT_MIPS_1_CHANNEL      = "MIPS_FIRST_CH";
        private const string COMPONENT_MIPS_CHANNEL        = "MIPS_ADD_CH";
        
        private const string COMPONENT_DM_BASE             = "DM_BASE";
        private const string COMPONENT_DM_1_CHANNEL        = "DM_FIRST_CH";
        private const string COMPONENT_DM_CHANNEL          = "DM_ADD_CH";
        
        private const string COMPONENT_PM_BASE             = "PM_BASE";
        private const string COMPONENT_PM_1_CHANNEL        = "PM_FIRST_CH";
        private const string COMPONENT_PM_CHANNEL          = "PM_ADD_CH";

        private const string COMPONENT_EM_BASE             = "EM_BASE";
        private const string COMPONENT_EM_1_CHANNEL        = "EM_FIRST_CH";
        private const string COMPONENT_EM_CHANNEL          = "EM_ADD_CH";

        // XML Nodes
        private const string DSPPARAMETER_DEFINITION_NODE   = "./DSP_PARAMETER";
        /// <summary>
        /// Relative paths: each selects direct children of the definition node passed to LoadXML.
        /// </summary>
        private const string DSPFRQ_DEFINITION_NODE   = "./DSP_FREQUENCY";
        private const string DSPDELAY_DEFINITION_NODE   = "./DSP_DELAY";
        private const string DSPMIPS_DEFINITION_NODE   = "./DSP_MIPS";
        /// <summary>
        /// Loop bounds for the FRQ_ and DELAY_ indices; raising one makes LoadXML also test the
        /// higher-numbered attributes.
        /// </summary>
        public const int MAX_FREQUENCY = 32;
        public const int MAX_DELAY_TYPE = 8;

        // Member Variables
        private string      _supportedModel;
        private string      _excludedModel;
        private bool        _isSource;
        private bool        _isOutput;
        private bool        _isUseAux;
        private bool        _isMultiChannels;
        private bool        _isMultiFrequency;
        private bool        _isUserDefined;
        private bool        _isSingleMIPs;
        /// <summary>
        /// Stays 0 when SINGLE_MIPS_GROUP is absent or empty.
        /// </summary>
        private uint        _SingleMIPsGroup;
        private bool        _isPhysicalIO;
        private bool        _isNetworkIO;
        private bool        _isAllowAddToUDO;

        /// <summary>
        /// Each resource figure below keeps its previous value (0 on a new instance) when DSP_MIPS
        /// lacks its attribute.
        /// </summary>
        private uint        _mipsBase;
        private uint        _mips1Channel;
        private uint        _mipsAddChannel;

        private uint        _dmBase;
        private uint        _dm1Channel;
        private uint        _dmAddChannel;

        private uint        _pmBase;
        private uint        _pm1Channel;
        private uint        _pmAddChannel;

        private uint        _emBase;
        private uint        _em1Channel;
        private uint        _emAddChannel;

        /// <summary>
        /// Used as sets of indices: each key equals its value, and only the keys are read back.
        /// </summary>
        private Dictionary<ushort, ushort>
                                _possibleFrequency  = new Dictionary<ushort, ushort>();
        private Dictionary<ushort, ushort>
                                _possibleDelay      = new Dictionary<ushort, ushort>();

        // Parameter definitions
        private Dictionary<uint, DSPParameterDefinition>
                    _parameters;

        public DSPModulesDefinition()
        {
            _parameters     = new Dictionary<uint, DSPParameterDefinition>();
        }

        /*  
         * Load from XPathNavigator instance. Overriden from ComponentDefinition
         */
        public override uint LoadXML(XPathNavigator nav)
        {
            // Variables
            uint                        retDef;
            DSPParameterDefinition      paramDef;

            uint                        uintBuffer          = 0;
            string                      strTemp;
            string                      strBuffer           = null;
            string                      isSourceStr         = null;
            string                      isOutputStr         = null;
            string                      isPhysicalIOStr     = null;
            string                      isNetworkIOStr      = null;
            string                      isUseAux            = null;
            string                      isMultiChannelStr   = null;
            string                      isMultiFrequencyStr = null;
            string                      isUserDefinedStr    = null;
            string                      allowAddUdoStr      = null;
            string                      isSingleMIPSStr     = null;
            string                      tempStr             = null;
            ushort                      i;
            XPathNavigator              definitionNav;
            XPathNavigator              tempNav;
            XPathNavigator              freqNav;
            XPathNavigator              delayNav;
            XPathNodeIterator           definitionPtr;
            XPathNodeIterator           freqPtr;
            XPathNodeIterator           delayPtr;
            XPathNodeIterator           mipsPtr;


            // Load from base class
            retDef = base.LoadXML(nav);

            // General element 
            _supportedModel       = nav.GetAttribute(DSPModulesDefinition.COMPONENT_SUPPORTED_MODEL, String.Empty);
            _excludedModel        = nav.GetAttribute(DSPModulesDefinition.COMPONENT_EXCLUDED_MODEL, String.Empty);

            // XPathNavigator.GetAttribute returns an empty string for an absent attribute. Missing
            // flags therefore end up false below, and the two model strings end up empty rather
            // than null.
            isSourceStr           = nav.GetAttribute(DSPModulesDefinition.COMPONENT_ISSOURCE,       String.Empty);
            isOutputStr           = nav.GetAttribute(DSPModulesDefinition.COMPONENT_ISOUTPUT,       String.Empty);
            isPhysicalIOStr       = nav.GetAttribute(DSPModulesDefinition.COMPONENT_ISPHYSICAL_IO,  String.Empty);
            isNetworkIOStr        = nav.GetAttribute(DSPModulesDefinition.COMPONENT_ISNETWORK_IO,   String.Empty);
            isUseAux              = nav.GetAttribute(DSPModulesDefinition.COMPONNET_ISUSEAUX,       String.Empty);
            isMultiChannelStr     = nav.GetAttribute(DSPModulesDefinition.COMPONENT_ISMULTICHL,     String.Empty);
            isMultiFrequencyStr   = nav.GetAttribute(DSPModulesDefinition.COMPONENT_ISMULTIFRQ,     String.Empty);
            isUserDefinedStr      = nav.GetAttribute(DSPModulesDefinition.COMPONENT_ISUSER_DEFINED, String.Empty);
            allowAddUdoStr        = nav.GetAttribute(DSPModulesDefinition.COMPONENT_ISADD_UDO_ALLOW, String.Empty);
            isSingleMIPSStr       = nav.GetAttribute(DSPModulesDefinition.COMPONENT_SINGLE_MIPS, String.Empty);
            tempStr               = nav.GetAttribute(DSPModulesDefinition.COMPONENT_SINGLE_MIPS_GROUP, String.Empty);

            // Parsed with Convert.ToUInt32: "12" gives 12 and an empty value gives 0. Text such as
            // "x" throws FormatException and "-1" throws OverflowException; either exception
            // leaves LoadXML before anything after this point is read.
            if (tempStr != null && tempStr != "")
            {
                _SingleMIPsGroup = Convert.ToUInt32(tempStr);
            }
            else
                _SingleMIPsGroup = 0;

            // The comparison is exact and case-sensitive, so "true" or "1" leave the flag false.
            _isSource             = isSourceStr != null && isSourceStr == "TRUE";
            _isOutput             = isOutputStr != null && isOutputStr == "TRUE";
            _isPhysicalIO         = isPhysicalIOStr != null && isPhysicalIOStr == "TRUE";
            _isNetworkIO          = isNetworkIOStr != null && isNetworkIOStr == "TRUE";
            _isUseAux             = isUseAux != null && isUseAux == "TRUE";
            _isMultiChannels      = isMultiChannelStr != null && isMultiChannelStr == "TRUE";
            _isMultiFrequency     = isMultiFrequencyStr != null && isMultiFrequencyStr == "TRUE";
            _isUserDefined        = isUserDefinedStr != null && isUserDefinedStr == "TRUE";
            _isAllowAddToUDO      = allowAddUdoStr != null && allowAddUdoStr == "TRUE";
            _isSingleMIPs         = isSingleMIPSStr != null && isSingleMIPSStr == "TRUE";


            // Read the MIPS element
            mipsPtr = nav.Select(DSPModulesDefinition.DSPMIPS_DEFINITION_NODE);
            // Only the first DSP_MIPS child is read and any further ones are ignored. With no such
            // child, every figure keeps its prior value.
            if (mipsPtr.MoveNext())
            {
                // Cloned so the attribute reads below do not depend on the iterator's Current.
                tempNav = mipsPtr.Current.Clone();

                // Each attribute is parsed separately with the same rules as SINGLE_MIPS_GROUP.
                // One malformed number throws and stops the rest of the load, including the
                // frequency, delay and parameter reads.
                strBuffer = tempNav.GetAttribute(COMPONENT_MIPS_BASE, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _mipsBase = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_MIPS_1_CHANNEL, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _mips1Channel = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_MIPS_CHANNEL, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _mipsAddChannel = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_DM_BASE, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _dmBase = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_DM_1_CHANNEL, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _dm1Channel = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_DM_CHANNEL, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _dmAddChannel = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_PM_BASE, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _pmBase = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_PM_1_CHANNEL, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _pm1Channel = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_PM_CHANNEL, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _pmAddChannel = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_EM_BASE, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _emBase = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_EM_1_CHANNEL, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _em1Channel = Convert.ToUInt32(strBuffer);
                }

                strBuffer = tempNav.GetAttribute(COMPONENT_EM_CHANNEL, String.Empty); 
                if (strBuffer!=null && strBuffer != "")
                {
                    _emAddChannel = Convert.ToUInt32(strBuffer);
                }
            }

            // Read Frequency element
            freqPtr = nav.Select(DSPModulesDefinition.DSPFRQ_DEFINITION_NODE);
            if (freqPtr.MoveNext())
            {
                freqNav = freqPtr.Current.Clone();
                // Tests FRQ_1 through FRQ_32 in order; with FRQ_3 and FRQ_7 set to TRUE, the set
                // becomes {3, 7}. Within one call each index is visited once, so Add never meets
                // an existing key here.
                for (i = 1; i <= DSPModulesDefinition.MAX_FREQUENCY; i++)
                {
                    strTemp = DSPModulesDefinition.COMPONENT_FRQEUENCY + i.ToString();
                    strBuffer = freqNav.GetAttribute(strTemp, String.Empty);
                    if (strBuffer != null && strBuffer == "TRUE")
                    {
                        _possibleFrequency.Add(i, i);
                    }
                }
            }

            // Read Delay element
            delayPtr = nav.Select(DSPModulesDefinition.DSPDELAY_DEFINITION_NODE);
            if (delayPtr.MoveNext())
            {
                delayNav = delayPtr.Current.Clone();
                // Same scheme for DELAY_1 through DELAY_8; with DELAY_2 set to TRUE, the set
                // becomes {2}.
                for (i = 1; i <= DSPModulesDefinition.MAX_DELAY_TYPE; i++)
                {
                    strTemp = DSPModulesDefinition.COMPONENT_DELAY + i.ToString();
                    strBuffer = delayNav.GetAttribute(strTemp, String.Empty);
                    if (strBuffer != null && strBuffer == "TRUE")
                    {
                        _possibleDelay.Add(i, i);
                    }
                }
            }

            // Read the Parameters
            definitionPtr = nav.Select(DSPPARAMETER_DEFINITION_NODE);
            // Every DSP_PARAMETER child is loaded, and the ID its LoadXML returns becomes the key.
            // A repeated ID makes Dictionary.Add throw an ArgumentException out of this method.
            while (definitionPtr.MoveNext())
            {
                definitionNav   = definitionPtr.Current.Clone();
                paramDef        = new DSPParameterDefinition();
                uintBuffer      = paramDef.LoadXML(definitionNav);
                _parameters.Add(uintBuffer, paramDef);
            }
            // Returns the base class's ID, which ComponentLibrary uses as the table key for this
            // definition.
            return retDef;
        }

        /// <summary>
        /// Returns parameter IDs in the dictionary's enumeration order, or null when there are
        /// none. The cast keeps only the low 16 bits, so a key of 70000 would come out as 4464.
        /// </summary>
        public ushort [] GetParamIDList()
        {
            ushort [] buffer = null;
            int count = _parameters.Count;
            if (count <= 0)
                return null;
            buffer = new ushort[count];
            count = 0;
            foreach(KeyValuePair<uint, DSPParameterDefinition> kvp in _parameters)
            {
                buffer[count++] = (ushort)kvp.Key;
            }
            return buffer;
        }

        // Get method
        public string GetSupportedModel()
        {
            // Raw SUPPORTED_MODEL text, empty when the attribute is absent; it is not split or
            // parsed here.
            return _supportedModel;
        }

        public string GetExcludedModel()
        {
            return _excludedModel;
        }

        /// <summary>
        /// Reports the IS_SIGNAL_SOURCE attribute.
        /// </summary>
        public bool GetIsInputSource()
        {
            return _isSource;
        }

        /// <summary>
        /// Reports the IS_SIGNAL_OUTPUT attribute.
        /// </summary>
        public bool GetIsOutputSource()
        {
            return _isOutput;
        }

        public bool GetIsPhysicalIO()
        {
            return _isPhysicalIO;
        }

        public bool GetIsNetworkIO()
        {
            return _isNetworkIO;
        }

        public bool GetIsUseAux()
        {
            return _isUseAux;
        }

        public bool GetIsMultiChannel()
        {
            return _isMultiChannels;
        }

        public bool GetIsMultiFrequency()
        {
            return _isMultiFrequency;
        }

        public bool GetIsUserDefined()
        {
            return _isUserDefined;
        }

        public bool GetIsSingleMIPs()
        {
            return _isSingleMIPs;
        }

        /// <summary>
        /// Returns 0 when SINGLE_MIPS_GROUP was absent or empty, and likewise when it was written
        /// as 0.
        /// </summary>
        public uint GetSingleMIPsGroup()
        {
            return _SingleMIPsGroup;
        }
        /// <summary>
        /// Reports the ALLOW_ADD_USER attribute.
        /// </summary>
        public bool GetIsAllowAddToUDO()
        {
            return _isAllowAddToUDO;
        }

        /// <summary>
        /// Returns the indices whose FRQ_ attribute was TRUE, in the dictionary's enumeration
        /// order, or null when none were; FRQ_3 and FRQ_7 give 3 and 7.
        /// </summary>
        public ushort [] GetFrequencyList()
        {
            ushort [] frequencyList = null;
            int count = _possibleFrequency.Count;
            if (count <= 0)
                return null;
            frequencyList = new ushort[count];
            count = 0;
            foreach (KeyValuePair<ushort, ushort> kvp in _possibleFrequency)
            {
                frequencyList[count++] = kvp.Key;
            }
            return frequencyList;
        }

        /// <summary>
        /// Returns the indices whose DELAY_ attribute was TRUE, or null when none were; the rules
        /// are the same as for GetFrequencyList.
        /// </summary>
        public ushort [] GetDelayList()
        {
            ushort [] delayList = null;
            int count = _possibleDelay.Count;
            if (count <= 0)
                return null;
            delayList = new ushort[count];
            count = 0;
            foreach (KeyValuePair<ushort, ushort> kvp in _possibleDelay)
            {
                delayList[count++] = kvp.Key;
            }
            return delayList;
        }

        /// <summary>
        /// This and the following eleven getters return the DSP_MIPS figures exactly as parsed,
        /// with no totals derived from base and per-channel values.
        /// </summary>
        public uint GetMIPSBase()
        {
            return _mipsBase;
        }
        
        public uint GetMIPS1Channel()
        {
            return _mips1Channel;
        }
        
        public uint GetMIPSAddChannel()
        {
            return _mipsAddChannel;
        }
        
        public uint GetDMBase()
        {
            return _dmBase;
        }
        
        public uint GetDM1Channel()
        {
            return _dm1Channel;
        }
        
        public uint GetDMAddChannel()
        {
            return _dmAddChannel;
        }

        public uint GetPMBase()
        {
            return _pmBase;
        }
        
        public uint GetPM1Channel()
        {
            return _pm1Channel;
        }
        
        public uint GetPMAddChannel()
        {
            return _pmAddChannel;
        }

        public uint GetEMBase()
        {
            return _emBase;
        }
        
        public uint GetEM1Channel()
        {
            return _em1Channel;
        }
        
        public uint GetEMAddChannel()
        {
            return _emAddChannel;
        }

        /// <summary>
        /// Linear scan that compares each uint key with the widened ushort ID. It returns null when
        /// no parameter has that ID, and a key above 65535 can never match.
        /// </summary>
        public DSPParameterDefinition GetParameterDefinition(ushort paramID)
        {
            foreach(KeyValuePair<uint, DSPParameterDefinition> kvp in _parameters)
            {
                if (kvp.Key == paramID)
                {
                    return kvp.Value;
                }
            }
            return null;
        }

    }

}
