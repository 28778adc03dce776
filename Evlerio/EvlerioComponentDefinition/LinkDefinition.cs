using System.Xml.XPath;

namespace Evlerio.EvlerioComponentDefinition
{
	/// <summary>
	/// Definition of a link type in the link library. A link has only the common definition
	/// attributes.
	/// </summary>
	public class LinkDefinition : ComponentDefinition
	{
		public LinkDefinition() : base()
		{
		}

		public override uint LoadXML(XPathNavigator nav)
		{
			return base.LoadXML(nav);
		}
	}
}
