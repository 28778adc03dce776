using Evlerio;
using Evlerio.Messaging;
using Evlerio.ObjectID;
using System;
using System.IO;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Class Declarations
	/// </summary>
	#region CPURTCPayload class
	public class CPURTCPayload : CPUPayload
    {
    	#region Constructors

        /// <summary>
        /// Constructor Function
        /// 
        /// </summary>
    	public CPURTCPayload() : base()
    	{
    		//Initialize payload constants
    		_cpuCommand = 69;
    	}
        #endregion

        #region Private or Protected Members

		/// <summary>
		/// The clock always travels as a fixed field of 19 characters, whatever the string's
		/// length.
		/// </summary>
		private const ushort RTCSIZE = 19;
		private const ushort NULLTERM = 0;

		#endregion
		#region Protected or Private Members

		protected string _cpuClock;
		#endregion

		#region Public Methods

        public override uint CalculateMessageSize()
        {
			//Calculate the payload buffer size by adding header + command
			return base.CalculateMessageSize() + RTCSIZE;
        }

        public override bool ReadByteArray(BinaryReader reader)
        {
			int i;
			// This array is replaced by the reader's result on the next assignment.
			char[] toBeReadBytes = new char[RTCSIZE];

			//Request to Header class
			if (base.ReadByteArray(reader) != true)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPURTCPayload.ReadByteArray: Command Read Failure");
				return false;
			}

			//Add command specific bytes
			toBeReadBytes = reader.ReadChars(RTCSIZE);

			//Extract string and trunct beyond null/trash characters
			for (i = 0; i < RTCSIZE; i++)
			{
				// The text ends at the first null or at any code of 253 and above, so a field with
				// neither keeps all 19 characters.
				if ((toBeReadBytes[i] == NULLTERM) || (toBeReadBytes[i] >= 253))
				{
					break;
				}
			}

			_cpuClock = new string(toBeReadBytes, 0, i);

			return true;
        }

        public override bool WriteByteArray(BinaryWriter writer)
        {
			int count;
			char[] toBeWrittenBytes = new char[RTCSIZE];


			//Update Command Message with Header info
			//Request to Header class
			if (base.WriteByteArray(writer) != true)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPURTCPayload.WriteByteArray: Command Write Failure");
				return false;
			}

			//Dissect Packet for specific command
			//
			if (_cpuClock.Length > RTCSIZE)
				count = RTCSIZE;
			else
				count = _cpuClock.Length;

			_cpuClock.CopyTo(0, toBeWrittenBytes, 0, count);

			writer.Write(toBeWrittenBytes);

			return true;
		}

		//This method copies user specified clock to internal clock string
		//
		public void LoadMessageBuffer(string clock)
		{
			//Null or Empty String
			//Validation Failure
			//
			if ((clock == null) || ((clock == "")))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "CPURTCPayload.LoadMessageBuffer: Command Load Validation Failure");
				_cpuClock = "";
			}
			else
				_cpuClock = clock;
		}

		public void ReadMessageBuffer(ref string clock)
		{
			clock = _cpuClock;
		}

		#endregion
	}
	#endregion
}
