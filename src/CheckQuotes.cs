/*
 * Finds quotations that sit beside citation bookmarks in a Word document, compares each against
 * fetched source text with a Levenshtein matcher, and steps the user through the results in a
 * modal dialog. performQuoteChecking drives a run: quotes are collected from the sentences next to
 * each cite (extractListOfSentences, then repeated getFirstQuoteInSentenceList calls), and
 * quoteList is read by the same index as cccList, the colour codings filled by
 * doLevenshteinForQuote. The dialog handlers move curr_quote_index forward through goToNextQuote,
 * write accepted text back into the document, and keep one undo step in previousCiteOrQuote and
 * previousCiteIndex. Fetched texts live in the static acquiredDocuments map keyed by xlink, and
 * the dialog is held in the static cqd field, so every instance shares both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Word = Microsoft.Office.Interop.Word;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using CustomComponents;
using SimpleFormFramework;
using System.Reflection;

namespace CitrusFunctionality
{
    public partial class CheckQuotes
    {
        /// <summary>
        /// Pairs a cite bookmark with the document variable that carries that cite's data;
        /// getQuotesFromSentenceOfPrevCite reads the bookmark for its position and passes the
        /// variable on, so createSearchTermsAndQuote can build a Citation and extract the xlink
        /// from var.Value.
        /// </summary>
        private class PrevBookMarkInfo
        {
            public Word.Bookmark bm;
            public Word.Variable var;
            public PrevBookMarkInfo(Word.Bookmark bm, Word.Variable var)
            {
                this.bm = bm;
                this.var = var;
            }
        }

        /// <summary>
        /// Holds the three coloured lexeme lists for one quote: the user's text, the case-text
        /// excerpt and the suggested quote. cccList keeps one of these per quote at the same index
        /// as quoteList, and the dialog reads cccList[curr_quote_index] when it colours a text box.
        /// </summary>
        public struct ColorCodingsForQuote
        {
            public List<Levenshtein.ColorCodedResult> ccrSuggest;
            public List<Levenshtein.ColorCodedResult> ccrCaseText;
            public List<Levenshtein.ColorCodedResult> ccrUser;
            /// <summary>
            /// The parameters come in the order user, case text, suggestion, which differs from the
            /// field order, so callers such as doLevenshteinForQuote pass lev.ccrUserQuote first
            /// and lev.ccrSuggestedQuote last.
            /// </summary>
            public ColorCodingsForQuote(List<Levenshtein.ColorCodedResult> user, List<Levenshtein.ColorCodedResult> caseText, List<Levenshtein.ColorCodedResult> suggest)
            {
                this.ccrSuggest = suggest;
                this.ccrCaseText = caseText;
                this.ccrUser = user;
            }
        }
        
        
        /// <summary>
        /// Per-xlink record kept in the static acquiredDocuments map: the fetched text and whether
        /// it proved usable. successfulAcquisition starts false, and doLevenshteinForQuote sets it
        /// through MarkAsSuccess or MarkAsFailure once the cleaned text has been examined.
        /// </summary>
        private class OnlineDocument
        {
            public bool successfulAcquisition;
            private string theDocument;

            public OnlineDocument(string doc)
            {
                this.theDocument = doc;
                this.successfulAcquisition = false;
            }
            public string GetTheDocument()
            {
                return this.theDocument;
            }
            public void MarkAsSuccess()
            {
                this.successfulAcquisition = true;
            }
            public void MarkAsFailure()
            {
                this.successfulAcquisition = false;
            }
            public void UpdateDocument(string newDoc)
            {
                this.theDocument = newDoc;
            }
        }

        /// <summary>
        /// These texts are shown through ShowErrorMessageBox; SINGLE_QUOTE_WARNING is also compared
        /// there by value, so rewording it also changes which message is limited to a single
        /// display.
        /// </summary>
        private const string ADDIN_ERROR = "The add-in isn't enabled, please check that Telbeno® for Microsoft Office® is currently enabled and correctly installed.";
        private const string SINGLE_QUOTE_WARNING = "There was an error when searching for quotes.  Some quotes may not have been found.";
        private const string FATAL_ERROR = "An internal error has occurred.  Check Quotes could not be performed on the document.  For assistance, please contact Customer Support.";

        /// <summary>
        /// Each value is an index into DOC_ERRORS_AND_MESSAGES, so the enum and that array must
        /// keep the same order; getDocumentFindingErrorsMessage casts the value straight to an
        /// index.
        /// </summary>
        public enum DocumentFindingErrors
        {
            NoDocFound = 0,
            MultipleDocsFound = 1,
            NoSuggestion = 2
        }
        /// <summary>
        /// Selects how getCountOfCharsInString treats a hit: IgnoreQuotesUsedAsApostrophes takes
        /// back any hit that isCharBeingUsedAsApostrophe accepts, while NoRule counts every hit.
        /// </summary>
        public enum IgnoreRulesForChars{ IgnoreQuotesUsedAsApostrophes, NoRule }
        /// <summary>
        /// extractListOfSentences sets its starting sentence and its step of +1 or -1 from which of
        /// these values it is given.
        /// </summary>
        private enum SearchDirection { Forward = 1, Backward = -1 }

        /// <summary>
        /// These strings double as sentinel values: they are stored in fullCaseText, suggestedQuote
        /// and the dialog's text fields, and isADocumentFindingErrorMessage later recognises them
        /// by exact text, so editing one changes what counts as an error everywhere.
        /// </summary>
        private static string[] DOC_ERRORS_AND_MESSAGES = { "No document found.", "No unique document found.", "(No suggestions)" };
        /// <summary>
        /// Matches three or more spaces at the very start of the text;
        /// extractBlockQuoteFromProperlyFormattedText counts a paragraph starting this way as part
        /// of the block even when its LeftIndent is ordinary.
        /// </summary>
        private static Regex unnecessaryWhiteSpaceRegex = new Regex(@"^([ ]{3,})");
        
        // Has ":" followed by one CR/LF (also corresponding to no indentation
        private static Regex endsWithColon = new Regex(@"(:\s+)$");
        /// <summary>
        /// Matches a run of 5 to 12 whitespace characters plus the rest of that line; since '.'
        /// does not match '\n' by default, the captured text stops at a line feed.
        /// extractBlockQuoteFromPoorlyFormattedText measures the distances between these matches.
        /// </summary>
        private static Regex whiteSpaceUsedToIndent = new Regex(@"\s{5,12}(.*)");
        /// <summary>
        /// First characters that make checkForBlockQuoteParagraph look further: space, line feed,
        /// paragraph mark, tab or an opening bracket. Any other first character leaves its result
        /// at true.
        /// </summary>
        private static char[] NEW_PARA_CHARS = { ' ', '\n', '\r', '\t', '[' };

        /// <summary>
        /// Per-instance flag, so a fresh CheckQuotes shows the single-quote warning again.
        /// </summary>
        private bool displayedSingleQuoteErrorAlready = false;
        private static SimpleFormFramework.LMOInstrumentation lmoI;

        /// <summary>
        /// Shows SINGLE_QUOTE_WARNING at most once per instance, however many searches fail, while
        /// every other message is shown each time it is passed in; the caller picks the icon.
        /// </summary>
        private void ShowErrorMessageBox(string text, MessageBoxIcon icon)
        {
            if (text == SINGLE_QUOTE_WARNING && !displayedSingleQuoteErrorAlready)
            {
                MessageBox.Show(text, "Telbeno® for Microsoft Office®", MessageBoxButtons.OK, icon);
                displayedSingleQuoteErrorAlready = true;
            }
            else if (text != SINGLE_QUOTE_WARNING)
            {
                MessageBox.Show(text, "Telbeno® for Microsoft Office®", MessageBoxButtons.OK, icon);
            }
        }
        /// <summary>
        /// True only for an exact, case-sensitive match with one of the three
        /// DOC_ERRORS_AND_MESSAGES strings; null or empty text returns false before the array
        /// lookup.
        /// </summary>
        public static bool isADocumentFindingErrorMessage(string s)
        {
            if (String.IsNullOrEmpty(s))
            {
                return false;
            }
            if (Array.IndexOf(DOC_ERRORS_AND_MESSAGES, s) > -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The enum value is used as the array index, e.g. NoSuggestion, value 2, yields the third
        /// entry; a cast value outside 0 to 2 would throw IndexOutOfRangeException.
        /// </summary>
        public static string getDocumentFindingErrorsMessage(DocumentFindingErrors dfe)
        {
            return DOC_ERRORS_AND_MESSAGES[(int)dfe];
        }

        /// <summary>
        /// True only when s equals the entry at the NoSuggestion index; null or any other text
        /// yields an index other than 2.
        /// </summary>
        public static bool isNoSuggestion(string s)
        {
            if (Array.IndexOf(DOC_ERRORS_AND_MESSAGES, s) == (int)CheckQuotes.DocumentFindingErrors.NoSuggestion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Levenshtein matcher shared by all quotes; its ccrUserQuote, ccrCaseText and
        /// ccrSuggestedQuote lists are read after find_match and also on the early-exit and error
        /// paths of doLevenshteinForQuote.
        /// </summary>
        private Levenshtein lev;

        /// <summary>
        /// These initializers may read the const strings declared just below because constants are
        /// compile-time values, not instance state filled in declaration order.
        /// </summary>
        private int VARIABLE_PREFIX_LEN = VARIABLE_PREFIX.Length;
        private int CITRUS_HEADING_LEN = CITRUS_HEADING.Length;
        private int BROWSER_PREFIX_LEN = BROWSER_PREFIX.Length;
        private int TOA_PREFIX_LEN = TOA_PREFIX.Length;
        private const string VARIABLE_PREFIX = "CITRUS_BOOKMARK";
        private const string CITRUS_HEADING = "CITRUS_HEADING";
        private const string BROWSER_PREFIX = "CITRUS_BROWSER";
        private const string TOA_PREFIX = "CITRUS_TOA";
        /// <summary>
        /// When set, removeImproperlyFoundQuotes drops every quote whose start or end falls inside
        /// this range, ends included; null skips that test.
        /// </summary>
        private Word.Range toa_range = null;

        /// <summary>
        /// Passed wherever the Word API takes an optional COM argument; oDoc.Range(oMissing,
        /// oMissing) yields the whole main story, whose End serves below as the document end.
        /// </summary>
        private object oMissing = System.Reflection.Missing.Value;
        /// <summary>
        /// Selection saved before the check; cqd_FormClosing puts the Word selection back to these
        /// positions when the dialog closes.
        /// </summary>
        private Word.Range selectionLocationBeforeQuoteCheck;
        /// <summary>
        /// Maps the browser-ID-plus-cite key filled by extractXLink to the download xlink;
        /// createSearchTermsAndQuote adds a key only the first time it appears, so a repeated key
        /// keeps its first xlink.
        /// </summary>
        private Dictionary<string, string> xlinks = new Dictionary<string, string>();
        /// <summary>
        /// quoteList and cccList are read by the same index, curr_quote_index, so adding, removing
        /// or reordering quotes calls for cccList to be rebuilt, as
        /// updateCCCListAndDoLevForAllQuotes does.
        /// </summary>
        private List<Quotation> quoteList = new List<Quotation>();
        private List<ColorCodingsForQuote> cccList = new List<ColorCodingsForQuote>();
        /// <summary>
        /// Bookmarks in ascending order of their End position, the order sortOnBM defines.
        /// </summary>
        private List<Word.Bookmark> sorted_bookmarks = new List<Word.Bookmark>();
        private ManagedCiteWorker managedCiteWorker;

        private Word.Application _wdApp;
        private Word.Document _oDoc;
        /// <summary>
        /// Static, so one dialog is shared by all instances; performQuoteChecking sets it to null
        /// at the start and creates a new dialog only when there are quotes and fetched documents.
        /// </summary>
        private static CustomComponents.CheckQuoteDialog cqd;

        /// <summary>
        /// The single undo step: positions and texts captured before the last Change. An
        /// originalText of null, as btnNext_Click stores, tells btnUndo_Click there is nothing to
        /// restore in the document.
        /// </summary>
        private QuoteReconstruct previousCiteOrQuote;
        /// <summary>
        /// Index of the quote the undo step belongs to; btnUndo_Click jumps back to it.
        /// </summary>
        private int previousCiteIndex = 0;
        /// <summary>
        /// Set once the user has dealt with the current cite through Next or Change in cite mode,
        /// so goToNextQuote moves past an improper citation instead of showing it again;
        /// goToNextQuote clears it after moving.
        /// </summary>
        private bool didCiteCheck = false;
        /// <summary>
        /// Chooses the branch btnUndo_Click takes: undoing a cite replacement or undoing a quote
        /// replacement.
        /// </summary>
        private bool previousChangeWasACite = false;
        /// <summary>
        /// Zero-based position in quoteList; the dialog shows it plus one.
        /// </summary>
        private int curr_quote_index = 0;
        
        /// <summary>
        /// Static map from xlink to fetched text, shared across runs and instances;
        /// performQuoteChecking opens the dialog only when it holds at least one entry, and
        /// doLevenshteinForQuote indexes it by the quote's xlink.
        /// </summary>
        private static Dictionary<string,OnlineDocument> acquiredDocuments = new Dictionary<string, OnlineDocument>();

        

        /// <summary>
        /// Comparison for List.Sort ordering bookmarks by End ascending; equal Ends compare as 0,
        /// and List.Sort is not stable, so the relative order of such bookmarks is not fixed.
        /// </summary>
        private int sortOnBM(Word.Bookmark a, Word.Bookmark b)
        {
            return a.End.CompareTo(b.End);
        }

        /// <summary>
        /// Same ordering for quotes, by the End of quoteRange.
        /// </summary>
        private int sortOnQuoteLocation(Quotation a, Quotation b)
        {
            return a.quoteRange.End.CompareTo(b.quoteRange.End);
        }

        public Word.Document oDoc
        {
            get { return this._oDoc; }
            set { this._oDoc = value; }
        }
        public Word.Application wdApp
        {
            get { return this._wdApp; }
            set { this._wdApp = value; }
        }
        /// <summary>
        /// Returns the live list rather than a copy, so a caller's changes show up in the dialog's
        /// indexing.
        /// </summary>
        public List<Quotation> getQuoteList()
        {
            return this.quoteList;
        }

        /// <summary>
        /// Snapshot taken before a Change so btnUndo_Click can put things back: start and end in
        /// the document, the original text, and for quotes the earlier suggestion and case excerpt,
        /// or for cites the earlier suggested cites.
        /// </summary>
        public struct QuoteReconstruct
        {
            public int start;
            public int end;
            public string originalText;
            public string originalSuggText;
            public string originalCaseText;
            public List<string> originalSuggestedCites;

            public QuoteReconstruct(int s, int e, string originalText, string originalSuggText, string originalCaseText, List<string> suggestedCites)
            {
                this.start = s;
                this.end = e;
                this.originalSuggText = originalSuggText;
                this.originalText = originalText;
                this.originalCaseText = originalCaseText;
                this.originalSuggestedCites = suggestedCites;
            }
        }
        
        private struct bookmark_range
        {
            public string name;
            public long start;
            public long end;
        }

        /// <summary>
        /// Creates the cite worker through the factory by its registered name; the cast throws
        /// InvalidCastException if the factory returns some other type.
        /// </summary>
        public CheckQuotes(Word.Application wdApp, string caller)
        {
            managedCiteWorker = (ManagedCiteWorker)new DynamicPsychFuncFactory().createInstance("ManagedCiteWorker_Dynamic");
            InitializeVariablesCheckForCitrusCites(wdApp);
        }

        /// <summary>
        /// Runs the whole check. The spinner is shown while quotes are built and processed and is
        /// closed afterwards in every case; processing runs only when the xlink map step returns
        /// true. Any exception reports FATAL_ERROR and still falls through to the dialog decision
        /// below.
        /// </summary>
        public void performQuoteChecking()
        {
            // Clears the earlier run's dialog so code testing cqd for null, such as the reselect
            // handler, sees no stale form.
            cqd = null;
            new SimpleTextSpinner().findCenterForSts();
            SimpleTextSpinner.showSimpleTextSpinner(SimpleTextSpinner.TextForLabel.CheckingDocumentForQuotes);
            try
            { 
                BuildQuoteList();
                
                if (fillXlinkMapFromDataProviderCleanOutQuotes())
                {
                    startProcessing();
                }
            }
            catch (Exception e)
            {
                ShowErrorMessageBox(FATAL_ERROR, MessageBoxIcon.Error);
                new PhoneHQ("performQuoteChecking|" + e.Message + "|" + e.StackTrace, e.GetType().ToString());
                lmoI.SendTelbenoErrorInstrumentationData("Check Quotes", "Check Quotes Fatal Exception", e.Message);
            }
            SimpleTextSpinner.closeSimpleTextSpinner();
            // Both conditions are needed: quotes with no fetched documents, or documents with no
            // quotes, end in the 'unable to identify' message.
            if (quoteList.Count > 0 && acquiredDocuments.Count > 0)
            {
                cqd = new CheckQuoteDialog();
                cqd.TopLevel = true;
                addEventHandlersToCQD();
                
                cqd.BringToFront();
                setCQDStartState();
                // ShowDialog throws InvalidOperationException on a form that is already visible,
                // and the start state can make it visible through updateCheckQuotesDialog, so it
                // is hidden first.
                cqd.Visible = false;
                // When every quote matches, the start state has already closed the dialog and
                // said the check is complete.
                if (!cqd.IsDisposed)
                {
                    cqd.ShowDialog();
                }
                // Restart made a new CheckQuotes while the dialog was open; it runs now.
                if (restartedCheck != null)
                {
                    CheckQuotes next = restartedCheck;
                    restartedCheck = null;
                    next.performQuoteChecking();
                }
            }
            else
            {
                BlueInformationMessageBox.show_BlueMessageBox("We are unable to identify any quotations in the document.");
            }
        }

        /// <summary>
        /// Bookmarks are collected and sorted into sorted_bookmarks before quotes are searched
        /// around them, so the order of these two calls matters.
        /// </summary>
        public void BuildQuoteList()
        {
            getBookmarksAndStoreInsorted_bookmarks();
            findAnyQuotesAssociatedWithCites();
           
        }

        /// <summary>
        /// Cleans quoteList in place. For each block quote, any other quote whose range lies inside
        /// it is removed; j steps back after a removal so the next item is not skipped, and i steps
        /// back when the removed item came before it. Then a quote starting or ending inside
        /// toa_range is removed. Failures only warn once and are reported.
        /// </summary>
        private void removeImproperlyFoundQuotes()
        {
            try
            {
                for (int i = 0; i < quoteList.Count; i++)
                {
                    Quotation quote = quoteList[i];
                    if (quote.quoteType == Quotation.QuoteType.BlockQuote)
                    {
                        for (int j = 0; j < quoteList.Count; j++)
                        {
                            Quotation tempQuote = quoteList[j];
                            if (!quote.Equals(tempQuote))
                            {
                                // Example: a block quote at 100-400 and a phrase quote at 150-180;
                                // the phrase quote is inside, so it is removed, and if it sat at
                                // index 0 with the block quote at index 1, i drops to 0 to keep
                                // pointing at the block quote.
                                if (tempQuote.quoteRange.InRange(quote.quoteRange))
                                {
                                    quoteList.RemoveAt(j);
                                    if (j < i)
                                    {
                                        i--;
                                    }
                                    j--;
                                }
                            }
                        }
                    }
                    if (toa_range != null)
                    {
                        if (isIntInRangeInclusive(toa_range, quote.quoteRange.Start) || isIntInRangeInclusive(toa_range, quote.quoteRange.End))
                        {
                            quoteList.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ShowErrorMessageBox(SINGLE_QUOTE_WARNING, MessageBoxIcon.Warning);
                lmoI.SendTelbenoErrorInstrumentationData("Check Quotes", "Check Quotes Non-Fatal Exception", e.Message);
                new PhoneHQ("removeQuotesEmbededInBlockQuotes|" + e.Message + "|" + e.StackTrace, e.GetType().ToString());
            }
        }

        /// <summary>
        /// Looks for quotes that follow a cite inside its own sentence. It takes the text from just
        /// past the cite to the end of the main story, gathers up to two sentences bounded by bm,
        /// and searches them only when the character right after the cite is not a sentence end. A
        /// null prevBM does nothing.
        /// </summary>
        private void getQuotesFromSentenceOfPrevCite(PrevBookMarkInfo prevBM, Word.Bookmark bm)
        {
            try
            {
                if (prevBM == null)
                {
                    return;
                }
                // When the cite ends at, or one short of, the document end there is no text after
                // it to search.
                if (prevBM.bm.Range.End + 1 >= oDoc.Range(oMissing, oMissing).End)
                {
                    return;
                }
                Word.Range restOfDoc = oDoc.Range(prevBM.bm.Range.End + 1, oDoc.Range(oMissing, oMissing).End);
                // The range starts one past the cite and then one more, so the first character
                // searched is two positions after the cite's End.
                restOfDoc.Start++;
                List<Word.Range> listOfSentences;
                if (bm == null)
                {
                    listOfSentences = extractListOfSentences(restOfDoc, 2, null, prevBM.bm, SearchDirection.Forward);
                }
                else
                {
                    listOfSentences = extractListOfSentences(restOfDoc, 2, bm, prevBM.bm, SearchDirection.Forward);
                }
                // Works on a duplicate so the bookmark's own range does not move. The loop runs
                // only while the cite text ends in whitespace; then one more character is taken.
                // Example: a cite followed by ". Next" ends on '.', a sentence end, so no search;
                // followed by ", holding" it ends on ',', so the sentences are searched.
                Word.Range expandedRange = prevBM.bm.Range.Duplicate;
                while(expandedRange.Text != null && expandedRange.End < oDoc.Range(oMissing,oMissing).End && char.IsWhiteSpace(expandedRange.Text[expandedRange.Text.Length-1])){
                    expandedRange.End++;
                }
                if (expandedRange.End < oDoc.Range(oMissing, oMissing).End)
                {
                    expandedRange.End++;
                }
                if (expandedRange.Text != null && !Levenshtein.is_sentence_end(expandedRange.Text[expandedRange.Text.Length - 1]))
                {
                    // Argument order: bm, which bounded the sentence search, goes into the
                    // parameter named prevBookmark, while the cite's own bookmark and variable go
                    // into bm and var, so the quotes found are attached to the earlier cite.
                    getQuotesFromSentenceListAndPutInQuoteList(bm, prevBM.bm, prevBM.var, listOfSentences);

                }

            }
            catch (Exception e)
            {
                ShowErrorMessageBox(SINGLE_QUOTE_WARNING, MessageBoxIcon.Warning);
                lmoI.SendTelbenoErrorInstrumentationData("Check Quotes", "Check Quotes Non-Fatal Exception", e.Message);
                new PhoneHQ("getQuotesFromSentenceOfPrevCite|" + e.Message + "|" + e.StackTrace, e.GetType().ToString());
            }
        }
        /// <summary>
        /// Pulls quotes one at a time: each getFirstQuoteInSentenceList call advances the Start of
        /// the sentence ranges past the marks it reads, so the next call continues after the
        /// previous quote, and the loop ends when no complete quote is left. A quote is kept only
        /// in the cite's paragraph or, for a cite in a footnote or endnote, in the paragraph
        /// holding that note's reference mark.
        /// </summary>
        private void getQuotesFromSentenceListAndPutInQuoteList(Word.Bookmark prevBookmark, Word.Bookmark bm, Word.Variable var, List<Word.Range> listOfSentences)
        {
            if (listOfSentences.Count > 0)
            {
                for (Word.Range tmpQuoteR = getFirstQuoteInSentenceList(listOfSentences, prevBookmark); tmpQuoteR != null && tmpQuoteR.Text != null; tmpQuoteR = getFirstQuoteInSentenceList(listOfSentences,prevBookmark))
                {
                    string quoteParagraph = tmpQuoteR.Paragraphs[1].Range.Text;
                    if (!ignoreThisQuote(tmpQuoteR))
                    {
                        if (quoteParagraph == bm.Range.Paragraphs[1].Range.Text || 
                            (
                                bm.Range.StoryType == Word.WdStoryType.wdFootnotesStory && 
                                bm.Range.Footnotes[1].Reference.Paragraphs[1].Range.Text == quoteParagraph) ||
                                (bm.Range.StoryType == Word.WdStoryType.wdEndnotesStory && bm.Range.Endnotes[1].Reference.Paragraphs[1].Range.Text == quoteParagraph
                            )
                           )
                        {
                            // The quote is classified by the last non-space character before its
                            // opening mark. rangeText runs from the story start up to, but not
                            // including, that mark; trailing spaces are trimmed while paragraph
                            // marks, line feeds and tabs stay so they can be tested.
                            Quotation aQuote = createSearchTermsAndQuote(bm, var, tmpQuoteR);
                            Word.Range rangeText = oDoc.StoryRanges[tmpQuoteR.StoryType];
                            rangeText.End = tmpQuoteR.Start -1;
                            
                            while (!string.IsNullOrEmpty(rangeText.Text) && rangeText.Text.Length - 1 >= 0 && char.IsWhiteSpace(rangeText.Text[rangeText.Text.Length - 1]) && Array.IndexOf(new char[] { '\r', '\n', '\t' }, rangeText.Text[rangeText.Text.Length-1]) < 0)
                            {
                                rangeText.End--;
                            }
                            if (!string.IsNullOrEmpty(rangeText.Text) && rangeText.Text.Length - 1 >= 0)
                            {
                                char charBreakingOutOfRanged = rangeText.Text[rangeText.Text.Length - 1];
                                // A paragraph break, tab, or punctuation other than comma and
                                // semicolon gives SentenceQuote; anything else gives PhraseQuote.
                                // Example: 'the court said, "text"' ends on ',' and gives
                                // PhraseQuote; 'as follows. "Text"' ends on '.' and gives
                                // SentenceQuote. With nothing before the mark it is a
                                // SentenceQuote.
                                if (Array.IndexOf(new char[] { '\r', '\n', '\t' }, charBreakingOutOfRanged) > -1 || char.IsPunctuation(charBreakingOutOfRanged) && Array.IndexOf(new char[] { ',', ';' }, charBreakingOutOfRanged) < 0)
                                {
                                    aQuote.quoteType = Quotation.QuoteType.SentenceQuote;
                                }
                                else
                                {
                                    aQuote.quoteType = Quotation.QuoteType.PhraseQuote;
                                }
                            }
                            else
                            {
                                aQuote.quoteType = Quotation.QuoteType.SentenceQuote;
                            }
                            // A cite with no browser ID gets a placeholder case text, a yellow
                            // status and its original text added as a suggestion, and this quote
                            // is not added to quoteList.
                            if (aQuote.cite.browserID == null)
                            {
                                aQuote.caseTextForQuote = "No case text found for the Citation.  Quote checking not possible.";
                                aQuote.cite.setStatus(System.Drawing.Color.Yellow);
                                aQuote.cite.addASuggestedCitation(aQuote.cite.originalCite);
                            }
                            else
                            {
                                // The new quote is skipped when it lies inside an earlier one,
                                // contains an earlier one, or contains an earlier quote's cite.
                                bool quoteIsNotAlreadyInList = true;
                                foreach (Quotation alreadyAddedQuote in quoteList)
                                {
                                    // If the new aQuote is already inside a quote in the list, then do not add it to the list.
                                    if (aQuote.quoteRange.InRange(alreadyAddedQuote.quoteRange) || alreadyAddedQuote.quoteRange.InRange(aQuote.quoteRange) || alreadyAddedQuote.cite.citeRange.InRange(aQuote.quoteRange))
                                    {
                                        quoteIsNotAlreadyInList = false;
                                        break;
                                    }
                                }
                                //test to see if quote is false positive: found toa hit within the read doc.
                                int wordCount = System.Text.RegularExpressions.Regex.Matches(aQuote.userQuote, @"[\w" + Levenshtein.left_single_quote + Levenshtein.right_single_quote + @"'-\[\]]+").Count;
                                // The word count is the number of runs matched by the character
                                // class built above; fewer than three drops the quote. Example:
                                // "the Act" gives two runs and is dropped, "the Act applies" gives
                                // three and is kept.
                                if (wordCount < 3)
                                {
                                    quoteIsNotAlreadyInList = false;
                                }
                                if (quoteIsNotAlreadyInList)
                                {
                                    quoteList.Add(aQuote);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests whether r starts right after a paragraph break. It returns false when r begins at
        /// a paragraph mark, at '[' preceded by one, or at whitespace reached from '\r' or '\n',
        /// setting useOfNewParagraphCharacter for the '\r' cases, and true otherwise. The flag is
        /// only ever set to true here. r is moved in place.
        /// </summary>
        private bool checkForBlockQuoteParagraph(ref bool useOfNewParagraphCharacter, Word.Range r)
        {
            bool retBool = true;
            // Block quotes always start out with a new paragraph character "\r",
            // we need to go through some different tests if there is a start of the block that isn't "\r"
            if (r.Text != null && Array.IndexOf(NEW_PARA_CHARS, r.Text[0]) != -1)
            {
                char firstChar = r.Text[0];
                if (firstChar == '\r')
                {
                    useOfNewParagraphCharacter = true;
                    retBool = false;
                }
                else if (firstChar == '[')
                {
                    // A '[' at document position 0 has no preceding character to check, so the
                    // result stays true.
                    if (r.Start > 0)
                    {
                        r.Start--;
                        if (r.Text[0] == '\r')
                        {
                            retBool = false;
                            useOfNewParagraphCharacter = true;
                        }
                        else
                        {
                            retBool = true;
                        }
                    }
                    else
                    {
                        retBool = true;// We can't know if this is a block quote, we need to
                    }
                }
                else if (char.IsWhiteSpace(firstChar))
                {
                    // Steps back over whitespace and decides only once more than three characters
                    // have been passed or a tab is read. Example: '.', '\r', then four spaces,
                    // with r starting on the last space: three steps pass spaces, the fourth reads
                    // '\r', so the flag is set and false returned with r left on the '\r'. A '\n'
                    // gives false without the flag; any other character gives true.
                    int extendedCount = 0;
                    while (r.Start > 0 && char.IsWhiteSpace(firstChar) && retBool != false)
                    {
                        r.Start--;
                        firstChar = r.Text[0];
                        extendedCount++;
                        //This test is for the corner case that the "\r" was only used to indent the block quote and not to display a new paragraph.
                        if (extendedCount > 3 || firstChar == '\t')
                        {
                            if (firstChar == '\r')
                            {
                                useOfNewParagraphCharacter = true;
                                retBool = false;
                            }
                            else if (firstChar == '\n')
                            {
                                retBool = false;
                            }
                            else
                            {
                                retBool = true;
                            }
                        }
                            
                    }
                    // When no break was found, Start moves forward by the number of steps taken,
                    // so r ends where it began.
                    if (retBool == true)
                    {
                        r.Start += extendedCount;
                    }
                }
            }
            return retBool;
        }
        /// <summary>
        /// Walks paragraphs backward from the last one in fromStartTobm, moving the returned
        /// range's Start up while each paragraph looks like part of an indented block, and returns
        /// null if the first paragraph tested does not. It stops early when the paragraph before
        /// ends with a colon and whitespace; since paragraph text ends in '\r', a paragraph reading
        /// 'The court held:' matches and is left out.
        /// </summary>
        private Word.Range extractBlockQuoteFromProperlyFormattedText(Word.Bookmark prevBookmark, Word.Range fromStartTobm, Word.Range startOfbmToEnd)
        {
            Word.Range startOfBLockQuote = null;
            // Here we check to see if there is which paragraph the bookmark happens to fall in.
            int iparagraph = fromStartTobm.Paragraphs.Count;
            // Only the first 20 characters, or the whole paragraph if shorter, are tested for
            // leading spaces here; paragraphs further up are tested on their full text.
            int lengthToTest = 20;
            if (fromStartTobm.Paragraphs[iparagraph].Range.Text.Length < 20)
            {
                lengthToTest = fromStartTobm.Paragraphs[iparagraph].Range.Text.Length;
            }
            Match matchOfPossiblyUnnecessaryIndentOnCurrPara = unnecessaryWhiteSpaceRegex.Match(fromStartTobm.Paragraphs[iparagraph].Range.Text.Substring(0, lengthToTest));
            // forceTextToBeIndented is true when the paragraph holding the start of the cite is
            // indented more than the paragraph after it; bmIndent is that paragraph's left indent
            // in points.
            bool forceTextToBeIndented = startOfbmToEnd.Paragraphs.Count > 1 && startOfbmToEnd.Paragraphs[1].LeftIndent > startOfbmToEnd.Paragraphs[2].LeftIndent;
            float bmIndent = startOfbmToEnd.Paragraphs[1].LeftIndent;
            // A paragraph continues the block if it is indented more than the cite's paragraph by
            // over 0.1 inch, if the paragraph before it is 0.1 to 0.2 inch more indented, if its
            // text is empty or a lone paragraph mark, or if it starts with three or more spaces.
            while (iparagraph > 0
                && (
                bmIndentDifferentFromCurrPara(fromStartTobm, bmIndent, iparagraph) || 
                isLeftIndentDifferenceSignificantBetweenParagraphs(fromStartTobm, iparagraph, bmIndent) ||
                (fromStartTobm.Paragraphs[iparagraph].Range.Text.Length <= 1)
                || matchOfPossiblyUnnecessaryIndentOnCurrPara.Success
                || (forceTextToBeIndented && bmIndentDifferentFromCurrPara(fromStartTobm,bmIndent,iparagraph)))
                )
            {
                Word.Paragraph tmpParagraph = fromStartTobm.Paragraphs[iparagraph];
                if (startOfBLockQuote == null)
                {
                    startOfBLockQuote = tmpParagraph.Range;
                }
                else
                {
                    startOfBLockQuote.Start = tmpParagraph.Range.Start;
                }
                if (iparagraph > 1)
                {
                    // The space test for the paragraph above is prepared here, before iparagraph
                    // is decremented, so the loop condition reads the right paragraph next time.
                    matchOfPossiblyUnnecessaryIndentOnCurrPara = unnecessaryWhiteSpaceRegex.Match(fromStartTobm.Paragraphs[iparagraph - 1].Range.Text);
                    if (endsWithColon.IsMatch(fromStartTobm.Paragraphs[iparagraph - 1].Range.Text))
                    {
                        break;
                    }
                }
                iparagraph--;
            }
            return startOfBLockQuote;
        }
        
        /// <summary>
        /// One-directional: true only when the current paragraph is indented more than the cite's
        /// by over 0.1 inch, which InchesToPoints turns into 7.2 points. Example: current 36 pt
        /// against cite 0 pt gives 36 &gt; 7.2, true; current 0 pt against cite 36 pt gives false.
        /// </summary>
        private bool bmIndentDifferentFromCurrPara(Word.Range fromStartTobm, double bmIndent, int iParagraph)
        {
            double currParagraphLeftIndent = fromStartTobm.Paragraphs[iParagraph].LeftIndent;
            return currParagraphLeftIndent - bmIndent > wdApp.InchesToPoints(0.1f);
        }
        /// <summary>
        /// True when the paragraph before is 0.1 to 0.2 inch more indented than the current one,
        /// that is 7.2 to 14.4 points with both ends included. Example: 43.2 against 36 gives 7.2,
        /// true; 72 against 36 gives 36, false. The first paragraph has no predecessor and gives
        /// false.
        /// </summary>
        private bool isLeftIndentDifferenceSignificantBetweenParagraphs(Word.Range fromStartTobm, int iParagraph, double bmIndent)
        {
            if (iParagraph > 1)
            {
                double prevParaLeftIndent = fromStartTobm.Paragraphs[iParagraph - 1].LeftIndent;
                double currParagraphLeftIndent = fromStartTobm.Paragraphs[iParagraph].LeftIndent;
                return (prevParaLeftIndent - currParagraphLeftIndent) >= wdApp.InchesToPoints(0.1f) && (prevParaLeftIndent - currParagraphLeftIndent) <= wdApp.InchesToPoints(0.2f);
            }
            return false;
        }
        /// <summary>
        /// Finds a block by its lines of leading whitespace. Matches of whiteSpaceUsedToIndent are
        /// visited from last to first and each distance to the following match is compared with 110
        /// characters; the first larger gap sets the returned range's Start and ends the scan, and
        /// with no such gap the result is null. The returned range is fromStartTobm itself, so its
        /// Start changes for the caller too.
        /// </summary>
        private Word.Range extractBlockQuoteFromPoorlyFormattedText(Word.Range fromStartTobm)
        {
            Word.Range beginOfBlockQuote = null;
            int len = 0;
            Match lastmatch = null;
            int INDENT_LENGTH = 110;
            string whitespaceOfaLine = "";
            MatchCollection matches = whiteSpaceUsedToIndent.Matches(fromStartTobm.Text);
            for (int i = matches.Count - 1; i >= 0; i--)
            {
                if (lastmatch != null)
                {
                    len = lastmatch.Index - matches[i].Index;
                }
                else
                {
                    len = matches[i].Index - fromStartTobm.End;
                }
                if (len <= INDENT_LENGTH)
                {
                    whitespaceOfaLine = matches[i].Value.TrimStart(new char[] { ' ', '\t' }) + whitespaceOfaLine;
                }
                else
                {
                    beginOfBlockQuote = fromStartTobm;
                    if (lastmatch != null)
                    {
                        beginOfBlockQuote.Start = lastmatch.Index;
                        break;
                    }
                    else
                    {
                        beginOfBlockQuote.Start = matches[i].Index;
                        break;
                    }
                }
                lastmatch = matches[i];
            }
            return beginOfBlockQuote;
        }

        /// <summary>
        /// Builds the Citation from the variable's value and the bookmark's range and names it
        /// after the bookmark; extractXLink returns the download xlink and fills the browser-ID key
        /// and pin through its ref and out arguments. The Quotation takes quoteRange's text, which
        /// excludes the marks when the range comes from getFirstQuoteInSentenceList.
        /// </summary>
        private Quotation createSearchTermsAndQuote(Word.Bookmark bm, Word.Variable var, Word.Range quoteRange)
        {
            Citation cite = new Citation(var.Value, "Not Used", bm.Range);
            cite.CiteID = bm.Name;
            string browserIDandCite = "";
            string citationPin = "";
            string downloadXlink = managedCiteWorker.extractXLink(var.Value, ref browserIDandCite, out citationPin);
            if ( !xlinks.ContainsKey(browserIDandCite))
            {
                xlinks.Add(browserIDandCite, downloadXlink);
            }
            cite.xlink = browserIDandCite;
            cite.citationPin = citationPin;
            return new Quotation(quoteRange.Text, quoteRange, cite);
        }
		/// <summary>
		/// Inclusive at both ends: for a range 10-20, both 10 and 20 give true and 21 gives false.
		/// extractListOfSentences passes -1 when there is no bounding bookmark, and -1 is false for
		/// any range starting at 0 or later.
		/// </summary>
		public static bool isIntInRangeInclusive(Word.Range r, int theInt)
        {
            return (theInt >= r.Start) && (!(theInt>r.End));
        }
        /// <summary>
        /// Counts characters from charsToCount, scanning with IndexOfAny from just past each hit;
        /// null or empty text gives 0. Under IgnoreQuotesUsedAsApostrophes a hit that
        /// isCharBeingUsedAsApostrophe accepts is counted and then taken back. Example: in '"it"'
        /// the marks at 0 and 3 are the first and last characters, which the apostrophe test
        /// rejects, so the count is 2.
        /// </summary>
        public static int getCountOfCharsInString(string theString, char[] charsToCount, IgnoreRulesForChars irc)
        {
            if (theString == null || theString == "")
            {
                return 0;
            }
            int ret = 0;
            int currIndex = 0;
            while (currIndex >= 0 && currIndex < theString.Length)
            {
                currIndex = theString.IndexOfAny(charsToCount, currIndex);
                if (currIndex >= 0)
                {
                    ret++;
                    currIndex++;
                    switch (irc)
                    {
                        case IgnoreRulesForChars.IgnoreQuotesUsedAsApostrophes:
                            // currIndex has already been moved past the hit, so the test runs one
                            // back, on the hit itself.
                            if (isCharBeingUsedAsApostrophe(theString, currIndex - 1))
                            {
                                ret--;
                            }
                            break;
                        case IgnoreRulesForChars.NoRule:
                        default:
                            break;
                    }
                }
                
                
            }
            
            return ret;
        }

        /// <summary>
        /// Accepts a character as an apostrophe only when it is neither first nor last, has a
        /// letter or digit right before it, and is followed by one or two letters or digits and
        /// then some other character. Example: "don't go" and "rock'n roll" give true; "O'Brien"
        /// gives false since three letters follow; "don't" at the very end of the string gives
        /// false because the string ends before a non-letter is read.
        /// </summary>
        private static bool isCharBeingUsedAsApostrophe(string theString, int indexOfCharToCheck)
        {
            if (indexOfCharToCheck > 0 && indexOfCharToCheck < theString.Length - 1)
            {
                if (Char.IsLetterOrDigit(theString[indexOfCharToCheck - 1]))
                {
                    // This char doesn't meet Rule 1 :(
                    if (!Char.IsLetterOrDigit(theString[indexOfCharToCheck + 1]))
                    {
                        return false;
                    }
                    int j = 1;
                    while (j <= 3 && indexOfCharToCheck + j < theString.Length)
                    {
                        if (Char.IsLetterOrDigit(theString[indexOfCharToCheck + j]))
                        {
                            j++;
                        }
                        else
                        {
                            //This had too many letters or numbers before reaching a whitespace. :(
                            if (j - 1 <= 2)
                            {
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    //It's not preceeded by a digit or letter :(
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Decides that a found quote is not a real one. It rejects text that both starts and ends
        /// with whitespace, text starting with . , ! or ?, and main-text quotes containing a
        /// footnote or endnote reference. It also rejects a quote written as ("...") that is a
        /// single word or made only of capitals, digits, dashes and periods; quotes whose Start is
        /// 2 or less skip that test.
        /// </summary>
        private bool ignoreThisQuote(Word.Range quoteRange)
        {
            // Test double quotes length
            // Test for whitespace as first and last character
            if (char.IsWhiteSpace(quoteRange.Text[0]) && char.IsWhiteSpace(quoteRange.Text[quoteRange.Text.Length - 1]))
            {
                return true;
            }
            else if (Array.IndexOf(new char[] { '.',',','!','?' }, quoteRange.Text[0]) != -1)
            {
                return true;
            }
            else if (quoteRange.StoryType == Word.WdStoryType.wdMainTextStory)
            {
                if (quoteRange.Endnotes.Count > 0 || quoteRange.Footnotes.Count > 0)
                {
                    return true;
                }
            }
            bool retBool = false;
            // Start moves back two places, over the opening mark to the character before it, and
            // End later moves forward two, so for ("ABC") the duplicate reads all seven characters
            // with '(' at index 0 and ')' at index 6, the value iAtEndOfQuote computes.
            Word.Range strangeQuoteDoubleQuoteHandling = quoteRange.Duplicate;
            //If the TOA happens to be active, this weird thing happens where there are several quotes surrounding a commaed out part of the text within a string quote.  We are removing from these
            // These special cases should be removed from our list
            if (strangeQuoteDoubleQuoteHandling.Start > 2)
            {
                strangeQuoteDoubleQuoteHandling.Start -= 2;
                if (strangeQuoteDoubleQuoteHandling.Text == null)
                {
                    return true;
                }
                if (strangeQuoteDoubleQuoteHandling.Text[0] == '(')
                {
                    // Go one character and 
                    strangeQuoteDoubleQuoteHandling.End += 2;
                    int iAtEndOfQuote = (strangeQuoteDoubleQuoteHandling.End - strangeQuoteDoubleQuoteHandling.Start - 1);
                    if (strangeQuoteDoubleQuoteHandling.Text[iAtEndOfQuote] == ')')
                    {
                        //Test to see if the properties in this double quoted object are only uppercase letters, digits and dashes
                        retBool = true;
                        if (quoteRange.Words.Count != 1)
                        {
                            // Checks indices 2 to iAtEndOfQuote - 2, the quoted text itself; one
                            // character outside the allowed set keeps the quote. Example: ("ABC
                            // DEF") has a space at index 5, so it is kept.
                            for (int i = 2; i < iAtEndOfQuote - 1; i++)
                            {
                                char tempChar = strangeQuoteDoubleQuoteHandling.Text[i];
                                if (!Char.IsUpper(tempChar) &&
                                    !Char.IsDigit(tempChar) &&
                                    !Levenshtein.is_dash(tempChar) &&
                                    tempChar != '.')
                                {
                                    retBool = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return retBool;
        }
        /// <summary>
        /// Collects up to maxNumberOfSentences sentences next to the cite, in the given direction.
        /// The list grows beyond that while the double-quote count is odd, so that an open quote is
        /// always closed. The first sentence is clipped so it does not reach into the cite, looking
        /// back the last ends at the cite, and nothing crosses the previous bookmark. On any error it
        /// returns an empty list.
        /// </summary>
        private List<Word.Range> extractListOfSentences(Word.Range restOfDoc, int maxNumberOfSentences, Word.Bookmark prevBookmark, Word.Bookmark bmOfCite, SearchDirection d)
        {
            if (restOfDoc == null)
            {
                return new List<Word.Range>();
            }
            try
            {
                // Word's Sentences collection is 1-based: forward searches start at sentence 1 and
                // step +1, backward ones start at the last sentence and step -1.
                int iSentence = 0, stepDirectionAccordingToWordIterator = 0, textEndingValToCheckFor = -1;

                if (d == SearchDirection.Forward)
                {
                    iSentence = 1;
                    stepDirectionAccordingToWordIterator = 1;
                }
                else if (d == SearchDirection.Backward)
                {
                    iSentence = restOfDoc.Sentences.Count;
                    stepDirectionAccordingToWordIterator = -1;
                }


                // The bounding bookmark, if given, sets textEndingValToCheckFor: its Start going
                // forward, its End going back. For a cite in a footnote or endnote, the bound's
                // own note reference mark is used when it has one. Without a bound the value stays
                // -1.
                if (prevBookmark != null)
                {
                    Word.Range tmpR = prevBookmark.Range;
                    if (bmOfCite.StoryType == Word.WdStoryType.wdEndnotesStory && tmpR.Endnotes.Count >= 1)
                    {
                        tmpR = tmpR.Endnotes[1].Reference;
                    }
                    else if (bmOfCite.StoryType == Word.WdStoryType.wdFootnotesStory && tmpR.Footnotes.Count >= 1)
                    {
                        tmpR = tmpR.Footnotes[1].Reference;
                    }
                    switch (d)
                    {
                        case SearchDirection.Forward:
                            textEndingValToCheckFor = tmpR.Start;
                            break;
                        case SearchDirection.Backward:
                            textEndingValToCheckFor = tmpR.End;
                            break;
                        default:
                            break;
                    }
                }
                // Reached only when d is neither direction.
                if (iSentence == 0)
                {
                    return new List<Word.Range>();
                }
                if (restOfDoc.Sentences.Count <= 0)
                {
                    return new List<Word.Range>();
                }
                List<Word.Range> listOfSentences = new List<Word.Range>();
                // If restOfDoc is only one sentence just jump to it.
                if (restOfDoc.Sentences.Count == 1)
                {
                    // A single sentence is returned whole, without the clipping against the cite
                    // done below.
                    listOfSentences.Add(restOfDoc);
                    return listOfSentences;
                }
                listOfSentences.Add(restOfDoc.Sentences[iSentence]);
                // When the cite is in a note but the searched text is the main story, the cite's
                // position is taken from its note reference mark so the clipping below compares
                // main-story positions.
                Word.Range tmpbmr = bmOfCite.Range;
                if (restOfDoc.StoryType == Word.WdStoryType.wdMainTextStory)
                {
                    if (bmOfCite.StoryType == Word.WdStoryType.wdEndnotesStory)
                    {
                        Word.Endnotes tEnotes1 = tmpbmr.Endnotes;
                        if (tEnotes1.Count >= 1)
                        {
                            tmpbmr = tEnotes1[1].Reference;
                        }
                    }
                    else if (bmOfCite.StoryType == Word.WdStoryType.wdFootnotesStory)
                    {
                        Word.Footnotes tfootnotes = tmpbmr.Footnotes;
                        if (tfootnotes.Count >= 1)
                        {
                            tmpbmr = tfootnotes[1].Reference;
                        }
                    }
                }
                //We find out which direction we need to go, and we guarantee that the jump out of the Range happens by decrementing or incrementing the end
                switch (d)
                {
                	// Example: the cite ends at 120 and the first sentence starts at 100; going
                	// forward its Start becomes 121, so the cite text is not searched. Going back,
                	// End is set to one before the cite's Start.
                	case SearchDirection.Forward:
                        if (listOfSentences[0].Start <= tmpbmr.End)
                    	{
                            listOfSentences[0].Start = tmpbmr.End + 1;
                        }
                    	break;
                	case SearchDirection.Backward:
                        if (listOfSentences[0].End >= tmpbmr.Start)
                    	{
                            listOfSentences[0].End = tmpbmr.Start - 1;
                    	}
                    	break;
                	default:
                        break;
                }
                iSentence += stepDirectionAccordingToWordIterator;

                // Clipping can leave the first range empty, with Text null; it is then replaced by
                // the next sentence in the search direction until one has text or the sentences
                // run out.
                while (listOfSentences[0].Text == null && sentenceIteratorInBoundsOfbmSentenceRange(restOfDoc.Sentences.Count,iSentence))
                {
                    listOfSentences[0] = restOfDoc.Sentences[iSentence];
                    iSentence += stepDirectionAccordingToWordIterator;
                }
                
                // The option of test for and only extract a specific maximum number of sentences
                int quoteCount = getCountOfCharsInString(listOfSentences[0].Text, Levenshtein.ARRAY_OF_DOUBLE_QUOTE_CHARS, IgnoreRulesForChars.IgnoreQuotesUsedAsApostrophes);
                //if textEndingValToCheckFor is == -1 then we do not have bookmarks in our list of items.
                if (listOfSentences[0].Text != null && !isIntInRangeInclusive(listOfSentences[0], textEndingValToCheckFor))
                {
                    // Nothing more is added when the first sentence already contains the bound.
                    // Otherwise sentences are added while any remain, while the list is shorter
                    // than the limit or the double-quote count is odd, and while the next one does
                    // not contain the bound. A sentence under three Word words, such as 'Id.', or
                    // one followed by such a sentence, raises the limit by one. Example: limit 2
                    // with one opening mark in the first sentence keeps adding until a closing
                    // mark makes the count even.
                    while (sentenceIteratorInBoundsOfbmSentenceRange(restOfDoc.Sentences.Count, iSentence)
                      && (listOfSentences.Count < maxNumberOfSentences || quoteCount % 2 != 0)
                      && !isIntInRangeInclusive(restOfDoc.Sentences[iSentence],textEndingValToCheckFor))
                    {
                        if (restOfDoc.Sentences[iSentence].Words.Count < 3)
                        {
                            maxNumberOfSentences++;
                        }
                        else if (sentenceIteratorInBoundsOfbmSentenceRange(restOfDoc.Sentences.Count, iSentence + 1) && restOfDoc.Sentences[iSentence + 1].Words.Count < 3)
                        {
                            maxNumberOfSentences++;
                        }
                        if (restOfDoc.Sentences[iSentence].Text != null)
                        {
                            listOfSentences.Add(restOfDoc.Sentences[iSentence]);
                            quoteCount += getCountOfCharsInString(restOfDoc.Sentences[iSentence].Text, Levenshtein.ARRAY_OF_DOUBLE_QUOTE_CHARS, IgnoreRulesForChars.IgnoreQuotesUsedAsApostrophes);
                        }
                        iSentence += stepDirectionAccordingToWordIterator;

                    }
                }
                // Backward results were gathered last sentence first, so reversing puts them in
                // document order before the ends are adjusted.
                if (d == SearchDirection.Backward)
                {
                    listOfSentences.Reverse();
                }
                //Here we set the expected end to the end of the first cite.
                if (listOfSentences.Count > 0 && d == SearchDirection.Backward)
                {

                    // The last sentence ends at the cite's start so that the cite text is never
                    // searched as part of a quote. Looking forward, the sentences already start
                    // past the cite.
                    listOfSentences[listOfSentences.Count - 1].End = tmpbmr.Start;
                    // The first sentence is also kept from starting before the bound's End.
                    if (listOfSentences[0].Start < textEndingValToCheckFor)
                    {
                        listOfSentences[0].Start = textEndingValToCheckFor;
                    }
                }
                return listOfSentences;
            }
            catch (Exception e)
            {
                ShowErrorMessageBox(SINGLE_QUOTE_WARNING, MessageBoxIcon.Warning);
                lmoI.SendTelbenoErrorInstrumentationData("Check Quotes", "Check Quotes Non-Fatal Exception", e.Message);
                new PhoneHQ("extractListOfSentences|" + e.Message, e.GetType().ToString());
                return new List<Word.Range>();
            }
        }

        /// <summary>
        /// Valid 1-based sentence index: 1 to sentenceCount inclusive; 0 or below is out.
        /// </summary>
        private bool sentenceIteratorInBoundsOfbmSentenceRange(int sentenceCount, int iSentence)
        {
            return (iSentence > 0) && (!(iSentence > sentenceCount));
        }

        /// <summary>
        /// Returns the first complete double-quoted span in the list as a range inside the marks,
        /// or null. Scanning moves each sentence range's Start past every mark it reads, so the
        /// list is consumed and repeated calls return later quotes. A sentence containing
        /// previousBookmark is not scanned, and a change of story type restarts the search at that
        /// sentence by recursion.
        /// </summary>
        private Word.Range getFirstQuoteInSentenceList(List<Word.Range> sentenceList, Word.Bookmark previousBookmark, int sentenceListStartIndex = 0)
        {
            try
            {
                if (sentenceList.Count <= 0)
                {
                    return null;
                }
                // The result starts as the whole story of the first sentence and is narrowed:
                // Start moves to just after the opening mark and End to the closing mark.
                Word.Range retRange = oDoc.StoryRanges[sentenceList[sentenceListStartIndex].StoryType];//Range FirstQuote
                Word.WdStoryType currStoryType = sentenceList[sentenceListStartIndex].StoryType;
                bool foundBeginningOfDoubleQuote = false;
                bool foundEndOfQuote = false;
                bool foundPreviousBM = false;
                // When the opening mark is a curly opening mark, quotes may nest: curly openings
                // raise indexOfEmbeddedDoubleQuotesInsideFoundDoubleQuotes, curly closings lower
                // it, never below 0, and the quote closes only on a closing mark that brings it
                // back to 0. Example: “He said “no” today” counts 1, 2, 1, 0 and closes on the
                // last mark. After a straight opening mark, the next non-apostrophe double mark
                // closes it.
                bool foundNestedDoubleQuote = false;

                // Copies of all sentence ranges, taken when a curly opening mark starts a quote
                // and before scanning moves them further; they rewind the later sentences if that
                // quote never closes.
                List<Word.Range> sentenceListMinusFirstQuote = new List<Word.Range>();

                int locationOfBeginningOfDoubleQuote = 0;
                int sentenceListIndexOfBeginningofDoubleQuote = 0;
                int indexOfEmbeddedDoubleQuotesInsideFoundDoubleQuotes = 0;

                for (int i = sentenceListStartIndex; i < sentenceList.Count; i++)
                {
                    Word.Range oSentence = sentenceList[i];
                    if (i != sentenceListStartIndex && oSentence.StoryType != currStoryType)
                    {
                        return getFirstQuoteInSentenceList(sentenceList, previousBookmark, i);
                    }
                    currStoryType = oSentence.StoryType;
                    bool breakOutOfParagraphsForSentence = false;
                    if (oSentence.Text != null)
                    {

                        if (previousBookmark != null)
                        {
                            foundPreviousBM = previousBookmark.Range.InRange(oSentence);
                        }
                        int myCurrIndex = 0;

                        while (oSentence.Start < oSentence.End && oSentence.Text != null && !foundPreviousBM)
                        {
                            //1) If apostrophes are used surrounded by spaces, we need to ignore those highlighted items.
                            //2) If there is no closing quote (" or ', and the paragraph ends, we need to close the marked quote there, and throw it out.
                            myCurrIndex = oSentence.Text.IndexOfAny(Levenshtein.ARRAY_OF_DOUBLE_QUOTE_CHARS, myCurrIndex);
                            char charAtIndex = ' ';
                            // This holds true when the character is not being
                            // used as an apostrophe. Only those characters may open or close a
                            // quote.
                            bool isCurrCharNotAnApostrophe = !isCharBeingUsedAsApostrophe(oSentence.Text, myCurrIndex);
                            // On a hit the sentence Start jumps one past the mark and the index
                            // resets to 0, since the text now starts after it; with no hit Start
                            // jumps to End, which ends the while loop. The apostrophe test above
                            // runs on the hit before Start moves.
                            if (myCurrIndex >= 0)
                            {
                                charAtIndex = oSentence.Text[myCurrIndex];
                                oSentence.Start = oSentence.Start + myCurrIndex;// Move my cursor to the index of the quote
                                oSentence.Start = oSentence.Start + 1; // Move my cursor one from that.
                                myCurrIndex = 0;
                            }
                            else
                            {
                                oSentence.Start = oSentence.End;
                            }
                            if (Levenshtein.is_opening_double_quote_only(charAtIndex))
                            {
                                indexOfEmbeddedDoubleQuotesInsideFoundDoubleQuotes++;
                            }
                            else if (Levenshtein.is_closing_double_quote_only(charAtIndex))
                            {
                                indexOfEmbeddedDoubleQuotesInsideFoundDoubleQuotes--;
                                //below is just in case the numbers go below zero
                                if (indexOfEmbeddedDoubleQuotesInsideFoundDoubleQuotes < 0)
                                {
                                    indexOfEmbeddedDoubleQuotesInsideFoundDoubleQuotes = 0;
                                }
                            }
                            // The first double mark not used as an apostrophe opens the quote;
                            // retRange.Start becomes the position just after it.
                            if (Levenshtein.is_double_quote(charAtIndex) && !foundBeginningOfDoubleQuote && isCurrCharNotAnApostrophe != false)
                            {
                                if (Levenshtein.is_opening_double_quote_only(charAtIndex))
                                {
                                    foundNestedDoubleQuote = true;
                                    foreach (Word.Range r in sentenceList)
                                    {
                                        sentenceListMinusFirstQuote.Add(r.Duplicate);
                                    }
                                }
                                retRange.Start = oSentence.Start;
                                foundBeginningOfDoubleQuote = true;
                            }
                            else if (Levenshtein.is_double_quote(charAtIndex))
                            {
                                if (foundBeginningOfDoubleQuote)
                                {
                                    if (isCurrCharNotAnApostrophe != false)
                                    {
                                        if (Levenshtein.is_closing_double_quote_only(charAtIndex))
                                        {
                                            if (foundNestedDoubleQuote && indexOfEmbeddedDoubleQuotesInsideFoundDoubleQuotes == 0)
                                            {
                                                setReturnRangeEndAndBools(retRange, ref foundEndOfQuote, oSentence, ref breakOutOfParagraphsForSentence);
                                                break;
                                            }
                                        }
                                        if (!foundNestedDoubleQuote)
                                        {
                                            setReturnRangeEndAndBools(retRange, ref foundEndOfQuote, oSentence, ref breakOutOfParagraphsForSentence);
                                            break;
                                        }
                                        else
                                        {
                                            // In nested mode a mark that does not close the quote
                                            // records its own position and sentence, so an
                                            // unclosed quote can be cut there afterwards.
                                            locationOfBeginningOfDoubleQuote = oSentence.Start - 1;
                                            sentenceListIndexOfBeginningofDoubleQuote = i;
                                        }
                                    }
                                    
                                }
                            }
                            
                        }
                    }
                    if (breakOutOfParagraphsForSentence)
                    {
                        break;
                    }
                }


                // For a nested quote that never closed: the quote ends at the last inner mark
                // recorded, that sentence restarts at the mark, and later sentences are restored
                // from the copies so the next call reads them again. A recorded location of 0
                // means nothing was recorded.
                if (foundBeginningOfDoubleQuote && locationOfBeginningOfDoubleQuote != 0 && !foundEndOfQuote)
                {
                    retRange.End = locationOfBeginningOfDoubleQuote;
                    //Updates the start to be the location of where the beginning of the quote is to avoid iterating through Word multiple times, finding ending quotes
                    
                    
                    sentenceList[sentenceListIndexOfBeginningofDoubleQuote].Start = locationOfBeginningOfDoubleQuote;
                    for (int i = sentenceListIndexOfBeginningofDoubleQuote + 1; i < sentenceList.Count; i++)
                    {
                        sentenceList[i] = sentenceListMinusFirstQuote[i];
                    }
                    return retRange;
                }
                if (foundBeginningOfDoubleQuote && foundEndOfQuote)
                {
                    return retRange;
                }
                return null;
            }
            catch (Exception e)
            {
                ShowErrorMessageBox(SINGLE_QUOTE_WARNING, MessageBoxIcon.Warning);
                lmoI.SendTelbenoErrorInstrumentationData("Check Quotes", "Check Quotes Non-Fatal Exception", e.Message);
                new PhoneHQ("getFirstQuoteInSentenceList|" + e.Message + "|" + e.StackTrace, e.GetType().ToString());
                return null;
            }
        }

        /// <summary>
        /// r.Start already sits one past the closing mark, so End = r.Start - 1 stops the result
        /// just before that mark, since a Word range's End is exclusive; both flags tell the
        /// caller's loops to stop.
        /// </summary>
        private static void setReturnRangeEndAndBools(Word.Range returnRange, ref bool foundEndOfQuote, Word.Range r, ref bool breakOut)
        {
            returnRange.End = r.Start - 1;
            foundEndOfQuote = true;
            breakOut = true;//We break out of the inner loop to exit out of getFirstQuoteInSentenceList
        }
        /// <summary>
        /// Matches every quote again and rebuilds cccList in quoteList order, keeping the two lists
        /// aligned by index.
        /// </summary>
        private void updateCCCListAndDoLevForAllQuotes()
        {
            cccList.Clear();
            for (int i = 0; i < quoteList.Count; i++)
            {
                ColorCodingsForQuote tmpCCR;
                doLevenshteinForQuote(quoteList[i],out tmpCCR);
                cccList.Add(tmpCCR);
            }
        }

        // Note that the quote we pass here must be a reference and not a value as we want to update the properties of the actual
        // quote object in the quote list
        private void doLevenshteinForQuote(Quotation quoteToDo, out ColorCodingsForQuote colorsForCite)
        {
            // Steps: strip Word's graphic hyphen from the user text, clean the fetched text the
            // first time it is seen, stop with a sentinel when it is empty or an error message,
            // choose the offset of the cited page or paragraph, match within that page, retry on
            // the whole text when the cost is 10 or more, then record the cost, page suggestions
            // and colours. Any exception leaves the NoSuggestion sentinel in fullCaseText.
            try
            {
                // Passing true removes the graphic hyphen character outright instead of showing it
                // as '¬'.
                quoteToDo.userQuote = replaceMSWordSpecChar(quoteToDo.userQuote, true);
                // Lets Windows Forms process pending messages so the UI keeps responding while
                // quotes are matched one after another.
                Application.DoEvents();
                bool isANewOnlineDoc = false;
                // An empty dataProvider marks text not yet processed: the provider label is set,
                // the raw text is cleaned by cleanUpBrowserText, and setupMaps runs below. On a
                // later call for the same quote, e.g. after Change, the cleaned text is reused as
                // is.
                if (String.IsNullOrEmpty(quoteToDo.dataProvider))
                {
                    quoteToDo.dataProvider = getDataProvider(quoteToDo.fullCaseText);
                    quoteToDo.fullCaseText = this.cleanUpBrowserText(quoteToDo.fullCaseText, quoteToDo.cite.xlink);
                    isANewOnlineDoc = true;
                }

                // Null, empty, or one of the sentinel strings ends the match here: null becomes
                // 'No document found.', the colours are copied from lev's current lists, and the
                // document for this xlink is marked as failed.
                if (String.IsNullOrEmpty(quoteToDo.fullCaseText) || isADocumentFindingErrorMessage(quoteToDo.fullCaseText))
                {
                    if (quoteToDo.fullCaseText == null)
                    {
                        quoteToDo.fullCaseText = getDocumentFindingErrorsMessage(DocumentFindingErrors.NoDocFound);
                    }
                    colorsForCite = new ColorCodingsForQuote(lev.ccrUserQuote, lev.ccrCaseText, lev.ccrSuggestedQuote);
                    acquiredDocuments[quoteToDo.cite.xlink].MarkAsFailure();
                    return;
                }
                else
                {
                    // Mark the OnlineDocument as one with a successful acquisition
                    acquiredDocuments[quoteToDo.cite.xlink].MarkAsSuccess();
                }
                if (isANewOnlineDoc)
                {
                    // This method both strips the numbers out of the pin pages in the text, but also sets up the page Map --
                    // which is the pin cite page to the location in the acquired text where the page starts.
                    quoteToDo.setupMaps();
                }

                // lFuzz is the "fuzz" which is how many characters away from the expected beginning of the quote that we are allowing the Levenshtein algorithm
                // to extend the quote to the left or right.
                int lFuzz;

                int putBackFuzz = -1;
                int leftOfBestFuzz = -1;
                int rightOfBestFuzz = -1;
                // lFuzz is the offset in the full case text where the extracted page starts, so
                // adding it to a match offset gives a full-text offset for whichPage. paraMap is
                // used when the cite pins a paragraph and that map is not empty; a page or
                // paragraph missing from its map gives 0 and turns off the citation check; no
                // expected page also gives 0.
                if (quoteToDo.cite.hasExpectedPage())
                {
                    if (!quoteToDo.cite.pinnedPara || quoteToDo.paraMap.Count < 1)
                    {
                        if (quoteToDo.pageMap.ContainsKey(quoteToDo.cite.expectedPage))
                        {
                            quoteToDo.pageMap.TryGetValue(quoteToDo.cite.expectedPage, out lFuzz);
                        }
                        else
                        {
                            // Sometimes we may have a case that is truly not online, so we get information from the cite party
                            // when we called Ace to find out the xlink (doc id) for the case, but there isn't a map of pages
                            // that we can search when we call Levenshtein.  This will just do the whole case-text.
                            lFuzz = 0;
                            quoteToDo.cite.dontCheckCitation();// This is in case we just want to check that something is a quote or block quote.
                        }
                    }
                    else if (quoteToDo.cite.pinnedPara && quoteToDo.paraMap.ContainsKey(quoteToDo.cite.expectedPage))
                    {
                        quoteToDo.paraMap.TryGetValue(quoteToDo.cite.expectedPage, out lFuzz);
                    }
                    else
                    {
                        lFuzz = 0;
                        quoteToDo.cite.dontCheckCitation();
                    }
                }
                else
                {
                    lFuzz = 0;
                }

                //Here we extract the page if there is a non-found error with the document
                string caseText = quoteToDo.extractPage(quoteToDo.cite.expectedPage);

                // This modifies the quotes as necessary
                quoteToDo.doPreLevenshteinWorkOnQuote();
                // Do the Levenshtein distance to find the bounds of the quote
                if(caseText != null){
                    // find_match returns the suggested text and gives the cost and the left and
                    // right offsets of the best match within caseText; with a null caseText no
                    // match runs and the cost stays -1.
                    quoteToDo.suggestedQuote = lev.find_match(quoteToDo.getPreparedUserQuote(), caseText, ref quoteToDo.caseTextForQuote, out putBackFuzz, out leftOfBestFuzz, out rightOfBestFuzz);
                }
                //Here we replace the double smart quotes with single smart quotes and determine if a quote will be bolded or left out.
                ColorCodingsForQuote tmpCCR = replaceDoubleQuotesWithSingleQuotesInSugg(lev, quoteToDo);

                //See where the token fell in the caseText (Only necessary for search cites); we need to find out which page we are on
                // if we are on a search cite we suggest the Cite : at page ## where ## = page we are on.

                int whatPage = quoteToDo.whichPage(lFuzz + leftOfBestFuzz);
                int whatPageRightOfBestFuzz = quoteToDo.whichPage(lFuzz + rightOfBestFuzz);
                // A cost of 10 or more triggers a second search over the whole case text, and its
                // result replaces the page result only if cheaper. Example: page cost 14 and
                // whole-text cost 6, so the whole-text suggestion is used and levCost becomes 6;
                // its offsets are used without lFuzz because they already count from the start of
                // the full text.
                if (putBackFuzz >= 10)// 10 Is a random number that we switch to find_matchPutBack because we have found enough false positives that this helps cut those down.
                {
                    int putBackCost;
                    string caseTextFromProduct = "";
                    string suggestedQuoteFromEntireDoc = lev.find_match(quoteToDo.getPreparedUserQuote(), quoteToDo.fullCaseText, ref caseTextFromProduct, out putBackCost, out leftOfBestFuzz, out rightOfBestFuzz);
                    if (putBackFuzz > putBackCost)
                    {
                        quoteToDo.suggestedQuote = suggestedQuoteFromEntireDoc;
                        quoteToDo.caseTextForQuote = caseTextFromProduct;
                        tmpCCR = replaceDoubleQuotesWithSingleQuotesInSugg(lev, quoteToDo);
                        whatPage = quoteToDo.whichPage(leftOfBestFuzz);
                        whatPageRightOfBestFuzz = quoteToDo.whichPage(rightOfBestFuzz);

                        putBackFuzz = putBackCost;
                    }
                }
                quoteToDo.levCost = putBackFuzz;
                // An empty suggestion turns both fullCaseText and suggestedQuote into the '(No
                // suggestions)' sentinel; otherwise a match on a page other than the expected one
                // asks the cite for page suggestions spanning the match's first and last pages.
                if (quoteToDo.suggestedQuote == "")
                {
                    quoteToDo.fullCaseText = getDocumentFindingErrorsMessage(DocumentFindingErrors.NoSuggestion);
                    quoteToDo.suggestedQuote = getDocumentFindingErrorsMessage(DocumentFindingErrors.NoSuggestion);
                }
                else if (whatPage > -1 && quoteToDo.cite.expectedPage != whatPage)
                {
                    quoteToDo.cite.GenerateSuggestions(whatPage, whatPageRightOfBestFuzz);
                }

                // This modifies the quotes as necessary
                quoteToDo.doPostLevenshteinWorkOnQuote(ref tmpCCR);

                //Improves the punctuation visibility for suggestions and last match items
                tmpCCR.ccrUser = lev.improvePunctuationVisibilityForCCRList(tmpCCR.ccrUser, Levenshtein.Colors.RED);
                tmpCCR.ccrSuggest = lev.improvePunctuationVisibilityForCCRList(tmpCCR.ccrSuggest, Levenshtein.Colors.GREEN);
                tmpCCR.ccrCaseText = lev.improvePunctuationVisibilityForCCRList(tmpCCR.ccrCaseText, Levenshtein.Colors.GREEN);
                colorsForCite = tmpCCR;
            }
            catch (Exception e)
            {
                // The PhoneHQ message carries the user quote and the case texts; the quote then
                // falls back to the NoSuggestion sentinel and lev's current colour lists.
                new PhoneHQ("doLevenshtein|" + e.Message + "| <<<STACKTRACE>>>" + e.StackTrace + "<<</STACKTRACE>>> | " + quoteToDo.userQuote + "|" + quoteToDo.fullCaseText + "|" + quoteToDo.caseTextForQuote, e.GetType().ToString());
                quoteToDo.fullCaseText = getDocumentFindingErrorsMessage(DocumentFindingErrors.NoSuggestion);
                colorsForCite = new ColorCodingsForQuote(lev.ccrUserQuote, lev.ccrCaseText, lev.ccrSuggestedQuote);
            }
        }

        /// <summary>
        /// Only phrase and sentence quotes are changed. First every double-mark character in the
        /// suggestion becomes a straight apostrophe, and lexemes containing it are coloured red on
        /// the user side and green on the suggestion side. Then each straight apostrophe becomes a
        /// directional single quote chosen by its position.
        /// </summary>
        private ColorCodingsForQuote replaceDoubleQuotesWithSingleQuotesInSugg(Levenshtein L, Quotation quote)
        {
            if (quote.quoteType == Quotation.QuoteType.PhraseQuote || quote.quoteType == Quotation.QuoteType.SentenceQuote)
            {
                // Replace double quotes inside the string and color them Red (User) and Green (Suggestion)
                if (quote.suggestedQuote.IndexOfAny(Levenshtein.ARRAY_OF_DOUBLE_QUOTE_CHARS) > -1)
                {
                    foreach (char c in Levenshtein.ARRAY_OF_DOUBLE_QUOTE_CHARS)
                    {
                        quote.suggestedQuote = quote.suggestedQuote.Replace(c, '\'');
                        L.ccrUserQuote = L.markAllLexemesInCCRListContainingCharAsColor(lev.ccrUserQuote, c, Levenshtein.Colors.RED);
                        L.ccrSuggestedQuote = L.markAllLexemesInCCRListContainingCharAsColor(lev.ccrSuggestedQuote, c, Levenshtein.Colors.GREEN);
                        L.ccrSuggestedQuote = L.replaceCharInCCRListAndMarkGreen(lev.ccrSuggestedQuote, c, '\'');
                    }
                }
                //First we sort the indexOfChars
                MatchCollection matches = Regex.Matches(quote.suggestedQuote, @"'");
                //Then we iterate through the sorted string to determine 
                int j = 0, k = 0;
                // Each straight mark is replaced by exactly one character, so the match indices
                // taken beforehand stay valid. Rules in order: first character left quote, last
                // character right quote, apostrophe right quote, space before and none after left
                // quote, the reverse right quote, otherwise it stays straight. Example: "'the
                // rule' isn't clear" gives a left quote at 0, a right quote after 'rule' and a
                // right quote in "isn't".
                foreach (Match m in matches)
                {
                    int cursor = m.Index;
                    // j and k track the next lexeme containing a straight mark in the suggestion
                    // and user lists; only the suggestion lexeme is rewritten, and both move on
                    // once per match.
                    j = L.indexOfFirstCCR(L.ccrSuggestedQuote, @"'", j);
                    k = L.indexOfFirstCCR(L.ccrUserQuote, @"'", k);
                    if (cursor > -1)
                    {
                        //We calculate the replacementChar (Defaults to a single quote as that will not change anything)
                        char replacementChar = '\'';
                        if (cursor == 0)
                        {
                            replacementChar = Levenshtein.left_single_quote;
                        }
                        else if (cursor == quote.suggestedQuote.Length - 1)
                        {
                            replacementChar = Levenshtein.right_single_quote;
                        }
                        else if (isCharBeingUsedAsApostrophe(quote.suggestedQuote, cursor))
                        {
                            replacementChar = Levenshtein.right_single_quote;
                        }
                        else if (char.IsWhiteSpace(quote.suggestedQuote[cursor - 1])
                            && !char.IsWhiteSpace(quote.suggestedQuote[cursor + 1]))
                        {
                            replacementChar = Levenshtein.left_single_quote;
                        }
                        else if (!char.IsWhiteSpace(quote.suggestedQuote[cursor - 1])
                            && char.IsWhiteSpace(quote.suggestedQuote[cursor + 1]))
                        {
                            replacementChar = Levenshtein.right_single_quote;
                        }
                        //We are finally going to do the replacement for the straight quote with the correct directional quote.
                        if (replacementChar != '\'')
                        {
                            quote.suggestedQuote = quote.suggestedQuote.Substring(0, cursor) + m.Result(replacementChar.ToString()) + quote.suggestedQuote.Substring(cursor + 1, quote.suggestedQuote.Length - cursor - 1);
                            if (j > -1)
                            {
                                L.ccrSuggestedQuote[j] = new Levenshtein.ColorCodedResult(L.ccrSuggestedQuote[j].lexeme.Replace('\'', replacementChar), L.ccrSuggestedQuote[j].colorForWord);
                            }
                            
                        }
                    }
                    j++;
                    k++;
                }
            }
            return new ColorCodingsForQuote(L.ccrUserQuote, L.ccrCaseText, L.ccrSuggestedQuote);
        }
       
        /// <summary>
        /// Labels the text by the first marker it contains. On an exception, e.g. null text, it
        /// returns a single space, which is not empty, so doLevenshteinForQuote still treats the
        /// quote as processed.
        /// </summary>
        public string getDataProvider(string text)
        {
            // Currently this is not updated, new code is used for citrus.
            try
            {
                if (text.IndexOf("scholar.google") != -1)
                {
                    return "Google Scholar";
                }
                if (text.IndexOf("telbeno.com") != -1)
                {
                    return "Telbeno.Com";
                }
                return "Parsed";
            }
            catch (Exception e)
            {
                new PhoneHQ("getDataProvider|" + e.Message, e.GetType().ToString());
            }
            return " ";
        }
        /// <summary>
        /// Turns a fetched HTML page into plain case text with page markers. A page flagged by that
        /// meta tag, or one with no &lt;CENTER&gt;, gives 'No document found.'; one containing
        /// 'PinMetaData' gives 'No unique document found.'. Pins become markers after the anchor
        /// text: with prefix "**", "[**512]text&lt;/A&gt;" becomes "text&lt;/A&gt;__PAGE512", and a
        /// "[**P3]" pin becomes __PARA3; these run before the pass that deletes every other [*n]
        /// pin. On an exception the text is returned as it stands at that point.
        /// </summary>
        public string cleanUpTelbenoText(string text, string xlink)
        {
            try
            {
                //we already downloaded, but telbeno may have not found the document we are looking for.
                if (text.IndexOf(@"<meta name=""LMO_UTP_PAGE"" content=""true"">", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    return getDocumentFindingErrorsMessage(DocumentFindingErrors.NoDocFound);
                }

                //Pin pages indicate that the document used for the search has a PinMetaData tag defined.
                if (text.IndexOf("PinMetaData", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    return getDocumentFindingErrorsMessage(DocumentFindingErrors.MultipleDocsFound);
                }

                //Strip characters to get to the body of the complete case text.
                // This also gets rid of content in the head tag and other useless things
                int n;
                if ((n = text.IndexOf("<CENTER>", StringComparison.CurrentCultureIgnoreCase)) == -1)
                {
                    return getDocumentFindingErrorsMessage(DocumentFindingErrors.NoDocFound);
                }
                string pagenum = "*";
                //As we have recently noticed, the headers in the document body no longer have 0's preceeding the numbers in the xlink.  (#0012) is no longer a valid answer.
                //  so we remove leading zeros and try again.
                for (int xlinkTry = 1; xlinkTry <= 2; xlinkTry++)
                {
                    // Finds the run of asterisks that prefixes page pins in this document, read
                    // from the H2 header after the xlink; it stays '*' if no header matches.
                    // Regex.Escape turns each space into "\ ", so the first try's replacement
                    // yields "\s*" and any whitespace run matches; the second try drops leading
                    // zeros from numbers, e.g. "007" becomes "7".
                    string xlinkPattern = "";
                    if (xlinkTry == 1)
                    {
                        xlinkPattern = Regex.Escape(xlink).Replace(" ", @"s*"); ;
                    }
                    else
                    {
                        xlinkPattern = Regex.Escape(Regex.Replace(xlink, @"(\b)0+(\d+)", "$1$2"));
                    }
                    string expr = "H2\">\\s*" + xlinkPattern + @",\s*(\*+)";
                    Match m = Regex.Match(text, expr, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        pagenum = m.Groups[1].Value;
                        break;
                    }
                }
                // Keeps text from <CENTER> on, then from just after "OPINION BY:" when that label
                // appears past position 0; a trailing reference section or signal legend is cut
                // off together with the character before it.
                text = text.Substring(n);
                int index;
                if ((index = text.IndexOf("OPINION BY:")) > 0)
                {
                    text = text.Substring(index + "OPINION BY:".Length);
                }
                // Unwraps the highlight span around the cite so its text stays in place.
                text = Regex.Replace(text, @"<SPAN style=""BACKGROUND-COLOR: yellow"" id=citrus_span><A name=citrus_cite>(.*?)</A></SPAN>","$1",RegexOptions.IgnoreCase);

                if ((index = text.IndexOf("<A id=SEGH_REFERENCES")) > 0)
                {
                    text = text.Substring(0, index - 1);
                }
                if ((index = text.IndexOf(@"<table summary=""Signal Legend")) != -1)
                {
                    text = text.Substring(0, index - 1);
                }

                //Replace all other images with the empty string
                text = Regex.Replace(text, "<IMG .*?>", "", RegexOptions.IgnoreCase);

                //Create the longer more easily identified signifier for an actual pin
                text = Regex.Replace(text, @"\[" + Regex.Escape(pagenum) + @"(\d+)\](.*?</A>)", "$2__PAGE$1", RegexOptions.IgnoreCase);

                //Create the longer more easily identified signifier for a para pin.
                text = Regex.Replace(text, @"\[" + Regex.Escape(pagenum) + @"[Pp](\d+)\](.*?</a>)", "$2__PARA$1", RegexOptions.IgnoreCase);

                //Test for pin cites that we do not want.
                text = Regex.Replace(text, @"\[\*+(\d+)\]", "");

			    //This removes a pin at the beginning of a TOA match, because there are some cases where, even with the regular expression there are rare cases where the timestamp doesn't match
                text = Regex.Replace(text, @"<A name=([0-9]*).LEdHR([0-9]*).*?</SUP>.*?</A>.*?\]", "", RegexOptions.IgnoreCase);

                //Strip all non-text  removed
                text = Regex.Replace(text, @"\n", "");

                //Strip all non-text text removed
                text = Regex.Replace(text, @"\r", "");
                
                string newline = new string('\n', 1);

                //Translating all breaks to newlines
                text = Regex.Replace(text, "<BR .*?>", newline);
                // Source CR and LF characters were stripped above, so only <BR> tags become
                // newlines.
                text = Regex.Replace(text, @"<BR */* *>", newline);
                
                //Remove all comments
                text = Regex.Replace(text, "<!--.*?-->", "");
                
                //Remove all elements with S# identifiers (Footnotes that show up at the end of the document)
                text = Regex.Replace(text, @"<SPAN class=pmtermS1 id=S1.*?>", "", RegexOptions.IgnoreCase);

                //Remove all special formatting instructions embedded in the document (Used to markup quotes and superscripts)
                text = Regex.Replace(text, @"<SUP.*?</SUP>", "", RegexOptions.IgnoreCase);

                //Remove advertisement forms embedded in certain news accesses
                text = Regex.Replace(text, "<FORM.*?</FORM>", "", RegexOptions.IgnoreCase);

                //Remove Java Scripts
                text = Regex.Replace(text, "<SCRIPT.*?</SCRIPT>", "", RegexOptions.IgnoreCase);

                //If there are no break characters in the text flanking a tag, insert a space so the words do not catenate together
                text = Regex.Replace(text, "[\u0093\\[\\'\\\";\\(\\)]<[/A-Z-a-z][^>]*?>", new MatchEvaluator(CheckQuotes.keepFirstCharacter));
                text = Regex.Replace(text, "<[/A-Z-a-z][^>]*?>[\\]\\'\\\"\u0094;\\)\\(]", new MatchEvaluator(CheckQuotes.keepLastCharacter));
                text = Regex.Replace(text, @"<[/A-Za-z][^>]*?>", " ");

                //Remove HTML entities since they cannot be displayed in this environment
                text = HttpUtility.HtmlDecode(text);
                // Entities are decoded only after every tag is gone, so a decoded '<' is not taken
                // for a tag; spaces before periods and commas are then removed, e.g. "word ."
                // becomes "word.".
                text = Regex.Replace(text, @"  *\.", ".");
                text = Regex.Replace(text, @"  *,", ",");
                // Every occurrence of this character is replaced with the section sign.
                char curlyLHSRemovedChar = Convert.ToChar(65533);
                char sectionSymbolReplacement = '§';
                text = text.Replace(curlyLHSRemovedChar, sectionSymbolReplacement);
                return text;
            }
            catch (Exception e)
            {
                new PhoneHQ("cleanUpTelbenoText|" + e.Message, e.GetType().ToString());
                return text;
            }
        }
        /// <summary>
        /// MatchEvaluator keeping only the first character of the match, e.g. '"&lt;I&gt;' becomes
        /// '"'; keepLastCharacter below keeps only the last.
        /// </summary>
        public static string keepFirstCharacter(Match m)
        {
            return m.ToString()[0] + "";
        }

        public static string keepLastCharacter(Match m)
        {
            return m.ToString()[m.Length - 1] + "";
        }

        /// <summary>
        /// Text with "document.title" is treated as a Google Scholar page, and its page links
        /// become __PAGEn markers. Otherwise text containing "telbeno.com" is handed to
        /// cleanUpTelbenoText. Anything else is reported and returns the "No document found."
        /// message.
        /// </summary>
        public string cleanUpBrowserText(string text, string xlink)
        {
            // The text is kept from "document.title" onward; page-number anchors become markers,
            // e.g. one holding 12 becomes __PAGE12, and other anchors, superscripts and simple
            // tags are removed. A null text throws inside the try and comes back null, which
            // doLevenshteinForQuote turns into 'No document found.'.
            try
            {
                int i;
                if ((i = text.IndexOf("document.title")) == -1)
                {
                    if ((i = text.IndexOf("telbeno.com")) == -1)
                    {
                        new PhoneHQ("Unknown Web Data format", "excUnknownWebDataFormat");
                        return getDocumentFindingErrorsMessage(DocumentFindingErrors.NoDocFound);
                    }
                    else
                    {
                        return cleanUpTelbenoText(text, xlink);
                    }
                }
                text = text.Substring(i);
                text = Regex.Replace(text, @"<A class=gsl_pagenum>(\d+)</A>", "__PAGE$1");
                text = Regex.Replace(text, @"<A class=gsl_pagenum2>.*?</A>", "");
                text = Regex.Replace(text, @"<A class=gsl_co_link href.*?>", "");
                text = Regex.Replace(text, @"<A href.*?>", "");
                text = Regex.Replace(text, @"<SUP>.*?</SUP>", "");
                text = text.Replace(@"<I>", "");
                text = text.Replace(@"</I>", "");
                text = text.Replace(@"<P>", "");
                text = text.Replace(@"</P>", "");
                text = text.Replace(@"</A>", "");
                return text;
            }
            catch (Exception e)
            {
                new PhoneHQ("cleanUpBrowserText|" + e.Message, e.GetType().ToString());
                return text;
            }
        }

        /// <summary>
        /// Linear search returning the first bookmark whose Name matches exactly; null when none
        /// does or when the search throws, e.g. for a null list.
        /// </summary>
        public Word.Bookmark inList(string name, List<Word.Bookmark> bmList)
        {
            try
            {
                foreach (Word.Bookmark m in bmList)
                {
                    if (m.Name == name)
                    {
                        return m;
                    }
                }
            }
            catch (Exception e)
            {
                new PhoneHQ("inList|" + e.Message, e.GetType().ToString());
            }
            return null;
        }


        /// <summary>
        /// Wires the dialog's controls to this instance. Each call adds handlers again, so it runs
        /// once per new dialog. Only direct children of the form are scanned for buttons, and those
        /// also record the last button clicked.
        /// </summary>
        public void addEventHandlersToCQD()
        {

            cqd.btnNext.Click += new System.EventHandler(btnNext_Click);
            cqd.btnChange.Click += new System.EventHandler(btnChange_Click);
            cqd.btnGetDocument.Click += new System.EventHandler(btnGetDocument_Click);
            cqd.btnUndo.Click += new System.EventHandler(btnUndo_Click);

            cqd.restartBtn.Click += new System.EventHandler(restartBtn_Click);
            foreach (Control c in cqd.Controls)
            {
                if (c.GetType().ToString().Contains("Windows.Forms.Button"))
                {
                    ((Button)c).Click += new System.EventHandler(trackLastButtonClicked);
                }
            }
            cqd.cbBxReview.SelectedIndexChanged += new System.EventHandler(restartOnSelectedIndexChanged);
            cqd.FormClosing += new FormClosingEventHandler(cqd_FormClosing);
            cqd.alteredText_txtBx.TextChanged += new System.EventHandler(alteredText_txtBx_TextChanged);
            cqd.rdBtn_Keep.CheckedChanged += new System.EventHandler(anyRadioButton_CheckedChanged);
            cqd.rdBtn_Manual.CheckedChanged += new System.EventHandler(anyRadioButton_CheckedChanged);
            cqd.rdBtn_original.CheckedChanged += new System.EventHandler(anyRadioButton_CheckedChanged);
            cqd.GotFocus += new System.EventHandler(cqd_ReselectCurrentRangeInDocument_WhenActiavted);
            cqd.Activated += new System.EventHandler(cqd_ReselectCurrentRangeInDocument_WhenActiavted);
        }

        /// <summary>
        /// Whenever the dialog gets focus or is activated, the Word selection is moved back to the
        /// current cite in cite-editing mode, or to the current quote otherwise, unless it already
        /// matches one of them. The bounds check keeps a stale index from failing.
        /// </summary>
        private void cqd_ReselectCurrentRangeInDocument_WhenActiavted(object sender, EventArgs e)
        {
            if (curr_quote_index >= 0 && curr_quote_index < quoteList.Count && cqd != null && cqd.Visible)
            {
                bool isRightSelectionNoMatterWhatItTypeIs = false;
                if (wdApp.Selection.Range == quoteList[curr_quote_index].cite.citeRange || wdApp.Selection.Range == quoteList[curr_quote_index].quoteRange)
                {
                    isRightSelectionNoMatterWhatItTypeIs = true;
                }
                if (!isRightSelectionNoMatterWhatItTypeIs)
                {
                    if (cqd.editCiteEnabled)
                    {
                        quoteList[curr_quote_index].cite.citeRange.Select();
                    }
                    else
                    {
                        quoteList[curr_quote_index].quoteRange.Select();
                    }
                }
            }
        }

        /// <summary>
        /// A change of review mode matches every quote again and restarts at the first one, with
        /// undo turned off since the stored step belongs to the old position. The instrumentation
        /// call runs on every change event, including when the selection equals the stored default.
        /// </summary>
        private void restartOnSelectedIndexChanged(object sender, EventArgs e)
        {
            //First we need to determine if the default combo-box value has changed.
            if (CheckQuoteDialog.defaultComboBoxSelection != cqd.cbBxReview.SelectedItem)
            {
                CheckQuoteDialog.defaultComboBoxSelection = cqd.cbBxReview.SelectedItem;
                cqd.btnUndo.Enabled = false;
                
                updateCCCListAndDoLevForAllQuotes();
                setCQDStartState();
            }
            lmoI.SendTelbenoInstrumentationData("Check Quotes", "Review Selection Change", cqd.cbBxReview.SelectedText);
        }

        private void trackLastButtonClicked(object sender, EventArgs e)
        {
            cqd.lastButtonClicked = sender.ToString();
        }

        /// <summary>
        /// Closing the dialog ends the ShowDialog call in performQuoteChecking, which then carries
        /// on from there.
        /// </summary>
        private void restartBtn_Click(object sender, EventArgs e)
        {
            cqd.Close();
            cqd.Dispose();
            new CheckQuotes(oDoc);
        }

        /// <summary>
        /// Puts the selection back where it was before the check; a failure is reported and does
        /// not stop the dialog from closing.
        /// </summary>
        private void cqd_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                wdApp.Selection.SetRange(selectionLocationBeforeQuoteCheck.Start, selectionLocationBeforeQuoteCheck.End);
                lmoI.SendTelbenoInstrumentationData("Check Quotes", "Close Form", "Close Form");
            }
            catch (Exception ex)
            {
                new PhoneHQ("cqd_FormClosing|" + ex.Message, ex.GetType().ToString());
            }
        }

        /// <summary>
        /// Moves on without changing the document. In cite-editing mode it hides the mismatch
        /// message and sets didCiteCheck so goToNextQuote does not stop on this cite again. The
        /// stored undo step has null text, so Undo only returns to this quote and redraws it.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            previousChangeWasACite = false;
            if (cqd.editCiteEnabled)
            {
                cqd.showCitationDoesNotMatchError(false);
                didCiteCheck = true;
                previousChangeWasACite = true;
            }

            cqd.btnUndo.Enabled = true;
            this.previousCiteOrQuote = new QuoteReconstruct(-1, -1, null, null, null, null);
            this.previousCiteIndex = curr_quote_index;
            goToNextQuote();
            string buttonpressed = "";
            if (cqd.rdBtn_Keep.Checked)
            {
                buttonpressed = "Keep and mark";
            }
            if (cqd.rdBtn_original.Checked)
            {
                buttonpressed = "Original";
            }
            if (cqd.rdBtn_Manual.Checked)
            {
                buttonpressed = "Manual";
            }
            lmoI.SendTelbenoInstrumentationData("Check Quotes", "Keep", "Suggestion button : " + buttonpressed);
        }

        /// <summary>
        /// In cite mode the selected suggestion replaces the cite, a document macro runs with all
        /// 30 of its optional arguments missing, the cite is hidden, the cursor goes to the quote
        /// start and later cites are updated. In quote mode the text box content, with '¬' turned
        /// back into Word's graphic hyphen, replaces the quote, which is then matched again. Both
        /// store an undo step first and then move to the next quote.
        /// </summary>
        private void btnChange_Click(object sender, EventArgs e)
        {
            try
            {
                if (cqd.editCiteEnabled)
                {
                    Word.Range cr = quoteList[curr_quote_index].cite.citeRange;
                    this.previousCiteOrQuote = new QuoteReconstruct(cr.Start, cr.End, cr.Text, null, null, quoteList[curr_quote_index].cite.suggestedCites);
                    quoteList[curr_quote_index].cite.setWordCite(wdApp, cqd.lstBx_suggestions.SelectedItem.ToString());
                    oDoc.Application.Run("Citrus.thisDocument.StartC", ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                    quoteList[curr_quote_index].cite.showWordCite(wdApp, false);
                    wdApp.Selection.SetRange(quoteList[curr_quote_index].quoteRange.Start, quoteList[curr_quote_index].quoteRange.Start);
                    cqd.showCitationDoesNotMatchError(false);
                    didCiteCheck = true;
                    previousChangeWasACite = true;
                    updateCitesStartingAtIndex(curr_quote_index);
                }
                else
                {
                    Word.Range qloc = quoteList[curr_quote_index].quoteRange;
                    this.previousCiteOrQuote = new QuoteReconstruct(qloc.Start, qloc.End, qloc.Text, quoteList[curr_quote_index].suggestedQuote, quoteList[curr_quote_index].caseTextForQuote, null);
                    quoteList[curr_quote_index].setWordQuote(wdApp, putBackSpecialCharEquivFromMSWord(cqd.alteredText_txtBx.Text));
                    ColorCodingsForQuote tmpCCR;
                    doLevenshteinForQuote(quoteList[curr_quote_index],out tmpCCR);
                    previousChangeWasACite = false;
                }
                this.previousCiteIndex = curr_quote_index;
                cqd.btnUndo.Enabled = true;
                goToNextQuote();
                string buttonpressed = "";
                if (cqd.rdBtn_Keep.Checked)
                {
                    buttonpressed = "Keep and mark";
                }
                if (cqd.rdBtn_original.Checked)
                {
                    buttonpressed = "Original";
                }
                if (cqd.rdBtn_Manual.Checked)
                {
                    buttonpressed = "Manual";
                }
                lmoI.SendTelbenoInstrumentationData("Check Quotes", "Change", "Suggestion button : " + buttonpressed);
            }
            catch (Exception ex)
            {
                new PhoneHQ("btnChange_Click|" + ex.Message, ex.GetType().ToString());
            }
        }

        /// <summary>
        /// CheckedChanged fires for the button being cleared as well as the one being set, so the
        /// cleared one returns at once and each switch is handled once. Keep shows the suggestion,
        /// Manual the editable text and Original the case excerpt, coloured only for a mismatching
        /// quote with a usable document. Keep and Original turn Change off when the full case text
        /// is a sentinel; Manual always turns it on.
        /// </summary>
        public void anyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!((RadioButton)sender).Checked)
                {
                    return;
                }

                // Disable scrollable viewing for the text box.
                if (cqd.rdBtn_Keep.Checked)
                {
                    cqd.alteredText_txtBx.ReadOnly = true;
                    if (quoteList[curr_quote_index].isInvalidQuoteByComparison(false) == false || isADocumentFindingErrorMessage(quoteList[curr_quote_index].fullCaseText))
                    {
                        cqd.alteredText_txtBx.Text = cqd.suggestedQuoteTextForTextBox;
                        cqd.btnChange.Enabled = !isADocumentFindingErrorMessage(quoteList[curr_quote_index].fullCaseText);
                    }
                    else
                    {
                        cqd.btnChange.Enabled = true;
                        colorCodeStringInTxtBxWithBold(cqd.alteredText_txtBx, cqd.suggestedQuoteTextForTextBox, cccList[curr_quote_index].ccrSuggest);
                    }
                    lmoI.SendTelbenoInstrumentationData("Check Quotes", "Radio Button Checked Changed", "Keep and mark");
                }
                else if (cqd.rdBtn_Manual.Checked)
                {
                    cqd.alteredText_txtBx.ReadOnly = false;
                    cqd.alteredText_txtBx.Text = cqd.manuallyEditableTextForTextBox;
                    cqd.btnChange.Enabled = true;
                    lmoI.SendTelbenoInstrumentationData("Check Quotes", "Radio Button Checked Changed", "Manual");
                }
                else if (cqd.rdBtn_original.Checked)
                {
                    cqd.alteredText_txtBx.ReadOnly = true;
                    if (isADocumentFindingErrorMessage(cqd.caseTextForTextBox))
                    {
                        cqd.btnChange.Enabled = !isADocumentFindingErrorMessage(quoteList[curr_quote_index].fullCaseText);
                        cqd.alteredText_txtBx.Text = cqd.caseTextForTextBox;
                    }
                    else if (quoteList[curr_quote_index].isInvalidQuoteByComparison(false) == false)
                    {
                        cqd.alteredText_txtBx.Clear();
                        cqd.alteredText_txtBx.SelectionColor = CheckQuoteDialog.GREEN;

                        //This is a palpably hacky way to give the input source displayed by the text box scrollable qualities.
                        //We just replace the text in the documentation
                        cqd.alteredText_txtBx.SelectedText = cqd.caseTextForTextBox;
                    }
                    else
                    {
                        cqd.btnChange.Enabled = true;
                        colorCodeStringInTxtBxWithBold(cqd.alteredText_txtBx, cqd.caseTextForTextBox, cccList[curr_quote_index].ccrCaseText);
                    }
                    lmoI.SendTelbenoInstrumentationData("Check Quotes", "Radio Button Checked Changed", "Original");
                }
                cqd.Refresh();
            }
            catch (Exception ex)
            {
                new PhoneHQ("anyRadioButton_CheckedChanged|" + ex.Message, ex.GetType().ToString());
            }
        }

        /// <summary>
        /// Saves typing only while Manual is selected, so switching to another view and back
        /// restores it, and text set by the other views is not saved.
        /// </summary>
        private void alteredText_txtBx_TextChanged(object sender, EventArgs e)
        {
            if (cqd.rdBtn_Manual.Checked)
            {
                cqd.manuallyEditableTextForTextBox = cqd.alteredText_txtBx.Text;
            }
        }

        /// <summary>
        /// Restores the state before the last Next or Change. For a cite it calls Word's undo until
        /// the selection spans the stored positions and the text there equals the stored text, then
        /// restores the cite's fields with a red status and moves on; for a quote it undoes until
        /// the stored text reappears, restores the quote's fields and redraws. Undo is then
        /// disabled, so one step at most can be undone.
        /// </summary>
        private void btnUndo_Click(object sender, EventArgs e)
        {
            VBAMacros xDoHelper = new VBAMacros(oDoc);
            this.setCQDTitleAndCurrCiteIndex(this.previousCiteIndex);
            cqd.showCitationDoesNotMatchError(false);
            if (this.previousCiteOrQuote.originalText != null)
            {
                if (previousChangeWasACite)
                {
                    //Select the word cite to be manipulated and replace it with its original value
                    while (wdApp.Selection.Range.Start != this.previousCiteOrQuote.start || wdApp.Selection.Range.End != this.previousCiteOrQuote.end
                        || oDoc.Range(this.previousCiteOrQuote.start, this.previousCiteOrQuote.end).Text != this.previousCiteOrQuote.originalText)
                    {
                        xDoHelper.EditUndo();
                    }
                    quoteList[this.previousCiteIndex].cite.citeRange = oDoc.Range(this.previousCiteOrQuote.start, this.previousCiteOrQuote.end);
                    quoteList[this.previousCiteIndex].cite.setStatus(System.Drawing.Color.Red);
                    quoteList[this.previousCiteIndex].cite.originalCite = this.previousCiteOrQuote.originalText;
                    quoteList[this.previousCiteIndex].cite.suggestedCites = this.previousCiteOrQuote.originalSuggestedCites;
                    didCiteCheck = false;
                    goToNextQuote();
                }
                else
                {
                    //Select the word quote to be manipulated
                    while (oDoc.Range(this.previousCiteOrQuote.start, this.previousCiteOrQuote.end).Text != this.previousCiteOrQuote.originalText)
                    {
                        xDoHelper.EditUndo();
                    }
                    quoteList[this.previousCiteIndex].userQuote = this.previousCiteOrQuote.originalText;
                    quoteList[this.previousCiteIndex].suggestedQuote = this.previousCiteOrQuote.originalSuggText;
                    quoteList[this.previousCiteIndex].caseTextForQuote = this.previousCiteOrQuote.originalCaseText;
                    quoteList[this.previousCiteIndex].quoteRange = oDoc.Range(this.previousCiteOrQuote.start, this.previousCiteOrQuote.end);
                    updateCheckQuotesDialog();
                }
            }
            else
            {
                //One time undo clicked
                updateCheckQuotesDialog();
            }
            cqd.btnUndo.Enabled = false;
            lmoI.SendTelbenoInstrumentationData("Check Quotes", "Undo", "Undo");
        }

        /// <summary>
        /// Keeps the 1-based number shown in the title and the 0-based index in step, e.g. index 0
        /// shows as 1.
        /// </summary>
        private void setCQDTitleAndCurrCiteIndex(int i)
        {
            cqd.currNumber = i + 1;
            curr_quote_index = i;
            cqd.updateTitleAndQuotationLabel();
        }

        private void decrementCQDTitleAndCurrCiteIndex()
        {
            cqd.currNumber--;
            curr_quote_index--;
            cqd.updateTitleAndQuotationLabel();
        }

        private void incrementCQDTitleAndCurrCiteIndex()
        {
            cqd.currNumber++;
            curr_quote_index++;
            cqd.updateTitleAndQuotationLabel();
        }

        /// <summary>
        /// Shows the next quote. A not-yet-handled invalid cite is shown first and the index stays.
        /// Otherwise, in 'Conflicting quotes only' mode, quotes are passed over while they match or
        /// differ only in whitespace, which the whitespace check corrects in the document as it
        /// goes, stopping at a real mismatch or an invalid cite; other modes take the next quote.
        /// With no quote left the dialog closes and the completion message appears.
        /// </summary>
        private void goToNextQuote()
        {
            bool allQuotesErrored = false, updateQuotesbool = false;
            //First we clear all the boxes and set their text to empty to remove background colors.
            cqd.clearTextBoxes(false);
            //We check if our current quote is erroneous because it's Cite is bad
            try
            {
                if (quoteList[curr_quote_index].cite.isInvalidCiteBasedOnStatusBrush() && !didCiteCheck)
                {
                    setupCQDForImproperCitation();

                }
                else
                {
                    //Iterating through List
                    if (curr_quote_index + 1 < quoteList.Count)
                    {
                        //only go through the loop when conflicting quotes only is in the cbRevew box.
                        if (cqd.cbBxReview.SelectedItem.ToString().Equals("Conflicting quotes only"))
                        {
                            //This loops goes until it either finds a False Positive or reaches the end of the list.
                            bool keepSkipping = true;
                            // if quoteList count is less than one just don't do it
                            if (quoteList.Count < 1)
                            {
                                return;
                            }
                            // Example with four quotes, starting at 0: if quote 1 matches and
                            // quote 2 conflicts, the loop passes 1 and stops at 2. If every later
                            // quote matches, the index reaches 3, the next pass finds nothing
                            // after it, and the dialog closes.
                            while (curr_quote_index < quoteList.Count && keepSkipping)
                            {
                                if (curr_quote_index + 1 >= quoteList.Count)
                                {
                                    allQuotesErrored = true;
                                    break;
                                }
                                incrementCQDTitleAndCurrCiteIndex();
                                //String has changed with new Levenshtein distance
                                if (quoteList[curr_quote_index].isInvalidQuoteByComparison(false) == true)
                                {
                                    keepSkipping = checkWhitespaceOnlyDiffReportIfDifferences();
                                    if (keepSkipping == false)
                                    {
                                        updateQuotesbool = true;
                                        break;
                                    }
                                }

                                if (quoteList[curr_quote_index].cite.isInvalidCiteBasedOnStatusBrush())
                                {
                                    this.setupCQDForImproperCitation();
                                    //We bool to false to exit out of the look because this is an improper citation
                                    updateQuotesbool = false;
                                    break;
                                }
                                // This is the breakout case
                                updateQuotesbool = true;
                            }
                        }
                        else
                        {
                            incrementCQDTitleAndCurrCiteIndex();
                            updateQuotesbool = true;
                        }
                    }
                    else
                    {
                        allQuotesErrored = true;
                    }
                    //This is the highest possible ranked item.
                    if (allQuotesErrored)
                    {
                        //We have no more quotes currently just close this out
                        cqd.GotFocus -= new EventHandler(cqd_ReselectCurrentRangeInDocument_WhenActiavted);
                        // The reselect handlers are removed before Close so the closing dialog
                        // does not move the Word selection; a new delegate for the same method and
                        // instance compares equal, so -= removes the one added earlier. DoEvents
                        // lets the close finish before the message box appears.
                        cqd.Activated -= new EventHandler(cqd_ReselectCurrentRangeInDocument_WhenActiavted);
                        cqd.Close();
                        Application.DoEvents();
                        BlueInformationMessageBox.Show_QuotationCheckCompleteBox();
                    }
                    else if (updateQuotesbool)
                    {

                        //If the string is not an improper citation, but valid string (e.g. returns true, it doesnt matter what that bool is)
                        this.updateCheckQuotesDialog();
                    }
                    didCiteCheck = false;
                }
            }
            catch (Exception e)
            {
                new PhoneHQ("goToNextQuote|" + e.Message, e.GetType().ToString());
            }
        }

        //This is a wrapper for checkWhitespaceOnlyDiffSuggReportIfDifferences
        private bool checkWhitespaceOnlyDiffReportIfDifferences()
        {
            //Test to see if the Word Text includes N+ whitespaces, and this can be corrected by removing the whitespaces between the characters
            if (!quoteList[curr_quote_index].isInvalidQuoteByComparison(true))
            {
                // When the comparison with true reports no difference, the suggested quote, with
                // '¬' restored to Word's graphic hyphen, is written into the document and true is
                // returned, so callers that only display a quote can change the document.
                quoteList[curr_quote_index].setWordQuote(wdApp, putBackSpecialCharEquivFromMSWord(quoteList[curr_quote_index].suggestedQuote));
                return true;
            }
            return false;
        }


        /// <summary>
        /// Shows the citation mismatch view: the suggestions fill the list with the first selected,
        /// and the quote is shown wrapped in the marks found around it in the document, or straight
        /// double quotes where the neighbouring character is not a double mark, plus a trailing
        /// space. Example: “abc” in the document shows as “abc” followed by a space.
        /// </summary>
        private void setupCQDForImproperCitation()
        {
            try
            {
                cqd.clearTextBoxes(true);
                cqd.showCitationDoesNotMatchError(true);
                foreach (string tempc in quoteList[curr_quote_index].cite.suggestedCites)
                {
                    cqd.lstBx_suggestions.Items.Add(tempc);
                }
                cqd.lstBx_suggestions.SelectedIndex = 0;
                string tmpText = quoteList[curr_quote_index].userQuote;
                if (quoteList[curr_quote_index].quoteRange.Start - 1 > 0)
                {
                    Word.Range newrange = quoteList[curr_quote_index].quoteRange.Duplicate;
                    newrange.Start--;
                    if (Levenshtein.is_double_quote(newrange.Text[0]))
                    {
                        tmpText = newrange.Text[0] + tmpText;
                    }
                    else
                    {
                        tmpText = "\"" + tmpText;
                    }
                    newrange.End++;
                    if (Levenshtein.is_double_quote(newrange.Text[newrange.Text.Length - 1]))
                    {
                        tmpText = tmpText + newrange.Text[newrange.Text.Length - 1];
                    }
                    else
                    {
                        tmpText = tmpText + '\"';
                    }

                }
                tmpText = tmpText + ' ';
                cqd.setTopTextBoxWithQuoteAndCite(tmpText, quoteList[curr_quote_index].cite.originalCite);
                quoteList[curr_quote_index].cite.showWordCite(wdApp, false);
                cqd.Visible = true;
                cqd.BringToFront();
                cqd.previous_size = cqd.Size;
            }
            catch (Exception e)
            {
                new PhoneHQ("setupCQDForImproperCitation|" + e.Message, e.GetType().ToString());
            }
        }

        /// <summary>
        /// Redraws the dialog for the current quote. If the whitespace check does not fix the
        /// quote, the texts are set with suggestions; if it does, the quote was just corrected in
        /// the document, so the texts show the correct-quotation wording and the buttons are
        /// disabled. A sentinel in the case text also disables them, and the quote is then shown in
        /// Word.
        /// </summary>
        private void updateCheckQuotesDialog()
        {
            try
            {
                cqd.clearTextBoxes(true);
                cqd.enableAllRadioButtonsAndChangeButton();
                //Normal Case where the string doesn't have the superfluous whitespaces issue
                if (!checkWhitespaceOnlyDiffReportIfDifferences())
                {
                    setAllCQDTexts(quoteList[curr_quote_index], true);
                }
                //Superfluous whitespaces error.
                else
                {
                    cqd.disableAllRadioButtonsAndChangeButton();
                    setAllCQDTexts(quoteList[curr_quote_index], false);
                }
                // Do all accesses of the list as it pertains to text and stuff above this line.  below this is control stuffs.
                if (isADocumentFindingErrorMessage(cqd.caseTextForTextBox))
                {
                    cqd.disableAllRadioButtonsAndChangeButton();
                }
                quoteList[curr_quote_index].showWordQuote(wdApp, false);

                cqd.Visible = true;
                cqd.BringToFront();
            }
            catch (Exception e)
            {
                new PhoneHQ("updateCheckQuotesDialog|" + e.Message, e.GetType().ToString());
            }
        }

        /// <summary>
        /// Resets to the first quote and stores the document's hash on the dialog type. In
        /// 'Conflicting quotes only' mode a matching first quote is passed over through
        /// goToNextQuote, which can close the dialog straight away if nothing conflicts; otherwise
        /// the first quote is drawn.
        /// </summary>
        private void setCQDStartState()
        {
            CustomComponents.CheckQuoteDialog.HashCodeAssociatedWithOpenDoc = oDoc.GetHashCode();
            curr_quote_index = 0;
            this.previousCiteIndex = 0;
            cqd.setTitleStartNumberAndMaxAmount(1, quoteList.Count);
            didCiteCheck = false;
            //then we test for it to see if we can bump to the next off a bad default start state
            if (cqd.cbBxReview.SelectedItem.ToString().Equals("Conflicting quotes only"))
            {
                if (!quoteList[curr_quote_index].isInvalidQuoteByComparison(false))
                {
                    goToNextQuote();
                    
                }
                else
                {
                    updateCheckQuotesDialog();
                }
            }
            else
            {
                updateCheckQuotesDialog();
            }
        }

        /// <summary>
        /// Picks the texts for the three views. With isInvalid false the suggestion and case text
        /// read 'Correct quotation (No suggestions)'. The first matching case then wins: a sentinel
        /// in the full case text, the suggestion or the excerpt is copied across; empty full text
        /// or an excerpt of two characters or fewer gives 'No document found.'; an empty suggestion
        /// gives '(No suggestions)'; otherwise jurisdiction formatting runs.
        /// </summary>
        private void setAllCQDTexts(Quotation currentQuote, bool isInvalid)
        {
            string textFromUserDoc = replaceMSWordSpecChar(currentQuote.userQuote, false);
            //This is the logic forward of the development; we save all three so if you switch between them they don't change.
            string suggestedQuoteFromLMO = "Correct quotation (No suggestions)";
            string caseTextFromLMO = "Correct quotation (No suggestions)";
            if (isInvalid)
            {
                suggestedQuoteFromLMO = replaceMSWordSpecChar(currentQuote.suggestedQuote, false);
                caseTextFromLMO = currentQuote.caseTextForQuote;
            }
            cqd.textFromUserDocForTextBox = textFromUserDoc;
            if (isADocumentFindingErrorMessage(currentQuote.fullCaseText))
            {
                suggestedQuoteFromLMO = (currentQuote.fullCaseText);
                caseTextFromLMO = (currentQuote.fullCaseText);
                textFromUserDoc = suggestedQuoteFromLMO;
            }
            else if (isADocumentFindingErrorMessage(suggestedQuoteFromLMO))
            {
                caseTextFromLMO = suggestedQuoteFromLMO;
                textFromUserDoc = suggestedQuoteFromLMO;
            }
            else if (isADocumentFindingErrorMessage(currentQuote.caseTextForQuote))
            {
                suggestedQuoteFromLMO = caseTextFromLMO;
                textFromUserDoc = suggestedQuoteFromLMO;
            }
            else if (String.IsNullOrWhiteSpace(currentQuote.fullCaseText))
            {
                suggestedQuoteFromLMO = getDocumentFindingErrorsMessage(DocumentFindingErrors.NoDocFound);
                caseTextFromLMO = getDocumentFindingErrorsMessage(DocumentFindingErrors.NoDocFound);
            }
            else if (String.IsNullOrWhiteSpace(caseTextFromLMO) || caseTextFromLMO.Length <= 2)
            {
                caseTextFromLMO = getDocumentFindingErrorsMessage(DocumentFindingErrors.NoDocFound);
                suggestedQuoteFromLMO = getDocumentFindingErrorsMessage(DocumentFindingErrors.NoDocFound);
                cqd.manuallyEditableTextForTextBox = textFromUserDoc;
            }
            else if (String.IsNullOrWhiteSpace(suggestedQuoteFromLMO))
            {
                suggestedQuoteFromLMO = getDocumentFindingErrorsMessage(DocumentFindingErrors.NoSuggestion);
                caseTextFromLMO = suggestedQuoteFromLMO;
            }
            else
            {
                applyJurisdictionSpecificFormattingIfNecessary(ref suggestedQuoteFromLMO, ref caseTextFromLMO, currentQuote);
            }
            // Manual mode starts from the case excerpt, which replaces the value set in the
            // short-excerpt branch above.
            cqd.caseTextForTextBox = caseTextFromLMO;
            cqd.manuallyEditableTextForTextBox = cqd.caseTextForTextBox;
            cqd.suggestedQuoteTextForTextBox = suggestedQuoteFromLMO;

            //If the fullCaseText does not exist, we know we either don't have anything or the page doesn't exist, and if the suggestions aren't empty, we know that we found a suggestion that was incorrect.
            if (isADocumentFindingErrorMessage(currentQuote.fullCaseText) || isADocumentFindingErrorMessage(suggestedQuoteFromLMO))
            {
                cqd.originalQuote_txtBx.Text = cqd.textFromUserDocForTextBox;
            }
            else if (quoteList[curr_quote_index].isInvalidQuoteByComparison(false) == false)
            {
                cqd.originalQuote_txtBx.AutoScrollOffset = new Point(0, 0);
                cqd.originalQuote_txtBx.Clear();

                //This is a palpably hacky way to give the input source displayed by the text box scrollable qualities.
                //We just replace the text in the documentation
                cqd.originalQuote_txtBx.Text = cqd.textFromUserDocForTextBox;
            }
            else
            {
                colorCodeStringInTxtBxWithBold(cqd.originalQuote_txtBx, cqd.textFromUserDocForTextBox, cccList[curr_quote_index].ccrUser);
            }
            // Setting Checked does not raise CheckedChanged when the button is already checked, so
            // the handler is also called directly to make sure the Original view is drawn.
            cqd.rdBtn_original.Checked = true;
            anyRadioButton_CheckedChanged(cqd.rdBtn_original, null);
        }


        /// <summary>
        /// One-element list holding the whole string as a single red lexeme.
        /// </summary>
        private List<Levenshtein.ColorCodedResult> createAFullRedListWithString(string p)
        {
            return new List<Levenshtein.ColorCodedResult>() { new Levenshtein.ColorCodedResult(p, Levenshtein.Colors.RED) };
        }

        /// <summary>
        /// Applies only to block quotes when the open document's jurisdiction is one particular
        /// name: double marks inside become straight apostrophes, and curly double marks are added
        /// at either end where the quote in the document lacks one, with matching green lexemes in
        /// the colour lists. Example: He said "no", with no marks around it in the document,
        /// becomes “He said 'no'”.
        /// </summary>
        private void applyJurisdictionSpecificFormattingIfNecessary(ref string suggestedQuoteFromLMO, ref string caseTextFromLMO, Quotation currQuote)
        {
            string name = managedCiteWorker.getJurisdictionOfOpenDocument(wdApp);
            if (name == "New York" && currQuote.quoteType == Quotation.QuoteType.BlockQuote)
            {
                //WARNING: The scope of the replacement of the quotes are bubbled up to the cci.
                List<Levenshtein.ColorCodedResult> suggestionCCRList = cccList[curr_quote_index].ccrSuggest;
                List<Levenshtein.ColorCodedResult> caseTextCCRList = cccList[curr_quote_index].ccrCaseText;
                foreach (char c in Levenshtein.ARRAY_OF_DOUBLE_QUOTE_CHARS)
                {
                    caseTextFromLMO = caseTextFromLMO.Replace(c, '\'');
                    suggestedQuoteFromLMO = suggestedQuoteFromLMO.Replace(c, '\'');
                    suggestionCCRList = lev.replaceCharInCCRListAndMarkGreen(suggestionCCRList,c,'\'');
                    caseTextCCRList = lev.replaceCharInCCRListAndMarkGreen(caseTextCCRList,c,'\'');
                }

                //First test to see if a starting doublequote is required
                if (!Levenshtein.is_double_quote(currQuote.quoteRange.Text[0]))
                {
                    suggestedQuoteFromLMO = '“' + suggestedQuoteFromLMO;
                    caseTextFromLMO = '“' + caseTextFromLMO;
                    suggestionCCRList.Insert(0, new Levenshtein.ColorCodedResult(('“').ToString(), Levenshtein.Colors.GREEN));
                    caseTextCCRList.Insert(0, new Levenshtein.ColorCodedResult(('“').ToString(), Levenshtein.Colors.GREEN));
                }
                //Second test to see if an ending doublequote is required
                if (!Levenshtein.is_double_quote(currQuote.quoteRange.Text[currQuote.quoteRange.Text.Length - 1]))
                {
                    suggestedQuoteFromLMO = suggestedQuoteFromLMO + '”';
                    caseTextFromLMO = caseTextFromLMO + '”';
                    suggestionCCRList.Add(new Levenshtein.ColorCodedResult(('”').ToString(), Levenshtein.Colors.GREEN));
                    caseTextCCRList.Add(new Levenshtein.ColorCodedResult(('”').ToString(), Levenshtein.Colors.GREEN));
                }
            }
        }

        /// <summary>
        /// With replaceWithNullCharacters false, Word's graphic hyphen character becomes a visible
        /// '¬' for the text boxes; with true it is removed. putBackSpecialCharEquivFromMSWord
        /// reverses the display form, so a '¬' typed by the user also turns into that character.
        /// </summary>
        private string replaceMSWordSpecChar(string theText, bool replaceWithNullCharacters)
        {
            char MSWordSpecChar = PsychCite.GRAPHIC_HYPHEN;
            string retText = theText;
            if (!replaceWithNullCharacters)
            {
                char SpecCharGraphic = '¬';
                retText = theText.Replace(MSWordSpecChar, SpecCharGraphic);
            }
            else
            {
                retText = theText.Replace(MSWordSpecChar.ToString(), "");
            }
            return retText;
        }
        private string putBackSpecialCharEquivFromMSWord(string theText)
        {
            char MSWordSpecChar = PsychCite.GRAPHIC_HYPHEN;
            char SpecCharGraphic = '¬';
            return theText.Replace(SpecCharGraphic, MSWordSpecChar);
        }

        /// <summary>
        /// Rebuilds the box from theText guided by the lexemes: each trimmed lexeme is found from
        /// the current position, everything from there to the lexeme's end is appended, and the
        /// appended span gets the lexeme's colour, bold for red or green. The first non-black
        /// lexeme is scrolled to. Example: theText "a  b" with "a" black and "b" red appends "a"
        /// plainly, then "  b" in bold red.
        /// </summary>
        private void colorCodeStringInTxtBxWithBold(RichTextBox rtb, string theText, List<Levenshtein.ColorCodedResult> theColorListForText)
        {
            rtb.AutoScrollOffset = new Point(0, 0);
            try
            {
                int scrollToWithin = -1;
                Font fBold = new Font(rtb.Font.Name, rtb.Font.SizeInPoints, FontStyle.Bold);
                rtb.Clear();
                int pointInThrough = 0;
                //first we look through matches and determine which quote should be scrolled to.
                for (int j = 0; j < theColorListForText.Count; j++)
                {
                    if (theColorListForText[j].colorForWord != Levenshtein.Colors.BLACK)
                    {
                        scrollToWithin = j;
                        break;
                    }
                }
		        // we already loop through incrementally, the variable pointInThrough of the pointer while color-coding
                for (int i = 0; i < theColorListForText.Count; i++)
                {
                    Levenshtein.ColorCodedResult oneRes = theColorListForText[i];
                    if (pointInThrough >= theText.Length)
                    {
                        return;
                    }
                    string text = oneRes.lexeme.Trim();
                    if (text == "")
                    {
                        continue;
                    }
                    int writtenFrom = rtb.TextLength;
                    int newTranslationPoint = theText.IndexOf(text, pointInThrough);
                    bool shouldSelectText = false;
                    int lengthToAdd = 0;
		            // Test to see regular text was selected
                    if (newTranslationPoint != -1)
                    {
                        rtb.SelectedText = theText.Substring(pointInThrough, newTranslationPoint - pointInThrough + text.Length);
                        shouldSelectText = true;
                        lengthToAdd = text.Length;
                    }
                    else if (Levenshtein.is_ellipsis(text, 0) >= 3)
                    {
                        // Test to see if we are hitting more than a single ellipsis (problems with ellipsis because it is prefixed by an indeterminate number of spaces)
                        int tmpCounter = pointInThrough;
                        // An ellipsis lexeme may be preceded by spaces in theText, so whitespace
                        // is skipped and the next five characters tested; on success the span up
                        // to them is appended. A lexeme found neither way appends nothing and the
                        // position does not move.
                        while (char.IsWhiteSpace(theText[tmpCounter]))
                        {
                            tmpCounter++;
                        }
                        if ((tmpCounter + 5) <= theText.Length && Levenshtein.is_ellipsis(theText.Substring(tmpCounter, 5), 0) >= 3)
                        {
                            rtb.SelectedText = theText.Substring(pointInThrough, tmpCounter - pointInThrough + 5);
                            shouldSelectText = true;
                            newTranslationPoint = tmpCounter;
                            lengthToAdd = 5;
                        }
                    }
                    // Mono's RichTextBox drops a colour set at the caret, so the text is
                    // coloured once it is written.
                    rtb.Select(writtenFrom, rtb.TextLength - writtenFrom);
                    switch (oneRes.colorForWord)
                    {
                        case Levenshtein.Colors.RED:
                            rtb.SelectionFont = fBold;
                            rtb.SelectionColor = CheckQuoteDialog.RED;
                            break;
                        case Levenshtein.Colors.GREEN:
                            rtb.SelectionFont = fBold;
                            rtb.SelectionColor = CheckQuoteDialog.GREEN;
                            break;
                        case Levenshtein.Colors.BLACK:
                        default:
                            rtb.SelectionColor = rtb.ForeColor;
                            rtb.SelectionFont = rtb.Font;
                            break;
                    }
                    rtb.Select(rtb.TextLength, 0);
                    if (shouldSelectText)
                    {
                        if (i == scrollToWithin)
                        {
                            rtb.ScrollToCaret();
                        }
                        pointInThrough = newTranslationPoint + lengthToAdd;
                    }
                }
                cqd.Refresh();
            }
            catch (Exception e)
            {
                new PhoneHQ("colorCodeStringInTxtBx|" + e.Message, e.GetType().ToString());
            }
        }

        /// <summary>
        /// Lower-cases both strings with the current culture before comparing; a null argument
        /// throws NullReferenceException.
        /// </summary>
        public static bool StringsEqualsIgnoreCase(string string1, string string2)
        {
            return string1.ToLower().Equals(string2.ToLower());
        }

        /// <summary>
        /// Trims the case excerpt toward the suggestion: up to five leading tokens are blanked
        /// until one equals the suggestion's first token once non-word characters are removed and
        /// case ignored, and the same runs from the end with its last token. A suggestion starting
        /// with '[' or ending with ']' stops that side at once. Example: "of the court held that"
        /// with a suggestion starting "held" blanks "of", "the" and "court".
        /// </summary>
        [Obsolete("Not used anymore")]
        public string cleanUpCaseText(string caseTextFromLMO)
        {
            try
            {
                string[] caseTextTokens = caseTextFromLMO.Split(new char[] { ' ' });
                string[] suggStringTokens = cqd.suggestedQuoteTextForTextBox.Split(new char[] { ' ' });
                string ctest = "";
                //We start with a space character
                for (int i = 0; i < 5 && i < caseTextTokens.Length; i++)
                {
                    //If the first character is [ or we find a match, stop out on this first test
                    if (suggStringTokens[0].Trim().StartsWith("[") || StringsEqualsIgnoreCase(Regex.Replace(caseTextTokens[i], @"\W", ""), Regex.Replace(suggStringTokens[0], @"\W", "")))
                    {
                        break;
                    }
                    caseTextTokens[i] = "";
                }
                for (int i = caseTextTokens.Length - 1; i >= caseTextTokens.Length - 5; i--)
                {
                    if (suggStringTokens[suggStringTokens.Length - 1].Trim().EndsWith("]") || StringsEqualsIgnoreCase(Regex.Replace(caseTextTokens[i], @"\W", ""), Regex.Replace(suggStringTokens[suggStringTokens.Length - 1], @"\W", "")))
                    {
                        break;
                    }
                    caseTextTokens[i] = "";
                }
                for (int j = 0; j < caseTextTokens.Length; j++)
                {
                    ctest = ctest + caseTextTokens[j] + ' ';
                }
                return ctest.Trim();
            }
            catch (Exception e)
            {
                new PhoneHQ("cleanUpCaseText|" + e.Message, e.GetType().ToString());
                return caseTextFromLMO;
            }
        }
    }
}
