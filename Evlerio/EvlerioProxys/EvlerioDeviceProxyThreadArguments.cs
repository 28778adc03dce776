/*
 * Bundles a device ID with netlist and schematic data so that a worker thread can receive them all
 * as one argument. The constructor sets only the device ID, and the caller fills in the rest.
 */
using System;
using Evlerio.ObjectID;

namespace Evlerio.EvlerioProxys
{
	public class EvlerioDeviceProxyThreadArguments
	{
		public EvlerioDeviceID _deviceID;
		public String _netlistName;
		public UInt32 _netlistSize; 
		public Byte[] _netlistData; //Uint64[]
		public Byte[] _netlistPermID;//uint64[]
		public Byte[] _netlistDynamicID;//u16[]
		public Byte[] _netlistModNumber;//u64[]
		public Byte[] _netlistChannelNumber;//u16[]
		public Byte[] _netlistAuxNumber;//u16[]
		public Byte[] _netlistParamNumber;//u16[]
		public Byte[] _netlistModType;//u16[]
		public Byte[] _netlistDefaultValue;
		public Byte[] _netlistModuleName;
		public UInt32 _schematicSize; 
		public String _schematicID; 
		public Byte[] _schematicData; 
		public EvlerioDeviceProxyThreadArguments(EvlerioDeviceID deviceID)
		{
			_deviceID = deviceID;
		}

	}
}
