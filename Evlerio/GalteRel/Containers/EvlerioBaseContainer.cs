/*
 * Hosts a set of child components on a WPF canvas for an editor. It loads and saves them as XML,
 * renders them to a JPEG, and turns mouse, keyboard, drag-drop and popup-menu input into
 * selection, move/resize, copy/paste, delete and undo. Every component arrives through
 * addComponent, from loading, dropping, pasting or undo. addComponent assigns a z-index and
 * subscribes the container's handlers to the child's events, and removeComponent detaches them
 * again. The current selection lives in _selectedObjects and feeds a static property list shared
 * by all containers. InitializeContainerIDCheckers should run before Initialize, because children
 * are always initialized with the stored checker fields. Mouse deltas pass through
 * MouseEventFilter objects and are applied on the Dispatcher thread.
 */
namespace Evlerio.GalteRel.Containers
{
    #region Using Directives
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using System.Xml.XPath;
    using Evlerio.Event;
    using Evlerio.ObjectID;
    using Evlerio.Utilities;
    using Evlerio.Windows.Utilities;
    using Evlerio.GalteRel.Controls;
    using Evlerio.GalteRel.DSPs;
    using Evlerio.GalteRel.Editors;
    #endregion


    /// <summary>
    /// Extends EvlerioUndoContainer, whose undo buffer (PushUndoBuffer, PopUndoBuffer and the
    /// multi-object start/stop calls) records every add, delete and modify performed here.
    /// </summary>
    public class EvlerioBaseContainer : EvlerioUndoContainer
    {
        #region Constructor

        public EvlerioBaseContainer() : base()
        { 
        }

        #endregion


        #region Override Functions: Save/Initialize/InstantiateUI/LoadXML/UpdateXML/RefreshObject/SetState

        /// <summary>
        /// The container itself is initialized first with the given checkers, and failure there
        /// stops everything. Its children are then initialized with the container-level checker
        /// fields, not with these parameters.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                return false;
            }

            // InitializeChildComponent in this class always returns true, so this branch only
            // matters for an override that can report failure.
            if (!InitializeChildComponent(this._containerIDChecker, this._containerNameChecker, this._containerLinkChecker))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the three checkers that every child receives from InitializeChildComponent,
        /// createDropComponent and pasteComponents. The fields start as null, so children
        /// initialized before this call receive null checkers.
        /// </summary>
        public void InitializeContainerIDCheckers(EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            this._containerIDChecker = idChecker;
            this._containerNameChecker = nameChecker;
            this._containerLinkChecker = linkChecker;
        }


