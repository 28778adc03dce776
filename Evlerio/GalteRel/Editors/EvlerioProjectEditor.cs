/*
 * Drives the top-level project editor, which switches a ProjectContainer between design (offline
 * editing) mode and online mode and keeps the title bar in step with that mode. Initialize
 * subscribes to the container's preset and device-ready events, Cleanup removes them, and
 * OnApplyTemplate looks up the named template parts and sets up the buttons and labels. The
 * mode-switch handlers call GoOnline or GoOffline on the container, flip the base editing state,
 * then refresh the same set of title-bar items. In online mode a please-wait overlay stays up
 * until the container raises AllDevicesReady, whose handler runs on the dispatcher thread and
 * enables the mute buttons.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Evlerio.GalteRel.Systems;
using Evlerio.GalteRel.Trees;
using Evlerio.GalteRel.Containers;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.GalteRel.Editors {
    public class EvlerioProjectEditor : EvlerioBaseEditor {
	#region Static placeholder names
        /// <summary>
        /// Key of the Style resource that the constructor applies; it must be reachable through
        /// FindResource from this control.
        /// </summary>
        private const string EVLERIO_TEMPLATE                            = "EvlerioProjectEditorTemplate";
        /// <summary>
        /// Names of the template parts looked up in OnApplyTemplate; each must match an x:Name in
        /// the template, or GetTemplateChild returns null and that part is skipped wherever the
        /// code null-checks it.
        /// </summary>
        private const string XPART_TITLE_DEVICE_SYNC                    = "XPART_Title_DeviceSync";
        private const string XPART_EDITOR_ONLINE_MODE   		= "XPART_Mode_Online";
        private const string XPART_EDITOR_DESIGN_MODE   		= "XPART_Mode_Design";
        private const string XPART_EDITOR_ACTIVE_PRESET_LABEL		= "XPART_ActivePresetLabel";
        private const string XPART_EDITOR_ACTIVE_PRESET_NAME            = "XPART_ActivePresetName";
        private const string XPART_EDITOR_PRESET_PANEL                  = "XPART_PresetPanel";
        private const string XPART_EDITOR_MUTE_ALL                      = "XPART_MuteAll";
        private const string XPART_EDITOR_UNMUTE_ALL                    = "XPART_UnMuteAll";
        private const string XPART_PLEASE_WAIT_GRID                     = "XPART_PleaseWaitGrid";
        private const string XPART_EDITOR_MODE_LABEL                    = "XPART_Title_Mode";
        private const string XPART_PLEASE_WAIT_LABEL                    = "XPART_PleaseWaitLabel";
        private const string DESIGN_MODE                                = "Design Mode";
        private const string ONLINE_MODE                                = "Online Mode";
        private const string PRESET_PANEL_NAME                          = "SystemPresetPanel";
        #endregion

        #region Module Protected variables
        /// <summary>
        /// Template parts cached by OnApplyTemplate; they stay null until the template is applied.
        /// </summary>
        private Button  _titleModeOnline                        = null;
        private Button  _titleModeDesign                        = null;    
        private Label 	_titleActivePresetLabel                 = null;
        private TextBlock _titleActivePresetName                = null;
        private Button 	_titlePresetPanel                       = null;
        private Button  _titleMuteAll                           = null;
        private Button  _titleUnMuteAll                         = null;
        private Grid    _pleaseWaitGrid                         = null;
        private Label   _titleMode                              = null;
        private Label   _pleaseWaitLabel                        = null;
        /// <summary>
        /// True only after GoOnline succeeds in the online-mode handler, and set back to false by
        /// the design-mode handler; IsOnline reports it.
        /// </summary>
        private bool	_onlineMode                             = false;
        /// <summary>
        /// Mode captions chosen in OnApplyTemplate; every mode-label refresh reads them, so they
        /// are null before the template is applied.
        /// </summary>
        private string  _designModeString                       = null;
        private string  _onlineModeString                       = null;
        #endregion

	#region Class Constructor
        public EvlerioProjectEditor() : base() {
            // The Style must be assigned in the constructor so the template and its named parts
            // exist by the time OnApplyTemplate runs.
            Style   = this.FindResource(EVLERIO_TEMPLATE) as Style;

            // These fields come from the base editor: a white editing background, a zoom factor of
            // 1.0, and zooming without resizing.
            _editingColor				        = Brushes.White;
            _editorZoomValue                    = 1.0;
            _zoomWithResize                     = false;
        }
	#endregion

	#region Public Functions
        public override void Cleanup() {
            // Removing with a new delegate works because delegates compare equal on target and
            // method, so these four lines undo the subscriptions made in Initialize.
            if (_editingContainer != null && (_editingContainer is ProjectContainer)) {
                ((ProjectContainer)_editingContainer).PresetModified        -= new ObjectSelectedEventHandler(projectPresetModifiedHandler);
                ((ProjectContainer)_editingContainer).PresetApplied         -= new ObjectSelectedEventHandler(projectPresetAppliedHandler);
                ((ProjectContainer)_editingContainer).PresetRefreshRequest  -= new ObjectSelectedEventHandler(projectPresetRefreshRequestHandler);
                ((ProjectContainer)_editingContainer).AllDevicesReady       -= new ObjectSelectedEventHandler(netThread_AllDevicesReadyHandler);
            }

            // The base cleanup runs last, so _editingContainer is still set while the handlers are
            // removed.
            base.Cleanup();
        }

        /// <summary>
        /// Fails on a null container or if the base setup fails; the preset and device events are
        /// wired only for a ProjectContainer, so other container types get no mode or preset
        /// updates.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, Canvas parentCanvas, ScrollViewer parentScroll, bool  editing) {
            if (container == null) {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioProjectEditor->Initialize: Null object for editing.");
                return false;
            }
            if (!base.Initialize(container, parentCanvas, parentScroll, editing)) return false;

            if (container is ProjectContainer) {
                ((ProjectContainer)container).PresetModified        += new ObjectSelectedEventHandler(projectPresetModifiedHandler);
                ((ProjectContainer)container).PresetApplied         += new ObjectSelectedEventHandler(projectPresetAppliedHandler);
                ((ProjectContainer)container).PresetRefreshRequest  += new ObjectSelectedEventHandler(projectPresetRefreshRequestHandler);
                ((ProjectContainer)container).AllDevicesReady       += new ObjectSelectedEventHandler(netThread_AllDevicesReadyHandler);
            }
            return true;
        }

        /// <summary>
        /// Each part is fetched only if it is still null, so any reference already cached is kept.
        /// </summary>
        public override void OnApplyTemplate() {
            if (_titleModeOnline == null) {
                _titleModeOnline = this.GetTemplateChild(XPART_EDITOR_ONLINE_MODE) as Button;
            }
            if (_titleModeDesign == null) {
                _titleModeDesign = this.GetTemplateChild(XPART_EDITOR_DESIGN_MODE) as Button;
            }
            if (_titleActivePresetLabel == null) {
                _titleActivePresetLabel = this.GetTemplateChild(XPART_EDITOR_ACTIVE_PRESET_LABEL) as Label;
            }
            if (_titleActivePresetName == null) {
                _titleActivePresetName = this.GetTemplateChild(XPART_EDITOR_ACTIVE_PRESET_NAME) as TextBlock;
            }
            if (_titlePresetPanel == null) {
                _titlePresetPanel = this.GetTemplateChild(XPART_EDITOR_PRESET_PANEL) as Button;
            }
            if (_titleMuteAll == null) {
                _titleMuteAll = this.GetTemplateChild(XPART_EDITOR_MUTE_ALL) as Button;
            }
            if (_titleUnMuteAll == null) {
                _titleUnMuteAll = this.GetTemplateChild(XPART_EDITOR_UNMUTE_ALL) as Button;
            }
            if (_pleaseWaitGrid == null) {
                _pleaseWaitGrid = this.GetTemplateChild(XPART_PLEASE_WAIT_GRID) as Grid;
            }
            if (_titleMode == null) {
                _titleMode = this.GetTemplateChild(XPART_EDITOR_MODE_LABEL) as Label;
            }
            if (_pleaseWaitLabel == null) {
                _pleaseWaitLabel = this.GetTemplateChild(XPART_PLEASE_WAIT_LABEL) as Label;
            }
            // The base template handling runs after this class caches its own parts and before
            // _titleSave, a base-class part, is used below.
            base.OnApplyTemplate();

            if (_titleSave != null) {
                _titleSave.Click += new RoutedEventHandler(editor_SaveHandler);
                _titleSave.ToolTip = EvlerioLabelText.GetLabel(EvlerioLabelTextID.DIALOGS_BUTTON_SAVE);
            }

            if (_titleModeOnline != null && _titleModeDesign != null) {
                // Puts the editor in editing state before the visibility and label lines below
                // read _editing, so a freshly applied template starts in design mode.
                SetEditingState(true);
                // Online-switch button shows only while editing and when offline editing mode is
                // off; the design-switch button shows only when not editing, so at most one switch
                // button is visible.
                _titleModeOnline.Visibility = (_editing && !EvlerioSystemSettings._offlineEditingMode) ? Visibility.Visible : Visibility.Hidden;
                _titleModeDesign.Visibility = _editing ? Visibility.Hidden : Visibility.Visible;
                
                _titleModeDesign.Click += new RoutedEventHandler(designModeClickHandler);
                _titleModeOnline.Click += new RoutedEventHandler(onlineModeClickHandler);
                
                // One specific application name gets fixed captions with a blueprint wording;
                // every other name takes localized captions from the label table.
                if (EvlerioSystemSettings._application_name == "BlueBridge") {
                    _titleModeDesign.Content = "Switch to Blueprint Mode";
                    _titleModeOnline.Content = "Switch to Online Mode";
                    _designModeString = "System Blueprint Mode";
                    _onlineModeString = ONLINE_MODE;
                } else {
                    _titleModeDesign.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ACTION_SWITCH_DESIGN);
                    _titleModeOnline.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ACTION_SWITCH_ONLINE);
                    _designModeString = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_DESIGN_MODE);
                    _onlineModeString = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ONLINE_MODE);
                }
                if (_titleMode != null) {
                    // Builds the mode caption from optional prefixes plus the mode text; for
                    // example, with super user and development mode on and editing true, it reads
                    // "Super User : Dev : " followed by the design-mode string.
                    _titleMode.Content = (EvlerioSystemSettings._superUser ? "Super User : " : "") +
                                         (EvlerioSystemSettings._developmentMode ? "Dev : " : "") +
                                         (EvlerioSystemSettings._internalMode ? "Int : " : "") +
                                         (_editing ? _designModeString : _onlineModeString);
                }
            }
            if (_titlePresetPanel != null) {
                _titlePresetPanel.Click  += new RoutedEventHandler(presetPanelHandler);
                _titlePresetPanel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_BUTTON_PRESET_PANEL);
            }

            if (_titleActivePresetLabel != null && _titleActivePresetName != null) {
                // Starts hidden with zero width; Hidden alone would still reserve layout space.
                // reConstructPresetMode below reveals it if there is a preset name.
                _titleActivePresetLabel.Visibility  = Visibility.Hidden;
                _titleActivePresetLabel.Width       = 0;
                _titleActivePresetLabel.Content     = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MENU_PRESET);
                _titleActivePresetName.Visibility   = Visibility.Hidden;
                _titleActivePresetName.Width        = 0;
            }
            if (_titleMuteAll != null && _titleUnMuteAll != null) {
                _titleMuteAll.Click   += new RoutedEventHandler(muteAllHandler);
                _titleUnMuteAll.Click += new RoutedEventHandler(unMuteAllHandler);

                // Mute buttons appear only outside editing. Their width equals their height so
                // they show as squares, or drops to 0 so the hidden buttons take no room.
                _titleMuteAll.Visibility    = _editing ? Visibility.Hidden : Visibility.Visible;
                _titleMuteAll.Width         = _editing ? 0 : _titleMuteAll.Height;
                _titleUnMuteAll.Visibility  = _editing ? Visibility.Hidden : Visibility.Visible;
                _titleUnMuteAll.Width       = _editing ? 0 : _titleUnMuteAll.Height;

                _titleMuteAll.ToolTip   = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ACTION_EDITOR_MUTE_ALL);
                _titleUnMuteAll.ToolTip = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ACTION_EDITOR_UNMUTE_ALL);
            }
            if (_pleaseWaitGrid != null) {
                _pleaseWaitGrid.Visibility = System.Windows.Visibility.Hidden;
            }
            if (_pleaseWaitLabel != null) {
                _pleaseWaitLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_PROJECT_PLEASE_WAIT);
            }
            // The active-preset display is refreshed after the mode is set, because the preset
            // name it shows depends on _editing.
            reConstructPresetMode();
            SystemPreset systemPreset = null;
            if (_editingContainer != null && (_editingContainer is ProjectContainer)) {
                systemPreset = ((ProjectContainer)_editingContainer).GetProjectPreset();
            }
            if (systemPreset != null) {
                // Checks preset availability against the last preset applied offline, the same
                // choice the design-mode handler makes.
                CheckPresetAvailable(systemPreset.GetLastAppliedOfflinePreset());
            }
            Check3rdPartyControlAvailable();
        }

        public override void SetEditorInFocus(bool focus) {
            base.SetEditorInFocus(focus);

            // The system tree is shown only in design mode; the schematic, control and preset
            // trees are always hidden for this editor.
            SystemCompTree.SetTreeVisible(_editing);
            SchematicCompTree.SetTreeVisible(false, null);
            ControlCompTree.SetTreeVisible(false);
            PresetCompTree.SetTreeVisible(false);
        }

        /// <summary>
        /// Compiles the device data before writing the project XML, then clears the modified flag.
        /// The container is cast directly, so it must be a ProjectContainer.
        /// </summary>
        public void SaveProject() {
            if (_editingContainer == null) {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioProjectEditor->SaveProject: No object being edit. Abort Save");
                return;
            }
            ((ProjectContainer)_editingContainer).CompileNeutrinoDevice();
            ((ProjectContainer)_editingContainer).SaveProjectXML(null);
            SetModifyState(false);
        }

        public bool IsOnline() {
            return _onlineMode;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Shows the last applied offline preset name in design mode or the last online one in
        /// online mode; a null name collapses both the label and the name.
        /// </summary>
        private void reConstructPresetMode() {
            SystemPreset systemPreset = null;
            if (_editingContainer != null && _editingContainer is ProjectContainer) {
                systemPreset = ((ProjectContainer)_editingContainer).GetProjectPreset();
            }
            // Without a ProjectContainer or a project preset the title bar is left as it is.
            if (systemPreset == null) return;
            
            string presetName = _editing ? systemPreset.GetLastAppliedOfflinePresetName() :
                                           systemPreset.GetLastAppliedOnlinePresetName();
            if (_titleActivePresetLabel != null && _titleActivePresetName != null) {
                // A width of NaN lets WPF size the element automatically; 0 collapses it while
                // hidden.
                _titleActivePresetLabel.Width         = (presetName == null) ? 0 : double.NaN;
                _titleActivePresetLabel.Visibility    = (presetName == null) ? Visibility.Hidden : Visibility.Visible;
                _titleActivePresetName.Width          = (presetName == null) ? 0 : double.NaN; 
                _titleActivePresetName.Visibility     = (presetName == null) ? Visibility.Hidden : Visibility.Visible;
                _titleActivePresetName.Text           = presetName;
            }
        }
        #endregion

        #region GUI EventHandlers
        /// <summary>
        /// Unsaved changes must be saved or the switch is abandoned. Saving here writes the XML
        /// without the compile step that SaveProject performs.
        /// </summary>
        private void onlineModeClickHandler(object sender, RoutedEventArgs e) {
            if (_modified) {
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.PROJECT_SAVE_CHANGES))) { 
                    if (_editingContainer != null) {
                        ((ProjectContainer)_editingContainer).SaveProjectXML(null);
                        SetModifyState(false);
                    }
                } else return;
            }
            // If GoOnline fails, only an error box is shown and the editing state is unchanged,
            // but the title-bar refresh below still runs.
            if (!((ProjectContainer)_editingContainer).GoOnline()) {
                EvlerioWindowsUtility.ShowInfoMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.PROJECT_NETWORK_ERROR));
            } else {
                // On success the editor leaves editing state, drops any selection and shows the
                // please-wait overlay; the overlay stays up until the all-devices-ready handler
                // hides it.
                SetEditingState(false);
                clearAllContainerSelection(null);
                _onlineMode = true;
                if (_pleaseWaitGrid != null) {
                    _pleaseWaitGrid.Visibility = Visibility.Visible;
                }
            }

            // Reapplies the same visibility, caption and mute-button rules as OnApplyTemplate,
            // using the _editing value left by the steps above.
            _titleModeOnline.Visibility = (_editing && !EvlerioSystemSettings._offlineEditingMode) ? Visibility.Visible : Visibility.Hidden;
            _titleModeDesign.Visibility = _editing ? Visibility.Hidden : Visibility.Visible;
            if (_titleMode != null) {
                _titleMode.Content = (EvlerioSystemSettings._superUser ? "Super User : " : "") +
                                     (EvlerioSystemSettings._developmentMode ? "Dev : " : "") +
                                     (EvlerioSystemSettings._internalMode ? "Int : " : "") +
                                     (_editing ? _designModeString : _onlineModeString);
            }
            if (_titleMuteAll != null && _titleUnMuteAll != null) {
                _titleMuteAll.Visibility    = _editing ? Visibility.Hidden : Visibility.Visible;
                _titleMuteAll.Width         = _editing ? 0 : _titleMuteAll.Height;
                _titleUnMuteAll.Visibility  = _editing ? Visibility.Hidden : Visibility.Visible;
                _titleUnMuteAll.Width       = _editing ? 0 : _titleUnMuteAll.Height;
            }
            reConstructPresetMode();
            // In online mode the availability check uses the current-preset constant rather than a
            // stored preset id.
            CheckPresetAvailable(EvlerioConstant.X_CURRENT_PRESET_ID);
            Check3rdPartyControlAvailable();
        }

        /// <summary>
        /// The preset is read before the prompt so the Yes branch can update it.
        /// </summary>
        private void designModeClickHandler(object sender, RoutedEventArgs e) {
            SystemPreset systemPreset = null;
            if (_editingContainer != null && _editingContainer is ProjectContainer) {
                systemPreset = ((ProjectContainer)_editingContainer).GetProjectPreset();
            }

            // Yes pulls data from the online devices before going offline; Cancel aborts. Any
            // other answer, including No, skips the pull and still goes offline.
            string result = EvlerioWindowsUtility.ShowYesNoCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.PROJECT_SAVE_GO_OFFLINE));
            switch (result) {
            case "Yes" :
                ((ProjectContainer)_editingContainer).GetDataFromOnlineDevice();
                // After pulling live data, the last applied offline preset is set to the
                // current-preset id and flagged modified, unless it already has that id.
                if (systemPreset != null && systemPreset.GetLastAppliedOfflinePreset() != EvlerioConstant.X_CURRENT_PRESET_ID) {
                    systemPreset.SetLastAppliedOfflinePreset(EvlerioConstant.X_CURRENT_PRESET_ID);
                    systemPreset.SetPresetModified();
                }
                break;
            case "Cancel" :
                return;
            }
            ((ProjectContainer)_editingContainer).GoOffline();
            
            // Order matters: go offline on the container, then return to editing state and clear
            // the online flag, then refresh the title bar for design mode.
            SetEditingState(true);
            _onlineMode = false;
            _titleModeOnline.Visibility = (_editing && !EvlerioSystemSettings._offlineEditingMode) ? Visibility.Visible : Visibility.Hidden;
            _titleModeDesign.Visibility = _editing ? Visibility.Hidden : Visibility.Visible;
            if (_titleMode != null) {
                _titleMode.Content = (EvlerioSystemSettings._superUser ? "Super User : " : "") +
                                     (EvlerioSystemSettings._developmentMode ? "Dev : " : "") +
                                     (EvlerioSystemSettings._internalMode ? "Int : " : "") +
                                     (_editing ? _designModeString : _onlineModeString);
            }

            if (_titleMuteAll != null && _titleUnMuteAll != null) {
                _titleMuteAll.Visibility    = _editing ? Visibility.Hidden : Visibility.Visible;
                _titleMuteAll.Width         = _editing ? 0 : _titleMuteAll.Height;
                _titleUnMuteAll.Visibility  = _editing ? Visibility.Hidden : Visibility.Visible;
                _titleUnMuteAll.Width       = _editing ? 0 : _titleUnMuteAll.Height;
            }
            reConstructPresetMode();
            if (systemPreset != null) {
                // Back in design mode, availability is checked against the stored offline preset,
                // as in OnApplyTemplate.
                CheckPresetAvailable(systemPreset.GetLastAppliedOfflinePreset());
            }
            Check3rdPartyControlAvailable();
        }

        protected override void editorExit() {
            // Closing this editor raises the base delete-request callback for it.
            invokeObjectDeleteRequestCallback();
        }

        /// <summary>
        /// Same steps as SaveProject: compile, write the XML, clear the modified flag.
        /// </summary>
        private void editor_SaveHandler(object sender, RoutedEventArgs e) {
            if (_editingContainer == null) {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioProjectEditor->editor_SaveHandler: No object being edit. Abort Save");
                return;
            }
            ((ProjectContainer)_editingContainer).CompileNeutrinoDevice();
            ((ProjectContainer)_editingContainer).SaveProjectXML(null);
            SetModifyState(false);
        }

        /// <summary>
        /// Raised by the container when its preset changes; only the active-preset title display is
        /// refreshed.
        /// </summary>
        private void projectPresetModifiedHandler(object sender, EvlerioObjectEditingEventArgs e) {
            reConstructPresetMode();
        }

        /// <summary>
        /// While online, applying a preset shows the please-wait overlay again; the AllDevicesReady
        /// handler hides it.
        /// </summary>
        private void projectPresetAppliedHandler(object sender, EvlerioObjectEditingEventArgs e) {
            SystemPreset systemPreset = null;
            if (_editingContainer != null && _editingContainer is ProjectContainer) {
                systemPreset = ((ProjectContainer)_editingContainer).GetProjectPreset();
            }
            if (!_editing && _pleaseWaitGrid != null) {
                _pleaseWaitGrid.Visibility = Visibility.Visible;
            }
            // This call uses systemPreset without the null check that the other handlers have.
            CheckPresetAvailable(systemPreset.GetLastAppliedOfflinePreset());
            reConstructPresetMode();
        }

        /// <summary>
        /// Rechecks preset availability only; the title display is left as it is.
        /// </summary>
        private void projectPresetRefreshRequestHandler(object sender, EvlerioObjectEditingEventArgs e) {
            SystemPreset systemPreset = null;
            if (_editingContainer != null && _editingContainer is ProjectContainer) {
                systemPreset = ((ProjectContainer)_editingContainer).GetProjectPreset();
            }
            if (systemPreset != null) {
                CheckPresetAvailable(systemPreset.GetLastAppliedOfflinePreset());
            }
        }

        /// <summary>
        /// Creates a control panel through the component factory, gives it the fixed preset-panel
        /// name, and adds it through the base AddInnerPanel at position 0,0.
        /// </summary>
        private void presetPanelHandler(object sender, RoutedEventArgs e) {
            // Create new SystemPreset Panel
            ControlPanelContainer controlPanel = (ControlPanelContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_CONTROL_PANEL);            
            controlPanel.Name  = PRESET_PANEL_NAME;
            AddInnerPanel(controlPanel, 0, 0);
        }

        /// <summary>
        /// Both mute handlers forward to the container and do nothing when no container is being
        /// edited.
        /// </summary>
        private void muteAllHandler(object sender, RoutedEventArgs e) {
            if (_editingContainer != null) {
                ((ProjectContainer)_editingContainer).MuteAllOnlineDevice();
            }
        }

        private void unMuteAllHandler(object sender, RoutedEventArgs e) {
            if (_editingContainer != null) {
                ((ProjectContainer)_editingContainer).UnMuteAllOnlineDevice();
            }
        }

        /// <summary>
        /// The name marks this event as coming from the network side, so the UI work is marshalled
        /// through Dispatcher.Invoke, which blocks until the UI-thread handler finishes.
        /// </summary>
        private void netThread_AllDevicesReadyHandler(object sender, EvlerioObjectEditingEventArgs e) {
            this.Dispatcher.Invoke(new UpdateUIObject(uiThread_AllDevicesReadyHandler));
        }

        /// <summary>
        /// Runs on the UI thread: it hides the please-wait overlay, then shows each mute button
        /// only if the container reports that action as available.
        /// </summary>
        private void uiThread_AllDevicesReadyHandler() {
            if (_pleaseWaitGrid != null) {
                _pleaseWaitGrid.Visibility = Visibility.Hidden;
            }
            // Visibility here depends on the container's availability checks, not on _editing.
            // Width equal to height gives a square button; width 0 collapses a hidden one.
            if (_titleMuteAll != null && _titleUnMuteAll != null && _editingContainer != null && (_editingContainer is ProjectContainer)) {                bool enableMute = ((ProjectContainer)_editingContainer).MuteAllAvailable();
                _titleMuteAll.Width     = enableMute ? _titleMuteAll.Height : 0;
                _titleMuteAll.Visibility    = enableMute ? Visibility.Visible : Visibility.Hidden;
                _titleMuteAll.Width     = enableMute ? _titleMuteAll.Height : 0;

                // The unmute button is decided separately, so either button can be shown without
                // the other.
                bool enableUnMute = ((ProjectContainer)_editingContainer).UnMuteAllAvailable();
                _titleUnMuteAll.Width   = enableUnMute ? _titleUnMuteAll.Height : 0;
                _titleUnMuteAll.Visibility  = enableUnMute ? Visibility.Visible : Visibility.Hidden;
                _titleUnMuteAll.Width   = enableUnMute ? _titleUnMuteAll.Height : 0;
            }
        }
        #endregion
    }
}
