/*
 * Two int-backed enums that give names to numbers. EvlerioXMLType tells which kind of XML file is
 * being loaded, and its default value is ERROR. EvlerioPropertyType names the properties of
 * objects, links, devices, users, schematics, panels, projects and the system. Each group starts
 * at a fixed value, so a member's number depends on the explicit value at the head of its group
 * and on its position after that. Unassigned numbers lie between the groups, so code that casts an
 * int to EvlerioPropertyType can get a value that has no name.
 */
using System.Xml.Schema;

namespace Evlerio.Utilities
{
    /// <summary>
    /// Identify which file type the program is loading.
    /// </summary>
    public enum EvlerioXMLType
    {
        /// <summary>
        /// ERROR is value 0, so an unassigned or default-initialised EvlerioXMLType reads as ERROR
        /// rather than as a real file type.
        /// </summary>
        ERROR,
        /// <summary>
        /// Schematic XML
        /// </summary>
        SCHEMATIC_XML,
        /// <summary>
        /// User Schematic XML
        /// </summary>
        USER_SCHEMATIC_XML,
        /// <summary>
        /// Panel touch XML
        /// </summary>
        PANEL_TOUCH_XML,
        /// <summary>
        /// System XML
        /// </summary>
        SYSTEM_XML,
        /// <summary>
        /// Preset XML
        /// </summary>
        PRESET_XML,
        /// <summary>
        /// Mini Panel XML
        /// </summary>
        PANEL_MINI_XML,
        /// <summary>
        /// System settings XML
        /// </summary>
        SYSTEM_SETTINGS_XML,
        /// <summary>
        /// Web Application Panel XML
        /// </summary>
        PANEL_APPLICATION_XML,
        /// <summary>
        /// PC Application Panel XML
        /// </summary>
        PANEL_PC_XML,
        /// <summary>
        /// Web Panel XML
        /// </summary>
        PANEL_WEB_XML,
        /// <summary>
        /// Timezone XML
        /// </summary>
        TIME_ZONE_XML,
        /// <summary>
        /// Project XML
        /// </summary>
        PROJECT_XML
    }

    /// <summary>
    /// Groups begin at 0, 14, 49, 59, 100, 300, 400, 440, 480, 600, 700 and 800. A member without
    /// an explicit value is one more than the member before it, so adding, removing or moving a
    /// member renumbers everything after it up to the next explicit value.
    /// </summary>
    public enum EvlerioPropertyType
    {
        /// <summary>
        /// Value is ? or it can't be resolved
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// Object properties without explicit values, from OBJECT_ID = 1 to OBJECT_COLOR = 9.
        /// </summary>
        OBJECT_ID,
        OBJECT_NAME,
        OBJECT_TYPE,
        OBJECT_X,
        OBJECT_Y,
        OBJECT_WIDTH,
        OBJECT_HEIGHT,
        OBJECT_TEXT_COLOR,
        OBJECT_COLOR,

        /// <summary>
        /// DSP_NUM_INPUT, DSP_NUM_OUTPUT and DSP_NUM_FREQUENCY take 10, 11 and 12.
        /// </summary>
        DSP_NUM_INPUT,
        DSP_NUM_OUTPUT,
        DSP_NUM_FREQUENCY,
        /// <summary>
        /// The explicit 14 leaves 13 unnamed. Enum.IsDefined returns false for
        /// (EvlerioPropertyType)13.
        /// </summary>
        DSP_ALLOW_INPUT = 14,
        DSP_ALLOW_OUTPUT,
        DSP_ALLOW_FREQUENCY,
        DSP_CONTROL_MOD_NUM,

        /// <summary>
        /// Counting on from DSP_CONTROL_MOD_NUM = 17 gives DSP_CONTROL_MOD_TYPE = 18, and this run
        /// ends with DSP_CONTROL_PARAM_ID = 21.
        /// </summary>
        DSP_CONTROL_MOD_TYPE,
        DSP_CONTROL_CHANNEL_ID,
        DSP_CONTROL_AUX_ID,
        DSP_CONTROL_PARAM_ID,

