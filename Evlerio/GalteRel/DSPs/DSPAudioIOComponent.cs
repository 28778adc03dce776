using System.Windows.Controls;
using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.GalteRel.DSPs;

namespace Evlerio.GalteRel.DSPs
{
    /// <summary>
    /// Input/output component whose label edits are always tagged as audio points.
    /// </summary>
    public class DSPAudioIOComponent : DSPInputOutputComponent
    {
        #region OVERRIDES
        public DSPAudioIOComponent()
            : base()
        {
        }

        public override void UpdateIOModuleLabel(EvlerioIOPoint ioPoint,
                                IOINOUT ioType, int index)
        {
            // Labels are updated with point type LOCAL_AUDIO here. The audio type is applied only in the
            // label-changed callback below.
            updateIOLabel((EvlerioIO)ioPoint, ioType, IOPointType.LOCAL_AUDIO, index);
        }

        protected override void invokeComponentIOLabelChangedCallback(
                                EvlerioIOEditingEventArgs e)
        {
            //set the point type as audio
            if (e != null)
            {
                // The event is marked as audio before the base raises it. A null event is passed
                // on unchanged.
                e.SetTargetPointType(IOPointType.SYSTEM_AUDIO);
            }
            base.invokeComponentIOLabelChangedCallback(e);
        }

        #endregion
    }
}
