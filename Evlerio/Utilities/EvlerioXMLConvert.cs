// The XML text helpers that EvlerioUser.cs calls through its
// `Convert` alias. They stand under a name of their own, since a class named Convert in
// Evlerio.Utilities would hide System.Convert.
using System;
using System.Xml.XPath;

namespace Evlerio.Utilities
{
	public class EvlerioXMLConvert
	{
		/// <summary>
		/// Value of the first child element of that name, or the default when there is none.
		/// </summary>
		public static String XPathNavigatorGetChildNodeValue(XPathNavigator nav, String childName, String defaultValue)
		{
			XPathNavigator child = nav.SelectSingleNode(childName);
			if (child == null)
				return defaultValue;
			return child.Value;
		}

		/// <summary>
		/// "&lt;tag&gt;" when open is true, "&lt;/tag&gt;" otherwise.
		/// </summary>
		public static String ToXMLTag(bool open, String tag)
		{
			return (open ? "<" : "</") + tag + ">";
		}

		public static String ToTrueString()
		{
			return EvlerioConstant.BOOLEAN_TRUE;
		}

		public static String ToFalseString()
		{
			return EvlerioConstant.BOOLEAN_FALSE;
		}
	}
}
