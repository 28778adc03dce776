/*
 * Models and draws one connection from an output IO point to an input IO point on a WPF Canvas.
 * The route is either a straight line or an orthogonal polyline through 2, 4 or 6 control points,
 * with rounded corners. Initialize registers a link ID, and InstantiateUI builds the Path, the
 * draggable Thumbs and a context menu. RefreshObject snaps the ends to the IO positions, keeps or
 * recomputes the route, and rebuilds the geometry; most edits set _needUIRefresh and call it
 * again. Route state lives in _point_x/_point_y, where the first _maxPoint entries are in use, and
 * the _old_* snapshot lets a two-point route return after its ends were level. Save and load use
 * XML attributes holding component IDs and IO indexes, which ReconnectIO resolves back into IO
 * objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Xml.XPath;

using Evlerio.Windows.Utilities;
using Evlerio.Utilities;
using Evlerio.ObjectID;


namespace Evlerio.GalteRel
{
    public class EvlerioLink : EvlerioBaseObject
    {
        /// <summary>
        /// Element name that UpdateXML writes around each link's attributes.
        /// </summary>
        public const string XML_LINK_NODE = "LNK";

        /// <summary>
        /// The source is addressed by component ID plus an output index, and the destination by
        /// component ID plus an input index; ReconnectIO passes these to LocateIOPoint after
        /// loading.
        /// </summary>
        private const string XML_SOURCE_COMP_ID = "SRCID";
        private const string XML_SOURCE_OUTPUT_INDEX = "SRCIDX";

        private const string XML_DEST_COMP_ID = "DSTID";
        private const string XML_DEST_INPUT_INDEX = "DSTIDX";

        /// <summary>
        /// Control point attributes are named P, then the point index, then X or Y, so the third
        /// point is saved as P2X and P2Y.
        /// </summary>
        private const string XML_LINK_TYPE = "T";
        private const string XML_POINT = "P";

        private const string XML_X_COORDINATE = "X";
        private const string XML_Y_COORDINATE = "Y";

        /// <summary>
        /// The snapped start and end are saved too, so a loaded route can be drawn without being
        /// recomputed.
        /// </summary>
        private const string XML_X_START = "SX";
        private const string XML_Y_START = "SY";
        private const string XML_X_END = "EX";
        private const string XML_Y_END = "EY";

        private const uint LINK_MAX_SEGMENT = 7;
        
        // maximum thumb / points supported
        private const uint MAX_NUM_THUMB = 6;

        // link design parameters
        private const int STROKE_THICKNESS = 2;
        /// <summary>
        /// SetSelectState draws a fully selected link in orange at 4 units instead of 2.
        /// </summary>
        private const int STROKE_SELECTED_THICKNESS = 4;
        /// <summary>
        /// Half the thumb edge: thumbs are 10 by 10 and are shifted by 5 to centre them on their
        /// point, and MultiSelectObject uses the same margin to test whether a whole thumb lies
        /// inside the selection box.
        /// </summary>
        private const int THUMB_SIZE = 5;
        /// <summary>
        /// Corner radius: each line stops 5 units before a corner and the following arc ends 5
        /// units past it in the new direction.
        /// </summary>
        private const int ARC_RADIUS = 5;

        /// <summary>
        /// Z orders: the path sits at 101, or at 102 while fully selected, and the thumbs at 103,
        /// so thumbs stay above the line they belong to.
        /// </summary>
        private const int UNSELECTED_INDEX = 101;
        private const int SELECTED_INDEX = 102;
        private const int THUMB_INDEX = 103;

        // link positioning parameters
        private const int INPUT_X_OFFSET = 10;
        /// <summary>
        /// Added to the destination IO position before RefreshObject snaps it to the LINK_STEP
        /// grid.
        /// </summary>
        private const int INPUT_Y_OFFSET = 5;
        private const int INPUT_X_EXTEND_OFFSET = 0;

        /// <summary>
        /// Added to the source IO position before snapping; setMenuEnableState also uses it as the
        /// minimum span before it offers more corner points.
        /// </summary>
        private const int OUTPUT_X_OFFSET = 20;
        private const int OUTPUT_Y_OFFSET = 5;
        private const int OUTPUT_X_EXTEND_OFFSET = 0;

        /// <summary>
        /// Grid step: endpoints, control points and drag deltas are all truncated to multiples of
        /// 10.
        /// </summary>
        private const int LINK_STEP = 10;
        /// <summary>
        /// Upper bound on retries when searching for a vertical or horizontal lane that the
        /// destination IO accepts; after 10 refusals the last candidate is used anyway.
        /// </summary>
        private const int MAX_LINK_SEARCH_COUNT = 10;

        // External Event Handler
        public event LinkTypeChangeRequestHandler LinkTypeChangeRequest;

        // Component ID
        protected ushort _sourceCompID;
        protected ushort _destCompID;
        /// <summary>
        /// Output index on the source component and input index on the destination component;
        /// SetSourceIO and SetDestinationIO copy them from the IO's _pointIndex.
        /// </summary>
        protected uint _source_index;
        protected uint _destination_index;

        /// <summary>
        /// Live IO endpoints. They are null until SetSourceIO, SetDestinationIO or ReconnectIO
        /// succeeds, and DisconnectIO clears them again; unlike the IDs above they are not saved.
        /// </summary>
        protected EvlerioIO _source_IO;
        protected EvlerioIO _destination_IO;

        // Let us save the parameter for more optimization
        private EvlerioLinkType _linkType;
        /// <summary>
        /// Set by checkAndReGenerateLinkID from _linkIDChecker; 0 means no ID is held, and Cleanup
        /// returns a held ID to the checker.
        /// </summary>
        private uint _linkID;
        private EvlerioUniqueObjectID32bits _linkIDChecker;
        /// <summary>
        /// Extra horizontal distance added to the start X before the first vertical lane is
        /// searched; it is not assigned in this class, so it keeps its default here.
        /// </summary>
        protected int _outputXExtendedOffset;
        /// <summary>
        /// Number of control points in use. Entries at or beyond it in the point arrays are ignored
        /// when drawing, saving, selecting and moving.
        /// </summary>
        private int _maxPoint;
        /// <summary>
        /// Corners alternate: points (0,1), (2,3) and (4,5) share an X and form vertical runs,
        /// points (1,2) and (3,4) share a Y, point 0 shares its Y with _start, and the last point
        /// shares its Y with _end.
        /// </summary>
        protected int[] _point_x = new int[MAX_NUM_THUMB];
        protected int[] _point_y = new int[MAX_NUM_THUMB];
        /// <summary>
        /// Snapped start and end of the route in canvas coordinates; RefreshObject treats (0,0) as
        /// not yet set.
        /// </summary>
        protected System.Windows.Point _start = new System.Windows.Point();
        protected System.Windows.Point _end = new System.Windows.Point();
        /// <summary>
        /// True once the control points have been computed or loaded, so RefreshObject keeps them
        /// instead of rerouting.
        /// </summary>
        private bool _pointLocated;
        /// <summary>
        /// When set, the next RefreshObject shifts every control point by however far the start
        /// moved, which keeps the route's shape; it is cleared after one use.
        /// </summary>
        private bool _maintainRelativePos;
        /// <summary>
        /// Whether the component owning the source (first) or destination (last) end is selected;
        /// while it is, RePositionAndSizeObject moves that end of the route with it.
        /// </summary>
        private bool _firstSelected;
        private bool _lastSelected;
        /// <summary>
        /// Per point selection; it decides thumb visibility and which points
        /// RePositionAndSizeObject moves.
        /// </summary>
        private bool[] _pointSelected = new bool[MAX_NUM_THUMB];
        /// <summary>
        /// Set only for NETWORK_AUDIO sources in InstantiateUI; it enables the channel and device
        /// tooltip on left click.
        /// </summary>
        private bool _danteLink;

        // UI Descriptors
        private SolidColorBrush _linkBrush;
        private Path _path;
        protected Canvas _rootContainer;
        /// <summary>
        /// One thumb per possible control point. Each is placed through its own TranslateTransform
        /// rather than Canvas.Left/Top, and RefreshObject updates that transform.
        /// </summary>
        private Thumb[] _thumbs = new Thumb[MAX_NUM_THUMB];
        private TranslateTransform[] _thumbTransforms = new TranslateTransform[MAX_NUM_THUMB];
        
        // Old Descriptors
        // Old link type is used for link menu option and 
        // for automatic link routing when necessary.
        private EvlerioLinkType _old_linkType;
        /// <summary>
        /// Snapshot of a two-point route, taken by autoAdjustRequired when the route's ends become
        /// level, so that RefreshObject can restore it once the ends move apart again.
        /// </summary>
        private bool _old_firstSelected;
        private bool _old_lastSelected;
        protected int[] _old_point_x = new int[MAX_NUM_THUMB];
        protected int[] _old_point_y = new int[MAX_NUM_THUMB];
        private int _old_maxPoint;
        private bool[] _old_pointSelected = new bool[MAX_NUM_THUMB];

        // States
        private int _dragingThumb = -1;
        /// <summary>
        /// Vertical drag that the first or last point could not follow because its end is fixed;
        /// thumbDragDeltaHandler subtracts it from later drag changes.
        /// </summary>
        private int _dragingDeltaY;

        // Popup Menu
        private Popup _popupMenu;
        /// <summary>
        /// The menu is built once in InstantiateUI; its items raise a link type request or delete
        /// the link.
        /// </summary>
        private StackPanel _popupStack;
        private MenuItem _popupMenuDelete;
        private MenuItem _popupMenu2Points;
        private MenuItem _popupMenu4Points;
        private MenuItem _popupMenu6Points;

        /// <summary>
        /// The loop repeats the zero values the arrays already hold. The ID, the IO ends and the
        /// visuals are set up later by Initialize, the IO setters or ReconnectIO, and
        /// InstantiateUI.
        /// </summary>
        public EvlerioLink()
            : base()
        {
            // default value initialization unnecessary.
            for (int i = 0; i < MAX_NUM_THUMB; i++)
            {
                _point_x[i] = 0;
                _point_y[i] = 0;
            }
        }

        /// <summary>
        /// The IO links and canvas elements are removed first, then the ID is released while
        /// _linkIDChecker is still set. The deletion callback fires next, and the base cleanup runs
        /// last.
        /// </summary>
        public override void Cleanup()
        {
            // before cleaning up the componet, remove any link
            DisconnectIO();

            // clean up all ID related stuff
            if ((_linkID > 0) && (_linkIDChecker != null))
            {
                _linkIDChecker.ReleaseObjectID(_linkID);
                _linkID = 0;
            }

            // First invoke call back funtion if any
            base.invokeObjectDeletedCallback();

            // now do the inherited Cleanup ...
            base.Cleanup();
        }

        // Initialization
        // For any required class interal variable set up, 
        public virtual bool Initialize(EvlerioUniqueObjectID32bits idChecker)
        {
            // A null checker keeps any checker given earlier; if there is none at all,
            // checkAndReGenerateLinkID only logs and the ID stays as it is.
            if (idChecker != null)
            {
                _linkIDChecker = idChecker;
            }
            checkAndReGenerateLinkID();

            // mark this std componet as not-yet-instantiated (UI)
            _uiInstantiated = false;

            return true;
        }

        /// <summary>
        /// Only remembers the canvas and builds no UI; DisconnectIO later uses this container to
        /// take the path and thumbs off it.
        /// </summary>
        public void InitializeUIParent(Canvas parent)
        {
            if (parent == null)
            {
                EvlerioLogger.Log(
                    EvlerioLogger.LOG_ERROR, 
                    "EvlerioLink->InitializeUIParent: Parent Canvas is null cannot proceed with link instantiate"
                    );
                return;
            }
            _rootContainer = parent;
            
        }
        // Instantiate the UI object and place the objects into the given canvas
        public virtual bool InstantiateUI(Canvas parent)
        {
            // A second call does nothing. DisconnectIO clears the flag, so a call after it builds
            // a fresh path and thumbs.
            if (_uiInstantiated)
            {
                return true;
            }

            if (parent == null)
            {
                EvlerioLogger.Log(
                    EvlerioLogger.LOG_ERROR, 
                    "EvlerioLink->InstantiateUI: Parent Canvas is null cannot proceed with link instantiate"
                    );
                return false;
            }

            // let's save the UI container it for resize refresh
            _rootContainer = parent;

            // set the link color for display purpose
            if (_source_IO != null)
            {
                // The colour follows the source IO type: green for network logic and network
                // audio, brown for the three system types, red for local logic, and black
                // otherwise. Without a source IO the brush keeps its previous value.
                switch (_source_IO._pointType)
                {
                    case IOPointType.NETWORK_LOGIC:
                        _linkBrush = Brushes.Green;
                        break;
                    case IOPointType.LOCAL_AUDIO:
                        _linkBrush = Brushes.Black;
                        break;
                    case IOPointType.NETWORK_AUDIO:
                        _linkBrush = Brushes.Green;
                        _danteLink = true;
                        break;
                    case IOPointType.SYSTEM_CONTROL:
                        _linkBrush = Brushes.Brown;
                        break;
                    case IOPointType.SYSTEM_AUDIO:
                        _linkBrush = Brushes.Brown;
                        break;
                    case IOPointType.SYSTEM_LOGIC:
                        _linkBrush = Brushes.Brown;
                        break;
                    case IOPointType.LOCAL_LOGIC:
                        _linkBrush = Brushes.Red;
                        break;
                    case IOPointType.LOCAL_CONTROL:
                        _linkBrush = Brushes.Black;
                        break;
                    default:
                        _linkBrush = Brushes.Black;
                        break;
                }
            }

            // Popup menu
            if (_popupMenu == null)
            {
                // The popup is created only once and DisconnectIO does not remove it, so a later
                // InstantiateUI reuses it with its handlers; MousePoint placement opens it at the
                // cursor.
                _popupMenu = new Popup();
                _popupMenu.Placement = PlacementMode.MousePoint; ;
                _popupStack = new StackPanel();
                _popupStack.Background = Brushes.LightGray;
                _popupMenu.Child = _popupStack;

                // create menu items
                // link type 2
                _popupMenu2Points = new MenuItem();
                _popupMenu2Points.Style = EvlerioWindowsUtility.GetMenuItemStyle();
                _popupMenu2Points.Header =
                EvlerioLabelText.GetLabel(EvlerioLabelTextID.LINK_POPUP_TWO_POINT);
                _popupMenu2Points.Click += new RoutedEventHandler(menu2PointsClickHandler);
                // Each item reacts to a click and also to a right button release, so releasing the
                // right button over an item after the right press that opened the menu chooses it
                // too.
                _popupMenu2Points.MouseRightButtonUp += new MouseButtonEventHandler(menu2PointsMouseRightButtonUpHandler);
                _popupStack.Children.Add(_popupMenu2Points);

                // link type 4
                _popupMenu4Points = new MenuItem();
                _popupMenu4Points.Style = EvlerioWindowsUtility.GetMenuItemStyle();
                _popupMenu4Points.Header =
                EvlerioLabelText.GetLabel(EvlerioLabelTextID.LINK_POPUP_FOUR_POINT);
                _popupMenu4Points.Click += new RoutedEventHandler(menu4PointsClickHandler);
                _popupMenu4Points.MouseRightButtonUp += new MouseButtonEventHandler(menu4PointsMouseRightButtonUpHandler);
                _popupStack.Children.Add(_popupMenu4Points);

                // link type 6
                _popupMenu6Points = new MenuItem();
                _popupMenu6Points.Style = EvlerioWindowsUtility.GetMenuItemStyle();
                _popupMenu6Points.Header =
                EvlerioLabelText.GetLabel(EvlerioLabelTextID.LINK_POPUP_SIX_POINT);
                _popupMenu6Points.Click += new RoutedEventHandler(menu6PointsClickHandler);
                _popupMenu6Points.MouseRightButtonUp += new MouseButtonEventHandler(menu6PointsMouseRightButtonUpHandler);
                _popupStack.Children.Add(_popupMenu6Points);

                // separator
                Separator separator = new Separator();
                _popupStack.Children.Add(separator);

                // link delete
                _popupMenuDelete = new MenuItem();
                _popupMenuDelete.Style = EvlerioWindowsUtility.GetMenuItemStyle();
                _popupMenuDelete.Header =
                EvlerioLabelText.GetLabel(EvlerioLabelTextID.COMMON_DELETE);
                _popupMenuDelete.Click += new RoutedEventHandler(menuDeleteClickHandler);
                _popupMenuDelete.MouseRightButtonUp += new MouseButtonEventHandler(menuDeleteMouseRightButtonUpHandler);
                _popupStack.Children.Add(_popupMenuDelete);

            }

            // create the path first
            _path = new Path();

            // Using normalized thickness 
            _path.StrokeThickness = STROKE_THICKNESS;
            _path.Stroke = _linkBrush;
            _path.Cursor = Cursors.Hand;
            // The path mouse handlers give selection, the tooltip and the context menu; the path
            // is a child of the canvas and is removed from it in DisconnectIO.
            _path.MouseLeftButtonDown += new MouseButtonEventHandler(pathMouseLeftButtonDownHandler);
            _path.MouseRightButtonDown += new MouseButtonEventHandler(pathMouseRightButtonDownHandler);
            _path.MouseRightButtonUp += new MouseButtonEventHandler(pathMouseRightButtonUpHandler);

            _rootContainer.Children.Add(_path);

            // then create thumb
            for (int i = 0; i < MAX_NUM_THUMB; i++)
            {
                // Thumbs start hidden. RefreshObject and SetSelectState show only those below
                // _maxPoint whose point is selected, and none on a read-only link.
                _thumbs[i] = new Thumb();
                _thumbs[i].Width = THUMB_SIZE * 2;
                _thumbs[i].Height = THUMB_SIZE * 2;
                _thumbs[i].Background = Brushes.Orange;
                _thumbs[i].Visibility = Visibility.Hidden;
                // Read-only links show a hand cursor on thumbs, because thumbDragDeltaHandler
                // ignores drags there.
                _thumbs[i].Cursor = _readOnly ? Cursors.Hand : Cursors.SizeAll;
                _thumbs[i].DragStarted += new DragStartedEventHandler(thumbDragStartedHandler);
                _thumbs[i].DragDelta += new DragDeltaEventHandler(thumbDragDeltaHandler);
                _thumbs[i].DragCompleted += new DragCompletedEventHandler(thumbDragCompletedHandler);
                _rootContainer.Children.Add(_thumbs[i]);
                Panel.SetZIndex(_thumbs[i], THUMB_INDEX);
                
                _thumbTransforms[i] = new TranslateTransform();
                _thumbs[i].RenderTransform = _thumbTransforms[i];
            }

            // RefreshObject() will place the links in position
            _uiInstantiated = true;
            // RefreshObject returns early unless both flags are set, so both must be true here to
            // get the first drawing.
            _needUIRefresh = true;
            RefreshObject();
            return true;
        }

        /// <summary>
        /// Copies routing and connection state into obj, which the cast requires to be an
        /// EvlerioLink. The IO references are shared without calling AddLink, the link ID is copied
        /// as it is, and the path, thumbs, menu, selection and ID checker are not copied.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, 
                    "EvlerioLink->EvlerioObjectClone: Null object passed in");
                return;
            }
            base.EvlerioObjectClone(obj);
            EvlerioLink link = (EvlerioLink)obj;
            link._linkType = _linkType;
            link._maxPoint = _maxPoint;
            link._linkID = _linkID;
            link._sourceCompID = _sourceCompID;
            link._destCompID = _destCompID;
            link._source_index = _source_index;
            link._destination_index = _destination_index;
            link._source_IO = _source_IO;
            link._destination_IO = _destination_IO;
            link._start.X = _start.X;
            link._start.Y = _start.Y;
            link._end.X = _end.X;
            link._end.Y = _end.Y;
            for (int i = 0; i < MAX_NUM_THUMB; i++)
            {
                link._point_x[i] = _point_x[i];
                link._point_y[i] = _point_y[i];
            }
            link._pointLocated = _pointLocated;
            // The copy's _maintainRelativePos is taken from the source's _pointLocated. A located
            // copy therefore shifts its control points on its next refresh by however far its own
            // snapped start differs from the copied _start.
            link._maintainRelativePos = _pointLocated;
        }

        // Attribute Loader	
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            // load common attribute
            base.LoadXMLAttribute(nav);

            // Let's re-create the ID
            String strValue = nav.GetAttribute(XML_SOURCE_COMP_ID, String.Empty);
            // Each attribute is optional: an absent or empty value leaves the field unchanged, and
            // a value that is not numeric or does not fit makes Convert throw FormatException or
            // OverflowException.
            if ((strValue != null) && (!String.Equals(strValue, "")))
            {
                _sourceCompID = Convert.ToUInt16(strValue);
            }
            strValue = nav.GetAttribute(XML_DEST_COMP_ID, String.Empty);
            if ((strValue != null) && (!String.Equals(strValue, "")))
            {
                _destCompID = Convert.ToUInt16(strValue);
            }
            strValue = nav.GetAttribute(XML_SOURCE_OUTPUT_INDEX, String.Empty);
            if ((strValue != null) && (!String.Equals(strValue, "")))
            {
                _source_index = Convert.ToUInt32(strValue);
            }
            strValue = nav.GetAttribute(XML_DEST_INPUT_INDEX, String.Empty);
            if ((strValue != null) && (!String.Equals(strValue, "")))
            {
                _destination_index = Convert.ToUInt32(strValue);
            }

            // link type
            strValue = nav.GetAttribute(XML_LINK_TYPE, String.Empty);
            if ((strValue != null) && (!String.Equals(strValue, "")))
            {
                // The number is cast straight to the enum, so a value that matches no case falls
                // to the default branch below and the link gets no control points.
                _linkType = (EvlerioLinkType)Convert.ToUInt32(strValue);
            }
            // _maxPoint follows from the type, and only that many points are read; a four-point
            // link, for example, reads P0X through P3Y and ignores any P4 or P5 attributes.
            switch (_linkType)
            {
                case EvlerioLinkType.STRAIGHT_LINK:
                    _maxPoint = 0;
                    break;
                case EvlerioLinkType.TWO_POINT_LINK:
                    _maxPoint = 2;
                    break;
                case EvlerioLinkType.FOUR_POINT_LINK:
                    _maxPoint = 4;
                    break;
                case EvlerioLinkType.SIX_POINT_LINK:
                    _maxPoint = 6;
                    break;
                case EvlerioLinkType.UNKNOWN:
                default:
                    _maxPoint = 0;
                    break;
            }

            // start point
            strValue = nav.GetAttribute(XML_X_START, String.Empty);
            if ((strValue != null) && (!String.Equals(strValue, "")))
            {
                _start.X = Convert.ToInt32(strValue);
            }
            strValue = nav.GetAttribute(XML_Y_START, String.Empty);
            if ((strValue != null) && (!String.Equals(strValue, "")))
            {
                _start.Y = Convert.ToInt32(strValue);
            }

            // end point
            strValue = nav.GetAttribute(XML_X_END, String.Empty);
            if ((strValue != null) && (!String.Equals(strValue, "")))
            {
                _end.X = Convert.ToInt32(strValue);
            }
            strValue = nav.GetAttribute(XML_Y_END, String.Empty);
            if ((strValue != null) && (!String.Equals(strValue, "")))
            {
                _end.Y = Convert.ToInt32(strValue);
            }

            // the control points (treat T(ype) separatly for some reason
            for (int i = 0; i < _maxPoint; i++)
            {
                // Names are built as P, the index, then X or Y, for example P1Y. A point that
                // UpdateXMLAttributes omitted because it was zero keeps the array's current value,
                // which is 0 on a new link.
                strValue = nav.GetAttribute(
                        XML_POINT + i + XML_X_COORDINATE, String.Empty);
                if ((strValue != null) && (!String.Equals(strValue, "")))
                {
                    _point_x[i] = Convert.ToInt32(strValue);
                }
                strValue = nav.GetAttribute(
                        XML_POINT + i + XML_Y_COORDINATE, String.Empty);
                if ((strValue != null) && (!String.Equals(strValue, "")))
                {
                    _point_y[i] = Convert.ToInt32(strValue);
                }
            }
            // With the points marked located and no relative move pending, the next RefreshObject
            // draws the loaded route as it is, unless autoAdjustRequired finds that the link type
            // no longer fits the end rows.
            _pointLocated = true;
            _maintainRelativePos = false;

        }

        /// <summary>
        /// Writes the opening of the LNK element, then the output of the base class, then the
        /// closing tag and a newline.
        /// </summary>
        public override void UpdateXML(System.IO.FileStream fs, bool fullPreset, bool fullControl)
        {
            //XML_LINK_NODE
            String strValue = String.Format("<{0}", XML_LINK_NODE);
            EvlerioUtility.FileAddText(fs, strValue);
            base.UpdateXML(fs, fullPreset, fullControl);

            // add the closing node
            strValue = String.Format("</{0}>\n", XML_LINK_NODE);
            EvlerioUtility.FileAddText(fs, strValue);
        }

        /// <summary>
        /// Builds one string of name="value" pairs, each starting with a space (for example
        /// SRCID="12" DSTID="5"), and writes it with a single FileAddText after the base class
        /// attributes.
        /// </summary>
        public override void UpdateXMLAttributes(System.IO.FileStream fs)
        {
            String strValue = null;
            base.UpdateXMLAttributes(fs);
            // Note link has special attribute saving method
            // (1) the source and destination information
		
		    strValue = String.Format(" {0}=\"{1}\"", XML_SOURCE_COMP_ID, _sourceCompID);
            strValue += String.Format(" {0}=\"{1}\"", XML_DEST_COMP_ID, _destCompID);
            strValue += String.Format(" {0}=\"{1}\"", XML_SOURCE_OUTPUT_INDEX, _source_index);
            strValue += String.Format(" {0}=\"{1}\"", XML_DEST_INPUT_INDEX, _destination_index);

            // (2) the type of the link
            strValue += String.Format(" {0}=\"{1}\"", XML_LINK_TYPE, (uint)_linkType);


            // (3) the start and end point
            strValue += String.Format(" {0}=\"{1}\"", XML_X_START, (uint)_start.X);
            strValue += String.Format(" {0}=\"{1}\"", XML_Y_START, (uint)_start.Y);
            strValue += String.Format(" {0}=\"{1}\"", XML_X_END, (uint)_end.X);
            strValue += String.Format(" {0}=\"{1}\"", XML_Y_END, (uint)_end.Y);

            // (4) the control points and directions
            for (int i = 0; i < _maxPoint; i++)
            {
                // A zero coordinate is left out; when loaded, the missing attribute leaves the
                // array value untouched, so on a new link it comes back as 0.
                if (_point_x[i] != 0)
                {
                    strValue += String.Format(" {0}=\"{1}\"", XML_POINT + i + XML_X_COORDINATE, _point_x[i]);
                }
                if (_point_y[i] != 0)
                {
                    strValue += String.Format(" {0}=\"{1}\"", XML_POINT + i + XML_Y_COORDINATE, _point_y[i]);
                }
            }
            EvlerioUtility.FileAddText(fs, strValue);
        }

        /// <summary>
        /// Only widens the caller's box and never shrinks it, and only with the control points, not
        /// the start or end. When includeLink is false the box is left as it is.
        /// </summary>
        public override void CalculateBoundingBox(ref int x1, ref int y1, ref int x2, ref int y2, bool includeLink)
        {
            // We only calculate the bounding box for link component
            if (!includeLink)
            {
                return;
            }
            for (int i = 0; i < _maxPoint; i++)
            {
                if (_point_x[i] < x1)
                {
                    x1 = _point_x[i];
                }
                else if (_point_x[i] > x2)
                {
                    x2 = _point_x[i];
                }
                if (_point_y[i] < y1)
                {
                    y1 = _point_y[i];
                }
                else if (_point_y[i] > y2)
                {
                    y2 = _point_y[i];
                }
            }
        }

        /// <summary>
        /// Returns false when the destination IO reports a loop back to sourceComp; the path is
        /// then painted red if highlight is set, or given back its normal brush otherwise. Without
        /// a destination, or without a loop, the link returns true and keeps its stroke.
        /// </summary>
        public bool CheckLinkLoop(EvlerioConnectivityComponent sourceComp, bool highlight, long checkID)
        {
            if (_destination_IO != null)
            {
                if (!_destination_IO.CheckLinkLoop(sourceComp, highlight, checkID))
                {
                    if (_path != null)
                    {
                        _path.Stroke = highlight ? Brushes.Red : _linkBrush;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Undoes both IO registrations and takes the path and thumbs off the canvas. The popup,
        /// route, IDs and indexes remain, and clearing _uiInstantiated lets InstantiateUI build the
        /// visuals again.
        /// </summary>
        public virtual void DisconnectIO()
        {
            if (_source_IO != null)
            {
                _source_IO.RemoveLink(this);
            }
            _source_IO = null;
            if (_destination_IO != null)
            {
                _destination_IO.RemoveLink(this);
            }
            _destination_IO = null;

            // then remove the component item from the Canvas
            if (_rootContainer != null)
            {
                if (_path != null)
                {
                    _rootContainer.Children.Remove(_path);
                }
            }
            _path = null;
            for (int i = 0; i < MAX_NUM_THUMB; i++)
            {
                if (_thumbs[i] != null)
                {
                    _rootContainer.Children.Remove(_thumbs[i]);
                    _thumbs[i] = null;
                }
            }

            _uiInstantiated = false;
        }

        /// <summary>
        /// True when xPos is the X of this link's first vertical run, the X shared by points 0 and
        /// 1.
        /// </summary>
        public bool FirstVerticalPositionUsed(int xPos)
        {
            return (xPos == _point_x[0]);
        }

        /// <summary>
        /// True when xPos is the X of the last point. The _maxPoint range of 1 to 5 limits this to
        /// two- and four-point links, so it compares against _point_x[1] or _point_x[3].
        /// </summary>
        public bool LastVerticalPositionUsed(int xPos)
        {
            return ((_maxPoint < MAX_NUM_THUMB) && (_maxPoint > 0) && (xPos == _point_x[_maxPoint - 1]));
        }

        /// <summary>
        /// True when yPos is the Y of the first horizontal jog, shared by points 1 and 2; it exists
        /// only on links with at least four points.
        /// </summary>
        public bool FirstHorizontalPositionUsed(int yPos)
        {
            return ((_maxPoint >= 4) && (yPos == _point_y[1]));
        }

        /// <summary>
        /// Uses _point_y[_maxPoint - 2]. The limits leave only four-point links, where this is
        /// _point_y[2], the same row that FirstHorizontalPositionUsed tests.
        /// </summary>
        public bool LastHorizontalPositionUsed(int yPos)
        {
            return (
                (_maxPoint < MAX_NUM_THUMB) && 
                (_maxPoint >= 4) && 
                (yPos == _point_y[_maxPoint - 2])
                );
        }

        // Multi Select Methods
        public override void MultiSelectObject(int x1, int y1, int x2, int y2, ArrayList selectedObjects, ArrayList selectedIOs)
        {
            // A control point is picked only when its whole 10 by 10 thumb lies inside the
            // rectangle from (x1,y1) to (x2,y2); points outside it are deselected.
            int i;
            bool changed = false;

            for (i = 0; i < _maxPoint; i++)
            {
                if ((_point_x[i] - THUMB_SIZE >= x1) && (_point_y[i] - THUMB_SIZE >= y1) &&
                    (_point_x[i] + THUMB_SIZE <= x2) && (_point_y[i] + THUMB_SIZE) <= y2)
                {
                    // A point lying exactly on a selected previous point stays unselected, so of
                    // two coincident points, such as the pair from2to4link creates, only the first
                    // is selected.
                    if ((i > 0) &&
                        (_point_x[i - 1] == _point_x[i]) &&
                        (_point_y[i - 1] == _point_y[i]) &&
                        _pointSelected[i - 1])
                    {
                        _pointSelected[i] = false;
                    }
                    else
                    {
                        _pointSelected[i] = true;
                        changed = true;
                    }
                }
                else
                {
                    _pointSelected[i] = false;
                }
            }

            // An end inside the rectangle does not set _firstSelected or _lastSelected. It raises
            // the multi-select callback and, for a link without control points, forces a reroute;
            // SetSelectState later derives both flags from whether the end components are
            // selected.
            if (((int)(_start.X) >= x1) && ((int)(_start.Y) >= y1) && ((int)(_start.X) <= x2) && ((int)(_start.Y) <= y2))
            {
                SelectLinkWithoutFirstLastPoint();
            }
            else
            {
                _firstSelected = false;
            }

            if (((int)(_end.X) >= x1) && ((int)(_end.Y) >= y1) && ((int)(_end.X) <= x2) && ((int)(_end.Y) <= y2))
            {
                SelectLinkWithoutFirstLastPoint();
            }
            else
            {
                _lastSelected = false;
            }

            // The link joins selectedObjects only when the loop selected some control point, so a
            // straight link with no control points is never added here.
            if (changed)
            {
                SetSelectState(changed);
                if (!selectedObjects.Contains(this))
                {
                    selectedObjects.Add(this);
                }
            }
        }

        /// <summary>
        /// Propagation itself is left to the source IO; with no source nothing happens.
        /// </summary>
        public void PropergateSourcePinLabel()
        {
            if (_source_IO != null)
            {
                _source_IO.PropergatePinLabel();
            }
        }

        /// <summary>
        /// The source label is copied onto the destination IO before propagating from the
        /// destination; with no source IO the destination label is set to null.
        /// </summary>
        public void PropergateDestinationPinLabel()
        {
            String label = null;
            if (_source_IO != null)
            {
                label = _source_IO.GetLabelText();
            }
            if (_destination_IO != null)
            {
                _destination_IO.SetLabelText(label, true);
                _destination_IO.PropergatePinLabel();
            }
        }

        // try to identify and establish the IO links by given Component List
        public bool ReconnectIO(ArrayList compList)
        {
            // Scans compList for the components whose IDs equal _sourceCompID and _destCompID, and
            // one component may supply both ends; each element must be an EvlerioComponent, or the
            // foreach cast throws InvalidCastException.
            bool bSrcIO = false;
            bool bDstIO = false;
            
            foreach (EvlerioComponent item in compList)
            {
                if (item is EvlerioConnectivityComponent)
                {
                    // now find the source IO
                    if (item.GetObjectComponentID() == _sourceCompID)
                    {
                        _source_IO = ((EvlerioConnectivityComponent)item).LocateIOPoint(
                            IOINOUT.OUT, _source_index
                            );
                        if (_source_IO != null)
                        {
                            bSrcIO = true;
                        }
                    }

                    // now find the destination IO
                    if (item.GetObjectComponentID() == _destCompID)
                    {
                        _destination_IO = ((EvlerioConnectivityComponent)item).LocateIOPoint(
                            IOINOUT.IN, _destination_index
                            );
                        if (_destination_IO != null)
                        {
                            bDstIO = true;
                        }
                    }

                    // if both found, establish the connection and exit the loop
                    if (bSrcIO && bDstIO)
                    {
                        _source_IO.AddLink(this);
                        _destination_IO.AddLink(this);
                        return true;
                    }
                }
            }

            // no IO matching found in the whole list
            _source_IO = null;
            _destination_IO = null;
            return false;
        }

        /// <summary>
        /// Rewrites the component IDs from parallel arrays, where oldID[i] maps to newID[i]. Each
        /// end takes only its first match, so a new ID that also appears in oldID is not remapped
        /// again. Example: oldID {3,7} and newID {13,17}, with source 7 and destination 3, give
        /// source 17, destination 13 and true. The result is false for null or unequal arrays, and
        /// also when only one end matched, although that end keeps its new ID.
        /// </summary>
        public bool RemapIOComponentID(ushort[] oldID, ushort[] newID)
        {
            int i;
            bool bSrcIO = false;
            bool bDstIO = false;

            // simple error checking first
            if ((oldID == null) ||
                (newID == null) ||
                ((uint)oldID.Count() != (uint)newID.Count()))
            {
                return false;
            }

            // first identify the component ID
            for (i = 0; i < oldID.Count(); i++)
            {
                if (!bSrcIO)
                {
                    if (_sourceCompID == oldID[i])
                    {
                        _sourceCompID = newID[i];
                        bSrcIO = true;
                    }
                }
                if (!bDstIO)
                {
                    if (_destCompID == oldID[i])
                    {
                        _destCompID = newID[i];
                        bDstIO = true;
                    }
                }
            }
            // if both are replaced, return tre, false otherwise.
            if (bSrcIO)
            {
                return bDstIO;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the link's geometry in stages: snap both ends to the grid, apply any pending
        /// relative move, reroute when the points are not located or no longer fit the end rows,
        /// snap the points, then build a path of lines and quarter arcs and place the thumbs.
        /// Nothing happens unless the UI exists and _needUIRefresh is set.
        /// </summary>
        public override void RefreshObject()
        {
            uint startX = 0;
            uint startY = 0;
            uint endX = 0;
            uint endY = 0;

            base.RefreshObject();

            if (!_uiInstantiated ||
                !_needUIRefresh)
            {
                return;
            }
            if (_source_IO == null ||
                _destination_IO == null ||
                _path == null)
            {
                EvlerioLogger.Log(
                    EvlerioLogger.LOG_ERROR,
                    "EvlerioLink->RefreshObject: either source or destination IO points or path is null");
                return;
            }
            // IO positions are offset and snapped with unsigned integer division. Example: a
            // source at (133, 47) gives start (150, 50), since (133 + 20) / 10 * 10 = 150 and (47
            // + 5) / 10 * 10 = 50, and a destination at (300, 118) gives end (310, 120).
            _source_IO.GetIOPositionWithinContainer(ref startX, ref startY);
            _destination_IO.GetIOPositionWithinContainer(ref endX, ref endY);
            startX = LINK_STEP * ((startX + OUTPUT_X_OFFSET) / LINK_STEP);
            startY = LINK_STEP * ((startY + OUTPUT_Y_OFFSET) / LINK_STEP);
            endX = LINK_STEP * ((endX + INPUT_X_OFFSET) / LINK_STEP);
            endY = LINK_STEP * ((endY + INPUT_Y_OFFSET) / LINK_STEP);

            // A pending relative move shifts every control point by the start's shift and selects
            // them all. For example, a start moving from (150,50) to (170,80) moves a point at
            // (200,50) to (220,80); the end's change plays no part in the shift.
            if (_pointLocated && _maintainRelativePos &&
                ((int)(_start.X) != startX || (int)(_start.Y) != startY || (int)(_end.X) != endX || (int)(_end.Y) != endY))
            {
                for (int i = 0; i < _maxPoint; i++)
                {
                    _point_x[i] = (int)(_point_x[i] + startX - _start.X);
                    _point_y[i] = (int)(_point_y[i] + startY - _start.Y);
                    _pointSelected[i] = true;
                }
                _start.X = startX;
                _start.Y = startY;
                _end.X = endX;
                _end.Y = endY;
                _maintainRelativePos = false;
            }
            // A start or end still at (0,0) counts as never set and is taken from the snapped IO
            // positions.
            if (_start.X == 0 && _start.Y == 0)
            {
                _start.X = startX;
                _start.Y = startY;
            }
            if (_end.X == 0 && _end.Y == 0)
            {
                _end.X = endX;
                _end.Y = endY;
            }

            // Reroute when nothing is located yet, or when autoAdjustRequired finds that the type
            // no longer fits the rows. Because || short-circuits, autoAdjustRequired and its
            // snapshot run only for located links.
            if (!_pointLocated || autoAdjustRequired(startX, startY, endX, endY))
            {
                uint xTemp;
                uint yTemp;
                _start.X = startX;
                _start.Y = startY;
                _end.X = endX;
                _end.Y = endY;

                // When rerouting, ends on the same row always give a straight link with no control
                // points.
                if (startY == endY)
                {
                    _linkType = EvlerioLinkType.STRAIGHT_LINK;
                    _maxPoint = 0;
                }

                else if (_old_linkType != EvlerioLinkType.UNKNOWN)
                {
                    _linkType = _old_linkType;
                    _maxPoint = _old_maxPoint;
                    _firstSelected = _old_firstSelected;
                    _lastSelected = _old_lastSelected;
                    for (int i = 0; i < MAX_NUM_THUMB; i++)
                    {
                        _pointSelected[i] = _old_pointSelected[i];
                        _point_x[i] = _old_point_x[i];
                        _point_y[i] = _old_point_y[i];
                    }
                    if (_maxPoint > 0)
                    {
                        _point_y[0] = (int)startY;
                        _point_y[_maxPoint - 1] = (int)endY;
                    }
                    _old_linkType = EvlerioLinkType.UNKNOWN;
                }

                else if (startX < endX)
                {
                    // give it a try, simple 2 point link
                    xTemp = (uint)(startX + _outputXExtendedOffset);
                    if (_source_IO != null && _destination_IO != null)
                    {
                        // find a decent x value which both input and output are available.
                        int repeat = 0;
                        xTemp = _source_IO.GetNextVerticalPosition((int)xTemp);
                        while (repeat < MAX_LINK_SEARCH_COUNT && !_destination_IO.CheckVerticalPositionAvailable((int)xTemp))
                        {
                            xTemp = _source_IO.GetNextVerticalPosition((int)xTemp);
                            repeat++;
                        }
                    }

                    _linkType = EvlerioLinkType.TWO_POINT_LINK;
                    _maxPoint = 2;
                    _point_x[0] = (int)xTemp;
                    _point_y[0] = (int)startY;
                    _point_x[1] = _point_x[0];
                    _point_y[1] = (int)endY;
                }
                else
                {
                    // nope ... some serious jogging needed ...
                    uint xTemp1;
                    uint xTemp2;
                    uint yTemp1;

                    xTemp = (uint)(startX + _outputXExtendedOffset);
                    if (_source_IO != null)
                    {
                        xTemp = _source_IO.GetNextVerticalPosition((int)xTemp);
                    }

                    if (_destination_IO != null)
                    {
                        // -1 is passed as the starting candidate here and in the horizontal
                        // searches below; which lane it yields is decided by the IO object.
                        xTemp2 = _destination_IO.GetNextVerticalPosition(-1);
                    }
                    else
                    {
                        xTemp2 = (uint)(endX - _outputXExtendedOffset);
                    }

                    if (_source_IO != null && _destination_IO != null)
                    {
                        // find a decent x value which both input and output are available.
                        if (startY > endY)
                        {
                            yTemp = _source_IO.GetNextHorizontalPositionAbove(-1);
                            int repeat = 0;
                            while (repeat < MAX_LINK_SEARCH_COUNT && !_destination_IO.CheckHorizontalPositionAvailable((int)yTemp))
                            {
                                yTemp = _source_IO.GetNextHorizontalPositionAbove((int)yTemp);
                                repeat++;
                            }
                        }
                        else
                        {
                            yTemp = _source_IO.GetNextHorizontalPositionBelow(-1);
                            int repeat = 0;
                            while (repeat < MAX_LINK_SEARCH_COUNT && !_destination_IO.CheckHorizontalPositionAvailable((int)yTemp))
                            {
                                yTemp = _source_IO.GetNextHorizontalPositionBelow((int)yTemp);
                                repeat++;
                            }
                        }
                    }
                    else
                    {
                        // Without both IOs the lane is the middle row, for example rows 50 and 130
                        // give 90, which is snapped later.
                        yTemp = (startY + endY) / 2;
                    }

                    // Example: start (150,50), end (100,130), with lanes returned as xTemp 160,
                    // yTemp 90 and xTemp2 90, gives points (160,50), (160,90), (90,90) and
                    // (90,130).
                    _linkType = EvlerioLinkType.FOUR_POINT_LINK;
                    _maxPoint = 4;
                    _point_x[0] = (int)xTemp;
                    _point_y[0] = (int)startY;
                    _point_x[1] = _point_x[0];
                    _point_y[1] = (int)yTemp;
                    _point_x[2] = (int)xTemp2;
                    _point_y[2] = _point_y[1];
                    _point_x[3] = _point_x[2];
                    _point_y[3] = (int)endY;
                }
                _pointLocated = true;
            }

            // normalize the points so it is easy to deal with
            for (int i = 0; i < MAX_NUM_THUMB; i++)
            {
                _point_x[i] = LINK_STEP * (_point_x[i] / LINK_STEP);
                _point_y[i] = LINK_STEP * (_point_y[i] / LINK_STEP);
            }

            // now let's create the segment data for this link
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = _start;
            PathSegmentCollection pathSeg = new PathSegmentCollection();

            int lastX = (int)(_start.X);
            int lastY = (int)(_start.Y);

            // Except for a level straight link, each control point becomes a corner: a line
            // stopping ARC_RADIUS short of it, then a quarter arc ending ARC_RADIUS past it. Even
            // points are reached horizontally and turn vertical, and odd points are reached
            // vertically and turn horizontal.
            if ((_start.Y != _end.Y) ||
                _linkType != EvlerioLinkType.STRAIGHT_LINK)
            {
                for (int i = 0; i < _maxPoint; i++)
                {
                    // find the parneter for the arc cal (step 1)
                    int x2 = ((i == (_maxPoint - 1)) ? (int)(_end.X) : _point_x[i + 1]);
                    int y2 = ((i == (_maxPoint - 1)) ? (int)(_end.Y) : _point_y[i + 1]);

                    // do the calculation step 2 ..
                    if (i % 2 == 0)
                    {
                        createLine(new System.Windows.Point(
                            lastX < _point_x[i] ? _point_x[i] - ARC_RADIUS : _point_x[i] + ARC_RADIUS,
                            _point_y[i]
                            ), pathSeg);
                        createArc(new System.Windows.Point(
                            _point_x[i],
                            y2 < _point_y[i] ? _point_y[i] - ARC_RADIUS : _point_y[i] + ARC_RADIUS
                            ), (_point_x[i] > lastX && y2 > _point_y[i]) || (_point_x[i] < lastX && y2 < _point_y[i]), pathSeg);
                    }
                    else
                    {
                        createLine(new System.Windows.Point(
                            _point_x[i],
                            lastY < _point_y[i] ? _point_y[i] - ARC_RADIUS : _point_y[i] + ARC_RADIUS
                            ), pathSeg);
                        createArc(new System.Windows.Point(
                            x2 < _point_x[i] ? _point_x[i] - ARC_RADIUS : _point_x[i] + ARC_RADIUS,
                            _point_y[i]
                            ), (_point_y[i] < lastY && x2 > _point_x[i]) || (_point_y[i] > lastY && x2 < _point_x[i]), pathSeg);
                    }
                    lastX = _point_x[i];
                    lastY = _point_y[i]; // to refresh the start y
                }
            }
            // This closing line reaches _end, and for a level straight link it is the only
            // segment.
            createLine(_end, pathSeg);
            pathFigure.Segments = pathSeg;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures = pathFigureCollection;

            // Last update the path and thumbs
            _path.Data = pathGeometry;
            // Thumbs are centred by subtracting THUMB_SIZE, so a point at (200,50) puts the
            // thumb's corner at (195,45); points beyond _maxPoint stay hidden.
            for (int i = 0; i < MAX_NUM_THUMB; i++)
            {
                if (_thumbs[i] != null)
                {
                    _thumbTransforms[i].X = _point_x[i] - THUMB_SIZE;
                    _thumbTransforms[i].Y = _point_y[i] - THUMB_SIZE;
                    _thumbs[i].Visibility = ((i < _maxPoint) && _pointSelected[i] && !_readOnly) ? Visibility.Visible : Visibility.Hidden;
                }
            }
            // After this, further RefreshObject calls do nothing until a caller sets
            // _needUIRefresh again.
            _needUIRefresh = false;

            // update the menu selectable state
            setMenuEnableState();
        } // End of 'refreshObject'


        // Set the destination IO point (Used to manually clone a link)
        public bool SetDestinationIO(EvlerioIO destIO)
        {
            // The fields change only if destIO accepts the link through AddLink; on refusal the
            // previous destination stays in place.
            if (destIO == null)
            {
                EvlerioLogger.Log(
                    EvlerioLogger.LOG_ERROR,
                    "EvlerioLink->SetDestinationIO: Destination IO Object is Null cannot create link");
                return false;
            }
            if (destIO.AddLink(this))
            {
                _destination_IO = destIO;
                _destination_index = destIO._pointIndex;
                _destCompID = destIO.ParentComponentID();
            }
            else
            {
                EvlerioLogger.Log(
                    EvlerioLogger.LOG_ERROR,
                    "EvlerioLink->SetDestinationIO: Cannot add link to destination IO point");
                return false;
            }
            return true;
        }

        /// <summary>
        /// For a link with no control points, this also clears _pointLocated and the saved route,
        /// so the next RefreshObject reroutes from scratch; the multi-select callback fires only
        /// when state is true.
        /// </summary>
        public void SelectFirstPoint(bool state)
        {
            _firstSelected = state;
            if (_maxPoint == 0)
            {
                _pointLocated = false;
                _old_linkType = EvlerioLinkType.UNKNOWN;
            }

            if (state)
            {
                base.invokeObjectMultiSelectedCallback();
            }
        }

        /// <summary>
        /// Counterpart of SelectFirstPoint for the destination end, with the same reroute rule for
        /// links without control points.
        /// </summary>
        public void SelectLastPoint(bool state)
        {
            _lastSelected = state;
            if (_maxPoint == 0)
            {
                _pointLocated = false;
                _old_linkType = EvlerioLinkType.UNKNOWN;
            }

            if (state)
            {
                base.invokeObjectMultiSelectedCallback();
            }

        }

        /// <summary>
        /// Forces the same reroute for a link without control points as SelectFirstPoint, but
        /// changes no selection flag and always raises the multi-select callback.
        /// </summary>
        public void SelectLinkWithoutFirstLastPoint()
        {

            if (_maxPoint == 0)
            {
                _pointLocated = false;
                _old_linkType = EvlerioLinkType.UNKNOWN;
            }

            base.invokeObjectMultiSelectedCallback();
        }

        /// <summary>
        /// Only in editing mode: every used point is selected, SetSelectState redraws the link as
        /// selected and derives the end flags from the end components, and the selected callback
        /// fires.
        /// </summary>
        public void SelectLinkObject()
        {
            if (_editing)
            {
                for (int i = 0; i < _maxPoint; i++)
                {
                    _pointSelected[i] = true;
                }
                _firstSelected = false;
                _lastSelected = false;
                SetSelectState(true);
                base.invokeObjectSelectedCallback();
            }
        }

        /// <summary>
        /// Sets both end flags before SetSelectState, which then sets them again from whether the
        /// end components are selected.
        /// </summary>
        public void MultiSelectLinkObject()
        {
            if (_editing)
            {
                for (int i = 0; i < _maxPoint; i++)
                {
                    _pointSelected[i] = true;
                }
                _firstSelected = true;
                _lastSelected = true;
                SetSelectState(true);
                base.invokeObjectSelectedCallback();
            }
        }

        /// <summary>
        /// Only neighbouring types convert into each other: 2 to 4, 4 to 2 or 6, and 6 to 4. Any
        /// other request, including one on a straight link, is logged and ignored, and every
        /// conversion does nothing on a read-only link.
        /// </summary>
        public void RetypeLink(EvlerioLinkType type)
        {
            if (_linkType == EvlerioLinkType.TWO_POINT_LINK)
            {
                if (type == EvlerioLinkType.FOUR_POINT_LINK)
                {
                    from2to4link();
                }
                else
                {
                    EvlerioLogger.Log(
                        EvlerioLogger.LOG_ERROR,
                        "EvlerioLink->RetypeLink: Cannot retype form 2 point link.");
                }
            }
            else if (_linkType == EvlerioLinkType.FOUR_POINT_LINK)
            {
                if (type == EvlerioLinkType.SIX_POINT_LINK)
                {
                    from4to6link();
                }
                else if (type == EvlerioLinkType.TWO_POINT_LINK)
                {
                    from4to2link();
                }
                else
                {
                    EvlerioLogger.Log(
                        EvlerioLogger.LOG_ERROR,
                        "EvlerioLink->RetypeLink: Cannot retype form 4 point link.");
                }
            }
            else if (_linkType == EvlerioLinkType.SIX_POINT_LINK)
            {
                if (type == EvlerioLinkType.FOUR_POINT_LINK)
                {
                    from6to4link();
                }
                else
                {
                    EvlerioLogger.Log(
                    EvlerioLogger.LOG_ERROR,
                    "EvlerioLink->RetypeLink: Cannot retype form 6 point link.");
                }
            }
            else
            {
                EvlerioLogger.Log(
                    EvlerioLogger.LOG_ERROR,
                    "EvlerioLink->RetypeLink: Invalid link type");
            }
        }

        /// <summary>
        /// Deselecting clears every point flag, while selecting keeps the current point flags. The
        /// path is highlighted, thickened and raised only if select is true and every used control
        /// point is selected; a straight link with one end's component selected and the other not
        /// stays unhighlighted.
        /// </summary>
        public override void SetSelectState(bool select)
        {
            bool allPointSelected = true;
            base.SetSelectState(select);

            if (!select)
            {
                for (int i = 0; i < MAX_NUM_THUMB; i++)
                {
                    _pointSelected[i] = false;
                }
            }
            // The end flags follow their components' selection; RePositionAndSizeObject relies on
            // them to move the route's ends with those components.
            _firstSelected = (_source_IO != null) ? _source_IO.GetIOParentSelected() : false;
            _lastSelected = (_destination_IO != null) ? _destination_IO.GetIOParentSelected() : false;

            allPointSelected = select;
            if (select && _linkType == EvlerioLinkType.STRAIGHT_LINK && _firstSelected != _lastSelected)
            {
                // for some reason straight link is bad dude
                allPointSelected = false;
            }
            for (int i = 0; i < MAX_NUM_THUMB; i++)
            {
                if (_thumbs[i] != null)
                {
                    _thumbs[i].Visibility = ((i >= _maxPoint || !_pointSelected[i] || _readOnly) ? Visibility.Hidden : Visibility.Visible);
                }
                if (allPointSelected && i < _maxPoint)
                {
                    allPointSelected = _pointSelected[i];
                }
            }
            if (_path != null)
            {
                _path.Stroke = (!allPointSelected) ? _linkBrush : Brushes.Orange;
                _path.StrokeThickness = (!allPointSelected) ? STROKE_THICKNESS : STROKE_SELECTED_THICKNESS;
                Panel.SetZIndex(_path, allPointSelected ? SELECTED_INDEX : UNSELECTED_INDEX);
            }
            // _selected is kept by the base class; once the link is not selected, the context menu
            // closes.
            if (!_selected)
            {
                hidePopupMenu();
            }
        }

        // Set the source IO point (Used to manually clone a link)
        public bool SetSourceIO(EvlerioIO sourceIO)
        {
            // Mirror of SetDestinationIO for the output end: the fields change only if sourceIO
            // accepts the link.
            if (sourceIO == null)
            {
                EvlerioLogger.Log(
                    EvlerioLogger.LOG_ERROR,
                    "EvlerioLink->SetSourceIO: Source IO Object is Null cannot create link");
                return false;
            }
            if (sourceIO.AddLink(this))
            {
                _source_IO = sourceIO;
                _source_index = sourceIO._pointIndex;
                _sourceCompID = sourceIO.ParentComponentID();
            }
            else
            {
                EvlerioLogger.Log(
                    EvlerioLogger.LOG_ERROR,
                    "EvlerioLink->SetSourceIO: Cannot add link to source IO point");
                return false;
            }
            return true;
        }

        // Reset the unique ID with ID sanity check
        private void checkAndReGenerateLinkID()
        {
            if (_linkIDChecker == null)
            {
                EvlerioLogger.Log(
                    EvlerioLogger.LOG_ERROR,
                    "EvlerioLink->checkAndReGenerateLinkID: ID checker is null, cannot check ID");
                return;
            }
            // A zero ID, or one that IsObjectIDUsed flags for this link, is replaced with a fresh
            // one from the checker; otherwise the current ID, such as a loaded one, is registered
            // with the checker.
            if (_linkID <= 0 || _linkIDChecker.IsObjectIDUsed(_linkID, this))
            {
                _linkID = _linkIDChecker.NextObjectID(this);
            }
            else
            {
                _linkIDChecker.AddObjectID(_linkID, this);
            }
        }

        /// <summary>
        /// With size ARC_RADIUS and IsLargeArc false, a segment from 5 units before a corner to 5
        /// units after it is the small quarter of a circle of radius 5.
        /// </summary>
        private void createArc(System.Windows.Point endPoint, bool clockwise, PathSegmentCollection segments)
        {
            ArcSegment arc = new ArcSegment();
            arc.Size = new System.Windows.Size(ARC_RADIUS, ARC_RADIUS);
            arc.IsLargeArc = false;
            arc.SweepDirection = clockwise ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            arc.Point = endPoint;
            segments.Add(arc);
        }

        private void createLine(System.Windows.Point endPoint, PathSegmentCollection segments)
        {
            LineSegment line = new LineSegment();
            line.Point = endPoint;
            segments.Add(line);
        }

        private void hidePopupMenu()
        {
            if (_popupMenu != null)
            {
                _popupMenu.IsOpen = false;
            }
        }

        private void showPopupMenu()
        {
            // The menu opens only while editing; pathMouseRightButtonDownHandler also skips it for
            // read-only links.
            if (_popupMenu != null && _editing)
            {
                _popupMenu.IsOpen = true;
            }
        }

        // a special adjusting condition where both link start and link end point
        // are on the same level `y'
        private bool autoAdjustRequired(uint from_x, uint from_y, uint to_x, uint to_y)
        {
            // Two cases need a reroute: a straight link whose ends no longer share a row, and a
            // two-point link whose ends now do. Four- and six-point routes are never flagged here.
            bool ret = ((_linkType == EvlerioLinkType.STRAIGHT_LINK) && (from_y != to_y)) ||
                    ((_linkType == EvlerioLinkType.TWO_POINT_LINK) && (from_y == to_y));

            // For a two-point link becoming level, the route and selection are copied into the
            // _old_ fields before RefreshObject flattens it, so the route can be restored when the
            // rows differ again.
            if (ret && _linkType != EvlerioLinkType.STRAIGHT_LINK)
            {
                // ok valid case - sotre the old link type etc.
                _old_linkType = _linkType;
                _old_firstSelected = _firstSelected;
                _old_lastSelected = _lastSelected;
                _old_maxPoint = _maxPoint;
                for (int i = 0; i < MAX_NUM_THUMB; i++)
                {
                    _old_point_x[i] = _point_x[i];
                    _old_point_y[i] = _point_y[i];
                    _old_pointSelected[i] = _pointSelected[i];
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Enables only the conversions that RetypeLink accepts from the current type.
        /// </summary>
        private void setMenuEnableState()
        {
            // 2 point enable/disable
            if (_popupMenu2Points != null)
            {
                _popupMenu2Points.IsEnabled = (_linkType == EvlerioLinkType.FOUR_POINT_LINK);
            }

            // 4 point enable/disable
            if (_popupMenu4Points != null)
            {
                // Four points are offered from a six-point link, or from a two-point link whose
                // vertical run is at least OUTPUT_X_OFFSET (20) long, since && binds tighter than
                // ||; for example, rows 50 and 60 leave the item disabled.
                if (
                    (_linkType == EvlerioLinkType.TWO_POINT_LINK) &&
                    (Math.Abs(_point_y[0] - _point_y[1]) >= OUTPUT_X_OFFSET) ||
                    _linkType == EvlerioLinkType.SIX_POINT_LINK
                    )
                {
                    _popupMenu4Points.IsEnabled = true;
                }
                else
                {
                    _popupMenu4Points.IsEnabled = false;
                }
            }

            // 6 point enable/disable
            if (_popupMenu6Points != null)
            {
                // Six points need the middle horizontal run, between points 1 and 2, to be at
                // least 20 long.
                if (
                    (_linkType == EvlerioLinkType.FOUR_POINT_LINK) &&
                    (Math.Abs(_point_x[1] - _point_x[2]) >= OUTPUT_X_OFFSET)
                    )
                {
                    _popupMenu6Points.IsEnabled = true;
                }
                else
                {
                    _popupMenu6Points.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Collapses to one vertical run at point 0's X: point 1 moves to (x0, y3) on the end row,
        /// and points 2 and 3 are zeroed. Example: (160,50), (160,90), (90,90), (90,130) becomes
        /// (160,50), (160,130).
        /// </summary>
        private void from4to2link()
        {
            if (!_readOnly)
            {
                _point_x[1] = _point_x[0];
                _point_y[1] = _point_y[3];
                _pointSelected[1] = _pointSelected[3];
                for (int i = 2; i < 4; i++)
                {
                    _point_x[i] = 0;
                    _point_y[i] = 0;
                    _pointSelected[i] = false;
                }
                _linkType = EvlerioLinkType.TWO_POINT_LINK;
                _maxPoint = 2;
                _needUIRefresh = true;
                RefreshObject();
            }
        }

        /// <summary>
        /// Drops the middle vertical run, points 2 and 3. Old point 4 gives the new point 2 its X
        /// on point 1's row, old point 5 becomes point 3, and points 4 and 5 are zeroed.
        /// </summary>
        private void from6to4link()
        {
            if (!_readOnly)
            {
                _point_x[2] = _point_x[4];
                _point_y[2] = _point_y[1];
                _point_x[3] = _point_x[5];
                _point_y[3] = _point_y[5];
                _pointSelected[2] = _pointSelected[4];
                _pointSelected[3] = _pointSelected[5];
                for (int i = 4; i < 6; i++)
                {
                    _point_x[i] = 0;
                    _point_y[i] = 0;
                    _pointSelected[i] = false;
                }
                _linkType = EvlerioLinkType.FOUR_POINT_LINK;
                _maxPoint = 4;
                _needUIRefresh = true;
                RefreshObject();
            }
        }

        /// <summary>
        /// Splits the single vertical run: the old point 1 becomes point 3, and points 1 and 2 both
        /// sit at point 0's X on the snapped middle row. Example: (160,50), (160,130) gives
        /// (160,50), (160,90), (160,90), (160,130). Only point 1 is selected, so a sideways drag
        /// moves points 0 and 1 and pulls out a new jog.
        /// </summary>
        private void from2to4link()
        {
            if (!_readOnly)
            {
                _point_x[3] = _point_x[1];
                _point_y[3] = _point_y[1];
                for (int i = 0; i < MAX_NUM_THUMB; i++)
                {
                    _pointSelected[i] = false;
                }
                for (int i = 1; i < 3; i++)
                {
                    _point_x[i] = _point_x[0];
                    _point_y[i] = LINK_STEP * ((_point_y[0] + _point_y[3]) / 2 / LINK_STEP);
                }
                _pointSelected[1] = true;
                _linkType = EvlerioLinkType.FOUR_POINT_LINK;
                _maxPoint = 4;
                _needUIRefresh = true;
                RefreshObject();
            }
        }

        /// <summary>
        /// Splits the middle horizontal run: old points 2 and 3 move to 4 and 5, and new points 2
        /// and 3 share the snapped midpoint X on point 1's row. Example: x1 200 and x4 310 give
        /// (510 / 2) / 10 * 10 = 250; only point 2 starts selected.
        /// </summary>
        private void from4to6link()
        {
            if (!_readOnly)
            {
                _point_x[5] = _point_x[3];
                _point_y[5] = _point_y[3];
                _point_x[4] = _point_x[2];
                _point_y[4] = _point_y[2];
                for (int i = 0; i < MAX_NUM_THUMB; i++)
                {
                    _pointSelected[i] = false;
                }
                for (int i = 2; i < 4; i++)
                {
                    _point_x[i] = LINK_STEP * ((_point_x[1] + _point_x[4]) / 2 / LINK_STEP);
                    _point_y[i] = _point_y[1];
                }
                _pointSelected[2] = true;
                _linkType = EvlerioLinkType.SIX_POINT_LINK;
                _maxPoint = 6;
                _needUIRefresh = true;
                RefreshObject();
            }
        }

        // External Event Handler Invokers
        protected void invokeLinkTypeChangeRequestCallback(EvlerioLinkEditingEventArgs e)
        {
            // With no subscriber, the type change request is dropped and the link stays as it is.
            if (LinkTypeChangeRequest != null)
            {
                LinkTypeChangeRequest(this, e);
            }
        }

        // external ID accessors
        public uint GetLinkID()
        {
            return _linkID;
        }

        public ushort GetSourceComponentID()
        {
            return _sourceCompID;
        }
        public ushort GetDestinationComponentID()
        {
            return _destCompID;
        }
        public uint GetSourecOutputIndex()
        {
            return _source_index;
        }
        public uint GetDestinationInputIndex()
        {
            return _destination_index;
        }
        public EvlerioIO GetSourceIOObject()
        {
            return _source_IO;
        }
        public EvlerioIO GetDestinationIOObject()
        {
            return _destination_IO;
        }

        /// <summary>
        /// Releasing the right button over the path closes the menu that the press opened;
        /// releasing it over a menu item runs that item instead.
        /// </summary>
        private void pathMouseRightButtonUpHandler(Object sender, MouseButtonEventArgs e)
        {
            hidePopupMenu();
        }

        /// <summary>
        /// A right press selects the whole link and, when editable, opens the menu; the event is
        /// marked handled in every case, so parent elements do not receive it.
        /// </summary>
        private void pathMouseRightButtonDownHandler(Object sender, MouseButtonEventArgs e)
        {
            // simply pop up menu
            if (_editing)
            {
                SelectLinkObject();

                // pop up the link menu
                if (!_readOnly)
                {
                    showPopupMenu();
                }
            }
            e.Handled = true;
        }

        private void pathMouseLeftButtonDownHandler(Object sender, MouseButtonEventArgs e)
        {
            if (_editing)
            {
                // Exactly Ctrl toggles the link in a multi-selection; Ctrl combined with another
                // modifier falls through to plain selection.
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // when the ctrl key is pressed, it is a multi-object select mode.
                    bool newSelectState = !_selected;
                    for (int i = 0; i < _maxPoint; i++)
                    {
                        _pointSelected[i] = newSelectState;
                    }
                    SetSelectState(newSelectState);
                    base.invokeObjectToggleSelectedCallback();
                }
                else
                {
                    // simply select the link object
                    for (int i = 0; i < _maxPoint; i++)
                    {
                        _pointSelected[i] = true;
                    }
                    SetSelectState(true);
                    base.invokeObjectSelectedCallback();
                }
            }

            // For a selected NETWORK_AUDIO link, the tooltip names the source channel and device:
            // from the IO's own names when the device ID is 0, otherwise from utility functions of
            // the ID and the index. Convert.ToUInt16 throws OverflowException for an index above
            // 65535.
            if (_selected && _danteLink)
            {
                ulong sourceDevID = _source_IO.LocateDevicePhysicalID();
                UInt16 sourcePointID = Convert.ToUInt16(_source_index);
                if (sourceDevID == 0)
                {
                    _path.ToolTip = "Dante Name: " + _source_IO.LocateIOName()
                        + "@" + _source_IO.LocateDeviceName();
                }
                else
                {
                    _path.ToolTip = "Dante Name: " + EvlerioUtility.DanteChannelName(sourcePointID)
                        + "@" + EvlerioUtility.DanteDeviceName(sourceDevID);
                }
            }
            else
            {
                _path.ToolTip = null;
            }

            hidePopupMenu();
            e.Handled = true;
        }

        /// <summary>
        /// Menu items never retype the link themselves; they raise LinkTypeChangeRequest with the
        /// target type and close the menu.
        /// </summary>
        private void menu2PointsMouseRightButtonUpHandler(Object sender, MouseButtonEventArgs e)
        {
            // change the link type
            EvlerioLinkEditingEventArgs arg = new EvlerioLinkEditingEventArgs();
            arg.SetTargetLinkType(EvlerioLinkType.TWO_POINT_LINK);
            invokeLinkTypeChangeRequestCallback(arg);
            hidePopupMenu();
        }

        private void menu2PointsClickHandler(Object sender, RoutedEventArgs e)
        {
            // change the link type
            EvlerioLinkEditingEventArgs arg = new EvlerioLinkEditingEventArgs();
            arg.SetTargetLinkType(EvlerioLinkType.TWO_POINT_LINK);
            invokeLinkTypeChangeRequestCallback(arg);
            hidePopupMenu();
        }
        private void menu4PointsMouseRightButtonUpHandler(Object sender, MouseButtonEventArgs e)
        {
            // change the link type
            EvlerioLinkEditingEventArgs arg = new EvlerioLinkEditingEventArgs();
            arg.SetTargetLinkType(EvlerioLinkType.FOUR_POINT_LINK);
            invokeLinkTypeChangeRequestCallback(arg);
            hidePopupMenu();
        }

        private void menu4PointsClickHandler(Object sender, RoutedEventArgs e)
        {
            // change the link type
            EvlerioLinkEditingEventArgs arg = new EvlerioLinkEditingEventArgs();
            arg.SetTargetLinkType(EvlerioLinkType.FOUR_POINT_LINK);
            invokeLinkTypeChangeRequestCallback(arg);
            hidePopupMenu();
        }
        private void menu6PointsMouseRightButtonUpHandler(Object sender, MouseButtonEventArgs e)
        {
            // change the link type
            EvlerioLinkEditingEventArgs arg = new EvlerioLinkEditingEventArgs();
            arg.SetTargetLinkType(EvlerioLinkType.SIX_POINT_LINK);
            invokeLinkTypeChangeRequestCallback(arg);
            hidePopupMenu();
        }

        private void menu6PointsClickHandler(Object sender, RoutedEventArgs e)
        {
            // change the link type
            EvlerioLinkEditingEventArgs arg = new EvlerioLinkEditingEventArgs();
            arg.SetTargetLinkType(EvlerioLinkType.SIX_POINT_LINK);
            invokeLinkTypeChangeRequestCallback(arg);
            hidePopupMenu();
        }
        /// <summary>
        /// Deletion disconnects the link first, then asks the owner through the delete request
        /// callback to remove it; on a read-only link the menu only closes.
        /// </summary>
        private void menuDeleteMouseRightButtonUpHandler(Object sender, MouseButtonEventArgs e)
        {
            // delete the link(at any state)
            if (!_readOnly)
            {
                DisconnectIO();
                base.invokeObjectDeleteRequestCallback();
            }
            hidePopupMenu();
        }

        private void menuDeleteClickHandler(Object sender, RoutedEventArgs e)
        {
            // delete the link(at any state)
            if (!_readOnly)
            {
                DisconnectIO();
                base.invokeObjectDeleteRequestCallback();
            }
            hidePopupMenu();
        }

        /// <summary>
        /// Notifies the end of the resize and resets the drag tracking, so the next drag starts
        /// with no absorbed vertical movement.
        /// </summary>
        private void thumbDragCompletedHandler(Object sender, DragCompletedEventArgs e)
        {
            base.invokeObjectResizeEndCallback();
            _dragingThumb = -1;
            _dragingDeltaY = 0;
            e.Handled = true;
        }
        /// <summary>
        /// Finds the grabbed thumb by comparing sender against _thumbs by reference; if none
        /// matches, _dragingThumb keeps its previous value.
        /// </summary>
        private void thumbDragStartedHandler(Object sender, DragStartedEventArgs e)
        {
            // the source of the event should be a Thumb instance
            Object thumb = sender;

            base.invokeObjectResizeStartCallback();
            for (int i = 0; i < MAX_NUM_THUMB; i++)
            {
                if (thumb == _thumbs[i])
                {
                    _dragingThumb = i;
                    _dragingDeltaY = 0;
                    break;
                }
            }
            e.Handled = true;
        }
        /// <summary>
        /// Moves nothing itself: it only reports the snapped change through the resize request
        /// callback, and read-only links report nothing.
        /// </summary>
        private void thumbDragDeltaHandler(Object sender, DragDeltaEventArgs e)
        {
            if (_readOnly)
            {
                return;
            }
            int horizontalChange = Convert.ToInt32(e.HorizontalChange);
            // Vertical movement already absorbed by a fixed first or last point is subtracted
            // first. Both changes are then truncated to 10 units, so 17 becomes 10, and -7 becomes
            // 0 and is not reported.
            int verticalChange = Convert.ToInt32(e.VerticalChange) - _dragingDeltaY;

            // normalization
            horizontalChange = LINK_STEP * (horizontalChange / LINK_STEP);
            verticalChange = LINK_STEP * (verticalChange / LINK_STEP);

            if ((horizontalChange != 0) || (verticalChange != 0))
            {
                // First invoke call back so we can tell the listener to "ADJUST the values IO Container boundary ..."
                base.invokeObjectResizeRequestCallback(horizontalChange, verticalChange, 0, 0);
            }
            e.Handled = true;
        }


        /// <summary>
        /// Moves what is selected by (delta_x, delta_y) and keeps the route orthogonal: each moved
        /// point drags its unselected partner on the shared X or Y, and ends move with their
        /// selected components. Width and height deltas are ignored. Example: with only point 1 of
        /// a four-point link selected, delta_x 10 moves points 1 and 0 right, and delta_y 10 moves
        /// points 1 and 2 down.
        /// </summary>
        public override void RePositionAndSizeObject(int delta_x, int delta_y, int delta_width, int delta_height)
        {
            int post;

            if (_readOnly)
            {
                return;
            }
            if (delta_x == 0 && delta_y == 0)
            {
                return;
            }

            // An end moves only while its component is selected.
            if (_firstSelected)
            {
                _start.X += delta_x;
                _start.Y += delta_y;
            }
            if (_lastSelected)
            {
                _end.X += delta_x;
                _end.Y += delta_y;
            }
            for (int i = 0; i < _maxPoint; i++)
            {
                if (_pointSelected[i])
                {
                    if (delta_x != 0)
                    {
                        // X partners are the pairs (0,1), (2,3) and (4,5), which form the vertical
                        // runs.
                        post = (i % 2 == 0) ? (i + 1) : (i - 1);
                        _point_x[i] += delta_x;
                        if (post >= 0 && post < _maxPoint && !_pointSelected[post])
                        {
                            _point_x[post] += delta_x;
                        }
                    }
                    if (delta_y != 0)
                    {
                        // The first point must stay on the start row and the last point on the end
                        // row unless that end moves too, so their vertical move is skipped; for
                        // the dragged thumb, the amount is collected in _dragingDeltaY instead.
                        if ((i == 0 && !_firstSelected) || (i == (_maxPoint - 1)) && !_lastSelected)
                        {
                            // allow to move the first or last point (default selection)
                            if (i == _dragingThumb)
                            {
                                _dragingDeltaY += delta_y;
                            }
                        }
                        else
                        {
                            // keeping the same horizontal line
                            post = i % 2 == 0 ? i - 1 : i + 1;
                            // only handle if the post point is inside the points' range.
                            _point_y[i] += delta_y;
                            if (post >= 0 && post < _maxPoint && !_pointSelected[post])
                            {
                                _point_y[post] += delta_y;
                            }
                        }
                    }
                }
                else
                {
                    // Unselected first or last points still follow a moving end vertically, so
                    // they stay on its row.
                    if (i == 0 && _firstSelected)
                    {
                        _point_y[i] += delta_y;
                    }
                    else if (i == (_maxPoint - 1) && _lastSelected)
                    {
                        _point_y[_maxPoint - 1] += delta_y;
                    }
                }
            }
            _needUIRefresh = true;
            RefreshObject();
            base.invokeObjectModifiedCallback();
        }


        /// <summary>
        /// Adds the source and destination label entries when those IOs exist, plus a propagate
        /// entry with an empty value, after the base class properties; a base failure stops here
        /// with false.
        /// </summary>
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            // First the components own attribute
            if (base.LoadPropertyAttributes(propertyList) == false)
            {
                return false;
            }
            if (_source_IO != null)
            {
                propertyList.AddProperty(EvlerioPropertyType.LINK_SOURCE_LABEL,
                    _source_IO.GetLabelText(), false, null, null);
            }
            if (_destination_IO != null)
            {
                propertyList.AddProperty(EvlerioPropertyType.LINK_DEST_LABEL,
                    _destination_IO.GetLabelText(), false, null, null);
            }
            propertyList.AddProperty(EvlerioPropertyType.LINK_PROPERGATE_LABEL, "", false, null, null);
            return true;
        }

        /// <summary>
        /// The base class gets the first try, and true from it means the property was handled
        /// there. Otherwise the label is checked with CheckValidName using 0 and 32 and then
        /// applied to the matching IO, or a warning is shown and false is returned.
        /// </summary>
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            // call base class update
            if (base.UpdatePropertyAtributes(propertyData) == true)
            {
                return true;
            }

            EvlerioPropertyType propertyType = propertyData.GetPropertyType();
            string sValue = null;
            string message = null;
            bool result;

            switch (propertyType)
            {
                case EvlerioPropertyType.LINK_SOURCE_LABEL:
                    propertyData.GetPropertyData(ref sValue);
                    if (EvlerioUtility.CheckValidName(sValue, 0, 32, ref message))
                    {
                        if (_source_IO != null)
                        {
                            _source_IO.SetLabelText(sValue, true);
                        }
                        result = true;
                    }
                    else
                    {
                        EvlerioWindowsUtility.ShowWarningMessageBox(message);
                        result = false;
                    }
                    break;
                case EvlerioPropertyType.LINK_DEST_LABEL:
                    propertyData.GetPropertyData(ref sValue);
                    if (EvlerioUtility.CheckValidName(sValue, 0, 32, ref message))
                    {
                        if (_destination_IO != null)
                        {
                            _destination_IO.SetLabelText(sValue, true);
                        }
                        result = true;
                    }
                    else
                    {
                        EvlerioWindowsUtility.ShowWarningMessageBox(message);
                        result = false;
                    }
                    break;
                // Propagation sets the source label, then runs PropergateSourcePinLabel so the
                // source IO passes the label on.
                case EvlerioPropertyType.LINK_PROPERGATE_LABEL:
                    propertyData.GetPropertyData(ref sValue);
                    if (EvlerioUtility.CheckValidName(sValue, 0, 32, ref message))
                    {
                        if (_source_IO != null)
                        {
                            _source_IO.SetLabelText(sValue, true);
                        }
                        PropergateSourcePinLabel();
                        result = true;
                    }
                    else
                    {
                        EvlerioWindowsUtility.ShowWarningMessageBox(message);
                        result = false;
                    }
                    break;
                default:
                    result = false;
                    break;
            }
            // Only a successful change marks the UI modified and raises the modified callback;
            // unknown property types return false.
            if (result)
            {
                base.MarkUIModified();
                base.invokeObjectModifiedCallback();
            }
            return result;
        }

    }   // End of EvlerioLink

}   // end of namespace
