/*
 * Declares a WPF control whose constructor looks up a style under a fixed resource key and applies
 * it, and exposes one lazily created shared instance through a static property. Most of the body
 * is private string constants naming property groups, editable properties and their captions, plus
 * default heights per group, none of which are read by the code shown. Construction order matters:
 * the style lookup runs inside the constructor, so the resource must be findable before the first
 * instance is created, including the one made on the first read of Instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Evlerio.GalteRel.Editors
{
    public partial class NewPropertyEditor : Control
    {
        /// <summary>
        /// Resource key passed to FindResource in the constructor. If no resource with exactly this
        /// key can be found when the constructor runs, FindResource throws and no instance is
        /// created, so renaming it here or in the dictionary that defines it breaks every
        /// construction.
        /// </summary>
        private const string EVLERIO_TEMPLATE="EvlerioPropertyEditorTemplate";
        //-----------------Part Defination--------------------
        private const string XPART_PROPERTY_STACK="XPART_Property_Stack";

        /// <summary>
        /// Group names, one per section of the editor. Each is a private const, so its value is
        /// fixed at compile time and visible only inside this class. Any comparison against an
        /// element name uses the exact, case-sensitive string value, not the identifier; the values
        /// share the XPART_ prefix with the identifiers but differ from them in the rest, for
        /// example XPART_PROPERTY_GROUP_SCOPE holds XPART_EditingScope.
        /// </summary>
        private const string XPART_PROPERTY_GROUP_SCOPE="XPART_EditingScope";
        private const string XPART_PROPERTY_GROUP_OBJECT_IDENTITY="XPART_ObjectIdentity";
        private const string XPART_PROPERTY_GROUP_MANUFACTURER="XPART_ObjectManufacturer";
        private const string XPART_PROPERTY_GROUP_OBJECT_POSITION="XPART_ObjectPosition";
        private const string XPART_PROPERTY_GROUP_OBJECT_APPEARANCE="XPART_ObjectAppearance";
        private const string XPART_PROPERTY_GROUP_RECTANGLE="XPART_ObjectRectangle";
        /// <summary>
        /// From here on the declarations put spaces around the equals sign; the values follow the
        /// same XPART_Object prefix as the groups above, apart from the scope group.
        /// </summary>
        private const string XPART_PROPERTY_GROUP_IO = "XPART_ObjectIO";
        private const string XPART_PROPERTY_GROUP_FREQUENCY = "XPART_ObjectFrequencyBand";
        private const string XPART_PROPERTY_GROUP_LED = "XPART_ObjectLed";
        private const string XPART_PROPERTY_GROUP_LABEL = "XPART_ObjectLabel";
        private const string XPART_PROPERTY_GROUP_REVERSE_STATUS = "XPART_ObjectReverseStatus";
        private const string XPART_PROPERTY_GROUP_IMAGE = "XPART_ObjectImage";
        private const string XPART_PROPERTY_GROUP_VALUE_LIMIT = "XPART_ObjectValueLimit";
        private const string XPART_PROPERTY_GROUP_LINK = "XPART_ObjectLink";
        private const string XPART_PROPERTY_GROUP_CABLE="XPART_ObjectCable";
        /// <summary>
        /// Schematic group; its separate resource-usage group is declared two lines below and has
        /// its own name and default height.
        /// </summary>
        private const string XPART_PROPERTY_GROUP_SCHEMATIC = "XPART_ObjectSchematic";
        private const string XPART_PROPERTY_GROUP_COMPONENT_RESOURCE="XPART_ObjectComponentResourceUsage";
        private const string XPART_PROPERTY_GROUP_SCHEMATIC_RESOURCE="XPART_ObjectSchematicResourceUsage";
        private const string XPART_PROPERTY_GROUP_CONTAINER="XPART_ObjectContainer";
        private const string XPART_PROPERTY_GROUP_PASSWORD="XPART_ObjectPassword";
        private const string XPART_PROPERTY_GROUP_AUTO_LOGOUT = "XPART_ObjectAutoLogout";
        private const string XPART_PROPERTY_GROUP_PROJECT="XPART_ObjectProject";
        private const string XPART_PROPERTY_GROUP_CONTROL="XPART_ObjectControl";
        private const string XPART_PROPERTY_GROUP_CONTROL_LINKS="XPART_ObjectControlLinks";
        private const string XPART_PROPERTY_GROUP_TARGET = "XPART_ObjectTarget";
        private const string XPART_PROPERTY_GROUP_PAGE = "XPART_ObjectPage";
        private const string XPART_PROPERTY_GROUP_SCHEDULE = "XPART_ObjectSchedule";
        /// <summary>
        /// Name begins with a digit after the prefix, which is valid inside a string and in an
        /// identifier as long as the identifier itself does not start with a digit.
        /// </summary>
        private const string XPART_PROPERTY_GROUP_3RD_PARTY = "XPART_Object3rdParty";

        /// <summary>
        /// Names for the individual property value elements, in the same order as the groups above,
        /// starting with the edit-area item name and type. Each value is XPART_Property followed by
        /// a word, and the identifier mirrors it in upper case with underscores, for example
        /// XPART_PROPERTY_X holds XPART_PropertyX.
        /// </summary>
        private const string XPART_PROPERTY_AREA_ITEM_NAME="XPART_PropertyEditAreaItemName";
        private const string XPART_PROPERTY_AREA_ITEM_TYPE="XPART_PropertyEditAreaItemType";
        private const string XPART_PROPERTY_NAME="XPART_PropertyName";
        private const string XPART_PROPERTY_TYPE="XPART_PropertyType";
        private const string XPART_PROPERTY_OBJECT_ID="XPART_PropertyObjectID";
        private const string XPART_PROPERTY_MANUFACTURER="XPART_PropertyManufacturer";
        private const string XPART_PROPERTY_MODEL="XPART_PropertyModel";
        private const string XPART_PROPERTY_X="XPART_PropertyX";
        private const string XPART_PROPERTY_Y="XPART_PropertyY";
        private const string XPART_PROPERTY_WIDTH="XPART_PropertyWidth";
        private const string XPART_PROPERTY_HEIGHT="XPART_PropertyHeight";
        private const string XPART_PROPERTY_TEXT_COLOR="XPART_PropertyTextColor";
        private const string XPART_PROPERTY_OBJECT_COLOR="XPART_PropertyObjectColor";
        private const string XPART_PROPERTY_OBJECT_LINE_THICKNESS="XPART_PropertyObjectLineThickness";
        private const string XPART_PROPERTY_FONT_SIZE="XPART_PropertyFontSize";
        private const string XPART_PROPERTY_NUM_INPUT="XPART_PropertyNumInput";
        private const string XPART_PROPERTY_NUM_OUTPUT="XPART_PropertyNumOutput";
        private const string XPART_PROPERTY_NUM_FREQUENCY = "XPART_PropertyNumFrequency";
        private const string XPART_PROPERTY_LABEL = "XPART_PropertyLabel";
        private const string XPART_PROPERTY_THRESHOLD = "XPART_PropertyThreshold";
        private const string XPART_PROPERTY_LED_COLOR = "XPART_PropertyLEDColor";
        private const string XPART_PROPERTY_REVERSE_STATUS="XPART_PropertyReverseStatus";
        private const string XPART_PROPERTY_IMAGE_FILENAME="XPART_PropertyImageFilename";
        private const string XPART_PROPERTY_VALUE_MAX = "XPART_PropertyValueMax";
        private const string XPART_PROPERTY_VALUE_MIN = "XPART_PropertyValueMin";
        private const string XPART_PROPERTY_VALUE_STEP = "XPART_PropertyValueStep";
        private const string XPART_PROPERTY_VALUE_VALUE = "XPART_PropertyValueValue";
        private const string XPART_PROPERTY_CABLE_LINK_TYPE="XPART_PropertyCableLinkType";
        private const string XPART_PROPERTY_CABLE_LINK_ID="XPART_PropertyCableLinkID";
        /// <summary>
        /// The string values on this and the next line are spelled differently from their
        /// identifiers; anything that must match them has to copy the string value as written, not
        /// rebuild it from the identifier.
        /// </summary>
        private const string XPART_PROPERTY_SOURCE_LINK_LABEL="XPART_PropertySourceLinkLable";
        private const string XPART_PROPERTY_DEST_LINK_LABEL="XPART_PropertyDestLinkLable";
        private const string XPART_PROPERTY_PROPERGATE_LINK_LABEL="XPART_PropertyPropergateLinkLabel";
        /// <summary>
        /// Schematic resource names come in four entries, one processing figure and three memory
        /// figures, mirrored by the component resource names on the lines after them.
        /// </summary>
        private const string XPART_PROPERTY_SCHEMATIC_RESOURCE_MIPS = "XPART_PropertySchematicResourceMIPs";
        private const string XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY1 = "XPART_PropertySchematicResourceMemory1";
        private const string XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY2 = "XPART_PropertySchematicResourceMemory2";
        private const string XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY3 = "XPART_PropertySchematicResourceMemory3";
        private const string XPART_PROPERTY_RESOURCE_MIPS = "XPART_PropertyResourceMIPs";
        private const string XPART_PROPERTY_RESOURCE_MEMORY1 = "XPART_PropertyResourceMemory1";
        private const string XPART_PROPERTY_RESOURCE_MEMORY2 = "XPART_PropertyResourceMemory2";
        private const string XPART_PROPERTY_RESOURCE_MEMORY3 = "XPART_PropertyResourceMemory3";
        private const string XPART_PROPERTY_CONTAINER_SIZE="XPART_PropertyContainerSize";
        private const string XPART_PROPERTY_CONTAINER_WIDTH="XPART_PropertyContainerWidth";
        private const string XPART_PROPERTY_CONTAINER_HEIGHT="XPART_PropertyContainerHeight";
        private const string XPART_PROPERTY_CONTAINER_READONLY="XPART_PropertyContainerReadOnly";
        private const string XPART_PROPERTY_PASSWORD="XPART_PropertyPassword";
        private const string XPART_PROPERTY_AUTO_LOGOUT = "XPART_PropertyAutoLogout";
        private const string XPART_PROPERTY_TIMEOUT_LOGOUT = "XPART_PropertyTimeoutLogout";
        private const string XPART_PROPERTY_PROJECT_DESC="XPART_PropertyProjectDesc";
        private const string XPART_PROPERTY_PROJECT_NOTE="XPART_PropertyProjectNote";
        private const string XPART_PROPERTY_CONTROL_DEVICE_NAME="XPART_PropertyControlDeviceName";
        private const string XPART_PROPERTY_CONTROL_MOD_NUM="XPART_PropertyControlModNum";
        private const string XPART_PROPERTY_CONTROL_MOD_TYPE="XPART_PropertyControlModType";
        private const string XPART_PROPERTY_CONTROL_MOD_TYPE_NAME="XPART_PropertyControlModTypeName";
        private const string XPART_PROPERTY_CONTROL_CHANNEL_ID="XPART_PropertyControlChannelID";
        private const string XPART_PROPERTY_CONTROL_AUX_ID="XPART_PropertyControlAuxID";
        private const string XPART_PROPERTY_CONTROL_PARAM_ID="XPART_PropertyControlParamID";
        private const string XPART_PROPERTY_CONTROL_MOD_NAME="XPART_PropertyControlModName";
        private const string XPART_PROPERTY_CONTROL_LINKS="XPART_PropertyControlLinks";
        /// <summary>
        /// Each remaining value keeps the XPART_Property prefix and names a single editable field;
        /// the schedule fields below use separate date, time and end-date names rather than one
        /// combined value.
        /// </summary>
        private const string XPART_PROPERTY_TARGET_VALUE="XPART_PropertyTargetValue";
        private const string XPART_PROPERTY_PAGE_NAME="XPART_PropertyPageName";
        private const string XPART_PROPERTY_SCHEDULE_PRESET_NAME="XPART_PropertySchedulePresetName";
        private const string XPART_PROPERTY_SCHEDULE_RECURRING_TYPE = "XPART_PropertyScheduleRecurringType";
        private const string XPART_PROPERTY_SCHEDULE_DATE = "XPART_PropertyScheduleDate";
        private const string XPART_PROPERTY_SCHEDULE_TIME = "XPART_PropertyScheduleTime";
        private const string XPART_PROPERTY_SCHEDULE_ENDDATE = "XPART_PropertyScheduleEndDate";

        /// <summary>
        /// Property names for the 3rd party group; like the group name, they keep the digit-led
        /// word after the prefix.
        /// </summary>
        private const string XPART_PROPERTY_3RD_PARTY_NAME = "XPART_Property3rdPartyName";
        private const string XPART_PROPERTY_3RD_PARTY_DATA_TYPE = "XPART_Property3rdPartyDataType";
        private const string XPART_PROPERTY_3RD_PARTY_READ_ONLY = "XPART_Property3rdPartyReadOnly";
        private const string XPART_PROPERTY_3RD_PARTY_MAX = "XPART_Property3rdPartyMax";
        private const string XPART_PROPERTY_3RD_PARTY_MIN = "XPART_Property3rdPartyMin";
        private const string XPART_PROPERTY_3RD_PARTY_RAW_MAX = "XPART_Property3rdPartyRawMax";
        private const string XPART_PROPERTY_3RD_PARTY_RAW_MIN = "XPART_Property3rdPartyRawMin";
        private const string XPART_PROPERTY_3RD_PARTY_TOGGLE = "XPART_Property3rdPartyToggle";
        private const string XPART_PROPERTY_3RD_PARTY_INCREMENT = "XPART_Property3rdPartyIncrement";



        //------------------------------------------
        private const string XPART_PROPERTY_AREA_ITEM_NAME_LABEL="XPART_PropertyEditAreaItemNameLabel";
        /// <summary>
        /// Caption names: most values are the matching property value with Label appended, for
        /// example XPART_PropertyX becomes XPART_PropertyXLabel, so a new property usually needs
        /// both a value constant and a caption constant.
        /// </summary>
        private const string XPART_PROPERTY_AREA_ITEM_TYPE_LABEL="XPART_PropertyEditAreaItemTypeLabel";
        private const string XPART_PROPERTY_NAME_LABEL="XPART_PropertyNameLabel";
        private const string XPART_PROPERTY_TYPE_LABEL="XPART_PropertyTypeLabel";
        private const string XPART_PROPERTY_OBJECT_ID_LABEL="XPART_PropertyObjectIDLabel";
        private const string XPART_PROPERTY_MANUFACTURER_LABEL="XPART_PropertyManufacturerLabel";
        private const string XPART_PROPERTY_MODEL_LABEL="XPART_PropertyModelLabel";
        private const string XPART_PROPERTY_X_LABEL="XPART_PropertyXLabel";
        private const string XPART_PROPERTY_Y_LABEL="XPART_PropertyYLabel";
        private const string XPART_PROPERTY_WIDTH_LABEL="XPART_PropertyWidthLabel";
        private const string XPART_PROPERTY_HEIGHT_LABEL="XPART_PropertyHeightLabel";
        private const string XPART_PROPERTY_TEXT_COLOR_LABEL="XPART_PropertyTextColorLabel";
        private const string XPART_PROPERTY_OBJECT_COLOR_LABEL="XPART_PropertyObjectColorLabel";
        private const string XPART_PROPERTY_OBJECT_LINE_THICKNESS_LABEL="XPART_PropertyObjectLineThicknessLabel";
        private const string XPART_PROPERTY_FONT_SIZE_LABEL="XPART_PropertyFontSizeLabel";
        private const string XPART_PROPERTY_NUM_INPUT_LABEL="XPART_PropertyNumInputLabel";
        private const string XPART_PROPERTY_NUM_OUTPUT_LABEL="XPART_PropertyNumOutputLabel";
        private const string XPART_PROPERTY_NUM_FREQUENCY_LABEL = "XPART_PropertyNumFrequencyLabel";
        private const string XPART_PROPERTY_LABEL_LABEL = "XPART_PropertyLabelLabel";
        private const string XPART_PROPERTY_THRESHOLD_LABEL = "XPART_PropertyThresholdLabel";
        private const string XPART_PROPERTY_LED_COLOR_LABEL = "XPART_PropertyLEDColorLabel";
        private const string XPART_PROPERTY_REVERSE_STATUS_LABEL="XPART_PropertyReverseStatusLabel";
        private const string XPART_PROPERTY_IMAGE_FILENAME_LABEL="XPART_PropertyImageFilenameLabel";
        private const string XPART_PROPERTY_VALUE_MAX_LABEL = "XPART_PropertyValueMaxLabel";
        private const string XPART_PROPERTY_VALUE_MIN_LABEL = "XPART_PropertyValueMinLabel";
        private const string XPART_PROPERTY_VALUE_STEP_LABEL = "XPART_PropertyValueStepLabel";
        private const string XPART_PROPERTY_VALUE_VALUE_LABEL = "XPART_PropertyValueValueLabel";
        private const string XPART_PROPERTY_CABLE_LINK_TYPE_LABEL="XPART_PropertyCableLinkTypeLabel";
        private const string XPART_PROPERTY_CABLE_LINK_ID_LABEL="XPART_PropertyCableLinkIDLabel";
        /// <summary>
        /// These two caption values use the spelling Label, while their property counterparts
        /// declared earlier use a different spelling, so the caption value is not always the
        /// property value plus a suffix here.
        /// </summary>
        private const string XPART_PROPERTY_SOURCE_LINK_LABEL_LABEL="XPART_PropertySourceLinkLabelLabel";
        private const string XPART_PROPERTY_DEST_LINK_LABEL_LABEL="XPART_PropertyDestLinkLabelLabel";
        private const string XPART_PROPERTY_PROPERGATE_LINK_LABEL_LABEL="XPART_PropertyPropergateLinkLabelLabel";
        /// <summary>
        /// These four caption values end in a doubled suffix, unlike the component resource
        /// captions on the following lines, which end in a single one; matching has to use each
        /// string exactly as declared.
        /// </summary>
        private const string XPART_PROPERTY_SCHEMATIC_RESOURCE_MIPS_LABEL = "XPART_PropertySchematicResourceMIPsLabelLabel";
        private const string XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY1_LABEL = "XPART_PropertySchematicResourceMemory1LabelLabel";
        private const string XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY2_LABEL = "XPART_PropertySchematicResourceMemory2LabelLabel";
        private const string XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY3_LABEL = "XPART_PropertySchematicResourceMemory3LabelLabel";
        private const string XPART_PROPERTY_RESOURCE_MIPS_LABEL = "XPART_PropertyResourceMIPsLabel";
        private const string XPART_PROPERTY_RESOURCE_MEMORY1_LABEL = "XPART_PropertyResourceMemory1Label";
        private const string XPART_PROPERTY_RESOURCE_MEMORY2_LABEL = "XPART_PropertyResourceMemory2Label";
        private const string XPART_PROPERTY_RESOURCE_MEMORY3_LABEL = "XPART_PropertyResourceMemory3Label";
        private const string XPART_PROPERTY_CONTAINER_SIZE_LABEL="XPART_PropertyContainerSizeLabel";
        private const string XPART_PROPERTY_CONTAINER_WIDTH_LABEL="XPART_PropertyContainerWidthLabel";
        private const string XPART_PROPERTY_CONTAINER_HEIGHT_LABEL="XPART_PropertyContainerHeightLabel";
        private const string XPART_PROPERTY_CONTAINER_READONLY_LABEL="XPART_PropertyContainerReadOnlyLabel";
        private const string XPART_PROPERTY_PASSWORD_LABEL="XPART_PropertyPasswordLabel";
        private const string XPART_PROPERTY_AUTO_LOGOUT_LABEL = "XPART_PropertyAutoLogoutLabel";
        private const string XPART_PROPERTY_TIMEOUT_LOGOUT_LABEL = "XPART_PropertyTimeoutLogoutLabel";
        private const string XPART_PROPERTY_PROJECT_DESC_LABEL="XPART_PropertyProjectDescLabel";
        private const string XPART_PROPERTY_PROJECT_NOTE_LABEL="XPART_PropertyProjectNoteLabel";
        private const string XPART_PROPERTY_CONTROL_DEVICE_NAME_LABEL="XPART_PropertyControlDeviceNameLabel";
        private const string XPART_PROPERTY_CONTROL_MOD_NUM_LABEL="XPART_PropertyControlModNumLabel";
        private const string XPART_PROPERTY_CONTROL_MOD_TYPE_LABEL="XPART_PropertyControlModTypeLabel";
        private const string XPART_PROPERTY_CONTROL_MOD_TYPE_NAME_LABEL="XPART_PropertyControlModTypeNameLabel";
        private const string XPART_PROPERTY_CONTROL_CHANNEL_ID_LABEL="XPART_PropertyControlChannelIDLabel";
        private const string XPART_PROPERTY_CONTROL_AUX_ID_LABEL="XPART_PropertyControlAuxIDLabel";
        private const string XPART_PROPERTY_CONTROL_PARAM_ID_LABEL="XPART_PropertyControlParamIDLabel";
        private const string XPART_PROPERTY_CONTROL_MOD_NAME_LABEL="XPART_PropertyControlModNameLabel";
        private const string XPART_PROPERTY_CONTROL_LINKS_LABEL="XPART_PropertyControlLinksLabel";
        private const string XPART_PROPERTY_TARGET_VALUE_LABEL="XPART_PropertyTargetValueLabel";
        private const string XPART_PROPERTY_PAGE_NAME_LABEL="XPART_PropertyPageNameLabel";
        private const string XPART_PROPERTY_SCHEDULE_PRESET_NAME_LABEL="XPART_PropertySchedulePresetNameLabel";
        private const string XPART_PROPERTY_SCHEDULE_RECURRING_TYPE_LABEL = "XPART_PropertyScheduleRecurringTypeLabel";
        private const string XPART_PROPERTY_SCHEDULE_DATE_LABEL = "XPART_PropertyScheduleDateLabel";
        private const string XPART_PROPERTY_SCHEDULE_TIME_LABEL = "XPART_PropertyScheduleTimeLabel";
        private const string XPART_PROPERTY_SCHEDULE_ENDDATE_LABEL = "XPART_PropertyScheduleEndDateLabel";

        /// <summary>
        /// Captions for the 3rd party properties, one for each property constant in the earlier 3rd
        /// party block and in the same order.
        /// </summary>
        private const string XPART_PROPERTY_3RD_PARTY_NAME_LABEL = "XPART_Property3rdPartyNameLabel";
        private const string XPART_PROPERTY_3RD_PARTY_DATA_TYPE_LABEL = "XPART_Property3rdPartyDataTypeLabel";
        private const string XPART_PROPERTY_3RD_PARTY_READ_ONLY_LABEL = "XPART_Property3rdPartyReadOnlyLabel";
        private const string XPART_PROPERTY_3RD_PARTY_MAX_LABEL = "XPART_Property3rdPartyMaxLabel";
        private const string XPART_PROPERTY_3RD_PARTY_MIN_LABEL = "XPART_Property3rdPartyMinLabel";
        private const string XPART_PROPERTY_3RD_PARTY_RAW_MAX_LABEL = "XPART_Property3rdPartyRawMaxLabel";
        private const string XPART_PROPERTY_3RD_PARTY_RAW_MIN_LABEL = "XPART_Property3rdPartyRawMinLabel";
        private const string XPART_PROPERTY_3RD_PARTY_TOGGLE_LABEL = "XPART_Property3rdPartyToggleLabel";
        private const string XPART_PROPERTY_3RD_PARTY_INCREMENT_LABEL = "XPART_Property3rdPartyIncrementLabel";
      
        //------------------Group Default Height
        private const int DEFAULT_GROUP_SCOPE_HEIGHT=60;
        /// <summary>
        /// Default heights, one per group; most are int constants, while the two control-related
        /// entries below are double. Each multiple of 20 here is a plain constant, and nothing
        /// shown derives one height from another, so changing one affects only that group.
        /// </summary>
        private const int DEFAULT_GROUP_OBJECT_IDENTITY_HEIGHT=80;
        private const int DEFAULT_GROUP_OBJECT_MANUFACTURER_HEIGHT=60;
        private const int DEFAULT_GROUP_OBJECT_POSITION_HEIGHT=100;
        private const int DEFAULT_GROUP_OBJECT_APPEARANCE_HEIGHT=80;
        private const int DEFAULT_GROUP_RECTANGLE_HEIGHT=40;
        private const int DEFAULT_GROUP_IO_HEIGHT = 60;
        private const int DEFAULT_GROUP_FREQUENCY_BAND_HEIGHT = 40;
        private const int DEFAULT_GROUP_LABEL_HEIGHT = 40;
        private const int DEFAULT_GROUP_LED_HEIGHT = 60;
        private const int DEFAULT_GROUP_REVERSE_STATUS_HEIGHT=40;
        private const int DEFAULT_GROUP_IMAGE_HEIGHT=40;
        private const int DEFAULT_GROUP_VALUE_LIMIT_HEIGHT = 100;
        private const int DEFAULT_GROUP_LINK_HEIGHT=80;
        private const int DEFAULT_GROUP_CABLE_HEIGHT=60;
        private const int DEFAULT_GROUP_SCHEMATIC_HEIGHT=100;
        private const int DEFAULT_GROUP_COMPONENT_RESOURCE_HEIGHT=100;
        private const int DEFAULT_GROUP_SCHEMATIC_RESOURCE_HEIGHT=100;
        private const int DEFAULT_GROUP_CONTAINER_HEIGHT=100;
        private const int DEFAULT_GROUP_PASSWORD_HEIGHT=40;
        private const int DEFAULT_GROUP_AUTO_LOGOUT_HEIGHT = 60;
        private const int DEFAULT_GROUP_PROJECT_HEIGHT=120;
        /// <summary>
        /// Declared as double because an int cannot hold NaN; for a WPF FrameworkElement, a Height
        /// of Double.NaN means the height is not fixed and the element sizes to its content.
        /// </summary>
        private const double DEFAULT_GROUP_CONTROL_HEIGHT=Double.NaN;
        /// <summary>
        /// Same NaN value as the previous constant. Any arithmetic on it, such as summing heights,
        /// yields NaN, so totals that include either control group cannot be computed numerically.
        /// </summary>
        private const double DEFAULT_GROUP_CONTROL_LINKS_HEIGHT=Double.NaN;
        private const int DEFAULT_GROUP_TARGET_HEIGHT = 40;
        private const int DEFAULT_GROUP_PAGE_HEIGHT = 40;
        /// <summary>
        /// Schedule group, second largest default after the 3rd party group, matching the five
        /// schedule property names declared above.
        /// </summary>
        private const int DEFAULT_GROUP_SCHEDULE_HEIGHT = 140;
        /// <summary>
        /// Largest default height, 200; the 3rd party group also has the most property names of any
        /// group, nine.
        /// </summary>
        private const int DEFAULT_GROUP_3RD_PARTY_HEIGHT = 200;
        //-----------------------------------------------------------------------
        public const string NULL_NAME_DISPLAY = "";
        /// <summary>
        /// Backing field for Instance. Being static, it keeps the created control reachable for as
        /// long as the type stays loaded, so once set it is not garbage collected while this
        /// reference holds it.
        /// </summary>
        static NewPropertyEditor instance;

        /// <summary>
        /// Public, so callers can create further editors alongside the shared one returned by
        /// Instance; each new editor repeats the style lookup.
        /// </summary>
        public NewPropertyEditor()
		{
            // FindResource searches this element, then its logical parents, then application
            // resources, then theme and system resources; a newly constructed control has no
            // parent, so the key is found only at application, theme or system level. The as cast
            // gives null if the found resource is not a Style, and a null Style leaves the control
            // with its default style. Setting Style here gives it a local value, which takes
            // precedence over an implicit style for the type.
            this.Style = this.FindResource(EVLERIO_TEMPLATE) as Style;
        }

        /// <summary>
        /// Lazily created shared editor. The first read runs the constructor; later reads return
        /// the same object. As a WPF control it is bound to the thread that created it, so later
        /// reads must come from that thread.
        /// </summary>
        public static NewPropertyEditor Instance
        {
            get
            {
                // Null check and assignment have no lock around them. On the first read the field
                // is null, so the constructor runs; on every read after a successful one the field
                // is set, so this branch is skipped.
                if (instance == null)
                {
                    // If the constructor throws, for example because the style key is not found,
                    // the assignment never happens, instance stays null, and the next read of
                    // Instance runs the constructor again.
                    instance = new NewPropertyEditor();
                }
                // Returns the cached editor, the same object each time after the first successful
                // creation.
                return instance;
            }
        }

    }
}
