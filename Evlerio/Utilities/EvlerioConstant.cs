/*
 * Holds compile-time constants shared across the program: product, OEM, company, region and icon
 * names; file names, folders, prefixes and suffixes; DSP module identifiers and netlist limits;
 * transfer segment sizes; device status bit masks; and buffer and size limits. Every member is a
 * public const, so each value is copied into calling code at build time, and a change here only
 * reaches callers once they are rebuilt. There is no state and no behaviour. A few values are
 * derived from others, chiefly the chain of dynamic module IDs built on
 * DSP_NETLIST_MAX_DYNAMIC_MODULE_ID.
 */
using System;
using System.Collections.Generic;

namespace Evlerio.Utilities
{
	/// <summary>
	/// EvlerioConstant
	/// </summary>
	public class EvlerioConstant
	{
        #region Configure File Filter

        /// <summary>
        /// Short internal names for each console and panel application. Several differ from the
        /// matching official names below; for example, VALVIZA_PANEL_NAME is SCPanel, while its
        /// official name is a long title. Code that compares strings must therefore use the same
        /// set the string was taken from.
        /// </summary>
        public const string EVLERIO_NEUCONSOLE_NAME = @"NeuConsole";
        public const string EVLERIO_NEUPANEL_NAME = @"NeuPanel";
        public const string EVLERIO_NEUTRINO_TOOL_NAME = @"NeutrinoTool";
        public const string EVLERIO_NEUTRINO_INTERNAL_TOOL_NAME = @"NeutrinoInternal";
        public const string SOLDEDEX_CONSOLE_NAME = @"SoldedexConsole";
        public const string SOLDEDEX_PANEL_NAME = @"CMPanel";
        public const string BLUEBRIDGE_CONSOLE_NAME = @"BlueBridge";
        public const string BLUE_PANEL_NAME = @"BluePanel";
        public const string VALVIZA_CONSOLE_NAME = @"SCcom";
        public const string VALVIZA_PANEL_NAME = @"SCPanel";
        public const string LAX_CONSOLE_NAME = @"MPConsole";
        public const string LAX_PANEL_NAME = @"LaxPanel";
        public const string X10_1_PANEL_NAME = @"X10.1Panel";
        public const string LANSALOR_CONSOLE_NAME = @"Galaxy";
        public const string LANSALOR_PANEL_NAME = @"GPanel";
        public const string JALLATEC_CONSOLE_NAME = @"DConsole";
        public const string JALLATEC_PANEL_NAME = @"DPanel";


        /// <summary>
        /// Display names, paired one to one with the short names above. Some pairs hold identical
        /// text (NeuConsole, SCcom, DConsole, DPanel), so a match against one of these says nothing
        /// about which set a string came from.
        /// </summary>
        public const string EVLERIO_NEUCONSOLE_OFFICAL_NAME = @"NeuConsole";
        public const string EVLERIO_NEUPANEL_OFFICAL_NAME = @"NeuPanel PC";
        public const string SOLDEDEX_CONSOLE_OFFICAL_NAME = @"Soldedex Console";
        public const string SOLDEDEX_PANEL_OFFICAL_NAME = @"CM Panel";
        public const string BLUEBRIDGE_CONSOLE_OFFICAL_NAME = @"BlueBridge Designer";
        public const string BLUE_PANEL_OFFICAL_NAME = @"BluePanel";
        public const string VALVIZA_CONSOLE_OFFICAL_NAME = @"SCcom";
        public const string VALVIZA_PANEL_OFFICAL_NAME = @"Valviza Communications Control Panel";
        public const string LAX_CONSOLE_OFFICAL_NAME = @"MP Designer";
        public const string LAX_PANEL_OFFICAL_NAME = @"MP Control PC";
        public const string X10_1_PANEL_OFFICAL_NAME = @"X10.1 Control Panel";
        public const string EVLERIO_NEUTRINO_TOOL_OFFICAL_NAME = @"Neutrino Tool";
        public const string EVLERIO_NEUTRINO_INTERNAL_TOOL_OFFICAL_NAME = @"Neutrino Internal Tool";
        public const string LANSALOR_CONSOLE_OFFICAL_NAME = @"Galaxy Designer";
        public const string LANSALOR_PANEL_OFFICAL_NAME = @"G Panel";
        public const string JALLATEC_CONSOLE_OFFICAL_NAME = @"DConsole";
        public const string JALLATEC_PANEL_OFFICAL_NAME = @"DPanel";


