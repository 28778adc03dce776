/*
 * Holds upload progress details for one device and command for event handlers: whether the upload
 * is done, the buffer size, a percentage and a success flag. The constructor sets every field, so
 * it always replaces the true default of _success.
 */
using System;
using Evlerio.Event;
using Evlerio.Messaging;

namespace Evlerio.Network
{
    public class EvlerioNetworkUploadProgressEventArgs : EvlerioEventArgs
    {
        public UInt64 _deviceID;
        public String _commandName;
        public Boolean _done;
        public UInt32 _bufferSize;
        public Int32 _percentage;
        public Boolean _success = true;

        public EvlerioNetworkUploadProgressEventArgs(UInt64 deviceID, String commandName, Boolean done, UInt32 bufferSize, Int32 percentage, Boolean success)
        {
            _deviceID = deviceID;
            _commandName = commandName;
            _done = done;
            _bufferSize = bufferSize;
            _percentage = percentage;
            _success = success;
        }
    }
}
