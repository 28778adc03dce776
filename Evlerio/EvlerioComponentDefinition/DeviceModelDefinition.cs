/*
 * Reads a device model from one XML element: a hexadecimal boot ID, three firmware version strings
 * and up to sixteen model type names TYPE_1 to TYPE_16, after the base load whose error code it
 * returns. GetModelList hands back only the non-empty type names.
 */
using System;
using System.Xml.XPath;
using Evlerio.ObjectID;

namespace Evlerio.EvlerioComponentDefinition
{
	public class DeviceModelDefinition : ComponentDefinition
	{
		private	const	string	DEFINITION_TYPE_BASE		= "TYPE_";
		private	const	string	BOOT_ID				  		= "BOOT_ID";
		private const	string	CPU_FW_VERSION				= "CPU_FW";
		private const	string	ANALOG_FW_VERSION			= "ANALOG_FW";
		private const	string	FP_FW_VERSION				= "PANEL_FW";

		private const 	int		MAX_TYPE 				=	16;

		private	string		_cpuFW;
		private	string		_analogFW;
		private string		_fpFW;
		private ushort		_bootID;
		private	string[]	_modelType = new string[MAX_TYPE];

		public DeviceModelDefinition() : base()
		{
		}

		public override uint LoadXML(XPathNavigator nav)
		{
			uint error = base.LoadXML(nav);
			int index;
			string attributeName;

			string attribute = nav.GetAttribute(BOOT_ID,string.Empty);
			if (attribute != null && attribute != "")
			{
				// MAX_TYPE serves here as radix 16, so BOOT_ID is hexadecimal: 1A becomes 26.
				_bootID = Convert.ToUInt16(attribute,MAX_TYPE);
			}

			_cpuFW = nav.GetAttribute(CPU_FW_VERSION,string.Empty);
			_analogFW =  nav.GetAttribute(ANALOG_FW_VERSION,string.Empty);
			_fpFW =  nav.GetAttribute(FP_FW_VERSION,string.Empty);
			
			for (index=0;index<MAX_TYPE;index++)
			{
				// Index 0 reads TYPE_1 and index 15 reads TYPE_16; missing names come back as
				// empty strings.
				attributeName = DEFINITION_TYPE_BASE + (index+1);
				_modelType[index] = nav.GetAttribute(attributeName,string.Empty);
			}

			return error;
		}

		/// <summary>
		/// Counts non-empty names, returns null when there are none, then copies them in order into
		/// an array of exactly that size: TYPE_1=A and TYPE_3=B give {A, B}.
		/// </summary>
		public string[] GetModelList()
		{
			string[] list;
			int i=0;
			int j=0;
			
			for (;i<MAX_TYPE;i++)
			{
				if (_modelType[i] != null && _modelType[i] != "")
				{
					j++;
				}
			}

			if (j <= 0)
			{
				return null;
			}
			list = new string[ j];
			i=0;
			j=0;
			for (;i<MAX_TYPE;i++)
			{
				if (_modelType[i] != null && _modelType[i] != "")
				{
					list[j++] = _modelType[i];
				}
			}

			return list;
		}

		public ushort GetBootID()
		{
			return _bootID;
		}

		public string GetCPUFirmwareVersion()
		{
			return _cpuFW;
		}
		
		public string GetAnalogFirmwareVersion()
		{
			return _analogFW;
		}	
		
		public string GetFPFirmwareVersion()
		{
			return _fpFW;
		}

	}
}
