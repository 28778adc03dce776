/*
 * Three object states; NORMAL, being first, is the default zero value.
 */
namespace Evlerio.ObjectID
{
    public enum EvlerioObjectStates
    {
        NORMAL, EDITING, CONTROLLING, 
    }
}
