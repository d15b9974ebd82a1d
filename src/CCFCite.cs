using System.Collections.Generic;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    /// <summary>The cite behind a CiteListItem of Check Cite Format.</summary>
    public class CCFCite
    {
        public Bookmark bm;
        public Range range;
        public CiteType type;
        public List<string> pattern;
        public string bmName;

        /// <summary>
        /// Takes the bookmark, range and patterns of a found cite. Its standing comes from its
        /// bookmark: a CITRUS_BOOKMARK is managed, an Ignore_This_ bookmark is not a citation, and
        /// anything else (a Psych_ bookmark) is still to be confirmed. The patterns are copied, as
        /// the panel rewrites them after an edit.
        /// </summary>
        public CCFCite(PsychCite cite)
        {
            bm = cite.bm;
            range = cite.range;
            pattern = new List<string>(cite.pattern);
            bmName = bm.Name;
            if (bmName.StartsWith("CITRUS_BOOKMARK"))
                type = CiteType.managed;
            else if (bmName.StartsWith("Ignore_This"))
                type = CiteType.ignored;
            else
                type = CiteType.suspected;
        }
    }
}
