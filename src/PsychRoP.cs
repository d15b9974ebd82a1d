/*
 * Recognizes procedural-rule citations, such as a state name or Fed. followed by a rule reference,
 * in a Word document. The first instance builds the class-wide regex from the state alternation.
 * populate widens the range around its bookmark over lists of rule words and rejects text with no
 * rule or procedure number. It then builds the link text, adds signal and parenthetical, trims,
 * moves the bookmark and picks a full or short pattern. adjust_range only marks a cite that spans
 * more than one tracked bookmark.
 */
using System;
using Microsoft.Office.Interop.Word;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SimpleFormFramework;

namespace CitrusFunctionality
{
    class PsychRoP : PsychCite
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

        public PsychRoP()
        {
            if (this.theRegex == null)
            {
                // Built once for all instances, because later constructors find the static field
                // already set.
                _theRegex = new Regex(@"(?<state>(" + state + @"|Fed\.?(eral)?)|C\.?R\.?C\.?P\.?) ");
            }
        }

        public override void adjust_range()
        {
            if (CheckCiteFormat.hasCitrusBookmarks(range) > 1)
            {
                status = CiteStatus.overlapped;
                return;
            }
        }

        public override void make_pattern()
        {
            if (!isShort)
                pattern.Add("Full.ProceduralRules");
            else
                pattern.Add("Short.ShortProceduralRules");
        }

        public override bool make_xlink()
        {
            // Rules is replaced before Rule, so it becomes R. rather than R.s. For example, Rules
            // of Civil Procedure 12 becomes R. of Civil P. 12, and then R.  Civil P. 12 once of is
            // removed, which leaves two spaces.
            tabName = range.Text.Replace("Rules", "R.").Replace("Rule", "R.").Replace("Procedure", "P.").Replace("of", "");
            return true;
        }

        public override bool populate(Bookmark b)
        {
            bm = b;
            // From bookmark's start expand to the left.
            this.adjust_range_left(@"(administrative|admin[\s\.]{1,2}|adm[\.\s]{1,2}|subdivision|subd[\.\s]{1,2}|federal|fed[\.\s]{1,2}|rules?|r[\.\s,]{1,2}|of\s|the\s|procedure|proc[\.\s]{1,2}|p[\.\s]{1,2}|criminal|crim[\.\s]{1,2}|evidence|evid[\.\s]{1,2}|civil|civ[\.\s]{1,2}|court|appellate|app[\.\s]{1,2}|probate|prob[\.\s]{1,2}|uniform|bankruptcy|bankr[\.\s]{1,2}| |\u00A0|,|\.|[0-9][^\s]*)+", true);
            // From bookmark's end expand to the right.
            this.adjust_range_right(@"(administrative|admin[\s\.]|adm[\s\.]|subdivision|subd[\s\.]|federal|fed[\s\.]|rules?|r[\s\.]|[\u00a0 ](of|the)|procedure|proc[\s\.]|p[\s\.]|criminal|crim\.|evidence|evid[\s\.]|civil|civ[\s\.]|court|appellate|app[\s\.]|probate|prob[\s\.]|uniform|bankruptcy|bankr[\s\.]|;| |\u00A0|,|[0-9][^\s]*)+");

            // Needs Rule, R, Procedure, Proc, P, Evidence, Evid or CRCP, then whitespace and
            // digits, in any case. Without that, populate returns false with the range widened but
            // the bookmark not moved.
            Regex procedure = new Regex(@"\b((Rule|R\.?)\s+|(Procedure|Proc\.?|P\.?)\s+|(Evidence|Evid\.?)\s+|C\.?R\.?C\.?P\.?\s+)\d+", RegexOptions.IgnoreCase);
            Match proc = procedure.Match(range.Text);
            if (!proc.Success)
                return false;

            make_xlink();
            this.add_signal();
            this.add_parenthetical();
            this.trim_ends();

            // The bookmark takes the trimmed range, so later passes see the cite's final extent.
            bm.Start = range.Start;
            bm.End = range.End;
            this.make_pattern();
            return true;
        }
    }
}
