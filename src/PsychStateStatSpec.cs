/*
 * Recognizes statute citations that start with an abbreviated code name followed by whitespace,
 * and treats them as full state statute cites. The first instance builds the shared abbreviation
 * regex. populate refuses the plain word as and widens the range left over section markers,
 * numbers and separators, and right over section words and numbers. It fails unless the range grew
 * and holds a number, then trims, builds the link text and pattern, and moves the bookmark.
 * adjust_range widens again. For some abbreviations it takes only numbers on the left, and for
 * others a preceding state name. Overrides of adjust_range_left and trim_ends tune the edges for
 * these cites.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Word;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SimpleFormFramework;

namespace CitrusFunctionality
{
    class PsychStateStatSpec : PsychCite
    {
        public static Regex _theRegex;
        public override Regex theRegex
        {
            get { return _theRegex; }
        }
        public Regex getRegex()
        {
            return _theRegex;
        }

        public PsychStateStatSpec()
        {
            if (this.theRegex == null)
            {
                _theRegex = new Regex(@"\b(?<state_abbr>A\.?S\.?A?\.?|[ACHKMN]\.?R\.?S\.?(A\.?)?|C\.?P\.?L\.?(R\.?)?|[GM]\.?L\.?[Cc]\.?|I\.C\.|I\.?L\.?C\.?S\.?|[KV]\.?S\.?A\.?|La\.?[ \u00A0]*R\.?[ \u00A0]*\S\.?|M\.?C\.?[AL]\.?S?\.?|(N\.?)?C\.?G\.?S\.?(A\.?)?|N\.?[JM]\.?S\.?A\.?|NY\s*C(PLR?|LS|CR|RR)|N\.?D\.?C\.?C\.?|O\.?C\.?G\.?A\.?|O\.?R\.?C\.?A\.?|O\.?R\.?C\.?|O\.?(R\.?)?S\.?|Pa[\.\s]{0,2}C\.?S\.?(A\.?)?|P\.?S\.?|G\.?L\.?|PA\.[ \u00A0]*CONS\.[ \u00A0]*STAT\.[ \u00A0]*ANN\.|R\.?S\.?Mo\.?|R\.?S\.?A\.?|R\.?C\.?|R\.?C\.?W\.?|S\.?D\.?L\.?C\.?|T\.?C\.?A\.?)\s+", RegexOptions.IgnoreCase);
            }
        }

        public override bool populate(Bookmark b)
        {
            bm = b;
            // Keeps the text as it was before widening, so populate can refuse a cite whose edges
            // did not move.
            string rp = range.Text;
            // The regex ignores case, so its first alternative matches the ordinary word as;
            // lowercase and capitalized forms are refused here.
            if (elements["state_abbr"].Trim().Equals("as") || elements["state_abbr"].Trim().Equals("As")) return false;
            adjust_range_left("(\\bet\\.?|seq\\.?|section|\\bsec[\\.\\s]?s?[\\s\\.]? |" + SECTION_SYMBOL + "|([0-9]+[^\\s]*\\.[0-9]+[^\\s}\\.]*|[0-9]+[^\\s\\.}]*),?|,| |\\u00A0|(\\(.\\))+|[" + DASH_PACKAGE + "])+", true);
            adjust_range_right("(\\bet\\.?|seq\\.?|" + section + "|[0-9][^\\s" + DOUBLE_QUOTES + SINGLE_QUOTES + "]*|[ \\u00a0]|\\band\\b|&)*");

            Regex m = new Regex("(" + section + ")?\\s*([0-9][^\\s]*)", RegexOptions.IgnoreCase);
            // Fails when widening changed only surrounding whitespace, or when no number appears
            // in the range.
            if (range.Text.Trim().Equals(rp.Trim()) || !m.Match(range.Text).Success)
                return false;

            this.trim_ends();
            this.make_xlink();
            this.make_pattern();

            bm.Start = range.Start;
            bm.End = range.End;
            return true;
        }

        /// <summary>
        /// Differs from PsychStateStat's walk in three ways: non-breaking spaces and [ also end a
        /// word, every step backs up with the same flag, and a partial match can still move the
        /// start. When a match ends exactly at the end of the text, the start moves to where that
        /// match begins. For example, with 8 characters whose last 3 match, the start moves 5
        /// characters right and the walk stops.
        /// </summary>
        public override void adjust_range_left(string regex, bool partial = true)
        {
            int startSave = range.Start;
            int endSave = range.End;
            range.End = range.Start;
            if (!backup_one_word(ref range, " \u00A0[\"\f\v\r\a\t;", true))
            {
                // Couldn't get out of the bookmark, so revert to where we were.
                range.Start = startSave;
                range.End = endSave;
                return;
            }
            Regex regexObj = new Regex(regex, RegexOptions.IgnoreCase);
            for (Match match = regexObj.Match(range.Text); match.Success; match = regexObj.Match(range.Text))
            {
                if (match.Value == range.Text)
                {

                    startSave = range.Start;
                    if (range.Text[0] == '\"' || range.Text[0] == '.')
                    {
                        startSave++;
                        break;
                    }
                    if (!backup_one_word(ref range, " \u00A0[\"\f\v\r\a\t;", true))
                    {
                        break;
                    }

                    if (startSave == 0) break;
                }
                else if (partial && match.Value.Equals(range.Text.Substring(range.Text.Length - match.Value.Length)))
                {
                    startSave = range.Start + (range.Text.Length - match.Value.Length);
                    break;
                }
                else break;
            }
            range.Start = startSave;
            range.End = endSave;
        }

        public override void adjust_range()
        {
            // For abbreviations matched here, the left side takes only numbers and spaces and the
            // link text is rebuilt. Every other abbreviation instead widens left over a preceding
            // state name and optional whitespace.
            Regex us_bordering = new Regex(@"\b(M\.?R\.?S\.?|I\.?L\.?C\.?S\.?|Pa[\.\s]{0,2}C\.?S\.?(A\.?)?|O\.?(R\.?)?S\.?|V\.?S\.?A\.?|PA\.[ \u00A0]*CONS\.[ \u00A0]*STAT\.[ \u00A0]*ANN\.)");
            adjust_range_right("([" + DASH_PACKAGE + @"]([a-z])?|,|\u00A0|\*|\d+|\.| |:|ch[\s\.]?(apter)?|/|to|and|&)+");
            if (us_bordering.Match(elements["state_abbr"]).Success)
            {
                adjust_range_left("([0-9][^\\s]*| |\\u00A0)+", true);
                this.make_xlink();
            }
            else
                adjust_range_left("\\b(" + state + @")\s*", true);
            this.add_signal();
            this.add_parenthetical();
            this.trim_ends();
            bm.Start = range.Start;
            bm.End = range.End;
        }

        public override void make_pattern()
        {
            pattern.Add("Full.StateStatuteCite");
        }

        /// <summary>
        /// Strips trailing parentheticals one at a time, each with any whitespace, period,
        /// semicolon or quotes after it. It then drops et seq and subdivision words, turns a
        /// standalone R.C. into O.R.C., and trims trailing punctuation and spaces.
        /// </summary>
        public override bool make_xlink()
        {
            char[] extraneous_endings = { '.', ';', ',', ' ', NON_BREAKING_SPACE, ':', '\r', '\v', '\t', '\f' };

            Regex rx_parens = new Regex("\\([^\\)]+\\)[\\s\\.;" + DOUBLE_QUOTES + SINGLE_QUOTES + "]*$");
            string tn = range.Text;
            Match mp = rx_parens.Match(tn);
            while (mp.Success)
            {
                tn = tn.Substring(0, tn.Length - mp.Length);
                mp = rx_parens.Match(tn);
            }

            tabName = tn.Replace("et seq", "").Replace("subdivision", "").Replace("subd", "");
            // For example, R.C. 2929.14(A) (b). loses (b). and then (A), and becomes O.R.C.
            // 2929.14. The lookbehind leaves R.C. alone when it follows a letter, digit or period,
            // as inside O.R.C.
            tabName = Regex.Replace(tabName, @"(?<![\w.])R\.C\. ", "O.R.C. ");
            tabName = tabName.TrimEnd(extraneous_endings);

            return true;
        }

        /// <summary>
        /// Drops leading commas, periods, spaces, semicolons and colons. It then keeps only the
        /// retain group of rx, which lies between leading filler words or punctuation and trailing
        /// punctuation, dashes or short words. After remove_right_paren it strips one pair of
        /// enclosing brackets or parentheses, two characters from an ending of ].) or ).), and then
        /// trailing periods and control characters.
        /// </summary>
        public override void trim_ends()
        {
            char[] badStart = { ',', '.', ' ', '\u00A0', ';', ':' };
            while (range.Text != null && range.Text.IndexOfAny(badStart) == 0)
            {
                range.Start += 1;
            }
            if (range.Text == null) return;

            // No spaces or punctuation at the end
            Regex rx = new Regex(@"(?<beginning>^((supra,?|[Tt]o|[Oo]f|[Tt]he|[Bb]y|[Aa]nd|[Ff]or|[Aa]|[Ii]n(?! re )|[Oo]n)\s+|[ \[\u00A0\r\v\f,\.:" + DOUBLE_QUOTES + @"])*)(?<retain>.+?)(?<ending>((([ \u00A0\r\v\f,\.:;" + DOUBLE_QUOTES + DASH_PACKAGE + @"]|(\s([Aa]t|[Oo]f|[Tt]he|[Bb]y|[Aa]nd|[Ff]or|[Ii]n|[Oo]n|[Tt]o|[Aa]s|[Pp]{1,2}|[Ff]|[Nn]|[Aa]|\s))))*)$)");
            Match mbb = rx.Match(range.Text);
            if (mbb.Success)
            {
                if (range.Text.EndsWith(elements["state_abbr"]))
                {
                    // When the text ends with an abbreviation holding more than one period, such
                    // as N.J.S.A., only the start moves, so rx's ending group cannot cut off the
                    // abbreviation's last period.
                    if (elements["state_abbr"].Count(f => (f == '.')) > 1)
                    {
                        range.Start += mbb.Groups["retain"].Index;
                        return;
                    }
                }
                range.Start += mbb.Groups["retain"].Index;
                range.End = range.Start + mbb.Groups["retain"].Length;
            }
            this.remove_right_paren();
            if (range.Text == null || range.Text.Length == 0)
                return;
            // Remove matching [ ], etc. from beginning and end.
            if (range.Text[0] == '[' && range.Text[range.Text.Length - 1] == ']'
                || range.Text[0] == '(' && range.Text[range.Text.Length - 1] == ')')
            { range.Start += 1; range.End -= 1; }
            // Removes the period and the final paren, keeping the bracket or paren before them.
            if (range.Text != null && (range.Text.EndsWith("].)") || range.Text.EndsWith(").)"))) range.End -= 2;
            while (range.Text != null && (range.Text.EndsWith(".") || range.Text[range.Text.Length - 1] < 0x20))
            { range.End -= 1; }
        }
    }
}
