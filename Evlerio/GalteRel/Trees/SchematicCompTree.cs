/*
 * Fills a WPF tree with DSP components from the component library, grouped by category, and later
 * enables, expands or hides that tree as a whole. Initialize finds named parts inside the supplied
 * grid and sets their headers from label text. It then filters each DSP definition by OEM, region
 * and component type, and files a new item under the matching category node. Each created item is
 * also stored in a static table keyed by definition ID. The static SetTreeEnable and
 * SetTreeVisible walk that table under a lock. Cleanup drops the node references, including the
 * static root, but leaves the item table untouched.
 */
using System;
using System.Windows.Controls;
using System.Linq;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Editors;
using System.Collections;

namespace Evlerio.GalteRel.Trees
{
    public class SchematicCompTree
    {
        /// <summary>
        /// Element names looked up in the grid passed to Initialize. Any name that is not found
        /// leaves its matching field null, and every later step on that field is skipped.
        /// </summary>
        private const string XPART_SYSTEM_OBJECT_LIBRARY_LABEL = "XPART_System_Object_Libraries_Label";
        private const string XPART_SCHEMATIC_TREE = "XPART_Schematic_Tree";
        private const string XPART_SCHEMATIC_TREE_DELAYS = "XPART_Schematic_Tree_Delays";
        private const string XPART_SCHEMATIC_TREE_SIGNALS = "XPART_Schematic_Tree_Signals";
        private const string XPART_SCHEMATIC_TREE_MIXERS = "XPART_Schematic_Tree_Mixers";
        private const string XPART_SCHEMATIC_TREE_METERS = "XPART_Schematic_Tree_Meters";
        private const string XPART_SCHEMATIC_TREE_EQUALIZERS = "XPART_Schematic_Tree_Equalizers";
        private const string XPART_SCHEMATIC_TREE_FILTERS = "XPART_Schematic_Tree_Filters";
        private const string XPART_SCHEMATIC_TREE_DYNAMICS = "XPART_Schematic_Tree_Dynamics";
        private const string XPART_SCHEMATIC_TREE_GENERATORS = "XPART_Schematic_Tree_Generators";
        private const string XPART_SCHEMATIC_TREE_LOGICS = "XPART_Schematic_Tree_Logics";
        private const string XPART_SCHEMATIC_TREE_CONTROLS = "XPART_Schematic_Tree_Controls";
        private const string XPART_SCHEMATIC_TREE_OTHERS = "XPART_Schematic_Tree_Others";

        /// <summary>
        /// Compared with each definition's component type. HIDDEN keeps a definition out of the
        /// tree entirely. A type string not listed here falls through to the Others node.
        /// </summary>
        private const string TREE_TYPE_DELAYS = "DELAYS";
        private const string TREE_TYPE_SIGNALS = "SIGNALS";
        private const string TREE_TYPE_MIXERS = "MIXERS";
        private const string TREE_TYPE_METERS = "METERS";
        private const string TREE_TYPE_EQUALIZERS = "EQUALIZERS";
        private const string TREE_TYPE_FILTERS = "FILTERS";
        private const string TREE_TYPE_DYNAMICS = "DYNAMICS";
        private const string TREE_TYPE_GENERATORS = "GENERATORS";
        private const string TREE_TYPE_LOGICS = "LOGICS";
        private const string TREE_TYPE_CONTROLS = "CONTROLS";
        private const string TREE_TYPE_OTHERS = "OTHERS";
        private const string TREE_TYPE_HIDDEN = "HIDDEN";
        /// <summary>
        /// Set by Initialize from the grid. It stays null if the grid has no such element.
        /// </summary>
        private Label _systemObjectLibraryLabel;
        private Grid _schematicTreeGrid;
        
        #region TreeItems
        /// <summary>
        /// Category nodes found by name in Initialize. When a node is null, items of its category
        /// are placed under _tree_Others instead.
        /// </summary>
        private TreeViewItem _tree_Delays;
        private TreeViewItem _tree_Signals;
        private TreeViewItem _tree_Mixers;
        private TreeViewItem _tree_Meters;
        private TreeViewItem _tree_Equalizers;
        private TreeViewItem _tree_Filters;
        private TreeViewItem _tree_Dynamics;
        private TreeViewItem _tree_Generators;
        private TreeViewItem _tree_Logics;
        private TreeViewItem _tree_Controls;
        private TreeViewItem _tree_Others;

        #endregion // TreeItems