        /// <summary>
        /// OEM identifiers. ALL is not a vendor and has no company, region or icon constant.
        /// DordeTro also has an OEM name here but no company, region or icon constant.
        /// </summary>
        public const string ALL_OEM_NAME = @"ALL";
        public const string EVLERIO_OEM_NAME = @"Evlerio";
        public const string SOLDEDEX_OEM_NAME = @"Soldedex";
        public const string ATLAS_OEM_NAME = @"Atlas";
        public const string VALVIZA_OEM_NAME = @"Valviza";
        public const string LAX_OEM_NAME = @"Lax";
        public const string DORDETRO_OEM_NAME = @"DordeTro";
        public const string LANSALOR_OEM_NAME = @"Lansalor";
        public const string JALLATEC_OEM_NAME = @"JallaTec";

        /// <summary>
        /// Company names do not always repeat the OEM name; JALLATEC_COMPANY_NAME, for instance, is
        /// different text. One cannot be derived from the other.
        /// </summary>
        public const string EVLERIO_COMPANY_NAME = @"Evlerio Audio Design";
        public const string SOLDEDEX_COMPANY_NAME = @"Soldedex";
        public const string ATLAS_COMPANY_NAME = @"Atlas Sound";
        public const string VALVIZA_COMPANY_NAME = @"Valviza Communications";
        public const string LAX_COMPANY_NAME = @"LAX Sounds";
        public const string LANSALOR_COMPANY_NAME = @"Lansalor";
        public const string JALLATEC_COMPANY_NAME = @"LA Audio";
        

        /// <summary>
        /// Region values use an underscore instead of a space, as in North_America. There is no
        /// region constant for Evlerio itself.
        /// </summary>
        public const string SOLDEDEX_REGION_NAME = @"China";
        public const string ATLAS_REGION_NAME = @"North_America";
        public const string VALVIZA_REGION_NAME = @"China";
        public const string LAX_REGION_NAME = @"China";
        public const string LANSALOR_REGION_NAME = @"China";
        public const string JALLATEC_REGION_NAME = @"China";

        /// <summary>
        /// Icon file names carry no folder part, only the file name and its .png extension.
        /// </summary>
        public const string EVLERIO_ICON_NAME = @"EvlerioLogo.png";
        public const string SOLDEDEX_ICON_NAME = @"SoldedexLogo.png";
        public const string ATLAS_ICON_NAME = @"AtlasLogo.png";
        public const string VALVIZA_ICON_NAME = @"ValvizaLogo.png";
        public const string LAX_ICON_NAME = @"LaxLogo.png";
        public const string LANSALOR_ICON_NAME = @"LansalorLogo.png";
        public const string JALLATEC_ICON_NAME = @"JallaTecLogo.png";
        

   
        #endregion


        #region File Name

