/*
 * Specializes ComponentLibrary by overriding GenerateNewDefinition to return a fresh
 * ContainerDefinition on each call.
 */
using System.Xml.XPath;

namespace Evlerio.EvlerioComponentDefinition
{
	public class ContainerLibrary : ComponentLibrary
	{
		public ContainerLibrary () : base ()
		{
		}

		protected override ComponentDefinition GenerateNewDefinition ()
		{
			return new ContainerDefinition ();
		}
	}
}
