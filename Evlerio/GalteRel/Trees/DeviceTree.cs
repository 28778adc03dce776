// For Network
using System.Windows.Threading;
using System.Windows;

using System.Net.Sockets;

using Evlerio.Utilities;
using Evlerio.GalteRel.DeviceUIs;

namespace Evlerio.GalteRel.Trees
{
    #region Enumerator Definition

    #region UpdateUIDevice
    /// <summary>
    /// Parameterless callback type; the next delegate has the same shape but adds a message string.
    /// </summary>
    public delegate void UpdateUIDevice();
    public delegate void UpdateUIDeviceMessage(string message);
    #endregion

    #region UpdateUIum Definition
    /// <summary>
    /// Takes a message plus a ulong id, while the stop delegate below takes only the id.
    /// </summary>
    public delegate void UpdateStartWorkingDialog(string message, ulong id);
    public delegate void UpdateStopWorkingDialog(ulong id);
    #endregion

    #endregion
}
