/*
 * Declares three int-backed enumerations whose members all have explicit numbers, so stored values
 * do not depend on member order.
 */
using System.Windows;
using System.Xml.Serialization;

namespace Evlerio.EvlerioComponentDefinition
{    
    public enum LibraryType : int
    {
        /// <summary>
        /// Numbering starts at 1, so a zero-initialized LibraryType holds no named member.
        /// </summary>
        DEVICE_COMPONENT = 1,
        CONTROL_COMPONENT = 2,
        MINI_PANEL_COMPONENT = 3,
        DSP_COMPONENT = 4,
        CONTAINER_COMPONENT = 5,
        SYSTEM_COMPONENT = 6,
        IO_COMPONENT = 7,
        LINK_COMPONENT = 8,
        EDITOR_COMPONENT = 9,
        DEVICE_MODEL_COMPONENT = 10
    };

    public enum DSPParameterDuplicatePolicy : int
    {
        /// <summary>
        /// Being 0, PER_MODULE is the default for an unassigned field.
        /// </summary>
        PER_MODULE = 0,
        PER_CHANNEL = 1,
        PER_AUX = 2,
        PER_AUX_CHNL0 = 3,
        PER_CHANNEL_AUX = 4
	};

    public enum DSPParameterMiniControlType : int
    {
        /// <summary>
        /// UNKNOWN is 0, so it is the default for an unassigned field.
        /// </summary>
        UNKNOWN = 0,
        MINI_CONTROL_DIAL = 1,
        MINI_CONTROL_BUTTON = 2
    }
}
