using System.Xml.XPath;
using System.Security.Cryptography;

using System.Windows;
using System.Windows.Controls;
using SWMShapes = System.Windows.Shapes;
using WindowsPoint = System.Windows.Point;

using Evlerio.Utilities;
using Evlerio.Display;
using Evlerio.Event;



namespace Evlerio.GalteRel
{
    /// <summary>
    /// Define IO change request to the container, EvlerioWorkspace actually
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void IOChangeRequestHandler(object sender, EvlerioIOEditingEventArgs e);

}
