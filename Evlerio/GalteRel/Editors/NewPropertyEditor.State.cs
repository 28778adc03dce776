/*
 * Holds the editor's static state and moves property data between the selected objects and the
 * editor's widgets. Every field is static, so a single set of group boxes, visibility flags, input
 * widgets, labels and one shared EvlerioSystemProperties collection serves every NewPropertyEditor
 * in the process. SetPropertyEditingObject stores the selection, and reloadPropertyEditor refills
 * the shared collection from each selected object and then passes it to LoadPropertyAttributes.
 * ClearPropertyObject resets all flags and widget values, and RefreshPropertyEditor turns the
 * flags into group heights, so flags must be set before a refresh reads them.
 * PropertyUpdatedHandler writes one edit to every selected object and then reloads, which sends
 * the edit back into the widgets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections;

using Evlerio.Windows.Utilities;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.Event;

namespace Evlerio.GalteRel.Editors
{
    public partial class NewPropertyEditor : Control
    {
        #region basic information
        /// <summary>
        /// Created once and never replaced. reloadPropertyEditor empties it with ClearAllProperty
        /// and refills it, so any code that holds this reference always sees the current contents.
        /// </summary>
        private static EvlerioSystemProperties _propertyList = new EvlerioSystemProperties();
        /// <summary>
        /// Static host elements for the editor layout. Cleanup resets only _editorMainStack and
        /// leaves _parentGrid and the other static fields as they are.
        /// </summary>
        private static Grid _parentGrid = null;
        private static StackPanel _editorMainStack = null;

        /// <summary>
        /// Holds the same ArrayList instance the caller passed to SetPropertyEditingObject, not a
        /// copy, so later changes the caller makes to that list are seen by the reload and the
        /// update handler. Both foreach loops cast each element to EvlerioBaseObject, so the list
        /// may hold only such objects or null.
        /// </summary>
        private static ArrayList _selectedObjectList = null;

        /// <summary>
        /// Group boxes whose Height RefreshPropertyEditor switches between a fixed value and 0.
        /// Each one is null-checked, so a refresh before the groups exist does nothing for that
        /// group.
        /// </summary>
        private static GroupBox _propertyGroupIdentity = null;
        private static GroupBox _propertyGroupManufacturer = null;
        private static GroupBox _propertyGroupPosition = null;
        private static GroupBox _propertyGroupAppearance = null;
        private static GroupBox _propertyGroupRectangle = null;
        private static GroupBox _propertyGroupIO = null;
        private static GroupBox _propertyGroupFrequencyBand = null;
        private static GroupBox _propertyGroupLabel = null;
        private static GroupBox _propertyGroupLed = null;
        private static GroupBox _propertyGroupReverseStatus = null;
        private static GroupBox _propertyGroupImage = null;
        private static GroupBox _propertyGroupValueLimit = null;
        private static GroupBox _propertyGroupLink = null;
        private static GroupBox _propertyGroupCable = null;
        private static GroupBox _propertyGroupComponentResource = null;
        private static GroupBox _propertyGroupSchematicResource = null;
        private static GroupBox _propertyGroupContainer = null;
        private static GroupBox _propertyGroupPassword = null;
        private static GroupBox _propertyGroupAutoLogout = null;
        private static GroupBox _propertyGroupProject = null;
        private static GroupBox _propertyGroupControl = null;
        /// <summary>
        /// Unlike its neighbours this is a Grid, not a GroupBox. RefreshPropertyEditor still sizes
        /// it from _visibleGroupControlLinks, using double.NaN when it is shown.
        /// </summary>
        private static Grid _propertyGroupControlLinks = null;
        private static GroupBox _propertyGroupTarget = null;
        private static GroupBox _propertyGroupPage = null;
        private static GroupBox _propertyGroupSchedule = null;
        private static GroupBox _propertyGroup3rdParty = null;

        /// <summary>
        /// Visibility flags that pair one-to-one with the groups above. All start false,
        /// ClearPropertyObject sets every one back to false, and RefreshPropertyEditor is the only
        /// method here that reads them.
        /// </summary>
        private static bool _visibleGroupIdentity = false;
        private static bool _visibleGroupManufacturer = false;
        private static bool _visibleGroupPosition = false;
        private static bool _visibleGroupAppearance = false;
        private static bool _visibleGroupRectangle = false;
        private static bool _visibleGroupIO = false;
        private static bool _visibleGroupFrequencyBand = false;
        private static bool _visibleGroupLabel = false;
        private static bool _visibleGroupLed = false;
        private static bool _visibleGroupReverseStatus = false;
        private static bool _visibleGroupImage = false;
        private static bool _visibleGroupValueLimit = false;
        private static bool _visibleGroupLink = false;
        private static bool _visibleGroupCable = false;
        private static bool _visibleGroupComponentResource = false;
        private static bool _visibleGroupSchematicResource = false;
        private static bool _visibleGroupContainer = false;
        private static bool _visibleGroupPassword = false;
        private static bool _visibleGroupAutoLogout = false;
        private static bool _visibleGroupProject = false;
        private static bool _visibleGroupControl = false;
        /// <summary>
        /// Drives the _propertyGroupControlLinks grid separately from _visibleGroupControl, so the
        /// links grid can be hidden while the control group is shown.
        /// </summary>
        private static bool _visibleGroupControlLinks = false;
        private static bool _visibleGroupTarget = false;
        private static bool _visibleGroupPage = false;
        private static bool _visibleGroupSchedule = false;
        private static bool _visibleGroup3rdParty = false;

        /// <summary>
        /// Numeric box for the object ID, which ClearPropertyObject resets to 0 rather than to null
        /// as it does the string boxes.
        /// </summary>
        private static UInt16InputTextBox _propertyObjectID = null;
        private static StringInputBox _propertyName = null;
        private static StringInputBox _propertyType = null;
        private static StringInputBox _propertyManufacturer = null;
        private static StringInputBox _propertyModel = null;
        /// <summary>
        /// Integer position boxes, reset to 0 by ClearPropertyObject.
        /// </summary>
        private static Int32InputTextBox _propertyX = null;
        private static Int32InputTextBox _propertyY = null;

        private static Int32InputTextBox _propertyWidth = null;
        private static Int32InputTextBox _propertyHeight = null;
        private static ColorComboBox _propertyTextColor = null;
        private static ColorComboBox _propertyObjectColor = null;
        /// <summary>
        /// Line thickness and font size are reset only with SetIOValue(0). The IO and frequency
        /// boxes also get their selection list cleared.
        /// </summary>
        private static NumberIOComboBox _propertyObjectLineThickness = null;
        private static NumberIOComboBox _propertyFontSize = null;

        private static NumberIOComboBox _propertyNumInput = null;
        private static NumberIOComboBox _propertyNumOutput = null;

        private static NumberIOComboBox _propertyNumFrequency = null;

        private static StringInputBox _propertyLabel = null;
        private static StringInputBox _propertyThreshold = null;
        private static ColorComboBox _propertyLedColor = null;

        /// <summary>
        /// Boolean combo, reset to false by ClearPropertyObject.
        /// </summary>
        private static BooleanComboBox _propertyReveseStatus = null;

        /// <summary>
        /// ClearPropertyObject clears this selector through a cast to StringInputBox and its
        /// SetTextValue(null).
        /// </summary>
        private static ImageFileSelectorBox _propertyImageFilename = null;

        private static StringInputBox _propertyValueMax = null;
        private static StringInputBox _propertyValueMin = null;
        private static StringInputBox _propertyValueStep = null;
        private static StringInputBox _propertyValueValue = null;

        private static StringInputBox _propertyLinkCableType = null;
        private static StringInputBox _propertyLinkCableID = null;
        private static StringInputBox _propertyLinkSourceLabel = null;
        private static StringInputBox _propertyLinkDestLabel = null;
        private static StringInputBox _propertyLinkPropergateLabel = null;
        /// <summary>
        /// Schematic resources are percentage displays that ClearPropertyObject resets with
        /// SetPercentageValue(0), while the component resources below are plain string boxes reset
        /// to null.
        /// </summary>
        private static PercentageDisplayBox _propertySchematicMIPs = null;
        private static PercentageDisplayBox _propertySchematicMemory1 = null;
        private static PercentageDisplayBox _propertySchematicMemory2 = null;
        private static PercentageDisplayBox _propertySchematicMemory3 = null;

        private static StringInputBox _propertyComponentMIPs = null;
        private static StringInputBox _propertyComponentMemory1 = null;
        private static StringInputBox _propertyComponentMemory2 = null;
        private static StringInputBox _propertyComponentMemory3 = null;

        /// <summary>
        /// Container size is a string combo, so a reset clears both its selection list and its
        /// chosen value. Width and height are integer boxes reset to 0.
        /// </summary>
        private static StringComboBox _propertyContainerSize = null;
        private static Int32InputTextBox _propertyContainerWidth = null;
        private static Int32InputTextBox _propertyContainerHeight = null;
        private static BooleanComboBox _propertyContainerReadOnly = null;

        /// <summary>
        /// Password text box cleared to null. The two logout options below are boolean combos reset
        /// to false.
        /// </summary>
        private static StringInputBox _propertyPasswordPassword = null;
        private static BooleanComboBox _propertyAutoLogout = null;
        private static BooleanComboBox _propertyTimeoutLogout = null;
        private static StringInputBox _propertyProjectDesc = null;
        private static StringInputBox _propertyProjectNote = null;

        private static StringInputBox _propertyControlDeviceName = null;
        private static StringInputBox _propertyControlModNum = null;
        private static StringInputBox _propertyControlModTypeName = null;
        private static StringInputBox _propertyControlModType = null;
        private static StringInputBox _propertyControlChannelID = null;
        private static StringInputBox _propertyControlAuxID = null;
        private static StringInputBox _propertyControlParamID = null;
        private static StringInputBox _propertyControlModName = null;
        /// <summary>
        /// List display for control links, cleared with SetListValue(null) rather than a text
        /// value.
        /// </summary>
        private static ListDisplayBox _propertyControlLinks = null;

        private static StringInputBox _propertyTargetValue = null;

        private static StringInputBox _propertyPageName = null;

        /// <summary>
        /// Preset and recurrence are string combos cleared with SetStringValue(null). The date and
        /// time selectors below are reset to DateTime.MinValue.
        /// </summary>
        private static StringComboBox _propertySchedulePresetName = null;
        private static StringComboBox _propertyScheduleRecurringType = null;
        private static DateSelectorBox _propertyScheduleDate = null;
        private static TimeSelectorBox _propertyScheduleTime = null;
        private static DateSelectorBox _propertyScheduleEndDate = null;
        
        private static StringInputBox _property3rdPartyName = null;
        private static StringInputBox _property3rdPartyDataType = null;
        /// <summary>
        /// The read-only flag for third-party data is a string box, not a BooleanComboBox, so a
        /// reset clears it to null rather than setting false.
        /// </summary>
        private static StringInputBox _property3rdPartyReadOnly = null;
        private static StringInputBox _property3rdPartyMax = null;
        private static StringInputBox _property3rdPartyMin = null;
        /// <summary>
        /// Raw limits are integer boxes reset to 0, while the other third-party fields are string
        /// boxes reset to null.
        /// </summary>
        private static Int32InputTextBox _property3rdPartyRawMax = null;
        private static Int32InputTextBox _property3rdPartyRawMin = null;
        private static StringInputBox _property3rdPartyToggle = null;
        private static StringInputBox _property3rdPartyIncrement = null;

        //label
        private static Label _propertyObjectIDLabel = null;

        //Object Identity
        private static Label _propertyNameLabel = null;
        /// <summary>
        /// Neither ClearPropertyObject nor RefreshPropertyEditor touches any of these label fields.
        /// Resets and group sizing act only on the input widgets and group boxes.
        /// </summary>
        private static Label _propertyTypeLabel = null;

        //Manufacturer
        private static Label _propertyManufacturerLabel = null;
        private static Label _propertyModelLabel = null;

        //Position
        private static Label _propertyXLabel = null;
        private static Label _propertyYLabel = null;

        //Control Appearance
        private static Label _propertyWidthLabel = null;
        private static Label _propertyHeightLabel = null;
        private static Label _propertyTextColorLabel = null;
        private static Label _propertyObjectColorLabel = null;
        private static Label _propertyObjectLineThicknessLabel = null;
        private static Label _propertyFontSizeLabel = null;

        //IO
        private static Label _propertyNumInputLabel = null;
        private static Label _propertyNumOutputLabel = null;
        
        //FrequencyBand
        private static Label _propertyNumFrequencyLabel = null;
        
        //Label
        private static Label _propertyLabelLabel = null;

        //LED
        private static Label _propertyThresholdLabel = null;
        private static Label _propertyLedColorLabel = null;
        
        //Reverse Status
        private static Label _propertyReveseStatusLabel = null;

        //Image
        private static Label _propertyImageFilenameLabel = null;

        //Value Limit
        private static Label _propertyValueMaxLabel = null;
        private static Label _propertyValueMinLabel = null;
        private static Label _propertyValueStepLabel = null;
        private static Label _propertyValueValueLabel = null;


        //Link
        private static Label _propertyLinkCableTypeLabel = null;
        private static Label _propertyLinkCableIDLabel = null;
        private static Label _propertyLinkSourceLabelLabel = null;
        private static Label _propertyLinkDestLabelLabel = null;
        private static Label _propertyLinkPropergateLabelLabel = null;

        //Schematic
        private static Label _propertySchematicMIPsLabel = null;
        private static Label _propertySchematicMemory1Label = null;
        private static Label _propertySchematicMemory2Label = null;
        private static Label _propertySchematicMemory3Label = null;

        //Component
        private static Label _propertyComponentMIPsLabel = null;
        private static Label _propertyComponentMemory1Label = null;
        private static Label _propertyComponentMemory2Label = null;
        private static Label _propertyComponentMemory3Label = null;

        //Container
        private static Label _propertyContainerSizeLabel = null;
        private static Label _propertyContainerWidthLabel = null;
        private static Label _propertyContainerHeightLabel = null;
        private static Label _propertyContainerReadOnlyLabel = null;

        //Schematic password
        private static Label _propertyPasswordPasswordLabel = null;
        //Auto logout
        private static Label _propertyPasswordAutoLogoutLabel = null;
        private static Label _propertyPasswordTimeoutLogoutLabel = null;
        //Project
        private static Label _propertyProjectDescLabel = null;
        private static Label _propertyProjectNoteLabel = null;

        //Control
        private static Label _propertyControlDeviceNameLabel = null;
        private static Label _propertyControlModNumLabel = null;
        private static Label _propertyControlModTypeNameLabel = null;
        private static Label _propertyControlModTypeLabel = null;
        private static Label _propertyControlChannelIDLabel = null;
        private static Label _propertyControlAuxIDLabel = null;
        private static Label _propertyControlParamIDLabel = null;
        private static Label _propertyControlModNameLabel = null;
        private static Label _propertyControlLinksLabel = null;

        //Target
        private static Label _propertyTargetValueLabel = null;

        //Page
        private static Label _propertyPageNameLabel = null;

        //Schedule
        private static Label _propertySchedulePresetNameLabel = null;
        private static Label _propertyScheduleRecurringTypeLabel = null;
        private static Label _propertyScheduleDateLabel = null;
        private static Label _propertyScheduleTimeLabel = null;
        private static Label _propertyScheduleEndDateLabel = null;
        
        //3rd Party
        private static Label _property3rdPartyNameLabel = null;
        private static Label _property3rdPartyDataTypeLabel = null;
        private static Label _property3rdPartyReadOnlyLabel = null;
        private static Label _property3rdPartyMaxLabel = null;
        private static Label _property3rdPartyMinLabel = null;
        private static Label _property3rdPartyRawMaxLabel = null;
        private static Label _property3rdPartyRawMinLabel = null;
        private static Label _property3rdPartyToggleLabel = null;
        private static Label _property3rdPartyIncrementLabel = null;
        #endregion

        #region private function
        /// <summary>
        /// Clear Property Object
        /// </summary>
        private static void ClearPropertyObject()
        {
            // Every flag is cleared before any widget value. This method never calls
            // RefreshPropertyEditor, so group heights keep their old values until a refresh runs
            // after new flags are set.
            _visibleGroupIdentity = false;
            _visibleGroupManufacturer = false;
            _visibleGroupPosition = false;
            _visibleGroupAppearance = false;
            _visibleGroupRectangle = false;
            _visibleGroupIO = false;
            _visibleGroupFrequencyBand = false;
            _visibleGroupLabel = false;
            _visibleGroupLed = false;
            _visibleGroupReverseStatus = false;
            _visibleGroupImage = false;
            _visibleGroupValueLimit = false;
            _visibleGroupLink = false;
            _visibleGroupCable = false;
            _visibleGroupComponentResource = false;
            _visibleGroupSchematicResource = false;
            _visibleGroupContainer = false;
            _visibleGroupPassword = false;
            _visibleGroupAutoLogout = false;
            _visibleGroupProject = false;
            _visibleGroupControl = false;
            _visibleGroupControlLinks = false;
            _visibleGroupTarget = false;
            _visibleGroupPage = false;
            _visibleGroupSchedule = false;
            _visibleGroup3rdParty = false;

            //Object Identirfy
            if (_propertyName != null)
            {
                // Each widget is null-checked on its own, so this method can run before the editor
                // has created some or all of its widgets. String boxes are reset to null and
                // numeric boxes to 0.
                _propertyName.SetTextValue(null);
            }
            if (_propertyType != null)
            {
                _propertyType.SetTextValue(null);
            }
            if (_propertyObjectID != null)
            {
                // The object ID box takes a number, so 0 serves as its cleared value.
                _propertyObjectID.SetTextValue(0);
            }
            //Manufacturer
            if (_propertyManufacturer != null)
            {
                _propertyManufacturer.SetTextValue(null);
            }
            if (_propertyModel != null)
            {
                _propertyModel.SetTextValue(null);
            }
            //Position
            if (_propertyX != null)
            {
                _propertyX.SetTextValue(0);
            }
            if (_propertyY != null)
            {
                _propertyY.SetTextValue(0);
            }
            //Control Appearance
            if (_propertyWidth != null)
            {
                _propertyWidth.SetTextValue(0);
            }
            if (_propertyHeight != null)
            {
                _propertyHeight.SetTextValue(0);
            }
            if (_propertyTextColor != null)
            {
                // Both colour combos are cleared by passing null to SetColorValue.
                _propertyTextColor.SetColorValue(null);
            }
            if (_propertyObjectColor != null)
            {
                _propertyObjectColor.SetColorValue(null);
            }
            if (_propertyObjectLineThickness != null)
            {
                _propertyObjectLineThickness.SetIOValue(0);
            }
            if (_propertyFontSize != null)
            {
                _propertyFontSize.SetIOValue(0);
            }
            //IO
            if (_propertyNumInput != null)
            {
                // Both the list of choices and the chosen value are cleared, so a later load has
                // to supply the choices again before a value can be picked from them.
                _propertyNumInput.SetSelectionValues(null);
                _propertyNumInput.SetIOValue(0);
            }
            if (_propertyNumOutput != null)
            {
                _propertyNumOutput.SetSelectionValues(null);
                _propertyNumOutput.SetIOValue(0);
            }
            //FrequencyBand
            if (_propertyNumFrequency != null)
            {
                // The frequency box is cleared in the same two steps as the IO boxes: choices
                // first, then value 0.
                _propertyNumFrequency.SetSelectionValues(null);
                _propertyNumFrequency.SetIOValue(0);
            }
            //Label
            if (_propertyLabel != null)
            {
                _propertyLabel.SetTextValue(null);
            }
            //LED
            if (_propertyThreshold != null)
            {
                _propertyThreshold.SetTextValue(null);
            }
            if (_propertyLedColor != null)
            {
                _propertyLedColor.SetColorValue(null);
            }
            //Reverse Status
            if (_propertyReveseStatus != null)
            {
                // Boolean widgets fall back to false, which cannot be told apart from a real false
                // value once cleared.
                _propertyReveseStatus.SetBooleanValue(false);
            }
            // The image selector is cleared through the StringInputBox SetTextValue method by way
            // of a cast.
            if (_propertyImageFilename != null)
            {
                ((StringInputBox)_propertyImageFilename).SetTextValue(null);
            }
            // The four value-limit fields hold text, so max, min, step and value are all cleared
            // to null.
            if (_propertyValueMax != null)
            {
                _propertyValueMax.SetTextValue(null);
            }
            if (_propertyValueMin != null)
            {
                _propertyValueMin.SetTextValue(null);
            }
            if (_propertyValueStep != null)
            {
                _propertyValueStep.SetTextValue(null);
            }
            if (_propertyValueValue != null)
            {
                _propertyValueValue.SetTextValue(null);
            }
            // The component resource boxes are cleared to null text, unlike the schematic
            // percentages further down, which are set to 0.
            if (_propertyComponentMIPs != null)
            {
                _propertyComponentMIPs.SetTextValue(null);
            }
            if (_propertyComponentMemory1 != null)
            {
                _propertyComponentMemory1.SetTextValue(null);
            }
            if (_propertyComponentMemory2 != null)
            {
                _propertyComponentMemory2.SetTextValue(null);
            }
            if (_propertyComponentMemory3 != null)
            {
                _propertyComponentMemory3.SetTextValue(null);
            }
            // The five link fields are string boxes, each cleared to null.
            if (_propertyLinkCableType != null)
            {
                _propertyLinkCableType.SetTextValue(null);
            }
            if (_propertyLinkCableID != null)
            {
                _propertyLinkCableID.SetTextValue(null);
            }
            if (_propertyLinkSourceLabel != null)
            {
                _propertyLinkSourceLabel.SetTextValue(null);
            }
            if (_propertyLinkDestLabel != null)
            {
                _propertyLinkDestLabel.SetTextValue(null);
            }
            if (_propertyLinkPropergateLabel != null)
            {
                _propertyLinkPropergateLabel.SetTextValue(null);
            }
            // Percentage displays take a number, so the schematic MIPs and memory displays are
            // reset to 0.
            if (_propertySchematicMIPs != null)
            {
                _propertySchematicMIPs.SetPercentageValue(0);
            }
            if (_propertySchematicMemory1 != null)
            {
                _propertySchematicMemory1.SetPercentageValue(0);
            }
            if (_propertySchematicMemory2 != null)
            {
                _propertySchematicMemory2.SetPercentageValue(0);
            }
            if (_propertySchematicMemory3 != null)
            {
                _propertySchematicMemory3.SetPercentageValue(0);
            }

            // Choices are cleared before the selected string, as with the IO combos, so the size
            // combo ends up empty.
            if (_propertyContainerSize != null)
            {
                _propertyContainerSize.SetSelectionValues(null);
                _propertyContainerSize.SetStringValue(null);
            }
            if (_propertyContainerWidth != null)
            {
                _propertyContainerWidth.SetTextValue(0);
            }
            if (_propertyContainerHeight != null)
            {
                _propertyContainerHeight.SetTextValue(0);
            }
            // The container read-only combo resets to false.
            if (_propertyContainerReadOnly != null)
            {
                _propertyContainerReadOnly.SetBooleanValue(false);
            }
            if (_propertyPasswordPassword != null)
            {
                _propertyPasswordPassword.SetTextValue(null);
            }
            // Both logout combos are reset to false.
            if (_propertyAutoLogout != null)
            {
                _propertyAutoLogout.SetBooleanValue(false);
            }
            if (_propertyTimeoutLogout != null)
            {
                _propertyTimeoutLogout.SetBooleanValue(false);
            }
            if (_propertyProjectDesc != null)
            {
                _propertyProjectDesc.SetTextValue(null);
            }
            if (_propertyProjectNote != null)
            {
                _propertyProjectNote.SetTextValue(null);
            }
            // The control fields, including IDs and numbers, are string boxes here, so all are
            // cleared to null text.
            if (_propertyControlDeviceName != null)
            {
                _propertyControlDeviceName.SetTextValue(null);
            }
            if (_propertyControlModNum != null)
            {
                _propertyControlModNum.SetTextValue(null);
            }
            if (_propertyControlModTypeName != null)
            {
                _propertyControlModTypeName.SetTextValue(null);
            }
            if (_propertyControlModType != null)
            {
                _propertyControlModType.SetTextValue(null);
            }
            if (_propertyControlChannelID != null)
            {
                _propertyControlChannelID.SetTextValue(null);
            }
            if (_propertyControlAuxID != null)
            {
                _propertyControlAuxID.SetTextValue(null);
            }
            if (_propertyControlParamID != null)
            {
                _propertyControlParamID.SetTextValue(null);
            }
            if (_propertyControlModName != null)
            {
                _propertyControlModName.SetTextValue(null);
            }
            // The link list is emptied by passing null to SetListValue.
            if (_propertyControlLinks != null)
            {
                _propertyControlLinks.SetListValue(null);
            }
            if (_propertyTargetValue != null)
            {
                _propertyTargetValue.SetTextValue(null);
            }
            if (_propertyPageName != null)
            {
                _propertyPageName.SetTextValue(null);
            }
            // Only the selected string is cleared for the schedule combos. Their choice lists are
            // left in place, unlike the container size combo.
            if (_propertySchedulePresetName != null)
            {
                _propertySchedulePresetName.SetStringValue(null);
            }
            if (_propertyScheduleRecurringType != null)
            {
                _propertyScheduleRecurringType.SetStringValue(null);
            }
            if (_propertyScheduleDate != null)
            {
                // DateTime.MinValue serves as the cleared state for the schedule date, time and
                // end date selectors.
                _propertyScheduleDate.SetValue(DateTime.MinValue);
            }
            if (_propertyScheduleTime != null)
            {
                _propertyScheduleTime.SetValue(DateTime.MinValue);
            }
            if (_propertyScheduleEndDate != null)
            {
                _propertyScheduleEndDate.SetValue(DateTime.MinValue);
            }
            // Third-party string fields are cleared to null, and the two raw limit boxes further
            // down are reset to 0.
            if (_property3rdPartyName != null)
            {
                _property3rdPartyName.SetTextValue(null);
            }
            if (_property3rdPartyDataType != null)
            {
                _property3rdPartyDataType.SetTextValue(null);
            }
            if (_property3rdPartyReadOnly != null)
            {
                _property3rdPartyReadOnly.SetTextValue(null);
            }
            if (_property3rdPartyMax != null)
            {
                _property3rdPartyMax.SetTextValue(null);
            }
            if (_property3rdPartyMin != null)
            {
                _property3rdPartyMin.SetTextValue(null);
            }
            if (_property3rdPartyRawMax != null)
            {
                _property3rdPartyRawMax.SetTextValue(0);
            }
            if (_property3rdPartyRawMin != null)
            {
                _property3rdPartyRawMin.SetTextValue(0);
            }
            if (_property3rdPartyToggle != null)
            {
                _property3rdPartyToggle.SetTextValue(null);
            }
            if (_property3rdPartyIncrement != null)
            {
                _property3rdPartyIncrement.SetTextValue(null);
            }
        }

        /// <summary>
        /// Reload property editor
        /// </summary>
        private static void reloadPropertyEditor()
        {
            // A null or empty selection returns at once without clearing _propertyList, so the
            // collection keeps whatever the previous reload put into it.
            if (_selectedObjectList == null || _selectedObjectList.Count <= 0) return;

            // Emptied first so entries from an earlier selection do not stay. Every selected
            // object then writes into this one collection, so with several objects selected the
            // result combines all of them.
            _propertyList.ClearAllProperty();
            // Each element is cast to EvlerioBaseObject by the foreach. Any element of another
            // type throws InvalidCastException here, so the list may hold only such objects or
            // null.
            foreach (EvlerioBaseObject item in _selectedObjectList)
            {
                // Null entries are skipped. Non-null objects are asked in list order to add their
                // attributes to the shared collection.
                if (item != null) item.LoadPropertyAttributes(_propertyList);
            }

            // The filled collection is passed to LoadPropertyAttributes only after every selected
            // object has added its attributes.
            LoadPropertyAttributes(_propertyList);
        }

        /// <summary>
        /// Refresh Property Editor UI
        /// </summary>
        private static void RefreshPropertyEditor()
        {
            //Set Group Visible/Hidden
            if (_propertyGroupIdentity != null) _propertyGroupIdentity.Height = (_visibleGroupIdentity) ? 80 : 0;
            // Fixed heights in WPF device-independent units. For example, with
            // _visibleGroupManufacturer true the group gets 60, and with it false the group gets
            // 0, which hides it by collapsing it while it stays in the layout.
            if (_propertyGroupManufacturer != null) _propertyGroupManufacturer.Height = (_visibleGroupManufacturer) ? 60 : 0;
            if (_propertyGroupPosition != null) _propertyGroupPosition.Height = (_visibleGroupPosition) ? 100 : 0;
            if (_propertyGroupAppearance != null) _propertyGroupAppearance.Height = (_visibleGroupAppearance) ? 80 : 0;
            if (_propertyGroupRectangle != null) _propertyGroupRectangle.Height = (_visibleGroupRectangle) ? 40 : 0;
            if (_propertyGroupIO != null) _propertyGroupIO.Height = (_visibleGroupIO) ? 60 : 0;
            if (_propertyGroupFrequencyBand != null) _propertyGroupFrequencyBand.Height = (_visibleGroupFrequencyBand) ? 40 : 0;
            if (_propertyGroupLabel != null) _propertyGroupLabel.Height = (_visibleGroupLabel) ? 40 : 0;
            if (_propertyGroupLed != null) _propertyGroupLed.Height = (_visibleGroupLed) ? 60 : 0;
            if (_propertyGroupReverseStatus != null) _propertyGroupReverseStatus.Height = (_visibleGroupReverseStatus) ? 40 : 0;
            if (_propertyGroupImage != null) _propertyGroupImage.Height = (_visibleGroupImage) ? 40 : 0;
            if (_propertyGroupValueLimit != null) _propertyGroupValueLimit.Height = (_visibleGroupValueLimit) ? 100 : 0;
            if (_propertyGroupLink != null) _propertyGroupLink.Height = (_visibleGroupLink) ? 80 : 0;
            if (_propertyGroupCable != null) _propertyGroupCable.Height = (_visibleGroupCable) ? 60 : 0;
            if (_propertyGroupComponentResource != null) _propertyGroupComponentResource.Height = (_visibleGroupComponentResource) ? 100 : 0;
            if (_propertyGroupSchematicResource != null) _propertyGroupSchematicResource.Height = (_visibleGroupSchematicResource) ? 100 : 0;
            if (_propertyGroupContainer != null) _propertyGroupContainer.Height = (_visibleGroupContainer) ? 100 : 0;
            if (_propertyGroupPassword != null) _propertyGroupPassword.Height = (_visibleGroupPassword) ? 40 : 0;
            if (_propertyGroupAutoLogout != null) _propertyGroupAutoLogout.Height = (_visibleGroupAutoLogout) ? 60 : 0;
            // The project, schedule and third-party groups take their shown height from the
            // DEFAULT_GROUP_* constants instead of a literal.
            if (_propertyGroupProject != null) _propertyGroupProject.Height = (_visibleGroupProject) ? DEFAULT_GROUP_PROJECT_HEIGHT : 0;
            // double.NaN is the WPF value for automatic height, so a shown control group, and
            // likewise the links grid below, sizes itself to its content rather than to a fixed
            // number.
            if (_propertyGroupControl != null) _propertyGroupControl.Height = (_visibleGroupControl) ? double.NaN : 0;
            if (_propertyGroupControlLinks != null) _propertyGroupControlLinks.Height = (_visibleGroupControlLinks) ? double.NaN : 0;
            // Target and page each hold a single field and share the 40-unit height used by the
            // other one-row groups.
            if (_propertyGroupTarget != null) _propertyGroupTarget.Height = (_visibleGroupTarget) ? 40 : 0;
            if (_propertyGroupPage != null) _propertyGroupPage.Height = (_visibleGroupPage) ? 40 : 0;
            if (_propertyGroupSchedule != null) _propertyGroupSchedule.Height = (_visibleGroupSchedule) ? DEFAULT_GROUP_SCHEDULE_HEIGHT : 0;
            if (_propertyGroup3rdParty != null) _propertyGroup3rdParty.Height = (_visibleGroup3rdParty) ? DEFAULT_GROUP_3RD_PARTY_HEIGHT : 0;
        }
        #endregion

        #region public function
        /// <summary>
        /// Set Object Property for editting
        /// </summary>
        /// <param name="objlist">editing objects</param>
        public static void SetPropertyEditingObject(ArrayList objlist)
        {
            // A null list is logged and ignored, leaving the previous selection in place. An empty
            // list is accepted, and reloadPropertyEditor then returns early for it.
            if (objlist == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PropertyEditor->SetPropertyEditingObject: object is null");
                return;
            }

            // Only stores the reference. Nothing in this method reloads the property collection or
            // refreshes the UI, so the new selection is not shown until something else triggers a
            // reload.
            _selectedObjectList = objlist;
        }
        #endregion

        #region event handler
        /// <summary>
        /// Action triggered when user update the property
        /// </summary>
        private static void PropertyUpdatedHandler(object sender, EvlerioPropertyUpdatedEventArgs e)
        {
            // Both the event args and their property data must be present. Otherwise the edit is
            // logged and dropped without touching any object.
            if (e == null || e._propertyData == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PropertyEditor->PropertyUpdatedHandler: Property Data is null");
                return;
            }

            // Without a selection there is nothing to apply the edit to, so the handler logs and
            // returns before starting any multiple-edit.
            if (_selectedObjectList == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PropertyEditor->PropertyUpdatedHandler: current editing object is null");
                return;
            }


            if (_selectedObjectList != null)
            {
                // The multiple-edit bracket is opened and later closed only on the first element.
                // If that element is null, neither StartObjectMultipleEdit call is made, though
                // the other objects are still updated.
                if (_selectedObjectList.Count > 0 && _selectedObjectList[0] != null)
                {
                    ((EvlerioBaseObject)_selectedObjectList[0]).StartObjectMultipleEdit(true);
                }

                // The same property data is applied to every selected object, so one user edit
                // changes all of them together. As in the reload, each element is cast to
                // EvlerioBaseObject and throws InvalidCastException if it is anything else.
                foreach (EvlerioBaseObject item in _selectedObjectList)
                {
                    // Null entries are skipped, so a null in the list never stops the edit from
                    // reaching the remaining objects.
                    if (item == null) continue;
                    // An object is redrawn with RefreshObject only when UpdatePropertyAtributes
                    // returns true, so objects that do not take this property are left untouched.
                    if (item.UpdatePropertyAtributes(e._propertyData) == true)
                    {
                        item.RefreshObject();
                    }
                }

                // Closes the bracket with false on the same first element that opened it, after
                // every object has had the update applied.
                if (_selectedObjectList.Count > 0 && _selectedObjectList[0] != null)
                {
                    ((EvlerioBaseObject)_selectedObjectList[0]).StartObjectMultipleEdit(false);
                }

            }
            // Runs whenever the guards pass, even if no object accepted the change. It rebuilds
            // the shared collection from the objects so the editor shows their values after the
            // edit.
            reloadPropertyEditor();
        }
        #endregion

        /// <summary>
        /// Resets only the main stack reference. The property collection, selection list, flags and
        /// widget fields all keep their values.
        /// </summary>
        public static void Cleanup()
        {
            _editorMainStack = null;
        }

    }
}