        /// <summary>
        /// These names take 22 to 25.
        /// </summary>
        DSP_CONTROL_MOD_NAME,
        DSP_CONTROL_DEVICE_NAME,
        DSP_CONTROL_MOD_TYPE_NAME,
        DSP_CONTROL_DESCRIPTION_LIST,

        /// <summary>
        /// The object properties continue here at 26 and run to OBJECT_LABEL = 41.
        /// </summary>
        OBJECT_MANUFACTURER,
        OBJECT_PAGE_NAME,
        OBJECT_FONT_SIZE,
        OBJECT_TARGET_VALUE,
        OBJECT_VALUE_MAX,
        OBJECT_VALUE_MIN,
        OBJECT_VALUE_STEP,
        OBJECT_VALUE_VALUE,
        OBJECT_VALUE_MAX_LIMIT,
        OBJECT_VALUE_MIN_LIMIT,
        OBJECT_VALUE_STEP_LIMIT,
        OBJECT_VALUE_THRESHOLD,
        OBJECT_LED_COLOR,
        OBJECT_IMAGE,
        OBJECT_REVERSE_STATUS,
        OBJECT_LABEL,

        /// <summary>
        /// Link properties take 42 (LINK_CABLE_ID) to 46 (LINK_CABLE_TYPE).
        /// </summary>
        LINK_CABLE_ID,
        LINK_SOURCE_LABEL,
        LINK_DEST_LABEL,
        LINK_PROPERGATE_LABEL,
        LINK_CABLE_TYPE,

        /// <summary>
        /// The explicit 49 leaves 47 and 48 unnamed. OBJECT_MODEL_OVERRIDE follows at 50.
        /// </summary>
        OBJECT_LINE_THICKNESS = 49,
        OBJECT_MODEL_OVERRIDE,

        /// <summary>
        /// The explicit 59 leaves 51 to 58 unnamed. The schedule members run from 59 to
        /// SCHEDULE_END_DATE = 64.
        /// </summary>
        SCHEDULE_ALLOW_PRESET_NAME = 59,
        SCHEDULE_PRESET_NAME,
        SCHEDULE_RECURRING_TYPE,
        SCHEDULE_DATE,
        SCHEDULE_TIME,
        SCHEDULE_END_DATE,

        /// <summary>
        /// Third-party control properties follow the schedule group with no break, from 65 (NAME)
        /// to 73 (INCREMENT). A new schedule member added above this line would shift all of them.
        /// </summary>
        CONTROL_3RD_PARTY_NAME,
        CONTROL_3RD_PARTY_DATA_TYPE,
        CONTROL_3RD_PARTY_READ_ONLY,
        CONTROL_3RD_PARTY_MAX,
        CONTROL_3RD_PARTY_RAW_MAX,
        CONTROL_3RD_PARTY_MIN,
        CONTROL_3RD_PARTY_RAW_MIN,
        CONTROL_3RD_PARTY_TOGGLE,
        CONTROL_3RD_PARTY_INCREMENT,

        /// <summary>
        /// Device properties run from 100 to DEVICE_STATUS_MESSAGE = 124.
        /// </summary>
        DEVICE_ID = 100,
        DEVICE_NAME,
        DEVICE_BOOT_ID,
        DEVICE_VERSION,
        DEVICE_ANALOG_ID,
        DEVICE_ANALOG_VERSION,
        DEVICE_FP_ID,
        DEVICE_FP_VERSION,
        DEVICE_TYPE,
        DEVICE_IS_INITIALIZED,
        DEVICE_LAST_RECALLED_PRESET,
        DEVICE_IP,
        DEVICE_MAC,
        DEVICE_GATEWAY,
        DEVICE_SUBNET_MASK,
        DEVICE_DHCP,
        /// <summary>
        /// The eight numbered password members are 116 to 123. For example, DEVICE_PASSWORD3 = 116
        /// + 3 = 119.
        /// </summary>
        DEVICE_PASSWORD0,
        DEVICE_PASSWORD1,
        DEVICE_PASSWORD2,
        DEVICE_PASSWORD3,
        DEVICE_PASSWORD4,
        DEVICE_PASSWORD5,
        DEVICE_PASSWORD6,
        DEVICE_PASSWORD7,
        DEVICE_STATUS_MESSAGE,

