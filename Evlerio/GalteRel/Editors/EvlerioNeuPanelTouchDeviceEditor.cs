/*
 * Inherits all editing behavior from EvlerioNeuPanelDeviceEditor and differs only in the style it
 * applies, looked up by resource key when constructed.
 */
using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.GalteRel.Editors;

using System.Windows;
using System.Windows.Controls;

namespace Evlerio.GalteRel.Editors
{
    public class EvlerioNeuPanelTouchDeviceEditor : EvlerioNeuPanelDeviceEditor
    {
        private const string EVLERIO_TEMPLATE = "EvlerioNeuPanelTouchDeviceEditorTemplate";

        public EvlerioNeuPanelTouchDeviceEditor()
            : base()
        {
            Style = FindResource(EVLERIO_TEMPLATE) as Style;
        }
    }

}
