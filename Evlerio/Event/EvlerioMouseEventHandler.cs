namespace Evlerio.Event
{
    /// <summary>
    /// Mouse handler signature; it has the same shape as EvlerioUIMouseEventHandler but is a
    /// distinct delegate type.
    /// </summary>
    public delegate void EvlerioMouseEventHandler(object sender, EvlerioMouseEventArgs e);
}
