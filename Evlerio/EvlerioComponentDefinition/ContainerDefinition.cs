namespace Evlerio.EvlerioComponentDefinition
{
    // System
    using System.Xml.XPath;

    // Utilities
    using Evlerio.Utilities;

    /*  ***** Description ***** 
        Container Definition Class
    */
    public class ContainerDefinition : ConnectivityComponentDefinition
    {
        #region Constructor / Destructor

        public ContainerDefinition()
        {
        }

        #endregion Constructor / Destructor

        #region Public Methods

        /// <summary>
        /// Adds no fields of its own; loading and the returned id come entirely from
        /// ConnectivityComponentDefinition.
        /// </summary>
        public override uint LoadXML(XPathNavigator nav)
        {
            return base.LoadXML(nav);
        }

        #endregion Public Methods

    } // End of Class ContainerDefinition
} 
// End of Namespace EvlerioComponentDefinition