        /// <summary>
        /// Placeholder hash made only of space characters. It is distinct from an empty string and
        /// from the FILE_HASH key below.
        /// </summary>
        public const string EMPTY_HASH = @"                                ";
        public const string FILE_HASH = @"FILE_HASH";
		public const ushort HASH_SIZE = 32;			//byte unit
        public const string NETLIST_FILE_NAME = @"NetlistData.dat";
        public const string SCHEMATIC_FILE_NAME = @"Schematic.xml";
        public const string PRESET_FILE_NAME = @"Preset.dat";
		public const string RD_PARTY_CONFIG_FILE_NAME = @"rdParty.dat";
		public const string MINI_PANEL_DATA_FILE_NAME = @"MiniPanelData.xml";
        public const string MINI_PANEL_XML_FILE_NAME = @"MiniPanel.xml";
        public const string TOUCH_PANEL_DATA_FILE_NAME = @"TouchPanelData.xml";
        public const string PC_PANEL_DATA_FILE_NAME = @"PCPanelData.xml";
        /// <summary>
        /// Holds the same text, TouchPanel.xml, as PANEL_TOUCH_XML_NAME in the config region, so
        /// the two constants name one file.
        /// </summary>
        public const string TOUCH_PANEL_XML_FILE_NAME = @"TouchPanel.xml";
        public const string PC_PANEL_XML_FILE_NAME = @"PCPanel.xml";
        public const string WEB_PANEL_XML_FILE_NAME = @"WebPanel.xml";
		public const string PANEL_APPLICATION_XML_NAME = @"PanelApplication.appxml";
        public const string SOLDEDEX_PANEL_APPLICATION_XML_NAME = @"SoldedexApplication.appxml";
        public const string LAX_PANEL_APPLICATION_XML_NAME = @"LaxApplication.appxml";
        public const string X10_1_PANEL_APPLICATION_XML_NAME = @"EvlerioX10.1_App.appxml";
        public const string ANDROID_FIRMWARE_NAME = @"AndroidApp.zip";
        #endregion


        #region Directory Path

        /// <summary>
        /// Each folder name ends with a Windows-style backslash, so a file name can be appended
        /// directly; for example, EVLERIO_IMAGE_DIR + EVLERIO_ICON_NAME gives
        /// Images\EvlerioLogo.png.
        /// </summary>
        public const string EVLERIO_SYSTEM_DATA_DIR = @"SystemData\";
        public const string EVLERIO_IMAGE_DIR = @"Images\";
        public const string EVLERIO_CURSOR_DIR = @"Cursors\";
        public const string EVLERIO_XML_DIR = @"XMLs\";
        public const string EVLERIO_SAMPLE_FILE_DIR = @"Samples\";
        public const string EVLERIO_DEFAULT_SCHEMATIC_DIR = @"DefaultSchematics\";
        public const string EVLERIO_QC_SCHEMATIC_DIR = @"QCSchematics\";
        public const string EVLERIO_BURNIN_TEST_SCHEMATIC_DIR = @"BurnInTestSchematic\";
        public const string EVLERIO_QC_LABEL_DIR = @"QCLabels\";
        public const string EVLERIO_QC_LOG_DIR = @"QCLog\";

        #endregion


        #region Evlerio Config File Configure
        public const string SYSTEM_SETTING_FILE_NAME = @"Settings.xml";
        public const string DEVICE_CONFIG_FILE_NAME = @"EvlerioDevices.xml";
        public const string DEVICE_DEFAULT_CONFIG_FILE_NAME = @"EvlerioDevices_Default.xml";
        public const string USER_CONFIG_FILE_NAME = @"EvlerioUsers.xml";
        public const string USER_DEFAULT_CONFIG_FILE_NAME = @"EvlerioUsers_Default.xml";
        /// <summary>
        /// Unlike the default file names beside them, PANEL_CONFIG_FILE_NAME and
        /// PANEL_MINI_CONFIG_FILE_NAME carry no extension.
        /// </summary>
        public const string PANEL_CONFIG_FILE_NAME = @"SystemPanel";
        public const string PANEL_DEFAULT_CONFIG_FILE_NAME = @"EvlerioPanels_Default.xml";
        public const string PANEL_MINI_CONFIG_FILE_NAME = @"SystemMiniPanel";
        public const string PANEL_MINI_DEFAULT_CONFIG_FILE_NAME = @"EvlerioMiniPanels_Default.xml";
        public const string PANEL_TOUCH_XML_NAME = @"TouchPanel.xml";
        public const string SITE_MANAGER_PROJECT_FILE_STORE = @"project_files";
        public const string STIE_MANAGER_VERSION_NOTE_SUFFIX = "_Note";
        #endregion


