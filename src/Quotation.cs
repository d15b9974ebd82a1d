/*
 * Holds one quotation from the Word document together with the case text it is checked against.
 * setupMaps strips __PARA and __PAGE markers from fullCaseText and records where each numbered
 * marker sat, so it must run before extractPage and whichPage, which read those maps through
 * getCorrectMap. doPreLevenshteinWorkOnQuote and doPostLevenshteinWorkOnQuote bracket a
 * Levenshtein comparison that callers run between them. The first stashes a phrase quote's
 * trailing punctuation in fields, and the second puts it back. Most methods catch their exceptions
 * and report them through PhoneHQ.
 */
using Microsoft.Office.Interop.Word;
using SimpleFormFramework;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
namespace CitrusFunctionality
{
    /// <summary>
    /// Object that represents a response to one quote 
    /// </summary>
    public partial class Quotation
    {
        public const string PAGE_MARKER = "__PAGE";
        public const string PARA_MARKER = "__PARA";
        
        public int levCost;
        public string userQuote;
        public string caseTextForQuote;
        public string suggestedQuote;
        public string fullCaseText;
        public string concernStr;
        /// <summary>
        /// Maps marker number to character offset in the marker-free fullCaseText, plus one entry
        /// past the highest number that holds the text length.
        /// </summary>
        public Dictionary<int, int> pageMap;
        public Dictionary<int, int> paraMap;
        public Range quoteRange;
        public ToolTip tipSuggestedQuote;
        public string dataProvider;
        public Citation cite;
        public QuoteType quoteType;

        /// <summary>
        /// Only PhraseQuote gets trailing-punctuation handling in the pre- and post-Levenshtein
        /// steps.
        /// </summary>
        public enum QuoteType { BlockQuote, NoQuote, PhraseQuote, SentenceQuote }

        public Quotation()
        {
        }

        
        // Helpers to do pre- and post-Levenshtein work on quote
        string modifiedUserQuote;
        /// <summary>
        /// Holds the trailing comma or period plus the ellipsis periods and whitespace that the pre
        /// step cut off, kept for the post step to restore.
        /// </summary>
        string lastCharsOfQuote;
        int periodCount; // keep track of how many periods there are in the ellipsis, so we can back up the correct number of chars

        public Quotation(string qText, Range qRange, Citation cite)
        {
            this.userQuote = qText;
            this.caseTextForQuote = "";
            this.suggestedQuote = "";
            this.fullCaseText = "";
            this.quoteRange = qRange;
            this.dataProvider = "";
            this.cite = cite;  // this is always set by the calling code 
            quoteType = QuoteType.NoQuote;
            this.levCost = Int32.MaxValue;
        }

        /// <summary>
        /// Returns fullCaseText from the start of pageNo to the start of the next page, or of the
        /// page after it for multi-page cites. With the map {5:0, 6:3, 7:5} over "abcde",
        /// extractPage(5) gives "abc" and extractPage(6) gives "de". An unknown pageNo starts at 0.
        /// A missing end key falls back to the last index. A range that can't be cut returns the
        /// whole text, and an exception returns null.
        /// </summary>
        public string extractPage(int pageNo)
        {
            try
            {
                int start = 0;
                int stop = fullCaseText.Length - 1;

                Dictionary<int, int> correctMap = this.getCorrectMap();

                if (correctMap != null)
                {
                    start = correctMap.ContainsKey(pageNo) ? correctMap[pageNo] : 0;

                    // if multi-page cite, we need to be able to look for quote on 3rd page - so get the page BEYOND the last page
                    if (cite.multiPage)
                    {
                        stop = correctMap.ContainsKey(pageNo + 2) ? correctMap[pageNo + 2] : fullCaseText.Length - 1;
                    }
                    else
                    {
                        stop = correctMap.ContainsKey(pageNo + 1) ? correctMap[pageNo + 1] : fullCaseText.Length - 1;
                    }
                }

                if ((stop - start) >= 0 && start < this.fullCaseText.Length && start >= 0)
                {
                    return fullCaseText.Substring(start, (stop - start));
                }
                else
                {
                    // return the whole thing if we can't find a good range
                    return fullCaseText;
                }
            }
            catch (Exception e1)
            {
                new PhoneHQ("extractPage|" + e1.Message, e1.GetType().ToString());
                return null;
            }
        }

        
        /// <summary>
        /// Deletes each &lt;...&gt; span with a lazy match, so "a &lt;b&gt;c&lt;/b&gt;" becomes "a
        /// c", then trims. Any exception, including the one Regex.Replace raises for a null str, is
        /// reported and then ends the process.
        /// </summary>
        public String scrubText(String str)
        {
            try
            {
                // scrub out any tags
                Regex anyTag = new Regex("<.*?>"); 
                str = anyTag.Replace(str, ""); 
                str = str.Trim();  
            }
            catch (Exception e1)
            {
                new PhoneHQ("Citation::scrubText|" + e1.Message, e1.GetType().ToString());
                Environment.Exit(0);
            }
            return str;
        }

