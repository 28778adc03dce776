/*
 * Reads a device description from the attributes of one XML element after the manufacturer-level
 * load, then serves each value through a plain getter. LoadXML returns the base error code
 * untouched and adds none of its own; a numeric attribute that fails to parse raises an exception
 * instead. Absent or empty numeric attributes leave their fields at the initializer, while most
 * flags are true only for the exact text TRUE. As a last step, a non-zero boot ID is used to look
 * up the device model through ComponentLibraryManager and copy its CPU firmware version as the
 * minimum firmware version.
 */
using System;
using System.Xml.XPath;
using Evlerio.ObjectID;

namespace Evlerio.EvlerioComponentDefinition
{
	public class DeviceDefinition : ManufacturerDefinition
	{
		/// <summary>
		/// Attribute names read by LoadXML; they must match the XML exactly, since GetAttribute
		/// compares names case-sensitively and is called here with no namespace.
		/// </summary>
		private	const	string	DEVICE_BOOT_ID						= "BOOT_ID";
		private	const	string	DEVICE_CHILD_CONTAINER_TEMPLATE		= "CHILD_CONTAINER_TEMPLATE";
		private	const	string	DEVICE_NUM_IN						= "NUM_IN";
		private	const	string	DEVICE_NUM_OUT						= "NUM_OUT";
		private	const	string	DEVICE_NUM_NETWORK_IN				= "NUM_NET_IN";
		private	const	string	DEVICE_NUM_NETWORK_OUT				= "NUM_NET_OUT";
		private	const	string	DEVICE_NUM_LOGIC_IN					= "NUM_LOG_IN";
		private	const	string	DEVICE_NUM_LOGIC_OUT				= "NUM_LOG_OUT";
		private	const	string	DEVICE_MIPS							= "MAX_MIPS";
		private	const	string	DEVICE_MAX_DM						= "MAX_DM";
		private	const	string	DEVICE_MAX_PM						= "MAX_PM";
		private	const	string	DEVICE_MAX_EM						= "MAX_EM";
		private	const	string	DEVICE_SAMPLE_96					= "SAMPLE_RATE_96K";
		private	const	string	DEVICE_SAMPLE_48					= "SAMPLE_RATE_48K";
		private	const	string	DEVICE_MAX_IO						= "MAX_IO";
		private	const	string	DEVICE_MAX_NETWORK_IO				= "MAX_NETWORK_IO";
		private	const	string	DEVICE_MAX_RESERVED_IO				= "MAX_RESERVED_IO";
		private	const	string	DEVICE_MAX_LOGIC_IO					= "MAX_LOGIC_IO";

		private	const	string	DEVICE_MAX_HW_CHANNEL				= "MAX_HW_CHNL";
		private	const	string	DEVICE_HW_MOD_ID					= "HW_MOD_ID";
		private	const	string	DEVICE_HW_MOD_DEF					= "HW_MOD_DEF";
		private	const	string	DEVICE_HW_PANEL						= "HW_PANEL_NAME";
		
		private	const	string	DEVICE_MAX_SYS_CHANNEL				= "MAX_SYS_CHNL";
		private	const	string	DEVICE_SYS_MOD_ID					= "SYS_MOD_ID";
		private	const	string	DEVICE_SYS_MOD_DEF					= "SYS_MOD_DEF";
		private	const	string	DEVICE_SYS_PANEL					= "SYS_PANEL_NAME";
		
		private	const	string	DEVICE_MAX_CPU_CHANNEL				= "MAX_CPU_CHNL";
		private	const	string	DEVICE_CPU_MOD_ID					= "CPU_MOD_ID";
		private	const	string	DEVICE_CPU_MOD_DEF					= "CPU_MOD_DEF";
		private	const	string	DEVICE_CPU_PANEL					= "CPU_PANEL_NAME";
	
