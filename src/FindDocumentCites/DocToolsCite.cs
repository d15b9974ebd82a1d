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

        /// <summary>
        /// A managed cite as far as its bookmark tells: text, place, name and reading order. The
        /// tagged data of its document variable (pattern, short text, pin, parallel) is added by
        /// FDCWorker.populate_citrus_cite.
        /// </summary>
        public DocToolsCite(Bookmark bm, int citeId)
        {
            Range r = bm.Range;
            fullText = r.Text;
            start = r.Start;
            end = r.End;
            story = bm.StoryType;
            index = r.Start;
            name = bm.Name;
            citeType = CiteType.managed;
            // A cite in a note reads where the note's reference mark stands in the main text.
            readOrderIndex = r.Start;
            if (story == WdStoryType.wdFootnotesStory)
            {
                readOrderIndex = r.Footnotes[1].Reference.Start;
            }
            else if (story == WdStoryType.wdEndnotesStory)
            {
                readOrderIndex = r.Endnotes[1].Reference.Start;
            }
        }
    }
}