        /// <summary>
        /// Static, so every instance and both static methods share it. It maps each displayed
        /// definition ID (uint) to its XTreeDSPComponentUI item. Inserts and enumerations both take
        /// _hashLock.
        /// </summary>
        private static Hashtable _treeItemTable = new Hashtable();
        /// <summary>
        /// Single lock object shared across instances. It makes an insert in Initialize and a walk
        /// in SetTreeEnable or SetTreeVisible wait for each other.
        /// </summary>
        private static object _hashLock = new object();

        /// <summary>
        /// Static root node, assigned by Initialize and cleared by Cleanup. The static methods
        /// touch it only while it is non-null. Before Initialize, or after Cleanup, they change
        /// items only.
        /// </summary>
        private static TreeViewItem _schematicTree = null;

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SchematicCompTree()
        {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Initialize the Schematic component tree.
        /// </summary>
        /// <param name="treeGrid">The Schematic component tree grid</param>
        /// <returns>True for success or False if failed</returns>
        public bool Initialize(Grid treeGrid)
        {
            XTreeDSPComponentUI tree = null;
            DSPModulesDefinition compDef;
            uint[] types;
            string type;

            // A null grid is the only path that returns false. Every other run returns true, even
            // when no part is found or no definition is shown.
            if (treeGrid == null)
            {
                EvlerioLogger.Log(2, "SchematicCompTree->Initialize: treeGrid is Null. Cannot proceed");
                return false;
            }

            // Kept only as a reference; Cleanup releases it.
            _schematicTreeGrid = treeGrid;

            // FindName returns null for an unknown name, and the as-cast gives null for an element
            // of another type. Either way the field ends up null and is guarded below.
            _systemObjectLibraryLabel = treeGrid.FindName(XPART_SYSTEM_OBJECT_LIBRARY_LABEL) as Label;
            _schematicTree = treeGrid.FindName(XPART_SCHEMATIC_TREE) as TreeViewItem;
            _tree_Delays = treeGrid.FindName(XPART_SCHEMATIC_TREE_DELAYS) as TreeViewItem;
            _tree_Signals = treeGrid.FindName(XPART_SCHEMATIC_TREE_SIGNALS) as TreeViewItem;
            _tree_Mixers = treeGrid.FindName(XPART_SCHEMATIC_TREE_MIXERS) as TreeViewItem;
            _tree_Meters = treeGrid.FindName(XPART_SCHEMATIC_TREE_METERS) as TreeViewItem;
            _tree_Equalizers = treeGrid.FindName(XPART_SCHEMATIC_TREE_EQUALIZERS) as TreeViewItem;
            _tree_Filters = treeGrid.FindName(XPART_SCHEMATIC_TREE_FILTERS) as TreeViewItem;
            _tree_Dynamics = treeGrid.FindName(XPART_SCHEMATIC_TREE_DYNAMICS) as TreeViewItem;
            _tree_Generators = treeGrid.FindName(XPART_SCHEMATIC_TREE_GENERATORS) as TreeViewItem;
            _tree_Logics = treeGrid.FindName(XPART_SCHEMATIC_TREE_LOGICS) as TreeViewItem;
            _tree_Controls = treeGrid.FindName(XPART_SCHEMATIC_TREE_CONTROLS) as TreeViewItem;
            _tree_Others = treeGrid.FindName(XPART_SCHEMATIC_TREE_OTHERS) as TreeViewItem;

            // Each header text comes from a fixed label ID and is set only when its element was
            // found.
            if (_systemObjectLibraryLabel != null)
            {
                _systemObjectLibraryLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_102);
            }

            if (_schematicTree != null)
            {
                _schematicTree.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_103);
            }
            if (_tree_Delays != null)
            {
                _tree_Delays.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_104);
            }
            if (_tree_Signals != null)
            {
                _tree_Signals.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_105);
            }
            if (_tree_Mixers != null)
            {
                _tree_Mixers.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_106);
            }
            if (_tree_Meters != null)
            {
                _tree_Meters.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_107);
            }
            if (_tree_Equalizers != null)
            {
                _tree_Equalizers.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_108);
            }
            if (_tree_Filters != null)
            {
                _tree_Filters.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_109);
            }
            if (_tree_Dynamics != null)
            {
                _tree_Dynamics.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_110);
            }
            if (_tree_Generators != null)
            {
                _tree_Generators.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_111);
            }
            if (_tree_Logics != null)
            {
                _tree_Logics.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_112);
            }
            if (_tree_Controls != null)
            {
                _tree_Controls.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_239);
            }
            if (_tree_Others != null)
            {
                _tree_Others.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.LABEL_ID_113);
            }

            // A null ID list skips the whole build. The category nodes stay empty and the method
            // still returns true.
            types = ComponentLibraryManager._dspLibrary.GetDefinitionIDList();
            if (types != null)
            {
                // Count() on the array gives its length, so each returned definition ID is visited
                // once, in list order.
                for (int i = 0; i < types.Count(); i++)
                {
                    // A null result is skipped by the check below. A non-null definition of
                    // another class makes this direct cast throw out of Initialize.
                    compDef = ((DSPModulesDefinition)ComponentLibraryManager.GetComponentDefinition(LibraryType.DSP_COMPONENT, types[i]));
                    // Proceed if the Definition is not null
                    if (compDef != null)
                    {
                        // Get OEMName and Region
                        string oem = compDef.GetOEMName();
                        string region = compDef.GetRegionName();
                        // Check if the Component belongs to the Third Party OEM and display the OEM's specific set of Components only.
                        if ((oem == null) || (oem == "") || (EvlerioSystemSettings._oem_name == null) ||
                            ((EvlerioSystemSettings._superUser && EvlerioSystemSettings._oem_name == "Evlerio") || (oem.Contains("ALL")||oem.Contains(EvlerioSystemSettings._oem_name))))
                        {
                            // Check if the Component needs to be regionalized and display the corresponding Region's set of Components only.
                            if ((region == null) || (region == "") || (EvlerioSystemSettings._region == null) || EvlerioSystemSettings._superUser ||
                                (region.Contains(EvlerioSystemSettings._region)))
                            {
                                // Reached only when both filters pass. The OEM check passes if the
                                // definition has no OEM, or the system has none. It also passes
                                // when the definition's OEM string contains "ALL" or the system
                                // OEM name as a substring, or when a super user has the one
                                // built-in OEM name. For example, with system OEM "B", definition
                                // OEMs "A,B" and "ALL" pass but "A" does not. The region check
                                // passes on an empty or missing region on either side, on any
                                // super user, or on a substring match, so system region "EU"
                                // accepts "EU,US".
                                type = compDef.GetComponentType();
                                // Don't Display the Item in Control Tree if it is a Hidden Component.
                                if (type != TREE_TYPE_HIDDEN)
                                {
                                    // Create Tree Item with the Definition Information
                                    tree = new XTreeDSPComponentUI();
                                    // The item is built from the definition's description, image,
                                    // drag cursor, drag type and ID. The definition itself is then
                                    // handed to the item.
                                    tree.Initialize(compDef.GetDescription(), compDef.GetImageFile(),
                                        compDef.GetDragCursorFile(), compDef.GetDragType(), compDef.GetDefinitionID());
                                    tree.SetComponentDefinition(compDef);
                                    // The lock covers only the insert, not item creation or
                                    // placement in a node.
                                    lock (_hashLock)
                                    {
                                        // Hashtable.Add throws ArgumentException on an existing
                                        // key. A definition ID seen twice therefore throws out of
                                        // Initialize. So does a second Initialize, because the
                                        // static table is not emptied here or in Cleanup. The item
                                        // is stored before it is placed, so a stored item may
                                        // never appear in the tree.
                                        _treeItemTable.Add(types[i], tree);
                                    }
                                    // Each known category goes to its own node, falling back to
                                    // Others when that node was not found. If Others is also
                                    // missing, the item is kept in the table but never shown. For
                                    // example, a FILTERS definition in a grid without a Filters
                                    // element lands under Others.
                                    switch (type)
                                    {
                                        case TREE_TYPE_DELAYS:
                                            {
                                                if (_tree_Delays != null)
                                                {
                                                    _tree_Delays.Items.Add(tree);
                                                }
                                                else if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        case TREE_TYPE_SIGNALS:
                                            {
                                                if (_tree_Signals != null)
                                                {
                                                    _tree_Signals.Items.Add(tree);
                                                }
                                                else if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        case TREE_TYPE_MIXERS:
                                            {
                                                if (_tree_Mixers != null)
                                                {
                                                    _tree_Mixers.Items.Add(tree);
                                                }
                                                else if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        case TREE_TYPE_METERS:
                                            {
                                                if (_tree_Meters != null)
                                                {
                                                    _tree_Meters.Items.Add(tree);
                                                }
                                                else if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        case TREE_TYPE_EQUALIZERS:
                                            {
                                                if (_tree_Equalizers != null)
                                                {
                                                    _tree_Equalizers.Items.Add(tree);
                                                }
                                                else if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        case TREE_TYPE_FILTERS:
                                            {
                                                if (_tree_Filters != null)
                                                {
                                                    _tree_Filters.Items.Add(tree);
                                                }
                                                else if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        case TREE_TYPE_DYNAMICS:
                                            {
                                                if (_tree_Dynamics != null)
                                                {
                                                    _tree_Dynamics.Items.Add(tree);
                                                }
                                                else if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        case TREE_TYPE_GENERATORS:
                                            {
                                                if (_tree_Generators != null)
                                                {
                                                    _tree_Generators.Items.Add(tree);
                                                }
                                                else if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        case TREE_TYPE_LOGICS:
                                            {
                                                if (_tree_Logics != null)
                                                {
                                                    _tree_Logics.Items.Add(tree);
                                                }
                                                else if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        case TREE_TYPE_CONTROLS:
                                            {
                                                if (_tree_Controls != null)
                                                {
                                                    _tree_Controls.Items.Add(tree);
                                                }
                                                else if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        // Others has no fallback; without that node these items
                                        // are only stored in the table.
                                        case TREE_TYPE_OTHERS:
                                            {
                                                if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                        // Any unrecognised type string, for example "ROUTERS", is
                                        // treated exactly like OTHERS.
                                        default:
                                            {
                                                if (_tree_Others != null)
                                                {
                                                    _tree_Others.Items.Add(tree);
                                                }
                                                break;
                                            }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // True even if nothing was added; callers cannot tell an empty tree from a filled one.
            return true;
        }

        /// <summary>
        /// Needs no instance. It applies the flag to every item in the static table, including
        /// items from earlier Initialize calls. It then expands the root on enable and collapses it
        /// on disable. With an empty table and a null root it does nothing.
        /// </summary>
        public static void SetTreeEnable(bool enable)
        {
            XTreeDSPComponentUI tree = null;

            lock (_hashLock)
            {
                foreach (uint key in _treeItemTable.Keys)
                {
                    // The table only ever receives XTreeDSPComponentUI items from Initialize, so
                    // this cast matches what was stored.
                    tree = (XTreeDSPComponentUI)(_treeItemTable[key]);
                    if (tree != null)
                    {
                        tree.SetTreeItemEnable(enable);
                    }
                }
            }

            // Expansion follows the flag, so disabling also folds the tree away.
            if (_schematicTree != null)
            {
                _schematicTree.IsExpanded = enable;
            }
        }

        /// <summary>
        /// Shows or hides the root; hiding changes only the root and leaves every item's state as
        /// it was. Showing with a device model also re-enables every stored item against that
        /// model.
        /// </summary>
        public static void SetTreeVisible(bool visible, string deviceModel)
        {
            XTreeDSPComponentUI tree = null;

            if (_schematicTree != null)
            {
                // Visibility.Hidden still reserves layout space in WPF, so the next line forces
                // the height to 0. Double.NaN restores automatic sizing when the tree is shown
                // again.
                _schematicTree.Visibility = ((visible) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden);
                _schematicTree.Height = (visible) ? Double.NaN : 0;
                _schematicTree.IsExpanded = visible;
            }

            // Runs only when showing with a non-null model. The model is wrapped in parentheses,
            // so "ABC" becomes "(ABC)", and each item is enabled with that string. A null model
            // leaves items untouched even when showing.
            if (visible && deviceModel != null)
            {
                String devModel = "(" + deviceModel + ")";
                lock (_hashLock)
                {
                    foreach (uint key in _treeItemTable.Keys)
                    {
                        tree = (XTreeDSPComponentUI)(_treeItemTable[key]);
                        if (tree != null)
                        {
                            tree.SetTreeItemEnable(true, devModel);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Cleanup any resource allocated
        /// </summary>
        public void Cleanup()
        {
            // Releases the grid and every node reference. Because _schematicTree is static, this
            // also stops the static methods from reaching the root for all instances. The item
            // table and its items stay in place.
            _schematicTreeGrid = null;
            _schematicTree = null;
            _tree_Delays = null;
            _tree_Signals = null;
            _tree_Mixers = null;
            _tree_Meters = null;
            _tree_Equalizers = null;
            _tree_Filters = null;
            _tree_Dynamics = null;
            _tree_Generators = null;
            _tree_Logics = null;
            _tree_Controls = null;
            _tree_Others = null;
        }
        #endregion
    }
}
