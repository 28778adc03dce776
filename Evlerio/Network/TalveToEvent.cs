/*
 * Names the kinds of network event and gives a handler signature for each kind, every handler
 * taking the sender and an event-specific argument type.
 */
using System;
using System.Runtime.CompilerServices;

using Evlerio.Messaging;

namespace Evlerio.Network
{ 
    public enum NetworkEventType
    {
        /// <summary>
        /// Being zero, this is the value of an unassigned field; the members below count up from 1
        /// to 4.
        /// </summary>
        UNKONWN = 0,
        DSP_VALUE_EVENT,
        DEVICE_INFO_EVENT,
        CONFIG_INFO_EVENT,
        UPLOAD_PROGRESS_EVENT,
    }

    public delegate void NetworkDSPEventHandler(Object sender, EvlerioNetworkDSPEventArgs e);
    public delegate void NetworkDeviceInfoEventHandler(Object sender, EvlerioNetworkDeviceInfoEventArgs e);
    public delegate void NetworkConfigInfoEventHandler(Object sender, EvlerioNetworkConfigInfoEventArgs e);
    public delegate void NetworkUploadProgressEventHandler(Object sender, EvlerioNetworkUploadProgressEventArgs e);
    public delegate void NetworkPresetInfoEventHandler(Object sender, EvlerioNetworkPresetInfoEventArgs e);
    
}
