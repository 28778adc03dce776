/*
 * Event data for link editing. It carries the link, which resize thumb moved with its X and Y
 * deltas, and a target link type. All are public fields, set directly or through the two setters.
 */
using System.Xml.XPath;
using Evlerio.ObjectID;  
using Evlerio.Event; 

namespace  Evlerio.GalteRel {
    public class EvlerioLinkEditingEventArgs : EvlerioEventArgs
    {
        public EvlerioLink _linkObject; 

        // For Link resize 
        public int _thumbNumber; 
        public int _delta_X;
        public int _delta_Y;

        public EvlerioLinkType   _targetLinkType; 

        public EvlerioLinkEditingEventArgs() {

        }

        public void SetThumbData(int thumb,int delta_x, int delta_y)
        {
            _thumbNumber = thumb;
            _delta_X = delta_x;
            _delta_Y = delta_y;
        }

        public void SetTargetLinkType(EvlerioLinkType type)
        {
            _targetLinkType = type; 
        }

    }

}