		#region File Name Prefix and Suffix
        /// <summary>
        /// Marks a file with a leading temp_. TEMP_FILE_SUFIX marks it with a trailing _temp
        /// instead, so the two markers are not interchangeable.
        /// </summary>
        public const string FILE_TEMP_PREFIX = "temp_";
		public const string FILE_OLD_PREFIX = "old_";

        public const string SCHEMATIC_XML_FILE_PREFIX = "Schematic_";
        /// <summary>
        /// Both device schematic prefixes hold the same text, SchematicID-, so a file name cannot
        /// be sorted into one group or the other by its prefix alone.
        /// </summary>
        public const string DEVICE_SCHEMATIC_FILE_PREFIX = "SchematicID-";
        public const string DEVICE_SCHEMATIC_COMPILE_FILE_PREFIX = "SchematicID-";
        public const string SCHEMATIC_XML_FILE_SUFIX = ".sxml";
        public const string SCHEMATIC_XML_COMPILED_FILE_SUFIX = ".compiled";
        
        public const string PRESET_XML_FILE_PREFIX = "Preset_";
        public const string PRESET_XML_FILE_SUFIX = ".psxml";
		/// <summary>
		/// These flag pairs have opposite sense. PRESET_ENABLE is 0x00 and PRESET_DISABLE is 0xFF,
		/// while for relays 0xFF means mute and 0x00 means no mute. The same byte therefore reads
		/// differently depending on which pair applies.
		/// </summary>
		public const byte PRESET_ENABLE = 0x00;
        public const byte PRESET_DISABLE = 0xFF;
        public const byte PRESET_RELAY_MUTE = 0xFF;
        public const byte PRESET_RELAY_NOMUTE = 0x00;
        /// <summary>
        /// The int value -1 marks disabled preset data; it lies outside any non-negative data
        /// range.
        /// </summary>
        public const int PRESET_DISABLE_DATA = -1;
        /// <summary>
        /// PRESET_DATA_FLAG_OFFSET, at 512, has the same value as EVLERIO_PRESET_SEGMENT_SIZE;
        /// PRESET_DATA_VALUE_OFFSET is 4096. The name and ID limits are both 32.
        /// </summary>
        public const int PRESET_DATA_FLAG_OFFSET = 512;
        public const int PRESET_DATA_VALUE_OFFSET = 4096;
        public const int PRESET_DATA_MAX_NAME = 32;
        public const int PRESET_DATA_MAX_ID = 32;

        public const string USER_DSP_SCHEMATIC_XML_FILE_PREFIX = "UserDSPSchematic_";
        public const string USER_DSP_SCHEMATIC_XML_FILE_SUFIX = ".uxml";
        /// <summary>
        /// Panel and mini panel files share the .pxml suffix and differ only by prefix. A check for
        /// Panel_ does not match PanelMini_ names, because only the first prefix has an underscore
        /// straight after Panel.
        /// </summary>
        public const string PANEL_XML_FILE_PREFIX = "Panel_";
        public const string PANEL_XML_FILE_SUFIX = ".pxml";
        public const string PANEL_LIST_XML_FILE_SUFIX = ".xml";
        public const string PANEL_MINI_XML_FILE_PREFIX = "PanelMini_";
        public const string PANEL_MINI_XML_FILE_SUFIX = ".pxml";
        public const string PANEL_MINI_LIST_XML_FILE_SUFIX = ".xml";

        public const string TEMP_FILE_SUFIX = "_temp";
        
		/// <summary>
		/// NULL_CHAR (0x00) and EMPTY_CHAR (0xFD) are different values, so an empty slot can be
		/// told apart from a zero character.
		/// </summary>
		public const char NULL_CHAR = (char)0x00;
        public const char EMPTY_CHAR = (char)0xFD;

