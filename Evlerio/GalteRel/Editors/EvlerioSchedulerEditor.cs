using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Editors;
using Evlerio.GalteRel.Trees;
using Evlerio.EvlerioDevices;

namespace Evlerio.GalteRel.Editors {
    /// <summary>
    /// EvlerioSchedulerEditor - based on the 'EvlerioBaseEditor'
    /// 
    /// This is the editor class for the scheduler container component
    /// It allows editing preset/schedules
    /// 
    /// For function documentation and description, please refer to parent class
    /// </summary>
    public class EvlerioSchedulerEditor : EvlerioBaseEditor {
        //const for the template file and template part names
        private const string EVLERIO_TEMPLATE = "EvlerioSchedulerEditorTemplate";
        private const string XPART_MAIN_CANVAS = "XPART_MainWorkArea_Canvas";
        private const string XPART_SORT_BY_NAME = "XPART_SortByName";
        /// <summary>
        /// Part names must match the names used in the template. A part that is missing or is not a
        /// Button leaves its field null, and the code skips it.
        /// </summary>
        private const string XPART_SORT_BY_TIME = "XPART_SortByTime";

        //cached editing container
        private NeutrinoSiteMasterDeviceContainer _siteContainer;
        private Button _sortByName;
        private Button _sortByTime;

        /// <summary>
        /// Sets the editor template, editing highlight color, default editing scale
        /// </summary>
        public EvlerioSchedulerEditor() {
            // LightGray shades the grid while editing. SetEditingState switches it back to black
            // when editing stops.
            _editingColor = Brushes.LightGray;
            // The editor starts at a scale of 1.0 and does not rescale when it is resized.
            _editorZoomValue = 1.0;
            _zoomWithResize = false;
            // FindResource throws if the template style cannot be found, so construction fails
            // without it.
            this.Style = FindResource(EVLERIO_TEMPLATE) as Style;
        }

        /// <summary>
        /// Initialization for the editor
        /// Edits the scheduler of the given site master device container
        /// </summary>
        /// <param name="container">the site master device container associated with the scheduler under editing</param>
        /// <param name="editing">Sets the edit state</param>
        /// <returns>true if the base editor initialized successfully</returns>
        public override bool Initialize(EvlerioBaseContainer container, Canvas parentCanvas, ScrollViewer parentScroll, bool editing) {
            if (container == null) {
                EvlerioLogger.Log(2, "EvlerioSchedulerEditor->Initialize: Null object for editing.");
                return false;
            }

            // The container must be a NeutrinoSiteMasterDeviceContainer, because a cast to any
            // other type throws here, so the null check above only guards against null.
            _siteContainer = (NeutrinoSiteMasterDeviceContainer)container;
            // The base editor works on the site's scheduler rather than the site itself, while the
            // site stays cached in _siteContainer.
            container = _siteContainer.GetScheduler();

            // Try to initialize the base editor
            if (!base.Initialize(container, parentCanvas, parentScroll, editing)) {
                EvlerioLogger.Log(2, "EvlerioSchedulerEditor->Initialize: Failed to Initialize");
                return false;
            }

            return true;
        }


        public override void OnApplyTemplate() {
            // This defaults to "Name" when no SchedulerContainer is being edited, so Sort by name
            // starts disabled and Sort by time starts enabled.
            string sort = "Name";

            if (null == _sortByName) {
                _sortByName = GetTemplateChild(XPART_SORT_BY_NAME) as Button;
            }

            if (null == _sortByTime) {
                _sortByTime = GetTemplateChild(XPART_SORT_BY_TIME) as Button;
            }

            // The buttons are looked up before the base template is applied, and the sort type is
            // read only afterwards.
            base.OnApplyTemplate();

            if ((null != _editingContainer) && (_editingContainer is SchedulerContainer))
                sort = ((SchedulerContainer)_editingContainer).GetSortType();
            if (null != _sortByName) {
                _sortByName.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SORT_BY_NAME);
                _sortByName.Click += sortByName_ClickHandler;
                // The button for the current order is disabled so only the other order can be
                // picked. The comparison is an exact, case-sensitive match against "Name" and
                // "Time", the same strings the click handlers store.
                _sortByName.IsEnabled = sort != "Name";
            }
            if (null != _sortByTime) {
                _sortByTime.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SORT_BY_TIME);
                _sortByTime.Click += sortByTime_ClickHandler;
                _sortByTime.IsEnabled = sort != "Time";
            }
        }

        /// <summary>
        /// Sets the editing state of the editor
        /// </summary>
        /// <param name="edit">true if editable, false if not editable</param>
        public override void SetEditingState(bool edit) {
            // The base call comes first so _editing holds the new state before the background
            // colour is picked from it.
            base.SetEditingState(edit);

            // Set the proper edit color to indicate this editors editing state
            if (null != _editorGrid) _editorGrid.Background = (_editing ? _editingColor : Brushes.Black);
        }

        /// <summary>
        /// Sets the appropriate trees visible after an editor got focus
        /// </summary>
        /// <param name="focus">The focus of this editor. true if got focus, false otherwise</param>
        public override void SetEditorInFocus(bool focus) {
            // Once the base focus handling is done, only the preset tree stays visible for this
            // editor.
            base.SetEditorInFocus(focus);

            // edit state for this editor group: preset tree is visible, other trees are hidden
            SystemCompTree.SetTreeVisible(false);
            SchematicCompTree.SetTreeVisible(false, null);
            ControlCompTree.SetTreeVisible(false);
            PresetCompTree.SetTreeVisible(true);
        }

        /// <summary>
        /// Sorts the schedule by name
        /// </summary>
        private void sortByName_ClickHandler(object sender, RoutedEventArgs e) {
            // The sort type is set before the rebuild so the reconstructed schedule uses the new
            // order.
            if ((null != _editingContainer) && (_editingContainer is SchedulerContainer)) {
                ((SchedulerContainer)_editingContainer).SetSortType("Name");
                ((SchedulerContainer)_editingContainer).SpecialReconstructContainerAfterResizeAndMove();
            }
            // The buttons are toggled even when no scheduler is being edited, and the two handlers
            // always leave exactly one of them enabled.
            if (null != _sortByName) {
                _sortByName.IsEnabled = false;
            }
            if (null != _sortByTime) {
                _sortByTime.IsEnabled = true;
            }
        }

        private void sortByTime_ClickHandler(object sender, RoutedEventArgs e) {
            if ((null != _editingContainer) && (_editingContainer is SchedulerContainer)) {
                ((SchedulerContainer)_editingContainer).SetSortType("Time");
                ((SchedulerContainer)_editingContainer).SpecialReconstructContainerAfterResizeAndMove();
            }
            if (null != _sortByName) {
                _sortByName.IsEnabled = true;
            }
            if (null != _sortByTime) {
                _sortByTime.IsEnabled = false;
            }
        }
    }
}
