using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WindowsPoint = System.Windows.Point;

using EvlerioDefinitions;
using Evlerio.Utilities;

using Evlerio.GalteRel.DSPs;

using Evlerio.Display;

namespace Evlerio.GalteRel.Dialogs
{
    #region Event handlers
    /// <summary>
    /// These match same-named delegates in other namespaces but are separate types.
    /// </summary>
    public delegate void UpdateUIDeviceModified ();
    public delegate void UpdateUIObject ();
    #endregion
}
