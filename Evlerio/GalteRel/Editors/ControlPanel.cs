/*
 * Editor view for a control panel container. The constructor applies the named XAML style and the
 * zoom and size settings, OnApplyTemplate looks up the title label, and the query methods forward
 * to the edited ControlPanelContainer.
 */
using System.Xml.XPath;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.GalteRel.Controls;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Trees;

namespace Evlerio.GalteRel.Editors
{
    public class ControlPanel : EvlerioBaseEditor
    {
    	//XAML FILE Name must match
    	private const string EVLERIO_TEMPLATE = "EvlerioControlPanelTemplate";
    	private const string XPART_TITLE_MODE = "XPART_Title_Mode";
    	
        protected ControlPanelContainer _panelContainer = null;
        
        private Label _titleMode = null;

        public ControlPanel()
        {
            this.Style = FindResource(EVLERIO_TEMPLATE) as Style;

            _editingColor = Brushes.Black;
            _editorZoomValue = 0.7;
            _zoomWithResize = true;

            _editor_min_width = 50;
            _editor_min_height = 50;
        }

        public override void Cleanup()
        {
            base.Cleanup();
        }
        
        /// <summary>
    	/// Checks if the number of input/output is changed
    	/// </summary>
    	/// <param name="numIn">The number of input channels</param>
    	/// <param name="numOut">The number of output channels</param>
        /// <param name="numFrequency">The number of frequency channels</param>
    	/// <returns>True if the numer of input/output is different</returns>
        public bool CheckSameInOut(int numIn, int numOut, int numFrequency, string[] inputNames, string[] outputNames)
        {
            // False when nothing is being edited or the edited container is of another type;
            // otherwise the container's own answer is returned.
            return(_editingContainer != null && _editingContainer is ControlPanelContainer &&
                     ((ControlPanelContainer)_editingContainer).CheckSameInOut(numIn, numOut, numFrequency, inputNames, outputNames));
        }

        public override void OnApplyTemplate()
        {
            if (_titleMode == null)
            {
                // Looked up once; later template applications keep the first result, which stays
                // null if the template has no such part.
                _titleMode = GetTemplateChild(XPART_TITLE_MODE) as Label;
            }
            base.OnApplyTemplate();
        }

        public ushort GetObjectDSPPermanentModuleNumber()
        {
            if (_editingContainer != null)
            {
                // The cast is unchecked, so editing a container of another type throws
                // InvalidCastException; with nothing edited, 0 is returned.
                return (((ControlPanelContainer)_editingContainer).GetObjectDSPPermanentModuleNumber());
            }
            return 0;
        }

        public override void SetEditorInFocus(bool focus)
        {
            base.SetEditorInFocus(focus);

            // Hides the system, schematic and preset trees, and shows the control tree only when
            // the editor is not in controlling mode.
            SystemCompTree.SetTreeVisible(false);
            SchematicCompTree.SetTreeVisible(false, null);
            ControlCompTree.SetTreeVisible(!_controlling);
            PresetCompTree.SetTreeVisible(false);
        }        
    }
}
