/*
 * Declares the ProjectModeUpdate delegate, whose handlers receive a single string named mode and
 * return nothing; unlike the other handler delegates in this document, it has no sender argument.
 */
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

using Evlerio.EvlerioProxys;
using Evlerio.GalteRel;
using Evlerio.GalteRel.Editors;

namespace Evlerio.GalteRel.Editors
{
    #region Event Handlers
    public delegate void ProjectModeUpdate(string mode);

    #endregion
}
