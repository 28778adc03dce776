/*
 * Binds the control to its WPF template in a fixed order: the main StackPanel first, then the
 * group boxes, then the caption labels, then one input box per editable property, then the group
 * headers. The method stops early and logs when the stack is absent or when the identity, position
 * or I/O group is missing. Every part and box is held in a field that is filled only while it is
 * null, so a later template application keeps what the first one found or built. All boxes except
 * the four schematic-resource displays are wired to the one PropertyUpdatedHandler.
 * ClearPropertyObject and then RefreshPropertyEditor close the sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Evlerio.Event;
using Evlerio.Windows.Utilities;
using Evlerio.Utilities;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Evlerio.Network;

namespace Evlerio.GalteRel.Editors
{
    public partial class NewPropertyEditor : System.Windows.Controls.Control
    {
        /// <summary>
        /// WPF calls this override each time a template is applied to the control, and that can
        /// happen more than once. The stages depend on one another in order. The main stack must
        /// exist before any box can be initialized into it, and the three required groups are
        /// checked before any caption, box or header is touched.
        /// </summary>
        override public void OnApplyTemplate()
        {
            // Unlike every other field here, the main stack is fetched on every call with no null
            // guard. A later template application therefore picks up the new StackPanel, while
            // boxes built on an earlier call keep the stack they were initialized with.
            // GetTemplateChild returns null when the part is absent, and the as cast also yields
            // null when the part exists but is not a StackPanel.
            _editorMainStack = this.GetTemplateChild(XPART_PROPERTY_STACK) as StackPanel;

            // Every box below is initialized into this stack, so the method cannot continue
            // without it. A null here ends the call before any group, caption or box is touched,
            // and ClearPropertyObject and RefreshPropertyEditor are skipped too.
            if (_editorMainStack == null)
            {
                // Both early exits log at level 2 with fixed text, so only the wording shows which
                // exit was taken. Neither one throws, and on that pass the control gets no
                // captions, headers or boxes from this method.
                EvlerioLogger.Log(2, "PropertyEditor->Initialize: editor main Stack is Null. Cannot proceed");
                return;
            }//if

            // Each group lookup runs only while its field is still null, so once a group is found
            // its reference survives later template applications. A part that is missing leaves
            // the field null. That is tolerated for every group except the three checked after the
            // lookups.
            if (_propertyGroupIdentity == null)
            {
                // Identity is one of the three required groups. If the template omits it, or
                // supplies an element that is not a GroupBox, the as cast leaves the field null
                // and the method stops at the check that follows the lookups.
                _propertyGroupIdentity = this.GetTemplateChild(XPART_PROPERTY_GROUP_OBJECT_IDENTITY) as GroupBox;
            }
            // The manufacturer group is fetched here, but the header stage at the end of this
            // method assigns it no header.
            if (_propertyGroupManufacturer == null)
            {
                _propertyGroupManufacturer = this.GetTemplateChild(XPART_PROPERTY_GROUP_MANUFACTURER) as GroupBox;
            }
            if (_propertyGroupPosition == null)
            {
                // Position is the second required group. A null result here ends the method at the
                // check below, once all the other lookups have still run.
                _propertyGroupPosition = this.GetTemplateChild(XPART_PROPERTY_GROUP_OBJECT_POSITION) as GroupBox;
            }
            if (_propertyGroupAppearance == null)
            {
                // Appearance is optional. A null field only causes its header assignment to be
                // skipped at the end, and its caption labels and boxes are still looked up and
                // built independently.
                _propertyGroupAppearance = this.GetTemplateChild(XPART_PROPERTY_GROUP_OBJECT_APPEARANCE) as GroupBox;
            }
            if (_propertyGroupRectangle == null)
            {
                _propertyGroupRectangle = this.GetTemplateChild(XPART_PROPERTY_GROUP_RECTANGLE) as GroupBox;
            }
            if (_propertyGroupIO == null)
            {
                // The I/O group is the third required part. Its header text later comes from the
                // Input_Output label ID.
                _propertyGroupIO = this.GetTemplateChild(XPART_PROPERTY_GROUP_IO) as GroupBox;
            }
            if (_propertyGroupFrequencyBand == null)
            {
                _propertyGroupFrequencyBand = this.GetTemplateChild(XPART_PROPERTY_GROUP_FREQUENCY) as GroupBox;
            }
            if (_propertyGroupLabel == null)
            {
                // Like the manufacturer group, the label group is fetched but gets no header
                // assignment in this method.
                _propertyGroupLabel = this.GetTemplateChild(XPART_PROPERTY_GROUP_LABEL) as GroupBox;
            }
            if (_propertyGroupLed == null)
            {
                _propertyGroupLed = this.GetTemplateChild(XPART_PROPERTY_GROUP_LED) as GroupBox;
            }
            if (_propertyGroupReverseStatus == null)
            {
                _propertyGroupReverseStatus = this.GetTemplateChild(XPART_PROPERTY_GROUP_REVERSE_STATUS) as GroupBox;
            }
            if (_propertyGroupImage == null)
            {
                _propertyGroupImage = this.GetTemplateChild(XPART_PROPERTY_GROUP_IMAGE) as GroupBox;
            }
            if (_propertyGroupValueLimit == null)
            {
                // The value-limit group later holds the captions for the max, min, step and value
                // text boxes. It is optional, so a template without it still passes the
                // required-group check.
                _propertyGroupValueLimit = this.GetTemplateChild(XPART_PROPERTY_GROUP_VALUE_LIMIT) as GroupBox;
            }
            if (_propertyGroupLink == null)
            {
                _propertyGroupLink = this.GetTemplateChild(XPART_PROPERTY_GROUP_LINK) as GroupBox;
            }
            if (_propertyGroupCable == null)
            {
                _propertyGroupCable = this.GetTemplateChild(XPART_PROPERTY_GROUP_CABLE) as GroupBox;
            }
            if (_propertyGroupSchematicResource == null)
            {
                _propertyGroupSchematicResource = this.GetTemplateChild(XPART_PROPERTY_GROUP_SCHEMATIC_RESOURCE) as GroupBox;
            }
            if (_propertyGroupComponentResource == null)
            {
                _propertyGroupComponentResource = this.GetTemplateChild(XPART_PROPERTY_GROUP_COMPONENT_RESOURCE) as GroupBox;
            }
            if (_propertyGroupContainer == null)
            {
                _propertyGroupContainer = this.GetTemplateChild(XPART_PROPERTY_GROUP_CONTAINER) as GroupBox;
            }
            if (_propertyGroupPassword == null)
            {
                // Password and auto-logout are two separate groups. Their headers come from the
                // PasswordGroup and AutologoutGroup IDs rather than from the Password and
                // Autologout IDs used for the field captions.
                _propertyGroupPassword = this.GetTemplateChild(XPART_PROPERTY_GROUP_PASSWORD) as GroupBox;
            }
            if (_propertyGroupAutoLogout == null)
            {
                _propertyGroupAutoLogout = this.GetTemplateChild(XPART_PROPERTY_GROUP_AUTO_LOGOUT) as GroupBox;
            }
            if (_propertyGroupProject == null)
            {
                _propertyGroupProject = this.GetTemplateChild(XPART_PROPERTY_GROUP_PROJECT) as GroupBox;
            }
            if (_propertyGroupControl == null)
            {
                _propertyGroupControl = this.GetTemplateChild(XPART_PROPERTY_GROUP_CONTROL) as GroupBox;
            }
            if (_propertyGroupControlLinks == null)
            {
                // The control-links part is the only one fetched as a Grid and not a GroupBox. It
                // must be a Grid, or a type derived from Grid, or the field stays null. A Grid has
                // no Header property, so this part is left out of the header stage at the end.
                _propertyGroupControlLinks = this.GetTemplateChild(XPART_PROPERTY_GROUP_CONTROL_LINKS) as Grid;
            }
            if (_propertyGroupTarget == null)
            {
                _propertyGroupTarget = this.GetTemplateChild(XPART_PROPERTY_GROUP_TARGET) as GroupBox;
            }
            if (_propertyGroupPage == null)
            {
                _propertyGroupPage = this.GetTemplateChild(XPART_PROPERTY_GROUP_PAGE) as GroupBox;
            }
            if (_propertyGroupSchedule == null)
            {
                _propertyGroupSchedule = this.GetTemplateChild(XPART_PROPERTY_GROUP_SCHEDULE) as GroupBox;
            }
            if (_propertyGroup3rdParty == null)
            {
                // The 3rd-party group is the last optional lookup. Its header later uses the
                // ThirdParty ID, while its field captions use IDs that begin with _3rdParty.
                _propertyGroup3rdParty = this.GetTemplateChild(XPART_PROPERTY_GROUP_3RD_PARTY) as GroupBox;
            }

            //If we cannot find any group, there is a problem.
            //Log and return;

            if (_propertyGroupIdentity == null ||
                _propertyGroupPosition == null ||
                _propertyGroupIO == null)
            {
                // Only identity, position and I/O are required. Appearance, frequency, schedule
                // and the remaining groups may all be absent, and the null checks in the header
                // stage simply skip them.
                EvlerioLogger.Log(2, "PropertyEditor->Initialize: Some group box are missing.");
                // Returning here leaves the group fields already filled, so a later call skips
                // their lookups. On this pass, though, no caption gets text, no box is created and
                // no header is set.
                return;
            }//if

            //Labels
            if (_propertyNameLabel == null)
                _propertyNameLabel = this.GetTemplateChild(XPART_PROPERTY_NAME_LABEL) as Label;

            // Caption labels follow the same fetch-once pattern as the groups. None of them is
            // required, and a missing caption only means its text assignment further down is
            // skipped.
            if (_propertyTypeLabel == null)
                _propertyTypeLabel = this.GetTemplateChild(XPART_PROPERTY_TYPE_LABEL) as Label;

            if (_propertyObjectIDLabel == null)
                _propertyObjectIDLabel = this.GetTemplateChild(XPART_PROPERTY_OBJECT_ID_LABEL) as Label;

            if (_propertyManufacturerLabel == null)
                _propertyManufacturerLabel = this.GetTemplateChild(XPART_PROPERTY_MANUFACTURER_LABEL) as Label;

            if (_propertyModelLabel == null)
                _propertyModelLabel = this.GetTemplateChild(XPART_PROPERTY_MODEL_LABEL) as Label;

            // The X, Y, Width and Height captions pair with the four Int32 position and size boxes
            // built later. The Width and Height text IDs are reused by the container captions.
            if (_propertyXLabel == null)
                _propertyXLabel = this.GetTemplateChild(XPART_PROPERTY_X_LABEL) as Label;

            if (_propertyYLabel == null)
                _propertyYLabel = this.GetTemplateChild(XPART_PROPERTY_Y_LABEL) as Label;

            if (_propertyWidthLabel == null)
                _propertyWidthLabel = this.GetTemplateChild(XPART_PROPERTY_WIDTH_LABEL) as Label;

            if (_propertyHeightLabel == null)
                _propertyHeightLabel = this.GetTemplateChild(XPART_PROPERTY_HEIGHT_LABEL) as Label;

            if (_propertyTextColorLabel == null)
                _propertyTextColorLabel = this.GetTemplateChild(XPART_PROPERTY_TEXT_COLOR_LABEL) as Label;

            if (_propertyObjectColorLabel == null)
                _propertyObjectColorLabel = this.GetTemplateChild(XPART_PROPERTY_OBJECT_COLOR_LABEL) as Label;

			if (_propertyObjectLineThicknessLabel == null)
				_propertyObjectLineThicknessLabel = this.GetTemplateChild(XPART_PROPERTY_OBJECT_LINE_THICKNESS_LABEL) as Label;

            if (_propertyFontSizeLabel == null)
                _propertyFontSizeLabel = this.GetTemplateChild(XPART_PROPERTY_FONT_SIZE_LABEL) as Label;

            // The input, output and frequency count captions pair with three NumberIOComboBox
            // instances. Their text comes from the NoOfInput, NoOfOutput and NoOfFrequency IDs.
            if (_propertyNumInputLabel == null)
                _propertyNumInputLabel = this.GetTemplateChild(XPART_PROPERTY_NUM_INPUT_LABEL) as Label;

            if (_propertyNumOutputLabel == null)
                _propertyNumOutputLabel = this.GetTemplateChild(XPART_PROPERTY_NUM_OUTPUT_LABEL) as Label;

            if (_propertyNumFrequencyLabel == null)
                _propertyNumFrequencyLabel = this.GetTemplateChild(XPART_PROPERTY_NUM_FREQUENCY_LABEL) as Label;

            if (_propertyLabelLabel == null)
                _propertyLabelLabel = this.GetTemplateChild(XPART_PROPERTY_LABEL_LABEL) as Label;

            if (_propertyThresholdLabel == null)
                _propertyThresholdLabel = this.GetTemplateChild(XPART_PROPERTY_THRESHOLD_LABEL) as Label;

            if (_propertyLedColorLabel == null)
                _propertyLedColorLabel = this.GetTemplateChild(XPART_PROPERTY_LED_COLOR_LABEL) as Label;

            if (_propertyReveseStatusLabel == null)
                _propertyReveseStatusLabel = this.GetTemplateChild(XPART_PROPERTY_REVERSE_STATUS_LABEL) as Label;

            // This caption pairs with the ImageFileSelectorBox created further down, the only box
            // here initialized through a StringInputBox cast.
            if (_propertyImageFilenameLabel == null)
                _propertyImageFilenameLabel = this.GetTemplateChild(XPART_PROPERTY_IMAGE_FILENAME_LABEL) as Label;

            // The four value captions (max, min, step, value) all belong to text boxes, so these
            // limits are entered as strings rather than through bounded numeric boxes.
            if (_propertyValueMaxLabel == null)
                _propertyValueMaxLabel = this.GetTemplateChild(XPART_PROPERTY_VALUE_MAX_LABEL) as Label;

            if (_propertyValueMinLabel == null)
                _propertyValueMinLabel = this.GetTemplateChild(XPART_PROPERTY_VALUE_MIN_LABEL) as Label;

            if (_propertyValueStepLabel == null)
                _propertyValueStepLabel = this.GetTemplateChild(XPART_PROPERTY_VALUE_STEP_LABEL) as Label;

            if (_propertyValueValueLabel == null)
                _propertyValueValueLabel = this.GetTemplateChild(XPART_PROPERTY_VALUE_VALUE_LABEL) as Label;

            // The component-resource section has its own MIPs caption and three memory captions,
            // separate from the schematic-resource ones looked up further down, though both sets
            // receive the same texts.
            if (_propertyComponentMIPsLabel == null)
                _propertyComponentMIPsLabel = this.GetTemplateChild(XPART_PROPERTY_RESOURCE_MIPS_LABEL) as Label;

            if (_propertyComponentMemory1Label == null)
                _propertyComponentMemory1Label = this.GetTemplateChild(XPART_PROPERTY_RESOURCE_MEMORY1_LABEL) as Label;

            if (_propertyComponentMemory2Label == null)
                _propertyComponentMemory2Label = this.GetTemplateChild(XPART_PROPERTY_RESOURCE_MEMORY2_LABEL) as Label;

            if (_propertyComponentMemory3Label == null)
                _propertyComponentMemory3Label = this.GetTemplateChild(XPART_PROPERTY_RESOURCE_MEMORY3_LABEL) as Label;

            // The five link and cable captions are fetched in the same order as their five text
            // boxes are created later.
            if (_propertyLinkCableTypeLabel == null)
                _propertyLinkCableTypeLabel = this.GetTemplateChild(XPART_PROPERTY_CABLE_LINK_TYPE_LABEL) as Label;

            if (_propertyLinkCableIDLabel == null)
                _propertyLinkCableIDLabel = this.GetTemplateChild(XPART_PROPERTY_CABLE_LINK_ID_LABEL) as Label;

            if (_propertyLinkSourceLabelLabel == null)
                _propertyLinkSourceLabelLabel = this.GetTemplateChild(XPART_PROPERTY_SOURCE_LINK_LABEL_LABEL) as Label;

            if (_propertyLinkDestLabelLabel == null)
                _propertyLinkDestLabelLabel = this.GetTemplateChild(XPART_PROPERTY_DEST_LINK_LABEL_LABEL) as Label;

            if (_propertyLinkPropergateLabelLabel == null)
                _propertyLinkPropergateLabelLabel = this.GetTemplateChild(XPART_PROPERTY_PROPERGATE_LINK_LABEL_LABEL) as Label;

            // These schematic-resource captions label the four PercentageDisplayBox instances,
            // which are the only boxes in this method with no update handler attached.
            if (_propertySchematicMIPsLabel == null)
                _propertySchematicMIPsLabel = this.GetTemplateChild(XPART_PROPERTY_SCHEMATIC_RESOURCE_MIPS_LABEL) as Label;

            if (_propertySchematicMemory1Label == null)
                _propertySchematicMemory1Label = this.GetTemplateChild(XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY1_LABEL) as Label;

            if (_propertySchematicMemory2Label == null)
                _propertySchematicMemory2Label = this.GetTemplateChild(XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY2_LABEL) as Label;

            if (_propertySchematicMemory3Label == null)
                _propertySchematicMemory3Label = this.GetTemplateChild(XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY3_LABEL) as Label;

            // The container captions cover size, width, height and read-only. Width and height
            // share their text IDs with the position group.
            if (_propertyContainerSizeLabel == null)
                _propertyContainerSizeLabel = this.GetTemplateChild(XPART_PROPERTY_CONTAINER_SIZE_LABEL) as Label;

            if (_propertyContainerWidthLabel == null)
                _propertyContainerWidthLabel = this.GetTemplateChild(XPART_PROPERTY_CONTAINER_WIDTH_LABEL) as Label;

            if (_propertyContainerHeightLabel == null)
                _propertyContainerHeightLabel = this.GetTemplateChild(XPART_PROPERTY_CONTAINER_HEIGHT_LABEL) as Label;

            if (_propertyContainerReadOnlyLabel == null)
                _propertyContainerReadOnlyLabel = this.GetTemplateChild(XPART_PROPERTY_CONTAINER_READONLY_LABEL) as Label;

            // The three captions for password, auto logout and timeout logout sit over one text
            // box and two BooleanComboBox instances.
            if (_propertyPasswordPasswordLabel == null)
                _propertyPasswordPasswordLabel = this.GetTemplateChild(XPART_PROPERTY_PASSWORD_LABEL) as Label;

            if (_propertyPasswordAutoLogoutLabel == null)
                _propertyPasswordAutoLogoutLabel = this.GetTemplateChild(XPART_PROPERTY_AUTO_LOGOUT_LABEL) as Label;

            if (_propertyPasswordTimeoutLogoutLabel == null)
                _propertyPasswordTimeoutLogoutLabel = this.GetTemplateChild(XPART_PROPERTY_TIMEOUT_LOGOUT_LABEL) as Label;

            if (_propertyProjectDescLabel == null)
                _propertyProjectDescLabel = this.GetTemplateChild(XPART_PROPERTY_PROJECT_DESC_LABEL) as Label;

            if (_propertyProjectNoteLabel == null)
                _propertyProjectNoteLabel = this.GetTemplateChild(XPART_PROPERTY_PROJECT_NOTE_LABEL) as Label;

            // Control captions are fetched for device name, module number, module type name,
            // module type, channel, aux, parameter and module name, plus the links caption for the
            // list display.
            if (_propertyControlDeviceNameLabel == null)
                _propertyControlDeviceNameLabel = this.GetTemplateChild(XPART_PROPERTY_CONTROL_DEVICE_NAME_LABEL) as Label;

            if (_propertyControlModNumLabel == null)
                _propertyControlModNumLabel = this.GetTemplateChild(XPART_PROPERTY_CONTROL_MOD_NUM_LABEL) as Label;

            if (_propertyControlModTypeNameLabel == null)
                _propertyControlModTypeNameLabel = this.GetTemplateChild(XPART_PROPERTY_CONTROL_MOD_TYPE_NAME_LABEL) as Label;

            if (_propertyControlModTypeLabel == null)
                _propertyControlModTypeLabel = this.GetTemplateChild(XPART_PROPERTY_CONTROL_MOD_TYPE_LABEL) as Label;

            if (_propertyControlChannelIDLabel == null)
                _propertyControlChannelIDLabel = this.GetTemplateChild(XPART_PROPERTY_CONTROL_CHANNEL_ID_LABEL) as Label;

            if (_propertyControlAuxIDLabel == null)
                _propertyControlAuxIDLabel = this.GetTemplateChild(XPART_PROPERTY_CONTROL_AUX_ID_LABEL) as Label;

            if (_propertyControlParamIDLabel == null)
                _propertyControlParamIDLabel = this.GetTemplateChild(XPART_PROPERTY_CONTROL_PARAM_ID_LABEL) as Label;

            if (_propertyControlModNameLabel == null)
                _propertyControlModNameLabel = this.GetTemplateChild(XPART_PROPERTY_CONTROL_MOD_NAME_LABEL) as Label;

            // The links caption labels the ListDisplayBox, whose property type is
            // DSP_CONTROL_DESCRIPTION_LIST.
            if (_propertyControlLinksLabel == null)
                _propertyControlLinksLabel = this.GetTemplateChild(XPART_PROPERTY_CONTROL_LINKS_LABEL) as Label;

            if (_propertyTargetValueLabel == null)
                _propertyTargetValueLabel = this.GetTemplateChild(XPART_PROPERTY_TARGET_VALUE_LABEL) as Label;

            if (_propertyPageNameLabel == null)
                _propertyPageNameLabel = this.GetTemplateChild(XPART_PROPERTY_PAGE_NAME_LABEL) as Label;

            // The schedule captions pair with two StringComboBox instances, two DateSelectorBox
            // instances and one TimeSelectorBox.
            if (_propertySchedulePresetNameLabel == null)
                _propertySchedulePresetNameLabel = this.GetTemplateChild(XPART_PROPERTY_SCHEDULE_PRESET_NAME_LABEL) as Label;

            if (_propertyScheduleRecurringTypeLabel == null)
                _propertyScheduleRecurringTypeLabel = this.GetTemplateChild(XPART_PROPERTY_SCHEDULE_RECURRING_TYPE_LABEL) as Label;

            if (_propertyScheduleDateLabel == null)
                _propertyScheduleDateLabel = this.GetTemplateChild(XPART_PROPERTY_SCHEDULE_DATE_LABEL) as Label;

            if (_propertyScheduleTimeLabel == null)
                _propertyScheduleTimeLabel = this.GetTemplateChild(XPART_PROPERTY_SCHEDULE_TIME_LABEL) as Label;

            if (_propertyScheduleEndDateLabel == null)
                _propertyScheduleEndDateLabel = this.GetTemplateChild(XPART_PROPERTY_SCHEDULE_ENDDATE_LABEL) as Label;

            // The nine 3rd-party captions pair with seven text boxes and two Int32 boxes for the
            // raw limits.
            if (_property3rdPartyNameLabel == null)
                _property3rdPartyNameLabel = this.GetTemplateChild(XPART_PROPERTY_3RD_PARTY_NAME_LABEL) as Label;

            if (_property3rdPartyDataTypeLabel == null)
                _property3rdPartyDataTypeLabel = this.GetTemplateChild(XPART_PROPERTY_3RD_PARTY_DATA_TYPE_LABEL) as Label;

            if (_property3rdPartyReadOnlyLabel == null)
                _property3rdPartyReadOnlyLabel = this.GetTemplateChild(XPART_PROPERTY_3RD_PARTY_READ_ONLY_LABEL) as Label;

            if (_property3rdPartyMaxLabel == null)
                _property3rdPartyMaxLabel = this.GetTemplateChild(XPART_PROPERTY_3RD_PARTY_MAX_LABEL) as Label;

            if (_property3rdPartyMinLabel == null)
                _property3rdPartyMinLabel = this.GetTemplateChild(XPART_PROPERTY_3RD_PARTY_MIN_LABEL) as Label;

            if (_property3rdPartyRawMaxLabel == null)
                _property3rdPartyRawMaxLabel = this.GetTemplateChild(XPART_PROPERTY_3RD_PARTY_RAW_MAX_LABEL) as Label;

            if (_property3rdPartyRawMinLabel == null)
                _property3rdPartyRawMinLabel = this.GetTemplateChild(XPART_PROPERTY_3RD_PARTY_RAW_MIN_LABEL) as Label;

            if (_property3rdPartyToggleLabel == null)
                _property3rdPartyToggleLabel = this.GetTemplateChild(XPART_PROPERTY_3RD_PARTY_TOGGLE_LABEL) as Label;

            if (_property3rdPartyIncrementLabel == null)
                _property3rdPartyIncrementLabel = this.GetTemplateChild(XPART_PROPERTY_3RD_PARTY_INCREMENT_LABEL) as Label;


            // Each caption's Content is replaced on every call that gets this far, even when the
            // label field itself was cached earlier. Re-applying the template therefore re-reads
            // the text from EvlerioLabelText each time. The null guard only covers captions the
            // template left out.
            if (_propertyNameLabel != null)
            {
                _propertyNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Name);
            }
            if (_propertyTypeLabel != null)
            {
                _propertyTypeLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Type);
            }
            if (_propertyObjectIDLabel != null)
            {
                _propertyObjectIDLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ObjectID);
            }
            if (_propertyManufacturerLabel != null)
            {
                _propertyManufacturerLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Manufacturer);
            }
            if (_propertyModelLabel != null)
            {
                _propertyModelLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Model);
            }
            if (_propertyXLabel != null)
            {
                _propertyXLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.X);
            }
            if (_propertyYLabel != null)
            {
                _propertyYLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Y);
            }
            if (_propertyWidthLabel != null)
            {
                _propertyWidthLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Width);
            }
            if (_propertyHeightLabel != null)
            {
                _propertyHeightLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Height);
            }
            if (_propertyTextColorLabel != null)
            {
                _propertyTextColorLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.TextColor);
            }
            if (_propertyObjectColorLabel != null)
            {
                _propertyObjectColorLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ObjectColor);
            }
			if (_propertyObjectLineThicknessLabel != null)
			{
				_propertyObjectLineThicknessLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ObjectLineThickness);
			}
            if (_propertyFontSizeLabel != null)
            {
                _propertyFontSizeLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.FontSize);
            }
            if (_propertyNumInputLabel != null)
            {
                // The three count captions use the NoOf prefixed IDs, which differ from the
                // DSP_NUM property types given to their boxes below.
                _propertyNumInputLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.NoOfInput);
            }
            if (_propertyNumOutputLabel != null)
            {
                _propertyNumOutputLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.NoOfOutput);
            }
            if (_propertyNumFrequencyLabel != null)
            {
                _propertyNumFrequencyLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.NoOfFrequency);
            }
            if (_propertyLabelLabel != null)
            {
                _propertyLabelLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Label);
            }
            if (_propertyThresholdLabel != null)
            {
                _propertyThresholdLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Threshold);
            }
            if (_propertyLedColorLabel != null)
            {
                _propertyLedColorLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LedColor);
            }
            if (_propertyReveseStatusLabel != null)
            {
                _propertyReveseStatusLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ReverseStatus);
            }
            if (_propertyImageFilenameLabel != null)
            {
                _propertyImageFilenameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ImageFilename);
            }
            if (_propertyValueMaxLabel != null)
            {
                _propertyValueMaxLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Max);
            }
            if (_propertyValueMinLabel != null)
            {
                _propertyValueMinLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Min);
            }
            if (_propertyValueStepLabel != null)
            {
                _propertyValueStepLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Step);
            }
            if (_propertyValueValueLabel != null)
            {
                _propertyValueValueLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Value);
            }
            if (_propertyComponentMIPsLabel != null)
            {
                _propertyComponentMIPsLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MIPs);
            }
            if (_propertyComponentMemory1Label != null)
            {
                _propertyComponentMemory1Label.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Memory1);
            }
            if (_propertyComponentMemory2Label != null)
            {
                _propertyComponentMemory2Label.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Memory2);
            }
            if (_propertyComponentMemory3Label != null)
            {
                _propertyComponentMemory3Label.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Memory3);
            }
            if (_propertyLinkCableTypeLabel != null)
            {
                // The cable type caption reuses the generic Type text, so it reads the same as the
                // object type caption in the identity section.
                _propertyLinkCableTypeLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Type);
            }
            if (_propertyLinkCableIDLabel != null)
            {
                _propertyLinkCableIDLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.CableID);
            }
            if (_propertyLinkSourceLabelLabel != null)
            {
                _propertyLinkSourceLabelLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SrcLabel);
            }
            if (_propertyLinkDestLabelLabel != null)
            {
                _propertyLinkDestLabelLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DestLabel);
            }
            if (_propertyLinkPropergateLabelLabel != null)
            {
                _propertyLinkPropergateLabelLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PropagateLabel);
            }
            if (_propertySchematicMIPsLabel != null)
            {
                // The schematic captions take the same MIPs and Memory1 to Memory3 IDs as the
                // component captions, so the two sections read alike and are told apart only by
                // their group headers.
                _propertySchematicMIPsLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MIPs);
            }
            if (_propertySchematicMemory1Label != null)
            {
                _propertySchematicMemory1Label.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Memory1);
            }
            if (_propertySchematicMemory2Label != null)
            {
                _propertySchematicMemory2Label.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Memory2);
            }
            if (_propertySchematicMemory3Label != null)
            {
                _propertySchematicMemory3Label.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Memory3);
            }
            if (_propertyContainerSizeLabel != null)
            {
                // Size is used only for the container size caption. The width and height next to
                // it reuse the position IDs.
                _propertyContainerSizeLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Size);
            }
            if (_propertyContainerWidthLabel != null)
            {
                // Width is shared with the position group. Any change to that text ID alters both
                // captions at once.
                _propertyContainerWidthLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Width);
            }
            if (_propertyContainerHeightLabel != null)
            {
                _propertyContainerHeightLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Height);
            }
            if (_propertyContainerReadOnlyLabel != null)
            {
                // The container read-only caption takes LABEL_ID_106, while the 3rd-party
                // read-only caption uses the separate _3rdPartyReadOnly ID.
                _propertyContainerReadOnlyLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_106);
            }
            if (_propertyPasswordPasswordLabel != null)
            {
                _propertyPasswordPasswordLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Password);
            }
            if (_propertyPasswordAutoLogoutLabel != null)
            {
                _propertyPasswordAutoLogoutLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Autologout);
            }
            if (_propertyPasswordTimeoutLogoutLabel != null)
            {
                _propertyPasswordTimeoutLogoutLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.TimeoutLogout);
            }
            if (_propertyProjectDescLabel != null)
            {
                _propertyProjectDescLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Description);
            }
            if (_propertyProjectNoteLabel != null)
            {
                _propertyProjectNoteLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Note);
            }
            if (_propertyControlDeviceNameLabel != null)
            {
                _propertyControlDeviceNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DeviceName);
            }
            if (_propertyControlModNumLabel != null)
            {
                _propertyControlModNumLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ModNum);
            }
            if (_propertyControlModTypeNameLabel != null)
            {
                _propertyControlModTypeNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ModTypeName);
            }
            if (_propertyControlModTypeLabel != null)
            {
                _propertyControlModTypeLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ModType);
            }
            if (_propertyControlChannelIDLabel != null)
            {
                _propertyControlChannelIDLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ChannelID);
            }
            if (_propertyControlAuxIDLabel != null)
            {
                _propertyControlAuxIDLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.AuxID);
            }
            if (_propertyControlParamIDLabel != null)
            {
                _propertyControlParamIDLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ParameterID);
            }
            if (_propertyControlModNameLabel != null)
            {
                _propertyControlModNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ModName);
            }
            if (_propertyControlLinksLabel != null)
            {
                // Links labels the ListDisplayBox. It is the only caption paired with a list
                // display rather than an editing box.
                _propertyControlLinksLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Links);
            }
            if (_propertyTargetValueLabel != null)
            {
                _propertyTargetValueLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.TargetValue);
            }
            if (_propertyPageNameLabel != null)
            {
                _propertyPageNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PageName);
            }
            if (_propertySchedulePresetNameLabel != null)
            {
                _propertySchedulePresetNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PresetName);
            }
            if (_propertyScheduleRecurringTypeLabel != null)
            {
                _propertyScheduleRecurringTypeLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.RecurringType);
            }
            if (_propertyScheduleDateLabel != null)
            {
                // The date and end-date captions use the SCHEDULE_DATE and SCHEDULE_ENDDATE IDs,
                // while the time caption between them uses the plain Time ID.
                _propertyScheduleDateLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SCHEDULE_DATE);
            }
            if (_propertyScheduleTimeLabel != null)
            {
                _propertyScheduleTimeLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Time);
            }
            if (_propertyScheduleEndDateLabel != null)
            {
                _propertyScheduleEndDateLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SCHEDULE_ENDDATE);
            }
            if (_property3rdPartyNameLabel != null)
            {
                // These IDs start with an underscore because a C# identifier cannot begin with a
                // digit. The group header at the end uses ThirdParty instead.
                _property3rdPartyNameLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID._3rdPartyName);
            }
            if (_property3rdPartyDataTypeLabel != null)
            {
                _property3rdPartyDataTypeLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID._3rdPartyDataType);
            }
            if (_property3rdPartyReadOnlyLabel != null)
            {
                _property3rdPartyReadOnlyLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID._3rdPartyReadOnly);
            }
            if (_property3rdPartyMaxLabel != null)
            {
                _property3rdPartyMaxLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID._3rdPartyMaxValue);
            }
            if (_property3rdPartyMinLabel != null)
            {
                _property3rdPartyMinLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID._3rdPartyMinValue);
            }
            if (_property3rdPartyRawMaxLabel != null)
            {
                _property3rdPartyRawMaxLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID._3rdPartyRawMax);
            }
            if (_property3rdPartyRawMinLabel != null)
            {
                _property3rdPartyRawMinLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID._3rdPartyRawMin);
            }
            if (_property3rdPartyToggleLabel != null)
            {
                _property3rdPartyToggleLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID._3rdPartyToggle);
            }
            if (_property3rdPartyIncrementLabel != null)
            {
                _property3rdPartyIncrementLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID._3rdPartyIncrement);
            }

            //Initialize Name Property
            if (_propertyName == null)
            {
                // Each property box is created once, inside its null guard. It is initialized with
                // a property type, the shared main stack and its template part name, and then
                // subscribed to PropertyUpdatedHandler. Because creation and subscription sit
                // together, the handler is attached exactly once per box even if the template is
                // applied again.
                _propertyName = new StringInputBox();
                // The box receives the OBJECT_NAME property type, the main stack and
                // XPART_PROPERTY_NAME. Every string, combo and display box below uses the same
                // three arguments; only the Int32 and UInt16 boxes add two bounds.
                _propertyName.Initialize(EvlerioPropertyType.OBJECT_NAME, _editorMainStack, XPART_PROPERTY_NAME);
                // The handler is attached after Initialize returns. Any PropertyUpdated raised
                // during Initialize therefore has no listener from this editor yet. Later edits
                // all arrive at the single PropertyUpdatedHandler shared by every box.
                _propertyName.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Initialize Type Property
            if (_propertyType == null)
            {
                _propertyType = new StringInputBox();
                _propertyType.Initialize(EvlerioPropertyType.OBJECT_TYPE, _editorMainStack, XPART_PROPERTY_TYPE);
                _propertyType.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //ObjectID
            if (_propertyObjectID == null)
            {
                // The object ID uses a UInt16 box whose bounds are the full range of that type:
                // 65535 passed first as the upper bound and 0 second as the lower.
                _propertyObjectID = new UInt16InputTextBox();
                _propertyObjectID.Initialize(EvlerioPropertyType.OBJECT_ID, _editorMainStack, XPART_PROPERTY_OBJECT_ID, UInt16.MaxValue, UInt16.MinValue);
                _propertyObjectID.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Manufacturer
            if (_propertyManufacturer == null)
            {
                _propertyManufacturer = new StringInputBox();
                _propertyManufacturer.Initialize(EvlerioPropertyType.OBJECT_MANUFACTURER, _editorMainStack, XPART_PROPERTY_MANUFACTURER);
                _propertyManufacturer.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Model
            if (_propertyModel == null)
            {
                _propertyModel = new StringInputBox();
                _propertyModel.Initialize(EvlerioPropertyType.OBJECT_MODEL_OVERRIDE, _editorMainStack, XPART_PROPERTY_MODEL);
                _propertyModel.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            // XPart_Property X
            if (_propertyX == null)
            {
                // Position and size bounds are passed with the upper value first, as in the UInt16
                // call above. X spans 0 to 4500, Y 0 to 3000, width 0 to 3000 and height 0 to
                // 2000.
                _propertyX = new Int32InputTextBox();
                // Test, change Max to 4500
                _propertyX.Initialize(EvlerioPropertyType.OBJECT_X, _editorMainStack, XPART_PROPERTY_X, 4500, 0);
                _propertyX.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Property Y
            if (_propertyY == null)
            {
                // Y shares its upper bound of 3000 with width. Both accept 3000, and 3001 in
                // either is above the bound passed.
                _propertyY = new Int32InputTextBox();
                _propertyY.Initialize(EvlerioPropertyType.OBJECT_Y, _editorMainStack, XPART_PROPERTY_Y, 3000, 0);
                _propertyY.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Property Width
            if (_propertyWidth == null)
            {
                _propertyWidth = new Int32InputTextBox();
                _propertyWidth.Initialize(EvlerioPropertyType.OBJECT_WIDTH, _editorMainStack, XPART_PROPERTY_WIDTH, 3000, 0);
                _propertyWidth.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Property Height
            if (_propertyHeight == null)
            {
                // Height's upper bound of 2000 is the smallest of the four position and size
                // bounds, 1000 below width's.
                _propertyHeight = new Int32InputTextBox();
                _propertyHeight.Initialize(EvlerioPropertyType.OBJECT_HEIGHT, _editorMainStack, XPART_PROPERTY_HEIGHT, 2000, 0);
                _propertyHeight.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Text Color
            if (_propertyTextColor == null)
            {
                // The colour pickers are initialized through a PropertyInputUI cast. The cast
                // binds the call at compile time to the Initialize declared on that type, not to
                // any same-named member that ColorComboBox itself may declare.
                _propertyTextColor = new ColorComboBox();
                ((PropertyInputUI)_propertyTextColor).Initialize(EvlerioPropertyType.OBJECT_TEXT_COLOR, _editorMainStack, XPART_PROPERTY_TEXT_COLOR);
                _propertyTextColor.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Object Color
            if (_propertyObjectColor == null)
            {
                // Object colour repeats the text-colour set-up with OBJECT_COLOR. The two are
                // separate ColorComboBox instances, each with its own subscription to the shared
                // handler.
                _propertyObjectColor = new ColorComboBox();
                ((PropertyInputUI)_propertyObjectColor).Initialize(EvlerioPropertyType.OBJECT_COLOR, _editorMainStack, XPART_PROPERTY_OBJECT_COLOR);
                _propertyObjectColor.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

			//Object Line Thikness
			if (_propertyObjectLineThickness == null)
			{
				// Line thickness, font size and the three DSP counts all use NumberIOComboBox with
				// no bounds passed. Any limit on their choices therefore comes from that class and
				// not from this method.
				_propertyObjectLineThickness = new NumberIOComboBox();
				_propertyObjectLineThickness.Initialize(EvlerioPropertyType.OBJECT_LINE_THICKNESS, _editorMainStack, XPART_PROPERTY_OBJECT_LINE_THICKNESS);
				_propertyObjectLineThickness.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
			}

            //Font Size
            if (_propertyFontSize == null)
            {
                _propertyFontSize = new NumberIOComboBox();
                _propertyFontSize.Initialize(EvlerioPropertyType.OBJECT_FONT_SIZE, _editorMainStack, XPART_PROPERTY_FONT_SIZE);
                _propertyFontSize.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Number of Input
            if (_propertyNumInput == null)
            {
                // The input, output and frequency counts take the DSP_NUM property types. They are
                // created in the same order as their captions were looked up.
                _propertyNumInput = new NumberIOComboBox();
                _propertyNumInput.Initialize(EvlerioPropertyType.DSP_NUM_INPUT, _editorMainStack, XPART_PROPERTY_NUM_INPUT);
                _propertyNumInput.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Number of Ouptut
            if (_propertyNumOutput == null)
            {
                _propertyNumOutput = new NumberIOComboBox();
                _propertyNumOutput.Initialize(EvlerioPropertyType.DSP_NUM_OUTPUT, _editorMainStack, XPART_PROPERTY_NUM_OUTPUT);
                _propertyNumOutput.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Number of Frequency
            if (_propertyNumFrequency == null)
            {
                _propertyNumFrequency = new NumberIOComboBox();
                _propertyNumFrequency.Initialize(EvlerioPropertyType.DSP_NUM_FREQUENCY, _editorMainStack, XPART_PROPERTY_NUM_FREQUENCY);
                _propertyNumFrequency.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Property Label
            if (_propertyLabel == null)
            {
                // The object label is free text. Its caption comes from the Label ID, in the group
                // fetched as _propertyGroupLabel.
                _propertyLabel = new StringInputBox();
                _propertyLabel.Initialize(EvlerioPropertyType.OBJECT_LABEL, _editorMainStack, XPART_PROPERTY_LABEL);
                _propertyLabel.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Threshold
            if (_propertyThreshold == null)
            {
                // The threshold is edited as free text in a StringInputBox with no numeric bounds,
                // unlike the Int32 boxes above.
                _propertyThreshold = new StringInputBox();
                _propertyThreshold.Initialize(EvlerioPropertyType.OBJECT_VALUE_THRESHOLD, _editorMainStack, XPART_PROPERTY_THRESHOLD);
                _propertyThreshold.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //LED Color
            if (_propertyLedColor == null)
            {
                // The LED colour is the third ColorComboBox. It is initialized through the same
                // PropertyInputUI cast as the other two colour pickers.
                _propertyLedColor = new ColorComboBox();
                ((PropertyInputUI)_propertyLedColor).Initialize(EvlerioPropertyType.OBJECT_LED_COLOR, _editorMainStack, XPART_PROPERTY_LED_COLOR);
                _propertyLedColor.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);

            }

            //Reverse Status
            if (_propertyReveseStatus == null)
            {
                // Reverse status is a BooleanComboBox, the same control type later used for
                // container read-only and for both logout switches. All four are initialized
                // through the PropertyInputUI cast.
                _propertyReveseStatus = new BooleanComboBox();
                ((PropertyInputUI)_propertyReveseStatus).Initialize(EvlerioPropertyType.OBJECT_REVERSE_STATUS, _editorMainStack, XPART_PROPERTY_REVERSE_STATUS);
                _propertyReveseStatus.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }


            //Property Filename
            if (_propertyImageFilename == null)
            {
                // Initialize is called through StringInputBox; its set-up is virtual, so the
                // selector's override runs too and wires the browse button.
                _propertyImageFilename = new ImageFileSelectorBox();
                ((StringInputBox)_propertyImageFilename).Initialize(EvlerioPropertyType.OBJECT_IMAGE, _editorMainStack, XPART_PROPERTY_IMAGE_FILENAME);
                _propertyImageFilename.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Value Max
            if (_propertyValueMax == null)
            {
                // Max, min, step and value are four separate StringInputBox instances. Nothing in
                // this method relates their values to one another, such as min being below max.
                _propertyValueMax = new StringInputBox();
                _propertyValueMax.Initialize(EvlerioPropertyType.OBJECT_VALUE_MAX, _editorMainStack, XPART_PROPERTY_VALUE_MAX);
                _propertyValueMax.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Value Min
            if (_propertyValueMin == null)
            {
                _propertyValueMin = new StringInputBox();
                _propertyValueMin.Initialize(EvlerioPropertyType.OBJECT_VALUE_MIN, _editorMainStack, XPART_PROPERTY_VALUE_MIN);
                _propertyValueMin.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Value Step
            if (_propertyValueStep == null)
            {
                _propertyValueStep = new StringInputBox();
                _propertyValueStep.Initialize(EvlerioPropertyType.OBJECT_VALUE_STEP, _editorMainStack, XPART_PROPERTY_VALUE_STEP);
                _propertyValueStep.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Value Value
            if (_propertyValueValue == null)
            {
                _propertyValueValue = new StringInputBox();
                _propertyValueValue.Initialize(EvlerioPropertyType.OBJECT_VALUE_VALUE, _editorMainStack, XPART_PROPERTY_VALUE_VALUE);
                _propertyValueValue.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Component Resource : MIPs
            if (_propertyComponentMIPs == null)
            {
                // The component-resource MIPs and memory fields are plain StringInputBox
                // instances, yet they are initialized through the PropertyInputUI cast like the
                // combo boxes. They stay wired to the handler, unlike their schematic
                // counterparts.
                _propertyComponentMIPs = new StringInputBox();
                ((PropertyInputUI)_propertyComponentMIPs).Initialize(EvlerioPropertyType.SCHEMATIC_COMPONENT_MIPS, _editorMainStack, XPART_PROPERTY_RESOURCE_MIPS);
                _propertyComponentMIPs.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Component Resource : Memory 1
            if (_propertyComponentMemory1 == null)
            {
                _propertyComponentMemory1 = new StringInputBox();
                ((PropertyInputUI)_propertyComponentMemory1).Initialize(EvlerioPropertyType.SCHEMATIC_COMPONENT_MEMORY1, _editorMainStack, XPART_PROPERTY_RESOURCE_MEMORY1);
                _propertyComponentMemory1.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Component Resource : Memory 2
            if (_propertyComponentMemory2 == null)
            {
                _propertyComponentMemory2 = new StringInputBox();
                ((PropertyInputUI)_propertyComponentMemory2).Initialize(EvlerioPropertyType.SCHEMATIC_COMPONENT_MEMORY2, _editorMainStack, XPART_PROPERTY_RESOURCE_MEMORY2);
                _propertyComponentMemory2.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Component Resource : Memory 3
            if (_propertyComponentMemory3 == null)
            {
                _propertyComponentMemory3 = new StringInputBox();
                ((PropertyInputUI)_propertyComponentMemory3).Initialize(EvlerioPropertyType.SCHEMATIC_COMPONENT_MEMORY3, _editorMainStack, XPART_PROPERTY_RESOURCE_MEMORY3);
                _propertyComponentMemory3.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Cable Link Type
            if (_propertyLinkCableType == null)
            {
                // All five link and cable fields, including the ID, are text boxes. The propagate
                // field uses the LINK_PROPERGATE_LABEL property type and the matching part name.
                _propertyLinkCableType = new StringInputBox();
                _propertyLinkCableType.Initialize(EvlerioPropertyType.LINK_CABLE_TYPE, _editorMainStack, XPART_PROPERTY_CABLE_LINK_TYPE);
                _propertyLinkCableType.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Cable Link ID
            if (_propertyLinkCableID == null)
            {
                _propertyLinkCableID = new StringInputBox();
                _propertyLinkCableID.Initialize(EvlerioPropertyType.LINK_CABLE_ID, _editorMainStack, XPART_PROPERTY_CABLE_LINK_ID);
                _propertyLinkCableID.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Cable Link Source Label
            if (_propertyLinkSourceLabel == null)
            {
                _propertyLinkSourceLabel = new StringInputBox();
                _propertyLinkSourceLabel.Initialize(EvlerioPropertyType.LINK_SOURCE_LABEL, _editorMainStack, XPART_PROPERTY_SOURCE_LINK_LABEL);
                _propertyLinkSourceLabel.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Cable Link Dest Label
            if (_propertyLinkDestLabel == null)
            {
                _propertyLinkDestLabel = new StringInputBox();
                _propertyLinkDestLabel.Initialize(EvlerioPropertyType.LINK_DEST_LABEL, _editorMainStack, XPART_PROPERTY_DEST_LINK_LABEL);
                _propertyLinkDestLabel.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Cable Link Propergate Label
            if (_propertyLinkPropergateLabel == null)
            {
                _propertyLinkPropergateLabel = new StringInputBox();
                _propertyLinkPropergateLabel.Initialize(EvlerioPropertyType.LINK_PROPERGATE_LABEL, _editorMainStack, XPART_PROPERTY_PROPERGATE_LINK_LABEL);
                _propertyLinkPropergateLabel.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Schematic Resource : MIPs
            if (_propertySchematicMIPs == null)
            {
                // The schematic-resource fields are PercentageDisplayBox instances. Unlike every
                // other box in this method, they get no PropertyUpdated subscription, so nothing
                // they raise reaches PropertyUpdatedHandler.
                _propertySchematicMIPs = new PercentageDisplayBox();
                ((PropertyInputUI)_propertySchematicMIPs).Initialize(EvlerioPropertyType.SCHEMATIC_MIPS, _editorMainStack, XPART_PROPERTY_SCHEMATIC_RESOURCE_MIPS);
            }

            //Schematic Resource : Memory 1
            if (_propertySchematicMemory1 == null)
            {
                _propertySchematicMemory1 = new PercentageDisplayBox();
                ((PropertyInputUI)_propertySchematicMemory1).Initialize(EvlerioPropertyType.SCHEMATIC_MEMORY1, _editorMainStack, XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY1);
            }

            //Schematic Resource : Memory 2
            if (_propertySchematicMemory2 == null)
            {
                _propertySchematicMemory2 = new PercentageDisplayBox();
                ((PropertyInputUI)_propertySchematicMemory2).Initialize(EvlerioPropertyType.SCHEMATIC_MEMORY2, _editorMainStack, XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY2);
            }
            
            //Schematic Resource : Memory 3
            if (_propertySchematicMemory3 == null)
            {
                _propertySchematicMemory3 = new PercentageDisplayBox();
                ((PropertyInputUI)_propertySchematicMemory3).Initialize(EvlerioPropertyType.SCHEMATIC_MEMORY3, _editorMainStack, XPART_PROPERTY_SCHEMATIC_RESOURCE_MEMORY3);
            }

            //Container Size
            if (_propertyContainerSize == null)
            {
                // Container size is a StringComboBox, a choice list. The width and height after it
                // are Int32 boxes bounded from 0 to 5000, the widest fixed range in this method
                // apart from the raw 3rd-party limits.
                _propertyContainerSize = new StringComboBox();
                _propertyContainerSize.Initialize(EvlerioPropertyType.CONTAINER_SIZE, _editorMainStack, XPART_PROPERTY_CONTAINER_SIZE);
                _propertyContainerSize.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Container Width
            if (_propertyContainerWidth == null)
            {
                _propertyContainerWidth = new Int32InputTextBox();
                _propertyContainerWidth.Initialize(EvlerioPropertyType.CONTAINER_WIDTH, _editorMainStack, XPART_PROPERTY_CONTAINER_WIDTH, 5000, 0);
                _propertyContainerWidth.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Container Height
            if (_propertyContainerHeight == null)
            {
                _propertyContainerHeight = new Int32InputTextBox();
                _propertyContainerHeight.Initialize(EvlerioPropertyType.CONTAINER_HEIGHT, _editorMainStack, XPART_PROPERTY_CONTAINER_HEIGHT, 5000, 0);
                _propertyContainerHeight.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Container ReadOnly
            if (_propertyContainerReadOnly == null)
            {
                // Container read-only is a boolean choice initialized through the cast, while the
                // 3rd-party read-only field further down is a plain StringInputBox.
                _propertyContainerReadOnly = new BooleanComboBox();
                ((PropertyInputUI)_propertyContainerReadOnly).Initialize(EvlerioPropertyType.CONTAINER_READONLY, _editorMainStack, XPART_PROPERTY_CONTAINER_READONLY);
                _propertyContainerReadOnly.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Password Password
            if (_propertyPasswordPassword == null)
            {
                // The panel password is edited with the same StringInputBox type as ordinary text
                // fields and reports through the same handler as every other box.
                _propertyPasswordPassword = new StringInputBox();
                _propertyPasswordPassword.Initialize(EvlerioPropertyType.PANEL_PASSWORD, _editorMainStack, XPART_PROPERTY_PASSWORD);
                _propertyPasswordPassword.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Auto Logout Enable
            if (_propertyAutoLogout == null)
            {
                // Auto logout and timeout logout are two independent BooleanComboBox instances.
                // Each has its own property type and part name and its own subscription.
                _propertyAutoLogout = new BooleanComboBox();
                ((PropertyInputUI)_propertyAutoLogout).Initialize(EvlerioPropertyType.PANEL_AUTO_LOGOUT, _editorMainStack, XPART_PROPERTY_AUTO_LOGOUT);
                _propertyAutoLogout.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Timeout Logout Enable
            if (_propertyTimeoutLogout == null)
            {
                _propertyTimeoutLogout = new BooleanComboBox();
                ((PropertyInputUI)_propertyTimeoutLogout).Initialize(EvlerioPropertyType.PANEL_TIMEOUT_LOGOUT, _editorMainStack, XPART_PROPERTY_TIMEOUT_LOGOUT);
                _propertyTimeoutLogout.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Project Description
            if (_propertyProjectDesc == null)
            {
                // The project description and the note are two text boxes in the project group,
                // captioned from the Description and Note IDs.
                _propertyProjectDesc = new StringInputBox();
                _propertyProjectDesc.Initialize(EvlerioPropertyType.PROJECT_DESC, _editorMainStack, XPART_PROPERTY_PROJECT_DESC);
                _propertyProjectDesc.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Project Note
            if (_propertyProjectNote == null)
            {
                _propertyProjectNote = new StringInputBox();
                _propertyProjectNote.Initialize(EvlerioPropertyType.PROJECT_NOTE, _editorMainStack, XPART_PROPERTY_PROJECT_NOTE);
                _propertyProjectNote.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Control Device Name
            if (_propertyControlDeviceName == null)
            {
                // Every control-group field is a StringInputBox with no bounds, including module
                // number, channel ID, aux ID and parameter ID, so their values arrive as text.
                _propertyControlDeviceName = new StringInputBox();
                _propertyControlDeviceName.Initialize(EvlerioPropertyType.DSP_CONTROL_DEVICE_NAME, _editorMainStack, XPART_PROPERTY_CONTROL_DEVICE_NAME);
                _propertyControlDeviceName.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Control Module Number
            if (_propertyControlModNum == null)
            {
                _propertyControlModNum = new StringInputBox();
                _propertyControlModNum.Initialize(EvlerioPropertyType.DSP_CONTROL_MOD_NUM, _editorMainStack, XPART_PROPERTY_CONTROL_MOD_NUM);
                _propertyControlModNum.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Control Module Type            
            if (_propertyControlModType == null)
            {
                _propertyControlModType = new StringInputBox();
                _propertyControlModType.Initialize(EvlerioPropertyType.DSP_CONTROL_MOD_TYPE, _editorMainStack, XPART_PROPERTY_CONTROL_MOD_TYPE);
                _propertyControlModType.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Control Module Type Name
            if (_propertyControlModTypeName == null)
            {
                _propertyControlModTypeName = new StringInputBox();
                _propertyControlModTypeName.Initialize(EvlerioPropertyType.DSP_CONTROL_MOD_TYPE_NAME, _editorMainStack, XPART_PROPERTY_CONTROL_MOD_TYPE_NAME);
                _propertyControlModTypeName.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Control Channel ID
            if (_propertyControlChannelID == null)
            {
                _propertyControlChannelID = new StringInputBox();
                _propertyControlChannelID.Initialize(EvlerioPropertyType.DSP_CONTROL_CHANNEL_ID, _editorMainStack, XPART_PROPERTY_CONTROL_CHANNEL_ID);
                _propertyControlChannelID.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Control Aux ID
            if (_propertyControlAuxID == null)
            {
                _propertyControlAuxID = new StringInputBox();
                _propertyControlAuxID.Initialize(EvlerioPropertyType.DSP_CONTROL_AUX_ID, _editorMainStack, XPART_PROPERTY_CONTROL_AUX_ID);
                _propertyControlAuxID.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Control Parameter ID
            if (_propertyControlParamID == null)
            {
                _propertyControlParamID = new StringInputBox();
                _propertyControlParamID.Initialize(EvlerioPropertyType.DSP_CONTROL_PARAM_ID, _editorMainStack, XPART_PROPERTY_CONTROL_PARAM_ID);
                _propertyControlParamID.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Control Module Name
            if (_propertyControlModName == null)
            {
                _propertyControlModName = new StringInputBox();
                _propertyControlModName.Initialize(EvlerioPropertyType.DSP_CONTROL_MOD_NAME, _editorMainStack, XPART_PROPERTY_CONTROL_MOD_NAME);
                _propertyControlModName.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Control Links
            if (_propertyControlLinks == null)
            {
                // Control links use a ListDisplayBox, and unlike the schematic displays it is
                // still subscribed to the handler. Its property type is
                // DSP_CONTROL_DESCRIPTION_LIST, while its part name is
                // XPART_PROPERTY_CONTROL_LINKS.
                _propertyControlLinks = new ListDisplayBox();
                _propertyControlLinks.Initialize(EvlerioPropertyType.DSP_CONTROL_DESCRIPTION_LIST, _editorMainStack, XPART_PROPERTY_CONTROL_LINKS);
                _propertyControlLinks.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Target Value
            if (_propertyTargetValue == null)
            {
                // The target value is free text in its own group, captioned from the TargetValue
                // ID.
                _propertyTargetValue = new StringInputBox();
                _propertyTargetValue.Initialize(EvlerioPropertyType.OBJECT_TARGET_VALUE, _editorMainStack, XPART_PROPERTY_TARGET_VALUE);
                _propertyTargetValue.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Page Name
            if (_propertyPageName == null)
            {
                // The page name is a text box in the page group, captioned from the PageName ID.
                _propertyPageName = new StringInputBox();
                _propertyPageName.Initialize(EvlerioPropertyType.OBJECT_PAGE_NAME, _editorMainStack, XPART_PROPERTY_PAGE_NAME);
                _propertyPageName.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Schedule Preset Name            
            if (_propertySchedulePresetName == null)
            {
                // The preset name and recurring type are StringComboBox instances, the same type
                // as container size. Their entries are not set in this method.
                _propertySchedulePresetName = new StringComboBox();
                _propertySchedulePresetName.Initialize(EvlerioPropertyType.SCHEDULE_PRESET_NAME, _editorMainStack, XPART_PROPERTY_SCHEDULE_PRESET_NAME);
                _propertySchedulePresetName.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Schedule Recurring Type
            if (_propertyScheduleRecurringType == null)
            {
                _propertyScheduleRecurringType = new StringComboBox();
                _propertyScheduleRecurringType.Initialize(EvlerioPropertyType.SCHEDULE_RECURRING_TYPE, _editorMainStack, XPART_PROPERTY_SCHEDULE_RECURRING_TYPE);
                _propertyScheduleRecurringType.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Schedule Date
            if (_propertyScheduleDate == null)
            {
                // The start and end dates are two DateSelectorBox instances initialized through
                // the PropertyInputUI cast, with SCHEDULE_DATE and SCHEDULE_END_DATE as their
                // property types.
                _propertyScheduleDate = new DateSelectorBox();
                ((PropertyInputUI)_propertyScheduleDate).Initialize(EvlerioPropertyType.SCHEDULE_DATE, _editorMainStack, XPART_PROPERTY_SCHEDULE_DATE);
                _propertyScheduleDate.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Schedule Time
            if (_propertyScheduleTime == null)
            {
                // The time uses a TimeSelectorBox, also initialized through the cast. Date and
                // time are kept as separate boxes with separate property types.
                _propertyScheduleTime = new TimeSelectorBox();
                ((PropertyInputUI)_propertyScheduleTime).Initialize(EvlerioPropertyType.SCHEDULE_TIME, _editorMainStack, XPART_PROPERTY_SCHEDULE_TIME);
                _propertyScheduleTime.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //Schedule EndDate
            if (_propertyScheduleEndDate == null)
            {
                _propertyScheduleEndDate = new DateSelectorBox();
                ((PropertyInputUI)_propertyScheduleEndDate).Initialize(EvlerioPropertyType.SCHEDULE_END_DATE, _editorMainStack, XPART_PROPERTY_SCHEDULE_ENDDATE);
                _propertyScheduleEndDate.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //_3rd Party Name
            if (_property3rdPartyName == null)
            {
                // Name, data type, read-only, max, min, toggle and increment in the 3rd-party
                // group are all text boxes. Only the two raw limits are numeric.
                _property3rdPartyName = new StringInputBox();
                _property3rdPartyName.Initialize(EvlerioPropertyType.CONTROL_3RD_PARTY_NAME, _editorMainStack, XPART_PROPERTY_3RD_PARTY_NAME);
                _property3rdPartyName.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //_3rd Party Data Type
            if (_property3rdPartyDataType == null)
            {
                _property3rdPartyDataType = new StringInputBox();
                _property3rdPartyDataType.Initialize(EvlerioPropertyType.CONTROL_3RD_PARTY_DATA_TYPE, _editorMainStack, XPART_PROPERTY_3RD_PARTY_DATA_TYPE);
                _property3rdPartyDataType.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //_3rd Party ReadOnly
            if (_property3rdPartyReadOnly == null)
            {
                _property3rdPartyReadOnly = new StringInputBox();
                _property3rdPartyReadOnly.Initialize(EvlerioPropertyType.CONTROL_3RD_PARTY_READ_ONLY, _editorMainStack, XPART_PROPERTY_3RD_PARTY_READ_ONLY);
                _property3rdPartyReadOnly.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //_3rd Party Max            
            if (_property3rdPartyMax == null)
            {
                _property3rdPartyMax = new StringInputBox();
                _property3rdPartyMax.Initialize(EvlerioPropertyType.CONTROL_3RD_PARTY_MAX, _editorMainStack, XPART_PROPERTY_3RD_PARTY_MAX);
                _property3rdPartyMax.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //_3rd Party Min
            if (_property3rdPartyMin == null)
            {
                _property3rdPartyMin = new StringInputBox();
                _property3rdPartyMin.Initialize(EvlerioPropertyType.CONTROL_3RD_PARTY_MIN, _editorMainStack, XPART_PROPERTY_3RD_PARTY_MIN);
                _property3rdPartyMin.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //_3rd Party Raw Max
            if (_property3rdPartyRawMax == null)
            {
                // The raw limits accept values from -999999999 to 999999999, nine nines each way.
                // That sits well inside Int32's range of about plus or minus 2.1 billion, so the
                // bounds themselves cannot overflow the type.
                _property3rdPartyRawMax = new Int32InputTextBox();
                _property3rdPartyRawMax.Initialize(EvlerioPropertyType.CONTROL_3RD_PARTY_RAW_MAX, _editorMainStack, XPART_PROPERTY_3RD_PARTY_RAW_MAX, 999999999, -999999999);
                _property3rdPartyRawMax.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //_3rd Party Raw Min
            if (_property3rdPartyRawMin == null)
            {
                _property3rdPartyRawMin = new Int32InputTextBox();
                _property3rdPartyRawMin.Initialize(EvlerioPropertyType.CONTROL_3RD_PARTY_RAW_MIN, _editorMainStack, XPART_PROPERTY_3RD_PARTY_RAW_MIN, 999999999, -999999999);
                _property3rdPartyRawMin.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //_3rd Party Toggle
            if (_property3rdPartyToggle == null)
            {
                // Toggle and increment are the last two boxes created. After them, only the group
                // headers and the two closing calls remain.
                _property3rdPartyToggle = new StringInputBox();
                _property3rdPartyToggle.Initialize(EvlerioPropertyType.CONTROL_3RD_PARTY_TOGGLE, _editorMainStack, XPART_PROPERTY_3RD_PARTY_TOGGLE);
                _property3rdPartyToggle.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            //_3rd Party Increment
            if (_property3rdPartyIncrement == null)
            {
                _property3rdPartyIncrement = new StringInputBox();
                _property3rdPartyIncrement.Initialize(EvlerioPropertyType.CONTROL_3RD_PARTY_INCREMENT, _editorMainStack, XPART_PROPERTY_3RD_PARTY_INCREMENT);
                _property3rdPartyIncrement.PropertyUpdated += new PropertyUpdatedEventHandler(PropertyUpdatedHandler);
            }

            // Headers are set last, once every box exists. Each one is guarded because only
            // identity, position and I/O were required. Like the captions, headers are reassigned
            // on every call that reaches this point.
            if (_propertyGroupIdentity != null)
            {
                _propertyGroupIdentity.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Identity);
            }
            if (_propertyGroupPosition != null)
            {
                _propertyGroupPosition.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Position);
            }
            if (_propertyGroupAppearance != null)
            {
                _propertyGroupAppearance.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Appearance);
            }
            if (_propertyGroupRectangle != null)
            {
                _propertyGroupRectangle.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Rectangle);
            }
            if (_propertyGroupIO != null)
            {
                // The I/O group header uses the Input_Output ID. No caption in this method shares
                // it.
                _propertyGroupIO.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Input_Output);
            }
            if (_propertyGroupFrequencyBand != null)
            {
                _propertyGroupFrequencyBand.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.FrequencyBand);
            }
            if (_propertyGroupLed != null)
            {
                _propertyGroupLed.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Led);
            }
            if (_propertyGroupReverseStatus != null)
            {
                // The reverse-status group header uses the ReverseControl ID, while the caption
                // inside that group uses ReverseStatus.
                _propertyGroupReverseStatus.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ReverseControl);
            }
            if (_propertyGroupImage != null)
            {
                _propertyGroupImage.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Image);
            }
            if (_propertyGroupValueLimit != null)
            {
                _propertyGroupValueLimit.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ValueLimit);
            }
            if (_propertyGroupLink != null)
            {
                _propertyGroupLink.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Link);
            }
            if (_propertyGroupCable != null)
            {
                _propertyGroupCable.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Cable);
            }
            if (_propertyGroupComponentResource != null)
            {
                // The ComponenetResource identifier is used exactly as it is spelled in
                // EvlerioLabelTextID.
                _propertyGroupComponentResource.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ComponenetResource);
            }
            if (_propertyGroupSchematicResource != null)
            {
                _propertyGroupSchematicResource.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SchematicResource);
            }
            if (_propertyGroupContainer != null)
            {
                _propertyGroupContainer.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Container);
            }
            if (_propertyGroupPassword != null)
            {
                // The password group header uses PasswordGroup, distinct from the Password ID on
                // the field caption. The auto-logout header below follows the same split.
                _propertyGroupPassword.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PasswordGroup);
            }
            if (_propertyGroupAutoLogout != null)
            {
                _propertyGroupAutoLogout.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.AutologoutGroup);
            }
            if (_propertyGroupProject != null)
            {
                _propertyGroupProject.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Project);
            }
            if (_propertyGroupControl != null)
            {
                // The control group gets a header, but the control-links Grid fetched alongside it
                // does not, since a Grid has no Header.
                _propertyGroupControl.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Control);
            }
            if (_propertyGroupTarget != null)
            {
                _propertyGroupTarget.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Target);
            }
            if (_propertyGroupPage != null)
            {
                _propertyGroupPage.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Page);
            }
            if (_propertyGroupSchedule != null)
            {
                _propertyGroupSchedule.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Schedule);
            }
            if (_propertyGroup3rdParty != null)
            {
                // The 3rd-party group header uses the ThirdParty ID, unlike the _3rdParty prefixed
                // IDs on its captions.
                _propertyGroup3rdParty.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ThirdParty);
            }

            // Both closing calls run only when the stack and the three required groups were found,
            // and always in this order: ClearPropertyObject, then RefreshPropertyEditor. They also
            // run again on each repeat template application that gets this far.
            ClearPropertyObject();
            RefreshPropertyEditor();
        }//OnApplyTemplate()
    }
}
