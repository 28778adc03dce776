/*
 * Sends ten payload slots in one CPU message frame, each slot for a consecutive preset number. The
 * constructor fills every slot and binds slot 0 as the message's own payload. The size, read and
 * write overrides then walk the slots in index order after the base part, so sender and receiver
 * must agree on that order and on the fixed count of ten. The command and preset-number setters
 * spread their value across all slots, and the preset number rises by one per slot.
 */
using System;
using Evlerio.Utilities;
using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
    public class EvlerioCPUPresetInfoMultiRequestMessage : EvlerioCPUMessage
    {
        const ushort MAX_ITEM_NUMBER = 0;
        /// <summary>
        /// Every frame holds exactly this many slots, whether or not all of them carry data, so the
        /// size, read and write loops all run this far.
        /// </summary>
        public const ushort MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER = 10;
        CPUPayload[] _presetInfoMultiPayload = new CPUPayload[MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER];
		
		public EvlerioCPUPresetInfoMultiRequestMessage()
		{
            for(int i = 0; i < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; i++)
                _presetInfoMultiPayload[i] = new CPUPayload();
            // The message's own payload is the first slot, the one that goes on the wire first, so
            // the command and numbers read from a received frame are the frame's.
            _messPayload = _presetInfoMultiPayload[0];
		}

        /// <summary>
        /// If the base gives H bytes and each slot reports P bytes, the result is H + 10 * P; a
        /// null slot adds nothing here, while read and write return false on one.
        /// </summary>
        public override UInt32 CalculateMessageSize()
        {
            // The sum starts from the message header length and adds every slot.
            UInt32 size = base.CalculateMessageSize();
            
            for (int i = 0; i < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; i++)
                if (_presetInfoMultiPayload[i] != null)
                    size += _presetInfoMultiPayload[i].CalculateMessageSize();

            return size;
        }

        /// <summary>
        /// Reads in the same order that WriteByteArray writes: the base part first, then slots 0 to
        /// 9. It stops at the first slot that fails or is null and returns false, and the slots
        /// before it stay filled from the stream.
        /// </summary>
        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            if (base.ReadByteArray(reader) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.TCP_FAIL_READ_CPU_PRESET_INFO);
                return false;
            }

            for (int i = 0; i < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; i++)
            {
                if (_presetInfoMultiPayload[i] != null)
                {
                    if (_presetInfoMultiPayload[i].ReadByteArray(reader) == false)
                        return false;
                }
                else return false;
            }

            return true;
        }

        /// <summary>
        /// A false return can leave a partial frame in the writer, because the slots before the
        /// failing one have already been written.
        /// </summary>
        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            if (base.WriteByteArray(writer) == false)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.TCP_FAIL_WRITE_CPU_PRESET_INFO);
                return false;
            }

            for (int i = 0; i < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; i++)
            {
                if (_presetInfoMultiPayload[i] != null)
                {
                    if (_presetInfoMultiPayload[i].WriteByteArray(writer) == false)
                        return false;
                }
                else return false;
            }
            
            return true;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return;
            }
        }

        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            int param = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Shouldn't never happen - null message payload");
                return 0;
            }
		   
		    return 0;
        }

        /// <summary>
        /// The null check runs before base.LoadMessageCommand, so a missing array leaves the base
        /// untouched; after that every non-null slot, slot 0 included, gets the same command.
        /// </summary>
        public override void LoadMessageCommand(CPUPayloadCommand command)
        {
            if (_presetInfoMultiPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return;
            }

            base.LoadMessageCommand(command);

            for (int i = 0; i < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; i++)
            {
                if (_presetInfoMultiPayload[i] != null)
                    _presetInfoMultiPayload[i].LoadMessageCommand(command);
            }
        }

        /// <summary>
        /// The base call gets the starting num, and slot i gets num + i by post-increment, so num =
        /// 20 gives slots 20 to 29. A UInt16 past 65535 wraps to 0 in the default unchecked
        /// context: num = 65530 gives 65530 to 65535, then 0 to 3.
        /// </summary>
        public override void LoadMessagePresetNumber(UInt16 num)
        {
            if (_presetInfoMultiPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringLiteral.SHOULD_NEVER_HAPPEN_NULL_MESSAGE_PAYLOAD);
                return;
            }

            base.LoadMessagePresetNumber(num);

            for (int i = 0; i < MAX_PRESET_NAME_MULTI_PAYLOAD_NUMBER; i++)
            {
                if (_presetInfoMultiPayload[i] != null)
                    _presetInfoMultiPayload[i].LoadMessagePresetNumber(num++);
            }
        }
	}
}
