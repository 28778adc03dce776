using System.Windows;
using System.Windows.Controls;

using Evlerio.Utilities;
using Evlerio.GalteRel.Containers;
using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Editors
{
    /// <summary>
    /// The EvlerioSiteMasterDeviceEditor
    /// </summary>
    public class EvlerioSiteMasterDeviceEditor : EvlerioBaseEditor
    {
        /// <summary>
        /// Contructor of EvlerioSiteMasterDeviceEditor
        /// </summary>
        public EvlerioSiteMasterDeviceEditor()
            : base()
        {
        }
    }
}
