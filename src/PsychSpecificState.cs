/*
 * Recognizes state statute citations, meaning a code name from map files plus a section, along
 * with a set of New York abbreviations, and builds a search term of the form "State Code, § N".
 * The constructor runs its body once, guarded by the static regex. It loads code names from three
 * map files, turns them into an alternation with Utilities.buildRegexString, and wraps that in
 * three alternatives: code then section, section then code, or New York abbreviation then section.
 * populate reads the state_name, code_name and section groups, cuts the range at ".)" and trims
 * it. adjust_range builds the term, adds signal and parenthetical, trims, syncs the bookmark and
 * picks the short or full pattern.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Microsoft.Office.Interop.Word;
using SimpleFormFramework;

namespace CitrusFunctionality
{
    class PsychSpecificState : PsychCite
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

        private string code_name;
        /// <summary>
        /// This worker is shared by all instances and is used by make_xlink to read the document's
        /// jurisdiction.
        /// </summary>
        public static ManagedCiteWorker managedCiteWorker;
        protected static string regexStr;

        /* variables for this extended form */
        private string section_number;
        public static string section_part;	// matches " section 12964 ";
        private string state_name;

        public PsychSpecificState()
        {
            if (theRegex != null)
            {
                // _theRegex, aka this.theRegex has already been instantiated via the static member var.
                return;
            }

string[] code_subject_file_names = {
 "california_code_subjects_noabbr_cal"
,"california_code_subjects_cal"
,"california_code_subjects"
};

            string[] state_name_list = { "Ca(?:l(?:if(?:ornia)?)?)?." };

            int max_subject_code_length = 0;
            Dictionary<string, int> subject_code_dictionary = new Dictionary<string, int>();
            managedCiteWorker = (ManagedCiteWorker)(new DynamicPsychFuncFactory()).createInstance("ManagedCiteWorker_Dynamic");

            // Every code name is given the "Code" postfix, so map values and the regex agree on
            // the full name.
            add_to_subject_code_map(ref code_subject_file_names, ref state_name_list, ref subject_code_dictionary, ref max_subject_code_length, "Code");            
            regexStr = Utilities.buildRegexString(subject_code_dictionary,max_subject_code_length, true);


            // Removes a trailing "|" so the alternation has no empty branch that would match
            // nothing.
            if (regexStr.Length > 0 && regexStr.EndsWith("|"))
            {
                regexStr = regexStr.Substring(0, regexStr.Length - 1);
            }

            string numSep = @"(?:(?<![0-9A-Za-z])[0-9a-zA-Z]+(?:[\." + PsychCite.DASH_PACKAGE + "/:][0-9a-zA-Z]+)*)";
            string paragraph = @"(?:(?:(?:\s*[\(\[]" + numSep + @"[\]\)])+|\s*"
                + numSep
                + @"))";

            // A section number must start with a digit that does not follow a letter or digit. It
            // may then chain dot, dash, slash or colon separated parts, as in "12940.5".
            string sectionNum = @"(?:(?<![0-9A-Za-z])[0-9][0-9a-zA-Z]*(?:[\." + PsychCite.DASH_PACKAGE + "/:][0-9a-zA-Z]+)*)";
            string chainedSectionNum = @"(?:(?:(?:\s*[\(\[]" + numSep + @"[\]\)])+|\s*"
                + sectionNum
                + @"))";

            // Matches phrases such as "§§ 1714 et seq.", "sections 12940(a) and 12941" or "§ 100
            // to 105". The whole run after the label is captured as "section".
            section_part = @"(?:\bsections?|\bsecs?\.?|" + PsychCite.SECTION_SYMBOL + PsychCite.SECTION_SYMBOL + @"?" +
            @")\s*(?<section>" + sectionNum +
            @"(?:\s*\bet\s*seq\.?)?(?:,?\s*(?:&|\band\b)?\s*(?:" + chainedSectionNum
            + "|(?:(?:(?:\\bto\\b|" + PsychCite.DASH_PACKAGE + @")(?:\s*\bsubd(?:ivision)?s?\.?)?)"
            + "|(?:\\s*\\bsubd(?:ivision)?s?\\.?))"
                + paragraph + @"))*)";

            // The state prefix is optional and only covers the Texas and California spellings;
            // when it is absent, make_xlink falls back to the document jurisdiction.
            regexStr = @"(?<state_name>\b(Tex\.?(as)?|Cal(?:if(?:ornia)?)?\.?))?\s*(?<code_name>" + regexStr + ")";
            // replace the single quote with the regex character group containing all types of quotes
            regexStr = regexStr.Replace("'", "[" + PsychCite.SINGLE_QUOTES + "]");
            // replace all spaces with the regex expression to match more 1+ whitespace symbol
            regexStr = regexStr.Replace(" ", "\\s+");

            // The group names repeat across the three alternatives, so whichever alternative
            // matched fills state_name, code_name and section.
            regexStr =
                 "(" + regexStr + @",?\s*" + section_part + ")" //|(§§ #(stuff) #(code)
             + @"|(" + section_part + @"\s*(?:\bof(?:\s+the\b)?)?,?\s*" + regexStr + ")"
             + @"|((?<state_name>\bN\.?Y\.?\s*)?(?<code_name>\b(?:C\.?P\.?L\.?(?:R\.?)?)"
                 + @"|(?:E\.?C\.?L\.?)"
                 + @"|(?:E\.?P\.?T\.?L\.?)"
                 + @"|(?:P\.?R\.?H\.?P\.?L\.?)"
                 + @"|(?:R\.?P\.?A\.?P\.?L\.?)"
                 + @"|(?:S\.?C\.?P\.?A\.?)) +" + section_part + @")";

            _theRegex = new Regex(regexStr, RegexOptions.IgnoreCase);

        }
        /// <summary>
        /// Reads every value of each map file and appends " Code" when it is missing, so "Civil"
        /// becomes "Civil Code". Names already present are skipped, and max_length tracks the
        /// longest name, here 10. The Contains check is case-sensitive.
        /// </summary>
        public void add_to_subject_code_map(ref string[] code_subject_files, 
            ref string[] state_name_list,
            ref Dictionary<string, int> subject_dictionary,
            ref int max_length,
            string postfix)
        {
            foreach (string file_name in code_subject_files)
            {
                ReadMapFile rmf = new ReadMapFile(file_name);
                foreach (string code_str in rmf.map.Values)
                {
                    string tmp_str = code_str;
                    if(!tmp_str.Contains(postfix))
                    {
                        tmp_str += " " + postfix;
                    }

                    if (!subject_dictionary.ContainsKey(tmp_str))
                    {
                        subject_dictionary.Add(tmp_str, tmp_str.Length);
                        max_length = max_length > tmp_str.Length ? max_length : tmp_str.Length;
                    }
                }
            }
        }


        public override void adjust_range()
        {
            if (CheckCiteFormat.hasCitrusBookmarks(range) > 1)
            {
                this.status = CiteStatus.overlapped;
                return;
            }

            make_xlink();
            add_signal();
            add_parenthetical();

            trim_ends();
            bm.Start = range.Start;
            bm.End = range.End;
            make_pattern();
        }

        public override void make_pattern()
        {
            if (isShort)
            {
                pattern.Add("Short.ShortStateStatuteCite");
            }
            else
            {
                pattern.Add("Full.StateStatuteCite");
            }
        }

        public override bool make_xlink()
        {
            if (range.Text == null)
                return false;

            // A captured state wins: "Cal.", "Civil Code" and "1714" give "Cal. Civil Code, §
            // 1714".
            if (state_name.Length > 0)
            {
                this.tabName = state_name.Trim() + " " + code_name.Trim() + ", " + PsychCite.SECTION_SYMBOL + " " + section_number.Trim();
            }
            else
            {
                string my_str = managedCiteWorker.getJurisdictionOfOpenDocument(CheckCiteFormat.wdApp);

                // Without a state, the document jurisdiction is prefixed unless the citation text
                // already contains it or it is the default value containing "bluebook".
                if (range.Text.IndexOf(my_str, 0, StringComparison.InvariantCultureIgnoreCase) == -1 && (my_str.IndexOf("bluebook",StringComparison.InvariantCultureIgnoreCase) == -1))
                {
                    this.tabName = my_str + " " + code_name.Trim() + ", " + PsychCite.SECTION_SYMBOL + " " + section_number.Trim();
                }
                else
                {
                    this.tabName = code_name.Trim() + ", " + PsychCite.SECTION_SYMBOL + " " + section_number.Trim();
                }
            }

            return (true);

        }

        public override bool populate(Bookmark b)
        {
            bm = b;
            string temp = range.Text;
            code_name = "";
            state_name = "";
            section_number = "";
            // All three named groups must be present in elements, because each is read without a
            // check.
            code_name = (elements["code_name"]).Trim(); ;
            state_name = (elements["state_name"]).Trim();
            section_number = (elements["section"]).Trim();

            if (range.Text != null)
            {
                int end_statute;
                // Cutting at the first ".)" keeps a citation that closes an enclosing
                // parenthetical from swallowing the period and parenthesis; "(See Civil Code §
                // 1714.)" ends before ".)".
                if ((end_statute = range.Text.IndexOf(".)")) != -1)
                {
                    range.End = range.Start + end_statute;
                }
            }     
            trim_ends();
            bm.Start = range.Start;
            bm.End = range.End;

            return (true);
        }

    }
}
