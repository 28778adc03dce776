/*
 * Edits a device container by opening that device's schematic rather than the container itself.
 * Initialize resolves the schematic, gives it the device's hardware panel name and component ID,
 * and then passes it to the schematic editor. The device container is kept so that focus changes
 * can show the schematic tree filtered by device model. It also lets the destroyed callback report
 * the device instead of the schematic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Evlerio.Windows.Utilities;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel.Editors
{
    public class EvlerioNeutrinoDeviceEditor : EvlerioSchematicEditor
    {
        private const String EVLERIO_TEMPLATE = "EvlerioNeutrinoDeviceEditorTemplate";
        private const String XPART_TITLE_COMPILE = "XPART_Title_Compile";
        private const String XPART_TITLE_MODE = "XPART_Title_Mode";
        private const String XPART_TITLE_DEVICE_HARDWARE = "XPART_Title_DeviceHardware";

        protected NeutrinoDeviceContainer _deviceContainer;

        public EvlerioNeutrinoDeviceEditor()
            : base()
        {
            Style = FindResource(EVLERIO_TEMPLATE) as Style;
            _editingColor = Brushes.LightGray;
            _editorZoomValue = 1.0;
            _zoomWithResize = false;
        }

        public override void Cleanup()
        {
            _deviceContainer = null;
            base.Cleanup();
        }

        public override Boolean Initialize(EvlerioBaseContainer container, Canvas parentCanvas, ScrollViewer parentScroll, Boolean editing)
        {
            if (container == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNeutrinoDeviceEditor->Initialize: Null object for editing.");
                return false;
            }

            // The cast throws if the container is not a NeutrinoDeviceContainer.
            _deviceContainer = (NeutrinoDeviceContainer) container;

            SchematicContainer schematicContainer = _deviceContainer.GetSchematic();
            if (schematicContainer == null)
            {
                // A missing schematic is shown to the user in a message box rather than only
                // logged.
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.UNABLE_TO_RESOLVE_GENERIC_DEVICE_SCHEMATIC));
                return false;
            }

            schematicContainer.SetHWPanelName (_deviceContainer.GetDeviceHardwarePanel());
            // The schematic carries its device's project ID, which the module panels opened from it hand to their controls.
            schematicContainer.SetDeviceProjectPermID(_deviceContainer.GetObjectComponentID());

            if (!base.Initialize(schematicContainer, parentCanvas, parentScroll, editing))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNeutrinoDeviceEditor->Initialize: Failed to Initialize");
                return false;
            }

            return true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        public override void SetEditorInFocus(Boolean focus)
        {
            base.SetEditorInFocus(focus);

            Boolean readOnly;
            if (_editingContainer != null && _editingContainer.IsReadOnly())
                readOnly = true;
            else
                readOnly = false;

            GalteRel.Trees.SystemCompTree.SetTreeVisible (false);
            // Only the schematic component tree can be shown, and only while editing a writable
            // container; it is filtered to the device's model. The other trees are hidden.
            GalteRel.Trees.SchematicCompTree.SetTreeVisible (_editing && !readOnly, _deviceContainer.GetDeviceModelName());
            GalteRel.Trees.ControlCompTree.SetTreeVisible (false);
            GalteRel.Trees.PresetCompTree.SetTreeVisible (false);
        }

        protected override void invokeEditingContainerDestroyedCallback(EvlerioObjectEditingEventArgs e)
        {
            // Swaps the event's object so listeners receive the device container, not the
            // schematic being edited.
            e._object = _deviceContainer;
            base.invokeEditingContainerDestroyedCallback(e);
        }
   }
}
