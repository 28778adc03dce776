/*
 * Library whose GenerateNewDefinition factory makes LoadLibraryXML build an IODefinition for each
 * DEFINITION node of the loaded file.
 */
namespace Evlerio.EvlerioComponentDefinition
{
    // System
    using System.Xml.XPath;

    // Utilities
    using Evlerio.Utilities;

    /*  ***** Description ***** 
        IO Library Construction Class
    */

    public class IOLibrary : ComponentLibrary
    {
        public IOLibrary()
        {
        }

        protected override ComponentDefinition GenerateNewDefinition()
        {
            return new IODefinition();
        }
    }

}
