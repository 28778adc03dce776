/*
 * Extends the base component definition with one TEMPLATE attribute, read from the same XML
 * element after the base load, and returns the base error code unchanged.
 */
using System.Xml.XPath;
using Evlerio.Event;
using Evlerio.ObjectID;

namespace Evlerio.EvlerioComponentDefinition
{
	public class ControlDefinition : ComponentDefinition
	{
		private	const	string	CONTROL_TEMPLATE		= "TEMPLATE";

		private	string		_template;

		public ControlDefinition()
		{
		}

		public override uint LoadXML(XPathNavigator nav)
		{
			uint error = base.LoadXML(nav);
			
			_template = nav.GetAttribute(CONTROL_TEMPLATE,string.Empty);
			
			return error;
		}

		public string GetTemplate()
		{
			return _template;
		}

	}
}
