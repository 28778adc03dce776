using System;
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;


namespace Evlerio.Messaging
{
	/// <summary>
	/// Summary description for DSPMultiPayload.
	/// </summary>
	public class DSPMultiPayload : EvlerioPayload
	{
		#region Constants

		// size constants
		private const ushort MULTI_DSP_PARAM_COUNT_SIZE = 2;
		/// <summary>
		/// At most 70 parameter writes fit in one packet. Read and write both refuse a larger
		/// count, and the slot array is sized to match.
		/// </summary>
		private const int MAX_MULTI_DSP_DATA_VALUES = 70;

		#endregion

		#region Variables

		private ushort _dspParameterCount;
		private DSPWritePayload[] _dspPayload = new DSPWritePayload[MAX_MULTI_DSP_DATA_VALUES];

		#endregion

		#region Constructor

		public DSPMultiPayload()
		{
			_dspParameterCount = 0;
		}

		#endregion

		#region EvlerioPayload virtual methods

		/// <summary>
		/// Only the base header and the two-byte count are counted here. The nested write payloads
		/// add nothing to this size.
		/// </summary>
		public override uint CalculateMessageSize()
		{
			return base.CalculateMessageSize() + MULTI_DSP_PARAM_COUNT_SIZE;
		}
	
		#endregion

		#region DSPCommandPayload virtual methods

		public override bool ReadByteArray(BinaryReader reader)
		{
			if (!base.ReadByteArray(reader))
			{
				return false;
			}
			
			// The count is a big-endian 16-bit value, and it decides how many nested write
			// payloads follow in the stream.
			_dspParameterCount = EvlerioUtility.SwapUInt16(
				reader.ReadUInt16()); 

			// Checked before the loop so a bad count cannot index past the 70-slot array.
			if (_dspParameterCount > MAX_MULTI_DSP_DATA_VALUES)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					String.Format("DSP Multi Payload exceeds maximum allowed size, " +
					"{0} values, max. value is 68", _dspParameterCount));

				return false;
			}
			
			for (int i = 0; i < _dspParameterCount; i++)
			{
				// A fresh payload per slot. If a read fails, earlier slots keep their data and the
				// count keeps the value read.
				_dspPayload[i] = new DSPWritePayload();
				if (!_dspPayload[i].ReadByteArray(reader))
				{
					return false;
				}
			}
			return true;
		}
		
		public override bool WriteByteArray(BinaryWriter writer)
		{
			if (!base.WriteByteArray(writer))
			{
				return false;
			}
			if (_dspParameterCount > MAX_MULTI_DSP_DATA_VALUES)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR,
					String.Format("DSP Multi Payload exceeds maximum allowed size, " +
					"{0} values, max. value is 68", _dspParameterCount));

				return false;
			}
			writer.Write(EvlerioUtility.SwapUInt16(_dspParameterCount));
				
			// Every slot below the count must already hold a payload.
			for (int i = 0; i < _dspParameterCount; i++)
			{
				if (!_dspPayload[i].WriteByteArray(writer))
				{
					return false;
				}			
			}
			
			return true;
		}
		
		#endregion

		#region DSPCommandPayload implemented methods

		public override void LoadMessage(EvlerioDeviceID deviceID,
			EvlerioDSPParameterID paramID, int value)
		{

			base.LoadMessage(deviceID, paramID, value);
			
			// The parameter ID is ignored here; each nested payload carries its own.
			if (paramID != null)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_WARNING,
					"EvlerioDSPParameterID is ignored");
			}
		}
		
		public override int ReadFromMessage(
			EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			base.ReadFromMessage(deviceID, paramID);
			return 0;
		}
		
		/// <summary>
		/// Returns one value per parameter, with matching device and parameter IDs through the ref
		/// arrays. A count of zero or over 70 gives null for all three.
		/// </summary>
		public int[] ReadMultiDSPDataFromMessage(ref EvlerioDeviceID[] deviceIDs,
			ref EvlerioDSPParameterID[] paramIDs)
		{
			if (_dspParameterCount <= 0 || 
				_dspParameterCount > MAX_MULTI_DSP_DATA_VALUES)				
			{
				// Error
				deviceIDs = null;
				paramIDs = null;
				return null;
			}

			deviceIDs = new EvlerioDeviceID[_dspParameterCount];
			paramIDs = new EvlerioDSPParameterID[_dspParameterCount];
			int[] intArr = new int[_dspParameterCount];
			for (int i = 0; i < _dspParameterCount; i++)
			{
					deviceIDs[i] = new EvlerioDeviceID();
					paramIDs[i] = new EvlerioDSPParameterID();
					ReadFromMessage(deviceIDs[i], paramIDs[i]);
					intArr[i] = _dspPayload[i].ReadFromMessage(
						deviceIDs[i], paramIDs[i]);
			}
			return intArr;
		}
		
		#endregion
	}
}
