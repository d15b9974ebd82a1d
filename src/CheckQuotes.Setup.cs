using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CustomComponents;
using SimpleFormFramework;
using Word = Microsoft.Office.Interop.Word;

namespace CitrusFunctionality
{
    public partial class CheckQuotes
    {
        /// <summary>The CheckQuotes that Restart made, run once the closed dialog has returned.</summary>
        private static CheckQuotes restartedCheck;

        /// <summary>
        /// Prepares a check of the document. Restart closes and disposes the dialog of this
        /// document, still shown modally, and then makes a new CheckQuotes: that one is run again
        /// when the dialog has returned.
        /// </summary>
        public CheckQuotes(Word.Document oDoc)
        {
            managedCiteWorker = (ManagedCiteWorker)new DynamicPsychFuncFactory().createInstance("ManagedCiteWorker_Dynamic");
            this.oDoc = oDoc;
            InitializeVariablesCheckForCitrusCites(oDoc.Application);
            if (cqd != null && cqd.IsDisposed && cqd.Modal && CheckQuoteDialog.HashCodeAssociatedWithOpenDoc == oDoc.GetHashCode())
            {
                restartedCheck = this;
            }
        }

        /// <summary>
        /// Keeps the application, the document (the active one unless given), a matcher, the
        /// selection to go back to when the dialog closes, and the table of authorities
        /// (bookmark CITRUS_TOA...) whose entries are not quotations.
        /// </summary>
        private void InitializeVariablesCheckForCitrusCites(Word.Application wdApp)
        {
            this.wdApp = wdApp;
            if (oDoc == null)
            {
                oDoc = wdApp.ActiveDocument;
            }
            lev = DynamicCitrusDataFactory.newDynamicLevenshtein();
            if (lmoI == null)
            {
                lmoI = new LMOInstrumentation();
            }
            selectionLocationBeforeQuoteCheck = wdApp.Selection.Range;
            toa_range = null;
            foreach (Word.Bookmark b in oDoc.Bookmarks)
            {
                if (b.Name.StartsWith(TOA_PREFIX))
                {
                    toa_range = b.Range;
                }
            }
        }

        /// <summary>The managed cites: CITRUS_BOOKMARK bookmarks that have their variable.</summary>
        private void getBookmarksAndStoreInsorted_bookmarks()
        {
            sorted_bookmarks.Clear();
            foreach (Word.Bookmark b in oDoc.Bookmarks)
            {
                if (b.Name.StartsWith(VARIABLE_PREFIX) && variableOf(b) != null)
                {
                    sorted_bookmarks.Add(b);
                }
            }
            sorted_bookmarks.Sort(sortOnBM);
        }

        /// <summary>The document variable of the same name as the bookmark, which holds the tagged
        /// citation data.</summary>
        private Word.Variable variableOf(Word.Bookmark b)
        {
            return managedCiteWorker.findVariable(oDoc, b.Name);
        }

        /// <summary>
        /// For each managed cite: the quotations in the sentences before it (back to the previous
        /// cite of its story), a block quotation in the indented paragraphs just before it, and
        /// those in the rest of the previous cite's sentence. A cite in a note is placed by its
        /// reference mark in the main text. Quotes inside a block quote or the table of authorities
        /// are dropped, and the rest are put in document order.
        /// </summary>
        private void findAnyQuotesAssociatedWithCites()
        {
            quoteList.Clear();
            Dictionary<Word.WdStoryType, PrevBookMarkInfo> previous = new Dictionary<Word.WdStoryType, PrevBookMarkInfo>();
            foreach (Word.Bookmark bm in sorted_bookmarks)
            {
                Word.Variable var = variableOf(bm);
                PrevBookMarkInfo prevBM;
                previous.TryGetValue(bm.StoryType, out prevBM);
                getQuotesFromSentenceOfPrevCite(prevBM, bm);

                Word.Range anchor = bm.Range;
                if (bm.StoryType == Word.WdStoryType.wdFootnotesStory && anchor.Footnotes.Count > 0)
                {
                    anchor = anchor.Footnotes[1].Reference;
                }
                else if (bm.StoryType == Word.WdStoryType.wdEndnotesStory && anchor.Endnotes.Count > 0)
                {
                    anchor = anchor.Endnotes[1].Reference;
                }
                Word.Range restOfDoc = oDoc.StoryRanges[anchor.StoryType];
                restOfDoc.End = anchor.Start;
                if (restOfDoc.Text != null)
                {
                    List<Word.Range> listOfSentences = extractListOfSentences(restOfDoc.Duplicate, 2, prevBM == null ? null : prevBM.bm, bm, SearchDirection.Backward);
                    getQuotesFromSentenceListAndPutInQuoteList(prevBM == null ? null : prevBM.bm, bm, var, listOfSentences);
                    addBlockQuote(prevBM == null ? null : prevBM.bm, bm, var, restOfDoc, anchor);
                }
                previous[bm.StoryType] = new PrevBookMarkInfo(bm, var);
            }
            foreach (PrevBookMarkInfo last in previous.Values)
            {
                getQuotesFromSentenceOfPrevCite(last, null);
            }
            removeImproperlyFoundQuotes();
            quoteList.Sort(sortOnQuoteLocation);
        }

