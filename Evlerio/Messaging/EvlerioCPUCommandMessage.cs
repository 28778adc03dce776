using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// This class defines a message to exchange command data between the Embedded system and any client.
	/// This message should never be sent or received by the Embedded system
	/// </summary>
	public class EvlerioCPUCommandMessage : EvlerioCPUMessage
	{
		/// <summary>
		/// Equal to the CPU header static size; there is no extra body size.
		/// </summary>
		private const ushort	CPU_MESSAGE_SIZE	=	CPU_MESSAGE_STATIC_SIZE;

		public EvlerioCPUCommandMessage ()								/* constructor */
		{
			_messPayload	= new CPUPayload ();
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
																			// handle header/body over-ridden methods
		public override Boolean ReadByteArray (BinaryReader reader)			// read from byte array
		{
			Boolean	retValue = false;

			if (!base.ReadByteArray (reader))								// read header        
			{
				EvlerioLogger.Log(2, "Fail to read the CPU command message.");
				return	false;
			}
			retValue	= _messPayload.ReadByteArray (reader);				// read body

			return	retValue;
		}
		public override Boolean WriteByteArray (BinaryWriter writer)		// write packed integer array
		{
			Boolean	retValue = false;

			if (!base.WriteByteArray (writer))								// write header        
			{
				EvlerioLogger.Log(2, "Fail to write the CPU command message.");
				return	false;
			}
			retValue	= _messPayload.WriteByteArray (writer);				// write body

			return	retValue;
		}
	}
}
