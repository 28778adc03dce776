/*
 * Manufacturer definition that adds nothing of its own: LoadXML defers wholly to
 * ManufacturerDefinition, which also reads the MANUFACTURER attribute.
 */
namespace Evlerio.EvlerioComponentDefinition
{
    // System
    using System.Xml.XPath;

    // Utilities
    using Evlerio.Utilities;

    /*  ***** Description ***** 
        System Component Defintion
    */
    public class SystemComponentDefinition : ManufacturerDefinition
    {

        public SystemComponentDefinition()
        {
        }

        public override uint LoadXML(XPathNavigator nav)
        {
            return base.LoadXML(nav);
        }
    }

}
