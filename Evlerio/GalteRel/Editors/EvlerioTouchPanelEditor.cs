using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.Event;
using Evlerio.ObjectID;

using Path = System.IO.Path;
using Evlerio.GalteRel.Containers;

namespace Evlerio.GalteRel.Editors
{
	/// <summary>
	/// This editor is a place holder for the Touch Panel component.
	/// </summary>
    class EvlerioTouchPanelEditor : EvlerioBaseEditor
    {
        /// <summary>
        /// Constructor.
        /// </summary>
		public EvlerioTouchPanelEditor()
            : base()
        {
		}
    }
}
