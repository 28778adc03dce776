/*
 * Handles a reply whose body is a fixed run of preset entries after the shared header. Size, read
 * and write all walk the entry array in index order, so each entry sits at the same position on
 * send and receive, and a null slot makes a read or write fail. The command and sequence set on
 * the message are copied to every entry, and preset numbers count up from the first entry. Callers
 * pass data in and out through parallel enable, name and hash arrays indexed like the entries.
 */
using System;
using System.Linq;
using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
	/// <summary>
	/// Reply carrying exactly ten preset entries, serialized one after another after the common
	/// header; the header's own payload is the first entry.
	/// </summary>
	public class EvlerioCPUPresetInfoMultiResponseMessage : EvlerioCPUMessage
	{
		public const ushort MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER       = 10;
		private const ushort MESSAGE_MULTI_PAYLOAD_NUMBER = 0;

		/// <summary>
		/// The constructor fills every slot. Slot 0 is also _messPayload, so a change made through
		/// either reference reaches the same object.
		/// </summary>
		CPUPresetInfoPayload[] _messPresetPayload = new CPUPresetInfoPayload[MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER];

		public EvlerioCPUPresetInfoMultiResponseMessage() 
		{
			for (int count = 0; count < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; count++)
			{
				_messPresetPayload[count] = new CPUPresetInfoPayload();
			}
			
			// The message's own payload is the first entry, the one that goes on the wire first, so
			// the command and numbers read from a received frame are the frame's.
			_messPayload = _messPresetPayload[0];
		}

		public override uint CalculateMessageSize()
		{
			uint totalSize = base.CalculateMessageSize();

			// Every entry is written in full after the header, so each one adds its own size.
			for (int count = 0; count < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; count++)
			{
				if (_messPresetPayload[count] != null)
				{
					totalSize += _messPresetPayload[count].CalculateMessageSize();
				}
			}

			return totalSize;
		}

		public override bool ReadByteArray(BinaryReader reader)
		{
			if (!base.ReadByteArray(reader))
			{
				EvlerioLogger.Log(2, "received message is not a preset info response");
				return false;
			}

			for (int count = 0; count < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; count++)
			{
				if (_messPresetPayload[count] != null)
				{
					// Stops at the first entry that fails. Earlier entries already hold new
					// values, and later ones keep what they held before.
					if (!_messPresetPayload[count].ReadByteArray(reader))
					{
						return false;
					}
				}
				else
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
				EvlerioLogger.Log(2, "preset info response payload wrong message type so can't be written");
				return false;
			}

			for (int count = 0; count < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; count++)
			{
				if (_messPresetPayload[count] != null)
				{
					if (!_messPresetPayload[count].WriteByteArray(writer))
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)	
		{
			base.LoadMessage(deviceID, paramID, value);

			// Only the base load runs here, and no entry is changed by a parameter load.
			if (_messPayload == null)
			{
				EvlerioLogger.Log(2, "invalid CPU payload computer");
				return;
			}
		}

		public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
		{
			int result = base.ReadFromMessage(deviceID, paramID);

			if (_messPayload == null)
			{
				EvlerioLogger.Log(2, "invalid CPU payload computer");
				return 0;
			}

			return 0; 
		}


		public override void LoadMessageCommand(CPUPayloadCommand command)
		{
			if (_messPresetPayload == null)
			{
				EvlerioLogger.Log(2, "invalid array preset payload");
				return;
			}

			// The header and every entry receive the same command.
			base.LoadMessageCommand(command);

			for (int count = 0; count < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; count++)
			{
				if (_messPresetPayload[count] != null)
				{
					_messPresetPayload[count].LoadMessageCommand(command);
				}
			}
		}
		
		public override void LoadMessageSequence(ushort num)
		{
			if (_messPresetPayload == null)
			{
				EvlerioLogger.Log(2, "invalid array preset payload");
				return;
			}
			
			// The header and every entry receive the same sequence number.
			base.LoadMessageSequence(num);
	
			for (int count = 0; count < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; count++)
			{
				if (_messPresetPayload[count] != null)
				{
					_messPresetPayload[count].LoadMessageSequence(num);
				}
			}
		}

		public override void LoadMessagePresetNumber(ushort num)
		{
			if (_messPresetPayload == null)
			{
				EvlerioLogger.Log(2, "invalid array preset payload");
				return;
			}

			base.LoadMessagePresetNumber(num);

			for (int count = 0; count < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; count++)
			{
				if (_messPresetPayload[count] != null)
				{
					CPUPresetInfoPayload presetPayload = _messPresetPayload[count];
					// Numbers count up from num, so 20 gives entries 20 to 29. A ushort wraps, so
					// 65534 gives 65534, 65535, then 0 to 7.
					presetPayload.LoadMessagePresetNumber(num++);
				}
			}
		}

		public void LoadMessageBuffer(byte[] enables, string[] names, string[] hashs)
		{
			if (_messPresetPayload == null)
			{
				EvlerioLogger.Log(2, "invalid array preset payload");
				return;
			}

			// Only names is length-checked, but enables and hashs are also indexed 0 to 9. Each
			// needs at least ten elements, and a null array throws rather than logging.
			if (names.Count() != MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER)
			{
				EvlerioLogger.Log(2, "invalid array preset payload");
				return;
			}
			
			for (int count = 0; count < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; count++)
			{
				if (_messPresetPayload[count] != null)
				{
					_messPresetPayload[count].LoadMessageBuffer(enables[count], names[count], hashs[count]);
				}
			}
		}

		public void ReadMessageBuffer(ref byte[] enables, ref string[] names, ref string[] hashs)
		{
			if (_messPresetPayload == null)
			{
				EvlerioLogger.Log(2, "invalid array preset payload");
				return;
			}

			if (names.Count() != MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER)
			{
				EvlerioLogger.Log(2, "invalid array preset payload");
				return;
			}
			
			for (int count = 0; count < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; count++)
			{
				if (_messPresetPayload[count] != null)
				{
					// Writes into slots of the caller's arrays by element reference, so the arrays
					// must already exist with ten slots. The arrays themselves are never replaced.
					_messPresetPayload[count].ReadMessageBuffer(ref enables[count], ref names[count], ref hashs[count]);
				}
			}

		}

	}
}
