/*
 * Names the USB upgrade stages, valued 0 to 5 in order, with NOT_STARTED as the default.
 */
using Evlerio.Messaging;

namespace Evlerio.USB
{
    public enum USBUpgradeState
    {
        NOT_STARTED=0,
        INITIALIZING,
        SEND_BOOTID,
        START_IMAGE_LOAD,
        SEND_IMAGE_BLOCK,
        FINISH_BLOCK
    }
}
