using System;
using System.Reflection;
using Microsoft.Office.Interop.Word;
using SimpleFormFramework;

namespace CitrusFunctionality
{
    public partial class LMOInterface
    {
        /// <summary>The COM add-in of the case-law service, as the host lists it in COMAddIns.</summary>
        public const string LMOProgId = "TelbenoOffice.Connect";

        public void DoLMOLogging(string category, string message)
        {
            PhoneHQ.Log(category, message);
        }

        public void LogTelbenoErrorData(string functionality, string error_message, string stack_trace)
        {
            PhoneHQ.Log("TelbenoError", functionality + "|" + error_message + "|" + stack_trace);
        }

        /// <summary>
        /// Opens Edit Cite on the first Citrus bookmark in the selection; with none, does nothing.
        /// </summary>
        public void EditExistingManaged()
        {
            VBAMacros vba = new VBAMacros(wdApp.ActiveDocument);
            foreach (Bookmark bm in wdApp.Selection.Bookmarks)
            {
                if (vba.isCitrusBookmark(bm))
                {
                    new EditSingleCite(wdApp, bm);
                    return;
                }
            }
        }

        /// <summary>
        /// Sends a citation Request to the case-law service; its answer is a Response record or
        /// "No Document Found".
        /// </summary>
        public string getResponse(string request)
        {
            return (string)callLMO("getResponse", request);
        }

        /// <summary>
        /// Retrieves the whole document (HTML) of the case cited at the volume, reporter and page.
        /// </summary>
        public string getDocument(string volume, string reporter, string page)
        {
            return (string)callLMO("getDocument", volume, reporter, page);
        }

        /// <summary>
        /// The service's COM add-in is looked up in the host on every call, so an add-in
        /// registered again later is the one reached. Late-bound, as its object is COM.
        /// </summary>
        private static object callLMO(string method, params object[] args)
        {
            lmoObject = wdApp.COMAddIns.Item(LMOProgId);
            object service = lmoObject.Object;
            return service.GetType().InvokeMember(method, BindingFlags.InvokeMethod, Type.DefaultBinder, service, args);
        }
    }
}