        /// <summary>
        /// Each child is initialized against this container with the stored checker fields. A child
        /// that fails is logged and skipped, and the loop carries on with the rest, so the method
        /// still returns true.
        /// </summary>
        public virtual bool InitializeChildComponent(
            EvlerioUniqueObjectID16bits idChecker,
            EvlerioUniqueObjectName nameChecker,
            EvlerioUniqueObjectID32bits linkChecker)
        {
            foreach (EvlerioComponent evlerioObj in this._componentList)
            {
                if (!evlerioObj.Initialize(this, this._containerIDChecker, this._containerNameChecker, this._containerLinkChecker))
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, " EvlerioBaseContainer->InitializeChildComponent: error in initializing child component");
                }
            }
            // Runs only after the loop, so every connectivity component resolves its IO against a
            // list in which all children are already initialized.
            reconnectComponentIO();

            return true;
        }

        /// <summary>
        /// Builds the container canvas inside the editor canvas and wires all input handlers. It
        /// returns false only for a null editor canvas. Any later call returns true without doing
        /// the work again.
        /// </summary>
        public virtual bool InstantiateChildComponentUI(Canvas editorCanvas, ScrollViewer editorScroll)
        {
            if (editorCanvas == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseContainer->InstantiateChildComponentUI: Editor Canvas is null, cannot instantiate child");
                return false;
            }

            // Stops a second call from adding another canvas and subscribing every handler a
            // second time.
            if (this._containerInstantiated)
            {
                return true;
            }

            this._editorCanvas = editorCanvas;
            this._containerScroll = editorScroll;
            // The tile brush is static, so it is loaded once and shared by every container. If the
            // image cannot be loaded it stays null, each later instantiation tries again, and
            // editing containers get a null background until then.
            if (EvlerioBaseContainer._tileImageBrush == null)
            {
                PngBitmapDecoder imageSource = EvlerioWindowsUtility.LoadSystemImage(EvlerioBaseContainer.EDIT_TILE_IMAGE);
                if (imageSource != null)
                {
                    EvlerioBaseContainer._tileImageBrush = new ImageBrush(imageSource.Frames[0]);
                    EvlerioBaseContainer._tileImageBrush.TileMode = TileMode.None;
                    // TileMode.None with an absolute 6000 x 5000 viewport draws the grid image
                    // once at that fixed size instead of repeating it.
                    EvlerioBaseContainer._tileImageBrush.Viewport = new Rect(0, 0, EvlerioBaseContainer.EDIT_TILE_IMAGE_WIDTH, EvlerioBaseContainer.EDIT_TILE_IMAGE_HEIGHT);
                    EvlerioBaseContainer._tileImageBrush.ViewportUnits = BrushMappingMode.Absolute;
                    EvlerioBaseContainer._tileImageBrush.Stretch = Stretch.None;
                }
            }

            // The popup is built once per container. createPopupMenuItem appends to _popupStack,
            // so the items appear in creation order: Paste, Undo, Copy, Delete, Refresh.
            if (this._containerPopupMenu == null)
            {
                this._containerPopupMenu = new Popup();
                this._containerPopupMenu.Placement = PlacementMode.MousePoint;

                // The stack has to exist before the createPopupMenuItem calls below, because each
                // of those calls adds its item to it.
                this._popupStack = new StackPanel();
                this._popupStack.Background = Brushes.LightGray;
                this._containerPopupMenu.Child = this._popupStack;

                this._popupMenuPaste = this.createPopupMenuItem(EvlerioBaseContainer.POPUP_MENU_PASTE);
                this._popupMenuUndo = this.createPopupMenuItem(EvlerioBaseContainer.POPUP_MENU_UNDO);
                this._popupMenuCopy = this.createPopupMenuItem(EvlerioBaseContainer.POPUP_MENU_COPY);
                this._popupMenuDelete = this.createPopupMenuItem(EvlerioBaseContainer.POPUP_MENU_DELETE);
                this._popupMenuRefresh = this.createPopupMenuItem(EvlerioBaseContainer.POPUP_MENU_REFRESH);


                // Moving the mouse off the menu closes it, because nothing else closes the popup
                // unless an item is chosen.
                this._popupStack.MouseLeave += new MouseEventHandler(popupMenu_MouseLeaveHandler);
            }

            // The canvas takes the current container size, which LoadXMLAttribute may already have
            // set. SetContainerSize below also applies that size to the editor canvas.
            this._containerCanvas = new Canvas();
            this._containerCanvas.Width = this._container_width;
            this._containerCanvas.Height = this._container_height;


            if (this._showTileBackground)
            {
                // The grid tile shows only while editing, not controlling and not read-only.
                // Otherwise the canvas copies the editor canvas background. RefreshObject and
                // SetEditingState repeat the same rule.
                this._containerCanvas.Background = this._editing && !this._controlling && !this._readOnly ? EvlerioBaseContainer._tileImageBrush : this._editorCanvas.Background;
            }
            else
            {
                this._containerCanvas.Background = null;
            }
            this._containerCanvas.AllowDrop = true;
            Canvas.SetTop(this._containerCanvas, 0);
            Canvas.SetLeft(this._containerCanvas, 0);

            // _editorAttached records this attachment so AttachEditor does not add the same canvas
            // twice.
            this._editorCanvas.Children.Add(this._containerCanvas);
            this._editorAttached = true;



            // DragOver shares the DragEnter handler, so the allowed effect is worked out again on
            // every move over the canvas.
            this._containerCanvas.DragEnter += new DragEventHandler(container_DragEnterHandler);
            this._containerCanvas.DragOver += new DragEventHandler(container_DragEnterHandler);
            this._containerCanvas.Drop += new DragEventHandler(container_DropHandler);

            this._containerCanvas.MouseRightButtonDown += new MouseButtonEventHandler(container_MouseRightButtonDownHandler);
            this._containerCanvas.MouseRightButtonUp += new MouseButtonEventHandler(container_MouseRightButtonUpHandler);
            this._containerCanvas.MouseLeftButtonDown += new MouseButtonEventHandler(container_MouseLeftButtonDownHandler);
            this._containerCanvas.MouseLeftButtonUp += new MouseButtonEventHandler(container_MouseLeftButtonUpHandler);

            this._containerCanvas.MouseMove += new MouseEventHandler(container_MouseMoveHandler);
            this._containerCanvas.MouseLeave += new MouseEventHandler(container_MouseLeaveHandler);

            // The filters raise their events through the xThread handlers, which use
            // Dispatcher.Invoke so the resulting canvas changes run on this object's dispatcher
            // thread.
            this._objectMouseEventFilter.EvlerioMouseEvent += new EvlerioMouseEventHandler(xThread_ObjectMouseEventHandler);
            this._rectMouseEventFilter.EvlerioMouseEvent += new EvlerioMouseEventHandler(xThread_RectMouseEventHandler);
            this._panMouseEventFilter.EvlerioMouseEvent += new EvlerioMouseEventHandler(xThread_PanMouseEventHandler);

            // Components added before any canvas existed, for example by LoadXML, skipped the
            // canvas step in addComponent. They are placed on the canvas here.
            foreach (EvlerioComponent component in this._componentList)
            {
                if (component != null)
                {
                    component.InitializeUIParent(this._containerCanvas);
                    this._containerCanvas.Children.Add(component);
                }
            }

            // The flag must be set before SetContainerSize, which otherwise returns early and
            // would leave the editor canvas unenlarged.
            this._containerInstantiated = true;
            this.SetContainerSize(this._container_width, this._container_height);

            return true;
        }

        /// <summary>
        /// Loads a container file. For a null, empty or missing path it logs and returns without
        /// touching _filename. Otherwise _filename is set even if parsing then fails.
        /// </summary>
        public void LoadContainerXML(string filename)
        {
            XPathDocument xdoc = null;
            XPathNavigator xnav = null;
            XPathNavigator xcontNav = null;
            XPathNodeIterator xnodeIterator = null;
            
            if ((filename == null) || (filename == string.Empty) || (!File.Exists(filename)))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("EvlerioBaseContainer->LoadContainerXML: Schematic file \"{0}\" not found!", filename));
                return;
            }

            // Recorded before parsing, so a later SaveContainerXML(null) writes back to this path
            // even after a load error.
            this._filename = filename;

            try
            {
                xdoc = new XPathDocument(_filename);
                xnav = xdoc.CreateNavigator();
                // The CONTAINER name is selected relative to the document root, and only the first
                // matching element is passed to LoadXML.
                xnodeIterator = xnav.Select(EvlerioBaseContainer.XML_CONTAINER_NODE);
                if (xnodeIterator.MoveNext())
                {
                    xcontNav = xnodeIterator.Current.Clone();
                    this.LoadXML(xcontNav);
                }
            }
            catch (Exception e)
            {
                // Load errors are logged and swallowed. Components added before the failure stay
                // in the container.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("EvlerioBaseContainer->LoadContainerXML: Load Error {0}", (e != null) ? e.Message : "Null Exception e"));
            }
        }

        public bool SaveContainerXML(string filename)
        {
            // A null argument saves again to the last loaded or saved path. Returns false when
            // nothing was saved.
            if (filename != null)
            {
                this._filename = filename;
            }

            if ((this._filename == null) || (this._filename == string.Empty))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("EvlerioBaseContainer->SaveContainerXML: Container file \"{0}\" is empty. Container NOT saved!", this._filename));
                return false;
            }

            // Writing goes to a sibling temp file first, e.g. "plan.xml" becomes "plan.xml_temp".
            // The old file is touched only after the header, body and footer have all been
            // written.
            string tempFile = this._filename + "_temp";
            try
            {
                FileStream fs = File.Open(tempFile, FileMode.Create);

                EvlerioXMLFile.WriteXMLHeader(fs, EvlerioXMLType.SCHEMATIC_XML);
                // The container writes its own XML and then its children's, in z-index order,
                // between the header and footer.
                this.UpdateXML(fs, true, false);
                EvlerioXMLFile.WriteXMLFooter(fs);

                fs.Close();

                // The old file is deleted before the move because File.Move throws when the
                // destination already exists.
                if (File.Exists(this._filename))
                {
                    File.Delete(this._filename);
                }

                if (File.Exists(tempFile))
                {
                    File.Move(tempFile, this._filename);
                }
            }
            catch (Exception e)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("EvlerioBaseContainer->SaveContainerXML: Save Error {0}", (e != null) ? e.Message : "Null Exception e"));
                // Any exception is logged and reported as false. Because a temp file is used, the
                // previous file is still in place if the failure happened while writing.
                return false;
            }
            return true;
        }


        /// <summary>
        /// Reads the container's own data through base.LoadXML and then builds one component per
        /// direct COMPONENT child element, in document order.
        /// </summary>
        public override void LoadXML(XPathNavigator nav)
        {
            XPathNavigator compNav = null;
            XPathNodeIterator xcompIterator = null;

            base.LoadXML(nav);

            xcompIterator = nav.Select("./COMPONENT");
            while (xcompIterator.MoveNext())
            {
                compNav = xcompIterator.Current.Clone();
                // The stored type number is cast to EvlerioObjectType so that the factory can
                // create the matching component class.
                uint type = GetXMLObjectType(compNav);
                EvlerioComponent comp = (EvlerioComponent)ComponentFactory.CreateComponent(this._projectContainer, (EvlerioObjectType)type);

                comp.LoadXML(compNav);
                // addComponent hands out increasing z-indices in file order. UpdateXML writes
                // children sorted by ascending z-index, so a save followed by a load keeps the
                // stacking order.
                this.addComponent(comp);
            }


            // Read-only state, as it stands after base.LoadXML, is pushed to every loaded child so
            // they refuse edits as well.
            if (_readOnly == true)
            {
                foreach(EvlerioComponent component in this._componentList)
                {
                    if (component != null)
                    {
                        if (component != null)
                        {
                            component.SetReadOnlyState(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Missing or empty size attributes keep the current values (1500 x 1000 by default).
        /// Convert.ToUInt32 throws on non-numeric or negative text, and the exception propagates to
        /// the caller.
        /// </summary>
        public override void LoadXMLAttribute(XPathNavigator nav)
        {            
            base.LoadXMLAttribute(nav);

            string temp = nav.GetAttribute(EvlerioBaseContainer.XML_CONTAINER_WIDTH, string.Empty);
            if ((temp != null) && (temp != string.Empty))
            {
                this._container_width = Convert.ToUInt32(temp);
            }

            temp = nav.GetAttribute(EvlerioBaseContainer.XML_CONTAINER_HEIGHT, string.Empty);
            if ((temp != null) && (temp != string.Empty))
            {
                this._container_height = Convert.ToUInt32(temp);
            }

            
            // Only the exact, case-sensitive text "TRUE" makes the container read-only. A missing
            // attribute or any other value sets it back to writable.
            temp = nav.GetAttribute(EvlerioBaseContainer.XML_CONTAINER_READONLY, string.Empty);
            if ((temp != null) && (temp == "TRUE"))
            {
                this._readOnly = true;
            }
            else
            {
                this._readOnly = false;
            }


        }

        /// <summary>
        /// Children are written in ascending z-index order through a SortedList keyed by z-index.
        /// For example, z-indices 5, 2 and 9 are written as 2, 5, 9.
        /// </summary>
        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            int loop;


            SortedList sl = new SortedList();

            base.UpdateXML(fs, fullPreset, fullControl);

            foreach (EvlerioComponent component in _componentList)
            {
                if (component != null)
                {
                    // SortedList.Add throws on a duplicate key, so every child must have a
                    // distinct z-index when saving.
                    sl.Add(component.GetComponentZIndex(), component);
                }
            }

            for (loop = 0; loop < sl.Count; loop++)
            {
                EvlerioComponent component = (EvlerioComponent)sl.GetByIndex(loop);
                if (component != null)
                {
                    component.UpdateXML(fs, fullPreset, fullControl);
                }
            }
        }

        /// <summary>
        /// Width and height are always written. READ_ONLY is written only when true, which matches
        /// the loader treating a missing attribute as false.
        /// </summary>
        public override void UpdateXMLAttributes(FileStream fs)
        {
            string attText = null;

            base.UpdateXMLAttributes(fs);

            // For default sizes this produces text like  CONTAINER_WIDTH="1500"
            // CONTAINER_HEIGHT="1000", appended after the base attributes.
            attText = string.Format(" {0}=\"{1}\"", EvlerioBaseContainer.XML_CONTAINER_WIDTH, this._container_width);
            attText += string.Format(" {0}=\"{1}\"", EvlerioBaseContainer.XML_CONTAINER_HEIGHT, this._container_height);


            if (_readOnly == true)
            {
                attText += string.Format(" {0}=\"{1}\"", EvlerioBaseContainer.XML_CONTAINER_READONLY, "TRUE");
            }

            EvlerioUtility.FileAddText(fs, attText);

        }


        /// <summary>
        /// Asks each child, in z-index order, to write its parts of the web output. pageIndex and
        /// ctlHash are passed through by reference so children share the numbering, and the first
        /// child that fails stops the walk with false.
        /// </summary>
        public override bool GenerateNeutrinoWebFiles(System.IO.FileStream confFS, System.IO.FileStream webFS, System.IO.FileStream jsFs, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            int loop;

            SortedList sl = new SortedList();
            foreach (EvlerioComponent component in _componentList)
            {
                if (component != null)
                {
                    sl.Add(component.GetComponentZIndex(), component);
                }
            }
            // Control numbering restarts at 0 for each container. Page numbering and the hash
            // continue from the caller.
            ctlIndex = 0;
            for (loop = 0; loop < sl.Count; loop++)
            {
                EvlerioComponent component = (EvlerioComponent)sl.GetByIndex(loop);
                if ((component != null) && (!component.GenerateNeutrinoWebFiles(confFS, webFS, jsFs, ref ctlHash, ref pageIndex, ref ctlIndex)))
                {
                    return false;
                }
            }

            return true;


        }


        /// <summary>
        /// Unlike GenerateNeutrinoWebFiles, this walks children in list order and does not sort by
        /// z-index. The first failure returns false.
        /// </summary>
        public override bool GenerateNeutrinoWebConfigFiles(System.IO.FileStream confFS, ref Hashtable ctlHash)
        {
            foreach (EvlerioComponent component in _componentList)
            {
                if ((component != null) && (!component.GenerateNeutrinoWebConfigFiles(confFS, ref ctlHash)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Re-adds the canvas only when DetachEditor has taken it away. Both canvases must already
        /// exist, so calling this before InstantiateChildComponentUI does nothing.
        /// </summary>
        public void AttachEditor()
        {
            if ((this._editorCanvas != null) && (this._containerCanvas != null) && (!this._editorAttached))
            {
                this._editorCanvas.Children.Add(this._containerCanvas);
                this._editorAttached = true;
            }
        }


        public void ClearContainerSelection()
        {
            deSelectAllObject();
        }

        /// <summary>
        /// The container checks the preset first, then each child component does. Null entries and
        /// entries that are not components are skipped.
        /// </summary>
        public override void CheckPresetAvailable(UInt32 presetID)
        {
            base.CheckPresetAvailable(presetID);

            foreach (EvlerioBaseObject obj in _componentList)
            {
                if ((obj != null) && (obj is EvlerioComponent))
                {
                    ((EvlerioComponent)obj).CheckPresetAvailable(presetID);
                }
            }
        }


        public override void Check3rdPartyControlAvailable()
        {
            base.Check3rdPartyControlAvailable();

            foreach (EvlerioBaseObject obj in _componentList)
            {
                if ((obj != null) && (obj is EvlerioComponent))
                {
                    ((EvlerioComponent)obj).Check3rdPartyControlAvailable();
                }
            }
        }

        public bool ContainComponent(EvlerioComponent component)
        {
            // The search covers only direct children in _componentList, not components nested
            // further down.
            return this._componentList.Contains(component);
        }

        public void DetachEditor()
        {
            if ((this._editorCanvas != null) && (this._containerCanvas != null))
            {
                this._editorCanvas.Children.Remove(this._containerCanvas);
                this._editorAttached = false;
            }
        }

        /// <summary>
        /// Each child receives the rectangle corners and the two caller-supplied lists to add its
        /// selected objects and IOs to. ContainerSelected is raised once after every child has been
        /// visited.
        /// </summary>
        public void MultiSelectComponent(int x1, int y1, int x2, int y2, ArrayList selectedObject, ArrayList selectedIOs)
        {
            foreach (EvlerioBaseObject component in _componentList)
            {
                if (component != null)
                {
                    component.MultiSelectObject(x1, y1, x2, y2, selectedObject, selectedIOs);
                }
            }

            this.invokeContainerSelectedCallback();
        }

        /// <summary>
        /// Only connectivity components take part, because links belong to them. No selection
        /// callback is raised here, since MultiSelectComponent already raised one.
        /// </summary>
        public void MultiSelectComponentIOLink(int x1, int y1, int x2, int y2, ArrayList selectedObject, ArrayList selectedIOs)
        {
            foreach (EvlerioBaseObject component in _componentList)
            {
                if ((component != null) && (component is EvlerioConnectivityComponent))
                {
                    ((EvlerioConnectivityComponent)component).MultiSelectIOLink(x1, y1, x2, y2, selectedObject, selectedIOs);
                }
            }
        }

        public override void RefreshObject()
        {
            // The background is recomputed only once the UI exists and a refresh has been
            // requested. Otherwise only the base refresh runs.
            if (this._uiInstantiated && this._needUIRefresh && (this._containerCanvas != null))
            {

                if (this._showTileBackground)
                {
                    this._containerCanvas.Background = this._editing && !this._controlling && !this._readOnly ? EvlerioBaseContainer._tileImageBrush : this._editorCanvas.Background;
                }
                else
                {
                    this._containerCanvas.Background = null;
                }
            }

            base.RefreshObject();

        }


        /// <summary>
        /// Renders the container canvas plus a title block to a JPEG chosen in a save dialog. It
        /// returns false when there is no canvas or the dialog gives no file name.
        /// </summary>
        public virtual bool PrintContainer()
        {

            SaveFileDialog saveSchematicDialog = new SaveFileDialog();
            int minx, miny, maxx, maxy, printWidth, printHeight;

            // The bounding box starts at the origin, and only maxx and maxy are used later. The
            // image therefore always spans from (0,0) to the furthest component edge.
            minx = 0;
            miny = 0;
            maxx = 0;
            maxy = 0;


            if (this._containerCanvas == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseContainer->PrintContainer: No Canvas to print");
                return false;
            }

            string saveFilename = null;
            // A ProjectContainer is titled with fixed text. Any other container uses its own name
            // in the dialog and the Drawing row.
            string defaultFilename = (this is ProjectContainer) ? "System Overview" : this._name;

            saveSchematicDialog.Title = "Printing " + defaultFilename + " to file";
            saveSchematicDialog.DefaultExt = ".jpg";
            saveSchematicDialog.InitialDirectory = EvlerioSystemSettings._user_data_directory;
            saveSchematicDialog.Filter = "Print JPEG File (.jpg)|*.jpg";
            if (saveSchematicDialog.ShowDialog() == true)
            {
                saveFilename = saveSchematicDialog.FileName;
            }

            // Cancelling the dialog leaves saveFilename null, so nothing is rendered or deleted.
            if ((saveFilename == null) || (saveFilename == string.Empty))
            {
                return false;
            }

            if (File.Exists(saveFilename))
            {
                File.Delete(saveFilename);
            }


            foreach (EvlerioComponent component in this._componentList)
            {
                if (component != null)
                {
                    component.CalculateBoundingBox(ref minx, ref miny, ref maxx, ref maxy, true);
                }
            }

            FormattedText infoNote = null;
            int titleHeight = EvlerioBaseContainer.PRINT_TITLE_BOX_HEIGHT;
            // With no project note, 120 is reserved for the note area. Otherwise the note is
            // wrapped at 385 wide, capped at 10 lines, and its measured height is used instead.
            int infoNoteHeight = 120;
            CultureInfo cultureInfo = CultureInfo.GetCultureInfo("en-US");
            Typeface typeFace = new Typeface("Arial");

            if ((this._projectContainer.GetProjectNote() != null) && (this._projectContainer.GetProjectNote() != string.Empty))
            {
                infoNote = new FormattedText(this._projectContainer.GetProjectNote(), cultureInfo, FlowDirection.LeftToRight, typeFace, 16, Brushes.Black);
                infoNote.MaxTextWidth = 385;
                infoNote.MaxLineCount = 10;
                infoNoteHeight = Convert.ToInt32(infoNote.Height);

            }
            // For example, with no note, titleHeight is 150 + 120 = 270.
            titleHeight = EvlerioBaseContainer.PRINT_TITLE_BOX_HEIGHT + infoNoteHeight;

            maxx = maxx + EvlerioBaseContainer.PRINT_MARGIN;
            maxy = maxy + EvlerioBaseContainer.PRINT_MARGIN;
            double imageRatio = 1.5;
            // Drawings narrower than 3:2 get the title box beside them (width + 400). Wider ones
            // get it below (height + titleHeight). Example: maxx 1020, maxy 820 gives a ratio of
            // 1.24, so the size becomes 1420 x 820.
            if (((maxx) * 1.0 / (maxy) * 1.0) < imageRatio)
            {
                printWidth = maxx + EvlerioBaseContainer.PRINT_TITLE_BOX_WIDTH;
                printHeight = maxy;
            }
            else
            {
                printWidth = maxx;
                printHeight = maxy + titleHeight;
            }

            // The page is then stretched to exactly 3:2. Continuing the example, 1420 / 820 =
            // 1.73, so the height becomes Convert.ToInt32(946.67), which is 947.
            if (printWidth * 1.0 / (printHeight * 1.0) < imageRatio)
            {
                printWidth = Convert.ToInt32(printHeight * imageRatio);
            }
            else
            {
                printHeight = Convert.ToInt32(printWidth / imageRatio);
            }

            // The size is snapped up to the first table width at least as large as the computed
            // width, e.g. 1420 becomes 1800 x 1200. Pages wider than 4500 keep their computed
            // size.
            if (EvlerioBaseContainer._containerPrintWdith != null)
            {
                for (int loop = 0; loop < EvlerioBaseContainer._containerPrintWdith.Length; loop++)
                {
                    if (printWidth <= EvlerioBaseContainer._containerPrintWdith[loop])
                    {
                        printWidth = EvlerioBaseContainer._containerPrintWdith[loop];
                        printHeight = EvlerioBaseContainer._containerPrintHeight[loop];
                        break;
                    }
                }
            }

            // At 96 dpi, one device-independent unit equals one pixel, so the sizes above are
            // pixel sizes.
            RenderTargetBitmap renderTarget = new RenderTargetBitmap(printWidth, printHeight, 96, 96, PixelFormats.Default);
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            Pen borderPen = new Pen(Brushes.Black, 5);
            Pen titleRowPen = new Pen(Brushes.Black, 3);

            // The white page with a 5-wide black border is drawn first, so the canvas renders on
            // top of it.
            using (drawingContext)
            {
                RectangleGeometry rectGeometry = new RectangleGeometry(new Rect(0, 0, printWidth, printHeight));
                GeometryDrawing gd = new GeometryDrawing(Brushes.White, borderPen, rectGeometry);
                drawingContext.DrawDrawing(gd);
            }

            // Render order matters: page first, then the canvas, then the title block, so the
            // block covers whatever lies in the bottom-right corner.
            renderTarget.Render(drawingVisual);
            renderTarget.Render(this._containerCanvas);

            drawingVisual = new DrawingVisual();
            drawingContext = drawingVisual.RenderOpen();
            using (drawingContext)
            {
                // The title block is anchored to the bottom-right corner. Its Project, Drawing and
                // Date rows are each 40 high and start at its top, and the note area takes the
                // rest.
                RectangleGeometry rectGeometry = new RectangleGeometry(new Rect(printWidth - PRINT_TITLE_BOX_WIDTH, printHeight - titleHeight, PRINT_TITLE_BOX_WIDTH, titleHeight));
                GeometryDrawing gd = new GeometryDrawing(Brushes.White, borderPen, rectGeometry);
                drawingContext.DrawDrawing(gd);
                LineGeometry lineGeometry = new LineGeometry(new Point(printWidth - PRINT_TITLE_BOX_WIDTH, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT), new Point(printWidth, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT));
                gd = new GeometryDrawing(Brushes.White, titleRowPen, lineGeometry);
                drawingContext.DrawDrawing(gd);
                lineGeometry = new LineGeometry(new Point(printWidth - PRINT_TITLE_BOX_WIDTH, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT + PRINT_TITLE_DRAWING_HEIGHT), new Point(printWidth, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT + PRINT_TITLE_DRAWING_HEIGHT));
                gd = new GeometryDrawing(Brushes.White, titleRowPen, lineGeometry);
                drawingContext.DrawDrawing(gd);
                lineGeometry = new LineGeometry(new Point(printWidth - PRINT_TITLE_BOX_WIDTH, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT + PRINT_TITLE_DRAWING_HEIGHT + PRINT_TITLE_DATE_HEIGHT), new Point(printWidth, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT + PRINT_TITLE_DRAWING_HEIGHT + PRINT_TITLE_DATE_HEIGHT));
                gd = new GeometryDrawing(Brushes.White, titleRowPen, lineGeometry);
                drawingContext.DrawDrawing(gd);


                // Row labels are 10-point blue text placed 3 below each row's top. The values
                // further down are 24-point text placed 15 below.
                FormattedText projectHeader = new FormattedText("Project:", cultureInfo, FlowDirection.LeftToRight, typeFace, 10, Brushes.Blue);
                drawingContext.DrawText(projectHeader, new Point(printWidth - PRINT_TITLE_BOX_WIDTH + 5, printHeight - titleHeight + 3));
                FormattedText drawingHeader = new FormattedText("Drawing:", cultureInfo, FlowDirection.LeftToRight, typeFace, 10, Brushes.Blue);
                drawingContext.DrawText(drawingHeader, new Point(printWidth - PRINT_TITLE_BOX_WIDTH + 5, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT + 3));
                FormattedText dateHeader = new FormattedText("Date:", cultureInfo, FlowDirection.LeftToRight, typeFace, 10, Brushes.Blue);
                drawingContext.DrawText(dateHeader, new Point(printWidth - PRINT_TITLE_BOX_WIDTH + 5, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT + PRINT_TITLE_DRAWING_HEIGHT + 3));
                FormattedText noteHeader = new FormattedText("Note:", cultureInfo, FlowDirection.LeftToRight, typeFace, 10, Brushes.Blue);
                drawingContext.DrawText(noteHeader, new Point(printWidth - PRINT_TITLE_BOX_WIDTH + 5, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT + PRINT_TITLE_DRAWING_HEIGHT + PRINT_TITLE_DATE_HEIGHT + 3));

                // The footer line is drawn 12 above the bottom edge, inside the note area.
                FormattedText pt = new FormattedText("Generated by " + EvlerioSystemSettings._companyName + " " + EvlerioSystemSettings._applicationOfficalName, cultureInfo, FlowDirection.LeftToRight, typeFace, 10, Brushes.Gray);
                drawingContext.DrawText(pt, new Point(printWidth - PRINT_TITLE_BOX_WIDTH + 5, printHeight - 12));

                if ((this._projectContainer.GetProjectDescription() != null) && (this._projectContainer.GetProjectDescription() != string.Empty))
                {
                    pt = new FormattedText(this._projectContainer.GetProjectDescription(), cultureInfo, FlowDirection.LeftToRight, typeFace, 24, Brushes.Black);
                    pt.MaxTextWidth = 385;
                    pt.MaxLineCount = 1;

                    drawingContext.DrawText(pt, new Point(printWidth - PRINT_TITLE_BOX_WIDTH + 10, printHeight - titleHeight + 15));
                }

                if ((defaultFilename != null) && (defaultFilename != string.Empty))
                {
                    pt = new FormattedText(defaultFilename, cultureInfo, FlowDirection.LeftToRight, typeFace, 24, Brushes.Black);
                    pt.MaxTextWidth = 385;
                    pt.MaxLineCount = 1;

                    drawingContext.DrawText(pt, new Point(printWidth - PRINT_TITLE_BOX_WIDTH + 10, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT + 15));
                }

                // DateTime.Now.ToString() uses the current culture's format, not the en-US culture
                // used to shape the text.
                pt = new FormattedText(DateTime.Now.ToString(), cultureInfo, FlowDirection.LeftToRight, typeFace, 24, Brushes.Black);
                pt.MaxTextWidth = 385;
                pt.MaxLineCount = 1;

                drawingContext.DrawText(pt, new Point(printWidth - PRINT_TITLE_BOX_WIDTH + 10, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT + PRINT_TITLE_DRAWING_HEIGHT + 15));


                // infoNote is built only when the note is non-empty, so this guard matches the
                // measurement step above.
                if ((this._projectContainer.GetProjectNote() != null) && (this._projectContainer.GetProjectNote() != string.Empty) && (infoNote != null))
                {
                    drawingContext.DrawText(infoNote, new Point(printWidth - PRINT_TITLE_BOX_WIDTH + 10, printHeight - titleHeight + PRINT_TITLE_PROJECT_HEIGHT + PRINT_TITLE_DRAWING_HEIGHT + PRINT_TITLE_DATE_HEIGHT + 15));
                }
            }
            renderTarget.Render(drawingVisual);

            JpegBitmapEncoder myEncoder = new JpegBitmapEncoder();
            myEncoder.Frames.Add(BitmapFrame.Create(renderTarget));
            // FileMode.Create truncates or creates the file, which the dialog already made sure
            // does not exist.
            FileStream fs = File.Open(saveFilename, FileMode.Create);
            myEncoder.Save(fs);
            fs.Close();

            return true;
        }
        #endregion


        #region Get/Set Functions

        /// <summary>
        /// The size is always stored, but the canvases change only after
        /// InstantiateChildComponentUI. Before that, the values are applied when the canvas is
        /// built.
        /// </summary>
        public void SetContainerSize(uint width, uint height)
        {
            this._container_width = width;
            this._container_height = height;

            if (!this._containerInstantiated)
            {
                return;
            }

            if (this._containerCanvas != null)
            {
                this._containerCanvas.Width = this._container_width;
                this._containerCanvas.Height = this._container_height;
            }

            // The editor canvas only grows and never shrinks. For example, with an editor width of
            // 2000, a container width of 1500 leaves it alone and 2500 widens it. An editor canvas
            // with no explicit Width (NaN) fails the comparison and is left unchanged.
            if (this._editorCanvas != null)
            {
                if (this._editorCanvas.Width < this._container_width)
                {
                    this._editorCanvas.Width = this._container_width;

                }
                if (this._editorCanvas.Height < this._container_height)
                {
                    this._editorCanvas.Height = this._container_height;
                }
            }
        }

        /// <summary>
        /// The state goes to the container first and then to each child. The background is
        /// recomputed afterwards, because the tile depends on the new editing state.
        /// </summary>
        public override void SetEditingState(bool edit)
        {
            base.SetEditingState(edit);

            foreach (EvlerioBaseObject component in this._componentList)
            {
                if (component != null)
                {
                    ((EvlerioComponent)component).SetEditingState(edit);
                }
            }

            if (this._containerCanvas != null)
            {
                if (_showTileBackground)
                {
                    this._containerCanvas.Background = this._editing && !this._controlling && !this._readOnly ? EvlerioBaseContainer._tileImageBrush : this._editorCanvas.Background;
                }
                else
                {
                    this._containerCanvas.Background = null;
                }
            }
        }

        /// <summary>
        /// Controlling mode is pushed to every child, and the background follows the same editing,
        /// controlling and read-only rule as elsewhere.
        /// </summary>
        public override void SetControllingState(bool control)
        {
            base.SetControllingState(control);

            foreach (EvlerioBaseObject component in this._componentList)
            {
                if (component != null)
                {
                    ((EvlerioComponent)component).SetControllingState(control);
                }
            }

            if (this._containerCanvas != null)
            {
                this._containerCanvas.Background = this._editing && !this._controlling && !this._readOnly ? EvlerioBaseContainer._tileImageBrush : this._editorCanvas.Background;
            }

        }

        public override void SetModifyState(bool modify)
        {
            base.SetModifyState(modify);

            foreach (EvlerioBaseObject component in this._componentList)
            {
                if (component != null)
                {
                    ((EvlerioComponent)component).SetModifyState(modify);
                }
            }
        }

        /// <summary>
        /// Read-only state reaches every direct child, so LoadXML and later toggles leave the
        /// children matching the container.
        /// </summary>
        public override void SetReadOnlyState(bool readOnly)
        {
            base.SetReadOnlyState(readOnly);

            foreach (EvlerioComponent component in this._componentList)
            {
                if (component != null)
                {
                    if (component != null)
                    {
                        component.SetReadOnlyState(readOnly);
                    }
                }
            }
        }
        #endregion


        #region Drag & Drop / Component Add / Destroy

        /// <summary>
        /// The central entry point for new children. The canvas step and its ADD undo entry happen
        /// only when a canvas exists and does not already hold the component, so components loaded
        /// before the UI exists record no undo. The list step skips duplicates.
        /// </summary>
        protected virtual void addComponent(EvlerioComponent component)
        {
            if ((this._containerCanvas != null) && (!this._containerCanvas.Children.Contains(component)))
            {
                // Each add opens its own undo group, so undoAction's ADD branch can remove exactly
                // this component.
                this.PushUndoBufferStart();
                this.PushUndoBuffer(component, UndoActionDefinition.ADD);
                this._containerCanvas.Children.Add(component);
            }
            if (this._componentList != null && (!this._componentList.Contains(component)))
            {
                this._componentList.Add(component);
            }

            // Post-increment: the first component gets 0, the next 1, and so on, so the latest
            // addition is always on top.
            component.SetComponentZIndex(_maxZIndex++);
 
            // These subscriptions route every child event (selection, modification, deletion,
            // resize, copy, undo) into this container. removeComponent undoes them.
            component.ObjectSelected += new ObjectSelectedEventHandler(childComponentSelectedHandler);
            component.ObjectMultiSelected += new ObjectSelectedEventHandler(childComponentMultiSelectedHandler);
            component.ObjectToggleSelected += new ObjectSelectedEventHandler(childComponentToggleSelectedHandler);
            component.ObjectSpecialSelected += new ObjectSelectedEventHandler(childComponentSpecialSelectedHandler);
            component.ObjectSpecialActionRequest += new ObjectSelectedEventHandler(childComponentSpecialActionRequestHandler);
            component.ObjectModified += new ObjectSelectedEventHandler(childComponentModifiedHandler);
            component.ObjectDeleted += new ObjectSelectedEventHandler(childComponentDeletedHandler);
            component.ObjectDeleteRequest += new ObjectDeleteRequestHandler(childComponent_ObjectDeleteRequestHandler);
            component.ObjectResizeRequest += new ObjectSelectedEventHandler(childComponentReSizeHandler);
            component.ComponentCopy += new ObjectSelectedEventHandler(childComponentCopyHandler);
            component.ObjectUndoRequest += new ObjectUndoEventHandler(childComponentObjectUndoHandler);

            if (component is EvlerioConnectivityComponent)
            {
                ((EvlerioConnectivityComponent)component).ComponentLinkCreated += new ComponentLinkCreatedEventHandler(childComponentLinkCreatedHandler);
                ((EvlerioConnectivityComponent)component).ComponentLinkDeleted += new ComponentLinkDeletedEventHandler(childComponentLinkDeletedHandler);
                ((EvlerioConnectivityComponent)component).ComponentLinkTypeChangeRequest += new LinkTypeChangeRequestHandler(childComponentLinkTypeChangeRequestHandler);
            }

            if (component is BaseControl)
            {
                ((BaseControl)component).PageRequest += new PageRequestHandler(childComponentPageRequestHandler);

            }

            if (component is PanelContainer)
            {
                ((PanelContainer)component).PageRequest += new PageRequestHandler(childComponentPageRequestHandler);

            }
            
            // Extension hook, empty in this class. It runs after every add so that subclasses can
            // re-lay out.
            this.SpecialReconstructContainerAfterResizeAndMove();

        }

        /// <summary>
        /// A component is accepted only if its drag type equals one of _supportedComponentDropType.
        /// With a null array, every component is rejected. message is written only on rejection.
        /// </summary>
        protected virtual bool allowComponentAdd(EvlerioComponent comp, ref string message)
        {
            for (int loop = 0; (this._supportedComponentDropType != null) && (loop < this._supportedComponentDropType.Length); loop++)
            {
                if (this._supportedComponentDropType[loop] == comp.GetComponentDragType())
                {
                    return true;
                }
            }

            message = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.ERR_PROJ_INVALID_OBJECT_IN_PROJECT), comp.GetComponentDescription());
            return false;
        }


        /// <summary>
        /// Two modes: with a null component, a new one is created from sourceObj's type and filled
        /// by cloning sourceObj. Otherwise the given component is used as it is. Either way it is
        /// initialized, positioned, added and selected.
        /// </summary>
        protected virtual void createDropComponent(EvlerioBaseObject sourceObj, EvlerioComponent component, int startX, int startY)
        {
            if (component == null)
            {

                if (sourceObj == null)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioBaseContainer->createDropComponent: Null object to be create");
                    return;
                }
                
                UInt32 objtype = (UInt32)sourceObj.GetEvlerioObjectType();
                component = (EvlerioComponent)ComponentFactory.CreateComponent(_projectContainer, (EvlerioObjectType)objtype);


                sourceObj.EvlerioObjectClone(component);
            }

            component.Initialize(this, this._containerIDChecker, this._containerNameChecker, this._containerLinkChecker);

            // round to 10  ;  45 --> 40, 54 --> 50 etc. (10 x (int)(x/10))
            {
                // startX and startY are added to the component's own position. For group drops the
                // start is the drop point minus the group's top-left, which keeps the parts'
                // relative layout.
                int temp_x = startX + component.Get_X();
                int temp_y = startY + component.Get_Y();
                // Integer division truncates toward zero, so negative positions round up toward
                // zero, e.g. -45 becomes -40.
                temp_x = 10 * (temp_x / 10);
                temp_y = 10 * (temp_y / 10);
                component.SetPosition(temp_x, temp_y);
            }

            component.InitializeUIParent(this._containerCanvas);
            component.SetEditingState(this._editing);

            this.addComponent(component);

            // selectObject refreshes the property editor unless the caller set _selectingObject to
            // batch several drops.
            this.selectObject(component);
        }

        #endregion


        #region Delete / Move / Copy / Paste Object


        /// <summary>
        /// Maps a size to its preset label. It returns null when no presets are defined, the label
        /// whose width and height both match, or "Custom Size". _allowedWidth and _allowedHeight
        /// are read at the same index as the labels, so all three arrays must be the same length.
        /// </summary>
        private string convertWidthHeightToString(uint width, uint height)
        {
            if ((this._allowedWidthHeightString == null) || (this._allowedWidthHeightString.Count() <= 0))
            {
                return null;
            }

            for (int loop = 0; loop < this._allowedWidthHeightString.Count(); loop++)
            {
                if ((width == _allowedWidth[loop]) && (height == _allowedHeight[loop]))
                {
                    return _allowedWidthHeightString[loop];
                }
            }

            return EvlerioBaseContainer.CONTAINER_CUSTOM_SIZE;
        }

        /// <summary>
        /// An unknown label or missing presets leave width and height untouched.
        /// UpdatePropertyAtributes passes zeros, so an unmatched label there sets the size to 0 x
        /// 0.
        /// </summary>
        private void convertStringToWidthHeight(string whString, ref uint width, ref uint height)
        {
            if ((this._allowedWidthHeightString == null) || (this._allowedWidthHeightString.Count() <= 0))
            {
                return;
            }

            for (int loop = 0; loop < this._allowedWidthHeightString.Count(); loop++)
            {
                if (this._allowedWidthHeightString[loop] == whString)
                {
                    width = _allowedWidth[loop];
                    height = _allowedHeight[loop];
                    return;
                }
            }
        }

        /// <summary>
        /// Copy selected object to global copy buffer
        /// </summary>
        private void copySelectedComponents()
        {

            // The copy buffer is static, so a copy in one container can be pasted into another.
            // Each copy is a new factory object that has the original's state cloned into it.
            EvlerioBaseObject copyEvlerioObj;

            EvlerioBaseContainer._globalCopyBuffer.Clear();
            // Every new copy resets the paste cascade, so the first paste lands 20 from the
            // originals.
            this._pasteLocationOffset = EvlerioBaseContainer.PASTE_LOCATION_OFFSET;

            foreach (EvlerioBaseObject obj in this._selectedObjects)
            {
                if ((obj != null) && (obj is EvlerioComponent))
                {
                    // Physical-IO DSP components are never copied, and neither are links, since
                    // only components pass the check above.
                    if ((obj is DSPComponent) && (((DSPComponent)obj).GetIsPhysicalIO() == true))
                    {
                        continue;
                    }

                    copyEvlerioObj = ComponentFactory.CreateComponent(this._projectContainer, obj.GetEvlerioObjectType());

                    obj.EvlerioObjectClone(copyEvlerioObj);

                    // Connectivity components also clone their IO, so the copies carry the
                    // original connections for pasteComponents to remap.
                    if (copyEvlerioObj is EvlerioConnectivityComponent)
                    {
                        ((EvlerioConnectivityComponent)obj).EvlerioIOClone((EvlerioConnectivityComponent)copyEvlerioObj);
                    }

                    EvlerioBaseContainer._globalCopyBuffer.Add(copyEvlerioObj);
                }
            }
        }


        /// <summary>
        /// Create context menu for Component/Container right mouse button pop-up
        /// </summary>
        private MenuItem createPopupMenuItem(string label)
        {
            // The header text doubles as the item's identity: both menu handlers dispatch by
            // comparing Header with the label constants.
            MenuItem menuItem = new MenuItem();
            menuItem.Style = EvlerioWindowsUtility.GetMenuItemStyle();

            this._popupStack.Children.Add(menuItem);
            menuItem.Header = label;
            menuItem.VerticalContentAlignment = VerticalAlignment.Center;

            menuItem.Click += new RoutedEventHandler(popupMenuHandler);
            // Right-button release on an item runs the same action as a click, through a handler
            // with the same dispatch.
            menuItem.MouseRightButtonUp += new MouseButtonEventHandler(popupMenuRightButtonUpHandler);

            return menuItem;
        }

        /// <summary>
        /// Delete selected object
        /// </summary>
        private void deleteSelectedObject()
        {
            // Components and links go into separate lists first, because removeComponent and
            // deSelectObject change _selectedObjects, and changing an ArrayList while it is being
            // enumerated throws.
            ArrayList deleteCompList = new ArrayList();
            ArrayList deleteLinkList = new ArrayList();

            // Deletion happens only in unlocked edit mode. Pressing Delete or using the menu in
            // any other state does nothing.
            if (!this._editing || this._controlling || this._readOnly)
            {
                return;
            }

            
            if ((this._selectedObjects == null) || (this._selectedObjects.Count <= 0))
            {
                return;
            }
            

            // All deletions form one multi-object undo group, so a single undo restores everything
            // that was deleted together.
            this.PushUndoBufferMultiObjectStart();

            foreach (EvlerioBaseObject obj in this._selectedObjects)
            {
                if (obj != null)
                {
                    if (obj is EvlerioComponent)
                    {
                        // Physical-IO DSP components stay even when they are selected. Copy skips
                        // them too.
                        if ((obj is DSPComponent) && (((DSPComponent)obj).GetIsPhysicalIO() == true))
                        {
                            continue;
                        }
                        deleteCompList.Add(obj);
                    }
                    else if (obj is EvlerioLink)
                    {
                        deleteLinkList.Add((EvlerioLink)obj);
                    }
                }
            }

            // Links are disconnected before components are removed, so explicitly selected links
            // go first and removeComponent's own DisconnectIO handles the rest.
            if (deleteLinkList.Count > 0)
            {
                foreach (EvlerioLink link in deleteLinkList)
                {
                    link.DisconnectIO();
                }
            }

            if (deleteCompList.Count > 0)
            {
                foreach (EvlerioComponent component in deleteCompList)
                {
                    this.removeComponent(component);
                    this.deSelectObject(component);
                }
                // The property editor is refreshed only when components were removed. Deleting
                // only links leaves it as it was.
                this.refreshPropertyEditor();
            }

            this.StopUndoBufferMultiObject();
            this.SpecialReconstructContainerAfterResizeAndMove();
            base.invokeObjectModifiedCallback();
        }

        /// <summary>
        /// Changes the type of every selected link inside one undo group. Selected components are
        /// ignored. It does nothing outside unlocked edit mode or with an empty selection.
        /// </summary>
        private void retypeSelectedLink(EvlerioLinkType type)
        {

            if (!this._editing || this._controlling || this._readOnly)
            {
                return;
            }


            if ((this._selectedObjects == null) || (this._selectedObjects.Count <= 0))
            {
                return;
            }

            this.PushUndoBufferMultiObjectStart();

            foreach (EvlerioBaseObject obj in this._selectedObjects)
            {
                if ((obj != null) && (obj is EvlerioLink))
                {
                    ((EvlerioLink)obj).RetypeLink(type);
                }
            }

            this.StopUndoBufferMultiObject();
            base.invokeObjectModifiedCallback();
        }

        /// <summary>
        /// Put a EvlerioTreeObject into select list. When select list is not empty, it open a property editor
        /// </summary>
        protected void selectObject(EvlerioBaseObject xobject)
        {

            // Objects that are already selected are ignored. When _selectingObject is false, this
            // call owns the refresh and runs it once. When a caller has already set the flag, the
            // refresh is skipped so that a batch refreshes only once, e.g. three pasted components
            // cause one refresh instead of three.
            bool needRefreshPropertyEditor = false;

            if (!this._selectedObjects.Contains(xobject))
            {
                if (!this._selectingObject)
                {
                    needRefreshPropertyEditor = true;
                    this._selectingObject = true;
                }

                this._selectedObjects.Add(xobject);
                xobject.SetSelectState(true);


                if (needRefreshPropertyEditor)
                {
                    this.refreshPropertyEditor();
                    this._selectingObject = false;
                }
            }

        }

        /// <summary>
        /// Toggle EvlerioTreeObject select state. 
        /// </summary>
        private void toggleSelectObject(EvlerioBaseObject xobject)
        {

            // Flips membership and the visual select state, then always refreshes, because
            // toggling is a single user action and not a batch.
            if (!this._selectedObjects.Contains(xobject))
            {
                this._selectedObjects.Add(xobject);
                xobject.SetSelectState(true);
            }
            else
            {
                this._selectedObjects.Remove(xobject);
                xobject.SetSelectState(false);
            }

            this.refreshPropertyEditor();
        }

        /// <summary>
        /// Clear all selected EvlerioTreeObject
        /// </summary>
        private void deSelectAllObject()
        {
            // Clears both the object and IO selections and their visual state. It does not refresh
            // the property editor, so callers that need the editor updated call
            // refreshPropertyEditor themselves.
            foreach (EvlerioBaseObject obj in this._selectedObjects)
            {
                if (obj != null)
                {
                    obj.SetSelectState(false);
                }
            }

            this._selectedObjects.Clear();

            foreach (EvlerioBaseObject obj in this._selectedIOs)
            {
                if (obj != null)
                {
                    obj.SetSelectState(false);
                }
            }

            this._selectedIOs.Clear();
        }

        /// <summary>
        /// Deselct a EvlerioTreeObject
        /// </summary>
        private void deSelectObject(EvlerioBaseObject xobject)
        {
            // Removes only the list entry and does not call SetSelectState. It is used for objects
            // that are being removed or deleted anyway.
            if (this._selectedObjects.Contains(xobject))
            {
                this._selectedObjects.Remove(xobject);
            }
        }


        protected void hidePopupMenu()
        {
            // Closing is safe to call before the popup exists, which happens before
            // InstantiateChildComponentUI.
            if (this._containerPopupMenu != null)
            {
                this._containerPopupMenu.IsOpen = false;
            }
        }

        private EvlerioComponent locateComponent(uint id)
        {
            // Returns the first direct child whose component ID matches, or null. Undo uses it to
            // find the live object that receives a stored copy's state.
            EvlerioComponent component;
            foreach (EvlerioComponent comp in this._componentList)
            {
                if ((comp != null) && (comp.GetObjectComponentID() == id))
                {
                    component = comp;
                    return component;
                }
            }
            return null;
        }
        private EvlerioLink locateLink(uint id)
        {
            // Links are owned by connectivity components, so each one is asked in turn. The first
            // link found is returned.
            EvlerioLink link;

            foreach (EvlerioComponent comp in this._componentList)
            {
                if ((comp != null) && (comp is EvlerioConnectivityComponent))
                {
                    link = ((EvlerioConnectivityComponent)comp).LocateLink(id);
                    if (link != null)
                    {
                        return link;
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Paste EvlerioTreeComponent(s) from global copy buffer
        /// </summary>
        private void pasteComponents()
        {
            // Pastes the static copy buffer into this container. It runs only in unlocked edit
            // mode and always clears the current selection first, even when the buffer turns out
            // to be empty.
            int newx, newy;
            EvlerioComponent newcomp;

            UInt16[] oldIDCompArray;
            UInt16[] newIDCompArray;

            int idArraySize = 0;
            

            ArrayList pastedComponents = new ArrayList();
            string message = null;
            
            if (!this._editing || this._controlling || this._readOnly)
            {
                return;
            }

            this.deSelectAllObject();

            if ((EvlerioBaseContainer._globalCopyBuffer == null) || (EvlerioBaseContainer._globalCopyBuffer.Count <= 0))
            {
                return;
            }


            // The whole paste is one multi-object undo group.
            this.PushUndoBufferMultiObjectStart();


            // The two arrays pair each copied component's old ID with its pasted twin's new ID at
            // the same index. Only the first idArraySize entries are filled.
            oldIDCompArray = new UInt16[EvlerioBaseContainer._globalCopyBuffer.Count];
            newIDCompArray = new UInt16[EvlerioBaseContainer._globalCopyBuffer.Count];
            idArraySize = 0;
            foreach (EvlerioBaseObject copyObj in EvlerioBaseContainer._globalCopyBuffer)
            {

                // make a new component and copy the content of the global copy buffer
                newcomp = (EvlerioComponent)ComponentFactory.CreateComponent(_projectContainer, copyObj.GetEvlerioObjectType());
                // Each paste clones from the buffer into a new object, so the buffer stays
                // unchanged and can be pasted again.
                copyObj.EvlerioObjectClone(newcomp);

                // Every rejected item shows its own warning, so a buffer with several disallowed
                // items gives several message boxes.
                if (allowComponentAdd(newcomp, ref message))
                {

                    if (copyObj is EvlerioConnectivityComponent)
                    {
                        ((EvlerioConnectivityComponent)copyObj).EvlerioIOClone((EvlerioConnectivityComponent)newcomp);
                    }

                    // The old ID is stored before Initialize. If Initialize fails, idArraySize
                    // does not advance and the next item overwrites this slot, which keeps the two
                    // arrays aligned.
                    oldIDCompArray[idArraySize] = copyObj.GetObjectComponentID();

                    if (!newcomp.Initialize(this, this._containerIDChecker, this._containerNameChecker, this._containerLinkChecker))
                    {
                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, " EvlerioBaseContainer->pasteComponents: error in initializing child component");
                        continue;
                    }

                    newIDCompArray[idArraySize++] = newcomp.GetObjectComponentID();

                    // move to new position
                    newx = newcomp.Get_X() + (int)this._pasteLocationOffset;
                    // The offset grows with each paste: 20 on the first paste after a copy, 40 on
                    // the second, and so on, so repeated pastes step down and right.
                    newy = newcomp.Get_Y() + (int)this._pasteLocationOffset;
                    newcomp.SetPosition(newx, newy);

                    newcomp.InitializeUIParent(this._containerCanvas);
                    this.addComponent(newcomp);
                    pastedComponents.Add(newcomp);
                }
                else
                {
                    EvlerioWindowsUtility.ShowWarningMessageBox(message);
                }

            }


            // remap IO
            foreach (EvlerioComponent pasteComp in pastedComponents)
            {
                // Rewrites the copied IO references from old IDs to new ones, so links between
                // pasted components point at the copies and not at the originals.
                if (pasteComp is EvlerioConnectivityComponent)
                {
                    ((EvlerioConnectivityComponent)pasteComp).RemapIOComponentID(oldIDCompArray, newIDCompArray);
                }
            }

            foreach (EvlerioComponent pasteComp in pastedComponents)
            {
                // Reconnects only against the pasted components, so links to components outside
                // the paste are not resolved here.
                if ((pasteComp != null) && (pasteComp is EvlerioConnectivityComponent))
                {
                    ((EvlerioConnectivityComponent)pasteComp).ReconnectIO(pastedComponents);
                }
            }

            // Selection is batched: selectObject skips its own refresh while the flag is set, and
            // one refresh follows below.
            this._selectingObject = true;
            foreach (EvlerioComponent pasteComp in pastedComponents)
            {
                if (pasteComp != null)
                {
                    this.selectObject(pasteComp);
                }
            }
            this._selectingObject = false;


            // Move the paste offset for next paste
            this._pasteLocationOffset += EvlerioBaseContainer.PASTE_LOCATION_OFFSET;

            // The property editor is refreshed once for the whole pasted selection.
            this.refreshPropertyEditor();
            base.invokeObjectModifiedCallback();

            this.StopUndoBufferMultiObject();

            this.SpecialReconstructContainerAfterResizeAndMove();
        }

        private void reconnectComponentIO()
        {
            // Each connectivity component resolves its IO against the full child list.
            // Initialization runs this after every child exists.
            if (this._componentList != null)
            {
                foreach (EvlerioComponent component in this._componentList)
                {
                    if ((component != null) && (component is EvlerioConnectivityComponent))
                    {
                        ((EvlerioConnectivityComponent)component).ReconnectIO(this._componentList);
                    }
                }
            }
        }

        /// <summary>
        /// Force refresh all component
        /// Normally used when multiple child component are selected thus refresh normally may not be triggerd
        /// </summary>
        private void refreshComponents()
        {
            // Forces every child to refresh, regardless of selection. The popup's Refresh item
            // calls this, and that item is enabled only when nothing is selected.
            foreach (EvlerioComponent comp in this._componentList)
            {
                if (comp != null)
                {
                    comp.RefreshObject();
                }
            }
        }

        /// <summary>
        /// Fill the property editor by refering to the _selectedObject list
        /// Not, selected object are not necessary the same type
        /// </summary>
        private void refreshPropertyEditor()
        {

            // Fills the shared static property list from the selection. Components take priority
            // over links, so links are ignored whenever any component is selected. With neither,
            // the container's own properties are shown.
            ArrayList selectedObjectAndLinks = new ArrayList();
            bool objectExisted = false;

            // The list is static and shared by all containers, so it is cleared before any
            // attributes are loaded.
            _propertyList.ClearAllProperty();

            // Component Selected?
            if ((this._selectedObjects != null) && (this._selectedObjects.Count > 0))
            {
                // check consistence
                foreach (EvlerioBaseObject obj in this._selectedObjects)
                {
                    if ((obj != null) && (obj is EvlerioComponent))
                    {
                        objectExisted = true;
                        obj.LoadPropertyAttributes(_propertyList);
                        selectedObjectAndLinks.Add(obj);
                    }
                }

                // No component but link?
                if (objectExisted == false)
                {
                    // This pass runs only when no component was found, so a mixed selection edits
                    // only its components.
                    foreach (EvlerioBaseObject obj in this._selectedObjects)
                    {
                        if ((obj != null) && (obj is EvlerioLink))
                        {
                            objectExisted = true;
                            obj.LoadPropertyAttributes(_propertyList);
                            selectedObjectAndLinks.Add(obj);
                        }
                    }
                }


                //Only if a component or link is selected would the property dialog be show
                if (objectExisted)
                {
                    NewPropertyEditor.SetPropertyEditingObject(selectedObjectAndLinks);
                    NewPropertyEditor.LoadPropertyAttributes(_propertyList);
                    // Returning here skips SpecialReconstructContainerAfterResizeAndMove. That
                    // hook runs only on the container-properties path below.
                    return;
                }
            }

            // The container itself becomes the editing target when nothing usable is selected.
            selectedObjectAndLinks.Add(this);

            this.LoadPropertyAttributes(_propertyList);

            NewPropertyEditor.SetPropertyEditingObject(selectedObjectAndLinks);
            NewPropertyEditor.LoadPropertyAttributes(_propertyList);

            this.SpecialReconstructContainerAfterResizeAndMove();
        }

        /// <summary>
        /// Undoes addComponent. The canvas step disconnects IO, records a DELETE undo group,
        /// removes the component and frees its name; undoAction's DELETE branch later calls SetName
        /// to take the name again. The list step and the unsubscriptions happen whether or not it
        /// was on a canvas.
        /// </summary>
        protected virtual void removeComponent(EvlerioComponent component)
        {
            if ((this._containerCanvas != null) && (this._containerCanvas.Children.Contains(component)))
            {
                if (component is EvlerioConnectivityComponent)
                {
                    ((EvlerioConnectivityComponent)component).DisconnectIO();
                }
                this.PushUndoBufferStart();
                this.PushUndoBuffer(component, UndoActionDefinition.DELETE);
                // The component is removed from the canvas before PreDeleteCleanup and FreeName
                // run.
                this._containerCanvas.Children.Remove(component);
                component.PreDeleteCleanup();
                component.FreeName();
            }
            if (this._componentList != null && (this._componentList.Contains(component)))
            {
                this._componentList.Remove(component);
            }

            // Handlers are removed so a deleted component that stays in the undo buffer no longer
            // drives this container.
            component.ObjectSelected -= new ObjectSelectedEventHandler(childComponentSelectedHandler);
            component.ObjectMultiSelected -= new ObjectSelectedEventHandler(childComponentMultiSelectedHandler);
            component.ObjectToggleSelected -= new ObjectSelectedEventHandler(childComponentToggleSelectedHandler);
            component.ObjectSpecialSelected -= new ObjectSelectedEventHandler(childComponentSpecialSelectedHandler);
            component.ObjectSpecialActionRequest -= new ObjectSelectedEventHandler(childComponentSpecialActionRequestHandler);
            component.ObjectModified -= new ObjectSelectedEventHandler(childComponentModifiedHandler);
            component.ObjectDeleted -= new ObjectSelectedEventHandler(childComponentDeletedHandler);
            component.ObjectResizeRequest -= new ObjectSelectedEventHandler(childComponentReSizeHandler);
            component.ComponentCopy -= new ObjectSelectedEventHandler(childComponentCopyHandler);
            component.ObjectUndoRequest -= new ObjectUndoEventHandler(childComponentObjectUndoHandler);

            if (component is EvlerioConnectivityComponent)
            {
                ((EvlerioConnectivityComponent)component).ComponentLinkCreated -= new ComponentLinkCreatedEventHandler(childComponentLinkCreatedHandler);
                ((EvlerioConnectivityComponent)component).ComponentLinkDeleted -= new ComponentLinkDeletedEventHandler(childComponentLinkDeletedHandler);
                ((EvlerioConnectivityComponent)component).ComponentLinkTypeChangeRequest -= new LinkTypeChangeRequestHandler(childComponentLinkTypeChangeRequestHandler);

            }

            if (component is BaseControl)
            {
                ((BaseControl)component).PageRequest -= new PageRequestHandler(childComponentPageRequestHandler);
            }


            if (component is TouchPanelContainer)
            {
                ((TouchPanelContainer)component).PageRequest -= new PageRequestHandler(childComponentPageRequestHandler);

            }

            this.SpecialReconstructContainerAfterResizeAndMove();
        }


        /// <summary>
        /// POP Context menu if right mouse button is pressed
        /// </summary>
        private void showPopupMenu()
        {
            // Does nothing in controlling mode. Item states are recalculated on every open from
            // the copy buffer, the undo buffer and the selection.
            if (this._containerPopupMenu != null)
            {
                if (this._controlling)
                {
                    return;
                }

                this._containerPopupMenu.IsOpen = true;

                if (this._popupMenuPaste != null)
                {
                    // Paste is enabled when any container has copied something, because the buffer
                    // is shared by all containers.
                    this._popupMenuPaste.IsEnabled = (_globalCopyBuffer.Count == 0 ? false : true);
                }

                if (this._popupMenuUndo != null)
                {
                    this._popupMenuUndo.IsEnabled = !(this.IsUndoBufferEmpty());
                }

                if (this._popupMenuDelete != null)
                {
                    this._popupMenuDelete.IsEnabled = (this._selectedObjects != null && this._selectedObjects.Count > 0);
                }

                if (this._popupMenuCopy != null)
                {
                    this._popupMenuCopy.IsEnabled = (this._selectedObjects != null && this._selectedObjects.Count > 0);
                }

                if (this._popupMenuRefresh != null)
                {
                    // Refresh is offered only when nothing is selected. Delete and Copy need at
                    // least one selected object.
                    this._popupMenuRefresh.IsEnabled = (this._selectedObjects != null && this._selectedObjects.Count == 0);
                }
            }
        }
        #endregion


        #region UNDO

        private void undoAction()
        {
            UndoActionDefinition undoAction = UndoActionDefinition.UNDO_START;
            EvlerioBaseObject undoEvlerioObject = null;




            // _undoing marks the span during which undo entries are replayed. It is cleared after
            // the loop.
            this._undoing = true;


            this.PopUndoStart();

            // Entries are popped one by one until PopUndoBuffer returns false, and each is
            // reversed by its recorded action.
            while (PopUndoBuffer(ref undoAction, ref undoEvlerioObject))
            {
                if (undoEvlerioObject != null)
                {
                    switch (undoAction)
                    {
                        case UndoActionDefinition.ADD:
                            {
                                if (undoEvlerioObject is EvlerioComponent)
                                {
                                    // Undoing an ADD removes the component again through the
                                    // normal remove path.
                                    this.removeComponent((EvlerioComponent)undoEvlerioObject);
                                    base.invokeObjectModifiedCallback();
                                }
                                else if (undoEvlerioObject is EvlerioLink)
                                {
                                    ((EvlerioLink)undoEvlerioObject).DisconnectIO();
                                }

                                break;
                            }

                        case UndoActionDefinition.MODIFY:
                            {
                                EvlerioBaseObject refObject;
                                if (undoEvlerioObject is EvlerioComponent)
                                {
                                    // The stored object is not put back itself. Its state is
                                    // cloned into the live component found by ID, which is then
                                    // refreshed and selected.
                                    refObject = this.locateComponent(((EvlerioComponent)undoEvlerioObject).GetObjectComponentID());
                                    if (refObject != null)
                                    {
                                        undoEvlerioObject.EvlerioObjectClone(refObject);
                                        refObject.MarkUIModified();
                                        refObject.RefreshObject();
                                        selectObject(refObject);

                                    }
                                    else
                                    {
                                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("EvlerioBaseContainer->UndoAction: Cannot obtain object to undo. Object ID {0}", ((EvlerioComponent)undoEvlerioObject).GetObjectComponentID()));
                                    }
                                }
                                else if (undoEvlerioObject is EvlerioLink)
                                {
                                    // Links are found by link ID among all connectivity
                                    // components, then restored in the same way.
                                    refObject = this.locateLink(((EvlerioLink)undoEvlerioObject).GetLinkID());
                                    if (refObject != null)
                                    {
                                        undoEvlerioObject.EvlerioObjectClone(refObject);
                                        refObject.MarkUIModified();
                                        refObject.RefreshObject();
                                        selectObject(refObject);

                                    }
                                    else
                                    {
                                        EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("EvlerioBaseContainer->UndoAction: Cannot obtain object to undo. Link ID {0}", ((EvlerioLink)undoEvlerioObject).GetLinkID()));
                                    }
                                }

                                break;
                            }

                        case UndoActionDefinition.DELETE:
                            {

                                if (undoEvlerioObject is EvlerioComponent)
                                {
                                    // Re-adding gives the component a new, highest z-index, so a
                                    // restored component comes back on top, not at its old depth.
                                    this.addComponent((EvlerioComponent)undoEvlerioObject);
                                    ((EvlerioComponent)undoEvlerioObject).SetName(((EvlerioComponent)undoEvlerioObject).GetObjectName());
                                    base.invokeObjectModifiedCallback();
                                    this.selectObject(undoEvlerioObject);
                                }
                                else if (undoEvlerioObject is EvlerioLink)
                                {
                                    ((EvlerioLink)undoEvlerioObject).ReconnectIO(this._componentList);
                                    // The restored link is reconnected to the current children and
                                    // given UI only when a canvas exists.
                                    if (this._containerCanvas != null)
                                    {
                                        ((EvlerioLink)undoEvlerioObject).InstantiateUI(this._containerCanvas);
                                    }
                                }

                                break;
                            }

                        default:
                            {
                                // Entries with any other action are logged and skipped. The loop
                                // carries on with the rest.
                                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("EvlerioBaseContainer->UndoAction: Invalid action {0}. Cannot undo", undoAction));
                                break;
                            }
                    }
                }
            }

            this._undoing = false;

            this.SpecialReconstructContainerAfterResizeAndMove();

        }



        /// <summary>
        /// Hook for subclasses, empty here. It runs after add, remove, delete, paste, drop, undo,
        /// the end of a resize and container-property refreshes.
        /// </summary>
        public virtual void SpecialReconstructContainerAfterResizeAndMove()
        {
        }

        #endregion


        #region Invoke Callback
        protected void invokeContainerSelectedCallback()
        {
            // The event args carry this container's type, the container itself and its _selected
            // flag. The overload below passes ready-made args through unchanged.
            if (this.ContainerSelected != null)
            {
                EvlerioObjectEditingEventArgs args = new EvlerioObjectEditingEventArgs(this._evlerioObjectType, this, this._selected);
                this.ContainerSelected(this, args);
            }
        }

        protected void invokeContainerSelectedCallback(EvlerioObjectEditingEventArgs e)
        {
            if (this.ContainerSelected != null)
            {
                this.ContainerSelected(this, e);
            }
        }

        protected void invokeContainerClearRequestCallback()
        {
            if (this.ContainerClearRequest != null)
            {
                EvlerioObjectEditingEventArgs args = new EvlerioObjectEditingEventArgs(this._evlerioObjectType, this, this._selected);
                this.ContainerClearRequest(this, args);
            }
        }

        protected void invokeContainerClearRequestCallback(EvlerioObjectEditingEventArgs e)
        {
            if (this.ContainerClearRequest != null)
            {
                this.ContainerClearRequest(this, e);
            }
        }
        public void invokeContainerDestroyedCallback()
        {
            if (this.ContainerDestroyed != null)
            {
                EvlerioObjectEditingEventArgs args = new EvlerioObjectEditingEventArgs(this._evlerioObjectType, this, this._selected);
                this.ContainerDestroyed(this, args);
            }
        }

        public void invokeContainerDestroyedCallback(EvlerioObjectEditingEventArgs e)
        {
            if (this.ContainerDestroyed != null)
            {
                this.ContainerDestroyed(this, e);
            }
        }
#endregion


        #region Container Event Handler

#region GUI Handler
        /// <summary>
        /// Event when a component are drag into the Container Canvas
        /// </summary>
        private void container_DragEnterHandler(object sender, DragEventArgs e)
        {
            // The drag shows Copy only in unlocked edit mode, and only when the data offers at
            // least one supported format. The loop stops at the first match.
            IDataObject iData = e.Data;

            if (this._supportedComponentDropType == null)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            if (!this._editing || this._controlling || this._readOnly)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            int loop = 0;
            bool available = false;
            while ((loop < this._supportedComponentDropType.Length) && (available == false))
            {
                available = iData.GetDataPresent(this._supportedComponentDropType[loop]);
                loop++;
            }
            e.Effects = available ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Event when a componet are drop into the Contaier Canvas
        /// </summary>
        private void container_DropHandler(object sender, DragEventArgs e)
        {
            // Handles three payload kinds: a list of schematic objects dropped as a group, a
            // preset tree item that becomes a preset button, and a bare object type number.
            IDataObject iData;
            ArrayList alist;
            EvlerioComponent newcomp;
            EvlerioObjectType type;

            int boundLeft;
            int boundRight;
            int boundTop;
            int boundBottom;

            string warningMessage = null;
            bool presentWarned = false;

            // The sentinels make the first bounding box replace them. 999999 is a lower start
            // value than any real left or top, and 0 the start for right and bottom.
            boundLeft = 999999;
            boundTop = 999999;
            boundRight = 0;
            boundBottom = 0;

            presentWarned = false;
            
            iData = e.Data;

            if (this._supportedComponentDropType == null)
            {
                return;
            }


            if (!this._editing || this._controlling || this._readOnly)
            {
                return;
            }

            int loop = 0;
            bool available = false;
            while ((loop < this._supportedComponentDropType.Length) && (available == false))
            {
                available = iData.GetDataPresent(this._supportedComponentDropType[loop]);
                loop++;
            }

            if (available)
            {
                // The drop point is taken in container canvas coordinates, the same space as
                // component positions.
                Point p = e.GetPosition(this._containerCanvas);

                if (iData.GetDataPresent("EvlerioSchematicControlObject"))
                {
                    alist = (ArrayList)iData.GetData("EvlerioSchematicControlObject");                    

                    if (alist != null)
                    {

                        foreach (EvlerioBaseObject dropObj in alist)
                        {
                            // The group's bounding box is gathered first, so each part can be
                            // placed relative to the group's top-left corner.
                            if ((dropObj != null) && (dropObj is EvlerioComponent))
                            {
                                ((EvlerioComponent)dropObj).CalculateBoundingBox(ref boundLeft, ref boundTop, ref boundRight, ref boundBottom, false);
                            }
                        }


                        this.deSelectAllObject();
                        this._selectingObject = true;
                        foreach (EvlerioBaseObject dropObj in alist)
                        {
                            this._selectingObject = true;
                            // Only BaseControl objects from the group are created. Other entries
                            // in the list are ignored.
                            if ((dropObj != null) && (dropObj is BaseControl))
                            {
                                if (this.allowComponentAdd((EvlerioComponent)dropObj, ref warningMessage))
                                {

                                    // Example: group top-left (100, 50), drop at (400, 300), and a
                                    // part at (120, 70). The start is (300, 250), the part lands
                                    // at (420, 320), and it is already on the 10 grid.
                                    createDropComponent(dropObj, null, Convert.ToInt32(p.X) - boundLeft, Convert.ToInt32(p.Y) - boundTop);
                                }
                                else if (presentWarned == false)
                                {
                                    EvlerioWindowsUtility.ShowWarningMessageBox(warningMessage);
                                    // The warning is shown once per drop, however many parts are
                                    // rejected.
                                    presentWarned = true;
                                }
                            }
                        }

                        this._selectingObject = false;

                        base.invokeObjectModifiedCallback();
                        this.refreshPropertyEditor();
                    }
                }
                else if (iData.GetDataPresent("EvlerioPresetTreeItem"))
                {
                    UInt32 presetID;

                    // The preset ID is read from the EvlerioObjectID entry and passed to
                    // SetPresetID as a ushort, which keeps only its low 16 bits.
                    presetID = (UInt32)iData.GetData("EvlerioObjectID");

                    newcomp = (EvlerioComponent)ComponentFactory.CreateComponent(this._projectContainer, EvlerioObjectType.OBJECT_CONTROL_PRESET_BUTTON);

                    ((EvlerioPresetButton)newcomp).SetPresetID((ushort)presetID);

                    if (this.allowComponentAdd(newcomp, ref warningMessage))
                    {
                        this.deSelectAllObject();
                        // The checked button is passed as sourceObj with a null component, so
                        // createDropComponent builds a fresh button from its type and clones this
                        // one into it.
                        createDropComponent(newcomp, null, Convert.ToInt32(p.X), Convert.ToInt32(p.Y));

                        base.invokeObjectModifiedCallback();
                        this.refreshPropertyEditor();
                    }
                    else
                    {
                        EvlerioWindowsUtility.ShowWarningMessageBox(warningMessage);
                    }
                }
                else
                {
                    
                    UInt32 objID;

                    // The drag payload carries the object type number under "EvlerioObjectID". It
                    // is cast directly to EvlerioObjectType for the factory.
                    objID = (UInt32)iData.GetData("EvlerioObjectID");
                    // An unknown number still goes to the factory. What happens with an
                    // unsupported type depends on ComponentFactory.
                    type = (EvlerioObjectType)objID;

                    newcomp = (EvlerioComponent)ComponentFactory.CreateComponent(this._projectContainer, type);

                    if (this.allowComponentAdd(newcomp, ref warningMessage))
                    {
                        this.deSelectAllObject();
                        // Here the factory-made component itself is placed, unlike the preset
                        // branch, which clones a template.
                        createDropComponent(null, newcomp, Convert.ToInt32(p.X), Convert.ToInt32(p.Y));

                        base.invokeObjectModifiedCallback();
                        this.refreshPropertyEditor();
                    }
                    else
                    {
                        EvlerioWindowsUtility.ShowWarningMessageBox(warningMessage);
                    }

                }

                // ContainerSelected is raised for every drop that offered a supported format, even
                // when the component was rejected.
                this.invokeContainerSelectedCallback();

                this.SpecialReconstructContainerAfterResizeAndMove();

            }
        }


        /// <summary>
        /// Handler when mouse right button are pressed
        /// </summary>
        private void container_MouseRightButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Right-clicks are ignored in controlling mode. Otherwise the click point is recorded
            // and the menu is shown.
            if (this._controlling)
            {
                return;
            }

            Point p = e.GetPosition(this._containerCanvas);
            this._popup_x = Convert.ToInt32(p.X);
            this._popup_y = Convert.ToInt32(p.Y);

            // Closing before opening makes the popup, placed at MousePoint, reopen at the current
            // mouse position and not stay where it was.
            this.hidePopupMenu();
            this.showPopupMenu();
        }

        private void container_MouseRightButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Handler when mouse left button are pressed - Start of select of multiple objects
        /// </summary>
        private void container_MouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse keeps move and button-up events coming even if the pointer
            // leaves the canvas mid-drag. Mouse.Capture(null) on button-up releases it.
            Mouse.Capture(this._containerCanvas);

            // Only Ctrl on its own starts panning, because Modifiers must equal Control exactly.
            // The pan start uses the parent canvas, whose coordinates do not move with the panned
            // container.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                this._containerPan = true;
                this._panStartX = Convert.ToInt32(e.GetPosition(this._parentCanvas).X);
                this._panStartY = Convert.ToInt32(e.GetPosition(this._parentCanvas).Y);
            }
            else
            {
                // A plain click clears the selection and starts a zero-size rubber band at the
                // click point.
                this.deSelectAllObject();

                this._selectingMultiple = true;
                this._selectionRectangleX = Convert.ToInt32(e.GetPosition(this._containerCanvas).X);
                this._selectionRectangleY = Convert.ToInt32(e.GetPosition(this._containerCanvas).Y);
                this._selectionRectangleWidth = 0;
                this._selectionRectangleHeight = 0;

                // The rectangle is created lazily and discarded on button-up or mouse leave, so
                // each drag gets a new one. Z-index 1000000 keeps it above the components.
                if (this._selectionRectangle == null)
                {
                    this._selectionRectangle = new Rectangle();
                    this._selectionRectangle.StrokeThickness = 2;
                    this._selectionRectangle.Stroke = _selectionRectColor;
                    this._selectionRectangle.Fill = null;
                    this._containerCanvas.Children.Add(this._selectionRectangle);
                    Panel.SetZIndex(this._selectionRectangle, SELECT_RECT_ZINDEX);
                }
                this._selectionRectangle.Width = this._selectionRectangleWidth;
                this._selectionRectangle.Height = this._selectionRectangleHeight;
                Canvas.SetLeft(this._selectionRectangle, this._selectionRectangleX);
                Canvas.SetTop(this._selectionRectangle, this._selectionRectangleY);
            }
        }
        /// <summary>
        /// Handler when mouse is moving. Process for Select of multiple object and panning of container
        /// </summary>
        private void container_MouseMoveHandler(object sender, MouseEventArgs e)
        {
            // selecting multiple objects
            if (this._selectingMultiple)
            {
                // The offset from the drag start goes in as width and height. It can be negative
                // when dragging up or left, and uiThread_RectMouseEventHandler reads it back.
                this._rectMouseEventFilter.HandleMouseEvent(
                    0,
                    0,
                    Convert.ToInt32(e.GetPosition(this._containerCanvas).X) - this._selectionRectangleX,
                    Convert.ToInt32(e.GetPosition(this._containerCanvas).Y) - this._selectionRectangleY);
            }
            // panning the container
            else if (this._containerPan && this.PanRequest != null)
            {
                // Pan deltas are measured from the last applied pan point.
                // uiThread_PanMouseEventHandler advances that point, so each move sends only new
                // motion.
                this._panMouseEventFilter.HandleMouseEvent(
                    Convert.ToInt32(e.GetPosition(this._parentCanvas).X) - this._panStartX,
                    Convert.ToInt32(e.GetPosition(this._parentCanvas).Y) - this._panStartY,
                    0,
                    0);

            }
        }



        /// <summary>
        /// Handler when mouse left button is release. Exit multiple-object select and pan mode.
        /// </summary>
        private void container_MouseLeftButtonUpHandler(object sender, MouseButtonEventArgs e)
        {

            // The rectangle is normalized to a positive width and height. Example: start (200,
            // 150), width -80, height 30 gives reqx 120, reqw 80, reqy 150, reqh 30, which selects
            // (120, 150) to (200, 180).
            if (this._selectingMultiple)
            {

                this._selectingMultiple = false;

                if (this._selectionRectangle != null)
                {
                    this._containerCanvas.Children.Remove(this._selectionRectangle);
                    this._selectionRectangle = null;
                }

                int reqx;
                int reqy;
                int reqw;
                int reqh;

                if (this._selectionRectangleWidth >= 0)
                {
                    reqx = this._selectionRectangleX;
                    reqw = this._selectionRectangleWidth;
                }
                else
                {
                    reqx = this._selectionRectangleX + this._selectionRectangleWidth;
                    reqw = this._selectionRectangleWidth * -1;
                }

                if (this._selectionRectangleHeight >= 0)
                {
                    reqy = this._selectionRectangleY;
                    reqh = this._selectionRectangleHeight;
                }
                else
                {
                    reqy = this._selectionRectangleY + this._selectionRectangleHeight;
                    reqh = this._selectionRectangleHeight * -1;
                }

                // A click without dragging has zero size and selects nothing. The selection was
                // already cleared on button-down, so the property editor falls back to the
                // container.
                if ((reqw > 0) && (reqh > 0))
                {
                    this._selectingObject = true;
                    this.MultiSelectComponent(reqx, reqy, reqx + reqw, reqy + reqh, this._selectedObjects, this._selectedIOs);
                    this.MultiSelectComponentIOLink(reqx, reqy, reqx + reqw, reqy + reqh, this._selectedObjects, this._selectedIOs);
                    this._selectingObject = false;
                }

                this.refreshPropertyEditor();
                // The clear request is raised before the selection callback, so that other levels
                // drop their selection before this one is announced.
                this.invokeContainerClearRequestCallback(); // clear all component select state in next level
                this.invokeContainerSelectedCallback();

            }
            else if (this._containerPan)
            {
                this._containerPan = false;
            }

            Mouse.Capture(null);
        }


        /// <summary>
        /// Handler when mouse leaves the container. Exit multiple-object select mode.
        /// </summary>
        private void container_MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            // Leaving the canvas cancels the rubber band without selecting anything. An active pan
            // is left running.
            this._selectingMultiple = false;

            if (this._selectionRectangle != null)
            {
                this._containerCanvas.Children.Remove(this._selectionRectangle);
                this._selectionRectangle = null;
            }
        }


#endregion


#region Child UI Handler

        private void childComponentCopyHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            this.copySelectedComponents();
        }

        private void childComponentDeletedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
        
        }

        /// <summary>
        /// A delete request from any child deletes the whole current selection, not only the child
        /// that sent it.
        /// </summary>
        private void childComponent_ObjectDeleteRequestHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            this.deleteSelectedObject();
        }

        private void childComponentLinkTypeChangeRequestHandler(object sender, EvlerioLinkEditingEventArgs e)
        {
            this.retypeSelectedLink(e._targetLinkType);
        }

        /// <summary>
        /// Marks this container as modified and forwards the child's own event args upward.
        /// </summary>
        protected void childComponentModifiedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {

            _modified = true;
            base.invokeObjectModifiedCallback(e);
        }

        /// <summary>
        /// Event when user change the select state of child UI object with multiple-selection pressed
        /// </summary>
        private void childComponentMultiSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            // Multi-select adds to the current selection without clearing it. Components and links
            // are accepted.
            if ((e != null) && (e._object != null))
            {
                if ((e._object is EvlerioComponent) || (e._object is EvlerioLink))
                {
                    this.selectObject(e._object);
                }


            }
            this.invokeContainerClearRequestCallback();
        }

        /// <summary>
        /// Event when user change the select state of child UI object
        /// </summary>
        protected void childComponentSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            // Clicking an object that is already selected keeps the selection, so a
            // multi-selection can be dragged together. Clicking any other object replaces the
            // selection.
            if ((e != null) && (e._object != null))
            {
                if (!this._selectedObjects.Contains(e._object))
                {
                    this.deSelectAllObject();
                    this.selectObject(e._object);
                    this.invokeContainerClearRequestCallback();
                    this.invokeContainerSelectedCallback();
                }


            }
        }

        /// <summary>
        /// The selection is cleared before the event is forwarded. The clear request goes out only
        /// when the object is a direct child of this container.
        /// </summary>
        private void childComponentSpecialSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            this.deSelectAllObject();
            if ((e != null) && (e._object != null) && (e._object is EvlerioComponent))
            {
                if (ContainComponent((EvlerioComponent)e._object))
                {
                    this.invokeContainerClearRequestCallback();
                }

                base.invokeObjectSpecialSelectedCallback(e);
            }
        }

        private void childComponentSpecialActionRequestHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            this.deSelectAllObject();
            if ((e != null) && (e._object != null) && (e._object is EvlerioComponent))
            {
                if (ContainComponent((EvlerioComponent)e._object))
                {
                    this.invokeContainerClearRequestCallback();
                }

                base.invokeObjectSpecialActionRequestCallback(e);
            }
        }

        /// <summary>
        /// Event when user change the toggle select state of child UI object
        /// </summary>
        protected void childComponentToggleSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            // Only components can be toggled, but the clear request is raised for every toggle
            // event.
            if ((e != null) && (e._object != null) && (e._object is EvlerioComponent))
            {
                this.toggleSelectObject(e._object);
            }
            this.invokeContainerClearRequestCallback(); // clear all component select state in next level
        }

        /// <summary>
        /// Handler when mouse left button is pressed for UI object and move mode on
        /// </summary>
        private void childComponentReSizeHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            // Runs in three phases, chosen by the event flags. The start phase snapshots every
            // selected object as a MODIFY inside one undo group, and the end phase closes the
            // group and refreshes. Any other event is a move or resize step.
            int deltax;
            int deltay;
            int width;
            int height;

            if (e._startModify)
            {
                this.PushUndoBufferMultiObjectStart();

                foreach (EvlerioBaseObject obj in this._selectedObjects)
                {
                    if (obj != null)
                    {
                        this.PushUndoBuffer(obj, UndoActionDefinition.MODIFY);
                    }
                }
            }
            else if (e._endModify)
            {
                this.StopUndoBufferMultiObject();
                this.SpecialReconstructContainerAfterResizeAndMove();
                this.refreshPropertyEditor();
            }
            else
            {
                deltax = e._objectDeltaX;
                deltay = e._objectDeltaY;
                width = e._objectWidth;
                height = e._objectHeight;

                foreach (EvlerioBaseObject obj in this._selectedObjects)
                {
                    if ((obj != null) && (obj is EvlerioComponent))
                    {
                        // Each selected component can adjust the deltas by ref, so the most
                        // constrained component limits the step for the whole group.
                        obj.CheckRePositionAndSizeObject(ref deltax, ref deltay, ref width, ref height);
                    }
                }

                // A step cut down to all zeros is dropped. Otherwise it is queued on the filter
                // and applied later by uiThread_ObjectMouseEventHandler.
                if ((deltax != 0) || (deltay != 0) || (width != 0) || (height != 0))
                {
                    this._objectMouseEventFilter.HandleMouseEvent(deltax, deltay, width, height);
                }

            }
        }

        /// <summary>
        /// Maps a child's undo request onto this container's buffer. The multi-start and multi-end
        /// flags are checked before the action value.
        /// </summary>
        private void childComponentObjectUndoHandler(object sender, EvlerioObjectUndoEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e._multiStart)
            {
                this.PushUndoBufferMultiObjectStart();
            }
            else if (e._multiEnd)
            {
                this.StopUndoBufferMultiObject();
            }
            else if (e._action == Evlerio.ObjectID.UndoAction.START)
            {
                this.PushUndoBufferStart();
            }
            else if (e._action == Evlerio.ObjectID.UndoAction.MODIFY)
            {
                this.PushUndoBuffer(e._object, UndoActionDefinition.MODIFY);
            }
            else if (e._action == Evlerio.ObjectID.UndoAction.ADD)
            {
                this.PushUndoBuffer(e._object, UndoActionDefinition.ADD);
            }
            else if (e._action == Evlerio.ObjectID.UndoAction.DELETE)
            {
                this.PushUndoBuffer(e._object, UndoActionDefinition.DELETE);
            }
        }

        private void childComponentLinkCreatedHandler(object sender, EvlerioLinkEditingEventArgs e)
        {
            // The new link is recorded as ADD without opening a new undo group.
            this.PushUndoBuffer(e._linkObject, UndoActionDefinition.ADD);
            base.invokeObjectModifiedCallback();
        }

        private void childComponentLinkDeletedHandler(object sender, EvlerioLinkEditingEventArgs e)
        {
            // A deleted link gets its own undo group and leaves the selection, so the selection
            // never holds a removed link.
            this.PushUndoBufferStart();
            this.PushUndoBuffer(e._linkObject, UndoActionDefinition.DELETE);
            this.deSelectObject(e._linkObject);
            base.invokeObjectModifiedCallback();
        }


        /// <summary>
        /// Page requests from child controls and panels are forwarded with the original sender, so
        /// listeners see which control asked.
        /// </summary>
        protected virtual void childComponentPageRequestHandler(object sender, EvlerioPageRequestEventArgs e)
        {
            if (this.PageRequest != null)
            {
                this.PageRequest(sender, e);
            }
        }
