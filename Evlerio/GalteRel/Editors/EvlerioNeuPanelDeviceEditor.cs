using System;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.Windows.Utilities;
using Evlerio.GalteRel.Trees;

namespace Evlerio.GalteRel.Editors
{
	/// <summary>
	/// The EvlerioNeuPanelDeviceEditor
	/// </summary>
	public class EvlerioNeuPanelDeviceEditor : EvlerioBaseEditor
	{
		private const string XPART_EDITOR_PANEL_LABEL = "XPART_Title_PanelLabel";
		private const string XPART_EDITOR_PANEL_SELECT = "XPART_Title_PanelSelect";
		private const string XPART_EDITOR_PANEL_DELETE = "XPART_Title_PanelDelete";

		private const string DEFAULT_PANEL_NAME = "New Panel";
		private const string ADD_NEW_PANEL = "Add New Panel...";

		#region Class members
		/// <summary>
		/// Member ControlSurfaceDeviceContainer on the device editor
		/// </summary>
		protected NeuPanelDeviceContainer _deviceContainer;

		/// <summary>
		/// Controls for updating nodes on control button
		/// </summary>
		private Label _titlePanelLabel = null;
		private ComboBox _titlePanelSelect = null;
		private Button _titlePanelDelete = null;

		/// <summary>
		/// Current panel of the device
		/// </summary>
		private PanelContainer _currentPanel;
		#endregion

		#region Contructors
		/// <summary>
		/// Contructor of EvlerioNeuPanelDeviceEditor
		/// </summary>
		public EvlerioNeuPanelDeviceEditor()
			: base()
		{
			_editingColor = Brushes.LightGray;
			_editorZoomValue = 1;
			_zoomWithResize = false;
		}

		public override void Cleanup()
		{
			base.Cleanup();

			_currentPanel = null;
		}

		/// <summary>
		/// Initialize this object, including setup name, id, editor....
		/// </summary>
		/// <param name="container"> The container of the object </param>
		/// <param name="parentCanvas"> The canvas to draw the editor </param>
		/// <param name="parentScroll"> The scroll viewer that the parentCanvas is in </param>
		/// <param name="editing"> If the object is in editing mode </param>
		/// <returns> True if success, false if fail </returns>
		/// 
        public override bool Initialize(EvlerioBaseContainer container, Canvas parentCanvas, ScrollViewer parentScroll, bool editing)
        {
            string[] names = null;

            if (container == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNeuPanelDeviceEditor->Initialize: Null object for editing.");
                return false;
            }

            _deviceContainer = (NeuPanelDeviceContainer)container;

            if (_deviceContainer != null)
            {
                names = _deviceContainer.GetPanelNames();
            }

            // With no panels yet, a panel with the default name is requested; otherwise the first
            // panel is edited. A null result is reported as an add failure.
            if (names == null || names.Count() <= 0)
            {										// No existing panel
                _currentPanel = _deviceContainer.GetPanel(DEFAULT_PANEL_NAME);
            }
            else									// Default is select the first one
            {
                _currentPanel = _deviceContainer.GetPanel(names[0]);
            }

            if (_currentPanel == null)				// Error adding new panel to device!
            {
                EvlerioWindowsUtility.ShowErrorMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_ERROR_ADD_NEW_PANEL));
                return false;
            }