		private	const	string	DEVICE_ONLINE_CHECK_SCHEMATIC		= "ONLINE_CHECK_SCHEMATIC";
		private	const	string	DEVICE_ONLINE_CHECK_MINI_PANEL		= "ONLINE_CHECK_MINI";
		private	const	string	DEVICE_ONLINE_CHECK_TOUCH_PANEL		= "ONLINE_CHECK_TOUCH";
		private	const	string	DEVICE_ONLINE_CHECK_CLOCK			= "ONLINE_CHECK_CLOCK";
		private	const	string	DEVICE_DANTE						= "DANTE";
		private	const	string	DEVICE_NEED_INITIALIZATION			= "DEVICE_NEED_INITIALIZATION";
		private	const	string	DEVICE_FIXED_ARCHITECTURE			= "FIXED_ARCHITECTURE";
		private	const	string	DEVICE_CHILD_DRAG_TYPE				= "DEVICE_CHILD_DRAG_TYPE";
		private	const	string	DEVICE_MIN_FIRMWARE_VERSION			= "MIN_FIRMWARE_VERSION";

		private	const	string	DEVICE_MODEL_BASE_NAME				= "MODEL_BASE_NAME";
		
		private	const	string	DEVICE_HIDE_MIPS					= "HIDE_MIPS";

		private	const	string	DEVICE_SUPPORT_CLEAR_ALL_USER_DATA	= "SUPPORT_CLEAR_ALL_USER_DATA";
		private	const	string	DEVICE_SUPPORT_MUTE					= "SUPPORT_MUTE";
		private	const	string	DEVICE_SUPPORT_FLASH				= "SUPPORT_FLASH";
		private	const	string	DEVICE_SUPPORT_FWUPGRADE			= "SUPPORT_FWUPGRADE";
		private	const	string	DEVICE_SUPPORT_FWTYPE				= "SUPPORT_FWTYPE";
		private	const	string	DEVICE_SUPPORT_SET_NETWORK			= "SUPPORT_SET_NETWORK";
		private	const	string	DEVICE_SUPPORT_NETWORK_TEST			= "SUPPORT_NETWORK_TEST";
		private	const	string	DEVICE_SUPPORT_SET_NAME				= "SUPPORT_SET_NAME";
		private	const	string	DEVICE_SUPPORT_PASSWORD				= "SUPPORT_PASSWORD";
		private	const	string	DEVICE_SUPPORT_REMOTE_RESET			= "SUPPORT_REMOTE_RESET";

		/// <summary>
		/// Numeric fields keep their initializer until LoadXML finds a non-empty attribute for
		/// them, so a second LoadXML on the same object keeps values from the first load wherever
		/// the second element omits the attribute.
		/// </summary>
		private	ushort	_bootID;
		private	string	_childContainerTemplate;
		private ushort	_numIn;
		private	ushort	_numOut;
		private ushort	_numNetIn;
		private ushort	_numNetOut;
		private ushort	_numLogIn;
		private ushort	_numLogOut;
		private	uint	_mips;
		private	uint	_max_dm;
		private	uint	_max_pm;
		private	uint	_max_em;
		private	bool	_sample96K;
		/// <summary>
		/// 48 kHz defaults to supported; only a present SAMPLE_RATE_48K attribute whose text is not
		/// exactly TRUE turns it off, so TRUE keeps it on and true or FALSE turns it off.
		/// </summary>
		private	bool	_sample48K			=	true;
		
		/// <summary>
		/// Stays 8 when MAX_IO is absent or empty.
		/// </summary>
		private	ushort	_maxIO				=	8;
		/// <summary>
		/// Filled from the MAX_NETWORK_IO attribute.
		/// </summary>
		private	ushort	_matalveToIO;
		private	ushort	_maxReservedIO;
		private	ushort	_maxLogicIO;
		
		private ushort	_maxHWChannel;
		/// <summary>
		/// The three module IDs keep these defaults when their attributes are absent, but LoadXML
		/// parses those attributes as decimal, so an XML value equal to the 0x201 default is
		/// written 513, 0x1FF is 511 and 0x202 is 514.
		/// </summary>
		private ushort	_hwModID			=	0x201;
		private	ushort	_hwModDef;
		private	string	_hwPanelName;

		private ushort	_maxSysChannel;
		private ushort	_sysModID			=	0x1FF;
		private ushort	_sysModDef;
		private	string	_sysPanelName;

		private ushort	_maxCpuChannel;
		private ushort	_cpuModID			=	0x202;
		private ushort	_cpuModDef;
		private string	_cpuPanelName;
		
