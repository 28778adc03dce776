/*
 * Delegate signature for delete requests, passing the sender and editing event arguments.
 */
namespace Evlerio.ObjectID
{
    public delegate void ObjectDeleteRequestHandler(object sender, EvlerioObjectEditingEventArgs e);
}
