namespace Evlerio.Event
{
    /// <summary>
    /// General handler signature; the event data is EvlerioEventArgs, carrying no mouse or QC
    /// fields.
    /// </summary>
    public delegate void EvlerioEventHandler(object sender, EvlerioEventArgs e);
}
