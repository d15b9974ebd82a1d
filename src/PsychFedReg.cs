using System;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    #region FEDERAL REGISTER
    /// <summary>
    /// Recognises Federal Register citations such as "58 Fed. Reg. 12,345 (Mar. 3, 1993)"; the
    /// compiled pattern is shared by every instance through a static field.
    /// </summary>
    class PsychFedReg : PsychCite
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

        public PsychFedReg()
        {
            if (theRegex == null)
            {
                // Volume, "Fed. Reg." or "Federal Register", then the first page, which may be
                // written with thousands commas.
                _theRegex = new Regex(@"\b(?<volume>\d{1,3})[ \u00A0]+(fed\.?|federal)[ \u00A0]*(reg\.?|register)[ \u00A0]+(?<page>\d{1,3}(,\d{3})+|\d+)", RegexOptions.IgnoreCase);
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
            // The parenthetical holds the date of the issue.
            this.add_parenthetical();
            this.add_signal();
            this.trim_ends();

            bm.Start = range.Start;
            bm.End = range.End;
            this.make_pattern();
        }

        public override void make_pattern()
        {
            pattern.Add("Full.FederalRegisterCitation");
        }

        public override bool make_xlink()
        {
            tabName = elements["volume"] + " Fed. Reg. " + elements["page"];
            return true;
        }

        public override bool populate(Bookmark b)
        {
            this.bm = b;

            // Pin pages after the first page: ", 12,350-51".
            this.adjust_range_right(@"(,|[ \u00a0]|[" + DASH_PACKAGE + @"]|\d+(,\d{3})*)+");

            bm.Start = range.Start;
            bm.End = range.End;
            return this.make_xlink();
        }
    } //end class definition
    #endregion
}
