/*
 * Holds one DSP parameter's range, default, step, unit and precision, plus display and third-party
 * options, loaded from the attributes of an XML element. Numbers are stored as integers scaled by
 * 10^precision: the Double getters divide by that factor, and the String getters also format the
 * result. When MAP_STR is TRUE, labels read from STR_0..STR_69 replace numbers for in-range
 * indexes. UpdateXML writes a subset of these values back as attribute text, and
 * GenerateNeutrinoWebFiles writes them as a script fragment. Call LoadXML first, or every getter
 * returns only the field initializers.
 */
using System;
using System.IO;
using System.Xml.XPath;
using Microsoft.Win32;
using Evlerio.Utilities;

namespace Evlerio.EvlerioComponentDefinition
{	/// <summary>
	/// Summary description for DSPParameterDefinition.
	/// </summary>
	public class DSPParameterDefinition : ComponentDefinition
	{
		/// <summary>
		/// Sets both the size of _mappedStrings and how many STR_n attributes are read and written,
		/// so valid label indexes are 0 to 69.
		/// </summary>
		public const int PARAMETER_MAX_STRING_VALUE = 70; //Max number of strings for 30 modules max, up to +2 standard and +8X for 15 ch
		private const string PARAMETER_MIN = "D_MIN";
		private const string PARAMETER_MAX = "D_MAX";
		private const string PARAMETER_DEFAULT = "DEFAULT";
		private const string PARAMETER_STEP = "D_STEP";
		private const string PARAMETER_UNIT = "UNIT";
		private const string PARAMETER_PRECISION = "PRECISION";
		private const string PARAMETER_FACTOR = "FACTOR";
		private const string PARAMETER_OFFSET = "OFFSET";
		private const string PARAMETER_MODULETYPE = "MODTYPE";
		private const string PARAMETER_NO_READ = "NOREAD";
		private const string PARAMETER_MAP_STRING = "MAP_STR";

		/// <summary>
		/// Joined with an index to name each label attribute; for example "STR_" + 5 gives "STR_5".
		/// </summary>
		private const string PARAMETER_STRING_VALUE = "STR_";
		private const string PARAMETER_DUPLICATE_POLICY = "DUPLICATE_POLICY";
		private const string PARAMETER_MINI_CONTROL_TYPE = "MINI_CONTROL_TYPE";
		private const string PARAMETER_3RD_PARTY_TOGGLE = "THIRD_TOGGLE";
		private const string PARAMETER_3RD_PARTY_INC = "THIRD_INC";
		private const string PARAMETER_3RD_PARTY_DATA_TYPE = "THIRD_TYPE";
		private const string PARAMETER_3RD_PARTY_STRING_TYPE = "THIRD_STRING_TYPE";

		private const string PARAMETER_PER_MODULE = "MODULE";
		private const string PARAMETER_PER_CHANNEL = "CHANNEL";
		private const string PARAMETER_PER_AUX = "AUX";
		private const string PARAMETER_PER_AUX_CHANNEL0 = "AUX_CHNL0";
		private const string PARAMETER_PER_CHANNEL_AUX = "CHANNEL_AUX";

		private const string PARAMETER_MINI_DIAL = "MINI_CONTROL_DIAL";
		private const string PARAMETER_MINI_BUTTON = "MINI_CONTROL_BUTTON";

		/// <summary>
		/// Raw limits are scaled by 10^_precision; for example, a stored 125 with precision 1 is
		/// shown as 12.5.
		/// </summary>
		private int _maxValue = 0;
		private int _minValue = 0;
		private int _defaultValue = 0;
		/// <summary>
		/// Starts at 1, which GetNumberOfDecimal treats as the simple case that returns the full
		/// precision.
		/// </summary>
		private int _step = 1;
		private string _unit = null;
		/// <summary>
		/// The number of decimal places carried by the stored integers; 0 means values are shown as
		/// whole numbers.
		/// </summary>
		private ushort _precision = 0;
		private byte _modType = 0x00;
		private bool _noRead = false;
		private bool _mapString = false;

