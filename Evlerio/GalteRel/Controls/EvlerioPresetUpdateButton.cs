/*
 * Shows the name of the last offline preset applied to the project and, in design state, lets the
 * user push that preset to every device after an OK/Cancel prompt. The constructor loads the
 * template and minimum size, and OnApplyTemplate fetches the three template parts, wires the
 * button and subscribes to the project preset's modified and applied events.
 * systemPreset_PresetModifiedHandler is the single refresh path, also run from SetEditingState and
 * right after subscribing. SwitchObjectTemplate drops the part references so the next template
 * pass fetches them again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Systems;

namespace Evlerio.GalteRel.Controls {
    /// <summary>
    /// Control button that writes the current offline design preset to every device after the user
    /// confirms.
    /// </summary>
    public class EvlerioPresetUpdateButton : BaseControl {
        #region Static placeholder names
        /// <summary>
        /// Resource key for the ControlTemplate loaded in the constructor; the as-cast leaves
        /// Template null if the resource is not a ControlTemplate.
        /// </summary>
        private const string EVLERIO_TEMPLATE    = "ControlPresetUpdateButtonTemplate";
        private const int DEFAULT_COMPONENT_WIDTH  = 30;
        private const int DEFAULT_COMPONENT_HEIGHT = 30;
        private const string XPART_PRESET_BUTTON            = "XPART_PresetButton";
        private const string XPART_PRESET_NAME              = "XPART_PresetName";
        /// <summary>
        /// This Thumb is made Visible whenever the display falls back to the initial text, and
        /// Hidden when a real preset name is shown.
        /// </summary>
        private const string XPART_PRESET_DISABLE           = "XPART_Disable_Thumb";
        #endregion

        #region Module Protected variables
        /// <summary>
        /// Set only in OnApplyTemplate from the project container; while it is null, both the click
        /// handler and the refresh handler return without doing anything.
        /// </summary>
        private SystemPreset  _systemPreset = null;
        private Button 		_presetButton   = null;
        private TextBlock 		_presetName     = null;
        private Thumb           _presetDisable  = null;
        #endregion

        #region Class Constructor
        public EvlerioPresetUpdateButton() : base() {
            Template = this.FindResource(EVLERIO_TEMPLATE) as ControlTemplate;

            // Minimum size is 30 by 30 and is set before any template pass.
            _componentMinWidth   = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight  = DEFAULT_COMPONENT_HEIGHT;
            _dspControlPoint     = false;
            _requireExportMappedString = false;
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Both overloads set the object type before the base call so the base sees the preset
        /// update type.
        /// </summary>
        public override void InitializeNetwork(UInt64 deviceID, UInt32 modType, string moduleName, UInt16 moduleID, UInt16 paramID) {
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_PRESET_UPDATE_BUTTON;
            base.InitializeNetwork(deviceID, modType, moduleName, moduleID, paramID);

        }
        public override void InitializeNetwork(EvlerioDSPParameterID controlData) {
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_PRESET_UPDATE_BUTTON;
            base.InitializeNetwork(controlData);
        }

        public override  void OnApplyTemplate() {
            if (_presetButton == null) {
                _presetButton = GetTemplateChild(XPART_PRESET_BUTTON) as Button;
            }
            if (_presetName == null) {
                _presetName = GetTemplateChild(XPART_PRESET_NAME) as TextBlock;
            }
            if (_presetDisable == null) {
                _presetDisable = GetTemplateChild(XPART_PRESET_DISABLE) as Thumb;
            }
            base.OnApplyTemplate();
            if (_presetButton != null) {
                // This subscription runs on every template pass, including passes that reuse an
                // already fetched button.
                _presetButton.Click += new RoutedEventHandler(presetActionHandler);
            }

            if (_presetDisable != null) {
                // The thumb starts hidden; the refresh below decides its final visibility.
                _presetDisable.Visibility = Visibility.Hidden;
            }

            // The display is refreshed immediately so it is correct before any preset event
            // arrives.
            if (_projectContainer != null) {
                _systemPreset = _projectContainer.GetProjectPreset();
                if (_systemPreset != null) {
                    _systemPreset.PresetModified += new ObjectSelectedEventHandler(systemPreset_PresetModifiedHandler);
                    // Applied and modified both trigger the same refresh.
                    _systemPreset.PresetApplied  += new ObjectSelectedEventHandler(systemPreset_PresetModifiedHandler);
                    // The handler ignores sender and args, so passing null forces an immediate
                    // refresh.
                    systemPreset_PresetModifiedHandler(null, null);
                }
            }
        }

        /// <summary>
        /// Clearing the parts makes the next OnApplyTemplate fetch them from the new template.
        /// </summary>
        public override void SwitchObjectTemplate(string newTemplate) {
            base.SwitchObjectTemplate(newTemplate);
            _presetButton	= null;
            _presetName     = null;
            _presetDisable  = null;
        }

        public override  void RefreshObject() {
            base.RefreshObject();
            if (_presetName != null) {
                // Brush and font size come from base-class state that base.RefreshObject has just
                // handled.
                _presetName.Foreground      = _textColorBrush;
                _presetName.FontSize        = _compFontSize;
            }
        }

        public override void SetEditingState(bool edit) {
            base.SetEditingState(edit);
            // The refresh reads _editing, so it runs after the base call to pick up the new state.
            systemPreset_PresetModifiedHandler(null, null);
        }
        #endregion

        #region Event handling for GUI
        /// <summary>
        /// The action runs only in design state; online clicks do nothing.
        /// </summary>
        private void presetActionHandler(object sender, RoutedEventArgs e) {
            if (_projectContainer == null || _systemPreset == null) return;
            
            if (_editing) {
                // The same preset the display shows is the one offered; its name fills the
                // placeholder in the confirmation text.
                uint preset = _systemPreset.GetLastAppliedOfflinePreset();
                string message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.PROJECT_UPDATE_PRESET), _systemPreset.GetPresetName(preset));
                // Cancel leaves the devices unchanged.
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(message)) {
                    _projectContainer.UpdatePresetForAllDevices(preset);
                }
            }
        }

        private void systemPreset_PresetModifiedHandler(object sender, EvlerioObjectEditingEventArgs e) {
            // All four references must exist, so before the template parts are found the display
            // is left untouched.
            if (_systemPreset != null && _presetButton != null && _presetName != null && _presetDisable != null) {
                uint preset = _systemPreset.GetLastAppliedOfflinePreset();
                string presetName =  _systemPreset.GetLastAppliedOfflinePresetName();
                // Only presets 0 to 69 count as real, so 70, set when going online or after
                // pulling device data, shows the initial text and the disable thumb; the unsigned
                // value is never below 0.
                if (_editing && preset >= 0 && preset < EvlerioConstant.X_MAX_DEVICE_PRESET) {
                    // For example, with editing on and a preset in range named "Hall", the name is
                    // placed into the update format string and the thumb is hidden.
                    _presetName.Text = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.PROJECT_PRESET_NAME_UPDATE), presetName);
                    _presetDisable.Visibility = Visibility.Hidden;
                } else {
                    _presetName.Text = EvlerioLiteral.GetString(EvlerioLiteralID.PROJECT_PRESET_NAME_INITIAL);
                    _presetDisable.Visibility = Visibility.Visible;
                }
                
            }
        }
        #endregion
    }
}
