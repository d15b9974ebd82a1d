using System;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class Quotation
    {
        /// <summary>Selects the quotation in the document; with collapse, only puts the cursor at its start.</summary>
        public void showWordQuote(Application wdApp, bool collapse)
        {
            if (wdApp == null || this.quoteRange == null)
                return;
            this.quoteRange.Select();
            if (collapse)
                wdApp.Selection.SetRange(this.quoteRange.Start, this.quoteRange.Start);
        }
    }
}
