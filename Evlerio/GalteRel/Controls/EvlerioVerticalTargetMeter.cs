/*
 * Vertical target meter that loads its own template. It tags itself with the vertical target meter
 * object type before either form of network initialization, and it sets a minimum size of 30 by
 * 100 before the template is applied.
 */
using System;
using System.Xml.XPath;
using System.Windows;
using Evlerio.Utilities;
using Evlerio.ObjectID;
using Evlerio.EvlerioComponentDefinition;
using Evlerio.EvlerioDevices;
using System.Windows.Controls;

namespace Evlerio.GalteRel.Controls
{
    public class EvlerioVerticalTargetMeter : EvlerioTargetMeter
    {
        private const String EVLERIO_TEMPLATE = "ControlVerticalTargetMeterTemplate";
        private const int DEFAULT_COMPONENT_WIDTH = 30;
        private const int DEFAULT_COMPONENT_HEIGHT = 100;

        public EvlerioVerticalTargetMeter ()
            : base ()
        {
            Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
        }

        public override void InitializeNetwork(ulong deviceID, uint modType, String moduleName,
                                         ushort moduleID, ushort paramID)
        {
            // The type is set first so it is already in place while the base initialization runs.
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_VERTICAL_TARGET_METER;
            base.InitializeNetwork(deviceID, modType, moduleName, moduleID, paramID);
        }
        public override void InitializeNetwork(EvlerioDSPParameterID controlData)
        {
            _evlerioObjectType = EvlerioObjectType.OBJECT_CONTROL_VERTICAL_TARGET_METER;
            base.InitializeNetwork(controlData);
        }

        public override void OnApplyTemplate()
        {
            // The minimum size is set before the base runs, so the base template code sees it.
            _componentMinWidth = DEFAULT_COMPONENT_WIDTH;
            _componentMinHeight = DEFAULT_COMPONENT_HEIGHT;

            base.OnApplyTemplate();
        }
        public override void SwitchObjectTemplate(string newTemplate)
        {
            base.SwitchObjectTemplate(newTemplate);
        }
    }
}
