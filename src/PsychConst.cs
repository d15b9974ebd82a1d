/*
 * Recognizes U.S. and state constitution citations inside a Word range and builds a normalized
 * search term for them. The constructor builds one shared static regex and the static ordinal map.
 * populate widens the range left and right over article, section, amendment words and numbers,
 * trims it, and copies its bounds to the bookmark. It then calls make_xlink, which assembles
 * tabName from fixed components such as "U.S. Const. art. I, § 8". adjust_range later adds any
 * signal and parenthetical, trims again, syncs the bookmark and picks the state or U.S. pattern.
 * Both populate and adjust_range stop early when hasCitrusBookmarks reports more than one bookmark
 * for the range.
 */
using System;

using System.Text.RegularExpressions;
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;

using System.Windows.Forms;
using SimpleFormFramework;

namespace CitrusFunctionality
{
    class PsychConst: PsychCite
    {

        /// <summary>
        /// This pipe-separated list is used both as a regex alternation in make_xlink and populate,
        /// and as the source of ordinalVal, where each word's position gives its value: first is 1
        /// and twentieth is 20.
        /// </summary>
        public static string ordinals = "first|second|third|fourth|fifth|sixth|seventh|eighth|ninth|tenth|eleventh|twelfth|thirteenth|fourteenth|fifteenth|sixteenth|seventeenth|eighteenth|nineteenth|twentieth|twenty";
        /// <summary>
        /// Lookups use Utilities.compact of the lowercased amendment words, so keys must be in that
        /// form. A missing key throws KeyNotFoundException, which make_xlink's catch turns into a
        /// false result.
        /// </summary>
        public static Dictionary<string,int> ordinalVal = new Dictionary<string, int>();

        /* the static member variable theRegex is a backer for the object instance virtual property theRegex */
        public static System.Text.RegularExpressions.Regex _theRegex= null;
        /// <summary>
        /// Every instance returns the same static regex, so it is built only once per process.
        /// </summary>
        public override System.Text.RegularExpressions.Regex theRegex
        {
            get { return _theRegex; }
        }


        /* returns the static member variable, theRegex */
        public System.Text.RegularExpressions.Regex getRegex()
        {
            return (_theRegex);
        }

        /// <summary>
        /// The null check means the regex and the ordinal map are built only by the first
        /// construction; a second fill of ordinalVal would throw on duplicate keys.
        /// </summary>
        public PsychConst()
        {
            if(theRegex== null)
            {
                // The named group "state" is filled from the PsychCite state alternation or from
                // the "united states" and "U.S." variants; make_xlink later reads it back as
                // elements["state"].
                string t_state = "(?<state>" + state +"|united\\s+states|u\\.?\\s*s\\.?)";
                string t_Const = "(constitution|const\\.?)";

                // There are two alternatives. The first is "Constitution/Const." with an optional
                // "of" and an optional state. The second is a state first, then "Const.", an
                // optional "of" and an optional four-digit year, such as "U.S. Const."
                _theRegex = new Regex(
                    @"(" + t_Const + ")\\s+(of\\s+)?(" + t_state + ")?" +
                    @"|(" + t_state + @")\s*(" + t_Const + @")(\sof)?(\s\d{4})?"
                    , RegexOptions.IgnoreCase);

                //build map of ordinal to numerical value
                char[] pipeAr = new char[1]; pipeAr[0] = '|';
                string[] ordinalsAr = ordinals.Split(pipeAr);
                int i = 1;
                // i starts at 1, so the list position becomes the amendment number.
                foreach (string s in ordinalsAr) ordinalVal.Add(s, i++);
                // Compound ordinals 21 to 27 are added by hand in their compacted form.
                ordinalVal.Add("twentyfirst",21);
                ordinalVal.Add("twentysecond", 22);
                ordinalVal.Add("twentythird", 23);
                ordinalVal.Add("twentyfourth", 24);
                ordinalVal.Add("twentyfifth", 25);
                ordinalVal.Add("twentysixth", 26);
                ordinalVal.Add("twentyseventh", 27);

            }

        }

        public override void adjust_range()
        {
            if (CheckCiteFormat.hasCitrusBookmarks(range) > 1)
            {
                this.status = CiteStatus.overlapped;
                return;
            }
            
            // The signal and parenthetical widen the range before trimming. The bookmark is synced
            // after trimming so that it covers the final text, and make_pattern reads the
            // bookmark's text, so it must run last.
            add_signal();
            add_parenthetical();

            trim_ends();
            this.bm.Start = range.Start;
            this.bm.End = range.End;
            make_pattern();

        }


