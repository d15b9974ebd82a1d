using System;
using FindDocumentCites;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class FDCWorker
    {
        public virtual DocToolsCite populate_citrus_cite(Bookmark bm, int citeId) { throw new NotImplementedException(); }
    }
}
