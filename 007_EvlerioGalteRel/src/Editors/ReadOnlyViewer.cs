using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using WinControl = System.Windows.Controls;
using SWMShapes = System.Windows.Shapes;


using Microsoft.Win32;
using System.Xml.XPath;

using Evlerio.Utilities;
using Evlerio.Event;
using Evlerio.Display;

using Evlerio.EvlerioProxys;
using Evlerio.GalteRel;
using Evlerio.GalteRel.Editors;

namespace Evlerio.GalteRel.Editors
{
    #region Event Handlers
    /// <summary>
    /// Carries the project mode as a plain string, so senders and handlers must agree on its text.
    /// </summary>
    public delegate void ProjectModeUpdate(string mode);

    #endregion

    #region Definition
    /// <summary>
    /// What is to be done with the action?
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
        OBJECT_ACTION = 0x01,
        OBJECT = 0x02
    }
    #endregion
}
