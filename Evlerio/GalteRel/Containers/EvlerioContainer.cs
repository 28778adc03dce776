using System.Xml.XPath;
using System.Security.Cryptography;

using System.Windows;
using System.Windows.Controls;
using SWMShapes = System.Windows.Shapes;
using WindowsPoint = System.Windows.Point;

using Evlerio.Utilities;
using Evlerio.Event;

using Evlerio.GalteRel.DSPs;

namespace Evlerio.GalteRel.Containers
{
    public delegate void ContainerPanRequestEventHandler(object sender, EvlerioComponentEditingEventArgs e);
    public delegate void ContainerStatusChangedEventHandler(object sender, EvlerioContainerStatusChangedEventArgs e);

    /// <summary>
    /// XML_UPDATED marks the project XML as regenerated after a change; MODIFIED marks changes not
    /// yet written.
    /// </summary>
    public enum ContainerXMLStatus
    {
        UNKNOWN = 0,
        MODIFIED = 1,
        // something is modified
        XML_UPDATED = 2   
    }

    /// <summary>
    /// Defines an action which modifies the current status
    /// </summary>
    public enum UndoActionDefinition
    {
        ADD = 0x01,
        MODIFY = 0x02,
        DELETE = 0x03,
        UNDO_START = 0x04
    }

    /// <summary>
    /// Define what is to be done with the current undo object
    /// </summary>
    public enum UndoHashDefinition
    {
        /// <summary>
        /// Selects whether an undo entry stores the object together with its action or the object
        /// alone.
        /// </summary>
        OBJECT_ACTION = 0x01,
        OBJECT = 0x02
    }
}
