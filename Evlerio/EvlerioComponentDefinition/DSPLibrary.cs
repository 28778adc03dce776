/*
 * A component library whose new definitions are DSP module definitions, with lookups of a
 * parameter's default value by component ID or by name. Both lookups return 0 when either the
 * component or the parameter is not found, the same value as a stored default of zero.
 */
using System.Xml.XPath;
using Evlerio.ObjectID;
using Evlerio.Utilities;

namespace Evlerio.EvlerioComponentDefinition
{
	public class DSPLibrary : ComponentLibrary
	{
		public DSPLibrary () : base ()
		{
		}

		protected override ComponentDefinition GenerateNewDefinition ()
		{
			return new DSPModulesDefinition ();
		}
		
		public int GetDefaultDisplayValue(uint compID,ushort paramID)
		{
			DSPModulesDefinition dspDef = null;
			DSPParameterDefinition paramDef = null;

			// The cast expects the stored definition to be a DSPModulesDefinition, the type
			// GenerateNewDefinition creates for this library.
			dspDef = (DSPModulesDefinition)GetComponentDefinition(compID);
			if (dspDef != null)
			{
				paramDef = dspDef.GetParameterDefinition(paramID);
				if (paramDef != null)
				{
					return paramDef.GetDefaultValue();
				}
				return 0;
			}
			return 0;
		}


		public int GetDefaultDisplayValue(string compName,ushort paramID)
		{
			DSPModulesDefinition dspDef = null;
			DSPParameterDefinition paramDef = null;

			dspDef = (DSPModulesDefinition)GetComponentDefinition(compName);
			if (dspDef != null)
			{
				paramDef = dspDef.GetParameterDefinition(paramID);
				if (paramDef != null)
				{
					return paramDef.GetDefaultValue();
				}
				return 0;
			}
			return 0;
		}

	}
}
