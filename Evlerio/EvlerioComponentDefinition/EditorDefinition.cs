/*
 * Definition type that EditorLibrary creates for each library node; its LoadXML returns the base
 * ComponentDefinition load unchanged and adds nothing.
 */
namespace Evlerio.EvlerioComponentDefinition
{
    // System
    using System.Xml.XPath;

    using Evlerio.Utilities;

    /*  ***** Description ***** 
        Editor Module Defintion
    */
    public class EditorDefinition : ComponentDefinition
    {
        public EditorDefinition()
        {
        }

        public override uint LoadXML(XPathNavigator nav)
        {
            return base.LoadXML(nav);
        }
    }

}
