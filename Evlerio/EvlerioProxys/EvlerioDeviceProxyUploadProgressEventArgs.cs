/*
 * Reports progress on a named upload command for a device: the percentage, the buffer size,
 * whether it has finished and whether it succeeded.
 */
using Evlerio.Event;
#region Console Remove
#endregion

namespace Evlerio.EvlerioProxys
{
	public class EvlerioDeviceProxyUploadProgressEventArgs : EvlerioEventArgs
	{
		public ulong _deviceID;
		public string _commandName;
		public bool _done;
		public uint _bufferSize;
		public int _percentage;
		/// <summary>
		/// The only constructor always overwrites this initial value.
		/// </summary>
		public bool _success = true;

		public EvlerioDeviceProxyUploadProgressEventArgs(ulong deviceID, string commandName, bool done, 
			uint bufferSize, int percentage, bool success):base()
		{
			_deviceID = deviceID; 
			_commandName = commandName; 
			_done = done; 
			_bufferSize = bufferSize; 
			_percentage = percentage;
			_success = success;
		}
	}
}
