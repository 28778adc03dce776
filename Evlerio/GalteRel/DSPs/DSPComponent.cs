/*
 * Models one DSP processing module on a schematic and turns it into the data a device needs.
 * Initialize copies cost figures and role flags from the module definition, and the component
 * keeps a table of presets keyed by preset ID, one entry of which is the working set of current
 * values, plus an optional list of third-party control settings. A compile run goes in order:
 * CompileComponentInitialization binds the shared ID sequences and clears per-run flags,
 * CompileDSPObject spreads hop numbers along the links, then AssignDSPModule and AssignIOBuffers
 * hand out a module number and buffer IDs hop by hop. WriteNetlistData, WriteNetlistParam and
 * WritePresetData then serialize pins, parameters and preset values, the last two walking
 * parameter slots in the same order so their entries line up. Context-menu handlers copy and paste
 * values through one static buffer shared by every instance, and the QC methods push test values
 * to device proxies while blocking the calling thread.
 */
using System;
using System.Linq;
using System.Collections;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evlerio.Windows.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.ObjectID;
using Evlerio.GalteRel.Controls;
using Evlerio.GalteRel.Systems;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using System.Windows.Resources;
using System.IO.Packaging;

namespace Evlerio.GalteRel.DSPs
{
    /// <summary>
    /// Extends the connectivity component with DSP cost accounting, compile state and preset
    /// storage. Its input and output pin arrays are laid out as plain pins, then input-group pins,
    /// then output-group pins, and the netlist writer computes pin indexes from that layout.
    /// </summary>
    public class DSPComponent : EvlerioConnectivityComponent
    {

        /// <summary>
        /// Resource key looked up in the constructor; FindResource throws when no resource with
        /// this key can be reached from the component.
        /// </summary>
        private const string EVLERIO_TEMPLATE = "XDSPComponentTemplate";

        /// <summary>
        /// Returned by WriteNetlistData in place of a position. Positions that pass the size check
        /// stay below 4092, so this maximum ushort value cannot be mistaken for one, and callers
        /// must compare against it before using the result as the next start.
        /// </summary>
        public const ushort ERROR_NETLIST_SIZE = 65535;

        #region Xml strings
        /// <summary>
        /// Attribute names shared by UpdateXMLAttributes and LoadXMLAttribute; renaming one side
        /// without the other makes saved projects load with the field left at its previous value.
        /// </summary>
        private const string XML_COMPILED_MOD_ID = "COMPILED_ID";
        private const string XML_NUM_FREQUENCY = "NUM_FRQ";

        /// <summary>
        /// Attribute names for the four usage percentages, written by UpdateXMLAttributes and
        /// restored by LoadXMLAttribute so LoadPropertyAttributes can show the last calculated
        /// figures after a project is loaded.
        /// </summary>
        private const string SCHEMATIC_COMPILED_MIPS = "MIPS";
        private const string SCHEMATIC_COMPILED_MEMORY1 = "Memory1";
        private const string SCHEMATIC_COMPILED_MEMORY2 = "Memory2";
        private const string SCHEMATIC_COMPILED_MEMORY3 = "Memory3";
        #endregion

        /// <summary>
        /// Header of the last entry in the save-preset submenu; its click handler prompts for a
        /// name and saves the working values into the next free preset ID.
        /// </summary>
        private const string NEW_PRESET = "Create New Preset ...";

        /// <summary>
        /// Minimum size handed to the base fields in the constructor.
        /// </summary>
        private const int DEFAULT_COMPONENT_WIDTH = 120;
        private const int DEFAULT_COMPONENT_HEIGHT = 40;

        /// <summary>
        /// QC timing values in milliseconds, used as Thread.Sleep durations in the QC methods: the
        /// check interval follows a sine mute change, the plain and short intervals follow single
        /// commands, and the random and burn-in intervals pace randomized sweeps.
        /// </summary>
        private const int QC_CONTROL_CHECK_INTERVAL = 10000;
        private const int QC_CONTROL_WAIT_INTERVAL = 1000;
        private const int QC_CONTROL_INTERVAL = 200;
        private const int QC_CONTROL_SHORT_INTERVAL = 50;
        private const int QC_CONTROL_INTERVAL_RANDOM = 500;
        private const int QC_CONTROL_INTERVAL_BURNIN = 1000;
        /// <summary>
        /// Odds divisor for randomized QC sweeps: Random.Next(20) yields 0 to 19, so the modulo
        /// leaves the value unchanged and a step is sent when it is 0, about one time in 20.
        /// </summary>
        private const int QC_RANDOM_FACTOR = 20;
        private const double QC_INVALID_METER_VALUE = -99999.99;

        //Mics Skip
        private const String QC_CONTROL_SINE_NAME = "Sine___0";
        private const String QC_CONTROL_METER_NAME = "RMSMtr_0";
        /// <summary>
        /// Definition names whose modules StartQCTest leaves alone; the test is a substring search
        /// in this single string, not a match against separate words.
        /// </summary>
        private const String QC_SKIP_MODULES = "OutLog_0 ANALOG_0 SYSTEM_0 CPU____0 InAnlg_0 OutAnlg0";

        /// <summary>
        /// Copy buffer for the copy and paste menu items. Being static, it is shared by every
        /// DSPComponent, so values copied in one module can be pasted into another module with the
        /// same layout; each new copy cleans up the previous buffer.
        /// </summary>
        private static DSPParamBuffer _globalCopyParamBuffer = null;

        // Dynamic variables
        protected ushort _DSPModuleNumber;      //allocated number
        /// <summary>
        /// Frequency count used as a parameter and cost multiplier. 0 means not yet set: Initialize
        /// then takes the first entry of the definition's frequency list, UpdateXMLAttributes
        /// leaves the attribute out, and LoadPropertyAttributes hides the frequency properties.
        /// </summary>
        protected int _numFrequency = 0;
        /// <summary>
        /// Largest hop number seen on the connected inputs during CompileDSPObject; reset to 0 at
        /// each compile start and at each input scan.
        /// </summary>
        protected int _max_inputhop = 0;
        /// <summary>
        /// Hop at which this module's outputs run, one more than the largest input hop. -1 means
        /// not yet resolved in this run, which keeps InitializeExpandedComponentListArray and
        /// AssignIOBuffers from matching any hop of 0 or more.
        /// </summary>
        protected int _outputHop = -1;
        /// <summary>
        /// True once every connected input carries a hop. It stays true across retries within a
        /// run, so later CompileDSPObject calls skip the input scan and go straight to the outputs.
        /// </summary>
        protected Boolean _inputReady = false;
        /// <summary>
        /// False while output buffers handed out by AssignIOBuffers have not all been released;
        /// ReleasePreviousIOBuffers returns at once while this is true.
        /// </summary>
        protected Boolean _OutputIOBufferAllRelease = true;
        /// <summary>
        /// Set when this module and every downstream module reached from it have compiled, letting
        /// repeated CompileDSPObject calls return early.
        /// </summary>
        protected Boolean _allCompiled = false;
        /// <summary>
        /// Set by AssignDSPModule once a module number is taken. AssignIOBuffers refuses to run
        /// until it is set, and Cleanup and CompileComponentInitialization clear it so each run
        /// takes a fresh number.
        /// </summary>
        protected Boolean _DSPModuleReady = false;

        //Method to reserve the dynamic variables
        protected EvlerioUniqueObjectID16bits _moduleSequence;
        /// <summary>
        /// ID sources shared by every module in one compile run, bound in
        /// CompileComponentInitialization. The buffer helper methods draw IDs from and release IDs
        /// into these, so they must not run before that method has been called.
        /// </summary>
        protected EvlerioUniqueIOBufferID _audioIOBufferSequence;
        protected EvlerioUniqueIOBufferID _logicIOBufferSequence;

        // DSP Usage
        protected uint _mips = 0;              // in xFFFFFF
        protected uint _dm = 0;                // in xFFFFFF
        protected uint _pm = 0;                // in x0000FF
        protected uint _em = 0;                // in xFFFFFF
        protected double _percentMIPS = 0;     // in term of percentage
        protected double _percentDM = 0;       // in term of percentage
        protected double _percentPM = 0;       // in term of percentage
        protected double _percentEM = 0;       // in term of percentage

        // static variables
        private Boolean _DSPInputSource = false;
        /// <summary>
        /// Module role flags copied from the definition in Initialize and carried over by
        /// EvlerioObjectClone; they steer hop seeding in CompileDSPObject, the header counts in
        /// WriteNetlistData and whether extra physical buffers are written.
        /// </summary>
        private Boolean _DSPOutputSource = false;
        private Boolean _DSPPhysicalIO = false;
        private Boolean _DSPNetworkIO = false;

        private uint _mipsBase = 0;             // Base MIP cost of the module
        private uint _mipsFirstChannel = 0;     // MIP cost of a the module with 1 audio channel
        private uint _mipsAddChannel = 0;       // MIP cost of addition audio channels

        private uint _dmBase = 0;               // Base data memory of this DSP module
        private uint _dmFirstChannel = 0;       // DM cost of the module with 1 audio channel
        private uint _dmAddChannel = 0;         // DM cost of addition audio channels

        private uint _pmBase = 0;               // Base program memory of this DSP module
        private uint _pmFirstChannel = 0;       // PM cost of the module with 1 audio channel
        private uint _pmAddChannel = 0;         // PM cost of addition audio channels

        private uint _emBase = 0;               // Base external memory of this DSP module
        private uint _emFirstChannel = 0;       // EM cost of the module with 1 audio channel
        private uint _emAddChannel = 0;         // EM cost of addition audio channels

        /// <summary>
        /// Parallel arrays of the same length, filled lazily by prepareDSPComponent: entry k of the
        /// policy array is the duplicate policy of parameter definition k, or PER_CHANNEL_AUX when
        /// that definition is missing.
        /// </summary>
        private DSPParameterDefinition[] _paramDefsCache = null;
        private DSPParameterDuplicatePolicy[] _duplicatePolicysCache = null;

        /// <summary>
        /// Working preset holding the values being edited. It is also stored in _presetList under
        /// X_CURRENT_PRESET_ID, and addPresetObject and removePresetObject keep this field and that
        /// table entry in step.
        /// </summary>
        private DSPPreset _currentParamValue = null;
        /// <summary>
        /// Preset objects keyed by boxed uint preset ID. Hashtable compares boxed keys by type as
        /// well as value, so every lookup must pass a uint; an int holding the same number would
        /// not match.
        /// </summary>
        private Hashtable _presetList = new Hashtable();
        /// <summary>
        /// Optional third-party control settings; null until loaded, cloned or first added, and set
        /// back to null when cleared or removed.
        /// </summary>
        private DSP3rdPartyList _3rdPartyControlElements = null;

        #region Construction functions
        /// <summary>
        /// Applies the control template and minimum size only; presets, costs and the frequency
        /// count are set up later by LoadXML and Initialize.
        /// </summary>
        public DSPComponent()
        {
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;
        }

        #endregion

        #region Evlerio Objects virtual function override
        /// <summary>
        /// Clears only the compile flags before the base cleanup, so presets and third-party
        /// settings stay attached to the object.
        /// </summary>
        public override void Cleanup()
        {
            _DSPModuleReady = false;
            _outputHop = -1;
            _allCompiled = false;
            base.Cleanup();
        }

        /// <summary>
        /// Copies the definition's role flags and per-channel costs into fields so
        /// CalculateModuleResources can work without the definition, then makes sure a working
        /// preset exists and fits the current group and frequency counts. Returns false only when
        /// the base initialization fails, in which case nothing here is set.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            DSPModulesDefinition definitionObject;
            ushort[] frequencyList;

            // The base must succeed first, since it sets _compDef, the pin counts and
            // _projectContainer that the steps below read.
            if (base.Initialize(container, idChecker, nameChecker, linkChecker) == false)
                return false;

            definitionObject = _compDef as DSPModulesDefinition;
            _DSPInputSource = definitionObject.GetIsInputSource();
            _DSPPhysicalIO = definitionObject.GetIsPhysicalIO();
            _DSPNetworkIO = definitionObject.GetIsNetworkIO();
            _DSPOutputSource = definitionObject.GetIsOutputSource();

            _mipsBase = definitionObject.GetMIPSBase();
            _mipsFirstChannel = definitionObject.GetMIPS1Channel();
            _mipsAddChannel = definitionObject.GetMIPSAddChannel();

            _dmBase = definitionObject.GetDMBase();
            _dmFirstChannel = definitionObject.GetDM1Channel();
            _dmAddChannel = definitionObject.GetDMAddChannel();

            _pmBase = definitionObject.GetPMBase();
            _pmFirstChannel = definitionObject.GetPM1Channel();
            _pmAddChannel = definitionObject.GetPMAddChannel();

            _emBase = definitionObject.GetEMBase();
            _emFirstChannel = definitionObject.GetEM1Channel();
            _emAddChannel = definitionObject.GetEMAddChannel();

            frequencyList = definitionObject.GetFrequencyList();
            // The first listed frequency count becomes the default only when none was loaded from
            // the project.
            if (_numFrequency <= 0 && frequencyList != null)
                _numFrequency = frequencyList[0];

            if (_currentParamValue == null)
            {
                _currentParamValue = ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_PRESET) as DSPPreset;
                if (_currentParamValue != null)
                {
                    // Creates the working-value preset in slot 70 when none was loaded.
                    _currentParamValue.SetPresetID(EvlerioConstant.X_CURRENT_PRESET_ID);
                    addPresetObject(_currentParamValue);
                }
            }

            // Relays the working values into the slot layout for the current counts; values whose
            // slot still exists are kept, and new slots start from the definition defaults.
            reGenerateCurrentValueList(false);

