/*
 * Loads ten component libraries from their XML configuration files and routes lookups to them.
 * Initialize must run first. It builds each library into a public static field and loads it in a
 * fixed order, stopping at the first load that fails. The lookup methods read only those static
 * fields. Each one either dispatches on a LibraryType to a single library or, when no type is
 * given, probes all ten libraries in a fixed order and returns the first hit. Most lookups log an
 * error and return null, or 0 for a name-to-ID lookup, when the library they need is still null or
 * the type has no matching case.
 */
using System;
using Evlerio;
using Evlerio.Utilities;

namespace Evlerio.EvlerioComponentDefinition
{
    #region ComponentLibraryManager
    /// <summary>
    /// Singleton class to load and manage other Library classes.
    /// </summary>
    public class ComponentLibraryManager
    {
        #region Constants
        /// <summary>
        /// File names passed to each library's LoadLibraryXML in Initialize. Each file pairs with
        /// exactly one of the static library fields below.
        /// </summary>
        private const string DEVICE_LIBRARY_XML = "EvlerioDeviceComponentConf.xml";
        private const string CONTROL_LIBRARY_XML = "EvlerioControlComponentConf.xml";
        private const string MINI_PANEL_LIBRARY_XML = "EvlerioMiniPanelConf.xml";
        private const string DSPCOMPONENT_LIBRARY_XML = "EvlerioDSPComponentConf.xml";
        private const string CONTAINER_LIBRARY_XML = "EvlerioContainerConf.xml";
        private const string SYSTEM_COMPONENT_LIBRARY_XML = "EvlerioSystemComponentConf.xml";
        private const string IO_LIBRARY_XML = "EvlerioIOConf.xml";
        private const string LINK_LIBRARY_XML = "EvlerioLinkConf.xml";
        private const string EDITOR_LIBRARY_XML = "EvlerioEditorConf.xml";
        private const string DEVICE_MODEL_LIBRARY_XML = "EvlerioDeviceModelComponentConf.xml";
        #endregion //Constants

        #region Static Members

        /// <summary>
        /// Backing field for Instance, created on the first read of that property. It holds no
        /// library state, because the libraries live in static fields, so Initialize and the
        /// lookups work whether or not Instance was ever read.
        /// </summary>
        private static ComponentLibraryManager instance = null;

        /// <summary>
        /// Public static library slots, all null until Initialize assigns them. Every lookup checks
        /// its slot for null before using it, so a lookup called before Initialize takes the
        /// logged-error path instead of throwing. The slots are static, so every instance of this
        /// class shares them.
        /// </summary>
        public static DeviceLibrary _deviceLibrary = null;
        public static ControlLibrary _controlLibrary = null;
        public static MiniPanelLibrary _miniPanelLibrary = null;
        public static DSPLibrary _dspLibrary = null;
        public static ContainerLibrary _containerLibrary = null;
        public static SystemComponentLibrary _systemLibrary = null;
        public static IOLibrary _ioLibrary = null;
        public static LinkLibrary _linkLibrary = null;
        public static EditorLibrary _editorLibrary = null;
        public static DeviceModelLibrary _deviceModelLibrary = null;

        #endregion  //Static Members

        #region Constructor(s)

        /// <summary>
        /// Empty, since the class keeps no instance data; every object sees the same static
        /// libraries.
        /// </summary>
        public ComponentLibraryManager()
        {
        }      

        #endregion //Constructor(s)

        #region Instance Property