		//Mapped strings
		private string[] _mappedStrings = new string[PARAMETER_MAX_STRING_VALUE];

		//Duplicate policy
		DSPParameterDuplicatePolicy _duplicatePolicy = DSPParameterDuplicatePolicy.PER_CHANNEL_AUX;

		//Mini control policy
		private DSPParameterMiniControlType _miniControlType = DSPParameterMiniControlType.UNKNOWN;

		//Format string saved
		private string _formatStringCache;

		//Third party
		private bool _3rdPartyToggle = false;
		private bool _3rdPartyIncrement = false;
		/// <summary>
		/// Used as is when the THIRD_TYPE attribute is absent or empty.
		/// </summary>
		private byte _3rdPartyDataType = (byte)3;
		private byte _3rdPartyStringType = (byte)0;

		#region Constructor
		public DSPParameterDefinition()
		{
		}
		#endregion

		#region Get Set
		/// <summary>
		/// Reads attributes of the element at the navigator's current position and returns the
		/// index produced by the base class unchanged.
		/// </summary>
		public override uint LoadXML(XPathNavigator nav)
		{
			string nodevalue;

			uint entityIndex = base.LoadXML(nav);

			// Numeric attributes are assigned only when present and non-empty, so absent ones keep
			// their earlier values. Convert.ToInt32 throws FormatException on non-numeric text and
			// OverflowException outside the int range.
			nodevalue = nav.GetAttribute(PARAMETER_MAX, string.Empty);
			if (nodevalue != null && nodevalue != string.Empty)
			{
				_maxValue = Convert.ToInt32(nodevalue);
			}

			nodevalue = nav.GetAttribute(PARAMETER_MIN, string.Empty);
			if (nodevalue != null && nodevalue != string.Empty)
			{
				_minValue = Convert.ToInt32(nodevalue);
			}

			nodevalue = nav.GetAttribute(PARAMETER_DEFAULT, string.Empty);
			if (nodevalue != null && nodevalue != string.Empty)
			{
				_defaultValue = Convert.ToInt32(nodevalue);
			}

			nodevalue = nav.GetAttribute(PARAMETER_STEP, string.Empty);
			if (nodevalue != null && nodevalue != string.Empty)
			{
				_step = Convert.ToInt32(nodevalue);
			}

			// Assigned without a check, so a missing UNIT gives the empty string that
			// XPathNavigator.GetAttribute returns for an absent attribute.
			_unit = nav.GetAttribute(PARAMETER_UNIT, string.Empty);

			nodevalue = nav.GetAttribute(PARAMETER_PRECISION, string.Empty);
			if (nodevalue != null && nodevalue != string.Empty)
			{
				_precision = Convert.ToUInt16(nodevalue);
			}

			nodevalue = nav.GetAttribute(PARAMETER_MODULETYPE, string.Empty);
			if (nodevalue != null && nodevalue != string.Empty)
			{
				_modType = Convert.ToByte(nodevalue);
			}

			//No Read
			nodevalue = nav.GetAttribute(PARAMETER_NO_READ, string.Empty);
			// Only the exact uppercase text "TRUE" sets the flag; "true" or "1" leave it false.
			_noRead = (nodevalue != null && nodevalue == "TRUE") ? true : false;


			//Map the strings.  These are specific strings assigned to values, in replace of numbers.
			nodevalue = nav.GetAttribute(PARAMETER_MAP_STRING, string.Empty);
			_mapString = (nodevalue != null && nodevalue == "TRUE") ? true : false;

			//Duplicate policy
			nodevalue = nav.GetAttribute(PARAMETER_DUPLICATE_POLICY, string.Empty);
			// Unrecognised or missing values fall through to PER_CHANNEL_AUX, the same value as
			// the field initializer.
			if (nodevalue == PARAMETER_PER_MODULE)
			{
				_duplicatePolicy = DSPParameterDuplicatePolicy.PER_MODULE;
			}
			else if (nodevalue == PARAMETER_PER_CHANNEL)
			{
				_duplicatePolicy = DSPParameterDuplicatePolicy.PER_CHANNEL;
			}
			else if (nodevalue == PARAMETER_PER_AUX)
			{
				_duplicatePolicy = DSPParameterDuplicatePolicy.PER_AUX;
			}
			else if (nodevalue == PARAMETER_PER_AUX_CHANNEL0)
			{
				_duplicatePolicy = DSPParameterDuplicatePolicy.PER_AUX_CHNL0;
			}
			else if (nodevalue == PARAMETER_PER_CHANNEL_AUX)
			{
				_duplicatePolicy = DSPParameterDuplicatePolicy.PER_CHANNEL_AUX;
			}
			else
			{
				_duplicatePolicy = DSPParameterDuplicatePolicy.PER_CHANNEL_AUX;
			}

			//Mini control Type
			//Mini control policy
			nodevalue = nav.GetAttribute(PARAMETER_MINI_CONTROL_TYPE, string.Empty);
			// Any value other than the two known names resets the type to UNKNOWN.
			if (nodevalue == PARAMETER_MINI_DIAL)
			{
				_miniControlType = DSPParameterMiniControlType.MINI_CONTROL_DIAL;
			}
			else if (nodevalue == PARAMETER_MINI_BUTTON)
			{
				_miniControlType = DSPParameterMiniControlType.MINI_CONTROL_BUTTON;
			}
			else
			{
				_miniControlType = DSPParameterMiniControlType.UNKNOWN;
			}

			//Strings
			if (_mapString == true)
			{
				// All 70 STR_n attributes are read, and absent ones are stored as empty strings.
				// When MAP_STR is not TRUE, the array keeps whatever it held before.
				for (int i = 0; i < PARAMETER_MAX_STRING_VALUE; i++)
				{
					string stringIndex = PARAMETER_STRING_VALUE + i;
					_mappedStrings[i] = nav.GetAttribute(stringIndex, string.Empty);
				}
			}

			//3rd Party
			nodevalue = nav.GetAttribute(PARAMETER_3RD_PARTY_TOGGLE, string.Empty);
			_3rdPartyToggle = (nodevalue != null && nodevalue == "TRUE") ? true : false;

			nodevalue = nav.GetAttribute(PARAMETER_3RD_PARTY_INC, string.Empty);
			_3rdPartyIncrement = (nodevalue != null && nodevalue == "TRUE") ? true : false;

			nodevalue = nav.GetAttribute(PARAMETER_3RD_PARTY_DATA_TYPE, string.Empty);
			if (nodevalue != null && nodevalue != string.Empty)
			{
				// Parsed as UInt16 before the cast to byte, so text above 65535 throws
				// OverflowException.
				_3rdPartyDataType = (byte)Convert.ToUInt16(nodevalue);
			}

			nodevalue = nav.GetAttribute(PARAMETER_3RD_PARTY_STRING_TYPE, string.Empty);
			if (nodevalue != null && nodevalue != string.Empty)
			{
				_3rdPartyStringType = (byte)Convert.ToUInt16(nodevalue);
			}

			return entityIndex;
		}

