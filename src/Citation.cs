using System;
using System.Collections.Generic;
using System.Runtime;
using System.Drawing;
using SimpleFormFramework;
using System.Text.RegularExpressions;

using Microsoft.Office.Interop.Word;
using System.Runtime.Serialization;

namespace CitrusFunctionality
{
    /// <summary>
    /// The core citation class; manipulates the individual cites to the proper formatting.
    /// </summary>
    [Serializable]
    public partial class Citation : ISerializable
    {
        /// <summary>
        /// A filler page that is used when we are unaware of page number from the citation
        /// E.g. United States v. Martinez, 702 F.3d 458, 461 (8th Cir. 2012)
        /// 
        /// 702 F.3d 458 is module viable 
        /// however, 461 is not detected as a page number but is a part of the pincite. 
        /// Therefore, there will be a input a dummy page number so 461 does not get confused
        /// </summary>
        private const int FILLER_PAGE = 9999999;

        //Used for serialization
        public string originalCite;

        public string CiteID { get; set; }

        /// <summary>
        /// A list of suggested citations.
        /// </summary>
        public List<string> suggestedCites;

        /// <summary>
        /// The color of the status brush.
        /// </summary>
        public SolidBrush statusBrush;

        /// <summary>
        /// The browserID is the citeID, used to convert Citations to Web-Citations.
        /// </summary>
        public string browserID;

        /// <summary>
        /// Used for AutomatedCitationsModule
        /// </summary>
        public string concernStr;
        /// <summary>
        /// The expected page number of this cite.
        /// </summary>
        public int expectedPage;
        /// <summary>
        /// Added to save the expected index of a page number after we have calculated it
        /// </summary>
        public int expectedPageIndex;

        /// <summary>
        /// The Range of this citation for the sidebar.
        /// </summary>
        public Range citeRange;

        /// <summary>
        /// The pincited paragraph symbol, if any. Used to determine whether expected page is actually
        /// a paragraph.
        /// </summary>
        public string pinParaSymbol;

        /// <summary>
        /// Whether or not there is a pinned paragraph in this citation.
        /// </summary>
        public bool pinnedPara;

        //Used for serialization
        public string xlink;

        /// <summary>
        /// Used for serialization; stores the citation pin's value if one exists.
        /// </summary>
        public string citationPin;

        /// <summary>
        /// True if the citation is pinpointed to more than one page.
        /// </summary>
        public bool multiPage;

        //Used for serialization
        public string fullCite;

        /// <summary>
        /// Worker used to decompose Citrus cites.
        /// </summary>
        private static ManagedCiteWorker managedCiteWorker;

        #region Object Creation
        /// <summary>
        /// Object initalizer for citations loaded through serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public Citation(SerializationInfo info, StreamingContext ctxt)
        {
            // Keys must match the names written in GetObjectData; a missing key makes GetValue
            // throw and restoring fails.
            this.originalCite = (String)info.GetValue("originalCite", typeof(String));
            this.CiteID = (string)info.GetValue("CiteID", typeof(string));

            this.suggestedCites = (List<string>)info.GetValue("suggestedCites", typeof(List<string>));
            // The brush and the Word range are not stored, so a restored cite has no status color
            // and no range until they are set again; setStatus recreates the brush when it is
            // null.
            this.statusBrush = null;

            this.browserID = (string)info.GetValue("browserID", typeof(string));
            this.concernStr = (string)info.GetValue("concernStr", typeof(string));


            this.expectedPage = (int)info.GetValue("expectedPage", typeof(int));
            this.citeRange = null;
            this.pinParaSymbol = (string)info.GetValue("pinParaSymbol", typeof(string));
            this.pinnedPara = (bool)info.GetValue("pinnedPara", typeof(bool));
            this.xlink = (string)info.GetValue("xlink", typeof(string));
            this.citationPin = (string)info.GetValue("citationPin", typeof(string));
            this.multiPage = (bool)info.GetValue("multiPage", typeof(bool));
            this.fullCite = (string)info.GetValue("fullCite", typeof(string));
            this.expectedPageIndex = (int)info.GetValue("expectedPageIndex", typeof(int));
        }

