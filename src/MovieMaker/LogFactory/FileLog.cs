/*
 * Appends time-stamped lines, each followed by any exception's text, to Log/MovieMaker.log under
 * the program's base folder.
 */
using System;
using System.IO;
using MovieMaker.LogFactory.ITF;

namespace MovieMaker.LogFactory
{
    /// <summary>
    /// The program's logger: appends one line a message to the log file.
    /// </summary>
    public class FileLog : ILog
    {
        private readonly object _lock = new object();

        public static string LogFilePath { get; } = Path.Combine(AppContext.BaseDirectory, "Log", "MovieMaker.log");

        public void Log(LogType type, string message, Exception ex = null)
        {
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{type}] {message}";
            if (ex != null)
            {
                line += Environment.NewLine + ex;
            }
            // Serialises writes through this instance; App registers one shared FileLog.
            lock (_lock)
            {
                // Recreates the folder if it was removed; when it exists, this does nothing.
                Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                File.AppendAllText(LogFilePath, line + Environment.NewLine);
            }
        }
    }
}
