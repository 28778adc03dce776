/*
 * Gives an editable WPF component a right-click popup menu. OnApplyTemplate finds the named menu
 * parts in the control template, subscribes the component's right-click and mouse-leave handlers,
 * wires Copy and Delete, and sets every found item's header from EvlerioLabelText. A right-click
 * opens the popup only when the inherited _controlling flag is off and _editing is on, and item
 * enabled states are refreshed from _readOnly, _hasPresetData and _has3rdPartyData just before it
 * opens. Leaving the component, deselecting it, or choosing Copy or Delete closes it again.
 * SwitchObjectTemplate drops every part reference so the next OnApplyTemplate resolves them from
 * the new template.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel
{
    /// <summary>
    /// Subclasses use the protected menu item fields to attach their own behaviour, and can
    /// override showComponentPopupMenu and updateMenuItemState.
    /// </summary>
    public class EvlerioPopupMenuComponent : EvlerioComponent
    {
        //
        // popup template part names
        //
        private const string XPART_POPUPMENU = "XPART_PopupMenu";
        /// <summary>
        /// Each name must match an x:Name in the control template. If a name is missing or the
        /// element has a different type, GetTemplateChild with "as" yields null and that item is
        /// skipped everywhere below.
        /// </summary>
        private const string XPART_POPUPMENU_RETYPE = "XPART_PopupMenu_ReType";
        private const string XPART_POPUPMENU_CONTROLLINK = "XPART_PopupMenu_ControlLink";
        private const string XPART_POPUPMENU_COPY = "XPART_PopupMenu_Copy";
        private const string XPART_POPUPMENU_DELETE = "XPART_PopupMenu_Delete";
        private const string XPART_POPUPMENU_SAVE_PRESET = "XPART_PopupMenu_SavePreset";
        private const string XPART_POPUPMENU_CLEAR_PRESET = "XPART_PopupMenu_ClearPreset";
        private const string XPART_POPUPMENU_CLEAR_3RD_PARTY_CONFIG = "XPART_PopupMenu_Clear3rdParty";
        private const string XPART_POPUPMENU_COPY_PARAMETER = "XPART_PopupMenu_CopyParameter";
        private const string XPART_POPUPMENU_PASTE_PARAMETER = "XPART_PopupMenu_PasteParameter";
        private const string XPART_POPUPMENU_RESET_PARAMETER = "XPART_PopupMenu_ResetParameter";
        private const string XPART_POPUPMENU_IMPORT_SCHEMATIC = "XPART_PopupMenu_ImportSchematic";
        private const string XPART_POPUPMENU_IMPORT_DEVICE = "XPART_PopupMenu_ImportDevice";
        private const string XPART_POPUPMENU_EXPORT_SCHEMATIC = "XPART_PopupMenu_ExportSchematic";
        private const string XPART_POPUPMENU_TOP = "XPART_PopupMenu_Top";
        private const string XPART_POPUPMENU_BOTTOM = "XPART_PopupMenu_Bottom";
        private const string XPART_POPUPMENU_CLEAR_PARAM = "XPART_PopupMenu_ClearParam";

        //
        // popup template elements
        //
        protected MenuItem _popupMenuReType;
        /// <summary>
        /// Only Copy and Delete get click handlers in this class; these protected items only
        /// receive a header here, so a subclass must attach their actions.
        /// </summary>
        protected MenuItem _popupMenuControlLink;
        protected MenuItem _popupMenuSavePreset;
        protected MenuItem _popupMenuClearPreset;
        protected MenuItem _popupMenuClear3rdPartyConfig;
        protected MenuItem _popupMenuCopyParameter;
        protected MenuItem _popupMenuPasteParameter;
        protected MenuItem _popupMenuResetParameter;
        protected MenuItem _popupMenuImportSchematic;
        protected MenuItem _popupMenuImportDevice;
        protected MenuItem _popupMenuExportSchematic;
        protected MenuItem _popupMenuToTop;
        protected MenuItem _popupMenuToBottom;
        protected MenuItem _popupMenuClearParam;

        /// <summary>
        /// Private because this class owns the popup's open state and the Copy and Delete actions.
        /// </summary>
        private Popup _popupMenu;
        private MenuItem _popupMenuCopy;
        private MenuItem _popupMenuDelete;

        //
        // constructor
        //
        public EvlerioPopupMenuComponent()
        {
        }

        /// <summary>
        /// Adds no setup of its own and returns the base result, so a false from the base is passed
        /// straight up.
        /// </summary>
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker, EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
                return false;
            return true;
        }

        //
        // UI handling
        //
        // instantiate this object in XAML
        public override bool InstantiateUI(Canvas parent)
        {
            // A second call after a successful instantiation returns true without running the base
            // again.
            if (_uiInstantiated)
                return true;

            if (!base.InstantiateUI(parent))
                return false;

            return true;
        }

        //
        // Evlerio object override
        //
        public override void EvlerioObjectClone(EvlerioBaseObject obj)
        {
            // A null source is logged and the method returns before the base clone runs, so
            // nothing is copied.
            if (obj == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioPopupMenuComponent->EvlerioObjectClone: Null object passed in");
                return;
            }

            base.EvlerioObjectClone(obj);
        }

        // called when XAML template has been applied
        // build control 
        public override void OnApplyTemplate()
        {
            // get ref to the elements from the control template
            if (_popupMenu == null)
                _popupMenu = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU) as Popup;
            if (_popupMenuReType == null)
                _popupMenuReType = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_RETYPE) as MenuItem;
            if (_popupMenuControlLink == null)
                _popupMenuControlLink = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_CONTROLLINK) as MenuItem;
            if (_popupMenuCopy == null)
                _popupMenuCopy = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_COPY) as MenuItem;
            if (_popupMenuDelete == null)
                _popupMenuDelete = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_DELETE) as MenuItem;
            if (_popupMenuSavePreset == null)
                _popupMenuSavePreset = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_SAVE_PRESET) as MenuItem;
            if (_popupMenuClearPreset == null)
                _popupMenuClearPreset = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_CLEAR_PRESET) as MenuItem;
            if (_popupMenuClear3rdPartyConfig == null)
                _popupMenuClear3rdPartyConfig = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_CLEAR_3RD_PARTY_CONFIG) as MenuItem;
            if (_popupMenuCopyParameter == null)
                _popupMenuCopyParameter = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_COPY_PARAMETER) as MenuItem;
            if (_popupMenuPasteParameter == null)
                _popupMenuPasteParameter = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_PASTE_PARAMETER) as MenuItem;
            if (_popupMenuResetParameter == null)
                _popupMenuResetParameter = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_RESET_PARAMETER) as MenuItem;
            if (_popupMenuImportSchematic == null)
                _popupMenuImportSchematic = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_IMPORT_SCHEMATIC) as MenuItem;
            if (_popupMenuImportDevice == null)
                _popupMenuImportDevice = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_IMPORT_DEVICE) as MenuItem;
            if (_popupMenuExportSchematic == null)
                _popupMenuExportSchematic = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_EXPORT_SCHEMATIC) as MenuItem;
            if (_popupMenuToTop == null)
                _popupMenuToTop = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_TOP) as MenuItem;
            if (_popupMenuToBottom == null)
                _popupMenuToBottom = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_BOTTOM) as MenuItem;
            if (_popupMenuClearParam == null)
                _popupMenuClearParam = GetTemplateChild(EvlerioPopupMenuComponent.XPART_POPUPMENU_CLEAR_PARAM) as MenuItem;

            // The null guards above keep existing part references, so they are only looked up the
            // first time or after SwitchObjectTemplate has cleared them.
            base.OnApplyTemplate();

            // The component itself listens for these events, so a right-click anywhere on it can
            // open the menu.
            this.MouseRightButtonDown += new MouseButtonEventHandler(component_MouseRightButtonDownHandler);
            this.MouseLeave += new MouseEventHandler(component_MouseLeaveHandler);
            // Each header comes from EvlerioLabelText by label ID; an item the template lacks is
            // left alone.
            if (_popupMenuReType != null)
                _popupMenuReType.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ReType);
            if (_popupMenuControlLink != null)
                _popupMenuControlLink.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ControlLink);
            if (_popupMenuCopy != null)
            {
                // Copy responds to both a normal Click and a right-button release, so releasing a
                // right-click on the item also performs the copy.
                _popupMenuCopy.Click += new RoutedEventHandler(popupMenuCopyHandler);
                _popupMenuCopy.MouseRightButtonUp += new MouseButtonEventHandler(popupMenuCopy_MouseRightButtonUpHandler);
                _popupMenuCopy.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Copy);
            }
            if (_popupMenuDelete != null)
            {
                // Delete is wired the same way as Copy: Click or right-button release both send
                // the delete request.
                _popupMenuDelete.Click += new RoutedEventHandler(popupMenuDeleteHandler);
                _popupMenuDelete.MouseRightButtonUp += new MouseButtonEventHandler(popupMenuDelete_MouseRightButtonUpHandler);
                _popupMenuDelete.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.COMMON_DELETE);
            }
            if (_popupMenuSavePreset != null)
                _popupMenuSavePreset.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLTID_POPUP_CONTRL_SAVE_PRESET_TEXT);
            if (_popupMenuClearPreset != null)
                _popupMenuClearPreset.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLTID_POPUP_CONTRL_CLEAR_PRESET_TEXT);
            if (_popupMenuClear3rdPartyConfig != null)
                _popupMenuClear3rdPartyConfig.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLTID_POPUP_CONTRL_CLEAR_3RD_PARTY_CONTROL_TEXT);
            if (_popupMenuCopyParameter != null)
                _popupMenuCopyParameter.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.CopyParameter);
            if (_popupMenuPasteParameter != null)
                _popupMenuPasteParameter.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PasteParameter);
            if (_popupMenuResetParameter != null)
                _popupMenuResetParameter.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ResetParameter);
            if (_popupMenuImportSchematic != null)
                _popupMenuImportSchematic.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PopupMenuItemImportSchematic);
            if (_popupMenuImportDevice != null)
                _popupMenuImportDevice.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PopupMenuItemImportDeviceNew);
            if (_popupMenuExportSchematic != null)
                _popupMenuExportSchematic.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PopupMenuItemExportSchematic);
            if (_popupMenuToTop != null)
                _popupMenuToTop.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PopupMenuItemToTop);
            if (_popupMenuToBottom != null)
                _popupMenuToBottom.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PopupMenuItemToBottom);
            if (_popupMenuClearParam != null)
                _popupMenuClearParam.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ClearParameters);
        }

        /// <summary>
        /// The base switches the template first. The references are then nulled so that the
        /// null-guarded lookups in OnApplyTemplate fetch parts from the new template; without this
        /// they would keep pointing at elements of the old one.
        /// </summary>
        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);

            _popupMenu = null;
            _popupMenuReType = null;
            _popupMenuControlLink = null;
            _popupMenuCopy = null;
            _popupMenuDelete = null;
            _popupMenuSavePreset = null;
            _popupMenuClearPreset = null;
            _popupMenuClear3rdPartyConfig = null;
            _popupMenuCopyParameter = null;
            _popupMenuPasteParameter = null;
            _popupMenuResetParameter = null;
            _popupMenuImportSchematic = null;
            _popupMenuImportDevice = null;
            _popupMenuExportSchematic = null;
            _popupMenuToTop = null;
            _popupMenuToBottom = null;
            _popupMenuClearParam = null;
        }

        /// <summary>
        /// After the base cleanup, the popup is taken out of _rootGrid's children when both exist.
        /// </summary>
        public override void CleanupEditingModeObject()
        {
            base.CleanupEditingModeObject();

            if (_rootGrid != null && _popupMenu != null)
                _rootGrid.Children.Remove(_popupMenu);
        }

        public override void RefreshObject()
        {
            base.RefreshObject();
        }

        public override void SetReadOnlyState(bool readOnly)
        {
            // Item states are recomputed straight away, so a menu that is already open reflects
            // the new read-only setting.
            base.SetReadOnlyState(readOnly);
            updateMenuItemState();
        }

        public override void SetSelectState(bool select)
        {
            // Deselecting closes any open menu; selecting leaves the menu as it is.
            base.SetSelectState(select);
            // reset popup menu visibility (hide) if not selected
            if (!select)
                hideComponentPopupMenu();
        }

        //
        // Popup
        //
        protected void hideComponentPopupMenu()
        {
            // Safe to call when the template has no popup part; it then does nothing.
            if (_popupMenu != null)
                _popupMenu.IsOpen = false;
        }

        protected virtual void showComponentPopupMenu()
        {
            // The menu opens only in editing mode and only when the popup part exists. Enabled
            // states are refreshed first, because the read-only, preset and third-party flags may
            // have changed since the last opening.
            if (_popupMenu != null && _editing)
            {
                updateMenuItemState();
                _popupMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Sets which items can be used. Example: with _readOnly true, _hasPresetData false and
        /// _has3rdPartyData true, the popup and Delete are disabled, Copy is set enabled, Clear
        /// Preset is disabled and Clear 3rd Party is enabled. Items not listed here keep whatever
        /// state a subclass gives them.
        /// </summary>
        protected virtual void updateMenuItemState()
        {
            if (_popupMenu != null)
                _popupMenu.IsEnabled = !_readOnly;
            if (_popupMenuCopy != null)
                _popupMenuCopy.IsEnabled = true;
            if (_popupMenuDelete != null)
                _popupMenuDelete.IsEnabled = !_readOnly;
            if (_popupMenuClearPreset != null)
                _popupMenuClearPreset.IsEnabled = _hasPresetData;
            if (_popupMenuClear3rdPartyConfig != null)
                _popupMenuClear3rdPartyConfig.IsEnabled = _has3rdPartyData;
        }
        
        //
        // popup menu controls
        //
        private void component_MouseRightButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // display popup menu
            if (!_controlling)
            {
                // Closing first and then reopening means a menu that is already open is shown
                // again with freshly refreshed item states.
                hideComponentPopupMenu();
                showComponentPopupMenu();
            }

            // The event is marked handled even when controlling mode blocks the menu, so the
            // right-click does not bubble to parent elements.
            e.Handled = true;
        }

        private void component_MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            // Moving the pointer off the component always closes the menu, whatever item state it
            // had.
            hideComponentPopupMenu();
        }

        private void popupMenuCopy_MouseRightButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            // The copy callback runs before the menu closes; both the right-button path and the
            // Click path below follow this order.
            invokeComponentCopyCallback();
            hideComponentPopupMenu();
        }

        private void popupMenuCopyHandler(object sender, RoutedEventArgs e)
        {
            // Same order as the right-button path: invoke the copy callback, then close.
            invokeComponentCopyCallback();
            hideComponentPopupMenu();
        }

        private void popupMenuDelete_MouseRightButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            // This only raises a delete request through the callback; this class does not remove
            // the object itself.
            invokeObjectDeleteRequestCallback();
            hideComponentPopupMenu();
        }

        private void popupMenuDeleteHandler(object sender, RoutedEventArgs e)
        {
            // Same as the right-button path: send the delete request, then close the menu.
            invokeObjectDeleteRequestCallback();
            hideComponentPopupMenu();
        }
    }
}