        /// <summary>
        /// Extends the range's start leftward one word at a time while the whole newly covered text
        /// still matches regex, and restores the original end on exit.
        /// </summary>
        public override void adjust_range_left(string regex, bool partial = true)
        {
            int start, end, tmpStart;
            start = range.Start;
            end = range.End;       
            tmpStart = start;
            // The range is collapsed to its start so that only the text left of the citation is
            // tested. If the first backup fails, both ends are restored and the range is left
            // unchanged.
            range.End = range.Start;
            bool success = backup_one_word(ref range, " \"\f\v\r\a\t;", true);
            if (!success)
            {
                range.Start = start;
                range.End = end;
                return;
            }
                

            string rng;
            Regex rgx = new Regex(regex, RegexOptions.IgnoreCase);
            Match match;
            // The loop continues only while the first match covers the entire text, so a partial
            // match stops the widening at the last accepted start.
            while (range.Text != null && (match = rgx.Match(range.Text)).Success)
            {
                rng = match.Value;
                // something went wrong! Bail out!
                if (rng != range.Text) break;
                // Remember this point!
                tmpStart = range.Start;
                // Don't include the opening quotation mark
                if (range.Text[0] == '\"' || range.Text[0] == '.')
                {
                    // The new start is placed one character past a leading quotation mark or
                    // period, and the walk stops there.
                    tmpStart++;
                    break;
                }

                success = backup_one_word(ref range, " \"\f\v\r\a\t;", false);
                if (        // backup one word failed (end of document?)
                        (!success)
                        // OR, we're at the beginning of the document
                        || (tmpStart == 0)
                        )
                {
                    break;
                }
            }
            // Applies the last accepted start, which is the original start if no word was
            // accepted.
            range.Start = tmpStart;
            // reset range's end to what it was when we were called.
            range.End = end;
        }

        public override void make_pattern()
        {
            // A state word followed by a comma, period, space, no-break space or the end of the
            // text selects the state pattern; anything else, including "U.S.", selects the federal
            // one.
            Regex r = new Regex(@"\b(" + state + @")([\b,\. \u00a0]|$)", RegexOptions.IgnoreCase);
            if (r.Match(bm.Range.Text).Success)
            {
                this.pattern.Add("Full.StateConstitution");
            }
            else
            {
                this.pattern.Add("Full.USConstitution");
            }
        }

        /*
         * The tabName should be of the form:
         * California Const. art. I, § 17.5
         * 
         */

