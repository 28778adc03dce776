using System;
using System.Collections.Generic;
using System.IO;

using Evlerio.Utilities;


namespace Evlerio.Messaging
{
	/// <summary>
	/// Summary description for CPUFileDeletePayload.
	/// </summary>
	public class CPUFileDeletePayload : CPUPayload
	{
		#region Constants

		// size constants
		private const ushort CPU_FILE_FULL_NAME_LENGTH = 120;

		#endregion

		#region Variables

		protected string _cpuFileFullName;

		#endregion

		#region Constructor

		public CPUFileDeletePayload()
		{
			// Command code that marks this payload as a file delete.
			_cpuCommand = 74;
		}

		#endregion

		#region EvlerioPayload virtual methods

		/// <summary>
		/// The name field always takes 120 characters in the size, whatever the name's length.
		/// </summary>
		public override uint CalculateMessageSize()
		{
			return base.CalculateMessageSize() + CPU_FILE_FULL_NAME_LENGTH;
		}
	
		#endregion

		#region CPUCommandPayload virtual methods

		public override bool ReadByteArray(BinaryReader reader)
		{
			int i;
			char[] cpuFileFullName = new char[CPU_FILE_FULL_NAME_LENGTH];
				
			if (!base.ReadByteArray(reader))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"CPU File Delete Read ByteArray Error");

				return false;
			}
			
			// Maximum of 120 character filename
			cpuFileFullName = reader.ReadChars(CPU_FILE_FULL_NAME_LENGTH); 
			// The name ends at the first NUL or at any character 253 or above. If neither appears,
			// all 120 characters are kept.
			for (i = 0; i < CPU_FILE_FULL_NAME_LENGTH; i++)
			{		
				if (cpuFileFullName[i] == 0 || cpuFileFullName[i] >= 253)
				{
					break;
				}
			}

			_cpuFileFullName = new String(cpuFileFullName, 0, i);

			return true;
		}
		
		public override bool WriteByteArray(BinaryWriter writer)
		{
			// Unused slots stay NUL, so short names are padded. Longer names are cut to 120
			// characters.
			char[] cpuFileFullName = new char[CPU_FILE_FULL_NAME_LENGTH];

			if (!base.WriteByteArray(writer))
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					"CPU File Delete Write ByteArray Error");

				return false;
			}

			if (_cpuFileFullName != null)
			{
				int Length = (_cpuFileFullName.Length > CPU_FILE_FULL_NAME_LENGTH) ? 
					CPU_FILE_FULL_NAME_LENGTH : _cpuFileFullName.Length;
				_cpuFileFullName.CopyTo(0, cpuFileFullName, 0, Length);
			}
			else
			{
				cpuFileFullName[0] = '\0';
			}
			writer.Write(cpuFileFullName);

			return true;
		}
		#endregion

		#region CPUCommandPayload implemented methods


		public void LoadMessageBuffer(string name)
		{
			// A null or empty name is ignored and leaves the previous name in place.
			if (name == null || name == "")
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_WARNING,
					"CPU File Delete Name is invalid, Exit");

				return;
			}
			_cpuFileFullName = name;
		}

		public uint ReadMessageBuffer(ref string name)
		{
			name = _cpuFileFullName;

			return (0);
			
		}
		#endregion
	}
}
