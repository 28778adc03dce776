/*
 * Adds a manufacturer name to the connectivity definition data. LoadXML runs the base load first,
 * stores the MANUFACTURER attribute, and returns the base ID unchanged.
 */
namespace Evlerio.EvlerioComponentDefinition
{
    // System
    using System;
    using System.Xml.XPath;

    // Utilities
    using Evlerio.Utilities;

    /*  ***** Description ***** 
        Manufacturer Defintion
    */
    public class ManufacturerDefinition : ConnectivityComponentDefinition
    {
        // Constants
        private const string    MANUFACTURER_NAME    = "MANUFACTURER";        

        // Member variables
        private string          _manufacturer;

        public ManufacturerDefinition()
        {
        }

        public override uint LoadXML(XPathNavigator nav)
        {
            // Declare variables
            uint    ret_value           = base.LoadXML(nav);
            // GetAttribute yields an empty string when MANUFACTURER is absent, so GetManufacturer
            // then returns empty, not null.
            _manufacturer               = nav.GetAttribute(ManufacturerDefinition.MANUFACTURER_NAME, String.Empty);           

            return ret_value;
        }

        public string GetManufacturer()
        {
            return _manufacturer;
        }
    }

}
