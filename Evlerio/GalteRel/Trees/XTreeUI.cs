/*
 * Builds tree items that start a drag-and-drop copy from a thumb in their control template,
 * carrying a data object built by Initialize. OnApplyTemplate finds the template parts, hooks the
 * thumb's mouse and feedback handlers, and sets the label's text, colour and opacity. A
 * left-button press records a start point. Moving past the system drag distance then runs a
 * blocking copy drag, with a custom cursor loaded on first feedback. Disabled items dim their
 * label and start no drags, and the subclass takes its template from resources when it is
 * constructed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using System.Windows.Media;
using System.Windows.Input;
using Evlerio.Utilities;


namespace Evlerio.GalteRel.Trees
{
    [TemplatePart(Name = "XPART_Drag_Thumb", Type = typeof(Thumb))]
    [TemplatePart(Name = "XPART_ComponentLabel", Type = typeof(TextBlock))]
    [TemplatePart(Name = "XPART_Main_Grid", Type = typeof(Grid))]
    public class XTreeUI : TreeViewItem
    {
        const string XPART_MAIN_GRID = "XPART_Main_Grid";
        const string XPART_COMPONENT_LABEL = "XPART_ComponentLabel";
        const string XPART_DRAG_THUMB = "XPART_Drag_Thumb";

        /// <summary>
        /// Static, so it is shared by every XTreeUI instance: while one blocking drag runs, no item
        /// starts another.
        /// </summary>
        private static bool _dragging;

        #region Member Variables

        protected Grid _mainGrid;
        protected Thumb _dragThumb;
        protected DataObject _dragData;
        protected String _label;
        protected String _dragName;
        protected TextBlock _componentLabel;

        private Boolean _enabled = true;
        private String _imageName;
        private String _cursorName;
        private Point _startPoint;
        private Cursor _dragCursor;

        #endregion

        public XTreeUI()
        {

        }

        /// <summary>
        /// Always returns true. The drag name, when non-null and non-empty, is stored as both
        /// format and value. objID is always stored under "EvlerioObjectID". Call this before any
        /// drag, since the move handler passes _dragData straight to DoDragDrop.
        /// </summary>
        public virtual bool Initialize(string label, string imagename, string cursorname, string dragname, uint objID)
        {
            _label = label;
            _imageName = imagename;
            _cursorName = cursorname;

            _dragName = dragname;
            _dragData = new DataObject();

            if (_dragName != null && _dragName != "")
            {
                _dragData.SetData(_dragName, _dragName);
            }

            _dragData.SetData("EvlerioObjectID", objID);
            return true;
        }

        /// <summary>
        /// This method is called everytime the Component UI is loaded and required the component to reload its texts
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part is looked up only while its field is null, so a reapplied template keeps
            // earlier references unless Cleanup cleared them.
            if (_mainGrid == null)
            {
                _mainGrid = this.GetTemplateChild(XPART_MAIN_GRID) as Grid;
            }
            //Grab the TextBlock
            if (_componentLabel == null)
            {
                _componentLabel = this.GetTemplateChild(XPART_COMPONENT_LABEL) as TextBlock;
            }

            if (_dragThumb == null)
            {
                _dragThumb = this.GetTemplateChild(XPART_DRAG_THUMB) as Thumb;
            }

            // Handlers and label text are set only when both the label and the thumb parts were
            // found.
            if (_componentLabel != null && _dragThumb != null)
            {
                _dragThumb.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(_dragThumb_PreviewMouseLeftButtonDown);
                _dragThumb.PreviewMouseMove += new MouseEventHandler(_dragThumb_PreviewMouseMove);
                _dragThumb.GiveFeedback += new GiveFeedbackEventHandler(_dragThumb_GiveFeedback);
                _componentLabel.Text = _label;
            }

            if (_componentLabel != null)
            {
                // The label is dark blue when the OEM name setting equals one specific value, and
                // orange for any other value.
                if(EvlerioSystemSettings._oem_name == "Lansalor")
                {
                    this._componentLabel.Foreground = System.Windows.Media.Brushes.DarkBlue;
                }
                else
                {
                    _componentLabel.Foreground = System.Windows.Media.Brushes.Orange;
                }
                // Reapplies the stored enabled state here, because SetTreeItemEnable may have run
                // before the label existed.
                _componentLabel.Opacity = _enabled == true ? 1 : 0.3;
            }
            
        }

        public virtual void SetTreeItemEnable(bool enable)
        {
            // The flag is stored even without a label, so a later OnApplyTemplate shows it and the
            // move handler honours it.
            _enabled = enable;
            if (_componentLabel != null)
            {

                _componentLabel.Opacity = _enabled == true ? 1 : 0.3;
            }
        }

        /// <summary>
        /// Does nothing until the template's label part has been found.
        /// </summary>
        public virtual void RefreshUIObject()
        {
            if (_componentLabel != null)
            {
                _componentLabel.Text = _label;
            }

        }
        #region Drag events from parent tree

        void _dragThumb_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            string cursorFilePath = null;
            // The cursor file is resolved once, as "Cursors\" plus the cursor name, under the
            // install directory. If the existence check fails, the field stays null and the check
            // repeats on the next feedback event.
            if (_dragCursor == null)
            {
                cursorFilePath = "Cursors\\" + _cursorName;
                if (EvlerioUtility.CheckSystemFileExists(cursorFilePath))
                {
                    _dragCursor = new Cursor(EvlerioSystemSettings._application_install_directory + cursorFilePath);
                }
            }

            // Shows the custom cursor when the target accepts Copy, and the No cursor otherwise.
            // In both cases the default cursors are suppressed.
            if ((e.Effects & DragDropEffects.Copy) == DragDropEffects.Copy)
            {
                Mouse.SetCursor(_dragCursor);
                e.UseDefaultCursors = false;
                e.Handled = true;
                
            }
            else
            {
                Mouse.SetCursor(Cursors.No);
                e.UseDefaultCursors = false;
                e.Handled = true;
            }
        }

        void _dragThumb_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && !_dragging && _enabled)
            {
                Point position = e.GetPosition(null);
                // Both points come from GetPosition(null). Example: with a minimum horizontal
                // distance of 4 and a press at X=10, moving to X=15 starts a drag, but X=14 does
                // not.
                if (Math.Abs(position.X - this._startPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(position.Y - this._startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    if (!_dragging)
                    {
                        
                        _dragging = true;
                        // DoDragDrop blocks until the drop ends, so the flag is cleared only after
                        // the whole drag.
                        DragDrop.DoDragDrop(_dragThumb, _dragData, DragDropEffects.Copy);
                        _dragging = false;                       
                    }
                }
            }
        }

        #endregion

        void _dragThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // The Preview event records the start point before the thumb itself handles the press.
            this._startPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Clearing these references makes the next OnApplyTemplate look the parts up again;
        /// _mainGrid is kept.
        /// </summary>
        public virtual void Cleanup()
        {
            _componentLabel = null;
            _dragThumb = null;
        }
    }

    public class XTreeSystemComponentUI : XTreeUI
    {
        const string EVLERIO_TEMPLATE = "XTreeSystemComponentTemplate";

        public XTreeSystemComponentUI()
        {
            // FindResource throws if the key is not found. A resource that is not a
            // ControlTemplate leaves Template null.
            this.Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
        }
    }


    
}
