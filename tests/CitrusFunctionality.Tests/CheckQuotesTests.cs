/*
 * Tests Check Quotes and the parts it rests on against in-memory documents whose cites to Roe v.
 * Wade are managed ones: a bookmark plus a variable of the same name holding tagged data, with a
 * case-law service over the cases folder registered in Word. One test drives the whole check
 * through its dialog with a Dialogs handler and then checks the rewritten paragraph. Others only
 * build the quote list, or call Levenshtein.find_match on one fixed case sentence. The rest make
 * Citation objects from tagged strings and test their page suggestions, their private update and a
 * binary serialisation round trip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CaseLaw;
using CustomComponents;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace CitrusFunctionality.Tests
{
    public class CheckQuotesTests
    {
        /// <summary>
        /// CodeBase is a URI, so Uri.LocalPath turns it into a path, and the cases folder is looked
        /// for beside the test assembly.
        /// </summary>
        static readonly string Cases = Path.Combine(Path.GetDirectoryName(new Uri(typeof(CheckQuotesTests).Assembly.CodeBase).LocalPath), "cases");

        /// <summary>The tagged data of a managed cite to Roe v. Wade at a pin page.</summary>
        static string Roe(int pin)
        {
            // The pin appears twice: in the cite text and as the value of
            // Reporter.__PinPages.First.
            string cite = "Roe v. Wade, 410 U.S. 113, " + pin + " (1973)";
            return "<citation._original_string>" + cite + "</citation._original_string><citation._current_string>" + cite + "</citation._current_string>"
                + "<citation.key1>Reporter.Volume</citation.key1><citation.value1>410</citation.value1>"
                + "<citation.key2>Reporter.Name</citation.key2><citation.value2>U.S.</citation.value2>"
                + "<citation.key3>Reporter.FirstPage</citation.key3><citation.value3>113</citation.value3>"
                + "<citation.key4>Reporter.__PinPages.First</citation.key4><citation.value4>" + pin + "</citation.value4>";
        }

        /// <summary>A document of the paragraphs (indented half an inch when they start with '>'),
        /// each cite a managed one (bookmark and variable).</summary>
        static WordDocument Document(WordApplication word, string[] paragraphs, params int[] pins)
        {
            WordDocument doc = TestHost.Document(word);
            foreach (string p in paragraphs)
            {
                doc.AppendText(WdStoryType.wdMainTextStory, p.TrimStart('>'));
                // 36 points is half an inch, at 72 points an inch.
                doc.EndParagraph(WdStoryType.wdMainTextStory, p.StartsWith(">") ? 36 : 0);
            }
            string text = doc.StoryText(WdStoryType.wdMainTextStory);
            int at = 0;
            for (int n = 1; n <= pins.Length; n++)
            {
                string cite = "Roe v. Wade, 410 U.S. 113, " + pins[n - 1] + " (1973)";
                // Searching on from the end of the previous cite finds the cites in order. Each
                // one's bookmark and variable share the name CITRUS_BOOKMARKn, with n counting
                // from 1 in the order of pins.
                at = text.IndexOf(cite, at);
                doc.AddBookmark("CITRUS_BOOKMARK" + n, WdStoryType.wdMainTextStory, at, at + cite.Length);
                doc.AddVariable("CITRUS_BOOKMARK" + n, Roe(pins[n - 1]));
                at += cite.Length;
            }
            word.RegisterCOMAddIn(LMOInterface.LMOProgId, "case-law service", new CaseLawService(Cases));
            return doc;
        }

        /// <summary>The colour of each word of a rich text box that is not black.</summary>
        static string Colours(RichTextBox box)
        {
            var found = new List<string>();
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(box.Text, @"\w+"))
            {
                // Selecting each word moves the box's selection, and SelectionColor then reports
                // that word's colour.
                box.Select(m.Index, m.Length);
                // Only the dialog's RED and GREEN are kept, each written as word=colour name.
                if (box.SelectionColor == CheckQuoteDialog.RED || box.SelectionColor == CheckQuoteDialog.GREEN)
                    found.Add(m.Value + "=" + box.SelectionColor.Name);
            }
            return string.Join(" ", found);
        }

        [Fact]
        public void CheckQuotesFindsTheQuotesOfEachCiteComparesThemWithTheCaseAndChangeWritesTheSuggestions()
        {
            var word = new WordApplication();
            WordDocument doc = Document(word, new[] {
                "The Court began from the text: \u201cThe Constitution does not explicitly mention any right of privacy.\u201d Roe v. Wade, 410 U.S. 113, 152 (1973).",
                "That right \u201cis broad enough to encompass a woman\u2019s choice whether or not to terminate her pregnancy,\u201d and \u201cthis right is not unqualified and must be considered against important state interests in regulation.\u201d Roe v. Wade, 410 U.S. 113, 153 (1973)." },
                152, 153);
            // This is set on the class, so it holds for the dialog the check opens; the run below
            // stops only at quotes 2 and 3.
            CheckQuoteDialog.defaultComboBoxSelection = CheckQuoteDialog.CONFLICTING_QUOTES_ONLY;
            var shown = new List<string>();
            bool clicking = false;
            var check = (CheckQuotes)DynamicCitrusDataFactory.newDynamicCheckQuotes(doc);
            using (var dialogs = new Dialogs())
            {
                // Each quote the dialog stops at: its colours, then Change with the suggestion.
                dialogs.Handle = f =>
                {
                    var cqd = f as CheckQuoteDialog;
                    // Forms other than the quote dialog return false. A hidden dialog, or one
                    // whose click is still pending, is claimed but left alone.
                    if (cqd == null || !cqd.Visible || clicking) return cqd != null;
                    // With editCiteEnabled the stop is recorded by its suggested cites. Otherwise
                    // it is recorded by the coloured words of the user's text and of the changed
                    // text.
                    if (cqd.editCiteEnabled)
                    {
                        shown.Add(cqd.Text + ": " + string.Join(" | ", cqd.lstBx_suggestions.Items.Cast<string>()));
                    }
                    else
                    {
                        cqd.rdBtn_Keep.Checked = true;
                        shown.Add(cqd.Text + ": " + Colours(cqd.originalQuote_txtBx) + " / " + Colours(cqd.alteredText_txtBx));
                    }
                    // Clicked once this tick is over: the click may open a message box, which the
                    // timer must be free to answer.
                    clicking = true;
                    cqd.BeginInvoke((MethodInvoker)delegate { cqd.btnChange.PerformClick(); clicking = false; });
                    return true;
                };
                // performQuoteChecking returns once the last stop is passed and the closing
                // message box is answered.
                check.performQuoteChecking();
                // Seen holds the one message box that was met, with the answer given.
                Assert.Equal(new[] { "The quotation check is complete. OK" }, dialogs.Seen);
            }

            // Quote 1 matches its page and is passed by. In quote 2, "choice" is red against the
            // case's "decision" in green. Quote 3 is offered page 154 alone, or 153-54.
            Assert.Equal(new[] {
                "Check Quotes - Quotation 2 of 3: choice=Red / decision=Green",
                "Check Quotes - Quotation 3 of 3: Roe v. Wade, 410 U.S. 113, 154 (1973) | Roe v. Wade, 410 U.S. 113, 153-54 (1973)" }, shown);
            List<Quotation> quotes = check.getQuoteList();
            Assert.Equal(new[] { Quotation.QuoteType.SentenceQuote, Quotation.QuoteType.PhraseQuote, Quotation.QuoteType.PhraseQuote }, quotes.Select(q => q.quoteType).ToArray());
            // After Change, every quote equals its suggestion at cost 0.
            Assert.All(quotes, q => Assert.Equal(q.userQuote, q.suggestedQuote));
            Assert.Equal(new[] { 0, 0, 0 }, quotes.Select(q => q.levCost).ToArray());
            // Paragraph 2 now has "decision" and the first suggestion, page 154.
            Assert.Equal("That right \u201cis broad enough to encompass a woman\u2019s decision whether or not to terminate her pregnancy,\u201d and "
                + "\u201cthis right is not unqualified and must be considered against important state interests in regulation.\u201d Roe v. Wade, 410 U.S. 113, 154 (1973).\r",
                doc.Paragraphs[2].Range.Text);
        }

        [Fact]
        public void BlockQuotesAreFoundAndTheQuotesInsideThemDropped()
        {
            var word = new WordApplication();
            // The first paragraph's five leading spaces make no block quote. The second paragraph
            // holds one as lines indented ten spaces between line breaks, and the ">" paragraph is
            // indented 36 points.
            WordDocument doc = Document(word, new[] {
                "     The appeal came to the Court from Texas, where a pregnant woman had challenged the state's criminal abortion statutes in a federal court.",
                "The Court wrote:\n          The Constitution does \u201cnot explicitly mention any\u201d right\n          of privacy.\nRoe v. Wade, 410 U.S. 113, 152 (1973).",
                "It added:",
                ">This right of privacy is broad enough to encompass a woman's decision.",
                "Roe v. Wade, 410 U.S. 113, 153 (1973)." },
                152, 153);
            var check = new CheckQuotes(doc);

            check.BuildQuoteList();

            // Each block keeps its inner line break and indent, and the curly quotes inside the
            // first block are not listed on their own.
            Assert.Equal(new[] {
                "BlockQuote: The Constitution does \u201cnot explicitly mention any\u201d right\n          of privacy.",
                "BlockQuote: This right of privacy is broad enough to encompass a woman's decision." },
                check.getQuoteList().Select(q => q.quoteType + ": " + q.userQuote).ToArray());
        }

        [Fact]
        public void AQuoteMarkBetweenLettersIsAnApostropheNotAQuote()
        {
            var word = new WordApplication();
            WordDocument doc = Document(word, new[] {
                "The Court\u201ds view was that \u201cthe right of privacy is broad enough\u201d to decide it. Roe v. Wade, 410 U.S. 113, 153 (1973)." },
                153);
            var check = new CheckQuotes(doc);

            check.BuildQuoteList();

            Assert.Equal(new[] { "PhraseQuote: the right of privacy is broad enough" },
                check.getQuoteList().Select(q => q.quoteType + ": " + q.userQuote).ToArray());
        }

        [Fact]
        public void AQuoteFollowingACiteInItsSentenceIsFound()
        {
            var word = new WordApplication();
            // The quote sits in the first cite's parenthetical, with the second cite in a later
            // sentence, and it is listed only once.
            WordDocument doc = Document(word, new[] {
                "See Roe v. Wade, 410 U.S. 113, 153 (1973) (holding that \u201cthe right of privacy is broad enough\u201d). Later cases agreed. Roe v. Wade, 410 U.S. 113, 154 (1973)." },
                153, 154);
            var check = new CheckQuotes(doc);

            check.BuildQuoteList();

            Assert.Equal(new[] { "PhraseQuote: the right of privacy is broad enough" },
                check.getQuoteList().Select(q => q.quoteType + ": " + q.userQuote).ToArray());
        }

        [Fact]
        public void EachBlockQuoteDropsTheQuotesInsideIt()
        {
            var word = new WordApplication();
            WordDocument doc = Document(word, new[] {
                "     The appeal came to the Court from Texas, where a pregnant woman had challenged the state's criminal abortion statutes in a federal court.",
                "The Court wrote:\n          The Constitution \u201cdoes not explicitly\u201d mention \u201cany right of\u201d\n          privacy.\nRoe v. Wade, 410 U.S. 113, 152 (1973).",
                "The Court went on to review the history of the abortion laws of the states and of the common law before it turned to the right.",
                "It added:\n          This \u201cright of privacy\u201d is broad\n          enough to encompass a decision.\nRoe v. Wade, 410 U.S. 113, 153 (1973)." },
                152, 153);
            var check = new CheckQuotes(doc);

            check.BuildQuoteList();

            // Two entries and no PhraseQuote: the three quotes inside the blocks are all dropped.
            Assert.Equal(new[] { Quotation.QuoteType.BlockQuote, Quotation.QuoteType.BlockQuote }, check.getQuoteList().Select(q => q.quoteType).ToArray());
        }

        /// <summary>The lexemes that are not black, with their colour.</summary>
        static string Marked(List<Levenshtein.ColorCodedResult> list)
        {
            // Black words are left out, so an empty string means nothing was coloured.
            return string.Join(" ", list.Where(r => r.colorForWord != Levenshtein.Colors.BLACK).Select(r => r.lexeme + "=" + r.colorForWord));
        }

        const string CaseText = "In a line of decisions, however, the Court has recognized that a right of personal privacy does exist under the Constitution.";

        [Fact]
        public void FindMatchOfAnExactQuoteCostsNothingAndGivesItsPlaceInTheCase()
        {
            var lev = new Levenshtein();
            string caseText = null;
            int cost, left, right;

            string suggested = lev.find_match("the Court has recognized that a right", CaseText, ref caseText, out cost, out left, out right);

            Assert.Equal("the Court has recognized that a right", suggested);
            // caseText receives the matched case text, which here is the suggestion itself.
            Assert.Equal(suggested, caseText);
            Assert.Equal(0, cost);
            Assert.Equal(CaseText.IndexOf("the Court"), left);
            // right is inclusive: one before " of personal" is the last "t" of "right".
            Assert.Equal(CaseText.IndexOf(" of personal") - 1, right);
            Assert.Equal("", Marked(lev.ccrUserQuote) + Marked(lev.ccrSuggestedQuote) + Marked(lev.ccrCaseText));
        }

        [Fact]
        public void FindMatchSuggestsTheCaseWordForAChangedWordAndColoursBoth()
        {
            var lev = new Levenshtein();
            string caseText = null;
            int cost, left, right;

            string suggested = lev.find_match("the Court has held that a right", CaseText, ref caseText, out cost, out left, out right);

            Assert.Equal("the Court has recognized that a right", suggested);
            // cost counts characters rather than words; the costs in the next test show it
            // plainly.
            Assert.Equal(8, cost);
            Assert.Equal("held=RED", Marked(lev.ccrUserQuote));
            Assert.Equal("recognized=GREEN", Marked(lev.ccrSuggestedQuote));
            Assert.Equal("recognized=GREEN", Marked(lev.ccrCaseText));
        }

        [Fact]
        public void FindMatchDropsAnAddedWordRestoresALeftOutOneAndKeepsAnEllipsis()
        {
            var lev = new Levenshtein();
            string added = null, leftOut = null, omitted = null;
            int cost, left, right;

            Assert.Equal("the Court has recognized that", lev.find_match("the Court has clearly recognized that", CaseText, ref added, out cost, out left, out right));
            // The costs follow the letters of the word: 7 for "clearly" here, and 3 for "has"
            // below.
            Assert.Equal(7, cost);
            Assert.Equal("clearly=RED", Marked(lev.ccrUserQuote));
            Assert.Equal("", Marked(lev.ccrSuggestedQuote));

            Assert.Equal("the Court has recognized that", lev.find_match("the Court recognized that", CaseText, ref leftOut, out cost, out left, out right));
            Assert.Equal(3, cost);
            Assert.Equal("has=GREEN", Marked(lev.ccrSuggestedQuote));

            // The ellipsis stays in the suggestion at no cost. caseText gets the full passage, and
            // the five words left out are green in it.
            Assert.Equal("the Court has recognized . . . privacy does exist", lev.find_match("the Court has recognized . . . privacy does exist", CaseText, ref omitted, out cost, out left, out right));
            Assert.Equal(0, cost);
            Assert.Equal("the Court has recognized that a right of personal privacy does exist", omitted);
            Assert.Equal("that=GREEN a=GREEN right=GREEN of=GREEN personal=GREEN", Marked(lev.ccrCaseText));
        }

        [Fact]
        public void FindMatchOfAnEmptyQuoteSuggestsNothing()
        {
            var lev = new Levenshtein();
            string caseText = "before";
            int cost, left, right;

            // An empty quote clears caseText, costs 0 and gives -1 for both ends.
            Assert.Equal("", lev.find_match("", CaseText, ref caseText, out cost, out left, out right));
            Assert.Equal("", caseText);
            Assert.Equal(new[] { 0, -1, -1 }, new[] { cost, left, right });
            Assert.Empty(lev.ccrSuggestedQuote);
        }

        [Fact]
        public void GenerateSuggestionsOffersTheQuotesPagesWithAndInsteadOfTheCitedOnesUnlessTheyAreCited()
        {
            var wrongPage = new Citation(Roe(153), "Not Used", null);
            // wrongPage and cited carry the same data with pin 153; dashed has the range 153-54.
            var dashed = new Citation(Roe(153).Replace(", 153 (1973)", ", 153-54 (1973)"), "Not Used", null);
            var cited = new Citation(Roe(153), "Not Used", null);

            // The two numbers are the first and last page the quote is found on: 154 alone, 154 to
            // 155, and 153, which is the cited page.
            wrongPage.GenerateSuggestions(154, 154);
            dashed.GenerateSuggestions(154, 155);
            cited.GenerateSuggestions(153, 153);

            // A wrong page gets the quote's own page, then the cited page widened to reach it. A
            // cite that already covers the quote gets none.
            Assert.Equal(new[] { "Roe v. Wade, 410 U.S. 113, 154 (1973)", "Roe v. Wade, 410 U.S. 113, 153-54 (1973)" }, wrongPage.suggestedCites);
            Assert.Equal(new[] { "Roe v. Wade, 410 U.S. 113, 154-55 (1973)", "Roe v. Wade, 410 U.S. 113, 153-55 (1973)" }, dashed.suggestedCites);
            Assert.Empty(cited.suggestedCites);
            Assert.True(wrongPage.isInvalidCiteBasedOnStatusBrush());
            Assert.False(cited.isInvalidCiteBasedOnStatusBrush());
        }

        /// <summary>
        /// "1298-303" is read as 1298 to 1303, and 1298 to 1304 is written "1298-304", dropping
        /// only the leading 1 that stays the same. 198 to 203 keeps all three digits, since each of
        /// them changes.
        /// </summary>
        [Theory]
        [InlineData("199-202", 199, 198, 203, "198-203")]
        [InlineData("1298-303", 1298, 1304, 1304, "1298-304")]
        public void GenerateSuggestionsReadsAndWritesAPageRangeWithEveryDigitThatChanges(string pages, int pin, int start, int end, string suggested)
        {
            var cite = new Citation(Roe(pin).Replace(", " + pin + " (1973)", ", " + pages + " (1973)"), "Not Used", null);

            cite.GenerateSuggestions(start, end);

            Assert.Contains("Roe v. Wade, 410 U.S. 113, " + suggested + " (1973)", cite.suggestedCites);
        }

        [Fact]
        public void GenerateSuggestionsKeepsTheStarOfAStarPage()
        {
            string smith = "Smith v. Jones (In re Smith), 2009 WL 123456, at *3 (Bankr. S.D.N.Y. 2009)";
            // Only the current string and the pin are given; the pin key is UnreportedCase's, and
            // the page is written with a star.
            var cite = new Citation("<citation._current_string>" + smith + "</citation._current_string><citation.key1>UnreportedCase.__PinPages.First</citation.key1><citation.value1>3</citation.value1>", "Not Used", null);

            cite.GenerateSuggestions(4, 4);

            Assert.Contains(smith.Replace("*3", "*4"), cite.suggestedCites);
        }

        [Fact]
        public void ACiteWithoutItsTextIsLeftUncheckedAndTheProcessGoesOn()
        {
            // Renaming the tag leaves the cite without a current string, yet construction
            // completes and expectedPage stays 0.
            var cite = new Citation(Roe(153).Replace("_current_string", "_other_string"), "Not Used", null);

            Assert.Equal(0, cite.expectedPage);
        }

        static void Update(Citation cite, int pin)
        {
            // updateCite is private; it is given new tagged data, null and the new cite text.
            typeof(Citation).GetMethod("updateCite", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(cite, new object[] { Roe(pin), null, "Roe v. Wade, 410 U.S. 113, " + pin + " (1973)" });
        }

        static Citation Restored(Citation cite)
        {
            // A BinaryFormatter round trip through memory, so Citation and what it holds must be
            // serializable for this to pass.
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, cite);
            stream.Position = 0;
            return (Citation)formatter.Deserialize(stream);
        }

        [Fact]
        public void UpdateCiteTakesTheNewText()
        {
            var cite = new Citation(Roe(152), "Not Used", null);

            Update(cite, 154);

            Assert.Equal("Roe v. Wade, 410 U.S. 113, 154 (1973)", cite.fullCite);
        }

        [Fact]
        public void ARestoredCiteCanBeUpdated()
        {
            Citation cite = Restored(new Citation(Roe(152), "Not Used", null));

            Update(cite, 154);

            // The restored cite takes its page, 154, from the new data.
            Assert.Equal(154, cite.expectedPage);
        }

        [Fact]
        public void ARestoredCiteIsNotInvalid()
        {
            // After restoring, the status brush does not mark the cite invalid.
            Assert.False(Restored(new Citation(Roe(152), "Not Used", null)).isInvalidCiteBasedOnStatusBrush());
        }
    }
}