        /// <summary>
        /// Boolean text is stored in upper case as TRUE and FALSE.
        /// </summary>
        public const string BOOLEAN_TRUE = @"TRUE";
        public const string BOOLEAN_FALSE = @"FALSE";
        #endregion


        #region XML Node Content
        public const string NULL_NAME_DISPLAY = @"";
        public const bool SNAP_TO_GRID = true;
        /// <summary>
        /// Grid spacing of 10 units; it applies together with SNAP_TO_GRID, which is set to true.
        /// </summary>
        public const int SNAP_TO_GRID_STEP = 10;
        #endregion


        #region Evlerio Neuconsole DSP
        public const string NEUCONSOLE_VIRTUAL_DEVICE_NAME = @"NeuConsoleControl";
        public const string NEUCONSOLE_DUMMY_VIRTUAL_DEVICE_NAME = @"DummyVirtual";
        /// <summary>
        /// Fixed module IDs for the analog input (3) and analog output (4) modules.
        /// </summary>
        public const ushort DSP_ANALOG_INPUT_MODULE_ID = 3;
        public const ushort DSP_ANALOG_OUTPUT_MODULE_ID = 4;
        /// <summary>
        /// User-defined module IDs sit at the top of the ushort range, 65534 down to 65532, just
        /// under ushort.MaxValue (65535). They lie well above DSP_NETLIST_MAX_PERM_MODULE_ID
        /// (32760).
        /// </summary>
        public const ushort DSP_USER_DEFINED_INPUT_MODULE_ID = 65534;
        public const ushort DSP_USER_DEFINED_OUTPUT_MODULE_ID = 65533;
        public const ushort DSP_USER_DEFINED_DSP_MODULE_ID = 65532;
        /// <summary>
        /// Eight characters long, the same as X_MAX_MODULE_NAME_LENGTH; SYSTEM_0, ANALOG_0 and
        /// CPU____0 below also fill exactly eight characters.
        /// </summary>
        public const string DSP_USER_MODULE_NAME_DEFINITION = "USERDSP0";
        /// <summary>
        /// 0xFF is 255, which lies above DSP_MODULE_MAX_CHANNEL (250) and so outside the ordinary
        /// channel numbers.
        /// </summary>
        public const int DSP_MODULE_PARAM_CHANNEL = 0xFF;
        public const int DSP_MODULE_MAX_CHANNEL = 250;

        public const int DSP_NETLIST_MAX_MODULE = 510;
        public const int DSP_NETLIST_MAX_PERM_MODULE_ID = 32760;
        public const int DSP_NETLIST_MAX_DYNAMIC_MODULE_ID = 510;
        public const int DSP_NETLIST_MAX_NUMBER_DATA_INDEX = 4096;
        public const int DSP_NETLIST_MAX_CHANNEL_INDEX = 0xFF;
        public const int DSP_NETLIST_MAX_AUX_INDEX = 0xFF;
        public const int DSP_NETLIST_MAX_PARAM_INDEX = 64;
        
        /// <summary>
        /// This starts a derived chain. 510 + 1 gives 511 for the system module, 511 + 2 gives 513
        /// for the hardware base, and 513 + 1 gives 514 for the CPU, so 512 is left unassigned. All
        /// three sit above the dynamic module limit and shift together if
        /// DSP_NETLIST_MAX_DYNAMIC_MODULE_ID changes.
        /// </summary>
        public const int EVLERIO_SYSTEM_MODULE_DYNAMIC_ID = DSP_NETLIST_MAX_DYNAMIC_MODULE_ID + 1;
        /// <summary>
        /// Permanent IDs run the other way: CPU is 1, hardware is 2 and system is 3.
        /// </summary>
        public const int EVLERIO_SYSTEM_MODULE_PERMANENT_ID = 3;
        public const string EVLERIO_SYSTEM_MODULE_NAME = @"SYSTEM_0";

