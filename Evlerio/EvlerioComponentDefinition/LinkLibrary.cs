/*
 * Supplies a component library whose factory hook produces LinkDefinition objects, leaving all
 * other behaviour to ComponentLibrary.
 */
using System.Windows;

namespace Evlerio.EvlerioComponentDefinition
{
    public class LinkLibrary : ComponentLibrary
    {
        public LinkLibrary() :  base()
        {
        }

        protected override ComponentDefinition  GenerateNewDefinition()
        {
            return new LinkDefinition();
        }
    }
}
