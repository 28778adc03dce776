using System.Windows;
using Evlerio.Controls;
using Evlerio.ObjectID;
using Evlerio.PersistenceManager;
using Evlerio.Utilities;
using Evlerio.Conditions;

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