        public const int EVLERIO_HARDWARE_MODULE_BASE_DYNAMIC_ID = EVLERIO_SYSTEM_MODULE_DYNAMIC_ID + 2;
        public const int EVLERIO_HARDWARE_MODULE_BASE_PERMANENT_ID = 2;
        public const string EVLERIO_HARDWARE_MODULE_NAME = @"ANALOG_0";

        public const int EVLERIO_CPU_MODULE_DYNAMIC_ID = EVLERIO_HARDWARE_MODULE_BASE_DYNAMIC_ID + 1;
        public const int EVLERIO_CPU_MODULE_PERMANENT_ID = 1;
        public const string EVLERIO_CPU_MODULE_NAME = @"CPU____0";
        #endregion


        #region Resource Dictionary Item Style Key
        public const string SYSTEM_FOCUS_STYLE = @"TreeViewItemFocusVisual";
        #endregion


        #region USB HID Type

        /// <summary>
        /// Firmware target codes 0, 1 and 2, for digital, analog and front panel.
        /// </summary>
        public const byte EVLERIO_DIGITAL_FIRMWARE = 0x00;
        public const byte EVLERIO_ANALOG_FIRMWARE = 0x01;
        public const byte EVLERIO_FRONTPANEL_FIRMWARE = 0x02;

        #endregion


        #region Evlerio Firmware Package Size

        /// <summary>
        /// Segment sizes in bytes per transfer kind. Zip firmware and generic files use 4096-byte
        /// segments; netlists and mini panel data use 1024; the rest use 512.
        /// </summary>
        public const int EVLERIO_FIRMWARE_SEGMENT_SIZE = 512;//0x200
        public const int EVLERIO_ZIP_FIRMWARE_SEGMENT_SIZE = 4096;
        public const int EVLERIO_NETLIST_SEGMENT_SIZE = 1024;//0x400
        public const int EVLERIO_SCHEMATIC_SEGMENT_SIZE = 512;//0x200
        public const int EVLERIO_FILE_SEGMENT_SIZE = 4096;//0x1000
        public const int EVLERIO_PRESET_SEGMENT_SIZE = 512;//0x200
        public const int EVLERIO_3RD_PARTY_CONFIG_SEGMENT_SIZE = 512;//0x200
        /// <summary>
        /// Limits of 100 third-party configs, and for the mini panel 240 controls, 30 devices and
        /// 64 bytes of data.
        /// </summary>
        public const int EVLERIO_3RD_PARTY_CONFIG_MAX = 100;
        public const int EVLERIO_PANEL_MINI_SEGMENT_SIZE = 1024;//0x400
        public const int EVLERIO_PANEL_MINI_MAX_CONTROL = 240;
        public const int EVLERIO_PANEL_MINI_MAX_DEVICE = 30;
        public const int EVLERIO_PANEL_MINI_DATA_SIZE = 64;

        #endregion


        #region Device Live Status

        /// <summary>
        /// FLASH_ON/OFF and MUTE_ON/OFF are 1 and 0 values, not masks. The *_BIT constants are six
        /// distinct single-bit masks from 0x01 to 0x20; a status byte of 0x06, for example, has
        /// flash (0x02) and mute (0x04) set and busy (0x01) clear.
        /// </summary>
        public const byte EVLERIO_DEVICE_FLASH_ON = 0x01;
        public const byte EVLERIO_DEVICE_FLASH_OFF = 0x00;
        public const byte EVLERIO_DEVICE_MUTE_ON = 0x01;
        public const byte EVLERIO_DEVICE_MUTE_OFF = 0x00;
        public const byte EVLERIO_DEVICE_BUSY_BIT = 0x01;
        public const byte EVLERIO_DEVICE_FLASH_BIT = 0x02;
        public const byte EVLERIO_DEVICE_MUTE_BIT = 0x04;
        public const byte EVLERIO_DEVICE_OVERHEAD_BIT = 0x08;
        public const byte EVLERIO_DEVICE_DSP_ERROR_BIT = 0x10;
        public const byte EVLERIO_DEVICE_RTC_ERROR_BIT = 0x20;
        #endregion