        /// <summary>
        /// A block quote ends where the cite's paragraph begins: indented paragraphs, or lines
        /// indented with spaces, that start a paragraph or a line. It is taken without the white
        /// space around it unless a quote already found holds it.
        /// </summary>
        private void addBlockQuote(Word.Bookmark prevBookmark, Word.Bookmark bm, Word.Variable var, Word.Range fromStartTobm, Word.Range anchor)
        {
            Word.Range startOfbmToEnd = oDoc.StoryRanges[anchor.StoryType];
            startOfbmToEnd.Start = anchor.Start;
            Word.Range block = extractBlockQuoteFromProperlyFormattedText(prevBookmark, fromStartTobm.Duplicate, startOfbmToEnd);
            if (block == null)
            {
                block = extractBlockQuoteFromPoorlyFormattedText(fromStartTobm.Duplicate);
            }
            if (block == null || block.Text == null)
            {
                return;
            }
            while (block.Text != null && char.IsWhiteSpace(block.Text[0]))
            {
                block.Start++;
            }
            while (block.Text != null && char.IsWhiteSpace(block.Text[block.Text.Length - 1]))
            {
                block.End--;
            }
            if (block.Text == null)
            {
                return;
            }
            // The test looks at the character before the block's first one.
            Word.Range before = block.Duplicate;
            bool useOfNewParagraphCharacter = false;
            if (before.Start > 0)
            {
                before.Start--;
                if (checkForBlockQuoteParagraph(ref useOfNewParagraphCharacter, before))
                {
                    return;
                }
            }
            foreach (Quotation q in quoteList)
            {
                if (block.InRange(q.quoteRange) || q.cite.citeRange.InRange(block))
                {
                    return;
                }
            }
            Quotation aQuote = createSearchTermsAndQuote(bm, var, block);
            aQuote.quoteType = Quotation.QuoteType.BlockQuote;
            quoteList.Add(aQuote);
        }

        /// <summary>
        /// Downloads the case document of each cite once (again only when an earlier one failed),
        /// gives each quote the document of its cite, and drops the quotes whose document could
        /// not be had. True when quotes remain.
        /// </summary>
        private bool fillXlinkMapFromDataProviderCleanOutQuotes()
        {
            foreach (string xlink in xlinks.Keys)
            {
                OnlineDocument known;
                if (!acquiredDocuments.TryGetValue(xlink, out known) || !known.successfulAcquisition)
                {
                    if (!downloadDocument(xlink))
                    {
                        break;
                    }
                }
            }
            for (int i = quoteList.Count - 1; i >= 0; i--)
            {
                OnlineDocument doc;
                if (quoteList[i].cite.xlink != null && acquiredDocuments.TryGetValue(quoteList[i].cite.xlink, out doc))
                {
                    quoteList[i].fullCaseText = doc.GetTheDocument();
                }
                else
                {
                    quoteList.RemoveAt(i);
                }
            }
            return quoteList.Count > 0;
        }

        /// <summary>
        /// Asks the case-law service for the document of the cite "VOL REPORTER PAGE" and keeps it
        /// in acquiredDocuments. False, after telling the user, when the service is not there.
        /// </summary>
        private bool downloadDocument(string xlink)
        {
            Match m = Regex.Match(xlink ?? "", @"^(\S+)\s+(.+?)\s+(\S+)$");
            if (!m.Success)
            {
                return true;
            }
            string doc;
            try
            {
                doc = new LMOInterface().getDocument(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);
            }
            catch (Exception e)
            {
                new PhoneHQ("downloadDocument|" + e.Message, e.GetType().ToString());
                ShowErrorMessageBox(ADDIN_ERROR, MessageBoxIcon.Error);
                return false;
            }
            if (String.IsNullOrEmpty(doc))
            {
                return true;
            }
            if (acquiredDocuments.ContainsKey(xlink))
            {
                acquiredDocuments[xlink].UpdateDocument(doc);
            }
            else
            {
                acquiredDocuments.Add(xlink, new OnlineDocument(doc));
            }
            return true;
        }

        /// <summary>Compares every quote with its case; the dialog then starts at the first.</summary>
        private void startProcessing()
        {
            curr_quote_index = 0;
            previousCiteIndex = 0;
            didCiteCheck = false;
            previousChangeWasACite = false;
            previousCiteOrQuote = new QuoteReconstruct(-1, -1, null, null, null, null);
            updateCCCListAndDoLevForAllQuotes();
        }

        /// <summary>
        /// After a cite was changed in the document, the quotes from index on that share its
        /// bookmark take its new text, range and variable.
        /// </summary>
        private void updateCitesStartingAtIndex(int index)
        {
            string citeID = quoteList[index].cite.CiteID;
            getBookmarksAndStoreInsorted_bookmarks();
            Word.Bookmark bm = inList(citeID, sorted_bookmarks);
            if (bm == null)
            {
                return;
            }
            string varValue = variableOf(bm).Value;
            for (int i = index; i < quoteList.Count; i++)
            {
                if (quoteList[i].cite.CiteID == citeID)
                {
                    quoteList[i].cite.updateCite(varValue, bm.Range, bm.Range.Text);
                }
            }
        }

        /// <summary>
        /// Downloads the current cite's document again and compares the quotes of that cite with
        /// it anew.
        /// </summary>
        private void btnGetDocument_Click(object sender, EventArgs e)
        {
            string xlink = quoteList[curr_quote_index].cite.xlink;
            if (!downloadDocument(xlink) || !acquiredDocuments.ContainsKey(xlink))
            {
                return;
            }
            for (int i = 0; i < quoteList.Count; i++)
            {
                if (quoteList[i].cite.xlink == xlink)
                {
                    quoteList[i].fullCaseText = acquiredDocuments[xlink].GetTheDocument();
                    quoteList[i].dataProvider = "";
                    ColorCodingsForQuote tmpCCR;
                    doLevenshteinForQuote(quoteList[i], out tmpCCR);
                    cccList[i] = tmpCCR;
                }
            }
            updateCheckQuotesDialog();
            lmoI.SendTelbenoInstrumentationData("Check Quotes", "Get Document", xlink);
        }
    }
}
