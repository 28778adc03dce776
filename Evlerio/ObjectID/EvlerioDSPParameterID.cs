/*
 * Extends a DSP module ID with module type, channel, aux and parameter numbers and carries them
 * through XML, comparison, copying and a text key. Each override calls the base class first, so
 * base fields are read, written, compared and copied before these four. Reading takes the
 * attributes MT, C, A and P from an element; writing emits a DSP_PARAM element holding the base
 * attributes plus each non-zero field here.
 */
using System;
using System.IO;
using System.Xml.XPath;
using Evlerio.Utilities;

namespace Evlerio.ObjectID
{
	public class EvlerioDSPParameterID :EvlerioDSPModuleID
	{
		public const string		XML_PARAM_ID_NODE		= "DSP_PARAM";
	
		private const string	XML_PRESET_MODULE_TYPE	= "MT";
		private const string	XML_PRESET_CHANNEL_ID	= "C";
		private const string	XML_PRESET_AUX_ID		= "A";
		private const string	XML_PRESET_PARAM_ID		= "P";

		protected ushort _dspModuleType;
		protected ushort _dspChannelID;
		protected ushort _dspAuxID;
		protected ushort _dspParameterID;

		private string _dspObjectKey;

		public EvlerioDSPParameterID()
		{
		}

		/// <summary>
		/// Numbers are decimal; an absent or empty attribute leaves the field at its current value,
		/// and non-numeric text throws FormatException.
		/// </summary>
		public override void LoadXMLAttribute(XPathNavigator nav)
		{
			base.LoadXMLAttribute (nav);

			string attribute;
			attribute = nav.GetAttribute(XML_PRESET_MODULE_TYPE,string.Empty);
			if (attribute != null && attribute != "")
			{
				_dspModuleType = Convert.ToUInt16(attribute);
			}
			attribute = nav.GetAttribute(XML_PRESET_CHANNEL_ID,string.Empty);
			if (attribute != null && attribute != "")
			{
				_dspChannelID = Convert.ToUInt16(attribute);
			}
			attribute = nav.GetAttribute(XML_PRESET_AUX_ID,string.Empty);
			if (attribute != null && attribute != "")
			{
				_dspAuxID = Convert.ToUInt16(attribute);
			}
			attribute = nav.GetAttribute(XML_PRESET_PARAM_ID,string.Empty);
			if (attribute != null && attribute != "")
			{
				_dspParameterID = Convert.ToUInt16(attribute);
			}
		}

		public override void UpdateXMLAttributes(FileStream fs)
		{
			string attribute = null;

			base.UpdateXMLAttributes (fs);

			// Zero fields are omitted and read back as zero only into a fresh object, since
			// loading keeps the current value for a missing attribute: module type 3 and parameter
			// 7 with channel and aux 0 append MT="3" P="7".
			if (_dspModuleType != 0)
			{
				attribute += string.Format (" {0}=\"{1}\"", XML_PRESET_MODULE_TYPE, _dspModuleType);
			}
			if (_dspChannelID != 0)
			{
				attribute += string.Format (" {0}=\"{1}\"", XML_PRESET_CHANNEL_ID, _dspChannelID);
			}
			if (_dspAuxID != 0)
			{
				attribute += string.Format (" {0}=\"{1}\"", XML_PRESET_AUX_ID, _dspAuxID);
			}
			if (_dspParameterID != 0)
			{
				attribute += string.Format (" {0}=\"{1}\"", XML_PRESET_PARAM_ID, _dspParameterID);
			}
			EvlerioUtility.FileAddText (fs, attribute);
		}

		/// <summary>
		/// Opens the tag, lets the virtual UpdateXMLAttributes append the attributes, then closes
		/// with an empty element and a newline.
		/// </summary>
		public override void UpdateXML(FileStream fs)
		{
			string text = null;

			text = string.Format("<{0}",XML_PARAM_ID_NODE);
			EvlerioUtility.FileAddText (fs, text);
			UpdateXMLAttributes (fs);
			text = string.Format("></{0}>\n",XML_PARAM_ID_NODE);
			EvlerioUtility.FileAddText (fs, text);
		}
		
