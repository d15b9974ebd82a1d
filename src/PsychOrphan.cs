/*
 * Handles a bare section reference with no code name, such as "§ 1714". The constructor builds one
 * shared static regex. populate only assigns the bookmark and rejects ranges reported as holding
 * more than one bookmark. adjust_range trims the range, builds tabName from the text, and then
 * either stops at a trailing period or extends right over further section numbers, ranges and
 * connectors; the pattern is always "SectionOnly".
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public class PsychOrphan : PsychCite
    {

        /* the static member variable theRegex is a backer for the object instance virtual property theRegex */
        public static System.Text.RegularExpressions.Regex _theRegex = null;
        public override System.Text.RegularExpressions.Regex theRegex
        {
            get { return _theRegex; }
        }

        /* returns the static member variable, theRegex */
        public System.Text.RegularExpressions.Regex getRegex()
        {
            return (_theRegex);
        }

        public PsychOrphan()
        {
            if (theRegex == null)
            {
                // One or two PsychCite.section tokens, optional whitespace, and a digit followed
                // by anything up to whitespace, ';', ',', ':' or a quote, so "§ 1714.5" matches as
                // a whole.
                _theRegex = new System.Text.RegularExpressions.Regex(
                    "(?<section_number>(" + PsychCite.section + "){1,2}\\s*" + "[0-9][^\\s;,:" + PsychCite.DOUBLE_QUOTES + PsychCite.SINGLE_QUOTES + "]*)",
                    RegexOptions.IgnoreCase);
            }
        }

        public override bool populate(Microsoft.Office.Interop.Word.Bookmark b)
        {
            bm = b;
            if (CheckCiteFormat.hasCitrusBookmarks(range) > 1)
            {
                return false;
            }

            return (true);
        }

        public override void adjust_range()
        {
            if (CheckCiteFormat.hasCitrusBookmarks(this.range) > 1)
            {
                this.status = CiteStatus.overlapped;
                return;
            }

            // A trailing period is treated as the end of the citation, so the period is dropped
            // and no rightward extension or parenthetical is attempted.
            if (this.range.Text.Length > 0 && this.range.Text[this.range.Text.Length - 1] == '.')//if the last char is a period
            {
                range.End = range.End - 1;
                trim_ends();
                make_xlink();
                add_signal();
            }
            else
            {
                trim_ends();
                // make_xlink runs before the range is extended to the right, so tabName reflects
                // only the matched section.
                make_xlink();
                adjust_range_right(@"([0-9][^\s]|,| |\u00A0|&|thru|and|through|[" + PsychCite.DASH_PACKAGE + @"]|(sub\.?d?\.?(ivision)?)|ch\.?(ap)?\.?(ter)?|et\.?|seq\.?|to|" + PsychCite.SECTION_SYMBOL + ")+");
                add_signal();
                add_parenthetical();      	 
            }

            trim_ends();
            make_pattern();
            bm.Start = range.Start;
            bm.End = range.End;
        }


        public override void make_pattern()
        {
            this.pattern.Add("SectionOnly");
        }

        public override bool make_xlink()
        {
            // Trims periods, commas, spaces and the listed control character from both ends of the
            // range text.
            char[] remove_chars = { '.', ',', ' ', (char)0x02 };
            tabName = range.Text;
            tabName = tabName.Trim(remove_chars);
            return (true);
        }
    }
}
