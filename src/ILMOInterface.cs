/*
 * Declares the cite categories and a COM-visible interface with a fixed GUID. Through this
 * interface COM clients can look up a document by volume, reporter and page, write log and error
 * entries, edit an existing managed cite, and start or end named timers.
 */
using Microsoft.CSharp;
using SimpleFormFramework;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CitrusFunctionality
{
    public enum CiteType { managed, unmanaged, suspected, ignored, recognized };

    [ComVisible(true)]
    [Guid("7A7DA209-0A9D-4E77-800F-0D19C82B7807")]
    public interface ILMOInterface
    {
        void GetDocFromTelbeno(string volume, string reporter, string page, out string retVal);
        void DoLMOLogging(string category, string message);
        void LogTelbenoErrorData(string functionality, string error_message, string stack_trace);
        void EditExistingManaged();
        void startTimer(string description);
        void endTimer(string description);
    }
}
