/*
 * Fills the property editor's input fields from the property list of the current selection, then
 * refreshes the editor. After clearing the editor, the method walks the property entries and skips
 * null entries. When several objects are edited together, it also skips entries that are not
 * marked as multi-edit capable. A switch on the property type picks one field. Each case reads the
 * value into a shared scratch local, turns on that field's group-visibility flag, sets editability
 * from the read-only flag, and shows either the value or a mixed-data marker. The fields and flags
 * are static, so every editor instance shares them, and RefreshPropertyEditor runs once at the end
 * with everything already set.
 */
using System;
namespace Evlerio.GalteRel.Editors
{
	using System.Windows;
	using System.Windows.Controls;

	using Evlerio.Utilities;


    /// <summary>
    /// Contains routines for NewPropertyEditor class.
    /// </summary>
    public partial class NewPropertyEditor : Control
    {
        # region EvlerioSystemProperties
                    
        /// <summary>
        /// Method for loading selected object's property editor.
        /// </summary>
        /// <param name="propertyList">A reference to EvlerioSystemProperties.</param>
        public static void LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            // Holds the property entry being handled in the current loop pass. The locals below
            // are scratch values, one per value shape: text, flag, string list, integer, ushort,
            // double, date and ushort array. Each switch case reads into one of them by ref, and
            // the type of that local picks which GetPropertyData form is used.
            EvlerioPropertyData propertydata;
            // Shared by every text-valued case and never reset between loop passes. It holds
            // whatever the most recent GetPropertyData(ref name) call left in it.
            // SCHEDULE_RECURRING_TYPE reads it again after choosing between value and marker.
            string name = null;
            // Used by the boolean cases: reverse status, container read-only, auto logout and
            // timeout logout.
            bool value = false;
            // Used by the cases that carry a string list: container allowed sizes, control
            // description list and schedule preset choices.
            string[] listvalue = null;
            // Used by every integer-valued case, including coordinates, sizes, line thickness,
            // font size, DSP numbers, container dimensions and third-party raw limits.
            int coordsValue = 0;
            // Used only by OBJECT_ID, which reads a ushort identifier.
            ushort sizeValue = 0;
            // Used only by the four SCHEMATIC_* percentage cases.
            double valueDouble = 0.0;
            // Starts at DateTime.MinValue and is shared by the schedule date, time and end-date
            // cases.
            DateTime dateTime = DateTime.MinValue;
            // Used only by the three DSP_ALLOW_* cases. Each of them passes the array to a field
            // as its list of selectable values.
            ushort[] arrayValue = null;
            // Stays false until the selection is asked at the line after the property list is
            // fetched. The null-list path therefore never reads it.
            bool isMultiEdit = false;
            
            // With no property list there is nothing to load. The editor is cleared and refreshed,
            // so it shows an empty state, and the method returns before any group flag is set.
            if (propertyList == null)
            {
                // Clearing comes before the refresh, so the refresh sees the cleared fields rather
                // than those of the earlier selection.
                ClearPropertyObject();
                RefreshPropertyEditor();
                return;
            }

            // Runs before anything is read, so each load starts from the cleared state instead of
            // layering new values over the previous selection's values.
            ClearPropertyObject();

            // This array may be null. The guard below then skips the whole loop, but the final
            // refresh still runs, which leaves the editor in its cleared state.
            EvlerioPropertyData[] _properties = propertyList.GetPropertyList();

            // Asked once per load. The same answer drives the filter on each entry and the choice
            // between value and mixed-data marker inside every case.
            isMultiEdit = propertyList.IsMultipleEdit();

