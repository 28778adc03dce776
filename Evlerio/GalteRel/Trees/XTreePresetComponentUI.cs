/*
 * Tree item UI for preset components. Its look comes from the XTreePresetComponentTemplate
 * resource, and all other behaviour comes from XTreeUI.
 */
using System.Windows;

namespace Evlerio.GalteRel.Trees
{
    public class XTreePresetComponentUI : XTreeUI
    {
        #region consts

        private const string EVLERIO_TEMPLATE = "XTreePresetComponentTemplate";

        #endregion consts

        #region constructors

        public XTreePresetComponentUI()
            : base()
        {
            // If the resource is missing or is not a ControlTemplate, the "as" cast sets Template
            // to null.
            this.Template = this.FindResource(EVLERIO_TEMPLATE) as System.Windows.Controls.ControlTemplate;
        }

        #endregion constructors
    }
}
