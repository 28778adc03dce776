/*
 * Delegate signature for undo notifications, carrying the sender and EvlerioObjectUndoEventArgs.
 */
namespace Evlerio.ObjectID
{
    public delegate void ObjectUndoEventHandler(object sender, EvlerioObjectUndoEventArgs e);
}
