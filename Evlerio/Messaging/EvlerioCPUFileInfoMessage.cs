using System.IO;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Message wrapper for file info, carrying a hash string and a size in its payload.
    /// </summary>
    public class EvlerioCPUFileInfoMessage : EvlerioCPUMessage
    {
        private const ushort ZERO = 0;

        #region "Constructor"

        public EvlerioCPUFileInfoMessage()
        {
            this._messPayload = new CPUFileInfoPayload();
        }

        #endregion

        #region "Origin'l Methods"

        /// <summary>
        /// Total size is the header plus the payload size; if the payload is null only the header
        /// is counted.
        /// </summary>
        public override uint CalculateMessageSize()
        {
            uint size = base.CalculateMessageSize();
            if (this._messPayload != null)
                size += this._messPayload.CalculateMessageSize();
            return size;
        }

        /// <summary>
        /// A header read failure stops before the payload is parsed.
        /// </summary>
        public override bool ReadByteArray(BinaryReader reader)
        {
            bool bres = false;

            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(2, VText.ErrorReadingMessage);
                return false;
            }
            bres = ((CPUFileInfoPayload)this._messPayload).ReadByteArray(reader);
            return bres;
        }

        /// <summary>
        /// Header bytes are written before payload bytes; on a header failure nothing further is
        /// written.
        /// </summary>
        public override bool WriteByteArray(BinaryWriter writer)
        {
            bool bres = false;

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(2, VText.ErrorWritingMessage);
                return false;
            }
            bres = ((CPUFileInfoPayload)this._messPayload).WriteByteArray(writer);
            return bres;
        }

        #endregion

        #region "Protocol Specific Methods"

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);
            if (this._messPayload == null)
            {
                EvlerioLogger.Log(2, VText.XNullMsg);
                return;
            }
            ((CPUFileInfoPayload)this._messPayload).LoadMessage(deviceID, paramID, value);
        }

        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base result is ignored; the return value comes only from the payload.
            base.ReadFromMessage(deviceID, paramID);
            if (this._messPayload == null)
            {
                EvlerioLogger.Log(2, VText.XNullMsg);
                return 0;
            }
            return ((CPUFileInfoPayload)this._messPayload).ReadFromMessage(deviceID, paramID);
        }

        /// <summary>
        /// Unlike the firmware messages, this does not reload the CPU header after setting the
        /// payload.
        /// </summary>
        public void LoadMessageBuffer(string hash, uint size)
        {
            if (this._messPayload == null)
            {
                EvlerioLogger.Log(2, VText.MNullPayload);
                return;
            }
            ((CPUFileInfoPayload)this._messPayload).LoadMessageBuffer(hash, size);
        }

        public uint ReadMessageBuffer(ref string hash)
        {
            if (this._messPayload == null)
            {
                EvlerioLogger.Log(2, VText.MNullPayload);
                return 0;
            }
            return ((CPUFileInfoPayload)this._messPayload).ReadMessageBuffer(ref hash);
        }

        #endregion
    }
}