        /// <summary>
        /// User properties take 300 to USER_ADMIN = 303.
        /// </summary>
        USER_NAME = 300,
        USER_FULL_NAME,
        USER_PASSWORD,
        USER_ADMIN,

        /// <summary>
        /// Container and schematic properties share one run, from 400 to
        /// SCHEMATIC_COMPONENT_MEMORY3 = 419. The explicit PANEL_PASSWORD = 440 leaves room for 20
        /// more members before the two groups collide.
        /// </summary>
        CONTAINER_ALLOW_SIZE = 400,
        CONTAINER_SIZE,
        CONTAINER_READONLY,
        CONTAINER_WIDTH,
        CONTAINER_HEIGHT,
        SCHEMATIC_MIPS,
        SCHEMATIC_MEMORY1,
        SCHEMATIC_MEMORY2,
        SCHEMATIC_MEMORY3,
        SCHEMATIC_USER_DSP_DESCRIPTION,
        SCHEMATIC_USER_DSP_NUM_IN,
        SCHEMATIC_USER_DSP_NUM_OUT,
        SCHEMATIC_USER_DSP_OBJECT_NAME,
        SCHEMATIC_USER_DSP_OBJECT_SAVE_TIME,
        SCHEMATIC_USER_DSP_OBJECT_NUM_COMPONENT,
        SCHEMATIC_USER_DSP_OBJECT_NUM_LINK,
        SCHEMATIC_COMPONENT_MIPS,
        SCHEMATIC_COMPONENT_MEMORY1,
        SCHEMATIC_COMPONENT_MEMORY2,
        SCHEMATIC_COMPONENT_MEMORY3,

        /// <summary>
        /// Panel login properties take 440 to 442.
        /// </summary>
        PANEL_PASSWORD = 440,
        PANEL_AUTO_LOGOUT,
        PANEL_TIMEOUT_LOGOUT,

        /// <summary>
        /// Project text properties take 480 and 481.
        /// </summary>
        PROJECT_DESC = 480,
        PROJECT_NOTE,

        /// <summary>
        /// Edit scope properties take 600 and 601.
        /// </summary>
        EDIT_SCOPE_NAME = 600,
        EDIT_SCOPE_TYPE,

        /// <summary>
        /// System properties run from 700 to SYSTEM_LOG_TO_FILE = 708.
        /// </summary>
        SYSTEM_IP_ADDRESS = 700,
        SYSTEM_GENERAL_PARAM,
        SYSTEM_INSTALL_DIRECTORY,
        SYSTEM_USER_SYSTEM_DIRECTORY,
        SYSTEM_USER_DATA_DIRECTORY,
        SYSTEM_LANGUAGE,
        SYSTEM_LANGUAGE_LIST,
        SYSTEM_FULL_FEATURE,
        SYSTEM_LOG_TO_FILE,

