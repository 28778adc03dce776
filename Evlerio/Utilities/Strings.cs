using System;

namespace Evlerio.Utilities
{
    /// <summary>
    /// Stand-in for the missing resource text class (resx-designer style) that EvlerioLogger and the
    /// property input boxes read. Written for the build: it holds only the members that are used, and
    /// each text is a plain English text made from the member's name. Members used with String.Format
    /// keep the placeholders their callers pass.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Appended after DateTime.ToString() in each log line, so it adds the milliseconds:
        /// "01/02/2024 10:11:12.345 ".
        /// </summary>
        internal const string common_datetime_form = ".{0:fff} ";

        internal const string LogInfo_Msg = "[INFO] ";
        internal const string LogInfo_Debug = "[DEBUG] ";
        internal const string LogInfo_Error = "[ERROR] ";
        internal const string LogInfo_Warn = "[WARNING] ";
        internal const string LogInfo_OutPut = "[OUTPUT] ";
        internal const string LogInfo_Default = "[LOG] ";

        internal const string LogInfo_opened_LogFile = "Log file opened.";
        internal const string LogError_Open_LogFileErr = "Unable to open the log file: ";
        internal const string LogError_Open_LogFileErrReLogToFile = "Unable to open the log file; logging to the file is turned off.";
        internal const string LogInfo_windows_close_smartmicfullcontrol = "Application window closed; closing the log file.";

        /// <summary>
        /// DumpMsg writes the description, this separator, then one LogError_intformat entry per byte.
        /// </summary>
        internal const string LogError_formatcode = ": ";
        internal const string LogError_intformat = "{0} ";
        internal const string LogError_hexformat = "{0:X2} ";

        internal const string LogError_Invalid_RegisteredSubSystem = "Invalid registration: the stack panel or the object name is missing.";
        internal const string LogError_InputNotAllowed = "This input is not allowed.";
        internal const string LogWarn_exception = "Exception: ";
        internal const string LogWarn_invalideinput = "Invalid input.";

        /// <summary>
        /// Arguments: {0} maximum, {1} minimum.
        /// </summary>
        internal const string Uint64InputTextBox_Format = "The value must be between {1} and {0}.";
        /// <summary>
        /// Arguments: {0} maximum, {1} minimum, {2} the value given.
        /// </summary>
        internal const string Uint64InputTextBox_OutOfRangeErr = "The value {2} is out of range ({1} to {0}).";

        /// <summary>
        /// Element names looked up with FindName; {0} is the pin index.
        /// </summary>
        internal const string PinLabel_In = "InPinLabel{0}";
        internal const string PinLabel_Out = "OutPinLabel{0}";

        internal const string common_text_multiple_values = "<Multiple Values>";
        internal const string text_none = "None";
    }
}
