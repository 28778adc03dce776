/*
 * Special edit sources: UNKNOWN is implicitly zero, and the others take distinct negative values.
 */
namespace Evlerio.ObjectID
{
    public enum ObjectSpecialAction
    {
        UNKNOWN,
        THIRD_PARTY_CONTROL_EDIT = -1,
        SYSTEM_SCHEDULER_EDIT = -2,
        WEB_INTERFACE_EDIT = -3,
    }
}
