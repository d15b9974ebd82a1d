using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Win32;

namespace SimpleFormFramework
{
    /// <summary>
    /// Usage instrumentation: timings and user actions, written to the add-in's log.
    /// </summary>
    public class LMOInstrumentation
    {
        private static readonly Dictionary<string, Stopwatch> timers = new Dictionary<string, Stopwatch>();

        public static void startTime(string description)
        {
            timers[description] = Stopwatch.StartNew();
        }

        /// <summary>Logs the time since startTime was called with the same description.</summary>
        public static void endTime(string description)
        {
            Stopwatch watch;
            if (timers.TryGetValue(description, out watch))
            {
                timers.Remove(description);
                PhoneHQ.Log("Timing", description + ": " + watch.ElapsedMilliseconds + " ms");
            }
        }

        public void SendLexisInstrumentationData(string feature, string action, string detail)
        {
            PhoneHQ.Log("Lexis", feature + "|" + action + "|" + detail);
        }

        public void SendTelbenoInstrumentationData(string feature, string action, string detail)
        {
            PhoneHQ.Log("Telbeno", feature + "|" + action + "|" + detail);
        }

        public void SendTelbenoErrorInstrumentationData(string feature, string action, string detail)
        {
            PhoneHQ.Log("TelbenoError", feature + "|" + action + "|" + detail);
        }

        /// <summary>
        /// The rule files come from the publisher's service, which is not reachable here; the
        /// request is logged and the rule files already installed are used.
        /// </summary>
        public void GetRuleFileData()
        {
            PhoneHQ.Log("GetRuleFileData", "no rule-file service; using the installed rule files");
        }

        /// <summary>Background mode is the Background setting beside InstallDir (off when absent).</summary>
        public bool isBackgroundToggledOn()
        {
            return Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\CALROREX\\Citrus", "Background", "")) == "1";
        }
    }
}
