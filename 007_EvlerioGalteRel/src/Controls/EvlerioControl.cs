// For timer
using System.Timers;

using System.Net.Sockets;
using System.Xml.XPath;
using System.IO;
using System.Security.Cryptography;

// For XAML manipulation
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using WindowShapes = System.Windows.Shapes;
using WindowShapesPath = System.Windows.Shapes.Path;

using Evlerio.Utilities;
using EvlerioDefinitions;
using Evlerio.GalteRel.DSPs;
using Evlerio.Event;

using EvlerioConnection;


namespace Evlerio.GalteRel.Controls
{
    #region UIObject
    /// <summary>
    /// Declared separately in several namespaces; the types are distinct and cannot be assigned to
    /// each other.
    /// </summary>
    public delegate void UpdateUIObject();

    public delegate void PageRequestHandler(object sender, EvlerioPageRequestEventArgs e);
    public delegate void PresetRequestHandler(object sender, EvlerioPresetRequestEventArgs e);
    /// <summary>
    /// Carries proxy value changes so a control can forward them to the network.
    /// </summary>
    public delegate void ControlNetworkUpdateHandler(object sender, EvlerioProxys.EvlerioDSPProxyValueChangedEventArgs e);

    #endregion
}
