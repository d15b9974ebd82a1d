using System;
using System.Diagnostics;
using System.IO;

namespace SimpleFormFramework
{
    /// <summary>
    /// Reports an error to the add-in's log: creating one writes the message under its category.
    /// </summary>
    public class PhoneHQ
    {
        /// <summary>The add-in's log file, in the user's application-data folder.</summary>
        public static string LogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LexisNexis", "Logs", "Citrus.log");

        public PhoneHQ(string message, string category)
        {
            Log(category, message);
        }

        /// <summary>Appends one line, "time [category] message", to the add-in's log.</summary>
        public static void Log(string category, string message)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + category + "] " + message;
            Trace.WriteLine(line);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                File.AppendAllText(LogPath, line + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }
    }
}
