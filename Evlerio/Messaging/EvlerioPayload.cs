using System.IO;

using TalveTo.Runtime;
using Evlerio.ObjectID;

namespace Evlerio.Messaging
{
    /// <summary>
    /// Evlerio payload base class: defines a polymorphic abstract object for Evlerio payloads.
    /// This class provides methods that should be overriden to handle specific payloads in its derived classes.
    /// </summary>
    public class EvlerioPayload
    {
        /// <summary>
        /// The base part has zero length; each derived class adds its own fixed part on top of
        /// this.
        /// </summary>
        const ushort X_PAYLOAD_SIZE = 0;

        /// <summary>
        /// A method is ready to be overridden to calculate his payload's size.
        /// </summary>
        /// <returns>the size of the message</returns>
        public virtual uint CalculateMessageSize()
        {
            // Overrides should start from this base result and add their own bytes, so sizes
            // accumulate up the class chain.
            return 0;
        }

        /// <summary>
        /// Read binary data of payload from the io stream
        /// </summary>
        /// <param name="reader">the BinaryReader pointing to an io stream</param>
        /// <returns>true if data read successfully, false otherwise</returns>
        public virtual bool ReadByteArray(BinaryReader reader)
        {
            // Successfully read byte payload
            return true;
        }

        /// <summary>
        /// Write the payload to the IO writer
        /// </summary>
        /// <param name="writer">the BinaryWriter pointing to an io stream</param>
        /// <returns>true if data write successfully, false otherwise</returns>
        public virtual bool WriteByteArray(BinaryWriter writer)
        {
            // Successfully write byte payload
            return true;
        }

        /// <summary>
        /// A method is ready to be overridden to read attributes from a GUI component
        /// that links its XML document to this message to load the actual payload in it.
        /// </summary>
        /// <param name="deviceID">a reference to a EvlerioDeviceID object that contains a GUI </param>
        /// <param name="paramID">a ObjectID that indicates the receiver ObjectID of the payload</param>
        /// <param name="value">value from GUI EvlerioConfigDoc</param>
        public virtual void LoadMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID, int value)
        {
        }

        /// <summary>
        /// A method is ready to be overridden to write attributes to a GUI component
        /// that links its XML document to this message to read the actual payload from it.
        /// </summary>
        /// <param name="deviceID">a reference to a EvlerioDeviceID object that contains a GUI </param>
        /// <param name="paramID">a ObjectID that indicates the receiver ObjectID of the payload</param>
        public virtual int ReadFromMessage(EvlerioDeviceID deviceID, EvlerioDSPParameterID paramID)
        {
            // The default result is 0; derived classes that only forward here also return 0.
            return 0;
        }
    }
}
