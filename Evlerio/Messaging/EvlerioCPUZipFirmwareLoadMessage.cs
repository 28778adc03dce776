using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// This class defines a message to store the firmare Meta data.  This message should ever be sent or received by the Embedded system
	/// </summary>
	public class EvlerioCPUZipFirmwareLoadMessage : EvlerioCPUMessage
	{
		/// <summary>
		/// Same size as the base CPU message header; the payload adds its size separately.
		/// </summary>
		private const ushort	ZIP_FIRMWARE_LOAD_MESSAGE_STATIC_SIZE	=	CPU_MESSAGE_STATIC_SIZE;

		/// <summary>
		/// Load type is kept only on this object; it is not written by WriteByteArray here.
		/// </summary>
		private byte sublocation = 0;
		public EvlerioCPUZipFirmwareLoadMessage ()									// constructor
		{
			_messPayload	= new CPUZipFirmwareLoadPayload ();
		}

		public override uint CalculateMessageSize ()	// override virtual function
		{
			uint	messSize = base.CalculateMessageSize ();					// header structure

			if (_messPayload != null)									// valid payload
			{
				messSize += _messPayload.CalculateMessageSize ();		// add body structure
			}

			return	messSize;											// return the current size
		}

		/// <summary>
		/// Returns 0 when there is no payload; otherwise the segment count comes from the payload.
		/// </summary>
		public ushort GetMaxSegment ()									// helper function
		{
			if (_messPayload != null)									// valid payload
			{
				return ((CPUZipFirmwareLoadPayload)_messPayload).GetMaxSegment();											// return loaded payload value
			}

			return	0;
		}
		public byte GetLoadType()
		{
			return sublocation;
		}
		public void SetLoadType(byte loadType)
		{
			sublocation = loadType;
		}

		/// <summary>
		/// Loads the firmware buffer into the message body
		/// </summary>
		/// <param name="firmware"> byte array containing the firmware </param>

		public void LoadMessageBuffer (byte[] firmware)							// load payload from buffer
		{
			if (_messPayload == null)									// invalid payload
			{
				EvlerioLogger.Log(2, "invalid payload cast");
				return;													// done
			}

			// The message size must be recomputed after loading, because the payload size depends
			// on the firmware buffer.
			((CPUZipFirmwareLoadPayload)_messPayload).LoadMessageBuffer (firmware);			// do this internally	
			ReLoadMessageLength ();										// finally update the message size
		}

		/// <summary>
		/// Header must be read first; the payload is read from the same stream position right after
		/// it.
		/// </summary>
		public override Boolean ReadByteArray (BinaryReader reader)					// read from byte array
		{
			Boolean	retValue = false;

			if (!base.ReadByteArray (reader))									// read header        
			{
				EvlerioLogger.Log(2, "Fail to read the CPU image message.");
				return	false;
			}
			retValue	= _messPayload.ReadByteArray (reader);					// read body

			return	retValue;
		}
		public override Boolean WriteByteArray (BinaryWriter writer)				// write packed integer array
		{
			Boolean	retValue = false;

			if (!base.WriteByteArray (writer))									// write header        
			{
				EvlerioLogger.Log(2, "Fail to write the CPU image message.");
				return	false;
			}
			retValue	= _messPayload.WriteByteArray (writer);					// write body

			return	retValue;
		}
	}
}
