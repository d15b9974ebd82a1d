/*
 * Recognizes encyclopedia citations (American Jurisprudence, Corpus Juris Secundum and the Witkin
 * California treatises) and turns a regex match into a bookmarked cite. The constructor builds one
 * shared regex whose named groups feed populate. populate sorts the cite into one of those
 * encyclopedia kinds, picks a section-title map that is loaded once per kind and kept in static
 * fields, and rejects the cite when its title is not a key of that map. An accepted cite has its
 * range widened, a table name built by make_xlink and its Full/Short pattern pair set before the
 * bookmark is moved onto the final range.
 */
using System;
using System.Text.RegularExpressions;
using SimpleFormFramework;
using Microsoft.Office.Interop.Word;
using Microsoft.VisualBasic;

namespace CitrusFunctionality
{
    class PsychEncy : PsychCite
    {
        private enum Ency_Type {AmJur = 1, CJS = 2, Witkin = 3};

        /// <summary>
        /// These maps are shared by every instance and are loaded lazily, on the first cite of that
        /// kind that populate handles, so later cites reuse the same table.
        /// </summary>
        protected static ReadMapFile amjur_sections_map = null;
        protected static ReadMapFile cjs_sections_map = null;
        protected static ReadMapFile witkin_california_evidence_map = null;
        protected static ReadMapFile witkin_california_procedure_map = null;
        protected static ReadMapFile witkin_summary_of_california_law_map = null;
        private Ency_Type ency_type;
        private string volume;
        private string ency_name;
        private string volume_name;
        private string section_title;
        /// <summary>
        /// Points at one of the static maps for this cite; it stays null for a Witkin volume that
        /// none of the three volume-name tests recognize, and populate then rejects the cite.
        /// </summary>
        private ReadMapFile my_section_map = null;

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

        public PsychEncy()
        {
           
        // Only the first instance builds the static regex, and later instances read the same
        // object through theRegex. It captures the volume, the encyclopedia name, an optional
        // Witkin volume name, an optional edition and year in parentheses, and an optional section
        // title. The match stops just before the first digit of the section number, so the number
        // itself is taken in later when populate widens the range.
        if (theRegex == null)
            {
                
      _theRegex = new Regex("\\b(?<volume>\\d+[abcde]?)\\s+(?<encyclopedia>(?:c\\.?\\s?j\\.?\\s?s\\.?)|(?:corpus\\s+juris\\s+secundum)|(?:am\\.?\\s*?jur\\.?\\s*(?:2d)?)|(?:american\\s+jurisprudence\\s+second)|(?:(?<ency_name>witkin),?\\s*(?<vol_name>(?:sum\\.?(mary)?)\\s*of\\s*cal(?:\\.?|ifornia)?\\s*law|(?:cal(?:\\.|ifornia)?\\s*(?:(proc\\.?)(edure)?|(evid\\.?(ence)?))))))\\s*(?:\\((?:[1-9][0-9]?(?:[nr]?d|(?:th)|(?:st))\\s+ed(?:\\.|ition)?\\s+)?[12][0-9]{3,3}\\))?,?\\s*(?<section_title>[A-Za-z \\u00A0&" + PsychCite.SINGLE_QUOTES + ",]+)?\\s+(?:(?:sections?)|(?:sec\\.?s?\\.?)|" + PsychCite.SECTION_SYMBOL + "| |\\u00A0)+(?=\\d)", RegexOptions.IgnoreCase);
            }
        }

        public override void adjust_range()
        {
            // A range that holds more than one citrus bookmark already overlaps another cite, so
            // the cite is flagged as overlapped and the range is left unchanged.
            if (CheckCiteFormat.hasCitrusBookmarks(range) > 1)
                status = CiteStatus.overlapped;

        }

        public override void make_pattern()
        {
            // Each kind adds two entries with the full form first, so a caller reading pattern[0]
            // gets the Full pattern.
            if (ency_type == Ency_Type.AmJur)
            {
                pattern.Add("Full.AmJur");
                pattern.Add("Short.ShortAmJur");
            }
            else if (ency_type == Ency_Type.CJS)
            {
                pattern.Add("Full.CJS");
                pattern.Add("Short.ShortCJS");
            }
            else
            {
                pattern.Add("Full.Encyclopedia");
                pattern.Add("Short.ShortEncyclopedia");
            }
        }

        public override bool make_xlink()
        {
            // The text after the first section marker becomes the section part of the name; with
            // no marker s stays empty. C.J.S. cites keep the raw range text as their table name.
            Regex secre = new Regex("(" + PsychCite.section + ")", RegexOptions.IgnoreCase);
            Match m = secre.Match(range.Text);
            string s = "";
            if (m.Success)
                s = range.Text.Substring(m.Index + m.Length);
            if (ency_type == Ency_Type.AmJur)
            {
                tabName = volume + " Am. Jur. 2d " + section_title + " " + PsychCite.SECTION_SYMBOL + " " + s;
            }
            else if (ency_type == Ency_Type.Witkin)
            {
                // For volume "1", name "witkin", volume name "Sum. of Cal. Law" and mapped title
                // "Contracts", the result is "1 witkin, Sum. of Cal. Law, Contracts § " followed
                // by the section text.
                tabName = volume + " " + ency_name + ", " + volume_name;
                if (section_title.Length > 0)
                {
                    tabName = tabName + ", " + section_title;
                }
                tabName = tabName + " " + PsychCite.SECTION_SYMBOL + " " + s;
            }
            else
            {
                tabName = range.Text;
            }
            return true;
        }