        /// <summary>
        /// Serialization method
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
            info.AddValue("originalCite", this.originalCite);
            info.AddValue("CiteID", this.CiteID);
            info.AddValue("suggestedCites", this.suggestedCites);
            // Written as null only to keep the key set fixed; the constructor never reads it back.
            info.AddValue("statusBrush", null);
            info.AddValue("browserID", this.browserID);
            info.AddValue("concernStr", this.concernStr);
            info.AddValue("expectedPage", this.expectedPage);
            info.AddValue("citeRange", null);
            info.AddValue("pinParaSymbol", this.pinParaSymbol);
            info.AddValue("pinnedPara", this.pinnedPara);
            info.AddValue("xlink", this.xlink);
            info.AddValue("citationPin", this.citationPin);
            info.AddValue("multiPage", this.multiPage);
            info.AddValue("fullCite", this.fullCite); 
            info.AddValue("expectedPageIndex", this.expectedPageIndex);
        }

        /// <summary>
        /// Makes an empty <c>Citation</c>.
        /// </summary>
        public Citation()
        {
            // The worker is kept in a static field, so each new Citation replaces the worker that
            // every other instance uses.
            DynamicPsychFuncFactory coreFactory = new DynamicPsychFuncFactory();
            managedCiteWorker = (ManagedCiteWorker)coreFactory.createInstance("ManagedCiteWorker_Dynamic");
        }


        /// <summary>
        /// Constructor for the citation class
        /// </summary>
        /// <param name="varValue">The cite string</param>
        /// <param name="browserID">The citeID</param>
        /// <param name="cRange">The cite's range</param>
        public Citation(string varValue, string browserID, Range cRange)
        {
            DynamicPsychFuncFactory coreFactory = new DynamicPsychFuncFactory();
            managedCiteWorker = (ManagedCiteWorker)coreFactory.createInstance("ManagedCiteWorker_Dynamic");

            pinParaSymbol = null;
            pinnedPara = false;
            // originalCite must be set before the extraction, because the extraction falls back to
            // it when the decomposition has no full_string.
            this.originalCite = this.extractOriginalCite(varValue);
            //For fullCite
            this.extractPinPageAndFullCite(varValue, out this.expectedPage, out this.fullCite, out this.expectedPageIndex);


            // A new cite starts out green; addASuggestedCitation is what turns it red.
            this.suggestedCites = new List<string>();
            statusBrush = new SolidBrush(Color.Green);

            this.browserID = browserID;
            this.citeRange = cRange;
        }
        #endregion
        #region Cite extracting
        /// <summary>
        /// Extracts the original cite given the cite's value
        /// </summary>
        /// <param name="str">The value to pull the original cite out of</param>
        /// <returns></returns>
        public String extractOriginalCite(String str)
        {
            // Lazy capture: it takes the text up to the first '<' after the tag. Returns null when
            // there is no match.
            Regex citationText = new Regex("<citation._current_string>(.*?)<",
                                           RegexOptions.IgnoreCase);
            Match ctm = citationText.Match(str, 0);
            if (ctm.Success)
                return ctm.Result("$1");
            else
                return null;
        }