            if (_properties != null)
            {
                // The length is read once before looping. The loop walks entries by index in list
                // order, and that order matters where two property types write to the same field.
                int length = _properties.Length;
                for (int index = 0; index < length; index++)
                {
                    propertydata = _properties[index];

                    // A null slot in the array is skipped silently. The rest of the list still
                    // loads.
                    if (propertydata == null)
                        continue;

                    // When several objects are selected, only properties flagged as multi-edit
                    // capable are shown. For example, with two objects selected, an entry whose
                    // IsPropertyMultiEdit returns false is skipped, and its field keeps the
                    // cleared state.
                    if (isMultiEdit && !propertydata.IsPropertyMultiEdit())
                        continue;

                    // Type values with no matching case fall through the switch and load nothing.
                    // Inside a case, "continue" jumps to the next loop pass. Nothing follows the
                    // switch within the loop, so it has the same effect as break: the entry is
                    // dropped when its field is null.
                    switch (propertydata.GetPropertyType())
                    {
                        // This case matches the zero value of EvlerioPropertyType. It is treated
                        // as an unset type and only logged, so no field is filled.
                        case default(EvlerioPropertyType):
                            {
                                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PropertyEditor->LoadPropertyAttributes: Unknown Property Type Detected");
                            } break;
                        // The object name field is the only one here that can get a unique-name
                        // check. It belongs to the identity group, together with type and ID.
                        case EvlerioPropertyType.OBJECT_NAME:
                            {
                                // If the name field is null, the entry is skipped before its value
                                // is read or its group flag is set, so the identity group is not
                                // turned on by this entry.
                                if (_propertyName == null)
                                    continue;

                                // Reads the stored name by ref into the shared text local.
                                propertydata.GetPropertyData(ref name);
                                _visibleGroupIdentity = true;
                                // Initial editability mirrors the property's read-only flag. The
                                // unique-check branch below can still switch it off.
                                _propertyName.SetEditable(!propertydata.IsPropertyReadOnly());

                                // If the selected objects disagree on the name, the field shows
                                // the mixed-data marker instead of any one object's name.
                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyName.SetMultipleDataValue();
                                }
                                else
                                {
                                    // Null and empty names both reach the field as an empty
                                    // string. For example, null becomes "", while "Amp1" passes
                                    // through unchanged.
                                    _propertyName.SetTextValue(name == null || name == "" ? "" : name);
                                }

                                // This step comes after the first SetEditable so that it wins. A
                                // name that must be unique cannot be typed into several objects at
                                // once, so in multi-edit mode the field is locked even when the
                                // property is not read-only.
                                if (isMultiEdit && propertydata.IsPropertyCheckUnique())
                                {
                                    _propertyName.SetEditable(false);
                                }

                                // The unique-name check object is handed to the field whether one
                                // object or several are selected.
                                if (propertydata.IsPropertyCheckUnique())
                                {
                                    _propertyName.SetUniqueNameCheck(propertydata.GetPropertyCheckUniqueNameObject());
                                }
                            } break;
                        // Type, manufacturer, model override and image follow a stricter rule than
                        // most cases. In any multi-edit they show the mixed-data marker and are
                        // locked, even when every selected object holds the same value.
                        case EvlerioPropertyType.OBJECT_TYPE:
                            {
                                if (_propertyType == null)
                                    continue;

                                // The value is read even in multi-edit mode, where the field never
                                // shows it.
                                propertydata.GetPropertyData(ref name);
                                _visibleGroupIdentity = true;
                                _propertyType.SetEditable(!propertydata.IsPropertyReadOnly());

                                // Checks only isMultiEdit, not IsPropertySameData. Two objects of
                                // identical type therefore still show the marker.
                                if (isMultiEdit)
                                {
                                    _propertyType.SetEditable(false);
                                    _propertyType.SetMultipleDataValue();
                                }
                                else
                                {
                                    // Normalises null to an empty string, the same way the name
                                    // case does.
                                    _propertyType.SetTextValue(name == null || name == "" ? "" : name);
                                }
                            } break;
                        // The object ID is read as a ushort and shown through the numeric
                        // SetTextValue form.
                        case EvlerioPropertyType.OBJECT_ID:
                            {
                                if (_propertyObjectID == null)
                                    continue;

                                // Reads into sizeValue, the only case that uses this local.
                                propertydata.GetPropertyData(ref sizeValue);
                                _visibleGroupIdentity = true;
                                _propertyObjectID.SetEditable(!propertydata.IsPropertyReadOnly());

                                // Unlike the name case, differing IDs also lock the field. Two
                                // objects with IDs 3 and 7 show the marker and cannot be edited
                                // together.
                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyObjectID.SetEditable(false);
                                    _propertyObjectID.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyObjectID.SetTextValue(sizeValue);
                                }
                            } break;
                        // Manufacturer and model override both turn on the manufacturer group.
                        // Either one alone is enough to make that group visible.
                        case EvlerioPropertyType.OBJECT_MANUFACTURER:
                            {
                                if (_propertyManufacturer == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupManufacturer = true;
                                _propertyManufacturer.SetEditable(!propertydata.IsPropertyReadOnly());

                                // Any multi-edit locks the field and shows the marker, the same as
                                // the type case.
                                if (isMultiEdit)
                                {
                                    _propertyManufacturer.SetEditable(false);
                                    _propertyManufacturer.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyManufacturer.SetTextValue(name == null || name == "" ? "" : name);
                                }
                            } break;
                        // The model override is read as text and shares the manufacturer group
                        // flag.
                        case EvlerioPropertyType.OBJECT_MODEL_OVERRIDE:
                            {
                                if (_propertyModel == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupManufacturer = true;
                                _propertyModel.SetEditable(!propertydata.IsPropertyReadOnly());

                                // As with manufacturer, the marker appears in multi-edit
                                // regardless of whether the values match.
                                if (isMultiEdit)
                                {
                                    _propertyModel.SetEditable(false);
                                    _propertyModel.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyModel.SetTextValue(name == null || name == "" ? "" : name);
                                }
                            } break;
                        // X, Y, width and height each read an integer into coordsValue and turn on
                        // the position group. When the values differ, the field shows the marker
                        // but stays editable according to the read-only flag.
                        case EvlerioPropertyType.OBJECT_X:
                            {
                                if (_propertyX == null)
                                    continue;

                                // coordsValue is reused for every integer case, so each case reads
                                // it fresh just before using it.
                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupPosition = true;
                                _propertyX.SetEditable(!propertydata.IsPropertyReadOnly());

                                // For example, two objects at X=10 and X=40 give the marker. Two
                                // objects both at X=10 show 10.
                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyX.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyX.SetTextValue(coordsValue);
                                }
                            } break;
                        // Same pattern as X, written to the Y field.
                        case EvlerioPropertyType.OBJECT_Y:
                            {
                                if (_propertyY == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupPosition = true;
                                _propertyY.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyY.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyY.SetTextValue(coordsValue);
                                }
                            } break;
                        // Width follows the position pattern: an integer in coordsValue and the
                        // marker for differing values.
                        case EvlerioPropertyType.OBJECT_WIDTH:
                            {
                                if (_propertyWidth == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupPosition = true;
                                _propertyWidth.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyWidth.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyWidth.SetTextValue(coordsValue);
                                }
                            } break;
                        // Height follows the same position pattern as X, Y and width.
                        case EvlerioPropertyType.OBJECT_HEIGHT:
                            {
                                if (_propertyHeight == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupPosition = true;
                                _propertyHeight.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyHeight.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyHeight.SetTextValue(coordsValue);
                                }
                            } break;
                        // Text color and object color turn on the appearance group. The text is
                        // passed straight to SetColorValue, without the null-to-empty step the
                        // name cases use.
                        case EvlerioPropertyType.OBJECT_TEXT_COLOR:
                            {
                                if (_propertyTextColor == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupAppearance = true;
                                _propertyTextColor.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyTextColor.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyTextColor.SetColorValue(name);
                                }
                            } break;
                        // Same color pattern as text color, written to the object color field.
                        case EvlerioPropertyType.OBJECT_COLOR:
                            {
                                if (_propertyObjectColor == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupAppearance = true;
                                _propertyObjectColor.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyObjectColor.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyObjectColor.SetColorValue(name);
                                }
                            } break;
                        // Line thickness is read as an integer but turns on the rectangle group,
                        // not the appearance group. It is shown through SetIOValue rather than
                        // SetTextValue.
                        case EvlerioPropertyType.OBJECT_LINE_THICKNESS:
                            {
                                if (_propertyObjectLineThickness == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupRectangle = true;
                                _propertyObjectLineThickness.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyObjectLineThickness.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyObjectLineThickness.SetIOValue(coordsValue);
                                }
                            } break;
                        // Font size is an integer shown with SetIOValue. It joins the appearance
                        // group with the two color fields.
                        case EvlerioPropertyType.OBJECT_FONT_SIZE:
                            {
                                if (_propertyFontSize == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupAppearance = true;
                                _propertyFontSize.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyFontSize.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyFontSize.SetIOValue(coordsValue);
                                }
                            } break;
                        // The input-number field is also written by DSP_ALLOW_INPUT further down.
                        // This case sets its current value, while that case sets its list of
                        // allowed choices.
                        case EvlerioPropertyType.DSP_NUM_INPUT:
                            {
                                if (_propertyNumInput == null)
                                    continue;

                                // The current input number is read as an integer.
                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupIO = true;
                                _propertyNumInput.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyNumInput.SetMultipleDataValue();
                                }
                                else
                                {
                                    // SetIOValue receives the integer. The allowed-choice list for
                                    // the same field comes from a separate property entry.
                                    _propertyNumInput.SetIOValue(coordsValue);
                                }
                            } break;
                        // Shares its field with DSP_ALLOW_OUTPUT, in the same value-and-choices
                        // arrangement as the input case.
                        case EvlerioPropertyType.DSP_NUM_OUTPUT:
                            {
                                if (_propertyNumOutput == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupIO = true;
                                _propertyNumOutput.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyNumOutput.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyNumOutput.SetIOValue(coordsValue);
                                }
                            } break;
                        // Frequency turns on the frequency band group and shares its field with
                        // DSP_ALLOW_FREQUENCY.
                        case EvlerioPropertyType.DSP_NUM_FREQUENCY:
                            {
                                if (_propertyNumFrequency == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupFrequencyBand = true;

                                // Whichever of DSP_NUM_FREQUENCY and DSP_ALLOW_FREQUENCY comes
                                // later in the list makes the final SetEditable call on this
                                // shared field.
                                _propertyNumFrequency.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyNumFrequency.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyNumFrequency.SetIOValue(coordsValue);
                                }
                            } break;
                        // The label is shown as raw text. A null string reaches SetTextValue
                        // unchanged, since there is no null-to-empty step here.
                        case EvlerioPropertyType.OBJECT_LABEL:
                            {
                                if (_propertyLabel == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupLabel = true;
                                _propertyLabel.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyLabel.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyLabel.SetTextValue(name);
                                }
                            } break;
                        // The threshold is read and shown as text, not as a number, and it belongs
                        // to the LED group together with the LED color.
                        case EvlerioPropertyType.OBJECT_VALUE_THRESHOLD:
                            {
                                if (_propertyThreshold == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupLed = true;
                                _propertyThreshold.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyThreshold.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyThreshold.SetTextValue(name);
                                }
                            } break;
                        // LED color uses SetColorValue, like the other color cases, and shares the
                        // LED group flag with the threshold.
                        case EvlerioPropertyType.OBJECT_LED_COLOR:
                            {
                                if (_propertyLedColor == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupLed = true;
                                _propertyLedColor.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyLedColor.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyLedColor.SetColorValue(name);
                                }
                            } break;
                        // Reverse status is a boolean shown with SetBooleanValue. Differing values
                        // across the selection show the marker.
                        case EvlerioPropertyType.OBJECT_REVERSE_STATUS:
                            {
                                if (_propertyReveseStatus == null)
                                    continue;

                                // Reads into the shared bool local, which the container read-only
                                // and logout cases reuse.
                                propertydata.GetPropertyData(ref value);
                                _visibleGroupReverseStatus = true;
                                _propertyReveseStatus.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyReveseStatus.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyReveseStatus.SetBooleanValue(value);
                                }
                            } break;
                        // The image file name follows the strict rule: any multi-edit shows the
                        // marker and locks the field.
                        case EvlerioPropertyType.OBJECT_IMAGE:
                            {
                                if (_propertyImageFilename == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupImage = true;
                                _propertyImageFilename.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit)
                                {
                                    _propertyImageFilename.SetEditable(false);
                                    _propertyImageFilename.SetMultipleDataValue();
                                }
                                else
                                {
                                    // A null or empty file name reaches the field as an empty
                                    // string.
                                    _propertyImageFilename.SetTextValue(name == null || name == "" ? "" : name);
                                }
                            } break;
                        // Loads the list of allowed input numbers into the same field
                        // DSP_NUM_INPUT fills with the current value. SetEditable runs in both
                        // cases, so the entry that comes later in the list decides editability.
                        // For example, a read-only DSP_NUM_INPUT followed by a writable
                        // DSP_ALLOW_INPUT leaves the field editable.
                        case EvlerioPropertyType.DSP_ALLOW_INPUT:
                            {
                                if (_propertyNumInput == null)
                                    continue;

                                // Reads a ushort array of choices by ref into arrayValue.
                                propertydata.GetPropertyData(ref arrayValue);
                                _visibleGroupIO = true;
                                _propertyNumInput.SetEditable(!propertydata.IsPropertyReadOnly());

                                // When the choice lists differ across the selection, the field
                                // gets a null choice list instead of the mixed-data marker this
                                // field gets for its value.
                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyNumInput.SetSelectionValues(null);
                                }
                                else
                                {
                                    // Passes the array of choices itself to the field.
                                    _propertyNumInput.SetSelectionValues(arrayValue);
                                }
                            } break;
                        // Same allowed-choices pattern as the input case, applied to the output
                        // field shared with DSP_NUM_OUTPUT.
                        case EvlerioPropertyType.DSP_ALLOW_OUTPUT:
                            {
                                if (_propertyNumOutput == null)
                                    continue;

                                propertydata.GetPropertyData(ref arrayValue);
                                _visibleGroupIO = true;
                                _propertyNumOutput.SetEditable(!propertydata.IsPropertyReadOnly());

                                // Differing choice lists become a null list, as with allowed
                                // inputs.
                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyNumOutput.SetSelectionValues(null);
                                }
                                else
                                {
                                    _propertyNumOutput.SetSelectionValues(arrayValue);
                                }
                            } break;
                        // Allowed frequencies go into the field DSP_NUM_FREQUENCY fills, and turn
                        // on the frequency band group.
                        case EvlerioPropertyType.DSP_ALLOW_FREQUENCY:
                            {
                                if (_propertyNumFrequency == null)
                                    continue;

                                propertydata.GetPropertyData(ref arrayValue);
                                _visibleGroupFrequencyBand = true;
                                _propertyNumFrequency.SetEditable(!propertydata.IsPropertyReadOnly());

                                // Differing frequency lists become a null selection list.
                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyNumFrequency.SetSelectionValues(null);
                                }
                                else
                                {
                                    _propertyNumFrequency.SetSelectionValues(arrayValue);
                                }
                            } break;
                        // Max, min, step and value all turn on the value-limit group and are read
                        // and shown as text, so no numeric parsing happens here.
                        case EvlerioPropertyType.OBJECT_VALUE_MAX:
                            {
                                if (_propertyValueMax == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupValueLimit = true;
                                _propertyValueMax.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyValueMax.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyValueMax.SetTextValue(name);
                                }
                            } break;
                        // Minimum limit, text-valued, following the same pattern as the maximum.
                        case EvlerioPropertyType.OBJECT_VALUE_MIN:
                            {
                                if (_propertyValueMin == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupValueLimit = true;
                                _propertyValueMin.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyValueMin.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyValueMin.SetTextValue(name);
                                }
                            } break;
                        // Step size, also carried as text in the value-limit group.
                        case EvlerioPropertyType.OBJECT_VALUE_STEP:
                            {
                                if (_propertyValueStep == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupValueLimit = true;
                                _propertyValueStep.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyValueStep.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyValueStep.SetTextValue(name);
                                }
                            } break;
                        // The current value of the limit group, carried as text.
                        case EvlerioPropertyType.OBJECT_VALUE_VALUE:
                            {
                                if (_propertyValueValue == null)
                                    continue;

                                // Here the group flag is set before the value is read. Neither
                                // step depends on the other, so the order has no effect.
                                _visibleGroupValueLimit = true;
                                propertydata.GetPropertyData(ref name);
                                _propertyValueValue.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyValueValue.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyValueValue.SetTextValue(name);
                                }
                            } break;
                        // The component resource fields hold MIPs and three memory figures as
                        // text. The schematic totals further down use doubles and a different
                        // group.
                        case EvlerioPropertyType.SCHEMATIC_COMPONENT_MIPS:
                            {
                                if (_propertyComponentMIPs == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupComponentResource = true;
                                _propertyComponentMIPs.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyComponentMIPs.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyComponentMIPs.SetTextValue(name);
                                }
                            } break;
                        // First memory figure of the component resource group.
                        case EvlerioPropertyType.SCHEMATIC_COMPONENT_MEMORY1:
                            {
                                if (_propertyComponentMemory1 == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupComponentResource = true;
                                _propertyComponentMemory1.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyComponentMemory1.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyComponentMemory1.SetTextValue(name);
                                }
                            } break;
                        // Second memory figure of the component resource group.
                        case EvlerioPropertyType.SCHEMATIC_COMPONENT_MEMORY2:
                            {
                                if (_propertyComponentMemory2 == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupComponentResource = true;
                                _propertyComponentMemory2.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyComponentMemory2.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyComponentMemory2.SetTextValue(name);
                                }
                            } break;
                        // Third memory figure of the component resource group.
                        case EvlerioPropertyType.SCHEMATIC_COMPONENT_MEMORY3:
                            {
                                if (_propertyComponentMemory3 == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupComponentResource = true;
                                _propertyComponentMemory3.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyComponentMemory3.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyComponentMemory3.SetTextValue(name);
                                }
                            } break;
                        // Cable type and cable ID turn on the cable group and normalise null to an
                        // empty string before display.
                        case EvlerioPropertyType.LINK_CABLE_TYPE:
                            {
                                if (_propertyLinkCableType == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupCable = true;
                                _propertyLinkCableType.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyLinkCableType.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyLinkCableType.SetTextValue(name == null || name == "" ? "" : name);
                                }
                            } break;
                        // The cable ID is read as text, not as a number.
                        case EvlerioPropertyType.LINK_CABLE_ID:
                            {
                                if (_propertyLinkCableID == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupCable = true;
                                _propertyLinkCableID.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyLinkCableID.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyLinkCableID.SetTextValue(name == null || name == "" ? "" : name);
                                }
                            } break;
                        // Source, destination and propagate labels turn on the link group and
                        // normalise null to an empty string.
                        case EvlerioPropertyType.LINK_SOURCE_LABEL:
                            {
                                if (_propertyLinkSourceLabel == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupLink = true;
                                _propertyLinkSourceLabel.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyLinkSourceLabel.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyLinkSourceLabel.SetTextValue(name == null || name == "" ? "" : name);
                                }
                            } break;
                        // Destination label of the link, in the same pattern as the source label.
                        case EvlerioPropertyType.LINK_DEST_LABEL:
                            {
                                if (_propertyLinkDestLabel == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupLink = true;
                                _propertyLinkDestLabel.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyLinkDestLabel.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyLinkDestLabel.SetTextValue(name == null || name == "" ? "" : name);
                                }

                            } break;
                        // Third link label, written to _propertyLinkPropergateLabel with the same
                        // normalisation.
                        case EvlerioPropertyType.LINK_PROPERGATE_LABEL:
                            {
                                if (_propertyLinkPropergateLabel == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupLink = true;
                                _propertyLinkPropergateLabel.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyLinkPropergateLabel.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyLinkPropergateLabel.SetTextValue(name == null || name == "" ? "" : name);
                                }

                            } break;
                        // The schematic resource values are doubles shown as percentages. These
                        // four cases set no editability and have no mixed-data branch, so in
                        // multi-edit the value read for the shared entry is shown as is.
                        case EvlerioPropertyType.SCHEMATIC_MIPS:
                            {
                                if (_propertySchematicMIPs == null)
                                    continue;

                                propertydata.GetPropertyData(ref valueDouble);
                                _visibleGroupSchematicResource = true;
                                // SetPercentageValue receives the raw double. Any scaling or
                                // formatting happens inside the field.
                                _propertySchematicMIPs.SetPercentageValue(valueDouble);
                            } break;
                        // First schematic memory percentage, in the same pattern as MIPS.
                        case EvlerioPropertyType.SCHEMATIC_MEMORY1:
                            {
                                if (_propertySchematicMemory1 == null)
                                    continue;

                                propertydata.GetPropertyData(ref valueDouble);
                                _visibleGroupSchematicResource = true;
                                _propertySchematicMemory1.SetPercentageValue(valueDouble);
                            } break;
                        // Second schematic memory percentage.
                        case EvlerioPropertyType.SCHEMATIC_MEMORY2:
                            {
                                if (_propertySchematicMemory2 == null)
                                    continue;

                                propertydata.GetPropertyData(ref valueDouble);
                                _visibleGroupSchematicResource = true;
                                _propertySchematicMemory2.SetPercentageValue(valueDouble);
                            } break;
                        // Third schematic memory percentage.
                        case EvlerioPropertyType.SCHEMATIC_MEMORY3:
                            {
                                if (_propertySchematicMemory3 == null)
                                    continue;

                                propertydata.GetPropertyData(ref valueDouble);
                                _visibleGroupSchematicResource = true;
                                _propertySchematicMemory3.SetPercentageValue(valueDouble);
                            } break;

                        // Loads the allowed container sizes as a string list into the same field
                        // that CONTAINER_SIZE fills with the chosen size. The later entry's
                        // SetEditable decides editability.
                        case EvlerioPropertyType.CONTAINER_ALLOW_SIZE:
                            {
                                if (_propertyContainerSize == null)
                                    continue;

                                propertydata.GetPropertyData(ref listvalue);
                                _visibleGroupContainer = true;
                                _propertyContainerSize.SetEditable(!propertydata.IsPropertyReadOnly());

                                // Differing size lists become a null choice list.
                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyContainerSize.SetSelectionValues(null);
                                }
                                else
                                {
                                    _propertyContainerSize.SetSelectionValues(listvalue);
                                }
                            } break;
                        // Sets the chosen size on the shared container size field through
                        // SetStringValue rather than SetTextValue.
                        case EvlerioPropertyType.CONTAINER_SIZE:
                            {
                                if (_propertyContainerSize == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupContainer = true;
                                _propertyContainerSize.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyContainerSize.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyContainerSize.SetStringValue(name);
                                }
                            } break;
                        // Container width and height are integers shown with the numeric
                        // SetTextValue form.
                        case EvlerioPropertyType.CONTAINER_WIDTH:
                            {
                                if (_propertyContainerWidth == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupContainer = true;
                                _propertyContainerWidth.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyContainerWidth.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyContainerWidth.SetTextValue(coordsValue);
                                }
                            } break;
                        // Container height follows the same integer pattern as width.
                        case EvlerioPropertyType.CONTAINER_HEIGHT:
                            {
                                if (_propertyContainerHeight == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroupContainer = true;
                                _propertyContainerHeight.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyContainerHeight.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyContainerHeight.SetTextValue(coordsValue);
                                }
                            } break;
                        // The container read-only flag is a boolean with no mixed-data branch, so
                        // SetBooleanValue always receives the value read for this entry.
                        case EvlerioPropertyType.CONTAINER_READONLY:
                            {
                                if (_propertyContainerReadOnly == null)
                                    continue;

                                propertydata.GetPropertyData(ref value);
                                _visibleGroupContainer = true;
                                _propertyContainerReadOnly.SetEditable(!propertydata.IsPropertyReadOnly());
                                _propertyContainerReadOnly.SetBooleanValue(value);
                            } break;
                        // The control group fields are text. When values differ across the
                        // selection, each one is both locked and shown with the marker, even if
                        // the property itself is writable.
                        case EvlerioPropertyType.DSP_CONTROL_DEVICE_NAME:
                            {
                                if (_propertyControlDeviceName == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupControl = true;
                                _propertyControlDeviceName.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    // Locking here overrides the editability set two lines above.
                                    _propertyControlDeviceName.SetEditable(false);
                                    _propertyControlDeviceName.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyControlDeviceName.SetTextValue(name);
                                }
                            } break;
                        // Module number, read as text, with the same lock-on-mixed rule.
                        case EvlerioPropertyType.DSP_CONTROL_MOD_NUM:
                            {
                                if (_propertyControlModNum == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupControl = true;
                                _propertyControlModNum.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyControlModNum.SetEditable(false);
                                    _propertyControlModNum.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyControlModNum.SetTextValue(name);
                                }
                            } break;
                        // Module type, following the control group pattern.
                        case EvlerioPropertyType.DSP_CONTROL_MOD_TYPE:
                            {
                                if (_propertyControlModType == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupControl = true;
                                _propertyControlModType.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyControlModType.SetEditable(false);
                                    _propertyControlModType.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyControlModType.SetTextValue(name);
                                }
                            } break;
                        // Module type name, following the control group pattern.
                        case EvlerioPropertyType.DSP_CONTROL_MOD_TYPE_NAME:
                            {
                                if (_propertyControlModTypeName == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupControl = true;
                                _propertyControlModTypeName.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyControlModTypeName.SetEditable(false);
                                    _propertyControlModTypeName.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyControlModTypeName.SetTextValue(name);
                                }
                            } break;
                        // Channel ID is carried as text, not as a number.
                        case EvlerioPropertyType.DSP_CONTROL_CHANNEL_ID:
                            {
                                if (_propertyControlChannelID == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupControl = true;
                                _propertyControlChannelID.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyControlChannelID.SetEditable(false);
                                    _propertyControlChannelID.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyControlChannelID.SetTextValue(name);
                                }
                            } break;
                        // Aux ID, text-valued, in the control group.
                        case EvlerioPropertyType.DSP_CONTROL_AUX_ID:
                            {
                                if (_propertyControlAuxID == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupControl = true;
                                _propertyControlAuxID.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyControlAuxID.SetEditable(false);
                                    _propertyControlAuxID.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyControlAuxID.SetTextValue(name);
                                }
                            } break;
                        // Parameter ID, text-valued, in the control group.
                        case EvlerioPropertyType.DSP_CONTROL_PARAM_ID:
                            {
                                if (_propertyControlParamID == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupControl = true;
                                _propertyControlParamID.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyControlParamID.SetEditable(false);
                                    _propertyControlParamID.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyControlParamID.SetTextValue(name);
                                }
                            } break;
                        // Module name, the last text field of the control group.
                        case EvlerioPropertyType.DSP_CONTROL_MOD_NAME:
                            {
                                if (_propertyControlModName == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupControl = true;
                                _propertyControlModName.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyControlModName.SetEditable(false);
                                    _propertyControlModName.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyControlModName.SetTextValue(name);
                                }
                            } break;
                        // The description list is a string list shown with SetListValue. It turns
                        // on its own control-links group instead of the control group.
                        case EvlerioPropertyType.DSP_CONTROL_DESCRIPTION_LIST:
                            {
                                if (_propertyControlLinks == null)
                                    continue;

                                propertydata.GetPropertyData(ref listvalue);
                                _visibleGroupControlLinks = true;
                                _propertyControlLinks.SetEditable(!propertydata.IsPropertyReadOnly());

                                // Differing lists lock the field and show the marker. This differs
                                // from the allowed-choice cases, which pass a null list.
                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyControlLinks.SetEditable(false);
                                    _propertyControlLinks.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyControlLinks.SetListValue(listvalue);
                                }
                            } break;
                        // The target value is text and turns on the target group.
                        case EvlerioPropertyType.OBJECT_TARGET_VALUE:
                            {
                                if (_propertyTargetValue == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupTarget = true;
                                _propertyTargetValue.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyTargetValue.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyTargetValue.SetTextValue(name);
                                }
                            } break;
                        // The page name is text and turns on the page group.
                        case EvlerioPropertyType.OBJECT_PAGE_NAME:
                            {
                                if (_propertyPageName == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupPage = true;
                                _propertyPageName.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyPageName.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyPageName.SetTextValue(name);
                                }
                            } break;
                        // Loads the preset-name choices into the same field SCHEDULE_PRESET_NAME
                        // fills with the chosen name. The later entry decides editability.
                        case EvlerioPropertyType.SCHEDULE_ALLOW_PRESET_NAME:
                            {
                                if (_propertySchedulePresetName == null)
                                    continue;

                                propertydata.GetPropertyData(ref listvalue);
                                _visibleGroupSchedule = true;
                                _propertySchedulePresetName.SetEditable(!propertydata.IsPropertyReadOnly());

                                // Differing choice lists become a null list.
                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertySchedulePresetName.SetSelectionValues(null);
                                }
                                else
                                {
                                    _propertySchedulePresetName.SetSelectionValues(listvalue);
                                }
                            } break;
                        // Sets the chosen preset name with SetStringValue on the shared schedule
                        // preset field.
                        case EvlerioPropertyType.SCHEDULE_PRESET_NAME:
                            {
                                if (_propertySchedulePresetName == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupSchedule = true;
                                _propertySchedulePresetName.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertySchedulePresetName.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertySchedulePresetName.SetStringValue(name);
                                }
                            } break;
                        // Besides filling the recurring-type field, this case shows or hides the
                        // end-date label and field, depending on whether the type text is
                        // "OneTime".
                        case EvlerioPropertyType.SCHEDULE_RECURRING_TYPE:
                            {
                                if (_propertyScheduleRecurringType == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroupSchedule = true;
                                _propertyScheduleRecurringType.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyScheduleRecurringType.SetMultipleDataValue();
                                }
                                else
                                {
                                    // Sets the recurring type through SetStringValue.
                                    _propertyScheduleRecurringType.SetStringValue(name);
                                }
    							
                                // This compares the name just read, even when the field shows the
                                // mixed-data marker. For example, "Weekly" shows the end date and
                                // "OneTime" hides it. A null name also shows it, because null is
                                // not equal to "OneTime".
                                if (name != "OneTime")
                                {
                                    // The label is a plain WPF element whose Visibility is set
                                    // directly. The date field goes through its own SetVisibility
                                    // method.
                                    _propertyScheduleEndDateLabel.Visibility = Visibility.Visible;
                                    _propertyScheduleEndDate.SetVisibility(Visibility.Visible);
                                }
                                else
                                {
                                    // Collapsed, unlike Hidden, also frees the layout space the
                                    // end-date row would take.
                                    _propertyScheduleEndDateLabel.Visibility = Visibility.Collapsed;
                                    _propertyScheduleEndDate.SetVisibility(Visibility.Collapsed);
                                }
                            } break;
                        // Schedule date, time and end date all read into the shared DateTime local
                        // and show it with SetValue.
                        case EvlerioPropertyType.SCHEDULE_DATE:
                            {
                                if (_propertyScheduleDate == null)
                                    continue;

                                // Reads the stored date by ref into dateTime.
                                propertydata.GetPropertyData(ref dateTime);
                                _visibleGroupSchedule = true;
                                _propertyScheduleDate.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyScheduleDate.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyScheduleDate.SetValue(dateTime);
                                }
                            } break;
                        // Reads the time part into the same DateTime local and writes it to the
                        // time field.
                        case EvlerioPropertyType.SCHEDULE_TIME:
                            {
                                if (_propertyScheduleDate == null)
                                    continue;

                                propertydata.GetPropertyData(ref dateTime);
                                _visibleGroupSchedule = true;
                                _propertyScheduleTime.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyScheduleTime.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyScheduleTime.SetValue(dateTime);
                                }
                            } break;
                        // End date. Its visibility is controlled by the recurring-type case above,
                        // not here.
                        case EvlerioPropertyType.SCHEDULE_END_DATE:
                            {
                                if (_propertyScheduleEndDate == null)
                                    continue;

                                propertydata.GetPropertyData(ref dateTime);
                                _visibleGroupSchedule = true;
                                _propertyScheduleEndDate.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyScheduleEndDate.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyScheduleEndDate.SetValue(dateTime);
                                }
                            } break;
                        // The third-party group mostly carries text. Only the raw max and raw min
                        // cases read integers.
                        case EvlerioPropertyType.CONTROL_3RD_PARTY_NAME:
                            {
                                if (_property3rdPartyName == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroup3rdParty = true;
                                _property3rdPartyName.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _property3rdPartyName.SetMultipleDataValue();
                                }
                                else
                                {
                                    _property3rdPartyName.SetTextValue(name);
                                }
                            } break;
                        // The data type is shown as text.
                        case EvlerioPropertyType.CONTROL_3RD_PARTY_DATA_TYPE:
                            {
                                if (_property3rdPartyDataType == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroup3rdParty = true;
                                _property3rdPartyDataType.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _property3rdPartyDataType.SetMultipleDataValue();
                                }
                                else
                                {
                                    _property3rdPartyDataType.SetTextValue(name);
                                }
                            } break;
                        // The read-only setting is carried as text here, not as a boolean. This
                        // differs from container read-only.
                        case EvlerioPropertyType.CONTROL_3RD_PARTY_READ_ONLY:
                            {
                                if (_property3rdPartyReadOnly == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroup3rdParty = true;
                                _property3rdPartyReadOnly.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _property3rdPartyReadOnly.SetMultipleDataValue();
                                }
                                else
                                {
                                    _property3rdPartyReadOnly.SetTextValue(name);
                                }
                            } break;
                        // The scaled maximum, as text.
                        case EvlerioPropertyType.CONTROL_3RD_PARTY_MAX:
                            {
                                if (_property3rdPartyMax == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroup3rdParty = true;
                                _property3rdPartyMax.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _property3rdPartyMax.SetMultipleDataValue();
                                }
                                else
                                {
                                    _property3rdPartyMax.SetTextValue(name);
                                }
                            } break;
                        // The scaled minimum, as text.
                        case EvlerioPropertyType.CONTROL_3RD_PARTY_MIN:
                            {
                                if (_property3rdPartyMin == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroup3rdParty = true;
                                _property3rdPartyMin.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _property3rdPartyMin.SetMultipleDataValue();
                                }
                                else
                                {
                                    _property3rdPartyMin.SetTextValue(name);
                                }
                            } break;
                        // Raw max and raw min read integers into coordsValue and show them with
                        // the numeric SetTextValue form.
                        case EvlerioPropertyType.CONTROL_3RD_PARTY_RAW_MAX:
                            {
                                if (_property3rdPartyRawMax == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroup3rdParty = true;
                                _property3rdPartyRawMax.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _property3rdPartyRawMax.SetMultipleDataValue();
                                }
                                else
                                {
                                    _property3rdPartyRawMax.SetTextValue(coordsValue);
                                }
                            } break;
                        // Raw minimum, the integer counterpart of the text minimum above.
                        case EvlerioPropertyType.CONTROL_3RD_PARTY_RAW_MIN:
                            {
                                if (_property3rdPartyRawMin == null)
                                    continue;

                                propertydata.GetPropertyData(ref coordsValue);
                                _visibleGroup3rdParty = true;
                                _property3rdPartyRawMin.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _property3rdPartyRawMin.SetMultipleDataValue();
                                }
                                else
                                {
                                    _property3rdPartyRawMin.SetTextValue(coordsValue);
                                }
                            } break;
                        // The toggle setting, as text.
                        case EvlerioPropertyType.CONTROL_3RD_PARTY_TOGGLE:
                            {
                                if (_property3rdPartyToggle == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroup3rdParty = true;
                                _property3rdPartyToggle.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _property3rdPartyToggle.SetMultipleDataValue();
                                }
                                else
                                {
                                    _property3rdPartyToggle.SetTextValue(name);
                                }
                            } break;
                        // The increment setting, as text.
                        case EvlerioPropertyType.CONTROL_3RD_PARTY_INCREMENT:
                            {
                                if (_property3rdPartyIncrement == null)
                                    continue;

                                propertydata.GetPropertyData(ref name);
                                _visibleGroup3rdParty = true;
                                _property3rdPartyIncrement.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _property3rdPartyIncrement.SetMultipleDataValue();
                                }
                                else
                                {
                                    _property3rdPartyIncrement.SetTextValue(name);
                                }
                            } break;
                        // The panel password is read as text and passed to the field like any
                        // other text value.
                        case EvlerioPropertyType.PANEL_PASSWORD:
                            {
                                if (_propertyPasswordPassword == null)
                                    continue;
                                
                                propertydata.GetPropertyData(ref name);
                                _visibleGroupPassword = true;
                                _propertyPasswordPassword.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyPasswordPassword.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyPasswordPassword.SetTextValue(name);
                                }

                            // Here break sits inside the braces, unlike the "} break;" form above.
                            // Both end the case the same way.
                            break;
                        }
                        // Auto logout is a boolean with no mixed-data branch, so SetBooleanValue
                        // always receives the value read.
                        case EvlerioPropertyType.PANEL_AUTO_LOGOUT:
                            {
                               if (_propertyAutoLogout == null)
                                    continue;

                                propertydata.GetPropertyData(ref value);
                                _visibleGroupAutoLogout = true;
                                _propertyAutoLogout.SetEditable(!propertydata.IsPropertyReadOnly());
                                _propertyAutoLogout.SetBooleanValue(value);

                                break;
                        }
                        // Timeout logout also turns on the auto-logout group and, like auto
                        // logout, has no mixed-data branch.
                        case EvlerioPropertyType.PANEL_TIMEOUT_LOGOUT:
                            {
                                if (_propertyTimeoutLogout == null)
                                    continue;

                                propertydata.GetPropertyData(ref value);
                                _visibleGroupAutoLogout = true;
                                _propertyTimeoutLogout.SetEditable(!propertydata.IsPropertyReadOnly());
                                _propertyTimeoutLogout.SetBooleanValue(value);

                                break;
                            }
                            // The project description and note both turn on the project group and
                            // are shown as raw text.
                            case EvlerioPropertyType.PROJECT_DESC:
                            {
                                if (_propertyProjectDesc == null)
                                    continue;
                                
                                propertydata.GetPropertyData(ref name);
                                _visibleGroupProject = true;
                                _propertyProjectDesc.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyProjectDesc.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyProjectDesc.SetTextValue(name);
                                }

                                break;
                            }
                            // The project note, in the same pattern as the description.
                            case EvlerioPropertyType.PROJECT_NOTE:
                            {
                                if (_propertyProjectNote == null)
                                    continue;
                                
                                propertydata.GetPropertyData(ref name);
                                _visibleGroupProject = true;
                                _propertyProjectNote.SetEditable(!propertydata.IsPropertyReadOnly());

                                if (isMultiEdit && !propertydata.IsPropertySameData())
                                {
                                    _propertyProjectNote.SetMultipleDataValue();
                                }
                                else
                                {
                                    _propertyProjectNote.SetTextValue(name);
                                }

                                break;
                            }
                        // These two types share one body through stacked case labels. They are
                        // logged as unexpected for this editor and fill no field.
                        case EvlerioPropertyType.PROPERTY_UPDATED_STATUS:
                        case EvlerioPropertyType.PROPERTY_LAST_UPDATED:
                            {
                                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PropertyEditor->LoadPropertyAttributes: Unexpected Scope Property Type Detected");
                            } break;
                    }
                }
            }
            // Runs once, after every field and group flag for this list has been set. This is also
            // the only refresh on the non-null path, including when the property array was null.
            RefreshPropertyEditor();
        }

        #endregion EvlerioSystemProperties
    }
}
