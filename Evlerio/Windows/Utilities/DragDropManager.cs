using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Evlerio.Windows.Utilities
{
    /// <summary>
    /// Manages special formatting for the Drag Drop events to be used upon the
    /// drag drop events
    /// </summary>
    public class DragDropManager
    {
        #region Constant String
        /// <summary>
        /// To be used when set TreeItem Source to be Evlerio Generic Tree
        /// Source
        /// </summary>
        public const string EVLERIO_GENERIC_TREE_SOURCE =
            "EvlerioGenericTreeItem";

        /// <summary>
        /// To be used when set TreeItem Source to be Evlerio DSP Tree Source
        /// </summary>
        public const string EVLERIO_DSP_TREE_SOURCE =
            "EvlerioDSPTreeItem";

        /// <summary>
        /// To be used when set TreeItem Source to be Evlerio Preset Tree
        /// Source
        /// </summary>
        public const string EVLERIO_PRESET_SOURCE =
            "EvlerioPresetTreeItem";

        /// <summary>
        /// To be used when set TreeItem Source to be Evlerio Control Tree
        /// Source
        /// </summary>
        public const string EVLERIO_CONTROL_TREE_SOURCE =
            "EvlerioControlTreeItem";

        /// <summary>
        /// To be used when set TreeItem Source to be Evlerio Control Tree
        /// Source
        /// </summary>
        public const string EVLERIO_CONTROL_MINI_TREE_SOURCE =
            "EvlerioControlMiniTreeItem";

        /// <summary>
        /// To be used when set TreeItem Source to be Evlerio Control Tree
        /// Source
        /// </summary>
        public const string EVLERIO_CONTROL_TOUCH_TREE_SOURCE =
            "EvlerioControlTouchTreeItem";

        /// <summary>
        /// To be used when set TreeItem Source to be Evlerio Control Tree
        /// Source
        /// </summary>
        public const string EVLERIO_CONTROL_PC_TREE_SOURCE =
            "EvlerioControlPCTreeItem";

        /// <summary>
        /// To be used when initializing a Tree Item that are belonged to 
        /// a System Device Tree Source
        /// </summary>
        public const string EVLERIO_SYSTEM_DEVICE_TREE_SOURCE =
            "EvlerioSystemDeviceTreeItem";

        /// <summary>
        /// To be used when initializing a Tree Item that are belonged to 
        /// a Generic Device Tree Source
        /// </summary>
        public const string EVLERIO_GENERIC_DEVICE_TREE_SOURCE =
            "EvlerioGenericDeviceTreeItem";

        /// <summary>
        /// To be used when initializing a Tree Item that are belonged to 
        /// a Neutrino Tree Source
        /// </summary>
        public const string EVLERIO_NEUTRINO_DEVICE_TREE_SOURCE =
            "EvlerioNeutrinoDeviceTreeItem";

        /// <summary>
        /// To be used when initializing a Tree Item that are belonged to 
        /// a Neupanel Mini Tree Source
        /// </summary>
        public const string EVLERIO_NEUPANEL_MINI_DEVICE_TREE_SOURCE =
           "EvlerioNuepanelMiniDeviceTreeItem";

        /// <summary>
        /// To be used when initializing a Tree Item that are belonged to 
        /// a Neupanel Touch Tree Source
        /// </summary>
        public const string EVLERIO_NEUPANEL_TOUCH_DEVICE_TREE_SOURCE =
            "EvlerioNuepanelTouchDeviceTreeItem";
        
        /// <summary>
        /// To be used when initializing a Tree Item that are belonged to 
        /// a Neuconsole Customn Page Tree Source
        /// </summary>
        public const string EVLERIO_NEUCONSOLE_CUSTOM_PAGE_TREE_SOURCE =
            "EvlerioNeuConsoleCustomPageTreeItem";
        
        /// <summary>
        /// To be used when initializing a tree item to be a Non-draggable
        /// source, but has a drop event listive to a certain Group Tree
        /// </summary>
        public const string EVLERIO_NON_DRAG_TREE_SOURCE =
            "EvlerioNonDragTreeItem";
        

        /// <summary>
        /// To be used when initialzing a Tree Item to be NONE dragable
        /// </summary>
        public const string EVLERIO_CONTROL_NONE_ITEM =
            "EvlerioControlNoneItem";

        /// <summary>
        /// To be used to indicate a Tree Item hide to the Project Item
        /// </summary>
        public const string EVLERIO_CONTROL_PROJECT_ITEM =
            "EvlerioControlProjectItem";

        /// <summary>
        /// To be used to indicate a Tree Item can hide to the Neutrino Item
        /// </summary>
        public const string EVLERIO_CONTROL_NEUTRINO_ITEM =
            "EvlerioControlNeutrinoItem";

        /// <summary>
        /// To be used to indicate a Tree Item can hide to the Uno Item
        /// </summary>
        public const string EVLERIO_CONTROL_UNO_ITEM =
            "EvlerioControlUnoItem";

        /// <summary>
        /// To be used to indicate a Tree Item can hide to the BlueBridge
        /// </summary>
        public const string EVLERIO_CONTROL_BLUEBRIDGE_ITEM =
            "EvlerioControlBlueBridgeItem";

        /// <summary>
        /// To be used to indicate a Tree Item can hide to the Focux
        /// </summary>
        public const string EVLERIO_CONTROL_FOCUX_ITEM =
            "EvlerioControlFocuxItem";

        /// <summary>
        /// To be used to indicate a Tree Item can hide to the Custom Unit
        /// </summary>
        public const string EVLERIO_CONTROL_CM_ITEM =
            "EvlerioControlCMItem";

        /// <summary>
        /// To be used to indicate a Tree Item can hide to the Dolby 5.1
        /// </summary>
        public const string EVLERIO_CONTROL_DOLBY_ITEM =
            "EvlerioControlDolbyItem";

        /// <summary>
        /// To be used when setting TreeItem Source to be Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_SOURCE =
            "EvlerioSchematicTreeItem";

        /// <summary>
        /// To be used when setting TreeItem Source to be Schematic Module
        /// Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_MODULE_SOURCE =
            "EvlerioSchematicModuleTreeItem";

        /// <summary>
        /// To be used when setting TreeItem Source to Schematic 
        /// Parameter Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_PARAM_SOURCE =
            "EvlerioSchematicParamTreeItem";

        /// <summary>
        /// To be used when setting TreeItem Source to be Schematic Control
        /// Object
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_SOURCE =
            "EvlerioSchematicControlItem";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_OBJECT =
            "EvlerioSchematicControlObject";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_DEVICE_NAME =
            "EvlerioSchematicControlDeviceName";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_OBJECT_NAME =
            "EvlerioSchematicControlObjectName";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_DSP_OBJECT_NAME =
            "EvlerioSchematicControlDSPObjectName";


        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_DSP_TYPE_NAME =
            "EvlerioSchematicControlDSPTypeName";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_DEVICE_ID =
            "EvlerioSchematicControlDeviceID";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_MODULE_PERM_ID =
            "EvlerioSchematicControlModulePermID";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_MODULE_TYPE =
            "EvlerioSchematicControlModuleType";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_CHANNEL_NUM =
            "EvlerioSchematicControlChannelNum";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_AUX_NUM =
            "EvlerioSchematicControlAuxNum";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_PARAM_NUM =
            "EvlerioSchematicControlParamNum";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_WIDTH =
            "EvlerioSchematicControlWidth";

        /// <summary>
        /// To be used when initializing DragParams in Schematic Tree
        /// </summary>
        public const string EVLERIO_SCHEMATIC_CONTROL_HEIGHT =
            "EvlerioSchematicControlHeight";

        /// <summary>
        /// To be used when setting TreeItem Source to be Neupanel Touch Panel Source
        /// </summary>
        public const string EVLERIO_PANEL_TOUCH_SOURCE =
            "EvlerioPanelTouchTreeItem";

        /// <summary>
        /// To be used when setting TreeItem Source to be Nuepanel Mini Panel Source
        /// </summary>
        public const string EVLERIO_PANEL_MINI_SOURCE =
            "EvlerioPanelMiniTreeItem";

        /// <summary>
        /// To be used when initializing DragParams to be Neupanel PC Panel Source
        /// </summary>
        public const string EVLERIO_PANEL_PC_SOURCE =
            "EvlerioPanelPCTreeItem";

        /// <summary>
        /// To be used when initializing DragParams in Panel Mockup Tree
        /// </summary>
        public const string EVLERIO_PANEL_UI_OBJECT_SOURCE =
            "EvlerioPanelUIObjectTreeItem";

        /// <summary>
        /// To be used when setting TreeItem Source to be User Tree
        /// </summary>
        public const string EVLERIO_USER_SOURCE =
            "EvlerioUserTreeItem";

        /// <summary>
        /// To be used when initializing TreeItem to be the Routing Tree
        /// Source
        /// </summary>
        public const string EVLERIO_COMP_IO_POINT_SOURCE =
            "EvlerioCompIOItem";

        /// <summary>
        /// To be used when setting DragParams for a component io object
        /// </summary>
        public const string EVLERIO_COMP_IO_GROUP_TYPE =
            "EvlerioCompIOGroupType";

        /// <summary>
        /// To be used when seting DragParams for a component io object
        /// </summary>
        public const string EVLERIO_COMP_IO_POINT_TYPE =
            "EvlerioCompIOPointType";

        /// <summary>
        /// To be used when setting DragParams for a component io object
        /// </summary>
        public const string EVLERIO_COMP_IO_POINT_NUMBER =
            "EvlerioCompIOPointNumber";

        /// <summary>
        /// To be used when setting DragParams for a component io object
        /// </summary>
        public const string EVLERIO_COMP_IO_POINT_IOOUT =
            "EvlerioCompIOInOut";

        /// <summary>
        /// To be used when setting DragParams for a component io object
        /// </summary>
        public const string EVLERIO_COMP_IO_POINT_INDEX =
            "EvlerioCompIOPointIndex";

        /// <summary>
        /// To be used when Setting DragParams for a component io object
        /// </summary>
        public const string EVLERIO_COMP_IO_GROUP_INDEX =
            "EvlerioCompIOGroupIndex";

        /// <summary>
        /// To be used to set the Tree Item Source to be the Component Output
        /// Source
        /// </summary>
        public const string EVLERIO_COMP_OUTPUT_POINT_SOURCE =
            "EvlerioCompOutputItem";

        /// <summary>
        /// To be used to set the Tree Item Source to be the Component Input
        /// Source
        /// </summary>
        public const string EVLERIO_COMP_INPUT_POINT_SOURCE =
            "EvlerioCompInputItem";

        /// <summary>
        /// To be used to set the Component Object ID
        /// </summary>
        public const string EVLERIO_COMP_OBJECT_ID =
            "EvlerioObjectID";

        /// <summary>
        /// To be used to set the Tree Item Source to be User Defined DSP
        /// Component Source
        /// </summary>
        public const string EVLERIO_USER_DEFINED_DSP_COMPONENT_SOURCE =
            "EvlerioUserDefinedDSPItem";

        /// <summary>
        /// To be used to set the Tree Item Source to be Third Party Control Source
        /// </summary>
        public const string EVLERIO_THIRD_PARTY_CONTROL_SOURCE =
            "EvlerioThirdPartyControlItem";

        /// <summary>
        /// To be used to set the Tree Item Source to be System Schedule Source
        /// </summary>
        public const string EVLERIO_SYSTEM_SCHEDULE_SOURCE =
            "EvlerioSystemScheduleItem";
        #endregion
        #region Private Fields
        /// <summary>
        /// Holds the single shared instance; it stays null until Instance is first read, so no
        /// instance exists until some caller asks for one.
        /// </summary>
        private static DragDropManager instance;
        #endregion
        #region Constructor
        /// <summary>
        /// The constructor is private so that Instance is the only way to get a DragDropManager,
        /// and every caller shares the same object.
        /// </summary>
        private DragDropManager()
        {
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Intancce to return the current instance of DragDropManager
        /// </summary>
        public static DragDropManager Instance
        {
            get
            {
                // The instance is created on first access only. Later reads return the object made
                // here rather than building a new one.
                if (null == instance)
                {
                    instance = new DragDropManager();
                }

                return instance;
            }
        }
        #endregion
    }
}
