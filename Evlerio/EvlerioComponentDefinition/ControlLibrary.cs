/*
 * Specializes ComponentLibrary by overriding GenerateNewDefinition to return a fresh
 * ControlDefinition on each call.
 */
using System.Xml.XPath;

namespace Evlerio.EvlerioComponentDefinition
{
	public class ControlLibrary : ComponentLibrary
	{
		public ControlLibrary () : base ()
		{
		}

		protected override ComponentDefinition GenerateNewDefinition ()
		{
			return new ControlDefinition ();
		}
	}
}
