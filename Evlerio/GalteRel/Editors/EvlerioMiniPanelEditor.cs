using System.Windows;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Editors
{
	/// <summary>
	/// Holds no state of its own and adds nothing to EvlerioBaseEditor.
	/// </summary>
	class EvlerioMiniPanelEditor : EvlerioBaseEditor
	{
		public EvlerioMiniPanelEditor()
		{
		}
	}
}
