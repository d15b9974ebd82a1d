using System;
using SimpleFormFramework;

namespace CitrusFunctionality
{
    public partial class LMOInterface
    {
        public void DoLMOLogging(string category, string message)
        {
            PhoneHQ.Log(category, message);
        }

        public void LogTelbenoErrorData(string functionality, string error_message, string stack_trace)
        {
            PhoneHQ.Log("TelbenoError", functionality + "|" + error_message + "|" + stack_trace);
        }

        public void EditExistingManaged() { throw new NotImplementedException(); }

        public string getResponse(string request) { throw new NotImplementedException(); }

        public string getDocument(string volume, string reporter, string page) { throw new NotImplementedException(); }
    }
}
