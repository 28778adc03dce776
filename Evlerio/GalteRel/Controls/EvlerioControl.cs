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
using Evlerio.GalteRel.DSPs;
using Evlerio.Event;



namespace Evlerio.GalteRel.Controls
{
    #region UIObject
    /// <summary>
    /// Handlers get the raising object as sender and the request details in an
    /// EvlerioPageRequestEventArgs, the usual .NET event pattern.
    /// </summary>
    public delegate void PageRequestHandler(object sender, EvlerioPageRequestEventArgs e);
    /// <summary>
    /// Same shape as the page request delegate, but the arguments are typed
    /// EvlerioPresetRequestEventArgs, so a page handler cannot be attached to a preset event or the
    /// reverse.
    /// </summary>
    public delegate void PresetRequestHandler(object sender, EvlerioPresetRequestEventArgs e);

    #endregion
}
