using System;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    #region UNITED STATES CODE
    /// <summary>
    /// Recognises United States Code citations such as "42 U.S.C. § 1983" (also U.S.C.A. and
    /// U.S.C.S.); the compiled pattern is shared by every instance through a static field.
    /// </summary>
    class PsychStat : PsychCite
    {
        public static Regex _theRegex = null;

        public override Regex theRegex
        {
            get
            {
                return _theRegex;
            }
        }

        public Regex getRegex()
        {
            return _theRegex;
        }

        public PsychStat()
        {
            if (theRegex == null)
            {
                // Title, the code's name, an optional section sign or word, then the section
                // number, e.g. "78j" or "1320a-7b".
                _theRegex = new Regex(@"\b(?<title>\d{1,2})[ \u00A0]+U\.?[ \u00A0]?S\.?[ \u00A0]?C\.?([ \u00A0]?[AS]\.)?[ \u00A0]*((" + section + @")[ \u00A0]*)?(?<section>\d[0-9a-z" + DASH_PACKAGE + @"]*(\.[0-9a-z]+)*)", RegexOptions.IgnoreCase);
            }
        }

        public override void adjust_range()
        {
            if (CheckCiteFormat.hasCitrusBookmarks(this.range) > 1)
            {
                this.status = PsychCite.CiteStatus.overlapped;
                return;
            }

            this.trim_ends();
            this.make_xlink();
            // The parenthetical holds the edition or supplement year.
            this.add_parenthetical();
            this.add_signal();
            this.trim_ends();

            bm.Start = range.Start;
            bm.End = range.End;
            this.make_pattern();
        }

        public override void make_pattern()
        {
            pattern.Add("Full.USStatute");
        }

        public override bool make_xlink()
        {
            tabName = elements["title"] + " U.S.C. " + SECTION_SYMBOL + " " + elements["section"];
            return true;
        }

        public override bool populate(Bookmark b)
        {
            this.bm = b;

            // Subsections, further sections and "et seq.": "§ 1983(a), 1985 et seq."
            this.adjust_range_right(@"(" + section + @"|et\.?|seq\.?|and|&|to|\([0-9a-z]+\)|[ \u00a0,]|[" + DASH_PACKAGE + @"]|[0-9][^\s]*)+");

            bm.Start = range.Start;
            bm.End = range.End;
            return this.make_xlink();
        }
    } //end class definition
    #endregion
}
