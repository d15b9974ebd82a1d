using FindDocumentCites;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class FDCWorker
    {
        /// <summary>
        /// A managed cite: its bookmark gives the text and place, and the document variable of the
        /// same name (CITRUS_BOOKMARK n) holds the tagged citation data that gives the pattern
        /// (current_format), the short text, the pin page and any parallel cites.
        /// </summary>
        public virtual DocToolsCite populate_citrus_cite(Bookmark bm, int citeId)
        {
            DocToolsCite ddc = new DocToolsCite(bm, citeId);
            Variable variable = managedCiteWorker.findVariable(wdApp.ActiveDocument, "CITRUS_BOOKMARK" + citeId.ToString());
            string tagged = variable == null ? "" : variable.Value;

            // Left null when nothing is recognized; trim_short_text then falls back on the full
            // text, or on the previous cite's short text for an Id cite.
            string tabName = null;
            string pin;
            managedCiteWorker.extractXLink(tagged, ref tabName, out pin);
            ddc.shortText = tabName;
            if (pin.Length > 0)
            {
                ddc.PinPage = pin;
            }
            managedCiteWorker.setParallel(tagged, out ddc.isParallel, out ddc.parallel, out ddc.pattern);
            return ddc;
        }
    }
}