		/// <summary>
		/// These flags, unlike the numeric fields, are rewritten on every LoadXML: true only when
		/// the attribute text is exactly TRUE, false when it is absent or holds any other text.
		/// </summary>
		private	bool	_onlineCheckSchematic;
		private	bool	_onlineCheckMiniPanel;
		private	bool	_onlineCheckTouchPanel;
		private	bool	_onlineCheckClock;

		private	bool	_needInitialization;
		private	bool	_hasDante;
		private	bool	_fixedArchitecture;
		private	string	_childDragType;
		private string	_modelBaseName;
		
		private bool	_hideMips;
		private	bool	_supportClearAllUserData;
		private	bool	_supportFlash;
		private	bool	_supportMute;
		private bool	_supportFWUpgrade;
		private	bool	_supportSetNetwork;
		private	bool	_supportNetworkTest;
		private	bool	_supportSetName;
		private	bool	_supportPassword;
		private	bool	_supportRemoteReset;
		private	string	_supportFWType;
		/// <summary>
		/// Not read from this element; taken from the matching device model's CPU firmware version
		/// at the end of LoadXML, and null on a fresh object when the boot ID is 0 or no model
		/// matches.
		/// </summary>
		private	string	_minFirmwareVersion;

		public DeviceDefinition() : base()
		{
		}

