/*
 * Panel device editor variant whose only change is applying a named style resource when
 * constructed; panel selection and editing behaviour come from the base editor.
 */
using System.Windows;

using Evlerio.Utilities;

namespace Evlerio.GalteRel.Editors
{
	/// <summary>
	/// The EvlerioNeuPanelPCDeviceEditor
	/// </summary>
	public class EvlerioNeuPanelPCDeviceEditor : EvlerioNeuPanelDeviceEditor
	{
        #region Class Definition
		private const string EVLERIO_TEMPLATE = "EvlerioNeuPanelPCDeviceEditorTemplate";
        #endregion

		/// <summary>
		/// Contructor of EvlerioNeuPanelPCDeviceEditor
		/// </summary>
		public EvlerioNeuPanelPCDeviceEditor()
			: base()
		{
			// FindResource throws if the key is missing, and the cast yields null if the resource
			// is not a Style.
			this.Style = FindResource(EVLERIO_TEMPLATE) as Style;
		}
	}
}
