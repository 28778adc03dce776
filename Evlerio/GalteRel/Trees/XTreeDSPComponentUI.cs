/*
 * Tree item for a DSP module definition; it enables itself for a device model according to the
 * definition's supported and excluded model lists.
 */
using System;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using System.Windows;
using System.Windows.Controls;

namespace Evlerio.GalteRel.Trees
{
    public class XTreeDSPComponentUI : XTreeUI
    {
        private const String EVLERIO_TEMPLATE = "XTreeDSPComponentTemplate";
        private DSPModulesDefinition _compDef;

        public XTreeDSPComponentUI()
        {
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
        }

        public override void SetTreeItemEnable (bool enable)
        {
            base.SetTreeItemEnable (enable);
        }

        /// <summary>
        /// A disable request always disables. Otherwise a non-empty supported list decides by
        /// itself, enabling the item only if it contains the model. Failing that, a non-empty
        /// excluded list that contains the model disables it. With no model, no definition or no
        /// lists, the item is enabled. Contains matches substrings, so the model "A1" is found in
        /// "A100,A200".
        /// </summary>
        public void SetTreeItemEnable (bool enable, String deviceModel)
        {
            if (!enable)
            {
                base.SetTreeItemEnable(false);
                return;
            }
            if (deviceModel != null && deviceModel != "" && _compDef != null)
            {
                String supportedModel = _compDef.GetSupportedModel ();
                if (supportedModel != null && supportedModel != "")
                {
                    base.SetTreeItemEnable (supportedModel.Contains (deviceModel));
                    return;
                }
                String excludedModel = _compDef.GetExcludedModel ();
                if (excludedModel != null && excludedModel != "")
                {
                    base.SetTreeItemEnable (!excludedModel.Contains (deviceModel));
                    return;
                }
            }
            base.SetTreeItemEnable (true);
        }

        public DSPModulesDefinition GetComponentDefinition()
        {
            return _compDef;
        }

        public void SetComponentDefinition(DSPModulesDefinition def)
        {
            _compDef = def;
        }
    }
}
