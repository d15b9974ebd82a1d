using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class CCFWorker
    {
        /// <summary>
        /// Finds the cites of one paragraph or note: each type in turn, in the order of types, so
        /// text an earlier type took is not taken again. A match becomes a Psych_ bookmark and a
        /// cite of its type; the cite is kept when its populate accepts it.
        /// </summary>
        public virtual void search_text_block(Range range, int footnoteIndex)
        {
            DynamicPsychFuncFactory factory = new DynamicPsychFuncFactory();
            string text = range.Text;

            foreach (PsychCite_t t in types)
            {
                // A type whose rule data is missing has no regex and finds nothing.
                if (t.regex == null)
                    continue;

                foreach (Match m in t.regex.Matches(text))
                {
                    Range found = range.Duplicate;
                    found.Start = range.Start + m.Index;
                    found.End = found.Start + m.Length;
                    // Text under a cite already found (or under an Ignore_This_ or managed
                    // bookmark) is left alone.
                    if (CheckCiteFormat.hasCitrusBookmarks(found) > 0)
                        continue;

                    PsychCite cite = (PsychCite)factory.createInstance(t.citeType.GetType().Name);
                    Bookmark bm = wdApp.ActiveDocument.Bookmarks.Add("Psych_Cite_" + (cite.citeCount++), found);

                    // Group 0 is the whole match; the others are stored by name.
                    Dictionary<string, string> elements = new Dictionary<string, string>();
                    for (int i = 1; i < m.Groups.Count; i++)
                    {
                        elements[t.regex.GroupNameFromNumber(i)] = m.Groups[i].Value;
                    }
                    cite.elements = elements;
                    cite.range = bm.Range;
                    cite.footnoteIndex = footnoteIndex;

                    if (cite.populate(bm))
                        citeList.Add(cite);
                    else
                        bm.Delete();
                }
            }
        }

        /// <summary>
        /// Loads what the case type needs before a search: the reporter maps and the case-name
        /// context, which the first PsychCase made in the process reads.
        /// </summary>
        public virtual void preload_case_data()
        {
            new PsychCase();
        }
    }
}
