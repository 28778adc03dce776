using System.Xml.XPath;

namespace Evlerio.EvlerioComponentDefinition
{
	/// <summary>
	/// Definition of a mini panel type in the mini panel library. A mini panel has only the
	/// common definition attributes.
	/// </summary>
	public class MiniPanelDefinition : ComponentDefinition
	{
		public MiniPanelDefinition() : base()
		{
		}

		public override uint LoadXML(XPathNavigator nav)
		{
			return base.LoadXML(nav);
		}
	}
}
