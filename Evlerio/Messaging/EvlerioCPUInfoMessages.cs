using System;
using System.IO;
using Evlerio.Network;
using Evlerio.ObjectID;
using Evlerio.Utilities;


namespace Evlerio.Messaging
{
    /// <summary>
    /// Defines the netlist info message
    /// </summary>
    public class EvlerioCPUNetlistInfoMessage : EvlerioCPUMessage
    {
        private const UInt16 MESS_TOKEN = 0x0000;
        #region Constructors and finalizer
        public EvlerioCPUNetlistInfoMessage()
        {
            _messPayload = new CPUNetlistInfoPayload();
        }
        #endregion

        #region Methods
        /// <summary>
        /// This functions overrides the base class function. It calculates the message size for
        /// this current message.
        /// </summary>
        /// <returns>Returns the calculated variable for message size</returns>
        public override UInt32 CalculateMessageSize()
        {
            UInt32 messageSize;

            messageSize = base.CalculateMessageSize();
            // With no payload, the size is just the message header.
            if (_messPayload != null)
                messageSize += _messPayload.CalculateMessageSize();

            return messageSize;
        }

        /// <summary>
        /// This function will be used to fill the class variables from a given reader
        /// </summary>
        /// <param name="reader">The input reader to the function</param>
        /// <returns>Returns the status if this operation is successful or not</returns>
        public override bool ReadByteArray(BinaryReader reader)
        {
            bool status = false;

            // Now read the base class, Always check whether the base class is completely read
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Calling the read byte function of base class EvlerioMessage fails.");
                return false;
            }

            // Only reached after the header has been read successfully, so the payload starts at
            // the right offset.
            status = ((CPUNetlistInfoPayload)(_messPayload)).ReadByteArray(reader);

            return status;
        }

        /// <summary>
        /// This function writes the class variables to the given writer.
        /// </summary>
        /// <param name="writer">The output writer of the function</param>
        /// <returns>Returns the status if this operation is successful or not</returns>
        public override bool WriteByteArray(BinaryWriter writer)
        {
            bool status = false;
            // Always write the base class first to the buffer, then only this class data
            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Calling the write byte function of base class EvlerioMessage fails.");
                return false;
            }

            status = ((CPUNetlistInfoPayload)(_messPayload)).WriteByteArray(writer);
            return status;
        }

        /// <summary>
        /// This function is used by the main message to load a particular device ID
        /// </summary>
        /// <param name="deviceID">The device data to be loaded</param>
        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Netlist message info is null");
                return;
            }
            ((CPUNetlistInfoPayload)(_messPayload)).LoadMessage(deviceID, paramID, value);
        }

        /// <summary>
        /// This functions reads the values stored in an internal structure to the given device ID
        /// </summary>
        /// <param name="deviceID">The Device id to which the data will be written</param>
        /// <returns>The status if the write was successful</returns>
        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The status from the base class is not used; the result comes from the payload.
            int status = base.ReadFromMessage(deviceID, paramID);
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Netlist message info is null");
                return 0;
            }
            return ((CPUNetlistInfoPayload)(_messPayload)).ReadFromMessage(deviceID, paramID);
        }

        /// <summary>
        /// Passes the name and size straight to the payload; nothing happens apart from a log entry
        /// when the payload is missing.
        /// </summary>
        public void LoadMessageBuffer(string name, UInt32 size)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Netlist message info is null");
                return;
            }
            ((CPUNetlistInfoPayload)(_messPayload)).LoadMessageBuffer(name, size);
        }

        /// <summary>
        /// Returns 0 and leaves the name untouched when there is no payload.
        /// </summary>
        public UInt32 ReadMessageBuffer(ref string name)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Netlist message info is null");
                return 0;
            }
            return ((CPUNetlistInfoPayload)(_messPayload)).ReadMessageBuffer(ref name);
        }
        #endregion
    }

    /// <summary>
    /// Defines the file info read message
    /// </summary>
    public class EvlerioCPUFileInfoReadMessage : EvlerioCPUMessage
    {
        private const UInt16 MESS_TOKEN = 0x0000;
        #region Constructors and finalizer
        public EvlerioCPUFileInfoReadMessage()
        {
            _messPayload = new CPUFileInfoReadPayload();
        }
        #endregion

        #region Methods
        /// <summary>
        /// This functions overrides the base class function. It calculates the message size for
        /// this current message.
        /// </summary>
        /// <returns>Returns the calculated variable for message size</returns>
        public override UInt32 CalculateMessageSize()
        {
            UInt32 messageSize;

            messageSize = base.CalculateMessageSize();
            if (_messPayload != null)
                messageSize += _messPayload.CalculateMessageSize();

            return messageSize;
        }

        /// <summary>
        /// This function will be used to fill the class variables from a given reader
        /// </summary>
        /// <param name="reader">The input reader to the function</param>
        /// <returns>Returns the status if this operation is successful or not</returns>
        public override bool ReadByteArray(BinaryReader reader)
        {
            bool status = false;

            // Now read the base class, Always check whether the base class is completely read
            if (!base.ReadByteArray(reader))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Calling the read byte function of base class EvlerioMessage fails.");
                return false;
            }

            // Reading the payload depends on the header having been consumed first.
            status = ((CPUFileInfoReadPayload)(_messPayload)).ReadByteArray(reader);

            return status;
        }

        /// <summary>
        /// This function writes the class variables to the given writer.
        /// </summary>
        /// <param name="writer">The output writer of the function</param>
        /// <returns>Returns the status if this operation is successful or not</returns>
        public override bool WriteByteArray(BinaryWriter writer)
        {
            bool status = false;
            // Always write the base class first to the buffer, then only this class data
            if (!base.WriteByteArray(writer))
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Calling the write byte function of base class EvlerioMessage fails.");
                return false;
            }

            status = ((CPUFileInfoReadPayload)(_messPayload)).WriteByteArray(writer);
            return status;
        }

        /// <summary>
        /// This function is used by the main message to load a particular device ID
        /// </summary>
        /// <param name="deviceID">The device data to be loaded</param>
        public override void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
            base.LoadMessage(deviceID, paramID, value);
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "File read message info is null");
                return;
            }
            ((CPUFileInfoReadPayload)(_messPayload)).LoadMessage(deviceID, paramID, value);
        }

        /// <summary>
        /// This functions reads the values stored in an internal structure to the given device ID
        /// </summary>
        /// <param name="deviceID">The Device id to which the data will be written</param>
        /// <returns>The status if the write was successful</returns>
        public override int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            int status = base.ReadFromMessage(deviceID, paramID);
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "File read message info is null");
                return 0;
            }
            return ((CPUFileInfoReadPayload)(_messPayload)).ReadFromMessage(deviceID, paramID);
        }

        public void LoadMessageBuffer(string name)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "File read message info is null");
                return;
            }
            ((CPUFileInfoReadPayload)(_messPayload)).LoadMessageBuffer(name);
        }

        /// <summary>
        /// When there is no payload, the name is left as the caller passed it.
        /// </summary>
        public void ReadMessageBuffer(ref string name)
        {
            if (_messPayload == null)
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "File read message info is null");
                return;
            }
            ((CPUFileInfoReadPayload)(_messPayload)).ReadMessageBuffer(ref name);
        }
        #endregion
    }
}
