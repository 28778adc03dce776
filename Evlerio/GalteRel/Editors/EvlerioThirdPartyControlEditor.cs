/*
 * Editor for the third-party control area of a site. Initialize receives the site master device
 * container but passes the third-party control container it holds to the base editor. The editor
 * starts at zoom 1.0 without resizing. The editing state switches the grid background between
 * light gray and black. Whenever the focus state is set, all four component trees are hidden.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Timers;

using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Trees;

namespace Evlerio.GalteRel.Editors {
    public class EvlerioThirdPartyControlEditor : EvlerioBaseEditor {
        private const string EVLERIO_TEMPLATE = "EvlerioThirdPartyControlEditorTemplate";

        #region Data Members
        //---------------------------
        NeutrinoSiteMasterDeviceContainer _siteContainer = null;

        #endregion

        #region Initilization
        //---------------------------
        //---------------------------
        public EvlerioThirdPartyControlEditor() {
            // Background used while editing. SetEditingState switches to black otherwise.
            _editingColor = Brushes.LightGray;
            _editorZoomValue = 1.0f;
            _zoomWithResize = false;
            // Already at 100%, no need to zoom
            
            this.Style = this.FindResource(EVLERIO_TEMPLATE) as Style;
        }

        //-----------------------------------
        public override bool Initialize(EvlerioBaseContainer container, Canvas parentCanvas, ScrollViewer parentScroll, bool editing) {

            //Get the container and set up the UI
            if(container == null) {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioThirdPartyControlEditor->Initialize: Null object for editing.");
                return false;
            }
            // The cast throws if the container is not a NeutrinoSiteMasterDeviceContainer. The
            // site container is kept for the editor's lifetime.
            _siteContainer = (NeutrinoSiteMasterDeviceContainer)container;

            // The base editor works on the inner third-party container, not on the site container
            // passed in.
            container = _siteContainer.GetThirdPartyControlContainer();
            if (!base.Initialize(container, parentCanvas, parentScroll, editing)) {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioThirdPartyControlEditor->Initialize: Failed to Initialize");
                return false;
            }

            return true;
        }

        //-----------------------------------
        //Loads the XAML items after the app is ready
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
        }

        #endregion

        #region Focus and Editing State
        //---------------------------
        //Controls the focus calls from the UI.
        public override void SetEditingState(bool edit) {
            base.SetEditingState(edit);
            // The grid may not exist yet if the template has not been applied.
            if (_editorGrid != null) _editorGrid.Background = _editing ? _editingColor : Brushes.Black;
        }

        public override void SetEditorInFocus(bool focus) {
            base.SetEditorInFocus(focus);

            // Runs for both true and false, so the trees are hidden every time the focus state is
            // set.
            SystemCompTree.SetTreeVisible(false);
            SchematicCompTree.SetTreeVisible(false, null);
            ControlCompTree.SetTreeVisible(false);
            PresetCompTree.SetTreeVisible(false);
        }

        #endregion

    }
}
