/*
 * Nine I/O point kinds, crossing local, network or system scope with audio, logic or control.
 */
namespace Evlerio.ObjectID
{
    public enum IOPointType
    {
        LOCAL_AUDIO, LOCAL_LOGIC, 
        NETWORK_AUDIO, NETWORK_LOGIC, 
        SYSTEM_AUDIO, SYSTEM_LOGIC, 
        LOCAL_CONTROL, NETWORK_CONTROL, 
        SYSTEM_CONTROL, 
    }
}
