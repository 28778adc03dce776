namespace Evlerio.Event
{
    /// <summary>
    /// Handler signature for QC events, taking EvlerioQCEventArgs as its event data.
    /// </summary>
    public delegate void EvlerioQCEventHandler(object sender, EvlerioQCEventArgs e);
}
