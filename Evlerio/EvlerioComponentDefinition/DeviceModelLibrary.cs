/*
 * Library of device model definitions that finds a definition by boot ID with a linear scan over
 * every stored definition, returning the first match the scan meets, or null.
 */
using System.Xml.XPath;

namespace Evlerio.EvlerioComponentDefinition
{
	public class DeviceModelLibrary : ComponentLibrary
	{
		public DeviceModelLibrary () : base ()
		{
		}

		protected override ComponentDefinition GenerateNewDefinition ()
		{
			return new DeviceModelDefinition ();
		}

		public DeviceModelDefinition GetDefinitionByBootID(ushort bootID)
		{
			foreach (uint key in _componentDefList.Keys)
			{
				DeviceModelDefinition compDef = (DeviceModelDefinition)_componentDefList[key];
				if (compDef != null)
				{
					if (compDef.GetBootID() == bootID)
					{
						return compDef;
					}
				}
			}
			return null;
		}
	}
}
