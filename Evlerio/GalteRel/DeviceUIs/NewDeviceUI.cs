/*
 * Declares one public delegate type, NewDeviceUI, whose handlers receive a sender and an
 * EvlerioDeviceProxyNewDeviceEventArgs and return nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Net.Sockets;
using System.Timers;
using SWMShapes = System.Windows.Shapes;

using System.Xml.XPath;

using Evlerio.Utilities;
using Evlerio.Event;

using Evlerio.GalteRel.DeviceUIs;

using Evlerio.EvlerioProxys;

namespace Evlerio.GalteRel.DeviceUIs
{
    #region Event Handler 
    public delegate void NewDeviceUI(object sender, EvlerioDeviceProxyNewDeviceEventArgs e);

    #endregion
}
