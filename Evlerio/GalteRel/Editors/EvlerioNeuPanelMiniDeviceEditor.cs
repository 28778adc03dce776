/*
 * Editor for a mini panel device that uses a fixed size and turns off the component trees while it
 * has focus. Initialize takes the device container, gets its MiniPanelContainer, and hands that
 * panel to the base editor, so the base editor works on the panel and not on the device container.
 * The fixed 420 by 430 size is applied only after base initialization succeeds. OnApplyTemplate
 * binds the title parts from the style and connects the compile button to its handler.
 */
using System.Xml.XPath;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Evlerio.Utilities;
using Evlerio.Windows.Utilities;
using Evlerio.ObjectID;


using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Trees;

namespace Evlerio.GalteRel.Editors
{
    public class EvlerioNeuPanelMiniDeviceEditor : EvlerioBaseEditor
    {
        #region constants

        private const string EVLERIO_TEMPLATE = "EvlerioNeuPanelMiniDeviceEditorTemplate";
        private const string XPART_TITLE_COMPILE = "XPART_Title_Compile";
        private const string XPART_TITLE_MODE = "XPART_Title_Mode";
        private const string XPART_TITLE_DEVICE_HARDWARE = "XPART_Title_DeviceHardware";
        private const int DEFAULT_MINI_EDITOR_WIDTH = 420;
        private const int DEFAULT_MINI_EDITOR_HEIGHT = 430;
        #endregion

        #region properties

        /// <summary>
        /// Holds the container passed to Initialize. The panel it returns is what the base editor
        /// actually edits.
        /// </summary>
        protected NeuPanelMiniDeviceContainer _deviceContainer;     
        private Label _titleMode;
        private Button _titleDeviceHardware;
        private Button _titleCompile;

        #endregion

        #region constructors

        /// <summary>
        /// Uses the style resource, a light gray editing colour and a starting zoom of 1.0, with
        /// zooming tied to resizing.
        /// </summary>
        public EvlerioNeuPanelMiniDeviceEditor()
        {
            this.Style = this.FindResource(EVLERIO_TEMPLATE) as Style;
            _editingColor = Brushes.LightGray;
            _editorZoomValue = 1.0f;
            _zoomWithResize = true;
        }
        #endregion

        #region IEvlerioBaseObject Methods

        public override void Cleanup()
        {
            base.Cleanup();
        }

        #endregion

        #region Base IEvlerioPageEditor Methods

        public override bool Initialize(EvlerioBaseContainer container, Canvas parentCanvas, ScrollViewer parentScroll, bool editing)
        {
            if(container==null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNeutrinoDeviceEditor->Initialize: Null object for editing.");
                return false;
            }

            // The cast requires the container to be a NeuPanelMiniDeviceContainer. Any other
            // container type throws here instead of returning false.
            _deviceContainer = (NeuPanelMiniDeviceContainer)container;
            MiniPanelContainer device = _deviceContainer.GetPanel();

            // If the device has no panel, the user sees an error message box, not just a log
            // entry.
            if (device == null)
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.NeutrinoFailedLoadEditorFromDevice));
                return false;
            }

            if (base.Initialize(device, parentCanvas, parentScroll, editing) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNeuPanelMiniDeviceEditor->Initialize: Failed to Initialize");
                return false;
            }

            // Sets the size only after the base editor is set up, so a failed base initialization
            // leaves the size unchanged.
            SetSize(DEFAULT_MINI_EDITOR_WIDTH, DEFAULT_MINI_EDITOR_HEIGHT);
            return true;
        }

       
        #endregion

        #region UI methods

        public override void OnApplyTemplate()
        {
            // Each template part is looked up only while its field is still null, so parts found
            // on an earlier template application are kept.
            if (_titleMode == null)
                _titleMode = base.GetTemplateChild(XPART_TITLE_MODE) as Label;

            if (_titleDeviceHardware == null)
                _titleDeviceHardware = base.GetTemplateChild(XPART_TITLE_DEVICE_HARDWARE) as Button;

            if (_titleCompile == null)
                _titleCompile = base.GetTemplateChild(XPART_TITLE_COMPILE) as Button;

            base.OnApplyTemplate();

            // The click handler is attached only when the template supplies a compile button.
            if (_titleCompile != null)
            {
                _titleCompile.Click += new RoutedEventHandler(editor_CompileHandler);
            }
        }
        #endregion

        #region editor event handling

        void editor_CompileHandler(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region editor focus handling

         /// <summary>
         /// After the base focus handling runs, hides the system, schematic, control and preset
         /// trees, so none of them is shown while this editor has focus.
         /// </summary>
         public override void SetEditorInFocus(bool focus)
        {
            base.SetEditorInFocus(focus);
            SystemCompTree.SetTreeVisible(false);
            SchematicCompTree.SetTreeVisible(false, null);
            ControlCompTree.SetTreeVisible(false);
            PresetCompTree.SetTreeVisible(false);
        }
        #endregion

    }
}
