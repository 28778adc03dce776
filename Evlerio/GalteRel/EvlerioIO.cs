using System;
using System.Collections;
using System.IO;
using System.Xml.XPath;
using System.Security.Cryptography;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using SWMShapes = System.Windows.Shapes;
using WindowsPoint = System.Windows.Point;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.Event;



namespace Evlerio.GalteRel
{
    /// <summary>
    /// Define IO change request to the container, EvlerioWorkspace actually
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void IOChangeRequestHandler(object sender, EvlerioIOEditingEventArgs e);

    /// <summary>
    /// Connection pin of an EvlerioConnectivityComponent. An output pin owns the links that start
    /// at it, saves them inside its own element and passes their events up to its component; an
    /// input pin only refers to the links that end at it. Links are made by dragging from an
    /// output pin onto an input pin.
    /// </summary>
    public class EvlerioIO : EvlerioIOPoint
    {
        #region CONSTANTS
        private const string XML_INPUT_NODE = "IN";
        private const string XML_OUTPUT_NODE = "OUT";
        private const string XML_IO_LABEL = "LABEL";

        /// <summary>
        /// Drag and drop format used for a link being drawn from an output pin.
        /// </summary>
        private const string IO_DRAG_FORMAT = "EvlerioIO";

        // pin layout inside the parent component: one row per position index
        private const int IO_SIZE = 10;
        private const int IO_ROW_HEIGHT = 10;
        private const int IO_TOP_OFFSET = 30;
        #endregion

        #region Events
        public event ComponentLinkCreatedEventHandler IOLinkCreated;
        public event ComponentLinkDeletedEventHandler IOLinkDeleted;
        public event LinkTypeChangeRequestHandler IOLinkTypeChangeRequest;
        public event IOChangeRequestHandler IOLabelChanged;
        #endregion

        #region Data
        /// <summary>
        /// Slot of this pin in its component's input or output array; links find the pin by it.
        /// </summary>
        public uint _pointIndex;
        /// <summary>
        /// Index of the in-group or out-group the pin belongs to, 0 for component pins.
        /// </summary>
        public uint _groupIndex;

        protected EvlerioConnectivityComponent _parentComponent;
        protected ArrayList _linkObjects = new ArrayList();

        private uint _positionIndex;
        private string _labelText;

        private Canvas _parentCanvas;
        private Grid _parentGrid;
        private Thumb _pinThumb;
        private bool _dropReady;
        #endregion

        #region Construction
        public EvlerioIO()
        {
        }

        public virtual bool Initialize(EvlerioConnectivityComponent parent, IOGroupType groupType, IOPointType pointType, IOINOUT inout, uint pointNumber, uint groupIndex, uint pointIndex, uint positionIndex, string label)
        {
            if (parent == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioIO->Initialize: Null parent component");
                return false;
            }

            _parentComponent = parent;
            _groupType = groupType;
            _pointType = pointType;
            _inout = inout;
            _pointNum = pointNumber;
            _groupIndex = groupIndex;
            _pointIndex = pointIndex;
            _positionIndex = positionIndex;
            _labelText = label;
            _uiInstantiated = false;

            return true;
        }

        /// <summary>
        /// The owning links are cleaned up; links ending here are only disconnected. The pin is
        /// taken out of its grid.
        /// </summary>
        public override void Cleanup()
        {
            ArrayList links = new ArrayList(_linkObjects);
            foreach (EvlerioLink link in links)
            {
                if (link == null)
                    continue;
                if (_inout == IOINOUT.OUT)
                    link.Cleanup();
                else
                    link.DisconnectIO();
            }
            _linkObjects.Clear();

            if (_parentGrid != null && _pinThumb != null)
                _parentGrid.Children.Remove(_pinThumb);
            _pinThumb = null;
            _parentGrid = null;
            _parentCanvas = null;

            base.Cleanup();
        }
        #endregion