#endregion


        #region Keyboard Handler

        /// <summary>
        /// Keys are handled only while editing. The return value reports whether the key was
        /// consumed. Ctrl shortcuts need Ctrl alone, Backspace acts like Delete, and arrow keys
        /// ignore modifiers.
        /// </summary>
        public bool Container_KeyboardHandler(object sender, KeyEventArgs e)
        {
            if (!this._editing)
            {
                return false;
            }

            if (Key.Escape == e.Key)
            {
                this.handleKeyEscape();
                return true;
            }
            else if ((Key.Delete == e.Key) || (Key.Back == e.Key))
            {
                this.handleKeyDelete();
                return true;
            }
            else if ((Key.C == e.Key) && (Keyboard.Modifiers == ModifierKeys.Control))
            {
                this.handleKeyControl_C();
                return true;
            }
            else if ((Key.V == e.Key) && (Keyboard.Modifiers == ModifierKeys.Control))
            {
                this.handleKeyControl_V();
                return true;
            }
            else if (Key.Up == e.Key)
            {
                this.handleKeyUp();
                return true;
            }
            else if (Key.Down == e.Key)
            {
                this.handleKeyDown();
                return true;
            }
            else if (Key.Left == e.Key)
            {
                this.handleKeyLeft();
                return true;
            }
            else if (Key.Right == e.Key)
            {
                this.handleKeyRight();
                return true;
            }
            else if ((Key.X == e.Key) && (Keyboard.Modifiers == ModifierKeys.Control))
            {
                this.handleKeyControl_X();
                return true;
            }
            else if ((Key.Z == e.Key) && (Keyboard.Modifiers == ModifierKeys.Control))
            {
                this.handleKeyControl_Z();
                return true;
            }

            return false;
        }

        protected virtual void handleKeyEscape()
        {
            this.deSelectAllObject();
        }


        protected virtual void handleKeyDelete()
        {
            this.deleteSelectedObject();
            base.invokeObjectModifiedCallback();
        }

        protected virtual void handleKeyControl_C()
        {
            this.copySelectedComponents();
        }

        /// <summary>
        /// Paste runs, then a modified notification is raised for the container.
        /// </summary>
        protected virtual void handleKeyControl_V()
        {
            this.pasteComponents();
            base.invokeObjectModifiedCallback();
        }

        protected virtual void handleKeyControl_X()
        {
            base.invokeObjectModifiedCallback();
        }

        protected virtual void handleKeyControl_Z()
        {
            this.undoAction();
        }

        /// <summary>
        /// Nudges the selection up by 10, because the y axis grows downward, by passing a synthetic
        /// delta to childComponentReSizeHandler. The 10 step matches the grid used for drops.
        /// </summary>
        protected virtual void handleKeyUp()
        {
                EvlerioObjectEditingEventArgs resizeEvent = new EvlerioObjectEditingEventArgs(base.GetEvlerioObjectType(), this, true);

                resizeEvent.SetXYWidthHeight(0, -10, 0, 0);

                this.childComponentReSizeHandler(this, resizeEvent);
                base.invokeObjectModifiedCallback();

        }

        /// <summary>
        /// Same as handleKeyUp with +10 on y.
        /// </summary>
        protected virtual void handleKeyDown()
        {
                EvlerioObjectEditingEventArgs resizeEvent = new EvlerioObjectEditingEventArgs(base.GetEvlerioObjectType(), this, true);

                resizeEvent.SetXYWidthHeight(0, 10, 0, 0);

                this.childComponentReSizeHandler(this, resizeEvent);
                base.invokeObjectModifiedCallback();

        }

        /// <summary>
        /// Same path with -10 on x.
        /// </summary>
        protected virtual void handleKeyLeft()
        {
                EvlerioObjectEditingEventArgs resizeEvent = new EvlerioObjectEditingEventArgs(base.GetEvlerioObjectType(), this, true);

                resizeEvent.SetXYWidthHeight(-10, 0, 0, 0);

                this.childComponentReSizeHandler(this, resizeEvent);
                base.invokeObjectModifiedCallback();
        }

        /// <summary>
        /// Same path with +10 on x.
        /// </summary>
        protected virtual void handleKeyRight()
        {
                EvlerioObjectEditingEventArgs resizeEvent = new EvlerioObjectEditingEventArgs(base.GetEvlerioObjectType(), this, true);

                resizeEvent.SetXYWidthHeight(10, 0, 0, 0);

                this.childComponentReSizeHandler(this, resizeEvent);
                base.invokeObjectModifiedCallback();
        }

