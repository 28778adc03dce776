/*
 * Builds the control-component branch of the component tree from the control library and lets
 * static methods enable, collapse or hide it. Initialize finds the tree parts by name in the given
 * grid and creates one item for each library definition whose type is not HIDDEN. It places every
 * such item under the Others branch and records it in a static table keyed by definition ID. That
 * table and the root tree node are static and shared by every instance, so the static methods act
 * on whatever the last Initialize set up, and do nothing to the root until one has run.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Collections;

using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Containers;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Trees
{
    //control components in tree
    public class ControlCompTree
    {
        //constants for Control Tree
        private const string XPART_CONTROL_TREE             = "XPART_Control_Object_Tree";
        private const string XPART_CONTROL_TREE_SLIDERS     = "XPART_Control_Object_Tree_Sliders";
        private const string XPART_CONTROL_TREE_TOGGLES     = "XPART_Control_Object_Tree_Toggles";
        private const string XPART_CONTROL_TREE_METERS      = "XPART_Control_Object_Tree_Meters";
        private const string XPART_CONTROL_TREE_DIALS       = "XPART_Control_Object_Tree_Dials";
        private const string XPART_CONTROL_TREE_OTHERS      = "XPART_Control_Object_Tree_Others";

        //constant for Control Tree Type
        private const string TREE_TYPE_SLIDER               = "SLIDERS";
        private const string TREE_TYPE_TOGGLE               = "TOGGLES";
        private const string TREE_TYPE_METERS               = "METERS";
        private const string TREE_TYPE_DIALS                = "DIALS";
        private const string TREE_TYPE_OTHERS               = "OTHERS";
        private const string TREE_TYPE_HIDDEN               = "HIDDEN";

        //Static access the tree items;
        private static Hashtable _treeItemTable = new Hashtable();
        /// <summary>
        /// Every read or write of the item table takes this lock.
        /// </summary>
        private static object _hashLock = new object();

        //Static tree reference to set items enable
        private static TreeViewItem _controlTree = null;

        //tree grid/items
        private Grid _controlTreeGrid = null;

        private TreeViewItem _tree_Others = null;

        //constructor
        public ControlCompTree()
        {
        }

        /// <summary>
        /// Returns false only for a null grid; parts missing from the grid are skipped and the
        /// items are still built.
        /// </summary>
        public bool Initialize(Grid treeGrid)
        {
            XTreeControlComponentUI controlUIComponent = null;
            ControlDefinition controlTreeDefinition = null;
            uint[] controlTreeDefinitions = null;

            string definitionType = null;

            if (treeGrid == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "ControlCompTree->Initialize: treeGrid is Null. Cannot proceed");
                return (false);
            }

            _controlTreeGrid = treeGrid;

            _controlTree = treeGrid.FindName(XPART_CONTROL_TREE) as TreeViewItem;
            _tree_Others = treeGrid.FindName(XPART_CONTROL_TREE_OTHERS) as TreeViewItem;

            if (_controlTree != null)
            {
                _controlTree.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XLT_ID_CONTROLTREE);
            }
            if (_tree_Others != null)
            {
                _tree_Others.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Others);
            }

            //Load all the Control Tree Items
            controlTreeDefinitions = ComponentLibraryManager._controlLibrary.GetDefinitionIDList();

            if (controlTreeDefinitions != null)
            {
                // Each definition ID is fetched back from the library to get its description,
                // image, cursor, drag type and ID for the tree item.
                for (int i = 0; i < controlTreeDefinitions.Count(); i++)
                {
                    controlTreeDefinition = (ControlDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.CONTROL_COMPONENT, controlTreeDefinitions[i]);
                    if (controlTreeDefinition != null)
                    {
                        definitionType = controlTreeDefinition.GetComponentType();

                        //Do not Create Hidden
                        if (definitionType != TREE_TYPE_HIDDEN)
                        {
                            controlUIComponent = new XTreeControlComponentUI();

                            controlUIComponent.Initialize(controlTreeDefinition.GetDescription(),
                                                            controlTreeDefinition.GetImageFile(),
                                                            controlTreeDefinition.GetDragCursorFile(),
                                                            controlTreeDefinition.GetDragType(),
                                                            controlTreeDefinition.GetDefinitionID());

                            // Hashtable.Add throws on a key already present, and this static table
                            // is not cleared by Cleanup, so each definition ID can be added only
                            // once per process.
                            lock (_hashLock)
                            {
                                _treeItemTable.Add(controlTreeDefinitions[i], controlUIComponent);
                            }

                            if (_tree_Others != null)
                            {
                                // Every non-hidden item goes under Others, whatever its component
                                // type.
                                _tree_Others.Items.Add(controlUIComponent);
                            }
                        }
                    }
                }
            }

            return (true);
        }

        //static functions
        public static void SetTreeEnable(bool enable)
        {
            XTreeControlComponentUI treeItem = null;

            //items 
            lock (_hashLock)
            {
                // Every recorded item is switched, whether or not it is still attached to a tree.
                foreach (uint itemnNumber in _treeItemTable.Keys)
                {
                    treeItem = (XTreeControlComponentUI)_treeItemTable[itemnNumber];
                    if (treeItem != null)
                    {
                        treeItem.SetTreeItemEnable(enable);
                    }
                }
            }

            if (_controlTree != null)
            {
                // Disabling also collapses the root node and enabling expands it.
                _controlTree.IsExpanded = enable;
            }
        }

        public static void SetTreeVisible(bool visible)
        {
            //treeitem
            if (_controlTree != null)
            {
                _controlTree.Visibility = (visible == true) ? Visibility.Visible : Visibility.Hidden;
                // Hidden alone keeps the node's layout space, so the height is set to 0 when
                // hidden and back to NaN, WPF auto-size, when shown.
                _controlTree.Height = (visible == true) ? Double.NaN : 0.0;
                _controlTree.IsExpanded = visible;
            }
        }

        public void Cleanup()
        {
            _controlTreeGrid = null;
            // Nulling the static root makes later static calls skip the root node, while
            // SetTreeEnable still reaches every item in the table.
            _controlTree = null;
            _tree_Others = null;
        }
    }
}