        /// <summary>
        /// Returns the cached object, creating it on the first call while the backing field is
        /// still null. Later calls return that same object.
        /// </summary>
        public static ComponentLibraryManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ComponentLibraryManager();
                }
                return instance;
            }
        }

        #endregion //Instance property
        
        #region Public Methods

        /// <summary>
        /// Builds and loads each library in turn, and returns true only if all ten loads report
        /// success. The order is fixed: device models, devices, controls, mini panels, DSP,
        /// containers, system, IO, links, editor. On the first failure it returns false at once.
        /// The failing library's slot keeps its new object, and later slots keep whatever they held
        /// before, which is null on a first call. For example, if the control file fails, the
        /// device model and device libraries are loaded, _controlLibrary holds the failed object,
        /// and the other seven slots stay null.
        /// </summary>
        public static bool Initialize()
        {
            // Device models are loaded before every other library. Calling Initialize again
            // replaces each slot with a fresh object rather than reloading the existing one.
            _deviceModelLibrary = new DeviceModelLibrary();
            if (!_deviceModelLibrary.LoadLibraryXML(DEVICE_MODEL_LIBRARY_XML))
            {
                return false;
            }
            // Every later library repeats this construct, load and check pattern. A false from
            // LoadLibraryXML ends Initialize and leaves the remaining slots untouched.
            _deviceLibrary = new DeviceLibrary();
            if (!_deviceLibrary.LoadLibraryXML(DEVICE_LIBRARY_XML))
            {
                return false;
            }
            _controlLibrary = new ControlLibrary();
            if (!_controlLibrary.LoadLibraryXML(CONTROL_LIBRARY_XML))
            {
                return false;
            }
            _miniPanelLibrary = new MiniPanelLibrary();
            if (!_miniPanelLibrary.LoadLibraryXML(MINI_PANEL_LIBRARY_XML))
            {
                return false;
            }
            _dspLibrary = new DSPLibrary();
            if (!_dspLibrary.LoadLibraryXML(DSPCOMPONENT_LIBRARY_XML))
            {
                return false;
            }            
            _containerLibrary = new ContainerLibrary();
            if (!_containerLibrary.LoadLibraryXML(CONTAINER_LIBRARY_XML))
            {
                return false;
            }
            _systemLibrary = new SystemComponentLibrary();
            if (!_systemLibrary.LoadLibraryXML(SYSTEM_COMPONENT_LIBRARY_XML))
            {
                return false;
            }
            _ioLibrary = new IOLibrary();
            if (!_ioLibrary.LoadLibraryXML(IO_LIBRARY_XML))
            {
                return false;
            }
            _linkLibrary = new LinkLibrary();
            if (!_linkLibrary.LoadLibraryXML(LINK_LIBRARY_XML))
            {
                return false;
            }
            _editorLibrary = new EditorLibrary();
            if (!_editorLibrary.LoadLibraryXML(EDITOR_LIBRARY_XML))
            {
                return false;
            }
            // Reached only when all ten loads returned true.
            return true;
        }

        /// <summary>
        /// Dispatches to the one library that matches type and returns whatever that library gives
        /// for compID. A null coming from the library itself, such as for an unknown ID, is passed
        /// straight back with no log entry. The log line after the switch runs only when the
        /// library slot is null or the type matches no case.
        /// </summary>
        public static ComponentDefinition GetComponentDefinition(LibraryType type, UInt32 compID)
        {
            switch (type)
            {
                // Each case follows the same pattern. It returns from inside the null check, or
                // otherwise breaks to the shared error path after the switch.
                case LibraryType.DEVICE_COMPONENT:
                    if (_deviceLibrary != null)
                    {
                        return _deviceLibrary.GetComponentDefinition(compID);
                    }
                    break;
                case LibraryType.CONTROL_COMPONENT:
                    if (_controlLibrary != null)
                    {
                        return _controlLibrary.GetComponentDefinition(compID);
                    }
                    break;
                case LibraryType.MINI_PANEL_COMPONENT:
                    if (_miniPanelLibrary != null)
                    {
                        return _miniPanelLibrary.GetComponentDefinition(compID);
                    }
                    break;
                case LibraryType.DSP_COMPONENT:
                    if (_dspLibrary != null)
                    {
                        return _dspLibrary.GetComponentDefinition(compID);
                    }
                    break;
                case LibraryType.CONTAINER_COMPONENT:
                    if (_containerLibrary != null)
                    {
                        return _containerLibrary.GetComponentDefinition(compID);
                    }
                    break;
                case LibraryType.SYSTEM_COMPONENT:
                    if (_systemLibrary != null)
                    {
                        return _systemLibrary.GetComponentDefinition(compID);
                    }
                    break;
                case LibraryType.IO_COMPONENT:
                    if (_ioLibrary != null)
                    {
                        return _ioLibrary.GetComponentDefinition(compID);
                    }
                    break;
                case LibraryType.LINK_COMPONENT:
                    if (_linkLibrary != null)
                    {
                        return _linkLibrary.GetComponentDefinition(compID);
                    }
                    break;
                case LibraryType.EDITOR_COMPONENT:
                    if (_editorLibrary != null)
                    {
                        return _editorLibrary.GetComponentDefinition(compID);
                    }
                    break;
                case LibraryType.DEVICE_MODEL_COMPONENT:
                    if (_deviceModelLibrary != null)
                    {
                        return _deviceModelLibrary.GetComponentDefinition(compID);
                    }
                    break;
                // Any other LibraryType value ends on the same error path as a null library.
                default:
                    break;
            }
            // Shared fallback for both a null library and an unmatched type; the message does not
            // say which of the two happened.
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ComponentLibraryManager->GetComponentDefinition: Invalid Library or library is null");
            return null;
        }
        /// <summary>
        /// Looks up compID without a library type by asking each loaded library in turn and
        /// returning the first non-null result. The search order is DSP, IO, link, control,
        /// container, device, mini panel, system, editor, device model, which differs from the load
        /// order in Initialize. If the same ID exists in two libraries, the earlier one wins. For
        /// example, an ID present in both the DSP and device libraries returns the DSP definition.
        /// Null slots are skipped rather than treated as errors.
        /// </summary>
        public static ComponentDefinition GetComponentDefinition(UInt32 compID)
        {
            // Reused for each probe, and read only right after the library just queried has filled
            // it.
            ComponentDefinition compDef;

            //Search in DSP Library
            if (_dspLibrary != null)
            {
                // Asked first, so a DSP definition shadows any other library that uses the same
                // ID.
                compDef = _dspLibrary.GetComponentDefinition(compID);
                if (compDef != null)
                {
                    return compDef;
                }
            }
            
            //Search in IO Library
            if (_ioLibrary != null)
            {
                compDef = _ioLibrary.GetComponentDefinition(compID);
                if (compDef != null)
                {
                    return compDef;
                }
            }
            
            //Search in LINK Library
            if (_linkLibrary != null)
            {
                compDef = _linkLibrary.GetComponentDefinition(compID);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in Control Library
            if (_controlLibrary != null)
            {
                compDef = _controlLibrary.GetComponentDefinition(compID);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in Container Library
            if (_containerLibrary != null)
            {
                compDef = _containerLibrary.GetComponentDefinition(compID);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in Device Library
            if (_deviceLibrary != null)
            {
                compDef = _deviceLibrary.GetComponentDefinition(compID);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in MiniPanel Library
            if (_miniPanelLibrary != null)
            {
                compDef = _miniPanelLibrary.GetComponentDefinition(compID);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in System Library
            if (_systemLibrary != null)
            {
                compDef = _systemLibrary.GetComponentDefinition(compID);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in Editor Library
            if (_editorLibrary != null)
            {
                compDef = _editorLibrary.GetComponentDefinition(compID);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in Device Model Library
            if (_deviceModelLibrary != null)
            {
                // Asked last, and reached only when all nine earlier probes missed or were
                // skipped.
                compDef = _deviceModelLibrary.GetComponentDefinition(compID);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            // Reached when no loaded library has the ID, including when every slot is null. The
            // message is the same in both cases, so a plain miss is also logged as an error.
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ComponentLibraryManager->GetComponentDefinition: Invalid Library or library is null");
            return null;
        }
        /// <summary>
        /// Name-keyed counterpart of the typed ID lookup, with the same dispatch and the same
        /// fallback. compName goes to the chosen library unchanged, so how names are compared, and
        /// what a null or empty name returns, is decided by that library.
        /// </summary>
        public static ComponentDefinition GetComponentDefinition(LibraryType type, String compName)
        {
            switch (type)
            {
                case LibraryType.DEVICE_COMPONENT:
                    if (_deviceLibrary != null)
                    {
                        return _deviceLibrary.GetComponentDefinition(compName);
                    }
                    break;
                case LibraryType.CONTROL_COMPONENT:
                    if (_controlLibrary != null)
                    {
                        return _controlLibrary.GetComponentDefinition(compName);
                    }
                    break;
                case LibraryType.MINI_PANEL_COMPONENT:
                    if (_miniPanelLibrary != null)
                    {
                        return _miniPanelLibrary.GetComponentDefinition(compName);
                    }
                    break;
                case LibraryType.DSP_COMPONENT:
                    if (_dspLibrary != null)
                    {
                        return _dspLibrary.GetComponentDefinition(compName);
                    }
                    break;
                case LibraryType.CONTAINER_COMPONENT:
                    if (_containerLibrary != null)
                    {
                        return _containerLibrary.GetComponentDefinition(compName);
                    }
                    break;
                case LibraryType.SYSTEM_COMPONENT:
                    if (_systemLibrary != null)
                    {
                        return _systemLibrary.GetComponentDefinition(compName);
                    }
                    break;
                case LibraryType.IO_COMPONENT:
                    if (_ioLibrary != null)
                    {
                        return _ioLibrary.GetComponentDefinition(compName);
                    }
                    break;
                case LibraryType.LINK_COMPONENT:
                    if (_linkLibrary != null)
                    {
                        return _linkLibrary.GetComponentDefinition(compName);
                    }
                    break;
                case LibraryType.EDITOR_COMPONENT:
                    if (_editorLibrary != null)
                    {
                        return _editorLibrary.GetComponentDefinition(compName);
                    }
                    break;
                case LibraryType.DEVICE_MODEL_COMPONENT:
                    if (_deviceModelLibrary != null)
                    {
                        return _deviceModelLibrary.GetComponentDefinition(compName);
                    }
                    break;
                default:
                    break;
            }

            // Logged only for a null library slot or an unmatched type, not when the library
            // simply finds no such name.
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ComponentLibraryManager->GetComponentDefinition: Invalid Library or library is null");
            return null;
        }

        /// <summary>
        /// Searches by name across all libraries in the same order as the untyped ID search. A name
        /// defined in more than one library therefore resolves to the first in that order, DSP
        /// before IO before link, and so on down to device models. Null slots are skipped.
        /// </summary>
        public static ComponentDefinition GetComponentDefinition(String compName)
        {
            ComponentDefinition compDef;

            //Search in DSP Library
            if (_dspLibrary != null)
            {
                compDef = _dspLibrary.GetComponentDefinition(compName);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in IO Library
            if (_ioLibrary != null)
            {
                compDef = _ioLibrary.GetComponentDefinition(compName);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in LINK Library
            if (_linkLibrary != null)
            {
                compDef = _linkLibrary.GetComponentDefinition(compName);
                if (compDef != null)
                {
                    return compDef;
                }
            }


            //Search in Control Library
            if (_controlLibrary != null)
            {
                compDef = _controlLibrary.GetComponentDefinition(compName);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in Container Library
            if (_containerLibrary != null)
            {
                compDef = _containerLibrary.GetComponentDefinition(compName);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in Device Library
            if (_deviceLibrary != null)
            {
                compDef = _deviceLibrary.GetComponentDefinition(compName);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in MiniPanel Library
            if (_miniPanelLibrary != null)
            {
                compDef = _miniPanelLibrary.GetComponentDefinition(compName);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in System Library
            if (_systemLibrary != null)
            {
                compDef = _systemLibrary.GetComponentDefinition(compName);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in Editor Library
            if (_editorLibrary != null)
            {
                compDef = _editorLibrary.GetComponentDefinition(compName);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            //Search in Device Model Library
            if (_deviceModelLibrary != null)
            {
                compDef = _deviceModelLibrary.GetComponentDefinition(compName);
                if (compDef != null)
                {
                    return compDef;
                }
            }

            // Same catch-all as the untyped ID search: logged whenever every probe returned null
            // or was skipped.
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ComponentLibraryManager->GetComponentDefinition: Invalid Library or library is null");
            return null;
        }

        /// <summary>
        /// Maps an ID to its name within one typed library and returns that library's answer as it
        /// is. When the slot is null or the type is unmatched, it logs an error and returns null.
        /// </summary>
        public static string ComponentIDToName(LibraryType type,UInt32 id)
        {
            switch (type)
            {
                case LibraryType.DEVICE_COMPONENT:
                    if (_deviceLibrary != null)
                    {
                        return _deviceLibrary.ComponentIDToName(id);
                    }
                    break;
                case LibraryType.CONTROL_COMPONENT:
                    if (_controlLibrary != null)
                    {
                        return _controlLibrary.ComponentIDToName(id);
                    }
                    break;
                case LibraryType.MINI_PANEL_COMPONENT:
                    if (_miniPanelLibrary != null)
                    {
                        return _miniPanelLibrary.ComponentIDToName(id);
                    }
                    break;
                case LibraryType.DSP_COMPONENT:
                    if (_dspLibrary != null)
                    {
                        return _dspLibrary.ComponentIDToName(id);
                    }
                    break;
                case LibraryType.CONTAINER_COMPONENT:
                    if (_containerLibrary != null)
                    {
                        return _containerLibrary.ComponentIDToName(id);
                    }
                    break;
                case LibraryType.SYSTEM_COMPONENT:
                    if (_systemLibrary != null)
                    {
                        return _systemLibrary.ComponentIDToName(id);
                    }
                    break;
                case LibraryType.IO_COMPONENT:
                    if (_ioLibrary != null)
                    {
                        return _ioLibrary.ComponentIDToName(id);
                    }
                    break;
                case LibraryType.LINK_COMPONENT:
                    if (_linkLibrary != null)
                    {
                        return _linkLibrary.ComponentIDToName(id);
                    }
                    break;
                case LibraryType.EDITOR_COMPONENT:
                    if (_editorLibrary != null)
                    {
                        return _editorLibrary.ComponentIDToName(id);
                    }
                    break;
                case LibraryType.DEVICE_MODEL_COMPONENT:
                    if (_deviceModelLibrary != null)
                    {
                        return _deviceModelLibrary.ComponentIDToName(id);
                    }
                    break;
                default:
                    break;
            }

            // Reached only for a null slot or an unmatched type. A null name returned by the
            // library itself bypasses this log.
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ComponentLibraryManager->ComponentIDToName: Invalid Library or library is null");
            return null;
        }

        /// <summary>
        /// Same dispatch as ComponentIDToName, but it returns the description text from the chosen
        /// library. The fallback after the switch logs and returns null in the same two cases.
        /// </summary>
        public static string ComponentIDToDesc(LibraryType type, UInt32 id)
        {
            switch (type)
            {
                case LibraryType.DEVICE_COMPONENT:
                    if (_deviceLibrary != null)
                    {
                        return _deviceLibrary.ComponentIDToDesc(id);
                    }
                    break;
                case LibraryType.CONTROL_COMPONENT:
                    if (_controlLibrary != null)
                    {
                        return _controlLibrary.ComponentIDToDesc(id);
                    }
                    break;
                case LibraryType.MINI_PANEL_COMPONENT:
                    if (_miniPanelLibrary != null)
                    {
                        return _miniPanelLibrary.ComponentIDToDesc(id);
                    }
                    break;
                case LibraryType.DSP_COMPONENT:
                    if (_dspLibrary != null)
                    {
                        return _dspLibrary.ComponentIDToDesc(id);
                    }
                    break;
                case LibraryType.CONTAINER_COMPONENT:
                    if (_containerLibrary != null)
                    {
                        return _containerLibrary.ComponentIDToDesc(id);
                    }
                    break;
                case LibraryType.SYSTEM_COMPONENT:
                    if (_systemLibrary != null)
                    {
                        return _systemLibrary.ComponentIDToDesc(id);
                    }
                    break;
                case LibraryType.IO_COMPONENT:
                    if (_ioLibrary != null)
                    {
                        return _ioLibrary.ComponentIDToDesc(id);
                    }
                    break;
                case LibraryType.LINK_COMPONENT:
                    if (_linkLibrary != null)
                    {
                        return _linkLibrary.ComponentIDToDesc(id);
                    }
                    break;
                case LibraryType.EDITOR_COMPONENT:
                    if (_editorLibrary != null)
                    {
                        return _editorLibrary.ComponentIDToDesc(id);
                    }
                    break;
                case LibraryType.DEVICE_MODEL_COMPONENT:
                    if(_deviceModelLibrary != null)
                    {
                        return _deviceModelLibrary.ComponentIDToDesc(id);
                    }
                    break;
                default:
                    break;
            }

            // Shared error path for a null description library or an unmatched type.
            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ComponentLibraryManager->ComponentIDToName: Invalid Library or library is null");
            return null;
        }

        /// <summary>
        /// Reverse mapping from name to ID within one typed library, returning whatever ID the
        /// chosen library reports. The result is a UInt32 and cannot be null, so a null slot or
        /// unmatched type is signalled by logging an error and returning 0.
        /// </summary>
        public static UInt32 ComponentNameToID(LibraryType type, String name)
        {
            switch (type)
            {
                case LibraryType.DEVICE_COMPONENT:
                    if (_deviceLibrary != null)
                    {
                        return _deviceLibrary.ComponentNameToID(name);
                    }
                    break;
                case LibraryType.CONTROL_COMPONENT:
                    if (_controlLibrary != null)
                    {
                        return _controlLibrary.ComponentNameToID(name);
                    }
                    break;
                case LibraryType.MINI_PANEL_COMPONENT:
                    if (_miniPanelLibrary != null)
                    {
                        return _miniPanelLibrary.ComponentNameToID(name);
                    }
                    break;
                case LibraryType.DSP_COMPONENT:
                    if (_dspLibrary != null)
                    {
                        return _dspLibrary.ComponentNameToID(name);
                    }
                    break;
                case LibraryType.CONTAINER_COMPONENT:
                    if (_containerLibrary != null)
                    {
                        return _containerLibrary.ComponentNameToID(name);
                    }
                    break;
                case LibraryType.SYSTEM_COMPONENT:
                    if (_systemLibrary != null)
                    {
                        return _systemLibrary.ComponentNameToID(name);
                    }
                    break;
                case LibraryType.IO_COMPONENT:
                    if (_ioLibrary != null)
                    {
                        return _ioLibrary.ComponentNameToID(name);
                    }
                    break;
                case LibraryType.LINK_COMPONENT:
                    if (_linkLibrary != null)
                    {
                        return _linkLibrary.ComponentNameToID(name);
                    }
                    break;
                case LibraryType.EDITOR_COMPONENT:
                    if (_editorLibrary != null)
                    {
                        return _editorLibrary.ComponentNameToID(name);
                    }
                    break;
                case LibraryType.DEVICE_MODEL_COMPONENT:
                    if (_deviceModelLibrary != null)
                    {
                        return _deviceModelLibrary.ComponentNameToID(name);
                    }
                    break;
                default:
                    break;
            }

            EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ComponentLibraryManager->ComponentNametoID: Invalid Library or library is null");
            // 0 is the value returned on this path, because the return type has no null.
            return 0;
        }

        /// <summary>
        /// Looks up a device model by its 16-bit boot ID through the device model library's
        /// GetDefinitionByBootID, not by component ID or name. Unlike the other lookups, it returns
        /// null without logging when that library has not been loaded.
        /// </summary>
        public static DeviceModelDefinition GetDeviceModelDefinition(UInt16 bootID)
        {
            if (_deviceModelLibrary == null)
            {
                return null;
            }
            // Returns whatever the library gives for bootID, with no further checks here.
            return (_deviceModelLibrary.GetDefinitionByBootID(bootID));
        }

        #endregion //Public Methods

    }
    #endregion //ComponentLibraryManager
}