		/// <summary>
		/// Appends this class's attributes after the base class output. DEFAULT, MODTYPE, NOREAD,
		/// the duplicate policy, the mini control type and the third-party settings are not written
		/// here.
		/// </summary>
		public override void UpdateXML(FileStream fs, bool requireMappedString, string[] dynamicDisplayNames)
		{
			// Starts as null. Concatenating onto a null string treats it as empty, so the first +=
			// yields just the formatted text.
			string outputString = null;

			base.UpdateXML(fs, requireMappedString, dynamicDisplayNames);

			outputString += string.Format(" {0}=\"{1}\"", PARAMETER_MAX, _maxValue);
			outputString += string.Format(" {0}=\"{1}\"", PARAMETER_MIN, _minValue);
			outputString += string.Format(" {0}=\"{1}\"", PARAMETER_STEP, _step);
			// A null _unit formats as nothing, which produces UNIT="".
			outputString += string.Format(" {0}=\"{1}\"", PARAMETER_UNIT, _unit);
			outputString += string.Format(" {0}=\"{1}\"", PARAMETER_PRECISION, _precision);

            //Mapped string, if required
            if (_mapString == true && requireMappedString == true)
            {
                // Written only when the definition maps strings and the caller asks for them, so
                // the value is always "TRUE" here.
                outputString += string.Format(" {0}=\"{1}\"", PARAMETER_MAP_STRING, _mapString ? "TRUE" : "FALSE");

                for (int i = 0; i < PARAMETER_MAX_STRING_VALUE; i++)
                {
                    string stringIndex = PARAMETER_STRING_VALUE + i;

                    // A non-empty dynamic name at index i takes priority over the loaded label.
                    // Indexes where both are null or empty are left out, so with no dynamic names
                    // and only STR_0..STR_2 loaded, just those three are written.
                    if (dynamicDisplayNames != null && dynamicDisplayNames.Length > i && dynamicDisplayNames[i] != null && dynamicDisplayNames[i] != string.Empty)
                    {
                        outputString += string.Format(" {0}=\"{1}\"", stringIndex, dynamicDisplayNames[i]);
                    }
                    else if (_mappedStrings[i] != null && _mappedStrings[i] != string.Empty)
                    {
                        outputString += string.Format(" {0}=\"{1}\"", stringIndex, _mappedStrings[i]);
                    }
                }
            }

			EvlerioUtility.FileAddText(fs, outputString);
		}