        #region SpinUI Hardware Bundle size

        /// <summary>
        /// Six bytes for a MAC address and four for an IPv4 address.
        /// </summary>
        public const int X_MAC_ADDRESS_SIZE = 6;
		public const int X_IP_ADDRESS_SIZE = 4;
        public const int X_MAX_PASSWORD_LENGTH = 8;					
        public const int X_MAX_DEVICEID_LENGTH = 20;					
        public const int X_MAX_ANALOG_INFO = 2;
        public const int X_MAX_FRONTPANEL_INFO = 2;					
        public const int X_MAX_3RD_PARTY_NAME_LENGTH = 32;

        #endregion


        #region Netlist Bundle size

        /// <summary>
        /// 0x010000 is 65,536 bytes, which is 64 segments of EVLERIO_NETLIST_SEGMENT_SIZE (1024).
        /// 0x040000 is 262,144 bytes, which is 512 schematic segments of 512.
        /// </summary>
        public const int X_MAX_NETLIST_SIZE = 0x010000;			//64KB
        public const int X_MAX_SCHEMATIC_SIZE = 0x040000;		//256KB
        /// <summary>
        /// 0x5200 is 20,992 bytes, that is 20 × 1024 + 512, the same value as
        /// NETLIST_PRESET_ARRAY_SIZE, so the two limits must be changed together.
        /// </summary>
        public const int X_MAX_PRESET_SIZE = 0x5200;			//20KByte + 512 Byte

        /// <summary>
        /// In decimal, 0xFFE is 4094 parameters, 0x400 is 1024 meter parameters and 0xFFC is 4092
        /// array entries.
        /// </summary>
        public const int X_MAX_NETLIST_PARAM = 0xFFE;					
        public const int X_MAX_NETLIST_METER_PARAM = 0x400;
        public const int X_MAX_NETLIST_ARRAY_SIZE = 0xFFC;	

        public const int X_MAX_COMPONENT_TYPE1_IO_PINS = 0x10;		
        public const int X_MAX_COMPONENT_TYPE2_IO_PINS = 0x10;		
        public const int X_MAX_INGROUP_TYPE1_IO_PINS = 0x01;		
        public const int X_MAX_INGROUP_TYPE2_IO_PINS = 0x01;		
        public const int X_MAX_OUTGROUP_TYPE1_IO_PINS = 0x01;		
        public const int X_MAX_OUTGROUP_TYPE2_IO_PINS = 0x01;		
        /// <summary>
        /// Up to 32 input groups, 32 output groups and 32 groups in total.
        /// </summary>
        public const int X_MAX_INGROUP= 0x20;							
        public const int X_MAX_OUTGROUP = 0x20;							
        public const int X_MAX_GROUP = 0x20;							
        public const int X_MAX_MODULE_IO_PINS = 0x20;     //32
        public const int X_MAX_MODULE_NAME_LENGTH = 0x08;				
        /// <summary>
        /// 0x46 is 70. X_CURRENT_PRESET_ID holds the same value, 70, as X_MAX_DEVICE_PRESET.
        /// </summary>
        public const int X_MAX_DEVICE_PRESET = 0x46;					
        public const int X_CURRENT_PRESET_ID = 0x46;                    

        #endregion Netlist Bundle size


#region DSP mips

		/// <summary>
		/// These are fractions of DSP capacity, not percentages as written: 0.08 is 8 percent base
		/// load and 0.05 is 5 percent headroom.
		/// </summary>
		public const double X_SYSTEM_DSP_BASE_MIPS_PERCENT = 0.08;
		public const double X_SYSTEM_DSP_HEADROOM_MIPS_PERCENT = 0.05;
#endregion DSP mips


