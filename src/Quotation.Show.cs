using System;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class Quotation
    {
        public void showWordQuote(Application wdApp, bool flag) { throw new NotImplementedException(); }
    }
}
