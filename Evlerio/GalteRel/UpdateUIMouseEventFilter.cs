/*
 * Declares UpdateUIMouseEventFilter, a public delegate type whose handlers take a sender and
 * EvlerioMouseEventArgs and return nothing.
 */
using System.Xml.XPath;
using System.Security.Cryptography;

using System.Windows;
using System.Windows.Controls;
using SWMShapes = System.Windows.Shapes;
using WindowsPoint = System.Windows.Point;

using Evlerio.Utilities;
using Evlerio.Event;

using Evlerio.GalteRel.DSPs;


namespace Evlerio.GalteRel
{
    public delegate void UpdateUIMouseEventFilter(object sender, EvlerioMouseEventArgs e);
}
