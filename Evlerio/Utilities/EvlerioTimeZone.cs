/*
 * Loads time zone entries from an XML file in the install directory into one static list and
 * answers lookups on that list by name or by value. LoadXML first checks that the file exists and
 * that EvlerioXMLFile recognizes it as the time zone type, then parses it and appends one
 * EvlerioTimeZoneItem per matching element. Every lookup is a linear scan that returns the first
 * match or null, so lookups find nothing until LoadXML has succeeded. Each LoadXML call appends to
 * the same list without clearing it.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace Evlerio.Utilities
{
	public class EvlerioTimeZone
	{
		private const string TIME_ZONE_FILE_NAME = "TimeZone.xml";

		private const string CUSTOM_TIME_ZONE_NAME = "Custom";

		private EvlerioTimeZone()
		{
		}

		private static EvlerioTimeZone s_instance = null;

		private static ArrayList s_timeZoneList = new ArrayList();

		public static EvlerioTimeZone Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new EvlerioTimeZone();
				}
				return s_instance;
			}
		}

		public static bool LoadXML()
		{
			// The path is a plain concatenation, so the install directory setting has to end with
			// a path separator.
			string path = EvlerioSystemSettings._application_install_directory + TIME_ZONE_FILE_NAME;
			// A missing file and a file of the wrong XML type both return false here, without
			// throwing.
			if (!File.Exists(path) || EvlerioXMLFile.RetrieveEvlerioXMLType(path) != EvlerioXMLType.TIME_ZONE_XML)
			{
				Console.WriteLine(string.Format("Time zone file is missing or invalid: {0}", path));
				return false;
			}
			try
			{
				XPathDocument document;
				XmlReaderSettings settings = new XmlReaderSettings();
				// With DTDs ignored and no resolver, the reader loads no DTD or external entity
				// while parsing.
				settings.DtdProcessing = DtdProcessing.Ignore;
				settings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create(path, settings))
				{
					document = new XPathDocument(reader);
				}
				XPathNavigator root = document.CreateNavigator();
				// Matches TIMEZONE elements at any depth, in document order.
				XPathNodeIterator iterator = root.Select("//" + EvlerioTimeZoneItem.XML_ITEM_NODE);
				while (iterator.MoveNext())
				{
					// The clone stays on this element while the iterator moves on, so each item
					// reads from its own fixed position.
					XPathNavigator navigator = iterator.Current.Clone();
					EvlerioTimeZoneItem item = new EvlerioTimeZoneItem();
					item.LoadXML(navigator);
					// Items added before an exception stay in the list, since the catch below does
					// not remove them.
					s_timeZoneList.Add(item);
				}
			}
			catch (Exception ex)
			{
				string message;
				if (ex != null)
				{
					message = ex.Message;
				}
				else
				{
					message = "Unknown error";
				}
				Console.WriteLine(string.Format("Failed to load time zone file: {0}", message));
				return false;
			}
			return true;
		}

		public static string[] GetTimeZoneNameList()
		{
			// Returns null, not an empty array, when nothing has been loaded.
			if (s_timeZoneList == null || s_timeZoneList.Count <= 0)
			{
				return null;
			}
			int count = s_timeZoneList.Count;
			string[] names = new string[count];
			int index = 0;
			foreach (EvlerioTimeZoneItem item in s_timeZoneList)
			{
				if (index < count)
				{
					names[index++] = item.GetName();
				}
			}
			return names;
		}

		public static EvlerioTimeZoneItem GetTimeZoneByName(string name)
		{
			foreach (EvlerioTimeZoneItem item in s_timeZoneList)
			{
				// Plain string equality is ordinal and case-sensitive; with duplicate names the
				// first one loaded wins.
				if (item.GetName() == name)
				{
					return item;
				}
			}
			return null;
		}

		public static string GetTimeZoneValueByName(string name)
		{
			foreach (EvlerioTimeZoneItem item in s_timeZoneList)
			{
				if (item.GetName() == name)
				{
					return item.GetValue();
				}
			}
			return null;
		}

		public static EvlerioTimeZoneItem GetTimeZoneByValue(string value)
		{
			foreach (EvlerioTimeZoneItem item in s_timeZoneList)
			{
				if (item.GetValue() == value)
				{
					return item;
				}
			}
			return null;
		}

		public static string GetTimeZoneNameByValue(string value)
		{
			foreach (EvlerioTimeZoneItem item in s_timeZoneList)
			{
				if (item.GetValue() == value)
				{
					return item.GetName();
				}
			}
			return null;
		}
	}
}