        #region UI
        /// <summary>
        /// Sets the canvas links are drawn on and the component grid the pin sits in. A pin that
        /// already exists is moved to the new grid.
        /// </summary>
        public void InitializeUIParent(Canvas parent, Grid parentGrid)
        {
            _parentCanvas = parent;
            if (_parentGrid != parentGrid && _pinThumb != null)
            {
                if (_parentGrid != null)
                    _parentGrid.Children.Remove(_pinThumb);
                if (parentGrid != null)
                    parentGrid.Children.Add(_pinThumb);
            }
            _parentGrid = parentGrid;
        }

        /// <summary>
        /// Creates the pin in the component grid and draws the links this pin owns.
        /// </summary>
        public virtual bool InstantiateUI(Canvas container, Grid groupGrid)
        {
            if (_uiInstantiated)
                return true;

            if (container == null || groupGrid == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioIO->InstantiateUI: Null container. Cannot create IO point");
                return false;
            }

            _parentCanvas = container;
            _parentGrid = groupGrid;

            if (_pinThumb == null)
            {
                _pinThumb = new Thumb();
                _pinThumb.Width = IO_SIZE;
                _pinThumb.Height = IO_SIZE;
                _pinThumb.VerticalAlignment = VerticalAlignment.Top;
                _pinThumb.HorizontalAlignment = (_inout == IOINOUT.IN) ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                _pinThumb.Cursor = Cursors.Hand;

                if (_inout == IOINOUT.OUT)
                {
                    _pinThumb.DragStarted += new DragStartedEventHandler(pin_DragStartedHandler);
                }
                else
                {
                    _pinThumb.AllowDrop = true;
                    _pinThumb.DragEnter += new DragEventHandler(pin_DragEnterHandler);
                    _pinThumb.DragOver += new DragEventHandler(pin_DragEnterHandler);
                    _pinThumb.DragLeave += new DragEventHandler(pin_DragLeaveHandler);
                    _pinThumb.Drop += new DragEventHandler(pin_DropHandler);
                }
            }
            if (!_parentGrid.Children.Contains(_pinThumb))
                _parentGrid.Children.Add(_pinThumb);

            _uiInstantiated = true;

            if (_inout == IOINOUT.OUT)
            {
                foreach (EvlerioLink link in _linkObjects)
                {
                    if (link == null)
                        continue;
                    link.InitializeUIParent(_parentCanvas);
                    link.InstantiateUI(_parentCanvas);
                }
            }

            _needUIRefresh = true;
            RefreshObject();
            return true;
        }

        /// <summary>
        /// Places the pin on its row, shows its label as tooltip and redraws every link at the pin,
        /// since they follow the component when it moves.
        /// </summary>
        public override void RefreshObject()
        {
            base.RefreshObject();

            if (_uiInstantiated && _needUIRefresh && _pinThumb != null)
            {
                int top = IO_TOP_OFFSET + (int)_positionIndex * IO_ROW_HEIGHT;
                _pinThumb.Margin = (_inout == IOINOUT.IN) ? new Thickness(-IO_SIZE, top, 0, 0) : new Thickness(0, top, -IO_SIZE, 0);
                _pinThumb.ToolTip = _labelText;
                _pinThumb.Background = _dropReady ? Brushes.Green : (_selected ? Brushes.Orange : Brushes.Gray);
                _pinThumb.IsEnabled = _editing && !_controlling;
                _needUIRefresh = false;
            }

            foreach (EvlerioLink link in _linkObjects)
            {
                if (link == null)
                    continue;
                link.MarkUIModified();
                link.RefreshObject();
            }
        }

        /// <summary>
        /// Top-left corner of the pin in the coordinates of the container canvas.
        /// </summary>
        public void GetIOPositionWithinContainer(ref uint x, ref uint y)
        {
            int posX, posY;

            if (_parentComponent == null)
                return;

            posY = _parentComponent.Get_Y() + IO_TOP_OFFSET + (int)_positionIndex * IO_ROW_HEIGHT;
            if (_inout == IOINOUT.IN)
                posX = _parentComponent.Get_X() - IO_SIZE;
            else
                posX = _parentComponent.Get_X() + _parentComponent.Get_Width();

            x = (posX < 0) ? 0 : (uint)posX;
            y = (posY < 0) ? 0 : (uint)posY;
        }

