/*
 * Delegate signature for handlers receiving a sender and EvlerioObjectEditingEventArgs.
 */
namespace Evlerio.ObjectID
{
    public delegate void ObjectSelectedEventHandler(object sender, EvlerioObjectEditingEventArgs e);
}
