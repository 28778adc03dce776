using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WindowsPoint = System.Windows.Point;

using Evlerio.Utilities;

using Evlerio.GalteRel.DSPs;


namespace Evlerio.GalteRel
{
    #region Event handlers
    /// <summary>
    /// Parameterless UI updates run on the dispatcher thread. Declared once, in the parent namespace,
    /// so that every Evlerio.GalteRel.* namespace and the programs see the same types.
    /// </summary>
    public delegate void UpdateUIDeviceModified ();
    public delegate void UpdateUIObject ();
    #endregion
}
