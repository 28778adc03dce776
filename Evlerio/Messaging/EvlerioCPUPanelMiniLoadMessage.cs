/*
 * Wraps a CPUPanelMiniLoadPayload in a CPU message. Its size is the base size plus the payload
 * size, and serializing handles the base part before delegating to the payload. LoadMessageBuffer,
 * LoadMessageSize and GetBufferDataSize pass data and sizes straight through to the payload.
 */
using System;
using System.IO;

using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.Messaging
{
    public class EvlerioCPUPanelMiniLoadMessage : EvlerioCPUMessage
    {
        private const ushort NODATA_MESSAGE_SIZE = 0;

        public EvlerioCPUPanelMiniLoadMessage()
        {
            _messPayload = new CPUPanelMiniLoadPayload();
        }

        public override UInt32 CalculateMessageSize()
        {
            UInt32 size = base.CalculateMessageSize();

            if (_messPayload != null)
            {
                size += _messPayload.CalculateMessageSize();
            }

            return size;
        }

        /// <summary>
        /// Passes the size and data to the payload first, then calls LoadMessage with null
        /// arguments and zero. Without a payload it only logs.
        /// </summary>
        public void LoadMessageBuffer(UInt32 size, Byte[] data)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUPanelMiniLoadMessage :: LoadMessageBuffer Error !!");
                return;
            }

            ((CPUPanelMiniLoadPayload)_messPayload).LoadMessageBuffer(size, data);
            LoadMessage(null, null, 0);
        }

        /// <summary>
        /// Sets only the size on the payload, without data and without calling LoadMessage.
        /// </summary>
        public void LoadMessageSize(UInt32 panelSize)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUPanelMiniLoadMessage :: LoadMessageSize Error !!");
                return;
            }

            ((CPUPanelMiniLoadPayload)_messPayload).LoadMessageSize(panelSize);
        }

        /// <summary>
        /// Reads the size back through the payload's GetBufferMiniDataSize. It assumes _messPayload
        /// holds a CPUPanelMiniLoadPayload, as the constructor sets it.
        /// </summary>
        public UInt32 GetBufferDataSize()
        {
            return ((CPUPanelMiniLoadPayload)_messPayload).GetBufferMiniDataSize();
        }

        public override bool ReadByteArray(System.IO.BinaryReader reader)
        {
            bool ret = false;
            
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: Read :: BaseRead failed !!");
                return false;
            }

            // Runs only after the base part has been read, since the payload bytes follow it in
            // the stream.
            ret = _messPayload.ReadByteArray(reader);

            return ret;
        }

        public override bool WriteByteArray(System.IO.BinaryWriter writer)
        {
            bool ret = false;

            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPUMessage :: WriteByteArray :: BaseWrite failed !!");
                return false;
            }

            ret = _messPayload.WriteByteArray(writer);

            return ret;
        }
    }
}