        /// <summary>
        /// Extracts the pinpoint and full cite for a cite
        /// </summary>
        /// <param name="str">Cite value</param>
        /// <param name="expectedPage">The first page, if any</param>
        /// <param name="fullCite">The full cite</param>
        /// <param name="expectedPageIndex">Start of page index</param>
        void extractPinPageAndFullCite(String str, out int expectedPage, out String fullCite, out int expectedPageIndex)
        {
            int expectedPageValue = 0;
            Dictionary<string, string> decomposedCitation = managedCiteWorker.decomposeCitrusCite(str);
                    
            try
            {
                //Get the full cite - Needed for either Managed or Unmanaged Cite
                if (decomposedCitation.ContainsKey("full_string"))
                {
                    fullCite = decomposedCitation["full_string"];
                }
                else
                {
                    fullCite = this.originalCite;
                }

                // The first page is only a starting value. Any pin page or paragraph matched in
                // the chain below overrides it, and multiPage then means "has a pinpoint" rather
                // than "has many pages".
                if (CiteMapContainsItemAndIsNotNullOrEmpty(decomposedCitation, "Reporter.FirstPage"))
                {
                    expectedPageValue = System.Convert.ToInt32(decomposedCitation["Reporter.FirstPage"]);
                    this.multiPage = false;

                }
                if (CiteMapContainsItemAndIsNotNullOrEmpty(decomposedCitation, "Reporter.__PinPages.First"))
                {
                    expectedPageValue = Convert.ToInt32(decomposedCitation["Reporter.__PinPages.First"]);
                    this.multiPage = true;
                }
                else if (CiteMapContainsItemAndIsNotNullOrEmpty(decomposedCitation, "UnreportedCase.__PinPages.First"))
                {
                    expectedPageValue = Convert.ToInt32(decomposedCitation["UnreportedCase.__PinPages.First"]);
                    this.multiPage = true;
                }
                else if (CiteMapContainsItemAndIsNotNullOrEmpty(decomposedCitation, "FRCite.FirstPage"))
                {
                    // Commas are stripped so that grouped numbers such as "12,345" parse as 12345.
                    expectedPageValue = Convert.ToInt32(decomposedCitation["FRCite.FirstPage"].Replace(",", ""));
                    this.multiPage = false;

                    //Check pinpoint stuff
                    if (decomposedCitation.ContainsKey("__PinPagesWithComma.First"))
                    {
                        expectedPageValue = Convert.ToInt32(decomposedCitation["__PinPagesWithComma.First"].Replace(",", ""));
                        this.multiPage = true;
                    }
                }
                else if (CiteMapContainsItemAndIsNotNullOrEmpty(decomposedCitation, "Reporter.PubDom.__PinParas.First"))
                {
                    expectedPageValue = Convert.ToInt32(decomposedCitation["Reporter.PubDom.__PinParas.First"]);
                    // TryGetValue leaves pinParaSymbol null when the key is missing; the null is
                    // replaced with an empty string further down.
                    decomposedCitation.TryGetValue("Reporter.PubDom.__PinParas.ParaSymbol", out this.pinParaSymbol);
                    this.multiPage = true;
                    this.pinnedPara = true;
                }
                else if (CiteMapContainsItemAndIsNotNullOrEmpty(decomposedCitation, "Reporter.__PinParas.First"))
                {
                    expectedPageValue = Convert.ToInt32(decomposedCitation["Reporter.__PinParas.First"]);
                    decomposedCitation.TryGetValue("Reporter.__PinParas.ParaSymbol", out this.pinParaSymbol);
                    this.multiPage = true;
                    this.pinnedPara = true;
                }
                else
                {
                    this.multiPage = false;
                }

                //Insert filler page if necessary
                /*E.g. United States v. Martinez, 702 F.3d 458, 461 (8th Cir. 2012)
                  702 F.3d 458 is module viable 
                   however, 461 is not detected as a page number but is a part of the pincite. 
                   Therefore, there will be a input a dummy page number so 461 page number will not be ignored
                */
                int pin = -1;

                // A filler page is inserted only when no pinpoint was found. The filler keeps a
                // trailing number such as 461 in "702 F.3d 458, 461" from being read as the
                // expected page.
                if (expectedPageValue == 0 || !this.multiPage)
                {
                    if (CiteMapContainsItemAndIsNotNullOrEmpty(decomposedCitation, "Reporter.NextReporter"))
                    {
                        pin = fullCite.IndexOf(decomposedCitation["Reporter.NextReporter"].Trim());
                        if (pin > -1)
                        {
                            // Here the filler goes in front of the next reporter, as in "9999999,
                            // " followed by the reporter text. In the branches below it goes after
                            // the reporter, as ", 9999999".
                            fullCite = fullCite.Insert(pin, FILLER_PAGE + ", ");
                        }
                    }
                    else if (CiteMapContainsItemAndIsNotNullOrEmpty(decomposedCitation, "Reporter"))
                    {
                        pin = fullCite.IndexOf(decomposedCitation["Reporter"].TrimEnd());
                        if (pin > -1)
                        {
                            //assuming there's discarded space - at least to remain consistent with the original code
                            pin += decomposedCitation["Reporter"].TrimEnd().Length;
                            fullCite = fullCite.Insert(pin, ", " + FILLER_PAGE);
                        }
                    }
                    else if (CiteMapContainsItemAndIsNotNullOrEmpty(decomposedCitation, "UnreportedCase"))
                    {
                        pin = fullCite.IndexOf(decomposedCitation["UnreportedCase"].TrimEnd());
                        if (pin > -1)
                        {
                            //assuming there's discarded space - at least to remain consistent with the original code
                            pin += decomposedCitation["UnreportedCase"].TrimEnd().Length;
                            fullCite = fullCite.Insert(pin, ", " + FILLER_PAGE);
                        }
                    }
                    // The expected page becomes the filler only when the text was really inserted;
                    // if the reporter text is not found in fullCite, the page value is left as it
                    // was.
                    if (pin > -1)
                    {
                        expectedPageValue = FILLER_PAGE;
                    }
                }

                
                // An empty symbol is needed here, because it is spliced into the regex below,
                // where "(\s*)*" adds nothing.
                if (!string.IsNullOrEmpty(this.pinParaSymbol))
                {
                    this.pinParaSymbol = this.pinParaSymbol.Trim();
                }
                else
                {
                    this.pinParaSymbol = "";
                }

                //When the first reporter page doesn't exist
                fullCite = System.Text.RegularExpressions.Regex.Replace(fullCite, @",\s+,", ",");
                
                expectedPage = expectedPageValue;
                //Get the expectedPageindex -  expected page index is the start index of the pincite so the searching of the page should start from there. 
                //In this way, it can eliminate the unrelated sequent numbers before the cite
                //For example, Center for Bio. Diversity v. U.S. Fish & Wildlife Serv., No. 07-14072-F (11th Cir. Feb. 13, 2009)

                //Removes the parenthetical so that it doesn't mess up searching.
                string noParenthetical = System.Text.RegularExpressions.Regex.Replace(fullCite, @"\(.+?\)", "");
                //Separated the short regex string so that the length wouldn't be an issue.
                Match expectedPageMatch = Regex.Match(noParenthetical,
                                                      "[\\s*](" + this.pinParaSymbol + "\\s*)*(?<expectedpage>" + expectedPage + ")[\\s,"+PsychCite.DASH_PACKAGE+"]",
                                                      RegexOptions.RightToLeft);
                
                if (expectedPageMatch.Success)
                {
                    // This index points into the text with the parentheticals removed, while
                    // GenerateSuggestions uses it on fullCite and originalCite; an earlier
                    // parenthetical shifts it.
                    expectedPageIndex = expectedPageMatch.Groups["expectedpage"].Index;
                }
                else
                {
                    expectedPageIndex = 0;
                }
                return;


            }
            catch (Exception e)
            {
                // Any parse failure reports the error, and the fallback values below are used.
                new SimpleFormFramework.PhoneHQ(("Citation::extractPinPage|" + e.Message), e.GetType().ToString());
            }
            fullCite = this.originalCite;
            expectedPage = 0;
            expectedPageIndex = 0;
            return;
        }
        /// <summary>
        /// Checks to see if a Citrus decomposition had an entry at a key.
        /// </summary>
        /// <param name="citeMap">The decomposition from <c>ManagedCiteWorker.decomposeCitrusCite</c>.</param>
        /// <param name="item">The hash key to search for.</param>
        /// <returns>True if <c>citeMap</c> has a non-empty entry at <c>item</c>.</returns>
        static bool CiteMapContainsItemAndIsNotNullOrEmpty(Dictionary<string, string> citeMap, string item)
        {
            // Treats a missing key and an empty value the same, so a blank component never reaches
            // Convert.ToInt32.
            return citeMap.ContainsKey(item) && !string.IsNullOrEmpty(citeMap[item]);
        }

