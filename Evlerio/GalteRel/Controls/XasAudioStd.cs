// Stand-in: no source file for XasAudioStd was in the project. Written from its only caller,
// EvlerioLabel.SubstituteLabel, which compares the number of output columns of a per-frequency
// control (ControlPanelContainer passes the module's number of frequency bands) with these values
// to pick the entry of EvlerioGraph._graphicEQFrequencyString for a 7, 15 or 31 band graphic EQ.
using System;

namespace Evlerio.GalteRel.Controls
{
    /// <summary>
    /// Audio standards used by the control labels.
    /// </summary>
    public static class XasAudioStd
    {
        /// <summary>
        /// Output channel layouts of a module, by their number of output channels (bands).
        /// </summary>
        public enum ChannelTypeOut
        {
            GRAPHIC_EQ_7 = 7,
            GRAPHIC_EQ_15 = 15,
            GRAPHIC_EQ_31 = 31
        }
    }
}
