using System.Linq;

using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.GalteRel.Editors;

namespace Evlerio.GalteRel.DSPs
{
    public class DSPNetworkIOComponent : DSPInputOutputComponent
    {
        #region Constructors

        /// <summary>
        /// Constructor from Template
        /// </summary>
        public DSPNetworkIOComponent()
        {
        }

        public override void UpdateIOModuleLabel(EvlerioIOPoint ioPoint, IOINOUT ioType, int index)
        {
            // Network IO labels are always updated on NETWORK_AUDIO, whatever the point's own type.
            updateIOLabel((EvlerioIO)ioPoint, ioType, IOPointType.NETWORK_AUDIO, index);
        }

        #endregion
        #region Protected Method

        /// <summary>
        /// Invok the IO Label Changed CB out of the column
        /// </summary>
        /// <param name="e"></param>
        protected override void invokeComponentIOLabelChangedCallback(EvlerioIOEditingEventArgs e)
        {
            if (e != null)
            {
                // The target type is stamped before the base call so that subscribers see
                // NETWORK_AUDIO. A null argument is still passed on to the base.
                e.SetTargetPointType(IOPointType.NETWORK_AUDIO);
            }

            base.invokeComponentIOLabelChangedCallback(e);
        }
        #endregion
    }
}