		#region Firmware Upgrade Files Size

		/// <summary>
		/// The success codes differ: an upgrade reports 0xFF, while the DSP reports 0x01.
		/// </summary>
		public const byte    UPGRADE_OK						= (byte)0xFF;
        public const byte    DSP_OK							= (byte)0x01;
        public const int X_MAX_NAME_SIZE = 32;
		public const int X_MAX_LABEL_SIZE = 256;
        /// <summary>
        /// Names need at least one character, while link labels and control names may be empty
        /// (minimum 0).
        /// </summary>
        public const int X_MIN_NAME_SIZE = 1;					
        public const int X_MIN_LINK_LABEL_NAME_SIZE = 0;		
        public const int X_MIN_CONTRIL_NAME_SIZE = 0;			
        public const int X_MAX_FILE_FULL_NAME_SIZE = 120;		
        public const int IO_BUFFER_DM_SIZE = 64;				
        public const int NETLIST_BINARY_SIZE = 4096;			
		public const int NETLIST_MODULE_ID_ARRAY_SIZE = 1024;	
		public const int NETLIST_PARAM_ARRAY_SIZE = 8192;		
		public const int NETLIST_INITIAL_ARRAY_SIZE	= 16384;	
        public const int NETLIST_MODULE_TYPE_ARRAY_SIZE = 4096; 
        public const int NETLIST_MODULE_NAME_ARRAY_SIZE = 4096; 
		public const int NETLIST_PRESET_ARRAY_SIZE = 20992;
        public const int NETLIST_DANTE_ARRAY_SIZE = 1024;
		public const int RD_PARTY_CONFIG_SIZE = 8192;			
		public const int DANTE_CHANNEL_CONFIG_SIZE = 64;		
		public const int DANTE_MAX_NUM_OF_CHANNEL = 16;			
		/// <summary>
		/// 65,500 bytes, just under the 65,535 that fits in an unsigned 16-bit length.
		/// </summary>
		public const int MAX_EVLERIO_CPU_MESSAGE_SIZE = 65500;	
		/// <summary>
		/// Firmware images are accepted between 14 and 2,101,262 bytes in size.
		/// </summary>
		public const int FIRMWARE_IMAGE_MAX_SIZE = 2101262;			
		public const int FIRMWARE_IMAGE_MIN_SIZE = 14;			
		public const int USB_PORT_BUFFER_SIZE = 16384;			
        public const int MAX_CONTROL_LINK = 32;

        #endregion

        #region Firmware Backup Update
        /// <summary>
        /// Keeps at most five backup versions, marked with the _backup_ suffix.
        /// </summary>
        public const int MAX_BACKUP_VERSION = 5;
    

        public const string BACKUP_SUFFIX = "_backup_";
        #endregion

        #region OEM FW TYPE
        /// <summary>
        /// Firmware type keys: an Android zip, plus a Neutrino image or zip.
        /// </summary>
        public const string FWTYPE_ANDROID_ZIP = "Android_zip";
        public const string FWTYPE_NEUTRINO_IMG = "Neutrino_img";
        public const string FWTYPE_NEUTRINO_ZIP = "Neutrino_zip";
        #endregion OEM FW TYPE

        #region Evlerio Color

        /// <summary>
        /// Default component colours, given as named colour strings: black fill with lime text.
        /// </summary>
        public const string X_COMP_DEFAULT_COLOR = "Black";
        public const string X_COMP_DEFAULT_TEXT_COLOR = "Lime";


        #endregion


        #region Atlas Color

        /// <summary>
        /// Atlas uses its own defaults, blue with white text, in place of the Evlerio colours
        /// above.
        /// </summary>
        public const string X_ATLAS_DEFAULT_COLOR = "Blue";
        public const string X_ATLAS_DEAFULT_TEXT_COLOR = "White";
        #endregion
    }
}
