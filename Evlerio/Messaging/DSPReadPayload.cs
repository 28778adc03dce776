/*
 * Serialises a DSP parameter address after the base payload: an 8-character module name, an
 * instance byte, a 16-bit bitfield, then offset, sequence and array bytes. Bit 15 of the bitfield
 * on the wire is the write flag. ReadByteArray splits it out into _dspWrite and clears it from the
 * field, and WriteByteArray merges it back in. LoadMessage copies the address from an
 * EvlerioDSPParameterID into the fields, and ReadFromMessage copies the fields back, mapping
 * channel, aux and parameter IDs to offset, sequence and array. DSPWritePayload builds on this by
 * turning the write flag on and appending a value.
 */
namespace Evlerio.Messaging
{
    using System;
    using System.IO;
    using Evlerio.ObjectID;
    using Evlerio.Utilities;

    public class DSPReadPayload : EvlerioPayload
    {
        /// <summary>
        /// 8 name characters + 1 instance + 2 bitfield + 1 offset + 1 sequence + 1 array = 14.
        /// </summary>
        private const ushort PAYLOAD_SIZE = 14;
        private const Int32 MODULE_NAME_LENGTH = 8;
        /// <summary>
        /// Exactly 8 characters, padded with spaces, so the default fills the whole name field.
        /// </summary>
        private const String DEFAULT_MODULE_NAME = "MODULE  ";
        private const ushort DEFAULT_BITFIELD = 1;
        private const byte INCREMENT_NONE = 0x00;
        private const byte ADDRESS_OP_PARAM_ADR = 0x00;
        private const byte ADDRESS_OP_SEQ_ADR = 0x00;
        private const byte ADDRESS_OP_ARRAY_ADR = 0x00;
        private String _dspModuleName;
        private byte _dspModuleInstance;
        private ushort _dspBitfield;
        private byte _dspOffset;
        private byte _dspSeq;
        private byte _dspArray;
        /// <summary>
        /// Protected so the write subclass can switch it on; it is carried in bit 15 of the
        /// bitfield rather than in a field of its own.
        /// </summary>
        protected Boolean _dspWrite;

        public DSPReadPayload()
              : base()
        {
            _dspModuleName = DEFAULT_MODULE_NAME;
            _dspModuleInstance = 0;
            _dspBitfield = 1;
            _dspOffset = 0;
            _dspSeq = 0;
            _dspArray = 0;

            _dspWrite = false;
        }

        public override uint CalculateMessageSize()
        {
            return base.CalculateMessageSize() + PAYLOAD_SIZE;
        }

        public override bool ReadByteArray(BinaryReader reader)
        {
            int count;
            Char[] temp = new Char[MODULE_NAME_LENGTH];

            if (!base.ReadByteArray(reader))
            {
                return false;
            }

            temp = reader.ReadChars(MODULE_NAME_LENGTH);
            _dspModuleInstance = reader.ReadByte();
            _dspBitfield = EvlerioUtility.SwapUInt16(reader.ReadUInt16());
            _dspOffset = reader.ReadByte();
            _dspSeq = reader.ReadByte();
            _dspArray = reader.ReadByte();

            //	Trim array into string
            for (count = 0; count < MODULE_NAME_LENGTH; count++)
            {
                // Only NUL ends the name here; spaces are kept, so the default "MODULE  " reads
                // back as all 8 characters.
                if (temp[count] == 0) break;
            }

            _dspModuleName = new String(temp, 0, count);

            // Example: 0x8003 on the wire gives _dspWrite true and, after the mask below, a
            // bitfield of 0x0003.
            if ((_dspBitfield & 0x8000) != 0)
            {
                _dspWrite = true;
            }
            else
            {
                _dspWrite = false;
            }

            _dspBitfield &= 0x7FFF;

            return true;
        }

        public override bool WriteByteArray(BinaryWriter writer)
        {
            Char[] data = new Char[MODULE_NAME_LENGTH];

            if (!base.WriteByteArray(writer))
            {
                return false;
            }

            // Longer names are cut to 8 characters; shorter ones leave NUL padding from the zeroed
            // array.
            int count = System.Math.Min(_dspModuleName.Length, MODULE_NAME_LENGTH);
            _dspModuleName.CopyTo(0, data, 0, count);

            // The flag is merged into the stored field itself, so after writing with _dspWrite
            // true a bitfield of 0x0003 stays 0x8003. Any bit 15 already present is overridden by
            // the flag.
            if (_dspWrite == true)
            {
                _dspBitfield |= 0x8000;
            }
            else
            {
                _dspBitfield &= 0x7FFF;
            }

            // The write order matches the read order in ReadByteArray.
            writer.Write(data);
            writer.Write(_dspModuleInstance);
            writer.Write(EvlerioUtility.SwapUInt16(_dspBitfield));
            writer.Write(_dspOffset);
            writer.Write(_dspSeq);
            writer.Write(_dspArray);

            return true;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);

            // With a null paramID only the base is loaded, and the address fields keep their
            // previous or default values.
            if (paramID != null)
            {
                _dspModuleName = paramID.GetModuleDefinitionName();
                // Unlike the three fields below, this is not masked, so the instance ID must
                // already fit in a byte.
                _dspModuleInstance = System.Convert.ToByte(paramID.GetModulePermID());
                _dspBitfield = paramID.GetModuleType();
                // Masking keeps the low 8 bits, so 0x1A3 becomes 0xA3 and always fits the byte.
                _dspOffset = System.Convert.ToByte(paramID.GetChannelID() & 0xFF);
                _dspSeq = System.Convert.ToByte(paramID.GetAuxID() & 0xFF);
                _dspArray = System.Convert.ToByte(paramID.GetParameterID() & 0xFF);
            }
        }

        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            if (paramID != null)
            {
                paramID.SetModuleDefinitionName(_dspModuleName);
                paramID.SetModulePermID(System.Convert.ToByte(_dspModuleInstance));
                paramID.SetModuleType(_dspBitfield);
                paramID.SetChannelID(System.Convert.ToByte(_dspOffset));
                paramID.SetAuxID(System.Convert.ToByte(_dspSeq));
                paramID.SetParameterID(System.Convert.ToByte(_dspArray));
            }

            // The address is copied into paramID before the base runs, and the base's result is
            // what is returned.
            return base.ReadFromMessage(deviceID, paramID);
        }
    }
}
