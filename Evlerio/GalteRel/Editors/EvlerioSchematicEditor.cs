/*
 * Schematic editor with a title-bar button that opens a device hardware panel. The button is shown
 * only when the schematic has a hardware panel name and GetDeviceHideMips is false. Its visibility
 * is worked out again in OnApplyTemplate and in SetEditingState: it is hidden while editing unless
 * the editor is also controlling. A click creates a control panel named DeviceResource and opens
 * it as an inner panel. Page requests from inner panels open the edited container again.
 * SetEditingPhysicalDeviceName looks up the device's model definition to set the schematic's
 * hardware panel name.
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
    public class EvlerioSchematicEditor : EvlerioBaseEditor
    {
        private const String EVLERIO_TEMPLATE = "EvlerioSchematicEditorTemplate";
        private const String XPART_TITLE_MODE = "XPART_Title_Mode";
        private const String XPART_TITLE_DEVICE_HARDWARE = "XPART_Title_DeviceHardware";

        private const String DEVICE_RESOURCE_PANEL_NAME = "DeviceResource";

        private Button _titleDeviceHardware;

        private String _editingDeviceName;

        public EvlerioSchematicEditor()
            : base()
        {
            Style = FindResource(EVLERIO_TEMPLATE) as Style;
            _editingColor = Brushes.Gray; 
            _editorZoomValue = 1.0;
            _zoomWithResize = false;
        }
        public override void Cleanup()
        {
            // Detaches the click handler so the button no longer calls into this editor after
            // cleanup.
            if (_titleDeviceHardware != null)
            {
                _titleDeviceHardware.Click -= deviceHardwareButton_ClickHandler;
            }
            base.Cleanup();
        }

        public override void OnApplyTemplate()
        {
            if (_titleDeviceHardware == null)
            {
                _titleDeviceHardware = GetTemplateChild(XPART_TITLE_DEVICE_HARDWARE) as Button;
            }
            base.OnApplyTemplate();
            if (_titleDeviceHardware != null
                && _editingContainer is SchematicContainer)
            {
                _titleDeviceHardware.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.COMMAND_HARDWARE_LAYOUT);
                if (((SchematicContainer)_editingContainer).GetHWPanelName() !=  null
                           && !((SchematicContainer)_editingContainer).GetDeviceHideMips())
                {
                    // Editing without controlling gives Hidden; controlling, or not editing at
                    // all, gives Visible.
                    _titleDeviceHardware.Visibility = _editing && !_controlling ? 
                                        Visibility.Hidden : Visibility.Visible;
                    // The click handler is attached only here, and only when the button can be
                    // shown.
                    _titleDeviceHardware.Click += deviceHardwareButton_ClickHandler;
                }
                else
                {
                    _titleDeviceHardware.Visibility = Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// Recomputes only the button's visibility for the new editing state; the click handler is
        /// not attached here.
        /// </summary>
        public override void SetEditingState(Boolean edit)
        {
            base.SetEditingState(edit);

            if (_titleDeviceHardware != null
                && _editingContainer is SchematicContainer)
            {
                if (((SchematicContainer) _editingContainer).GetHWPanelName() !=  null
                        && !((SchematicContainer)_editingContainer).GetDeviceHideMips())
                {
                    _titleDeviceHardware.Visibility = _editing && !_controlling ?
                                                    Visibility.Hidden : Visibility.Visible;
                }
                else
                {
                    _titleDeviceHardware.Visibility = Visibility.Hidden;
                }
            }
        }

        public String GetEditingDeviceName()
        {
            return _editingDeviceName;
        }

        /// <summary>
        /// Stores the name even when a lookup fails. The panel name changes only when the device,
        /// its model definition and a schematic container are all found.
        /// </summary>
        public void SetEditingPhysicalDeviceName(String deviceName)
        {
            _editingDeviceName = deviceName;

            EvlerioDevices.EvlerioDevice device = EvlerioDevices.EvlerioDeviceManager
                                                                         .GetDevice(_editingDeviceName);
            if (device != null)
            {
                String deviceModelName = device.GetDeviceModelName();

                // The cast throws if the definition for that model is not a DeviceDefinition.
                EvlerioComponentDefinition.DeviceDefinition deviceDefinition = (EvlerioComponentDefinition.DeviceDefinition)EvlerioComponentDefinition.ComponentLibraryManager
                                                                                       .GetComponentDefinition(deviceModelName);
                if (deviceDefinition != null)
                {
                    String panelName = deviceDefinition.GetDeviceHWPanelName();

                    if (_editingContainer != null && _editingContainer is SchematicContainer)
                    {
                        ((SchematicContainer)_editingContainer).SetHWPanelName (panelName);
                        
                    }
                }
            }
        }

        #region EventHandler
        private void deviceHardwareButton_ClickHandler(object sender, RoutedEventArgs e)
        {
            // The cast throws if the factory does not return a ControlPanelContainer.
            ControlPanelContainer panelContainer = (ControlPanelContainer)ComponentFactory.CreateComponent(null, EvlerioObjectType.OBJECT_CONTAINER_CONTROL_PANEL);
            panelContainer.Name = DEVICE_RESOURCE_PANEL_NAME;
            AddInnerPanel(panelContainer, 0, 0);
        }

        protected override void innerPanelPageRequestHandler(object sender, EvlerioPageRequestEventArgs e)
        {
            // The page name is only checked for being present; any non-empty name opens the edited
            // container again.
            if (e == null || e._pageName == null || e._pageName == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNeutrinoDeviceEditor->innerPanelPageRequestHandler: Invalid event or page name");
                return;
            }
            AddInnerPanel(_editingContainer, 0, 0);
        }
        #endregion
    }
}
