/*
 * Keeps a case-insensitive registry of object names and builds new names that do not clash with
 * it. Each name is keyed by its lowercased form in a dictionary whose value is the spelling that
 * was added. GenerateName returns the base name when it is free. Otherwise it splits off a
 * trailing number after the last separator, or appends _Copy_, and counts up until it finds a free
 * candidate. GenerateName does not register its result, so the caller must pass it to
 * AddObjectName.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.CodeDom.Compiler;
using Evlerio.Event;

namespace Evlerio.Utilities
{
	public class EvlerioUniqueObjectName
	{
		public EvlerioUniqueObjectName()
		{
		}

		public void AddObjectName(string name)
		{
			if (name == null || name == "")
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid name passed.");
				return;
			}
			string key = name.ToLower();
			try
			{
				// Dictionary.Add throws on an existing key, so adding the same name in any casing
				// is logged below and the first spelling is kept.
				this.m_objectNames.Add(key, name);
			}
			catch (Exception ex)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Object exist: {0}", name));
				if (ex != null)
				{
					if (ex.Message != null)
					{
						EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Exception Message: {0}", (object)ex.Message));
					}
				}
			}
		}

		public bool IsObjectNameUsed(string name)
		{
			if (name == null || name == "")
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid name passed.");
				// Null or empty counts as used, so GenerateName with an empty string goes on to
				// try _Copy_1.
				return true;
			}
			string key = name.ToLower();
			return this.m_objectNames.ContainsKey(key);
		}

		public string GenerateName(string basename)
		{
			if (!this.IsObjectNameUsed(basename))
			{
				return basename;
			}
			// Takes the rightmost of the three separators; for Pump-A_2 the underscore at 6 beats
			// the hyphen at 4.
			int separatorIndex = -1;
			for (int j = 0; j < EvlerioUniqueObjectName.s_nameSeparators.Length; j++)
			{
				int index = basename.LastIndexOf(EvlerioUniqueObjectName.s_nameSeparators[j]);
				if (index > separatorIndex)
				{
					separatorIndex = index;
				}
			}
			int copyNumber = 1;
			if (separatorIndex >= 0)
			{
				// For Pump_3 the suffix 3 parses, the base becomes Pump_, and Pump_3, Pump_4 and
				// so on are tried; for Pump A the suffix A fails to parse and Pump A_Copy_1 is
				// tried first.
				string suffix = basename.Substring(separatorIndex + 1);
				try
				{
					copyNumber = Convert.ToInt32(suffix);
					basename = basename.Substring(0, separatorIndex + 1);
				}
				catch (Exception)
				{
					copyNumber = 1;
					basename += "_Copy_";
				}
			}
			else
			{
				copyNumber = 1;
				basename += "_Copy_";
			}
			// The count stops below 1000000: a used name such as X_1000000 starts at that count,
			// skips the loop and gets null.
			while (copyNumber < EvlerioUniqueObjectName.MAX_COPY_NUMBER)
			{
				string candidate = basename + copyNumber.ToString();
				if (!this.IsObjectNameUsed(candidate))
				{
					return candidate;
				}
				copyNumber++;
			}
			EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Failed to generate unique name");
			return null;
		}

		public void RemoveObjectName(string name)
		{
			if (name == null || name == "")
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "Invalid name passed.");
				return;
			}
			string key = name.ToLower();
			try
			{
				// Dictionary.Remove returns false for a missing key instead of throwing, so
				// unknown names are dropped silently.
				this.m_objectNames.Remove(key);
			}
			catch (Exception ex)
			{
				EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Invalid name passed: {0}", name));
				if (ex != null)
				{
					if (ex.Message != null)
					{
						EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Exception Message: {0}", (object)ex.Message));
					}
				}
			}
		}

		public void Cleanup()
		{
			try
			{
				this.m_objectNames.Clear();
			}
			catch (Exception ex)
			{
				if (ex != null)
				{
					if (ex.Message != null)
					{
						EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, string.Format("Exception Message: {0}", (object)ex.Message));
					}
				}
			}
		}

		private const int MAX_COPY_NUMBER = 1000000;

		private const string COPY_SUFFIX = "_Copy_";

		private static char[] s_nameSeparators = new char[] { '_', ' ', '-' };

		private Dictionary<string, string> m_objectNames = new Dictionary<string, string>();
	}
}
