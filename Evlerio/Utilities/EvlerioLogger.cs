/*
 * Writes timestamped, level-tagged log lines either to a log file or, when file logging is off or
 * the file could not be opened, to the debugger output. LogInit chooses the destination and opens
 * the file. Log filters each message, formats it and routes it. LogCleanUp writes a closing line
 * and closes the file, after which Log falls back to debugger output. All state is static, so the
 * order LogInit, then Log calls, then LogCleanUp applies to the whole process; DumpMsg logs a byte
 * array as text and DumpHexString returns one as text.
 */
using System;
using System.IO;
using System.Windows;
using System.Diagnostics;

namespace Evlerio.Utilities
{
    public class EvlerioLogger
    {
        public const int LOG_OUTPUT = 0;

        public const int LOG_WARNING = 1;

        public const int LOG_ERROR = 2;

        public const int LOG_INFO = 3;

        public const int LOG_DEBUG = 4;

        /// <summary>
        /// Log drops any message whose level number is above this, so at LOG_INFO (3) only
        /// LOG_DEBUG (4) and higher numbers are filtered out, and the default branch in Log is
        /// reached only by negative levels.
        /// </summary>
        public const int LOG_LEVEL = LOG_INFO;

        private static EvlerioLogger _instance = null;

        private static FileStream _log_stream = null;

        private static bool _logLogFile = false;

        private EvlerioLogger()
        {

        }

        public static EvlerioLogger Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new EvlerioLogger();
                return _instance;
            }
        }

        /// <summary>
        /// With logtofile false nothing is opened and every Log call goes to debugger output; with
        /// true, FileMode.Create empties any existing log of the same name before writing.
        /// </summary>
        public static void LogInit(bool logtofile)
        {
            _logLogFile = logtofile;
            if (_logLogFile)
            {
                try
                {
                    _log_stream = File.Open(EvlerioSystemSettings._user_system_directory + EvlerioSystemSettings._application_name + @".log", FileMode.Create);
                    if (_log_stream == null)
                    {
                        _logLogFile = false;
                        Log(LOG_ERROR, Strings.LogError_Open_LogFileErrReLogToFile);
                    }
                    Log(LOG_OUTPUT, Strings.LogInfo_opened_LogFile);
                }
                catch (Exception ee)
                {
                    // Cleared before logging, so the failure message goes to debugger output
                    // instead of the file that failed to open.
                    _logLogFile = false;
                    Log(LOG_OUTPUT, String.Format(Strings.LogError_Open_LogFileErr + "{0}", ee));
                }
            }
        }

        public static void Log(int level, string message)
        {
            if (level > LOG_LEVEL)
                return;
            string log;
            string dt;

            DateTime now = DateTime.Now;
            dt = String.Format(Strings.common_datetime_form, now);

            switch (level)
            {
                case LOG_INFO:
                    log = String.Concat(now, dt, Evlerio.Utilities.Strings.LogInfo_Msg, message, " \r\n");
                    break;
                case LOG_DEBUG:
                    log = String.Concat(now, dt, Evlerio.Utilities.Strings.LogInfo_Debug, message, " \r\n");
                    break;
                case LOG_ERROR:
                    log = String.Concat(now, dt, Evlerio.Utilities.Strings.LogInfo_Error, message, " \r\n");
                    break;
                case LOG_WARNING:
                    log = String.Concat(now, dt, Evlerio.Utilities.Strings.LogInfo_Warn, message, " \r\n");
                    break;
                case LOG_OUTPUT:
                    log = String.Concat(now, dt, Evlerio.Utilities.Strings.LogInfo_OutPut, message, " \r\n");
                    break;
                default:
                    log = String.Concat(now, dt, Evlerio.Utilities.Strings.LogInfo_Default, message, " \r\n");
                    break;
            };
            // Both checks are needed: a failed open leaves the flag false, and LogCleanUp nulls
            // the stream.
            if (_logLogFile && (_log_stream != null))
                EvlerioUtility.FileAddText(_log_stream, log);
            else
                Debug.WriteLine(log);
        }

        public static void DumpMsg(byte[] msg, string desc, int length)
        {
            int level = LOG_LEVEL;
            // Compared against the constant level, so with LOG_LEVEL at LOG_INFO the dump is
            // skipped entirely; the LOG_DEBUG line it builds would be dropped by Log anyway.
            if (level >= LOG_DEBUG)
            {
                string logout = desc + Strings.LogError_formatcode;
                // A length of 0 means the whole array; any other length must not exceed
                // msg.Length.
                if (length == 0)
                    length = msg.Length;
                for (int i = 0; i < length; i++)
                    logout += String.Format(Evlerio.Utilities.Strings.LogError_intformat, msg[i]);
                Log(LOG_DEBUG, logout);
            }
        }

        public static string DumpHexString(byte[] msg, int length)
        {
            string ret = null;
            // The result starts null and gains one formatted entry per byte, so an empty array
            // returns null rather than an empty string.
            if (length == 0)
                length = msg.Length;
            for (int i = 0; i < length; i++)
                ret += String.Format(Evlerio.Utilities.Strings.LogError_hexformat, msg[i]);
            return ret;
        }

        public static void LogCleanUp()
        {
            if (_logLogFile)
            {
                if (_log_stream != null)
                {
                    // Logged before Close so the closing line still reaches the file; the stream
                    // and flag are then reset so later Log calls go to debugger output.
                    Log(LOG_OUTPUT, Strings.LogInfo_windows_close_smartmicfullcontrol);
                    _log_stream.Close();
                    _log_stream = null;
                    _logLogFile = false;
                }
            }
        }
    }
}
