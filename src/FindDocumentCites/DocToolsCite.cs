using System;
using Microsoft.Office.Interop.Word;

namespace FindDocumentCites
{
    /// <summary>managed: a cite the add-in manages (CITRUS_BOOKMARK); suspected: found by the cite
    /// search; unmanaged: the user chose to leave it as written; culprit: a cite that breaks the rules
    /// (foundBy tells which search found it).</summary>
    public enum CiteType { managed, suspected, unmanaged, culprit }

    /// <summary>One cite of the Cite List: where it is, its text, pattern and short form.</summary>
    public class DocToolsCite
    {
        public string fullText;
        public string shortText;
        public long start;
        public long end;
        public WdStoryType story;
        public string pattern;
        public int index;
        public string name;
        public long readOrderIndex;
        public CiteType citeType;
        public string foundBy;
        public string PinPage;
        public bool isParallel;
        public string parallel;

        public DocToolsCite()
        {
        }

        public DocToolsCite(Bookmark bm, int citeId)
        {
            throw new NotImplementedException();
        }
    }
}
