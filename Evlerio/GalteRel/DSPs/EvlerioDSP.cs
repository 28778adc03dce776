/*
 * Declares two delegates: a public one taking a sender and EvlerioEventArgs, and an internal
 * parameterless one.
 */
using System.Windows;
using System.Windows.Controls;
using SWMShapes = System.Windows.Shapes;

using Evlerio.Utilities;
using Evlerio.Event;
using Evlerio.GalteRel.DSPs;

namespace Evlerio.GalteRel.DSPs
{
    public delegate void ObjectModifiedEventHandler(object sender, EvlerioEventArgs e);

    internal delegate void UIObjectModifiedHandler();
}
