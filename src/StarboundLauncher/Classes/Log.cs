/*
 * Writes timestamped log lines to the console and, when toFile is set, also appends them to
 * logFile. A lock serializes callers, and any exception during writing is swallowed.
 */
using System;
using System.IO;

namespace StarboundLauncher.Classes
{
    public class Log
    {
        private static string m_exePath = string.Empty;
        public static bool toFile = false;
        public static string logFile = "";
        /// <summary>
        /// Cleared only on a call made while toFile is set, so the dated header precedes the first
        /// entry written to the file, even if console-only entries came earlier.
        /// </summary>
        private static bool firstFileLog = true;

        private static readonly object locker = new object();

        public static void Write()
        {
            Write("");
        }

        public static void Write(object log)
        {
            Write(log.ToString());
        }

        public static void Write(string log)
        {
            lock (locker)
            {
                try
                {
                    string logMessage = "";

                    if (firstFileLog && toFile)
                    {
                        firstFileLog = false;
                        logMessage += "\r\n\nLog Entry : " + System.DateTime.Now.ToLongTimeString() + " " + System.DateTime.Now.ToLongDateString();
                        logMessage += "\n-------------------------------\n";
                    }

                    logMessage += "[" + System.DateTime.Now.ToLongTimeString() + "] " + log;

                    Console.WriteLine(logMessage);

                    if (toFile)
                    {
                        // AppendText creates the file if missing; reopening and disposing it per
                        // call flushes each entry before Write returns.
                        using (StreamWriter w2 = File.AppendText(logFile))
                        {
                            w2.WriteLine(logMessage);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
