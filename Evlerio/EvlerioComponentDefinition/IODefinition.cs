/*
 * Adds no behavior to ComponentDefinition; LoadXML hands the navigator to the base loader and
 * returns its result unchanged.
 */
using System.Xml.XPath;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.EvlerioComponentDefinition
{
	public class IODefinition : ComponentDefinition
	{
		public IODefinition():base()
		{
		}

		public override uint LoadXML (XPathNavigator nav)
		{
			return base.LoadXML (nav);
		}
	}
}
