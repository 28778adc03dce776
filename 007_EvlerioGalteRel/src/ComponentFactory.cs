using System.Windows;
using System.Windows.Controls;
using System.Drawing;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioDevice;
using Evlerio.EvlerioNetwork;
using Evlerio.GalteRel.Editors;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Systems;
using Evlerio.GalteRel.Controls;
using Evlerio.GalteRel.Plots;
using Evlerio.GalteRel.DSPs;
using Evlerio.GalteRel.SiteComponents;

namespace Evlerio.GalteRel
{
    /// <summary>
    /// Maps a EvlerioObjectType to a new object, records its editor type, gives container types
    /// their unique-ID checkers and links components to a project. All creation goes through the
    /// static CreateComponent, and the class keeps no per-instance state.
    /// </summary>
    public class ComponentFactory
    {
        public ComponentFactory()
        {
        }

        private static ComponentFactory instance;
        /// <summary>
        /// Created on first read and reused afterwards. CreateComponent is static and needs no
        /// instance. The public constructor can still make further instances, which behave the same
        /// because the class holds no state.
        /// </summary>
        public static ComponentFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ComponentFactory();
                }

                return instance;
            }
        }
                
        /// <summary>
        /// Returns a new, initialised object for type. For rejected or unknown codes it logs an
        /// error and returns null. editorComponentType is the type code of the editor object linked
        /// to the new one, and stays 0 when the case sets none. project is stored only on objects
        /// that are EvlerioComponent.
        /// </summary>
        public static EvlerioBaseObject CreateComponent(ProjectContainer project, EvlerioObjectType type)
        {
            EvlerioBaseObject component;
            // The initial 0 is required. The first device model group never assigns this variable,
            // and C# rejects reading it after the switch unless every path has given it a value.
            // For that group this 0 is the value InitializeBaseObject receives.
            EvlerioObjectType editorComponentType = 0;

            // These defaults hold for every non-container case. No checker is created for those
            // cases, so the block after the switch skips them.
            bool needUniqueIDChecker = false;
            EvlerioUniqueObjectID16bits objectIDChecker = null;
            EvlerioUniqueObjectName objectNameChecker = null;
            EvlerioUniqueObjectID32bits bigObjectIDChecker = null;

            // Each case picks the class, the editor type and, for containers, which unique
            // checkers to create. Several codes map to the same class. Every case ends in break or
            // return, so the order of the cases has no effect.
            switch(type)
            {
                // DSP modules and devices
                case EvlerioObjectType.DSPModule1:
                case EvlerioObjectType.DSPModule2:
                case EvlerioObjectType.DSPModule5:
                case EvlerioObjectType.DSPModule6:
                case EvlerioObjectType.DSPModule7:
                case EvlerioObjectType.DSPModule8:
                case EvlerioObjectType.DSPModule9:
                case EvlerioObjectType.DSPModule10:
                case EvlerioObjectType.DSPModule11:
                case EvlerioObjectType.DSPModule12:
                case EvlerioObjectType.DSPModule13:
                case EvlerioObjectType.DSPModule14:
                case EvlerioObjectType.DSPModule15:
                case EvlerioObjectType.DSPModule16:
                case EvlerioObjectType.DSPModule17:
                case EvlerioObjectType.DSPModule18:
                case EvlerioObjectType.DSPModule19:
                case EvlerioObjectType.DSPModule20:
                case EvlerioObjectType.DSPModule21:
                case EvlerioObjectType.DSPModule22:
                case EvlerioObjectType.DSPModule23:
                case EvlerioObjectType.DSPModule24:
                case EvlerioObjectType.DSPModule25:
                case EvlerioObjectType.DSPModule26:
                case EvlerioObjectType.DSPModule27:
                case EvlerioObjectType.DSPModule28:
                case EvlerioObjectType.DSPModule29:
                case EvlerioObjectType.DSPModule30:
                case EvlerioObjectType.DSPModule31:
                case EvlerioObjectType.DSPModule32:
                case EvlerioObjectType.DSPModule33:
                case EvlerioObjectType.DSPModule34:
                case EvlerioObjectType.DSPModule36:
                case EvlerioObjectType.DSPModule39:
                case EvlerioObjectType.DSPModule41:
                case EvlerioObjectType.DSPModule42:
                case EvlerioObjectType.DSPModule51:
                case EvlerioObjectType.DSPModule53:
                case EvlerioObjectType.DSPModule54:
                case EvlerioObjectType.DSPModule55:
                case EvlerioObjectType.DSPModule56:
                case EvlerioObjectType.DSPModule57:
                case EvlerioObjectType.DSPModule58:
                case EvlerioObjectType.DSPModule59:
                case EvlerioObjectType.DSPModule60:
                case EvlerioObjectType.DSPModule62:
                case EvlerioObjectType.DSPModule68:
                case EvlerioObjectType.DSPModule70:
                case EvlerioObjectType.DSPModule71:
                case EvlerioObjectType.DSPModule75:
                case EvlerioObjectType.DSPModule76:
                case EvlerioObjectType.DSPModule77:
                case EvlerioObjectType.DSPModule79:
                case EvlerioObjectType.DSPModule86:
                case EvlerioObjectType.DSPModule87:
                case EvlerioObjectType.DSPModule93:
                case EvlerioObjectType.DSPModule94:
                case EvlerioObjectType.DSPModule95:
                case EvlerioObjectType.DSPModule96:
                case EvlerioObjectType.DSPModule99:
                case EvlerioObjectType.DSPModule100:
                case EvlerioObjectType.DSPModule103:
                case EvlerioObjectType.DSPModule104:
                case EvlerioObjectType.DSPModule105:
                case EvlerioObjectType.DSPModule107:
                case EvlerioObjectType.DSPModule108:
                case EvlerioObjectType.DSPModule109:
                case EvlerioObjectType.DSPModule110:
                case EvlerioObjectType.DSPModule111:
                case EvlerioObjectType.DSPModule112:
                case EvlerioObjectType.DSPModule113:
                case EvlerioObjectType.DSPModule114:
                case EvlerioObjectType.DSPModule120:
                case EvlerioObjectType.DSPModule512:
                case EvlerioObjectType.DSPModule513:
                case EvlerioObjectType.DSPModule514:
                case EvlerioObjectType.DSPModule515:
                case EvlerioObjectType.DSPModule516:
                case EvlerioObjectType.DSPModule517:
                case EvlerioObjectType.DSPModule518:
                case EvlerioObjectType.DSPModule519:
                case EvlerioObjectType.DSPModule520:
                case EvlerioObjectType.DSPModule521:
                case EvlerioObjectType.DSPModule522:
                case EvlerioObjectType.DSPModule523:
                case EvlerioObjectType.DSPModule525:
                case EvlerioObjectType.DSPModule526:
                case EvlerioObjectType.DSPModule527:
                case EvlerioObjectType.DSPModule528:
                case EvlerioObjectType.DSPModule529:
                case EvlerioObjectType.DSPModule530:
                case EvlerioObjectType.DSPModule531:
                case EvlerioObjectType.DSPModule532:
                case EvlerioObjectType.DSPModule533:
                case EvlerioObjectType.DSPModule534:
                case EvlerioObjectType.DSPModule535:
                case EvlerioObjectType.Compact:
                case EvlerioObjectType.Galaxy2:
                case EvlerioObjectType.Galaxy4:
                case EvlerioObjectType.Galaxy8:
                case EvlerioObjectType.Galaxy12:
                case EvlerioObjectType.ThirdPartyDSP:
                case EvlerioObjectType.LogicDevice:
                case EvlerioObjectType.ExpansionGalaxy8:
                case EvlerioObjectType.AirPlay4:
                case EvlerioObjectType.ExpansionGalaxy4:
                    // All of these module and device codes share DSPComponent and the ControlPanel
                    // editor type. The exact code is kept only through the type passed to
                    // InitializeBaseObject.
                    component = new DSPComponent();
                    editorComponentType = EvlerioObjectType.ControlPanel;
                    break;

                case EvlerioObjectType.AnalogIODevice:
                case EvlerioObjectType.DigitalIODevice:
                    // Audio I/O devices use the ControlPanel editor type like the DSP modules, but
                    // are built with their own class.
                    component = new DSPAudioIOComponent();
                    editorComponentType = EvlerioObjectType.ControlPanel;
                    break;

                case EvlerioObjectType.NetworkIODevice:
                case EvlerioObjectType.Video:
                    // Network I/O and Video share one class and the ControlPanel editor type.
                    component = new DSPNetworkIOComponent();
                    editorComponentType = EvlerioObjectType.ControlPanel;
                    break;

                case EvlerioObjectType.VirtualWire:
                case EvlerioObjectType.GPIODevice:
                    // VirtualWire and GPIODevice share the logic I/O class and the ControlPanel
                    // editor type.
                    component = new DSPLogicIOComponent();
                    editorComponentType = EvlerioObjectType.ControlPanel;
                    break;

                case EvlerioObjectType.EvlerioAddNetworkedDevice:
                case EvlerioObjectType.EvlerioAddPCLocalDevice:
                case EvlerioObjectType.EvlerioAddNeuPanelDevice:
                case EvlerioObjectType.ControlContainer:
                case EvlerioObjectType.PanelContainer:
                    // These codes are known but rejected. They log an error whose wording differs
                    // from the default branch and return null before any initialisation. Callers
                    // must therefore handle a null result for these codes as well as for unlisted
                    // ones.
                    Utilities.EvlerioLogger.Log(Utilities.LogLevel.Error, string.Format(@"ComponentFactory->CreateComponent: Unexpected component type {0}", type));
                    return null;

                // Same class as the DSP module codes, but with editor type 0 instead of
                // ControlPanel.
                case EvlerioObjectType.EvlerioDSP:
                    component = new DSPComponent();
                    editorComponentType = 0;
                    break;

                // System components
                case EvlerioObjectType.AtlasComponent0:
                case EvlerioObjectType.AtlasComponent1:
                case EvlerioObjectType.AtlasComponent2:
                case EvlerioObjectType.AtlasComponent3:
                case EvlerioObjectType.AtlasComponent4:
                case EvlerioObjectType.AtlasComponent5:
                case EvlerioObjectType.AtlasComponent6:
                case EvlerioObjectType.AtlasComponent7:
                case EvlerioObjectType.AtlasComponent8:
                case EvlerioObjectType.AtlasComponent9:
                case EvlerioObjectType.AtlasComponent10:
                case EvlerioObjectType.AtlasComponent11:
                case EvlerioObjectType.AtlasComponent12:
                case EvlerioObjectType.AtlasComponent13:
                case EvlerioObjectType.AtlasComponent14:
                case EvlerioObjectType.AtlasComponent1000:
                case EvlerioObjectType.AtlasComponent1001:
                case EvlerioObjectType.AtlasComponent1002:
                case EvlerioObjectType.AtlasComponent1003:
                case EvlerioObjectType.AtlasComponent1004:
                case EvlerioObjectType.AtlasComponent1005:
                case EvlerioObjectType.AtlasComponent1006:
                case EvlerioObjectType.AtlasComponent1007:
                case EvlerioObjectType.AtlasComponent1008:
                case EvlerioObjectType.AtlasComponent1009:
                case EvlerioObjectType.AtlasComponent1010:
                case EvlerioObjectType.AtlasComponent1011:
                case EvlerioObjectType.AtlasComponent1012:
                case EvlerioObjectType.AtlasComponent1013:
                case EvlerioObjectType.AtlasComponent1014:
                case EvlerioObjectType.AtlasComponent1015:
                case EvlerioObjectType.AtlasComponent1016:
                case EvlerioObjectType.AtlasComponent1017:
                case EvlerioObjectType.AtlasComponent1018:
                case EvlerioObjectType.AtlasComponent1019:
                case EvlerioObjectType.AtlasComponent1020:
                case EvlerioObjectType.AtlasComponent1021:
                case EvlerioObjectType.AtlasComponent1022:
                case EvlerioObjectType.AtlasComponent1023:
                case EvlerioObjectType.AtlasComponent1024:
                case EvlerioObjectType.AtlasComponent1025:
                case EvlerioObjectType.AtlasComponent1026:
                case EvlerioObjectType.AtlasComponent1027:
                case EvlerioObjectType.AtlasComponent1028:
                case EvlerioObjectType.AtlasComponent1029:
                case EvlerioObjectType.AtlasComponent2000:
                case EvlerioObjectType.AtlasComponent2001:
                case EvlerioObjectType.AtlasComponent2002:
                case EvlerioObjectType.AtlasComponent2003:
                case EvlerioObjectType.AtlasComponent2004:
                    component = new SystemAtlasComponent();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.SystemComponent:
                case EvlerioObjectType.SystemDevice1:
                case EvlerioObjectType.SystemDevice2:
                case EvlerioObjectType.SystemDevice3:
                case EvlerioObjectType.SystemDevice4:
                case EvlerioObjectType.SystemDevice5:
                case EvlerioObjectType.SystemDevice6:
                case EvlerioObjectType.SystemDevice7:
                case EvlerioObjectType.SystemDevice8:
                case EvlerioObjectType.SystemDevice9:
                case EvlerioObjectType.SystemDevice13:
                case EvlerioObjectType.SystemDevice14:
                case EvlerioObjectType.SystemDevice15:
                case EvlerioObjectType.SystemDevice16:
                    component = new SystemComponent();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.SystemLabel:
                    component = new SystemLabel();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.SystemRectangle:
                    component = new SystemRectangle();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.SystemProjectData:
                    component = new SystemProjectData();
                    editorComponentType = 0;
                    break;

                // IOs and links
                case EvlerioObjectType.EvlerioIO:
                    component = new EvlerioIO();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.DSPIO:
                    component = new DSPIO();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.SystemIO:
                    component = new SystemIO();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioLink:
                    component = new EvlerioLink();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.DSPLink:
                    component = new DSPLink();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.SystemLink:
                    component = new SystemLink();
                    editorComponentType = 0;
                    break;

                // Controls
                case EvlerioObjectType.GenericDial1:
                case EvlerioObjectType.GenericDial2:
                case EvlerioObjectType.GenericDial3:
                case EvlerioObjectType.GenericDial4:
                case EvlerioObjectType.GenericDial5:
                case EvlerioObjectType.GenericDial6:
                    // The numbered dial, meter and button codes each collapse onto one control
                    // class. The variant is kept only through the type code.
                    component = new EvlerioGenericDial();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.GenericMeter1:
                case EvlerioObjectType.GenericMeter2:
                case EvlerioObjectType.GenericMeter3:
                case EvlerioObjectType.GenericMeter4:
                    component = new EvlerioGenericMeter();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.GenericToggleButton1:
                case EvlerioObjectType.GenericToggleButton2:
                case EvlerioObjectType.GenericToggleButton3:
                    component = new EvlerioGenericToggleButton();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.GenericActionButton1:
                case EvlerioObjectType.GenericActionButton2:
                    component = new EvlerioGenericActionButton();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.Led:
                    component = new EvlerioLed();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.Graph:
                    component = new EvlerioGraph();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OptionDial:
                    component = new EvlerioOptionDial();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.PresetButton:
                    component = new EvlerioPresetButton();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.PresetUpdateButton:
                    component = new EvlerioPresetUpdateButton();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.PageButton:
                    component = new EvlerioPageButton();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.Label:
                    component = new EvlerioLabel();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.Image:
                    component = new EvlerioImage();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.Rectangle:
                    component = new EvlerioRectangle();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.MiniButton:
                    component = new EvlerioMiniButton();
                    // Mini buttons and mini dials are plain controls, yet they carry the mini
                    // panel editor type, the same one MiniPanelContainer uses. Every other control
                    // case sets 0.
                    editorComponentType = EvlerioObjectType.EvlerioMiniPanelEditor;
                    break;

                case EvlerioObjectType.MiniDial:
                    component = new EvlerioMiniDial();
                    // Same editor type as MiniButton above.
                    editorComponentType = EvlerioObjectType.EvlerioMiniPanelEditor;
                    break;

                case EvlerioObjectType.VerticalTargetMeter:
                    component = new EvlerioVerticalTargetMeter();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.ThirdPartyControl:
                    component = new ThirdPartyControl();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.ScheduleDetail:
                    component = new ScheduleDetail();
                    editorComponentType = 0;
                    break;

                // ContainerController class
                case EvlerioObjectType.MiniPanelContainer:
                case EvlerioObjectType.MiniPanelType1:
                case EvlerioObjectType.MiniPanelType2:
                case EvlerioObjectType.MiniPanelType3:
                case EvlerioObjectType.MiniPanelType4:
                case EvlerioObjectType.MiniPanelType5:
                case EvlerioObjectType.MiniPanelType6:
                    // All mini panel variant codes build the same MiniPanelContainer with the mini
                    // panel editor type.
                    component = new MiniPanelContainer();
                    editorComponentType = EvlerioObjectType.EvlerioMiniPanelEditor;

                    // Only the 16-bit ID checker is created here, and the name and 32-bit checkers
                    // stay null. PCPanelContainer, ControlPanelContainer, TouchPanelContainer,
                    // WebPanelContainer, NeutrinoSiteMasterDeviceContainer and
                    // SolaroPanelContainer get the same single checker, and so do device models
                    // 101 and 109.
                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.EvlerioBaseContainer:
                    component = new EvlerioBaseContainer();
                    editorComponentType = 0;

                    // EvlerioBaseContainer, EvlerioProject and SchematicContainer are the only
                    // cases that receive all three checkers, including the 32-bit ID checker.
                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = new EvlerioUniqueObjectID32bits();
                    break;

                case EvlerioObjectType.EvlerioProject:
                    component = new ProjectContainer();
                    editorComponentType = EvlerioObjectType.EvlerioProjectEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = new EvlerioUniqueObjectID32bits();
                    break;

                // This stand-alone NeutrinoDeviceContainer code uses the schematic editor type.
                // The device model codes further down build the same class with
                // EvlerioNeutrinoDeviceEditor instead. The editor type follows the type code, not
                // the class.
                case EvlerioObjectType.NeutrinoDeviceContainer:
                    component = new NeutrinoDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioSchematicEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.NeuPanelPCDeviceContainer:
                    // NeuPanel PC devices keep IDs and names unique but get no 32-bit checker.
                    component = new NeuPanelPCDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeuPanelPCDeviceEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.NeuPanelMiniDeviceContainer:
                    component = new NeuPanelMiniDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeuPanelMiniDeviceEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.SchematicContainer:
                    // Schematic containers get all three checkers. The schematic editor type is
                    // shared with the stand-alone NeutrinoDeviceContainer code.
                    component = new SchematicContainer();
                    editorComponentType = EvlerioObjectType.EvlerioSchematicEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = new EvlerioUniqueObjectID32bits();
                    break;

                case EvlerioObjectType.PCPanelContainer:
                    component = new PCPanelContainer();
                    editorComponentType = EvlerioObjectType.EvlerioPCPanelEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.ControlPanelContainer:
                    component = new ControlPanelContainer();
                    // This container gets editor type 0, unlike most containers here, and only the
                    // 16-bit checker.
                    editorComponentType = 0;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.NeuConsoleCustomePageContainer:
                    component = new NeuConsoleCustomePageContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeuConsoleCustomPageEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.PanelApplicationContainer:
                    component = new PanelApplicationContainer();
                    // The panel application container keeps IDs and names unique and gets editor
                    // type 0.
                    editorComponentType = 0;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.NeuPanelTouchDeviceContainer:
                    component = new NeuPanelTouchDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeuPanelTouchDeviceEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.TouchPanelContainer:
                    component = new TouchPanelContainer();
                    editorComponentType = EvlerioObjectType.EvlerioTouchPanelEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.WebServerContainer:
                    component = new WebServerContainer();
                    editorComponentType = EvlerioObjectType.EvlerioWebServerEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.WebPanelContainer:
                    component = new WebPanelContainer();
                    editorComponentType = EvlerioObjectType.EvlerioWebPanelEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.ThirdPartyControlContainer:
                    component = new ThirdPartyControlContainer();
                    editorComponentType = EvlerioObjectType.EvlerioThirdPartyControlEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.SchedulerContainer:
                    component = new SchedulerContainer();
                    editorComponentType = EvlerioObjectType.EvlerioSchedulerEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.NeutrinoSiteMasterDeviceContainer:
                    component = new NeutrinoSiteMasterDeviceContainer();
                    // Site master containers use the web server editor type. The same holds for
                    // device models 101 and 109 further down.
                    editorComponentType = EvlerioObjectType.EvlerioWebServerEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.SolaroControlDeviceContainer:
                    // The Solaro control device uses the touch device editor type. Device models
                    // 171 and 177 build the same class with the same settings.
                    component = new SolaroControlDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeuPanelTouchDeviceEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.SolaroPanelContainer:
                    // The Solaro panel shares the touch panel editor type and, like
                    // TouchPanelContainer, gets only the 16-bit checker.
                    component = new SolaroPanelContainer();
                    editorComponentType = EvlerioObjectType.EvlerioTouchPanelEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                // Device models
                case EvlerioObjectType.DeviceModel0:
                case EvlerioObjectType.DeviceModel1:
                case EvlerioObjectType.DeviceModel36:
                case EvlerioObjectType.DeviceModel59:
                case EvlerioObjectType.DeviceModel81:
                case EvlerioObjectType.DeviceModel123:
                case EvlerioObjectType.DeviceModel128:
                case EvlerioObjectType.DeviceModel144:
                case EvlerioObjectType.DeviceModel146:
                    // These device model codes build a DeviceContainer, but no statement in this
                    // case sets editorComponentType. It keeps the 0 it was given at its
                    // declaration.
                    component = new DeviceContainer();

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.DeviceModel3:
                case EvlerioObjectType.DeviceModel4:
                case EvlerioObjectType.DeviceModel5:
                case EvlerioObjectType.DeviceModel6:
                case EvlerioObjectType.DeviceModel7:
                case EvlerioObjectType.DeviceModel8:
                case EvlerioObjectType.DeviceModel9:
                case EvlerioObjectType.DeviceModel10:
                case EvlerioObjectType.DeviceModel11:
                case EvlerioObjectType.DeviceModel12:
                case EvlerioObjectType.DeviceModel13:
                case EvlerioObjectType.DeviceModel14:
                case EvlerioObjectType.DeviceModel15:
                case EvlerioObjectType.DeviceModel16:
                case EvlerioObjectType.DeviceModel21:
                case EvlerioObjectType.DeviceModel22:
                case EvlerioObjectType.DeviceModel23:
                case EvlerioObjectType.DeviceModel24:
                case EvlerioObjectType.DeviceModel25:
                case EvlerioObjectType.DeviceModel27:
                case EvlerioObjectType.DeviceModel28:
                case EvlerioObjectType.DeviceModel29:
                case EvlerioObjectType.DeviceModel30:
                case EvlerioObjectType.DeviceModel31:
                case EvlerioObjectType.DeviceModel32:
                case EvlerioObjectType.DeviceModel33:
                case EvlerioObjectType.DeviceModel34:
                case EvlerioObjectType.DeviceModel35:
                case EvlerioObjectType.DeviceModel37:
                case EvlerioObjectType.DeviceModel38:
                case EvlerioObjectType.DeviceModel39:
                case EvlerioObjectType.DeviceModel40:
                case EvlerioObjectType.DeviceModel41:
                case EvlerioObjectType.DeviceModel42:
                case EvlerioObjectType.DeviceModel43:
                case EvlerioObjectType.DeviceModel44:
                case EvlerioObjectType.DeviceModel45:
                case EvlerioObjectType.DeviceModel46:
                case EvlerioObjectType.DeviceModel47:
                case EvlerioObjectType.DeviceModel48:
                case EvlerioObjectType.DeviceModel49:
                case EvlerioObjectType.DeviceModel50:
                case EvlerioObjectType.DeviceModel51:
                case EvlerioObjectType.DeviceModel52:
                case EvlerioObjectType.DeviceModel53:
                case EvlerioObjectType.DeviceModel54:
                case EvlerioObjectType.DeviceModel55:
                case EvlerioObjectType.DeviceModel56:
                case EvlerioObjectType.DeviceModel57:
                case EvlerioObjectType.DeviceModel58:
                case EvlerioObjectType.DeviceModel60:
                case EvlerioObjectType.DeviceModel61:
                case EvlerioObjectType.DeviceModel62:
                case EvlerioObjectType.DeviceModel63:
                case EvlerioObjectType.DeviceModel64:
                case EvlerioObjectType.DeviceModel65:
                case EvlerioObjectType.DeviceModel66:
                case EvlerioObjectType.DeviceModel67:
                case EvlerioObjectType.DeviceModel68:
                case EvlerioObjectType.DeviceModel69:
                case EvlerioObjectType.DeviceModel70:
                case EvlerioObjectType.DeviceModel71:
                case EvlerioObjectType.DeviceModel72:
                case EvlerioObjectType.DeviceModel73:
                case EvlerioObjectType.DeviceModel85:
                case EvlerioObjectType.DeviceModel86:
                case EvlerioObjectType.DeviceModel87:
                case EvlerioObjectType.DeviceModel88:
                case EvlerioObjectType.DeviceModel89:
                case EvlerioObjectType.DeviceModel90:
                case EvlerioObjectType.DeviceModel91:
                case EvlerioObjectType.DeviceModel92:
                case EvlerioObjectType.DeviceModel93:
                case EvlerioObjectType.DeviceModel94:
                case EvlerioObjectType.DeviceModel95:
                case EvlerioObjectType.DeviceModel96:
                case EvlerioObjectType.DeviceModel97:
                case EvlerioObjectType.DeviceModel98:
                case EvlerioObjectType.DeviceModel99:
                case EvlerioObjectType.DeviceModel100:
                case EvlerioObjectType.DeviceModel106:
                case EvlerioObjectType.DeviceModel110:
                case EvlerioObjectType.DeviceModel111:
                case EvlerioObjectType.DeviceModel112:
                case EvlerioObjectType.DeviceModel113:
                case EvlerioObjectType.DeviceModel114:
                case EvlerioObjectType.DeviceModel115:
                case EvlerioObjectType.DeviceModel116:
                case EvlerioObjectType.DeviceModel117:
                case EvlerioObjectType.DeviceModel118:
                case EvlerioObjectType.DeviceModel119:
                case EvlerioObjectType.DeviceModel131:
                case EvlerioObjectType.DeviceModel132:
                case EvlerioObjectType.DeviceModel133:
                case EvlerioObjectType.DeviceModel134:
                case EvlerioObjectType.DeviceModel135:
                case EvlerioObjectType.DeviceModel136:
                case EvlerioObjectType.DeviceModel137:
                case EvlerioObjectType.DeviceModel138:
                case EvlerioObjectType.DeviceModel139:
                case EvlerioObjectType.DeviceModel140:
                case EvlerioObjectType.DeviceModel141:
                case EvlerioObjectType.DeviceModel147:
                case EvlerioObjectType.DeviceModel151:
                case EvlerioObjectType.DeviceModel152:
                case EvlerioObjectType.DeviceModel153:
                case EvlerioObjectType.DeviceModel154:
                case EvlerioObjectType.DeviceModel155:
                case EvlerioObjectType.DeviceModel156:
                case EvlerioObjectType.DeviceModel157:
                case EvlerioObjectType.DeviceModel158:
                case EvlerioObjectType.DeviceModel159:
                case EvlerioObjectType.DeviceModel160:
                case EvlerioObjectType.DeviceModel161:
                case EvlerioObjectType.DeviceModel162:
                case EvlerioObjectType.DeviceModel174:
                case EvlerioObjectType.DeviceModel175:
                case EvlerioObjectType.DeviceModel176:
                case EvlerioObjectType.DeviceModel178:
                case EvlerioObjectType.DeviceModel179:
                case EvlerioObjectType.DeviceModel180:
                case EvlerioObjectType.DeviceModel181:
                case EvlerioObjectType.DeviceModel182:
                case EvlerioObjectType.DeviceModel183:
                case EvlerioObjectType.DeviceModel184:
                case EvlerioObjectType.DeviceModel185:
                case EvlerioObjectType.DeviceModel186:
                case EvlerioObjectType.DeviceModel187:
                case EvlerioObjectType.DeviceModel188:
                case EvlerioObjectType.DeviceModel189:
                case EvlerioObjectType.DeviceModel190:
                case EvlerioObjectType.DeviceModel191:
                case EvlerioObjectType.DeviceModel192:
                case EvlerioObjectType.DeviceModel193:
                case EvlerioObjectType.DeviceModel194:
                case EvlerioObjectType.DeviceModel195:
                case EvlerioObjectType.DeviceModel196:
                    // Same class as the NeutrinoDeviceContainer case above, but with the Neutrino
                    // device editor type and without a 32-bit checker.
                    component = new NeutrinoDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeutrinoDeviceEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.DeviceModel102:
                case EvlerioObjectType.DeviceModel103:
                case EvlerioObjectType.DeviceModel104:
                case EvlerioObjectType.DeviceModel105:
                case EvlerioObjectType.DeviceModel108:
                case EvlerioObjectType.DeviceModel125:
                case EvlerioObjectType.DeviceModel126:
                case EvlerioObjectType.DeviceModel127:
                case EvlerioObjectType.DeviceModel148:
                case EvlerioObjectType.DeviceModel149:
                case EvlerioObjectType.DeviceModel150:
                case EvlerioObjectType.DeviceModel169:
                case EvlerioObjectType.DeviceModel170:
                case EvlerioObjectType.DeviceModel172:
                    // Rio devices use the Neutrino device editor type and get the same checker set
                    // as the Neutrino device models.
                    component = new RioDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeutrinoDeviceEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.DeviceModel171:
                case EvlerioObjectType.DeviceModel177:
                    component = new SolaroControlDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeuPanelTouchDeviceEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.DeviceModel17:
                case EvlerioObjectType.DeviceModel18:
                case EvlerioObjectType.DeviceModel19:
                case EvlerioObjectType.DeviceModel26:
                case EvlerioObjectType.DeviceModel74:
                case EvlerioObjectType.DeviceModel75:
                case EvlerioObjectType.DeviceModel76:
                case EvlerioObjectType.DeviceModel77:
                case EvlerioObjectType.DeviceModel82:
                case EvlerioObjectType.DeviceModel83:
                case EvlerioObjectType.DeviceModel120:
                case EvlerioObjectType.DeviceModel142:
                case EvlerioObjectType.DeviceModel164:
                case EvlerioObjectType.DeviceModel165:
                case EvlerioObjectType.DeviceModel166:
                case EvlerioObjectType.DeviceModel167:
                case EvlerioObjectType.DeviceModel168:
                case EvlerioObjectType.DeviceModel173:
                    // Same class, editor type and checkers as the NeuPanelMiniDeviceContainer case
                    // above.
                    component = new NeuPanelMiniDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeuPanelMiniDeviceEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.DeviceModel2:
                case EvlerioObjectType.DeviceModel78:
                case EvlerioObjectType.DeviceModel79:
                case EvlerioObjectType.DeviceModel80:
                case EvlerioObjectType.DeviceModel122:
                case EvlerioObjectType.DeviceModel124:
                case EvlerioObjectType.DeviceModel129:
                case EvlerioObjectType.DeviceModel145:
                    // Same class, editor type and checkers as the NeuPanelPCDeviceContainer case
                    // above.
                    component = new NeuPanelPCDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeuPanelPCDeviceEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.DeviceModel20:
                case EvlerioObjectType.DeviceModel84:
                case EvlerioObjectType.DeviceModel107:
                case EvlerioObjectType.DeviceModel121:
                case EvlerioObjectType.DeviceModel130:
                case EvlerioObjectType.DeviceModel143:
                case EvlerioObjectType.DeviceModel163:
                    // Same class, editor type and checkers as the NeuPanelTouchDeviceContainer
                    // case above.
                    component = new NeuPanelTouchDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioNeuPanelTouchDeviceEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.DeviceModel101:
                case EvlerioObjectType.DeviceModel109:
                    // Matches the NeutrinoSiteMasterDeviceContainer case: web server editor type
                    // and only the 16-bit ID checker.
                    component = new NeutrinoSiteMasterDeviceContainer();
                    editorComponentType = EvlerioObjectType.EvlerioWebServerEditor;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                // Editors
                case EvlerioObjectType.EvlerioProjectEditor:
                    // Editor objects are components built by this same method. They get editor
                    // type 0 and no ID checkers.
                    component = new EvlerioProjectEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioSchematicEditor:
                    component = new EvlerioSchematicEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioNeutrinoDeviceEditor:
                    component = new EvlerioNeutrinoDeviceEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioPCPanelEditor:
                    component = new EvlerioPCPanelEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioMiniPanelEditor:
                    component = new EvlerioMiniPanelEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioNeuPanelPCDeviceEditor:
                    component = new EvlerioNeuPanelPCDeviceEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioNeuPanelMiniDeviceEditor:
                    component = new EvlerioNeuPanelMiniDeviceEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.ControlPanel:
                    component = new ControlPanel();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioNeuConsoleCustomPageEditor:
                    component = new EvlerioNeuConsoleCustomPageEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioNeuPanelTouchDeviceEditor:
                    component = new EvlerioNeuPanelTouchDeviceEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioTouchPanelEditor:
                    component = new EvlerioTouchPanelEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioWebServerEditor:
                    component = new EvlerioWebServerEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioWebPanelEditor:
                    component = new EvlerioWebPanelEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioThirdPartyControlEditor:
                    component = new EvlerioThirdPartyControlEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioSchedulerEditor:
                    component = new EvlerioSchedulerEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioSiteMasterDeviceEditor:
                    component = new EvlerioSiteMasterDeviceEditor();
                    editorComponentType = 0;
                    break;

                // Presets and signatures
                case EvlerioObjectType.DSPPreset:
                    component = new DSPPreset();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioDeviceSignature:
                    component = new EvlerioDeviceSignature();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.EvlerioImageSignature:
                    component = new EvlerioImageSignature();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.DSP3rdPartyList:
                    component = new DSP3rdPartyList();
                    editorComponentType = 0;
                    break;

                // Any EvlerioObjectType value without a case ends here. A new type needs its own
                // case above, or CreateComponent returns null for it.
                default:
                    EvlerioLogger.Log(LogLevel.Error,
                        string.Format(@"ComponentFactory->CreateComponent: Unrecognized component type {0}", type));
                    return null;
            }
            
            // Every type that reaches this point passes through here, so the type code and the
            // chosen editor type are recorded before ID checkers or a project are attached. Many
            // codes share one class, such as the DSP module codes that all build DSPComponent. The
            // type value passed here is the only thing this method hands over that tells those
            // codes apart.
            component.InitializeBaseObject(type, editorComponentType);

            // Both tests are needed. Only container cases set needUniqueIDChecker, and the
            // checkers are handed over only when the object derives from EvlerioBaseContainer. If
            // a case sets the flag for a class outside that hierarchy, its checkers are dropped
            // and nothing is logged. The name checker and the 32-bit checker may be null at this
            // point and are passed on as they are.
            if (needUniqueIDChecker == true &&
                component is EvlerioBaseContainer)
            {
                (component as EvlerioBaseContainer).InitializeContainerIDCheckers(objectIDChecker, objectNameChecker, bigObjectIDChecker);
            }

            // Any created object that is a EvlerioComponent is tied to the project argument,
            // whether or not it is a container. project is not checked for null here. When type is
            // EvlerioProject, the project passed on is the caller's argument, not the
            // ProjectContainer just created.
            if (component is EvlerioComponent)
            {
                (component as EvlerioComponent).SetProjectContainer(project);
            }

            return component;
        }
    }
}
