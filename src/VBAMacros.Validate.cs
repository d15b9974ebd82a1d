using System;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class VBAMacros
    {
        public VBAMacros(Document oDoc)
        {
            wdApp = oDoc.Application;
        }

        public string ValidateCiteForPsych(string cite, int bookmarkStart, string pattern) { throw new NotImplementedException(); }

        public string ValidateCiteForCCF(string cite, string pattern, string flag) { throw new NotImplementedException(); }
    }
}