#endregion


#region PopupMenu Handler

        private void popupMenu_MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            this.hidePopupMenu();
        }

        /// <summary>
        /// Closes the menu, then runs the action whose label matches the item header. Renaming a
        /// label constant changes both the item and the match.
        /// </summary>
        private void popupMenuRightButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            this.hidePopupMenu();

            if ((string)((MenuItem)sender).Header == POPUP_MENU_UNDO)
            {
                this.undoAction();
            }
            else if ((string)((MenuItem)sender).Header == POPUP_MENU_DELETE)
            {
                this.deleteSelectedObject();
            }
            else if ((string)((MenuItem)sender).Header == POPUP_MENU_COPY)
            {
                this.copySelectedComponents();
            }
            else if ((string)((MenuItem)sender).Header == POPUP_MENU_PASTE)
            {
                this.pasteComponents();
            }
            else if ((string)((MenuItem)sender).Header == POPUP_MENU_REFRESH)
            {
                this.refreshComponents();
            }
        }

        /// <summary>
        /// Click dispatch matches the right-button path exactly, so both mouse buttons trigger the
        /// same actions.
        /// </summary>
        private void popupMenuHandler(object sender, RoutedEventArgs e)
        {
            this.hidePopupMenu();

            if ((string)((MenuItem)sender).Header == POPUP_MENU_UNDO)
            {
                this.undoAction();
            }
            else if ((string)((MenuItem)sender).Header == POPUP_MENU_DELETE)
            {
                this.deleteSelectedObject();
            }
            else if ((string)((MenuItem)sender).Header == POPUP_MENU_COPY)
            {
                this.copySelectedComponents();
            }
            else if ((string)((MenuItem)sender).Header == POPUP_MENU_PASTE)
            {
                this.pasteComponents();
            }
            else if ((string)((MenuItem)sender).Header == POPUP_MENU_REFRESH)
            {
                this.refreshComponents();
            }
        }

