using System;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    #region NY CODES RULES AND REGS
    /// <summary>
    /// Recognises citations of the Official Compilation of Codes, Rules and Regulations of the
    /// State of New York, such as "N.Y. Comp. Codes R. &amp; Regs. tit. 9, § 1.2"; the compiled
    /// pattern is shared by every instance through a static field.
    /// </summary>
    class PsychNYCodeSub : PsychCite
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

        public PsychNYCodeSub()
        {
            if (theRegex == null)
            {
                // The compilation's name, then the title and the section:
                // "N.Y. Comp. Codes R. & Regs. tit. 9, § 1.2".
                _theRegex = new Regex(@"(N\.?[ \u00A0]*Y\.?|New[ \u00A0]+York)[ \u00A0]*Comp\.?[ \u00A0]*Codes[ \u00A0]*R\.?[ \u00A0]*(&|and)[ \u00A0]*Regs\.?[ \u00A0]*(title|tit\.?)[ \u00A0]*(?<title>\d+[a-z]?)[ \u00A0]*,?[ \u00A0]*((" + section + @")[ \u00A0]*)?(?<section>\d[0-9a-z" + DASH_PACKAGE + @"]*(\.[0-9a-z]+)*)", RegexOptions.IgnoreCase);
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
            this.add_parenthetical();
            this.add_signal();
            this.trim_ends();

            bm.Start = range.Start;
            bm.End = range.End;
            this.make_pattern();
        }

        public override void make_pattern()
        {
            pattern.Add("Full.NYCodesRulesRegs");
        }

        public override bool make_xlink()
        {
            tabName = "N.Y. Comp. Codes R. & Regs. tit. " + elements["title"] + ", " + SECTION_SYMBOL + " " + elements["section"];
            return true;
        }

        public override bool populate(Bookmark b)
        {
            this.bm = b;

            // Subdivisions and further sections: "§ 1.2(a), 1.3".
            this.adjust_range_right(@"(" + section + @"|subd\.?|et\.?|seq\.?|and|&|\([0-9a-z]+\)|[ \u00a0,]|[" + DASH_PACKAGE + @"]|[0-9][^\s]*)+");

            bm.Start = range.Start;
            bm.End = range.End;
            return this.make_xlink();
        }
    } //end class definition
    #endregion
}
