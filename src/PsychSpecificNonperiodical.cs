/*
 * Recognises titles of specific nonperiodical works in a document and turns each into a bookmarked
 * cite. A decoded data file is read once into a static dictionary from keyword to the title
 * regexes filed under it, and a whole-word regex of all keys is built from it.
 * find_specific_nonperiodicals walks a paragraph word by word, tries the regexes of any word that
 * is a key at that word's position, and bookmarks unclaimed matches. populate then widens each
 * span over adjoining numbers, and adjust_range trims it and sets its pattern.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using SimpleFormFramework;

using System.IO;


namespace CitrusFunctionality
{
    class PsychSpecificNonperiodical : PsychCite
    {
        #region Non-Periodical Objects
        /// <summary>
        /// Keyed by the text of a '#' header line in the data file; each list holds that header's
        /// entries in file order, and a header seen twice keeps adding to one list.
        /// </summary>
        public static Dictionary<string, List<regex_and_search_term_t>> specific_nonperiodicals;

        public struct regex_and_search_term_t
        {
            public Regex regex;
            public string search_term;
        }
        #endregion

        /// <summary>
        /// Stays null until a load succeeds, so the constructor retries the file on each new
        /// instance until then.
        /// </summary>
        public static Regex _theRegex = null; // used by CheckCiteFormat.cs
        /// <summary>
        /// Limits the missing-file warning to one box per run, however many instances retry.
        /// </summary>
        private static bool errorMessageIssued = false;
        public override Regex theRegex { get { return _theRegex; } }

        #region Constructor and Initialization
        public PsychSpecificNonperiodical()
        {
            if (_theRegex != null)
            {
                return; // don't reload data
            }

            string fName = "specific_nonperiodicals.dat";
            build_nonperiodical_recognition_dictionary(fName);
        }
        #endregion

        #region Build Nonperiodical Recognition Dictionary
        private void build_nonperiodical_recognition_dictionary(string fName)
        {
            specific_nonperiodicals = new Dictionary<string, List<regex_and_search_term_t>>();

            int maxlen = 0;
            FileInfo theFile;
            // The ".bin" suffix is always appended, so the file read is the binary form and the
            // branch below is always taken.
            string filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\ZalsaRen\\Misc\\" + fName + ".bin";
            theFile = new FileInfo(filePath);
            if (!theFile.Exists)
            {
                if (!errorMessageIssued)
                {
                    errorMessageIssued = true;
                    MessageBox.Show("Required nonperiodical data files appear to be missing or corrupt.  For assistance, please contact Customer Support.", "Telbeno® for Microsoft Office®", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }
            try
            {
                int len = (int)theFile.Length;

                StreamReader sin = new StreamReader(filePath);
                if (filePath.EndsWith(".bin"))
                {
                    MemoryStream memoryTxtStream = new MemoryStream();
                    StreamWriter memoryDataWriter = new StreamWriter(memoryTxtStream);
                    string tempstr = sin.ReadToEnd();
                    // The text read by ReadToEnd is discarded; the decoded content from
                    // convertFromBin replaces it, so the file reader is closed before it is
                    // reassigned.
                    tempstr = Utilities.convertFromBin(filePath);
                    memoryDataWriter.Write(tempstr);
                    memoryDataWriter.Flush();
                    memoryTxtStream.Position = 0;
                    sin.Close();
                    sin = new StreamReader(memoryTxtStream);
                }
                string line, rawString, regexString, searchTerm;
                // Length of the longest new key, which bounds the loop that orders the
                // alternation.
                int mi = 0;
                string alternatorString = "";
                // Read the file, populate the nonperiodical hash
                do
                {
                    bool addedNew = false;
                    // Each group starts with a header line; its first character, the '#', is
                    // dropped to give the key.
                    line = sin.ReadLine().Substring(1);

                    // if pattern doesn't already exist, populate, otherwise append
                    List<regex_and_search_term_t> regexList;
                    if (specific_nonperiodicals.TryGetValue(line, out regexList) != true)
                    {
                        regexList = new List<regex_and_search_term_t>();
                        addedNew = true;
                    }

                    // populate search terms
                    do
                    {
                        rawString = sin.ReadLine();

                        regex_and_search_term_t regex;
                        // Entries may be 'pattern::term'; without '::' the whole line is both.
                        // With a separator the pattern stops two characters before it, dropping
                        // the character just before '::', so 'Foo ::bar' gives pattern 'Foo' and
                        // term 'bar'.
                        int ti = rawString.IndexOf("::");
                        if (ti == -1)
                        {
                            regexString = rawString;
                            searchTerm = rawString;
                        }
                        else
                        {
                            regexString = rawString.Substring(0, ti - 1);
                            searchTerm = rawString.Substring(ti + 2);
                        }

                        // Loosens the title into a regex: spaces match any whitespace run, each
                        // period becomes optional, and an apostrophe may be any listed single
                        // quote or absent, so 'U.S. Code' also matches 'US  Code'.
                        regexString = regexString.Replace(" ", "\\s+").Replace(".", "\\.?").Replace("\'", "[" + PsychCite.SINGLE_QUOTES + "]?");
                        // Anchored at the start and captured as 'title', so a match must begin
                        // where the tested text begins and the caller can copy the title by group
                        // name.
                        regexString = "^(?<title>" + regexString + ")";
                        regex.regex = new Regex(regexString);
                        regex.search_term = searchTerm;
                        maxlen = maxlen > searchTerm.Length ? maxlen : searchTerm.Length;

                        regexList.Add(regex);
                    } while (sin.Peek() != '#' && sin.Peek() != -1);

                    // For an existing key the list was already extended in place; it is removed
                    // and added back so the Add below does not throw on a duplicate key.
                    if (addedNew == false)
                    {
                        specific_nonperiodicals.Remove(line);
                    }
                    else
                        mi = mi > line.Length ? mi : line.Length;

                    specific_nonperiodicals.Add(line, regexList);


                } while (sin.Peek() == '#' && sin.Peek() != -1);


                // Lists keys longest first so the alternation tries longer keywords before shorter
                // ones that prefix them, e.g. keys 'Acts' and 'Act' give 'Acts|Act|'.
                for (int i = mi; i > 0; i--)
                {
                    foreach (string k in specific_nonperiodicals.Keys)
                    {
                        if (k.Length == i)
                            alternatorString += k + "|";
                    }
                }
                alternatorString = alternatorString.Replace(".", "\\.");
                alternatorString = alternatorString.Replace("-", "\\-");
                // Drops the trailing '|' and wraps the keys in word boundaries, so a key matches
                // only as a whole word.
                _theRegex = new Regex("\\b(?<keyword>" + alternatorString.Substring(0, alternatorString.Length - 1) + ")\\b");
            }
            catch (Exception e)
            {
                String temp = "There was an error reading the data file " + fName + " : " + e.Message + '\n' + "Functionality will be reduced." + "\n\n" + "This usually indicates an installation error.  Please contact your system administrator for assistance.";
                MessageBox.Show(temp, "Telbeno® for Microsoft Office®", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        }

        // used by specialRegexCheck
        public Regex getRegex()
        {
            return _theRegex;
        }
        #endregion

        #region Adjust Range
        public override void adjust_range()
        {
            // A count above one is treated as overlap with another cite, and the cite is marked
            // overlapped instead of being finished.
            if (CheckCiteFormat.hasCitrusBookmarks(range) > 1)
            {
                status = CiteStatus.overlapped;
                return;
            }

            make_xlink();

            add_signal();
            add_parenthetical();

            // remove trailing text
            trim_ends();
            bm.Start = range.Start;
            bm.End = range.End;
            make_pattern();
            return;
        }
        #endregion

        #region Find Specific Nonperiodicals
        public static void find_specific_nonperiodicals(ref Microsoft.Office.Interop.Word.Document oDoc, ref Microsoft.Office.Interop.Word.Range pRange, ref Microsoft.Office.Interop.Word.Range range, int fnIndex, ref List<PsychCite> citeList)
        {
            string word;
            PsychCite psychCite = null;

            List<regex_and_search_term_t> regexList;
            // go at it one word at a time, checking each occurrance

            Range saveRange = pRange.Duplicate;
            int saveEnd = saveRange.End;

            // saveRange starts at the paragraph start and moves forward one word per pass, so the
            // anchored title regexes test text from the current word to the paragraph end.
            foreach (Range word_range in pRange.Words)
            {
                word = word_range.Text;
                word = word.Trim();
                // Only a trimmed word that is itself a dictionary key triggers the title regexes;
                // every regex under that key is tried in turn.
                if (word.Length > 0 && specific_nonperiodicals.TryGetValue(word, out regexList) == true)
                {
                    foreach (regex_and_search_term_t regex in regexList)
                    {
                        Match m = regex.regex.Match(saveRange.Text);
                        if (m.Success)
                        {
                            // saveRange is shrunk to the match here and widened again to the saved
                            // end below, so later matches in this paragraph run on the whole text.
                            saveRange.End = saveRange.Start + m.Value.Length;
                            // A cite is made only where the matched span holds no existing
                            // bookmark, so titles already claimed are skipped.
                            if (CheckCiteFormat.hasCitrusBookmarks(saveRange) == 0)
                            {
                                range.Start = saveRange.Start;
                                range.End = saveRange.End;
                                psychCite = new PsychSpecificNonperiodical();

                                object tObj = range;
                                Microsoft.Office.Interop.Word.Bookmark pbm;
                                pbm = oDoc.Bookmarks.Add("Psych_Cite_" + (psychCite.citeCount++), ref tObj);	// add a new bookmark							

                                Dictionary<string, string> dict = new Dictionary<string, string>();
                                // populate looks the titles up again under the keyword.
                                dict["keyword"] = word;

                                // Group 0 is the whole match and is skipped; named groups such as
                                // 'title' are copied under their names.
                                for (int i = 1; i < m.Groups.Count; i++)
                                {
                                    dict[regex.regex.GroupNameFromNumber(i)] = m.Groups[regex.regex.GroupNameFromNumber(i)].Value;
                                }
                                psychCite.elements = dict;
                                psychCite.range = pbm.Range;
                                psychCite.footnoteIndex = fnIndex;
                                bool found_cite = psychCite.populate(pbm);

                                if (found_cite == true)
                                {
                                    citeList.Add(psychCite);
                                }
                                else
                                    pbm.Delete();
                            }
                            saveRange.End = saveEnd;
                        }
                    }
                }
                // Moves the test range's start to the next word to stay aligned with the outer
                // loop; on the last word it stays put.
                if (saveRange.Words.Count > 1)
                    saveRange.Start = saveRange.Words[2].Start;
            }
        }
        #endregion

        #region Make Pattern
        /// <summary>
        /// Short cites get the short nonperiodical pattern; all others get the full one.
        /// </summary>
        public override void make_pattern()
        {
            if (isShort == true)
            {
                pattern.Add("Short.ShortNonperiodicals");
                return;
            }

            pattern.Add("Full.Nonperiodicals");
            return;
        }
        #endregion

        #region Output Stubs and Label Abbreviations

        public override bool make_xlink()
        {
            return true;
        }
#endregion

#region Populate

        /// <summary>
        /// Tries each title regex under the cite's keyword against text from the cite's start to
        /// its paragraph's end. A match is kept only if the left and right extensions add more than
        /// whitespace; otherwise the range is reset and the next regex tried. If none qualifies,
        /// the end is restored and false makes the caller delete the bookmark.
        /// </summary>
        public override bool populate(Bookmark b)
        {
            bm = b;

            int origEnd = range.End;
            Range saveRange = range.Duplicate;
            // Range.Paragraphs is one-based in Word, so this is the paragraph holding the cite's
            // start.
            Microsoft.Office.Interop.Word.Paragraph para = range.Paragraphs[1];
            foreach (regex_and_search_term_t regex in specific_nonperiodicals[elements["keyword"]])
            {
                //end of range first is for readd purpose when next look up string can be bigger than former.
                range.End = para.Range.End;
                Match m = regex.regex.Match(range.Text);
                if (m.Success)
                {
                    range.End = range.Start + m.Length;
                    adjust_range_left(@"[\d \u00a0" + PsychCite.DASH_PACKAGE + @"]+");
                    string startText = range.Text;
                    adjust_range_right("(" + PsychCite.section + "|[ \u00a0]|[0-9][^\\s]*)+");
                    // Comparing trimmed text means a gain of only spaces counts as no change.
                    if (range.Text.Trim().Equals(startText.Trim()))
                    {
                        range = saveRange.Duplicate;
                    }
                    else
                    {
                        bm.Start = range.Start;
                        bm.End = range.End;
                        return true;
                    }
                }
            }
            range.End = origEnd;
            return false;
        }
#endregion
    }
}
