namespace Evlerio.Event
{
    /// <summary>
    /// Signature for handlers of property updates; the event data is
    /// EvlerioPropertyUpdatedEventArgs.
    /// </summary>
    public delegate void PropertyUpdatedEventHandler(object sender, EvlerioPropertyUpdatedEventArgs e);
}