        public void ClearDropReady()
        {
            if (_dropReady)
            {
                _dropReady = false;
                _needUIRefresh = true;
                RefreshObject();
            }
        }

        /// <summary>
        /// Marks the link ends at this pin as selected with the parent component, so the links
        /// move with it.
        /// </summary>
        public void SelectLinkStartStopPoint(bool select)
        {
            ArrayList links = new ArrayList(_linkObjects);
            foreach (EvlerioLink link in links)
            {
                if (link == null)
                    continue;
                if (_inout == IOINOUT.OUT)
                    link.SelectFirstPoint(select);
                else
                    link.SelectLastPoint(select);
            }
        }

        public bool GetIOParentSelected()
        {
            return (_parentComponent != null) && _parentComponent.GetSelectState();
        }
        #endregion

        #region States
        public override void SetEditingState(bool edit)
        {
            base.SetEditingState(edit);
            if (_inout == IOINOUT.OUT)
            {
                foreach (EvlerioLink link in _linkObjects)
                {
                    if (link != null)
                        link.SetEditingState(edit);
                }
            }
            RefreshObject();
        }

        public override void SetReadOnlyState(bool readOnly)
        {
            base.SetReadOnlyState(readOnly);
            if (_inout == IOINOUT.OUT)
            {
                foreach (EvlerioLink link in _linkObjects)
                {
                    if (link != null)
                        link.SetReadOnlyState(readOnly);
                }
            }
        }

        public override void SetSelectState(bool select)
        {
            base.SetSelectState(select);
            RefreshObject();
        }

        public override void CalculateBoundingBox(ref int x1, ref int y1, ref int x2, ref int y2, bool includeLink)
        {
            if (_inout != IOINOUT.OUT)
                return;
            foreach (EvlerioLink link in _linkObjects)
            {
                if (link != null)
                    link.CalculateBoundingBox(ref x1, ref y1, ref x2, ref y2, includeLink);
            }
        }

        /// <summary>
        /// Selects the pin when it lies wholly inside the rectangle and adds it to selectedIOs;
        /// an output also offers the rectangle to its links.
        /// </summary>
        public override void MultiSelectObject(int x1, int y1, int x2, int y2, ArrayList selectedObjects, ArrayList selectedIOs)
        {
            uint x = 0;
            uint y = 0;

            if (_parentComponent != null)
            {
                GetIOPositionWithinContainer(ref x, ref y);
                if ((int)x >= x1 && (int)y >= y1 && (int)x + IO_SIZE <= x2 && (int)y + IO_SIZE <= y2)
                {
                    SetSelectState(true);
                    if (selectedIOs != null && !selectedIOs.Contains(this))
                        selectedIOs.Add(this);
                }
            }

            if (_inout != IOINOUT.OUT)
                return;
            foreach (EvlerioLink link in _linkObjects)
            {
                if (link != null)
                    link.MultiSelectObject(x1, y1, x2, y2, selectedObjects, selectedIOs);
            }
        }
        #endregion

        #region Clone
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioIO->EvlerioObjectClone: Null object passed in");
                return;
            }
            base.EvlerioObjectClone(obj);

