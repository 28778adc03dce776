/*
 * Turns an EvlerioObjectType code into a newly constructed object of the matching class, so
 * callers never choose the class themselves. CreateComponent runs one switch that picks the class
 * and an editor type code and, for container classes, builds a fresh set of unique checkers. Codes
 * it rejects or does not list are logged and give null. Every object that leaves the switch then
 * goes through three steps in a fixed order: base initialisation with the type and editor codes,
 * checker hand-over if it is a container, and project binding plus definition lookup if it is a
 * component. The Instance singleton sits alongside the static method and holds nothing the method
 * reads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.GalteRel.Editors;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Systems;
using Evlerio.GalteRel.Controls;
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
        /// <summary>
        /// The constructor does nothing because the only field is the static singleton reference.
        /// C# does not let a static member be called through an instance reference, so code holding
        /// an instance, whether built here or read from Instance, still has to call
        /// ComponentFactory.CreateComponent by type name.
        /// </summary>
        public ComponentFactory()
        {
        }

        /// <summary>
        /// Backing field for Instance. It stays null until the first read of Instance and is never
        /// cleared afterwards by any code here.
        /// </summary>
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
                // Nothing serialises this test and the assignment below. If two threads read
                // Instance for the first time at the same moment, each may build an object and the
                // later write replaces the earlier one in the field. Since instances carry no
                // data, either one behaves the same.
                if (instance == null)
                {
                    // This runs only while the field is null. After the first read, the test above
                    // is false for every later read, because nothing in this class resets the
                    // field.
                    instance = new ComponentFactory();
                }

                // From the second read on, this returns the reference stored during the first
                // read.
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
            // It is declared without a value. Every case that leaves the switch with break assigns
            // it, and the two branches that return null never reach the code after the switch.
            // That is how the compiler can prove it is set where InitializeBaseObject is called on
            // it.
            EvlerioBaseObject component;
            // The initial 0 is required. The first device model group never assigns this variable,
            // and C# rejects reading it after the switch unless every path has given it a value.
            // For that group this 0 is the value InitializeBaseObject receives.
            EvlerioObjectType editorComponentType = 0;

            // These defaults hold for every non-container case. No checker is created for those
            // cases, so the block after the switch skips them.
            bool needUniqueIDChecker = false;
            // Every case that sets needUniqueIDChecker also creates this 16-bit checker, so it is
            // never null when the hand-over after the switch runs.
            EvlerioUniqueObjectID16bits objectIDChecker = null;
            // The mini panel, PC panel, control panel, touch panel, web panel, Solaro panel and
            // site master cases, along with their matching device codes, leave this null. Every
            // other container case creates one.
            EvlerioUniqueObjectName objectNameChecker = null;
            // Only three codes ever make this non-null. A container built from any other code
            // receives null for this argument in the hand-over after the switch.
            EvlerioUniqueObjectID32bits bigObjectIDChecker = null;

            // Each case picks the class, the editor type and, for containers, which unique
            // checkers to create. Several codes map to the same class. Every case ends in break or
            // return, so the order of the cases has no effect.
            switch(type)
            {
                // DSP modules and devices
                case EvlerioObjectType.OBJECT_DSP_RMS_METER:
                // Stacked case labels share the body that follows them. C# does not allow falling
                // from one non-empty section into the next, so moving a label from one group to
                // another only changes which class and editor code that one type gets.
                case EvlerioObjectType.OBJECT_DSP_PEAK_METER:
                case EvlerioObjectType.OBJECT_DSP_LEVEL:
                case EvlerioObjectType.OBJECT_DSP_MUTE:
                case EvlerioObjectType.OBJECT_DSP_POLARITY:
                // OBJECT_DSP_DELAY is handled like every other code in this list. It and the
                // fixed-length delay codes further down all build the same class.
                case EvlerioObjectType.OBJECT_DSP_DELAY:
                case EvlerioObjectType.OBJECT_DSP_COMPRESSOR:
                case EvlerioObjectType.OBJECT_DSP_EXPAND:
                case EvlerioObjectType.OBJECT_DSP_MIXER:
                case EvlerioObjectType.OBJECT_DSP_GRAPHICAL_EQUALIZER:
                case EvlerioObjectType.OBJECT_DSP_PARAMETRIC_EQUALIZER:
                case EvlerioObjectType.OBJECT_DSP_HIGH_SHELF_FILTER:
                case EvlerioObjectType.OBJECT_DSP_LOW_SHELF_FILTER:
                case EvlerioObjectType.OBJECT_DSP_ALL_PASS_FILTER_1:
                case EvlerioObjectType.OBJECT_DSP_ALL_PASS_FILTER_2:
                case EvlerioObjectType.OBJECT_DSP_HIGH_PASS_FILTER_24:
                case EvlerioObjectType.OBJECT_DSP_LOW_PASS_FILTER_24:
                case EvlerioObjectType.OBJECT_DSP_HIGH_PASS_FILTER_48:
                case EvlerioObjectType.OBJECT_DSP_LOW_PASS_FILTER_48:
                case EvlerioObjectType.OBJECT_DSP_CROSSOVER_24:
                case EvlerioObjectType.OBJECT_DSP_CROSSOVER_48:
                case EvlerioObjectType.OBJECT_DSP_FIR:
                case EvlerioObjectType.OBJECT_DSP_MONO_TO_STEREO:
                case EvlerioObjectType.OBJECT_DSP_STEREO_TO_MONO:
                case EvlerioObjectType.OBJECT_DSP_GENERATOR_SINE:
                case EvlerioObjectType.OBJECT_DSP_GENERATOR_SWEEP:
                case EvlerioObjectType.OBJECT_DSP_GENERATOR_WHITE:
                case EvlerioObjectType.OBJECT_DSP_GENERATOR_PINK:
                case EvlerioObjectType.OBJECT_DSP_DUCKER:
                case EvlerioObjectType.OBJECT_DSP_AFS:
                case EvlerioObjectType.OBJECT_DSP_FADER_MIXER:
                case EvlerioObjectType.OBJECT_DSP_LIMITER:
                case EvlerioObjectType.OBJECT_DSP_ADCNG:
                case EvlerioObjectType.OBJECT_DSP_ROUTER:
                case EvlerioObjectType.OBJECT_DSP_GATE_AUTOMIXER:
                case EvlerioObjectType.OBJECT_DSP_GAINSHARE_AUTOMIXER:
                case EvlerioObjectType.OBJECT_DSP_AUTO_GAIN_CONTROL:
                // The three AEC codes are not told apart by class. They differ only in the type
                // value handed to InitializeBaseObject after the switch.
                case EvlerioObjectType.OBJECT_DSP_AEC_8K:
                case EvlerioObjectType.OBJECT_DSP_AEC_16K:
                case EvlerioObjectType.OBJECT_DSP_AEC_48K:
                case EvlerioObjectType.OBJECT_DSP_LR_PAN:
                case EvlerioObjectType.OBJECT_DSP_LCR_PAN:
                case EvlerioObjectType.OBJECT_DSP_LR_MIXER:
                case EvlerioObjectType.OBJECT_DSP_LCR_MIXER:
                case EvlerioObjectType.OBJECT_DSP_PRI_SELECT:
                case EvlerioObjectType.OBJECT_DSP_SUMMER:
                case EvlerioObjectType.OBJECT_DSP_DOLBY_INPUT:
                case EvlerioObjectType.OBJECT_DSP_SPLGS:
                case EvlerioObjectType.OBJECT_DSP_SPLCS:
                case EvlerioObjectType.OBJECT_DSP_AUTO_GEQ:
                case EvlerioObjectType.OBJECT_DSP_AGEQ_CALIBRATOR:
                case EvlerioObjectType.OBJECT_DSP_NG:
                case EvlerioObjectType.OBJECT_DSP_OUTPUT_SELECT:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_VCA:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_FADER:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_RAMP:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_INVERT:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_THRESHOLD_DETECT:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_RANGE_DETECT:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_METER:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_AUDIO_TO_CONTROL:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_LOGIC_MUTE:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_CONTROL_TO_LOGIC:
                case EvlerioObjectType.OBJECT_DSP_CONTROL_LOGIC_TO_CONTROL:
                case EvlerioObjectType.OBJECT_DSP_NOISE_METER:
                case EvlerioObjectType.OBJECT_DSP_HARMONIC_DESTORTION_FREQUECNY:
                case EvlerioObjectType.OBJECT_DSP_HARMONIC_DESTORTION_AMPLITUDE:
                case EvlerioObjectType.OBJECT_DSP_NOISE_SPECTRUM:
                case EvlerioObjectType.OBJECT_DSP_LSMGT:
                case EvlerioObjectType.OBJECT_DSP_MMIX_IOP:
                case EvlerioObjectType.OBJECT_DSP_SCCOMP:
                case EvlerioObjectType.OBJECT_DSP_SCEXP:
                case EvlerioObjectType.OBJECT_DSP_TRIM:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_AND:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_OR:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_NOT:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_NAND:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_NOR:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_XOR:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_XNOR:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_SRFF:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_TFF:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_STATE:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_DELAY:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_METER:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_MUX:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_DEMUX:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_DECODER:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_ENCODER:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_COUNTER:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_DELAYHOLD:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_LATCH:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_MOMENTARY:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_RADIO:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_MOMENTARY_HOLD:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_SRFFP:
                // Worked example: OBJECT_DSP_DELAY and OBJECT_DSP_DELAY_1S each produce a
                // DSPComponent initialised with OBJECT_EDITOR_CONTROL_PANEL, with no checkers. The
                // only difference between the two results is the type argument of
                // InitializeBaseObject.
                case EvlerioObjectType.OBJECT_DSP_DELAY_10MS:
                case EvlerioObjectType.OBJECT_DSP_DELAY_50MS:
                case EvlerioObjectType.OBJECT_DSP_DELAY_100MS:
                case EvlerioObjectType.OBJECT_DSP_DELAY_500MS:
                case EvlerioObjectType.OBJECT_DSP_DELAY_1S:
                case EvlerioObjectType.OBJECT_DSP_DELAY_2S:
                // These CPU and system codes take the same path as the processing modules above.
                // They get DSPComponent, the ControlPanel editor code and no unique checkers.
                case EvlerioObjectType.OBJECT_DSP_SOUNKKING_CPU_COMPONENT:
                case EvlerioObjectType.OBJECT_DSP_NETURINO_CPU:
                case EvlerioObjectType.OBJECT_DSP_NEUTRINO_DSP_SYSTEM:
                case EvlerioObjectType.OBJECT_DSP_NEUTRINO_ANALOG:
                    // All of these module and device codes share DSPComponent and the ControlPanel
                    // editor type. The exact code is kept only through the type passed to
                    // InitializeBaseObject.
                    component = new DSPComponent();
                    // The stored value is itself a code this switch accepts. Passed back into
                    // CreateComponent, it builds a ControlPanel in the editor section further
                    // down, with editor type 0.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_CONTROL_PANEL;
                    break;

                // Only these two codes build DSPAudioIOComponent. If they were moved into the
                // large group above, they would get DSPComponent but keep the same editor code.
                case EvlerioObjectType.OBJECT_DSP_ANALOG_INPUT:
                case EvlerioObjectType.OBJECT_DSP_ANALOG_OUTPUT:
                    // Audio I/O devices use the ControlPanel editor type like the DSP modules, but
                    // are built with their own class.
                    component = new DSPAudioIOComponent();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_CONTROL_PANEL;
                    break;

                // Input and output are not split by class here. Both network codes build
                // DSPNetworkIOComponent, just as the analog pair above shares one class.
                case EvlerioObjectType.OBJECT_DSP_NETWORK_INPUT:
                case EvlerioObjectType.OBJECT_DSP_NETWORK_OUTPUT:
                    // Network I/O and Video share one class and the ControlPanel editor type.
                    component = new DSPNetworkIOComponent();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_CONTROL_PANEL;
                    break;

                // The logic input and output codes form a third I/O pair with the same pattern:
                // one class for both directions, the ControlPanel editor code and no checkers.
                case EvlerioObjectType.OBJECT_DSP_LOGIC_INPUT:
                case EvlerioObjectType.OBJECT_DSP_LOGIC_OUTPUT:
                    // VirtualWire and GPIODevice share the logic I/O class and the ControlPanel
                    // editor type.
                    component = new DSPLogicIOComponent();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_CONTROL_PANEL;
                    break;

                case EvlerioObjectType.OBJECT_USER_DSP_COMPONENT:
                case EvlerioObjectType.OBJECT_USER_DSP_COMPONENT_INPUT:
                case EvlerioObjectType.OBJECT_USER_DSP_COMPONENT_OUTPUT:
                // Every other control code in the switch builds an object. OBJECT_CONTROL_GENERIC
                // is the only control code that this method refuses.
                case EvlerioObjectType.OBJECT_CONTROL_GENERIC:
                // A schematic can still be made through OBJECT_CONTAINER_SCHEMAITC, which builds a
                // SchematicContainer with all three checkers. Only this user schematic code is
                // refused.
                case EvlerioObjectType.OBJECT_CONTAINER_USER_SCHEMATIC:
                    // These codes are known but rejected. They log an error whose wording differs
                    // from the default branch and return null before any initialisation. Callers
                    // must therefore handle a null result for these codes as well as for unlisted
                    // ones.
                    Utilities.EvlerioLogger.Log(Utilities.EvlerioLogger.LOG_ERROR, string.Format(@"ComponentFactory->CreateComponent: Unexpected component type {0}", type));
                    return null;

                // Same class as the DSP module codes, but with editor type 0 instead of
                // ControlPanel.
                case EvlerioObjectType.OBJECT_DSP_GENERIC:
                    component = new DSPComponent();
                    // This is the same zero value that every case with no editor of its own
                    // stores, so after creation it is the type argument alone that sets this
                    // object apart from the ControlPanel-editor DSP modules.
                    editorComponentType = 0;
                    break;

                // System components
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_F6_MF:
                // Every code in this group builds SystemAtlasComponent with editor type 0 and no
                // checkers. The model is carried only by the type code passed on after the switch.
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_FM250_4:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_FM_250_70:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_CP400:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_CP700:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_PA601:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_PA40G:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_PA60G:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_PA1001G:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_PA702:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_DPA102PM:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_TSD_10VG:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_TSD_20VG:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_TSD_PA122G:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_TSD_PA252G:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_FAP40T:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_FAP42T:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_FAP62T:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_FAP82T:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_FAPSUB:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_PM4FA:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_PM8GD:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_PM8FA:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_PM8CX:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_SD72W:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_GD87W:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_DLS4:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_SM42T:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_SM52T:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_SM82T:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_SM8CXT:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_SM12CXT:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_AP_15T:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_APX_40TN:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_M1000:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_M1000R_W:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_AH504S:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_AH6565S:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_AH9040S:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_AH99_12ST:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_AH66_12ST:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_AH94_12ST:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_AH99_8ST:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_AH66_8ST:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_AH94_8ST:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_TSD_DA13:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_TSD_DA28:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_TSD_MIX41:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_TSD_MIX21RL:
                case EvlerioObjectType.OBJECT_SYSTEM_ATLAS_TSD_TSD_MIX31RL:
                    // No checkers are prepared for this class. Whether it is bound to the project
                    // depends only on the EvlerioComponent test after the switch.
                    component = new SystemAtlasComponent();
                    editorComponentType = 0;
                    break;

                // OBJECT_SYSTEM_GENERIC is grouped with the specific system codes.
                // OBJECT_DSP_GENERIC, by contrast, has a case of its own with its own editor
                // value.
                case EvlerioObjectType.OBJECT_SYSTEM_GENERIC:
                case EvlerioObjectType.OBJECT_SYSTEM_SPEAKER:
                case EvlerioObjectType.OBJECT_SYSTEM_AMPLIFIER:
                case EvlerioObjectType.OBJECT_SYSTEM_CD:
                case EvlerioObjectType.OBJECT_SYSTEM_MIC:
                case EvlerioObjectType.OBJECT_SYSTEM_AUDIO_SOURCE:
                case EvlerioObjectType.OBJECT_SYSTEM_LOGIC_SOURCE:
                case EvlerioObjectType.OBJECT_SYSTEM_LOGIC_DES:
                case EvlerioObjectType.OBJECT_SYSTEM_AUDIO_GENERIC:
                case EvlerioObjectType.OBJECT_SYSTEM_AUDIO_DES:
                case EvlerioObjectType.OBJECT_SYSTEM_DANTE_TRANSMITTER:
                case EvlerioObjectType.OBJECT_SYSTEM_DANTE_RECEIVER:
                case EvlerioObjectType.OBJECT_SYSTEM_DANTE_IO_TRANSMITTER:
                case EvlerioObjectType.OBJECT_SYSTEM_DANTE_IO_RECEIVER:
                    // All fourteen codes in this group share SystemComponent, and the Dante
                    // transmitter and receiver codes have no separate class.
                    component = new SystemComponent();
                    editorComponentType = 0;
                    break;

                // The system label, rectangle and project data codes each have a class of their
                // own. None of them sets an editor type or any checker.
                case EvlerioObjectType.OBJECT_SYSTEM_LABEL:
                    component = new SystemLabel();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_SYSTEM_RECTANGLE:
                    component = new SystemRectangle();
                    editorComponentType = 0;
                    break;

                // SystemProjectData is a plain object with no checkers. It is separate from
                // ProjectContainer, which the OBJECT_CONTAINER_PROJECT case builds with three
                // checkers.
                case EvlerioObjectType.OBJECT_SYSTEM_PROJECT_DATA:
                    component = new SystemProjectData();
                    editorComponentType = 0;
                    break;

                // IOs and links
                case EvlerioObjectType.OBJECT_IO_GENERIC:
                    // The generic, DSP and system IO codes each map to a different class. The
                    // generic code builds EvlerioIO itself rather than one of the other two.
                    component = new EvlerioIO();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_IO_DSP:
                    component = new DSPIO();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_IO_SYSTEM:
                    component = new SystemIO();
                    editorComponentType = 0;
                    break;

                // Links follow the same three-way split as the IO codes: generic, DSP and system
                // each build their own class, all with editor 0.
                case EvlerioObjectType.OBJECT_LINK_GENERIC:
                    component = new EvlerioLink();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_LINK_DSP:
                    component = new DSPLink();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_LINK_SYSTEM:
                    component = new SystemLink();
                    editorComponentType = 0;
                    break;

                // Controls
                case EvlerioObjectType.OBJECT_CONTROL_DIAL:
                case EvlerioObjectType.OBJECT_CONTROL_VERTICAL_SLIDER:
                case EvlerioObjectType.OBJECT_CONTROL_HORIZONTAL_SLIDER:
                case EvlerioObjectType.OBJECT_CONTROL_TEXT_DIAL:
                case EvlerioObjectType.OBJECT_CONTROL_UPDOWN_DIAL:
                case EvlerioObjectType.OBJECT_CONTROL_UPDOWN_SCALE_DIAL:
                    // The numbered dial, meter and button codes each collapse onto one control
                    // class. The variant is kept only through the type code.
                    component = new EvlerioGenericDial();
                    editorComponentType = 0;
                    break;

                // Plain and peak meters in both orientations share EvlerioGenericMeter. The
                // vertical target meter further down is built by its own class instead.
                case EvlerioObjectType.OBJECT_CONTROL_VERTICAL_METER:
                case EvlerioObjectType.OBJECT_CONTROL_HORIZONTAL_METER:
                case EvlerioObjectType.OBJECT_CONTROL_VERTICAL_PEAK_METER:
                case EvlerioObjectType.OBJECT_CONTROL_HORIZONTAL_PEAK_METER:
                    component = new EvlerioGenericMeter();
                    editorComponentType = 0;
                    break;

                // The three toggle codes share one class, whatever their look. Round and colour
                // toggles differ from the plain toggle only by type code.
                case EvlerioObjectType.OBJECT_CONTROL_TOGGLE_BUTTON:
                case EvlerioObjectType.OBJECT_CONTROL_TOGGLE_ROUND_BUTTON:
                case EvlerioObjectType.OBJECT_CONTROL_TOGGLE_COLOR_BUTTON:
                    component = new EvlerioGenericToggleButton();
                    editorComponentType = 0;
                    break;

                // Action buttons use a class separate from toggle buttons, even for the round
                // variant. OBJECT_CONTROL_TOGGLE_ROUND_BUTTON and
                // OBJECT_CONTROL_ACTION_ROUND_BUTTON therefore build objects of different classes.
                case EvlerioObjectType.OBJECT_CONTROL_ACTION_BUTTON:
                case EvlerioObjectType.OBJECT_CONTROL_ACTION_ROUND_BUTTON:
                    component = new EvlerioGenericActionButton();
                    editorComponentType = 0;
                    break;

                // From here down to the schedule code, each control code builds its own class with
                // editor 0. Only the two mini region codes break that pattern.
                case EvlerioObjectType.OBJECT_CONTROL_LED:
                    component = new EvlerioLed();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_CONTROL_GRAPH:
                    component = new EvlerioGraph();
                    editorComponentType = 0;
                    break;

                // The option dial is built apart from EvlerioGenericDial, unlike the six dial
                // codes grouped above.
                case EvlerioObjectType.OBJECT_CONTROL_OPTION_DIAL:
                    component = new EvlerioOptionDial();
                    editorComponentType = 0;
                    break;

                // The preset and preset update buttons are two separate classes with separate
                // codes. Both get editor 0 and no checkers.
                case EvlerioObjectType.OBJECT_CONTROL_PRESET_BUTTON:
                    component = new EvlerioPresetButton();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_CONTROL_PRESET_UPDATE_BUTTON:
                    component = new EvlerioPresetUpdateButton();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_CONTROL_PAGE_BUTTON:
                    component = new EvlerioPageButton();
                    editorComponentType = 0;
                    break;

                // OBJECT_CONTROL_LABEL and OBJECT_SYSTEM_LABEL build different classes,
                // EvlerioLabel and SystemLabel. The control and system rectangle codes are split
                // the same way.
                case EvlerioObjectType.OBJECT_CONTROL_LABEL:
                    component = new EvlerioLabel();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_CONTROL_IMAGE:
                    // This image control is unrelated to OBJECT_IMAGE_SIGNATURE near the end of
                    // the switch, which builds EvlerioImageSignature.
                    component = new EvlerioImage();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_CONTROL_RECTANGLE:
                    component = new EvlerioRectangle();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_CONTROL_MINI_REGION_BUTTON:
                    component = new EvlerioMiniButton();
                    // Mini buttons and mini dials are plain controls, yet they carry the mini
                    // panel editor type, the same one MiniPanelContainer uses. Every other control
                    // case sets 0.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_MINIPANEL;
                    break;

                case EvlerioObjectType.OBJECT_CONTROL_MINI_REGION_DIAL:
                    component = new EvlerioMiniDial();
                    // Same editor type as MiniButton above.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_MINIPANEL;
                    break;

                // Only this code builds EvlerioVerticalTargetMeter. The four other meter codes
                // share EvlerioGenericMeter.
                case EvlerioObjectType.OBJECT_CONTROL_VERTICAL_TARGET_METER:
                    component = new EvlerioVerticalTargetMeter();
                    editorComponentType = 0;
                    break;

                // The control itself gets editor 0 and no checkers.
                // OBJECT_CONTAINER_THIRD_PARTY_CONTROL further down builds
                // ThirdPartyControlContainer with the third-party editor code and with ID and name
                // checkers.
                case EvlerioObjectType.OBJECT_CONTROL_THIRD_PARTY_CONTROL:
                    component = new ThirdPartyControl();
                    editorComponentType = 0;
                    break;

                // The schedule code builds ScheduleDetail with editor 0.
                // OBJECT_CONTAINER_SCHEDULER further down builds SchedulerContainer with its own
                // editor code and two checkers.
                case EvlerioObjectType.OBJECT_CONTROL_SYSTEM_SCHEDULE:
                    component = new ScheduleDetail();
                    editorComponentType = 0;
                    break;

                // ContainerController class
                case EvlerioObjectType.OBJECT_CONTAINER_PANEL_MINI:
                case EvlerioObjectType.OBJECT_PANEL_MINI_GENERIC:
                case EvlerioObjectType.OBJECT_PANEL_MINI_K1:
                case EvlerioObjectType.OBJECT_PANEL_MINI_S4:
                case EvlerioObjectType.OBJECT_PANEL_MINI_S4K1:
                case EvlerioObjectType.OBJECT_PANEL_MINI_S8:
                case EvlerioObjectType.OBJECT_PANEL_MINI_K4:
                    // All mini panel variant codes build the same MiniPanelContainer with the mini
                    // panel editor type.
                    component = new MiniPanelContainer();
                    // Passed back into CreateComponent, this editor code builds an
                    // EvlerioMiniPanelEditor with editor 0.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_MINIPANEL;

                    // Only the 16-bit ID checker is created here, and the name and 32-bit checkers
                    // stay null. PCPanelContainer, ControlPanelContainer, TouchPanelContainer,
                    // WebPanelContainer, NeutrinoSiteMasterDeviceContainer and
                    // SolaroPanelContainer get the same single checker, and so do device models
                    // 101 and 109.
                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    // Reassigning null here has no effect, since both variables start out null and
                    // no other case runs before this one on the same call.
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_GENERIC:
                    // The generic container gets editor 0 but still receives the full set of three
                    // checkers.
                    component = new EvlerioBaseContainer();
                    editorComponentType = 0;

                    // EvlerioBaseContainer, EvlerioProject and SchematicContainer are the only
                    // cases that receive all three checkers, including the 32-bit ID checker.
                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = new EvlerioUniqueObjectID32bits();
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_PROJECT:
                    component = new ProjectContainer();
                    // The same OBJECT_EDITIR_PROJECT code, passed to this method, builds an
                    // EvlerioProjectEditor.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITIR_PROJECT;

                    needUniqueIDChecker = true;
                    // These three checkers are new objects made for this project alone, apart from
                    // any checkers that the caller's project argument may already hold.
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = new EvlerioUniqueObjectID32bits();
                    break;

                // This stand-alone NeutrinoDeviceContainer code uses the schematic editor type.
                // The device model codes further down build the same class with
                // EvlerioNeutrinoDeviceEditor instead. The editor type follows the type code, not
                // the class.
                case EvlerioObjectType.OBJECT_CONTAINER_NEUTRINO_DEVICE:
                    component = new NeutrinoDeviceContainer();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_SCHEMATIC;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    // This stand-alone case keeps the name checker but, unlike the schematic case
                    // that shares its editor code, gets no 32-bit checker.
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_NEUPANEL_PC_DEVICE:
                    // NeuPanel PC devices keep IDs and names unique but get no 32-bit checker.
                    component = new NeuPanelPCDeviceContainer();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_PC_DEVICE;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_NEUPANEL_MINI_DEVICE:
                    component = new NeuPanelMiniDeviceContainer();
                    // This code and the mini device model codes further down give the same class,
                    // editor code and checkers. Passed back in, the editor code builds
                    // EvlerioNeuPanelMiniDeviceEditor.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_MINI_DEVICE;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_SCHEMAITC:
                    // Schematic containers get all three checkers. The schematic editor type is
                    // shared with the stand-alone NeutrinoDeviceContainer code.
                    component = new SchematicContainer();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_SCHEMATIC;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = new EvlerioUniqueObjectID32bits();
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_PANEL_PC:
                    component = new PCPanelContainer();
                    // Passed back into this method, OBJECT_EDITOR_PCPANEL builds
                    // EvlerioPCPanelEditor. Only the 16-bit checker is made here, as for the other
                    // panel containers.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_PCPANEL;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_CONTROL_PANEL:
                    component = new ControlPanelContainer();
                    // This container gets editor type 0, unlike most containers here, and only the
                    // 16-bit checker.
                    editorComponentType = 0;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_NEUCONSOLE_CUSTOM_PAGE:
                    component = new NeuConsoleCustomePageContainer();
                    // The custom page container and its editor code form a one-to-one pair: the
                    // code builds EvlerioNeuConsoleCustomPageEditor. Unlike the panel containers,
                    // names are kept unique here as well as IDs.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUCONSOLE_CUSTOM_PAGE;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_PANEL_APPLICATION:
                    component = new PanelApplicationContainer();
                    // The panel application container keeps IDs and names unique and gets editor
                    // type 0.
                    editorComponentType = 0;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_NEUPANEL_TOUCH_DEVICE:
                    // This code and the seven touch device model codes further down produce the
                    // same class, editor code and checkers. Only the type code passed on differs.
                    component = new NeuPanelTouchDeviceContainer();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_TOUCH_DEVICE;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_PANEL_TOUCH:
                    component = new TouchPanelContainer();
                    // The touch panel editor code, passed back in, builds EvlerioTouchPanelEditor.
                    // Only the 16-bit checker is made.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_TOUCHPANEL;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_WEB_SERVER:
                    component = new WebServerContainer();
                    // Three sources store this editor code: this case, the site master container
                    // case and the site master device codes. Passed back in, it builds
                    // EvlerioWebServerEditor.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUTRINO_WEB_SERVER;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_PANEL_WEB:
                    component = new WebPanelContainer();
                    // OBJECT_EDITOR_WEBPANEL, passed back in, builds EvlerioWebPanelEditor. Web
                    // panels get only the 16-bit checker, while the web server container above
                    // gets a name checker as well.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_WEBPANEL;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_THIRD_PARTY_CONTROL:
                    component = new ThirdPartyControlContainer();
                    // This editor code builds EvlerioThirdPartyControlEditor when passed back in.
                    // The container gets ID and name checkers, which the ThirdPartyControl itself
                    // never receives.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_THIRD_PARTY_CONTROL;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_SCHEDULER:
                    component = new SchedulerContainer();
                    // Passed back in, this code builds EvlerioSchedulerEditor. The container keeps
                    // both IDs and names unique.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_SCHEDULER;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_SITE_MASTER_DEVICE:
                    component = new NeutrinoSiteMasterDeviceContainer();
                    // Site master containers use the web server editor type. The same holds for
                    // device models 101 and 109 further down.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUTRINO_WEB_SERVER;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_SOLARO_CONTROL_DEVICE:
                    // The Solaro control device uses the touch device editor type. Device models
                    // 171 and 177 build the same class with the same settings.
                    component = new SolaroControlDeviceContainer();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_TOUCH_DEVICE;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_CONTAINER_SOLARO_CONTROL_PANEL:
                    // The Solaro panel shares the touch panel editor type and, like
                    // TouchPanelContainer, gets only the 16-bit checker.
                    component = new SolaroPanelContainer();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_TOUCHPANEL;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                // Device models
                case EvlerioObjectType.OBJECT_DEVICE_GENERIC:
                case EvlerioObjectType.OBJECT_DEVICE_NEUCONSOLE:
                case EvlerioObjectType.OBJECT_DEVICE_FOCUX_CONSOLE:
                case EvlerioObjectType.OBJECT_DEVICE_ATLAS_CONSOLE:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_TOOL:
                case EvlerioObjectType.OBJECT_DEVICE_SABINECONSOLE:
                case EvlerioObjectType.OBJECT_DEVICE_ENEWAVECONSOLE:
                case EvlerioObjectType.OBJECT_DEVICE_LAAUDIO_CONSOLE:
                case EvlerioObjectType.OBJECT_DEVICE_LAX_CONSOLE:
                    // These device model codes build a DeviceContainer, but no statement in this
                    // case sets editorComponentType. It keeps the 0 it was given at its
                    // declaration.
                    component = new DeviceContainer();

                    // Even though no editor type is set, this group still gets ID and name
                    // checkers. A DeviceContainer is therefore initialised with editor 0 while
                    // still receiving two checkers.
                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                // Worked example: OBJECT_DEVICE_NEUTRINO_A1608 and OBJECT_DEVICE_UNO_A1616_ND both
                // give a NeutrinoDeviceContainer initialised with OBJECT_EDITOR_NEUTRINO_DEVICE, a
                // 16-bit checker, a name checker and a null 32-bit checker. Only the type argument
                // differs.
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1608:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0816:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1212:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0808_AEC48K:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0808_AEC16K:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0808_AEC8K:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1212_DOLBY:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1608_N:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0816_N:
                case EvlerioObjectType.OBJECT_DEVICE_ATLAS_F6:
                case EvlerioObjectType.OBJECT_DEVICE_ATLAS_XM2:
                case EvlerioObjectType.OBJECT_DEVICE_ATLAS_TSD22:
                case EvlerioObjectType.OBJECT_DEVICE_ATLAS_TSD44:
                case EvlerioObjectType.OBJECT_DEVICE_SOUNDKING_AP888:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1616_N:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1616:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0808:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0808_N:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1212_N:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0808:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1608:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0816:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1616:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0808_N:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1608_N:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0816_N:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1616_N:
                case EvlerioObjectType.OBJECT_DEVICE_FOCUX_CINEMATRIX_24_D:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0808_D:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0808_ND:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1608_D:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1608_ND:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0816_D:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0816_ND:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1212_D:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1212_ND:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1616_D:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1616_ND:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0808_D:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1608_D:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0816_D:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1616_D:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0808_ND:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1608_ND:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0816_ND:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1616_ND:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1212:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1212_N:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1212_D:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1212_ND:
                // The CM, BB, SC, MARS, VENUS, DIVA, MP, MC, CB, GL and FBX codes in this list are
                // handled exactly like the NEUTRINO and UNO codes above them.
                case EvlerioObjectType.OBJECT_DEVICE_CM_C0808:
                case EvlerioObjectType.OBJECT_DEVICE_CM_C1608:
                case EvlerioObjectType.OBJECT_DEVICE_CM_C0808_N:
                case EvlerioObjectType.OBJECT_DEVICE_CM_C1608_N:
                case EvlerioObjectType.OBJECT_DEVICE_BB_44:
                case EvlerioObjectType.OBJECT_DEVICE_BB_44_D:
                case EvlerioObjectType.OBJECT_DEVICE_BB_88:
                case EvlerioObjectType.OBJECT_DEVICE_BB_88_D:
                case EvlerioObjectType.OBJECT_DEVICE_BB_168:
                case EvlerioObjectType.OBJECT_DEVICE_BB_168_D:
                case EvlerioObjectType.OBJECT_DEVICE_BB_816:
                case EvlerioObjectType.OBJECT_DEVICE_BB_816_D:
                case EvlerioObjectType.OBJECT_DEVICE_BB_1616:
                case EvlerioObjectType.OBJECT_DEVICE_BB_1616_D:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0808AEC:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1608AEC:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0816AEC:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1616AEC:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0808AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1608AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A0816AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_NEUTRINO_A1616AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0808AEC:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1608AEC:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0816AEC:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1616AEC:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0808AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1608AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A0816AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_UNO_A1616AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_BB_168AEC_D:
                case EvlerioObjectType.OBJECT_DEVICE_CM_C1616_N:
                case EvlerioObjectType.OBJECT_DEVICE_BB_168AEC:
                case EvlerioObjectType.OBJECT_DEVICE_SC_0808:
                case EvlerioObjectType.OBJECT_DEVICE_SC_0816:
                case EvlerioObjectType.OBJECT_DEVICE_SC_1608:
                case EvlerioObjectType.OBJECT_DEVICE_SC_1616:
                case EvlerioObjectType.OBJECT_DEVICE_SC_0808_N:
                case EvlerioObjectType.OBJECT_DEVICE_SC_0816_N:
                case EvlerioObjectType.OBJECT_DEVICE_SC_1608_N:
                case EvlerioObjectType.OBJECT_DEVICE_SC_1616_N:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_1608AEC:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_808:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_808_N:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_1608:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_1608_N:
                case EvlerioObjectType.OBJECT_DEVICE_DIVA_8:
                case EvlerioObjectType.OBJECT_DEVICE_DIVA_16:
                case EvlerioObjectType.OBJECT_DEVICE_DIVA_8_N:
                case EvlerioObjectType.OBJECT_DEVICE_DIVA_16_N:
                case EvlerioObjectType.OBJECT_DEVICE_DIVA_8AEC:
                case EvlerioObjectType.OBJECT_DEVICE_DIVA_16AEC:
                case EvlerioObjectType.OBJECT_DEVICE_MP_0808:
                case EvlerioObjectType.OBJECT_DEVICE_MC_0808:
                case EvlerioObjectType.OBJECT_DEVICE_MC_1608:
                case EvlerioObjectType.OBJECT_DEVICE_MC_0808_N:
                case EvlerioObjectType.OBJECT_DEVICE_MC_1608_N:
                case EvlerioObjectType.OBJECT_DEVICE_MP_1608:
                case EvlerioObjectType.OBJECT_DEVICE_MP_1616:
                case EvlerioObjectType.OBJECT_DEVICE_MP_0808_N:
                case EvlerioObjectType.OBJECT_DEVICE_MP_1608_N:
                case EvlerioObjectType.OBJECT_DEVICE_MP_1616_N:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_1608AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_1608AEC:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_1608AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_8016:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_1608:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_8016:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_8016_N:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_1608_N:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_8016_N:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_808:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_808_N:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_808AEC:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_808AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_8016AEC:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_8016AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_808AEC:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_808AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_8016AEC:
                case EvlerioObjectType.OBJECT_DEVICE_VENUS_8016AEC_N:
                case EvlerioObjectType.OBJECT_DEVICE_CB_202:
                case EvlerioObjectType.OBJECT_DEVICE_CB_404:
                case EvlerioObjectType.OBJECT_DEVICE_GL_88:
                case EvlerioObjectType.OBJECT_DEVICE_FBX_880:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_1616AEC:
                case EvlerioObjectType.OBJECT_DEVICE_MARS_1616AEC_N:
                    // Same class as the NeutrinoDeviceContainer case above, but with the Neutrino
                    // device editor type and without a 32-bit checker.
                    component = new NeutrinoDeviceContainer();
                    // Passed back into CreateComponent, this editor code builds
                    // EvlerioNeutrinoDeviceEditor with editor 0 and no checkers.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUTRINO_DEVICE;

                    needUniqueIDChecker = true;
                    // New checker objects are made on each call, so two devices built from the
                    // same code, one call after another, never share a checker.
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_DEVICE_RIO_R0808_N:
                case EvlerioObjectType.OBJECT_DEVICE_RIO_R1608_N:
                case EvlerioObjectType.OBJECT_DEVICE_RIO_R0816_N:
                case EvlerioObjectType.OBJECT_DEVICE_RIO_R1616_N:
                case EvlerioObjectType.OBJECT_DEVICE_BB_EB1616_N:
                // The LAX_MP12P codes, BB_EB1616_N and MERCURY_1616_N sit in this group, so they
                // build RioDeviceContainer, not NeutrinoDeviceContainer.
                case EvlerioObjectType.OBJECT_DEVICE_LAX_MP12P_7_1:
                case EvlerioObjectType.OBJECT_DEVICE_LAX_MP12P_11_1:
                case EvlerioObjectType.OBJECT_DEVICE_RIO_R1616X_N:
                case EvlerioObjectType.OBJECT_DEVICE_RIO_R0808X_N:
                case EvlerioObjectType.OBJECT_DEVICE_RIO_N8_N:
                case EvlerioObjectType.OBJECT_DEVICE_RIO_N16_N:
                case EvlerioObjectType.OBJECT_DEVICE_RIO_R8_N:
                case EvlerioObjectType.OBJECT_DEVICE_RIO_R16_N:
                case EvlerioObjectType.OBJECT_DEVICE_MERCURY_1616_N:
                    // Rio devices use the Neutrino device editor type and get the same checker set
                    // as the Neutrino device models.
                    component = new RioDeviceContainer();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUTRINO_DEVICE;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_DEVICE_SOLARO_CONTROL:
                // OBJECT_DEVICE_BLUEBRIDGE_CONTROL has no class of its own. It shares
                // SolaroControlDeviceContainer and its settings with the Solaro control code.
                case EvlerioObjectType.OBJECT_DEVICE_BLUEBRIDGE_CONTROL:
                    component = new SolaroControlDeviceContainer();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_TOUCH_DEVICE;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                // Contrast with the mini panel container codes: OBJECT_PANEL_MINI_S4 gives a
                // MiniPanelContainer with one checker, while OBJECT_DEVICE_NEUPANEL_MINI_S4 here
                // gives a NeuPanelMiniDeviceContainer with ID and name checkers.
                case EvlerioObjectType.OBJECT_DEVICE_NEUPANEL_MINI_S4:
                case EvlerioObjectType.OBJECT_DEVICE_NEUPANEL_MINI_K1:
                case EvlerioObjectType.OBJECT_DEVICE_NEUPANEL_MINI_S4K1:
                case EvlerioObjectType.OBJECT_DEVICE_NEUPANEL_MINI_S8:
                // The BB, SCMINI, LAMINI, MP_WALL and CP codes in this list build the same
                // NeuPanelMiniDeviceContainer as the NeuPanel mini codes, with no difference
                // beyond the type code.
                case EvlerioObjectType.OBJECT_DEVICE_BB_WP4SL:
                case EvlerioObjectType.OBJECT_DEVICE_BB_WPL:
                case EvlerioObjectType.OBJECT_DEVICE_BB_WP4S:
                case EvlerioObjectType.OBJECT_DEVICE_BB_WP8S:
                case EvlerioObjectType.OBJECT_DEVICE_NEUPANEL_MINI_K4:
                case EvlerioObjectType.OBJECT_DEVICE_BB_WP4L:
                case EvlerioObjectType.OBJECT_DEVICE_SCMINI_VS4:
                case EvlerioObjectType.OBJECT_DEVICE_LAMINI_PC41W:
                case EvlerioObjectType.OBJECT_DEVICE_MP_WALL_4S:
                case EvlerioObjectType.OBJECT_DEVICE_MP_WALL_8S:
                case EvlerioObjectType.OBJECT_DEVICE_MP_WALL_1K:
                case EvlerioObjectType.OBJECT_DEVICE_MP_WALL_4K:
                case EvlerioObjectType.OBJECT_DEVICE_MP_WALL_4S1K:
                case EvlerioObjectType.OBJECT_DEVICE_CP_4S1V:
                    // Same class, editor type and checkers as the NeuPanelMiniDeviceContainer case
                    // above.
                    component = new NeuPanelMiniDeviceContainer();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_MINI_DEVICE;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_DEVICE_NEUPANEL_PC:
                case EvlerioObjectType.OBJECT_DEVICE_FOCUX_PANEL_PC:
                case EvlerioObjectType.OBJECT_DEVICE_BLUE_PANEL_PC:
                case EvlerioObjectType.OBJECT_DEVICE_X10_1_PANEL_PC:
                case EvlerioObjectType.OBJECT_DEVICE_SCPANEL_PC:
                case EvlerioObjectType.OBJECT_DEVICE_LAXPANEL_PC:
                case EvlerioObjectType.OBJECT_DEVICE_ENEWAVEPANEL_PC:
                case EvlerioObjectType.OBJECT_DEVICE_LASUDIO_PCPANEL:
                    // Same class, editor type and checkers as the NeuPanelPCDeviceContainer case
                    // above.
                    component = new NeuPanelPCDeviceContainer();
                    // All eight codes in this group build NeuPanelPCDeviceContainer. The editor
                    // code they store builds EvlerioNeuPanelPCDeviceEditor when passed back in.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_PC_DEVICE;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_DEVICE_NEUPANEL_TOUCH:
                case EvlerioObjectType.OBJECT_DEVICE_CM_CONTROL:
                case EvlerioObjectType.OBJECT_DEVICE_BB_TOUCH:
                case EvlerioObjectType.OBJECT_DEVICE_SCTOUCH_T7W:
                case EvlerioObjectType.OBJECT_DEVICE_G_PANEL_70T:
                case EvlerioObjectType.OBJECT_DEVICE_LAAUDIO_TC7W:
                case EvlerioObjectType.OBJECT_DEVICE_MP_TOUCH_7:
                    // Same class, editor type and checkers as the NeuPanelTouchDeviceContainer
                    // case above.
                    component = new NeuPanelTouchDeviceContainer();
                    // The Solaro control device cases store this same editor code, so touch
                    // devices and Solaro control devices both point at the code that builds
                    // EvlerioNeuPanelTouchDeviceEditor.
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_TOUCH_DEVICE;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = new EvlerioUniqueObjectName();
                    bigObjectIDChecker = null;
                    break;

                case EvlerioObjectType.OBJECT_DEVICE_SITE_MASTER:
                case EvlerioObjectType.OBJECT_DEVICE_BB_SM1:
                    // Matches the NeutrinoSiteMasterDeviceContainer case: web server editor type
                    // and only the 16-bit ID checker.
                    component = new NeutrinoSiteMasterDeviceContainer();
                    editorComponentType = EvlerioObjectType.OBJECT_EDITOR_NEUTRINO_WEB_SERVER;

                    needUniqueIDChecker = true;
                    objectIDChecker = new EvlerioUniqueObjectID16bits();
                    objectNameChecker = null;
                    bigObjectIDChecker = null;
                    break;

                // Editors
                case EvlerioObjectType.OBJECT_EDITIR_PROJECT:
                    // Editor objects are components built by this same method. They get editor
                    // type 0 and no ID checkers.
                    component = new EvlerioProjectEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_SCHEMATIC:
                    // Editor codes map one-to-one to editor classes, and several container cases
                    // can store the same code. OBJECT_EDITOR_SCHEMATIC, for example, is set by
                    // both the schematic case and the stand-alone Neutrino device container case.
                    component = new EvlerioSchematicEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_NEUTRINO_DEVICE:
                    component = new EvlerioNeutrinoDeviceEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_PCPANEL:
                    // Because every editor case stores editor 0, following an object to its editor
                    // code and building that editor ends after one step, with no further editor
                    // code to build.
                    component = new EvlerioPCPanelEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_MINIPANEL:
                    component = new EvlerioMiniPanelEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_PC_DEVICE:
                    // The PC device editor is a class of its own, separate from
                    // EvlerioPCPanelEditor, which the PC panel container code points to.
                    component = new EvlerioNeuPanelPCDeviceEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_MINI_DEVICE:
                    component = new EvlerioNeuPanelMiniDeviceEditor();
                    editorComponentType = 0;
                    break;

                // OBJECT_EDITOR_CONTROL_PANEL builds ControlPanel. This is a different class from
                // ControlPanelContainer, which the OBJECT_CONTAINER_CONTROL_PANEL case builds with
                // editor 0.
                case EvlerioObjectType.OBJECT_EDITOR_CONTROL_PANEL:
                    component = new ControlPanel();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_NEUCONSOLE_CUSTOM_PAGE:
                    component = new EvlerioNeuConsoleCustomPageEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_NEUPANEL_TOUCH_DEVICE:
                    // This editor serves as the target code for the NeuPanel touch device
                    // containers and the Solaro control device containers alike.
                    component = new EvlerioNeuPanelTouchDeviceEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_TOUCHPANEL:
                    // The touch panel container and the Solaro panel container both store this
                    // code, so both lead to an EvlerioTouchPanelEditor.
                    component = new EvlerioTouchPanelEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_NEUTRINO_WEB_SERVER:
                    component = new EvlerioWebServerEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_WEBPANEL:
                    component = new EvlerioWebPanelEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_THIRD_PARTY_CONTROL:
                    component = new EvlerioThirdPartyControlEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_SCHEDULER:
                    component = new EvlerioSchedulerEditor();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_EDITOR_SITE_MASTER_DEVICE:
                    component = new EvlerioSiteMasterDeviceEditor();
                    editorComponentType = 0;
                    break;

                // Presets and signatures
                case EvlerioObjectType.OBJECT_DSP_PRESET:
                    // Presets, the two signatures and the third-party list are plain objects with
                    // editor 0 and no checkers. Whether they are bound to the project depends only
                    // on the EvlerioComponent test after the switch.
                    component = new DSPPreset();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_DEVICE_SIGNATURE:
                    // The device signature and the image signature each build their own class.
                    // Neither is grouped with the device model or image control codes above.
                    component = new EvlerioDeviceSignature();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_IMAGE_SIGNATURE:
                    component = new EvlerioImageSignature();
                    editorComponentType = 0;
                    break;

                case EvlerioObjectType.OBJECT_DSP_3RD_PARTY_LIST:
                    // This list object is unrelated to the third-party control and container
                    // codes. It gets no checkers.
                    component = new DSP3rdPartyList();
                    editorComponentType = 0;
                    break;

                // Any EvlerioObjectType value without a case ends here. A new type needs its own
                // case above, or CreateComponent returns null for it.
                default:
                    // For an integer cast to EvlerioObjectType that matches no member, the {0}
                    // placeholder prints the bare number, because enum formatting falls back to
                    // the numeric value. A named but unlisted member prints its name.
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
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
            // whether or not it is a container, and gets its library definition for its type.
            // project is not checked for null here. When type is EvlerioProject, the project
            // passed on is the caller's argument, not the ProjectContainer just created.
            if (component is EvlerioComponent)
            {
                (component as EvlerioComponent).SetProjectContainer(project);
                (component as EvlerioComponent).LocateComponentDefinition();
            }

            // Every accepted code reaches this point with a non-null object; the only null results
            // come from the two early returns in the switch. For example,
            // OBJECT_CONTAINER_PANEL_PC returns a PCPanelContainer that was initialised with
            // OBJECT_EDITOR_PCPANEL, given one 16-bit checker and two nulls, then bound to project
            // if it is an EvlerioComponent.
            return component;
        }
    }
}
