/*
 * Recognizes Restatement citations. The shared regex captures the Restatement word, an optional
 * series, a title and a section number. populate accepts a match only when its title is made
 * entirely of known Restatement subject words. adjust_range then widens the range to take in
 * comments, illustrations and appendices, builds the table name and pattern, and moves the
 * bookmark onto the range.
 */
using System.Text.RegularExpressions;
using SimpleFormFramework;
using Microsoft.Office.Interop.Word;
using Microsoft.VisualBasic;

namespace CitrusFunctionality
{
    class PsychRstmt : PsychCite
    {
        public static Regex _theRegex;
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

        public PsychRstmt()
        {
            // The first instance builds the regex, and every instance shares it through the static
            // field.
            if (theRegex == null)
            {

                _theRegex = new Regex("(\\b|\\W)(?<restatement>restatement|rest(at)?\\.?|rstmt\\.?)\\s*\\(?(?<series>first|1(st)?|second|2(n?d)?|third|3(r?d)?)?\\)?\\s*(?<title>([a-z \\.:\\d& " + PsychCite.DASH_PACKAGE + "]+))(?<section>(\\s*" + PsychCite.SECTION_SYMBOL + "?\\s*\\d+))", RegexOptions.IgnoreCase);
            }

        }

        public override void adjust_range()
        {
            // This method writes into bm, so populate must already have set the bookmark. The
            // bookmark is moved only after the signal and parenthetical are added and the ends are
            // trimmed, so it covers the finished range.
            adjust_range_right("(((comment|cmt\\.|illustration|ill\\.|appendix|app[']x|app)( \\w+)?)+|\\d+|[" + DASH_PACKAGE + "]|,|\\.|&| |\u00A0)+");
            add_signal();
            add_parenthetical();
            trim_ends();

            make_xlink();
            bm.Start = range.Start;
            bm.End = range.End;
            make_pattern();
        }

        public override void make_pattern()
        {
            // Only one pattern entry is added, full or short depending on isShort.
            if (isShort == false)
            {
                pattern.Add("Full.Restatement");
            }
            else
            {
                pattern.Add("Short.ShortRestatement");

            }
        }

        public override bool make_xlink()
        {
            string seriesNum = elements["series"];
            tabName = "restat " + elements["title"] + " " + seriesNum + " " + elements["section"];
            return true;
        }

        public override bool populate(Bookmark b)
        {
            bm = b;
            // The matched Restatement word and section text are used as the ends of this pattern,
            // so its lazy group captures just the title between them.
            Regex contentsRegex = new Regex(elements["restatement"] + "(.+?)" + elements["section"]
                                            , RegexOptions.IgnoreCase);
            Regex wordsRegex = new Regex("(agency|apportion(ment)?|contracts?" +
                                         "|constructive|conflicts?|competition|creation" +
                                         "|donative|enrich\\.?(ment)?|estates|foreign|free(hold)?|future" +
                                         "|guaranty|guar\\.?(antee)?|govern(ing)?|imposed|intro(duction)?" +
                                         "|int(erests?)?|invest(or)?|judge?(ment)?s?|landlord|laws?(yers)?" +
                                         "|liab\\.?(ility)?" +
                                         "|mort\\.?(gages)?|other|products?|prod\\.?s?\\.?|prop\\.?(erty)?" +
                                         "|parts?|prudent|quasi|relations?|restrict\\.?(ion)?s?|rest\\.?(itution)?" +
                                         "|rules?|second|sec\\.?(urity)?|serv\\.?(itudes)?|soc\\.?(ial)?" +
                                         "|surety(ship)?|sur\\.?|trans\\.?(fers)?|tenant|torts?|trusts?|unfair" +
                                         "|unjust|u\\.?\\s?s\\.?|united states|wills|of|the|in|on|and" +
                                         "|first|third|fourth|4(th)?" +
                                         @"|1(st)?|2(n?d)?|3(r?d)?|[" + DASH_PACKAGE + @"\(\)" + SECTION_SYMBOL + "\\., \u00A0:&])+"
                                         , RegexOptions.IgnoreCase);
            // The title passes only when the leftmost run of allowed words covers all of it. "
            // Second of Torts" matches as a whole, while " Second of Banking" stops before
            // "Banking" and is rejected.
            string title = contentsRegex.Match(range.Text).Result("$1");
            string t = wordsRegex.Match(title).Value;
            if (title != t)
            {
                return false;
            }
            return true;
        }
    }
}
