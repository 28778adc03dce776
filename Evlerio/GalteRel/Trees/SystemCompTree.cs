/*
 * Builds the system-component palette tree of a WPF view from three component libraries (device,
 * system and container) and lets the whole palette be enabled, disabled, shown or hidden.
 * Initialize looks up named TreeViewItem branches in the grid it is given and sets their localized
 * headers. It then walks the device, system and container libraries in that order, filters each
 * definition by OEM, region and the HIDDEN type, and wraps each remaining definition in an
 * XTreeSystemComponentUI. Each item goes under the branch matching its component type string, or
 * under Others when no branch matches. A branch whose found-flag stayed false is detached from the
 * tree once no later pass can fill it. Every created item is also stored by definition ID in a
 * static table, which the static SetTreeEnable walks under a lock, while SetTreeVisible acts on
 * the static root branch set by the latest Initialize.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections;

using Evlerio.EvlerioComponentDefinition;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Trees
{
        /// <summary>
        /// Each instance holds its own branch references and found-flags, but the item table, its
        /// lock and the root branch are static. Those three are shared by every instance and
        /// outlive any one of them, so the static methods reach whatever the most recent Initialize
        /// stored.
        /// </summary>
        public class SystemCompTree
        {
            #region For Systwem Tree
            /// <summary>
            /// Each XPART_ name is looked up with FindName in the grid passed to Initialize and
            /// must match an element name in the markup. A name with no match leaves its field
            /// null, and every later step checks for null before using the field.
            /// </summary>
            private const string XPART_SYSTEM_OBJECT_LIBRARY_LABEL = "XPART_System_Object_Libraries_Label";

            /// <summary>
            /// Root branch of the palette. It is kept in the static _systemTree, which is the only
            /// branch that SetTreeEnable and SetTreeVisible touch.
            /// </summary>
            private const string XPART_SYSTEM_TREE = "XPART_System_Tree";
            //Site Managers
            private const string XPART_SYSTEM_TREE_SITE_MANAGERS = "XPART_System_Tree_SiteManager";
            //Neutrino
            private const string XPART_SYSTEM_TREE_NEUTRINOS = "XPART_System_Tree_Neutrino";
            /// <summary>
            /// Plain, network, AEC and AEC-network variants get separate branch names. This lets
            /// the device pass file, for example, a NEUTRINO-AEC entry apart from a
            /// NEUTRINO-AEC-NETWORK one.
            /// </summary>
            private const string XPART_SYSTEM_TREE_NEUTRINOS_NETWORK = "XPART_System_Tree_Neutrino_Network";
            private const string XPART_SYSTEM_TREE_NEUTRINOS_AEC = "XPART_System_Tree_Neutrino_AEC";
            private const string XPART_SYSTEM_TREE_NEUTRINOS_AEC_NETWORK = "XPART_System_Tree_Neutrino_AEC_Network";
            //Uno
            private const string XPART_SYSTEM_TREE_UNOS = "XPART_System_Tree_Uno";
            private const string XPART_SYSTEM_TREE_UNOS_NETWORK = "XPART_System_Tree_Uno_Network";
            private const string XPART_SYSTEM_TREE_UNOS_AEC = "XPART_System_Tree_Uno_AEC";
            private const string XPART_SYSTEM_TREE_UNOS_AEC_NETWORK = "XPART_System_Tree_Uno_AEC_Network";
            //Rio
            private const string XPART_SYSTEM_TREE_RIOS_NETWORK = "XPART_System_Tree_Rio_Network";
            //MediaCenter
            private const string XPART_SYSTEM_TREE_MC = "XPART_System_Tree_Mc";
            //Touch Panel(Mintor Panel/Magik Control)
            private const string XPART_SYSTEM_TREE_PANELS = "XPART_System_Tree_Panel";
            //Focux
            private const string XPART_SYSTEM_TREE_FOCUX = "XPART_System_Tree_Focux";
            //Atlas
            private const string XPART_SYSTEM_TREE_ATLAS = "XPART_System_Tree_Atlas";
			//SoundKing
            private const string XPART_SYSTEM_TREE_SOUNDKING = "XPART_System_Tree_SoundKing";
			//Others
			private const string XPART_SYSTEM_TREE_OTHERS = "XPART_System_Tree_Others";
            //Atlas Amplifiers, Speakers
            private const string XPART_SYSTEM_TREE_ATLAS_AMP = "XPART_System_Tree_Atlas_Amp";
            /// <summary>
            /// The Atlas amplifier, speaker and other-item branches are filled only by the
            /// system-library pass. The device and container switches have no cases for their type
            /// strings.
            /// </summary>
            private const string XPART_SYSTEM_TREE_ATLAS_SPEAKER = "XPART_System_Tree_Atlas_Speaker";
            private const string XPART_SYSTEM_TREE_ATLAS_OTHERS = "XPART_System_Tree_Atlas_Others";
            
			//Sabine
            private const string XPART_SYSTEM_TREE_SC = "XPART_System_Tree_Sabine";
            /// <summary>
            /// Each network and non-network pair here is filled only by the device pass and pruned
            /// right after it.
            /// </summary>
            private const string XPART_SYSTEM_TREE_SC_NETWORK = "XPART_System_Tree_Sabine_Network";
            //Enewave
            private const string XPART_SYSTEM_TREE_ENEWAVE = "XPART_System_Tree_Enewave";
            private const string XPART_SYSTEM_TREE_ENEWAVE_NETWORK = "XPART_System_Tree_Enewave_Network";
            //LAAudio
            private const string XPART_SYSTEM_TREE_LAAUDIO = "XPART_System_Tree_LAAudio";
            private const string XPART_SYSTEM_TREE_LAAUDIO_NETWORK = "XPART_System_Tree_LAAudio_Network";
            /// <summary>
            /// The LAX branch has a device-pass case and a found-flag like the other device-only
            /// branches.
            /// </summary>
            private const string XPART_SYSTEM_TREE_LAX = "XPART_System_Tree_Lax";

            /// <summary>
            /// These are the component type strings compared in the three switch statements. A C#
            /// string switch is ordinal and case-sensitive, so each value, including the mixed-case
            /// LAAudio ones, must match the library text exactly. A type not listed falls through
            /// to the Others branch.
            /// </summary>
            private const string TREE_TYPE_SITE_MANAGER = "SITE-MANAGER";
            private const string TREE_TYPE_NEUTRINO = "NEUTRINO";
            private const string TREE_TYPE_NEUTRINO_NETWORK = "NEUTRINO-NETWORK";
            private const string TREE_TYPE_NEUTRINO_AEC = "NEUTRINO-AEC";
            private const string TREE_TYPE_NEUTRINO_AEC_NETWORK = "NEUTRINO-AEC-NETWORK";
            private const string TREE_TYPE_UNO = "UNO";
            private const string TREE_TYPE_UNO_NETWORK = "UNO-NETWORK";
            private const string TREE_TYPE_UNO_AEC = "UNO-AEC";
            private const string TREE_TYPE_UNO_AEC_NETWORK = "UNO-AEC-NETWORK";
            private const string TREE_TYPE_RIO_NETWORK = "RIO-NETWORK";
            private const string TREE_TYPE_MC = "MEDIACENTER";
            private const string TREE_TYPE_PANEL = "PANEL";
            private const string TREE_TYPE_FOCUX = "FOCUX";
            private const string TREE_TYPE_ATLAS = "ATLAS";
			private const string TREE_TYPE_SOUNDKING = "SOUNDKING";
			/// <summary>
			/// HIDDEN has no branch. Entries of this type are skipped before any UI item is built,
			/// so they are never shown and never stored in _treeItemTable.
			/// </summary>
			private const string TREE_TYPE_HIDDEN = "HIDDEN";
			private const string TREE_TYPE_OTHERS = "OTHERS";
            /// <summary>
            /// The underscore forms here (ATLAS_AMP and the others) are matched only in the
            /// system-library switch.
            /// </summary>
            private const string TREE_TYPE_ATLAS_AMP = "ATLAS_AMP";
            private const string TREE_TYPE_ATLAS_SPEAKER = "ATLAS_SPEAKER";
            private const string TREE_TYPE_ATLAS_OTHERS = "ATLAS_OTHERS";
            
			private const string TREE_TYPE_SC = "SABINE";
            private const string TREE_TYPE_SC_NETWORK = "SABINE-NETWORK";
            private const string TREE_TYPE_ENEWAVE = "ENEWAVE";
            private const string TREE_TYPE_ENEWAVE_NETWORK = "ENEWAVE-NETWORK";
            private const string TREE_TYPE_LAAUDIO = "LAAudio";
            private const string TREE_TYPE_LAAUDIO_NETWORK = "LAAudio-NETWORK";
            private const string TREE_TYPE_LAX = "LAX";

            /// <summary>
            /// Maps a definition ID, boxed from the UInt32 array returned by GetDefinitionIDList,
            /// to the XTreeSystemComponentUI built for it. The table is static and collects items
            /// from every Initialize call and all three libraries. Hashtable.Add throws
            /// ArgumentException on a key that is already present, so each ID can be added only
            /// once in the table's lifetime.
            /// </summary>
            private static Hashtable _treeItemTable = new Hashtable();
            /// <summary>
            /// Guards every Add and the enumeration of _treeItemTable. SetTreeEnable holds it for
            /// the whole loop, because a Hashtable enumerator throws if the table changes while it
            /// is being walked.
            /// </summary>
            private static Object _hashLock = new Object();

            /// <summary>
            /// This label only receives localized text in Initialize and is not used again.
            /// </summary>
            private Label _systemObjectLibraryLabel;
            private Grid _systemTreeGrid;
			/// <summary>
			/// Static root branch. It is null until Initialize finds it and is set back to null by
			/// Cleanup, and a later instance's Initialize replaces it for every instance.
			/// </summary>
			private static TreeViewItem _systemTree = null;
            /// <summary>
            /// Category branches. Each stays null when its name is not found, and then items of
            /// that category go to Others instead.
            /// </summary>
            private TreeViewItem _tree_SiteManagers;
            private TreeViewItem _tree_Neutrinos;
            private TreeViewItem _tree_NeutrinosNetwork;
            private TreeViewItem _tree_NeutrinosAEC;
            private TreeViewItem _tree_NeutrinosAECNetwork;
            private TreeViewItem _tree_Unos;
            private TreeViewItem _tree_UnosNetwork;
            private TreeViewItem _tree_UnosAEC;
            private TreeViewItem _tree_UnosAECNetwork;
            private TreeViewItem _tree_RiosNetwork;
            private TreeViewItem _tree_Mc;
            private TreeViewItem _tree_Panels;
            private TreeViewItem _tree_Focux;
            private TreeViewItem _tree_Atlas;
			private TreeViewItem _tree_SoundKing;
			/// <summary>
			/// Catch-all branch for unknown types, for OTHERS entries and for any category whose
			/// own branch was not found. If it is null too, such items still enter _treeItemTable
			/// but appear nowhere in the tree.
			/// </summary>
			private TreeViewItem _tree_Others;
            private TreeViewItem _tree_Atlas_Amp;
            private TreeViewItem _tree_Atlas_Speaker;
            private TreeViewItem _tree_Atlas_Others;
            
			private TreeViewItem _tree_Sabine;
            private TreeViewItem _tree_SabineNetwork;
            private TreeViewItem _tree_Enewave;
            private TreeViewItem _tree_EnewaveNetwork;
            private TreeViewItem _tree_LAAudio;
            private TreeViewItem _tree_LAAudioNetwork;
            private TreeViewItem _tree_LAX;

            /// <summary>
            /// Each _has flag records that at least one item landed in the matching branch. The
            /// flags start false and are only ever set to true, and only when the branch exists. A
            /// false flag on a non-null branch therefore means an empty branch, which Initialize
            /// detaches.
            /// </summary>
            private bool _hasSiteManager;
            private bool _hasNeutrino;
            private bool _hasNeutrinoNetwork;
            private bool _hasNeutrinoAEC;
            private bool _hasNeutrinoAECNetwork;
            private bool _hasUno;
            private bool _hasUnoNetwork;
            private bool _hasUnoAEC;
            private bool _hasUnoAECNetwork;
            private bool _hasRioNetwork;
            private bool _hasMc;
            /// <summary>
            /// These three flags are set only in the system-library switch, which is why their
            /// branches are pruned right after that pass.
            /// </summary>
            private bool _hasAtlasAmp;
            private bool _hasAtlasSpeaker;
            private bool _hasAtlasOthers;
            
			/// <summary>
			/// Panel, Focux, Atlas, SoundKing and Others have no flag, so those branches stay in
			/// the tree even when no item reaches them.
			/// </summary>
			private bool _hasSabine;
            private bool _hasSabineNetwork;
            private bool _hasEnewave;
            private bool _hasEnewaveNetwork;
            private bool _hasLAAudio;
            private bool _hasLAAudioNetwork;
            private bool _hasLAX;
            #endregion For System

            /// <summary>
            /// Does no setup. Initialize must run before the instance or the static methods have
            /// any effect on the tree.
            /// </summary>
            public SystemCompTree()
            {

            }

            /// <summary>
            /// Returns false only when treeGrid is null. Otherwise it returns true even if no names
            /// are found or every library is empty. It adds to WPF item collections, so it must run
            /// on the thread that owns the grid. A pass that throws, for example on a repeated
            /// definition ID, leaves the tree partly filled.
            /// </summary>
            public bool Initialize(Grid treeGrid)
            {
                // These locals are reused by all three library passes. xui is replaced for each
                // entry, and typeStr holds the type of the entry currently being handled.
                XTreeSystemComponentUI xui = null;
                SystemComponentDefinition systemDef = null;
                DeviceDefinition deviceDef;
                ContainerDefinition containerDef;
                // Reassigned at the start of each pass with that library's ID list. A null list
                // skips the pass without error.
                UInt32[] definitionIDs = null;
                String typeStr=null;

                // On a null grid the method logs an error and returns before touching any field,
                // so the static root from an earlier Initialize stays in place.
                if (treeGrid == null)
                {
                    EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "SystemCompTree->Initialize: treeGrid is Null. Cannot proceed");
                    return false;
                }
                this._systemTreeGrid = treeGrid;

                // The as-cast yields null both when no element has the name and when the element
                // found has a different type. Each field below follows the same rule.
                this._systemObjectLibraryLabel = treeGrid.FindName(XPART_SYSTEM_OBJECT_LIBRARY_LABEL) as Label;
                // Assigning the static root here makes SetTreeEnable and SetTreeVisible act on
                // this grid's tree from now on, whichever instance calls them.
                _systemTree = treeGrid.FindName(XPART_SYSTEM_TREE) as TreeViewItem;
                this._tree_SiteManagers = treeGrid.FindName(XPART_SYSTEM_TREE_SITE_MANAGERS) as TreeViewItem;
                this._tree_Neutrinos = treeGrid.FindName(XPART_SYSTEM_TREE_NEUTRINOS) as TreeViewItem;
                this._tree_NeutrinosNetwork = treeGrid.FindName(XPART_SYSTEM_TREE_NEUTRINOS_NETWORK) as TreeViewItem;
                this._tree_NeutrinosAEC = treeGrid.FindName(XPART_SYSTEM_TREE_NEUTRINOS_AEC) as TreeViewItem;
                this._tree_NeutrinosAECNetwork = treeGrid.FindName(XPART_SYSTEM_TREE_NEUTRINOS_AEC_NETWORK) as TreeViewItem;
                this._tree_Unos = treeGrid.FindName(XPART_SYSTEM_TREE_UNOS) as TreeViewItem;
                this._tree_UnosNetwork = treeGrid.FindName(XPART_SYSTEM_TREE_UNOS_NETWORK) as TreeViewItem;
                this._tree_UnosAEC = treeGrid.FindName(XPART_SYSTEM_TREE_UNOS_AEC) as TreeViewItem;
                this._tree_UnosAECNetwork = treeGrid.FindName(XPART_SYSTEM_TREE_UNOS_AEC_NETWORK) as TreeViewItem;
                this._tree_RiosNetwork = treeGrid.FindName(XPART_SYSTEM_TREE_RIOS_NETWORK) as TreeViewItem;
                this._tree_Mc = treeGrid.FindName(XPART_SYSTEM_TREE_MC) as TreeViewItem;
                this._tree_Panels = treeGrid.FindName(XPART_SYSTEM_TREE_PANELS) as TreeViewItem;
                this._tree_Focux = treeGrid.FindName(XPART_SYSTEM_TREE_FOCUX) as TreeViewItem;
                this._tree_Atlas = treeGrid.FindName(XPART_SYSTEM_TREE_ATLAS) as TreeViewItem;
				this._tree_SoundKing = treeGrid.FindName(XPART_SYSTEM_TREE_SOUNDKING) as TreeViewItem;
				this._tree_Others = treeGrid.FindName(XPART_SYSTEM_TREE_OTHERS) as TreeViewItem;
                this._tree_Atlas_Amp = treeGrid.FindName(XPART_SYSTEM_TREE_ATLAS_AMP) as TreeViewItem;
                this._tree_Atlas_Speaker = treeGrid.FindName(XPART_SYSTEM_TREE_ATLAS_SPEAKER) as TreeViewItem;
                this._tree_Atlas_Others = treeGrid.FindName(XPART_SYSTEM_TREE_ATLAS_OTHERS) as TreeViewItem;

				this._tree_Sabine = treeGrid.FindName(XPART_SYSTEM_TREE_SC) as TreeViewItem;
                this._tree_SabineNetwork = treeGrid.FindName(XPART_SYSTEM_TREE_SC_NETWORK) as TreeViewItem;
                this._tree_Enewave = treeGrid.FindName(XPART_SYSTEM_TREE_ENEWAVE) as TreeViewItem;
                this._tree_EnewaveNetwork = treeGrid.FindName(XPART_SYSTEM_TREE_ENEWAVE_NETWORK) as TreeViewItem;
                this._tree_LAAudio = treeGrid.FindName(XPART_SYSTEM_TREE_LAAUDIO) as TreeViewItem;
                this._tree_LAAudioNetwork = treeGrid.FindName(XPART_SYSTEM_TREE_LAAUDIO_NETWORK) as TreeViewItem;
                this._tree_LAX = treeGrid.FindName(XPART_SYSTEM_TREE_LAX) as TreeViewItem;

                // Each header assignment below is skipped when its branch was not found. The
                // header text comes from EvlerioLabelText by label ID, so the displayed names
                // depend on that lookup, not on the XPART_ names.
                if (this._systemObjectLibraryLabel != null)
                {
                    this._systemObjectLibraryLabel.Content = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SystemObjectLibraries);
                }

                // The root header is set before any items are added. Later pruning only removes
                // child branches, never the root.
                if (_systemTree != null)
                {
                    _systemTree.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.ObjectSystem);
                }
                if (this._tree_SiteManagers != null)
                {
                    this._tree_SiteManagers.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SMName);
                }
                if (this._tree_Neutrinos != null)
                {
                    this._tree_Neutrinos.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPAPMSignalProc);
                }
                if (this._tree_NeutrinosNetwork != null)
                {
                    this._tree_NeutrinosNetwork.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPAPMSignalProcNetwork);
                }
                if (this._tree_NeutrinosAEC != null)
                {
                    this._tree_NeutrinosAEC.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPAPMSignalProcAEC);
                }
                if (this._tree_NeutrinosAECNetwork != null)
                {
                    this._tree_NeutrinosAECNetwork.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPAPMSignalProcAECNetwork);
                }
                if (this._tree_Unos != null)
                {
                    this._tree_Unos.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XDSPName);
                }
                if (this._tree_UnosNetwork != null)
                {
                    this._tree_UnosNetwork.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XDSPNetwork);
                }
                if (this._tree_UnosAEC != null)
                {
                    this._tree_UnosAEC.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XDSPAEC);
                }
                if (this._tree_UnosAECNetwork != null)
                {
                    this._tree_UnosAECNetwork.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XDSPAECNetwork);
                }
                if (this._tree_RiosNetwork != null)
                {
                    this._tree_RiosNetwork.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPA9Network);
                }
                if (this._tree_Mc != null)
                {
                    this._tree_Mc.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.MediaCenter);
                }
                if (this._tree_Panels != null)
                {
                    this._tree_Panels.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.TouchPanel);
                }
                if (this._tree_Focux != null)
                {
                    this._tree_Focux.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.FocuxName);
                }
                if (this._tree_Atlas != null)
                {
                    this._tree_Atlas.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Atlas);
                }
				if (this._tree_SoundKing != null)
				{
					this._tree_SoundKing.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.SoundKing);
				}
				if (this._tree_Others != null)
				{
					this._tree_Others.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Others);
				}
                if (this._tree_Atlas_Amp != null)
                {
                    this._tree_Atlas_Amp.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.TreeAtlasAmplifiers);
                }
                if (this._tree_Atlas_Speaker != null)
                {
                    this._tree_Atlas_Speaker.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.TreeAtlasSpeakers);
                }
                if (this._tree_Atlas_Others != null)
                {
                    // The Atlas sub-branch for other items uses the same label ID as the top-level
                    // Others branch, so both show the same header text.
                    this._tree_Atlas_Others.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.Others);
                }
                if (this._tree_Sabine != null)
                {
                    this._tree_Sabine.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPCName);
                }
                if (this._tree_SabineNetwork != null)
                {
                    this._tree_SabineNetwork.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPCNetwork);
                }
                if (this._tree_Enewave != null)
                {
                    this._tree_Enewave.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPannelName);
                }
                if (this._tree_EnewaveNetwork != null)
                {
                    this._tree_EnewaveNetwork.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPannelNetwork);
                }
                if (this._tree_LAAudio != null)
                {
                    this._tree_LAAudio.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPannelName);
                }
                if (this._tree_LAAudioNetwork != null)
                {
                    this._tree_LAAudioNetwork.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPannelNetwork);
                }
                if (this._tree_LAX != null)
                {
                    this._tree_LAX.Header = EvlerioLabelText.GetLabel(EvlerioLabelTextID.XPannelName);
                }

                // Device pass. The order of IDs in the library's list decides the order of items
                // within each branch, since each item is appended.
                definitionIDs = EvlerioComponentDefinition.ComponentLibraryManager._deviceLibrary.GetDefinitionIDList();
                if (definitionIDs != null)
                {
                    string oem, regions;
                    // Count() here is the LINQ extension on the array and returns its length. Each
                    // index is used both for the library lookup and as the table key.
                    for (int i = 0; i < definitionIDs.Count(); ++i)
                    {
                        // The as-cast gives null when the lookup returns nothing or returns a
                        // definition of another type, and such IDs are skipped without creating an
                        // item.
                        deviceDef = (ComponentLibraryManager.GetComponentDefinition(LibraryType.DEVICE_COMPONENT, definitionIDs[i]) as DeviceDefinition);
                        if (deviceDef == null)
                        {
                            continue;
                        }

                        // OEM and region fields are matched by substring, so one entry can list
                        // several names. For example, an OEM field of "ALL" or "X,Evlerio" passes
                        // when the current OEM is "Evlerio".
                        oem = deviceDef.GetOEMName();
                        regions = deviceDef.GetRegionName();

                        // The type is read before the filters so the HIDDEN check and the switch
                        // below can use it. A null type string matches no case and ends in the
                        // default branch.
                        typeStr = deviceDef.GetComponentType();

                        //OEM
                        if (oem != null && oem != "" && EvlerioSystemSettings._oem_name != null)
                        {
                            // The OEM filter applies only when both the entry and the settings
                            // specify an OEM. A super user working under the "Evlerio" OEM sees
                            // every entry. Otherwise an entry passes if its field contains "ALL"
                            // or the current OEM name.
                            if (EvlerioSystemSettings._superUser && EvlerioSystemSettings._oem_name == "Evlerio") { }
                            else if (oem.Contains("ALL")) { }
                            else if (oem.Contains(EvlerioSystemSettings._oem_name)) { }
                            else { continue; }
                        }

                        //Regions
						if (regions != null && regions != "" && EvlerioSystemSettings._region != null)
						{
							// The region filter applies only when both the entry's region field
							// and the current region are non-empty. A super user passes whatever
							// the OEM, unlike the OEM check, which also needs the OEM name
							// "Evlerio". Otherwise the field must contain the current region. For
							// example, the field "KR,JP" passes for region "JP", while the field
							// "KR" fails and the entry is skipped.
							if (EvlerioSystemSettings._superUser) { }
							else if (regions.Contains(EvlerioSystemSettings._region)) { }
							else { continue; }
						}

                        // HIDDEN is checked after both filters but before any UI item is built. A
                        // hidden entry therefore takes no table slot and cannot later be enabled
                        // by SetTreeEnable.
                        if(typeStr==TREE_TYPE_HIDDEN)
                        {
							continue;
						}

                        // The item is created and stored before the type switch runs. As a result
                        // it sits in _treeItemTable even when neither its own branch nor Others
                        // exists to show it.
                        xui = new XTreeSystemComponentUI();
                        xui.Initialize(deviceDef.GetDescription(),
                                        deviceDef.GetImageFile(),
                                        deviceDef.GetDragCursorFile(),
                                        deviceDef.GetDragType(),
                                        deviceDef.GetDefinitionID());

                        // The device, system and container passes all add to this one table. An ID
                        // that appears in two libraries, or that an earlier Initialize already
                        // stored, makes this Add throw ArgumentException and stops Initialize
                        // partway.
                        lock (_hashLock)
                        {
                            _treeItemTable.Add(definitionIDs[i], xui);
                        }
                        // Each case appends the item to its branch and sets that branch's flag.
                        // When the branch was not found, the item goes to Others instead and the
                        // flag stays false.
                        switch (typeStr)
                        {
                            // Example: for a "SITE-MANAGER" entry, if
                            // XPART_System_Tree_SiteManager was found, the item goes there and
                            // _hasSiteManager becomes true. If it was not found, the item goes to
                            // Others and the flag stays false. The removal step then also skips
                            // the branch, because its reference is null.
                            case TREE_TYPE_SITE_MANAGER:
                                if (this._tree_SiteManagers != null)
                                {
                                    this._hasSiteManager = true;
                                    this._tree_SiteManagers.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            // NEUTRINO device entries set _hasNeutrino here. The system and
                            // container passes can also set this flag, so the empty-Neutrino check
                            // is deferred until after the container pass.
                            case TREE_TYPE_NEUTRINO:
                                if (this._tree_Neutrinos != null)
                                {
                                    this._hasNeutrino = true;
                                    this._tree_Neutrinos.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            // This is the first of the device-only types. Their flags are set in
                            // no other pass, so their branches can be pruned straight after this
                            // loop.
                            case TREE_TYPE_NEUTRINO_NETWORK:
                                if (this._tree_NeutrinosNetwork != null)
                                {
                                    this._hasNeutrinoNetwork = true;
                                    this._tree_NeutrinosNetwork.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_NEUTRINO_AEC:
                                if (this._tree_NeutrinosAEC != null)
                                {
                                    this._hasNeutrinoAEC = true;
                                    this._tree_NeutrinosAEC.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_NEUTRINO_AEC_NETWORK:
                                if (this._tree_NeutrinosAECNetwork != null)
                                {
                                    this._hasNeutrinoAECNetwork = true;
                                    this._tree_NeutrinosAECNetwork.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_UNO:
                                if (this._tree_Unos != null)
                                {
                                    this._hasUno = true;
                                    this._tree_Unos.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_UNO_NETWORK:
                                if (this._tree_UnosNetwork != null)
                                {
                                    this._hasUnoNetwork = true;
                                    this._tree_UnosNetwork.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_UNO_AEC:
                                if (this._tree_UnosAEC != null)
                                {
                                    this._hasUnoAEC = true;
                                    this._tree_UnosAEC.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_UNO_AEC_NETWORK:
                                if (this._tree_UnosAECNetwork != null)
                                {
                                    this._hasUnoAECNetwork = true;
                                    this._tree_UnosAECNetwork.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_RIO_NETWORK:
                                if (this._tree_RiosNetwork != null)
                                {
                                    this._hasRioNetwork = true;
                                    this._tree_RiosNetwork.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_MC:
                                if (this._tree_Mc != null)
                                {
                                    this._hasMc = true;
                                    this._tree_Mc.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            // The Panel case sets no flag. Panel, Focux, Atlas and SoundKing
                            // branches are kept even when empty.
                            case TREE_TYPE_PANEL:
                                if (this._tree_Panels != null)
                                {
                                    this._tree_Panels.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_FOCUX:
                                if (this._tree_Focux != null)
                                {
                                    this._tree_Focux.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
							case TREE_TYPE_ATLAS:
								if(this._tree_Atlas != null)
								{
									this._tree_Atlas.Items.Add(xui);
								}
								else if(this._tree_Others != null)
								{
									this._tree_Others.Items.Add(xui);
								}
								break;
                            case TREE_TYPE_SOUNDKING:
                                if (this._tree_SoundKing != null)
								{
									this._tree_SoundKing.Items.Add(xui);
								}
								else if (this._tree_Others != null)
								{
									this._tree_Others.Items.Add(xui);
								}
                                break;
                            // OTHERS entries have no fallback. If the Others branch was not found,
                            // they are only stored in the table.
                            case TREE_TYPE_OTHERS:
                                if (this._tree_Others != null)
								{
									this._tree_Others.Items.Add(xui);
								}
                                break;
                            case TREE_TYPE_SC:
                                if (this._tree_Sabine != null)
                                {
                                    this._hasSabine = true;
                                    this._tree_Sabine.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_SC_NETWORK:
                                if (this._tree_SabineNetwork != null)
                                {
                                    this._hasSabineNetwork = true;
                                    this._tree_SabineNetwork.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_ENEWAVE:
                                if (this._tree_Enewave != null)
                                {
                                    this._hasEnewave = true;
                                    this._tree_Enewave.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_ENEWAVE_NETWORK:
                                if (this._tree_EnewaveNetwork != null)
                                {
                                    this._hasEnewaveNetwork = true;
                                    this._tree_EnewaveNetwork.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_LAAUDIO:
                                if (this._tree_LAAudio != null)
                                {
                                    this._hasLAAudio = true;
                                    this._tree_LAAudio.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_LAAUDIO_NETWORK:
                                if (this._tree_LAAudioNetwork != null)
                                {
                                    this._hasLAAudioNetwork = true;
                                    this._tree_LAAudioNetwork.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_LAX:
                                if (this._tree_LAX != null)
                                {
                                    this._hasLAX = true;
                                    this._tree_LAX.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            // Any unlisted type lands here. This includes a null type string and
                            // the ATLAS_AMP, ATLAS_SPEAKER and ATLAS_OTHERS types, which only the
                            // system switch handles, so device entries of those types go to
                            // Others.
                            default:
                                if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                        }
                    }
                }

                // Pruning of device-only branches happens right after the device pass, since no
                // later pass sets their flags. The branch is removed from its parent's Items,
                // which requires it to sit directly under a TreeViewItem, because the as-cast
                // gives null for any other kind of parent.
                if (this._tree_SiteManagers != null && this._hasSiteManager == false)
                {
                    (this._tree_SiteManagers.Parent as TreeViewItem).Items.Remove(this._tree_SiteManagers);
                }

                // The plain Neutrino branch is left out of this group on purpose, because the
                // system and container passes may still fill it.
                if (this._tree_NeutrinosNetwork != null && this._hasNeutrinoNetwork == false)
                {
                    (this._tree_NeutrinosNetwork.Parent as TreeViewItem).Items.Remove(this._tree_NeutrinosNetwork);
                }
                if (this._tree_NeutrinosAEC != null && this._hasNeutrinoAEC == false)
                {
                    (this._tree_NeutrinosAEC.Parent as TreeViewItem).Items.Remove(this._tree_NeutrinosAEC);
                }
                if (this._tree_NeutrinosAECNetwork != null && this._hasNeutrinoAECNetwork == false)
                {
                    (this._tree_NeutrinosAECNetwork.Parent as TreeViewItem).Items.Remove(this._tree_NeutrinosAECNetwork);
                }
                // The Uno, Rio, MediaCenter, Sabine, Enewave, LAAudio and LAX branches below
                // follow the same rule: each is detached when found but given no device entry.
                if (this._tree_Unos != null && this._hasUno == false)
                {
                    (this._tree_Unos.Parent as TreeViewItem).Items.Remove(this._tree_Unos);
                }
                if (this._tree_UnosNetwork != null && this._hasUnoNetwork == false)
                {
                    (this._tree_UnosNetwork.Parent as TreeViewItem).Items.Remove(this._tree_UnosNetwork);
                }
                if (this._tree_UnosAEC != null && this._hasUnoAEC == false)
                {
                    (this._tree_UnosAEC.Parent as TreeViewItem).Items.Remove(this._tree_UnosAEC);
                }
                if (this._tree_UnosAECNetwork != null && this._hasUnoAECNetwork == false)
                {
                    (this._tree_UnosAECNetwork.Parent as TreeViewItem).Items.Remove(this._tree_UnosAECNetwork);
                }
                if (this._tree_RiosNetwork != null && this._hasRioNetwork == false)
                {
                    (this._tree_RiosNetwork.Parent as TreeViewItem).Items.Remove(this._tree_RiosNetwork);
                }
                if (this._tree_Mc != null && this._hasMc == false)
                {
                    (this._tree_Mc.Parent as TreeViewItem).Items.Remove(this._tree_Mc);
                }
                if (this._tree_Sabine != null && this._hasSabine == false)
                {
                    (this._tree_Sabine.Parent as TreeViewItem).Items.Remove(this._tree_Sabine);
                }
                if (this._tree_SabineNetwork != null && this._hasSabineNetwork == false)
                {
                    (this._tree_SabineNetwork.Parent as TreeViewItem).Items.Remove(this._tree_SabineNetwork);
                }
                if (this._tree_Enewave != null && this._hasEnewave == false)
                {
                    (this._tree_Enewave.Parent as TreeViewItem).Items.Remove(this._tree_Enewave);
                }
                if (this._tree_EnewaveNetwork != null && this._hasEnewaveNetwork == false)
                {
                    (this._tree_EnewaveNetwork.Parent as TreeViewItem).Items.Remove(this._tree_EnewaveNetwork);
                }
                if (this._tree_LAAudio != null && this._hasLAAudio == false)
                {
                    (this._tree_LAAudio.Parent as TreeViewItem).Items.Remove(this._tree_LAAudio);
                }
                if (this._tree_LAAudioNetwork != null && this._hasLAAudioNetwork == false)
                {
                    (this._tree_LAAudioNetwork.Parent as TreeViewItem).Items.Remove(this._tree_LAAudioNetwork);
                }
                if (this._tree_LAX != null && this._hasLAX == false)
                {
                    (this._tree_LAX.Parent as TreeViewItem).Items.Remove(this._tree_LAX);
                }

                // System pass. It uses the same per-entry steps as the device pass (lookup, OEM
                // and region filters, HIDDEN skip, build, store), with its own type switch.
                definitionIDs = EvlerioComponentDefinition.ComponentLibraryManager._systemLibrary.GetDefinitionIDList();
                if (definitionIDs != null)
                {
                    string oem, regions;
                    for (int i = 0; i < definitionIDs.Count(); ++i)
                    {
                        // Definitions that are not SystemComponentDefinition, or IDs with no
                        // definition, are skipped without creating an item.
                        systemDef = (ComponentLibraryManager.GetComponentDefinition(LibraryType.SYSTEM_COMPONENT, definitionIDs[i]) as SystemComponentDefinition);
                        if (systemDef == null)
                        {
                            continue;
                        }

                        // The OEM and region filters below behave exactly as in the device pass.
                        // An empty field on the entry imposes no restriction.
                        oem = systemDef.GetOEMName();
                        regions = systemDef.GetRegionName();

                        typeStr = systemDef.GetComponentType();

                        //Chacked by Oem name - 10.08.2010 
                        if (oem != null && oem != "" && EvlerioSystemSettings._oem_name != null)
                        {
                            // A super user passes the OEM check only while the OEM name is
                            // "Evlerio". Under any other OEM, the entry still needs "ALL" or that
                            // OEM's name in its field.
                            if (EvlerioSystemSettings._superUser && EvlerioSystemSettings._oem_name == "Evlerio") { }
                            else if (oem.Contains("ALL")) { }
                            else if (oem.Contains(EvlerioSystemSettings._oem_name)) { }
                            else { continue; }
                        }

                        //Chacked by Region name - 10.08.2010 
						if (regions != null && regions != "" && EvlerioSystemSettings._region != null)
						{
							// A super user passes the region check regardless of OEM.
							if (EvlerioSystemSettings._superUser) { }
							else if (regions.Contains(EvlerioSystemSettings._region)) { }
							else { continue; }
						}
                        
                        // Skipped here before an item exists, so hidden system entries never reach
                        // the table.
                        if (typeStr == TREE_TYPE_HIDDEN)
                        {
                            continue;
                        }

                        // Built before the switch, so the item is stored even if no branch shows
                        // it.
                        xui = new XTreeSystemComponentUI();
                        xui.Initialize(systemDef.GetDescription(),
                                        systemDef.GetImageFile(),
                                        systemDef.GetDragCursorFile(),
                                        systemDef.GetDragType(),
                                        systemDef.GetDefinitionID());



                        // The key space is shared with the device pass. A system ID equal to a
                        // device ID already stored makes this Add throw.
                        lock (_hashLock)
                        {
                            _treeItemTable.Add(definitionIDs[i], xui);
                        }
                        // This switch knows only NEUTRINO, PANEL, FOCUX, ATLAS, SOUNDKING, the
                        // three ATLAS_ types and OTHERS. System entries of types such as UNO or
                        // SITE-MANAGER fall to the default case and go to Others.
                        switch (typeStr)
                        {
                            // A system entry placed here also marks the Neutrino branch as
                            // non-empty.
                            case TREE_TYPE_NEUTRINO:
                                if (this._tree_Neutrinos != null)
                                {
                                    this._hasNeutrino = true;
                                    this._tree_Neutrinos.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_PANEL:
                                if (this._tree_Panels != null)
                                {
                                    this._tree_Panels.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_FOCUX:
                                if (this._tree_Focux != null)
                                {
                                    this._tree_Focux.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
						    case TREE_TYPE_ATLAS:
								if(this._tree_Atlas != null)
								{
									this._tree_Atlas.Items.Add(xui);
								}
								else if(this._tree_Others != null)
								{
									this._tree_Others.Items.Add(xui);
								}
								break;
                            case TREE_TYPE_SOUNDKING:
                                if (this._tree_SoundKing != null)
                                {
                                    this._tree_SoundKing.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            // The Atlas sub-branches get their flags only here. When a sub-branch
                            // was not found, its items go to Others.
                            case TREE_TYPE_ATLAS_AMP:
                                if (this._tree_Atlas_Amp != null)
                                {
                                    this._hasAtlasAmp = true;
                                    this._tree_Atlas_Amp.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_ATLAS_SPEAKER:
                                if (this._tree_Atlas_Speaker != null)
                                {
                                    this._hasAtlasSpeaker = true;
                                    this._tree_Atlas_Speaker.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_ATLAS_OTHERS:
                                if (this._tree_Atlas_Others != null)
                                {
                                    this._hasAtlasOthers = true;
                                    this._tree_Atlas_Others.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            // As in the device pass, OTHERS entries are dropped from view when the
                            // Others branch was not found, but they remain in the table.
                            case TREE_TYPE_OTHERS:
                                if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            // Unknown types and a null type string go to Others when it exists.
                            default:
                                if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                        }
                    }
                }

                // The Atlas sub-branches are pruned right after the system pass, because the
                // container pass has no cases for their types.
                if (this._tree_Atlas_Amp != null && this._hasAtlasAmp == false)
                {
                    (this._tree_Atlas_Amp.Parent as TreeViewItem).Items.Remove(this._tree_Atlas_Amp);
                }
                if (this._tree_Atlas_Speaker != null && this._hasAtlasSpeaker == false)
                {
                    (this._tree_Atlas_Speaker.Parent as TreeViewItem).Items.Remove(this._tree_Atlas_Speaker);
                }
                if (this._tree_Atlas_Others != null && this._hasAtlasOthers == false)
                {
                    (this._tree_Atlas_Others.Parent as TreeViewItem).Items.Remove(this._tree_Atlas_Others);
                }

                // Container pass. Its filtering, HIDDEN skip, item creation and table storage
                // follow the same steps as the two earlier passes.
                definitionIDs = EvlerioComponentDefinition.ComponentLibraryManager._containerLibrary.GetDefinitionIDList();
                if (definitionIDs != null)
                {
                    string oem, regions;
                    for (int i = 0; i < definitionIDs.Count(); ++i)
                    {
                        // IDs with no definition, or whose definition is not a
                        // ContainerDefinition, are skipped.
                        containerDef = (ComponentLibraryManager.GetComponentDefinition(LibraryType.CONTAINER_COMPONENT, definitionIDs[i]) as ContainerDefinition);
                        if (containerDef == null)
                        {
                            continue;
                        }

                        oem = containerDef.GetOEMName();
                        regions = containerDef.GetRegionName();

                        typeStr = containerDef.GetComponentType();

                        // The OEM filter works as in the earlier passes. Entries with an empty OEM
                        // field pass whatever the current OEM.
                        if (oem != null && oem != "" && EvlerioSystemSettings._oem_name != null)
                        {
                            if (EvlerioSystemSettings._superUser && EvlerioSystemSettings._oem_name == "Evlerio") { }
                            else if (oem.Contains("ALL")) { }
                            else if (oem.Contains(EvlerioSystemSettings._oem_name)) { }
                            else { continue; }
                        }

                        //Regions - 20090402
						if (regions != null && regions != "" && EvlerioSystemSettings._region != null)
						{
							// A super user passes the region check regardless of OEM. Anyone else
							// needs the current region to appear in the entry's region field.
							if (EvlerioSystemSettings._superUser) { }
							else if (regions.Contains(EvlerioSystemSettings._region)) { }
							else { continue; }
						}

                        // Hidden containers are skipped before any item is built or stored.
                        if (typeStr == TREE_TYPE_HIDDEN)
                        {
                            continue;
                        }
                        // The item is built before the switch and stored whether or not a branch
                        // shows it.
                        xui = new XTreeSystemComponentUI();
                        xui.Initialize(containerDef.GetDescription(),
                                        containerDef.GetImageFile(),
                                        containerDef.GetDragCursorFile(),
                                        containerDef.GetDragType(),
                                        containerDef.GetDefinitionID());


                        // Container IDs share the key space with device and system IDs already
                        // stored, so a clash throws here.
                        lock (_hashLock)
                        {
                            _treeItemTable.Add(definitionIDs[i], xui);
                        }

                        typeStr = containerDef.GetComponentType();
                        // The container switch has the same cases as the system switch without the
                        // three ATLAS_ types. Containers of those types therefore land in Others
                        // through the default case.
                        switch (typeStr)
                        {
                            case TREE_TYPE_NEUTRINO:
                                if (this._tree_Neutrinos != null)
                                {
                                    this._hasNeutrino = true;
                                    this._tree_Neutrinos.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_PANEL:
                                if (this._tree_Panels != null)
                                {
                                    this._tree_Panels.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_FOCUX:
                                if (this._tree_Focux != null)
                                {
                                    this._tree_Focux.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_ATLAS:
                                if (this._tree_Atlas != null)
                                {
                                    this._tree_Atlas.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_SOUNDKING:
                                if (this._tree_SoundKing != null)
                                {
                                    this._tree_SoundKing.Items.Add(xui);
                                }
                                else if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            case TREE_TYPE_OTHERS:
                                if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                            default:
                                if (this._tree_Others != null)
                                {
                                    this._tree_Others.Items.Add(xui);
                                }
                                break;
                        }
                    }
                }
                // The Neutrino branch is checked last because all three passes can fill it.
                // Checking it earlier could detach a branch that a later pass still adds items to,
                // and those items would then not be visible.
                if (this._tree_Neutrinos != null && this._hasNeutrino == false)
                {
                    (this._tree_Neutrinos.Parent as TreeViewItem).Items.Remove(this._tree_Neutrinos);
                }
                // Reached after all three passes whatever they found, so true means only that a
                // grid was given and no pass threw.
                return true;
            }
			
            /// <summary>
            /// Static. It applies the enable state to every item ever stored in _treeItemTable,
            /// from any instance and any earlier Initialize. It then expands the root when enabling
            /// and collapses it when disabling.
            /// </summary>
            public static void SetTreeEnable(bool enable)
            {
                //System Components
                XTreeSystemComponentUI xui = null;
                lock (_hashLock)
                {
                    // The keys are the boxed UInt32 IDs added by Initialize, so unboxing to uint
                    // works. A key of any other type would throw InvalidCastException here.
                    foreach (uint key in _treeItemTable.Keys)
                    {
                        // The as-cast skips any value that is not an XTreeSystemComponentUI
                        // instead of throwing.
                        xui = (_treeItemTable[key] as XTreeSystemComponentUI);
                        if (xui != null)
                        {
                            xui.SetTreeItemEnable(enable);
                        }
                    }
                }
                // The root is changed after the lock is released, since only the table needs
                // guarding. With a null root, for example after Cleanup, only the items are
                // changed.
                if (_systemTree != null)
                {
                    _systemTree.IsExpanded = enable;
                }
            }

            /// <summary>
            /// Static. It shows or hides the root branch of the latest Initialize and does nothing
            /// while that root is null.
            /// </summary>
            public static void SetTreeVisible(bool visible)
            {
                if (_systemTree != null)
                {
                    // Hidden keeps the element's layout space, so on its own it would leave a gap.
                    _systemTree.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
                    //To change the height of tree part and to change the position of a position of list of settings tab. 
                    _systemTree.Height = visible ? Double.NaN : 0;
                    // Hiding also collapses the root and showing expands it, which overrides any
                    // expansion set earlier by SetTreeEnable.
                    _systemTree.IsExpanded = visible;
                }
            }

            /// <summary>
            /// Releases the grid and a subset of the branch references. The static root is set to
            /// null, so SetTreeVisible becomes a no-op for every instance. _treeItemTable keeps its
            /// entries, so SetTreeEnable still reaches the items built earlier.
            /// </summary>
            public void Cleanup()
            {
                this._systemTreeGrid =  null;
                // This static reset affects every instance, including one initialized after this
                // instance was.
                _systemTree = null;
                this._tree_Neutrinos = null;
                this._tree_Panels = null;
                this._tree_Focux = null;
                this._tree_Atlas = null;
                this._tree_SoundKing = null;
                this._tree_Others = null;
                this._tree_SiteManagers = null;
                this._tree_RiosNetwork = null;
                this._tree_Atlas_Amp = null;
                this._tree_Atlas_Speaker = null;
                this._tree_Atlas_Others = null;
            }
        }
}