            // The base editor is given the current panel, not the device, as the container to
            // edit.
            if (!base.Initialize(_currentPanel, parentCanvas, parentScroll, editing))		// Make sure the derivative classes can call
            {																				// the base class first to init, if any
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "EvlerioNeuPanelDeviceEditor->Initialize: Failed to Initialize");
                return false;                                                   // failed
            }

            return true;
        }
		#endregion

		#region Overloaded method
        public override void OnApplyTemplate()
        {
            // Template parts are fetched only once, so a reapplied template keeps the first
            // controls it found.
            if (_titlePanelLabel == null)
            {
                _titlePanelLabel = GetTemplateChild(XPART_EDITOR_PANEL_LABEL) as Label;
            }
            if (_titlePanelSelect == null)
            {
                _titlePanelSelect = GetTemplateChild(XPART_EDITOR_PANEL_SELECT) as ComboBox;
            }
            if (_titlePanelDelete == null)
            {
                _titlePanelDelete = GetTemplateChild(XPART_EDITOR_PANEL_DELETE) as Button;
            }

            base.OnApplyTemplate();

            if (_titlePanelLabel != null)
            {
                _titlePanelLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.TOUCH_TREE_PANEL_NAME);
            }

            if (_titlePanelSelect != null)
            {
                _titlePanelSelect.SelectionChanged += new SelectionChangedEventHandler(panelSelectionChangedHandler);
            }

            if (_titlePanelDelete != null)
            {
                _titlePanelDelete.Click += new RoutedEventHandler(panelDeleteHandler);
                // The delete button stays hidden until reConstructPanelSelect finds a selected
                // panel while editing.
                _titlePanelDelete.Visibility = Visibility.Hidden;
                _titlePanelDelete.Content = "";
            }

            reConstructPanelSelect();
        }
		#endregion

		#region Internal functions
		/// <summary>
		/// Overloaded method of BaseEditor: Set the state for editing
		/// </summary>
		/// <param name="edit"> True if in editing mode, false if not</param>
		public override void SetEditingState(bool edit)
		{
			base.SetEditingState(edit);

			if (_editorGrid != null)
			{
				_editorGrid.Background = _editing ? _editingColor : Brushes.Black;
			}

			reConstructPanelSelect();
		}

		/// <summary>
		/// Overloaded method of BaseEditor: set editor was in focus, do some actions
		/// </summary>
		/// <param name="focus"> True if editor is in focus, false if not </param>
		public override void SetEditorInFocus(bool focus)
		{
			base.SetEditorInFocus(focus);
			bool bIsReadOnly;

			if (_editingContainer != null && _editingContainer.IsReadOnly())
			{
				bIsReadOnly = true;
			}
			else
			{
				bIsReadOnly = false;
			}

			SystemCompTree.SetTreeVisible(false);
			SchematicCompTree.SetTreeVisible(false, null);
			ControlCompTree.SetTreeVisible(_editing && !bIsReadOnly);
			PresetCompTree.SetTreeVisible(false);
		}

		/// <summary>
		/// Reconstruct the tile select, delete controls
		/// </summary>
		private void reConstructPanelSelect()
		{
			int i;
			ComboBoxItem newItem;
			ComboBoxItem curItem = null;

			if (_titlePanelSelect == null || _deviceContainer == null || _deviceContainer == null)
			{
				return;
			}

			string[] names = _deviceContainer.GetPanelNames();

			// The handler is detached while the items are rebuilt so that clearing and reselecting
			// cannot fire panel switches or the add-panel prompt.
			_titlePanelSelect.SelectionChanged -= new SelectionChangedEventHandler(panelSelectionChangedHandler);
			_titlePanelSelect.Items.Clear();

			if (names != null && names.Count() > 0)
			{
				for (i = 0; i < names.Count(); i++)
				{
					newItem = new ComboBoxItem();

					newItem.Style = EvlerioWindowsUtility.GetComboBoxItemStyle();
					newItem.Foreground = _titlePanelSelect.Foreground;
					newItem.Background = _titlePanelSelect.Background;
					newItem.Width = _titlePanelSelect.Width;
					newItem.Height = _titlePanelSelect.Height;
					newItem.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
					newItem.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
					newItem.Content = names[i];

					_titlePanelSelect.Items.Add(newItem);

					if (_currentPanel != null && names[i] == _currentPanel.GetObjectName())
					{
						curItem = newItem;
					}
				}
			}

			// Add a new panel item
			if (_editing)
			{
				newItem = new ComboBoxItem();

				newItem.Style = EvlerioWindowsUtility.GetComboBoxItemStyle();
				newItem.Foreground = Brushes.Green;
				newItem.Background = Brushes.White;
				newItem.Width = _titlePanelSelect.Width;
				newItem.Height = _titlePanelSelect.Height;
				newItem.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
				newItem.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
				newItem.Content = ADD_NEW_PANEL;

				_titlePanelSelect.Items.Add(newItem);
			}

			if (curItem != null)
			{
				_titlePanelSelect.SelectedItem = curItem;
			}

			_titlePanelSelect.SelectionChanged += new SelectionChangedEventHandler(panelSelectionChangedHandler);
			if (_titlePanelDelete != null)
			{
				// Delete is offered only when the current panel appears in the list and editing is
				// on.
				_titlePanelDelete.Visibility = (curItem == null || !_editing) ? Visibility.Hidden : Visibility.Visible;
				_titlePanelDelete.Content = (curItem == null || !_editing) ? "" : EvlerioLabelText.GetLabel(EvlerioLabelTextID.COMMON_DELETE);
			}
		}

		/// <summary>
		/// Event handler for the panel delete button
		/// </summary>
		/// <param name="sender"> The button </param>
		/// <param name="e"> The routed event argument </param>
		private void panelDeleteHandler(object sender, RoutedEventArgs e)
		{
			if (_currentPanel == null) { return; }

			string msg = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_MSG_REMOVE_PANEL),
				_currentPanel.GetObjectName());

			if (EvlerioWindowsUtility.ShowOKCancelMessageBox(msg))
			{
				// After removal the first remaining panel, or a new default panel, becomes current
				// and is edited.
				_deviceContainer.RemovePanel(_currentPanel);
				string[] names = _deviceContainer.GetPanelNames();
				_currentPanel = (names == null || names.Count() <= 0) ? _deviceContainer.GetPanel(DEFAULT_PANEL_NAME) : _deviceContainer.GetPanel(names[0]);
				if (_currentPanel != null)
				{
					switchEditingContainer(_currentPanel);
				}
				reConstructPanelSelect();
			}
		}

		/// <summary>
		/// Event handler for the panel select button
		/// </summary>
		/// <param name="sender"> The combobox </param>
		/// <param name="e">The event argument </param>
		private void panelSelectionChangedHandler(object sender, SelectionChangedEventArgs e)
		{
			PanelContainer panContainer;
			bool bLoop = false;
			string newName = null;
			string[] names = null;

			if (_titlePanelSelect == null || _titlePanelSelect.SelectedItem == null)
			{
				return;
			}

			try
			{
				string itemTag = (string)((ComboBoxItem)_titlePanelSelect.SelectedItem).Content;
				if (itemTag == ADD_NEW_PANEL)			// Allocating a new tile container!
				{
					names = _deviceContainer.GetPanelNames();

					// The name prompt repeats until the name differs from every existing panel
					// name; an empty name ends the loop and is rejected below.
					while (!bLoop)
					{
						newName = EvlerioWindowsUtility.GetUserInput(
							EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_TITLE_NEW_PANEL_NAME),
							EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_MSG_NEW_VALIDATE_NAME),
							DEFAULT_PANEL_NAME);
						if (names != null)
						{
							bLoop = true;
							for (int i = 0; i < names.Count() && bLoop != false; i++)
							{
								if (names[i] == newName)
								{
									bLoop = false;
								}
							}
						}
						else
						{
							bLoop = true;
						}

						if (!bLoop)
						{
							EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_ERROR_IO_CONFIRM_NAME_EXISTED));
						}
					}

					if (newName != null && newName != "")
					{
						_currentPanel = _deviceContainer.AddPanel(newName);

						if (_currentPanel != null)
						{
							switchEditingContainer(_currentPanel);
							reConstructPanelSelect();
						}
					}
					else
					{
						EvlerioWindowsUtility.ShowWarningMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.EVLERIO_ERROR_IO_CONFIRM_EMPTY_NAME));
						// Rebuilding puts the selection back on the current panel rather than
						// leaving the add entry selected.
						reConstructPanelSelect();
					}
				}
				else
				{
					panContainer = _deviceContainer.GetPanel(itemTag);
					// Choosing the panel that is already open does nothing, so the rebuild inside
					// reConstructPanelSelect does not loop back through this handler.
					if (panContainer != null && panContainer != _currentPanel)		// Switch the tile
					{
						_currentPanel = panContainer;
						switchEditingContainer(_currentPanel);
						reConstructPanelSelect();
					}
				}
			}
			catch (Exception ex)
			{
				EvlerioLogger.Log(1, string.Format("EvlerioNeuPanelDeviceEditor->panelSelectionChangedHandler:  {0}.", ex.Message));
			}
		}
		#endregion
	}
}
