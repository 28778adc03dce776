/*
 * Wraps a CPUFileLoadBeginPayload in a CPU message, delegating every operation to the base class
 * first and then to the payload. The payload carries a name, a hash and a 32-bit size.
 * LoadMessageBuffer sets all three. ReadMessageBuffer returns name and hash through ref parameters
 * and passes on the payload's UInt32 result. The byte stream holds the base header followed by the
 * payload, and a base failure stops before the payload.
 */
using System;

using Evlerio.ObjectID;
using Evlerio.Utilities;


namespace Evlerio.Messaging
{
    public class EvlerioCPUFileLoadBeginMessage : EvlerioCPUMessage
    {
        private const UInt16 CLASS_VERSION = 0;

        /* internal operations */
        public EvlerioCPUFileLoadBeginMessage()
        {
            // Created here and kept for the life of the object. The casts below depend on this
            // exact payload type.
            _messPayload = new CPUFileLoadBeginPayload();
        }

        public override uint CalculateMessageSize()
        {
            // Header size from the base class plus the payload's size when a payload exists.
            UInt32 size = base.CalculateMessageSize();

            if (_messPayload != null)
            {
                size += _messPayload.CalculateMessageSize();
            }

            return size;
        }

        public override Boolean ReadByteArray(System.IO.BinaryReader reader)
        {
            Boolean result = false;

            // A failed header read is logged and returns false without reading the payload.
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to read the superclass information");

                return false;
            }

            // The reader is already past the header, so the payload reads its fields from the
            // current position.
            result = ((CPUFileLoadBeginPayload)_messPayload).ReadByteArray(reader);
            
            return result;
        }

        public override Boolean WriteByteArray(System.IO.BinaryWriter writer)
        {
            Boolean result = false;

            // The payload is written only after a successful header write.
            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to write the superclass information");

                return false;
            }
            
            result = ((CPUFileLoadBeginPayload)_messPayload).WriteByteArray(writer);

            return result;
        }

        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, Int32 value)
        {
            // The base class takes the arguments first, then the payload receives the same ones.
            base.LoadMessage(deviceID, paramID, value);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return;
            }

            ((CPUFileLoadBeginPayload)_messPayload).LoadMessage(deviceID, paramID, value);
        }

        public override Int32 ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The base result is stored but not used. The payload's value, or 0 with no payload,
            // is what returns.
            Int32 result = base.ReadFromMessage(deviceID, paramID);

            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "DSP Payload contents are null");

                return 0;
            }

            return ((CPUFileLoadBeginPayload)_messPayload).ReadFromMessage(deviceID, paramID);
        }

        /// <summary>
        /// All three values go straight to the payload. A null payload is logged and nothing is
        /// stored.
        /// </summary>
        public void LoadMessageBuffer(String name, String hash, UInt32 size)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPU Payload contents are null");

                return;
            }

            ((CPUFileLoadBeginPayload)_messPayload).LoadMessageBuffer(name, hash, size);
        }

        /// <summary>
        /// Returns the payload's UInt32 result. It returns 0, with name and hash unchanged, when
        /// the payload is null.
        /// </summary>
        public UInt32 ReadMessageBuffer(ref String name, ref String hash)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "CPU Payload contents are null");

                return 0;
            }

            return ((CPUFileLoadBeginPayload)_messPayload).ReadMessageBuffer(ref name, ref hash);
        }
    }
}
