/*
 * Appends lines to log.txt in LogDir, opening the file on first use and flushing after each line
 * so nothing waits in a buffer; one lock covers writing and closing so threads can't interleave.
 */
using System;
using System.IO;
using System.Text;

namespace Privenia
{
    // appends lines to a log file in LogDir; safe to call from any thread
    public static class Log
    {
        public static String LogDir;
        public static bool WithTimeStamp;

        static readonly object logLock = new object();
        static StreamWriter logFile;

        public static void Ll(String line)
        {
            lock (logLock)
            {
                try
                {
                    // Opened in append mode on first use, so LogDir must be set before then; if
                    // opening fails the line is dropped and the next call tries again.
                    if (logFile == null)
                        logFile = new StreamWriter(Path.Combine(LogDir, "log.txt"), true, Encoding.UTF8);
                    if (WithTimeStamp)
                        line = String.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, line);
                    logFile.WriteLine(line);
                    logFile.Flush();
                }
                catch (Exception)
                {
                    // a line that can't be logged is dropped
                }
            }
        }

        public static void CloseLogFile()
        {
            lock (logLock)
            {
                if (logFile != null)
                {
                    logFile.Close();
                    logFile = null;
                }
            }
        }
    }
}
