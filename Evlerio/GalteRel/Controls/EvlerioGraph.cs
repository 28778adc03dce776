// Stand-in: no source file for EvlerioGraph was in the project. Written from its callers only:
// ComponentFactory (new EvlerioGraph() for OBJECT_CONTROL_GRAPH), ControlPanelContainer
// (SetNumberOfFrequencyBand), BaseControl (is EvlerioGraph) and EvlerioLabel
// (_graphicEQFrequencyString, indexed 0..30 for 31, 15 and 7 band graphic EQs).
using System;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Controls
{
    /// <summary>
    /// The graph control of a control panel. It keeps the number of frequency bands of the module
    /// it is placed for.
    /// </summary>
    public class EvlerioGraph : BaseControl
    {
        /// <summary>
        /// Centre frequencies of the 31 bands of a 1/3 octave graphic EQ. A 15 band EQ uses every
        /// second entry from index 1, a 7 band EQ every third entry from index 2.
        /// </summary>
        public static readonly string[] _graphicEQFrequencyString = new string[]
        {
            "20", "25", "31.5", "40", "50", "63", "80", "100", "125", "160",
            "200", "250", "315", "400", "500", "630", "800", "1k", "1.25k", "1.6k",
            "2k", "2.5k", "3.15k", "4k", "5k", "6.3k", "8k", "10k", "12.5k", "16k",
            "20k"
        };

        private int _numberOfFrequencyBand;

        public EvlerioGraph()
        {
        }

        public void SetNumberOfFrequencyBand(int numberOfBand)
        {
            _numberOfFrequencyBand = numberOfBand;
        }
    }
}
