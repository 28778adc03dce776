/*
 * Shows the current project's presets as items under a root tree node found in a given grid, and
 * rebuilds them whenever that preset object reports a change. The root node, current preset and
 * ID-to-item table are static, so every instance and the static enable and visibility methods act
 * on the same tree. Initialize must find the root before SetCurrentProjectPreset can build
 * anything; the table is read and written under one lock.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Controls;
using Evlerio.GalteRel.Systems;

namespace Evlerio.GalteRel.Trees
{
    public class PresetCompTree
    {
        #region Public Object Definitions
        private const string XPART_PRESET_TREE = "XPART_Preset_Tree";
        private const string CURSOR_NAME = "cursor_preset.cur";
        //  Static Container for mapping ID -> UI component
        private static Hashtable /*TreeViewItem*/ _treeItemTable = new Hashtable();
        private static object _hashLock = new object();
        #endregion

        #region Private Object Definitions
        private static TreeViewItem _presetTree = null;
		private static SystemPreset _currentPreset = null;
        private Grid _presetTreeGrid;
		#endregion

		#region Public API Routines
        /// <summary>
        /// Returns true even when no root node of that name is found; later rebuilds then do
        /// nothing.
        /// </summary>
        public bool Initialize(Grid treeGrid)
        {
            if (treeGrid == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "PresetCompTree->Initialize: treeGrid is Null. Cannot proceed");
                return false;
            }

            _presetTreeGrid = treeGrid;

            // Find the PresetTree object in the innards of the given XAML
            _presetTree = treeGrid.FindName(XPART_PRESET_TREE) as TreeViewItem;
            // appropriately set the Header's text
            if (_presetTree != null)
            {
                _presetTree.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.PRESET_TREE_ROOT_TITLE);
            }
            return true;
        }
            
        public void SetCurrentProjectPreset(ProjectContainer project)
        {
			// The handler is removed from the old preset first so one preset change does not
			// trigger rebuilds from a stale or double subscription.
			if (_currentPreset != null)
			{
				_currentPreset.PresetModified -= presetModifiedHandler;
				_currentPreset = null;
			}
			if (project != null)
			{
				_currentPreset = project.GetProjectPreset();
				if (_currentPreset != null)
				{
					_currentPreset.PresetModified += presetModifiedHandler;
				}
			}
            reConstructPresetTree();
        }

        public void ClearAll()
        {
			lock (_hashLock) { _treeItemTable.Clear(); }
			if (_presetTree != null)
				_presetTree.Items.Clear();

			if (_currentPreset != null)
			{
				_currentPreset.PresetModified -= presetModifiedHandler;
				_currentPreset = null;
			}
		}

		private void presetModifiedHandler(Object sender, EvlerioObjectEditingEventArgs e)
		{
			reConstructPresetTree();
		}

        private void reConstructPresetTree()
        {
			int i;
			uint tempPresetID;
			string[] presetNamesList;
            XTreePresetComponentUI xTreeUI = null;
            string xTreeUIHeader;
			Boolean presetPresent = false;
			// Nothing is built until both the root node and a preset exist.
			if (_presetTree == null || _currentPreset == null)
				return;

            lock (_hashLock) { _treeItemTable.Clear(); }
			_presetTree.Items.Clear();

			presetNamesList = _currentPreset.GetPresetList();
			if (presetNamesList != null)
			{
				for (i = 0; i < presetNamesList.Length; i++)
				{
					tempPresetID = _currentPreset.GetPresetIDFromName(presetNamesList[i]);
                    // Headers show the ID plus one, so preset ID 0 named Main reads "(1) Main".
                    xTreeUIHeader = string.Format("({0}) {1}", (tempPresetID + 1), presetNamesList[i].ToString());

					xTreeUI = new XTreePresetComponentUI();
                    xTreeUI.Initialize(xTreeUIHeader, null, CURSOR_NAME, "EvlerioPresetTreeItem", tempPresetID);
                    // A repeated ID keeps its first item in the table, though every name still
                    // gets a node in the tree.
                    lock (_hashLock) { if (!_treeItemTable.ContainsKey(tempPresetID)) _treeItemTable.Add(tempPresetID, xTreeUI); }
                    _presetTree.Items.Add(xTreeUI);
					presetPresent = true;
				}
			}
			// With no presets, a red placeholder node with a tooltip stands in for the list.
			if (!presetPresent)
			{
				TreeViewItem tv = new TreeViewItem();
				tv.Header = EvlerioLiteral.GetString(EvlerioLiteralID.PRESET_TREE_NO_PRESET_ADDED);
				tv.ToolTip = EvlerioLiteral.GetString(EvlerioLiteralID.PRESET_TREE_NO_PRESET_ADDED_TOOLTIP);
				tv.Foreground = Brushes.Red;
				tv.FontFamily = new FontFamily("Arial");
				tv.FontSize = 14;
				_presetTree.Items.Add(tv);
			}
        }

        /// <summary>
        /// Enables or disables every mapped preset item and opens or closes the root to match.
        /// </summary>
        public static void SetTreeEnable(Boolean enable)
        {
			XTreePresetComponentUI presetHash = null;     
			lock (_hashLock)
			{
				foreach (uint key in _treeItemTable.Keys)
				{
					presetHash = (XTreePresetComponentUI)_treeItemTable[key];
					if (presetHash != null)
					{
						presetHash.SetTreeItemEnable(enable);
					}                    
				}
			}
			if (_presetTree != null)
				_presetTree.IsExpanded = enable;
        }

        public static void SetTreeVisible(Boolean visible)
        {
            if (_presetTree != null)
            {
                _presetTree.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
                // Height NaN lets WPF size the root automatically; 0 collapses it while hidden.
                _presetTree.Height = visible ? (Double.NaN) : 0;
                _presetTree.IsExpanded = visible;

            }

        }

        /// <summary>
        /// Drops the grid and root references, so later rebuilds and static calls return early
        /// until Initialize runs again.
        /// </summary>
        public void Cleanup()
        {
            _presetTreeGrid = null;
            _presetTree = null;
        }
        #endregion

    }
}