		/// <summary>
		/// Base attributes load first, then this element's own, then the firmware lookup, which
		/// must come last because it reads _bootID. Convert.ToUInt16 and Convert.ToUInt32 throw
		/// FormatException for text such as 0x08 and OverflowException past the type range, such as
		/// 70000 for a ushort, so a bad attribute stops the load with the fields read before it
		/// already set.
		/// </summary>
		public override uint LoadXML(XPathNavigator nav)
		{	
			string	attribute;
			uint	error = base.LoadXML(nav);

			attribute = nav.GetAttribute(DEVICE_BOOT_ID,string.Empty);
			// XPathNavigator.GetAttribute returns an empty string for a missing attribute, so the
			// empty test is what skips absent attributes.
			if (attribute != null && attribute != "")
			{
				// Boot ID is the only number here parsed as hexadecimal: 1A gives 26 and 0201
				// gives 513, while every other number below is decimal.
				_bootID = Convert.ToUInt16(attribute,16);
			}
			// String attributes are stored as returned, so a missing one becomes an empty string
			// rather than null.
			_childContainerTemplate = nav.GetAttribute(DEVICE_CHILD_CONTAINER_TEMPLATE,string.Empty);
			
			attribute = nav.GetAttribute(DEVICE_NUM_IN,string.Empty);
			if (attribute != null && attribute != "")
			{
				_numIn = Convert.ToUInt16(attribute);
			}

			attribute = nav.GetAttribute(DEVICE_NUM_OUT,string.Empty);
			if (attribute != null && attribute != "")
			{
				_numOut = Convert.ToUInt16(attribute);
			}

			attribute = nav.GetAttribute(DEVICE_NUM_NETWORK_IN,string.Empty);
			if (attribute != null && attribute != "")
			{
				_numNetIn = Convert.ToUInt16(attribute);
			}

			attribute = nav.GetAttribute(DEVICE_NUM_NETWORK_OUT,string.Empty);
			if (attribute != null && attribute != "")
			{
				_numNetOut = Convert.ToUInt16(attribute);
			}

			attribute = nav.GetAttribute(DEVICE_NUM_LOGIC_IN,string.Empty);
			if (attribute != null && attribute != "")
			{
				_numLogIn = Convert.ToUInt16(attribute);
			}

			attribute = nav.GetAttribute(DEVICE_NUM_LOGIC_OUT,string.Empty);
			if (attribute != null && attribute != "")
			{
				_numLogOut = Convert.ToUInt16(attribute);
			}
			
			attribute = nav.GetAttribute(DEVICE_MIPS,string.Empty);
			if (attribute != null && attribute != "")
			{
				// MIPS and the three memory limits are unsigned 32-bit, accepting up to
				// 4294967295.
				_mips = Convert.ToUInt32(attribute);
			}
			
			attribute = nav.GetAttribute(DEVICE_MAX_DM,string.Empty);
			if (attribute != null && attribute != "")
			{
				_max_dm = Convert.ToUInt32(attribute);
			}
			
			attribute = nav.GetAttribute(DEVICE_MAX_PM,string.Empty);
			if (attribute != null && attribute != "")
			{
				_max_pm = Convert.ToUInt32(attribute);
			}			
			
			attribute = nav.GetAttribute(DEVICE_MAX_EM,string.Empty);
			if (attribute != null && attribute != "")
			{
				_max_em = Convert.ToUInt32(attribute);
			}		

			// The sample-rate flags change only when their attribute is present, so 48 kHz stays
			// true and 96 kHz stays false when the attributes are missing; both can end up true.
			attribute = nav.GetAttribute(DEVICE_SAMPLE_48,string.Empty);
			if (attribute != null && attribute != "")
			{
				_sample48K = (attribute != null && attribute == "TRUE");
			}	
			
			attribute = nav.GetAttribute(DEVICE_SAMPLE_96,string.Empty);
			if (attribute != null && attribute != "")
			{
				_sample96K = (attribute != null && attribute == "TRUE");
			}	
			
			attribute = nav.GetAttribute(DEVICE_MAX_IO,string.Empty);
			if (attribute != null && attribute != "")
			{
				_maxIO = Convert.ToUInt16(attribute);
			}			
			
			attribute = nav.GetAttribute(DEVICE_MAX_NETWORK_IO,string.Empty);
			if (attribute != null && attribute != "")
			{
				_matalveToIO = Convert.ToUInt16(attribute);
			}	
			
			attribute = nav.GetAttribute(DEVICE_MAX_RESERVED_IO,string.Empty);
			if (attribute != null && attribute != "")
			{
				_maxReservedIO = Convert.ToUInt16(attribute);
			}			
			
			attribute = nav.GetAttribute(DEVICE_MAX_LOGIC_IO,string.Empty);
			if (attribute != null && attribute != "")
			{
				_maxLogicIO = Convert.ToUInt16(attribute);
			}
			
			attribute = nav.GetAttribute(DEVICE_MAX_HW_CHANNEL,string.Empty);
			if (attribute != null && attribute != "")
			{
				_maxHWChannel = Convert.ToUInt16(attribute);
			}
			
			attribute = nav.GetAttribute(DEVICE_HW_MOD_ID,string.Empty);
			if (attribute != null && attribute != "")
			{
				// Decimal parse into a field whose default is written in hex, as noted at the
				// field.
				_hwModID = Convert.ToUInt16(attribute);
			}
			
			attribute = nav.GetAttribute(DEVICE_HW_MOD_DEF,string.Empty);
			if (attribute != null && attribute != "")
			{
				_hwModDef = Convert.ToUInt16(attribute);
			}
			
			// Each panel name is read after its channel group's numeric attributes and is an empty
			// string when missing.
			_hwPanelName = nav.GetAttribute(DEVICE_HW_PANEL,string.Empty);
			
			
			attribute = nav.GetAttribute(DEVICE_MAX_SYS_CHANNEL,string.Empty);
			if (attribute != null && attribute != "")
			{
				_maxSysChannel = Convert.ToUInt16(attribute);
			}
			
			attribute = nav.GetAttribute(DEVICE_SYS_MOD_ID,string.Empty);
			if (attribute != null && attribute != "")
			{
				_sysModID = Convert.ToUInt16(attribute);
			}
			
			attribute = nav.GetAttribute(DEVICE_SYS_MOD_DEF,string.Empty);
			if (attribute != null && attribute != "")
			{
				_sysModDef = Convert.ToUInt16(attribute);
			}
			
			_sysPanelName = nav.GetAttribute(DEVICE_SYS_PANEL,string.Empty);
			
			
			attribute = nav.GetAttribute(DEVICE_MAX_CPU_CHANNEL,string.Empty);
			if (attribute != null && attribute != "")
			{
				_maxCpuChannel = Convert.ToUInt16(attribute);
			}
			
			attribute = nav.GetAttribute(DEVICE_CPU_MOD_ID,string.Empty);
			if (attribute != null && attribute != "")
			{
				_cpuModID = Convert.ToUInt16(attribute);
			}
			
			attribute = nav.GetAttribute(DEVICE_CPU_MOD_DEF,string.Empty);
			if (attribute != null && attribute != "")
			{
				_cpuModDef = Convert.ToUInt16(attribute);
			}
			
			_cpuPanelName = nav.GetAttribute(DEVICE_CPU_PANEL,string.Empty);

			// From here each flag is assigned unconditionally, so a missing attribute resets it to
			// false even after an earlier load set it.
			attribute = nav.GetAttribute(DEVICE_ONLINE_CHECK_SCHEMATIC,string.Empty);
			_onlineCheckSchematic = (attribute == "TRUE");
			
			attribute = nav.GetAttribute(DEVICE_ONLINE_CHECK_MINI_PANEL,string.Empty);
			_onlineCheckMiniPanel = (attribute == "TRUE");
			
			attribute = nav.GetAttribute(DEVICE_ONLINE_CHECK_TOUCH_PANEL,string.Empty);
			_onlineCheckTouchPanel = (attribute == "TRUE");
			
			attribute = nav.GetAttribute(DEVICE_ONLINE_CHECK_CLOCK,string.Empty);
			_onlineCheckClock = (attribute == "TRUE");

			attribute = nav.GetAttribute(DEVICE_NEED_INITIALIZATION,string.Empty);
			_needInitialization = (attribute == "TRUE");
			
			attribute = nav.GetAttribute(DEVICE_FIXED_ARCHITECTURE,string.Empty);
			_fixedArchitecture = (attribute == "TRUE");
			
			attribute = nav.GetAttribute(DEVICE_DANTE,string.Empty);
			_hasDante = (attribute == "TRUE");
			
			_childDragType = nav.GetAttribute(DEVICE_CHILD_DRAG_TYPE,string.Empty);
			_modelBaseName = nav.GetAttribute(DEVICE_MODEL_BASE_NAME,string.Empty);
			
			attribute = nav.GetAttribute(DEVICE_SUPPORT_CLEAR_ALL_USER_DATA,string.Empty);
			_supportClearAllUserData = (attribute == "TRUE");

			attribute = nav.GetAttribute(DEVICE_SUPPORT_FLASH,string.Empty);
			_supportFlash = (attribute == "TRUE");
			
			attribute = nav.GetAttribute(DEVICE_SUPPORT_MUTE,string.Empty);
			_supportMute = (attribute == "TRUE");

			attribute = nav.GetAttribute(DEVICE_SUPPORT_FWUPGRADE,string.Empty);
			_supportFWUpgrade = (attribute == "TRUE");

			attribute = nav.GetAttribute(DEVICE_SUPPORT_SET_NETWORK,string.Empty);
			_supportSetNetwork = (attribute == "TRUE");
			
			attribute = nav.GetAttribute(DEVICE_SUPPORT_NETWORK_TEST,string.Empty);
			_supportNetworkTest = (attribute == "TRUE");

			attribute = nav.GetAttribute(DEVICE_SUPPORT_SET_NAME,string.Empty);
			_supportSetName = (attribute == "TRUE");

			attribute = nav.GetAttribute(DEVICE_SUPPORT_PASSWORD,string.Empty);
			_supportPassword = (attribute == "TRUE");

			attribute = nav.GetAttribute(DEVICE_SUPPORT_REMOTE_RESET,string.Empty);
			_supportRemoteReset = (attribute == "TRUE");

			// Firmware type is kept as raw text, not compared with TRUE.
			_supportFWType = nav.GetAttribute(DEVICE_SUPPORT_FWTYPE,string.Empty);

			attribute = nav.GetAttribute(DEVICE_HIDE_MIPS,string.Empty);
			_hideMips = (attribute == "TRUE");

			// Zero means BOOT_ID was absent or parsed to 0, and then no model lookup is made.
			if (_bootID != 0)
			{
				// The device model library has to hold this boot ID before this runs; otherwise
				// dmd is null and the minimum firmware version keeps its previous value.
				DeviceModelDefinition dmd = ComponentLibraryManager.GetDeviceModelDefinition(_bootID);
				if (dmd != null)
				{
					_minFirmwareVersion = dmd.GetCPUFirmwareVersion();
				}
			}
			
			return error;
		}

