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
    }
}