        /// <summary>
        /// Writes the tag-scrubbed text into the quote's Word range but keeps the unscrubbed text
        /// as userQuote. wdApp is only checked for null. If the text equals the trimmed case text
        /// or the trimmed suggestion, suggestedQuote takes that text.
        /// </summary>
        public void setWordQuote(Microsoft.Office.Interop.Word.Application wdApp, string text)
        {
            try
            {
                if (wdApp == null)
                {
                    return;
                }

                Microsoft.Office.Interop.Word.Range qr = this.quoteRange;
                qr.Select();
                qr.Text = scrubText(text);
                this.userQuote = text;
                if (text == this.caseTextForQuote.Trim() || text == this.suggestedQuote.Trim())
                {
                    this.suggestedQuote = text;
                }
            }
            catch (Exception e)
            {
                new PhoneHQ("setWordQuote|" + e.Message, e.GetType().ToString());
            }
            
        }

        /// <summary>
        /// Strips numbered markers of whichever kind itemToKeep doesn't name; any other string
        /// strips both kinds.
        /// </summary>
        private string removeAllLocationMarkersExcept(string input, string itemToKeep)
        {
            string stringToReturn = input;

            if (!itemToKeep.Equals(PARA_MARKER))
            {
                stringToReturn = Regex.Replace(stringToReturn, PARA_MARKER + @"(\d+)", "");
            }

            if (!itemToKeep.Equals(PAGE_MARKER))
            {
                stringToReturn = Regex.Replace(stringToReturn, PAGE_MARKER + @"(\d+)", "");
            }

            return stringToReturn;
        }

        public void setupMaps()
        {
            buildMap(out this.paraMap, PARA_MARKER);
            buildMap(out this.pageMap, PAGE_MARKER);
        }

        /// <summary>
        /// Takes the first remaining marker each pass, maps its number to its offset, then deletes
        /// it from both the working copy and fullCaseText. For "__PAGE5abc__PAGE6de" this records
        /// 5→0 and 6→3 and leaves "abcde". The other kind was already removed from the working
        /// copy, so offsets index text with both kinds gone, which is what fullCaseText becomes
        /// after setupMaps runs both passes.
        /// </summary>
        private void buildMap(out Dictionary<int, int> mapToFill, string markerToPopulateMap)
        {
            mapToFill = new Dictionary<int, int>();
            int maxMarker = 0;

            try
            {
                int startOffset;
                // First, get rid of markers that are not for page
                String noDupesCaseText = removeAllLocationMarkersExcept(this.fullCaseText, markerToPopulateMap);

                Regex getMarker = new Regex(markerToPopulateMap + @"(\d+)");

                while ((startOffset = noDupesCaseText.IndexOf(markerToPopulateMap)) != -1)
                {
                    Match marker = getMarker.Match(noDupesCaseText, 0);
                    Int32 markerInt = System.Convert.ToInt32(marker.Result("$1"));
                    // A repeated marker number makes Add throw; the catch reports it, and the map
                    // keeps the entries added before it.
                    mapToFill.Add(markerInt, startOffset);
                    String MarkerName = markerToPopulateMap + markerInt.ToString();
                    this.fullCaseText = this.fullCaseText.ReplaceFirst(MarkerName, "");
                    noDupesCaseText = noDupesCaseText.ReplaceFirst(MarkerName, "");
                    maxMarker = Math.Max(maxMarker, markerInt);
                }
                // The key one past the highest number (7→5 in the example) gives the last page an
                // end offset. No such key is added when no marker above 0 was found.
                if (maxMarker > 0)
                {
                    mapToFill.Add(maxMarker + 1, noDupesCaseText.Length);
                }
            }
            catch (Exception e1)
            {
                new PhoneHQ("builMap|" + e1.Message, e1.GetType().ToString());
            }
        }