#endregion


#region Multi-Thread UI Handler
        private void xThread_ObjectMouseEventHandler(object sender, EvlerioMouseEventArgs e)
        {
            // Dispatcher.Invoke runs synchronously, so the raising thread waits until the
            // UI-thread handler has finished.
            this.Dispatcher.Invoke(new EvlerioUIMouseEventHandler(this.uiThread_ObjectMouseEventHandler), sender, 
                e);
        }

        private void xThread_RectMouseEventHandler(object sender, EvlerioMouseEventArgs e)
        {
            this.Dispatcher.Invoke(new EvlerioUIMouseEventHandler(this.uiThread_RectMouseEventHandler), sender,
                e);
        }

        private void xThread_PanMouseEventHandler(object sender, EvlerioMouseEventArgs e)
        {
            this.Dispatcher.Invoke(new EvlerioUIMouseEventHandler(this.uiThread_PanMouseEventHandler), sender,
                e);
        }

        private void uiThread_ObjectMouseEventHandler(object sender, EvlerioMouseEventArgs e)
        {
            int deltax = 0;
            int deltay = 0;
            int width = 0;
            int height = 0;

            // The filter hands back the accumulated delta and size, which are then applied to the
            // current selection.
            this._objectMouseEventFilter.ProcessMouseEvent(ref deltax, ref deltay, ref width, ref height);

            // Components are moved in a first pass and all other selected objects, such as links,
            // in a second.
            foreach (EvlerioBaseObject obj in this._selectedObjects)
            {
                if ((obj != null) && (obj is EvlerioComponent))
                {
                    obj.RePositionAndSizeObject(deltax, deltay, width, height);
                }
            }
            foreach (EvlerioBaseObject obj in this._selectedObjects)
            {
                if ((obj != null) && (!(obj is EvlerioComponent)))
                {
                    obj.RePositionAndSizeObject(deltax, deltay, width, height);
                }
            }
        }

        private void uiThread_RectMouseEventHandler(object sender, EvlerioMouseEventArgs e)
        {
            int deltax = 0;
            int deltay = 0;
            int width = 0;
            int height = 0;

            // The rubber band's latest offset becomes the selection rectangle's width and height,
            // which button-up later normalizes.
            this._rectMouseEventFilter.ProcessMouseEvent(ref deltax, ref deltay, ref width, ref height);
            this._selectionRectangleWidth = width;
            this._selectionRectangleHeight = height;
            if (this._selectionRectangle != null)
            {
                if (this._selectionRectangleWidth >= 0)
                {
                    this._selectionRectangle.Width = this._selectionRectangleWidth;
                }
                else
                {
                    // A negative width moves the left edge back by that amount and uses the
                    // absolute width. For example, start x 200 and width -80 give left 120 and
                    // width 80.
                    Canvas.SetLeft(this._selectionRectangle, this._selectionRectangleX + this._selectionRectangleWidth);
                    this._selectionRectangle.Width = this._selectionRectangleWidth * -1;
                }

                if (this._selectionRectangleHeight >= 0)
                {
                    this._selectionRectangle.Height = this._selectionRectangleHeight;
                }
                else
                {
                    Canvas.SetTop(this._selectionRectangle, this._selectionRectangleY + this._selectionRectangleHeight);
                    this._selectionRectangle.Height = this._selectionRectangleHeight * -1;
                }

            }

        }

        private void uiThread_PanMouseEventHandler(object sender, EvlerioMouseEventArgs e)
        {
            int deltax = 0;
            int deltay = 0;
            int width = 0;
            int height = 0;

            this._panMouseEventFilter.ProcessMouseEvent(ref deltax, ref deltay, ref width, ref height);
            // The pan start advances by the applied delta, so the next mouse move yields only the
            // new motion.
            this._panStartX += deltax;
            this._panStartY += deltay;

            if (this.PanRequest != null)
            {
                // PanRequest receives this container as the component, with the pan delta in the X
                // and Y fields.
                EvlerioComponentEditingEventArgs args = new EvlerioComponentEditingEventArgs();

                args._component = this;
                args._objectDeltaX = deltax;
                args._objectDeltaY = deltay;
                this.PanRequest(this, args);

            }

        }