            return true;
        }

        /// <summary>
        /// Copies this component into obj: the base state, the role flags, the frequency count, and
        /// fresh copies of every preset and of the third-party list. Each preset is cloned into a
        /// newly created object, so the copy holds new preset instances rather than references to
        /// this component's.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            DSPComponent copyObject;

            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);

            // The cast throws InvalidCastException when obj is not a DSPComponent, after the base
            // clone has already run.
            copyObject = (DSPComponent)obj;

            copyObject._DSPInputSource = _DSPInputSource;
            copyObject._DSPOutputSource = _DSPOutputSource;
            copyObject._DSPPhysicalIO = _DSPPhysicalIO;
            copyObject._DSPNetworkIO = _DSPNetworkIO;

            copyObject._numFrequency = _numFrequency;
            // Clone the preset list
            if (_presetList != null)
            {
                // Hashtable enumeration order is unspecified, so presets reach the copy in no
                // particular order. When the copy already has a working preset, addPresetObject
                // replaces it with the cloned one under the current ID; for any other ID the copy
                // already holds, its own preset is kept and the clone is not added.
                foreach (uint presetID in _presetList.Keys)
                {
                    DSPPreset originalDSPPreset = (DSPPreset)_presetList[presetID];
                    if (originalDSPPreset != null)
                    {
                        DSPPreset newDSPPreset = (DSPPreset)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_PRESET);
                        originalDSPPreset.EvlerioObjectClone(newDSPPreset);
                        copyObject.addPresetObject(newDSPPreset);
                    }
                }
            }

            // The cloned list goes through add3rdPartyControlListObject, which cleans up any list
            // the copy already had.
            if (_3rdPartyControlElements != null)
            {
                DSP3rdPartyList cloneControlObj = (DSP3rdPartyList)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_3RD_PARTY_LIST);
                _3rdPartyControlElements.EvlerioObjectClone(cloneControlObj);
                copyObject.add3rdPartyControlListObject(cloneControlObj);
            }
        }

        /// <summary>
        /// Loads child elements after the base. Each PRESET element becomes a preset registered
        /// through addPresetObject, so for an ID other than the current one a repeated element is
        /// not added, while a preset carrying the current ID becomes the working preset. Only the
        /// first DSP_3RDPARTY_LIST element is read.
        /// </summary>
        public override void LoadXML(XPathNavigator nav)
        {
            XPathNavigator attribNav = null;
            XPathNodeIterator presetIterator = null;
            XPathNavigator listNav = null;
            XPathNodeIterator listIterator = null;

            base.LoadXML(nav);
            presetIterator = nav.Select("./PRESET");
            while (presetIterator.MoveNext())
            {
                DSPPreset newPreset = (DSPPreset)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_PRESET);
                // Clone gives the preset its own navigator, so moving it while loading does not
                // disturb the iterator's position.
                attribNav = presetIterator.Current.Clone();
                newPreset.LoadXML(attribNav);

                addPresetObject(newPreset);
            }

            // If no preset has been created for the current config, create it
            if(_currentParamValue == null)
            {
                DSPPreset newPreset = (DSPPreset)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_PRESET);
                newPreset.SetPresetID(EvlerioConstant.X_CURRENT_PRESET_ID);
                addPresetObject(newPreset);
            }

            listIterator = nav.Select("./DSP_3RDPARTY_LIST");
            if (listIterator.MoveNext())
            {
                DSP3rdPartyList newDSP3rdPartyList = (DSP3rdPartyList)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_3RD_PARTY_LIST);

                listNav = listIterator.Current.Clone();
                newDSP3rdPartyList.LoadXML(listNav);
                add3rdPartyControlListObject(newDSP3rdPartyList);
            }
        }

        /// <summary>
        /// Reads the compiled module number, frequency count and usage percentages. A missing or
        /// empty attribute leaves the field as it was, and text that does not parse makes Convert
        /// throw. Percentages are parsed with _provider, so their number format must follow it.
        /// </summary>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            string attribute;

            base.LoadXMLAttribute(nav);

            attribute = nav.GetAttribute(XML_COMPILED_MOD_ID, string.Empty);
            if (attribute != null && attribute != "")
                _DSPModuleNumber = Convert.ToUInt16(attribute);

            attribute = nav.GetAttribute(XML_NUM_FREQUENCY, string.Empty);
            if (attribute != null && attribute != "")
                _numFrequency = Convert.ToInt32(attribute);

            attribute = nav.GetAttribute(SCHEMATIC_COMPILED_MIPS, string.Empty);
            if (attribute != null && attribute != "")
                _percentMIPS = Convert.ToDouble(attribute, _provider);

            attribute = nav.GetAttribute(SCHEMATIC_COMPILED_MEMORY1, string.Empty);
            if (attribute != null && attribute != "")
                _percentDM = Convert.ToDouble(attribute, _provider);

            attribute = nav.GetAttribute(SCHEMATIC_COMPILED_MEMORY2, string.Empty);
            if (attribute != null && attribute != "")
                _percentPM = Convert.ToDouble(attribute, _provider);

            attribute = nav.GetAttribute(SCHEMATIC_COMPILED_MEMORY3, string.Empty);
            if (attribute != null && attribute != "")
                _percentEM = Convert.ToDouble(attribute, _provider);
        }

        /// <summary>
        /// Writes the opening of the component element, lets the base add its part, then nests
        /// every preset when fullPreset is set and the third-party list when present, and closes
        /// the element. Without fullPreset no preset is written, not even the working one, so
        /// LoadXML creates a new working preset when the project is read back.
        /// </summary>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            string text;

            text = string.Format("<{0}", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, text);

            base.UpdateXML(fs, fullPreset, fullControl);

            if (_presetList != null)
            {
                if (fullPreset == true)
                {
                    foreach (uint presetID in _presetList.Keys)
                    {
                        DSPPreset dspPreset = (DSPPreset)_presetList[presetID];
                        if (dspPreset != null)
                            dspPreset.UpdateXML(fs, fullPreset, fullControl);
                    }
                }
            }

            if (_3rdPartyControlElements != null)
            {
                _3rdPartyControlElements.UpdateXML(fs, fullPreset, fullControl);
            }

            text = string.Format("</{0}>\n", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, text);
        }

        /// <summary>
        /// Appends the module attributes after the base ones. A zero value is not written, and
        /// since LoadXMLAttribute leaves absent attributes alone, a field that was zero when saved
        /// keeps whatever value it held before loading.
        /// </summary>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string text = null;

            base.UpdateXMLAttributes(fs);

            if (_DSPModuleNumber != 0)
                text += string.Format(" {0}=\"{1}\"", XML_COMPILED_MOD_ID, _DSPModuleNumber);

            if (_numFrequency != 0)
                text += string.Format(" {0}=\"{1}\"", XML_NUM_FREQUENCY, _numFrequency);

            if (_percentMIPS != 0)
                text += string.Format(" {0}=\"{1}\"", SCHEMATIC_COMPILED_MIPS, _percentMIPS);

            if (_percentDM != 0)
                text += string.Format(" {0}=\"{1}\"", SCHEMATIC_COMPILED_MEMORY1, _percentDM);

            if (_percentPM != 0)
                text += string.Format(" {0}=\"{1}\"", SCHEMATIC_COMPILED_MEMORY2, _percentPM);

            if (_percentEM != 0)
                text += string.Format(" {0}=\"{1}\"", SCHEMATIC_COMPILED_MEMORY3, _percentEM);

            EvlerioUtility.FileAddText(fs, text);
        }

        #endregion

        #region DSPModule specific functions
        /// <summary>
        /// Hands the device ID to the working preset; the working preset must exist, as Initialize
        /// and LoadXML ensure.
        /// </summary>
        public void AttachOfflineDevice(EvlerioDeviceID offlineDevice)
        {
            _currentParamValue.AttachDevice(offlineDevice);
        }

        /*
         * ApplyCurrentValueToProxy:
         * Apply the NOT saved parameter values to the parameter object,
         * This will cause the proxy object bring the Neutrino device
         * UP TO Date with this values.
         */
        public void ApplyCurrentValueToProxy()
        {
            _currentParamValue.ApplyAllValuesToProxy();
        }

        /*
         * assignDSPModule:
         * Assign a dynamic OSAI proxy ID to this module instant
         */
        public void AssignDSPModule()
        {
            // If the module reads for OSAI network, return
            if (_DSPModuleReady == true)
                return;

            // Module numbers are zero-based: one less than the next ID the sequence hands out.
            // Once a module is ready it keeps its number until CompileComponentInitialization
            // clears the flag.
            _DSPModuleNumber = (ushort)(_moduleSequence.NextObjectID(this) - 1);
            _DSPModuleReady = true;
        }

        /*
         * CalculateModuleResources:
         * Calculate MIPS, DM, PM, EM
         */
        public virtual void CalculateModuleResources(uint deviceMIPS, uint maxDM, uint maxPM, uint maxEM, bool Sample48K)
        {
            // The channel count n starts from the input group count, where 0 counts as 1, then
            // multiplies in the output group and frequency counts when they exceed 1. For example
            // 0 input groups, 2 output groups and 4 frequencies give n = 1 × 2 × 4 = 8.
            uint multiholder = (_numInputGroup == 0) ? 1 : _numInputGroup;

            if (_numOutputGroup > 1)
                multiholder *= _numOutputGroup;

            if (_numFrequency > 1)
                multiholder *= (uint)_numFrequency;

            // The cost model is base + first channel + extra channels × (n−1), where n = input
            // groups × output groups × frequencies. For example, 2 groups × 3 frequencies gives 5
            // extra channels.
            if (multiholder <= 1)
            {
                // Example with base 10, first channel 5 and extra channel 2: a single channel
                // costs 10 + 5 = 15, while n = 4 takes the else branch and costs 10 + 5 + 2 × 3 =
                // 21.
                _mips = _mipsBase + _mipsFirstChannel;
                _dm = _dmBase + _dmFirstChannel;
                _pm = _pmBase + _pmFirstChannel;
                _em = _emBase + _emFirstChannel;
            }
            else
            {
                _mips = _mipsBase + _mipsFirstChannel + _mipsAddChannel * (multiholder - 1);
                _dm = _dmBase + _dmFirstChannel + _dmAddChannel * (multiholder - 1);
                _pm = _pmBase + _pmFirstChannel + _pmAddChannel * (multiholder - 1);
                _em = _emBase + _emFirstChannel + _emAddChannel * (multiholder - 1);
            }

            // Outside 48 kHz only MIPS and EM double; DM and PM stay the same.
            if (Sample48K == false)
            {
                // Continuing the example, 21 MIPS at a rate other than 48 kHz becomes 42, while
                // the DM and PM totals keep their values.
                _mips *= 2;
                _em *= 2;
            }

            // Memory sizes are rounded up to an even count, so a 7 becomes an 8.
            if ((_dm % 2) != 0)
                _dm++;

            if ((_pm % 2) != 0)
                _pm++;

            if ((_em % 2) != 0)
                _em++;

            // A zero device capacity gives infinity or NaN percentages rather than an exception,
            // because the division is done in double.
            _percentMIPS = ((double)_mips) / deviceMIPS * 100;
            _percentDM = ((double)_dm) / maxDM * 100;
            _percentPM = ((double)_pm) / maxPM * 100;
            _percentEM = ((double)_em) / maxEM * 100;
        }

        /*
         * ClearPreset:
         * Clear the entire prematch preset value
         */
        public void ClearPreset(uint presetID)
        {
            // Clears the values of one stored preset and drops its entry from the table, raising
            // the modified callback only when the ID was present; an ID that is in range but not
            // in the table does nothing.
            DSPPreset existingPresetObject;

            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DSPComponent->ClearPreset: Invalid Preset Number {0}", presetID));
                return;
            }

            if (_presetList.Contains(presetID))
            {
                existingPresetObject = (DSPPreset)_presetList[presetID];
                if (existingPresetObject != null)
                    existingPresetObject.ClearPreset();
                _presetList.Remove(presetID);
                invokeObjectModifiedCallback();
            }
        }

        public void ClearPreset(uint presetID, string moduleDefName, ushort modulePermID,
                                ushort moduleType, ushort channelID, ushort auxID, ushort paramID)
        {
            // Clears one parameter slot, addressed by definition name, module ID, type, channel,
            // aux and parameter, inside an existing preset; the preset entry itself stays in the
            // table.
            DSPPreset existingPresetObject;

            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DSPComponent->ClearPreset: Invalid Preset Number {0}", presetID));
                return;
            }

            existingPresetObject = (DSPPreset)_presetList[presetID];
            if (existingPresetObject != null)
            {
                existingPresetObject.ClearPreset(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
                invokeObjectModifiedCallback();
            }
        }

        /*
         * CopyCurrentToPreset:
         * This function copies all current parameter values
         * to the preset object, if the preset doesn't exist,
         * it automatically creates one. Otherwise Update is called
         */
        public void CopyCurrentToPreset(uint presetID)
        {
            // Saves the working values into a preset, creating a preset object for an ID not yet
            // in the table. IDs at or above X_MAX_DEVICE_PRESET are logged and ignored before
            // anything is created.
            DSPPreset presetToSave;

            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DSPComponent->CopyCurrentToPreset: Invalid Preset Number {0}", presetID));
                return;
            }

            if (_presetList.Contains(presetID) == false)
            {   // Doesn't have this presetID yet, create one
                presetToSave = (DSPPreset)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_PRESET);
                presetToSave.SetPresetID(presetID);
                _presetList.Add(presetID, presetToSave);
            }
            else
                presetToSave = (DSPPreset)_presetList[presetID];

            if (presetToSave != null)
            {
                presetToSave.CopyValueFromOther(_currentParamValue);
                invokeObjectModifiedCallback();
            }
        }

        public void CopyCurrentToPreset(uint presetID, string moduleDefName, ushort modulePermID,
                                        ushort moduleType, ushort channelID, ushort auxID, ushort paramID)
        {
            // Single-slot form: the target preset is created when missing, then only the slot
            // matching the given address is copied from the working values.
            DSPPreset presetObject;

            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DSPComponent->CopyCurrentToPreset: Invalid Preset Number {0}", presetID));
                return;
            }

            if (_presetList.Contains(presetID) == false)
            {   // Doesn't have this presetID yet, create one
                presetObject = (DSPPreset)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_PRESET);
                presetObject.SetPresetID(presetID);
                _presetList.Add(presetID, presetObject);
            }
            else
                presetObject = (DSPPreset)_presetList[presetID];

            if (presetObject != null)
            {
                presetObject.CopyValueFromOther(_currentParamValue, moduleDefName,
                                                modulePermID, moduleType, channelID, auxID, paramID);
            }
        }

        public void CopyCurrentToPreset(DSPPreset presetObject)
        {
            // Copies the working values into a caller-supplied preset that need not be in the
            // table; the copy handler uses this to fill the shared copy buffer.
            if (presetObject != null)
            {
                presetObject.CopyValueFromOther(_currentParamValue);
                invokeObjectModifiedCallback();
            }
            else
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->CopyCurrentToPreset: null Preset Object");
        }

        /*
         * CopyPresetToCurrent:
         * Copy the Preset back to current and apply the changes
         * to the proxy network object
         */
        public void CopyPresetToCurrent(uint presetID)
        {
            // Loads a stored preset into the working values. An ID that is out of range or not in
            // the table is logged and leaves the working values untouched.
            DSPPreset copyPresetObject;

            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DSPComponent->CopyPresetToCurrent: Invalid Preset Number {0}", presetID));
                return;
            }

            if (_presetList.Contains(presetID) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DSPComponent->CopyPresetToCurrent: Cannot Locate Preset Number {0}", presetID));
                return;
            }

            copyPresetObject = (DSPPreset)_presetList[presetID];
            if (copyPresetObject != null)
            {
                _currentParamValue.CopyValueFromOther(copyPresetObject);
                invokeObjectModifiedCallback();
            }
        }

        /*
         * CopyPresetToCurrent:
         * Copy the Preset back to current and apply the changes
         * to the proxy network object
         */
        public void CopyPresetToCurrent(DSPPreset presetObject)
        {
            // Takes the preset object itself instead of an ID, which lets the paste handler load
            // from the shared copy buffer that is not registered in the table.
            if (presetObject != null)
            {
                _currentParamValue.CopyValueFromOther(presetObject);
                invokeObjectModifiedCallback();
            }
            else
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->CopyPresetToCurrent: null Preset Object");
        }

        /*
         * CopyPresetToOther:
         * Copy the preset value from one preset object to the other
         */
        public void CopyPresetToOther(uint fromPresetID, uint toPresetID)
        {
            // Copies one stored preset over another. The target is created when missing and
            // cleared when present, so passing the same ID for both clears that preset before the
            // copy reads from it, and a source ID not in the table leaves the target cleared or
            // newly created.
            DSPPreset fromPreset, toPreset;

            if (fromPresetID < 0 || fromPresetID >= EvlerioConstant.X_MAX_DEVICE_PRESET
                || toPresetID < 0 || toPresetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DSPComponent->CopyPresetToOther: Invalid Preset Number {0} -> {1}", fromPresetID, toPresetID));
                return;
            }

            //If the preset doesn't exist yet, create one
            if (_presetList.Contains(toPresetID) == false)
            {
                toPreset = (DSPPreset)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_PRESET);
                toPreset.SetPresetID(toPresetID);
                _presetList.Add(toPresetID, toPreset);
            }
            else
            {   // The preset currently contains values, clear it first
                toPreset = (DSPPreset)_presetList[toPresetID];
                if (toPreset != null)
                {
                    toPreset.ClearPreset();
                    invokeObjectModifiedCallback();
                }
            }

            fromPreset = (DSPPreset)_presetList[fromPresetID];
            if (fromPreset != null && toPreset != null)
            {
                toPreset.CopyValueFromOther(fromPreset);
                invokeObjectModifiedCallback();
            }
        }

        /// <summary>
        /// Clears every third-party setting and then drops the list reference; the list gets
        /// ClearControlObject here, whereas remove3rdPartyControlListObject calls Cleanup.
        /// </summary>
        public void Clear3rdPartyControlConfig()
        {
            if (_3rdPartyControlElements != null)
            {
                _3rdPartyControlElements.ClearControlObject();
                _3rdPartyControlElements = null;
            }
        }

        public void Clear3rdPartyControlConfig(string moduleDefName, ushort modulePermID,
                                               ushort moduleType, ushort channelID,
                                               ushort auxID, ushort paramID)
        {
            // Clears one addressed setting; the list object is kept even if that leaves it empty.
            if (_3rdPartyControlElements != null)
                _3rdPartyControlElements.ClearControlObject(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID);
        }

        /*
         * CompileComponentInitialization:
         * Mark all DSP Modules so we know if they have been passed
         * by our compile recursive fucntions.
         */
        public virtual void CompileComponentInitialization(EvlerioUniqueObjectID16bits moduleSequence,
                                                           EvlerioUniqueIOBufferID audioIOBufferSequence,
                                                           EvlerioUniqueIOBufferID logicIOBufferSequence,
                                                           ref int totalModule)
        {
            // Binds this run's shared ID sequences first, since AssignDSPModule, AssignIOBuffers
            // and the buffer helper methods draw from them during the rest of the run.
            _moduleSequence = moduleSequence;
            _audioIOBufferSequence = audioIOBufferSequence;
            _logicIOBufferSequence = logicIOBufferSequence;

            _inputReady = false;
            _allCompiled = false;
            _max_inputhop = 0;

            // Pin totals cover plain, input-group and output-group pins; the pin arrays must hold
            // at least this many entries, since the loops below index them without a length check.
            uint totalInputPoint = _numCompIn + _numInGroupIn + _numOutGroupIn;
            uint totalOutputPoint = _numCompOut + _numInGroupOut + _numOutGroupOut;
            int index;

            // totalModule is passed by reference so one counter accumulates over every module the
            // caller initializes in this run.
            totalModule = totalModule + 1;
            _DSPModuleReady = false;
            _outputHop = -1;
            _allCompiled = false;

            // Start preseting all inputs
            if (totalInputPoint > 0)
            {
                //Start presetting all inputs
                for (index = 0; index < totalInputPoint; index++)
                {
                    // Each pin resets its own compile state, including the hop it reports; null
                    // slots are skipped.
                    if (_inputPoints[index] != null)
                        ((DSPIO)_inputPoints[index]).CompileComponentInitialization();
                }
            }
            else
            {   // This is a input only component, don't need to look for inputs
                _inputReady = true;
            }

            // Start presetting all outputs
            if (totalOutputPoint > 0)
            {
                //Start presetting all outputs
                for (index = 0; index < totalOutputPoint; index++)
                {
                    if (_outputPoints[index] != null)
                        ((DSPIO)_outputPoints[index]).CompileComponentInitialization();
                }
            }
        }

        /*
         * CompileDSPObject:
         *  Hop is used as the unique seqence to solve this component, if
         *  2 or more component are already solved, this component has a higher
         *  hop count
         */
        public virtual bool CompileDSPObject()
        {
            // CompileDSPObject assigns the hop order. A module gets max(input hops)+1 once every
            // connected input has a hop; an unresolved input gives -1, and the module returns
            // false to be retried on a later pass.
            if (_allCompiled == true)
                return true;

            /* If this is a DSP input object, the order doesn't matter
            * because it doesn't have input link, it's always hop 0
            */
            if (_DSPInputSource == true)
            {
                // Input sources take hop 0 on their own inputs and output at hop 1, whatever is
                // linked to them.
                for (int index = 0; index < _numCompIn + _numInGroupIn + _numOutGroupIn; index++)
                {
                    // Seeding hop 0 on the input pins makes them report ready to anything that
                    // reads them, whatever links arrive there.
                    if (_inputPoints[index] != null)
                        ((DSPIO)_inputPoints[index]).SetInputHopCount(0);
                }
                _inputReady = true;
                _max_inputhop = 0;
            }
            else if (_inputReady == false)
            {   // only check if there's no hop count found
                int index = 0;
                _max_inputhop = 0;
                // Assumes ready first and clears the flag at the first connected input whose link
                // has no hop yet. Unconnected inputs are ignored, so a module with no connected
                // inputs gets output hop 1. Example: connected inputs at hops 2 and 4 give
                // _max_inputhop 4 and output hop 5.
                _inputReady = true;     // set to true
                for (; index < _numCompIn + _numInGroupIn + _numOutGroupIn; index++)
                {
                    if (_inputPoints[index] != null && _inputPoints[index].IsConnected())
                    {
                        int linkHopCount = ((DSPIO)_inputPoints[index]).GetInputHopCount();
                        if (linkHopCount < 0)
                        {   // This input not ready. don't try to solve using it
                            _inputReady = false;
                            break;
                        }
                        else
                            _max_inputhop = (linkHopCount > _max_inputhop) ? linkHopCount : _max_inputhop;
                    }
                }
            }

            if (_inputReady == true)
            {
                // Output hops must all be set before the downstream modules are compiled, so that
                // a downstream module fed by several of these outputs sees every one of them as
                // ready.
                _outputHop = _max_inputhop + 1;
                _allCompiled = true;
                for (int index = 0; index < _numCompOut + _numInGroupOut + _numOutGroupOut; index++)
                {   // Go thru all outputs to set the output hop count
                    // Only connected outputs receive the hop; unconnected ones keep the value set
                    // at compile start.
                    if (_outputPoints[index] != null && _outputPoints[index].IsConnected())
                        ((DSPIO)_outputPoints[index]).SetInputHopCount(_outputHop);
                }

                // Since all hops are set now, lets start compiling the hop down stream
                for (int index = 0; index < _numCompOut + _numInGroupOut + _numOutGroupOut; index++)
                {
                    // Downstream compilation recurses through the output pins. A false result
                    // means some downstream module still waits on another input; _allCompiled is
                    // cleared so a later call, with _inputReady already true, skips the input scan
                    // and walks the outputs again with the same hop.
                    if (_outputPoints[index] != null && _outputPoints[index].IsConnected() &&
                        ((DSPIO)_outputPoints[index]).CompileDestinationDSPObject() == false)
                    {
                        _allCompiled = false;
                    }
                }
                return _allCompiled;
            }

            // Reached while an input is unresolved; no hop is set on the outputs and _outputHop
            // keeps its reset value of -1 for this run.
            return false;
        }

        /// <summary>
        /// Reports whether a stored preset holds any data, and as a side effect records the answer
        /// in _hasPresetData and refreshes the menu item state, so calling it also updates the
        /// context menu.
        /// </summary>
        public override bool HasPresetData(uint presetID)
        {
            DSPPreset presetObject;

            // Slot 70 is the working buffer, so it never counts as stored preset data.
            if (presetID == EvlerioConstant.X_CURRENT_PRESET_ID)
            {   // No, We can't have preset value in current buffer 
                _hasPresetData = false;
                updateMenuItemState();
                return _hasPresetData;
            }

            if (_presetList.Contains(presetID))
                presetObject = (DSPPreset)_presetList[presetID];
            else
            {
                _hasPresetData = false;
                updateMenuItemState();
                return _hasPresetData;
            }

            _hasPresetData = (presetObject != null) && (presetObject.HasData());
            updateMenuItemState();
            return _hasPresetData;
        }

        /// <summary>
        /// Slot-level query: true only when the ID is a stored preset, the given definition name is
        /// this component's own, and the preset holds an item at that address. Unlike the
        /// whole-preset form it leaves _hasPresetData and the menu alone.
        /// </summary>
        public override bool HasPresetData(uint presetID, string moduleDefName, ushort modulePermID, ushort moduleType, ushort channelID, ushort auxID, ushort paramID)
        {
            DSPPreset presetObject;

            if (presetID == EvlerioConstant.X_CURRENT_PRESET_ID)
            {   // No, We can't have preset value in current buffer 
                return false;
            }

            if (_presetList.Contains(presetID))
                presetObject = (DSPPreset)_presetList[presetID];
            else
            {
                return false;
            }

            if (moduleDefName != _compDefName)
                return false;

            return (presetObject != null) && (presetObject.SearchDataItem(moduleDefName, modulePermID, moduleType, channelID, auxID, paramID) != null);
        }

        public override bool Has3rdPartyConfigData()
        {
            // Like HasPresetData, stores the result in _has3rdPartyData and refreshes the menu;
            // the add, remove and replace methods below call it for that side effect.
            _has3rdPartyData = (_3rdPartyControlElements != null) && (_3rdPartyControlElements.HasData());
            updateMenuItemState();
            return _has3rdPartyData;
        }

        public override bool Has3rdPartyConfigData(string moduleDefName, ushort modulePermID, ushort moduleType,
                                                   ushort channelID, ushort auxID, ushort paramID)
        {
            // A definition name other than this component's returns false before the list is
            // searched.
            if (moduleDefName != _compDefName)
                return false;

            return (_3rdPartyControlElements != null) && (_3rdPartyControlElements.SearchDataItem(moduleDefName,
                                                                                                  modulePermID,
                                                                                                  moduleType,
                                                                                                  channelID,
                                                                                                  auxID,
                                                                                                  paramID) != null);
        }

        /// <summary>
        /// Adds the paste item's state on top of the base update: it is enabled only while the
        /// shared copy buffer matches this module's definition, group counts and frequency count.
        /// </summary>
        protected override void updateMenuItemState()
        {
            base.updateMenuItemState();
            if (_popupMenuPasteParameter != null)
                _popupMenuPasteParameter.IsEnabled = canPasteParameter();
        }

        /// <summary>
        /// sequence is a shared cursor passed by reference; a null or full list leaves it
        /// unchanged. Since an uncompiled module keeps hop -1, it is not placed for any hop of 0 or
        /// more.
        /// </summary>
        public virtual void InitializeExpandedComponentListArray(int hop, ref uint sequence, DSPComponent[] expandedList)
        {
            // Places this module in the list only on its own hop. Calling this for each hop in
            // turn builds the list in execution order.
            if (expandedList == null || sequence >= expandedList.Count() || hop != _outputHop)
                return;
            expandedList[sequence++] = this;
        }

        #region Common menu items
        /// <summary>
        /// Hooks the context menu items once the template provides them; each item is optional and
        /// skipped when absent. The clear-preset item starts disabled, and the save-preset submenu
        /// is filled each time the pointer enters it rather than here.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Hookup event handling for save preset menu item
            if (_popupMenuSavePreset != null)
                _popupMenuSavePreset.MouseEnter += new MouseEventHandler(popupMenuSavePresetMouseEnterHandler);

            // Hookup event handling for clear preset menu item
            if (_popupMenuClearPreset != null)
            {
                _popupMenuClearPreset.IsEnabled = false;
                _popupMenuClearPreset.Click += new RoutedEventHandler(presetItemClearHandler);
            }

            // Hookup event handling for clear 3rd party control config menu item
            if (_popupMenuClear3rdPartyConfig != null)
                _popupMenuClear3rdPartyConfig.Click += new RoutedEventHandler(rdPartyItemClearHandler);

            // Hookup event handling for copy parameter menu item
            if (_popupMenuCopyParameter != null)
                _popupMenuCopyParameter.Click += new RoutedEventHandler(popupMenuCopyParameterHandler);

            // Hookup event handling for past parameter menu item
            if (_popupMenuPasteParameter != null)
                _popupMenuPasteParameter.Click += new RoutedEventHandler(popupMenuPasteParameterHandler);

            // Hookup event handling for reset parameter menu item
            if (_popupMenuResetParameter != null)
                _popupMenuResetParameter.Click += new RoutedEventHandler(popupMenuResetParameterHandler);
        }
        #endregion Common Menu Items

        /////////////////////////////////////////////////////////////////
        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);
        }

        /// <summary>
        /// Releases the buffers held by connected outputs once each output reports that release is
        /// allowed, then calls ReleaseIOBuffer on every connected input pin. SetIOBufferReleased
        /// marks an output so a later call does not release the same ID a second time.
        /// </summary>
        public void ReleasePreviousIOBuffers()
        {
            int index;
            bool allRelease = false;

            // The release only runs while some outputs still hold buffers. Outputs whose release
            // is not yet allowed keep the flag false, so the next call tries them again.
            if (_OutputIOBufferAllRelease)
                return;

            allRelease = true;     // set to true now, determined below
            //Release output pins
            for (int i = 0; i < (int)(_numCompOut + _numInGroupOut + _numOutGroupOut); i++)
            {
                // Unconnected outputs are not counted, so they cannot hold
                // _OutputIOBufferAllRelease at false.
                if (_outputPoints != null && _outputPoints[i] != null && _outputPoints[i].IsConnected() == true)
                {
                    if (((DSPIO)_outputPoints[i]).IsIOBufferReleased() == false && ((DSPIO)_outputPoints[i]).IsIOBufferReleaseOkay() == true)
                    {
                        releaseIOBuffer(_outputPoints[i], ((DSPIO)_outputPoints[i]).GetIOBuffer());
                        ((DSPIO)_outputPoints[i]).SetIOBufferReleased();
                    }
                    else if (((DSPIO)_outputPoints[i]).IsIOBufferReleased() == false)
                        allRelease = false;
                }
            }
            // The flag becomes true only when no connected output is left holding a buffer;
            // otherwise the next call retries the outstanding outputs.
            _OutputIOBufferAllRelease = allRelease;

            // Input releases happen on every call that gets past the early return, whether or not
            // all outputs were released.
            if (_inputPoints != null && (_numCompIn + _numInGroupIn + _numOutGroupIn) > 0)
            {
                //Release input pins
                for (index = 0; index < (int)(_numCompIn + _numInGroupIn + _numOutGroupIn); index++)
                {
                    if (_inputPoints[index] != null && _inputPoints[index].IsConnected() == true)
                        ((DSPIO)_inputPoints[index]).ReleaseIOBuffer();
                }
            }
        }

        /*
         * RemovePreset:
         * Remove the preset pointer by ID
         */
        public void RemovePreset(uint presetID)
        {
            // Goes through removePresetObject, which detaches the modified handler and clears
            // _currentParamValue when the current ID is removed; the preset's values are not
            // cleared and no modified callback is raised.
            DSPPreset existingPresetObject;

            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DSPComponent->RemovePreset: Invalid Preset Number {0}", presetID));
                return;
            }

            if (_presetList.Contains(presetID))
            {
                existingPresetObject = (DSPPreset)_presetList[presetID];
                if (existingPresetObject != null)
                    removePresetObject(existingPresetObject);
            }
        }

        /*
         * UpdateCurrentToPreset():
         * This function copies given paramater value back to the preset
         * value buffer, useful to preserve value after the device has powered off
        */
        public void UpdateCurrentToPreset(uint presetID)
        {
            // Writes the working values back into an existing preset through UpdateValueFromOther;
            // an ID not in the table is ignored rather than created, unlike CopyCurrentToPreset.
            DSPPreset presetToUpdate;

            if (presetID < 0 || presetID >= EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DSPComponent->UpdateCurrentToPreset: Invalid Preset Number {0}", presetID));
                return;
            }

            if (_presetList.Contains(presetID))
            {
                presetToUpdate = (DSPPreset)_presetList[presetID];
                if (presetToUpdate != null)
                    presetToUpdate.UpdateValueFromOther(_currentParamValue);
            }
        }

        /*
         * UpdateCurrentValueFromProxy:
         * Read the NOT saved parameter values from the parameter object,
         * This will cause new value = current value in proxy object
         */
        public void UpdateCurrentValueFromProxy()
        {
            _currentParamValue.ReadAllValuesFromProxy();
        }

        ///////////////////////////////////////////////////////
        //return the Max IO buffer so we can start from the next one
        public ushort UpdateMaxAudioIOBuffer(ushort max)
        {
            // Returns the larger of max and every local audio buffer ID on this module's pins, so
            // a caller can fold it over all modules to find the highest ID in use. Example: max 10
            // with pin buffers 12, 65535 and 7 returns 12; with no higher pin buffer it returns 10
            // unchanged.
            int index;
            ushort result = max;
            ushort buffer;

            for (index = 0; index < (int)(_numCompIn + _numInGroupIn + _numOutGroupIn); index++)
            {
                if (_inputPoints != null && _inputPoints[index] != null 
                        && _inputPoints[index]._pointType == IOPointType.LOCAL_AUDIO)
                {
                    buffer = ((DSPIO)_inputPoints[index]).GetIOBuffer();
                    // 65535 is treated as an unassigned buffer and skipped.
                    if (buffer > result && buffer != 65535)
                        result = buffer;
                }
            }

            for (index = 0; index < (int)(_numCompOut + _numInGroupOut + _numOutGroupOut); index++)
            {
                if (_outputPoints != null && _outputPoints[index] != null 
                        && _outputPoints[index]._pointType == IOPointType.LOCAL_AUDIO)
                {
                    buffer = ((DSPIO)_outputPoints[index]).GetIOBuffer();
                    if (buffer > result && buffer != 65535)
                        result = buffer;
                }
            }
            return result;
        }

        //return the Max IO buffer so we can start from the next one
        public ushort UpdateMaxLogicIOBuffer(ushort max)
        {
            // Same fold as the audio form, over pins of LOCAL_LOGIC or LOCAL_CONTROL type; network
            // pin types are not counted.
            int index;
            ushort result = max;
            ushort buffer;

            for (index = 0; index < (int)(_numCompIn + _numInGroupIn + _numOutGroupIn); index++)
            {
                if (_inputPoints != null && _inputPoints[index] != null)
                {
                    if (_inputPoints[index]._pointType == IOPointType.LOCAL_LOGIC
                        || _inputPoints[index]._pointType == IOPointType.LOCAL_CONTROL)
                    {
                        buffer = ((DSPIO)_inputPoints[index]).GetIOBuffer();
                        if (buffer > result && buffer != 65535)
                            result = buffer;
                    }
                }
            }

            for (index = 0; index < (int)(_numCompOut + _numInGroupOut + _numOutGroupOut); index++)
            {
                if (_outputPoints != null && _outputPoints[index] != null)
                {
                    if (_outputPoints[index]._pointType == IOPointType.LOCAL_LOGIC
                        || _outputPoints[index]._pointType == IOPointType.LOCAL_CONTROL)
                    {
                        buffer = ((DSPIO)_outputPoints[index]).GetIOBuffer();
                        if (buffer > result && buffer != 65535)
                            result = buffer;
                    }
                }
            }

            return result;
        }

        /*
         * WriteNetlistData
         * Write the module netlist data
         */
        public ushort WriteNetlistData(ushort pos, BinaryWriter writer)
        {
            // Appends this module's netlist record at byte position pos and returns the position
            // after it. The record is four header words, then buffer IDs for the plain pins, then
            // for each input group and each output group, padded to a multiple of 4 bytes. Each
            // word passes through SwapUInt16 before the writer gets it.
            int index;
            int innerIndex;

            uint numFirstMultiGroup;
            uint numSecondMultiGroup;

            ushort bufferNetlist = 0;
            ushort defID = 0;
            ushort numInAndOutPins = 0; //temporary buffer, one includes inputs and 2nd one outputs

            try
            {
                // An unconvertible definition ID is logged and written as 0.
                defID = Convert.ToUInt16(_compDef.GetDefinitionID());
            }
            catch (Exception e)
            {
                // The record is still written, with defID 0, after this error.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("DSPComponent->WriteNetlistData: Module Definition cannot be converted to UInt16: {0}", e.Message));
            }

            // Every word first advances pos and checks it against the limit before writing. A
            // module that would pass the limit returns ERROR_NETLIST_SIZE; whatever bytes were
            // already written for it stay in the writer.
            pos = (ushort)(pos + 2);
            // Example: starting at pos 4086, the first word moves pos to 4088 and is written, the
            // second moves it to 4090 and is written, and the third reaches 4092, fails the check
            // and returns the error without being written.
            if (pos >= 4092)   //pos + 2
                return ERROR_NETLIST_SIZE;

            writer.Write(EvlerioUtility.SwapUInt16(defID));

            //write the hop count
            if (_DSPInputSource == true && _DSPPhysicalIO == true)
                numInAndOutPins = (ushort)((_numCompOut + _numInGroupOut + _numOutGroupOut) & 0xffff);
            else
                numInAndOutPins = (ushort)((_numCompIn + _numInGroupIn + _numOutGroupIn) & 0xffff);
            // For a physical input source the first count word holds its output pin total instead
            // of its input total, and for a physical output source the second word holds its input
            // total. A physical input source with 8 outputs and no inputs that is not also an
            // output source thus writes 8 in both words.
            pos = (ushort)(pos + 2);
            if (pos >= 4092)   //pos + 2
                return ERROR_NETLIST_SIZE;

            writer.Write(EvlerioUtility.SwapUInt16(numInAndOutPins));

            if (_DSPOutputSource == true && _DSPPhysicalIO == true)
                numInAndOutPins = (ushort)((_numCompIn + _numInGroupIn + _numOutGroupIn) & 0xffff);
            else
                numInAndOutPins = (ushort)((_numCompOut + _numInGroupOut + _numOutGroupOut) & 0xffff);
            pos = (ushort)(pos + 2);
            if (pos >= 4092)   //pos + 2
                return ERROR_NETLIST_SIZE;

            writer.Write(EvlerioUtility.SwapUInt16(numInAndOutPins));

            // The fourth header word is the frequency count cut to 16 bits; 0 is written for a
            // module whose count was never set.
            numInAndOutPins = (ushort)(_numFrequency & 0xffff);
            pos = (ushort)(pos + 2);
            if (pos >= 4092)   //pos + 2
                return ERROR_NETLIST_SIZE;

            writer.Write(EvlerioUtility.SwapUInt16(numInAndOutPins));

            //write all the AUDIO input ports
            for (index = 0; index < _numCompIn; index++)
            {
                // Plain pins are written in four passes by type: audio inputs, audio outputs,
                // logic and control inputs, then logic and control outputs. Pins of other types,
                // such as network pins, add no word. These loops read each plain pin without a
                // null check, so every one of them must exist.
                if (_inputPoints[index]._pointType == IOPointType.LOCAL_AUDIO)
                {
                    bufferNetlist = ((DSPIO)_inputPoints[index]).GetIOBuffer();

                    pos = (ushort)(pos + 2);
                    if (pos >= 4092)   //pos + 2
                        return ERROR_NETLIST_SIZE;

                    writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                }
            }

            //write all the AUDIO output ports
            for (index = 0; index < _numCompOut; index++)
            {
                if (_outputPoints[index]._pointType == IOPointType.LOCAL_AUDIO)
                {
                    bufferNetlist = ((DSPIO)_outputPoints[index]).GetIOBuffer();
                    pos = (ushort)(pos + 2);
                    if (pos >= 4092)   //pos + 2
                        return ERROR_NETLIST_SIZE;

                    writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                }
            }

            //write all the LOGIC input ports
            for (index = 0; index < _numCompIn; index++)
            {
                if (_inputPoints[index]._pointType == IOPointType.LOCAL_LOGIC
                    || _inputPoints[index]._pointType == IOPointType.LOCAL_CONTROL)
                {
                    bufferNetlist = ((DSPIO)_inputPoints[index]).GetIOBuffer();
                    // The top bit marks logic and relay buffers, which separates them from audio
                    // buffers in the same netlist. Buffer IDs therefore must stay below 0x8000.
                    bufferNetlist |= 0x8000;

                    pos = (ushort)(pos + 2);
                    if (pos >= 4092)   //pos + 2
                        return ERROR_NETLIST_SIZE;

                    writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                }
            }

            //write all the LOGIC output ports
            for (index = 0; index < _numCompOut; index++)
            {
                if (_outputPoints[index]._pointType == IOPointType.LOCAL_LOGIC
                    || _outputPoints[index]._pointType == IOPointType.LOCAL_CONTROL)
                {
                    bufferNetlist = ((DSPIO)_outputPoints[index]).GetIOBuffer();
                    bufferNetlist |= 0x8000;

                    pos = (ushort)(pos + 2);
                    if (pos >= 4092)   //pos + 2
                        return ERROR_NETLIST_SIZE;

                    writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                }
            }

            // Calculate Numbers of input/output ports per group,
            // there's only 2 kind of input ports:
            // 1. network output (multigroup port)               numFirstMultiGroup = _numInGroupIn / _numInputGroup
            // 2. network input (multigroup port)                numSecondMultiGroup = _numInGroupOut / _numInputGroup
            // 3. network output (multioutput port)              numFirstMultiGroup = _numOutGroupIn / _numOutputGroup
            // 4. network input (multioutput port)               numSecondMultiGroup = _numOutGroupOut / _numOutputGroup
            numFirstMultiGroup = _numInputGroup == 0 ? 0 : _numInGroupIn / _numInputGroup;
            numSecondMultiGroup = _numInputGroup == 0 ? 0 : _numInGroupOut / _numInputGroup;
            // Input-group pins follow the plain pins: pin i of group g sits at _numCompIn + g ×
            // numFirstMultiGroup + i. Example: 2 plain inputs and 6 group inputs over 3 groups
            // give 2 per group, so group 1 pin 0 is index 4. The division drops any remainder,
            // leaving trailing group pins unwritten.
            for (index = 0; index < _numInputGroup; index++)
            {
                for (innerIndex = 0; innerIndex < numFirstMultiGroup; innerIndex++)
                {
                    if (_inputPoints[_numCompIn + index * numFirstMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_AUDIO)
                    {
                        bufferNetlist = ((DSPIO)_inputPoints[_numCompIn + index * numFirstMultiGroup + innerIndex]).GetIOBuffer();
                        pos = (ushort)(pos + 2);
                        if (pos >= 4092)   //pos + 2
                            return ERROR_NETLIST_SIZE;

                        writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));

                        
                        // Physical I/O modules write a second buffer after each group input. It is
                        // drawn from the network or non-network sequence, so writing the netlist
                        // also consumes IDs from those sequences.
                        if (_DSPPhysicalIO == true)
                        {
                            // Network physical I/O draws from the network output range, other
                            // physical I/O from the plain output range, both chosen by the pin's
                            // type.
                            if (_DSPNetworkIO == true)
                                bufferNetlist = getNextNetworkOutputIOBuffer(_inputPoints[_numCompIn + index * numFirstMultiGroup + innerIndex]);
                            else
                                bufferNetlist = getNextOutputIOBuffer(_inputPoints[_numCompIn + index * numFirstMultiGroup + innerIndex]);

                            pos = (ushort)(pos + 2);
                            if (pos >= 4092)   //pos + 2
                                return ERROR_NETLIST_SIZE;

                            writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                        }
                    }
                }

                for (innerIndex = 0; innerIndex < numSecondMultiGroup; innerIndex++)
                {
                    if (_outputPoints[_numCompOut + index * numSecondMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_AUDIO)
                    {
                        // For group outputs the freshly drawn physical buffer is written before
                        // the pin's own buffer, which is the reverse of the order used for inputs.
                        if (_DSPPhysicalIO == true)
                        {
                            if (_DSPNetworkIO == true)
                                bufferNetlist = getNextNetworkInputIOBuffer(_outputPoints[_numCompOut + index * numSecondMultiGroup + innerIndex]);
                            else
                                bufferNetlist = getNextInputIOBuffer(_outputPoints[_numCompOut + index * numSecondMultiGroup + innerIndex]);
                            
                            pos = (ushort)(pos + 2);
                            if (pos >= 4092)   //pos + 2
                                return ERROR_NETLIST_SIZE;

                            writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                        }

                        bufferNetlist = ((DSPIO)_outputPoints[_numCompOut + index * numSecondMultiGroup + innerIndex]).GetIOBuffer();
                        pos = (ushort)(pos + 2);
                        if (pos >= 4092)   //pos + 2
                            return ERROR_NETLIST_SIZE;

                        writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                    }
                }

                // Logic and control pins of the group come after its audio pins, and carry the
                // 0x8000 mark on both the pin's own buffer and any extra physical buffer.
                for (innerIndex = 0; innerIndex < numFirstMultiGroup; innerIndex++)
                {
                    if (_inputPoints[_numCompIn + index * numFirstMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_LOGIC
                        || _inputPoints[_numCompIn + index * numFirstMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_CONTROL)
                    {
                        bufferNetlist = ((DSPIO)_inputPoints[_numCompIn + index * numFirstMultiGroup + innerIndex]).GetIOBuffer();
                        bufferNetlist |= 0x8000;

                        pos = (ushort)(pos + 2);
                        if (pos >= 4092)   //pos + 2
                            return ERROR_NETLIST_SIZE;

                        writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));

                        if (_DSPPhysicalIO == true)
                        {
                            if (_DSPNetworkIO == true)
                                bufferNetlist = getNextNetworkOutputIOBuffer(_inputPoints[_numCompIn + index * numFirstMultiGroup + innerIndex]);
                            else
                                bufferNetlist = getNextOutputIOBuffer(_inputPoints[_numCompIn + index * numFirstMultiGroup + innerIndex]);
                            bufferNetlist |= 0x8000;

                            pos = (ushort)(pos + 2);
                            if (pos >= 4092)   //pos + 2
                                return ERROR_NETLIST_SIZE;

                            writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                        }
                    }
                }

                //output logic: write physical I/O "_DSPPhysicalIO" first
                for (innerIndex = 0; innerIndex < numSecondMultiGroup; innerIndex++)
                {
                    if (_outputPoints[_numCompOut + index * numSecondMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_LOGIC
                        || _outputPoints[_numCompOut + index * numSecondMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_CONTROL)
                    {
                        if (_DSPPhysicalIO == true)
                        {
                            if (_DSPNetworkIO == true)
                                bufferNetlist = getNextNetworkInputIOBuffer(_outputPoints[_numCompOut + index * numSecondMultiGroup + innerIndex]);
                            else
                                bufferNetlist = getNextInputIOBuffer(_outputPoints[_numCompOut + index * numSecondMultiGroup + innerIndex]);
                            
                            bufferNetlist |= 0x8000;

                            pos = (ushort)(pos + 2);
                            if (pos >= 4092)   //pos + 2
                                return ERROR_NETLIST_SIZE;

                            writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                        }

                        bufferNetlist = ((DSPIO)_outputPoints[_numCompOut + index * numSecondMultiGroup + innerIndex]).GetIOBuffer();
                        bufferNetlist |= 0x8000;

                        pos = (ushort)(pos + 2);
                        if (pos >= 4092)   //pos + 2
                            return ERROR_NETLIST_SIZE;

                        writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                    }
                }
            }

            // calculate numbers of port per group
            numFirstMultiGroup = _numOutputGroup == 0 ? 0 : _numOutGroupIn / _numOutputGroup;
            numSecondMultiGroup = _numOutputGroup == 0 ? 0 : _numOutGroupOut / _numOutputGroup;
            // Output-group pins come after both the plain and the input-group pins, so their
            // indexes add _numInGroupIn or _numInGroupOut. No extra physical buffers are drawn for
            // these groups. Example: 2 plain inputs, 4 input-group inputs and 2 inputs per output
            // group put output group 1, pin 0 at index 8.
            for (index = 0; index < _numOutputGroup; index++)
            {
                for (innerIndex = 0; innerIndex < numFirstMultiGroup; innerIndex++)
                {
                    if (_inputPoints[_numCompIn + _numInGroupIn + index * numFirstMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_AUDIO)
                    {
                        bufferNetlist = ((DSPIO)_inputPoints[_numCompIn + _numInGroupIn + index * numFirstMultiGroup + innerIndex]).GetIOBuffer();
                        pos = (ushort)(pos + 2);
                        if (pos >= 4092)   //pos + 2
                            return ERROR_NETLIST_SIZE;

                        writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                    }
                }

                for (innerIndex = 0; innerIndex < numSecondMultiGroup; innerIndex++)
                {
                    if (_outputPoints[_numCompOut + _numInGroupOut + index * numSecondMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_AUDIO)
                    {
                        bufferNetlist = ((DSPIO)_outputPoints[_numCompOut + _numInGroupOut + index * numSecondMultiGroup + innerIndex]).GetIOBuffer();
                        pos = (ushort)(pos + 2);
                        if (pos >= 4092)   //pos + 2
                            return ERROR_NETLIST_SIZE;

                        writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                    }
                }

                for (innerIndex = 0; innerIndex < numFirstMultiGroup; innerIndex++)
                {
                    if (_inputPoints[_numCompIn + _numInGroupIn + index * numFirstMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_LOGIC
                        || _inputPoints[_numCompIn + _numInGroupIn + index * numFirstMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_CONTROL)
                    {
                        bufferNetlist = ((DSPIO)_inputPoints[_numCompIn + _numInGroupIn + index * numFirstMultiGroup + innerIndex]).GetIOBuffer();
                        bufferNetlist |= 0x8000;

                        pos = (ushort)(pos + 2);
                        if (pos >= 4092)   //pos + 2
                            return ERROR_NETLIST_SIZE;

                        writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                    }
                }

                for (innerIndex = 0; innerIndex < numSecondMultiGroup; innerIndex++)
                {
                    if (_outputPoints[_numCompOut + _numInGroupOut + index * numSecondMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_LOGIC
                        || _outputPoints[_numCompOut + _numInGroupOut + index * numSecondMultiGroup + innerIndex]._pointType == IOPointType.LOCAL_CONTROL)
                    {
                        bufferNetlist = ((DSPIO)_outputPoints[_numCompOut + _numInGroupOut + index * numSecondMultiGroup + innerIndex]).GetIOBuffer();
                        bufferNetlist |= 0x8000;

                        pos = (ushort)(pos + 2);
                        if (pos >= 4092)   //pos + 2
                            return ERROR_NETLIST_SIZE;

                        writer.Write(EvlerioUtility.SwapUInt16(bufferNetlist));
                    }
                }
            }

            // 4 bytes alignment
            if ((pos % 4) != 0)
            {
                // pos moves in steps of 2, so as long as the caller starts on an even position the
                // remainder here is 0 or 2 and one zero word restores 4-byte alignment. Example:
                // pos 18 becomes 20.
                pos = (ushort)(pos + 2);
                if (pos >= 4092)   //pos + 2
                    return ERROR_NETLIST_SIZE;

                writer.Write((byte)0);
                writer.Write((byte)0);
            }

            // The caller passes this back as pos for the next module, so records follow each other
            // without gaps.
            return pos;
        }

        /*
         * WriteNetlistParam
         * Write the modules parameter information for OSAI
         */
        public bool WriteNetlistParam(ref uint paramCount, ref uint paramMeterCount,
                                     BinaryWriter permIDWriter, BinaryWriter dynamicIDWriter,
                                     BinaryWriter modWriter, BinaryWriter channelWriter,
                                     BinaryWriter auxWriter, BinaryWriter paramWriter,
                                     BinaryWriter modTypeWriter, BinaryWriter defaultValueWriter,
                                     BinaryWriter modNameWriter)
        {
            // Appends this module's parameters to parallel column streams: per parameter slot one
            // entry each in the module, type, channel, aux, parameter and value writers, and per
            // module one entry each in the ID, dynamic ID and name writers. Both counters are
            // shared totals passed by reference. Returns false when the definition is missing or a
            // count limit is passed.
            int outerIndex;
            int index;
            int innerIndex;
            uint multiGroup = 0;
            uint paramCounter = 0;
            uint numFirstMultiGroup = 0;
            int copyLength;

            char[] moduleName = new char[8];
            byte paramType;
            ushort paramCreateMod;

            DSPModulesDefinition definitionObject;

            ushort[] paramIDList = null;
            DSPParameterDefinition[] paramObjectList = null;
            DSPParameterDuplicatePolicy[] duplicateList = null;

            ushort defID;
            ushort channel;
            ushort aux;
            ushort param;
            int defaultValue;

            string presetKey = null;
            EvlerioDSPDataValue valueObject = null;

            definitionObject = _compDef as DSPModulesDefinition;

            if (definitionObject != null)
            {
                // multiGroup is the outer channel dimension: the input group count, or 1 when
                // there are none.
                multiGroup = (_numInputGroup <= 0) ? 1 : _numInputGroup;
                // The inner (aux) dimension is the output group count when there is one, otherwise
                // the frequency count, and at least 1. So a module with 4 output groups ignores
                // its frequency count here.
                numFirstMultiGroup = (_numOutputGroup <= 0) ? ((_numFrequency <= 0) ? 1 : (uint)_numFrequency) : _numOutputGroup;

                //Prepare the list of parameter names
                paramIDList = definitionObject.GetParamIDList();
                if (paramIDList != null && paramIDList.Count() > 0)
                {
                    paramCounter = (uint)paramIDList.Count();

                    paramObjectList = new DSPParameterDefinition[paramCounter];
                    duplicateList = new DSPParameterDuplicatePolicy[paramCounter];

                    for (innerIndex = 0; innerIndex < paramCounter; innerIndex++)
                    {
                        // A parameter ID the definition does not know yields a null definition;
                        // that slot is then treated as PER_CHANNEL_AUX with type 0 and default
                        // value 0.
                        paramObjectList[innerIndex] = definitionObject.GetParameterDefinition(paramIDList[innerIndex]);
                        if (paramObjectList[innerIndex] != null)
                            duplicateList[innerIndex] = paramObjectList[innerIndex].GetDuplicatePolicy();
                        else
                            duplicateList[innerIndex] = DSPParameterDuplicatePolicy.PER_CHANNEL_AUX;
                    }
                }
                else
                {   // uses a generic parameter
                    // With no parameter list, one generic parameter with ID 0 and type 0 is
                    // written for each channel and aux slot.
                    paramCounter = 1;

                    paramObjectList = new DSPParameterDefinition[1];
                    duplicateList = new DSPParameterDuplicatePolicy[1];

                    paramObjectList[0] = null;
                    duplicateList[0] = DSPParameterDuplicatePolicy.PER_CHANNEL_AUX;
                }

                presetKey = definitionObject.GetName();
                defID = Convert.ToUInt16(GetObjectComponentID());

                // The loop runs to multiGroup inclusive: passes 0..multiGroup-1 emit the
                // per-channel parameters, and the extra pass at outerIndex == multiGroup emits the
                // single-copy parameters (PER_MODULE, PER_AUX, PER_AUX_CHNL0). With 2 input
                // groups and 3 frequencies a PER_CHANNEL_AUX parameter is written 2×3 = 6 times
                // and a PER_MODULE parameter once.
                for (outerIndex = 0; outerIndex <= (int)(multiGroup); outerIndex++)
                {
                    // index is the aux dimension and outerIndex the channel dimension; the
                    // selection below decides which of these combinations each parameter appears
                    // in.
                    for (index = 0; index < (int)(numFirstMultiGroup); index++)
                    {
                        //write all parameter IDs
                        for (innerIndex = 0; innerIndex < (int)(paramCounter); innerIndex++)
                        {
                            // This selection must match the one in WritePresetData,
                            // reGenerateCurrentValueList and StartQCTest exactly. The preset table
                            // is indexed by the same running count, so any change here has to be
                            // made in all four places.
                            if ((duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_MODULE &&
                                   index == 0 && outerIndex == multiGroup) ||   //finish all frequency
                                (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_CHANNEL &&
                                   outerIndex < multiGroup && index == 0) ||    //finish all channel
                                (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX &&
                                   outerIndex == multiGroup) ||                 //just write 1
                                (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX_CHNL0 &&
                                   outerIndex == multiGroup) ||                 //just write 1
                                (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_CHANNEL_AUX &&
                                   outerIndex < multiGroup))
                            {
                                paramCount++;
                                // The parameter count is capped at 4094 across all modules,
                                // because paramCount accumulates through the ref argument.
                                // Returning false leaves the writers partly written for this
                                // module.
                                if (paramCount > 4094) //(1 << 12) - 2)
                                    return false;

                                param = (paramIDList == null) ? (ushort)0 : paramIDList[innerIndex];
                                paramType = (paramObjectList[innerIndex] == null) ? (byte)0 : paramObjectList[innerIndex].GetModType();
                                paramCreateMod = paramType;

                                // Channel 0xff is written for PER_MODULE and PER_AUX, channel 0
                                // for PER_AUX_CHNL0, and the outer index for the rest. With 2
                                // input groups a PER_CHANNEL_AUX parameter is written with
                                // channels 0 and 1, once per aux value.
                                if (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_MODULE || duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX)
                                    channel = (ushort)0xff;
                                else if (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX_CHNL0)
                                    channel = 0;
                                else // PER_CHANNEL or PER_CHANNEL_AUX
                                    channel = (ushort)outerIndex;

                                aux = (ushort)index;

                                defaultValue = (paramObjectList[innerIndex] == null) ? 0 : paramObjectList[innerIndex].GetDefaultValue();
                                // The value written is the working preset's value for this slot
                                // when an item is found there, otherwise the definition default.
                                valueObject = _currentParamValue.LocateDataItem(presetKey, defID, paramCreateMod, channel, aux, param, defaultValue);
                                if (valueObject != null)
                                    defaultValue = valueObject.GetDataValue();

                                // Every stream gets exactly one entry per slot in the same order,
                                // so entry k in each describes the same parameter, and
                                // WritePresetData's tables follow the same order.
                                modWriter.Write(EvlerioUtility.SwapUInt16(defID));
                                modTypeWriter.Write(paramType);
                                channelWriter.Write(EvlerioUtility.SwapUInt16(channel));
                                auxWriter.Write(EvlerioUtility.SwapUInt16(aux));
                                paramWriter.Write(EvlerioUtility.SwapUInt16(param));
                                defaultValueWriter.Write(EvlerioUtility.SwapInt32(defaultValue));

                                // Mod types 1 and 5 are counted against a separate meter limit of
                                // 1024.
                                if (paramType == 1 || paramType == 5)
                                {
                                    paramMeterCount++;
                                    if (paramMeterCount > 1024)
                                        return false;
                                }
                            }
                        }
                    }
                }

                // The three per-module entries are written only after every parameter entry has
                // passed the limits; a false return above skips them.
                permIDWriter.Write(EvlerioUtility.SwapUInt16(defID));
                dynamicIDWriter.Write(EvlerioUtility.SwapUInt16(_DSPModuleNumber));

                if (presetKey != null)
                {
                    // The module name is truncated or zero-padded to exactly 8 chars. For names of
                    // 8 chars or more no terminator is written.
                    copyLength = (presetKey.Length > 8) ? 8 : presetKey.Length;
                    presetKey.CopyTo(0, moduleName, 0, copyLength);
                }
                else
                    moduleName[0] = '\0';

                // Each of the 8 chars goes through BinaryWriter.Write(char), so the bytes per char
                // depend on the writer's encoding; positions not filled by the name are the '\0'
                // chars the new array starts with.
                for (index = 0; index < 8; index++)
                    modNameWriter.Write(moduleName[index]);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponentSchematic->WriteNetlistParam: Cannot obtain Module Information. Netlist may not work");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills this module's part of the preset image: one existence byte and one 32-bit value
        /// per parameter slot, at a running index shared across modules by reference. The slot walk
        /// follows WriteNetlistParam, so entry k here belongs to the parameter whose netlist entry
        /// is k. A preset ID not in the table marks every slot absent.
        /// </summary>
        public bool WritePresetData(uint presetID, byte[] presetData, ref uint index)
        {
            int outerIndex;
            int innerIndex;
            int paramIndex;
            uint multiGroup = 0;
            uint numFirstMultiGroup = 0;
            ushort defID;
            ushort channel;
            ushort aux;
            ushort param;

            uint paramCounter;
            string presetKey = null;
            DSPPreset presetobject = null;
            EvlerioDSPDataValue valueObject = null;

            ushort searchParamType;

            // The cache is filled lazily once and then reused, so later changes to the
            // definition's parameter list are not seen.
            if (_paramDefsCache == null)
                prepareDSPComponent();

            presetobject = getPresetObject(presetID);

            // Only a missing definition leaves the cache null; then nothing is written and false
            // is returned.
            if (_paramDefsCache == null)
                return false;

            multiGroup = (_numInputGroup <= 0) ? 1 : _numInputGroup;
            numFirstMultiGroup = (_numOutputGroup <= 0) ? ((_numFrequency <= 0) ? 1 : (uint)_numFrequency) : _numOutputGroup;
            paramCounter = (uint)_paramDefsCache.Count();
            presetKey = _compDef.GetName();

            for (outerIndex = 0; outerIndex <= (int)(multiGroup); outerIndex++)
            {
                for (innerIndex = 0; innerIndex < (int)(numFirstMultiGroup); innerIndex++)
                {
                    //write all parameter IDs
                    for (paramIndex = 0; paramIndex < (int)(paramCounter); paramIndex++)
                    {
                        if ((_duplicatePolicysCache[paramIndex] == DSPParameterDuplicatePolicy.PER_MODULE &&
                               innerIndex == 0 && outerIndex == multiGroup) ||   //finish all frequency
                            (_duplicatePolicysCache[paramIndex] == DSPParameterDuplicatePolicy.PER_CHANNEL &&
                               outerIndex < multiGroup && innerIndex == 0) ||    //finish all channel
                            (_duplicatePolicysCache[paramIndex] == DSPParameterDuplicatePolicy.PER_AUX &&
                               outerIndex == multiGroup) ||                 //just write 1
                            (_duplicatePolicysCache[paramIndex] == DSPParameterDuplicatePolicy.PER_AUX_CHNL0 &&
                               outerIndex == multiGroup) ||                 //just write 1
                            (_duplicatePolicysCache[paramIndex] == DSPParameterDuplicatePolicy.PER_CHANNEL_AUX &&
                               outerIndex < multiGroup))
                        {
                            defID = Convert.ToUInt16(GetObjectComponentID());
                            searchParamType = _paramDefsCache[paramIndex] == null ? (ushort)0 : (ushort)(_paramDefsCache[paramIndex].GetModType());
                            if (_duplicatePolicysCache[paramIndex] == DSPParameterDuplicatePolicy.PER_MODULE ||
                                _duplicatePolicysCache[paramIndex] == DSPParameterDuplicatePolicy.PER_AUX)
                                channel = 0xff;
                            else if (_duplicatePolicysCache[paramIndex] == DSPParameterDuplicatePolicy.PER_AUX_CHNL0)
                                channel = 0;
                            else
                                channel = (ushort)(outerIndex);

                            aux = (ushort)innerIndex;
                            param = _paramDefsCache[paramIndex] == null ? (ushort)0 : (ushort)(_paramDefsCache[paramIndex].GetDefinitionID());
                            if (presetobject != null)
                                valueObject = presetobject.SearchDataItem(presetKey, defID, searchParamType, channel, aux, param);
                            else
                                valueObject = null;

                            byte presetExist = 0;
                            int presetValue;
                            if (valueObject != null)
                            {
                                presetExist = 0;
                                presetValue = valueObject.GetDataValue();
                            }
                            else
                            {
                                presetExist = 0xff;
                                // An absent value is written as -1 with the 0xff flag; the device
                                // has to rely on the flag, not on the value.
                                presetValue = -1;
                            }

                            // Two parallel tables are filled: an existence byte starting at offset
                            // 512 (0 = present, 0xff = absent) and a big-endian 32-bit value
                            // starting at offset 4608. Index 3 writes bytes 4620..4623, for
                            // example. The caller must size presetData for the final index value.
                            presetData[512 + index] = presetExist;

                            // Example: presetValue 0x12345678 is stored as the bytes 12 34 56 78,
                            // most significant first; the absent value -1 becomes FF FF FF FF.
                            presetData[4608 + (index * sizeof(int) + 0)] = (byte)((presetValue & 0xff000000) >> 24);
                            presetData[4608 + (index * sizeof(int) + 1)] = (byte)((presetValue & 0x00ff0000) >> 16);
                            presetData[4608 + (index * sizeof(int) + 2)] = (byte)((presetValue & 0x0000ff00) >> 8);
                            presetData[4608 + (index * sizeof(int) + 3)] = (byte)((presetValue & 0x000000ff));

                            // The index advances once per selected slot, so the caller's value
                            // after the last module is the number of slots written.
                            index++;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Delegates to the list with the parameter caches so it can resolve definitions; a module
        /// without third-party settings writes nothing, leaves index unchanged and succeeds.
        /// </summary>
        public bool Write3rdPartyData(BinaryWriter rdPartyWriter, ref uint index)
        {
            if (_3rdPartyControlElements == null)
                return true;

            // Prepare the cached parameter definition information
            if (_paramDefsCache == null)
                prepareDSPComponent();

            if (_paramDefsCache == null)
                return false;

            return _3rdPartyControlElements.Write3rdPartyData(_paramDefsCache, rdPartyWriter, ref index);
        }
        #endregion

        #region Private Functions
        /*
         * addPresetObject():
         * This function adds a parameter object to the list,
         * 
         */
        private void addPresetObject(DSPPreset presetObject)
        {
            uint presetID;

            // Null input, or a table that does not exist, is ignored without error.
            if (presetObject == null || _presetList == null)
                return;

            presetID = presetObject.GetPresetID();
            // ID 70 is the slot for the current, unsaved values. Stored presets use 0..69, which
            // the range checks elsewhere enforce.
            if (presetID == EvlerioConstant.X_CURRENT_PRESET_ID)
            {   // If input object is the curret buffer
                if (_currentParamValue != null && _currentParamValue != presetObject && _presetList.ContainsKey(presetID) == true)
                {   // current buffer with existing different object
                    _presetList.Remove(presetID);
                    _currentParamValue.Cleanup();
                    _currentParamValue = null;
                }
                _currentParamValue = presetObject;
            }

            // A duplicate ID is ignored and its handler is not attached, so the first object
            // stored under an ID stays in the list.
            if (_presetList.ContainsKey(presetID) == false)
            {
                // The modified handler is attached only when the object enters the table, so a
                // change inside any registered preset raises this component's modified callback.
                _presetList.Add(presetID, presetObject);
                presetObject.ObjectModified += new ObjectSelectedEventHandler(currentParamValueModifiedHandler);
            }
        }

        private void removePresetObject(DSPPreset presetObject)
        {
            uint presetID;

            if (presetObject == null || _presetList == null)
                return;

            presetID = presetObject.GetPresetID();
            if (_presetList.ContainsKey(presetID) == true)
            {
                // A new delegate for the same target and method compares equal, so this removes
                // the handler attached in addPresetObject.
                presetObject.ObjectModified -= new ObjectSelectedEventHandler(currentParamValueModifiedHandler);
                _presetList.Remove(presetID);
            }

            // If we removed the current object, assign current to null
            if (presetID == EvlerioConstant.X_CURRENT_PRESET_ID)
                _currentParamValue = null;
        }

        private void add3rdPartyControlListObject(DSP3rdPartyList listObject)
        {
            if (listObject == null)
                return;

            // Assigning the same list again changes nothing; a different list replaces the old
            // one, which is cleaned up first.
            if (_3rdPartyControlElements != null && _3rdPartyControlElements != listObject)
            {
                _3rdPartyControlElements.Cleanup();
                _3rdPartyControlElements = null;
            }

            _3rdPartyControlElements = listObject;
        }

        private void remove3rdPartyControlListObject()
        {
            if (_3rdPartyControlElements != null)
            {
                _3rdPartyControlElements.Cleanup();
                _3rdPartyControlElements = null;
            }
        }

        private DSPPreset getPresetObject(uint presetID)
        {
            if (_presetList.ContainsKey(presetID))
                return (DSPPreset)_presetList[presetID];
            return null;
        }
        #endregion

        #region 3rd party control element manipulation
        public DSP3rdPartyControl Get3rdPartyControlConfig(string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID)
        {
            if (_3rdPartyControlElements != null)
                return _3rdPartyControlElements.SearchDataItem(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
            return null;
        }

        public DSP3rdPartyControl Get3rdPartyControlConfig(EvlerioDSPControlID controlID)
        {
            if (_3rdPartyControlElements != null)
                return _3rdPartyControlElements.SearchDataItem(controlID);
            return null;
        }

        /// <summary>
        /// Creates the list when missing, asks it to locate the addressed entry and clones the
        /// supplied item onto that entry. Returns false when the list yields no entry; on success
        /// the third-party flag, the menu and the on-screen object are refreshed.
        /// </summary>
        public bool Add3rdPartyControlConfig(string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID, DSP3rdPartyControl dataItem)
        {
            if (_3rdPartyControlElements == null)
            {
                DSP3rdPartyList list = (DSP3rdPartyList)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_3RD_PARTY_LIST);
                add3rdPartyControlListObject(list);
            }
            DSP3rdPartyControl controlObject = _3rdPartyControlElements.LocateDataItem(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
            if (controlObject != null)
            {
                dataItem.Clone(controlObject);
                Has3rdPartyConfigData();
                RefreshObject();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same steps as the addressed form, keyed by a control ID instead.
        /// </summary>
        public bool Add3rdPartyControlConfig(EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem)
        {
            if (_3rdPartyControlElements == null)
            {
                DSP3rdPartyList list = (DSP3rdPartyList)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_3RD_PARTY_LIST);
                add3rdPartyControlListObject(list);
            }
            DSP3rdPartyControl controlObject = _3rdPartyControlElements.LocateDataItem(controlID);
            if (controlObject != null)
            {
                dataItem.Clone(controlObject);
                Has3rdPartyConfigData();
                RefreshObject();
                return true;
            }
            return false;
        }

        public bool Remove3rdPartyControlConfig(string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID, DSP3rdPartyControl dataItem)
        {
            // Without a list there is nothing to remove; a found entry is removed and the list is
            // kept even when it becomes empty.
            if (_3rdPartyControlElements == null)
                return false;
            DSP3rdPartyControl controlObject = _3rdPartyControlElements.SearchDataItem(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
            if (controlObject != null)
            {
                _3rdPartyControlElements.RemoveDataItem(controlObject);
                Has3rdPartyConfigData();
                RefreshObject();
                return true;
            }
            return false;
        }

        public bool Remove3rdPartyControlConfig(EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem)
        {
            if (_3rdPartyControlElements == null)
                return false;
            DSP3rdPartyControl controlObject = _3rdPartyControlElements.LocateDataItem(controlID);
            if (controlObject != null)
            {
                _3rdPartyControlElements.RemoveDataItem(controlObject);
                Has3rdPartyConfigData();
                RefreshObject();
                return true;
            }
            return false;
        }

        public bool Remove3rdPartyControlConfig()
        {
            remove3rdPartyControlListObject();
            return true;
        }

        /// <summary>
        /// Hands nameChecker and objectCount to the list so it can clear the control names it
        /// holds, then cleans up and drops the list.
        /// </summary>
        public bool Remove3rdPartyControlConfig(EvlerioUniqueObjectName nameChecker, ref int objectCount)
        {
            if (_3rdPartyControlElements != null)
                _3rdPartyControlElements.ClearControlObjectName(nameChecker, ref objectCount);
            remove3rdPartyControlListObject();
            return true;
        }

        /// <summary>
        /// Replace looks the entry up with SearchDataItem where Add uses LocateDataItem; both
        /// create the list when it is missing.
        /// </summary>
        public bool Replace3rdPartyControlConfig(string moduleDefName, ushort modulePermID, ushort modType, ushort channelID, ushort auxID, ushort paramID, DSP3rdPartyControl dataItem)
        {
            if (_3rdPartyControlElements == null)
            {
                DSP3rdPartyList list = (DSP3rdPartyList)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_3RD_PARTY_LIST);
                add3rdPartyControlListObject(list);
            }
            DSP3rdPartyControl controlObject = _3rdPartyControlElements.SearchDataItem(moduleDefName, modulePermID, modType, channelID, auxID, paramID);
            if (controlObject != null)
            {
                dataItem.Clone(controlObject);
                Has3rdPartyConfigData();
                RefreshObject();
                return true;
            }
            return false;
        }

        public bool Replace3rdPartyControlConfig(EvlerioDSPControlID controlID, DSP3rdPartyControl dataItem)
        {
            if (_3rdPartyControlElements == null)
            {
                DSP3rdPartyList list = (DSP3rdPartyList)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_3RD_PARTY_LIST);
                add3rdPartyControlListObject(list);
            }
            DSP3rdPartyControl controlObject = _3rdPartyControlElements.SearchDataItem(controlID);
            if (controlObject != null)
            {
                dataItem.Clone(controlObject);
                Has3rdPartyConfigData();
                RefreshObject();
                return true;
            }
            return false;
        }

        public void Reconstruct3rdPartyControlName(EvlerioUniqueObjectName nameChecker, ref int numOfControl)
        {
            if (_3rdPartyControlElements != null)
                _3rdPartyControlElements.Reconstruct3rdPartyControlName(nameChecker, ref numOfControl);
        }
        #endregion

        #region virtual function overrides
        /*
         * This function creates the IO objects of this component
         * Must override because of our special I/O mode
         */
        protected override EvlerioBaseObject createChildObject()
        {
            // Every pin created for this component is a DSP I/O object, which the DSPIO casts
            // throughout this class rely on.
            return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_IO_DSP);
        }

        #endregion

        #region private functions
        /// <summary>
        /// Maps the pin type to the audio or logic sequence and draws the next input ID, using the
        /// network range for network pin types. Null or an unhandled type is logged and yields 0.
        /// </summary>
        private ushort getNextInputIOBuffer(EvlerioIO point)
        {
            // OSAI I/O IDs are used for OSAI netlist generation regardless
            // if it's a virtual network or physical network
            if (point == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getNextInputIOBuffer: point is null. Cannot determine IO type");
                return 0;
            }
            switch (point._pointType)
            {
                case IOPointType.LOCAL_AUDIO:
                    return _audioIOBufferSequence.NextInputID();
                case IOPointType.NETWORK_AUDIO:
                    return _audioIOBufferSequence.NextNetworkInputID();
                case IOPointType.LOCAL_LOGIC:
                case IOPointType.LOCAL_CONTROL:
                    return _logicIOBufferSequence.NextInputID();
                case IOPointType.NETWORK_LOGIC:
                case IOPointType.NETWORK_CONTROL:
                    return _logicIOBufferSequence.NextNetworkInputID();
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->GetNextInputIOBuffer: Invalid IO type. Cannot determine IO type");
            return 0;
        }


        /// <summary>
        /// Draws from the network input range by the pin's local type; network pin types are not
        /// handled here and yield 0 after logging. WriteNetlistData calls this for network physical
        /// I/O.
        /// </summary>
        private ushort getNextNetworkInputIOBuffer(EvlerioIO point)
        {
            //PC I/O IDs are used for IO buffer assignment only "point" will always be set to 
            //output. If this is called for input Buffer, it's a mistake
            if (point == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getNextNetworkInputIOBuffer: point is null. Cannot determine IO type");
                return 0;
            }

            switch (point._pointType)
            {
                case IOPointType.LOCAL_AUDIO:
                    return _audioIOBufferSequence.NextNetworkInputID();
                case IOPointType.LOCAL_LOGIC:
                case IOPointType.LOCAL_CONTROL:
                    return _logicIOBufferSequence.NextNetworkInputID();
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getNextNetworkInputIOBuffer: Invalid IO type. Cannot determine IO type");
            return 0;
        }

        /// <summary>
        /// Output counterpart of getNextInputIOBuffer, with the same type mapping and the same 0
        /// result for null or unhandled types.
        /// </summary>
        private ushort getNextOutputIOBuffer(EvlerioIO point)
        {
            // OSAI I/O IDs are used for OSAI netlist generation regardless
            // if it's a virtual network or physical network
            if (point == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getNextOutputIOBuffer: point is null. Cannot determine IO type");
                return 0;
            }
            switch (point._pointType)
            {
                case IOPointType.LOCAL_AUDIO:
                    return _audioIOBufferSequence.NextOutputID();
                case IOPointType.NETWORK_AUDIO:
                    return _audioIOBufferSequence.NextNetworkOutputID();
                case IOPointType.LOCAL_LOGIC:
                case IOPointType.LOCAL_CONTROL:
                    return _logicIOBufferSequence.NextOutputID();
                case IOPointType.NETWORK_LOGIC:
                case IOPointType.NETWORK_CONTROL:
                    return _logicIOBufferSequence.NextNetworkOutputID();
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->GetNextOutputIOBuffer: Invalid IO type. Cannot determine IO type");
            return 0;
        }

        /// <summary>
        /// Draws from the network output range by the pin's local type; WriteNetlistData calls this
        /// for group inputs of network physical I/O.
        /// </summary>
        private ushort getNextNetworkOutputIOBuffer(EvlerioIO point)
        {
            //PC I/O IDs are used for IO buffer assignment only "point" will always be set to 
            //output. If this is called for input Buffer, it's a mistake
            if (point == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getNextNetworkOutputIOBuffer: point is null. Cannot determine IO type");
                return 0;
            }

            switch (point._pointType)
            {
                case IOPointType.LOCAL_AUDIO:
                    return _audioIOBufferSequence.NextNetworkOutputID();
                case IOPointType.LOCAL_LOGIC:
                case IOPointType.LOCAL_CONTROL:
                    return _logicIOBufferSequence.NextNetworkOutputID();
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getNextNetworkOutputIOBuffer: Invalid IO type. Cannot determine IO type");
            return 0;
        }

        /// <summary>
        /// Draws a fresh buffer ID for a connected output in AssignIOBuffers; local audio uses the
        /// audio sequence and local logic or control the logic one.
        /// </summary>
        private ushort getNettIOBuffer(EvlerioIO point)
        {
            //PC I/O IDs are used for IO buffer assignment only "point" will always be set to 
            //output. If this is called for input Buffer, it's a mistake
            if (point == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getNettIOBuffer: point is null. Cannot determine IO type");
                return 0;
            }

            switch (point._pointType)
            {
                case IOPointType.LOCAL_AUDIO:
                    return _audioIOBufferSequence.NextIOBufferID();
                case IOPointType.LOCAL_LOGIC:
                case IOPointType.LOCAL_CONTROL:
                    return _logicIOBufferSequence.NextIOBufferID();
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getNettIOBuffer: Invalid IO type. Cannot determine IO type");
            return 0;
        }

        /// <summary>
        /// Gives the ID that marks an unconnected input pin, taken from the sequence matching its
        /// local type.
        /// </summary>
        private ushort getEmptyInputIOBuffer(EvlerioIO point)
        {
            //Empty input buffers are always ID 0
            if (point == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getEmptyInputIOBuffer: point is null. Cannot determine IO type");
                return 0;
            }

            switch (point._pointType)
            {
                case IOPointType.LOCAL_AUDIO:
                    return _audioIOBufferSequence.GetEmptyInputPinID();
                case IOPointType.LOCAL_LOGIC:
                case IOPointType.LOCAL_CONTROL:
                    return _logicIOBufferSequence.GetEmptyInputPinID();
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getEmptyInputIOBuffer: Invalid IO type. Cannot determine IO type");
            return 0;
        }

        /// <summary>
        /// Gives the ID that marks an unconnected output pin, taken from the sequence matching its
        /// local type.
        /// </summary>
        private ushort getEmptyOutputIOBuffer(EvlerioIO point)
        {
            //Empty input buffers are always ID 0
            if (point == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getEmptyOutputIOBuffer: point is null. Cannot determine IO type");
                return 0;
            }

            switch (point._pointType)
            {
                case IOPointType.LOCAL_AUDIO:
                    return _audioIOBufferSequence.GetEmptyOutputPinID();
                case IOPointType.LOCAL_LOGIC:
                case IOPointType.LOCAL_CONTROL:
                    return _logicIOBufferSequence.GetEmptyOutputPinID();
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->getEmptyOutputIOBuffer: Invalid IO type. Cannot determine IO type");
            return 0;
        }

        /*
         * This function prepares information for faster netlist
         * and preset data saving. Since these information doesn't
         * not change after the first time.
         */
        private void prepareDSPComponent()
        {
            ushort[] paramIDList = null;

            // A missing definition leaves both caches null, which the callers treat as a failure.
            if (_paramDefsCache != null || _compDef == null)
                return;

            paramIDList = ((DSPModulesDefinition)_compDef).GetParamIDList();
            if (paramIDList != null && paramIDList.Count() > 0)
            {
                uint totalDSPParameterNumber = (uint)(paramIDList.Count());
                _paramDefsCache = new DSPParameterDefinition[totalDSPParameterNumber];
                _duplicatePolicysCache = new DSPParameterDuplicatePolicy[totalDSPParameterNumber];

                // Definitions are fetched one by one from the ID list, so the cache order is the
                // definition's parameter order, the same order WriteNetlistParam walks.
                for (int index = 0; index < totalDSPParameterNumber; index++)
                {
                    _paramDefsCache[index] = ((DSPModulesDefinition)_compDef).GetParameterDefinition(paramIDList[index]);
                    if (_paramDefsCache[index] != null)
                        _duplicatePolicysCache[index] = _paramDefsCache[index].GetDuplicatePolicy();
                    else
                        _duplicatePolicysCache[index] = DSPParameterDuplicatePolicy.PER_CHANNEL_AUX;
                }
            }
            else
            {   // uses a generic parameter
                // No parameter list gives one null definition with PER_CHANNEL_AUX, matching the
                // generic parameter in WriteNetlistParam and StartQCTest.
                _paramDefsCache = new DSPParameterDefinition[1];
                _duplicatePolicysCache = new DSPParameterDuplicatePolicy[1];
                _paramDefsCache[0] = null;
                _duplicatePolicysCache[0] = DSPParameterDuplicatePolicy.PER_CHANNEL_AUX;
            }
        }

        /// <summary>
        /// After the base rebuilds the pins for new group counts, the working values are relaid so
        /// the preset slots match the new counts.
        /// </summary>
        protected override void reconstructIOPointsArray(uint numInGroup, uint numOutGroup)
        {
            base.reconstructIOPointsArray(numInGroup, numOutGroup);
            reGenerateCurrentValueList(false);
        }

        protected void reGenerateCurrentValueList(Boolean reset)
        {
            // Builds a new working preset for the current layout and swaps it in. Each selected
            // slot is filled either by moving the matching item from the old working preset or by
            // locating a new one with the definition default; with reset set, moved items are also
            // set back to their default. The new preset takes the old one's name and device.
            int outerIndex;
            int index;
            int innerIndex;

            uint multiGroup = 0;
            uint numFirstMultiGroup = 0;
            uint totalParameterNumber;
            int defaultValue;

            ushort defID;
            ushort channel;
            ushort aux;
            ushort param;
            ushort modType;

            string presetKey = null;
            // The new preset is created before the cache check, so on the early return below it is
            // dropped unregistered and the old working preset stays in place.
            DSPPreset newPreset = (DSPPreset)ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_DSP_PRESET);
            EvlerioDSPDataValue newValue;

            if (newPreset != null)
            {
                newPreset.SetPresetID(EvlerioConstant.X_CURRENT_PRESET_ID);
                if (_currentParamValue != null)
                {
                    newPreset.SetPresetName(_currentParamValue.GetPresetName());
                    newPreset.AttachDevice(_currentParamValue.GetDeviceID());
                }
            }

            if (_paramDefsCache == null)
                prepareDSPComponent();

            if (_paramDefsCache == null)
                return;

            multiGroup = (_numInputGroup <= 0) ? 1 : _numInputGroup;
            numFirstMultiGroup = (_numOutputGroup <= 0) ? ((_numFrequency <= 0) ? 1 : (uint)_numFrequency) : _numOutputGroup;
            totalParameterNumber = (uint)(_paramDefsCache.Count());
            presetKey = _compDef.GetName();

            // Find the module instant proxy ID(Non-typeID), so
            // we could find the respected preset value in ParameterDataValue list
            UpdatePresetModuleID();
            // Module IDs in every preset were renumbered to this component's ID just above, so
            // searches keyed on GetObjectComponentID find values saved under an older ID.
            for (outerIndex = 0; outerIndex <= (int)(multiGroup); outerIndex++)
            {
                for (index = 0; index < (int)(numFirstMultiGroup); index++)
                {
                    //write all parameter IDs
                    for (innerIndex = 0; innerIndex < (int)(totalParameterNumber); innerIndex++)
                    {
                        if ((_duplicatePolicysCache[innerIndex] == DSPParameterDuplicatePolicy.PER_MODULE &&
                               index == 0 && outerIndex == multiGroup) ||   //finish all frequency
                            (_duplicatePolicysCache[innerIndex] == DSPParameterDuplicatePolicy.PER_CHANNEL &&
                               outerIndex < multiGroup && index == 0) ||    //finish all channel
                            (_duplicatePolicysCache[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX &&
                               outerIndex == multiGroup) ||                 //just write 1
                            (_duplicatePolicysCache[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX_CHNL0 &&
                               outerIndex == multiGroup) ||                 //just write 1
                            (_duplicatePolicysCache[innerIndex] == DSPParameterDuplicatePolicy.PER_CHANNEL_AUX &&
                               outerIndex < multiGroup))
                        {
                            defID = Convert.ToUInt16(GetObjectComponentID());
                            modType = _paramDefsCache[innerIndex] == null ? (ushort)0 : (ushort)(_paramDefsCache[innerIndex].GetModType());
                            
                            if (_duplicatePolicysCache[innerIndex] == DSPParameterDuplicatePolicy.PER_MODULE ||
                                _duplicatePolicysCache[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX)
                                channel = 0xff;
                            else if (_duplicatePolicysCache[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX_CHNL0)
                                channel = 0;
                            else
                                channel = (ushort)(outerIndex);

                            aux = (ushort)index;
                            param = _paramDefsCache[innerIndex] == null ? (ushort)0 : (ushort)(_paramDefsCache[innerIndex].GetDefinitionID());
                            defaultValue = _paramDefsCache[innerIndex] == null? 0 : _paramDefsCache[innerIndex].GetDefaultValue();

                            // Matching items are moved out of the old current preset into the new
                            // one, so their values survive a regroup. Items that no longer fit the
                            // new layout are dropped when the old preset is cleaned up below.
                            if (_currentParamValue != null)
                                newValue = _currentParamValue.SearchDataItem(presetKey, defID, modType, channel, aux, param);
                            else
                                newValue = null;

                            if(newValue != null)
                            {
                                // The item object itself moves: it is added to the new preset and
                                // then removed from the old one, so it is not left in both.
                                newPreset.AddDataItem(newValue);
                                _currentParamValue.RemoveDataItem(newValue);

                                // Only moved items need resetting, since items located anew
                                // already carry the default.
                                if(reset)
                                    newValue.SetDataValue(defaultValue);
                            }
                            else
                                newValue = newPreset.LocateDataItem(presetKey, defID, modType, channel, aux, param, defaultValue);
                        }
                    }
                }
            }

            // The old current preset is unregistered before the new one is added, because
            // addPresetObject keeps an existing ID-70 entry and would otherwise leave the new one
            // out.
            if (_currentParamValue != null)
            {
                DSPPreset oldDSPPreset = _currentParamValue;
                removePresetObject(oldDSPPreset);
                oldDSPPreset.Cleanup();
            }
            addPresetObject(newPreset);
        }

        //Check if the preset stored in the buffer is the same as the module selected
        private Boolean canPasteParameter()
        {
            //Just get the current output group state and compare it with DSP Component
            //everytime we run this module
            string componentDef = null;
            uint inputGroup = 0;
            uint outputGroup = 0;
            int frequencyGroup = 0;

            // Nothing copied yet means pasting is not allowed.
            if (_globalCopyParamBuffer == null)
                return false;

            // GetBufferInfo fills all four values through the ref arguments.
            _globalCopyParamBuffer.GetBufferInfo(ref componentDef, ref inputGroup, ref outputGroup, ref frequencyGroup);
            // Pasting requires the same definition and the same group and frequency counts,
            // because the parameter layout depends on all four.
            if (inputGroup == _numInputGroup
                && outputGroup == _numOutputGroup
                && frequencyGroup == _numFrequency
                && componentDef == GetComponentDefinitionName())
                return true;

            return false;
        }

        private void UpdatePresetModuleID()
        {
            /* Preset Dirty Fix! parameter can be added/moved/removed/merged/copied/pasted.
             * after these action, the ID we have been using to find the parameter preset 
             * value. The parameter moduel network ID changed. So we loop thru all the preset
             * values and update the network ID here.
             */
            if (_presetList != null)
            {
                // Renumbering covers every preset in the table, the working one included.
                ushort objectID = GetObjectComponentID();
                foreach (DSPPreset presetObject in _presetList.Values)
                {
                    if (presetObject != null)
                        presetObject.UpdateModuleID(objectID);
                }
            }
        }

        private void releaseIOBuffer(EvlerioIO point, ushort id)
        {
            // Our IO buffer reservation is a loop, meaning after
            // release, the available index close to the released
            // resource will be re-assigned first
            if (point == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->releaseIOBuffer: point is null. Cannot determine IO type");
                return;
            }

            // Released IDs go back to the sequence matching the pin's local type; any other type
            // is logged and nothing is released.
            switch (point._pointType)
            {
                case IOPointType.LOCAL_AUDIO:
                    _audioIOBufferSequence.ReleaseIOBufferID(id);
                    break;
                case IOPointType.LOCAL_LOGIC:
                case IOPointType.LOCAL_CONTROL:
                    _logicIOBufferSequence.ReleaseIOBufferID(id);
                    break;
                default:
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->releaseIOBuffer: Invalid IO type. Cannot determine IO type");
                    break;
            }
        }

        public virtual void AssignIOBuffers(int hop)
        {
            // Called once per hop; only a module whose output hop matches acts. Unconnected inputs
            // get the empty ID, connected inputs keep their buffer, and each output gets a fresh
            // ID when connected or the empty ID otherwise, after which ReleasePreviousIOBuffers
            // runs because the output loop cleared its flag.
            int index = 0;

            // Only hooked up the buffer if it's on the same hop count
            if (_outputHop != hop)
                return;

            // AssignDSPModule must already have run for this module in the current run.
            if (_DSPModuleReady == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->AssignIOBuffers: DSP Module not ready for IO Buffer assignment");
                return;
            }

            if (_inputPoints != null)
            {
                for (index = 0; index < (_numCompIn + _numInGroupIn + _numOutGroupIn); index++)
                {   // Do not assign empty buffer to occupied input pin
                    if (_inputPoints[index] != null && _inputPoints[index].IsConnected() == false)
                        ((DSPIO)_inputPoints[index]).AssignIOBuffer(getEmptyInputIOBuffer(_inputPoints[index]));
                }
            }

            if (_outputPoints != null)
            {
                for (index = 0; index < (_numCompOut + _numInGroupOut + _numOutGroupOut); index++)
                {   // Only replace input buffer when the through link is not occupied
                    if (_outputPoints[index] != null)
                    {
                        if (((DSPIO)_outputPoints[index]).IsConnected())
                        {
                            ((DSPIO)_outputPoints[index]).AssignIOBuffer(getNettIOBuffer(_outputPoints[index]));
                            // Each newly assigned output buffer marks this module as holding
                            // output buffers, so ReleasePreviousIOBuffers runs below.
                            _OutputIOBufferAllRelease = false;
                        }
                        else
                        {
                            ((DSPIO)_outputPoints[index]).AssignIOBuffer(getEmptyOutputIOBuffer(_outputPoints[index]));
                            _OutputIOBufferAllRelease = false;
                        }
                    }
                }
            }

            ReleasePreviousIOBuffers();
        }

        public DSPParameterDefinition GetParameterDefinition(ushort paramID)
        {
            if (_compDef != null)
                return ((DSPModulesDefinition)_compDef).GetParameterDefinition(paramID);
            return null;
        }

        #endregion

        #region Public Functions
        public int GetObjectNumFrequency()
        { return _numFrequency; }

        /// <summary>
        /// -1 until CompileDSPObject resolves this module in the current run.
        /// </summary>
        public int GetOutputHop()
        { return _outputHop; }

        /// <summary>
        /// Totals from the last CalculateModuleResources call; 0 before the first call.
        /// </summary>
        public uint GetMIPS()
        { return _mips; }

        public uint GetDM()
        { return _dm; }

        public uint GetPM()
        { return _pm; }

        public uint GetEM()
        { return _em; }

        /// <summary>
        /// Read from the definition on each call rather than from the flag copied in Initialize;
        /// false when there is no definition.
        /// </summary>
        public bool GetIsPhysicalIO()
        {
            return (_compDef != null) && (((DSPModulesDefinition)_compDef).GetIsPhysicalIO());
        }

        public bool GetIsSingleMIPs()
        {
            return (_compDef != null) && (((DSPModulesDefinition)_compDef).GetIsSingleMIPs());
        }

        public uint GetSingleMIPsGroup()
        {
            if (_compDef != null)
                return ((DSPModulesDefinition)_compDef).GetSingleMIPsGroup();
            return 0;
        }

        /// <summary>
        /// num indexes the combined input pin array; an index past the total is logged and ignored.
        /// </summary>
        public void SetInputLinkHop(uint num, int hop)
        {
            if (num >= _numCompIn + _numInGroupIn + _numOutGroupIn)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->SetInputLinkHop: Input IO number beyond boundary");
                return;
            }

            if (_inputPoints != null && _inputPoints[num] != null)
                ((DSPIO)_inputPoints[num]).SetInputHopCount(hop);
        }

        /// <summary>
        /// Sets the module number directly without touching _DSPModuleReady, so a later
        /// AssignDSPModule replaces it unless the module is already marked ready.
        /// </summary>
        public void SetDSPDynamicModuleID(ushort id)
        { _DSPModuleNumber = id; }

        #endregion

        #region Events & Event Handlers
        public override void PreDeleteCleanup()
        {
            // With third-party settings present, the container drops this component's entries, the
            // local list is cleaned up and the container's availability check runs, the same steps
            // the clear menu item takes.
            if (this._projectContainer != null && _3rdPartyControlElements != null)
            {
                this._projectContainer.Remove3rdPartyControlConfig(this, _componentID);
                remove3rdPartyControlListObject();
                _has3rdPartyData = false;
                this._projectContainer.Check3rdPartyControlAvailable();
            }
            base.PreDeleteCleanup();
        }

        void currentParamValueModifiedHandler(Object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectModifiedCallback();
        }
        #endregion
    
        #region Event Handler - Common Menu Events
        void popupMenuSavePresetMouseEnterHandler(object sender, RoutedEventArgs e)
        {
            string[] presetList = null;
            GalteRel.Systems.SystemPreset projectPreset = null;

            //Remove the old clean menu item first
            _popupMenuSavePreset.Items.Clear();

            //Since we need to save the preset to the project preset object,
            //ask the container to find it for us
            if (_projectContainer != null)
                projectPreset = _projectContainer.GetProjectPreset();

            // Without a project preset the submenu stays empty after the clear above.
            if (projectPreset == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "NeutrinoDeviceContainer->popupMenuSavePresetMouseEnterHandler: Cannot locate project preset. Operation aborted");
                return;
            }

            presetList = projectPreset.GetPresetList();

            // prepare the menu item for the preset name
            if (presetList != null && presetList.Count() > 0)
            {
                for (int index = 0; index < presetList.Length; index++)
                {
                    string name = presetList[index];
                    // Null or empty names get no menu item.
                    if (name != null && name != "")
                    {
                        MenuItem presetItem = new MenuItem();
                        presetItem.Header = name;
                        _popupMenuSavePreset.Items.Add(presetItem);
                        presetItem.Click += new RoutedEventHandler(presetItemClickHandler);
                    }
                }
            }

            // presetList is used here even on the branch where it was null, and the new-preset
            // item only appears while fewer than 70 presets exist.
            if (presetList.Count() < EvlerioConstant.X_MAX_DEVICE_PRESET)
            {   //create the new preset item
                MenuItem presetItem = new MenuItem();
                presetItem.Header = NEW_PRESET;
                _popupMenuSavePreset.Items.Add(presetItem);
                presetItem.Click += new RoutedEventHandler(newPresetItemClickHandler);
            }
        }

        void presetItemClickHandler(object sender, RoutedEventArgs e)
        {
            GalteRel.Systems.SystemPreset projectPreset = null;

            if (this._projectContainer != null)
                projectPreset = _projectContainer.GetProjectPreset();

            if (projectPreset == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->presetItemClickHandler: Cannot obtain project preset object. cannot save preset");
                return;
            }

            MenuItem presetItem = (MenuItem)sender;
            if (presetItem != null)
            {
                // The clicked item's header text is mapped back to a preset ID by name.
                uint presetID = projectPreset.GetPresetIDFromName((String)presetItem.Header);
                CopyCurrentToPreset(presetID);
            }

            // After saving, the container is asked to refresh preset views and the popup is
            // closed; without a project preset the method returns before either.
            if(_projectContainer != null)
                _projectContainer.InvokePresetRefreshRequestCallback();

            hideComponentPopupMenu();
        }

        void presetItemClearHandler(object sender, RoutedEventArgs e)
        {
            GalteRel.Systems.SystemPreset projectPreset = null;

            if (this._projectContainer != null)
                projectPreset = _projectContainer.GetProjectPreset();

            if (projectPreset == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->presetItemClearHandler: Cannot obtain project preset object. cannot save preset");
                return;
            }

            // Clears the preset last applied offline, not a preset picked from a menu.
            uint lastAppliedPresetID = projectPreset.GetLastAppliedOfflinePreset();

            ClearPreset(lastAppliedPresetID);

            if (_projectContainer != null)
                _projectContainer.InvokePresetRefreshRequestCallback();

            hideComponentPopupMenu();
        }

        void rdPartyItemClearHandler(object sender, RoutedEventArgs e)
        {
            if (this._projectContainer != null && _3rdPartyControlElements != null)
            {
                this._projectContainer.Remove3rdPartyControlConfig(this, _componentID);
                remove3rdPartyControlListObject();
                _has3rdPartyData = false;
                this._projectContainer.Check3rdPartyControlAvailable();
            }

            hideComponentPopupMenu();
        }

        void popupMenuCopyParameterHandler(object sender, RoutedEventArgs e)
        {
            // Copy all parameters within this DSP module into a preset
            DSPParamBuffer dspTmpBuffer = new DSPParamBuffer();
            // The buffer records the definition name, group counts and frequency count so
            // canPasteParameter can reject modules with another layout.
            dspTmpBuffer.SetBufferInfo(GetComponentDefinitionName(), _numInputGroup, _numOutputGroup, _numFrequency);

            CopyCurrentToPreset(dspTmpBuffer);
            dspTmpBuffer.ReleaseDevice();

            // The old buffer is cleaned up only after the new one is filled, and the static field
            // then points at the new one for every instance.
            if (_globalCopyParamBuffer != null)
                _globalCopyParamBuffer.Cleanup();

            _globalCopyParamBuffer = dspTmpBuffer;
            hideComponentPopupMenu();
        }

        void popupMenuPasteParameterHandler(object sender, RoutedEventArgs e)
        {
            // This will only paste param from the same module
            // without errors
            if (_globalCopyParamBuffer != null && canPasteParameter() == true)
            {   // This function will do a full update
                // The copied values are renumbered to this module's ID before applying, so items
                // copied from another instance of the same module match.
                _globalCopyParamBuffer.UpdateModuleID(GetObjectComponentID());
                CopyPresetToCurrent(_globalCopyParamBuffer);
            }

            hideComponentPopupMenu();
        }

        void popupMenuResetParameterHandler(object sender, RoutedEventArgs e)
        {
            //This function will reset all param value to user defined default value
            reGenerateCurrentValueList(true);
            // reset true sets every kept value back to its definition default.
            invokeObjectModifiedCallback();

            hideComponentPopupMenu();
        }

        void newPresetItemClickHandler(object sender, RoutedEventArgs e)
        {
            GalteRel.Systems.SystemPreset projectPreset = null;
            uint nextAvailablePresetID;
            string newName = null;
            string result = null;

            if (this._projectContainer != null)
                projectPreset = _projectContainer.GetProjectPreset();

            if (projectPreset == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->newPresetItemClickHandler: Cannot obtain project preset object. cannot save preset");
                return;
            }

            // The ID is taken before prompting; if the user cancels, no preset is added.
            nextAvailablePresetID = projectPreset.GetNextPresetID();
            newName = null;

            // The prompt repeats until the name passes both the duplicate and the validity checks.
            // A null name fails the duplicate check, so the first pass always prompts, and an
            // empty entry cancels.
            while (projectPreset.CheckPresetName(newName) == false)
            {
                // The duplicate warning is shown only once the user has entered a name.
                if (newName != null)
                    EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.RENAME_DUPLICATE_POINT_NAME));

                newName = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.COMPONENT_METER_CHOOSE_INTERNAL_PRESET_ID_TITLE),
                                                              EvlerioLiteral.GetString(EvlerioLiteralID.COMPONENT_METER_CHOOSE_INTERNAL_PRESET_ID),
                                                              string.Format("Preset {0}", nextAvailablePresetID + 1));
                // An invalid name shows the checker's message and resets newName so the loop
                // prompts again.
                if (EvlerioUtility.CheckValidName(newName, 0, 32, ref result) == false)
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(result);
                    newName = null;     // set name null to indicate prompt again
                }
                else if (newName == null || newName == "")
                    return;
            }
            
            // The name is registered with the project first, then the working values are saved
            // under the same ID.
            projectPreset.AddSystemPreset(nextAvailablePresetID, newName, true);
            CopyCurrentToPreset(nextAvailablePresetID);
            hideComponentPopupMenu();
        }

        #endregion

        #region Property Manipulation
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (base.LoadPropertyAttributes(propertyList) == false)
                return false;

            // Frequency properties appear only when a count is set; they are read-only when the
            // component is read-only or the definition lists no frequencies.
            if (_numFrequency != 0)
            {
                propertyList.AddProperty(EvlerioPropertyType.DSP_ALLOW_FREQUENCY,
                                         (_compDef as DSPModulesDefinition).GetFrequencyList(), (_readOnly || (_compDef as DSPModulesDefinition).GetFrequencyList() == null));
                propertyList.AddProperty(EvlerioPropertyType.DSP_NUM_FREQUENCY,
                                         _numFrequency, (_readOnly || (_compDef as DSPModulesDefinition).GetFrequencyList() == null));
            }

            // Percentages are shown with eight decimals in the current culture and are always
            // read-only; 12.5 shows as 12.50000000% where the decimal mark is a point.
            propertyList.AddProperty(EvlerioPropertyType.SCHEMATIC_COMPONENT_MIPS, string.Format("{0:F8}%", _percentMIPS), true);
            propertyList.AddProperty(EvlerioPropertyType.SCHEMATIC_COMPONENT_MEMORY1, string.Format("{0:F8}%", _percentDM), true);
            propertyList.AddProperty(EvlerioPropertyType.SCHEMATIC_COMPONENT_MEMORY2, string.Format("{0:F8}%", _percentPM), true);
            propertyList.AddProperty(EvlerioPropertyType.SCHEMATIC_COMPONENT_MEMORY3, string.Format("{0:F8}%", _percentEM), true);

            return true;
        }

        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            bool updated = false;

            // The base gets first pick; when it handles the property the modified callback is
            // raised and nothing below runs.
            if (base.UpdatePropertyAtributes(propertyData) == true)
            {
                invokeObjectModifiedCallback();
                return true;
            }

            EvlerioPropertyType dataType = propertyData.GetPropertyType();
            switch (dataType)
            {
                case EvlerioPropertyType.DSP_NUM_FREQUENCY:
                    // The new count goes straight into _numFrequency through the ref argument, and
                    // the working preset is then relaid to the new aux count.
                    propertyData.GetPropertyData(ref _numFrequency);
                    reGenerateCurrentValueList(false);
                    updated = true;
                    break;
                default:
                    updated = false;
                    break;
            }

            if (updated == true)
            {
                MarkUIModified();
                invokeObjectModifiedCallback();
            }

            return updated;
        }
        #endregion

        #region QC methods
        public bool StartQCTest(EvlerioDeviceID deviceID, Random ranGen, bool burnIn, ref string message)
        {
            // Sweeps each writable parameter of this module on one device through its proxy,
            // walking the same slots as WriteNetlistParam. Every send is followed by a sleep, so
            // the call blocks for the whole sweep. Returns false only when the definition is
            // missing; modules matched by QC_SKIP_MODULES return true at once.
            int outerIndex;
            int index;
            int innerIndex;
            int testValue;

            uint multiGroup = 0;
            uint numFirstMultiGroup = 0;
            uint totalParameterNumber;

            ushort defID;
            ushort channel;
            ushort aux;
            ushort param;

            string presetKey = null;
            string proxyKey = null;
            EvlerioDSPProxyObject proxyObject = null;
            DSPModulesDefinition definitionObject = null;
            ushort[] paramIDList = null;
            DSPParameterDefinition[] paramObjectList = null;
            DSPParameterDuplicatePolicy[] duplicateList = null;
            EvlerioDSPParameterID proxyParamID = new EvlerioDSPParameterID();
            int defaultValue;
            int minValue;
            int maxValue;
            int stepValue;
            ushort paramType;

            definitionObject = _compDef as DSPModulesDefinition;

            if (definitionObject != null)
            {
                // Substring match against a space-separated list, so a name that is part of a
                // listed name is also skipped.
                if (QC_SKIP_MODULES.Contains(definitionObject.GetName()) == true)
                    return true;
                
                // proxyParamID is one object reused for every slot; the device ID is set once
                // here, and every other field is overwritten before each key is generated.
                proxyParamID.SetDevicePhysicalID(deviceID.GetDeviceID());

                // Same channel and aux dimensions as WriteNetlistParam: multiGroup channels, and
                // an aux count from the output groups, else the frequencies, else 1.
                multiGroup = (_numInputGroup <= 0) ? 1 : _numInputGroup;
                numFirstMultiGroup = (_numOutputGroup <= 0) ? ((_numFrequency <= 0) ? 1 : (uint)_numFrequency) : _numOutputGroup;

                //Prepare the list of parameter names
                paramIDList = definitionObject.GetParamIDList();
                if (paramIDList != null && paramIDList.Count() > 0)
                {
                    totalParameterNumber = (uint)(paramIDList.Count());

                    paramObjectList = new DSPParameterDefinition[totalParameterNumber];
                    duplicateList = new DSPParameterDuplicatePolicy[totalParameterNumber];

                    for (index = 0; index < totalParameterNumber; index++)
                    {
                        paramObjectList[index] = definitionObject.GetParameterDefinition(paramIDList[index]);
                        if (paramObjectList[index] != null)
                            duplicateList[index] = paramObjectList[index].GetDuplicatePolicy();
                        else
                            duplicateList[index] = DSPParameterDuplicatePolicy.PER_CHANNEL_AUX;
                    }
                }
                else
                {   // uses a generic parameter
                    totalParameterNumber = 1;

                    paramObjectList = new DSPParameterDefinition[1];
                    duplicateList = new DSPParameterDuplicatePolicy[1];

                    paramObjectList[0] = null;
                    duplicateList[0] = DSPParameterDuplicatePolicy.PER_CHANNEL_AUX;
                }

                presetKey = definitionObject.GetName();
                defID = Convert.ToUInt16(GetObjectComponentID());

                for (outerIndex = 0; outerIndex <= (int)(multiGroup); outerIndex++)
                {
                    for (index = 0; index < (int)(numFirstMultiGroup); index++)
                    {
                        //write all parameter IDs
                        for (innerIndex = 0; innerIndex < (int)(totalParameterNumber); innerIndex++)
                        {
                            if ((duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_MODULE &&
                                   index == 0 && outerIndex == multiGroup) ||   //finish all frequency
                                (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_CHANNEL &&
                                   outerIndex < multiGroup && index == 0) ||    //finish all channel
                                (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX &&
                                   outerIndex == multiGroup) ||                 //just write 1
                                (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX_CHNL0 &&
                                   outerIndex == multiGroup) ||                 //just write 1
                                (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_CHANNEL_AUX &&
                                   outerIndex < multiGroup))
                            {
                                param = (paramIDList == null) ? (ushort)0 : paramIDList[innerIndex];
                                paramType = (ushort)((paramObjectList[innerIndex] == null) ? (byte)0 : paramObjectList[innerIndex].GetModType());

                                // Mod types 1 and 7 are not swept.
                                if(paramType == 1)
                                    continue;

                                if(paramType == 7)
                                    continue;

                                if (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_MODULE || 
                                    duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX)
                                    channel = (ushort)0xff;
                                else if (duplicateList[innerIndex] == DSPParameterDuplicatePolicy.PER_AUX_CHNL0)
                                    channel = 0;
                                else // PER_CHANNEL or PER_CHANNEL_AUX
                                    channel = (ushort)outerIndex;

                                aux = (ushort)index;

                                defaultValue = (paramObjectList[innerIndex] == null) ? 0 : paramObjectList[innerIndex].GetDefaultValue();
                                proxyParamID.SetDSPComponentIDType((uint)paramType);
                                proxyParamID.SetModuleDefinitionName(presetKey);
                                proxyParamID.SetModulePermID(defID);
                                proxyParamID.SetChannelID(channel);
                                proxyParamID.SetAuxID(aux);
                                proxyParamID.SetParameterID(param);
                                proxyKey = proxyParamID.GenerateDSPObjectKey();
                                // An existing proxy for the key is reused; otherwise a new one is
                                // created and initialized with the definition default.
                                proxyObject = EvlerioDSPProxyObject.GetProxyObject(proxyKey);
                                if (proxyObject == null)
                                {
                                    proxyObject = new EvlerioDSPProxyObject();
                                    proxyObject.Initialize(deviceID, proxyParamID, defaultValue);
                                }

                                // A generic parameter without a definition gets a proxy but no
                                // sweep.
                                if (paramObjectList[innerIndex] != null)
                                {
                                    minValue = paramObjectList[innerIndex].GetMinValue();
                                    maxValue = paramObjectList[innerIndex].GetMaxValue();
                                    stepValue = paramObjectList[innerIndex].GetStepValue();
                                    // The step is at least a tenth of the range, capping a sweep
                                    // at roughly 10 writes, and at least 1. With a zero range the
                                    // loop does not run because min is not below max.
                                    if (stepValue < (maxValue - minValue)/10)
                                        stepValue = (maxValue - minValue) / 10;
                                    if (stepValue <= 0)
                                        stepValue = 1;

                                    // Example: min 0, max 100, step 1 raises the step to 10, so
                                    // without a random generator it sends 0, 10, up to 90, then
                                    // 100 and the default, each followed by a sleep.
                                    for (testValue = minValue; testValue < maxValue; testValue += stepValue)
                                    {
                                        // With a random generator about one step in 20 is sent.
                                        // Without one every step is sent, followed by the max and
                                        // then the default value.
                                        if(ranGen == null || ranGen.Next(QC_RANDOM_FACTOR) % QC_RANDOM_FACTOR == 0)
                                        {
                                            proxyObject.UpdateNetwork(testValue, 1);
                                            // Without a generator the pause is
                                            // QC_CONTROL_INTERVAL; with one it is the burn-in or
                                            // the random interval depending on burnIn.
                                            Thread.Sleep(ranGen == null ? QC_CONTROL_INTERVAL : burnIn ? QC_CONTROL_INTERVAL_BURNIN : QC_CONTROL_INTERVAL_RANDOM);
                                        }
                                    }

                                    if(ranGen == null)
                                    {
                                        proxyObject.UpdateNetwork(maxValue, 1);
                                        Thread.Sleep(QC_CONTROL_INTERVAL);
                                        proxyObject.UpdateNetwork(defaultValue, 1);
                                        Thread.Sleep(QC_CONTROL_INTERVAL);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                message = string.Format("Cannot obtain module information for \"{0}\", skipped this module", _name);
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponentSchematic->StartQCTest: " + message);
                return false;
            }
            return true;
        }

        public bool StartQCControlSine(EvlerioDeviceID deviceID, bool mute, ref string message)
        {
            DSPModulesDefinition definitionObject = null;
            EvlerioDSPParameterID proxyParamID = new EvlerioDSPParameterID();
            string proxyKey = null;
            EvlerioDSPProxyObject proxyObject = null;

            definitionObject = _compDef as DSPModulesDefinition;

            // Acts only on the module whose definition name equals QC_CONTROL_SINE_NAME; any other
            // module gets the skip message and a false result.
            if (definitionObject != null && definitionObject.GetName() == QC_CONTROL_SINE_NAME)
            {
                proxyParamID.SetDevicePhysicalID(deviceID.GetDeviceID());
                proxyParamID.SetDSPComponentIDType((uint)0);
                proxyParamID.SetModuleDefinitionName(definitionObject.GetName());
                proxyParamID.SetModulePermID(Convert.ToUInt16(GetObjectComponentID()));
                proxyParamID.SetChannelID((ushort)0xff);
                proxyParamID.SetAuxID((ushort)0);
                proxyParamID.SetParameterID((ushort)1);
                proxyKey = proxyParamID.GenerateDSPObjectKey();
                proxyObject = EvlerioDSPProxyObject.GetProxyObject(proxyKey);
                if (proxyObject == null)
                {
                    proxyObject = new EvlerioDSPProxyObject();
                    proxyObject.Initialize(deviceID, proxyParamID, mute ? 1 : 0);
                }
                // 1 is sent to mute and 0 to unmute, on parameter 1, channel 0xff, aux 0 and type
                // 0.
                proxyObject.UpdateNetwork(mute ? 1 : 0, 1);
                // Blocks the calling thread for the check interval so the test signal can settle
                // before it is measured.
                Thread.Sleep(QC_CONTROL_CHECK_INTERVAL);
            }
            else
            {
                message = string.Format("Cannot obtain module information for \"{0}\", skipped this module", _name);
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponentSchematic->StartQCControlSine: " + message);
                return false;
            }
            return true;
        }

        public EvlerioDSPDataValue GetQCParameterDataObject(EvlerioDeviceID deviceID, ushort channel,
                                                           ushort param, ref string message)
        {
            DSPModulesDefinition definitionObject = null;
            DSPParameterDefinition paramObject = null;
            EvlerioDSPDataValue newDataValue = null;

            definitionObject = _compDef as DSPModulesDefinition;

            // Builds a data value for one parameter on aux 0 and attaches it to the device's
            // proxy; an unknown definition or parameter gives null with a message.
            if (definitionObject != null)
            {
                paramObject = definitionObject.GetParameterDefinition(param);
                if (paramObject != null)
                {
                    newDataValue = new EvlerioDSPDataValue();
                    newDataValue.SetModuleDefinitionName(definitionObject.GetName());
                    newDataValue.SetModulePermID(Convert.ToUInt16(GetObjectComponentID()));
                    newDataValue.SetModuleType((ushort)(paramObject.GetModType()));
                    newDataValue.SetChannelID(channel);
                    newDataValue.SetAuxID((ushort)0);
                    newDataValue.SetParameterID(param);
                    newDataValue.GeneratePresetObjectKey();
                    newDataValue.AttachProxyObject(deviceID);
                    return newDataValue;
                }
            }

            message = string.Format("Cannot obtain module information for \"{0}\", skipped this module", _name);
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->GetQCParameterDataObject: " + message);
            return null;
        }

        public bool SendQCControlCommand(EvlerioDeviceID deviceID, ushort channel,
                                         ushort param, int value, Boolean needWait, ref string message)
        {
            DSPModulesDefinition definitionObject = null;
            DSPParameterDefinition paramObject = null;
            EvlerioDSPParameterID proxyParamID = new EvlerioDSPParameterID();
            string proxyKey = null;
            EvlerioDSPProxyObject proxyObject = null;

            definitionObject = _compDef as DSPModulesDefinition;

            // Sends one value to one parameter on aux 0 and then waits, longer when needWait is
            // set. A failed send falls through to the same message and false result as an unknown
            // module.
            if (definitionObject != null)
            {
                paramObject = definitionObject.GetParameterDefinition(param);
                if (paramObject != null)
                {
                    proxyParamID.SetDevicePhysicalID(deviceID.GetDeviceID());
                    proxyParamID.SetDSPComponentIDType((uint)0);
                    proxyParamID.SetModuleDefinitionName(definitionObject.GetName());
                    proxyParamID.SetModulePermID(Convert.ToUInt16(GetObjectComponentID()));
                    // This form also sets the module type on the ID, which StartQCTest does not
                    // set.
                    proxyParamID.SetModuleType((ushort)(paramObject.GetModType()));
                    proxyParamID.SetChannelID(channel);
                    proxyParamID.SetAuxID((ushort)0);
                    proxyParamID.SetParameterID(param);
                    proxyKey = proxyParamID.GenerateDSPObjectKey();
                    proxyObject = EvlerioDSPProxyObject.GetProxyObject(proxyKey);
                    if (proxyObject == null)
                    {
                        proxyObject = new EvlerioDSPProxyObject();
                        proxyObject.Initialize(deviceID, proxyParamID, value);
                    }

                    if (proxyObject.UpdateNetwork(value, 1) == true)
                    {
                        if (needWait == true)
                            Thread.Sleep(QC_CONTROL_INTERVAL);
                        else
                            Thread.Sleep(QC_CONTROL_SHORT_INTERVAL);

                        return true;
                    }
                }
            }

            message = string.Format("Cannot obtain module information for \"{0}\", skipped this module", _name);
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSPComponent->SendQCControlCommand: " + message);
            return false;
        }
        #endregion
    }
}
