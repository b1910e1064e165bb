/*
 * Appends time-stamped, level-tagged lines to SeldaTec.MapBasic.log in the program's base
 * directory; Fatal writes the exception's full text.
 */
using System;
using System.IO;

namespace SeldaTec.Commons
{
    /// <summary>
    /// Appends dated lines to the log file beside the program.
    /// </summary>
    public static class LogHelper
    {
        public static readonly string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SeldaTec.MapBasic.log");
        private static readonly object locker = new object();

        public static void Fatal(Exception ex)
        {
            Write("FATAL", ex.ToString());
        }

        public static void Error(string msg)
        {
            Write("ERROR", msg);
        }

        public static void Info(string msg)
        {
            Write("INFO", msg);
        }

        private static void Write(string level, string msg)
        {
            // The lock keeps lines from threads of this process from interleaving. Each call opens
            // and closes the file again.
            lock (locker)
            {
                // Local time to the second, then the level in brackets, then the message. A
                // multi-line exception text spans several lines under one stamp.
                File.AppendAllText(LogPath, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, level, msg, Environment.NewLine));
            }
        }
    }
}