        /// <summary>
        /// Falls back to userQuote when the modified copy is missing or came out empty.
        /// </summary>
        public string getPreparedUserQuote()
        {
            return String.IsNullOrEmpty(this.modifiedUserQuote) ? this.userQuote : this.modifiedUserQuote;
        }

        /// <summary>
        /// For phrase quotes ending in a comma or period, cuts that character, and the periods and
        /// whitespace just before it, off modifiedUserQuote, prepending each to lastCharsOfQuote.
        /// From a fresh object, "he said ...." becomes "he said", with tail " ...." and periodCount
        /// 3. The copy is only shortened past the last character when a period was found, so "he
        /// said ," keeps "he said " while the tail becomes " ,".
        /// </summary>
        public void doPreLevenshteinWorkOnQuote()
        {
            try
            {
                modifiedUserQuote = this.userQuote;
                switch (this.quoteType)
                {
                    case Quotation.QuoteType.PhraseQuote:
                        // an ellipsis has to turn into a comma for Levenshtein to work,
                        // so save the last chars of the string (either "," or ".") so we can
                        // reverse this at the post-Levenstein stage; if there are more than 3 .,
                        // they will be transported back into the suggested quote
                        if (modifiedUserQuote.TrimEnd().EndsWith(",") ||
                            modifiedUserQuote.TrimEnd().EndsWith("."))
                        {
                            modifiedUserQuote = modifiedUserQuote.TrimEnd();
                            lastCharsOfQuote = modifiedUserQuote[modifiedUserQuote.Length - 1].ToString();
                            modifiedUserQuote = modifiedUserQuote.Substring(0, modifiedUserQuote.Length - 1);
                            int i = modifiedUserQuote.Length - 1;
                            for (; i >= 0 &&
                                (modifiedUserQuote[i] == '.' || Char.IsWhiteSpace(modifiedUserQuote[i])); i--)
                            {
                                if (modifiedUserQuote[i] == '.') periodCount++;
                                lastCharsOfQuote = modifiedUserQuote[i] + lastCharsOfQuote;
                            }
                            if (periodCount > 0)
                            {
                                modifiedUserQuote = modifiedUserQuote.Substring(0, i + 1);

                            }
                        }
                        break;
                    case Quotation.QuoteType.BlockQuote:
                    case Quotation.QuoteType.NoQuote:
                    case Quotation.QuoteType.SentenceQuote:
                    default:
                        break;
                } // Switch
            }
            catch (Exception e1)
            {
                new PhoneHQ("doPreLevenshteinWorkOnQuote|" + e1.Message, e1.GetType().ToString());
            }
        }

        /// <summary>
        /// When the stashed tail holds more than one comma or period, as " ...." does, only its
        /// final character is appended to suggestedQuote, and only if at least three periods were
        /// counted. That character shows green in the suggestion and case-text lists, and the whole
        /// tail shows red for the user. A tail like " ," is appended whole and shown black.
        /// </summary>
        public void doPostLevenshteinWorkOnQuote(ref CheckQuotes.ColorCodingsForQuote currColors)
        {
            try
            {
                switch (this.quoteType)
                {
                    case Quotation.QuoteType.PhraseQuote:
                        if (!String.IsNullOrEmpty(lastCharsOfQuote))
                        {
                            // if there are more than three characters in the ellipsis,
                            // i.e, if there was a period followed by many spaces,
                            // it will still be a single ellipsis

                            if (CheckQuotes.getCountOfCharsInString(lastCharsOfQuote, new char[] { ',', '.' }, CheckQuotes.IgnoreRulesForChars.NoRule) > 1)
                            {
                                if (this.periodCount >= 3)
                                    this.suggestedQuote += lastCharsOfQuote[lastCharsOfQuote.Length - 1];

                                currColors.ccrSuggest.Add(new Levenshtein.ColorCodedResult(lastCharsOfQuote[lastCharsOfQuote.Length - 1].ToString(), Levenshtein.Colors.GREEN));
                                currColors.ccrCaseText.Add(new Levenshtein.ColorCodedResult(lastCharsOfQuote[lastCharsOfQuote.Length - 1].ToString(), Levenshtein.Colors.GREEN));
                                currColors.ccrUser.Add(new Levenshtein.ColorCodedResult(lastCharsOfQuote, Levenshtein.Colors.RED));
                            }
                            else
                            {
                                this.suggestedQuote += lastCharsOfQuote; //The last chars (comma or period) are extraenous, so append them to the suggested quote
                                currColors.ccrSuggest.Add(new Levenshtein.ColorCodedResult(lastCharsOfQuote, Levenshtein.Colors.BLACK));
                                currColors.ccrUser.Add(new Levenshtein.ColorCodedResult(lastCharsOfQuote, Levenshtein.Colors.BLACK));
                            }

                        }
                        break;
                    case Quotation.QuoteType.BlockQuote:
                    case Quotation.QuoteType.NoQuote:
                    case Quotation.QuoteType.SentenceQuote:
                    default:
                        break;
                } // end switch

            }
            catch (Exception e1)
            {
                new PhoneHQ("doPostLevenshteinWorkOnQuote|" + e1.Message, e1.GetType().ToString());
            }
        }

