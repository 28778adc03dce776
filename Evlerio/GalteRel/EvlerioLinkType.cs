/*
 * Declares three delegates that share one signature, a sender plus EvlerioLinkEditingEventArgs,
 * and the EvlerioLinkType enum, which runs from UNKNOWN at 0 to SIX_POINT_LINK at 4.
 */
using System.Xml.XPath;

using System.Windows.Controls;
using SWMShapes = System.Windows.Shapes;

using Evlerio.Utilities;
using Evlerio.Event;

using Evlerio.GalteRel.DSPs;

namespace Evlerio.GalteRel
{
    public delegate void LinkTypeChangeRequestHandler(object sender, EvlerioLinkEditingEventArgs e);
    public delegate void ComponentLinkCreatedEventHandler(object sender, EvlerioLinkEditingEventArgs e);
    public delegate void ComponentLinkDeletedEventHandler(object sender, EvlerioLinkEditingEventArgs e);

    public enum EvlerioLinkType
    {
        /// <summary>
        /// Zero, so a default-initialized EvlerioLinkType reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,
        STRAIGHT_LINK = 1,
        TWO_POINT_LINK = 2,
        FOUR_POINT_LINK = 3,
        SIX_POINT_LINK = 4
    }
}
