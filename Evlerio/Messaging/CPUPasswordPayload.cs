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
	#region CPUPasswordPayload class
	public class CPUPasswordPayload : CPUPayload
    {
    	#region Constructors

        /// <summary>
        /// Constructor Function
        /// 
        /// </summary>
    	public CPUPasswordPayload() : base()
    	{
    		//Initialize payload constants
    		_cpuCommand = 3;
    	}
        #endregion

        #region Private or Protected Members

		/// <summary>
		/// The password always travels as a fixed field of 8 characters.
		/// </summary>
		private const ushort PASSWD_SIZE = 8;
		private const ushort NULLTERM = 0;

		#endregion
		#region Protected or Private Members

		protected string _password;
		#endregion

		#region Public Methods

        public override uint CalculateMessageSize()
        {
			//Calculate the payload buffer size by adding header + command
			return base.CalculateMessageSize() + PASSWD_SIZE;
        }

        public override bool ReadByteArray(BinaryReader reader)
        {
			int i;
			// This array is replaced by the reader's result on the next assignment.
			char[] toBeReadBytes = new char[PASSWD_SIZE];

			//Request to Header class
			if (base.ReadByteArray(reader) != true)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUPasswordPayload.ReadByteArray: Command Read Failure");
				return false;
			}

			//Add command specific bytes
			toBeReadBytes = reader.ReadChars(PASSWD_SIZE);

			//Extract string and trunct beyond null/trash characters
			for (i = 0; i < PASSWD_SIZE; i++)
			{
				// The text ends at the first null or at any code of 253 and above. For example,
				// "abc" followed by zeros reads back as "abc", with length 3.
				if ((toBeReadBytes[i] == NULLTERM) ||
					(toBeReadBytes[i] >= (char) 253))
				{
					break;
				}
			}
			_password = new string(toBeReadBytes, 0, i);

			return true;
        }

        public override bool WriteByteArray(BinaryWriter writer)
        {
			int count;
			char[] toBeWrittenBytes = new char[PASSWD_SIZE];


			//Update Command Message with Header info
			//Request to Header class
			if (base.WriteByteArray(writer) != true)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUPasswordPayload.WriteByteArray: Command Write Failure");
				return false;
			}

			//Dissect Packet for specific command
			//
			if (_password.Length > PASSWD_SIZE)
				count = PASSWD_SIZE;
			else
				count = _password.Length;

			_password.CopyTo(0, toBeWrittenBytes, 0, count);

			writer.Write(toBeWrittenBytes);

			return true;
		}

		//This method copies user specified password to internal password string
		//
		public void LoadMessageBuffer(string name)
		{
			//Null or Empty String
			//Validation Failure
			//
			if ((name == null) || ((name == "")))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "CPUPasswordPayload.LoadMessageBuffer: Command Load Validation Failure");
				_password = "";
			}
			else
				_password = name;
		}

		public void ReadMessageBuffer(ref string name)
		{
			name = _password;
		}

		#endregion
	}
	#endregion
}
