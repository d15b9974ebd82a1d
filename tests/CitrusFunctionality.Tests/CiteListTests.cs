using System.Collections.Generic;
using System.Linq;
using FindDocumentCites;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace CitrusFunctionality.Tests
{
    public class CiteListTests
    {
        /// <summary>
        /// Builds a cite with the given pattern, full text and short text. The type is suspected
        /// unless given; only the unmanaged 104 case cite in the last test overrides it.
        /// </summary>
        static DocToolsCite Cite(string pattern, string fullText, string shortText, FindDocumentCites.CiteType type = FindDocumentCites.CiteType.suspected)
        {
            return new DocToolsCite { pattern = pattern, fullText = fullText, shortText = shortText, citeType = type };
        }

        /// <summary>
        /// Wraps the format in the _current_format tag, then reads pairs two at a time as key then
        /// value. Each key and value pair is numbered by its index, so the numbers run 0, 2, 4. For
        /// example, Tagged("F", "A", "1") ends with
        /// &lt;citation.key0&gt;A&lt;/citation.key0&gt;&lt;citation.value0&gt;1&lt;/citation.value0&gt;.
        /// An odd count of pairs throws at pairs[i + 1].
        /// </summary>
        static string Tagged(string format, params string[] pairs)
        {
            string s = "<citation._current_format>" + format + "</citation._current_format>";
            for (int i = 0; i < pairs.Length; i += 2)
                s += "<citation.key" + i + ">" + pairs[i] + "</citation.key" + i + "><citation.value" + i + ">" + pairs[i + 1] + "</citation.value" + i + ">";
            return s;
        }

        [Fact]
        public void CiteListMergesManagedAndSuspectedCitesInReadingOrder()
        {
            var word = new WordApplication();
            WordDocument doc = word.NewDocument();
            // Adding 4 to the offset AppendText returns skips "See ", so roe points at the R of
            // Roe.
            int roe = doc.AppendText(WdStoryType.wdMainTextStory, "See Roe v. Wade, 410 U.S. 113, 93 S. Ct. 705 (1973).") + 4;
            doc.EndParagraph(WdStoryType.wdMainTextStory);
            doc.AppendText(WdStoryType.wdMainTextStory, "Segregation was struck down in Brown v. Board of Education, 347 U.S. 483 (1954). Id. at 5.");
            // The footnote is added after the Brown text and before the "§ 12" paragraph, so its
            // statute cite comes earlier in reading order than "§ 12".
            doc.AddNote(WdStoryType.wdFootnotesStory, " See Cal. Civ. Code § 12.");
            doc.EndParagraph(WdStoryType.wdMainTextStory);
            doc.AppendText(WdStoryType.wdMainTextStory, "Under § 12 the duty is plain.");
            doc.EndParagraph(WdStoryType.wdMainTextStory);
            // 47 is the length of "Roe v. Wade, 410 U.S. 113, 93 S. Ct. 705 (1973)", so the
            // bookmark covers the whole cite and not the "See " or the final period.
            doc.AddBookmark("CITRUS_BOOKMARK1", WdStoryType.wdMainTextStory, roe, roe + 47);
            doc.AddVariable("CITRUS_BOOKMARK1", Tagged("Full.CaseCitation", "Reporter.Volume", "410", "Reporter.Name", "U.S.", "Reporter.FirstPage", "113",
                "Reporter.NextReporter.Volume", "93", "Reporter.NextReporter.Name", "S. Ct.", "Reporter.NextReporter.FirstPage", "705"));
            int code = doc.StoryText(WdStoryType.wdFootnotesStory).IndexOf("Cal.");
            // 19 is the length of "Cal. Civ. Code § 12" within the footnote text.
            doc.AddBookmark("CITRUS_BOOKMARK2", WdStoryType.wdFootnotesStory, code, code + 19);
            doc.AddVariable("CITRUS_BOOKMARK2", Tagged("Full.StateStatuteCite", "StateStatute", "Cal. Civ. Code § 12"));
            // Sets the static wdApp fields before ThisAddIn is created, as the add-in's startup
            // would.
            TestHost.HandOver(word);
            List<DocToolsCite> cites;
            // Any message box raised while the list is built is answered, so the test does not
            // block.
            using (new Dialogs())
            {
                CiteListDisplay display = new ThisAddIn(word).CiteList();
                // The list is held only in the display's private citeList field, so it is read by
                // reflection before the form is closed.
                cites = (List<DocToolsCite>)typeof(CiteListDisplay).GetField("citeList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(display);
                display.Close();
            }

            // The managed (bookmarked) and suspected cites are interleaved by position. The Id
            // cite takes Brown's short text, and "§ 12" takes the name of the footnote statute.
            // The parallel of Roe comes from its NextReporter fields.
            Assert.Equal(new[] { "Roe v. Wade, 410 U.S. 113, 93 S. Ct. 705 (1973)", "Brown v. Board of Education, 347 U.S. 483 (1954)", "Id. at 5", "Cal. Civ. Code § 12", "§ 12" },
                cites.Select(c => c.fullText).ToArray());
            Assert.Equal(new[] { "Full.CaseCitation", "Full.CaseCitation", "Id", "Full.StateStatuteCite", "SectionOnly" }, cites.Select(c => c.pattern).ToArray());
            Assert.Equal(new[] { "410 U.S. 113", "347 U.S. 483", "347 U.S. 483", "Cal. Civ. Code § 12", "Cal. Civ. Code § 12" }, cites.Select(c => c.shortText).ToArray());
            Assert.Equal("93 S. Ct. 705", cites[0].parallel);
        }

        [Fact]
        public void TrimShortTextCarriesNamesToIdAndSectionCitesAndPutsTheRuleNumberLast()
        {
            var fdcw = new FDCWorker_Dynamic();
            fdcw.dtCites = new List<DocToolsCite> {
                Cite("Full.StateStatuteCite", "Cal. Civ. Code § 12(a)", "Cal. Civ. Code § 12(a)"),
                Cite("Full.CaseCitation", "Roe v. Wade, 410 U.S. 113 (1973)", "410 U.S. 113"),
                Cite("SectionOnly", "§ 12", "§ 12"),
                Cite("Id", "Id. at 5", null),
                Cite("Full.ProceduralRules", "Fed. R. 12(b) Civ. P.", "the R. 12(b) Civ. P."),
            };

            // The expected results show what trimming does. The subsection "(a)" is dropped, and
            // the Id cite takes the case before it. The section-only cite takes the statute name.
            // The rule's short text "the R. 12(b) Civ. P." becomes "Civ. P. R. 12".
            fdcw.trim_short_text();

            Assert.Equal(new[] { "Cal. Civ. Code § 12", "410 U.S. 113", "Cal. Civ. Code § 12", "410 U.S. 113", "Civ. P. R. 12" },
                fdcw.dtCites.Select(c => c.shortText).ToArray());
        }

        [Fact]
        public void ASectionCiteTakesTheNameOfTheNearestEarlierCiteOfThatSection()
        {
            var fdcw = new FDCWorker_Dynamic();
            fdcw.dtCites = new List<DocToolsCite> {
                Cite("Full.StateStatuteCite", "Cal. Civ. Code § 12", "Cal. Civ. Code § 12"),
                Cite("Full.StateStatuteCite", "Cal. Penal Code § 12", "Cal. Penal Code § 12"),
                Cite("SectionOnly", "§ 12", "§ 12"),
            };

            fdcw.trim_short_text();

            // Both statutes cite § 12, and the Penal Code one is the later, so it is the nearer.
            Assert.Equal("Cal. Penal Code § 12", fdcw.dtCites[2].shortText);
        }

        [Fact]
        public void AShortCaseCiteTakesTheNearestFullCiteAtOrBelowItsPageAndPinsOnlyPastIt()
        {
            var word = new WordApplication();
            // "Roe, " is 5 characters, so 5 to 20 covers "410 U.S. at 105" and 27 to 42 covers
            // "410 U.S. at 100".
            WordDocument doc = TestHost.Document(word, "Roe, 410 U.S. at 105. Roe, 410 U.S. at 100.");
            doc.AddBookmark("Psych_1", WdStoryType.wdMainTextStory, 5, 20);
            doc.AddBookmark("Psych_2", WdStoryType.wdMainTextStory, 27, 42);
            var fdcw = new FDCWorker_Dynamic();
            // Candidates are volume 410 at pages 90, 100 and an unmanaged 104, plus a volume 411
            // cite. For page 105 the result is the 100 cite, so the unmanaged 104 is passed over.
            fdcw.dtCites = new List<DocToolsCite> {
                Cite("Full.CaseCitation", "Roe v. Wade, 410 U.S. 90", "410 U.S. 90"),
                Cite("Full.CaseCitation", "Roe v. Wade, 410 U.S. 100", "410 u.s. 100"),
                Cite("Full.CaseCitation", "Roe v. Wade, 410 U.S. 104", "410 U.S. 104", FindDocumentCites.CiteType.unmanaged),
                Cite("Full.CaseCitation", "Doe v. Bolton, 411 U.S. 104", "411 U.S. 104"),
            };
            // Removing "at " turns the tab name into "410 U.S. 105". The pattern list is filled by
            // a collection initializer on the existing list.
            var shortCites = doc.Bookmarks.Cast<Bookmark>().Select(b => new PsychCase { bm = b, range = b.Range, tabName = b.Range.Text.Replace("at ", ""), pattern = { "Short.ShortCaseCite" } }).ToList();

            DocToolsCite past = fdcw.populate_psych_cite(shortCites[0]);
            DocToolsCite onFirstPage = fdcw.populate_psych_cite(shortCites[1]);

            // The short text comes back exactly as the matched cite holds it, lower case included.
            Assert.Equal("410 u.s. 100", past.shortText);
            Assert.Equal("105", past.PinPage);
            Assert.Equal("410 u.s. 100", onFirstPage.shortText);
            // Page 100 equals the first page, so no pin is set.
            Assert.Null(onFirstPage.PinPage);
        }
    }
}
