/*
 * Carries the name and size of a device's netlist schematic, keyed by the device's numeric ID and
 * set once by the constructor.
 */
using Evlerio.Event;

namespace Evlerio.EvlerioProxys
{
	public class EvlerioDeviceProxyNetlistSchematicInfoEventArgs : EvlerioEventArgs
	{
		public ulong _deviceID;					
		public string _name;				
		public uint _size;					 

		public EvlerioDeviceProxyNetlistSchematicInfoEventArgs(ulong deviceID, string name, uint size):base()
		{ 
			_deviceID = deviceID; 
			_name = name; 
			_size = size; 
		}
	}
}
