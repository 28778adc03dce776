/*
 * Shows a small titled icon that stands in for an editor and is kept in step with it through
 * events. Initialize stores the editor and subscribes to its exit and icon-selected events, and
 * Cleanup removes those same two subscriptions. OnApplyTemplate looks up the template parts, wires
 * a drag on the title to reopen the editor and the close button to close it, and paints the title
 * from the focus and editing flags. An exit event hides the icon and clears its focus,
 * ShowEditorIcon brings it back, and an icon-selected event focuses it and refreshes the editor
 * name in the title.
 */
using System;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


using Evlerio.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.GalteRel.Editors
{
    public class EvlerioEditorIcon : EvlerioBaseObject
    {
        #region properties
        /// <summary>
        /// The editor this icon represents; it is null until Initialize succeeds, and every use
        /// below checks for null first.
        /// </summary>
        protected EvlerioBaseEditor  _realEditor;

        #endregion

        #region private stuff
        private const string EVLERIO_TEMPLATE = "EvlerioEditorIconTemplate";

        private const string XPART_EDITOR_BORDER = "XPART_Editor_Border";
        private const string XPART_EDITOR_GRID = "XPART_Editor_Grid";
        private const string XPART_TITLE_GRID = "XPART_Title_Grid";
        private const string XPART_TITLE_THUMB = "XPART_Title_Thumb";
        private const string XPART_TITLE_CLOSE = "XPART_Title_Close";
        private const string XPART_TITLE_CONTAINER_NAME = "XPART_Title_ContainerName";

        private const double        EDIT_THUMB_NORMAL_OPACITY = 0.0f;
        private const double        EDIT_THUMB_SELECT_OPACITY = 0.4;

        private Border              _editorBorder;
        protected Grid              _editorGrid;
        private Grid                _titleGrid;
        private Thumb               _titleThumb;
        private Button              _titleExit;
        private Label               _titleContainerName;
        /// <summary>
        /// Starts false, so a first SetEditorInFocus(false) repaints nothing; only a real change of
        /// focus repaints the title.
        /// </summary>
        private bool                _editorFocused;
        /// <summary>
        /// Set only by the close button and reset only by Initialize, so after one close click
        /// every later exit event collapses the icon, even when the editor is minimized.
        /// </summary>
        private bool                _editorIconCloseButtonClicked;
      
        #endregion   
      
        #region constructors
        public EvlerioEditorIcon()
        {
            // FindResource throws when the key is missing; the as-cast yields null if the resource
            // is not a Style.
            this.Style = this.FindResource(EVLERIO_TEMPLATE) as Style;
        }

        #endregion
        #region available overloaded virtual methods

        #region IEvlerioBaseObject implementations
        public override void Cleanup()
        {
            if (_realEditor != null)
            {
                // Unsubscribes the same handlers Initialize added, so the editor no longer calls
                // into this icon after cleanup.
                _realEditor.EditorExit -= new ObjectSelectedEventHandler(editorExitHandler);
                _realEditor.EditorIconSelected -= new ObjectSelectedEventHandler(editorIconSelectedHandler);
            }

            base.Cleanup();
        }
        #endregion
        
        #region pure virtual implementations unique to component
        public virtual bool Initialize(EvlerioBaseEditor editor, WrapPanel iconPanel)
        {
            if (editor == null)
            {
                // A null editor fails before any state changes, so no event is subscribed and
                // _realEditor keeps its previous value.
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioEditorIcon->Initialize: Null editor object.");
                return false;
            }

            _realEditor = editor;
            // The close flag is reset on initialization so a previous close click does not affect
            // the next exit event.
            _editorIconCloseButtonClicked = false;
            // These two subscriptions are what let the editor drive the icon; Cleanup removes
            // exactly these.
            _realEditor.EditorExit += new ObjectSelectedEventHandler(editorExitHandler);
            _realEditor.EditorIconSelected += new ObjectSelectedEventHandler(editorIconSelectedHandler);
        
            return true;
        }

        public bool InstantiateUI()
        {
            return true;
        }

        public override void OnApplyTemplate()
        {
            // Each part is looked up only while its field is still null, so parts found on an
            // earlier application of the template are kept.
            if (_editorBorder == null)
                _editorBorder = base.GetTemplateChild(XPART_EDITOR_BORDER) as Border;

            if (_editorGrid == null)
                _editorGrid = base.GetTemplateChild(XPART_EDITOR_GRID) as Grid;

            if (_titleGrid == null)
                _titleGrid = base.GetTemplateChild(XPART_TITLE_GRID) as Grid;

            if (_titleThumb == null)
                _titleThumb = base.GetTemplateChild(XPART_TITLE_THUMB) as Thumb;

            if (_titleExit == null)
                _titleExit = base.GetTemplateChild(XPART_TITLE_CLOSE) as Button;

            if (_titleContainerName == null)
                _titleContainerName = base.GetTemplateChild(XPART_TITLE_CONTAINER_NAME) as Label;

            base.OnApplyTemplate();

            if (_titleThumb != null)
            {
                _titleThumb.DragStarted += new DragStartedEventHandler(_titleThumb_DragStartedHandler);
            }

            if (_titleExit != null)
            {
                _titleExit.Click += new RoutedEventHandler(editorIcon_ExitHandler);
            }

            if (_titleGrid != null)
            {
                // Focused titles use Blue in edit mode or Red otherwise; unfocused titles use
                // MidnightBlue or DarkRed.
                _titleGrid.Background = _editorFocused == true ? (_editing == true ? Brushes.Blue : Brushes.Red) :
                                                                 (_editing == true ? Brushes.MidnightBlue : Brushes.DarkRed);
            }

            // The editor name appears here only if Initialize ran before the template was applied;
            // otherwise editorIconSelectedHandler fills it in first.
            if ((_realEditor != null) && (_titleContainerName != null))
            {
                _titleContainerName.Content = _realEditor.GetEditorName();
            }
        }

        #endregion
        #endregion

        #region public methods

        /// <summary>
        /// Undoes editorExit by making the grid and border visible again and letting the grid size
        /// itself.
        /// </summary>
        public void ShowEditorIcon()
        {
            if (_editorGrid != null)
            {
                _editorGrid.Visibility = Visibility.Visible;
                // NaN restores automatic width after editorExit collapsed it to zero.
                _editorGrid.Width = System.Double.NaN;
            }

            if (_editorBorder != null)
            {
                _editorBorder.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Hides the icon by hiding its border and grid; a part missing from the template is simply
        /// skipped.
        /// </summary>
        private void editorExit()
        {
            if (_editorGrid != null)
            {
                _editorGrid.Visibility = Visibility.Hidden;
                // The width is set to zero as well as hidden so the icon takes no space in the
                // wrap panel.
                _editorGrid.Width = 0;
            }

            if (_editorBorder != null)
            {
                _editorBorder.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region UI methods
        /// <summary>
        /// Example: with _editing true, focusing paints Blue and unfocusing paints DarkBlue; with
        /// _editing false, it paints Red and Brown.
        /// </summary>
        public virtual void SetEditorInFocus(bool focus)
        {
            // Colours are repainted only when focus actually changes.
            if (_editorFocused != focus)
            {
                _editorFocused = focus;

                if (_titleGrid != null)
                {
                    // Unfocused colours here are DarkBlue and Brown, which differ from those set
                    // in OnApplyTemplate.
                    _titleGrid.Background = _editorFocused == true ? (_editing == true ? Brushes.Blue : Brushes.Red) :
                                                                     (_editing == true ? Brushes.DarkBlue : Brushes.Brown);
                }
            }
        }
        #endregion

        #region event handling

        /// <summary>
        /// Starting a drag on the title reopens the editor through ShowEditor; the drag itself
        /// moves nothing here.
        /// </summary>
        private void _titleThumb_DragStartedHandler(object sender, DragStartedEventArgs e)
        {
            if (_realEditor != null)
            {
                _realEditor.ShowEditor();
            }
        }

        private void editorIcon_ExitHandler(object sender, RoutedEventArgs e)
        {
            if (_realEditor != null)
            {
                // The flag makes the exit handler collapse the icon even when the editor is
                // minimized.
                _editorIconCloseButtonClicked = true;
                _realEditor.CloseEditor();
            }
            else
            {
                // Without an editor there is no exit event, so the icon is collapsed directly.
                editorExit();
            }
        }

        private void editorSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            SetEditorInFocus(false);
        }

        /// <summary>
        /// Marks this icon focused and re-reads the editor name, so the title follows a renamed
        /// editor.
        /// </summary>
        private void editorIconSelectedHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            SetEditorInFocus(true);
            
            if ((_realEditor != null) && (_titleContainerName != null))
            {
                _titleContainerName.Content = _realEditor.GetEditorName();
            }
        }

        private void editorExitHandler(object sender, EvlerioObjectEditingEventArgs e)
        {
            if (_realEditor != null)
            {
                //The EvlerioBaseEditor.CloseEditor() fires the event outside so it always gets called.
                //To prevent this piece of code from being executed twice...
                if ((_realEditor.IsMinimized() == false)
                    || (_editorIconCloseButtonClicked == true))
                {
                    editorExit();
                }
            }

            // Focus is cleared on every exit event, even when the icon stays visible because the
            // editor is minimized.
            SetEditorInFocus(false);
        }
        #endregion
    }
}