        public override bool make_xlink()
        {


            // A component number can be a run of x/v/i roman numerals, a decimal such as 17.5, a
            // number with a parenthetical such as 10(a), or an ordinal such as 14th, and these can
            // repeat back to back.
            string minorNumber = @"([xvi]+|[0-9]+\.[0-9]+|[0-9]+\([^\)]*\)|[0-9]+(st|nd|rd|th)?)+"; // matches numbers with decimals, in parens 10(a), or roman numerals: xvi

            string originalName;
            try
            {
                // There are three amendment forms: "amend. 14", "14th amendment" and "fourteenth
                // amendment". Only the word form fills amend_num.
                Regex amend = new Regex(@"(?<amendment>(amendment|amends?\.?)\s*" + minorNumber + @")" +
                    @"|(?<amendment>(" + minorNumber + @")\s*(amendment|amends?\.?))" +
                    @"|(?<amendment>(?<amend_num>(" + ordinals + @"|[ \u00a0" + DASH_PACKAGE + "])+)\\s+(amendments?|amends?\\.?))"
                    ,RegexOptions.IgnoreCase);

                Regex article = new Regex(@"(?<article>(article|art\.?)\s*" + minorNumber + @")", RegexOptions.IgnoreCase);
                Regex chapter = new Regex(@"(?<chapter>(chapter|ch\.?)\s*" + minorNumber + @")", RegexOptions.IgnoreCase);
                Regex clause = new Regex(@"(?<clause>(clause|cl\.?)\s*" + minorNumber + @")", RegexOptions.IgnoreCase);
                Regex part = new Regex(@"(?<part>(part|pt\.?)\s*" + minorNumber + @")", RegexOptions.IgnoreCase);
                Regex paragraph = new Regex(@"(?<paragraph>(paragraph|para?s?\.?|" + PsychCite.PILCRO + @")\s*" + minorNumber + @")", RegexOptions.IgnoreCase);
                Regex preamble = new Regex(@"(?<preamble>(preamble|pmbl\.?))", RegexOptions.IgnoreCase);
                Regex section = new Regex("(?<section>(section|sec\\.?|" + PsychCite.SECTION_SYMBOL + "{1,2})\\s*" + minorNumber + ")", RegexOptions.IgnoreCase);

                // If elements lacks "state", the exception goes to the catch below, and false is
                // returned.
                if (elements["state"].Length == 0 || Regex.Match(elements["state"], "United States", RegexOptions.IgnoreCase).Success)
                    this.tabName = "U.S. Const. ";
                else
                    this.tabName = elements["state"] + " Const. ";

                // Remembers the bare prefix so that the method can report failure when no
                // component was appended.
                originalName = this.tabName;

                Match m;
                // Each component is searched for independently in the whole range text, and only
                // its first match is used. Components are appended in a fixed order (amendment,
                // article, part, section, clause, chapter, paragraph, preamble) whatever their
                // order in the text.
                m = amend.Match(range.Text);
                if (m.Success)
                {
                    // amendments are quite different
                    if (m.Groups["amend_num"].Success)
                    {
                        // "Fourteenth Amendment" gives amend_num "Fourteenth", because the
                        // trailing space is given back to \s+. That becomes "fourteenth", then 14,
                        // and the text appended is "Amend. 14, ".
                        tabName += "Amend. " + ordinalVal[Utilities.compact(m.Groups["amend_num"].Value.ToLower())] + ", ";
                    }
                    else
                    {
                        this.tabName += m.Value.Trim() + ", ";
                    }
                }
                m = article.Match(range.Text);
                if (m.Success)
                {
                    this.tabName += m.Value.Trim() + ", ";
                }
                m = part.Match(range.Text);
                if (m.Success)
                {
                    this.tabName += m.Value.Trim() + ", ";
                }
                m = section.Match(range.Text);
                if (m.Success)
                {
                    // Section signs are swapped for '@' so that doubled, missing and extra spaces
                    // can be normalized by plain string replacement, then swapped back; for
                    // example "§§17" becomes "@@17", then "@ 17" and "§ 17".
                    this.tabName += m.Value.Trim().Replace(PsychCite.SECTION_SYMBOL, '@') + ", ";
                    this.tabName = this.tabName.Replace("@@", "@").Replace("@", "@ ").Replace("@  ", "@ ").Replace('@', PsychCite.SECTION_SYMBOL);
                }
                m = clause.Match(range.Text);
                if (m.Success)
                {
                    this.tabName += m.Value.Trim() + ", ";
                }
                m = chapter.Match(range.Text);
                if (m.Success)
                {
                    this.tabName += m.Value.Trim() + ", ";
                }
                m = paragraph.Match(range.Text);
                if (m.Success)
                {
                    this.tabName += m.Value.Trim() + ", ";
                }
                m = preamble.Match(range.Text);
                if (m.Success)
                {
                    // The preamble is appended with a space rather than ", ", so the comma strip
                    // below does not touch it.
                    this.tabName += m.Value.Trim() + " ";
                }
            }
            catch (Exception e2)
            {
                // The exception message is appended to tabName, and the citation is reported as
                // not linkable.
                tabName += e2.Message;    
                return false;
            }
            // Removes the separator left by the last component, so "California Const. art. I, §
            // 17.5, " becomes "California Const. art. I, § 17.5".
            if (tabName.EndsWith(", "))tabName = tabName.Substring(0, tabName.Length - 2);
            if (originalName.Equals(tabName))  // nothing additional in tabName? return false
                return false;

            return true;
        }


        /// <summary>
        /// The first lowercase run of x, v, i or digits becomes "amend. " plus that run, so "14th
        /// amendment" gives "amend. 14". The match is case-sensitive, and input with no match is
        /// returned unchanged.
        /// </summary>
        public string convertAmendment(string str)
        {
            string ret = str;
            Regex rgx = new Regex(@"[xvi0-9]+");
            Match m = rgx.Match(str);
            if (m.Success)
                ret = "amend. " + m.Value;
            return ret;
        }

