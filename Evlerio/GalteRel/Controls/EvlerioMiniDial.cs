/*
 * Mini control that loads the dial template and accepts drops only of dial-type parameters.
 */
using System;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Evlerio.Utilities;
using Evlerio.ObjectID;

using Evlerio.EvlerioComponentDefinition;

using Evlerio.Windows.Utilities;

namespace Evlerio.GalteRel.Controls
{
    public class EvlerioMiniDial : EvlerioMiniControl
    {

        private const String EVLERIO_TEMPLATE = "ControlMiniDialTemplate";

        public EvlerioMiniDial()
            : base()
        {
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
        }
        /// <summary>
        /// Accepts a BaseControl whose parameter definition asks for a dial mini control. It does
        /// so only when this control has no control IDs yet or when its first ID IsSimilar to the
        /// source's first ID, so every later drop must match the first.
        /// </summary>
        protected override bool dropAllowed (EvlerioComponent component)
        {
            if (component != null && component is BaseControl)
            {
                DSPParameterDefinition paramDef;
                EvlerioDSPControlID controlData = ((BaseControl)component).GetFirstControlID();
                paramDef = ((BaseControl)component).GetDSPParameterDefinition();
                if (paramDef != null && paramDef.GetMiniControlType() == DSPParameterMiniControlType.MINI_CONTROL_DIAL)
                {
                    if (_controlIDList == null || _controlIDList.Count == 0
                        || ((EvlerioDSPControlID)_controlIDList[0]).IsSimilar(controlData))
                        return true;
                }
            }
            return false;
        }
    }
}