		/// <summary>
		/// Writes the raw scaled integers, then an array of labels if strings are mapped. It
		/// returns true on every path.
		/// </summary>
		public bool GenerateNeutrinoWebFiles(FileStream jsFs, int namesLength, string []dynamicDisplayNames)
		{
			string outputString = string.Format("max:{0}, min:{1}, step:{2},\n",  _maxValue, _minValue, _step);
			EvlerioUtility.FileAddText(jsFs, outputString);

			if (_mapString == true)
			{
				outputString = "mapStr:true, str:[";
                // Takes the smaller of namesLength and the array length; for example, namesLength
                // 5 with 3 names writes three entries.
                if (namesLength > 0 && dynamicDisplayNames != null)
                {
                    for (int i = 0; i < namesLength && i < dynamicDisplayNames.Length; i++)
                    {
                        if (i != 0)
                        {
                            outputString += ", ";
                        }

                        outputString += string.Format("\"{0}\"", dynamicDisplayNames[i]);

                    }
                }
                else
                {
                    // Writes entries 0 through _maxValue, capped at the array length. For example,
                    // _maxValue 2 writes three entries, null entries appear as "", and a negative
                    // maximum gives "str:[]".
                    for (int i = 0; i <= _maxValue && i < _mappedStrings.Length; i++)
                    {
                        if (i != 0)
                        {
                            outputString += ", ";
                        }

                        outputString += string.Format("\"{0}\"", _mappedStrings[i]);

                    }
                }

				outputString += "],\n";
				EvlerioUtility.FileAddText(jsFs, outputString);
			}

			return true;
		}

		public int GetMaxValue()
		{
			return _maxValue;
		}

		public int GetMaxValue(int userSetMax)
		{
			// Clamps the caller's value down to the defined maximum; with a maximum of 100, a
			// request of 150 returns 100.
			return (userSetMax <= _maxValue ? userSetMax : _maxValue);
		}

		public double GetMaxDoubleValue()
		{
			// For example, 125 with precision 2 returns 1.25.
			return ((double)(_maxValue)) / Math.Pow(10, (double)_precision);
		}

