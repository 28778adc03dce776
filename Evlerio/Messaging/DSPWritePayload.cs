/*
 * Extends the DSP address payload with a 4-byte signed value written after the address fields. It
 * also turns on the write flag, so bit 15 of the bitfield is set on the wire. Reading a message
 * returns the stored value instead of the base result.
 */
namespace Evlerio.Messaging
{
    using System;
    using System.IO;
    using Evlerio.ObjectID;
    using Evlerio.Utilities;

    public class DSPWritePayload : DSPReadPayload
    {
        private const ushort VALUE_SIZE = 4;
        private Int32 _dspValue;

        public DSPWritePayload()
              : base()
        {
            _dspValue = 0;

            // Set after the base constructor has cleared it; reading a message whose bit 15 is
            // clear turns it off again.
            _dspWrite = true;
        }

        public override uint CalculateMessageSize()
        {
            return base.CalculateMessageSize() + VALUE_SIZE;
        }

        public override bool ReadByteArray(BinaryReader reader)
        {
            if (!base.ReadByteArray(reader))
            {
                return false;
            }

            // The value follows the 14 address bytes and uses the same byte swap as
            // WriteByteArray, so it round-trips.
            _dspValue = EvlerioUtility.SwapInt32(reader.ReadInt32());

            return true;
        }

        public override bool WriteByteArray(BinaryWriter writer)
        {
            if (!base.WriteByteArray(writer))
            {
                return false;
            }

            writer.Write(EvlerioUtility.SwapInt32(_dspValue));

            return true;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);

            // The value is stored only when paramID is non-null, the same condition under which
            // the base loads the address.
            if (paramID != null)
            {
                _dspValue = value;
            }
        }

        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            base.ReadFromMessage(deviceID, paramID);

            // The address is still copied into paramID by the base call, but the value is what
            // comes back.
            return _dspValue;
        }
    }
}
