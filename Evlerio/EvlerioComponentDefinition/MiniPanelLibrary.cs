/*
 * Specializes ComponentLibrary by overriding GenerateNewDefinition to return a fresh
 * MiniPanelDefinition on each call.
 */
using System.Xml.XPath;

namespace Evlerio.EvlerioComponentDefinition
{
	public class MiniPanelLibrary : ComponentLibrary
	{
		public MiniPanelLibrary () : base ()
		{
		}

		protected override ComponentDefinition GenerateNewDefinition ()
		{
			return new MiniPanelDefinition ();
		}

	}
}
