  using System;
  using System.Collections.Generic;
  using Microsoft.Office.Interop.Word;
  using System.Text.RegularExpressions;
  using SimpleFormFramework;

  namespace CitrusFunctionality {
    /// <summary>
    /// valid dictionaries...
    /// </summary>
    public class PsychDictionary : PsychCite {
        override public Regex theRegex {
            get { return PsychDictionary._theRegex; }
        }
        protected static ReadMapFile dictionary_map;
        private static string regexStr;
        public static Regex _theRegex;

        public Regex getRegex() {
            return _theRegex;
        }

        /// <summary>
        /// The map and the alternation built from it are static, so they are built once, by the
        /// first instance. Words repeated across map entries are added only once.
        /// </summary>
        public PsychDictionary() {
          if (theRegex == null)
            _theRegex = new Regex("Dictionary", RegexOptions.IgnoreCase);
          if (dictionary_map == null) {
            dictionary_map = new ReadMapFile("dictionaries");
            regexStr = "";
            string[] tmp;
            Dictionary<string, string> found = new Dictionary<string, string>();
            foreach (string key in dictionary_map.map.Keys) {
              tmp = dictionary_map.map[key].Split(' ');
              foreach (string str in tmp) {
                if (!found.ContainsKey(str)) {
                  found.Add(str, str);
                  regexStr = regexStr + str + "|"; 
                }                               
              }
            }
            //escape the regex characters.
            regexStr = Utilities.cleanRegexStr(regexStr);
            // Each word adds a "|" after it. The last one is removed so the alternation has no
            // empty branch.
            if (regexStr.EndsWith("|"))
              regexStr = regexStr.Substring(0,regexStr.Length-1);

            //enough to handle apostrophe (') and smart right/left quotes (‘)
            regexStr = regexStr.Replace("'", @"['‘’]");
          }
        }

        public override void adjust_range() {
            // Takes in dictionary words to the left of the found text.
            adjust_range_left(@"(" + regexStr + @"|" + NON_BREAKING_SPACE + @"| )+");
            string w = range.Text;

            // adjust right not only grows, but also starts over. This way, the original is passed.
            adjust_range_right("(" + regexStr+@"|\d+|\.|;|:| |"+NON_BREAKING_SPACE+@"|,|\-|–|‐|[\(\[][^[\]\)]]+\)|\(.*)+");

            // If the original and the new are equal, flag the cite.
            string x = w.Trim(' ');
            // If widening right added nothing beyond spaces, the cite is flagged as overlapped.
            if (x.Equals(range.Text.Trim(' ')))
              status = CiteStatus.overlapped;

            make_xlink();

            add_signal();

            // this step trims all the spaces and punctuation around the cite, so we know the beginning and end!
            trim_ends();
            // Order matters here. Trimming sets the final edges before the parenthetical is taken
            // in, and the parenthetical must come after trimming so it is not cut off.
            add_parenthetical();
            
            // generate the debug output about the match
            make_pattern();

            // Only this step writes the result back to the document bookmark. Every earlier step
            // changes only the working range.
            bm.Start = range.Start;
            bm.End = range.End;
        }

        public override void make_pattern() {
            pattern.Add(@"Full.Dictionaries");
        }

        /// <summary>
        /// Unlike the base version, this one does not call make_xlink here. That call happens in
        /// adjust_range.
        /// </summary>
        public override bool populate(Bookmark b) {
            bm = b;
            return true;
        }
    }

}