        #endregion
        #region Status brush management
        /// <summary>
        /// Sets the status brush color to a new value, and performs a series of checks to prevent the error message from
        /// changing to an error color from valid code.
        /// </summary>
        /// <param name="color">The color to attempt to set the status brush to.</param>
        public void setStatus(Color color)
        {
            // A restored cite has no brush, so one is created here, starting green.
            if (statusBrush == null)
                statusBrush = new SolidBrush(Color.Green);

            Color sc = statusBrush.Color;
            // Red is sticky: once set, later calls cannot change it. Only updateCite resets red to
            // green.
            if (sc.Name == "Red")
                return;

            // Yellow may not fall back to green, but it can still be raised to red.
            if ((statusBrush.Color.Name == "Yellow") && (color.Name == "Green"))
                return;

            statusBrush.Color = color;
        }
        #endregion

        /// <summary>
        /// Changes the appearance of the Word citation on the document view.
        /// </summary>
        /// <param name="wdApp">The Application to update.</param>
        /// <param name="citeText">The cite to change.</param>
        public void setWordCite(Microsoft.Office.Interop.Word.Application wdApp, String citeText)
        {
            if (wdApp == null)
                return;
            // citeRange must not be null here; it is null on cites restored from serialization.
            wdApp.Selection.SetRange(this.citeRange.Start, this.citeRange.End);
            wdApp.Selection.Text = citeText;
        }

