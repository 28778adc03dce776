/*
 * Carries a CPU payload made of a netlist size and a fixed 32-character netlist name, placed after
 * the base CPU payload's own fields. ReadByteArray and WriteByteArray both handle the base fields
 * first, then the 4-byte size, then the name field. LoadMessageBuffer and ReadMessageBuffer set
 * and return the two values directly. The generic LoadMessage and ReadFromMessage only pass
 * through to the base.
 */
namespace Evlerio.Messaging
{
    using System;
    using System.IO;
    using Evlerio.ObjectID;
    using Evlerio.Utilities;
    using TalveTo.Runtime;

    public class CPUNetlistInfoPayload : CPUPayload
    {
        /// <summary>
        /// 4 bytes for the size plus 32 name characters, which matches the bytes written only while
        /// each name character encodes to a single byte in the writer's encoding.
        /// </summary>
        private const ushort PAYLOAD_SIZE = 36;
        private const Int32 NETLIST_NAME_LENGTH = 32;
        protected UInt32 _cpuNetlistSize;
        protected String _cpuNetlistName;

        public CPUNetlistInfoPayload()
        {
            _cpuCommand = 32785;
        }

        public override uint CalculateMessageSize()
        {
            return base.CalculateMessageSize() + PAYLOAD_SIZE;
        }

        public override bool ReadByteArray(BinaryReader reader)
        {
            Int32 count;
            Char[] temp = new Char[NETLIST_NAME_LENGTH];

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(389));
                return false;
            }

            // The same SwapUInt32 is applied in WriteByteArray, so a value written and read back
            // comes out unchanged.
            _cpuNetlistSize = EvlerioUtility.SwapUInt32(reader.ReadUInt32());
            temp = reader.ReadChars(NETLIST_NAME_LENGTH);

            //	Trim array into string
            for (count = 0; count < NETLIST_NAME_LENGTH; count++)
            {
                // The name ends at the first NUL or at the first character of 253 or above; for a
                // field starting "AB\0", count stops at 2 and the name is "AB". With no
                // terminator, count reaches 32 and the whole field is kept.
                if (temp[count] == 0)
                {
                    break;
                }
                else if (temp[count] >= 253)
                {
                    break;
                }
            }

            _cpuNetlistName = new String(temp, 0, count);

            return true;
        }

        public override bool WriteByteArray(BinaryWriter writer)
        {
            // The array starts all NUL, so a short name is padded with NULs that ReadByteArray
            // treats as the end of the name.
            Char[] data = new Char[NETLIST_NAME_LENGTH];

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(400));
                return false;
            }

            if (_cpuNetlistName != null)
            {
                // Names longer than 32 characters are cut to their first 32.
                int count = System.Math.Min(this._cpuNetlistName.Length, NETLIST_NAME_LENGTH);

                this._cpuNetlistName.CopyTo(0, data, 0, count);
            }
            else
            {
                data[0] = '\0';
            }
            // Size first, then the name, the same order ReadByteArray reads them.
            writer.Write(EvlerioUtility.SwapUInt32(_cpuNetlistSize));
            writer.Write(data);

            return true;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);
        }

        public override Int32 ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            base.ReadFromMessage(deviceID, paramID);
            // The base result is discarded and 0 is returned; the netlist values are reached
            // through ReadMessageBuffer.
            return 0;
        }

        public void LoadMessageBuffer(String name, UInt32 size)
        {
            // A null or empty name is logged and leaves both the name and the size unchanged.
            if (name == null || name.Equals(""))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, StringTable.Get(411));
                return;
            }

            this._cpuNetlistSize = size;
            this._cpuNetlistName = name;
        }

        /// <summary>
        /// The name comes back through the ref argument and may be null if nothing was ever loaded
        /// or read.
        /// </summary>
        public UInt32 ReadMessageBuffer(ref String name)
        {
            name = this._cpuNetlistName;
            return this._cpuNetlistSize;
        }
    }
}
