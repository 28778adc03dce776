// Stand-in file (written for the missing class EvlerioObjectID; not original code).
// It holds only the DSP parameter IDs that DeviceDiagnostic reads and writes through
// DSPComponent.GetQCParameterDataObject / SendQCControlCommand. A parameter ID is the ID of a
// DSP_PARAMETER in the module's library definition (DSPModulesDefinition.GetParameterDefinition),
// which is not part of this source tree: the values below are NOT taken from that library, they
// are placeholders numbered per module and must be checked against the QC modules' definitions.
// An ID a module does not define makes those calls return null/false, and the dialog then stops
// with its "Cannot find ... parameter" message.

namespace Evlerio.GalteRel.Dialogs
{
    internal static class EvlerioObjectID
    {
        #region Read parameters (meters and states)

        // Input / Network Input module
        public const ushort _DSPCOMPONENT_PREMIXER_PARAMETER_METER = 0;

        // Noise spectrum module (NoiseS<n>)
        public const ushort _DSPCOMPONENT_WORSTPREMIXER_PARAMETER_DEVICECONTROL = 0;
        public const ushort _DSPCOMPONENT_WORSTPREMIXER_PARAMETER_REMAINROUND = 1;

        // Distortion modules (DistortionF_<n>, DistortionA_<n>)
        public const ushort _DSPCOMPONENT_DISTORTIONFILTER_PARAMETER_REMAINROUND = 0;

        // Logic meter module
        public const ushort _DSPCOMPONENT_LOGICMETER_PARAMETER_STATE = 0;

        #endregion

        #region Written parameters (QC control commands)

        // Mute modules
        public const ushort _QC_MUTE_TOGGLEMUTE = 0;

        // Gain module
        public const ushort _QC_GAIN_GAIN = 0;

        // Sine tone module
        public const ushort _QC_TONE_TONEGENERATE = 0;

        // Delay modules
        public const ushort _QC_DELAY_INPUTDELAY = 0;
        public const ushort _QC_DELAY_EQUALIZE_SWITCHONOFF = 1;

        // Noise spectrum module (NoiseS<n>)
        public const ushort _QC_WORST_PARAMETER_STARTUP = 2;
        public const ushort _QC_WORST_PARAMETER_TRANSITIONSPEED = 3;
        public const ushort _QC_WORST_PARAMETER_LIMIT = 4;
        public const ushort _QC_WORST_PARAMETER_PREMIXER_TARGETLEVEL = 5;

        // Distortion modules (DistortionF_<n>, DistortionA_<n>)
        public const ushort _QC_DISTORTION_STARTUP = 1;
        public const ushort _QC_DISTORTION_SPEED = 2;
        public const ushort _QC_DISTORTION_TRIGGERINSPECTION = 3;
        public const ushort _QC_DISTORTION_ENVELOPE = 4;
        public const ushort _QC_DISTORTION_MAXLEVEL = 5;

        // Hardware module
        public const ushort _QC_HARDWARE_SWITCH_MIC_LINE = 0;
        public const ushort _QC_HARDWARE_SWITCH_AESEBU = 1;

        // Logic push button module
        public const ushort _QC_PUSHBUTTON_CHANGE = 0;

        #endregion
    }
}