		/// <summary>
		/// Getters return what the last LoadXML stored, with no conversion; before any load they
		/// return the initializers, such as 8 from GetDeviceMaxIO and 0x201 from GetDeviceHWModID.
		/// </summary>
		public string GetChildContainerTemplate() {return _childContainerTemplate;}
		
		public ushort GetDeviceNumIn() {return _numIn;}
		public ushort GetDeviceNumOut() {return _numOut;}
		
		public ushort GetDeviceNumNetIn() {return _numNetIn;}
		public ushort GetDeviceNumNetOut() {return _numNetOut;}
		
		public ushort GetDeviceNumLogIn() {return _numLogIn;}
		public ushort GetDeviceNumLogOut() {return _numLogOut;}
		
		public uint GetDeviceMIPS() {return _mips;}
		public uint GetDeviceMaxDM() {return _max_dm;}
		public uint GetDeviceMaxPM() {return _max_pm;}
		public uint GetDeviceMaxEM() {return _max_em;}
		
		public string GetDeviceHWPanelName() {return _hwPanelName;}
		public string GetDeviceSysPanelName() {return _sysPanelName;}
		public string GetDeviceCpuPanelName() {return _cpuPanelName;}

		public bool IsDeviceSample48K() {return _sample48K;}
		public bool IsDeviceSample96K() {return _sample96K;}