        /// <summary>
        /// Property types that callers name and that no member above stands for. They start at 800.
        /// </summary>
        COMMON_IO_DIRECTION = 800,
        /// <summary>
        /// The members from 800 onward are in alphabetical order and have no explicit values. A
        /// name inserted to keep that order renumbers every member after it.
        /// </summary>
        COMMON_IO_LABEL_POSITION,
        COMMON_IO_MUTE_MODE,
        COMMON_IO_SIDE,
        COMMON_MARKER_ALIGNMENT,
        COMMON_MARKER_DIRECTION,
        COMMON_METER_LAYOUT,
        COMMON_METER_STYLE_HORIZONTAL,
        COMMON_METER_STYLE_VERTICAL,
        COMMON_METER_TYPE,
        COMPONENT_DEV_TYPE,
        COMPONENT_INDOOR_ONLY,
        COMPONENT_LIST_SELECTION,
        COMPONENT_MISSING_DEVICE,
        COMPONENT_OBJECT_COL,
        COMPONENT_OBJECT_ROW,
        CONTROL_LINK_CURRENT_VALUE,
        CONTROL_LINK_TYPE,
        CONTROL_OBJECT_IN_FOCUS,
        CONTROL_PANEL_TYPE,
        CONTROL_STATUS_LIST,
        DESCRIPTION,
        EVLERIO_PROPERTIES_APPLY_ADVANCED_LICENSE,
        EVLERIO_PROPERTIES_APPLY_MIXER_LIMIT,
        EVLERIO_PROPERTIES_APPLY_MIXER_TYPE,
        EVLERIO_PROPERTIES_DELAY_FORMAT,
        EVLERIO_PROPERTIES_DELAY_SPEED,
        EVLERIO_PROPERTIES_GAIN_DISPLAY,
        EVLERIO_PROPERTIES_GAIN_UNIT,
        EVLERIO_PROPERTIES_QUANTIZE,
        EVLERIO_PROPERTIES_SHOW_LEGACY_TILE,
        EVLERIO_PROPERTIES_SITE_GPS,
        EVLERIO_PROPERTIES_SITE_LOCATION,
        EVLERIO_PROPERTIES_SMPTE,
        EVLERIO_PROPERTIES_TEMPERATURE,
        EVLERIO_PROPERTIES_VELOCITY,
        EVLERIO_PROPERTY_COLOR_BORDER_OPTION_PARAM,
        EVLERIO_PROPERTY_COLOR_FILL_OPTION_PARAM,
        EVLERIO_PROPERTY_CONTAINER_WXH_PARAM,
        EVLERIO_PROPERTY_CONTAINER_WXH_STRING_PARAM,
        EVLERIO_PROPERTY_EQ_CHART_HEIGHT_PARAM,
        EVLERIO_PROPERTY_EQ_CHART_WIDTH_PARAM,
        EVLERIO_PROPERTY_FREEDRAW_PARAM,
        EVLERIO_PROPERTY_RESPONSE_PARAM,
        EVLERIO_PROPERTY_TEXTBOX_PARAM,
        GROUP,
        ID_TYPE_CONTROLWORKREMOTE,
        ID_TYPE_LINKOBJECTID32,
        ID_TYPE_ROUTEWORKREMOTE,
        ID_TYPE_VALUELOCK,
        LEVEL,
        LEVEL_LSB,
        LIMITER_PEAK,
        LIMITER_RMS,
        LIMITER_THRESHOLD,
        LOCKED,
        MUTE,
        MUTE_LSB,
        NO_IO_DIRECTION,
        PROPERTY_GROUP_DSP,
        PROPERTY_GROUP_IO,
        PROPERTY_GROUP_ULTRATOUCH,
        PROPERTY_INSTANCE_GAIN,
        PROPERTY_INSTANCE_MUTE,
        PROPERTY_INSTANCE_POLARITY,
        PROPERTY_INSTANCE_SOURCE,
        PROPERTY_LAST_UPDATED,
        PROPERTY_UPDATED_STATUS,
        PT_CONTROL_COMPONENT_OBJECT_ID16,
        PT_CONTROL_COMPONENT_OFF_COLOR,
        READ_ONLY,
        SCRIPT,
        SCRIPT_COMMENT,
        SCRIPT_EXECUTION_CONFIG,
        SCRIPT_IO,
        SCRIPT_IO_TYPE,
        SYSTEM_PROJECT_DATA,
        SYSTEM_PROJECT_DATA_DETAIL,
        /// <summary>
        /// This group mixes naming styles, as in ViSCA_ID and the lower-case xpt members. These are
        /// the real member names, so lookups by name must match them exactly, including case.
        /// </summary>
        ViSCA_ID,
        xptAction,
        xptAutoSend,
        xptIP,
        xptLiveMeter,
        xptMessage,
        xptPeakHold,
        xptScheduler,
        /// <summary>
        /// This is the last member. It is 800 plus its position in the group, 886, and it is the
        /// highest value in the enum.
        /// </summary>
        xptTellID
    }
}
