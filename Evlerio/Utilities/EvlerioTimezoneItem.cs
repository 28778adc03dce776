using System;
using System.Xml.XPath;

namespace Evlerio.Utilities
{
    /// <summary>
    /// One time-zone entry read from a TIMEZONE node.
    /// </summary>
    public class EvlerioTimeZoneItem
    {
        private const string XIXML_ROOT = "EVLERIO";
        public const string XML_ITEM_NODE = "TIMEZONE";
        private const string XML_NAME_ATTRIBUTES = "NAME";
        private const string XML_DST = "DST";
        private const string XML_ZONE = "TZ";

        public EvlerioTimeZoneItem()
        {

        }

        private string _name;
        private string _value;
        private bool _hasDST;

        public void LoadXML(XPathNavigator nav)
        {
            XPathNavigator navItem = null;

            // The NAME node fills _name and the TZ node fills _value, so GetName returns the display
            // name and GetValue the zone string that a device stores.
            navItem = nav.SelectSingleNode(XML_NAME_ATTRIBUTES);
            if (navItem != null)
            {
                _name = navItem.Value;
            }
            navItem = nav.SelectSingleNode(XML_ZONE);
            if (navItem != null)
            {
                _value = navItem.Value;
            }

            navItem = nav.SelectSingleNode(XML_DST);
            if (navItem != null)
            {
                string dst = navItem.Value;
                // DST stays false unless the node is present and equals the true literal.
                _hasDST = String.Equals(dst, EvlerioConstant.BOOLEAN_TRUE);
            }
        }

        public string GetName()
        {
            return _name;
        }

        public string GetValue()
        {
            return _value;
        }

        public bool HasDayLightSaving()
        {
            return _hasDST;
        }
    }
}