        public override bool populate(Microsoft.Office.Interop.Word.Bookmark b)
        {
            // The bookmark is assigned before anything else so that the range-based checks below
            // operate on it. A range already reported as holding more than one bookmark is
            // rejected without changing its bounds.
            bm = b;
            string original_range = range.Text;
            // this citation has already been adjusted.
            if(CheckCiteFormat.hasCitrusBookmarks(range) > 1 )
            { 
                return false;
            }

            string sectionStuff = "(sections?|secs?\\.?|" + PsychCite.SECTION_SYMBOL + "{1,2}|article|art\\.?|clause|chapter|chap\\.?|ch\\.?|cl\\.?|c[\\. \\u00a0]" +
                "|paragraph|part|para?s?\\.?|pt\\.?|" + PsychCite.PILCRO + "|amendment|amends?\\.?|preamble|pmbl\\.?|subd\\.?(ivision)?)";
            // A citation number is a roman numeral (now including l and c) with an optional
            // dash-letter suffix, a one-character parenthetical such as "(a)", a decimal, or any
            // token that starts with a digit.
            string romanNumber = @"([xvilc]+([" + PsychCite.DASH_PACKAGE + @"][a-z]+)?|\(.\)|[0-9]+\.[0-9]+|[0-9][^\s\.]*)";
            string sectionPrefix = "((sections?|secs?\\.?|" + PsychCite.SECTION_SYMBOL + "{1,2})|(part|pt\\.?)|(article|art\\.?)|(clause|cl\\.?)|(chapter|chap\\.?|ch\\.?|c[\\. \\u00a0])|(paragraph|para?s?\\.?|" +
                 PsychCite.PILCRO + ")|subd\\.?(ivision)?|(amendment|amends?\\.?))\\s*(\\s+" + romanNumber + ")";

            // Widens the range left over numbers followed by a space or comma, labeled sections,
            // and connectors such as "and", "of", "to" and "the". The right side also accepts a
            // number at the end of the text, bare labels such as "preamble", and omits "to".
            adjust_range_left(@"((" + romanNumber + @"[ \u00a0,])|" + sectionPrefix + @"|and|&|of|to|the|\(.{1}\)|[, \u00a0])+",@partial:true);
            adjust_range_right(@"((" + romanNumber + @"([ \u00a0,\.]|$|\b))|" + sectionPrefix + @"|" + sectionStuff + @"|and|&|of|the|\(.{1}\)|[, \u00a0])+");
            trim_ends();

            // If widening changed nothing and the text reads like "U.S. Constitution", a second
            // leftward pass takes in ordinal amendment words, as in "Fourteenth Amendment to the
            // U.S. Constitution".
            if (range.Text.Equals(original_range))
                if (Regex.Match(range.Text, @"(u\.?s\.?|united\sstates)\s(constitution|const([\. \u00a0]|$))", RegexOptions.IgnoreCase).Success)
                {
                    adjust_range_left("(" + ordinals + @"|[" + PsychCite.DASH_PACKAGE + @" \u00a0&]|(amendments?|amends?\.)|and|of|to|the)+");
                    trim_ends();
                }
            // The bookmark is synced before make_xlink so that it covers the widened range.
            bm.Start = range.Start;
            bm.End = range.End;

            return make_xlink();
        }

        public override void trim_ends()
        {
            // Splits the text into a leading run of connector words and punctuation, a lazily
            // matched kept part, and a trailing run of punctuation or connector words. For
            // example, "the U.S. Const. art. I, " keeps "U.S. Const. art. I".
            Regex left = new Regex(@"(?<beginning>^((to|of|the|by|and|for|in|on)\s+|[ \u00A0\[\r\v\f,.:" + PsychCite.DOUBLE_QUOTES + @"])*)" +
                @"(?<retain>.+?)(?<ending>((([ \u00A0\r\v\f,:;" + PsychCite.DOUBLE_QUOTES + @"\]]|(\s(of|the|by|and|for|in|on|\s))))*)$)",RegexOptions.IgnoreCase);
            if (range.Text == null) return;
            Match m = left.Match(range.Text);
            if (m.Success)
            {
                // The start moves by the kept part's offset, and the end is computed from the new
                // start so the range covers just the kept part.
                range.Start = range.Start + m.Groups["retain"].Index;
                range.End = range.Start + m.Groups["retain"].Length;
            }

            remove_right_paren();

            // A text ending in "].)" or ").)" loses its last two characters, keeping the closing
            // bracket or parenthesis.
            if (range.Text.EndsWith("].)") || range.Text.EndsWith(").)"))
                range.End -= 2;

            // Drops trailing periods, unless the text ends in "const.", and any trailing control
            // character. So "art. I, § 17.5." becomes "art. I, § 17.5", while "U.S. Const." keeps
            // its period.
            while ((!range.Text.EndsWith("const.", StringComparison.InvariantCultureIgnoreCase) && range.Text.EndsWith("."))
                || range.Text[range.Text.Length - 1] < ' ')
                {
                    range.End--;
                }
        }

    }
}
