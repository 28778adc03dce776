/*
 * Implements a small button control that stores a reverse flag, saves and restores it as a REVERSE
 * attribute in XML, and exposes it through the property list. The flag comes from loaded XML, from
 * a dragged-in toggle button, or from a property edit, and it feeds GetInvertStatusIndicator. Each
 * override calls the base class first and then adds the button-specific handling.
 */
using System;
using System.IO;
using System.Xml.XPath;

using Evlerio.ObjectID;
using Evlerio.Utilities;
using Evlerio.EvlerioComponentDefinition;
using DrawingPoint = System.Drawing.Point;
using WPFPoint = System.Windows.Point;
using System.Windows;
using System.Windows.Controls;

namespace Evlerio.GalteRel.Controls
{
	public class EvlerioMiniButton : EvlerioMiniControl
	{
		private const string EVLERIO_TEMPLATE = "ControlMiniButtonTemplate";
		private const string CONTROL_REVERSE_STATE = "REVERSE";
		private Boolean _reverse;
		public EvlerioMiniButton()
			: base()
		{
			Template = FindResource(EVLERIO_TEMPLATE) as ControlTemplate;
		}

		public override void LoadXMLAttribute(XPathNavigator nav)
		{
			base.LoadXMLAttribute(nav);

			// Only the exact text "TRUE" turns the flag on, so "true", a missing attribute or an
			// empty value all leave it false.
			string strValue = nav.GetAttribute(EvlerioMiniButton.CONTROL_REVERSE_STATE, string.Empty);
			_reverse = (strValue != null) && (strValue == "TRUE");
		}

		public override void UpdateXMLAttributes(FileStream fs)
		{
			// The variable stays null when the flag is off, so nothing is added after the base
			// attributes. When the flag is on, appending to null simply yields the formatted text.
			string appendString = null;
			base.UpdateXMLAttributes(fs);

			if (_reverse)
			{
				appendString += string.Format(" {0}=\"{1}\"", EvlerioMiniButton.CONTROL_REVERSE_STATE,
					"TRUE");
			}

			EvlerioUtility.FileAddText(fs, appendString);
		}

		#region Internal Interface

		/// <summary>
		/// A drop is accepted only for a control whose parameter definition asks for a button mini
		/// control. If this button already holds IDs, the new control must also be similar to the
		/// first one held.
		/// </summary>
		protected override bool dropAllowed(EvlerioComponent component)
		{
			if (component != null && component is BaseControl)
			{
				EvlerioDSPControlID controlID = ((BaseControl)component).GetFirstControlID();
				DSPParameterDefinition paramDef = ((BaseControl)component).GetDSPParameterDefinition();
				if ((paramDef != null) && (paramDef.GetMiniControlType() == DSPParameterMiniControlType.MINI_CONTROL_BUTTON))
				{
					if ((_controlIDList == null) || (_controlIDList.Count == 0) ||
						(((EvlerioDSPControlID)_controlIDList[0]).IsSimilar(controlID)))
					{
						return true;
					}
				}
			}

			return false;
		}

		protected override void copyControlParameterFromObject(BaseControl controlObject)
		{
			base.copyControlParameterFromObject(controlObject);
			if (controlObject is EvlerioGenericToggleButton)
			{
				_reverse = ((EvlerioGenericToggleButton)controlObject).IsReverse();
			}
			else
			{
				// Any other source type clears the flag, so a value from an earlier copy cannot
				// carry over.
				_reverse = false;
			}

		}

		#endregion

		#region EvlerioControlComponent overrides

		public override Boolean GetInvertStatusIndicator()
		{
			return _reverse;
		}

		public override Boolean LoadPropertyAttributes(EvlerioSystemProperties propertyList)
		{
			if (!base.LoadPropertyAttributes(propertyList))
			{
				return false;
			}

			propertyList.AddProperty(EvlerioPropertyType.OBJECT_VALUE_VALUE, convertObjectValueDisplayString(_objValue) + GetUnitString());
			propertyList.AddProperty(EvlerioPropertyType.OBJECT_REVERSE_STATUS, _reverse);
			return true;
		}

		public override Boolean UpdatePropertyAtributes(EvlerioPropertyData propertyData)
		{
			string str = null;
			int value = 0;
			Boolean controlUpdated = false;
			// A true result from the base class means it already handled this property.
			if (base.UpdatePropertyAtributes(propertyData))
			{
				return true;
			}

			if (_readOnly)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_WARNING, "EvlerioMiniButton->UpdatePropertyAtributes: Cannot update ReadOnly object. Update Aborted");
				// Returns true so a read-only edit is treated as handled and goes no further.
				return true;
			}

			EvlerioPropertyType type = propertyData.GetPropertyType();
			switch (type)
			{
				case EvlerioPropertyType.OBJECT_VALUE_VALUE:
					propertyData.GetPropertyData(ref str);
					// The value must lie within the UI range, inclusive at both ends. Text that
					// fails to convert, or falls outside the range, leaves the value unchanged and
					// returns false.
					if (convertStringToDisplayValue(str, ref value) &&
						(value <= GetUIMaxValue()) &&
						(value >= GetUIMinValue()))
					{
						_objValue = value;
						controlUpdated = true;
					}
					break;

				case EvlerioPropertyType.OBJECT_REVERSE_STATUS:
					propertyData.GetPropertyData(ref _reverse);
					controlUpdated = true;
					break;

				default:
					controlUpdated = false;
					break;
			}

			if (controlUpdated)
			{
				MarkUIModified();
				invokeObjectModifiedCallback();
			}
			return controlUpdated;
		}
		#endregion
	}
}