		/// <summary>
		/// Joins seven values with hyphens, device physical ID first and parameter ID last: 1, 3,
		/// EQ, 5, 0, 0, 7 give 1-3-EQ-5-0-0-7. The result is rebuilt on every call; the setters do
		/// not touch the cached copy.
		/// </summary>
		public string GenerateDSPObjectKey()
		{
			_dspObjectKey = string.Format ("{0}-{1}-{2}-{3}-{4}-{5}-{6}",
				_devicePhysicalID,
				_dspModuleType,
				_dspModuleDefName,
				_dspModulePermID,
				_dspChannelID,
				_dspAuxID,
				_dspParameterID);
			return _dspObjectKey;
		}

		/// <summary>
		/// Exact match: the base match plus equal module type, parameter, channel and aux.
		/// </summary>
		public override bool IsTheSame (EvlerioDSPParameterID dspid)
		{
			if (!base.IsTheSame (dspid))
			{
				return false;
			}
			if (!IsTheSameModuleType (dspid._dspModuleType))
			{
				return false;
			}
			if (!IsTheSameParameter (dspid._dspParameterID))
			{
				return false;
			}
			if (!IsTheSameChannel (dspid._dspChannelID))
			{
				return false;
			}
			if (!IsTheSameAux (dspid._dspAuxID))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Looser match: the base similarity plus equal module type and parameter, ignoring channel
		/// and aux, so one parameter on channels 1 and 2 counts as similar.
		/// </summary>
		public override bool IsSimilar (EvlerioDSPParameterID dspid)
		{
			if (!base.IsSimilar (dspid))
			{
				return false;
			}
			if (!IsTheSameModuleType (dspid._dspModuleType))
			{
				return false;
			}
			if (!IsTheSameParameter (dspid._dspParameterID))
			{
				return false;
			}
			return true;
		}

		private bool IsTheSameModuleType (ushort type)
		{
			if (type != _dspModuleType)
			{
				return false;
			}
			return true;
		}

		private bool IsTheSameChannel (ushort channelid)
		{
			if (channelid != _dspChannelID)
			{
				return false;
			}
			return true;
		}
		
		private bool IsTheSameAux (ushort auxid)
		{
			if (auxid != _dspAuxID)
			{
				return false;
			}
			return true;
		}
		
		private bool IsTheSameParameter (ushort parameterid)
		{
			if (parameterid != _dspParameterID)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A null source is logged at level 2 and leaves this object unchanged; the object key is
		/// not copied.
		/// </summary>
		public override void Copy (EvlerioDSPParameterID dspid)
		{
			if (dspid == null)
			{
				EvlerioLogger.Log (2, "EvlerioDSPParameterID->Copy: Null DSP ID");
				return;
			}
			base.Copy (dspid);
			_dspModuleType = dspid._dspModuleType;
			_dspChannelID = dspid._dspChannelID;
			_dspAuxID = dspid._dspAuxID;
			_dspParameterID = dspid._dspParameterID;
		}

		public  ushort GetParameterID()
		{
			return _dspParameterID;
		}

		public ushort GetModuleType()
		{
			return _dspModuleType;
		}

		public ushort GetChannelID()
		{
			return _dspChannelID;
		}

		public  ushort GetAuxID()
		{
			return _dspAuxID;
		}

		public  void SetParameterID (ushort id)
		{
			_dspParameterID = id;
		}

		public void SetModuleType (ushort type)
		{
			_dspModuleType = type;
		}

		public void SetChannelID (ushort id)
		{
			_dspChannelID = id;
		}

		public void SetAuxID (ushort id)
		{
			_dspAuxID = id;
		}
	}
}