		public double GetMaxDoubleValue(int userSetMax)
		{
			return ((double)((userSetMax > _maxValue ? _maxValue : userSetMax)) / Math.Pow(10, (double)_precision));
		}

		public string GetMaxString()
		{
			//Display the string if possible
			if (_mapString == true && _mappedStrings != null && _maxValue >= 0 && _maxValue < PARAMETER_MAX_STRING_VALUE && _mappedStrings[_maxValue] != null)
			{
				return _mappedStrings[_maxValue];
			}

			return GetMaxString(_maxValue);
		}

		public string GetMaxString(int userSetMax)
		{
			//Otherwise, return the proper precision of the number
			int max = (GetMaxValue(userSetMax));

			double disp = ((double)max) / Math.Pow(10, (double)_precision);

			// The format comes from getFormatString and is cached after its first call, whichever
			// of the String getters makes that call.
			return string.Format(getFormatString(_precision, _step), disp);
		}

		public int GetMinValue()
		{
			return _minValue;
		}

		public int GetMinValue(int userSetMin)
		{
			// Raises any value below the defined minimum up to the minimum.
			return (userSetMin >= _minValue ? userSetMin : _minValue);
		}

		public double GetMinDoubleValue()
		{
			return ((double)(_minValue)) / Math.Pow(10, (double)_precision);
		}

		public double GetMinDoubleValue(int userSetMin)
		{
			return ((double)((userSetMin < _minValue ? _minValue : userSetMin)) / Math.Pow(10, (double)_precision));
		}

		public string GetMinString()
		{
			//Display the string if possible
			if (_mapString == true && _mappedStrings != null && _minValue >= 0 && _minValue < PARAMETER_MAX_STRING_VALUE && _mappedStrings[_minValue] != null)
			{
				return _mappedStrings[_minValue];
			}

			return GetMinString(_minValue);
		}

		public string GetMinString(int userSetMin)
		{
			//Otherwise, return the proper precision of the number
			int min = (GetMinValue(userSetMin));

			double disp = ((double)min) / Math.Pow(10, (double)_precision);

			return string.Format(getFormatString(_precision, _step), disp);
		}

		public int GetStepValue()
		{
			return _step;
		}

		public int GetStepValue(int userSetStep)
		{
			// Keeps the step at no less than the defined step, so a smaller requested step is
			// replaced by the defined one.
			return (userSetStep >= _step ? userSetStep : _step);
		}

		public double GetStepDoubleValue()
		{
			return ((double)(_step)) / Math.Pow(10, (double)_precision);
		}

		public double GetStepDoubleValue(int userSetStep)
		{
			return ((double)((userSetStep < _step ? _step : userSetStep)) / Math.Pow(10, (double)_precision));
		}

		public string GetStepString()
		{
			// A step is a distance between values, not a value, so it never takes a mapped label.
			return GetStepString(_step);
		}

		public string GetStepString(int userSetStep)
		{
			//Otherwise, return the proper precision of the number
			int step = (GetStepValue(userSetStep));

			double disp = ((double)step) / Math.Pow(10, (double)_precision);

			// The format is chosen from the defined _step, not from the requested step.
			return string.Format(getFormatString(_precision, _step), disp);
		}

		public int GetDefaultValue()
		{
			return (_defaultValue);
		}

		public double GetDefaultDoubleValue()
		{
			return ((double)(_defaultValue)) / Math.Pow(10, (double)_precision);
		}

		public string GetUnitString()
		{
			return _unit;
		}

		public ushort GetPrecision()
		{
			return _precision;
		}

		public ushort GetMultiplier()
		{
			// _precision is unsigned, so this branch applies only when it is exactly 0.
			if (_precision <= 0)
			{
				return 1;
			}

			// For example, precision 2 gives 100.
			return ((ushort)(Math.Round(Math.Pow(10.0, (double)_precision), 0)));
		}

