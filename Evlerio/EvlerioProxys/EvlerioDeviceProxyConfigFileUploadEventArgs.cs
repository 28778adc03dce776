/*
 * Carries a configuration file uploaded from a device: its numeric and object IDs, file name, raw
 * bytes and size, each set by the caller.
 */
using System;
using Evlerio.Event;
using Evlerio.ObjectID;
#region Console Remove
#endregion

namespace Evlerio.EvlerioProxys
{
	public class EvlerioDeviceProxyConfigFileUploadEventArgs : EvlerioEventArgs
	{
		public ulong _deviceID;
		public EvlerioDeviceID _deviceIDObject;
		public string _filename;
		public byte[] _data;
		public uint _filesize;

        public EvlerioDeviceProxyConfigFileUploadEventArgs()
			: base()
        {
        }
	}
}