        /// <summary>
        /// A null suggestion, or an empty one against a user quote longer than one character, is
        /// invalid. Otherwise both strings lose all whitespace and are compared position by
        /// position until the first mismatch. With ignoreSimpleDiffs, a mismatch where both
        /// characters pass Levenshtein.is_single_quote is tolerated. "a b c" against "abc" is
        /// valid. "abc" against "abcd" is invalid, because the lengths differ. Exceptions count as
        /// invalid.
        /// </summary>
        public bool isInvalidQuoteByComparison(bool ignoreSimpleDiffs)
            // If there is anything other than white space differences,
            // the quote is bogus
        {
            try
            {
                // Double check here that the two strings are in fact different, and mark apprpriately
                if (this.suggestedQuote == null || (this.suggestedQuote == "" && this.userQuote.Length > 1))
                {
                    return true;
                }
                string textA = System.Text.RegularExpressions.Regex.Replace(this.userQuote, @"\s", "");
                string textB = System.Text.RegularExpressions.Regex.Replace(this.suggestedQuote, @"\s", "");

                int i = 0;
                int j = 0;
                bool foundAnInvalidQuote = false;
                for (; i < textA.Length && j < textB.Length && !foundAnInvalidQuote; i++, j++)
                {
                    if (textA[i] != textB[j])
                    {
                        if (ignoreSimpleDiffs)
                        {
                            if (Levenshtein.is_single_quote(textA[i]) && Levenshtein.is_single_quote(textB[j]))
                            {
                                foundAnInvalidQuote = false;
                            }
                            else { foundAnInvalidQuote = true; }
                        }
                        else { foundAnInvalidQuote = true; }
                    }
                }

                if (foundAnInvalidQuote == false && textA.Length != textB.Length)
                {
                    // this is the case where textA == textB.SubString(0, textA.Length - 1)
                    return true;
                }

                return foundAnInvalidQuote;
            }
            catch (Exception e)
            {
                new PhoneHQ("isInvalidQuoteByComparison|" + e.Message, e.GetType().ToString());
                return true;
            }
        }

        /// <summary>
        /// Answers the key minus one of the first map entry whose offset lies past index, relying
        /// on entries coming back in the ascending order buildMap added them. With {5:0, 6:3, 7:5},
        /// index 0 gives 5 and index 4 gives 6. An index outside the text, an empty map or an
        /// exception gives -1.
        /// </summary>
        public int whichPage(int index)
        {
            try
            {
                // If we don't have a valid index, don't even bother computing
                if (index < 0 || index >= fullCaseText.Length)
                {
                    return -1;
                }
                int last = -1;

                // Method 1: Use dictionary lookup for page number
                Dictionary<int, int> correctMap = this.getCorrectMap();

                foreach (KeyValuePair<int, int> tempPair in correctMap)
                {
                    last = (tempPair.Key > last) ? tempPair.Key : last;
                    if (tempPair.Value > index)
                    {
                        return (tempPair.Key - 1);  // intentional!  we were off by 1
                    }
                }

                return last;
            }
            catch (Exception e1)
            {
                new PhoneHQ("whichPage|" + e1.Message, e1.GetType().ToString());
                return -1;
            }
        }

        /// <summary>
        /// Uses the paragraph map only when the citation is pinned to a paragraph and paragraph
        /// markers were found; paraMap must already exist then, since its Count is read.
        /// </summary>
        private Dictionary<int, int> getCorrectMap()
        {
            return ((this.cite.pinnedPara && this.paraMap.Count > 0) ? this.paraMap : this.pageMap);
        }
    } // end Quotation class

}