		public byte GetNumberOfDecimal()
		{
			if (_precision <= 0)
			{
				return 0;
			}

			//Simple Decimal
			if (_step == 1)
			{
				return ((byte)_precision);
			}
			
			//Normal
			byte precisionReal = 0;
			// Finds the smallest power of ten above the step. With precision 2: step 5 matches at
			// i=1 and gives 2 decimals (0.05); step 50 matches at i=2 and gives 1 decimal (0.5);
			// step 500 never matches and leaves 0.
			for (ushort i = 0; i <= _precision; i++)
			{
				if (_step < Math.Pow(10, (double)i))
				{
					precisionReal = (byte)(_precision - i + 1);
					break;
				}
			}

			// A step of 0 or below matches at i=0 and yields precision+1, which this check cuts
			// back to the precision.
			if (precisionReal > _precision)
			{
				precisionReal = (byte)_precision;
			}

			return precisionReal;
		}

		public byte GetModType()
		{
			return this._modType;
		}

		public bool GetIsNoRead()
		{
			return _noRead;
		}

		public DSPParameterDuplicatePolicy GetDuplicatePolicy()
		{
			return _duplicatePolicy;
		}

		public DSPParameterMiniControlType GetMiniControlType()
		{
			return _miniControlType;
		}

		public bool GetIsSupport3rdPartyToggle()
		{
			return _3rdPartyToggle;
		}

		public bool GetIsSupport3rdPartyIncrement()
		{
			return _3rdPartyIncrement;
		}

		public byte Get3rdPartyDataType()
		{
			return _3rdPartyDataType;
		}

		public byte Get3rdPartyStringType()
		{
			return _3rdPartyStringType;
		}


		#endregion

		#region Misc
		private string getFormatString(ushort precision, int step)
		{
			// Once set, the cached format is returned on every later call whatever the arguments,
			// and nothing in this class clears it.
			if (_formatStringCache != null)
			{
				return _formatStringCache;
			}

			//Normal
			ushort precisionReal = 0;
			// Uses the same search for decimal places as GetNumberOfDecimal, applied to the
			// arguments passed in.
			for (ushort i = 0; i <= precision; i++)
			{
				if (step < Math.Pow(10, (double)i))
				{
					precisionReal = (ushort)(precision - i + 1);
					break;
				}
			}

			if (precisionReal > precision)
			{
				precisionReal = precision;
			}
			
			// Only 0 to 3 decimal places have their own format. A larger count, such as 4 from
			// precision 4 with step 1, falls to the default and shows no decimals.
			switch(precisionReal)
			{
				case 0:
					_formatStringCache = "{0:F0}";
					break;
				case 1:
					_formatStringCache = "{0:F1}";
					break;
				case 2:
					_formatStringCache = "{0:F2}";
					break;
				case 3:
					_formatStringCache = "{0:F3}";
					break;
				default:
					_formatStringCache = "{0:F0}";
					break;
			}
			
			
			return _formatStringCache;
		}

		#endregion

		#region "Convert for display"
		public double ConvertDSPToDoubleDisplayValue(int value)
		{
			// For example, a raw value of 250 with precision 2 gives 2.5.
			double disp = ((double)value) / Math.Pow(10, (double)_precision);
			return (disp);
		}

		public int ConvertDoubleToDisplayValue(double value)
		{
			// Reverses ConvertDSPToDoubleDisplayValue. Math.Round rounds midpoints to even, so
			// 1.25 with precision 1 gives 12.5, which becomes 12.
			int display = (int)Math.Round(value * Math.Pow(10, _precision), 0);
			return (display);
		}

		public string ConvertDisplayValueToDisplayString(int value)
		{
			//Verify if a mapped string exists
			if (_mapString == true && _mappedStrings != null && value >= 0 && value < PARAMETER_MAX_STRING_VALUE && _mappedStrings[value] != null)
			{
				return _mappedStrings[value];
			}

			double disp = ((double)value) / Math.Pow(10, (double)_precision);

			return string.Format(getFormatString(_precision, _step), disp);
		}
		#endregion


	}
}
