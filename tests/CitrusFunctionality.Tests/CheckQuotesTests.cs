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
        static readonly string Cases = Path.Combine(Path.GetDirectoryName(new Uri(typeof(CheckQuotesTests).Assembly.CodeBase).LocalPath), "cases");

        /// <summary>The tagged data of a managed cite to Roe v. Wade at a pin page.</summary>
        static string Roe(int pin)
        {
            string cite = "Roe v. Wade, 410 U.S. 113, " + pin + " (1973)";
            return "<citation._original_string>" + cite + "</citation._original_string><citation._current_string>" + cite + "</citation._current_string>"
                + "<citation.key1>Reporter.Volume</citation.key1><citation.value1>410</citation.value1>"
                + "<citation.key2>Reporter.Name</citation.key2><citation.value2>U.S.</citation.value2>"
                + "<citation.key3>Reporter.FirstPage</citation.key3><citation.value3>113</citation.value3>"
                + "<citation.key4>Reporter.__PinPages.First</citation.key4><citation.value4>" + pin + "</citation.value4>";
        }

        /// <summary>A document of the paragraphs, each cite a managed one (bookmark and variable).</summary>
        static WordDocument Document(WordApplication word, string[] paragraphs, params int[] pins)
        {
            WordDocument doc = TestHost.Document(word, paragraphs);
            string text = doc.StoryText(WdStoryType.wdMainTextStory);
            int at = 0;
            for (int n = 1; n <= pins.Length; n++)
            {
                string cite = "Roe v. Wade, 410 U.S. 113, " + pins[n - 1] + " (1973)";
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
                box.Select(m.Index, m.Length);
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
                    if (cqd == null || !cqd.Visible || clicking) return cqd != null;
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
                check.performQuoteChecking();
                Assert.Equal(new[] { "The quotation check is complete. OK" }, dialogs.Seen);
            }

            Assert.Equal(new[] {
                "Check Quotes - Quotation 2 of 3: choice=Red / decision=Green",
                "Check Quotes - Quotation 3 of 3: Roe v. Wade, 410 U.S. 113, 154 (1973) | Roe v. Wade, 410 U.S. 113, 153-54 (1973)" }, shown);
            List<Quotation> quotes = check.getQuoteList();
            Assert.Equal(new[] { Quotation.QuoteType.SentenceQuote, Quotation.QuoteType.PhraseQuote, Quotation.QuoteType.PhraseQuote }, quotes.Select(q => q.quoteType).ToArray());
            Assert.All(quotes, q => Assert.Equal(q.userQuote, q.suggestedQuote));
            Assert.Equal(new[] { 0, 0, 0 }, quotes.Select(q => q.levCost).ToArray());
            Assert.Equal("That right \u201cis broad enough to encompass a woman\u2019s decision whether or not to terminate her pregnancy,\u201d and "
                + "\u201cthis right is not unqualified and must be considered against important state interests in regulation.\u201d Roe v. Wade, 410 U.S. 113, 154 (1973).\r",
                doc.Paragraphs[2].Range.Text);
        }
    }
}
