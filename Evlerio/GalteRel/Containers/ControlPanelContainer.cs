/*
 * Builds a control panel from a template list of controls loaded from touch panel XML, expanding
 * it to match the device's input, output and frequency counts. ExpandContainerComponents saves the
 * first component list as the template set, then builds a new list on every call. Controls marked
 * per channel are cloned into a grid with computed positions and channel or aux indexes; the rest
 * are reused as they are. Each control in the new list is wired so that a preset request from any
 * control sends set or clear data for every selected control, which bubbles back out through this
 * container's SetPresetData and ClearPresetData events.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.GalteRel.Controls;

namespace Evlerio.GalteRel.Containers
{
    /// <summary>
    /// Touch panel container whose children are device controls laid out per channel.
    /// </summary>
    public class ControlPanelContainer : TouchPanelContainer
    {
        #region Public Object Definition

        #region Preset Related Event Handler

        // Define the event.
        public event PresetRequestHandler SetPresetData;
        /// <summary>
        /// Raised with the event data of any child's SetPresetData or ClearPresetData, so listeners
        /// only subscribe here rather than on every control.
        /// </summary>
        public event PresetRequestHandler ClearPresetData; 

        /// <summary>
        /// Copying the delegate first means a handler removed on another thread between the null
        /// check and the call cannot make the call hit null.
        /// </summary>
        private void invokeSetPresetDataCallback(EvlerioPresetRequestEventArgs e)
        {
            // Copy to a temporary variable to be thread-safe.
            PresetRequestHandler invoker = SetPresetData;
            if (invoker != null)
                invoker(this, e);
        }
        private void invokeClearPresetDataCallback(EvlerioPresetRequestEventArgs e)
        {
            // Copy to a temporary variable to be thread-safe.
            PresetRequestHandler invoker = ClearPresetData;
            if (invoker != null)
                invoker(this, e);
        }

        #endregion

        #endregion


        #region Event Definition

        /// <summary>
        /// The spacing, border and default-size constants sit beside the size tables; of them only
        /// PANEL_BORDER_WIDTH is read in this class.
        /// </summary>
        private const int DEFAULT_TOUCH_PANEL_WIDTH = 1024;
		private const int DEFAULT_TOUCH_PANEL_HEIGHT = 768;
		private const int OBJECT_SPACING = 0;
        private const int PANEL_BORDER_WIDTH = 20;
        /// <summary>
        /// Three parallel tables indexed alike: entry k of the label list names the size held at
        /// entry k of the width and height tables, and a width or height of 0 marks the custom-size
        /// choice.
        /// </summary>
        private string[] _allowWHString = { "800 x 600", "1000 x 750", "1200 x 900", "Custom Size" };
        private UInt32[] _allowedW = { 800, 1000, 1200, 0 };
        private UInt32[] _allowedH = { 600, 750, 900, 0 };

        /// <summary>
        /// Template controls from the XML, captured on the first expansion so later expansions
        /// clone from the templates and not from the expanded list.
        /// </summary>
        private ArrayList _xmlComponentList;
        private ushort _permanentModuleNumber;
        /// <summary>
        /// Counts and names from the last expansion, kept so CheckSameInOut can tell whether a new
        /// device layout needs a rebuild.
        /// </summary>
        private int _numIn;
        private int _numOut;
        private int _numFrequency;
        private string[] _inputNames;
        private string[] _outputNames;

        #endregion

        /// <summary>
        /// Replaces the base touch panel size choices with this panel's own and starts at the first
        /// entry, 800 by 600.
        /// </summary>
        public ControlPanelContainer()
			: base()
		{
            // Setup touch panel default allowed sizes
            _allowedWidthHeightString = _allowWHString;
            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;

            // Overwrite touch panel's default size setting from specfic control panel setting
            if (_allowedWidth != null && _allowedWidth.Count() > 0)
            {
                _container_width = _allowedWidth[0];
            };
            if (_allowedHeight != null && _allowedHeight.Count() > 0)
            {
                _container_height = _allowedHeight[0];
            };

            // Selection Rect Colour -> Default all yellow
            _selectionRectColor = Brushes.Yellow;
        }


		public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
		{
			// Child components and devices cannot be dropped onto this panel, and it starts in the
			// controlling state.
			if ( !base.Initialize(container, idChecker, nameChecker, linkChecker) )
				return false;
            _supportedComponentDropType = null;
            _supportedDeviceDropType = null;		// not accepting device drop

			
			SetControllingState(true);

			return true;
		}

		/// <summary>
		/// After the base creates the child UI, each child drops its editing-mode objects; a null
		/// component list counts as success.
		/// </summary>
		public override bool InstantiateChildComponentUI(System.Windows.Controls.Canvas editorCanvas, System.Windows.Controls.ScrollViewer editorScroll)
		{
			if ( !base.InstantiateChildComponentUI(editorCanvas , editorScroll) )
				return false;
			if (_componentList == null)
				return true;

			foreach ( EvlerioComponent subComp in _componentList)
			{
				if (subComp != null)
					subComp.CleanupEditingModeObject();
			}
			return true;

		}

        #region Public Property

        public void LoadControlPanelXML(string filename)
		{
			LoadTouchPanelXML(filename);
		}

        
        /// <summary>
        /// True only when the three counts match the last expansion and each name array is either
        /// null on both sides or equal in length with equal strings at each index, compared by
        /// value; for example ["A","B"] against ["A","C"] returns false at index 1.
        /// </summary>
        public bool CheckSameInOut(int numIn, int numOut, int numFrequency, string[] inputNames, string[] outputNames)
        {
            if ((numIn != _numIn)
                || (numOut != _numOut)
                || (numFrequency != _numFrequency))
                return false;

            if ((inputNames == null && _inputNames != null)
                || (inputNames != null && _inputNames == null))
                return false;
            if (inputNames != null && _inputNames != null)
            {
                if (inputNames.Length != _inputNames.Length)
                    return false;
            }
            if (inputNames != null && _inputNames != null)
            {
                for (int i = 0; i < inputNames.Length; i++)
                {
                    if (inputNames[i] != _inputNames[i])
                        return false;
                }
            }

            if ((outputNames == null && _outputNames != null)
                || (outputNames != null && _outputNames == null))
                return false;
            if (outputNames != null && _outputNames != null)
            {
                if (outputNames.Length != _outputNames.Length)
                    return false;
            }
            if (outputNames != null && _outputNames != null)
            {
                for (int i = 0; i < outputNames.Length; i++)
                {
                    if (outputNames[i] != _outputNames[i])
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the component list for a device with the given counts and always returns true.
        /// Each template either becomes a grid of clones or is carried over as itself, the panel
        /// size is grown to fit when it has none, and the new list replaces the live one.
        /// </summary>
        public bool ExpandContainerComponents(int numIn, int numOut, int numFrequency, string[] inputNames, string[] outputNames, ushort permanentModuleNumber)
        {
            BaseControl newComponent = null;
            bool newControlPerInput = false;
            bool newControlPerOutput = false;
            bool newControlPerFrequency = false;
            bool newControlUseAuxIndex = false;
            int numRow = 0; int numColumn = 0;
            bool newControlVertical = false;
            bool newControlHorizontal = false;
            int i, j; UInt32 newPanelWidth = 0; UInt32 newPanelHeight = 0;

            int newComponentRight = 0;
            int newComponentBottom = 0;
            int newComponentLeft = 0;
            int newComponentTop = 0;

            // Always expand the component list based on the number of In and Out
            ArrayList newComponentList = new ArrayList();

            // Save for later references
            _permanentModuleNumber = permanentModuleNumber;
            _numIn = numIn;
            _numOut = numOut;
            _numFrequency = numFrequency;
            _inputNames = inputNames;
            _outputNames = outputNames;

            // Only the first call captures the list, because the assignment near the end replaces
            // _componentList with expanded controls that must not be expanded again.
            if (_xmlComponentList == null)
                _xmlComponentList = _componentList;

            foreach (BaseControl toCopyFrom in _xmlComponentList)
            {
                // Per-output expansion is allowed when there are inputs or outputs, since with no
                // outputs the columns fall back to the input count.
                newControlPerInput = (toCopyFrom.IsControlPerInputChannel() && (numIn > 0)) ? true : false;
                newControlPerOutput = (toCopyFrom.IsControlPerOutputChannel() && ((numIn > 0) || (numOut > 0))) ? true : false;
                newControlPerFrequency = (toCopyFrom.IsControlPerFrequencyChannel() && (numFrequency > 0)) ? true : false;
                newControlUseAuxIndex = (toCopyFrom.IsUseAux() && ((numIn > 0) || (numOut > 0) || (numFrequency > 0))) ? true : false;

                // Check for MAX
                if (toCopyFrom.GetControlMax() == BaseControl.DEFAULT_MAX_VALUE)
                {
                    if (toCopyFrom.IsDynamicInputMax() && (_numIn > 0))
                    {
                        toCopyFrom.SetControlMax(_numIn - 1 + toCopyFrom.GetControlDynamicMaxOffset());

                        if (toCopyFrom.IsDynamicInputLabel())
                            toCopyFrom.SetDynamicDisplayNames(inputNames);
                    }
                    else if (toCopyFrom.IsDynamicOutputMax() && (_numOut > 0))
                    {
                        toCopyFrom.SetControlMax(_numOut - 1 + toCopyFrom.GetControlDynamicMaxOffset());

                        if (toCopyFrom.IsDynamicOutputLabel())
                            toCopyFrom.SetDynamicDisplayNames(outputNames);
                    }
                    else if (toCopyFrom.IsDynamicFrequencyMax() && (_numFrequency > 0))
                    {
                        toCopyFrom.SetControlMax(_numFrequency - 1 + toCopyFrom.GetControlDynamicMaxOffset());
                    }
                }

                // Lays out the clones in numRow by numColumn cells; these starting values are
                // replaced by whichever branch below matches.
                if (newControlPerInput || newControlPerOutput || newControlPerFrequency)
                {
                    numRow = numIn;
                    numColumn = ((numOut == 0) ? numIn : numOut);

                    // Controls that are both per input and per output form an input by output
                    // matrix, for example 4 inputs and 2 outputs give 8 clones.
                    if (newControlPerInput && (newControlPerOutput == true))
                    {
                        newControlVertical = toCopyFrom.IsPerChannelVertical();
                        newControlHorizontal = !newControlVertical;

                        numRow = numIn;
                        numColumn = numOut;
                    }
                    else if (newControlPerInput)
                    {
                        newControlVertical = toCopyFrom.IsPerChannelVertical();
                        newControlHorizontal = !newControlVertical;

                        numRow = numIn;
                        numColumn = 1;
                    }
                    else if (newControlPerOutput)
                    {
                        // In these single-row layouts the vertical flag is inverted because the
                        // channel runs along j, not i; either way a set IsPerChannelVertical
                        // stacks the clones top to bottom.
                        newControlHorizontal = toCopyFrom.IsPerChannelVertical();
                        newControlVertical = !newControlHorizontal;

                        numRow = 1;
                        numColumn = (numOut == 0) ? numIn : numOut;
                    }
                    else if (newControlPerFrequency)
                    {
                        newControlHorizontal = toCopyFrom.IsPerChannelVertical();
                        newControlVertical = !newControlHorizontal;

                        numRow = 1;
                        numColumn = numFrequency;
                    }

                    for (i = 0; i < numRow; i++)
                    {
                        for (j = 0; j < numColumn; j++)
                        {
                            // Instantiate the component
                            newComponent = (BaseControl)ComponentFactory.CreateComponent(_projectContainer, toCopyFrom.GetEvlerioObjectType());

                            // A failed creation is logged and skipped, leaving a gap in that grid
                            // cell rather than stopping the expansion.
                            if (newComponent == null) // error instantiating component, skip
                            {
                                Evlerio.Utilities.EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ControlPanelContainer->InstantiatePanel: Error creating object, skipping this object");
                                continue;
                            }
                            // component created, now initialize the actual component
                            toCopyFrom.EvlerioObjectClone(newComponent);
                            newComponent.SetControllingState(true);

                            // Labels rewrite their text from their cell and the channel names.
                            if (newComponent is EvlerioLabel)
                            {
                                ((EvlerioLabel)newComponent).SubstituteLabel(numRow, numColumn, i, j, inputNames, outputNames);
                            }

                            // Give a new permanentModuleNumer
                            newComponent.SetModulePermID(permanentModuleNumber);

                            // Each clone steps one control size plus the multi offset per index
                            // from the template's origin; with X 10, width 50, x offset 5 and a
                            // column step of 2, left is 10 + 2 * 55 = 120.
                            newComponentTop = toCopyFrom.Get_Y() + ((newControlVertical ==  true ) ? i : j) * (toCopyFrom.Get_Height() + toCopyFrom.GetControlMultiYOffset());
                            newComponentLeft = toCopyFrom.Get_X() + ((newControlVertical == true) ? j : i) * (toCopyFrom.Get_Width() + toCopyFrom.GetControlMultiXOffset());

                            newComponent.SetPosition(newComponentLeft, newComponentTop);

                            // Set the index number
                            if (!newControlUseAuxIndex)
                                newComponent.SetChannelID((ushort)((i * numColumn) + j));
                            else
                            {
                                // For per-frequency-only or per-output-only controls the column is
                                // the aux index and the channel ID is left as cloned; any other
                                // mix uses the row as channel and the column as aux.
                                if (newControlUseAuxIndex && (newControlPerFrequency == true) && (newControlPerInput == false) && (newControlPerOutput == false))
                                {
                                    newComponent.SetAuxID((ushort)j);
                                }
                                else if (newControlUseAuxIndex && (newControlPerOutput == true) && (newControlPerInput == false) && (newControlPerFrequency == false))
                                {
                                    newComponent.SetAuxID((ushort)j);
                                }
                                else
                                {
                                    newComponent.SetChannelID((ushort)i);
                                    newComponent.SetAuxID((ushort)j);
                                }
                            }
                            // Graphs need the number of frequency bands
                            if ((newComponent != null) && (newComponent is EvlerioGraph))
                            {
                                ((EvlerioGraph)newComponent).SetNumberOfFrequencyBand(numFrequency);
                            }

                            // Cascade all preset related function calls
                            if (!newComponentList.Contains(newComponent)) // same component might occur
                            {
                                newComponentList.Add(newComponent);
                                newComponent.PresetRequest += controlObjectPresetRequestHandler;
                                newComponent.SetPresetData += controlObjectSetPresetDataHandler;
                                newComponent.PresetClearRequest += controlObjectPresetClearRequestHandler;
                                newComponent.ClearPresetData += controlObjectClearPresetDataHandler;

                                newComponent.ObjectSelected += childComponentSelectedHandler;
                                newComponent.ObjectToggleSelected += childComponentToggleSelectedHandler;
                            }

                            // Re-Calculate the new width and new height of this touch panel
                            newComponentRight = newComponentLeft + newComponent.Get_Width();
                            newComponentBottom = newComponentTop + newComponent.Get_Height();
                            newPanelWidth = (newPanelWidth > newComponentRight) ? newPanelWidth : (UInt32)newComponentRight;
                            newPanelHeight = (newPanelHeight > newComponentBottom) ? newPanelHeight : (UInt32)newComponentBottom;
                        }
                    }
                }
                else
                {
                    // The rest are mostly oneperdevice
                    toCopyFrom.SetControllingState(true);

                    // Give a new permanentModuleNumer
                    int loopcount = 0;
                    // A module ID already set is kept; only an ID of 0 takes the new module
                    // number.
                    if (toCopyFrom.GetModulePermID(loopcount) == 0)
                        toCopyFrom.SetModulePermID(permanentModuleNumber);

                    // Graphs need the number of frequency bands
                    if ((toCopyFrom != null) && (toCopyFrom is EvlerioGraph))
                    {
                        ((EvlerioGraph)toCopyFrom).SetNumberOfFrequencyBand(numFrequency);
                    }

                    // Cascade all preset related function calls & selection call
                    if (!newComponentList.Contains(toCopyFrom)) // same component might occur
                    {
                        newComponentList.Add(toCopyFrom);
                        toCopyFrom.PresetRequest += controlObjectPresetRequestHandler;
                        toCopyFrom.SetPresetData += controlObjectSetPresetDataHandler;
                        toCopyFrom.PresetClearRequest += controlObjectPresetClearRequestHandler;
                        toCopyFrom.ClearPresetData += controlObjectClearPresetDataHandler;
                        toCopyFrom.ObjectSelected += childComponentSelectedHandler;
                    }

                    // Re-Calculate the new width and new height of this touch panel
                    newComponentRight = toCopyFrom.Get_X() + toCopyFrom.Get_Width();
                    newComponentBottom = toCopyFrom.Get_Y() + toCopyFrom.Get_Height();
                    newPanelWidth = (newPanelWidth > newComponentRight) ? newPanelWidth : (UInt32)newComponentRight;
                    newPanelHeight = (newPanelHeight > newComponentBottom) ? newPanelHeight : (UInt32)newComponentBottom;
                }
            }
            // +20 for the border padding also
            newPanelWidth = newPanelWidth + PANEL_BORDER_WIDTH;
            newPanelHeight = newPanelHeight + PANEL_BORDER_WIDTH;
            // The computed size is applied only when the panel has neither width nor height.
            if (this._container_width == 0 && this._container_height == 0)
            {
                SetContainerSize(_container_width == 0 ? newPanelWidth : _container_width,
                    _container_height == 0 ? newPanelHeight : _container_height);
            }

            // Swapped in last, so the handlers below that walk _componentList see the whole new
            // set.
            _componentList = newComponentList;

            return true;
        }

		/// <summary>
		/// Children created through the base get the control panel container type.
		/// </summary>
		protected override EvlerioBaseObject createChildObject()
		{
			return ComponentFactory.CreateComponent(_projectContainer, EvlerioObjectType.OBJECT_CONTAINER_CONTROL_PANEL);
		}

        #endregion

		private void controlObjectSetPresetDataHandler(Object sender, EvlerioPresetRequestEventArgs e)
		{
            invokeSetPresetDataCallback(e);
		}

        private void controlObjectClearPresetDataHandler(Object sender, EvlerioPresetRequestEventArgs e)
        {
            invokeClearPresetDataCallback(e);
        }

		#region EvlerioComponent Overriden Event Handler 

        public ushort GetObjectDSPPermanentModuleNumber()
        {
            return _permanentModuleNumber;
        }

		/// <summary>
		/// A preset request from any one control stores preset data for every control that is
		/// selected, not just the sender; each call comes back through
		/// controlObjectSetPresetDataHandler to this container's event, and the project is then
		/// told to refresh its presets.
		/// </summary>
		private void controlObjectPresetRequestHandler(Object sender, EvlerioPresetRequestEventArgs e)
		{		
			foreach (BaseControl component in _componentList)
			{
				if (component != null && component.GetSelectState())
					component.InvokeSetPresetDataCallback(e._presetID);
			}
			if (_projectContainer != null)
			{
				_projectContainer.InvokePresetRefreshRequestCallback();
			}
		}

		/// <summary>
		/// Matches the request handler but clears the selected controls' data for the given preset.
		/// </summary>
		private void controlObjectPresetClearRequestHandler(Object sender, EvlerioPresetRequestEventArgs e)
		{
			foreach (BaseControl component in _componentList)
			{
				if (component != null && component.GetSelectState())
					component.InvokeClearPresetDataCallback(e._presetID);
			}
			if (_projectContainer != null)
			{
				_projectContainer.InvokePresetRefreshRequestCallback();
			}
		}

		#endregion
    }
}