            EvlerioIO io = (EvlerioIO)obj;
            io._pointIndex = _pointIndex;
            io._groupIndex = _groupIndex;
            io._positionIndex = _positionIndex;
            io._labelText = _labelText;
            io._needUIRefresh = true;
        }

        /// <summary>
        /// Gives io a copy of every link this pin owns. The copies still name the old component
        /// IDs; the caller remaps and reconnects them.
        /// </summary>
        public void EvlerioLinkClone(EvlerioIO io)
        {
            if (io == null)
                return;

            foreach (EvlerioLink link in _linkObjects)
            {
                if (link == null)
                    continue;
                EvlerioLink newLink = io.createChildObject() as EvlerioLink;
                if (newLink == null)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioIO->EvlerioLinkClone: Cannot create link object");
                    continue;
                }
                link.EvlerioObjectClone(newLink);
                io.addLinkObject(newLink);
            }
        }
        #endregion

        #region XML Read/Write
        /// <summary>
        /// Reads the pin attributes and, for an output, the links saved inside its element.
        /// </summary>
        public override void LoadXML(XPathNavigator nav)
        {
            base.LoadXML(nav);

            if (_inout != IOINOUT.OUT)
                return;

            XPathNodeIterator iter = nav.Select("./" + EvlerioLink.XML_LINK_NODE);
            while (iter.MoveNext())
            {
                EvlerioLink link = createChildObject() as EvlerioLink;
                if (link == null)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioIO->LoadXML: Cannot create link object");
                    continue;
                }
                link.LoadXML(iter.Current.Clone());
                addLinkObject(link);
            }
        }

        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            base.LoadXMLAttribute(nav);

            string data = nav.GetAttribute(XML_IO_LABEL, string.Empty);
            if (data != null && data != "")
                _labelText = data;
        }

        /// <summary>
        /// Writes the pin as an IN or OUT element; an output holds its links.
        /// </summary>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            string node = (_inout == IOINOUT.IN) ? XML_INPUT_NODE : XML_OUTPUT_NODE;

            EvlerioUtility.FileAddText(fs, string.Format("<{0}", node));
            base.UpdateXML(fs, fullPreset, fullControl);

            if (_inout == IOINOUT.OUT)
            {
                foreach (EvlerioLink link in _linkObjects)
                {
                    if (link != null)
                        link.UpdateXML(fs, fullPreset, fullControl);
                }
            }

            EvlerioUtility.FileAddText(fs, string.Format("</{0}>\n", node));
        }

        public override void UpdateXMLAttributes(FileStream fs)
        {
            base.UpdateXMLAttributes(fs);

            if (_labelText != null && _labelText != "")
                EvlerioUtility.FileAddText(fs, string.Format(" {0}=\"{1}\"", XML_IO_LABEL, _labelText));
        }
        #endregion

        #region Label
        public string GetLabelText()
        {
            return _labelText;
        }

        /// <summary>
        /// Sets the label; with notify set the component is told, so the change can be passed to
        /// the matching points elsewhere.
        /// </summary>
        public void SetLabelText(string label, bool notify)
        {
            _labelText = label;
            _needUIRefresh = true;
            RefreshObject();

            if (notify && IOLabelChanged != null)
                IOLabelChanged(this, new EvlerioIOEditingEventArgs(this, _selected, _labelText));
        }

        /// <summary>
        /// Name of the signal at this pin: its label, else the component's IO name.
        /// </summary>
        public virtual string LocateIOName()
        {
            if (_labelText != null && _labelText != "")
                return _labelText;
            if (_parentComponent != null)
                return _parentComponent.LocateIOName();
            return null;
        }

        public virtual string LocateDeviceName()
        {
            if (_parentComponent == null)
                return null;
            return _parentComponent.LocateDeviceName();
        }

        public virtual ulong LocateDevicePhysicalID()
        {
            if (_parentComponent == null)
                return 0;
            return _parentComponent.LocateDevicePhysicalID();
        }

        /// <summary>
        /// Device and IO name at the far end of the first link. The generic pin knows none.
        /// </summary>
        public virtual void LocateRemoteConnectionData(ref string deviceName, ref string ioName)
        {
            deviceName = null;
            ioName = null;
        }

        /// <summary>
        /// Passes the label on: an output gives it to the inputs at the end of its links, an input
        /// gives it to the matching output of its own component.
        /// </summary>
        public void PropergatePinLabel()
        {
            if (_inout == IOINOUT.OUT)
            {
                foreach (EvlerioLink link in _linkObjects)
                {
                    if (link != null)
                        link.PropergateDestinationPinLabel();
                }
            }
            else if (_parentComponent != null)
            {
                _parentComponent.PropergatePinLabel(_labelText, _groupType, _groupIndex, _pointIndex);
            }
        }
        #endregion

        #region Links
        public bool IsConnected()
        {
            return _linkObjects.Count > 0;
        }

        public ushort ParentComponentID()
        {
            if (_parentComponent == null)
                return 0;
            return _parentComponent.GetObjectComponentID();
        }

        /// <summary>
        /// Registers a link at this pin. A link already registered is accepted again.
        /// </summary>
        public bool AddLink(EvlerioLink link)
        {
            if (link == null)
                return false;

            addLinkObject(link);
            _needUIRefresh = true;
            return true;
        }

        /// <summary>
        /// Drops a link from this pin. An output reports the deleted link to its component.
        /// </summary>
        public bool RemoveLink(EvlerioLink link)
        {
            if (link == null || !_linkObjects.Contains(link))
                return false;

            _linkObjects.Remove(link);
            if (_inout == IOINOUT.OUT)
            {
                unsubscribeLink(link);
                if (IOLinkDeleted != null)
                {
                    EvlerioLinkEditingEventArgs args = new EvlerioLinkEditingEventArgs();
                    args._linkObject = link;
                    IOLinkDeleted(this, args);
                }
            }
            _needUIRefresh = true;
            return true;
        }

        public EvlerioLink LocateLink(uint id)
        {
            foreach (EvlerioLink link in _linkObjects)
            {
                if (link != null && link.GetLinkID() == id)
                    return link;
            }
            return null;
        }

        /// <summary>
        /// Gives the owned links the link ID checker of the component's container.
        /// </summary>
        public void ReInitializeLinks()
        {
            if (_inout != IOINOUT.OUT)
                return;

            EvlerioUniqueObjectID32bits linkChecker = (_parentComponent != null) ? _parentComponent.GetLinkIDChecker() : null;
            foreach (EvlerioLink link in _linkObjects)
            {
                if (link != null)
                    link.Initialize(linkChecker);
            }
        }

        /// <summary>
        /// Connects the owned links to the pins they name within compList. A link whose other end
        /// is not in the list is dropped.
        /// </summary>
        public void ReconnectIO(ArrayList compList)
        {
            if (_inout != IOINOUT.OUT)
                return;

            ArrayList links = new ArrayList(_linkObjects);
            foreach (EvlerioLink link in links)
            {
                if (link == null)
                    continue;
                if (!link.ReconnectIO(compList))
                {
                    _linkObjects.Remove(link);
                    unsubscribeLink(link);
                }
            }
        }

        /// <summary>
        /// Disconnects every link at this pin from both of its ends.
        /// </summary>
        public void DisconnectIO()
        {
            ArrayList links = new ArrayList(_linkObjects);
            foreach (EvlerioLink link in links)
            {
                if (link != null)
                    link.DisconnectIO();
            }
        }

        public void RemapIOComponentID(ushort[] oldID, ushort[] newID)
        {
            if (_inout != IOINOUT.OUT)
                return;

            foreach (EvlerioLink link in _linkObjects)
            {
                if (link != null)
                    link.RemapIOComponentID(oldID, newID);
            }
        }

        /// <summary>
        /// Follows the signal downstream: an input goes on to its component, an output to the far
        /// ends of its links. False means sourceComp was reached, so a link would close a loop.
        /// </summary>
        public bool CheckLinkLoop(EvlerioConnectivityComponent sourceComp, bool highlight, long checkID)
        {
            if (_inout == IOINOUT.IN)
            {
                if (_parentComponent == null)
                    return true;
                return _parentComponent.CheckLinkLoop(sourceComp, highlight, checkID);
            }

            foreach (EvlerioLink link in _linkObjects)
            {
                if (link != null && !link.CheckLinkLoop(sourceComp, highlight, checkID))
                    return false;
            }
            return true;
        }
        #endregion

        #region Link Routing
        public uint GetNextVerticalPosition(int xPos)
        {
            if (_parentComponent == null)
                return 0;
            if (_inout == IOINOUT.IN)
                return (uint)_parentComponent.GetNextInputVerticalPosition(xPos);
            return (uint)_parentComponent.GetNextOutputVerticalPosition(xPos);
        }

        public uint GetNextHorizontalPositionAbove(int yPos)
        {
            if (_parentComponent == null)
                return 0;
            if (_inout == IOINOUT.IN)
                return (uint)_parentComponent.GetNextInputHorizontalPositionAbove(yPos);
            return (uint)_parentComponent.GetNextOutputHorizontalPositionAbove(yPos);
        }

        public uint GetNextHorizontalPositionBelow(int yPos)
        {
            if (_parentComponent == null)
                return 0;
            if (_inout == IOINOUT.IN)
                return (uint)_parentComponent.GetNextInputHorizontalPositionBelow(yPos);
            return (uint)_parentComponent.GetNextOutputHorizontalPositionBelow(yPos);
        }

        /// <summary>
        /// True when no link on this side of the component runs along column xPos.
        /// </summary>
        public bool CheckVerticalPositionAvailable(int xPos)
        {
            if (_parentComponent == null)
                return true;
            if (_inout == IOINOUT.IN)
                return !_parentComponent.InputVerticalPositionUsed(xPos);
            return !_parentComponent.OutputVerticalPositionUsed(xPos);
        }

        public bool CheckHorizontalPositionAvailable(int yPos)
        {
            if (_parentComponent == null)
                return true;
            if (_inout == IOINOUT.IN)
                return !_parentComponent.InputHorizontalPositionUsed(yPos);
            return !_parentComponent.OutputHorizontalPositionUsed(yPos);
        }

        /// <summary>
        /// True when a link at this pin runs its first (output) or last (input) vertical segment
        /// along column xPos.
        /// </summary>
        public bool VerticalPositionUsed(int xPos)
        {
            foreach (EvlerioLink link in _linkObjects)
            {
                if (link == null)
                    continue;
                if (_inout == IOINOUT.OUT ? link.FirstVerticalPositionUsed(xPos) : link.LastVerticalPositionUsed(xPos))
                    return true;
            }
            return false;
        }

        public bool HorizontalPositionUsed(int yPos)
        {
            foreach (EvlerioLink link in _linkObjects)
            {
                if (link == null)
                    continue;
                if (_inout == IOINOUT.OUT ? link.FirstHorizontalPositionUsed(yPos) : link.LastHorizontalPositionUsed(yPos))
                    return true;
            }
            return false;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// A generic pin owns generic links. DSP and system pins create their own link types.
        /// </summary>
        protected override EvlerioBaseObject createChildObject()
        {
            return ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_LINK_GENERIC);
        }

        private void addLinkObject(EvlerioLink link)
        {
            if (_linkObjects.Contains(link))
                return;

            _linkObjects.Add(link);
            if (_inout == IOINOUT.OUT)
            {
                link.ObjectSelected += link_ObjectSelectedHandler;
                link.ObjectSpecialSelected += link_ObjectSpecialSelectedHandler;
                link.ObjectMultiSelected += link_ObjectMultiSelectedHandler;
                link.ObjectToggleSelected += link_ObjectToggleSelectedHandler;
                link.ObjectModified += link_ObjectModifiedHandler;
                link.ObjectDeleted += link_ObjectDeletedHandler;
                link.ObjectUndoRequest += link_ObjectUndoRequestHandler;
                link.ObjectDeleteRequest += link_ObjectDeleteRequestHandler;
                link.ObjectResizeRequest += link_ObjectResizeRequestHandler;
                link.LinkTypeChangeRequest += link_LinkTypeChangeRequestHandler;
            }
        }

        private void unsubscribeLink(EvlerioLink link)
        {
            link.ObjectSelected -= link_ObjectSelectedHandler;
            link.ObjectSpecialSelected -= link_ObjectSpecialSelectedHandler;
            link.ObjectMultiSelected -= link_ObjectMultiSelectedHandler;
            link.ObjectToggleSelected -= link_ObjectToggleSelectedHandler;
            link.ObjectModified -= link_ObjectModifiedHandler;
            link.ObjectDeleted -= link_ObjectDeletedHandler;
            link.ObjectUndoRequest -= link_ObjectUndoRequestHandler;
            link.ObjectDeleteRequest -= link_ObjectDeleteRequestHandler;
            link.ObjectResizeRequest -= link_ObjectResizeRequestHandler;
            link.LinkTypeChangeRequest -= link_LinkTypeChangeRequestHandler;
        }

        /// <summary>
        /// Creates a link from source (an output) to this input pin. Refused for a pin that is
        /// already connected and for a link that would close a loop.
        /// </summary>
        private bool createLinkFrom(EvlerioIO source)
        {
            if (source == null || source._inout != IOINOUT.OUT || _inout != IOINOUT.IN || IsConnected())
                return false;

            if (_parentComponent != null && source._parentComponent != null &&
                !_parentComponent.CheckLinkLoop(source._parentComponent, false, DateTime.Now.Ticks))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioIO->createLinkFrom: Link would create a loop");
                return false;
            }

            EvlerioLink link = source.createChildObject() as EvlerioLink;
            if (link == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioIO->createLinkFrom: Cannot create link object");
                return false;
            }

            link.Initialize((source._parentComponent != null) ? source._parentComponent.GetLinkIDChecker() : null);
            if (!link.SetSourceIO(source) || !link.SetDestinationIO(this))
            {
                link.DisconnectIO();
                return false;
            }
            link.SetEditingState(_editing);
            if (source._parentCanvas != null)
            {
                link.InitializeUIParent(source._parentCanvas);
                link.InstantiateUI(source._parentCanvas);
            }
            link.PropergateDestinationPinLabel();

            if (source.IOLinkCreated != null)
            {
                EvlerioLinkEditingEventArgs args = new EvlerioLinkEditingEventArgs();
                args._linkObject = link;
                source.IOLinkCreated(source, args);
            }
            return true;
        }

        private void pin_DragStartedHandler(object sender, DragStartedEventArgs e)
        {
            if (!_editing || _controlling || _readOnly || _pinThumb == null)
                return;

            DataObject data = new DataObject(IO_DRAG_FORMAT, this);
            DragDrop.DoDragDrop(_pinThumb, data, DragDropEffects.Link);
        }

        private void pin_DragEnterHandler(object sender, DragEventArgs e)
        {
            EvlerioIO source = e.Data.GetData(IO_DRAG_FORMAT) as EvlerioIO;
            if (source != null && source._inout == IOINOUT.OUT && _editing && !_readOnly && !IsConnected())
            {
                e.Effects = DragDropEffects.Link;
                if (!_dropReady)
                {
                    _dropReady = true;
                    _needUIRefresh = true;
                    RefreshObject();
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        private void pin_DragLeaveHandler(object sender, DragEventArgs e)
        {
            ClearDropReady();
        }

        private void pin_DropHandler(object sender, DragEventArgs e)
        {
            ClearDropReady();
            EvlerioIO source = e.Data.GetData(IO_DRAG_FORMAT) as EvlerioIO;
            if (source != null && _editing && !_readOnly)
                createLinkFrom(source);
            e.Handled = true;
        }

        private void link_ObjectSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectSelectedCallback(e);
        }

        private void link_ObjectSpecialSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectSpecialSelectedCallback(e);
        }

        private void link_ObjectMultiSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectMultiSelectedCallback(e);
        }

        private void link_ObjectToggleSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectToggleSelectedCallback(e);
        }

        private void link_ObjectModifiedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectModifiedCallback(e);
        }

        private void link_ObjectDeletedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectDeletedCallback(e);
        }

        private void link_ObjectUndoRequestHandler(object sender, EvlerioObjectUndoEventArgs e)
        {
            invokeObjectUndoRequestCallback(e);
        }

        private void link_ObjectDeleteRequestHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectDeleteRequestCallback(e);
        }

        private void link_ObjectResizeRequestHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            invokeObjectResizeRequestCallback(e);
        }

        private void link_LinkTypeChangeRequestHandler(object sender, EvlerioLinkEditingEventArgs e)
        {
            if (IOLinkTypeChangeRequest != null)
                IOLinkTypeChangeRequest(sender, e);
        }
        #endregion
    }

}