        /// <summary>
        /// Updates the cite given a new variable value, range and cite text
        /// </summary>
        /// <param name="varVal">The variable value for the cite</param>
        /// <param name="cRange">The range for the cite</param>
        /// <param name="cText">The cite's text</param>
        internal void updateCite(string varVal, Range cRange, string cText)
        {
            // As in the constructor, the pinned paragraph is cleared and originalCite is set before
            // the extraction, which falls back to it when the decomposition has no full_string.
            pinParaSymbol = null;
            pinnedPara = false;
            this.originalCite = cText;
            // Parsing again recomputes fullCite, so a red cite turns green when it has no
            // suggestions or when its new text equals one of them. A restored cite has no brush.
            this.extractPinPageAndFullCite(varVal, out this.expectedPage, out this.fullCite, out this.expectedPageIndex);
            if (this.statusBrush != null && this.statusBrush.Color == Color.Red)
            {
                if (suggestedCitationsIsNullOrEmpty() || suggestedCites.Contains(fullCite))
                {
                    statusBrush.Color = Color.Green;
                }
            }
            this.citeRange = cRange;
        }

        #region Suggestion generation


        public void GenerateSuggestions(int correct_start_page, int correct_end_page)
        {
            try
            {
                // A zero expected page means no page was found, or checking was turned off by
                // dontCheckCitation.
                if (expectedPage == 0)
                {
                    return;
                }
                Regex expectedPageRegex = new Regex(getPageRegexString(expectedPage.ToString()));

                System.Collections.Generic.SortedSet<int> pagesAlreadyInCitation = new System.Collections.Generic.SortedSet<int>();
                Match expectedPageMatch = expectedPageRegex.Match(fullCite, expectedPageIndex);
                // Every page-like number in fullCite is matched; the two indexes returned below
                // pick the run of pages that belongs to the pinpoint.
                MatchCollection pageMatches = Regex.Matches(fullCite, getPageRegexString(null));
                int lastMatch;
                int initial;
                ExtractAndAddPagesToPageSet(pagesAlreadyInCitation, expectedPageMatch, pageMatches, fullCite, out lastMatch, out initial);

                // A filler page was inserted only into fullCite, so scanning originalCite for it
                // would find nothing useful.
                if (expectedPage != FILLER_PAGE)
                {
                    int originalLastMatch;
                    int originalInitial;
                    Match originalExpectedPageMatch = expectedPageRegex.Match(originalCite, expectedPageIndex);
                    MatchCollection originalPageMatches = Regex.Matches(originalCite, getPageRegexString(null));
                    // The last and initial outputs are discarded; only the pages found in
                    // originalCite are added to the set.
                    ExtractAndAddPagesToPageSet(pagesAlreadyInCitation, originalExpectedPageMatch, originalPageMatches, originalCite, out originalLastMatch, out originalInitial);
                }

                //If page is already in the cite - Citation PASSES
                if (pagesAlreadyInCitation.Contains(correct_start_page) && pagesAlreadyInCitation.Contains(correct_end_page))
                {
                    return;
                }
                // Cuts the whole page run out of the cite so the rebuilt page list can be inserted
                // at the same index. If no page matched, initial and lastMatch are both 0 and this
                // removes the first page-like number.
                string firstPartOfCite = fullCite.Remove(pageMatches[initial].Index, (pageMatches[lastMatch].Index + pageMatches[lastMatch].Length) - pageMatches[initial].Index);

                // The first pass suggests the existing pages merged with the correct ones. The
                // second pass drops the expected pages and suggests only the correct range.
                for (int j = 1; j <= 2; j++)
                {
                    if (j == 2)
                    {
                        //Remove all incorrect pages.
                        int lowEnd, highEnd;
                        // Example: a matched "458-61" removes pages 458 through 461 from the set.
                        if (extractDashedPageAsNumbers(expectedPageMatch, out lowEnd, out highEnd))
                            for (int i = lowEnd; i <= highEnd; i++)
                                pagesAlreadyInCitation.Remove(i);
                        else
                            pagesAlreadyInCitation.Remove(expectedPage);

                        pagesAlreadyInCitation.Remove(correct_start_page);
                        pagesAlreadyInCitation.Remove(correct_end_page);
                    }
                    if (correct_start_page == correct_end_page)
                    {
                        pagesAlreadyInCitation.Add(correct_start_page);
                        addASuggestedCitation(firstPartOfCite.Insert(pageMatches[initial].Index, regenerateSetAsPageString(pageMatches, initial, pagesAlreadyInCitation)));
                    }
                    else if (pagesAlreadyInCitation.Contains(correct_start_page) || pagesAlreadyInCitation.Contains(correct_end_page))
                    {
                        // Add returns false for a page already present, so only the missing end of
                        // the range is added and one suggestion is made.
                        if (pagesAlreadyInCitation.Add(correct_start_page))
                        {
                            addASuggestedCitation(firstPartOfCite.Insert(pageMatches[initial].Index, regenerateSetAsPageString(pageMatches, initial, pagesAlreadyInCitation)));
                        }
                        else if (pagesAlreadyInCitation.Add(correct_end_page))
                        {
                            addASuggestedCitation(firstPartOfCite.Insert(pageMatches[initial].Index, regenerateSetAsPageString(pageMatches, initial, pagesAlreadyInCitation)));
                        }
                    }
                    else
                    {
                        pagesAlreadyInCitation.Add(correct_start_page);
                        pagesAlreadyInCitation.Add(correct_end_page);
                        addASuggestedCitation(firstPartOfCite.Insert(pageMatches[initial].Index, regenerateSetAsPageString(pageMatches, initial, pagesAlreadyInCitation)));
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only reported; whatever suggestions were added before the exception
                // are kept.
                new PhoneHQ(("Citation::GenerateSuggestions|" + (ex.Message + " || " + ex.StackTrace + " || " + fullCite)), ex.GetType().ToString());
            }
        }

        /// <summary>
        /// Extracts and adds applicable pages based on the given regex match to the given sorted pageset
        /// </summary>
        /// <param name="pages">Sorted list of pages</param>
        /// <param name="expectedMatch">The expected regex match</param>
        /// <param name="pageMatches">The collection of all regex pagematches to examine</param>
        /// <param name="citeText">The text the page matches were found in</param>
        /// <param name="lastMatch">The last match to examine</param>
        /// <param name="initial">The initial first match to examine</param>
        private void ExtractAndAddPagesToPageSet(System.Collections.Generic.SortedSet<int> pages, Match expectedMatch, MatchCollection pageMatches, String citeText, out int lastMatch, out int initial)
        {
            lastMatch = 0;
            //Getting the initial match, which is aligned with expectedPageMatch
            if (expectedMatch.Success)
            {
                lastMatch = 0;
                while (lastMatch < pageMatches.Count)
                {
                    // Aligns the match on the expected page with its entry in the full list. If
                    // none lines up, lastMatch ends at Count and initial is out of range.
                    if (expectedMatch.Groups["initialpage"].Index == pageMatches[lastMatch].Groups["initialpage"].Index)
                    {
                        break;
                    }
                    lastMatch++;
                }
            }
            else //No match found - questionable
            {
                lastMatch = 0;
                initial = 0;
                return;
            }
            initial = lastMatch;
            // Extends the run across pages that are separated only by non-word characters, such as
            // ", ", in the text the matches came from.
            while (lastMatch + 1 < pageMatches.Count && charsBetweenAreNonWordChars(pageMatches[lastMatch].Index + pageMatches[lastMatch].Length, pageMatches[lastMatch + 1].Index, citeText))
            {
                lastMatch++;
            }

            if (lastMatch - initial >= 1)
            {
                var stopping = pageMatches[lastMatch].Index + pageMatches[lastMatch].Length;
                while (stopping < citeText.Length && char.IsWhiteSpace(citeText[stopping]))
                {
                    stopping++; //just skip past whitespace. 
                }
                // If the run is followed by a word character rather than punctuation, the last
                // number is taken to belong to the text after it and is dropped from the run.
                if (stopping < citeText.Length - 1 && !char.IsPunctuation(citeText[stopping]))
                {
                    //there aren't any page numbers before true end of cite, so exclude current page.
                    lastMatch--;
                }
            }

            // The bound on i also guards against initial equalling Count when no match lined up.
            for (int i = initial; i <= lastMatch && i < pageMatches.Count; i++)
            {
                int pageStart;
                int pageEnd;
                Match tempMatch = pageMatches[i];
                //Expand dashed pages
                if (extractDashedPageAsNumbers(tempMatch, out pageStart, out pageEnd))
                {
                    // Example: "458-61" is expanded to pages 458, 459, 460 and 461.
                    while (pageStart <= pageEnd)
                    {
                        pages.Add(pageStart);
                        pageStart++;
                    }
                }
                else
                {
                    pages.Add(Int32.Parse(tempMatch.Groups["initialpage"].Value));
                }
            }
        }

        /// <summary>
        /// Regenerates a sorted list of pages to a string using a given pagematch collection
        /// </summary>
        /// <param name="oldPages">The old collection of page matches to compare to</param>
        /// <param name="initialPageMatch">The first page match</param>
        /// <param name="pages">Sorted pagelist</param>
        /// <returns>Page string from regenerating sorted pages</returns>
        private string regenerateSetAsPageString(MatchCollection oldPages, int initialPageMatch, System.Collections.Generic.SortedSet<int> pages)
        {
            string concat = "";
            int[] pagesArray = new int[pages.Count];
            pages.CopyTo(pagesArray);
            string pagePrefix = "";
            // The asterisk prefix of the first old match is applied to every page in the rebuilt
            // list.
            if (initialPageMatch > -1 && initialPageMatch < oldPages.Count)
            {
                pagePrefix = oldPages[initialPageMatch].Groups["asterisk"].Value;
            }
            for (int i = 0; i < pagesArray.Length; i++)
            {
                var start = pagesArray[i];
                var end = start;
                //Fix adjadcent pages
                while (i + 1 < pagesArray.Length && (pagesArray[i + 1] - pagesArray[i]) == 1)
                {
                    end = pagesArray[i + 1];
                    i++;
                }
                if (end != start)
                {
                    string tempEnd = reduceFullPageToDashedPage(start.ToString(), end.ToString());
                    concat = concat + pagePrefix + start.ToString() + "-" + tempEnd + ", ";
                }
                else
                {
                    concat = concat + pagePrefix + start + ", ";
                }
            }

            // Strips the final ", ". An empty set would make the length -2 and throw.
            return concat.Remove(concat.Length - 2, 2);
        }

        /// <summary>
        /// Very sad function to reduce full page to dashed page
        /// Input: String startPageString = "20262", String endPageString = "20272"
        /// Output: String endPageString = "72"
        /// </summary>
        /// <param name="startPageString"></param>
        /// <param name="endPageString"></param>
        /// <returns></returns>
        private static string reduceFullPageToDashedPage(string startPageString, string endPageString)
        {
            // Drops only the leading digits that the end shares with the start and always keeps
            // the last two, so 198 through 203 stays "203".
            while (endPageString.Length > 2 && endPageString.Length == startPageString.Length && endPageString[0] == startPageString[0])
            {
                endPageString = endPageString.Remove(0, 1);
                startPageString = startPageString.Remove(0, 1);
            }
            return endPageString;
        }

        private Match getMatchForThisPage(MatchCollection mc, ref int initial, int page)
        {
            for (int i = initial; i < mc.Count; i++)
            {
                Match m = mc[i];
                if (Int32.Parse(m.Groups["initialpage"].Value) == page)
                {
                    initial = i;
                    return m;
                }
            }
            return null;
        }

        /// <summary>
        /// Extract Dashed pages into two integers
        /// </summary>
        /// <param name="match">The page match</param>
        /// <param name="lowEnd">Lower Page Out. If not found will be 0.</param>
        /// <param name="highEnd">Higher Page Out. If the not found will be 0.</param>
        /// <returns></returns>
        private bool extractDashedPageAsNumbers(Match match, out int lowEnd, out int highEnd)
        {
            try
            {
                if (!match.Groups["dashedpage"].Success)
                {
                    lowEnd = 0;
                    highEnd = 0;
                    return false;
                }
                String startPage = match.Groups["initialpage"].Value;
                string endPage = match.Groups["dashedpage"].Value;

                // Copies leading digits from the start page, going right to left, onto a shortened
                // end page. Example: start "1234" and end "56" give "1256".
                int expectedLength = startPage.Length - endPage.Length - 1;

                while (endPage.Length < startPage.Length && expectedLength > -1)
                {
                    endPage = startPage[expectedLength--] + endPage;
                }
                if (int.TryParse(startPage, out lowEnd) && int.TryParse(endPage, out highEnd))
                {
                    return true;
                }
                else
                {
                    lowEnd = 0;
                    highEnd = 0;
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any failure, such as an index out of range, is reported as "not dashed" with
                // both ends set to 0.
                e.ToString();
                lowEnd = 0;
                highEnd = 0;
                return false;
            }
        }

        public void addASuggestedCitation(String suggCite)
        {
            //In case of weird problems that it's adding an empty cite.
            if (!string.IsNullOrEmpty(suggCite) && suggCite != fullCite)
            {
                // Filler pages inserted during parsing are stripped from each suggestion before it
                // is compared or stored.
                suggCite = Regex.Replace(suggCite, @",\s+" + FILLER_PAGE, "");
                //Is it a unique suggestion?
                if (!suggestedCites.Contains(suggCite))
                {
                    //Don't have so many broken references...Put first suggested citation first in the dialog!
                    suggestedCites.Insert(0, suggCite);
                    setStatus(Color.Red);
                }
            }
        }

        private bool suggestedCitationsIsNullOrEmpty()
        {
            return ((suggestedCites == null) || (!(suggestedCites.Count > 0)));
        }

        private bool pages_adjacent(int page1, int page2)
        {
            return (Math.Abs(page2 - page1) == 1);
        }

        public static bool charsBetweenAreNonWordChars(int indexStart, int indexEnd, String stringToCheck)
        {
            // Out-of-range indexes give false, which ends the page run rather than throwing.
            if (string.IsNullOrEmpty(stringToCheck) || indexStart > indexEnd || indexEnd >= stringToCheck.Length || indexStart < 0)
            {
                return false;
            }
            string stringExcerpt = stringToCheck.Substring(indexStart, indexEnd - indexStart);
            // Parentheses count as word characters here, so a run of pages never crosses a
            // parenthetical.
            return !Regex.Match(stringExcerpt, @"[\w()]").Success;
        }

        private String getPageRegexString(String initialPage)
        {
            // The dash class is built from PsychCite.DASH_PACKAGE, so those characters must be
            // valid inside a character class. An optional footnote such as "n.3" is matched along
            // with the page.
            String genericString = @"(?<asterisk>\*?)\b(?<initialpage>PAGEINIT)" //Match with optional leading asterisk (*) and the initial page
                + @"(?<therest>([" + PsychCite.DASH_PACKAGE + @"](?<dashedpage>\d+))?" //Will typically match, in a non-capture group, 4-432
                + @"(?<footnote>\s*n{1,2}\.\d+([" + PsychCite.DASH_PACKAGE + @"]\d+)?(.+?&\s*\d+([" + PsychCite.DASH_PACKAGE + @"]\d+)?)?)?)";
            if (this.pinnedPara)
            {
                // The paragraph symbol is inserted as raw regex text, so a symbol with regex
                // metacharacters changes the pattern.
                genericString = genericString.Replace("(?<initialpage>PAGEINIT)", "("+pinParaSymbol+@"\s*)*(?<initialpage>PAGEINIT)");

            }
           
            if (initialPage == null)
                return genericString.Replace("PAGEINIT", @"\d+");
            else
                return genericString.Replace("PAGEINIT", initialPage);
        }

        /// <summary>
        /// Determines if this cite is an invalid cite, looking at the status brush and suggested citations. Essentially
        /// updating the status message distinction between red and yellow cites.
        /// </summary>
        /// <returns>True if the cite has an obvious problem, based on the status color and suggestions.</returns>
        public bool isInvalidCiteBasedOnStatusBrush()
        {
            // Green never counts as invalid, nor does a restored cite without a brush, and any other
            // color counts as invalid only when there are suggestions to offer.
            return (statusBrush != null && statusBrush.Color.Name != "Green" && !suggestedCitationsIsNullOrEmpty());
        }


        public void dontCheckCitation()
        {
            this.expectedPage = 0;
        }

        internal bool hasExpectedPage()
        {
            // The filler page does not count as a real page, so filler cites report that they have
            // no expected page.
            return (this.expectedPage != 0 && (this.expectedPage != FILLER_PAGE));
        }

        #endregion

    }//END OF CITATION CLASS
}