		public ushort GetDeviceMaxIO()	{return _maxIO;}
		/// <summary>
		/// Returns the MAX_NETWORK_IO value.
		/// </summary>
		public ushort GetDeviceMatalveToIO(){return _matalveToIO;}
		public ushort GetDeviceMaxReservedIO(){return _maxReservedIO;}
		public ushort GetDeviceMaxLogicIO(){return _maxLogicIO;}

		public ushort GetDeviceMaxHWChannel()	{return _maxHWChannel;}
		public ushort GetDeviceHWModID()	{return _hwModID;}
		public ushort GetDeviceHWModDef()	{return _hwModDef;}

		public ushort GetDeviceMaxSysChannel()	{return _maxSysChannel;}
		public ushort GetDeviceSysModID()	{return _sysModID;}
		public ushort GetDeviceSysModDef()	{return _sysModDef;}
		
		public ushort GetDeviceCpuModID()	{return _cpuModID;}
		public ushort GetDeviceCpuModDef()	{return _cpuModDef;}
		public ushort GetDeviceMaxCpuChannel()	{return _maxCpuChannel;}

		public bool IsOnlineCheckSchematic() { return _onlineCheckSchematic;}
		public bool IsOnlineCheckMiniPanel() { return _onlineCheckMiniPanel;}
		public bool IsOnlineCheckTouchPanel() { return _onlineCheckTouchPanel;}
		public bool IsOnlineCheckClock() { return _onlineCheckClock;}
		public bool NeedInitialization() { return _needInitialization;}
		public bool IsFixedArchitecture() { return _fixedArchitecture;}
		public bool IsDante() { return _hasDante;}
		public string GetChildDragType() {return _childDragType;}
		/// <summary>
		/// Null unless a LoadXML resolved a device model from a non-zero boot ID.
		/// </summary>
		public string GetDeviceMinFirmwareVersion() {return _minFirmwareVersion;}
		public string GetDeviceModelBaseName() { return _modelBaseName;}

		public bool IsSupportClearAllUserData() {return _supportClearAllUserData;}
		public bool IsSupportFlash() { return _supportFlash;}
		public bool IsSupportMute() { return _supportMute;}
		public bool IsSupportFWUpgrade() { return _supportFWUpgrade;}
		public bool IsSupportSetName() { return _supportSetName;}
		public bool IsSupportPassword() { return _supportPassword;}
		public bool IsSupportRemoteReset() { return _supportRemoteReset;}
		public bool IsSupportNetworkTest() { return _supportNetworkTest;}
		public bool IsSupportSetNetwork() { return _supportSetNetwork;}
		/// <summary>
		/// Returns the raw SUPPORT_FWTYPE text, empty when the attribute is absent.
		/// </summary>
		public string SupportFWType() {return _supportFWType;}
	
		public bool IsHideMips() { return _hideMips;}
	}
}
