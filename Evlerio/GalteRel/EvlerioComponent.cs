using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.XPath;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.Windows.Utilities;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel
{
    /// <summary>
    /// Base of every object placed in a container: a component ID and name kept unique by the
    /// container's checkers, a definition from the component library, a position and size on the
    /// container canvas, colours and the drag thumb that selects and moves it.
    /// </summary>
    public class EvlerioComponent : EvlerioBaseObject
    {
        #region CONSTANTS
        /// <summary>
        /// Element name of a component inside its container's element.
        /// </summary>
        public const string XML_COMPONENT_NODE = "COMPONENT";

        // Common component attributes, written by every component
        private const string XML_OBJECT_TYPE = "OBJ_TYPE";
        private const string XML_COMPONENT_ID = "COMP_ID";
        private const string XML_COMPONENT_NAME = "COMP_NAME";
        private const string XML_COMPONENT_DEF_NAME = "COMP_DEF";
        private const string XML_COMPONENT_X = "COMP_X";
        private const string XML_COMPONENT_Y = "COMP_Y";
        private const string XML_COMPONENT_WIDTH = "COMP_W";
        private const string XML_COMPONENT_HEIGHT = "COMP_H";
        private const string XML_COMPONENT_OVERRIDE_MODEL = "COMP_MODEL";
        private const string XML_COMPONENT_COLOR = "COMP_COLOR";
        private const string XML_COMPONENT_TEXT_COLOR = "TEXT_COLOR";
        private const string XML_COMPONENT_FONT_SIZE = "FONT_SIZE";

        // template part names
        private const string XPART_ROOT_GRID = "XPART_Root_Grid";
        private const string XPART_COMPONENT_GRID = "XPART_ComponentGrid";
        private const string XPART_DRAG_THUMB = "XPART_Drag_Thumb";

        protected const double EDIT_THUMB_NORMAL_OPACITY = 0.0;
        protected const double EDIT_THUMB_SELECT_OPACITY = 0.4;

        private const double DEFAULT_FONT_SIZE = 12;
        private const int MAX_NAME_LENGTH = 32;
        #endregion

        #region Events
        public event ObjectSelectedEventHandler ObjectSpecialActionRequest;
        public event ObjectSelectedEventHandler ComponentCopy;
        #endregion

        #region Protected data
        protected ProjectContainer _projectContainer;
        protected EvlerioBaseContainer _parentContainer;
        protected ComponentDefinition _compDef;

        protected ushort _componentID;
        protected string _name;
        protected string _compDefName;
        protected string _overrideModel;
        protected string _compColorName;
        protected string _textColorName;

        protected int _componentMinWidth;
        protected int _componentMinHeight;
        protected int _componentZIndex;
        /// <summary>
        /// Shortest name accepted from the property editor. Controls set 0 to allow no name.
        /// </summary>
        protected int _nameMinLength = 1;

        protected double _compFontSize = DEFAULT_FONT_SIZE;
        protected bool _updatedFontSize;
        protected bool _hasPresetData;
        protected bool _has3rdPartyData;
        protected bool _disable;

        // UI parts from the template, null when the template lacks them
        protected Thumb _dragThumb;
        protected Grid _componentGrid;
        protected Grid _rootGrid;
        protected Canvas _parentCanvas;
        protected Brush _objectColorbrush;
        protected Brush _textColorBrush;

        /// <summary>
        /// Numbers in project files are written with the invariant culture.
        /// </summary>
        protected IFormatProvider _provider = CultureInfo.InvariantCulture;
        protected EvlerioUniqueObjectName _uniqueComponentNameChecker;
        #endregion

        #region Private data
        private EvlerioUniqueObjectID16bits _uniqueComponentIDChecker;
        private EvlerioUniqueObjectID32bits _uniqueLinkIDChecker;
        private ushort _deviceProjectPermID;

        // position and size on the container canvas
        private int _x;
        private int _y;
        private int _width;
        private int _height;
        #endregion

        #region Constructor
        public EvlerioComponent()
        {
        }
        #endregion

        #region Initialize / Cleanup
        /// <summary>
        /// Ties the component to its container and its unique checkers. The definition is looked
        /// up by definition name, else by object type. The component keeps its ID and name when
        /// they are free in the checker, and gets new ones otherwise, so a pasted copy is renamed
        /// while a loaded component keeps what the file holds.
        /// </summary>
        public virtual bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            _parentContainer = container;

            LocateComponentDefinition();

            if (idChecker != null)
            {
                if (_componentID == 0 || idChecker.IsObjectIDUsed(_componentID, this))
                {
                    if (_uniqueComponentIDChecker != null && _componentID != 0 && _uniqueComponentIDChecker != idChecker)
                        _uniqueComponentIDChecker.ReleaseObjectID(_componentID);
                    _componentID = idChecker.NextObjectID(this);
                }
                else
                {
                    idChecker.AddObjectID(_componentID, this);
                }
                _uniqueComponentIDChecker = idChecker;
            }

            // A checker already holding this component's name is not asked again, so a second
            // Initialize does not rename the component.
            if (nameChecker != null && nameChecker != _uniqueComponentNameChecker)
            {
                if (_name == null || _name == "")
                    _name = (_compDef != null && _compDef.GetName() != null && _compDef.GetName() != "") ? _compDef.GetName() : _evlerioObjectType.ToString();

                _name = nameChecker.GenerateName(_name);
                if (_name != null && _name != "")
                    nameChecker.AddObjectName(_name);
                _uniqueComponentNameChecker = nameChecker;
            }

            if (linkChecker != null)
                _uniqueLinkIDChecker = linkChecker;

            if (_width < _componentMinWidth)
                _width = _componentMinWidth;
            if (_height < _componentMinHeight)
                _height = _componentMinHeight;

            _needUIRefresh = true;
            return true;
        }

        /// <summary>
        /// Releases the ID and name and takes the component off its canvas.
        /// </summary>
        public override void Cleanup()
        {
            if (_uniqueComponentIDChecker != null && _componentID != 0)
                _uniqueComponentIDChecker.ReleaseObjectID(_componentID);
            _uniqueComponentIDChecker = null;

            FreeName();
            _uniqueComponentNameChecker = null;

            if (_parentCanvas != null && _parentCanvas.Children.Contains(this))
                _parentCanvas.Children.Remove(this);

            base.Cleanup();
        }

        /// <summary>
        /// Called before the component is deleted from its container. Nothing to do here.
        /// </summary>
        public virtual void PreDeleteCleanup()
        {
        }

        /// <summary>
        /// Removes the UI left over from editing mode. Nothing to do here.
        /// </summary>
        public virtual void CleanupEditingModeObject()
        {
        }

        /// <summary>
        /// Gives the name back to the name checker so another component may use it.
        /// </summary>
        public void FreeName()
        {
            if (_uniqueComponentNameChecker != null && _name != null && _name != "")
                _uniqueComponentNameChecker.RemoveObjectName(_name);
        }
        #endregion

        #region Clone
        /// <summary>
        /// Copies ID, name, definition, geometry and look into obj. The checkers are not copied,
        /// so obj gets its own ID and name when it is initialised in a container.
        /// </summary>
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioComponent->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);

            EvlerioComponent comp = (EvlerioComponent)obj;
            comp._componentID = _componentID;
            comp._name = _name;
            comp._compDef = _compDef;
            comp._compDefName = _compDefName;
            comp._overrideModel = _overrideModel;
            comp._compColorName = _compColorName;
            comp._textColorName = _textColorName;
            comp._compFontSize = _compFontSize;
            comp._updatedFontSize = _updatedFontSize;
            comp._deviceProjectPermID = _deviceProjectPermID;
            comp._x = _x;
            comp._y = _y;
            comp._width = _width;
            comp._height = _height;
            comp._needUIRefresh = true;
            comp.updateColorBrushes();
        }
        #endregion

        #region XML Read/Write
        /// <summary>
        /// Reads the object type stored on a component element, 0 when it has none.
        /// </summary>
        public uint GetXMLObjectType(XPathNavigator nav)
        {
            string data = nav.GetAttribute(XML_OBJECT_TYPE, string.Empty);
            if (data != null && data != "")
                return Convert.ToUInt32(data);

            return 0;
        }

        /// <summary>
        /// Absent attributes keep the current values. A number that does not parse throws.
        /// </summary>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {
            string data;

            base.LoadXMLAttribute(nav);

            data = nav.GetAttribute(XML_COMPONENT_ID, string.Empty);
            if (data != null && data != "")
                _componentID = Convert.ToUInt16(data);

            data = nav.GetAttribute(XML_COMPONENT_NAME, string.Empty);
            if (data != null && data != "")
                _name = data;

            // A stored definition name replaces the definition the factory found by type.
            data = nav.GetAttribute(XML_COMPONENT_DEF_NAME, string.Empty);
            if (data != null && data != "")
            {
                _compDefName = data;
                _compDef = null;
            }

            data = nav.GetAttribute(XML_COMPONENT_X, string.Empty);
            if (data != null && data != "")
                _x = Convert.ToInt32(data);

            data = nav.GetAttribute(XML_COMPONENT_Y, string.Empty);
            if (data != null && data != "")
                _y = Convert.ToInt32(data);

            data = nav.GetAttribute(XML_COMPONENT_WIDTH, string.Empty);
            if (data != null && data != "")
                _width = Convert.ToInt32(data);

            data = nav.GetAttribute(XML_COMPONENT_HEIGHT, string.Empty);
            if (data != null && data != "")
                _height = Convert.ToInt32(data);

            data = nav.GetAttribute(XML_COMPONENT_OVERRIDE_MODEL, string.Empty);
            if (data != null && data != "")
                _overrideModel = data;

            data = nav.GetAttribute(XML_COMPONENT_COLOR, string.Empty);
            if (data != null && data != "")
                _compColorName = data;

            data = nav.GetAttribute(XML_COMPONENT_TEXT_COLOR, string.Empty);
            if (data != null && data != "")
                _textColorName = data;

            data = nav.GetAttribute(XML_COMPONENT_FONT_SIZE, string.Empty);
            if (data != null && data != "")
            {
                _compFontSize = Convert.ToDouble(data, _provider);
                _updatedFontSize = true;
            }

            // The definition is needed before the subclasses read their children, e.g. to build
            // the IO points.
            LocateComponentDefinition();
            updateColorBrushes();
            _needUIRefresh = true;
        }

        /// <summary>
        /// Writes the common attributes after the caller's "&lt;NODE". In names, the ampersand,
        /// less-than sign and double quote are escaped; other text is written as it is.
        /// </summary>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string data;

            base.UpdateXMLAttributes(fs);

            data = string.Format(" {0}=\"{1}\"", XML_OBJECT_TYPE, (uint)_evlerioObjectType);
            data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_ID, _componentID);
            if (_name != null && _name != "")
                data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_NAME, _name.Replace("&", "&amp;").Replace("<", "&lt;").Replace("\"", "&quot;"));
            if (_compDefName != null && _compDefName != "")
                data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_DEF_NAME, _compDefName);
            data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_X, _x);
            data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_Y, _y);
            data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_WIDTH, _width);
            data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_HEIGHT, _height);
            if (_overrideModel != null && _overrideModel != "")
                data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_OVERRIDE_MODEL, _overrideModel);
            if (_compColorName != null && _compColorName != "")
                data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_COLOR, _compColorName);
            if (_textColorName != null && _textColorName != "")
                data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_TEXT_COLOR, _textColorName);
            if (_updatedFontSize)
                data += string.Format(" {0}=\"{1}\"", XML_COMPONENT_FONT_SIZE, _compFontSize.ToString(_provider));

            EvlerioUtility.FileAddText(fs, data);
        }

        /// <summary>
        /// Adds this component's rows to the bill of materials. Plain components add none.
        /// </summary>
        public virtual void PrintBOM(FileStream fs)
        {
        }

        /// <summary>
        /// Writes the web panel files for this component. Plain components write nothing and
        /// report success.
        /// </summary>
        public virtual bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFs, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            return true;
        }

        public virtual bool GenerateNeutrinoWebConfigFiles(FileStream confFS, ref Hashtable ctlHash)
        {
            return true;
        }
        #endregion

        #region Preset / 3rd Party
        public virtual bool HasPresetData(uint presetID)
        {
            return false;
        }

        public virtual bool HasPresetData(uint presetID, string moduleDefName, ushort modulePermID, ushort moduleType, ushort channelID, ushort auxID, ushort paramID)
        {
            return false;
        }

        public virtual bool Has3rdPartyConfigData()
        {
            return false;
        }

        public virtual bool Has3rdPartyConfigData(string moduleDefName, ushort modulePermID, ushort moduleType, ushort channelID, ushort auxID, ushort paramID)
        {
            return false;
        }

        /// <summary>
        /// Works out _hasPresetData for the given preset. Plain components hold no preset data.
        /// </summary>
        public virtual void CheckPresetAvailable(uint presetID)
        {
            _hasPresetData = false;
        }

        public virtual void Check3rdPartyControlAvailable()
        {
            _has3rdPartyData = false;
        }
        #endregion

        #region UI
        public void InitializeUIParent(Canvas parent)
        {
            _parentCanvas = parent;
        }

        /// <summary>
        /// Places the component on the parent canvas at its position, size and z-index. Runs once;
        /// a template switch allows it again.
        /// </summary>
        public virtual bool InstantiateUI(Canvas parent)
        {
            if (parent == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioComponent->InstantiateUI: Parent Canvas is null, cannot instantiate UI");
                return false;
            }

            _parentCanvas = parent;
            if (_uiInstantiated)
                return true;

            _uiInstantiated = true;

            calculateObjectSizeBoundary();
            updateColorBrushes();
            _needUIRefresh = true;
            RefreshObject();

            return true;
        }

        /// <summary>
        /// Finds the common template parts and wires the drag thumb. The UI is built here when the
        /// canvas is already known.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (_rootGrid == null)
                _rootGrid = GetTemplateChild(XPART_ROOT_GRID) as Grid;
            if (_componentGrid == null)
                _componentGrid = GetTemplateChild(XPART_COMPONENT_GRID) as Grid;
            if (_dragThumb == null)
            {
                _dragThumb = GetTemplateChild(XPART_DRAG_THUMB) as Thumb;
                if (_dragThumb != null)
                {
                    _dragThumb.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(dragThumb_PreviewMouseLeftButtonDownHandler);
                    _dragThumb.DragStarted += new DragStartedEventHandler(dragThumb_DragStartedHandler);
                    _dragThumb.DragDelta += new DragDeltaEventHandler(dragThumb_DragDeltaHandler);
                    _dragThumb.DragCompleted += new DragCompletedEventHandler(dragThumb_DragCompletedHandler);
                }
            }

            base.OnApplyTemplate();

            if (_parentCanvas != null)
                InstantiateUI(_parentCanvas);

            _needUIRefresh = true;
            RefreshObject();
        }

        /// <summary>
        /// Replaces the template with the resource of the given name. WPF applies it on the next
        /// layout pass, after the subclasses have dropped their old parts, and the parts are then
        /// looked up again in OnApplyTemplate.
        /// </summary>
        public virtual void SwitchObjectTemplate(string newTemplate)
        {
            ControlTemplate template = FindResource(newTemplate) as ControlTemplate;
            if (template == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("EvlerioComponent->SwitchObjectTemplate: Template \"{0}\" not found", newTemplate));
                return;
            }

            _rootGrid = null;
            _componentGrid = null;
            _dragThumb = null;
            _uiInstantiated = false;

            Template = template;
        }

        /// <summary>
        /// Applies position, size, z-index, colours and the thumb state when a refresh was asked
        /// for.
        /// </summary>
        public override void RefreshObject()
        {
            base.RefreshObject();

            if (!_uiInstantiated || !_needUIRefresh)
                return;

            Canvas.SetLeft(this, _x);
            Canvas.SetTop(this, _y);
            Width = _width;
            Height = _height;
            Panel.SetZIndex(this, _componentZIndex);

            updateColorBrushes();
            if (_textColorBrush != null)
                Foreground = _textColorBrush;

            // The thumb selects and opens the component in every mode; only a control being
            // operated on a panel has it hidden, so that the control takes the clicks.
            if (_dragThumb != null)
            {
                _dragThumb.Visibility = (_controlling && this is Controls.BaseControl) ? Visibility.Hidden : Visibility.Visible;
                _dragThumb.Opacity = _selected ? EDIT_THUMB_SELECT_OPACITY : EDIT_THUMB_NORMAL_OPACITY;
            }

            IsEnabled = !_disable;

            _needUIRefresh = false;
        }

        /// <summary>
        /// Turns the colour names into brushes and paints the component grid. An unknown name
        /// leaves no brush.
        /// </summary>
        protected virtual void updateColorBrushes()
        {
            _objectColorbrush = colorNameToBrush(_compColorName);
            _textColorBrush = colorNameToBrush(_textColorName);

            if (_uiInstantiated && _componentGrid != null && _objectColorbrush != null)
                _componentGrid.Background = _objectColorbrush;
        }

        /// <summary>
        /// Keeps the size at least the minimum size.
        /// </summary>
        protected virtual void calculateObjectSizeBoundary()
        {
            if (_width < _componentMinWidth)
                _width = _componentMinWidth;
            if (_height < _componentMinHeight)
                _height = _componentMinHeight;
        }

        public virtual void SetPosition(int x, int y)
        {
            _x = x;
            _y = y;
            _needUIRefresh = true;
            RefreshObject();
        }

        public virtual void SetSize(int width, int height)
        {
            _width = (width < _componentMinWidth) ? _componentMinWidth : width;
            _height = (height < _componentMinHeight) ? _componentMinHeight : height;
            _needUIRefresh = true;
            RefreshObject();
        }

        public override void SetEditingState(bool edit)
        {
            base.SetEditingState(edit);
            RefreshObject();
        }

        public override void SetControllingState(bool control)
        {
            base.SetControllingState(control);
            RefreshObject();
        }

        public override void SetSelectState(bool select)
        {
            base.SetSelectState(select);
            RefreshObject();
        }

        public override void SetReadOnlyState(bool readOnly)
        {
            base.SetReadOnlyState(readOnly);
            RefreshObject();
        }

        public void SetDisableState(bool disable)
        {
            _disable = disable;
            _needUIRefresh = true;
            RefreshObject();
        }

        /// <summary>
        /// The component is never moved left of or above the canvas origin, and never made
        /// smaller than its minimum size.
        /// </summary>
        public override void CheckRePositionAndSizeObject(ref int delta_x, ref int delta_y, ref int delta_width, ref int delta_height)
        {
            if (_x + delta_x < 0)
                delta_x = -_x;
            if (_y + delta_y < 0)
                delta_y = -_y;
            if (_width + delta_width < _componentMinWidth)
                delta_width = _componentMinWidth - _width;
            if (_height + delta_height < _componentMinHeight)
                delta_height = _componentMinHeight - _height;
        }

        public override void RePositionAndSizeObject(int delta_x, int delta_y, int delta_width, int delta_height)
        {
            _x += delta_x;
            _y += delta_y;
            _width += delta_width;
            _height += delta_height;
            calculateObjectSizeBoundary();

            _needUIRefresh = true;
            RefreshObject();
            invokeObjectModifiedCallback();
        }

        public override void CalculateBoundingBox(ref int x1, ref int y1, ref int x2, ref int y2, bool includeLink)
        {
            if (_x < x1)
                x1 = _x;
            if (_y < y1)
                y1 = _y;
            if (_x + _width > x2)
                x2 = _x + _width;
            if (_y + _height > y2)
                y2 = _y + _height;
        }

        /// <summary>
        /// Selects the component when it lies wholly inside the rectangle.
        /// </summary>
        public override void MultiSelectObject(int x1, int y1, int x2, int y2, ArrayList selectedObjects, ArrayList selectedIOs)
        {
            if (_x >= x1 && _y >= y1 && _x + _width <= x2 && _y + _height <= y2)
            {
                SetSelectState(true);
                if (selectedObjects != null && !selectedObjects.Contains(this))
                    selectedObjects.Add(this);
            }
        }
        #endregion

        #region Property Tool
        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            if (!base.LoadPropertyAttributes(propertyList))
                return false;

            bool readOnly = !_editing || _controlling || _readOnly;

            propertyList.AddProperty(EvlerioPropertyType.OBJECT_TYPE, GetComponentDescription(), true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_ID, _componentID, true, null, null);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_NAME, _name, readOnly, null, _uniqueComponentNameChecker);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_X, _x, readOnly, null, null);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_Y, _y, readOnly, null, null);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_WIDTH, _width, readOnly, null, null);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_HEIGHT, _height, readOnly, null, null);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_COLOR, _compColorName, readOnly, null, null);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_TEXT_COLOR, _textColorName, readOnly, null, null);
            propertyList.AddProperty(EvlerioPropertyType.OBJECT_FONT_SIZE, (int)_compFontSize, readOnly, null, null);

            return true;
        }

        /// <summary>
        /// Asks the owner to record the object for undo, then takes name, position, size, colour
        /// and font size changes. Returns true only for a property taken here.
        /// </summary>
        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            string text = null;
            string message = null;
            int value = 0;

            // The state before the edit is recorded first, so a property edit can be undone.
            invokeObjectUndoRequestCallback(Evlerio.ObjectID.UndoAction.MODIFY);

            if (base.UpdatePropertyAtributes(propertyData))
                return true;

            switch (propertyData.GetPropertyType())
            {
                case EvlerioPropertyType.OBJECT_NAME:
                    propertyData.GetPropertyData(ref text);
                    if (!EvlerioUtility.CheckValidName(text, _nameMinLength, MAX_NAME_LENGTH, ref message))
                    {
                        EvlerioWindowsUtility.ShowWarningMessageBox(message);
                        return false;
                    }
                    SetName(text);
                    break;

                case EvlerioPropertyType.OBJECT_X:
                    propertyData.GetPropertyData(ref value);
                    SetPosition(value, _y);
                    break;

                case EvlerioPropertyType.OBJECT_Y:
                    propertyData.GetPropertyData(ref value);
                    SetPosition(_x, value);
                    break;

                case EvlerioPropertyType.OBJECT_WIDTH:
                    propertyData.GetPropertyData(ref value);
                    SetSize(value, _height);
                    break;

                case EvlerioPropertyType.OBJECT_HEIGHT:
                    propertyData.GetPropertyData(ref value);
                    SetSize(_width, value);
                    break;

                case EvlerioPropertyType.OBJECT_COLOR:
                    propertyData.GetPropertyData(ref text);
                    _compColorName = text;
                    updateColorBrushes();
                    break;

                case EvlerioPropertyType.OBJECT_TEXT_COLOR:
                    propertyData.GetPropertyData(ref text);
                    _textColorName = text;
                    updateColorBrushes();
                    break;

                case EvlerioPropertyType.OBJECT_FONT_SIZE:
                    propertyData.GetPropertyData(ref value);
                    _compFontSize = value;
                    _updatedFontSize = true;
                    break;

                default:
                    return false;
            }

            MarkUIModified();
            invokeObjectModifiedCallback();
            return true;
        }
        #endregion

        #region Gets / Sets
        public override ushort GetObjectComponentID()
        {
            return _componentID;
        }

        public string GetObjectName()
        {
            return _name;
        }

        /// <summary>
        /// Renames the component and moves the name in the name checker.
        /// </summary>
        public void SetName(string name)
        {
            FreeName();
            _name = name;
            if (_uniqueComponentNameChecker != null && _name != null && _name != "")
                _uniqueComponentNameChecker.AddObjectName(_name);
            _needUIRefresh = true;
        }

        public int Get_X()
        {
            return _x;
        }

        public int Get_Y()
        {
            return _y;
        }

        public int Get_Width()
        {
            return _width;
        }

        public int Get_Height()
        {
            return _height;
        }

        public ProjectContainer GetProjectContainer()
        {
            return _projectContainer;
        }

        public void SetProjectContainer(ProjectContainer project)
        {
            _projectContainer = project;
        }

        /// <summary>
        /// Name of the definition in the component library, e.g. a device model name.
        /// </summary>
        public string GetEvlerioObjectDefinitionName()
        {
            if (_compDef != null)
                return _compDef.GetName();
            return _compDefName;
        }

        public string GetComponentDefinitionName()
        {
            return _compDefName;
        }

        public string GetManufacturer()
        {
            if (_compDef is ManufacturerDefinition)
                return (_compDef as ManufacturerDefinition).GetManufacturer();
            return null;
        }

        public string GetComponentDescription()
        {
            if (_compDef != null)
                return _compDef.GetDescription();
            return _evlerioObjectType.ToString();
        }

        /// <summary>
        /// Drag type from the definition; containers accept only the drag types they list.
        /// </summary>
        public string GetComponentDragType()
        {
            if (_compDef != null)
                return _compDef.GetDragType();
            return null;
        }

        public int GetComponentZIndex()
        {
            return _componentZIndex;
        }

        public void SetComponentZIndex(int zIndex)
        {
            _componentZIndex = zIndex;
            if (_uiInstantiated)
                Panel.SetZIndex(this, _componentZIndex);
        }

        public ushort GetDeviceProjectPermID()
        {
            return _deviceProjectPermID;
        }

        public void SetDeviceProjectPermID(ushort id)
        {
            _deviceProjectPermID = id;
        }

        public EvlerioObjectType GetEvlerioObjectEditorType()
        {
            return _evlerioObjectEditorType;
        }

        public bool IsEditing()
        {
            return _editing;
        }

        public bool IsReadOnly()
        {
            return _readOnly;
        }

        public bool IsModified()
        {
            return _modified;
        }

        public EvlerioUniqueObjectID16bits GetComponentIDChecker()
        {
            return _uniqueComponentIDChecker;
        }

        public EvlerioUniqueObjectName GetComponentNameChecker()
        {
            return _uniqueComponentNameChecker;
        }

        public EvlerioUniqueObjectID32bits GetLinkIDChecker()
        {
            return _uniqueLinkIDChecker;
        }

        /// <summary>
        /// Finds the library definition by definition name, else by object type, unless the
        /// component already has one. The factory calls it once it has set the type, so that a
        /// container can check the drag type of a new component before adding it.
        /// </summary>
        public void LocateComponentDefinition()
        {
            if (_compDef == null)
            {
                if (_compDefName != null && _compDefName != "")
                    _compDef = ComponentLibraryManager.GetComponentDefinition(_compDefName);
                if (_compDef == null)
                    _compDef = ComponentLibraryManager.GetComponentDefinition((uint)_evlerioObjectType);
            }
            if (_compDef != null && (_compDefName == null || _compDefName == ""))
                _compDefName = _compDef.GetName();
        }

        /// <summary>
        /// Changes the type code, e.g. when a control is re-typed. The definition is looked up
        /// again for the new type.
        /// </summary>
        protected void switchEvlerioObjectType(EvlerioObjectType type)
        {
            _evlerioObjectType = type;
            _compDef = ComponentLibraryManager.GetComponentDefinition((uint)type);
            _compDefName = (_compDef != null) ? _compDef.GetName() : null;
        }
        #endregion

        #region Invoke Callbacks
        protected void invokeComponentCopyCallback()
        {
            if (ComponentCopy != null)
                ComponentCopy(this, new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected));
        }

        protected void invokeObjectSpecialActionRequestCallback(EvlerioObjectEditingEventArgs e)
        {
            if (ObjectSpecialActionRequest != null)
                ObjectSpecialActionRequest(this, e);
        }

        protected void invokeObjectSpecialActionRequestCallback(ObjectSpecialAction action)
        {
            if (ObjectSpecialActionRequest != null)
            {
                EvlerioObjectEditingEventArgs args = new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected);
                args._specialAction = action;
                ObjectSpecialActionRequest(this, args);
            }
        }
        #endregion

        #region Private Functions
        private static Brush colorNameToBrush(string colorName)
        {
            if (colorName == null || colorName == "")
                return null;

            try
            {
                return (Brush)new BrushConverter().ConvertFromString(colorName);
            }
            catch (Exception)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, string.Format("EvlerioComponent->colorNameToBrush: Unknown colour \"{0}\"", colorName));
                return null;
            }
        }

        /// <summary>
        /// Left-click selects (Ctrl toggles); a double-click is the special selection that opens
        /// the component, in every mode. Moving and resizing need editing mode.
        /// </summary>
        private void dragThumb_PreviewMouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                invokeObjectSpecialSelectedCallback(new EvlerioObjectEditingEventArgs(_evlerioObjectType, this, _selected));
                e.Handled = true;
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                invokeObjectToggleSelectedCallback();
                e.Handled = true;
            }
            else
            {
                invokeObjectSelectedCallback();
            }
        }

        private void dragThumb_DragStartedHandler(object sender, DragStartedEventArgs e)
        {
            if (!_editing || _controlling || _readOnly)
                return;
            invokeObjectResizeStartCallback();
        }

        private void dragThumb_DragDeltaHandler(object sender, DragDeltaEventArgs e)
        {
            if (!_editing || _controlling || _readOnly)
                return;
            invokeObjectResizeRequestCallback((int)e.HorizontalChange, (int)e.VerticalChange, 0, 0);
        }

        private void dragThumb_DragCompletedHandler(object sender, DragCompletedEventArgs e)
        {
            if (!_editing || _controlling || _readOnly)
                return;
            invokeObjectResizeEndCallback();
        }
        #endregion
    }
}
