/*
 * Binds up to 70 preset rows of remove checkbox, name box, mute checkbox and label, which it looks
 * up by numbered XAML names, and fills them from the SystemPreset and ProjectContainer passed to
 * LoadSystemPreset. Save writes edited names and mute flags back, or clears rows marked for
 * removal in both the preset object and the project. Cancel and Copy first compare the rows with
 * the stored presets and offer to save when they differ. Copy picks a source and a destination
 * through two UserSelection dialogs, copies the project data, and names the destination after the
 * source with "_copy" appended.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Systems;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Dialogs
{
	/// <summary>
	/// Interaction logic for PresetManagement.xaml
	/// </summary>
	public partial class PresetManagement : Window
	{

		/// <summary>
		/// Number of preset rows; all row arrays and loops use it, and row index i appears as
		/// number i + 1 in element names and messages.
		/// </summary>
		private const int			MAX_PRESET_COUNT			= 70;

		/// <summary>
		/// Names of XAML elements; each per-row name gets the 1-based row number appended, so index
		/// 0 uses XPART_PropertyPresetName1.
		/// </summary>
		private const string		XPART_SAVE_BUTTON			= "XPART_Save";
		private const string		XPART_CANCEL_BUTTON			= "XPART_Cancel";
        private const string		XPART_PRESET_REMOVE			= "XPART_PropertyPresetRemove";
        private const string		XPART_PRESET_NAME			= "XPART_PropertyPresetName";
        private const string		XPART_PRESET_MUTE			= "XPART_PropertyPresetMute";
        private const string		XPART_PRESET_LABEL			= "XPART_PresetLabel";
        private const string		XPART_PROJECT_PRESET		= "XPART_ProjectPreset";
        private const string		XPART_PRESET_REMOVE_LABEL	= "XPART_PresetRemoveLabel";
        private const string		XPART_PRESET_NAME_LABEL		= "XPART_PresetNameLabel";
		private const string		XPART_PRESET_MUTE_LABEL		= "XPART_PresetMuteLabel";
		private const string		XPART_PRESET_COPY			= "XPART_PresetCopy";

		private Button				_saveButton;
		private Button				_cancelButton;
		
		/// <summary>
		/// Indexed by 0-based preset ID; an entry stays null where the XAML has no matching
		/// element.
		/// </summary>
		private CheckBox[]			_presetRemoves		= new CheckBox[MAX_PRESET_COUNT];
        private TextBox[]			_presetNames		= new TextBox[MAX_PRESET_COUNT];
		private CheckBox[]			_presetMutes		= new CheckBox[MAX_PRESET_COUNT];
        
        /// <summary>
        /// Both are set together by LoadSystemPreset; while they are null most handlers return
        /// early.
        /// </summary>
        private SystemPreset		_currentPreset;
        private ProjectContainer    _currentProject;

		private GroupBox			_projectPreset;
        private Label				_presetRemoveLabel;
        private Label				_presetNameLabel;
		private Label				_presetMuteLabel;
		private Button				_presetCopy;

      
        public PresetManagement( )
		{
			this.InitializeComponent();
		
			// FindName gives null for an unknown name and the as-cast gives null for another type,
			// which is why each control is checked before use.
			_saveButton =  this.FindName( XPART_SAVE_BUTTON ) as Button;
			_cancelButton =  this.FindName( XPART_CANCEL_BUTTON ) as Button;

			_projectPreset = this.FindName( XPART_PROJECT_PRESET ) as GroupBox;
            _presetRemoveLabel = this.FindName( XPART_PRESET_REMOVE_LABEL ) as Label;
            _presetNameLabel = this.FindName( XPART_PRESET_NAME_LABEL ) as Label;
			_presetMuteLabel = this.FindName( XPART_PRESET_MUTE_LABEL ) as Label;
			_presetCopy = this.FindName( XPART_PRESET_COPY ) as Button;

			if( _saveButton != null )
			{
				_saveButton.Click += new RoutedEventHandler( saveClickHandler ); 
				_saveButton.Content = EvlerioLabelText.GetLabel( EvlerioLabelTextID.DIALOGS_BUTTON_SAVE );
			}
		
			if( _cancelButton != null )
			{
				_cancelButton.Click += new RoutedEventHandler( cancelClickHandler ); 
				_cancelButton.Content = EvlerioLabelText.GetLabel( EvlerioLabelTextID.XLT_ID_CLOSE );
			}

			if( _projectPreset != null )
			{
				_projectPreset.Header = EvlerioLabelText.GetLabel( EvlerioLabelTextID.PropertiesProjectPreset );
			}

            if( _presetRemoveLabel != null )
            {
                _presetRemoveLabel.Content = EvlerioLabelText.GetLabel( EvlerioLabelTextID.PropertiesPresetRemove );
            }

            if( _presetNameLabel != null )
            {
                _presetNameLabel.Content = EvlerioLabelText.GetLabel( EvlerioLabelTextID.PropertiesPresetName );
            }

			if( _presetMuteLabel != null )
			{
				_presetMuteLabel.Content = EvlerioLabelText.GetLabel( EvlerioLabelTextID.LABEL_ID_67 );
			}

			if( _presetCopy != null )
			{
				_presetCopy.Click += new RoutedEventHandler( presetCopyHandler );
				_presetCopy.Content = EvlerioLabelText.GetLabel( EvlerioLabelTextID.PropertiesPresetCopy );
			}

  
			// For i = 4, every looked-up name ends in 5 and the row label reads the localized
			// preset text followed by " 5".
			for( int i = 0; i < MAX_PRESET_COUNT; i++ )
			{
				string	partName = string.Format( "{0}{1}", XPART_PRESET_REMOVE, (i + 1) );
				_presetRemoves[ i ]  = this.FindName( partName ) as CheckBox;
				partName = string.Format( "{0}{1}", XPART_PRESET_NAME, (i + 1) );
				_presetNames[ i ]  = this.FindName( partName ) as TextBox;
				partName = string.Format( "{0}{1}", XPART_PRESET_MUTE, (i + 1) );
				_presetMutes[ i ]  = this.FindName( partName ) as CheckBox;

				partName = string.Format( "{0}{1}", XPART_PRESET_LABEL, (i + 1) );
				Label	partLabel = this.FindName( partName ) as Label;

				if( partLabel != null )
				{
					partLabel.Content = EvlerioLabelText.GetLabel( EvlerioLabelTextID.PropertiesPreset ) + " " + ( i + 1 );
				}
			}
		}

	
		public void Cleanup( )
		{
		}

		public void LoadIcon( ImageSource iconImage )
		{
			this.Icon = iconImage;
		}

        public void LoadSystemPreset( ProjectContainer project, SystemPreset presetObject )
        {
			// A call with either argument null is ignored and keeps the previously loaded state.
			if( presetObject == null || project == null )
			{
				return;
			}

            _currentPreset = presetObject;
			_currentProject = project;
            reConstructPanelData( );
        }


		/// <summary>
		/// Returns true at the first enabled preset whose row is marked for removal or whose name
		/// text or mute state differs from the stored value; rows of presets that are not enabled
		/// are never compared.
		/// </summary>
		private bool checkModified( )
		{
            if( _currentPreset == null || _currentProject == null )
            {
                return false;
            }

			for( uint i = 0; i < MAX_PRESET_COUNT; i++ )
			{
				if( _currentPreset.IsPresetEnable( i ) )
				{
					if( ( _presetRemoves[ i ].IsChecked.Value == false ) && 
						( _presetNames[ i ].Text == _currentPreset.GetPresetName( i ) ) && 
						( _presetMutes[ i ].IsChecked == _currentPreset.IsPresetMute( i ) ) )
					{
						continue;
					}
					else
					{
						return true;
					}
				}
			}

			return false;
		}

       
		/// <summary>
		/// A row is active only when its preset is enabled and has a non-empty name. The project's
		/// IsEditing result decides whether remove and mute can be used and whether the name box
		/// takes focus. In read-only mode the name box stays enabled but unfocusable and is dimmed
		/// to 0.7 opacity.
		/// </summary>
		private void reConstructPanelData( )
        {
            if( _currentPreset == null || _currentProject == null)
            {
                return;
            }
            
			bool	isEditable = _currentProject.IsEditing();

			for( uint i = 0; i < MAX_PRESET_COUNT; i++ )
			{
				bool enable = _currentPreset.IsPresetEnable(i);
				string name = _currentPreset.GetPresetName(i);

				if( _presetRemoves[ i ] != null )
				{
					// Removal marks never survive a reload, so every refresh starts with nothing
					// queued for removal.
					_presetRemoves[ i ].IsChecked = false;
					_presetRemoves[ i ].IsEnabled = ( enable && isEditable && ( name != null ) && ( name != "" ) );
				}
                if( _presetNames[ i ] != null )
                {
                    _presetNames[ i ].Text = name;
					_presetNames[ i ].IsEnabled = ( enable && ( name != null ) && ( name != "" ) );
					_presetNames[ i ].Focusable = ( enable && isEditable && ( name != null ) && ( name != "" ) );
                    // Hidden rather than Collapsed keeps the row's layout space.
                    _presetNames[ i ].Visibility = ( ( enable ) && ( name != null ) && ( name != "" ) ) ? Visibility.Visible : Visibility.Hidden;
					_presetNames[ i ].Opacity = ( ( isEditable ) ? 1 : 0.7 );
                }
				if( _presetMutes[ i ] != null )
                {
                    _presetMutes[ i ].IsChecked = _currentPreset.IsPresetMute( i );
                    _presetMutes[ i ].IsEnabled = ( enable && isEditable && ( name != null ) && ( name != "" ) );
                }
			}
		}


        /// <summary>
        /// Works in two passes. The first confirms each checked removal and unchecks rows the user
        /// declines, so the second pass sees only confirmed removals. The window is hidden at the
        /// end even when some rows raised warnings.
        /// </summary>
        private void saveClickHandler( object sender, RoutedEventArgs e )
        {
			if( _currentPreset == null )
			{
				this.Hide();
				return;
			}
 

			for( uint i = 0; i < MAX_PRESET_COUNT; i++ )
			{
				if( _presetRemoves[ i ] != null )
				{
					if( _presetRemoves[ i ].IsChecked.Value )
					{
						// The message receives the 1-based row number and the current name text.
						string	warningMessage = string.Format( EvlerioLiteral.GetString( EvlerioLiteralID.RemovePreset ), ( i + 1 ), _presetNames[ i ].Text );
						bool	isRemoved = EvlerioWindowsUtility.ShowOKCancelMessageBox( warningMessage );

						if( isRemoved == false )
						{
							_presetRemoves[ i ].IsChecked = false;
						}
					}
				}
			}

			for( uint i = 0; i < MAX_PRESET_COUNT; i++ )
            {
                // An enabled preset whose name was erased is warned about and skipped, so it keeps
                // its stored name instead of being cleared.
                if( _currentPreset.IsPresetEnable( i ) && _presetNames[ i ] != null )
				{
                    if( _presetNames[ i ].Text == null || _presetNames[ i ].Text == "" )
                    {
                        string warningMessage = string.Format( EvlerioLiteral.GetString(EvlerioLiteralID.NoPresetName), (i+1) );
                        EvlerioWindowsUtility.ShowWarningMessageBox( warningMessage );
                        continue;
                    }
				}

				if( _presetRemoves[ i ] != null )
                {
                    if( ( ! _presetRemoves[ i ].IsChecked.Value ) && ( _presetNames[ i ].Text != null ) && ( _presetNames[ i ].Text != "" )  )
                    {
						if( ( _presetNames[ i ].Text != null ) && ( _presetNames[ i ].Text != "" ) )
						{
							// When CheckPresetName rejects the text, the row is skipped and the
							// preset keeps its old state.
							if( !_currentPreset.CheckPresetName( i, _presetNames[ i ].Text ) )
							{
								string warningMessage = string.Format(EvlerioLiteral.GetString(EvlerioLiteralID.PresetAlreadyExist), _presetNames[ i ].Text, ( i + 1 ) );
								EvlerioWindowsUtility.ShowWarningMessageBox( warningMessage );
								continue;
							}
							else
							{
								// The preset is saved as muted when the row has no mute checkbox.
								_currentPreset.AddSystemPreset( i, _presetNames[ i ].Text, ( _presetMutes[ i ] == null || _presetMutes[ i ].IsChecked.Value ) );
								continue;
							}
						}
                    }
                }

                // Reached when the remove box is checked or missing, or when the name is empty on
                // a preset that is not enabled. Unused empty rows are therefore cleared again on
                // every save.
                _currentPreset.ClearSystemPreset( i );
				if( _currentProject != null )
                {
                    _currentProject.RemovePresetForAllDevices( i );
                }
			}
            this.Hide();
		}


        /// <summary>
        /// "Yes" saves, and saving hides the window itself. "No" hides without saving. "Cancel" or
        /// any other answer leaves the window open.
        /// </summary>
        private void cancelClickHandler( object sender, RoutedEventArgs e )
        {
			if( checkModified() )
			{
                string response = EvlerioWindowsUtility.ShowYesNoCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.AskSaveBeforeExit));

                switch (response)
                {
                    case "Yes": saveClickHandler(null, null); return;
                    case "No": break;
                    case "Cancel": return;
                    default: return;
                }
            }
            this.Hide();
        }


		private void presetCopyHandler( object sender, RoutedEventArgs e )
		{
			if( _currentPreset == null || _currentProject == null )
			{
				return;
			}

			// Unlike Cancel, "Yes" goes on to the copy after saving, although saving hides this
			// window. An answer other than the three listed also continues.
			if( checkModified() )
			{
				string response = EvlerioWindowsUtility.ShowYesNoCancelMessageBox(EvlerioLiteral.GetString(EvlerioLiteralID.AskSaveBeforeCopy));

				switch( response )
				{
					case "Yes": saveClickHandler( null, null ); break;
					case "No": break;
					case "Cancel": return;
				}
			}

			bool	isEditing = _currentProject.IsEditing();
			string  [] currentPresetList = _currentPreset.GetPresetList(); 

			if( currentPresetList == null || currentPresetList.Length <= 0 )
			{
				return;
			}

			UserSelection	SelectionFrom = new UserSelection( currentPresetList,  EvlerioLiteral.GetString( EvlerioLiteralID.SelectPresetCopy ) );
			SelectionFrom.ShowDialog();
			string	fromPreset = SelectionFrom.GetSelection();
			SelectionFrom.Close();

			// This runs even when the selection is null or empty; that case is rejected below
			// through isSelected.
			uint	fromPresetID = _currentPreset.GetPresetIDFromName( fromPreset );

			string	toPreset = null;
			uint	toPresetID = 0;
			bool	isSelected = false;

			if( fromPreset != null && fromPreset != "" )
			{
				int		arrayIndex = 0;
				// Holds one slot per row other than the source, each written like 5- "Bass", or
				// with "Undefined" for presets that are not enabled. If several rows share the
				// source name, all of them are excluded and the trailing slots stay null.
				string	[] selectionList  = new string[ (MAX_PRESET_COUNT -1)];

				for( uint i = 0; i < MAX_PRESET_COUNT; i++ )
				{
					if( ( fromPreset != _currentPreset.GetPresetName( i ) )
						&& ( arrayIndex < selectionList.Length ) )
					{
						if( _currentPreset.IsPresetEnable( i ) )
						{
							selectionList[arrayIndex++] = string.Format( "{0}- \"{1}\"", i + 1, _currentPreset.GetPresetName( i ) );
						}
						else
						{
							selectionList[arrayIndex++] = string.Format( "{0}- \"{1}\"", i + 1, "Undefined" );
						}
					}					
				}

				UserSelection	SelectionTo = new UserSelection( selectionList,  EvlerioLiteral.GetString( EvlerioLiteralID.SelectPresetDest ) );
				SelectionTo.ShowDialog();
				toPreset = SelectionTo.GetSelection();
				SelectionTo.Close();

				string[] selectedItem;
				if( toPreset != null && toPreset != "" )
				{
					// The text before the first dash is the 1-based row number: 5- "Bass" yields
					// "5", which becomes toPresetID 4.
					selectedItem = toPreset.Split( new char[] { '-'} );
				}
				else
				{
					selectedItem = null;
				}

				if( selectedItem != null && selectedItem.Length > 0 )
				{
					isSelected = true;
					toPresetID = Convert.ToUInt32( selectedItem[0] ) - 1;
				}
				else
				{
					isSelected = false;
				}			
			}

			else
			{
				isSelected = false;
			}

			if( ! isSelected )
			{
				EvlerioWindowsUtility.ShowWarningMessageBox( EvlerioLiteral.GetString(EvlerioLiteralID.NotSelected) );
				return;
			}                

//Preset Copy
			string warningMessage = string.Format( EvlerioLiteral.GetString(EvlerioLiteralID.AskCopyPreset), (fromPresetID + 1), fromPreset, toPreset );
			// The confirmation shows the source's 1-based ID, its name and the full destination
			// entry text.
			bool	isCopy = EvlerioWindowsUtility.ShowOKCancelMessageBox( warningMessage );

			if( isCopy )
            {
                // After copying the project data, the destination is registered in SystemPreset
                // under the source name plus "_copy" with the source's mute flag. For example,
                // copying "Bass" into row 5 names row 5 "Bass_copy". The rows are then rebuilt.
                _currentProject.CopyPresetFromOtherForAllDevice( fromPresetID, toPresetID );
				toPreset = fromPreset + "_copy";

				_currentPreset.AddSystemPreset( toPresetID, toPreset, _currentPreset.IsPresetMute( fromPresetID ) );
                reConstructPanelData( );
			}
		}
    }
}
