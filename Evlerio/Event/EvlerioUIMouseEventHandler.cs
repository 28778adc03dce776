namespace Evlerio.Event
{
    /// <summary>
    /// It takes the same EvlerioMouseEventArgs as EvlerioMouseEventHandler, yet the two delegate
    /// types cannot be assigned to each other.
    /// </summary>
    public delegate void EvlerioUIMouseEventHandler(object sender, EvlerioMouseEventArgs e);
}
