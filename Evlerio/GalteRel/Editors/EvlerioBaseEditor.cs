/*
 * A WPF editor frame that shows one container's canvas inside a templated border, with a draggable
 * title bar, a zoom slider, resize thumbs and title buttons, and that opens nested editors and
 * control panels on its own grid. Initialize hooks the container's events to this editor.
 * OnApplyTemplate fetches the template parts, wires their handlers and calls InstantiateUI once a
 * parent canvas is known; InstantiateUI sizes the work-area canvas from the container size and the
 * zoom. Child editors, their icons and panels sit in hashtables keyed by integer ids, and editing,
 * modified, preset and selection changes are pushed down through them recursively. Position and
 * size are clamped to the parent scroll viewer, stored only in NORMAL mode, and recomputed for
 * each display mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Controls;
using Evlerio.GalteRel.DSPs;
using Evlerio.Event;
using System.Collections;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Editors
{
    /// <summary>
    /// Base editor window built on EvlerioBaseObject. It relies on the inherited _editing,
    /// _modified, _uiInstantiated and _evlerioObjectType state, and it raises its own events so
    /// that an owning editor can chain selection, clearing and destruction upward.
    /// </summary>
    public class EvlerioBaseEditor : EvlerioBaseObject
    {
        // template part names
        // NOTE!!! if thsese names are changed, changes must be made to respective xaml and xaml.cs
        private const string XPART_EDITOR_BORDER = "XPART_Editor_Border";
        private const string XPART_EDITOR_GRID = "XPART_Editor_Grid";
        private const string XPART_TITLE_GRID = "XPART_Title_Grid";
        private const string XPART_TITLE_THUMB = "XPART_Title_Thumb";
        private const string XPART_TITLE_SAVE = "XPART_Title_Save";
        private const string XPART_TITLE_MINIMIZE = "XPART_Title_Minimize";
        private const string XPART_TITLE_MAXIMIZE = "XPART_Title_Maximize";
        private const string XPART_TITLE_PRINT = "XPART_Title_Print";
        private const string XPART_TITLE_RESUME = "XPART_Title_Resume";
        private const string XPART_TITLE_TILE = "XPART_Title_Tile";
        private const string XPART_TITLE_TILERESUME = "XPART_Title_TileResume";
        private const string XPART_TITLE_CLOSE = "XPART_Title_Close";
        private const string XPART_ICON_WRAP = "XPART_Icon_Wrap";
        private const string XPART_ZOOM_SLIDER = "XPART_EditorZoomSlider";
        private const string XPART_TITLE_CONTAINER_NAME = "XPART_Title_ContainerName";
        private const string XPART_TITLE_CONTAINER_STATUS = "XPART_Title_ContainerStatus";

        /// <summary>
        /// Work-area parts: the scroll viewer and canvas the container draws into, plus the top and
        /// bottom resize thumb and grip pairs, which SetEditorDisplayMode shows only in NORMAL
        /// mode.
        /// </summary>
        private const string XPART_WORKAREA_SCROLL = "XPART_WorkArea_Scroll";
        private const string XPRAT_WORKAREA_CANVAS = "XPART_WorkArea_Canvas";
        private const string XPART_WORKAREA_TOP_RESIZE_THUMB = "XPART_WorkArea_Top_ResizeThumb";
        private const string XPART_WORKAREA_TOP_RESIZE_GRIP = "XPART_WorkArea_Top_ResizeGrip";
        private const string XPART_WORKAREA_BOTTOM_RESIZE_THUMB = "XPART_WorkArea_Bottom_ResizeThumb";
        private const string XPART_WORKAREA_BOTTOM_RESIZE_GRIP = "XPART_WorkArea_Bottom_ResizeGrip";

        /// <summary>
        /// Title-thumb opacity is 0 (fully transparent) while idle and 0.2 while a drag is in
        /// progress. The drag start and completion handlers swap between these values.
        /// </summary>
        private const double EDIT_THUMB_NORMAL_OPACITY = 0.0;
        private const double EDIT_THUMB_DRAG_OPACITY = 0.2;
        private const double EDIT_THUMB_SELECT_OPACITY = 0.4;
        private const double EDIT_PANEL_NORMAL_OPACITY = 1.0;
        private const double EDIT_PANEL_DRAG_OPACITY = 0.4;
        /// <summary>
        /// The zoom slider is bounded to 0.3 through 1.0 and starts at 1.0, so zoom can only shrink
        /// the content, never enlarge it.
        /// </summary>
        private const double DEFAULT_ZOOM_SCALE = 1.0;
        private const double MAX_ZOOM_SCALE = 1.0;
        private const double MIN_ZOOM_SCALE = 0.3;

        /// <summary>
        /// When the parent scroll viewer shows a scroll bar, 17 is subtracted from its width or
        /// height. This keeps a NORMAL editor from being placed underneath the bar.
        /// </summary>
        private const double PARENT_SCROLLBAR_SIZE = 17;

        // inner editor(EvlerioContainers) all the canvas, thumbs, and controls
        // would be placed inside this editor
        public event ObjectSelectedEventHandler EditorSelected;
        /// <summary>
        /// An owning editor subscribes to these events on each child it creates, so a selection,
        /// clear request, destruction, exit or panel change in a nested editor climbs one level at
        /// a time.
        /// </summary>
        public event ObjectSelectedEventHandler EditorIconSelected;
        public event ObjectSelectedEventHandler EditingContainerClearRequest;
        public event ObjectSelectedEventHandler EditingContainerDestroyed;
        public event ObjectSelectedEventHandler EditorExit;
        public event ObjectSelectedEventHandler InnerEditorPanelChanged;

        // additional size parameter if resize button used
        private const int DEFAULT_EDITOR_WIDTH = 500; //max area in a container canvas is 500
        /// <summary>
        /// Initialize resets the size to 500 by 500. The minimums of 100 by 60 feed
        /// _editor_min_width and _editor_min_height and the resize-drag floors.
        /// </summary>
        private const int DEFAULT_EDITOR_HEIGHT = 500;
        private const int DEFAULT_EDITOR_MIN_WIDTH = 100;
        private const int DEFAULT_EDITOR_MIN_HEIGHT = 60;
        /// <summary>
        /// Added to a child object's container coordinates before zoom scaling when its inner
        /// editor or panel opens, so the new window sits 20 units right of and below the object.
        /// </summary>
        private const int INNER_EDITOR_OFFSET = 20;
        /// <summary>
        /// The 10 and 30 are added to the raw container width and height to get the editor's outer
        /// size. The width offset also serves as the snap grid for title drags and as the smallest
        /// width and height SetSize will apply.
        /// </summary>
        private const int CONTROL_PANEL_HEIGHT_OFFSET = 30;
        private const int CONTROL_PANEL_WIDTH_OFFSET = 10;

        /// <summary>
        /// The selected and normal z-index values; only the normal value is used, as the starting
        /// point of the shared stacking counter.
        /// </summary>
        private const int EDITOR_CHILD_EDITOR_SELECTED_ZINDEX = 110;
        private const int EDITOR_CHILD_EDITOR_NORMAL_ZINDEX = 105;

        /// <summary>
        /// Keys for _innerPanels when the panel is not a DSP: a schematic pre-amp panel always uses
        /// 0 and a control panel container always uses 65535. Each editor therefore holds at most
        /// one panel of each of these kinds, while DSP panels are keyed by their component ID.
        /// </summary>
        private const ushort MIC_LINE_PREAMP_ID = 0;
        private const string MIC_LINE_PREAMP_NAME = "Mic/Line Pre-Amp";
        private const ushort DEVICE_RESOURCE_ID = 65535;

        /// <summary>
        /// Static, so every editor in the process draws from one counter. Each raise takes the
        /// current value and increments it, which puts the most recently raised editor or panel
        /// above all earlier ones.
        /// </summary>
        private static int _stackingOrder = EDITOR_CHILD_EDITOR_NORMAL_ZINDEX;

        /// <summary>
        /// NORMAL keeps the user's stored geometry. MAXIMIZED fills the parent scroll viewer. TILED
        /// takes a grid cell assigned by the owner. MINIMIZED is used together with hiding the
        /// editor.
        /// </summary>
        public enum EditorDisplayMode { NORMAL, MAXIMIZED, MINIMIZED, TILED };

        /// <summary>
        /// The object being edited. Initialize and switchEditingContainer subscribe this editor to
        /// its events, and Cleanup removes the subscriptions.
        /// </summary>
        protected EvlerioBaseContainer _editingContainer;
        /// <summary>
        /// InstantiateUI paints this brush on the editor grid; a null brush leaves the grid without
        /// a background.
        /// </summary>
        protected SolidColorBrush _editingColor;
        protected Button _titleSave;
        /// <summary>
        /// Current zoom factor, kept equal to the slider value. It is also used to turn container
        /// coordinates into work-area coordinates when child windows open.
        /// </summary>
        protected double _editorZoomValue = DEFAULT_ZOOM_SCALE;
        /// <summary>
        /// When true, resize drags change the zoom and InstantiateUI sizes the editor to the zoomed
        /// container. When false, the stored editor size is applied and the zoom is left alone.
        /// </summary>
        protected bool _zoomWithResize = false;
        /// <summary>
        /// SetSize raises the stored NORMAL size to these minimums when they are positive.
        /// SetPosition and SetSize also use them as fallback bounds when there is no parent scroll
        /// viewer.
        /// </summary>
        protected int _editor_min_width = DEFAULT_EDITOR_MIN_WIDTH;
        protected int _editor_min_height = DEFAULT_EDITOR_MIN_HEIGHT;
        /// <summary>
        /// The work-area scroll viewer and canvas are passed to child editors and panels as their
        /// parent scroll and parent canvas. Those children are therefore clamped to this editor's
        /// visible work area.
        /// </summary>
        protected ScrollViewer _workareaScroll;
        protected Canvas _workareaCanvas;

        /// <summary>
        /// The canvas and scroll viewer this editor itself is placed in, supplied by Initialize or
        /// InstantiateUI. A null parent scroll disables maximize and resume and shrinks the
        /// position bounds to the minimum size.
        /// </summary>
        private Canvas _parentCanvas;
        private ScrollViewer _parentScroll;
        private Border _editorBorder;
        protected Grid _editorGrid;
        private WrapPanel _iconWrap;
        private Grid _titleGrid;
        private Thumb _titleThumb;
        private Slider _titleZoomSlider;
        private Button _titlePrint;
        private Button _titleTile;
        private Button _titleTileResume;
        private Button _titleExit;
        private Button _titleMinimize;
        private Button _titleMaximize;
        private Button _titleResume;
        private Label _titleContainerName;
        private Label _titleContainerStatus;

        private Thumb _workareaTopResizeThumb;
        private Thumb _workareaBottomResizeThumb;
        private ResizeGrip _workareaTopResizeGrip;
        private ResizeGrip _workareaBottomResizeGrip;

        /// <summary>
        /// Changed only through SetEditorDisplayMode. SetPosition and SetSize store geometry only
        /// while this is NORMAL.
        /// </summary>
        private EditorDisplayMode _displayMode = EditorDisplayMode.NORMAL;
        /// <summary>
        /// True while this editor's children are laid out in tiles. It decides whether the tile or
        /// the tile-resume title button is shown.
        /// </summary>
        private bool _childTiled = false;
        /// <summary>
        /// Set by editorExit and cleared by ShowEditor or panel reuse. Hidden inner editors are
        /// left out of the child count and out of tiling.
        /// </summary>
        private bool _editorHidden = false;
        /// <summary>
        /// This editor's tile slot as assigned by its owner: the number of tiled siblings and this
        /// editor's zero-based index among them.
        /// </summary>
        private int _tileMax = 0;
        private int _tilePos = 0;

        /// <summary>
        /// Rebuilt on each zoom change and assigned as the work-area canvas RenderTransform.
        /// </summary>
        private ScaleTransform _editorST;

        /// <summary>
        /// _innerEditors and _innerEditorIcons share keys: a container component ID, or an action's
        /// enum value for action editors. _innerPanels is keyed by the panel id chosen in
        /// AddInnerPanel.
        /// </summary>
        private Hashtable _innerEditors = new Hashtable();
        private Hashtable _innerEditorIcons = new Hashtable();
        private Hashtable _innerPanels = new Hashtable();
        /// <summary>
        /// Held by AddInnerEditor, AddInnerPanel and RemoveInnerEditor so that each
        /// look-up-then-add or look-up-then-remove on the hashtables runs as one step.
        /// </summary>
        private object _panelCreateLock = new object();
        /// <summary>
        /// Title drags feed positions into this filter. Its EvlerioMouseEvent is handled in
        /// xThread_PositionMouseEventHandler, which marshals to the UI thread before the position
        /// is applied.
        /// </summary>
        private MouseEventFilter _positionMouseEventFilter = new MouseEventFilter();

        // relative position to its owner parent editor
        // would be the same when editor destroyed and reopened
        private int _editor_x = 0;
        /// <summary>
        /// Last NORMAL-mode geometry, relative to the owner. Maximize, minimize and tiling do not
        /// overwrite these values, so resume and ShowEditor return the editor to them.
        /// </summary>
        private int _editor_y = 0;
        private int _editor_width = DEFAULT_EDITOR_WIDTH;
        private int _editor_height = DEFAULT_EDITOR_HEIGHT;

        /// <summary>
        /// Indexed by the child count: _tile_hor_div gives columns and _tile_ver_div gives rows.
        /// For example, 5 children give 3 columns by 2 rows, and 7 give 3 by 3. Counts outside 2
        /// through 9 never tile.
        /// </summary>
        private int[] _tile_hor_div = { 0, 1, 2, 3, 2, 3, 3, 3, 3, 3 };
        private int[] _tile_ver_div = { 0, 1, 1, 1, 2, 2, 2, 3, 3, 3 };
        private const int MIN_TILE = 2;
        private const int MAX_TILE = 9;

        /// <summary>
        /// Drives the title colour and whether keyboard focus is moved to the work-area canvas.
        /// SetEditorInFocus changes it only when the value differs.
        /// </summary>
        private bool _editorFocused = false;

        // scroll restore variables. ActualChange in DragDeltaEventArgs
        // gives correct mouse drag information with position.x += delta.x
        // and position.y += delta.y. But for Editor, this lead to slow sliding
        // of editor when mouse displacement is large than(e>d) dragging thumb
        // area.
        // In that case, the canvas inside editor(the content need to be panned)
        // would be resotred to proper position(d - delta.d + e) by returning
        // canvas scroll position. For not to break panned canvas contents, a
        // restore variable would be used to restore the exact scroll after
        // changedOffset event is received for the panned container
        private bool _restoreScroll = false;
        /// <summary>
        /// Offsets saved by SetEditorInFocus and applied once by the next ScrollChanged event,
        /// after which _restoreScroll is cleared.
        /// </summary>
        private double _restoreXScroll = 0;
        private double _restoreYScroll = 0;

        /// <summary>
        /// Construction does no wiring. Initialize supplies the container and parents, and
        /// OnApplyTemplate binds the template parts.
        /// </summary>
        public EvlerioBaseEditor()
        {

        }

        /// <summary>
        /// Tears down in order: all inner editors and panels, then the container subscriptions and
        /// the container itself, then the references.
        /// </summary>
        public override void Cleanup()
        {
            // Each child is unsubscribed from this editor and cleaned up, and the maps are
            // emptied, before the container is released.
            this.ClearAllInnerEditors();
            this.ClearAllInnerPanels();

            // The container handlers are removed before the container's own Cleanup runs, so
            // anything it raises during teardown no longer reaches this editor.
            if (_editingContainer != null)
            {
                _editingContainer.ObjectSpecialSelected -= new ObjectSelectedEventHandler(this.innerObjectSpecialSelectedHandler);
                _editingContainer.ObjectSpecialActionRequest -= new ObjectSelectedEventHandler(this.innerObjectSpecialActionRequestHandler);
                _editingContainer.ContainerSelected -= new ObjectSelectedEventHandler(this.containerSelectedHandler);
                _editingContainer.ContainerClearRequest -= new ObjectSelectedEventHandler(this.containerClearRequestHandler);
                _editingContainer.ContainerDestroyed -= new ObjectSelectedEventHandler(this.containerDestroyedHandler);
                _editingContainer.PanRequest -= new ContainerPanRequestEventHandler(this.containerPanHandler);

                _editingContainer.Cleanup();
            }

            // Dropping the references lets later calls hit the null guards rather than a torn-down
            // container or parent.
            this._editingContainer = null;
            this._parentCanvas = null;
            this._parentScroll = null;
            this._workareaCanvas = null;

            base.Cleanup();
        }

        /// <summary>
        /// Binds the editor to a container and its parents. It returns false and changes nothing
        /// when the container is null. The size is reset to the defaults and _uiInstantiated is
        /// cleared, so the next InstantiateUI runs in full.
        /// </summary>
        virtual public bool Initialize(EvlerioBaseContainer container, Canvas parentCanvas, ScrollViewer parentScroll, bool editing)
        {
            // Parent canvas and scroll may be null; only the container is required.
            if (container == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->Initialize: Null object for editing.");
                return false;
            }

            this._editor_width = DEFAULT_EDITOR_WIDTH;
            this._editor_height = DEFAULT_EDITOR_HEIGHT;
            
            this._editingContainer = container;
            this._parentCanvas = parentCanvas;
            this._parentScroll = parentScroll;
            this._uiInstantiated = false;

            // Handlers are added without first being removed. switchEditingContainer is the path
            // that unsubscribes an old container before subscribing a new one.
            this._editingContainer.ObjectSpecialSelected += new ObjectSelectedEventHandler(this.innerObjectSpecialSelectedHandler);
            this._editingContainer.ObjectSpecialActionRequest += new ObjectSelectedEventHandler(this.innerObjectSpecialActionRequestHandler);
            this._editingContainer.ContainerSelected += new ObjectSelectedEventHandler(this.containerSelectedHandler);
            this._editingContainer.ContainerClearRequest += new ObjectSelectedEventHandler(this.containerClearRequestHandler);
            this._editingContainer.ContainerDestroyed += new ObjectSelectedEventHandler(this.containerDestroyedHandler);
            this._editingContainer.PanRequest += new ContainerPanRequestEventHandler(this.containerPanHandler);

            // The editing state is pushed to the container before ObjectModified is hooked.
            this._editingContainer.SetEditingState(editing);
            this._editingContainer.ObjectModified += new ObjectSelectedEventHandler(this.editorObjectModifiedHandler);

            return true;
        }

        /// <summary>
        /// Builds the runtime UI once per Initialize. It returns false on a null parent. The parent
        /// is stored even when the UI already exists, so a later SetPosition clamps against the
        /// newest parent.
        /// </summary>
        virtual public bool InstantiateUI(Canvas parent)
        {
            if (parent == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioComponent->InstantiateUI: Parent Canvas is null, cannot instantiate UI");
                return false;
            }

            this._parentCanvas = parent;
            // allow one time instantiation
            if (this._uiInstantiated)
            {
                return true;
            }
            // The flag is set before any work is done, so a re-entrant call returns early. The
            // colour updates below run only when the template has supplied the grids.
            this._uiInstantiated = true;

            if (this._uiInstantiated && _editorGrid != null)
            {
                this._editorGrid.Background = _editingColor; 
            }

            if (this._uiInstantiated && _titleGrid != null)
            {
                // Title colour: a focused editor is Blue when editing and Red otherwise; an
                // unfocused editor is DarkBlue when editing and Brown otherwise.
                this._titleGrid.Background = this._editorFocused ? (this._editing ? Brushes.Blue : Brushes.Red) :
                (this._editing ? Brushes.DarkBlue : Brushes.Brown);
            }

            // initialize all thumbs inside the editor
            if (null != this._editingContainer)
            {
                // The container builds its child components' UI on this editor's work-area canvas.
                // This needs OnApplyTemplate to have found the canvas and scroll viewer first.
                this._editingContainer.InstantiateChildComponentUI(this._workareaCanvas, this._workareaScroll);
            }

            // pass the size update to zoom first, may or may not resize the editor
            // depending on _zoomWithResize
            this.adjustZoom(this._zoomWithResize);

            // When zoom does not drive the size, the stored size is applied; right after
            // Initialize that is 500 by 500.
            if (false == this._zoomWithResize)
            {
                this.SetSize(this._editor_width, this._editor_height);
            }

            if (this._titleContainerName != null)
            {
                this._titleContainerName.Content = this._editingContainer.GetObjectName();
            }

            // Connects the drag filter to this editor. The one-time guard above keeps this handler
            // from being added twice.
            _positionMouseEventFilter.EvlerioMouseEvent += new EvlerioMouseEventHandler(this.xThread_PositionMouseEventHandler);

            return true;
        }

        /// <summary>
        /// Opens, or re-shows, a child editor for a container at (x, y) in this editor's grid
        /// coordinates. An action other than UNKNOWN can select a fixed editor type.
        /// </summary>
        public void AddInnerEditor(EvlerioBaseContainer container, int x, int y, ObjectSpecialAction action)
        {
            if (_workareaCanvas == null || container == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->AddInnerEditor: Editor not ready cannot add inner Editor");
                return;
            }
            
            // map used to bring up editor
            // key : target container comp id
            // value : EvlerioEditorComponent
            int innerEditorID = 0;
            EvlerioObjectType innerEditorType = EvlerioObjectType.UNKNOWN;

            // Chooses the map key and editor type. A web interface edit uses the container's ID
            // and the web server editor type. Third-party and scheduler edits use the action's
            // enum value as the key, so each editor has at most one of each, whichever container
            // asks. The default uses the container's own ID and its declared editor type.
            switch (action)
            {
                case ObjectSpecialAction.WEB_INTERFACE_EDIT:
                    innerEditorID = container.GetObjectComponentID();
                    innerEditorType = EvlerioObjectType.OBJECT_EDITOR_NEUTRINO_WEB_SERVER;
                    break;
                case ObjectSpecialAction.THIRD_PARTY_CONTROL_EDIT:
                    innerEditorID = (int)action;
                    innerEditorType = EvlerioObjectType.OBJECT_EDITOR_THIRD_PARTY_CONTROL;
                    break;
                case ObjectSpecialAction.SYSTEM_SCHEDULER_EDIT:
                    innerEditorID = (int)action;
                    innerEditorType = EvlerioObjectType.OBJECT_EDITOR_SCHEDULER;
                    break;
                default:
                    innerEditorID = container.GetObjectComponentID();
                    innerEditorType = container.GetEvlerioObjectEditorType();
                    break;
            }

            // The lock makes the existence check and the insertion below one step for threads that
            // open editors.
            lock (this._panelCreateLock)
            {
                EvlerioBaseEditor editor;
                EvlerioEditorIcon icon;

                // check for already exists editor
                if (this._innerEditors.ContainsKey(innerEditorID))
                {
                    // An existing editor is brought back through ShowEditor at its stored NORMAL
                    // geometry, and its icon is shown. The requested x and y are ignored.
                    editor = (EvlerioBaseEditor)_innerEditors[innerEditorID];
                    editor.ShowEditor();

                    if (_innerEditorIcons.ContainsKey(innerEditorID))
                    {
                        icon = (EvlerioEditorIcon)_innerEditorIcons[innerEditorID];
                        if (icon != null)
                        {
                            icon.ShowEditorIcon();
                        }
                    }
                    // Returns before RefreshChildTileMode, so re-showing an editor does not
                    // refresh the tile buttons here; ShowEditor raises InnerEditorPanelChanged,
                    // whose handler does the refresh.
                    return;
                }

                // An UNKNOWN type, or a factory result that is not an editor, creates nothing and
                // logs nothing.
                if (innerEditorType != EvlerioObjectType.UNKNOWN)
                {
                    EvlerioBaseObject baseObject =  ComponentFactory.CreateComponent(this._editingContainer.GetProjectContainer(), innerEditorType);
                    if (baseObject is EvlerioBaseEditor)
                    {
                        editor = (EvlerioBaseEditor)baseObject;
                        // The child's parent canvas and scroll are this editor's work area, so the
                        // child clamps itself to the visible work area. It is added to
                        // _editorGrid, where it overlays the canvas.
                        editor.Initialize(container, this._workareaCanvas, this._editingContainer == null ? null : this._workareaScroll, true);
                        editor.SetEditingState(this._editing);
                        // The child's UI is not instantiated yet, so SetPosition only records x
                        // and y. The clamped placement happens when the child's OnApplyTemplate
                        // calls SetEditorDisplayMode.
                        editor.SetPosition(x, y);
                        this._editorGrid.Children.Add(editor);

                        // Passing null clears every container's selection in this editor's tree
                        // and unfocuses this editor, so that only the new child ends up focused
                        // and raised.
                        clearAllContainerSelection(null);
                        editor.SetEditorInFocus(true);
                        Panel.SetZIndex(editor, _stackingOrder++);

                        // The child's selection, clear, destruction and panel-change events are
                        // routed into this editor, which forwards or handles them.
                        editor.EditorSelected += new ObjectSelectedEventHandler(this.innerEditorSelectedHandler);
                        editor.EditingContainerClearRequest += new ObjectSelectedEventHandler(this.containerClearRequestHandler);
                        editor.EditingContainerDestroyed += new ObjectSelectedEventHandler(this.innerEditorDestroyedHandler);
                        editor.InnerEditorPanelChanged += new ObjectSelectedEventHandler(this.innerEditorPanelChangedHandler);

                        // Hashtable.Add throws on a duplicate key, so the key is checked before
                        // inserting.
                        if (false == this._innerEditors.ContainsKey(innerEditorID))
                        {
                            this._innerEditors.Add(innerEditorID, editor);
                        }

                        // An icon is created only when the template has an icon wrap panel. It is
                        // stored under the same key as its editor so that removal can find both.
                        if (this._iconWrap != null)
                        {
                            icon = new EvlerioEditorIcon();
                            icon.Initialize(editor, this._iconWrap);
                            icon.SetEditingState(this._editing);
                            icon.SetEditorInFocus(true);
                            icon.InstantiateUI();
                            this._iconWrap.Children.Add(icon);

                            if (false == this._innerEditorIcons.ContainsKey(innerEditorID))
                            {
                                this._innerEditorIcons.Add(innerEditorID, icon);
                            }
                        }
                    }
                }
            }
            // Runs outside the lock and updates the tile buttons for the new child count.
            this.RefreshChildTileMode();
        }

        /// <summary>
        /// Opens a control panel for a DSP component, a schematic container or a control panel
        /// container. It builds a ControlPanelContainer from a layout XML file, wraps it in a
        /// ControlPanel and places it at (x, y).
        /// </summary>
        public void AddInnerPanel(EvlerioComponent xobject, int x, int y)
        {
            // The whole lookup, teardown and creation runs under the same lock as the inner-editor
            // methods.
            lock (this._panelCreateLock)
            {
                // differentiate by component Type.
                // For DSP its component ID, others just HW panel name
                ushort panelID;
                string panelName;
                string containerName;
                // Counts stay 0, label arrays stay null and the layout component ID stays 0 for
                // non-DSP sources, so only DSP panels expand their components by group.
                int inputCount = 0;
                int outputCount = 0;
                int frequencyCount = 0;
                ushort layoutComponentID = 0;
                string layoutXMLFileName;
                string[] inputLabelNames = null;
                string[] outputLabelNames = null;

                // Returns without creating anything until the template has supplied the work-area
                // canvas.
                if (this._workareaCanvas == null || xobject == null)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->AddInnerPanel: Editor not ready cannot add inner Panel");
                    return;
                }

                // check if it is DSP layout
                if (xobject is DSPComponent)
                {
                    // A DSP panel takes its name, input and output group counts, frequency count,
                    // labels and component ID from the component, and its layout name from the
                    // component's definition name.
                    panelName = ((DSPComponent)xobject).GetObjectName();
                    inputCount = (int)((DSPComponent)xobject).GetObjectNumInputGroup();
                    outputCount = (int)((DSPComponent)xobject).GetObjectNumOutputGroup();
                    frequencyCount = ((DSPComponent)xobject).GetObjectNumFrequency();
                    inputLabelNames = ((DSPComponent)xobject).GetInputLabelNames();
                    outputLabelNames = ((DSPComponent)xobject).GetOutputLabelNames();
                    layoutComponentID = ((DSPComponent)xobject).GetObjectComponentID();
                    layoutXMLFileName = ((DSPComponent)xobject).GetEvlerioObjectDefinitionName();
                    // The panel id is the DSP's component ID, so each DSP gets its own panel.
                    panelID = xobject.GetObjectComponentID();
                }
                else if (xobject is SchematicContainer)
                {
                    // Schematic sources always share id 0 and the fixed pre-amp title; the layout
                    // comes from the schematic's hardware panel name.
                    panelID = MIC_LINE_PREAMP_ID;
                    layoutXMLFileName = ((SchematicContainer)xobject).GetHWPanelName();
                    panelName = MIC_LINE_PREAMP_NAME;
                }
                else if (xobject is ControlPanelContainer)
                {
                    // Control panel containers always share id 65535 and use their own Name for
                    // both the layout and the title.
                    panelID = DEVICE_RESOURCE_ID;
                    layoutXMLFileName = ((ControlPanelContainer)xobject).Name;
                    panelName = ((ControlPanelContainer)xobject).Name;
                }
                else
                {
                    // Any other object type is logged and ignored.
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->AddInnerPanel: Unexpected object type. Inner panel cannot be bring up");
                    return;
                }

                // check for already exists editor
                if (this._innerPanels.ContainsKey((int)panelID))
                {
                    // An existing panel is reused only when CheckSameInOut accepts the new counts
                    // and labels. It is then made visible, focused and raised, and the requested
                    // position is ignored.
                    ControlPanel controlPanel = (ControlPanel)_innerPanels[(int)panelID];

                    // if the panel exist just bring it up and set it on focus
                    if (controlPanel != null && controlPanel._editorGrid != null)
                    {
                        // A changed signal grouping falls through to the else branch, which tears
                        // the old panel down so that it can be rebuilt below under the same id.
                        if (controlPanel.CheckSameInOut(inputCount, outputCount, frequencyCount,
                            inputLabelNames, outputLabelNames))
                        {
                            this.clearAllContainerSelection(null);
                            controlPanel.SetEditorInFocus(true);
                            Panel.SetZIndex(controlPanel, _stackingOrder++);

                            if (controlPanel._editorGrid != null)
                            {
                                controlPanel._editorGrid.Visibility = Visibility.Visible;
                            }

                            if (controlPanel._editorBorder != null)
                            {
                                controlPanel._editorBorder.Visibility = Visibility.Visible;
                            }
                            // Clears the hidden flag when a panel is brought back.
                            _editorHidden = false;

                            return;
                        }
                        else
                        {
                            // panel couldn't be reused because of different signal grouping,
                            // so the existing panel is cleaned up and re-created
                            if (controlPanel._editingContainer != null && 
                                controlPanel._editingContainer  is ControlPanelContainer)
                            {
                                ((ControlPanelContainer)controlPanel._editingContainer).SetPresetData -=
                                    new PresetRequestHandler(this.innerPanelSetPresetDataHandler);
                                ((ControlPanelContainer)controlPanel._editingContainer).ClearPresetData -=
                                    new PresetRequestHandler(this.innerPanelClearPresetDataHandler);
                            }

                            // The old panel's preset handlers are removed before its Cleanup. It
                            // is then removed from the map and the grid, so the Add below does not
                            // meet a duplicate key.
                            controlPanel.Cleanup();
                            this._innerPanels.Remove((int)panelID);
                            this._editorGrid.Children.Remove(controlPanel);
                        }
                    }
                }

                // if not exist, create the the editing object and container
                // use the panel name given when trigger the panel
                string xmlFileName = EvlerioSystemSettings._application_install_directory + @"XMLs\Evlerio_" + layoutXMLFileName + ".xml";

                // Builds the layout path from the install directory. For example, a layout name
                // Abc gives the install directory followed by XMLs\Evlerio_Abc.xml.
                ControlPanelContainer container =
                    (ControlPanelContainer)ComponentFactory.CreateComponent(
                    this._editingContainer.GetProjectContainer(),
                    EvlerioObjectType.OBJECT_CONTAINER_CONTROL_PANEL);
                // The whole container setup is skipped when the factory does not return a
                // container.
                if (container != null)
                {
                    // Setup order: load the layout, stamp the device project ID, expand components
                    // for the counts and labels, initialize with fresh 16-bit and 32-bit id
                    // generators, set the name, then initialize the children using the container's
                    // own ID, name and link checkers.
                    container.LoadControlPanelXML(xmlFileName);
                    container.SetDeviceProjectPermID(this._editingContainer.GetDeviceProjectPermID());

                    container.ExpandContainerComponents(inputCount, outputCount, frequencyCount, 
                        inputLabelNames, outputLabelNames, layoutComponentID);

                    container.Initialize(this._editingContainer,
                        new EvlerioUniqueObjectID16bits(),
                        null,
                        new EvlerioUniqueObjectID32bits()
                        );

                    container.SetName(panelName);
                    container.InitializeChildComponent(container.GetComponentIDChecker(),
                        container.GetComponentNameChecker(),
                        container.GetLinkIDChecker());

                    // Preset set and clear requests from the panel are forwarded to a schematic
                    // container by the two preset handlers below, and only while editing.
                    container.SetPresetData += new PresetRequestHandler(this.innerPanelSetPresetDataHandler);
                    container.ClearPresetData += new PresetRequestHandler(this.innerPanelClearPresetDataHandler);

                    // add page request handler to cacth page up and down request through syntax check
                    // to reload different layout container at runtime
                    container.PageRequest += new PageRequestHandler(this.innerPanelPageRequestHandler);

                    // let the container to report the same parent device drag type to prevent copy paste problem
                    if (this._editingContainer is SchematicContainer)
                    {
                        // The new container reports the same parent device drag type as this
                        // editor's container: the schematic's own type, or a fixed project type
                        // under a project container.
                        container.SetParentDeviceDragType(((SchematicContainer)this._editingContainer).GetParentDeviceDragType());
                    }
                    else if (this._editingContainer is ProjectContainer)
                    {
                        container.SetParentDeviceDragType("EvlerioControlProjectItem");
                    }
                }

                // The panel is initialized with editing false, and the SetEditingState call right
                // after it overrides that with this editor's state on both the panel and its
                // container. The panel is also put into controlling state.
                ControlPanel panel = (ControlPanel)ComponentFactory.CreateComponent(
                    this._editingContainer.GetProjectContainer(),
                    EvlerioObjectType.OBJECT_EDITOR_CONTROL_PANEL);
                    panel.Initialize(container, this._workareaCanvas, this._editingContainer == null ? null : this._workareaScroll, false);
                    panel.SetEditingState(this._editing);
                    panel.SetControllingState(true);
                    // Only the position is recorded at this point. The size is the container size
                    // plus 10 wide and 30 high: a 480 by 270 container gives a 490 by 300 panel.
                    // It is stored because the mode is NORMAL and the UI is not live yet.
                    panel.SetPosition(x, y);
                
                    // set panel size according the container size
                    // +10 is to adjust the size correction to -10 made when the SetSize is called
                    // its adjusting the panel by width snapping. 
                    panel.SetSize(
                        (int)container.GetContainerWidth() + CONTROL_PANEL_WIDTH_OFFSET,
                        (int)container.GetContainerHeight() + CONTROL_PANEL_HEIGHT_OFFSET);

                    // Only schematic editors remap the panel's DSP proxy to their editing device
                    // name.
                    if (this is EvlerioSchematicEditor)
                    {
                        this.remapInnerPanelDSPProxy(panel);
                    }

                    // Added to the editor grid, so the panel overlays the work area like an inner
                    // editor.
                    this._editorGrid.Children.Add(panel);

                    // Panel exit is routed to innerPanelExitHandler, which destroys the panel;
                    // inner editors are only hidden on exit.
                    panel.EditorSelected += new ObjectSelectedEventHandler(this.innerEditorSelectedHandler);
                    panel.EditingContainerClearRequest += new ObjectSelectedEventHandler(this.containerClearRequestHandler);
                    panel.EditorExit += new ObjectSelectedEventHandler(this.innerPanelExitHandler);
                    panel.InnerEditorPanelChanged += new ObjectSelectedEventHandler(this.innerEditorPanelChangedHandler);
                    // Stored under the id chosen above, cast to int so that look-ups with an int
                    // key match.
                    this._innerPanels.Add((int)panelID, panel);

                    // Unfocuses the whole tree, then focuses and raises the new panel above every
                    // earlier window.
                    clearAllContainerSelection(null);
                    panel.SetEditorInFocus(true);
                    Panel.SetZIndex(panel, _stackingOrder++);
            }
            // Updates the tile buttons for the new child count.
            this.RefreshChildTileMode();
        }

        /// <summary>
        /// Removes and cleans up the child editor and its icon keyed by the container's component
        /// ID. It is used when that container reports it was destroyed.
        /// </summary>
        private void RemoveInnerEditor(EvlerioBaseContainer container)
        {
            if (this._workareaCanvas == null || container == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->RemoveInnerEditor: Editor not ready cannot remove inner Editor");
                return;
            }

            lock (this._panelCreateLock)
            {
                EvlerioBaseEditor editor;
                EvlerioEditorIcon icon;
                int componentID;

                // The key is the container's component ID, the same key the default branch of
                // AddInnerEditor uses.
                componentID = container.GetObjectComponentID();
                if (this._innerEditors.ContainsKey(componentID))
                {
                    editor = (EvlerioBaseEditor)_innerEditors[componentID];
                    if (editor != null)
                    {
                        editor.EditorSelected -= new ObjectSelectedEventHandler(this.innerEditorSelectedHandler);
                        editor.EditingContainerClearRequest -= new ObjectSelectedEventHandler(this.containerClearRequestHandler);
                        editor.EditingContainerDestroyed -= new ObjectSelectedEventHandler(this.innerEditorDestroyedHandler);
                        editor.InnerEditorPanelChanged -= new ObjectSelectedEventHandler(this.innerEditorPanelChangedHandler);
                        editor.Cleanup();
                        this._editorGrid.Children.Remove(editor);
                    }
                    // The map entry is removed even when the stored editor is null.
                    this._innerEditors.Remove(componentID);

                    //also remove the associated editor icon
                    if (this._iconWrap != null && 
                        this._innerEditorIcons != null &&
                        this._innerEditorIcons.ContainsKey(componentID))
                    {
                        icon = (EvlerioEditorIcon) _innerEditorIcons[componentID];
                        if (icon != null)
                        {
                            this._iconWrap.Children.Remove(icon);
                        }
                        this._innerEditorIcons.Remove(componentID);
                    }
                }
            }
            this.RefreshChildTileMode();
        }

        /// <summary>
        /// Brings the editor back in NORMAL mode at its stored geometry, makes it visible, selects,
        /// focuses and raises it. It then notifies the owner so that the tile buttons are
        /// recounted.
        /// </summary>
        public void ShowEditor()
        {
            // Restores NORMAL mode from MINIMIZED, MAXIMIZED or TILED using the geometry those
            // modes left untouched.
            this.SetEditorDisplayMode(EditorDisplayMode.NORMAL, _editor_x, _editor_y, _editor_width, _editor_height);
            // Passing null unfocuses this editor's whole subtree before the editor focuses itself
            // below.
            this.clearAllContainerSelection(null);

            if (this._editorGrid != null)
            {
                this._editorGrid.Visibility = Visibility.Visible;
            }

            if (this._editorBorder != null)
            {
                this._editorBorder.Visibility = Visibility.Visible;
            }
            _editorHidden = false;

            // Owner notification runs before the focus change. A project editor with no subscriber
            // handles the selection itself.
            this.invokeEditorSelectedCallback();
            this.SetEditorInFocus(true);
            Panel.SetZIndex(this, _stackingOrder++);
            this.SetSelectState(true);
            this.invokeEditorIconSelectedCallback();

            // Lets the owner recount visible children now that this editor is shown again.
            this.invokeInnerEditorPanelChangedCallback();
        }

        /// <summary>
        /// Unsubscribes, removes from the grid and cleans up every inner editor, then empties the
        /// map.
        /// </summary>
        public void ClearAllInnerEditors()
        {
            EvlerioBaseEditor editor;
            // Each stored editor is unsubscribed before its Cleanup, so events it raises during
            // teardown do not reach this editor.
            foreach (int key in this._innerEditors.Keys)
            {
                editor = (EvlerioBaseEditor) _innerEditors[key];
                if (editor != null)
                {
                    editor.EditorSelected -= new ObjectSelectedEventHandler(this.innerEditorSelectedHandler);
                    editor.EditingContainerClearRequest -= new ObjectSelectedEventHandler(this.containerClearRequestHandler);
                    editor.EditingContainerDestroyed -= new ObjectSelectedEventHandler(this.innerEditorDestroyedHandler);
                    editor.InnerEditorPanelChanged -= new ObjectSelectedEventHandler(this.innerEditorPanelChangedHandler);
                    this._editorGrid.Children.Remove(editor);
                    editor.Cleanup();
                }
            }
            this._innerEditors.Clear();
            this.RefreshChildTileMode();
        }

        /// <summary>
        /// Unsubscribes, removes from the grid and cleans up every inner panel, then empties the
        /// map and refreshes the tile buttons.
        /// </summary>
        public void ClearAllInnerPanels()
        {
            ControlPanel panel;
            foreach (int key in this._innerPanels.Keys)
            {
                panel = (ControlPanel) _innerPanels[key];
                if (panel != null)
                {
                    panel.EditorSelected -= new ObjectSelectedEventHandler(this.innerEditorSelectedHandler);
                    panel.EditingContainerClearRequest -= new ObjectSelectedEventHandler(this.containerClearRequestHandler);
                    panel.EditorExit -= new ObjectSelectedEventHandler(this.innerPanelExitHandler);
                    panel.InnerEditorPanelChanged -= new ObjectSelectedEventHandler(this.innerEditorPanelChangedHandler);
                    this._editorGrid.Children.Remove(panel);
                    panel.Cleanup();
                }
            }
            this._innerPanels.Clear();
            this.RefreshChildTileMode();
        }

        /// <summary>
        /// Passes a preset ID to the container, then down every inner editor (each recursing into
        /// its own children) and every inner panel.
        /// </summary>
        virtual public void CheckPresetAvailable(uint presetID)
        {
            if (this._editingContainer != null)
            {
                this._editingContainer.CheckPresetAvailable(presetID);
            }

            ControlPanel panel;
            EvlerioBaseEditor editor;

            // Recursion through inner editors reaches every level of nesting.
            foreach (int key in this._innerEditors.Keys)
            {
                editor = (EvlerioBaseEditor)_innerEditors[key];
                if (editor != null)
                {
                    editor.CheckPresetAvailable(presetID);
                }
            }

            foreach (int key in this._innerPanels.Keys)
            {
                panel = (ControlPanel)_innerPanels[key];
                if (panel != null)
                {
                    panel.CheckPresetAvailable(presetID);
                }
            }
        }

        /// <summary>
        /// Same traversal as CheckPresetAvailable, asking each container to refresh its third-party
        /// control availability.
        /// </summary>
        virtual public void Check3rdPartyControlAvailable()
        {
            if (this._editingContainer != null)
            {
                this._editingContainer.Check3rdPartyControlAvailable();
            }

            ControlPanel panel ;
            EvlerioBaseEditor editor;

            foreach (int key in this._innerEditors.Keys)
            {
                editor = (EvlerioBaseEditor)_innerEditors[key];
                if (editor != null)
                {
                    editor.Check3rdPartyControlAvailable();
                }
            }

            foreach (int key in this._innerPanels.Keys)
            {
                panel = (ControlPanel)_innerPanels[key];
                if (panel != null)
                {
                    panel.Check3rdPartyControlAvailable();
                }
            }
        }

        /// <summary>
        /// ControlTemplate override for EvlerioBaseEditor
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Each part is fetched only while its field is still null, so parts that were already
            // found are kept.
            if (this._editorBorder == null)
            {
                _editorBorder = base.GetTemplateChild(XPART_EDITOR_BORDER) as Border;
            }

            if (this._editorGrid == null)
            {
                _editorGrid = base.GetTemplateChild(XPART_EDITOR_GRID) as Grid;
            }

            if (this._iconWrap == null)
            {
                _iconWrap = base.GetTemplateChild(XPART_ICON_WRAP) as WrapPanel;
            }

            if (this._titleGrid == null)
            {
                _titleGrid = base.GetTemplateChild(XPART_TITLE_GRID) as Grid;
            }

            if (this._titleThumb == null)
            {
                _titleThumb = base.GetTemplateChild(XPART_TITLE_THUMB) as Thumb;
            }

            if (this._titleZoomSlider == null)
            {
                _titleZoomSlider = base.GetTemplateChild(XPART_ZOOM_SLIDER) as Slider;
            }

            if (this._titleSave == null)
            {
                _titleSave = base.GetTemplateChild(XPART_TITLE_SAVE) as Button;
            }

            if (this._titleMinimize == null)
            {
                _titleMinimize = base.GetTemplateChild(XPART_TITLE_MINIMIZE) as Button;
            }

            if (this._titleMaximize == null)
            {
                _titleMaximize = base.GetTemplateChild(XPART_TITLE_MAXIMIZE) as Button;
            }

            if (this._titleResume == null)
            {
                _titleResume = base.GetTemplateChild(XPART_TITLE_RESUME) as Button;
            }

            if (this._titlePrint == null)
            {
                _titlePrint = base.GetTemplateChild(XPART_TITLE_PRINT) as Button;
            }

            if (this._titleTile == null)
            {
                _titleTile = base.GetTemplateChild(XPART_TITLE_TILE) as Button;
            }

            if (this._titleTileResume == null)
            {
                _titleTileResume = base.GetTemplateChild(XPART_TITLE_TILERESUME) as Button;
            }

            if (this._titleExit == null)
            {
                _titleExit = base.GetTemplateChild(XPART_TITLE_CLOSE) as Button;
            }

            if (this._titleContainerName == null)
            {
                _titleContainerName = base.GetTemplateChild(XPART_TITLE_CONTAINER_NAME) as Label;
            }

            if (this._titleContainerStatus == null)
            {
                _titleContainerStatus = base.GetTemplateChild(XPART_TITLE_CONTAINER_STATUS) as Label;
            }

            if (this._workareaScroll == null)
            {
                this._workareaScroll = base.GetTemplateChild(XPART_WORKAREA_SCROLL) as ScrollViewer;
            }

            if (_workareaCanvas == null) 
            {
                this._workareaCanvas = base.GetTemplateChild(XPRAT_WORKAREA_CANVAS) as Canvas;
            }

            if (this._workareaTopResizeThumb == null)
            {
                _workareaTopResizeThumb = base.GetTemplateChild(XPART_WORKAREA_TOP_RESIZE_THUMB) as Thumb;
            }

            if (this._workareaBottomResizeThumb == null)
            {
                _workareaBottomResizeThumb = base.GetTemplateChild(XPART_WORKAREA_BOTTOM_RESIZE_THUMB) as Thumb;
            }

            if (this._workareaTopResizeGrip == null)
            {
                _workareaTopResizeGrip = base.GetTemplateChild(XPART_WORKAREA_TOP_RESIZE_GRIP) as ResizeGrip;
            }

            if (this._workareaBottomResizeGrip == null)
            {
                _workareaBottomResizeGrip = base.GetTemplateChild(XPART_WORKAREA_BOTTOM_RESIZE_GRIP) as ResizeGrip;
            }

            // Handlers are wired after base.OnApplyTemplate has run and all parts have been
            // fetched.
            base.OnApplyTemplate();

            if (this._titleThumb != null)
            {
                // Start and completion change the thumb's look. The delta computes a snapped,
                // clamped position and feeds it to the drag filter.
                _titleThumb.DragStarted += new DragStartedEventHandler(this.editor_DragStartedHandler);
                _titleThumb.DragCompleted += new DragCompletedEventHandler(this.editor_DragCompletedHandler);
                _titleThumb.DragDelta += new DragDeltaEventHandler(this.editor_DragDeltaHandler);
            }

            if (this._titleZoomSlider != null)
            {
                // The handler is attached before Value is assigned, so this assignment can already
                // run editorZoom_ValueChangedHandler and size the work-area canvas.
                this._titleZoomSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.editorZoom_ValueChangedHandler);
                this._titleZoomSlider.Value = this._editorZoomValue;
                this._titleZoomSlider.Maximum = MAX_ZOOM_SCALE;
                this._titleZoomSlider.Minimum = MIN_ZOOM_SCALE;
                this._editorST = new ScaleTransform(this._editorZoomValue, this._editorZoomValue);
            }

            if (this._titleExit != null)
            {
                this._titleExit.Click += new RoutedEventHandler(this.editor_ExitHandler);
            }

            if (this._workareaTopResizeThumb != null)
            {
                this._workareaTopResizeThumb.DragDelta += new DragDeltaEventHandler(this.editorTopResize_DragDeltaHandler);
            }

            if (this._workareaBottomResizeThumb != null)
            {
                _workareaBottomResizeThumb.DragDelta += new DragDeltaEventHandler(this.editorBottomResize_DragDeltaHandler);
            }

            if (this._titleSave != null)
            {
                // A zero width removes the save button from the title layout, because Hidden alone
                // keeps its space. Width equal to Height makes it square when shown.
                this._titleSave.Width = this._modified ? this._titleSave.Height : 0;
                this._titleSave.Visibility = this._modified ? Visibility.Visible : Visibility.Hidden;
            }

            if (this._titleMinimize != null)
            {
                this._titleMinimize.Click += new RoutedEventHandler(this.editorMinimize_ClickHandler);
            }

            // maximize and resume button only available if the editor has parent scrollview
            // which can tell how big the parent canvas is
            if (this._titleMaximize != null &&
                this._titleResume != null)
            {
                // Without a parent scroll viewer there is no area to maximize into. Both buttons
                // are hidden, collapsed to zero width and given no click handler.
                if (_parentScroll == null)
                {
                    _titleResume.Visibility = Visibility.Hidden;
                    _titleResume.Width = 0;
                    _titleMaximize.Visibility = Visibility.Hidden;
                    _titleMaximize.Width = 0;
                }
                else
                {
                    _titleResume.Visibility = Visibility.Hidden;
                    _titleMaximize.Visibility = Visibility.Visible;
                    this._titleResume.Click += new RoutedEventHandler(this.editorResume_ClickHandler);
                    this._titleMaximize.Click += new RoutedEventHandler(this.editorMaximize_ClickHandler);
                }
            }

            if (this._titlePrint != null)
            {
                this._titlePrint.Click += new RoutedEventHandler(this.editorPrint_ClickHandler);
            }

            // tile and resume of the child editor buttons are always available
            // disable for now
            if (this._titleTile != null &&
                this._titleTileResume != null)
            {
                    // Tile buttons start hidden and collapsed; RefreshChildTileMode shows one of
                    // them once the child count allows it.
                    _titleTile.Visibility = Visibility.Hidden;
                    _titleTile.Width = 0;
                    this._titleTile.Click += new RoutedEventHandler(this.editorTileChild_ClickHandler);

                    _titleTileResume.Visibility = Visibility.Hidden;
                    _titleTileResume.Width = 0;
                    this._titleTileResume.Click += new RoutedEventHandler(this.editorResumeTileChild_ClickHandler);
            }

            if (this._titleGrid != null)
            {
                // Title colour here uses MidnightBlue and DarkRed for the unfocused states.
                this._titleGrid.Background = this._editorFocused ? (this._editing ? Brushes.Blue : Brushes.Red) :
                (this._editing ? Brushes.MidnightBlue : Brushes.DarkRed);
            }

            // enable focus receiving on _workareaCanvas which is under editorGrid
            // KeyDown would be canceled if operated by controls on the upper level
            this._workareaCanvas.Focusable = true;
            // The canvas is made focusable, and the handler is registered with handledEventsToo
            // set to true. KeyDown therefore still reaches the container after a child control
            // marks it handled.
            this._workareaCanvas.AddHandler(UIElement.KeyDownEvent,
                new KeyEventHandler(this.editor_KeyDownHandler), true);

            // A work-area size change re-lays out the children. A scroll change applies any
            // offsets saved by SetEditorInFocus.
            this._workareaScroll.SizeChanged += new SizeChangedEventHandler(this.editor_SizeChangedHandler);
            this._workareaScroll.ScrollChanged += new ScrollChangedEventHandler(this.editor_ScrollChangedHandler);

            if (this._iconWrap != null)
            {
                // Icons wrapping onto more lines change the wrap panel's height, and SetSize then
                // updates the work-area bottom margin.
                this._iconWrap.SizeChanged += new SizeChangedEventHandler(this.iconWrap_SizeChangedHandler);
            }

            if (this._parentCanvas != null)
            {
                // The UI is built here because the parts it needs exist only after the template is
                // applied; InstantiateUI itself runs its body once.
                this.InstantiateUI(this._parentCanvas);
            }

            // In editing mode, preset availability is checked against the project's last applied
            // offline preset.
            if (this._editing && 
                this._editingContainer != null &&
                this._editingContainer.GetProjectContainer() != null &&
                this._editingContainer.GetProjectContainer().GetProjectPreset() != null)
            {
                this._editingContainer.CheckPresetAvailable(this._editingContainer.GetProjectContainer().GetProjectPreset().GetLastAppliedOfflinePreset());
            }

            // Also in editing mode, third-party control availability is refreshed.
            if (this._editing &&
                this._editingContainer != null &&
                this._editingContainer.GetProjectContainer() != null)
            {
                this._editingContainer.Check3rdPartyControlAvailable();
            }

            // A focused editor takes keyboard focus on its canvas so that key handling starts at
            // once.
            if (this._editorFocused)
            {
                if (this._workareaCanvas != null)
                {
                    Keyboard.Focus(this._workareaCanvas);
                }
            }
            // Applies the current mode with the stored geometry now that the UI is live, which is
            // when SetPosition first clamps against the parent.
            this.SetEditorDisplayMode(this._displayMode, this._editor_x, this._editor_y, this._editor_width, this._editor_height);
        }

        /// <summary>
        /// Re-applies the current mode with the stored geometry. An owner calls this on its
        /// children when its work area changes size, so they re-clamp or re-tile.
        /// </summary>
        private void Resize()
        {
            
            this.SetEditorDisplayMode(this._displayMode, this._editor_x, this._editor_y, this._editor_width, this._editor_height);
        }

        /// <summary>
        /// Places the editor by setting its Margin. NORMAL mode clamps to the parent and stores the
        /// result, MAXIMIZED pins to the top left, and TILED computes a grid cell. Before the UI is
        /// live, only the position is recorded.
        /// </summary>
        virtual public void SetPosition(int xPos, int yPos)
        {
            double parentWidth, parentHeight, tileWidth, tileHeight;

            // maximized position doesn't get stored
            if (this._displayMode == EditorDisplayMode.NORMAL)
            {
                // Recorded first, so a call made before the UI exists is kept and applied later by
                // OnApplyTemplate.
                this._editor_x = xPos;
                this._editor_y = yPos;
            }

            // if not initialized or no parent, setsize has to be called manually
            if (false == this._uiInstantiated ||
                this._parentCanvas == null)
            {
                // Without a live UI or a parent canvas only the stored position changes.
                return;
            }

            // to check if the editor can be at its requested size, subtract the 
            // scroll size if visible
            if (this._parentScroll != null)
            {
                // The visible parent size, less any visible scroll bar, bounds NORMAL placement.
                // The full size is kept separately for tiling.
                tileWidth = parentWidth = this._parentScroll.ActualWidth;
                tileHeight = parentHeight = this._parentScroll.ActualHeight;
                parentWidth -= this._parentScroll.ComputedVerticalScrollBarVisibility == Visibility.Visible ? PARENT_SCROLLBAR_SIZE : 0;
                parentHeight -= this._parentScroll.ComputedHorizontalScrollBarVisibility == Visibility.Visible ? PARENT_SCROLLBAR_SIZE : 0;
            }
            else
            {
                // Without a parent scroll viewer the bounds fall to the minimum size. For example,
                // with a 100-wide bound and a 500-wide editor, x becomes 100 minus 500 and is then
                // clamped to 0.
                parentWidth = this._editor_min_width;
                parentHeight = this._editor_min_height;
                tileWidth = this._editor_min_width;
                tileHeight = this._editor_min_height;
            }

            // double check if there is enough room to put the editor at the requested position
            if (this._displayMode == EditorDisplayMode.NORMAL)
            {
                // if dark area is found, ignore or shift the editor to the
                // position where it would be fully visible to the user
                if (xPos + this._editor_width > parentWidth)
                {
                    // Shifts the editor left so its right edge fits. For example, with a parent of
                    // 800 and a vertical bar the bound is 783; a 500-wide editor at x 400 moves to
                    // 283.
                    xPos = (int)(parentWidth - this._editor_width);
                }

                if (yPos + this._editor_height > parentHeight)
                {
                    yPos = (int)(parentHeight - this._editor_height);
                }

                // An editor larger than the parent produces a negative value above, and it is
                // pinned to 0 so the left and top edges stay visible.
                if (xPos < 0)
                {
                    xPos = 0;
                }

                if (yPos < 0)
                {
                    yPos = 0;
                }

                //please be aware that margin is relative to the PARENT container not to the
                //top left-most corner of the canvas inside the scrollviewer. So the parent's
                //margin has be taken into account before actually needed position can be used
                this.Margin = new Thickness(
                    xPos,
                    yPos + (this._parentScroll == null ? 0 : this._parentScroll.Margin.Top),
                    0, 0);
                // The clamped position becomes the stored position, so the editor reopens where it
                // was actually shown.
                this._editor_x = xPos;
                this._editor_y = yPos;
            }
            else if (this._displayMode == EditorDisplayMode.MAXIMIZED)
            {
                // Maximized sits at the parent's top left, offset only by the parent scroll
                // viewer's top margin, because Margin is measured from the parent container.
                this.Margin = new Thickness(
                    0,
                    this._parentScroll == null ? 0 : this._parentScroll.Margin.Top,
                    0,
                    0);
            }
            else if (this._displayMode == EditorDisplayMode.TILED)
            {
                // Row is the slot divided by the column count and column is the slot modulo the
                // column count. For example, 5 tiles give 3 columns; with a 900 by 600 parent each
                // cell is 300 by 300, and slot 4 lands at (300, 300).
                int _tile_ver_hei, _tile_hor_wid;
                if (this._tileMax >= MIN_TILE && this._tileMax <= MAX_TILE &&
                    this._tilePos <= MAX_TILE)
                {
                    // Tiling uses the full scroll viewer size, not the size reduced for scroll
                    // bars.
                    _tile_ver_hei = (int) (tileHeight / _tile_ver_div[_tileMax]);
                    _tile_hor_wid = (int) (tileWidth / _tile_hor_div[_tileMax]);
                    // When the slot is out of range, the x and y passed in are used; the tile
                    // handlers pass 0, 0.
                    yPos = (this._tilePos / _tile_hor_div[_tileMax]) * _tile_ver_hei;
                    xPos = (this._tilePos % _tile_hor_div[_tileMax]) * _tile_hor_wid;
                }

                // The Margin is offset by the parent scroll viewer's top margin, as in NORMAL
                // mode.
                this.Margin = new Thickness(
                    xPos,
                    yPos + (this._parentScroll == null ? 0 : this._parentScroll.Margin.Top),
                    0,
                    0);
            }
            //setting editor position doesn't change the size, so nothing left to do
        }

        /// <summary>
        /// Applies a size to the border and grid according to the display mode, keeps NORMAL
        /// editors inside the parent by shifting or shrinking them, and reserves room for the icon
        /// wrap at the bottom.
        /// </summary>
        virtual public void SetSize(int width, int height)
        {
            double parentWidth, parentHeight, tileWidth, tileHeight;

            // maximize size doesn't get stored
            if (this._displayMode == EditorDisplayMode.NORMAL)
            {
                // In NORMAL mode the request is recorded first, raised to the positive minimum.
                // For example, 80 with a minimum of 100 is stored as 100. When the UI is live, the
                // NORMAL branch below stores the size actually applied.
                this._editor_width = width < this._editor_min_width && this._editor_min_width > 0 ? this._editor_min_width : width;
                this._editor_height = height < this._editor_min_height && this._editor_min_height > 0 ? this._editor_min_height : height;
            }

            // if not initialized, setsize has to be called manually
            if (false == this._uiInstantiated)
            {
                // Before the UI is live only the stored size changes; InstantiateUI or
                // OnApplyTemplate applies it later.
                return;
            }

            // Without the template's editor grid there is nothing to size.
            if (this._editorGrid != null)
            {
                if (this._parentScroll != null)
                {
                    // Bounds are the visible parent size less any scroll bar, as in SetPosition.
                    tileWidth = parentWidth = this._parentScroll.ActualWidth;
                    tileHeight = parentHeight = this._parentScroll.ActualHeight;
                    parentWidth -= this._parentScroll.ComputedVerticalScrollBarVisibility == Visibility.Visible ? PARENT_SCROLLBAR_SIZE : 0;
                    parentHeight -= this._parentScroll.ComputedHorizontalScrollBarVisibility == Visibility.Visible ? PARENT_SCROLLBAR_SIZE : 0;

                    // if the new size exceeded the editor boundaries, shift by the amount
                    // exceeded
                    if (this._editor_x + width > parentWidth)
                    {
                        // Shifts the stored x so the new width fits. If even x 0 cannot fit, the
                        // width shrinks to the parent. For example, with a bound of 783 and x 400,
                        // a width of 500 moves x to 283, while a width of 900 pins x to 0 and
                        // shrinks the width to 783.
                        this._editor_x = (int)(parentWidth - width);
                        if (this._editor_x < 0)
                        {
                            this._editor_x = 0;
                            width = (int)parentWidth;
                        }
                    }

                    if (this._editor_y + height > parentHeight)
                    {
                        // Same rule vertically: the stored y moves up, and if the editor is taller
                        // than the parent, y is 0 and the height becomes the parent height.
                        this._editor_y = (int)(parentHeight - height);
                        if (this._editor_y < 0)
                        {
                            this._editor_y = 0;
                            height = (int)parentHeight;
                        }
                    }
                }
                else
                {
                    // Without a parent scroll viewer the tile and maximize sizes fall back to the
                    // minimum size.
                    parentWidth = this._editor_min_width;
                    parentHeight = this._editor_min_height;
                    tileWidth = this._editor_min_width;
                    tileHeight = this._editor_min_height;
                }

                // Width and height are both floored at 10, the width offset constant.
                if (width < CONTROL_PANEL_WIDTH_OFFSET)
                {
                    width = CONTROL_PANEL_WIDTH_OFFSET;
                }

                if (height < CONTROL_PANEL_WIDTH_OFFSET)
                {
                    height = CONTROL_PANEL_WIDTH_OFFSET;
                }

                // NORMAL gives the border the whole size and the grid that size less the border
                // thickness on each side. For example, 500 wide with 2 on each side leaves 496 for
                // the grid.
                if (this._displayMode == EditorDisplayMode.NORMAL)
                {
                    // note that when size assigned, borderthickness has to be taken into
                    // account because width and height takes into account border thickness
                    // thus, subtract the thickness for actual editor grid size
                    this._editorBorder.Width = width;
                    this._editorBorder.Height = height;
                    this._editorGrid.Width = width - this._editorBorder.BorderThickness.Left - this._editorBorder.BorderThickness.Right;
                    this._editorGrid.Height = height - this._editorBorder.BorderThickness.Top - this._editorBorder.BorderThickness.Bottom;
                    this._editor_width = width;
                    this._editor_height = height;
                }
                else if (this._displayMode == EditorDisplayMode.TILED)
                {
                    // The tile size overrides the requested size. For example, 5 tiles in a 900 by
                    // 600 area give 300 by 300.
                    if (this._tileMax >= MIN_TILE && this._tileMax <= MAX_TILE &&
                        this._tilePos <= MAX_TILE)
                    {
                        // Slot and count come from setEditorTilePosition, which the owner must
                        // call before switching this editor to TILED.
                        width = (int)(tileWidth / _tile_hor_div[_tileMax]);
                        height = (int)(tileHeight / _tile_ver_div[_tileMax]);
                    }

                    if (width < CONTROL_PANEL_WIDTH_OFFSET)
                    {
                        width = CONTROL_PANEL_WIDTH_OFFSET;
                    }

                    if (height < CONTROL_PANEL_WIDTH_OFFSET)
                    {
                        height = CONTROL_PANEL_WIDTH_OFFSET;
                    }

                    this._editorBorder.Width = width;
                    this._editorBorder.Height = height;
                    this._editorGrid.Width = width - this._editorBorder.BorderThickness.Left - this._editorBorder.BorderThickness.Right;
                    this._editorGrid.Height = height - this._editorBorder.BorderThickness.Top - this._editorBorder.BorderThickness.Bottom;
                }
                else if (this._displayMode == EditorDisplayMode.MAXIMIZED)
                {
                    // Maximized takes the full scroll viewer size, ignoring any visible scroll
                    // bars.
                    this._editorBorder.Width = tileWidth;
                    this._editorBorder.Height = tileHeight;
                    this._editorGrid.Width = tileWidth - this._editorBorder.BorderThickness.Left - this._editorBorder.BorderThickness.Right;
                    this._editorGrid.Height = tileHeight - this._editorBorder.BorderThickness.Top - this._editorBorder.BorderThickness.Bottom;
                }

                // take the bottom icon's size into account for adjusting editor size
                if (this._iconWrap != null &&
                    this._workareaScroll != null)
                {
                    // The work area's bottom margin equals the icon wrap height, so editor icons
                    // do not cover the scrollable content.
                    Thickness margin = this._workareaScroll.Margin;
                    margin.Bottom = this._iconWrap.ActualHeight;
                    this._workareaScroll.Margin = margin;
                }
            }
        }

        /// <summary>
        /// Shows the tile button while children are not tiled and 2 to 9 children are visible, and
        /// shows the resume button while they are tiled. Hidden buttons get zero width so that they
        /// take no title space.
        /// </summary>
        public void RefreshChildTileMode()
        {
            if (this._titleTile != null &&
                this._titleTileResume != null)
            {
                // Visible inner editors plus all panels.
                int childCount = this.editorChildCount();
                bool childInBound = 
                    (childCount >= MIN_TILE && childCount <= MAX_TILE);

                // Width equal to Height keeps the shown buttons square.
                this._titleTile.Visibility = !this._childTiled && childInBound ?
                    Visibility.Visible : Visibility.Hidden;
                this._titleTile.Width = !this._childTiled && childInBound ?
                    this._titleTile.Height : 0;

                // Resume depends only on the tiled flag, so it stays available even if children
                // close while tiled.
                this._titleTileResume.Visibility = this._childTiled ?
                    Visibility.Visible : Visibility.Hidden;
                this._titleTileResume.Width = this._childTiled ?
                    this._titleTileResume.Height : 0;
            }

        }

        /// <summary>
        /// Switches mode, shows only the title buttons and resize thumbs that mode allows, then
        /// positions and sizes the editor with the given geometry.
        /// </summary>
        public void SetEditorDisplayMode(EditorDisplayMode mode, int x, int y, int width, int height)
        {
            // Set first, because SetPosition and SetSize branch on it and store geometry only for
            // NORMAL.
            this._displayMode = mode;

            if (this._titleMaximize != null &&
                this._titleResume != null)
            {
                // Maximize shows only in NORMAL and resume only in MAXIMIZED, so a tiled or
                // minimized editor shows neither.
                this._titleMaximize.Visibility = this._displayMode == EditorDisplayMode.NORMAL ?
                    Visibility.Visible : Visibility.Hidden;
                this._titleMaximize.Width = this._displayMode == EditorDisplayMode.NORMAL ?
                    this._titleMaximize.Height : 0;

                this._titleResume.Visibility = this._displayMode == EditorDisplayMode.MAXIMIZED ?
                    Visibility.Visible : Visibility.Hidden;
                this._titleResume.Width = this._displayMode == EditorDisplayMode.MAXIMIZED ?
                    this._titleResume.Height : 0;
            }

            if (this._titleMinimize != null)
            {
                // Minimize is offered only in NORMAL mode.
                this._titleMinimize.Visibility = this._displayMode == EditorDisplayMode.NORMAL ?
                    Visibility.Visible : Visibility.Hidden;
                this._titleMinimize.Width = this._displayMode == EditorDisplayMode.NORMAL ?
                    this._titleMinimize.Height : 0;
            }

            if (this._workareaTopResizeGrip != null &&
                this._workareaTopResizeThumb != null)
            {
                // Resize grips and thumbs work only in NORMAL mode, because other modes compute
                // their own size.
                this._workareaTopResizeGrip.Visibility = this._displayMode == EditorDisplayMode.NORMAL ?
                    Visibility.Visible : Visibility.Hidden;
                this._workareaTopResizeThumb.Visibility = this._displayMode == EditorDisplayMode.NORMAL ?
                    Visibility.Visible : Visibility.Hidden;
            }

            if (this._workareaBottomResizeGrip != null &&
                this._workareaBottomResizeThumb != null)
            {
                this._workareaBottomResizeGrip.Visibility = this._displayMode == EditorDisplayMode.NORMAL ?
                    Visibility.Visible : Visibility.Hidden;
                this._workareaBottomResizeThumb.Visibility = this._displayMode == EditorDisplayMode.NORMAL ?
                    Visibility.Visible : Visibility.Hidden;
            }

            // Position before size: SetPosition clamps against the current size, and SetSize may
            // then shift the stored x or y for the new size.
            this.SetPosition(x, y);
            this.SetSize(width, height);
        }

        /// <summary>
        /// Returns the stored NORMAL geometry, which tiling leaves untouched; the tile-resume
        /// handler relies on this.
        /// </summary>
        public void GetEditorSizeAndPos(ref int x, ref int y, ref int width, ref int height)
        {
            x = this._editor_x;
            y = this._editor_y;
            width = this._editor_width;
            height = this._editor_height;
        }

        /// <summary>
        /// Public wrapper around the same hide-and-notify path as the close button.
        /// </summary>
        public void CloseEditor()
        {
            this.editorExit();
        }

        /// <summary>
        /// Clears the selection in this editor's subtree, except in the given container. The editor
        /// that owns that container is focused and raised; every other editor is unfocused. Null
        /// clears everything. For example, when A edits C1 and its child B edits C2,
        /// A.clearAllContainerSelection(C2) clears C1, unfocuses A, and focuses B with C2 intact.
        /// </summary>
        protected void clearAllContainerSelection(EvlerioBaseContainer container)
        {
            // if editingContainer exist and not the one in selection, clear its thumbs
            if (this._editingContainer != null && this._editingContainer != container)
            {
                // The kept container is skipped, so its current selection survives.
                this._editingContainer.ClearContainerSelection();
            }

            // if the editor has selected container, bring up the editor in top of z order
            // and set the editor's thumb to indicate selected state
            // otherwise clean up the selected thumbs
            bool focusOnEditor = this._editingContainer == container;
            // Raising happens only on the change to focused, so repeated calls do not keep
            // climbing the z-order.
            if (focusOnEditor && false == this._editorFocused)
            {
                Panel.SetZIndex(this, _stackingOrder++);
            }
            // Focus and select state follow whether this editor owns the kept container.
            this.SetEditorInFocus(focusOnEditor);
            this.SetSelectState(focusOnEditor);

            // clear all child editor contents
            EvlerioBaseEditor innerEditor;
            EvlerioEditorIcon icon;
            ControlPanel panel;
            if (this._innerEditors != null)
            {
                // Recurses with the same container, so the one owner anywhere in the tree ends up
                // focused.
                foreach (int key in this._innerEditors.Keys)
                {
                    innerEditor = (EvlerioBaseEditor)_innerEditors[key];
                    if (innerEditor != null)
                    {
                        innerEditor.clearAllContainerSelection(container);
                    }
                }
            }

            if (this._innerEditorIcons != null)
            {
                // Icons share the inner editors' keys, so the editor key set is used to reach
                // them. Every icon is unfocused.
                foreach (int key in this._innerEditors.Keys)
                {
                    icon = (EvlerioEditorIcon)_innerEditorIcons[key];
                    if (icon != null)
                    {
                        icon.SetEditorInFocus(false);
                    }
                }
            }

            // Panels recurse the same way and may own the kept container.
            if (this._innerPanels != null)
            {
                foreach (int key in this._innerPanels.Keys)
                {
                    panel = (ControlPanel)_innerPanels[key];
                    if (panel != null)
                    {
                        panel.clearAllContainerSelection(container);
                    }
                }
            }
        }

        /// <summary>
        /// For schematic editors, re-points a panel's DSP proxy at the device being edited. The
        /// flag passed is false in editing mode and true in controlling mode.
        /// </summary>
        private void remapInnerPanelDSPProxy(ControlPanel panel)
        {
            if (panel != null && panel._editingContainer != null &&
                this is EvlerioSchematicEditor)
            {
                // The device name comes from the schematic editor subclass.
                string editingModuleName = ((EvlerioSchematicEditor)this).GetEditingDeviceName();

                if (this._editingContainer.IsEditing())
                {
                    // for container editing mode,
                    // for schematic control panel, set mapping to current
                    // for unknown panel, just remap the hash key
                    ((ControlPanelContainer)panel._editingContainer).RemapDSPProxy(editingModuleName, false);
                }
                else
                {
                    // for controlling mode,
                    // for schematic control panel, set mapping to previous ( no proxy reference to online device,
                    //    use proxy defined inside panel dsp -- fixed proxy)
                    // for unknown panel, just remap the hash key
                    ((ControlPanelContainer)panel._editingContainer).RemapDSPProxy(editingModuleName, true);
                }
            }
        }

        /// <summary>
        /// Hides the editor without destroying it. A maximized editor is first returned to NORMAL;
        /// the grid and border are hidden; then the owner gets EditorExit and
        /// InnerEditorPanelChanged so it can recount visible children.
        /// </summary>
        virtual protected void editorExit()
        {
            // The resume handler acts only on MAXIMIZED, so a minimized editor stays MINIMIZED
            // until ShowEditor sets NORMAL.
            this.editorResume_ClickHandler(null, null);

            if (this._editorGrid != null)
            {
                // Only the visuals are hidden. The editor stays in its owner's map, so
                // AddInnerEditor or ShowEditor can bring it back.
                this._editorGrid.Visibility = Visibility.Hidden;
            }

            if (this._editorBorder != null)
            {
                this._editorBorder.Visibility = Visibility.Hidden;
            }
            // Excludes this editor from its owner's child count and tiling.
            _editorHidden = true;

            // Owners subscribe only for panels, whose exit handler destroys them.
            this.invokeEditorExitCallback();
            this.invokeInnerEditorPanelChangedCallback();
        }

        /// <summary>
        /// Replaces the edited container in place. Null is rejected. The old container loses all
        /// seven handlers and is detached, and the new one gets the same handlers, this editor's
        /// editing state, its child UI on the work area and an attach call.
        /// </summary>
        protected void switchEditingContainer(EvlerioBaseContainer container)
        {
            if (container == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->switchEditingContainer: Null object for editing.");
                return;
            }

            // Unsubscribing first keeps the old container's later events from reaching this
            // editor.
            if (this._editingContainer != null)
            {
                this._editingContainer.ObjectSpecialSelected -= new ObjectSelectedEventHandler(this.innerObjectSpecialSelectedHandler);
                this._editingContainer.ObjectSpecialActionRequest -= new ObjectSelectedEventHandler(this.innerObjectSpecialActionRequestHandler);
                this._editingContainer.ContainerSelected -= new ObjectSelectedEventHandler(this.containerSelectedHandler);
                this._editingContainer.ContainerClearRequest -= new ObjectSelectedEventHandler(this.containerClearRequestHandler);
                this._editingContainer.ContainerDestroyed -= new ObjectSelectedEventHandler(this.containerDestroyedHandler);
                this._editingContainer.PanRequest -= new ContainerPanRequestEventHandler(this.containerPanHandler);
                this._editingContainer.ObjectModified -= new ObjectSelectedEventHandler(this.editorObjectModifiedHandler);
                // Detach and Attach bracket the switch so that each container knows whether an
                // editor is showing it.
                this._editingContainer.DetachEditor();
            }

            this._editingContainer = container;

            if (this._editingContainer != null)
            {
                this._editingContainer.ObjectSpecialSelected += new ObjectSelectedEventHandler(this.innerObjectSpecialSelectedHandler);
                this._editingContainer.ObjectSpecialActionRequest += new ObjectSelectedEventHandler(this.innerObjectSpecialActionRequestHandler);
                this._editingContainer.ContainerSelected += new ObjectSelectedEventHandler(this.containerSelectedHandler);
                this._editingContainer.ContainerClearRequest += new ObjectSelectedEventHandler(this.containerClearRequestHandler);
                this._editingContainer.ContainerDestroyed += new ObjectSelectedEventHandler(this.containerDestroyedHandler);
                this._editingContainer.PanRequest += new ContainerPanRequestEventHandler(this.containerPanHandler);
                this._editingContainer.ObjectModified += new ObjectSelectedEventHandler(this.editorObjectModifiedHandler);
                
                // The new container takes this editor's current editing state before its UI is
                // built.
                this._editingContainer.SetEditingState(this._editing);
           
                // Child UI goes onto the same work-area canvas and scroll viewer as the old
                // container's did.
                this._editingContainer.InstantiateChildComponentUI(this._workareaCanvas, this._workareaScroll);
                this._editingContainer.AttachEditor();
            }
        }

        /// <summary>
        /// Stores the tile count and slot. It must run before SetEditorDisplayMode(TILED), because
        /// SetPosition and SetSize read these values.
        /// </summary>
        protected void setEditorTilePosition(int tileMax, int tilePos)
        {
            this._tileMax = tileMax;
            this._tilePos = tilePos;
        }

        /// <summary>
        /// Counts inner editors that are not hidden, plus every panel. A panel leaves the map on
        /// exit, so only open panels remain to be counted.
        /// </summary>
        private int editorChildCount()
        {
            EvlerioBaseEditor innerEditor;
            int count = 0;

            if (this._innerEditors != null)
            {
                foreach (int key in this._innerEditors.Keys)
                {
                    innerEditor = (EvlerioBaseEditor)_innerEditors[key];
                    // A hidden editor stays in the map but is not counted, so it does not take a
                    // tile.
                    if (innerEditor != null && !innerEditor._editorHidden)
                    {
                        count++;
                    }
                }
            }

            if (this._innerPanels != null)
            {
                count += this._innerPanels.Count;
            }

            return count;
        }

        /// <summary>
        /// Notifies the owner with this editor's type and container; the boolean passed to each
        /// event argument is always true here.
        /// </summary>
        private void invokeEditorExitCallback()
        {
            if (this.EditorExit != null)
            {
                // Built only when someone subscribes, so there is no work when nothing is
                // listening.
                EvlerioObjectEditingEventArgs arg = new EvlerioObjectEditingEventArgs(
                    this._evlerioObjectType,
                    this._editingContainer,
                    true
                    );
                EditorExit(this, arg);
            }
        }

        /// <summary>
        /// Lets the owner refresh its tile buttons after this editor is shown, hidden or changed.
        /// </summary>
        private void invokeInnerEditorPanelChangedCallback()
        {
            if (this.InnerEditorPanelChanged != null)
            {
                EvlerioObjectEditingEventArgs arg = new EvlerioObjectEditingEventArgs(
                    this._evlerioObjectType,
                    this._editingContainer,
                    true
                    );
                this.InnerEditorPanelChanged(this, arg);
            }
        }

        /// <summary>
        /// Reports selection upward. A project editor with no subscriber handles it itself, which
        /// clears the whole tree except its own container.
        /// </summary>
        protected void invokeEditorSelectedCallback()
        {
            if (this.EditorSelected != null)
            {
                EvlerioObjectEditingEventArgs arg = new EvlerioObjectEditingEventArgs(
                    this._evlerioObjectType,
                    this._editingContainer,
                    true
                    );
                this.EditorSelected(this, arg);
            }
            else if (this is EvlerioProjectEditor)
            {
                // A project editor with no subscriber routes the arguments into its own selected
                // handler.
                EvlerioObjectEditingEventArgs arg2 = new EvlerioObjectEditingEventArgs(
                    this._evlerioObjectType,
                    this._editingContainer,
                    true
                    );
                this.innerEditorSelectedHandler(this, arg2);
            }
        }

        /// <summary>
        /// Forwards the given arguments unchanged, so a selection from deep in the tree keeps the
        /// originally selected object as it climbs.
        /// </summary>
        protected void invokeEditorSelectedCallback(EvlerioObjectEditingEventArgs e)
        {
            if (this.EditorSelected != null)
            {
                EditorSelected(this, e);
            }
            else if (this is EvlerioProjectEditor)
            {
                this.innerEditorSelectedHandler(this, e);
            }
        }

        /// <summary>
        /// Tells the owner to mark this editor's icon as selected.
        /// </summary>
        protected void invokeEditorIconSelectedCallback()
        {
            if (this.EditorIconSelected != null)
            {
                EvlerioObjectEditingEventArgs arg = new EvlerioObjectEditingEventArgs(
                    this._evlerioObjectType,
                    this._editingContainer,
                    true
                    );
                this.EditorIconSelected(this, arg);
            }
        }

        protected void invokeEditorIconSelectedCallback(EvlerioObjectEditingEventArgs e)
        {
            if (this.EditorIconSelected != null)
            {
                this.EditorIconSelected(this, e);
            }
        }

        /// <summary>
        /// Forwards a clear request to the owner; the owner's containerClearRequestHandler either
        /// handles it at the project level or forwards it again.
        /// </summary>
        protected void invokeEditingContainerClearRequestCallback(EvlerioObjectEditingEventArgs e)
        {
            if (this.EditingContainerClearRequest != null)
            {
                EditingContainerClearRequest(this, e);
            }
        }

        /// <summary>
        /// Virtual so that subclasses can change how a destroyed container is reported.
        /// </summary>
        virtual protected void invokeEditingContainerDestroyedCallback(EvlerioObjectEditingEventArgs e)
        {
            if (this.EditingContainerDestroyed != null)
            {
                EditingContainerDestroyed(this, e);
            }
        }

        /// <summary>
        /// Returns the container's name, or null when no container is bound.
        /// </summary>
        public string GetEditorName()
        {
            if (this._editingContainer != null)
            {
                return this._editingContainer.GetObjectName();
            }

            return null;
        }

        /// <summary>
        /// MINIMIZED is set only by the minimize button, together with hiding the editor.
        /// </summary>
        public bool IsMinimized()
        {
            return this._displayMode == EditorDisplayMode.MINIMIZED;
        }

        public bool IsMaximized()
        {
            return this._displayMode == EditorDisplayMode.MAXIMIZED;
        }

        /// <summary>
        /// Sets the editing state here, on the container, on every inner editor (recursively), on
        /// every icon and on every panel, remaps schematic panel proxies, then recolours the title.
        /// </summary>
        public override void SetEditingState(bool edit)
        {
            base.SetEditingState(edit);

            // The container follows the editor so that its thumbs and controls switch mode too.
            if (this._editingContainer != null)
            {
                this._editingContainer.SetEditingState(edit);
            }

            EvlerioBaseEditor editor;
            EvlerioEditorIcon icon;
            ControlPanel panel;
            if (this._innerEditors != null)
            {
                foreach (int key in _innerEditors.Keys)
                {
                    editor = (EvlerioBaseEditor)_innerEditors[key];
                    if (editor != null)
                    {
                        editor.SetEditingState(edit);
                    }
                }
            }

            if (this._innerEditorIcons != null)
            {
                foreach (int key in this._innerEditorIcons.Keys)
                {
                    icon = (EvlerioEditorIcon)_innerEditorIcons[key];
                    if (icon != null)
                    {
                        icon.SetEditingState(edit);
                    }
                }
            }

            // Panels remap their DSP proxy after the change, because the proxy flag depends on the
            // editing state.
            if (this._innerPanels != null)
            {
                foreach (int key in this._innerPanels.Keys)
                {
                    panel = (ControlPanel)_innerPanels[key];
                    if (panel != null)
                    {
                        panel.SetEditingState(edit);
                        // Only schematic editors remap; in other editors this call does nothing.
                        this.remapInnerPanelDSPProxy(panel);
                    }
                }
            }
            // The title is recoloured only when the UI is live and the title grid exists.
            if (this._uiInstantiated && _titleGrid != null)
            {
                this._titleGrid.Background = this._editorFocused ? (this._editing ? Brushes.Blue : Brushes.Red) :
                (this._editing ? Brushes.MidnightBlue : Brushes.DarkRed);
            }
        }

        /// <summary>
        /// Controlling state only changes the title colour here; it is not propagated.
        /// </summary>
        public override void SetControllingState(bool control)
        {
            base.SetControllingState(control);

            if (this._uiInstantiated && _titleGrid != null)
            {
                this._titleGrid.Background = this._editorFocused ? (this._editing ? Brushes.Blue : Brushes.Red) :
                (this._editing ? Brushes.MidnightBlue : Brushes.DarkRed);
            }
        }

        /// <summary>
        /// Pushes the modified flag down to the container, inner editors and panels, then updates
        /// the save button and the title name.
        /// </summary>
        public override void SetModifyState(bool modify)
        {
            base.SetModifyState(modify);

            if (this._editingContainer != null)
            {
                // The container's own modified state follows the editor's.
                this._editingContainer.SetModifyState(modify);
            }

            EvlerioBaseEditor editor;
            ControlPanel panel;
            if (this._innerEditors != null)
            {
                foreach (int key in _innerEditors.Keys)
                {
                    editor = (EvlerioBaseEditor)_innerEditors[key];
                    if (editor != null)
                    {
                        editor.SetModifyState(modify);
                    }
                }
            }

            if (this._innerPanels != null)
            {
                foreach (int key in this._innerPanels.Keys)
                {
                    panel = (ControlPanel)_innerPanels[key];
                    if (panel != null)
                    {
                        panel.SetModifyState(modify);
                    }
                }
            }
            // The save button is shown square when the inherited _modified flag is set and
            // collapsed to zero width otherwise.
            if (this._titleSave != null)
            {
                this._titleSave.Width = this._modified ? this._titleSave.Height : 0;
                this._titleSave.Visibility = this._modified ? Visibility.Visible : Visibility.Hidden;
            }
            if (this._titleContainerName != null &&
                this._editingContainer != null)
            {
                this._titleContainerName.Content = this._editingContainer.GetObjectName();
            }
        }

        /// <summary>
        /// Focuses or unfocuses the editor. The title colour and name change only when focus
        /// actually changes; the scroll offsets are saved on every call, and a focused editor takes
        /// keyboard focus.
        /// </summary>
        virtual public void SetEditorInFocus(bool focus)
        {
            // Repeated calls with the same value skip the recolour.
            if (this._editorFocused != focus)
            {
                this._editorFocused = focus;

                if (this._titleGrid != null)
                {
                    // Same colour scheme as InstantiateUI: Blue or Red when focused, DarkBlue or
                    // Brown when not.
                    this._titleGrid.Background = this._editorFocused ? (this._editing ? Brushes.Blue : Brushes.Red) :
                    (this._editing ? Brushes.DarkBlue : Brushes.Brown);

                }
                if (this._editorFocused &&
                    this._titleContainerName != null && this._editingContainer != null)
                {
                    this._titleContainerName.Content = this._editingContainer.GetObjectName();
                }
            }

            // whether it needs focus or not, always save the scroll
            if (this._workareaScroll != null)
            {
                // The next ScrollChanged event scrolls back to these offsets once, undoing any
                // scroll caused while focusing or re-laying out.
                this._restoreXScroll = this._workareaScroll.HorizontalOffset;
                this._restoreYScroll = this._workareaScroll.VerticalOffset;
                this._restoreScroll = true;
            }

            // focus the viable keyboard control. mostly keyboard control is enabled
            // when the container contents has thumbs that are active
            if (this._editorFocused && this._workareaCanvas != null)
            {
                // Keyboard focus goes to the canvas, where editor_KeyDownHandler passes keys to
                // the container.
                Keyboard.Focus(this._workareaCanvas);
            }
        }

        /// <summary>
        /// Any child show, hide or change triggers a recount of the tile buttons.
        /// </summary>
        private void innerEditorPanelChangedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            this.RefreshChildTileMode();
        }

        /// <summary>
        /// Destroys a panel whose close button was used: it unhooks the preset handlers, cleans the
        /// panel up, finds its key by reference and removes it from the map and the grid.
        /// </summary>
        private void innerPanelExitHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            ControlPanel p;
            int innerPanelTag = 0;
            bool found = false;

            // Only ControlPanel senders are handled; anything else is logged and ignored.
            if (sender == null || !(sender is ControlPanel))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->innerPanelExitHandler: Invalid panel object cannot properly exit");
                return;
            }

            p = (ControlPanel)sender;

            // The preset handlers were added when the panel's container was built, so they are
            // removed before Cleanup.
            if (p._editingContainer != null &&
                p._editingContainer is ControlPanelContainer)
            {
                ((ControlPanelContainer)p._editingContainer).SetPresetData -= new PresetRequestHandler(this.innerPanelSetPresetDataHandler);
                ((ControlPanelContainer)p._editingContainer).ClearPresetData -= new PresetRequestHandler(this.innerPanelClearPresetDataHandler);
            }
            p.Cleanup();

            // find the key for the panel
            foreach (int key in this._innerPanels.Keys)
            {
                // The map holds no reverse index, so every key is scanned for the entry whose
                // value is this panel.
                if (this._innerPanels[key] == p)
                {
                    innerPanelTag = key;
                    found = true;
                }
            }

            // remove the mapping and panel
            if (found)
            {
                // Removed from both the map and the grid, so the panel stops counting toward
                // tiling.
                this._innerPanels.Remove(innerPanelTag);
                this._editorGrid.Children.Remove(p);
            }
            else
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->innerPanelExitHandler: Inner Panel not found.");
                return;
            }

            // Not reached when the panel was not found, so the tile buttons stay unchanged in that
            // case.
            this.RefreshChildTileMode();
        }

        /// <summary>
        /// Applies a panel's preset-set request to the schematic container, only while editing and
        /// only when this editor edits a schematic.
        /// </summary>
        private void innerPanelSetPresetDataHandler(object sender, EvlerioPresetRequestEventArgs e)
        {
            // only the schematic preset form editor(editing editor) should be able to set the preset data.
            // inner panel under schematic currently doesn't have any preset data source information.
            if (this._editing &&
                this._editingContainer != null &&
                this._editingContainer is SchematicContainer)
            {
                ((SchematicContainer)(this._editingContainer)).SetPresetData(e._presetID, e._moduleDefName, 
                    e._modulePermID, e._moduleType, e._channelID, e._auxID, e._paramID);
            }
        }

        /// <summary>
        /// Clear counterpart to the handler above, with the same editing and schematic conditions.
        /// </summary>
        private void innerPanelClearPresetDataHandler(object sender, EvlerioPresetRequestEventArgs e)
        {
            // only the schematic preset form editor(editing editor) should be able to clear the preset data.
            if (this._editing &&
                this._editingContainer != null &&
                this._editingContainer is SchematicContainer)
            {
                ((SchematicContainer)(this._editingContainer)).ClearPresetData(e._presetID, e._moduleDefName,
                    e._modulePermID, e._moduleType, e._channelID, e._auxID, e._paramID);
            }
        }

        /// <summary>
        /// A child reported a selection. Below the project level it is forwarded upward with the
        /// original arguments. At the project level the whole tree is cleared, keeping only the
        /// selected container.
        /// </summary>
        private void innerEditorSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            if (e._object != null)
            {
                // Only the project editor clears, so a selection from any depth climbs to the top
                // and one clear pass runs.
                if (this is EvlerioProjectEditor)
                {
                    // project editor is causing unstable clear. since no child container is declaring
                    // clear project editor thumb, remove the editor clear from editor selected thereby
                    // stoping enum corrupt because of multiple selection
                    if (e._object is EvlerioBaseContainer)
                    {
                        this.clearAllContainerSelection((EvlerioBaseContainer)e._object);
                    }
                }
                else
                {
                    // Non-project editors pass the event to their own owner unchanged.
                    invokeEditorSelectedCallback(e);
                }
            }
        }

        /// <summary>
        /// A child editor's container was destroyed, so that editor and its icon are removed.
        /// </summary>
        private void innerEditorDestroyedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            if (e._object != null)
            {
                RemoveInnerEditor((EvlerioBaseContainer)e._object);
            }
        }

        /// <summary>
        /// Sets MINIMIZED with zero geometry, which non-NORMAL modes do not store, then hides the
        /// editor and notifies the owner.
        /// </summary>
        private void editorMinimize_ClickHandler(object sender, RoutedEventArgs e)
        {
            // The stored NORMAL geometry survives, so ShowEditor later restores the previous place
            // and size.
            this.SetEditorDisplayMode(EditorDisplayMode.MINIMIZED, 0, 0, 0, 0);
            this.editorExit();
        }

        /// <summary>
        /// Fills the parent scroll viewer; the stored NORMAL geometry is left for resume.
        /// </summary>
        private void editorMaximize_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (this._displayMode != EditorDisplayMode.MAXIMIZED)
            {
                this.SetEditorDisplayMode(EditorDisplayMode.MAXIMIZED, 0, 0, this._editor_width, this._editor_height);
                this.invokeEditorSelectedCallback();
                this.invokeEditorIconSelectedCallback();
            }
        }

        /// <summary>
        /// Returns from MAXIMIZED to the stored NORMAL geometry; other modes are left as they are.
        /// </summary>
        private void editorResume_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (this._displayMode == EditorDisplayMode.MAXIMIZED)
            {
                this.SetEditorDisplayMode(EditorDisplayMode.NORMAL, this._editor_x, this._editor_y, this._editor_width, this._editor_height);
                this.invokeEditorSelectedCallback();
                this.invokeEditorIconSelectedCallback();
            }
        }

        /// <summary>
        /// Printing is delegated to the container.
        /// </summary>
        private void editorPrint_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (this._editingContainer != null)
            {
                this._editingContainer.PrintContainer();
            }
        }

        /// <summary>
        /// Lays out the visible children in a grid. Visible inner editors take slots first, then
        /// panels, each told the total count. For example, 2 visible editors and 1 panel give a
        /// count of 3, hence 3 columns by 1 row and slots 0, 1 and 2.
        /// </summary>
        private void editorTileChild_ClickHandler(object sender, RoutedEventArgs e)
        {
            EvlerioBaseEditor innerEditor;
            ControlPanel panel;
            int childCount;
            int childTag = 0;
            // The count is taken once; the number of slots handed out below should match it.
            childCount = this.editorChildCount();

            // Tiling only starts from the untiled state with 2 to 9 children.
            if (!this._childTiled && childCount >= MIN_TILE && childCount <= MAX_TILE)
            {
                this._childTiled = true;
                if (this._innerEditors != null)
                {
                    foreach (int key in this._innerEditors.Keys)
                    {
                        innerEditor = (EvlerioBaseEditor)_innerEditors[key];
                        if (innerEditor != null && !innerEditor._editorHidden)
                        {
                            // Hidden editors are skipped and take no slot.
                            innerEditor.setEditorTilePosition(childCount, childTag++);
                            innerEditor.SetEditorDisplayMode(EditorDisplayMode.TILED, 0, 0, 0, 0);
                        }
                    }
                }
                if (this._innerPanels != null)
                {
                    foreach (int key in this._innerPanels.Keys)
                    {
                        panel = (ControlPanel)_innerPanels[key];
                        if (panel != null)
                        {
                            // Panels continue the slot numbering after the editors.
                            panel.setEditorTilePosition(childCount, childTag++);
                            panel.SetEditorDisplayMode(EditorDisplayMode.TILED, 0, 0, 0, 0);
                        }
                    }
                }
                // Switches the title to show the resume button.
                this.RefreshChildTileMode();

                this.invokeEditorSelectedCallback();
                this.invokeEditorIconSelectedCallback();
            }
        }

        /// <summary>
        /// Returns every child to NORMAL at its stored geometry, which tiling left untouched.
        /// Hidden editors also switch to NORMAL but stay hidden.
        /// </summary>
        private void editorResumeTileChild_ClickHandler(object sender, RoutedEventArgs e)
        {
            EvlerioBaseEditor innerEditor;
            ControlPanel panel;
            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;

            if (this._childTiled)
            {
                this._childTiled = false;

                if (this._innerEditors != null)
                {
                    foreach (int key in this._innerEditors.Keys)
                    {
                        innerEditor = (EvlerioBaseEditor)_innerEditors[key];
                        if (innerEditor != null)
                        {
                            // The same four locals are overwritten for each child by its stored
                            // geometry before the mode switch.
                            innerEditor.GetEditorSizeAndPos(ref x, ref y, ref width, ref height);
                            innerEditor.SetEditorDisplayMode(EditorDisplayMode.NORMAL, x, y, width, height);
                        }
                    }
                }

                if (this._innerPanels != null)
                {
                    foreach (int key in this._innerPanels.Keys)
                    {
                        panel = (ControlPanel)_innerPanels[key];
                        if (panel != null)
                        {
                            panel.GetEditorSizeAndPos(ref x, ref y, ref width, ref height);
                            panel.SetEditorDisplayMode(EditorDisplayMode.NORMAL, x, y, width, height);
                        }
                    }
                }
                this.RefreshChildTileMode();

                this.invokeEditorSelectedCallback();
                this.invokeEditorIconSelectedCallback();
            }
        }

        /// <summary>
        /// Turns a title drag into a new position: stored position plus delta, floored at 0,
        /// snapped down to a 10-unit grid, kept inside the parent canvas, then floored at 0 again
        /// and sent to the filter.
        /// </summary>
        private void editor_DragDeltaHandler(object sender, DragDeltaEventArgs e)
        {
            int newX;
            int newY;

            // A null argument is only logged.
            if (e == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->editor_DragDeltaHandler - Event Data is NUll - No object moved");
            }
            else
            {
                //the element's coordinate has to be rounded to CONTROL_PANEL grid size
                newX = this._editor_x + System.Convert.ToInt32(e.HorizontalChange);
                // Negative results are clamped before snapping so that the division below stays
                // non-negative.
                if (newX < 0)
                {
                    newX = 0;
                }

                newY = this._editor_y + System.Convert.ToInt32(e.VerticalChange);
                if (newY < 0)
                {
                    newY = 0;
                }

                // Integer division snaps down to multiples of 10. For example, 283 plus a delta of
                // 14 gives 297, which snaps to 290.
                newX = CONTROL_PANEL_WIDTH_OFFSET * (newX / CONTROL_PANEL_WIDTH_OFFSET);
                newY = CONTROL_PANEL_WIDTH_OFFSET * (newY / CONTROL_PANEL_WIDTH_OFFSET);

                // since the thumb repositioned, check back if the thumb positioning is
                // correctly set
                if (this._parentCanvas != null)
                {
                    // Keeps the right and bottom edges inside the parent canvas's actual size. An
                    // editor larger than the canvas goes negative here and is clamped to 0 below.
                    if (newX + this._editor_width > this._parentCanvas.ActualWidth)
                    {
                        newX = (int) this._parentCanvas.ActualWidth - this._editor_width;
                    }
                    if (newY + this._editor_height > this._parentCanvas.ActualHeight)
                    {
                        newY = (int) this._parentCanvas.ActualHeight - this._editor_height;
                    }
                }

                if (newX < 0)
                {
                    newX = 0;
                }
                if (newY < 0)
                {
                    newY = 0;
                }
                // The position goes through the filter rather than straight to SetPosition. It is
                // applied when uiThread_PositionMouseEventHandler processes the filtered event;
                // width and height are unused and passed as 0.
                this._positionMouseEventFilter.HandleMouseEvent(newX, newY, 0, 0);
            }
        }

        /// <summary>
        /// Returns the thumb to its idle look: white and fully transparent.
        /// </summary>
        private void editor_DragCompletedHandler(object sender, DragCompletedEventArgs e)
        {
            if (this._titleThumb != null)
            {
                this._titleThumb.Background = Brushes.White;
                this._titleThumb.Opacity = EDIT_THUMB_NORMAL_OPACITY;
            }
        }

        /// <summary>
        /// Highlights the thumb lime at drag opacity, then selects, focuses and raises the editor's
        /// icon, so dragging also selects the editor.
        /// </summary>
        private void editor_DragStartedHandler(object sender, DragStartedEventArgs e)
        {
            if (this._titleThumb != null)
            {
                this._titleThumb.Background = Brushes.Lime;
                this._titleThumb.Opacity = EDIT_THUMB_DRAG_OPACITY;
            }

            // Owner notification runs first, so a project-level clear happens before this editor
            // marks itself focused.
            invokeEditorSelectedCallback();
            this.SetEditorInFocus(true);
            this.SetSelectState(true);
            this.invokeEditorIconSelectedCallback();
        }

        /// <summary>
        /// The close button hides the editor through the shared exit path.
        /// </summary>
        private void editor_ExitHandler(object sender, RoutedEventArgs e)
        {
            this.editorExit();
        }

        /// <summary>
        /// Keys go to the container only while this editor is focused, and the container's return
        /// value decides whether the key is marked handled.
        /// </summary>
        private void editor_KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (this._editingContainer != null && this._editorFocused)
            {
                e.Handled = this._editingContainer.Container_KeyboardHandler(sender, e);
            }
        }

        /// <summary>
        /// Restores the offsets saved by SetEditorInFocus once. The flag is cleared before
        /// scrolling, so the scroll events caused by this restore do not repeat it.
        /// </summary>
        private void editor_ScrollChangedHandler(object sender, ScrollChangedEventArgs e)
        {
            // if restore is needed and the scrollviewr exist, restore the scroll
            // value saved previouly
            if (this._restoreScroll && this._workareaScroll != null)
            {
                // Cleared first because ScrollToHorizontalOffset raises ScrollChanged again.
                this._restoreScroll = false;
                this._workareaScroll.ScrollToHorizontalOffset(this._restoreXScroll);
                this._workareaScroll.ScrollToVerticalOffset(this._restoreYScroll);
            }
        }

        /// <summary>
        /// When this work area resizes, every inner editor and panel re-applies its mode,
        /// re-clamping NORMAL windows and recomputing tiles for the new size.
        /// </summary>
        virtual protected void editor_SizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            EvlerioBaseEditor innerEditor;
            ControlPanel innerPanel;
            if (this._innerEditors != null)
            {
                foreach (int key in this._innerEditors.Keys)
                {
                    innerEditor = (EvlerioBaseEditor)_innerEditors[key];
                    if (innerEditor != null)
                    {
                        innerEditor.Resize();
                    }
                }
            }

            if (this._innerPanels != null)
            {
                foreach (int key in this._innerPanels.Keys)
                {
                    innerPanel = (ControlPanel)_innerPanels[key];
                    if (innerPanel != null)
                    {
                        innerPanel.Resize();
                    }
                }
            }
        }

        /// <summary>
        /// Re-applies the stored size, which updates the bottom margin from the icon wrap's new
        /// height.
        /// </summary>
        private void iconWrap_SizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            this.SetSize(this._editor_width, this._editor_height);
        }

        /// <summary>
        /// Rebuilds the scale transform from the slider and sets the canvas size to the scaled
        /// container size. A RenderTransform does not affect layout, so without the explicit size
        /// the scroll extents would not follow the zoom. For example, a 1000 by 600 container at
        /// 0.5 gives a 500 by 300 canvas.
        /// </summary>
        private void editorZoom_ValueChangedHandler(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this._editorZoomValue = this._titleZoomSlider.Value;
            // A new transform is created on each change rather than the existing one being
            // updated.
            this._editorST = new ScaleTransform(this._editorZoomValue, this._editorZoomValue);

            if (this._workareaCanvas != null)
            {
                this._workareaCanvas.RenderTransform = this._editorST;
                // The scroll viewer sizes its extents from the canvas's explicit Width and Height.
                this._workareaCanvas.Width = this._editingContainer.GetContainerWidth() * this._editorZoomValue;
                this._workareaCanvas.Height = this._editingContainer.GetContainerHeight() * this._editorZoomValue;
            }
        }

        /// <summary>
        /// Resizes from the top-left. The inner size is the stored size less the offsets, minus the
        /// drag. For example, a 500-wide editor dragged 20 right gives an inner width of 470 and an
        /// outer width of 480, with x moving 20 right.
        /// </summary>
        private void editorTopResize_DragDeltaHandler(object sender, DragDeltaEventArgs e)
        {
            // check if there is any editor and return thumb size
            if (this._editorGrid == null)
            {
                return;
            }

            double renderZoomDelta;
            double renderWidthMin;
            double renderHeightMin;

            int newX = Convert.ToInt32(e.HorizontalChange);
            int newY = Convert.ToInt32(e.VerticalChange);
            // Computed before the edge check, so the size change is kept even when the move is
            // cancelled.
            renderWidthMin = this._editor_width - CONTROL_PANEL_WIDTH_OFFSET - newX;
            renderHeightMin = this._editor_height - CONTROL_PANEL_HEIGHT_OFFSET - newY;

            // shift hasn't been implemented for top and left side resize
            // the function disabled if the shift moves editor outside
            if (this._editor_x + newX < 0)
            {
                // A move that would cross the parent's left or top edge is cancelled, while the
                // size still changes.
                newX = 0;
            }

            if (this._editor_y + newY < 0)
            {
                newY = 0;
            }

            if (this._zoomWithResize)
            {
                // The zoom equals the inner width over the container width, clamped to 0.3 through
                // 1.0. For example, 470 over 940 gives 0.5.
                renderZoomDelta = Convert.ToDouble(renderWidthMin) / Convert.ToDouble(this._editingContainer.GetContainerWidth());

                // zoom scale size variance
                // make sure zoom only happen between 0.3~1.0
                if (renderZoomDelta < MIN_ZOOM_SCALE)
                {
                    renderZoomDelta = MIN_ZOOM_SCALE;
                }
                else if (renderZoomDelta > 1.0)
                {
                    renderZoomDelta = 1.0;
                }

                // make sure the editor size doesn't get shrinked below predefined
                // default value (because the size gets smaller when zoom in/out)
                int renderWidthKeep, renderHeightKeep;
                // The outer size is rebuilt from the inner size and floored at 100 by 60.
                renderWidthKeep = Convert.ToInt32(renderWidthMin) + CONTROL_PANEL_WIDTH_OFFSET;
                renderHeightKeep = Convert.ToInt32(renderHeightMin) + CONTROL_PANEL_HEIGHT_OFFSET;
                this._editor_width = renderWidthKeep < DEFAULT_EDITOR_MIN_WIDTH ? DEFAULT_EDITOR_MIN_WIDTH : renderWidthKeep;
                this._editor_height = renderHeightKeep < DEFAULT_EDITOR_MIN_HEIGHT ? DEFAULT_EDITOR_MIN_HEIGHT : renderHeightKeep;
                // Setting the slider runs editorZoom_ValueChangedHandler, which rescales the
                // canvas.
                this._titleZoomSlider.Value = renderZoomDelta;
            }
            else
            {
                // make sure the editor size doesn't get shrinked below predefined
                // default value (because the size gets smaller when zoom in/out)
                int renderWidthKeep, renderHeightKeep;
                renderWidthKeep = Convert.ToInt32(renderWidthMin) + CONTROL_PANEL_WIDTH_OFFSET;
                renderHeightKeep = Convert.ToInt32(renderHeightMin) + CONTROL_PANEL_HEIGHT_OFFSET;
                this._editor_width = renderWidthKeep < DEFAULT_EDITOR_MIN_WIDTH ? DEFAULT_EDITOR_MIN_WIDTH : renderWidthKeep;
                this._editor_height = renderHeightKeep < DEFAULT_EDITOR_MIN_HEIGHT ? DEFAULT_EDITOR_MIN_HEIGHT : renderHeightKeep;
            }
            // The position shift is applied before the size; both go through the usual clamping.
            this.SetPosition(this._editor_x + newX, this._editor_y + newY);
            this.SetSize(this._editor_width, this._editor_height);
        }

        /// <summary>
        /// Resizes from the bottom-right. The inner size grows by the drag and is floored at 100 by
        /// 60, so the outer size never goes below 110 by 90. For example, a 500-wide editor dragged
        /// 450 left gives 40, raised to 100, so the outer width is 110.
        /// </summary>
        private void editorBottomResize_DragDeltaHandler(object sender, DragDeltaEventArgs e)
        {
            // check if there is any editor and return if user delta value is out of minimum boundary( with grid )
            if (this._editorGrid == null)
            {
                return;
            }

            double renderZoomDelta;
            // Drag deltas are rounded to whole units before they are added.
            double renderWidthMin = this._editor_width - CONTROL_PANEL_WIDTH_OFFSET + Convert.ToInt32(e.HorizontalChange);
            double renderHeightMin = this._editor_height - CONTROL_PANEL_HEIGHT_OFFSET + Convert.ToInt32(e.VerticalChange);

            // The floors apply to the inner area, before the offsets are added back.
            if (renderWidthMin < DEFAULT_EDITOR_MIN_WIDTH)
            {
                renderWidthMin = DEFAULT_EDITOR_MIN_WIDTH;
            }

            if (renderHeightMin < DEFAULT_EDITOR_MIN_HEIGHT)
            {
                renderHeightMin = DEFAULT_EDITOR_MIN_HEIGHT;
            }


            if (this._zoomWithResize)
            {
                // The same zoom rule as the top resize: inner width over container width, within
                // 0.3 through 1.0.
                renderZoomDelta = Convert.ToDouble(renderWidthMin) / Convert.ToDouble(this._editingContainer.GetContainerWidth());

                // zoom scale size variance
                // make sure zoom only happen between 0.3~1.0
                if (renderZoomDelta < MIN_ZOOM_SCALE)
                {
                    renderZoomDelta = MIN_ZOOM_SCALE;
                }
                if (renderZoomDelta > 1.0)
                {
                    renderZoomDelta = 1.0;
                }

                
                    // The outer size is the inner size plus 10 wide and 30 high.
                    this._editor_width = Convert.ToInt32(renderWidthMin) + CONTROL_PANEL_WIDTH_OFFSET;
                    this._editor_height = Convert.ToInt32(renderHeightMin) + CONTROL_PANEL_HEIGHT_OFFSET;
                    this._titleZoomSlider.Value = renderZoomDelta;
            }
            else
            {
                this._editor_width = Convert.ToInt32(renderWidthMin) + CONTROL_PANEL_WIDTH_OFFSET;
                this._editor_height = Convert.ToInt32(renderHeightMin) + CONTROL_PANEL_HEIGHT_OFFSET;
            }
            // Position is unchanged, but SetSize may still shift the stored x or y if the new size
            // overflows the parent.
            this.SetSize(this._editor_width, this._editor_height);
        }

        /// <summary>
        /// The editor's own container was selected. The arguments are forwarded upward, then this
        /// editor focuses itself and its icon.
        /// </summary>
        private void containerSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeEditorSelectedCallback(e);
            this.SetEditorInFocus(true);
            this.SetSelectState(true);
            this.invokeEditorIconSelectedCallback();
        }

        /// <summary>
        /// At the project level the whole tree is cleared except the named container; lower editors
        /// forward the request to their owner, so one clear pass runs from the top.
        /// </summary>
        private void containerClearRequestHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            // if the container clears every sub containers, project tend to take over the
            // whole editing stuffs and cause inner editor not being selectable
            //
            // so just refer the container to pass it to the principal editor and let the
            // editor clearing rest of the containers
            if (this is EvlerioProjectEditor)
            {
                // Only container objects can be kept; other requests at the project level are
                // ignored.
                if (e != null && e._object is EvlerioBaseContainer)
                {
                    this.clearAllContainerSelection((EvlerioBaseContainer)e._object);
                }
            }
            else
            {
                // Non-project editors pass the request to their owner unchanged.
                invokeEditingContainerClearRequestCallback(e);
            }
        }

        /// <summary>
        /// Forwards the destruction upward; the owner's innerEditorDestroyedHandler then removes
        /// this editor.
        /// </summary>
        private void containerDestroyedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeEditingContainerDestroyedCallback(e);
        }

        /// <summary>
        /// Opens a child window for an object inside this container, but not for the container
        /// itself: containers open inner editors, DSP components open panels, and other types do
        /// nothing. The position is (object X plus 20) times zoom minus scroll offset. For example,
        /// X 200 at zoom 0.5 with a scroll of 30 gives 220 times 0.5 minus 30, which is 80.
        /// </summary>
        private void innerObjectSpecialSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            double editorRestoreX = 0;
            double editorRestoreY = 0;

            // A null argument or object is logged and ignored.
            if (e == null || e._object == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->innerObjectSpecialSelectedHandler: Null object selected");
                return;
            }

            // Workaround guard, add handling to null controlpanel container and containerted object
            if (e._object != this._editingContainer &&
                this._editingContainer.ContainComponent((EvlerioComponent)e._object))
            {
                // restore the scroll position back to norma since it has been offseted throughout the special editor call
                // the restore back command gets trigered only after the scroll is changed.
                if (this._workareaScroll != null)
                {
                    // The current scroll offsets turn container coordinates into coordinates
                    // visible in the work area.
                    editorRestoreX = this._workareaScroll.HorizontalOffset;
                    editorRestoreY = this._workareaScroll.VerticalOffset;
                }

                // Containers open with action UNKNOWN, so the key and type come from the container
                // itself.
                if (e._object is EvlerioBaseContainer)
                {
                    AddInnerEditor((EvlerioBaseContainer)e._object,
                        (int)((((EvlerioBaseContainer)e._object).Get_X() + INNER_EDITOR_OFFSET) * _editorZoomValue - editorRestoreX),
                        (int)((((EvlerioBaseContainer)e._object).Get_Y() + INNER_EDITOR_OFFSET) * _editorZoomValue - editorRestoreY),
                        ObjectSpecialAction.UNKNOWN);
                }
                else if (e._object is DSPComponent)
                {
                    // DSP components open control panels keyed by their component ID.
                    AddInnerPanel((DSPComponent)e._object,
                        (int)((((DSPComponent)e._object).Get_X() + INNER_EDITOR_OFFSET) * _editorZoomValue - editorRestoreX),
                        (int)((((DSPComponent)e._object).Get_Y() + INNER_EDITOR_OFFSET) * _editorZoomValue - editorRestoreY));
                }
            }
        }

        /// <summary>
        /// Opens an inner editor for a contained object on request. The four listed actions pass
        /// through to AddInnerEditor, which chooses the key and type; other actions are ignored.
        /// The position math matches the special-selection handler.
        /// </summary>
        private void innerObjectSpecialActionRequestHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            double editorRestoreX = 0;
            double editorRestoreY = 0;

            if (e == null || e._object == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseEditor->innerObjectSpecialActionRequestHandler: Null object selected");
                return;
            }

            // Workaround gaurd, add handling to null controlpanel container and containerted object
            if (e._object != this._editingContainer &&
                this._editingContainer.ContainComponent((EvlerioComponent)e._object))
            {
                // restore the scroll position back to norma since it has been offseted throughout the special editor call
                // the restore back command gets trigered only after the scroll is changed.
                if (this._workareaScroll != null)
                {
                    editorRestoreX = this._workareaScroll.HorizontalOffset;
                    editorRestoreY = this._workareaScroll.VerticalOffset;
                }

                // For these actions the object is cast to a container.
                switch (e._specialAction)
                {
                    case ObjectSpecialAction.WEB_INTERFACE_EDIT:
                    case ObjectSpecialAction.THIRD_PARTY_CONTROL_EDIT:
                    case ObjectSpecialAction.SYSTEM_SCHEDULER_EDIT:
                    case ObjectSpecialAction.UNKNOWN:
                        // The action is passed through, so the third-party and scheduler editors
                        // are keyed by the action rather than the container.
                        AddInnerEditor((EvlerioBaseContainer)e._object,
                        (int)((((EvlerioBaseContainer)e._object).Get_X() + INNER_EDITOR_OFFSET) * _editorZoomValue - editorRestoreX),
                        (int)((((EvlerioBaseContainer)e._object).Get_Y() + INNER_EDITOR_OFFSET) * _editorZoomValue - editorRestoreY),
                        e._specialAction);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing here. Control panel containers built by AddInnerPanel call it on page
        /// requests, and subclasses can override it to reload a layout.
        /// </summary>
        protected virtual void innerPanelPageRequestHandler(object sender, EvlerioPageRequestEventArgs e)
        {
        }

        /// <summary>
        /// Scrolls the work area by the delta only when the request comes from this editor's own
        /// container.
        /// </summary>
        private void containerPanHandler(object sender, EvlerioComponentEditingEventArgs e)
        {
            if (sender != null && sender == this._editingContainer &&
                this._workareaScroll != null && e != null)
            {
                // The deltas are added to the current offsets.
                this._workareaScroll.ScrollToHorizontalOffset(this._workareaScroll.HorizontalOffset + e._objectDeltaX);
                this._workareaScroll.ScrollToVerticalOffset(this._workareaScroll.VerticalOffset + e._objectDeltaY);
            }
        }

        /// <summary>
        /// Marks the editor modified, shows the save button and refreshes the title name. It does
        /// not propagate to children, unlike SetModifyState.
        /// </summary>
        private void editorObjectModifiedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            this._modified = true;
            if (this._titleSave != null)
            {
                this._titleSave.Width = this._modified ? this._titleSave.Height : 0;
                this._titleSave.Visibility = this._modified ? Visibility.Visible : Visibility.Hidden;
            }
            if (this._titleContainerName != null &&
                this._editingContainer != null)
            {
                this._titleContainerName.Content = this._editingContainer.GetObjectName();
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the handler on the UI thread and blocks the calling thread until
        /// it finishes.
        /// </summary>
        private void xThread_PositionMouseEventHandler(object sender, EvlerioMouseEventArgs e)
        {
            base.Dispatcher.Invoke(new EvlerioUIMouseEventHandler(this.uiThread_PositionMouseEventHandler), sender, e);
        }

        /// <summary>
        /// Reads the filtered position and applies it only if it differs from the stored one, so
        /// repeated identical events do not re-layout the editor.
        /// </summary>
        private void uiThread_PositionMouseEventHandler(object sender, EvlerioMouseEventArgs e)
        {
            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;
            // Width and height are filled too but are not used here.
            this._positionMouseEventFilter.ProcessMouseEvent(ref x, ref y, ref width, ref height);
            // The stored values are set before SetPosition, which may clamp them further and store
            // the clamped result in NORMAL mode.
            if (x != this._editor_x || y != this._editor_y)
            {
                this._editor_x = x;
                this._editor_y = y;
                this.SetPosition(this._editor_x, this._editor_y);
            }
        }

        /// <summary>
        /// Sizes the work-area canvas to the container size times the zoom, and if asked also sizes
        /// the editor to that plus the offsets. For example, a 940 by 600 container at 0.5 gives a
        /// 470 by 300 canvas and a 480 by 330 editor.
        /// </summary>
        private void adjustZoom(bool adjustSize)
        {
            if (this._editingContainer == null || this._workareaCanvas == null)
            {
                return;
            }

            // zoom property
            int renderWidthKeep, renderHeightKeep;
            // The outer size is the truncated scaled size plus 10 wide and 30 high.
            renderWidthKeep = (int)(this._editingContainer.GetContainerWidth() * this._editorZoomValue) + CONTROL_PANEL_WIDTH_OFFSET;
            renderHeightKeep = (int)(this._editingContainer.GetContainerHeight() * this._editorZoomValue) + CONTROL_PANEL_HEIGHT_OFFSET;
            // Canvas size is set explicitly because the scale transform does not affect layout.
            this._workareaCanvas.Width = this._editingContainer.GetContainerWidth() * this._editorZoomValue;
            this._workareaCanvas.Height = this._editingContainer.GetContainerHeight() * this._editorZoomValue;

            // When resizing is not asked for, the editor keeps its stored size and only the canvas
            // changes.
            if (adjustSize)
            {
                this.SetSize(renderWidthKeep, renderHeightKeep);
            }
        }
    }
}
