using System;
using System.IO;

namespace Utilities.Diagnostic
{
    /// <summary>
    /// Logs as it is made: appends a time-stamped line with the message, or the exception's text,
    /// to the log file at LogFilePath.
    /// </summary>
    public class ErrorLogger
    {
        /// <summary>
        /// ErrorLog.txt in the program's base directory.
        /// </summary>
        public static readonly string LogFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog.txt");

        public ErrorLogger(string message)
        {
            File.AppendAllText(LogFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }

        public ErrorLogger(Exception ex) : this(ex.ToString())
        {
        }
    }
}
