/*
 * Edits the web server held by a site container rather than the site container itself. Initialize
 * swaps the passed site container for its web server before the base editor sets up, and the site
 * container is kept in a field. Editing state is shown through the grid background, and taking
 * focus leaves only the control component tree visible.
 */
using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Trees;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Evlerio.GalteRel.Editors
{
    public class EvlerioWebServerEditor : EvlerioNeuPanelDeviceEditor
    {
        private const string EVLERIO_TEMPLATE = "EvlerioWebServerEditorTemplate";
        /// <summary>
        /// Site container passed to Initialize; the base editor receives the web server obtained
        /// from it instead.
        /// </summary>
        private NeutrinoSiteMasterDeviceContainer _siteContainer;

        public EvlerioWebServerEditor()
            : base()
        {
            // Grid background used while editing; SetEditingState switches to black otherwise.
            _editingColor = Brushes.LightGray;
            _editorZoomValue = 1f;
            // Editor content keeps zoom 1 and is not rescaled when the editor is resized.
            _zoomWithResize = false;
            Style = FindResource(EVLERIO_TEMPLATE) as Style;
        }

        public override bool Initialize(EvlerioBaseContainer container,
                                        Canvas parentCanvas,
                                        ScrollViewer parentScroll,
                                        bool editing)
        {
            if (container == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
                                                "EvlerioWebServerEditor" +
                                                "->Initialize: " +
                                                "Null object" +
                                                " for editing.");
                return false;
            }
            // The cast throws if a container of another type is passed, so callers must hand in a
            // site master container.
            _siteContainer =
                        (NeutrinoSiteMasterDeviceContainer)container;
            // The base editor is initialized with the web server, so all base editing acts on that
            // object.
            container = _siteContainer.GetWebServer();

            //init
            if (!base.Initialize(container, parentCanvas, parentScroll, editing))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
                                                "EvlerioWebServerEditor" +
                                                "->Initialize: " +
                                                "Failed to Initialize");
                return false;
            }

            return true;
        }

        //default implementation of OnApplyTemplate
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        public override void SetEditingState(bool edit)
        {
            base.SetEditingState(edit);

            // Runs after the base call so the colour reflects the _editing value that call leaves
            // behind.
            if (_editorGrid != null)
            {
                _editorGrid.Background =
                        _editing ? _editingColor : Brushes.Black;
            }
        }

        public override void SetEditorInFocus(bool focus)
        {
            base.SetEditorInFocus(focus);
            // Only the control tree stays visible while this editor has focus; the system,
            // schematic and preset trees are hidden.
            SystemCompTree.SetTreeVisible(false);
            SchematicCompTree.SetTreeVisible(false, null);
            ControlCompTree.SetTreeVisible(true);
            PresetCompTree.SetTreeVisible(false);
        }
    }
}
