// Stand-in: the log texts of EvlerioConfigMessageUDPServer. The original table is not in the
// repository; the texts below are taken from the constant names.
namespace Evlerio.Network
{
    /// <summary>
    /// Log texts of the configuration UDP server. _udpServerStopMesg is also the body of the
    /// datagram that wakes the receive loop when the server stops.
    /// </summary>
    internal static class UDPServerText
    {
        public const string _udpServerOpenMesg = "UDP server open";
        public const string _udpServerCloseMesg = "UDP server close";
        public const string _udpServerStopMesg = "UDP server stop";
        public const string _udpServerSendErrorMesg = "UDP server send error: ";
        public const string _udpServerConfigErrorMesg = "UDP server config error: ";
        public const string _udpCpuPayloadMesg = "UDP CPU payload: ";
        public const string _udpDspPayloadMesg = "UDP DSP payload: ";
        public const string _udpPcPayloadMesg = "UDP PC payload: ";
        public const string _udpDefaultPayloadMesg = "UDP default payload: ";
        public const string _udpMainPacketErrorMesg = "UDP main packet error: ";
        public const string _udpClosingTmpConnectionMesg = "UDP closing temporary connection";
        public const string _udpErrorMesg519 = "UDP error 519";
        public const string _udpErrorMesg547 = "UDP error 547";
        public const string _udpErrorMesg585 = "UDP error 585";
        public const string _udpErrorMesg605 = "UDP error 605";
        public const string _udpErrorMesg633 = "UDP error 633";
        public const string _udpErrorMesg663 = "UDP error 663";
        public const string _udpErrorMesg691 = "UDP error 691";
        public const string _udpErrorMesg748 = "UDP error 748: ";
        public const string _udpErrorMesg767 = "UDP error 767";
        public const string _udpErrorMesg777 = "UDP error 777";
        public const string _udpErrorMesg786 = "UDP error 786";
        public const string _hexaPrinter = "Hexa printer: ";
    }
}