#endregion


#endregion

        #region Property Editor

        public override bool LoadPropertyAttributes(EvlerioSystemProperties propertyList)
        {
            bool readonlyState;
            if (!base.LoadPropertyAttributes(propertyList))
            {
                return false;
            }

            // Everything is locked outside unlocked edit mode. Width and height are also locked
            // unless the size is Custom Size. With no presets the label is null, so width and
            // height stay locked.
            readonlyState = (!this._editing) || this._controlling || this._readOnly;

            bool isCustomSize;
            string containerPresetSize = this.convertWidthHeightToString(this._container_width, _container_height);
            isCustomSize = (containerPresetSize == CONTAINER_CUSTOM_SIZE);
            propertyList.AddProperty(EvlerioPropertyType.CONTAINER_ALLOW_SIZE, this._allowedWidthHeightString, readonlyState, null, this._uniqueComponentNameChecker);
            propertyList.AddProperty(EvlerioPropertyType.CONTAINER_SIZE, containerPresetSize, readonlyState, null, this._uniqueComponentNameChecker);
            propertyList.AddProperty(EvlerioPropertyType.CONTAINER_WIDTH, (int)this._container_width, readonlyState || !isCustomSize, null, this._uniqueComponentNameChecker);
            propertyList.AddProperty(EvlerioPropertyType.CONTAINER_HEIGHT, (int)this._container_height, readonlyState || !isCustomSize, null, this._uniqueComponentNameChecker);

            // Read-only state is shown but can never be edited through the property editor.
            propertyList.AddProperty(EvlerioPropertyType.CONTAINER_READONLY, this._readOnly, true, null, this._uniqueComponentNameChecker);

            return true;
        }

        public override bool UpdatePropertyAtributes(EvlerioPropertyData propertyData)
        {
            bool returnValue = false;

            string containerPresetSize = null;
            uint width = 0;
            uint height = 0;
            EvlerioPropertyType type;
            int value = 0;

            // The MODIFY snapshot is requested before any change, so that even changes made by the
            // base class can be undone.
            this.invokeObjectUndoRequestCallback(Evlerio.ObjectID.UndoAction.MODIFY);

            // The base class gets the first chance. If it handles the property, nothing below
            // runs.
            if (base.UpdatePropertyAtributes(propertyData))
            {
                return true;
            }

            if (this._readOnly)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioComponent->UpdatePropertyAtributes: Cannot update ReadOnly object. Update Aborted");
                // Returns true so the caller treats the update as handled, even though nothing
                // changed.
                return true;
            }

            type = propertyData.GetPropertyType();
            switch (type)
            {
                case EvlerioPropertyType.CONTAINER_SIZE:
                    {
                        propertyData.GetPropertyData(ref containerPresetSize);
                        // A preset label sets its listed size. Choosing Custom Size sets 900 x
                        // 900, which then unlocks width and height in the editor.
                        if (containerPresetSize != EvlerioBaseContainer.CONTAINER_CUSTOM_SIZE)
                        {
                            this.convertStringToWidthHeight(containerPresetSize, ref width, ref height);
                            this.SetContainerSize(width, height);
                        }
                        else
                        {
                            this.SetContainerSize(EvlerioBaseContainer.DEFAULT_CUSTOM_WIDTH, EvlerioBaseContainer.DEFAULT_CUSTOM_HEIGHT);
                            this.SetContainerSize(EvlerioBaseContainer.DEFAULT_CUSTOM_WIDTH, EvlerioBaseContainer.DEFAULT_CUSTOM_HEIGHT);
                        }
                        returnValue = true;
                        break;
                    }
                case EvlerioPropertyType.CONTAINER_WIDTH:
                    {
                        propertyData.GetPropertyData(ref value);

                        // Negative values are ignored but still reported as handled. No upper
                        // bound is applied here.
                        if (value >= 0)
                        {
                            this.SetContainerSize((uint)value, this._container_height);
                        }
                        returnValue = true;
                        break;
                    }
                case EvlerioPropertyType.CONTAINER_HEIGHT:
                    {
                        propertyData.GetPropertyData(ref value);

                        if (value >= 0)
                        {
                            this.SetContainerSize(this._container_width, (uint)value);
                            
                        }

                        returnValue = true;
                        break;
                    }
                default:
                    {
                        returnValue = false;
                        break;
                    }
            }

            // Only properties handled here mark the UI modified and notify listeners.
            if (returnValue)
            {
                base.MarkUIModified();
                base.invokeObjectModifiedCallback();
            }

            return returnValue;
        }

