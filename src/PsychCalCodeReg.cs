/*
 * Recognizes California Code of Regulations citations in a Word document: populate stretches a
 * matched range rightward over title and section tokens, then adjust_range trims and decorates the
 * range and copies its bounds into the bookmark.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{       
    #region CAL CODE REGS
    class PsychCalCodeReg : PsychCite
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

        public PsychCalCodeReg()
        {
            // The regex is static, so the first instance builds it and all later instances share
            // it.
            if (theRegex == null)
            {
                _theRegex = new Regex(@"(cal\.?(ifornia)?\s*code\s+(of\s+)?regs?\.?(ulations?)?)", RegexOptions.IgnoreCase);
            }
        }

        public override void adjust_range()
        {
            // A range that already holds more than one bookmark is marked overlapped and left
            // untouched.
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

            // The steps above can move the range, so the bookmark is resynced afterwards.
            bm.Start = range.Start;
            bm.End = range.End;
            this.make_pattern();
        }


        public override void make_pattern()
        {
            pattern.Add("Full.CalCodeRegs");
        }

        public override bool populate(Bookmark b)
        {
            this.bm = b;
            String original_range = this.range.Text;

            //cal.code.reg. followed by the following pattern:
            // Title. section (not the required section symbol)
            this.adjust_range_right(@"(title|tit\.?|subd\.?|et\.?|seq\.?|&|" + PsychCite.section + @"|[ \u00a0,\d\.])+");
            // If extending added nothing but whitespace, the text is not taken as a citation.
            if (original_range.Trim().Equals(this.range.Text.Trim()))
                return false;

            bm.Start = range.Start;
            bm.End = range.End;
            this.make_xlink();
            return true;
        }


    } //end class definition
    #endregion
}
