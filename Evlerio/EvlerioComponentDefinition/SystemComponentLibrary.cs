using System.Xml.XPath;

namespace Evlerio.EvlerioComponentDefinition
{
	/// <summary>
	/// A component library whose definitions are system component definitions.
	/// </summary>
	public class SystemComponentLibrary : ComponentLibrary
	{
		public SystemComponentLibrary () : base ()
		{
		}

		protected override ComponentDefinition GenerateNewDefinition ()
		{
			return new SystemComponentDefinition ();
		}
	}
}