        public override bool populate(Bookmark b)
        {
            bm = b;
            volume = Utilities.compact(elements["volume"].ToLower());
            ency_name = Utilities.compact(elements["ency_name"].ToLower());//Need to be like "witkin" if valid
            string ec = Utilities.compact(elements["encyclopedia"].ToLower());
            section_title = Utilities.compact(elements["section_title"].ToLower());

            // Determine the encyclopedia type
            if (ec == "amjur" || ec == "amjur2d" || ec == "americanjurisprudencesecond")
            {   
                // Anything that is neither an Am. Jur. nor a C.J.S. form is treated as Witkin,
                // because the regex admits only those three families.
                ency_type = Ency_Type.AmJur;
            }
            else if (ec == "cjs" || ec == "corpusjurissecundum")
            {
                ency_type = Ency_Type.CJS;
            }
            else
            {
                ency_type = Ency_Type.Witkin;
            }

            // Determine what Maptable to use  
            if (ency_type == Ency_Type.AmJur)
            {
                if (amjur_sections_map == null)
                    amjur_sections_map = new ReadMapFile("amjur_sections");
                my_section_map = amjur_sections_map;
            }
            else if (ency_type == Ency_Type.CJS)
            {
                if (cjs_sections_map == null)
                    cjs_sections_map = new ReadMapFile("cjs_sections");
                my_section_map = cjs_sections_map;
            }
            
            else if (ency_type == Ency_Type.Witkin)
            {
                volume_name = elements["vol_name"];
                string voln = Utilities.compact(volume_name).ToLower();
                // A volume name that starts with sum or summary selects the Summary of California
                // Law map, one that ends in evid or evidence selects the evidence map, and one
                // that ends in proc or procedure selects the procedure map.
                if (Regex.Match(voln, @"^sum\.?(mary)?", RegexOptions.IgnoreCase).Success)
                {
                    if (witkin_summary_of_california_law_map == null)
                    {
                        witkin_summary_of_california_law_map = new ReadMapFile("witkin_summary_of_california_law_map");
                    }
                    my_section_map = witkin_summary_of_california_law_map;
                }
                else if (Regex.Match(voln, @"evid\.?(ence)?$", RegexOptions.IgnoreCase).Success)
                {
                    if (witkin_california_evidence_map == null)
                    {
                        witkin_california_evidence_map = new ReadMapFile("witkin_california_evidence_map");
                    }
                    my_section_map = witkin_california_evidence_map;
                }
                else if (Regex.Match(voln, @"proc\.?(edure)?$", RegexOptions.IgnoreCase).Success)
                {
                    if (witkin_california_procedure_map == null)
                    {
                        witkin_california_procedure_map = new ReadMapFile("witkin_california_procedure_map");
                    }
                    my_section_map = witkin_california_procedure_map;
                }
            }


            // Check section title against ReadMap
            string section_title_detected = elements["section_title"];
            string key = Utilities.compact(section_title_detected).ToLower();
            
            string val;
            // The cite is accepted only when the compacted, lowercased title is a key of the
            // chosen map. The mapped value then replaces the title and is also stored as expected.
            if (my_section_map == null || !my_section_map.map.TryGetValue(key, out val))
                return false;
            expected = val;
            section_title = val;
            // HANDLE UPPERCASE TITLES (Witkin style)...
            if (section_title.Length > 0 && section_title[0] == '[') // Postive if section title is in square brackets...
            {
                // A mapped title that begins with a bracket loses its bracketed prefix. For "[AB]
                // Contracts" the scan starts at index 2 and stops at the bracket at index 3,
                // leaving " Contracts". Without a closing bracket the title is kept whole.
                int j = 2;
                for (; j < (section_title.Length) && section_title[j] != ']'; ++j)
                    ;
                if (j < section_title.Length) // Check to see if valid closing bracket.
                {
                    section_title = section_title.Substring(j + 1);
                }
            }

            // Continue Normal Procedures
            adjust_range_right("([0-9][^\\s]*|\\.| |\\u00A0|,|[" + DASH_PACKAGE + "])+");
            make_xlink();
            adjust_range_right("([0-9][^\\s]*|\\.|:| |\\u00A0|,|at|pages?|p{1,2}\\.?|subd\\.?(ivision)?\\s*(\\([^\\(\\)]\\))?|[" + DASH_PACKAGE + "])+");            
            add_signal();
            add_parenthetical();
            trim_ends();


            make_pattern();


            // The bookmark is moved last so that it spans the final range, including the signal
            // and the parenthetical.
            bm.Start = range.Start;
            bm.End = range.End;
            return true;

        }
    }
}
