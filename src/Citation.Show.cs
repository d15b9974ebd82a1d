using System;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class Citation
    {
        /// <summary>Selects the cite in the document; with collapse, only puts the cursor at its start.</summary>
        public void showWordCite(Application wdApp, bool collapse)
        {
            if (wdApp == null || this.citeRange == null)
                return;
            this.citeRange.Select();
            if (collapse)
                wdApp.Selection.SetRange(this.citeRange.Start, this.citeRange.Start);
        }
    }
}
