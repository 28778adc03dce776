using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Message wrapper for the device time zone and NTP settings.
	/// </summary>
	public class EvlerioCPUDeviceTimeZoneSetupMessage : EvlerioCPUMessage
	{
		#region "Private Variables"

		private const ushort ZERO = 0;

		#endregion
		
		#region "Constructor"

		public EvlerioCPUDeviceTimeZoneSetupMessage()
		{
			this._messPayload = new CPUDeviceTimeZoneSetupPayload();
		}
		
		#endregion

		#region "Origin'l Methods"

		/// <summary>
		/// Total size is the header plus the payload size; if the payload is null only the header
		/// is counted.
		/// </summary>
		public override uint CalculateMessageSize ()
		{
			uint size = base.CalculateMessageSize();
			if (this._messPayload != null)
				size += this._messPayload.CalculateMessageSize();
			return size;
		}

		/// <summary>
		/// The header is read before the payload; if it fails, the payload is skipped.
		/// </summary>
		public override bool ReadByteArray (BinaryReader reader)
		{
			bool bres = false;

			if(!base.ReadByteArray(reader)){
				EvlerioLogger.Log(2, VText.ErrorReadingMessage);
				return false;
			}
			bres = ((CPUDeviceTimeZoneSetupPayload)this._messPayload).ReadByteArray(reader);
			return bres;
		}

		/// <summary>
		/// The header is written before the payload; a header failure stops before any payload
		/// bytes are written.
		/// </summary>
		public override bool WriteByteArray (BinaryWriter writer)
		{
			bool bres = false;

			if(!base.WriteByteArray(writer)){
				EvlerioLogger.Log(2, VText.ErrorWritingMessage);
				return false;
			}
			bres = ((CPUDeviceTimeZoneSetupPayload)this._messPayload).WriteByteArray(writer);
			return bres;
		}

		#endregion
		
		#region "Protocol Specific Methods"
		
		public override void LoadMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
		{
			base.LoadMessage (deviceID, paramID, value);
			if(this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return;
			}
			((CPUDeviceTimeZoneSetupPayload)this._messPayload).LoadMessage(deviceID, paramID, value);
		}
		

		public override int ReadFromMessage (EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			// The base value is discarded; the payload value is returned.
			int val = base.ReadFromMessage (deviceID, paramID);
			if(this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return 0;
			}
			return ((CPUDeviceTimeZoneSetupPayload)this._messPayload).ReadFromMessage(deviceID, paramID);
		}

		/// <summary>
		/// This function is used to load message buffer data. 
		/// </summary>
		/// <param name="timezone">time zone in string format just received from our java interface.</param>
		/// <param name="ntpEnable">"true" - currently using NTP setting/ "false" - don't use NTP setting.</param>
		public void LoadMessageBuffer (string timezone, bool ntpEnable)
		{
			if (this._messPayload == null) {
				EvlerioLogger.Log(2, VText.XNullMsg);
				return;
			}
			((CPUDeviceTimeZoneSetupPayload)this._messPayload).LoadMessageBuffer(timezone, ntpEnable);
		}

		#endregion
	}
}
