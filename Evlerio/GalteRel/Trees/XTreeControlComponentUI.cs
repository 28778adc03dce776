/*
 * A tree item whose look is set from a named template resource when it is constructed.
 */
using System.Windows.Controls;

using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;

namespace Evlerio.GalteRel.Trees
{
    public class XTreeControlComponentUI : Evlerio.GalteRel.Trees.XTreeUI
    {
        private const string EVLERIO_TEMPLATE = "XTreeControlComponentTemplate";
        /// <summary>
        /// Constructor
        /// </summary>
        public XTreeControlComponentUI()
        {
            // FindResource throws if the key is not found. The as-cast leaves Template null if the
            // resource is not a ControlTemplate.
            this.Template = this.FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
        }
    }
}
