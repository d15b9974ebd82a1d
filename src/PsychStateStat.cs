/*
 * Recognizes state statute citations: a state name followed by statute words such as code,
 * annotated or laws, and then section numbers. The first instance builds the shared regex and two
 * maps. One map takes compacted lowercase state text to a short name, and the other takes a short
 * name to the full name. populate widens the range right over section and number text, and also
 * left when no section marker with a number is found. It rejects cites that fail its checks.
 * adjust_range trims and decorates the range, and stitch joins a following cite separated only by
 * states, commas, spaces and numbers.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Word;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SimpleFormFramework;

namespace CitrusFunctionality
{
    class PsychStateStat : PsychCite
    {
        public static ReadMapFile us_state_map;
        public static ReadMapFile us_state_abbr_to_full_name_map;
        public static Regex _theRegex;
        public override Regex theRegex
        {
            get { return _theRegex; }
        }
        public Regex getRegex()
        {
            return _theRegex;
        }

        public PsychStateStat()
        {
            if (this.theRegex == null)
            {
                // The named group state feeds get_state_name. statute_description captures the run
                // of statute words, numbers and separators after it, which populate checks for a
                // real statute word.
                _theRegex = new Regex(@"(\b|\W)(?<state>" + state + @")\s+(?<statute_description>(rev\.?(ised)?|code|ann\.?(otated)?|stats?\.?(utes?)?|tit\.?(ile)?|official|gen\.?(eral)?|laws?|ch?\.?(ap)?(ter)?|comp\.?(iled)|[0-9][^\s\(\)]*|[\d\. \u00A0," + DASH_PACKAGE + @"])+)", RegexOptions.IgnoreCase);
                us_state_map = new ReadMapFile("us_state_map");
                us_state_abbr_to_full_name_map = new ReadMapFile("us_state_abbr_to_full_name_map");
            }
        }

        public override void adjust_range()
        {
            // More than one tracked bookmark in the range marks the cite overlapped and skips the
            // rest of the adjustment.
            if (CheckCiteFormat.hasCitrusBookmarks(range) > 1)
            {
                status = CiteStatus.overlapped;
                return;
            }

            // Trimming before make_xlink keeps stray edges out of the link text. Trimming again
            // after add_parenthetical and add_signal cleans the edges their changes leave before
            // the bookmark moves.
            this.trim_ends();
            this.make_xlink();
            this.add_parenthetical();
            this.add_signal();
            this.trim_ends();

            bm.Start = range.Start;
            bm.End = range.End;
            this.make_pattern();
        }

        /// <summary>
        /// Walks left one word at a time from the range start, keeping each step whose whole text
        /// the regex matches. Only the start moves, because the original end is restored at the
        /// close.
        /// </summary>
        public override void adjust_range_left(string regex, bool partial = true)
        {
            int startSave = range.Start;
            int endSave = range.End;
            range.End = range.Start;
            if (!backup_one_word(ref range, " \"\f\v\r\a\t;", true))
            {
                // Couldn't get out of the bookmark, so revert to where we were.
                range.Start = startSave;
                range.End = endSave;
                return;
            }
            Regex regexObj = new Regex(regex, RegexOptions.IgnoreCase);
            Match match;
            while (range.Text != null && (match = regexObj.Match(range.Text)).Success)
            {
                // A match covering only part of the text ends the walk, and the start stays where
                // the last full match began.
                if (match.Value != range.Text) break;

                startSave = range.Start;
                // A leading quote or period stays outside the cite: the start moves one past it
                // and the walk ends.
                if (range.Text[0] == '\"' || range.Text[0] == '.')
                {
                    startSave++;
                    break;
                }
                if (!backup_one_word(ref range, " \"\f\v\r\a\t;", false))
                {
                    break;
                }

                // A start of zero is the document's beginning, where no earlier word exists.
                if (startSave == 0) break;
            }
            range.Start = startSave;
            range.End = endSave;
        }

        /// <summary>
        /// Two lookups: the captured state text, lowercased and compacted, gives a short name, and
        /// that short name gives the full state name.
        /// </summary>
        public string get_state_name()
        {
            string short_name = us_state_map.map[Utilities.compact(elements["state"].ToLower())];
            string full_name = us_state_abbr_to_full_name_map.map[short_name];
            return full_name;
        }

        public override void make_pattern()
        {
            string full_name = get_state_name();
            if (!isShort)
                pattern.Add("Full.StateStatuteCite");
            else
                pattern.Add("Short.Short" + full_name + "Statute");
        }

        public override bool make_xlink()
        {
            tabName = range.Text;
            return true;
        }

        public override bool populate(Bookmark b)
        {
            bm = b;
            // From bookmark's end, get everything to the right that might make up the citation
            // and bring the end of the bookmark along for the ride.
            this.adjust_range_right(@"(sub\.?d?\.?(ivision)?\b|ch\.?(ap)?\.?(ter)?|et\.?|seq\.?|to|and|&|" + section + "|[" + DASH_PACKAGE + "]|,|\u00A0|\\*|[0-9][^\\s]*|\\.| |&)+");

            Regex sect = new Regex(@"(" + section + @"\s*[0-9][^\s]*)", RegexOptions.IgnoreCase);
            // Widens left only when no section marker followed by a number is already inside the
            // range.
            if (!sect.Match(range.Text).Success)
                adjust_range_left(@"([0-9][^\s]*|and|of|the|\([a-z]\)|\([1-9]\)|" + section + "|["
                    + NON_BREAKING_SPACE + @" &,"
                    + DASH_PACKAGE
                    + "])+", true);
            // All three checks must pass: the state is not followed directly by commas or spaces
            // and a number, a section marker with a number appears, and the captured description
            // holds a word such as code, annotated, statutes or laws.
            Regex state_only = new Regex(elements["state"] + "[, \\u00A0]+\\d+\\s*");
            Regex section_number = new Regex(@"(" + section + @")\s*[0-9][^\s]*", RegexOptions.IgnoreCase);
            Regex who_cares = new Regex(@"(rev\.?(ised)?|code|ann\.?(otated)?|stats?\.?(utes?)?|laws?)", RegexOptions.IgnoreCase);
            Match m = section_number.Match(range.Text);
            Match statute = who_cares.Match(elements["statute_description"]);
            if (state_only.Match(range.Text).Success || !m.Success || !statute.Success)
                return false;

            bm.Start = range.Start;
            bm.End = range.End;
            make_xlink();
            return true;
        }

        /// <summary>
        /// Joins next into this cite when both lie in the same story and the gap has no paragraph
        /// mark or semicolon. The trimmed gap must also be empty or made only of states, commas,
        /// spaces and digits. On a join the range covers both cites, next's bookmark is deleted and
        /// this bookmark grows to match. Otherwise the range is restored and false is returned.
        /// </summary>
        public override bool stitch(PsychCite next, Document oDoc)
        {
            if (bm.StoryType != next.bm.StoryType)
                return false;

            Range orig = range.Duplicate;
            Regex OKinBetween = new Regex(@"(" + state + @"|,| |\u00A0|\d+)+");
            range.Start = range.End;
            range.End = next.range.Start;

            if (range.Text == null
                || range.Text.Contains("\r")
                || range.Text.Contains(";"))
            {
                range = orig;
                return false;
            }
            // The inner test leaves out one character at each end of the gap, such as a comma
            // right after this cite or a space right before the next.
            range.Start = orig.End + 1;
            range.End = next.range.Start - 1;
            bool isOK = false;
            if (range.Text != null)
            {
                Match btwn = OKinBetween.Match(range.Text);
                // Only a match over the whole gap counts, so a gap that holds any other word
                // fails.
                if (range.Text == btwn.Value)
                    isOK = btwn.Success;
            }
            if (range.Text == null || isOK)
            {
                range.Start = orig.Start;
                range.End = next.range.End;
                next.bm.Delete();
                bm.Start = range.Start;
                bm.End = range.End;
                return true;
            }
            range = orig;
            return false;
        }
    }
}