#endregion

#region Variables

        /// <summary>
        /// Static, so it is shared by every container and loaded only once.
        /// </summary>
        private static ImageBrush _tileImageBrush = null;
        /// <summary>
        /// Static, so a copy made in any container can be pasted into any other for as long as the
        /// program runs.
        /// </summary>
        private static ArrayList _globalCopyBuffer = new ArrayList();
        /// <summary>
        /// One property list is shared by all containers. refreshPropertyEditor clears it before
        /// each use.
        /// </summary>
        private static EvlerioSystemProperties _propertyList = new EvlerioSystemProperties();

        /// <summary>
        /// Paired by index with _containerPrintHeight. Each of the 19 pairs is exactly 3:2, with
        /// widths from 1800 to 4500 in steps of 150 and heights from 1200 to 3000 in steps of 100.
        /// </summary>
        private static int[] _containerPrintWdith = new int[] {
            1800,
            1950,
            2100,
            2250,
            2400,
            2550,
            2700,
            2850,
            3000,
            3150,
            3300,
            3450,
            3600,
            3750,
            3900,
            4050,
            4200,
            4350,
            4500};

        private static int[] _containerPrintHeight = new int[] {
            1200,
            1300,
            1400,
            1500,
            1600,
            1700,
            1800,
            1900,
            2000,
            2100,
            2200,
            2300,
            2400,
            2500,
            2600,
            2700,
            2800,
            2900,
            3000};


        /// <summary>
        /// XML element and attribute names read by the loaders and written by UpdateXMLAttributes.
        /// </summary>
        private const string XML_CONTAINER_NODE = "CONTAINER";

        private const string XML_CONTAINER_WIDTH = "CONTAINER_WIDTH";

        private const string XML_CONTAINER_HEIGHT = "CONTAINER_HEIGHT";

        private const string XML_CONTAINER_READONLY = "READ_ONLY";

        /// <summary>
        /// Preset matching compares labels as strings, so a preset label equal to this text would
        /// be treated as custom.
        /// </summary>
        public const string CONTAINER_CUSTOM_SIZE = "Custom Size";
        
        public const int MAX_WIDTH = 5000;

        public const int MAX_HEIGHT = 5000;

        public const int DEFAULT_CUSTOM_WIDTH = 900;

        public const int DEFAULT_CUSTOM_HEIGHT = 900;

        /// <summary>
        /// Menu labels double as command identifiers in the popup handlers.
        /// </summary>
        private const string POPUP_MENU_PASTE = "Paste     Ctrl+V";

        private const string POPUP_MENU_UNDO =  "Undo      Ctrl+Z";

        private const string POPUP_MENU_DELETE = "Delete    Del";

        private const string POPUP_MENU_COPY = "Copy      Ctrl+C";

        private const string POPUP_MENU_REFRESH = "Refresh";

        private const string EDIT_TILE_IMAGE = "EditorGridTile.png";

        private const int EDIT_TILE_IMAGE_WIDTH = 6000;
        private const int EDIT_TILE_IMAGE_HEIGHT = 5000;

        /// <summary>
        /// Title block layout: 400 wide, with three 40-high rows (project, drawing, date) above the
        /// note area, and 150 plus the note height in total.
        /// </summary>
        private const int PRINT_TITLE_BOX_WIDTH = 400;
        private const int PRINT_TITLE_BOX_HEIGHT = 150;
        private const int PRINT_TITLE_PROJECT_HEIGHT = 40;
        private const int PRINT_TITLE_DRAWING_HEIGHT = 40;
        private const int PRINT_TITLE_DATE_HEIGHT = 40;
        private const int PRINT_MARGIN = 20;

        /// <summary>
        /// A new container starts at 1500 x 1000 until a file or property sets another size.
        /// </summary>
        protected const int DEFAULT_CONTAINER_WIDTH = 1500;

        protected const int DEFAULT_CONTAINER_HEIGHT = 1000;

        /// <summary>
        /// The step added to the paste offset, and its starting value after each copy.
        /// </summary>
        private const uint PASTE_LOCATION_OFFSET = 20;

        private const int SELECT_RECT_ZINDEX = 1000000;


        public event ObjectSelectedEventHandler ContainerSelected;

        public event ObjectSelectedEventHandler ContainerClearRequest;

        public event ObjectSelectedEventHandler ContainerDestroyed;

        public event PageRequestHandler PageRequest;

        public event ContainerPanRequestEventHandler PanRequest;

        /// <summary>
        /// Direct children in insertion order. Z-order comes from each child's z-index, not from
        /// list position.
        /// </summary>
        protected ArrayList _componentList = new ArrayList();

        protected uint _container_width = EvlerioBaseContainer.DEFAULT_CONTAINER_WIDTH;

        protected uint _container_height = EvlerioBaseContainer.DEFAULT_CONTAINER_HEIGHT;

        protected Canvas _containerCanvas = null;

        protected bool _showTileBackground = true;

        protected Brush _selectionRectColor = Brushes.Blue;

        protected ScrollViewer _containerScroll = null;

        /// <summary>
        /// Used two ways: as data-format names tested on drag data, and as drag types matched
        /// against each component in allowComponentAdd.
        /// </summary>
        protected string[] _supportedComponentDropType = null;

        protected string[] _supportedDeviceDropType = null;

        protected string _filename = null;

        protected EvlerioUniqueObjectName _containerNameChecker;

        protected EvlerioUniqueObjectID16bits _containerIDChecker;

        protected EvlerioUniqueObjectID32bits _containerLinkChecker;
        

        /// <summary>
        /// Parallel preset arrays: each label describes the width and height at the same index.
        /// </summary>
        protected string[] _allowedWidthHeightString = null;
        protected uint[] _allowedWidth = null;
        protected uint[] _allowedHeight = null;
        private bool _containerInstantiated = false;


        private Canvas _editorCanvas = null;

        private bool _editorAttached = false;


        /// <summary>
        /// The current selection, shared by every selection, delete, copy, nudge and
        /// property-editor path.
        /// </summary>
        private ArrayList _selectedObjects = new ArrayList();
        private ArrayList _selectedIOs = new ArrayList();


        /* rectangle selection */
        Rectangle _selectionRectangle = null;
        private bool _selectingMultiple = false;
        private int _selectionRectangleX = 0;
        private int _selectionRectangleY = 0;
        private int _selectionRectangleWidth = 0;
        private int _selectionRectangleHeight = 0;
        private bool _containerPan = false;
        private int _panStartX ;
        private int _panStartY;

        /// <summary>
        /// The max counter grows from 0 through addComponent and GetNextMaxZIndex. The min counter
        /// gives out -1, -2 and so on, which sort below every max value.
        /// </summary>
        private int _maxZIndex = 0;
        private int _minZIndex = 0;


        /// <summary>
        /// Reset to 20 by each copy and raised by 20 after each paste.
        /// </summary>
        private UInt32 _pasteLocationOffset = EvlerioBaseContainer.PASTE_LOCATION_OFFSET;
  

        //context menu (popup menu)
        Popup _containerPopupMenu;
        private StackPanel _popupStack;
        private MenuItem _popupMenuPaste;
        private MenuItem _popupMenuUndo;
        private MenuItem _popupMenuDelete;
        private MenuItem _popupMenuCopy;
        private MenuItem _popupMenuRefresh;
        private int _popup_x;
        private int _popup_y;

        /// <summary>
        /// Set by batch operations so that selectObject skips its per-object property-editor
        /// refresh.
        /// </summary>
        private bool _selectingObject = false;

        /// <summary>
        /// Separate filters for object moves, the rubber band and panning, so one drag's queued
        /// deltas never mix with another's.
        /// </summary>
        private MouseEventFilter _objectMouseEventFilter = new MouseEventFilter();

        private MouseEventFilter _rectMouseEventFilter = new MouseEventFilter();

        private MouseEventFilter _panMouseEventFilter = new MouseEventFilter();


        /// <summary>
        /// Only stored and returned by this class.
        /// </summary>
        private bool _skipOnline = false;

        #endregion


        public string GetFilename()
        {
            return this._filename;
        }

        public void SetFilename(string filename)
        {
            this._filename = filename;
        }


        public uint GetContainerWidth()
        {
            return this._container_width;
        }

        public uint GetContainerHeight()
        {
            return this._container_height;
        }


        public uint GetContainerNumberOfChild()
        {
            if ((this._componentList == null) || (this._componentList.Count < 0))
            {
                return 0;
            }

            return (UInt32)this._componentList.Count;
        }

        /// <summary>
        /// Returns the live list, not a copy, so a caller that changes it changes the container's
        /// selection.
        /// </summary>
        public ArrayList GetContainerSelectedObject()
        {
            return this._selectedObjects;
        }

        public EvlerioUniqueObjectID16bits GetContainerIDChecker()
        {
            return this._containerIDChecker;
        }

        public EvlerioUniqueObjectName GetContainerNameChecker()
        {
            return this._containerNameChecker;
        }

        public EvlerioUniqueObjectID32bits GetContainerLinkChecker()
        {
            return this._containerLinkChecker;
        }

        // Get the Max Z Index
        public int GetMaxZIndex()
        {
            return _maxZIndex;
        }

        // Get the Next Max Z Index
        public int GetNextMaxZIndex()
        {
            // Pre-increment: if addComponent has handed out 0, 1 and 2, the counter is 3, and this
            // returns 4.
            ++_maxZIndex;
            return _maxZIndex;
        }

        // Get the Next minimum Z Index
        public int GetNextMinZIndex()
        {
            // Pre-decrement: the first call returns -1.
            --_minZIndex;
            return _minZIndex;
        }

        // Set Skip Online
        public void SetSkipOnline(bool skip)
        {
            this._skipOnline = skip;
        }

        // Is skipping online
        public bool IsSkipOnline()
        {
            return this._skipOnline;
        }
    }
}
