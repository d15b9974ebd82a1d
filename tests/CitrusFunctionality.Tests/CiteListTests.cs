using System.Collections.Generic;
using System.Linq;
using FindDocumentCites;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace CitrusFunctionality.Tests
{
    public class CiteListTests
    {
        static DocToolsCite Cite(string pattern, string fullText, string shortText, FindDocumentCites.CiteType type = FindDocumentCites.CiteType.suspected)
        {
            return new DocToolsCite { pattern = pattern, fullText = fullText, shortText = shortText, citeType = type };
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

            fdcw.trim_short_text();

            Assert.Equal(new[] { "Cal. Civ. Code § 12", "410 U.S. 113", "Cal. Civ. Code § 12", "410 U.S. 113", "Civ. P. R. 12" },
                fdcw.dtCites.Select(c => c.shortText).ToArray());
        }

        [Fact]
        public void AShortCaseCiteTakesTheNearestFullCiteAtOrBelowItsPageAndPinsOnlyPastIt()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "Roe, 410 U.S. at 105. Roe, 410 U.S. at 100.");
            doc.AddBookmark("Psych_1", WdStoryType.wdMainTextStory, 5, 20);
            doc.AddBookmark("Psych_2", WdStoryType.wdMainTextStory, 27, 42);
            var fdcw = new FDCWorker_Dynamic();
            fdcw.dtCites = new List<DocToolsCite> {
                Cite("Full.CaseCitation", "Roe v. Wade, 410 U.S. 90", "410 U.S. 90"),
                Cite("Full.CaseCitation", "Roe v. Wade, 410 U.S. 100", "410 u.s. 100"),
                Cite("Full.CaseCitation", "Roe v. Wade, 410 U.S. 104", "410 U.S. 104", FindDocumentCites.CiteType.unmanaged),
                Cite("Full.CaseCitation", "Doe v. Bolton, 411 U.S. 104", "411 U.S. 104"),
            };
            var shortCites = doc.Bookmarks.Cast<Bookmark>().Select(b => new PsychCase { bm = b, range = b.Range, tabName = b.Range.Text.Replace("at ", ""), pattern = { "Short.ShortCaseCite" } }).ToList();

            DocToolsCite past = fdcw.populate_psych_cite(shortCites[0]);
            DocToolsCite onFirstPage = fdcw.populate_psych_cite(shortCites[1]);

            Assert.Equal("410 u.s. 100", past.shortText);
            Assert.Equal("105", past.PinPage);
            Assert.Equal("410 u.s. 100", onFirstPage.shortText);
            Assert.Null(onFirstPage.PinPage);
        }
    }
}
