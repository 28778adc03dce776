/*
 * Implements the shared behaviour of panel controls bound to one or more DSP parameters. Each
 * binding is an EvlerioDSPControlID held in _controlIDList. Bindings and display settings are
 * loaded from XML attributes and DSP_CONTROL child nodes and written back by the UpdateXML pair.
 * They are exported to web files by GenerateNeutrinoWebFiles and then
 * GenerateNeutrinoWebConfigFiles, which share a key-to-pages table. Network threads report values
 * and online state through the bound IDs and proxies; the handlers store the value and marshal
 * display refreshes to the UI thread through Dispatcher.Invoke. Editing-time features cover
 * drag-and-drop linking, preset and third-party popup menus, and property-grid editing of range
 * limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Xml.XPath;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Dialogs;
using Evlerio.GalteRel.DSPs;
using Evlerio.EvlerioDevices;
using Evlerio.EvlerioProxys;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Controls
{
    /// <summary>
    /// Base Control Object. Incorporates three components visual style:\n
    /// Part XPART_ControlConstruct: Visual part that drawed in constructing mode.\n
    /// Part XPART_ControlOffline: Generic construct when base object is not linking to a valid processing device.\n
    /// </summary>
    public class BaseControl : EvlerioPopupMenuComponent
    {
        #region Constants

        /// <summary>
        /// Attribute names used on the control's XML element. UpdateXMLAttributes writes back the
        /// project ID, the multiple offsets, the range and value, the device-targeting, drag type,
        /// online mode and dynamic-name attributes. The per-channel, aux, dynamic-max and
        /// dynamic-label flags are read in LoadXMLAttribute but not written there. The module,
        /// channel, aux and parameter attributes form a single-link form that is only read; links
        /// are saved as DSP_CONTROL child nodes instead.
        /// </summary>
        private const string CONTROL_DEVICE_VIRTUAL = "DEV_VIRTUAL";
        private const string CONTROL_DEVICE_PROJECT_ID = "DEV_PROJ_ID";      ///< Deivce ID in XML representation
        private const string CONTROL_MODULE_ID = "MOD_ID";                  ///< Control Module ID in XML representation
        private const string CONTROL_MODULE_DEF_NAME = "MOD_DEF_NAME";      ///< Control Module definition name in XML representation
        private const string CONTROL_MOD_TYPE = "MOD_TYPE";                 ///< Control Module Type in XML representation
        private const string CONTROL_CHANNEL_ID = "CHNL_ID";                ///< Control Channel ID in XML representation
        private const string CONTROL_AUX_ID = "AUX_ID";                     ///< Control Aux ID in XML representation
        private const string CONTROL_PARAM_ID = "PARAM_ID";                 ///< Control Paramter ID in XML representation
        private const string CONTROL_MULTI_X_OFFSET = "MULTI_X_OFFSET";     ///< Multiple X Offset in XML representation
        private const string CONTROL_MULTI_Y_OFFSET = "MULTI_Y_OFFSET";     ///< Multiple Y Offset in XML representation
        private const string CONTROL_MAX = "MAX";
        private const string CONTROL_MIN = "MIN";
        private const string CONTROL_STEP = "STEP";
        private const string CONTROL_VALUE = "VALUE";
        private const string CONTROL_DYNAMIC_INPUT_MAX = "DYN_INPUT_MAX";
        private const string CONTROL_DYNAMIC_OUTPUT_MAX = "DYN_OUTPUT_MAX";
        private const string CONTROL_DYNAMIC_FREQUENCY_MAX = "DYN_FREQ_MAX";
        private const string CONTROL_DYNAMIC_MAX_OFFSET = "DYN_MAX_OFFSET";
        private const string CONTROL_DYNAMIC_INPUT_LABEL = "DYN_INPUT_LABEL";
        private const string CONTROL_DYNAMIC_OUTPUT_LABEL = "DYN_OUTPUT_LABEL";
        private const string CONTROL_TO_ALL_DEVICES = "TO_ALL_DEVICES";
        private const string CONTROL_TO_ALL_DEVICE_ID = "ALL_DEVICE_ID";
        private const string CONTROL_PARENT_DEVICE_DRAG_TYPE = "PARENT_DRAG_TYPE";
        private const string CONTROL_NON_CONTROLLABLE = "NON_CONTROLLABLE";
        private const string CONTROL_HAS_DYNAMIC_NAME = "HAS_DYN_NAME";
        /// <summary>
        /// Prefix for the per-index display name attributes. Index 3 is stored as DYN_NAME_3, and
        /// indexes run from 0 to DSPParameterDefinition.PARAMETER_MAX_STRING_VALUE minus one in
        /// both LoadXMLAttribute and UpdateXMLAttributes.
        /// </summary>
        private const string CONTROL_DYNAMIC_NAME_PREFIX = "DYN_NAME_";

        // Generic template part definitions
        private const string XPART_OFFLINE_THUMB = "XPART_Offline_Thumb";
        /// <summary>
        /// Names of the overlay thumbs looked up in the control template by OnApplyTemplate. A
        /// template without one of these parts leaves the matching field null, and setThumbVisual
        /// then skips that overlay.
        /// </summary>
        private const string XPART_READONLY_THUMB = "XPART_ReadOnly_Thumb";
        private const string XPART_PANELCONSTRUCT_THUMB = "XPART_PanelConstruct_Thumb";


        private const string CONTROL_DEVICE_VIRTUAL_NAME = "DEV_VIRTUAL_NAME";      ///< Device Virtual Name
        private const string CONTROL_DEVICE_ID = "DEV_ID";                          ///< Device ID in XML representation
        private const string CONTROL_PERCHANNEL_INPUT = "PER_INPUT";                 ///< Control Input Channel in XML representation
        private const string CONTROL_PERCHANNEL_OUTPUT = "PER_OUTPUT";               ///< Control Output Channel in XML representation
        private const string CONTROL_PERCHANNEL_FREQUENCY = "PER_FREQUENCY";        ///< Control Frequency Channel in XML representation
        private const string CONTROL_PERCHANNEL_DIRECTION = "CHANNEL_DIRECTION";    ///< Control Frequency Channel direction in XML representation
        private const string CONTROL_USE_AUX = "USE_AUX";                           ///< Control Parameter whether used Aux ID
        private const string CONTROL_SINGLE_ELEMENT_ONLINE = "SINGLE_ELEMENT_ONLINE";///< Control Parameter whether only a single element to use for online indicator

        /// <summary>
        /// Compared exactly against the CHANNEL_DIRECTION attribute. Any other text, including the
        /// horizontal value or a different letter case, leaves _perChannelVertical false.
        /// </summary>
        private const string PERCHANNEL_DIRECTION_VERTICAL = "Vertical";            ///< Control Frequency Channel is vertical
        private const string PERCHANNEL_DIRECTION_HORIZONTAL = "Horizontal";        ///< Control Frequency Channel is horizontal

        /// <summary>
        /// Sentinels meaning a range limit was not set on this control. UpdateXMLAttributes omits a
        /// field still holding its sentinel. The GetUI accessors then substitute the DEFAULT_OBJECT
        /// values, or pass the sentinel on to the parameter definition, which decides the effective
        /// limit.
        /// </summary>
        public const int DEFAULT_MAX_VALUE = 999999999;
        public const int DEFAULT_MIN_VALUE = -999999999;
        public const int DEFAULT_STEP_VALUE = -999999999;
        /// <summary>
        /// -1 marks an unset control value. copyControlParameterFromObject resets to it unless the
        /// source targets all devices, and UpdateXMLAttributes writes VALUE only when the value
        /// differs from it.
        /// </summary>
        public const int DEFAULT_VALUE_VALUE = -1;
        public const int DEFAULT_THRESHOLD = 0;
        /// <summary>
        /// Used only when _dspParameterDefinitionCache is null. With no MAX, MIN or STEP
        /// attributes, the UI range then becomes 0 to 100 in steps of 1, with a default value of 0,
        /// shown in dB with no decimals.
        /// </summary>
        private const int DEFAULT_OBJECT_MAX = 100;                                 ///< Pass to dspParameterDefinition for default max if no definition available
        private const int DEFAULT_OBJECT_MIN = 0;                                   ///< Pass to dspParameterDefinition for default min if no definition available
        private const int DEFAULT_OBJECT_VALUE = 0;                                 ///< Pass to dspParameterDefinition for default value if no definition available
        private const int DEFAULT_OBJECT_STEP = 1;                                  ///< Pass to dspParameterDefinition for default step if no definition available
        private const string DEFAULT_OBJECT_UNIT = "dB";                            ///< Pass to dspParameterDefinition for default unit if no definition available
        private const ushort DEFAULT_OBJECT_PRECISION = 0;                          ///< Pass to dspParameterDefinition for default precision if no definition available
        /// <summary>
        /// Threshold compared with _forceUpdateCount++ in netThread_DSPProxyValueUpdatedHandler.
        /// After a refresh resets the counter to 0, updates whose display string is unchanged raise
        /// it from 0 to 11 without refreshing. The twelfth such update in a row is the first to
        /// force a refresh.
        /// </summary>
        private const int FORCE_UPDATE_COUNT = 10;                                  ///< After UI updated certain value, at least skip 10 update before it update UI
        #endregion

        #region Member Variables
        /// This should only set ONCE and keep constant throughout the run
        protected string _controlTemplate;
        /// <summary>
        /// The parameter links this control drives, kept as an untyped ArrayList of
        /// EvlerioDSPControlID. Entries should go through addControlID and removeControlID, which
        /// cap the list at 32, reject identical links, and attach or detach the network event
        /// handlers. The first entry decides the parameter definition, drag compatibility,
        /// third-party settings and most property rows.
        /// </summary>
        protected System.Collections.ArrayList _controlIDList = new System.Collections.ArrayList();
        /// <summary>
        /// _objValue is the stored control value from XML or a copied control. _objectUIValue is
        /// the live value, written by network-thread handlers and ReMapDSPProxy; updateNetworkValue
        /// sends it and the display converts it.
        /// </summary>
        protected int _objValue = DEFAULT_VALUE_VALUE;
        protected int _objectUIValue;
        protected string _objectValueDisplayString;

        protected bool _sameWidthHeight;
        protected int _heightOffset;

        /// <summary>
        /// Set only when the matching attribute is exactly TRUE, and exposed through the
        /// IsControlPer and IsUseAux accessors. EvlerioObjectClone copies these five flags to the
        /// target control.
        /// </summary>
        protected bool _perInputChannel;
        protected bool _perOutputChannel;
        protected bool _perFrequencyChannel;
        protected bool _perChannelVertical;
        protected bool _useAux;

        /// <summary>
        /// Read from the DYN attributes and exposed through the IsDynamic accessors and
        /// GetControlDynamicMaxOffset. EvlerioObjectClone does not copy these flags or the offset,
        /// so a clone keeps its own values.
        /// </summary>
        protected bool _dynamicInputMax;
        protected bool _dynamicOutputMax;
        protected bool _dynamicFrequencyMax;
        protected bool _dynamicInputLabel;
        protected bool _dynamicOutputLabel;
        protected int _dynamicMaxOffset;

        /// <summary>
        /// _alwaysUpdateUI bypasses the rate limit in the value handler. _dspControlPoint gates
        /// drop targets, preset and third-party checks, web export and the per-link preset events.
        /// When it is false the offline marker never shows.
        /// </summary>
        protected bool _alwaysUpdateUI;
        protected bool _dspControlPoint = true;
        /// <summary>
        /// Object type IDs offered by the retype dialog. When this is null, OnApplyTemplate
        /// disables the retype menu item without a click handler, and showComponentPopupMenu keeps
        /// it disabled.
        /// </summary>
        protected uint[] _supportedControlType;
        /// <summary>
        /// The device list comes from a space-separated attribute or from SetDeviceIDList.
        /// GetControlPhysicalDevice uses its first entry only while _toAllDevices is set.
        /// </summary>
        protected bool _toAllDevices;
        protected ulong[] _deviceList;
        protected bool _nonControllable;
        /// <summary>
        /// Passed to the parameter definition's UpdateXML when the full control is written,
        /// alongside the dynamic display names.
        /// </summary>
        protected bool _requireExportMappedString = true;

        /// <summary>
        /// Range overrides in display units. Each starts at its sentinel, so the parameter
        /// definition or the DEFAULT_OBJECT values apply until an attribute or a property edit sets
        /// it.
        /// </summary>
        private int _objMax = DEFAULT_MAX_VALUE;
        private int _objMin = DEFAULT_MIN_VALUE;
        private int _objStep = DEFAULT_STEP_VALUE;
        /// <summary>
        /// Definition of the first link's parameter, set by RegenerateParameterDefinitionCache and
        /// prepareDSPProxyList. When it is null, value and string conversions and the GetUI
        /// accessors fall back to plain integer handling and the DEFAULT_OBJECT values.
        /// </summary>
        private DSPParameterDefinition _dspParameterDefinitionCache;

        /// <summary>
        /// Aggregate link state computed by updateOnlineStatus from network-thread events, and read
        /// by setThumbVisual on the UI thread to show the offline and read-only overlays.
        /// </summary>
        private bool _online;
        private int _objMultiXOffset;
        private int _objMultiYOffset;
        /// <summary>
        /// When set, updateOnlineStatus treats the control as online if any link is online, instead
        /// of requiring every link to be online.
        /// </summary>
        private bool _singleElementOnline;

        /// <summary>
        /// Template parts fetched lazily in OnApplyTemplate. SwitchObjectTemplate clears them, so
        /// the next template application fetches the new template's parts.
        /// </summary>
        private Thumb _offlineThumb;
        private Thumb _readOnlyThumb;
        private Thumb _panelConstructThumb;


        /// <summary>
        /// Drag state. _cursorName comes from the control definition in prepareDrag; _dragCursor is
        /// loaded from that file on the first feedback event and then reused. _startPoint records
        /// the press position used to measure the drag threshold.
        /// </summary>
        private string _cursorName;
        private System.Windows.Input.Cursor _dragCursor;
        private System.Windows.Point _startPoint;
        private int _dragStart_X;
        private int _dragStart_Y;
        /// <summary>
        /// The preset popup and its three items are built once per control in the constructor.
        /// RefreshObject enables the two clear items from _hasPresetData and _has3rdPartyData.
        /// </summary>
        private System.Windows.Controls.Primitives.Popup _popupMenu;
        private MenuItem _popupMenuControlSavePreset;
        private MenuItem _popupMenuControlClearPreset;
        private MenuItem _popupMenuControlClear3rdParty;

        /// <summary>
        /// Dynamic modules will have first valid data, then set to true. If true receive different data, update
        /// </summary>
        private string _controlParentDeviceDragType;

        /// <summary>
        /// Each flag is set on a network thread just before a Dispatcher.Invoke and cleared by the
        /// UI-thread handler, so no second invoke is issued while one is still being processed.
        /// </summary>
        private bool _processingStatusUpdate;
        private bool _processingValueUpdate;
        private int _forceUpdateCount = FORCE_UPDATE_COUNT;  // After UI updated certain value, at least skip 10 update before it update UI

        /// <summary>
        /// Maps a control value, used as an array index, to a label.
        /// convertObjectValueDisplayString prefers a non-empty entry over the parameter
        /// definition's own string.
        /// </summary>
        private bool _hasDynamicDisplayNames;
        private string[] _dynamicDisplayNames;
        #endregion

        #region Events
        /// <summary>
        /// PresetRequest and PresetClearRequest ask the owner to save or clear this control's
        /// preset data for one preset ID. SetPresetData and ClearPresetData are raised once per
        /// link, each time carrying that link's key.
        /// </summary>
        public event PresetRequestHandler PresetRequest;
        public event PresetRequestHandler SetPresetData;
        public event PresetRequestHandler PresetClearRequest;
        public event PresetRequestHandler ClearPresetData;
        public event PageRequestHandler PageRequest;
        #endregion

        #region Base Object Methods

        /// <summary>
        /// Constructor of the object
        /// </summary>
        /// 
        public BaseControl()
        {
            // _popupMenu is an instance field that is still null during construction, so this
            // block runs for each new control and each control gets its own popup and menu items.
            if (_popupMenu == null)
            {

                // Add special preset handler
                _popupMenuControlSavePreset = new MenuItem();
                _popupMenuControlSavePreset.FontFamily = new System.Windows.Media.FontFamily("Arial");
                _popupMenuControlSavePreset.FontSize = 12.0;
                _popupMenuControlSavePreset.Height = 25;
                _popupMenuControlSavePreset.Width = 260;
                _popupMenuControlSavePreset.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                _popupMenuControlSavePreset.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                _popupMenuControlSavePreset.Style = EvlerioWindowsUtility.GetMenuItemStyle();
                _popupMenuControlSavePreset.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLTID_POPUP_CONTRL_SAVE_PRESET_TEXT);
                _popupMenuControlSavePreset.MouseEnter += new System.Windows.Input.MouseEventHandler(menuSavePresetMouseEnterHandler);

                _popupMenuControlClearPreset = new MenuItem();
                _popupMenuControlClearPreset.FontFamily = new System.Windows.Media.FontFamily("Arial");
                _popupMenuControlClearPreset.FontSize = 12.0;
                _popupMenuControlClearPreset.Height = 25;
                _popupMenuControlClearPreset.Width = 260;
                _popupMenuControlClearPreset.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                _popupMenuControlClearPreset.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                _popupMenuControlClearPreset.Style = EvlerioWindowsUtility.GetMenuItemStyle();
                _popupMenuControlClearPreset.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLTID_POPUP_CONTRL_CLEAR_PRESET_TEXT);
                _popupMenuControlClearPreset.Click += new System.Windows.RoutedEventHandler(presetItemClearHandler);

                _popupMenuControlClear3rdParty = new MenuItem();
                _popupMenuControlClear3rdParty.FontFamily = new System.Windows.Media.FontFamily("Arial");
                _popupMenuControlClear3rdParty.FontSize = 12.0;
                _popupMenuControlClear3rdParty.Height = 25;
                _popupMenuControlClear3rdParty.Width = 260;
                _popupMenuControlClear3rdParty.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                _popupMenuControlClear3rdParty.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                _popupMenuControlClear3rdParty.Style = EvlerioWindowsUtility.GetMenuItemStyle();
                _popupMenuControlClear3rdParty.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLTID_POPUP_CONTRL_CLEAR_3RD_PARTY_CONTROL_TEXT);
                _popupMenuControlClear3rdParty.Click += new System.Windows.RoutedEventHandler(rdPartyItemClearHandler);

                // Only the save item sits inside a Menu; it carries the preset list submenu that
                // menuSavePresetMouseEnterHandler rebuilds on hover. The two clear items are added
                // straight to the stack panel and act on Click.
                Menu menuPreset = new Menu();
                menuPreset.Height = 25;
                menuPreset.Width = 260;
                menuPreset.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                menuPreset.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                menuPreset.Items.Add(_popupMenuControlSavePreset);

                System.Windows.Controls.StackPanel popupStack = new System.Windows.Controls.StackPanel();
                popupStack.Width = 260;
                popupStack.Background = System.Windows.Media.Brushes.LightGray;
                popupStack.Children.Add(menuPreset);
                popupStack.Children.Add(_popupMenuControlClearPreset);
                popupStack.Children.Add(_popupMenuControlClear3rdParty);

                // MousePoint placement opens the popup at the pointer.
                // panelConstructThumbMouseRightButtonDownHandler closes and then reopens it, so
                // each right click places it at the new pointer position.
                _popupMenu = new System.Windows.Controls.Primitives.Popup();
                _popupMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                _popupMenu.Child = popupStack;

            }

            // All Process UI object don't have minimum length limit.
            _nameMinLength = 0;

        }

        /// <summary>
        /// Close and release the shared template selection dialog
        /// </summary>
        public static void CleanupSelectionDialog()
        {
            // The dialog is static and shared by every control. After this runs,
            // popupMenuReType_ClickHandler creates a new one on the next retype request.
            if (_templateSelectionDialog != null)
            {
                _templateSelectionDialog.Close();
                _templateSelectionDialog = null;
            }
        }

        /// <summary>
        /// Cleanup the object, usually happen when editing pane destroyed
        /// </summary>
        public override void Cleanup()
        {
            if (_controlIDList != null)
            {
                // Iterates over a copy because removeControlID removes from _controlIDList, and
                // changing an ArrayList while enumerating it makes the enumerator throw. Each link
                // is detached from this control before its own Cleanup runs.
                System.Collections.ArrayList internalList = (System.Collections.ArrayList)(_controlIDList.Clone());
                foreach (EvlerioDSPControlID control in internalList)
                {
                    if (control != null)
                    {
                        removeControlID(control);
                        control.Cleanup();
                    }
                }
                _controlIDList.Clear();
            }

            if (_panelConstructThumb != null)
            {
                // Removing a newly created delegate works because delegate equality compares
                // target and method, so these lines detach the handlers that OnApplyTemplate and
                // prepareDrag attached.
                _panelConstructThumb.MouseRightButtonDown -= new System.Windows.Input.MouseButtonEventHandler(panelConstructThumbMouseRightButtonDownHandler);

                _panelConstructThumb.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(controlDrag_PreviewMouseLeftButtonDown);
                _panelConstructThumb.PreviewMouseMove -= new System.Windows.Input.MouseEventHandler(controlDrag_PreviewMouseMove);
                _panelConstructThumb.GiveFeedback -= new System.Windows.GiveFeedbackEventHandler(controlDrag_GiveFeedback);
            }

            base.Cleanup();
        }

        /// <summary>
        /// Initialize the object with constructing mode.
        /// </summary>
        public override bool Initialize(Containers.EvlerioBaseContainer container, Utilities.EvlerioUniqueObjectID16bits idChecker, Utilities.EvlerioUniqueObjectName nameChecker, Utilities.EvlerioUniqueObjectID32bits linkChecker)
        {
            // A false result from the base stops initialisation before the definition cache or any
            // link is touched.
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }

            // The definition cache is rebuilt from the first link so unit, range and conversions
            // are ready before the control is shown. With no links the previous cache is kept.
            RegenerateParameterDefinitionCache();

            // A control with no device project ID of its own takes its container's (a module panel opened from a device's schematic).
            if (GetDeviceProjectPermID() == 0 && container != null)
            {
                SetDeviceProjectPermID(container.GetDeviceProjectPermID());
            }

            // IMPORTANT For backward support old template-based design, we need to check whether each control have device ID and update it
            if (_controlIDList != null)
            {
                // Only links whose project ID is 0 are filled in. If the control's own ID is still
                // 0 after the container fallback above, those links stay at 0.
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null && control.GetControlDeviceProjectPermID() == 0)
                    {
                        control.SetControlDeviceProjectPermID(GetDeviceProjectPermID());
                    }
                }
            }

            return true;
        }

        public virtual void InitializeNetwork(ulong deviceID, uint modtype, string moduleName, ushort moduleID, ushort paramID)
        {

        }

        public virtual void InitializeNetwork(EvlerioDSPParameterID paramID)
        {

        }
        public virtual void InitializeNetwork()
        {

        }

        /// <summary>
        /// Copies this control's settings into obj. obj must be a BaseControl, otherwise the cast
        /// below throws InvalidCastException after the base copy has already run.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BaseControl->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);

            BaseControl control = (BaseControl)obj;

            control._perInputChannel = _perInputChannel;
            control._perOutputChannel = _perOutputChannel;
            control._perFrequencyChannel = _perFrequencyChannel;
            control._perChannelVertical = _perChannelVertical;
            control._useAux = _useAux;

            control._sameWidthHeight = _sameWidthHeight;
            control._heightOffset = _heightOffset;

            control._objMax = _objMax;
            control._objMin = _objMin;
            control._objStep = _objStep;
            control._objValue = _objValue;

            control._singleElementOnline = _singleElementOnline;

            control._toAllDevices = _toAllDevices;

            control._controlParentDeviceDragType = _controlParentDeviceDragType;

            control._nonControllable = _nonControllable;

            control._hasDynamicDisplayNames = _hasDynamicDisplayNames;
            // Only the array reference is copied, so both controls share one name array. Changing
            // an entry through either control shows in both, while SetDynamicDisplayNames on one
            // replaces only its own reference.
            control._dynamicDisplayNames = _dynamicDisplayNames;

            // The template is switched only when it differs and is not empty, which avoids
            // rebuilding the target's visual tree needlessly. An empty template is still recorded
            // on the target.
            if (control._controlTemplate != _controlTemplate)
            {
                // The target control is different
                control._controlTemplate = _controlTemplate;
                if (_controlTemplate != null && _controlTemplate != "")
                {
                    control.SwitchObjectTemplate(_controlTemplate);
                }
            }

            // Links are deep-copied and added through addControlID. The target subscribes to its
            // own copies, keeps links it already had, skips identical ones and stops at 32.
            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID controlID in _controlIDList)
                {
                    EvlerioDSPControlID newCtlID = new EvlerioDSPControlID();
                    newCtlID.Copy(controlID);
                    control.addControlID(newCtlID);
                }
            }
        }

        public override void LoadXML(System.Xml.XPath.XPathNavigator nav)
        {
            XPathNavigator tempXpn = null;
            XPathNodeIterator iterator = null;

            base.LoadXML(nav);

            // Each DSP_CONTROL child becomes one link. The navigator is cloned so the link's
            // LoadXML can move it without disturbing the iterator. Links that addControlID rejects
            // as duplicates or beyond 32 are dropped without error.
            iterator = nav.Select("./DSP_CONTROL");
            while (iterator.MoveNext())
            {
                EvlerioDSPControlID controlID = new EvlerioDSPControlID();

                tempXpn = iterator.Current.Clone();
                controlID.LoadXML(tempXpn);

                addControlID(controlID);
            }
        }

        public override void LoadXMLAttribute(System.Xml.XPath.XPathNavigator nav)
        {
            string str, perChannelInput, perChannelOutput, perChannelFrequency, perChannelDirection, useAux, singleElementOnline, dynamicInputMax, dynamicOutputMax, dynamicFrequencyMax, dynamicInputLabel, dynamicOutputLabel, toAllDevices, nonControllable, toAllDeviceIds, hasDynamicName;
            int i;

            // A single link is built from attributes only when MOD_DEF_NAME is present. It can
            // coexist with DSP_CONTROL children loaded in LoadXML; addControlID drops whichever
            // identical link arrives second.
            EvlerioDSPControlID controlID = new EvlerioDSPControlID();

            base.LoadXMLAttribute(nav);


            // Convert.ToUInt16 throws on text that is not a number or exceeds 65535, and the
            // exception propagates out of this method, so later attributes are not read.
            str = nav.GetAttribute(CONTROL_DEVICE_PROJECT_ID, string.Empty);
            if (str != null && str != "")
            {
                SetDeviceProjectPermID(Convert.ToUInt16(str));
            }

            str = nav.GetAttribute(CONTROL_MODULE_DEF_NAME, string.Empty);
            if (str != null && str != "")
            {
                controlID.SetModuleDefinitionName(str);

                str = nav.GetAttribute(CONTROL_DEVICE_ID, string.Empty);
                if (str != null && str != "")
                {
                    controlID.SetDevicePhysicalID(Convert.ToUInt64(str));
                }

                str = nav.GetAttribute(CONTROL_MODULE_ID, string.Empty);
                if (str != null && str != "")
                {
                    controlID.SetModulePermID(Convert.ToUInt16(str));
                }

                str = nav.GetAttribute(CONTROL_MOD_TYPE, string.Empty);
                if (str != null && str != "")
                {
                    controlID.SetModuleType(Convert.ToUInt16(str));
                }


                str = nav.GetAttribute(CONTROL_CHANNEL_ID, string.Empty);
                if (str != null && str != "")
                {
                    controlID.SetChannelID(Convert.ToUInt16(str));
                }

                str = nav.GetAttribute(CONTROL_AUX_ID, string.Empty);
                if (str != null && str != "")
                {
                    controlID.SetAuxID(Convert.ToUInt16(str));
                }

                str = nav.GetAttribute(CONTROL_PARAM_ID, string.Empty);
                if (str != null && str != "")
                {
                    controlID.SetParameterID(Convert.ToUInt16(str));
                }

                // The link takes the control's device project ID: the DEV_PROJ_ID value set above,
                // or whatever ID the control already had when that attribute is absent.
                controlID.SetControlDeviceProjectPermID(GetDeviceProjectPermID());
                if (controlID.GetModuleDefinitionName() != null)
                {
                    addControlID(controlID);
                }
            }

            str = nav.GetAttribute(CONTROL_MULTI_X_OFFSET, string.Empty);
            if (str != null && str != "")
            {
                _objMultiXOffset = Convert.ToInt32(str);
            }

            str = nav.GetAttribute(CONTROL_MULTI_Y_OFFSET, string.Empty);
            if (str != null && str != "")
            {
                _objMultiYOffset = Convert.ToInt32(str);
            }


            // Range and value overrides stay at their sentinels when absent. A file that omits
            // them therefore loads the same defaults that UpdateXMLAttributes left out.
            str = nav.GetAttribute(CONTROL_MAX, string.Empty);
            if (str != null && str != "")
            {
                _objMax = Convert.ToInt32(str);
            }

            str = nav.GetAttribute(CONTROL_MIN, string.Empty);
            if (str != null && str != "")
            {
                _objMin = Convert.ToInt32(str);
            }

            str = nav.GetAttribute(CONTROL_STEP, string.Empty);
            if (str != null && str != "")
            {
                _objStep = Convert.ToInt32(str);
            }

            str = nav.GetAttribute(CONTROL_VALUE, string.Empty);
            if (str != null && str != "")
            {
                _objValue = Convert.ToInt32(str);
            }

            perChannelInput = nav.GetAttribute(CONTROL_PERCHANNEL_INPUT, string.Empty);
            perChannelOutput = nav.GetAttribute(CONTROL_PERCHANNEL_OUTPUT, string.Empty);
            perChannelFrequency = nav.GetAttribute(CONTROL_PERCHANNEL_FREQUENCY, string.Empty);
            perChannelDirection = nav.GetAttribute(CONTROL_PERCHANNEL_DIRECTION, string.Empty);
            useAux = nav.GetAttribute(CONTROL_USE_AUX, string.Empty);

            dynamicInputMax = nav.GetAttribute(CONTROL_DYNAMIC_INPUT_MAX, string.Empty);
            dynamicOutputMax = nav.GetAttribute(CONTROL_DYNAMIC_OUTPUT_MAX, string.Empty);
            dynamicFrequencyMax = nav.GetAttribute(CONTROL_DYNAMIC_FREQUENCY_MAX, string.Empty);
            dynamicInputLabel = nav.GetAttribute(CONTROL_DYNAMIC_INPUT_LABEL, string.Empty);
            dynamicOutputLabel = nav.GetAttribute(CONTROL_DYNAMIC_OUTPUT_LABEL, string.Empty);

            toAllDevices = nav.GetAttribute(CONTROL_TO_ALL_DEVICES, string.Empty);
            nonControllable = nav.GetAttribute(CONTROL_NON_CONTROLLABLE, string.Empty);
            _controlParentDeviceDragType = nav.GetAttribute(CONTROL_PARENT_DEVICE_DRAG_TYPE, string.Empty);



            toAllDeviceIds = nav.GetAttribute(CONTROL_TO_ALL_DEVICE_ID, string.Empty);
            hasDynamicName = nav.GetAttribute(CONTROL_HAS_DYNAMIC_NAME, string.Empty);

            singleElementOnline = nav.GetAttribute(CONTROL_SINGLE_ELEMENT_ONLINE, string.Empty);

            str = nav.GetAttribute(CONTROL_DYNAMIC_MAX_OFFSET, string.Empty);
            if (str != null && str != "")
            {
                _dynamicMaxOffset = Convert.ToInt32(str);
            }

            // A flag is true only for the exact text TRUE. A missing attribute, lowercase true or
            // any other value gives false.
            _perInputChannel = perChannelInput != null && perChannelInput == "TRUE";
            _perOutputChannel = perChannelOutput != null && perChannelOutput == "TRUE";
            _perFrequencyChannel = perChannelFrequency != null && perChannelFrequency == "TRUE";
            _perChannelVertical = perChannelDirection != null && perChannelDirection == PERCHANNEL_DIRECTION_VERTICAL;
            _useAux = useAux != null && useAux == "TRUE";

            _dynamicInputMax = dynamicInputMax != null && dynamicInputMax == "TRUE";
            _dynamicOutputMax = dynamicOutputMax != null && dynamicOutputMax == "TRUE";
            _dynamicFrequencyMax = dynamicFrequencyMax != null && dynamicFrequencyMax == "TRUE";
            _dynamicInputLabel = dynamicInputLabel != null && dynamicInputLabel == "TRUE";
            _dynamicOutputLabel = dynamicOutputLabel != null && dynamicOutputLabel == "TRUE";

            _toAllDevices = toAllDevices != null && toAllDevices == "TRUE";
            _nonControllable = nonControllable != null && nonControllable == "TRUE";

            _hasDynamicDisplayNames = hasDynamicName != null && hasDynamicName == "TRUE";

            _singleElementOnline = singleElementOnline != null && singleElementOnline == "TRUE";

            // Example: "12 abc 34" gives {12, 0, 34}. Unparsable tokens become 0, and
            // UpdateXMLAttributes skips zeros, so saving writes "12 34". Doubled spaces yield
            // empty tokens, which Convert.ToUInt64 also rejects, so they too become 0.
            if (toAllDeviceIds != null && toAllDeviceIds != "")
            {
                string[] item = toAllDeviceIds.Split(' ');
                if (item != null)
                {
                    _deviceList = new ulong[item.Count()];
                    for (i = 0; i < item.Count(); i++)
                    {
                        try
                        {
                            _deviceList[i] = Convert.ToUInt64(item[i]);

                        }
                        catch (Exception)
                        {
                            _deviceList[i] = 0;
                        }
                    }
                }
            }

            if (_hasDynamicDisplayNames == true)
            {
                // One slot per possible string value. A missing DYN_NAME attribute leaves an empty
                // entry, which both convertObjectValueDisplayString and UpdateXMLAttributes skip.
                _dynamicDisplayNames = new string[DSPParameterDefinition.PARAMETER_MAX_STRING_VALUE];	// enough for 16 source and 70 switches
                for (i = 0; i < DSPParameterDefinition.PARAMETER_MAX_STRING_VALUE; i++)
                {
                    str = CONTROL_DYNAMIC_NAME_PREFIX + i;
                    _dynamicDisplayNames[i] = nav.GetAttribute(str, string.Empty);
                }
            }
        }

        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // Output order is the opening text, then the full parameter definition when
            // fullControl is set, then the base content, then one entry per non-null link, then
            // the closing tag.
            string controlBuffer = string.Format("<{0}", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, controlBuffer);

            if (fullControl)
            {
                if (_dspParameterDefinitionCache != null)
                {
                    _dspParameterDefinitionCache.UpdateXML(fs, _requireExportMappedString, _dynamicDisplayNames);
                }
            }

            base.UpdateXML(fs, fullPreset, fullControl);

            // ControlID list update a little bit different from other list
            // It's one to multiple mapping to 1 control
            // It's have to been treated as one component in the control's list
            if (_controlIDList != null)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null)
                    {
                        control.UpdateXML(fs);
                    }
                }
            }


            controlBuffer = string.Format("</{0}>\n", XML_COMPONENT_NODE);
            EvlerioUtility.FileAddText(fs, controlBuffer);
        }

        public override void UpdateXMLAttributes(FileStream fs)
        {
            string attribute = null;
            //General object attribute
            base.UpdateXMLAttributes(fs);

            // Each attribute is appended only when it differs from its default or its flag is set,
            // so LoadXMLAttribute's initializers supply the rest on reload. Concatenating onto the
            // initial null string treats it as empty.
            if (GetDeviceProjectPermID() != 0)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_DEVICE_PROJECT_ID, GetDeviceProjectPermID());
            }

            if (_objMultiXOffset != 0)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_MULTI_X_OFFSET, _objMultiXOffset);
            }

            if (_objMultiYOffset != 0)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_MULTI_Y_OFFSET, _objMultiYOffset);
            }

            if (_objMax != DEFAULT_MAX_VALUE)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_MAX, _objMax);
            }

            if (_objMin != DEFAULT_MIN_VALUE)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_MIN, _objMin);
            }

            if (_objStep != DEFAULT_STEP_VALUE)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_STEP, _objStep);
            }

            if (_objValue != DEFAULT_VALUE_VALUE)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_VALUE, _objValue);
            }

            if (_toAllDevices)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_TO_ALL_DEVICES, "TRUE");
            }

            if (_nonControllable)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_NON_CONTROLLABLE, "TRUE");
            }

            if (_controlParentDeviceDragType != null && _controlParentDeviceDragType != "")
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_PARENT_DEVICE_DRAG_TYPE, _controlParentDeviceDragType);
            }

            if (_singleElementOnline)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_SINGLE_ELEMENT_ONLINE, "TRUE");
            }

            // The attribute is written whenever a list exists, even when every entry is 0, in
            // which case its value is empty. Zero entries are skipped and the rest are separated
            // by single spaces.
            if (_deviceList != null)
            {
                attribute += string.Format(" {0}=\"", CONTROL_TO_ALL_DEVICE_ID);
                bool firstOne = true;
                for (int k = 0; k < _deviceList.Count(); k++)
                {
                    if (_deviceList[k] != 0)
                    {
                        if (firstOne == false)
                        {
                            attribute += " ";
                        }
                        attribute += string.Format("{0}", _deviceList[k]);
                        firstOne = false;
                    }
                }
                attribute += "\"";
            }

            if (_hasDynamicDisplayNames)
            {
                attribute += string.Format(" {0}=\"{1}\"", CONTROL_HAS_DYNAMIC_NAME, "TRUE");
            }
            if (_hasDynamicDisplayNames && _dynamicDisplayNames != null)
            {
                string str;
                // Entries are written by index with gaps allowed. Names {"A", "", "C"} produce
                // DYN_NAME_0 and DYN_NAME_2 only, and loading restores index 1 as an empty entry.
                for (int i = 0; i < DSPParameterDefinition.PARAMETER_MAX_STRING_VALUE; i++)
                {
                    str = CONTROL_DYNAMIC_NAME_PREFIX + i;
                    if (_dynamicDisplayNames != null && _dynamicDisplayNames.Length > i && _dynamicDisplayNames[i] != null && _dynamicDisplayNames[i] != "")
                    {
                        attribute += string.Format(" {0}=\"{1}\"", str, _dynamicDisplayNames[i]);
                    }
                }
            }


            EvlerioUtility.FileAddText(fs, attribute);
        }

        /// <summary>
        /// After the base output, appends this control's link data to the JavaScript stream as
        /// parallel arrays, one element per link in list order. Entries at the same index across
        /// device, modName, modType, modNum, channel, aux and param describe one link.
        /// </summary>
        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref System.Collections.Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            if (base.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex) == false)
            {
                return false;
            }

            if (_dspControlPoint)
            {
                if (_controlIDList != null && _controlIDList.Count > 0)
                {
                    // Add customized info for Constructing Device List

                    EvlerioUtility.FileAddText(jsFs, ",\n");

                    string buffer = string.Format("numParam:{0},\n", _controlIDList.Count);
                    EvlerioUtility.FileAddText(jsFs, buffer);


                    buffer = "device:[";
                    for (int i = 0; i < _controlIDList.Count; i++)
                    {
                        if (i != 0)
                        {
                            buffer += ", ";
                        }

                        // X12 pads to twelve hex digits, so device 255 is written as
                        // 0x0000000000FF.
                        buffer += string.Format("0x{0:X12}", ((EvlerioDSPControlID)_controlIDList[i]).GetDevicePhysicalID());
                    }
                    buffer += "],\n";
                    EvlerioUtility.FileAddText(jsFs, buffer);

                    buffer = "modName:[";
                    for (int i = 0; i < _controlIDList.Count; i++)
                    {
                        if (i != 0)
                        {
                            buffer += ", ";
                        }

                        buffer += string.Format("\"{0}\"", ((EvlerioDSPControlID)_controlIDList[i]).GetModuleDefinitionName());
                    }
                    buffer += "],\n";
                    EvlerioUtility.FileAddText(jsFs, buffer);

                    buffer = "modType:[";
                    for (int i = 0; i < _controlIDList.Count; i++)
                    {
                        if (i != 0)
                        {
                            buffer += ", ";
                        }

                        buffer += string.Format("{0}", ((EvlerioDSPControlID)_controlIDList[i]).GetModuleType());
                    }
                    buffer += "],\n";
                    EvlerioUtility.FileAddText(jsFs, buffer);

                    buffer = "modNum:[";
                    for (int i = 0; i < _controlIDList.Count; i++)
                    {
                        if (i != 0)
                        {
                            buffer += ", ";
                        }

                        buffer += string.Format("{0}", ((EvlerioDSPControlID)_controlIDList[i]).GetModulePermID());
                    }
                    buffer += "],\n";
                    EvlerioUtility.FileAddText(jsFs, buffer);


                    buffer = "channel:[";
                    for (int i = 0; i < _controlIDList.Count; i++)
                    {
                        if (i != 0)
                        {
                            buffer += ", ";
                        }

                        buffer += string.Format("{0}", ((EvlerioDSPControlID)_controlIDList[i]).GetChannelID());
                    }
                    buffer += "],\n";
                    EvlerioUtility.FileAddText(jsFs, buffer);

                    buffer = "aux:[";
                    for (int i = 0; i < _controlIDList.Count; i++)
                    {
                        if (i != 0)
                        {
                            buffer += ", ";
                        }

                        buffer += string.Format("{0}", ((EvlerioDSPControlID)_controlIDList[i]).GetAuxID());
                    }
                    buffer += "],\n";
                    EvlerioUtility.FileAddText(jsFs, buffer);

                    buffer = "param:[";
                    for (int i = 0; i < _controlIDList.Count; i++)
                    {
                        if (i != 0)
                        {
                            buffer += ", ";
                        }

                        buffer += string.Format("{0}", ((EvlerioDSPControlID)_controlIDList[i]).GetParameterID());
                    }
                    buffer += "],\n";
                    EvlerioUtility.FileAddText(jsFs, buffer);


                    // Number of selectable UI values: a range of 0 to 15 gives 16. Dynamic names
                    // are passed to the definition only when they are enabled and this count is
                    // positive; otherwise it receives 0 and null.
                    int tick = GetUIMaxValue() - GetUIMinValue() + 1;
                    if (_dspParameterDefinitionCache != null)
                    {
                        if (_dspParameterDefinitionCache.GenerateNeutrinoWebFiles(jsFs, (_hasDynamicDisplayNames && tick > 0) ? tick : 0, (_hasDynamicDisplayNames && tick > 0) ? _dynamicDisplayNames : null) == false)
                        {
                            return false;
                        }
                    }

                    buffer = string.Format("nonControl:{0},\n", _nonControllable == true ? "true" : "false");
                    EvlerioUtility.FileAddText(jsFs, buffer);

                    buffer = string.Format("uimax:{0}, uimin:{1}, uistep:{2}, unit:\"{3}\", precision:{4}", GetUIMaxValue(), GetUIMinValue(), GetUIStepValue(), GetUnitString(), GetPrecision());
                    EvlerioUtility.FileAddText(jsFs, buffer);

                    // Records, for each link key, the set of page indexes that show it. One inner
                    // table per key collects pages from every control, so a parameter used on
                    // pages 1 and 3 ends up with both.
                    if (confFS != null && ctlHash != null && _controlIDList != null && _controlIDList.Count > 0)
                    {
                        for (int i = 0; i < _controlIDList.Count; i++)
                        {
                            EvlerioDSPControlID control = (EvlerioDSPControlID)_controlIDList[i];
                            String key = control.GenerateDSPObjectKey();
                            if (!ctlHash.ContainsKey(key))
                            {
                                System.Collections.Hashtable pages = new System.Collections.Hashtable();
                                pages.Add(pageIndex, pageIndex);
                                ctlHash.Add(key, pages);

                            }
                            else
                            {
                                System.Collections.Hashtable pages;
                                pages = (System.Collections.Hashtable)(ctlHash[key]);
                                if (pages != null && !pages.ContainsKey(pageIndex))
                                {
                                    pages.Add(pageIndex, pageIndex);
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Emits one DSP element per link key collected by GenerateNeutrinoWebFiles and removes the
        /// key from the table. When several controls share a parameter, only the first to run
        /// writes it, listing every page collected.
        /// </summary>
        public override bool GenerateNeutrinoWebConfigFiles(FileStream confFS, ref System.Collections.Hashtable ctlHash)
        {
            string pageStr = null;

            if (_dspControlPoint && confFS != null && ctlHash != null && _controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    String key = control.GenerateDSPObjectKey();
                    if (ctlHash.ContainsKey(key))
                    {
                        System.Collections.Hashtable pages;
                        pages = (System.Collections.Hashtable)(ctlHash[key]);
                        ctlHash.Remove(key);

                        if (pages != null)
                        {
                            pageStr = null;
                            // Hashtable key order is not defined, so the page list is not
                            // necessarily sorted.
                            foreach (int index in pages.Keys)
                            {
                                if (pageStr == null)
                                {
                                    pageStr = string.Format("{0}", index);
                                }
                                else
                                {
                                    pageStr += string.Format(", {0}", index);
                                }
                            }
                        }

                        string buffer = string.Format("<DSP DEV=\"0x{0:X12}\" NAME=\"{1}\" MT=\"{2}\" MOD=\"{3}\" CH=\"{4}\" AUX=\"{5}\" PARAM=\"{6}\" PAGE=\"{7}\" >" +
                                                      "</DSP>\n",
                                                      control.GetDevicePhysicalID(),
                                                      control.GetModuleDefinitionName(),
                                                      control.GetModuleType(),
                                                      control.GetModulePermID(),
                                                      control.GetChannelID(),
                                                      control.GetAuxID(),
                                                      control.GetParameterID(),
                                                      pageStr);
                        EvlerioUtility.FileAddText(confFS, buffer);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Preset data is reported only for an editing DSP control point and never for the
        /// current-preset ID. Once one link reports a preset, later links are not queried. The
        /// popup's clear item follows the flag through RefreshObject.
        /// </summary>
        public override void CheckPresetAvailable(uint presetID)
        {
            bool hasPreset = false;

            if (!(_dspControlPoint && _editing && (presetID != EvlerioConstant.X_CURRENT_PRESET_ID))) // uses are not allowed to save ID70 which is system reserved
            {
                // These need specific operation, cannot save either
                _hasPresetData = false;
            }
            else
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (hasPreset == false && control != null)
                    {
                        hasPreset = control.CheckPresetAvailable(_projectContainer, presetID);
                    }
                }
                _hasPresetData = hasPreset;
            }
            _needUIRefresh = true;

            RefreshObject();

        }

        /// <summary>
        /// Same pattern as CheckPresetAvailable for third-party control entries: only editing DSP
        /// control points can have them, the first link reporting one settles the result, and
        /// RefreshObject updates the clear item.
        /// </summary>
        public override void Check3rdPartyControlAvailable()
        {
            bool hasControl = false;

            if ((_dspControlPoint && _editing) == false)
            {
                // These need specific operation, cannot save either
                _has3rdPartyData = false;
            }
            else
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (hasControl == false && control != null)
                    {
                        hasControl = control.Check3rdPartyControlAvailable(_projectContainer);
                    }
                }

                _has3rdPartyData = hasControl;
            }
            _needUIRefresh = true;

            RefreshObject();
        }

        /// <summary>
        /// Parts are looked up only when null, so they survive repeated template applications until
        /// SwitchObjectTemplate clears them.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (_offlineThumb == null)
            {
                _offlineThumb = GetTemplateChild(XPART_OFFLINE_THUMB) as Thumb;
            }

            if (_readOnlyThumb == null)
            {
                _readOnlyThumb = GetTemplateChild(XPART_READONLY_THUMB) as Thumb;
            }

            if (_panelConstructThumb == null)
            {
                _panelConstructThumb = GetTemplateChild(XPART_PANELCONSTRUCT_THUMB) as Thumb;
            }
            base.OnApplyTemplate();

            if (_panelConstructThumb != null)
            {
                _panelConstructThumb.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(panelConstructThumbMouseRightButtonDownHandler);
            }

            // Retyping needs a list of supported types. Without one the item is disabled and gets
            // no click handler.
            if (_popupMenuReType != null)
            {
                if (_supportedControlType != null)
                {
                    _popupMenuReType.Click += new System.Windows.RoutedEventHandler(popupMenuReType_ClickHandler);
                }
                else
                {
                    _popupMenuReType.IsEnabled = false;
                }
            }

            if (_popupMenuControlLink != null)
            {
                // The link submenu is rebuilt on hover and starts disabled. showComponentPopupMenu
                // enables it when the control has more than one link.
                _popupMenuControlLink.MouseEnter += new System.Windows.Input.MouseEventHandler(popupMeunControlLink_MouseEnterHandler);
                _popupMenuControlLink.IsEnabled = false;
            }

            if (_popupMenuToTop != null)
            {
                _popupMenuToTop.Click += new System.Windows.RoutedEventHandler(popupMenuToTop_ClickHandler);
            }

            if (_popupMenuToBottom != null)
            {
                _popupMenuToBottom.Click += new System.Windows.RoutedEventHandler(popupMenuToBottom_ClickHandler);
            }

            prepareDrag();


            // Only DSP control points accept drops. DragOver reuses the DragEnter handler, so the
            // effect and highlight are re-evaluated while the pointer moves.
            if (_dragThumb != null && _dspControlPoint)
            {
                _dragThumb.AllowDrop = true;
                _dragThumb.DragEnter += new System.Windows.DragEventHandler(control_DragEnterHandler);
                _dragThumb.DragOver += new System.Windows.DragEventHandler(control_DragEnterHandler);
                _dragThumb.DragLeave += new System.Windows.DragEventHandler(control_DragLeaveHandler);
                _dragThumb.Drop += new System.Windows.DragEventHandler(control_DropHandler);
            }

            setThumbVisual();
        }

        /// <summary>
        /// Describes only the first link. Its stored device and module names are refreshed when the
        /// project resolves its device to a NeutrinoDeviceContainer; otherwise both names print
        /// empty. The value shown is the live _objectUIValue converted as the display does,
        /// followed by the unit, and the link then appends its own text.
        /// </summary>
        public virtual bool GenerateThirdPartyControlString(ref string controlString)
        {
            string deviceName = null;
            string moduleName = null;
			ushort deviceProjectId;

            if (_projectContainer != null && _controlIDList != null && _controlIDList.Count > 0)
            {
                EvlerioDSPControlID dspID = (EvlerioDSPControlID)(_controlIDList[0]);
                if (dspID != null)
                {
                    deviceProjectId = dspID.GetControlDeviceProjectPermID();
                    EvlerioComponent targetObj = _projectContainer.GetProjectComponent(deviceProjectId);

                    if (targetObj != null && targetObj is NeutrinoDeviceContainer)
                    {
                        deviceName = targetObj.GetObjectName();
                        dspID.SetDeviceName(deviceName);

                        moduleName = ((NeutrinoDeviceContainer)targetObj).GetDeviceModuleName(dspID.GetModulePermID());
                        dspID.SetModuleName(moduleName);
                    }
                }

                controlString += string.Format("Device:\"{0}\" Module:\"{1}-({2})\" Channel:{3} Aux:{4} Parameter:{5} Control Value:{6}{7}\n",
                                               deviceName,
                                               moduleName,
                                               dspID.GetModulePermID(),
                                               dspID.GetChannelID(),
                                               dspID.GetAuxID(),
                                               dspID.GetParameterID(),
                                               convertObjectValueDisplayString(_objectUIValue),
                                               GetUnitString());
                dspID.GenerateThirdPartyControlString(ref controlString);
            }
            else
            {
                controlString += "Unknown Control Parameter";
            }
            controlString += "\n";

            return true;
        }

        /// <summary>
        /// Detaches and cleans each link through a copy of the list, as Cleanup does, leaving the
        /// control with no links.
        /// </summary>
        public void ClearControlParameter()
        {
            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                System.Collections.ArrayList internalList = (System.Collections.ArrayList)(_controlIDList.Clone());
                foreach (EvlerioDSPControlID control in internalList)
                {
                    if (control != null)
                    {
                        removeControlID(control);
                        control.Cleanup();
                    }
                }
            }
            _controlIDList.Clear();
        }

        /// <summary>
        /// Keeps each link but zeroes its physical device ID; the module, channel, aux and
        /// parameter fields are left as they are.
        /// </summary>
        public void ClearControlDeviceID()
        {
            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null)
                    {
                        control.SetDevicePhysicalID(0);
                    }
                }
            }
        }
        /// <summary>
        /// Clearing the cached parts makes OnApplyTemplate fetch them from the new template instead
        /// of keeping the old template's thumbs.
        /// </summary>
        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);


            _offlineThumb = null;
            _panelConstructThumb = null;
            _readOnlyThumb = null;
        }

        /// <summary>
        /// Adds the preset popup's enabled states and the overlay thumbs to the base refresh.
        /// CheckPresetAvailable and Check3rdPartyControlAvailable call this after updating their
        /// flags.
        /// </summary>
        public override void RefreshObject()
        {
            base.RefreshObject();
            if (_popupMenuControlClearPreset != null)
            {
                _popupMenuControlClearPreset.IsEnabled = _hasPresetData;
            }

            if (_popupMenuControlClear3rdParty != null)
            {
                _popupMenuControlClear3rdParty.IsEnabled = _has3rdPartyData;
            }

            setThumbVisual();
        }

        /// <summary>
        /// Virtual hook called on the UI thread after value updates, proxy preparation and remaps.
        /// This version only refreshes the overlay thumbs.
        /// </summary>
        public virtual void RefreshAllObjectElementsDisplay()
        {
            // Default to do nothing, different kind of control have different visual look, implement accordingly
            setThumbVisual();
        }

        /// <summary>
        /// Looks up the first link's module definition by name and the parameter within it. A
        /// missing module or parameter clears the cache; with no usable first link the cache is
        /// left as it was.
        /// </summary>
        public void RegenerateParameterDefinitionCache()
        {
            DSPModulesDefinition module = null;
            DSPParameterDefinition parameter = null;

            if (_controlIDList != null && _controlIDList.Count > 0 && _controlIDList[0] != null)
            {
                module = (DSPModulesDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, ((EvlerioDSPControlID)_controlIDList[0]).GetModuleDefinitionName());
                if (module != null)
                {
                    parameter = module.GetParameterDefinition(((EvlerioDSPControlID)_controlIDList[0]).GetParameterID());
                }

                if (parameter != null)
                {
                    _dspParameterDefinitionCache = parameter;
                }
                else
                {
                    _dspParameterDefinitionCache = null;
                }
            }
        }

        /// <summary>
        /// Every link rebinds its proxy. When a rebound proxy holds a different UI value, that
        /// value becomes _objectUIValue, so with several differing links the last one wins, and the
        /// display refreshes once at the end.
        /// </summary>
        public virtual void ReMapDSPProxy(string deviceName, bool physical)
        {
            // This is called when change the device name, we update accordingly
            EvlerioDSPProxyObject proxyObject;
            bool valueResync = false;

            foreach (EvlerioDSPControlID control in _controlIDList)
            {
                if (control != null)
                {
                    proxyObject = control.ReMapDSPProxy(_projectContainer, deviceName, physical);
                    if (proxyObject != null)
                    {
                        if (proxyObject.GetUIValue() != _objectUIValue)
                        {
                            _objectUIValue = proxyObject.GetUIValue();
                            valueResync = true;
                        }
                    }
                }
            }

            if (valueResync == true)
            {
                uiThread_DSPProxyValueUpdateHandler();
            }
        }

        /// <summary>
        /// Same as the name-based overload, but each link rebinds by project ID and physical device
        /// ID.
        /// </summary>
        public virtual void ReMapDSPProxy(ushort deviceProjectID, ulong deviceID)
        {
            // This is called when change the device name, we update accordingly
            EvlerioDSPProxyObject proxyObject;
            bool valueResync = false;

            foreach (EvlerioDSPControlID control in _controlIDList)
            {
                if (control != null)
                {
                    proxyObject = control.ReMapDSPProxy(deviceProjectID, deviceID);
                    if (proxyObject != null)
                    {
                        if (proxyObject.GetUIValue() != _objectUIValue)
                        {
                            _objectUIValue = proxyObject.GetUIValue();
                            valueResync = true;
                        }
                    }
                }
            }

            if (valueResync == true)
            {
                uiThread_DSPProxyValueUpdateHandler();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns one description per link in list order for the multi-link property row. Null
        /// entries are skipped, which leaves null slots at the end of the array.
        /// </summary>
        private string[] getControlLinkDescription()
        {
            string[] linkList;
            int i = 0;

            if (_controlIDList == null || _controlIDList.Count <= 0)
            {
                return null;
            }

            linkList = new string[_controlIDList.Count];

            foreach (EvlerioDSPControlID control in _controlIDList)
            {
                if (control != null)
                {
                    linkList[i++] = control.GetControlDescription();
                }
            }

            return linkList;
        }

        /// <summary>
        /// This function is called when mouse click object to select
        /// </summary>
        /// <param name="select">Select state of the object</param>
        public override void SetSelectState(bool select)
        {
            // Any selection change closes the preset popup and recomputes the construct thumb,
            // which shows only while the control is selected.
            base.SetSelectState(select);

            setThumbVisual();
            hidePresetPopupMenu();
        }

        /// <summary>
        /// Stores the caller's array without copying and turns dynamic names on, so later changes
        /// to that array show in this control's display.
        /// </summary>
        public void SetDynamicDisplayNames(string[] displaynames) // These are passed to us in the data pipeline from the virtual control
        {
            _hasDynamicDisplayNames = true;
            _dynamicDisplayNames = displaynames;
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Hide preset pop up menu
        /// </summary>
        private void hidePresetPopupMenu()
        {
            if (_popupMenu != null)
            {
                _popupMenu.IsOpen = false;
            }
        }

        /// <summary>
        /// Show the preset pop up menu
        /// </summary>
        private void showPresetPopupMenu()
        {
            if (_popupMenu != null)
            {
                _popupMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Adds deep copies of the source's links, subject to addControlID's duplicate and 32-link
        /// limits, and takes the source's all-devices flag.
        /// </summary>
        protected virtual void copyControlParameterFromObject(BaseControl controlObject)
        {
            if (controlObject._controlIDList != null && controlObject._controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID controlID in controlObject._controlIDList)
                {
                    EvlerioDSPControlID newCtlID = new EvlerioDSPControlID();
                    newCtlID.Copy(controlID);
                    addControlID(newCtlID);
                }
            }

            _toAllDevices = controlObject._toAllDevices;
            if (_toAllDevices)
            {
                _objValue = controlObject._objValue; // Close connection will set value to -1 and cause crash, copy instead
            }
            else
            {
                _objValue = DEFAULT_VALUE_VALUE;
            }
        }

        protected void prepareDSPProxyList(EvlerioDSPParameterID[] paramIDList, EvlerioDSPProxyObject[] dspProxyList)
        {
            #region Obtain remote object and register callbacks
            string objName = null;

            int idLength;
            EvlerioDSPProxyObject proxyRef = null;

            idLength = paramIDList.Length;

            DSPModulesDefinition modDef = null;
            DSPParameterDefinition paraDef;
            EvlerioDeviceID devID = null;
            // Sanity check
            if (paramIDList == null || dspProxyList == null || paramIDList.Length != dspProxyList.Length ||
                _controlIDList == null || _controlIDList.Count <= 0)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BaseControl->prepareDSPProxyList: Invalid initial parameters. Abort operation");
                return;
            }

            //// Cache the parameter definition for later use
            //// It is assumed that all control in the list have the same module name

            devID = ((EvlerioDSPControlID)_controlIDList[0]).GetControlDeviceID();
            // The device and parameter definition come from the first link. If the device or the
            // module cannot be found, no proxies are prepared and dspProxyList is left unchanged.
            modDef = (DSPModulesDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, ((EvlerioDSPControlID)_controlIDList[0]).GetModuleDefinitionName());
            if (modDef == null || devID == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("BaseControl->prepareDSPProxyList: Cannot obtain device or module information \"{0}\"", ((EvlerioDSPControlID)_controlIDList[0]).GetModuleDefinitionName()));
                return;
            }

            paraDef = modDef.GetParameterDefinition(((EvlerioDSPControlID)_controlIDList[0]).GetParameterID());
            if (paraDef != null)
            {
                _dspParameterDefinitionCache = paraDef;
            }
            else
            {
                _dspParameterDefinitionCache = null;
            }

            // For each parameter ID, a proxy already registered under the ID's key is reused and
            // stays shared with other users. Otherwise a new proxy starts at the parameter's
            // default value, or 0 when the module lacks that parameter. dspProxyList keeps the
            // order of paramIDList.
            for (int i = 0; i < paramIDList.Length; i++)
            {
                int value;
                objName = paramIDList[i].GenerateDSPObjectKey();

                proxyRef = EvlerioDSPProxyObject.GetProxyObject(objName);
                if (proxyRef == null)
                {
                    paraDef = modDef.GetParameterDefinition(paramIDList[i].GetParameterID());
                    if (paraDef != null)
                    {
                        value = paraDef.GetDefaultValue();
                    }
                    else
                    {
                        value = 0;
                    }

                    proxyRef = new EvlerioDSPProxyObject();
                    proxyRef.Initialize(devID, paramIDList[i], value);
                }
                else
                {
                    // Removing before adding keeps this control subscribed only once when the same
                    // shared proxy is prepared again.
                    proxyRef.DSPValueUpdate -= new ValueChangedEventHandler(netThread_DSPProxyValueUpdatedHandler);
                    proxyRef.DSPOnlineStatusChanged -= new OnlineStateChangedEventHandler(netThread_DSPOnlineStatusChangedHandler);
                }

                dspProxyList[i] = proxyRef;
                if (proxyRef != null)
                {
                    proxyRef.DSPValueUpdate += new ValueChangedEventHandler(netThread_DSPProxyValueUpdatedHandler);
                    proxyRef.DSPOnlineStatusChanged += new OnlineStateChangedEventHandler(netThread_DSPOnlineStatusChangedHandler);
                }
                else
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("BaseControl->prepareDSPProxyList: Cannot get proxy for object \"{0}\"", objName));
                }
            }
            #endregion

            // Refreshes the display straight away with the current _objectUIValue; this also
            // clears _processingValueUpdate.
            uiThread_DSPProxyValueUpdateHandler();
        }

        /// <summary>
        /// Retype is enabled only when types are supported and the parent container has exactly one
        /// selected object. The link submenu needs at least two links.
        /// </summary>
        protected override void showComponentPopupMenu()
        {
            if (_popupMenuReType != null && _parentContainer != null && _supportedControlType != null && _parentContainer.GetContainerSelectedObject() != null && _parentContainer.GetContainerSelectedObject().Count == 1)
            {
                _popupMenuReType.IsEnabled = true;
            }
            else if (_popupMenuReType != null)
            {
                _popupMenuReType.IsEnabled = false;
            }

            if (_popupMenuControlLink != null)
            {
                _popupMenuControlLink.IsEnabled = (GetNumberOfLink() <= 1) ? false : true;
            }

            base.showComponentPopupMenu();
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Set green/red highlighting of the control
        /// </summary>
        private void setThumbVisual()
        {
            // Construct thumb: controlling, editing and selected. Read-only thumb: controlling,
            // online and non-controllable. Hidden keeps each thumb's layout space, so toggling
            // visibility does not move the control.
            if (_panelConstructThumb != null)
            {
                _panelConstructThumb.Visibility = (_controlling == true && _editing && _selected) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }

            if (_offlineThumb != null)
            {
                // The offline marker shows whenever a controlling DSP control point has no live connection.
                _offlineThumb.Visibility = (_controlling == true && _online == false && _dspControlPoint) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }

            if (_readOnlyThumb != null)
            {
                _readOnlyThumb.Visibility = ((_controlling == true && _online == true && _nonControllable == true)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Sends the same _objectUIValue to every link and tells each link the total link count, so
        /// one UI change reaches all linked parameters. Null entries still count toward that total.
        /// </summary>
        protected void updateNetworkValue()
        {
            //Modify for multiple location matrix, use modified value from one location update the others
            int outValue = _objectUIValue;
            int linkCount = _controlIDList.Count;

            foreach (EvlerioDSPControlID control in _controlIDList)
            {
                if (control != null)
                {
                    control.UpdateNetworkValue(outValue, linkCount);
                }
            }
        }

        protected virtual void updateMaxMinValue()
        {
        }

        /// <summary>
        /// Convert database recorded int value to string representation
        /// </summary>
        /// <param name="value">value want to convert</param>
        /// <returns>The value in text representation</returns>
        protected string convertObjectValueDisplayString(int value)
        {
            // Example: with dynamic names on and entry 2 set to "Mic", value 2 shows Mic. A
            // negative, out-of-range or empty entry falls through to the definition, or to the
            // plain number when there is none. Only the definition path updates
            // _objectValueDisplayString.
            if (value >= 0 && _hasDynamicDisplayNames == true && _dynamicDisplayNames != null && _dynamicDisplayNames.Length > value && _dynamicDisplayNames[value] != null && _dynamicDisplayNames[value] != "")
            {
                return _dynamicDisplayNames[value];
            }


            if (_dspParameterDefinitionCache == null)
            {
                return Convert.ToString(value);
            }

            _objectValueDisplayString = _dspParameterDefinitionCache.ConvertDisplayValueToDisplayString(value);

            return _objectValueDisplayString;
        }

        /// <summary>
        /// Convert user input string to UI data type
        /// </summary>
        /// <param name="stringData">user input string want to convert to UI data</param>
        /// <param name="intvalue">UI data save the result return</param>
        /// <returns>True if conversion OK, False if conversion failed</returns>
        protected bool convertStringToDisplayValue(string stringData, ref int intvalue)
        {
            // intvalue is left untouched when false is returned, so callers keep whatever value
            // they passed in.
            if (stringData == null)
            {
                return false;
            }

            if (EvlerioUtility.CheckNumber(stringData) == false)
            {
                return false;
            }

            // _provider supplies the number format, so the decimal separator follows it rather
            // than the current culture.
            double value = Convert.ToDouble(stringData, _provider);

            intvalue = convertDoubleToDisplayValue(value);

            return true;
        }

        protected int convertDoubleToDisplayValue(double value)
        {
            if (_dspParameterDefinitionCache == null)
            {
                // Math.Round uses round-half-to-even by default: 2.5 becomes 2 and 3.5 becomes 4.
                return (int)(Math.Round(value, 0));
            }
            return _dspParameterDefinitionCache.ConvertDoubleToDisplayValue(value);
        }

        /// <summary>
        /// Prepare all drag ability for control
        /// </summary>
        protected virtual void prepareDrag()
        {
            // Runs from OnApplyTemplate after the parts are fetched. Without a construct thumb the
            // control cannot start drags. A missing control definition leaves _cursorName null.
            ControlDefinition ctlDef = null;

            if (_panelConstructThumb != null)
            {
                ctlDef = (ControlDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.CONTROL_COMPONENT, (uint)_evlerioObjectType);
                if (ctlDef != null)
                {
                    _cursorName = ctlDef.GetDragCursorFile();
                }
                else
                {
                    _cursorName = null;
                }

                if (_panelConstructThumb != null)
                {
                    _panelConstructThumb.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(controlDrag_PreviewMouseLeftButtonDown);
                    _panelConstructThumb.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(controlDrag_PreviewMouseMove);
                    _panelConstructThumb.GiveFeedback += new System.Windows.GiveFeedbackEventHandler(controlDrag_GiveFeedback);
                }
            }
        }

        protected void addControlID(EvlerioDSPControlID controlID)
        {
            if (_controlIDList != null && controlID != null)
            {
                // The 32-link cap and the IsTheSame check run before subscribing, so a rejected
                // link gets no handlers. The caller then still holds the rejected object and is
                // responsible for it.
                if (_controlIDList.Count >= 32)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("BaseControl->addControlID: Already reached max control link object \"{0}\"", 32));
                    return;
                }

                foreach (EvlerioDSPControlID cID in _controlIDList)
                {
                    if (cID.IsTheSame(controlID) == true)
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("BaseControl->addControlID: already contain ID \"{0}\"", controlID.GenerateDSPObjectKey()));
                        return;
                    }
                }
                controlID.ControlValueUpdated += new ControlNetworkUpdateHandler(netThread_DSPProxyValueUpdatedHandler);
                controlID.ControlOnlineStatusChanged += new ControlNetworkUpdateHandler(netThread_DSPOnlineStatusChangedHandler);

                _controlIDList.Add(controlID);
            }
        }

        /// <summary>
        /// Unsubscribes before removal so a removed link no longer drives this control.
        /// ArrayList.Remove ignores absent items, so a second call changes nothing. Call the link's
        /// Cleanup separately when discarding it, as Cleanup and ClearControlParameter do.
        /// </summary>
        protected void removeControlID(EvlerioDSPControlID controlID)
        {
            if (_controlIDList != null && controlID != null)
            {
                controlID.ControlValueUpdated -= new ControlNetworkUpdateHandler(netThread_DSPProxyValueUpdatedHandler);
                controlID.ControlOnlineStatusChanged -= new ControlNetworkUpdateHandler(netThread_DSPOnlineStatusChangedHandler);
                _controlIDList.Remove(controlID);
            }
        }

        /// <summary>
        /// An offline event forces offline at once; otherwise the state is recomputed over all
        /// links. Example with three links, one offline: all-links mode gives false, single-element
        /// mode gives true. Null links are ignored in both modes, and an empty list counts as
        /// offline.
        /// </summary>
        private void updateOnlineStatus(bool eventOnline)
        {
            if (eventOnline == false)
            {
                _online = false;
                return;
            }

            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                if (_singleElementOnline)
                {
                    _online = false;
                    foreach (EvlerioDSPControlID control in _controlIDList)
                    {
                        if (control != null && control.IsOnline() == true)
                        {
                            _online = true;
                            break;
                        }
                    }
                }
                else
                {
                    _online = true;
                    foreach (EvlerioDSPControlID control in _controlIDList)
                    {
                        if (control != null && control.IsOnline() == false)
                        {
                            _online = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                _online = false;
            }
        }

        /// <summary>
        /// One args object is reused: its key is overwritten and the event raised once per link.
        /// Handlers must read the key during the call rather than keep the object.
        /// </summary>
        public void InvokeSetPresetDataCallback(uint presetID) // This is used in the pipeline to the Virtual Control via EvlerioPresetMap, do not change to _
        {
            if (_dspControlPoint && SetPresetData != null && _controlIDList != null && _controlIDList.Count > 0)
            {
                EvlerioPresetRequestEventArgs e = new EvlerioPresetRequestEventArgs();
                e._presetID = presetID;

                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    // Save information needed to retrieve preset value to the EventArg
                    e.SetPresetKey(((EvlerioDSPModuleID)control).GetModuleDefinitionName(),
                                   ((EvlerioDSPModuleID)control).GetModulePermID(),
                                   control.GetModuleType(),
                                   control.GetChannelID(),
                                   control.GetAuxID(),
                                   control.GetParameterID());
                    SetPresetData(this, e);
                }
            }
        }

        /// <summary>
        /// Mirrors InvokeSetPresetDataCallback for clearing, with the same reuse of one args object
        /// across links.
        /// </summary>
        public void InvokeClearPresetDataCallback(uint presetID)
        {

            if (_dspControlPoint && ClearPresetData != null && _controlIDList != null && _controlIDList.Count > 0)
            {
                EvlerioPresetRequestEventArgs e = new EvlerioPresetRequestEventArgs();
                e._presetID = presetID;

                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    // Save information needed to retrieve preset value to the EventArg
                    e.SetPresetKey(((EvlerioDSPModuleID)control).GetModuleDefinitionName(),
                                   ((EvlerioDSPModuleID)control).GetModulePermID(),
                                   control.GetModuleType(),
                                   control.GetChannelID(),
                                   control.GetAuxID(),
                                   control.GetParameterID());
                    ClearPresetData(this, e);
                }
            }
        }

        /// <summary>
        /// This function is called whenevr user need to save / recall preset
        /// </summary>
        /// <param name="presetID">The preset ID need to save to / recall from</param>
        private void invokePresetRequestCallback(uint presetID)
        {
            // Do not pass anything just let self know it need to save itself to the preset and let the Editing pane pass it to project
            if (PresetRequest != null)
            {
                EvlerioPresetRequestEventArgs e = new EvlerioPresetRequestEventArgs();
                e._presetID = presetID;

                PresetRequest(this, e);
            }
        }

        private void invokePresetClearRequestCallback(uint presetID)
        {
            if (PresetClearRequest != null)
            {
                EvlerioPresetRequestEventArgs e = new EvlerioPresetRequestEventArgs();
                e._presetID = presetID;

                PresetClearRequest(this, e);
            }
        }

        /// <summary>
        /// This is used to send event to Editing Pane and notify it to switch to a new page
        /// </summary>
        /// <param name="pageName">The new page name to switch to</param>
        protected void invokePageRequestCallback(string pageName)
        {
            if (PageRequest != null)
            {
                EvlerioPageRequestEventArgs e = new EvlerioPageRequestEventArgs(pageName);

                PageRequest(this, e);
            }
        }


        /// <summary>
        /// The first link is the reference for the parameter definition, drag compatibility,
        /// third-party config and the property rows.
        /// </summary>
        public EvlerioDSPControlID GetFirstControlID()
        {
            if (_controlIDList == null || _controlIDList.Count <= 0)
            {
                return null;
            }

            return (EvlerioDSPControlID)_controlIDList[0];
        }

        public int GetControlMax()
        {
            return _objMax;
        }

        public int GetControlDynamicMaxOffset()
        {
            return _dynamicMaxOffset;
        }

        public int GetNumberOfLink()
        {
            if (_controlIDList == null || _controlIDList.Count <= 0)
            {
                return 0;
            }

            return _controlIDList.Count;
        }

        /// <summary>
        /// Get the device ID of link object
        /// </summary>
        /// <param name="linkCount">The link count (range from 0 to (total -1)</param>
        /// <returns>0 if cannot find that link, else return the device ID of the object in the destination link</returns>
        public ushort GetControlDeviceProjectPermID(int linkCount)
        {
            // Indexes at or beyond the count return 0. A negative index is not caught here and
            // makes the ArrayList indexer throw ArgumentOutOfRangeException. The getters below
            // follow the same rule.
            if (_controlIDList == null || _controlIDList.Count <= linkCount)
            {
                return 0;
            }

            return ((EvlerioDSPControlID)_controlIDList[linkCount]).GetControlDeviceProjectPermID();
        }

        public ushort[] GetControlDeviceProjectPermIDList()
        {
            if (_controlIDList == null || _controlIDList.Count <= 0)
            {
                return null;
            }


            // Slots for null links hold 0, so the array has exactly one entry per list position.
            ushort[] permIDList = new ushort[_controlIDList.Count];

            for (int i = 0; i < _controlIDList.Count; i++)
            {
                if (_controlIDList[i] != null)
                {
                    permIDList[i] = ((EvlerioDSPControlID)_controlIDList[i]).GetControlDeviceProjectPermID();
                }
                else
                {
                    permIDList[i] = 0;
                }
            }

            return permIDList;
        }

        /// <summary>
        /// Get the module ID of link object
        /// </summary>
        /// <param name="linkCount">The link count (range from 0 to (total -1)</param>
        /// <returns>0 if cannot find that link, else return the module number of the object in the destination link</returns>
        public ushort GetModulePermID(int linkCount)
        {
            if (_controlIDList == null || _controlIDList.Count <= linkCount)
            {
                return 0;
            }

            return ((EvlerioDSPModuleID)(EvlerioDSPControlID)_controlIDList[linkCount]).GetModulePermID();
        }

        /// <summary>
        /// Get the module name of link object
        /// </summary>
        /// <param name="linkCount">The link count (range from 0 to (total -1)</param>
        /// <returns>null if cannot find that link, else return the module name of the object in the destination link</returns>
        public string GetModuleDefinitionName(int linkCount)
        {
            if (_controlIDList == null || _controlIDList.Count <= linkCount)
            {
                return null;
            }

            return ((EvlerioDSPModuleID)(EvlerioDSPControlID)_controlIDList[linkCount]).GetModuleDefinitionName();
        }

        /// <summary>
        /// Get the module type of link object
        /// </summary>
        /// <param name="linkCount">The link count (range from 0 to (total -1)</param>
        /// <returns>0 if cannot find that link, else return the module type of the object in the destination link</returns>
        public byte GetModuleType(int linkCount)
        {
            if (_controlIDList == null || _controlIDList.Count <= linkCount)
            {
                return 0;
            }

            // The byte cast truncates in an unchecked context: a module type of 300 comes back as
            // 44. The channel, aux and parameter getters narrow the same way.
            return (byte)((EvlerioDSPControlID)_controlIDList[linkCount]).GetModuleType();
        }

        /// <summary>
        /// Get the channel ID of link object
        /// </summary>
        /// <param name="linkCount">The link count (range from 0 to (total -1)</param>
        /// <returns>0 if cannot find that link, else return the channel ID of the object in the destination link</returns>
        public byte GetChannelID(int linkCount)
        {
            if (_controlIDList == null || _controlIDList.Count <= linkCount)
            {
                return 0;
            }

            return (byte)((EvlerioDSPControlID)_controlIDList[linkCount]).GetChannelID();
        }

        /// <summary>
        /// Get the aux ID of link object
        /// </summary>
        /// <param name="linkCount">The link count (range from 0 to (total -1)</param>
        /// <returns>0 if cannot find that link, else return the aux ID of the object in the destination link</returns>
        public byte GetAuxID(int linkCount)
        {
            if (_controlIDList == null || _controlIDList.Count <= linkCount)
            {
                return 0;
            }

            return (byte)((EvlerioDSPControlID)_controlIDList[linkCount]).GetAuxID();
        }

        /// <summary>
        /// Get the parameter ID of link object
        /// </summary>
        /// <param name="linkCount">The link count (range from 0 to (total -1)</param>
        /// <returns>0 if cannot find that link, else return the parameter ID of the object in the destination link</returns>
        public byte GetParamID(int linkCount)
        {
            if (_controlIDList == null || _controlIDList.Count <= linkCount)
            {
                return 0;
            }

            return (byte)((EvlerioDSPControlID)_controlIDList[linkCount]).GetParameterID();
        }





        /// <summary>
        /// Get the control multiple X offset
        /// </summary>
        /// <returns>Control multiple X offset</returns>
        public int GetControlMultiXOffset()
        {
            return _objMultiXOffset;
        }

        /// <summary>
        /// Get the control multiple Y offset
        /// </summary>
        /// <returns>Control multiple Y offset</returns>
        public int GetControlMultiYOffset()
        {
            return _objMultiYOffset;
        }

        /// <summary>
        /// Returns the parent device drag type
        /// Possible value define by the drag control (parent):
        /// "D0MI";     Full ID:Device Module Channel AuxID
        /// "D0M0C?";   Device Module Channel(No Aux ID)
        /// "D0M?C?";   Device Module(No Channel No Aux ID)
        /// "";         Set to empty string is the controller does not accept any object
        /// </summary>
        /// <returns></returns>
        public string GetParentDeviceDragType()
        {
            return _controlParentDeviceDragType;
        }

        public bool IsControlPerInputChannel()
        {
            return _perInputChannel;
        }

        public bool IsControlPerOutputChannel()
        {
            return _perOutputChannel;
        }

        public bool IsControlPerFrequencyChannel()
        {
            return _perFrequencyChannel;
        }

        public bool IsPerChannelVertical()
        {
            return _perChannelVertical;
        }

        public bool IsUseAux()
        {
            return _useAux;
        }

        public bool IsDynamicInputMax()
        {
            return _dynamicInputMax;
        }

        public bool IsDynamicOutputMax()
        {
            return _dynamicOutputMax;
        }

        public bool IsDynamicFrequencyMax()
        {
            return _dynamicFrequencyMax;
        }

        public bool IsDynamicInputLabel()
        {
            return _dynamicInputLabel;
        }

        public bool IsDynamicOutputLabel()
        {
            return _dynamicOutputLabel;
        }

        public bool IsDSPControlPoint()
        {
            return this._dspControlPoint;
        }

        public bool ToAllDevice()
        {
            return _toAllDevices;
        }

        /// <summary>
        /// Check the control is noread or not
        /// </summary>
        /// <returns></returns>
        protected bool isControlParameterNoRead()
        {
            // A missing definition counts as no-read, so a parameter that could not be resolved is
            // treated as not readable.
            return (_dspParameterDefinitionCache == null || _dspParameterDefinitionCache.GetIsNoRead());
        }

        /// <summary>
        /// Used to retrieve the current control value
        /// </summary>
        /// <returns></returns>
        public int GetControlValue()
        {
            return _objValue;
        }

        /// <summary>
        /// Get current user interface maximum value
        /// </summary>
        /// <returns>User interface maximum value</returns>
        public int GetUIMaxValue()
        {
            // Without a definition, the sentinel becomes 100 and any other override is returned as
            // is, so _objMax 50 gives 50. With a definition, it receives the override and decides
            // the effective maximum.
            if (_dspParameterDefinitionCache == null)
            {
                return _objMax == DEFAULT_MAX_VALUE ? DEFAULT_OBJECT_MAX : Convert.ToInt32(_objMax);
            }
            else
            {
                return _dspParameterDefinitionCache.GetMaxValue(_objMax);
            }
        }

        /// <summary>
        /// Text forms of the same rules as the matching value getters, used by the property grid
        /// and the third-party rows.
        /// </summary>
        public string GetUIMaxString()
        {
            if (_dspParameterDefinitionCache == null)
            {
                return _objMax == DEFAULT_MAX_VALUE ? Convert.ToString(DEFAULT_OBJECT_MAX) : Convert.ToString(_objMax);
            }

            return _dspParameterDefinitionCache.GetMaxString(_objMax);
        }

        /// <summary>
        /// Get current user interface minimum value
        /// </summary>
        /// <returns></returns>
        public int GetUIMinValue()
        {
            if (_dspParameterDefinitionCache == null)
            {
                return _objMin == DEFAULT_MIN_VALUE ? DEFAULT_OBJECT_MIN : Convert.ToInt32(_objMin);
            }
            else
            {
                return _dspParameterDefinitionCache.GetMinValue(_objMin);
            }

        }

        public string GetUIMinString()
        {
            if (_dspParameterDefinitionCache == null)
            {
                return _objMin == DEFAULT_MIN_VALUE ? Convert.ToString(DEFAULT_OBJECT_MIN) : Convert.ToString(_objMin);
            }
            else
            {
                return _dspParameterDefinitionCache.GetMinString(_objMin);
            }

        }

        /// <summary>
        /// Get current user interface step value
        /// </summary>
        /// <returns>User interface step value</returns>
        public int GetUIStepValue()
        {
            if (_dspParameterDefinitionCache == null)
            {
                return _objStep == DEFAULT_STEP_VALUE ? DEFAULT_OBJECT_STEP : Convert.ToInt32(_objStep);
            }
            else
            {
                return _dspParameterDefinitionCache.GetStepValue(_objStep);
            }
        }

        public string GetUIStepString()
        {
            if (_dspParameterDefinitionCache == null)
            {
                return _objStep == DEFAULT_STEP_VALUE ? Convert.ToString(DEFAULT_OBJECT_STEP) : Convert.ToString(_objStep);
            }
            else
            {
                return _dspParameterDefinitionCache.GetStepString(_objStep);
            }

        }

        /// <summary>
        /// Get current user interface unit string
        /// </summary>
        /// <returns>User interface unit string</returns>
        public string GetUnitString()
        {
            // Without a definition the unit is dB and the precision 0, matching the other
            // DEFAULT_OBJECT fallbacks.
            if (_dspParameterDefinitionCache == null)
            {
                return DEFAULT_OBJECT_UNIT;
            }

            return _dspParameterDefinitionCache.GetUnitString();
        }

        /// <summary>
        /// Get current user interface precision value
        /// </summary>
        /// <returns>User interface precision value</returns>
        public ushort GetPrecision()
        {
            if (_dspParameterDefinitionCache == null)
            {
                return DEFAULT_OBJECT_PRECISION;
            }
            return _dspParameterDefinitionCache.GetPrecision();
        }

        public int GetDefaultValue()
        {
            if (_dspParameterDefinitionCache == null)
            {
                return DEFAULT_OBJECT_VALUE;
            }

            return _dspParameterDefinitionCache.GetDefaultValue();
        }

        public DSPParameterDefinition GetDSPParameterDefinition()
        {
            return _dspParameterDefinitionCache;
        }

        /// <summary>
        /// Returns a device only for all-devices controls with a non-empty list, and then only the
        /// first entry's device.
        /// </summary>
        public EvlerioPhysicalDevice GetControlPhysicalDevice()
        {
            if (_toAllDevices && _deviceList != null && _deviceList.Length > 0)
            {
                return EvlerioDeviceManager.GetDevice(_deviceList[0]);
            }

            return null;
        }

        public void SetControlMax(int max)
        {
            _objMax = max;
        }

        /// <summary>
        /// Set the device physical ID with the link count index
        /// </summary>
        /// <param name="linkCount">The link count (range from 0 to (total -1)</param>
        /// <param name="deviceID">New device ID needed to be changed</param>
        public void SetControlDevicePhysicalID(int linkCount, ulong deviceID)
        {
            if (_controlIDList == null || _controlIDList.Count <= linkCount)
            {
                return;
            }

            ((EvlerioDSPModuleID)(EvlerioDSPControlID)_controlIDList[linkCount]).SetDevicePhysicalID(deviceID);
        }

        /// <summary>
        /// Applies one physical ID to every non-null link; the other fields of each link are
        /// untouched.
        /// </summary>
        public void SetDevicePhysicalID(ulong deviceID)
        {
            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null)
                    {
                        control.SetDevicePhysicalID(deviceID);
                    }
                }
            }
        }

        /// <summary>
        /// Like SetDevicePhysicalID, this and the following setters overwrite one field on every
        /// non-null link. Links that become identical this way are not merged, since addControlID
        /// checks only on insertion.
        /// </summary>
        public void SetModulePermID(ushort modNumber)
        {
            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null)
                    {
                        control.SetModulePermID(modNumber);
                    }
                }
            }
        }

        public void SetModuleDefinitionName(string typeName)
        {
            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null)
                    {
                        control.SetModuleDefinitionName(typeName);
                    }
                }
            }
        }

        public void SetModuleType(ushort modType)
        {
            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null)
                    {
                        control.SetModuleType(modType);
                    }
                }
            }
        }

        public void SetChannelID(ushort channelID)
        {
            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null)
                    {
                        control.SetChannelID(channelID);
                    }
                }
            }
        }

        public void SetAuxID(ushort auxID)
        {
            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null)
                    {
                        control.SetAuxID(auxID);
                    }
                }
            }
        }

        public void SetParameterID(ushort paramID)
        {
            if (_controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null)
                    {
                        control.SetParameterID(paramID);
                    }
                }
            }
        }

        public void SetDeviceIDList(ulong[] list)
        {
            _deviceList = list;
        }

        /// <summary>
        /// Sets the parent device drag type
        /// </summary>
        public void SetParentDeviceDragType(string dragType)
        {
            _controlParentDeviceDragType = dragType;
        }
        #endregion

        #region Event Handler Function

        /// <summary>
        /// Acceptance requires editing mode, not controlling, not read-only, at least one link on
        /// this control, and the first link of every dragged BaseControl being similar to this
        /// control's first link. different stays true only in that case. An accepted drag
        /// highlights the thumb red and marks the event handled.
        /// </summary>
        private void control_DragEnterHandler(object sender, System.Windows.DragEventArgs e)
        {
            bool dataPresent;
            System.Windows.IDataObject dataObject;
            bool different = false;

            System.Collections.ArrayList objs;
            EvlerioDSPControlID targetID;
            EvlerioDSPControlID sourceID;

            dataObject = e.Data;

            if (_editing == false || _controlling == true || _readOnly == true)
            {
                e.Effects = System.Windows.DragDropEffects.None;
                return;
            }

            dataPresent = dataObject.GetDataPresent("EvlerioSchematicControlItem");
            if (dataPresent)
            {
                objs = (System.Collections.ArrayList)dataObject.GetData("EvlerioSchematicControlObject");
                if (objs != null && _controlIDList != null && _controlIDList.Count > 0 && _controlIDList[0] != null)
                {
                    targetID = (EvlerioDSPControlID)(_controlIDList[0]);
                    different = true;
                    foreach (EvlerioBaseObject obj in objs)
                    {
                        if (obj != null && obj is BaseControl)
                        {
                            sourceID = ((BaseControl)obj).GetFirstControlID();
                            if (targetID.IsSimilar(sourceID) == false)
                            {
                                different = false;
                            }
                        }
                    }
                }
            }


            if (different == true)
            {
                e.Effects = System.Windows.DragDropEffects.Copy;

                _dragThumb.Background = System.Windows.Media.Brushes.Red;
                _dragThumb.Opacity = EDIT_THUMB_SELECT_OPACITY;

                e.Handled = true;
            }
            else
            {
                e.Effects = System.Windows.DragDropEffects.None;
            }
        }

        private void control_DragLeaveHandler(object sender, System.Windows.DragEventArgs e)
        {
            // Restores the idle look of the drop thumb: white and fully transparent.
            _dragThumb.Background = System.Windows.Media.Brushes.White;
            _dragThumb.Opacity = 0;
        }

        /// <summary>
        /// Repeats the DragEnter test on the dropped data, then adds a copy of each dragged
        /// control's first link, subject to addControlID's limits. Modified and selected callbacks
        /// follow only when the drop was accepted.
        /// </summary>
        private void control_DropHandler(object sender, System.Windows.DragEventArgs e)
        {
            bool dataPresent;
            System.Windows.IDataObject dataObject;
            bool different = false;

            dataObject = e.Data;

            if (_editing == false || _controlling == true || _readOnly == true)
            {
                return;
            }

            dataPresent = dataObject.GetDataPresent("EvlerioSchematicControlItem");
            if (dataPresent)
            {
                System.Collections.ArrayList objs = (System.Collections.ArrayList)dataObject.GetData("EvlerioSchematicControlObject");
                EvlerioDSPControlID targetID;
                EvlerioDSPControlID sourceID;
                if (objs != null && _controlIDList != null && _controlIDList.Count > 0 && _controlIDList[0] != null)
                {
                    targetID = (EvlerioDSPControlID)(_controlIDList[0]);
                    different = true;
                    foreach (EvlerioBaseObject obj in objs)
                    {
                        if (obj != null && obj is BaseControl)
                        {
                            sourceID = ((BaseControl)obj).GetFirstControlID();
                            if (targetID.IsSimilar(sourceID) == false)
                            {
                                different = false;
                            }
                        }
                    }
                }
            }

            if (different == true)
            {
                System.Collections.ArrayList objs = (System.Collections.ArrayList)dataObject.GetData("EvlerioSchematicControlObject");
                foreach (EvlerioBaseObject obj in objs)
                {
                    if (obj != null && obj is BaseControl)
                    {
                        EvlerioDSPControlID targetID;
                        EvlerioDSPControlID sourceID;

                        sourceID = ((BaseControl)obj).GetFirstControlID();
                        if (_controlIDList != null)
                        {
                            if (_controlIDList.Count <= 0 || ((EvlerioDSPControlID)(_controlIDList[0])).IsSimilar(sourceID) == true)
                            {
                                targetID = new EvlerioDSPControlID();
                                targetID.Copy(sourceID);
                                // The project ID is set from the source explicitly after Copy, so
                                // the new link points at the source's device.
                                targetID.SetControlDeviceProjectPermID(sourceID.GetControlDeviceProjectPermID());
                                addControlID(targetID);
                            }
                        }

                    }
                }

                invokeObjectModifiedCallback();
                invokeObjectSelectedCallback();
                e.Handled = true;
            }

            _dragThumb.Background = System.Windows.Media.Brushes.White;
            _dragThumb.Opacity = 0;
        }

        /// <summary>
        /// Used to find starting drag position
        /// </summary>
        /// <param name="sender">The handle object</param>
        /// <param name="e">Mouse button event</param>
        private void controlDrag_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The press position in window coordinates is the reference for the drag threshold in
            // controlDrag_PreviewMouseMove.
            _startPoint = e.GetPosition(null);
            hidePresetPopupMenu();
        }

        /// <summary>
        /// Override the default drag cursor of the application
        /// </summary>
        /// <param name="sender">Drag Source</param>
        /// <param name="e">Give feedback event</param>
        private void controlDrag_GiveFeedback(object sender, System.Windows.GiveFeedbackEventArgs e)
        {
            string cursorFile = null;

            // The cursor file is looked up under the Cursors folder once. If the file is absent,
            // _dragCursor stays null and the lookup repeats on the next feedback event.
            if (_dragCursor == null)
            {
                cursorFile = @"Cursors\" + _cursorName;
                if (EvlerioUtility.CheckSystemFileExists(cursorFile))
                {
                    _dragCursor = new System.Windows.Input.Cursor(EvlerioSystemSettings._application_install_directory + cursorFile);
                }
            }

            // Copy is the only effect that drop targets here set, so any other effect shows the No
            // cursor.
            if ((e.Effects & System.Windows.DragDropEffects.Copy) == System.Windows.DragDropEffects.Copy)
            {
                System.Windows.Input.Mouse.SetCursor(_dragCursor);
                e.UseDefaultCursors = false;
                e.Handled = true;
            }
            else
            {
                System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.No);
                e.UseDefaultCursors = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// This function starts the drag operation
        /// </summary>
        /// <param name="sender">The source object</param>
        /// <param name="e">Mouse move event</param>
        private void controlDrag_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Thumb dragSource = (Thumb)sender;
            if (dragSource == null || e == null || _parentCanvas == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BaseControl->controlDrag_PreviewMouseMove: Sender or Event is null, drop operation failed");
                return;
            }

            // _dragging is static, so while one control's drag is in progress no other control can
            // start one.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && _dragging == false)
            {
                double dX;
                double dY;

                System.Windows.Point mousePosition = e.GetPosition(null);

                dX = Math.Abs(mousePosition.X - _startPoint.X);
                dY = Math.Abs(mousePosition.Y - _startPoint.Y);

                // Example: with a system minimum of 4 pixels, moving 3 pixels right and 5 down
                // starts the drag, because the vertical distance alone exceeds the minimum.
                if (dX > System.Windows.SystemParameters.MinimumHorizontalDragDistance || dY > System.Windows.SystemParameters.MinimumVerticalDragDistance)
                {
                    _dragging = true;

                    System.Collections.ArrayList objs;
                    // The payload is every object selected in the parent container, so dragging
                    // one control of a multi-selection drags them all. Without a parent, only this
                    // control is sent.
                    if (_parentContainer != null)
                    {
                        objs = _parentContainer.GetContainerSelectedObject();
                    }
                    else
                    {
                        objs = new System.Collections.ArrayList();
                        objs.Add(this);
                    }


                    System.Windows.DataObject dragData = new System.Windows.DataObject();
                    dragData.SetData("EvlerioSchematicControlItem", _compDefName);
                    dragData.SetData("EvlerioSchematicControlObject", objs);

                    System.Windows.Point curPosition = e.GetPosition(_parentCanvas);

                    _dragStart_X = Convert.ToInt16(curPosition.X);
                    _dragStart_Y = Convert.ToInt16(curPosition.Y);

                    // DoDragDrop blocks until the drop finishes or is cancelled, so _dragging is
                    // cleared only after the whole operation ends.
                    System.Windows.DragDrop.DoDragDrop(dragSource, dragData, System.Windows.DragDropEffects.Copy);
                    dragSource.Background = dragSource.Foreground;
                    _dragging = false;
                }
            }
        }

        private void panelConstructThumbMouseRightButtonDownHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            hidePresetPopupMenu();
            showPresetPopupMenu();
        }

        private void popupMeunControlLink_MouseEnterHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Rebuilt on every hover so it reflects the current links. Each entry's header is the
            // link description, which controlLinkDeleteHandler uses to find the link again.
            _popupMenuControlLink.Items.Clear();

            if (_controlIDList != null && _controlIDList.Count > 1)
            {
                foreach (EvlerioDSPControlID link in _controlIDList)
                {
                    if (link != null)
                    {
                        MenuItem item = new MenuItem();
                        // Get device name, module name for each section
                        item.Header = link.GetControlDescription();

                        MenuItem deleteLink = new MenuItem();
                        deleteLink.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLTID_POPUP_CONTROLL_LINK_DELETE_TEXT);
                        deleteLink.Click += new System.Windows.RoutedEventHandler(controlLinkDeleteHandler);
                        item.Items.Add(deleteLink);

                        _popupMenuControlLink.Items.Add(item);
                    }
                }
            }
        }

        private void controlLinkDeleteHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            string controlDescription;
            EvlerioDSPControlID deleteID = null;

            if (sender == null || (sender is MenuItem) == false)
            {
                return;
            }

            // The clicked Delete item's parent is the link entry, whose header is the description
            // text. If two links share a description, the first match in the list is removed.
            controlDescription = (string)((MenuItem)((MenuItem)sender).Parent).Header;

            foreach (EvlerioDSPControlID control in _controlIDList)
            {
                if (control != null && control.GetControlDescription() == controlDescription)
                {
                    deleteID = control;
                    break;
                }
            }

            if (deleteID != null)
            {
                if (EvlerioWindowsUtility.ShowOKCancelMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.XLTID_POPUP_CONTROLL_LINK_DELETE_CONFIRM), controlDescription)) == true)
                {
                    removeControlID(deleteID);
                    invokeObjectModifiedCallback();
                }
            }
        }

        private void menuSavePresetMouseEnterHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            string[] presetList = null;
            // The submenu is rebuilt on each hover from the project's preset names. Empty names
            // are skipped, and a create-new entry is appended while fewer than the maximum number
            // of presets exist.
            _popupMenuControlSavePreset.Items.Clear();

            GalteRel.Systems.SystemPreset presetMgr = null;
            if (_projectContainer != null)
            {
                presetMgr = _projectContainer.GetProjectPreset();
            }

            if (presetMgr == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "BaseControl->menuSavePresetMouseEnterHandler: Cannot locate project preset. Operation aborted");
                return;
            }

            presetList = presetMgr.GetPresetList();
            if (presetList != null && presetList.Count() > 0)
            {
                for (int i = 0; i < presetList.Length; i++)
                {
                    string presetName = presetList[i];

                    if (presetName != null && presetName != "")
                    {
                        MenuItem presetListItem = new MenuItem();
                        presetListItem.Header = presetName;
                        _popupMenuControlSavePreset.Items.Add(presetListItem);

                        presetListItem.Click += new System.Windows.RoutedEventHandler(presetItemClickHandler);
                    }
                }
            }

            if (presetList.Count() < EvlerioConstant.X_MAX_DEVICE_PRESET)
            {
                MenuItem newPreset = new MenuItem();
                newPreset.Header = NEW_PRESET;
                _popupMenuControlSavePreset.Items.Add(newPreset);

                newPreset.Click += new System.Windows.RoutedEventHandler(newPresetItemClickHandler);
            }
        }

        private void presetItemClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            GalteRel.Systems.SystemPreset presetMgr = null;
            if (_projectContainer != null)
            {
                presetMgr = _projectContainer.GetProjectPreset();
            }

            if (presetMgr == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BaseControl->presetItemClickHandler: Cannot obtain project preset object. cannot save preset");
                return;
            }
            uint presetId;
            MenuItem item = (MenuItem)sender;
            if (item != null)
            {
                // The header text is mapped back to an ID, so this lookup depends on preset names
                // being unique, which newPresetItemClickHandler checks.
                presetId = presetMgr.GetPresetIDFromName((string)item.Header);
                invokePresetRequestCallback(presetId);
            }
            hidePresetPopupMenu();
        }

        private void presetItemClearHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            GalteRel.Systems.SystemPreset presetMgr = null;
            if (_projectContainer != null)
            {
                presetMgr = _projectContainer.GetProjectPreset();
            }

            if (presetMgr == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BaseControl->presetItemClearHandler: Cannot obtain project preset object. cannot save preset");
                return;
            }

            // Clearing acts on the last offline preset that was applied, not on a preset chosen
            // from the menu.
            uint presetID = presetMgr.GetLastAppliedOfflinePreset();
            invokePresetClearRequestCallback(presetID);

            hidePresetPopupMenu();
        }

        private void rdPartyItemClearHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_projectContainer != null)
            {
                DSP3rdPartyControl control;
                EvlerioDSPControlID dspID = GetFirstControlID();
                // Works on the first link only. On success the flag is reset and the project
                // reruns its third-party availability check.
                control = _projectContainer.Get3rdPartyControlConfig(dspID.GetControlDeviceProjectPermID(), dspID);
                if (_projectContainer.Remove3rdPartyControlConfig(dspID.GetControlDeviceProjectPermID(), dspID, control) == false)
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.XLTID_3RD_PARTY_PROPERTY_CONTROL_MAX_REACHED), 100));
                }
                else
                {
                    _has3rdPartyData = false;
                    _projectContainer.Check3rdPartyControlAvailable();
                }
            }
            hidePresetPopupMenu();
        }



        private void newPresetItemClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            GalteRel.Systems.SystemPreset presetMgr = null;
            uint presetId;
            string presetName;

            string errorText = null;
            hidePresetPopupMenu();

            if (_projectContainer != null)
            {
                presetMgr = _projectContainer.GetProjectPreset();
            }

            if (presetMgr == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "BaseControl->newPresetItemClickHandler: Cannot obtain project preset object. cannot save preset");
                return;
            }

            // Example: if the next ID is 4, the prompt suggests "Preset 5". The loop repeats while
            // CheckPresetName rejects the name. A rejected name shows the duplicate warning before
            // the next prompt. A name failing the 0-to-32 length check shows that error and is
            // reset to null, so no duplicate warning follows. An empty answer cancels.
            presetId = presetMgr.GetNextPresetID();

            // Get preset name from user
            presetName = null;

            while (!presetMgr.CheckPresetName(presetName))
            {
                if (presetName != null)
                {
                    EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.XLTID_GLOBAL_DUPLICATED_NAME));
                }

                presetName = EvlerioWindowsUtility.GetUserInput(EvlerioLiteral.GetString(EvlerioLiteralID.XLTID_PRESET_ADD_NAME_TITLE), EvlerioLiteral.GetString(EvlerioLiteralID.XLTID_PRESET_ADD_NAME_PROMPT), string.Format("Preset {0}", presetId + 1));
                // Check name lenght
                if (!EvlerioUtility.CheckValidName(presetName, 0, 32, ref errorText))
                {
                    EvlerioWindowsUtility.ShowErrorMessageBox(errorText);
                    presetName = null;
                }
                else if (presetName == null || presetName == "")
                {
                    return;
                }
            }

            // The preset is registered first, then the save request is raised with its new ID.
            presetMgr.AddSystemPreset(presetId, presetName, true);
            invokePresetRequestCallback(presetId);
        }

        private void popupMenuReType_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            // The shared dialog is created again if CleanupSelectionDialog released it. ShowDialog
            // blocks until the dialog closes; a positive selected ID then switches the object type
            // and template together.
            if (_templateSelectionDialog == null)
            {
                _templateSelectionDialog = new ControlTemplateSelection();
            }
            _templateSelectionDialog.LoadTemplateSelection(_supportedControlType, _controlTemplate);
            _templateSelectionDialog.ShowDialog();

            uint objectID = _templateSelectionDialog.GetSelectedObjectID();
            if (objectID > 0)
            {
                string template;
                ControlDefinition def = (ControlDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.CONTROL_COMPONENT, objectID);
                if (def != null)
                {
                    template = def.GetTemplate();
                    if (template != null)
                    {
                        switchEvlerioObjectType((EvlerioObjectType)objectID);
                        SwitchObjectTemplate(template);

                        invokeObjectModifiedCallback();
                    }
                }
            }

        }

        private void popupMenuToTop_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_parentContainer != null)
            {
                // Bring-to-front takes a new maximum z-index from the container and send-to-back a
                // new minimum. The index is stored in _componentZIndex as well as applied to the
                // panel.
                _componentZIndex = _parentContainer.GetNextMaxZIndex();
                System.Windows.Controls.Panel.SetZIndex(this, _componentZIndex);

                invokeObjectModifiedCallback();
            }
        }

        private void popupMenuToBottom_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_parentContainer != null)
            {
                _componentZIndex = _parentContainer.GetNextMinZIndex();
                System.Windows.Controls.Panel.SetZIndex(this, _componentZIndex);

                invokeObjectModifiedCallback();
            }
        }

        /// <summary>
        /// This is called within Neutrino Read Thread
        /// </summary>
        /// <param name="sender">The object sends the event</param>
        /// <param name="e">The Event data</param>
        private void netThread_DSPProxyValueUpdatedHandler(object sender, EvlerioDSPProxyValueChangedEventArgs e)
        {
            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioControl->NetThread_DSPProxyValueUpdatedHandler: Null event object");
                return;
            }

            // statusUpdated compares the current aggregate with this one event's state. With
            // several links, an event can therefore trigger a recompute that leaves _online
            // unchanged.
            bool statusUpdated = (_online == (e._onlineStatus && e._valueInitialized)) ? false : true;

            if (statusUpdated)
            {
                updateOnlineStatus(e._onlineStatus && e._valueInitialized);
            }

            if (_uiInstantiated == true)
            {
                // Dispatcher.Invoke runs the handler on the UI thread and waits for it. The flag
                // stops further invokes from other network events until the UI handler clears it.
                if (statusUpdated && !_processingStatusUpdate)
                {
                    _processingStatusUpdate = true;
                    Dispatcher.Invoke(new UpdateUIObject(uiThread_DSPOnlineStatusChangedHandler));
                }
            }

            // Without a definition, the value is stored with no refresh. With one, a refresh is
            // requested when _alwaysUpdateUI is set, the display string changes, or the counter
            // passes FORCE_UPDATE_COUNT. The || stops at the first true test, so the counter only
            // advances on otherwise unchanged updates.
            int tempInt;
            tempInt = e._value;

            // For contorl that provides EvlerioDSPParameterDefinition the UI value can be stronger than raw value. check whether need to register the NEW UI value

            if (_dspParameterDefinitionCache != null)
            {
                // The behavior is that if we don't have display name, we limit UI update rate so the user can see it changed.
                // If we have display names, we update the display all the time

                if (_alwaysUpdateUI || _dspParameterDefinitionCache.ConvertDisplayValueToDisplayString(_objectUIValue) != _dspParameterDefinitionCache.ConvertDisplayValueToDisplayString(tempInt) || _forceUpdateCount++ > FORCE_UPDATE_COUNT)
                {
                    _objectUIValue = tempInt;
                    _forceUpdateCount = 0;
                    if (!_processingValueUpdate)
                    {
                        _processingValueUpdate = true;
                        Dispatcher.Invoke(new UpdateUIObject(uiThread_DSPProxyValueUpdateHandler));
                    }
                }
                else
                {
                    // The value is still stored when no refresh is requested, so the next refresh
                    // shows the latest value.
                    _objectUIValue = tempInt;
                }
            }
            else
            {
                _objectUIValue = tempInt;
            }
        }

        /// <summary>
        /// Same status logic as the value handler, without touching the stored value.
        /// </summary>
        private void netThread_DSPOnlineStatusChangedHandler(object sender, EvlerioDSPProxyValueChangedEventArgs e)
        {
            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioControl->NetThread_DSPOnlineStatusChangedHandler: Null event object");
                return;
            }

            bool statusUpdated = (_online == (e._onlineStatus && e._valueInitialized)) ? false : true;
            if (statusUpdated)
            {
                updateOnlineStatus(e._onlineStatus && e._valueInitialized);
            }

            if (_uiInstantiated == true)
            {
                if (statusUpdated && !_processingStatusUpdate)
                {
                    _processingStatusUpdate = true;
                    Dispatcher.Invoke(new UpdateUIObject(uiThread_DSPOnlineStatusChangedHandler));
                }
            }
        }

        /// <summary>
        /// Clearing the flag after the refresh lets the next network event request another one.
        /// </summary>
        private void uiThread_DSPProxyValueUpdateHandler()
        {
            RefreshAllObjectElementsDisplay();
            _processingValueUpdate = false;
        }

        private void uiThread_DSPOnlineStatusChangedHandler()
        {
            setThumbVisual();
            _processingStatusUpdate = false;
        }
        #endregion

        /// <summary>
        /// Each link's device and module names are resolved and stored on the link. The local names
        /// keep those of the last link that resolved, which for a single link are that link's own
        /// names.
        /// </summary>
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            string deviceName = null;
            string moduleName = null;

            if (base.LoadPropertyAttributes(propertyList) == false)
            {
                return false;
            }
			
			ushort deviceProjectId;

            if (_projectContainer != null && _controlIDList != null && _controlIDList.Count > 0)
            {
                foreach (EvlerioDSPControlID control in _controlIDList)
                {
                    if (control != null)
                    {
                        deviceProjectId = control.GetControlDeviceProjectPermID();
                        EvlerioComponent targetObj = _projectContainer.GetProjectComponent(deviceProjectId);

                        if (targetObj != null && targetObj is NeutrinoDeviceContainer)
                        {
                            deviceName = targetObj.GetObjectName();
                            control.SetDeviceName(deviceName);

                            moduleName = ((NeutrinoDeviceContainer)targetObj).GetDeviceModuleName(control.GetModulePermID());
                            control.SetModuleName(moduleName);
                        }
                    }
                }
            }

            // Value range rows are read-only unless editing and not controlling. Generic action
            // buttons show no range rows, and mini buttons omit the value row.
            if (_dspControlPoint || this is EvlerioMiniControl)
            {
                if ((this is EvlerioGenericActionButton) == false)
                {
                    propertyList.AddProperty(EvlerioPropertyType.OBJECT_VALUE_MAX,
                                             string.Format("{0}{1}", GetUIMaxString(), GetUnitString()),
                                             _editing == false || _controlling == true,
                                             null,
                                             null);
                    propertyList.AddProperty(EvlerioPropertyType.OBJECT_VALUE_MIN,
                                             string.Format("{0}{1}", GetUIMinString(), GetUnitString()),
                                             _editing == false || _controlling == true,
                                             null,
                                             null);

                    propertyList.AddProperty(EvlerioPropertyType.OBJECT_VALUE_STEP,
                                             string.Format("{0}{1}", GetUIStepString(), GetUnitString()),
                                             _editing == false || _controlling == true,
                                             null,
                                             null);

                    if ((this is EvlerioMiniButton) == false)
                    {
                        propertyList.AddProperty(EvlerioPropertyType.OBJECT_VALUE_VALUE,
                                                 "N/A",
                                                 true,
                                                 null,
                                                 null);
                    }
                }

                int number = GetNumberOfLink();
                EvlerioDSPControlID firstID = GetFirstControlID();
                if (firstID != null)
                {
                    propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_MOD_NAME,
                                             moduleName,
                                             true,
                                             null,
                                             null);

                    propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_MOD_TYPE_NAME,
                                             firstID.GetModuleDefinitionName(),
                                             true,
                                             null,
                                             null);

                    propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_MOD_TYPE,
                                             string.Format("{0}", firstID.GetModuleType()),
                                             true,
                                             null,
                                             null);


                    propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_PARAM_ID,
                                             string.Format("{0}", firstID.GetParameterID()),
                                             true,
                                             null,
                                             null);

                    // With one link, its identifiers are listed. With several, placeholder texts
                    // and the description list from getControlLinkDescription are shown instead.
                    if (number == 1)
                    {
                        // Single device's value
                        propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_DEVICE_NAME,
                                                 deviceName,
                                                 true,
                                                 null,
                                                 null);

                        propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_MOD_NUM,
                                                 string.Format("{0}", firstID.GetModulePermID()),
                                                 true,
                                                 null,
                                                 null);

                        propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_CHANNEL_ID,
                                                 string.Format("{0}", firstID.GetChannelID()),
                                                 true,
                                                 null,
                                                 null);

                        propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_AUX_ID,
                                                 string.Format("{0}", firstID.GetAuxID()),
                                                 true,
                                                 null,
                                                 null);
                    }
                    else
                    {
                        // Multiple device's value
                        propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_DEVICE_NAME,
                                                 "Multiple Devices",
                                                 true,
                                                 null,
                                                 null);

                        propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_MOD_NUM,
                                                 "Multiple Modules",
                                                 true,
                                                 null,
                                                 null);

                        propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_CHANNEL_ID,
                                                 "Multiple Channels",
                                                 true,
                                                 null,
                                                 null);

                        propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_AUX_ID,
                                                 "Multiple IDs",
                                                 true,
                                                 null,
                                                 null);

                        propertyList.AddProperty(EvlerioPropertyType.DSP_CONTROL_DESCRIPTION_LIST,
                                                 getControlLinkDescription(),
                                                 true,
                                                 null,
                                                 null);
                    }


                    // The third-party section appears only while controlling in edit mode, for a
                    // single-link, non-graph control whose parameter has a third-party data type.
                    // The name row stays editable and the rest are read-only. Without a stored
                    // config the rows are blank.
                    if (_controlling && _editing && _projectContainer != null && _dspParameterDefinitionCache != null && _dspParameterDefinitionCache.Get3rdPartyDataType() != 0 && (this is EvlerioGraph) == false && _controlIDList.Count == 1)
                    {
                        DSP3rdPartyControl control;
                        control = _projectContainer.Get3rdPartyControlConfig(firstID.GetControlDeviceProjectPermID(), firstID);
                        if (control != null)
                        {
                            // This control is enabled and have data
                            // Worst thing will happen is that the user set the type to actions without checking if it's already a control
                            // does this function gracefully catches the error and fail back to Controller = null and Action = true
                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_NAME,
                                      control._3rdPartyName,
                                      false,
                                      null,
                                      null);

                            if (_dspParameterDefinitionCache != null)
                            {
                                propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_DATA_TYPE,
                                                         control.GetDataTypeName(_dspParameterDefinitionCache.Get3rdPartyDataType()),
                                                         true,
                                                         null,
                                                         null);
                            }

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_READ_ONLY,
                                                     _dspParameterDefinitionCache.GetModType() == 1 ? "GET Only" : "GET/SET",
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_MAX,
                                                     GetUIMaxString(),
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_MIN,
                                                     GetUIMinString(),
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_RAW_MAX,
                                                     _dspParameterDefinitionCache.GetMaxValue(),
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_RAW_MIN,
                                                     _dspParameterDefinitionCache.GetMinValue(),
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_TOGGLE,
                                                     _dspParameterDefinitionCache.GetIsSupport3rdPartyToggle() ? "True" : "False",
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_INCREMENT,
                                                     _dspParameterDefinitionCache.GetIsSupport3rdPartyIncrement() ? "True" : "False",
                                                     true,
                                                     null,
                                                     null);
                        }
                        else
                        {
                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_NAME,
                                                    "",
                                                    false,
                                                    null,
                                                    null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_DATA_TYPE,
                                                     "",
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_READ_ONLY,
                                                     "",
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_MAX,
                                                     "",
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_MIN,
                                                     "",
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_RAW_MAX,
                                                     0,
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_RAW_MIN,
                                                     0,
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_TOGGLE,
                                                     "",
                                                     true,
                                                     null,
                                                     null);

                            propertyList.AddProperty(EvlerioPropertyType.CONTROL_3RD_PARTY_INCREMENT,
                                                     "",
                                                     true,
                                                     null,
                                                     null);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A property handled by the base returns at once. A read-only control reports true without
        /// changing anything, so the caller treats the edit as consumed.
        /// </summary>
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            bool status = false;
            EvlerioPropertyType propertyType;

            string strData = null;
            int intData = 0;
            int oldvalue;

            if (base.UpdatePropertyAtributes(propertyData) == true)
            {
                return true;
            }

            if (this._readOnly)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_INFO, "BaseControl->UpdatePropertyAtributes: Cannot update ReadOnly object. Update Aborted");
                return true;
            }

            propertyType = propertyData.GetPropertyType();
            switch (propertyType)
            {
                case EvlerioPropertyType.OBJECT_VALUE_MAX:
                    propertyData.GetPropertyData(ref strData);
                    oldvalue = _objMax;
                    // The override is reset to its sentinel first, so GetUIMaxValue gives the full
                    // range for validation. Example without a definition: range 0 to 100, input
                    // "50" passes because 0 < 50 <= 100, while "0" fails and the old maximum is
                    // restored.
                    _objMax = DEFAULT_MAX_VALUE;
                    if (convertStringToDisplayValue(strData, ref intData) == true && intData <= GetUIMaxValue() && intData > GetUIMinValue())
                    {
                        _objMax = intData;
                        updateMaxMinValue();
                        status = true;
                    }
                    else
                    {
                        _objMax = oldvalue;
                    }
                    break;
                case EvlerioPropertyType.OBJECT_VALUE_MIN:
                    propertyData.GetPropertyData(ref strData);
                    oldvalue = _objMin;
                    // Mirrors the maximum check: the new minimum must be below the current UI
                    // maximum and not below the full minimum.
                    _objMin = DEFAULT_MIN_VALUE;
                    if (convertStringToDisplayValue(strData, ref intData) == true && intData < GetUIMaxValue() && intData >= GetUIMinValue())
                    {
                        _objMin = intData;
                        updateMaxMinValue();
                        status = true;
                    }
                    else
                    {
                        _objMin = oldvalue;
                    }
                    break;
                case EvlerioPropertyType.OBJECT_VALUE_STEP:
                    propertyData.GetPropertyData(ref strData);
                    oldvalue = _objStep;
                    // The step must be at least the default step. Without a definition that is 1,
                    // so a step of 0 or below is refused and the old step restored.
                    _objStep = DEFAULT_STEP_VALUE;
                    if (convertStringToDisplayValue(strData, ref intData) == true && intData >= GetUIStepValue())
                    {
                        _objStep = intData;
                        updateMaxMinValue();
                        status = true;
                    }
                    else
                    {
                        _objStep = oldvalue;
                    }
                    break;
                case EvlerioPropertyType.CONTROL_3RD_PARTY_NAME:
                    {
                        DSP3rdPartyControl config;
                        EvlerioDSPControlID controlId;
                        string name;
                        string strError = null;
                        propertyData.GetPropertyData(ref strData);

                        // An empty name removes the first link's config. A new name adds a config
                        // if the device is below its limit. A different name renames the existing
                        // config. The same name returns false, so nothing is marked modified.
                        controlId = GetFirstControlID();
                        name = strData;
                        if (EvlerioUtility.CheckValid3rdPartyName(name, 0, EvlerioConstant.X_MAX_3RD_PARTY_NAME_LENGTH, ref strError) == false)
                        {
                            EvlerioWindowsUtility.ShowWarningMessageBox(strError);
                        }
                        else if (_projectContainer != null && controlId != null)
                        {
                            // Get this ID's control configure
                            config = _projectContainer.Get3rdPartyControlConfig(controlId.GetControlDeviceProjectPermID(), controlId);
                            if (name == null || name == "")
                            {
                                // Remove the entry as user requested
                                if (_projectContainer.Remove3rdPartyControlConfig(controlId.GetControlDeviceProjectPermID(), controlId, config) == false)
                                {
                                    EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.XLTID_3RD_PARTY_PROPERTY_CONTROL_MAX_REACHED), EvlerioConstant.EVLERIO_3RD_PARTY_CONFIG_MAX));
                                    return false;
                                }
                                status = true;
                                _has3rdPartyData = false;
                            }
                            else if (config == null)
                            {
                                // We need to add a new entry into the list
                                if (_projectContainer.GetNumberOf3rdPartyControl(controlId.GetControlDeviceProjectPermID()) >= EvlerioConstant.EVLERIO_3RD_PARTY_CONFIG_MAX)
                                {
                                    EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.XLTID_3RD_PARTY_PROPERTY_CONTROL_MAX_REACHED), EvlerioConstant.EVLERIO_3RD_PARTY_CONFIG_MAX));
                                    return false;
                                }

                                config = new DSP3rdPartyControl(controlId);
                                config._3rdPartyName = name;

                                if (_projectContainer.Add3rdPartyControlConfig(
                                    controlId.GetControlDeviceProjectPermID(),
                                    controlId,
                                    config) == true)
                                {
                                    _has3rdPartyData = true; // Propagated problem...
                                    status = true;
                                }
                                else
                                {
                                    EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.XLTID_3RD_PARTY_CONTROL_NAME_UPDATE_ERROR), name));
                                    return false;
                                }
                            }
                            else
                            {
                                // Rename the config, check old name is a same as new or not?
                                string oldName = config._3rdPartyName;
                                if (oldName == name)
                                {
                                    // No need to change anything....
                                    return false;
                                }

                                if (_projectContainer.Replace3rdPartyControlName(controlId.GetControlDeviceProjectPermID(), oldName, name) == true)
                                {
                                    config._3rdPartyName = name;
                                    if (_projectContainer.Replace3rdPartyControlConfig(controlId.GetControlDeviceProjectPermID(), controlId, config) == true)
                                    {
                                        _has3rdPartyData = true; // Propagated problem...
                                        status = true;
                                    }
                                }
                                else
                                {
                                    EvlerioWindowsUtility.ShowErrorMessageBox(string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.XLTID_3RD_PARTY_CONTROL_NAME_INSERT_ERROR), name));
                                    return false;
                                }
                            }

                            // After any successful change, the project rechecks third-party
                            // availability so the popup items stay in step.
                            _projectContainer.Check3rdPartyControlAvailable();
                        }
                    }
                    break;

                default:
                    status = false;
                    break;
            }

            // Only a successful change marks the UI modified and notifies listeners.
            if (status)
            {
                MarkUIModified();
                invokeObjectModifiedCallback();
            }

            return status;
        }

        #region cWrapper Accessable Functions
        /// <summary>
        /// This class variable maintains drag and drop status
        /// </summary>
        private static bool _dragging = false;
        /// <summary>
        /// Defines a default NEW PRESET label
        /// </summary>
        private const string NEW_PRESET = "Create New Preset ...";
        /// <summary>
        /// Defines a template selection dialog
        /// </summary>
        private static ControlTemplateSelection _templateSelectionDialog = new ControlTemplateSelection();
        #endregion
    }
}
