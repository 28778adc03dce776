/*
 * Holds what is needed to deliver one network event: its type, the event arguments, and handler
 * delegates for upload progress, configuration, device info and DSP value updates, all kept as
 * public fields.
 */
using Evlerio.Event;

namespace Evlerio.Network
{
    #region Classes    
    /// <summary>
    /// This class is used to deliver the network events.
    /// </summary>
    public class EvlerioNetworkHandlerThreadArguments
    {
        public NetworkEventType _eventType;
        public NetworkUploadProgressEventHandler _networkUploadProgressHandler;
        public NetworkConfigInfoEventHandler _networkConfigHandler;
        public NetworkDeviceInfoEventHandler _networkDeviceInfoHandler;
        public NetworkDSPEventHandler _networkDSPValueUpdateHandler;
        public Evlerio.Event.EvlerioEventArgs _handlerEvent;
    }
    #endregion
}
