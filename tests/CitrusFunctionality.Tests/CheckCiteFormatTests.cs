using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace CitrusFunctionality.Tests
{
    public class CheckCiteFormatTests
    {
        /// <summary>Runs Check Cite Format on the document; act works the window while it is open,
        /// then it is closed. The message boxes of a run are answered.</summary>
        static CheckCiteFormat Run(WordDocument doc, Action<CCFDialog> act = null)
        {
            CheckCiteFormat ccf;
            Exception failed = null;
            using (new Dialogs())
                ccf = new CheckCiteFormat(doc, "CheckCiteFormat");
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    CCFDialog f = System.Windows.Forms.Application.OpenForms.OfType<CCFDialog>().FirstOrDefault();
                    if (f == null) return;
                    timer.Stop();
                    try { if (act != null) act(f); } catch (Exception e) { failed = e; }
                    f.Close();
                };
                timer.Start();
                ccf.check_cite_format();
            }
            if (failed != null) throw failed;
            return ccf;
        }

        static IEnumerable<Control> All(Control parent) { return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))); }

        static T Find<T>(Control parent, string text) where T : Control { return All(parent).OfType<T>().Single(c => c.Name == text || c.Text == text); }

        static string[] Listed(CCFDialog f) { return All(f).OfType<CiteListItem>().Select(c => c.MainLabel.Text).ToArray(); }

        static string[] Texts(CheckCiteFormat ccf) { return ccf.get_cites().Select(c => c.bm.Range.Text).ToArray(); }

        [Fact]
        public void FindsTheCitesOfTextAndNotesInReadingOrderListsThemAndAsksTheTemplateAboutTheFirst()
        {
            var word = new WordApplication();
            WordDocument doc = word.NewDocument();
            doc.AppendText(WdStoryType.wdMainTextStory, "See Roe v. Wade, 410 U.S. 113, 153 (1973).");
            doc.AddNote(WdStoryType.wdFootnotesStory, "See 42 U.S.C. § 1983.");
            doc.AppendText(WdStoryType.wdMainTextStory, " Later cases agreed.");
            doc.EndParagraph(WdStoryType.wdMainTextStory);
            doc.AppendText(WdStoryType.wdMainTextStory, "Id. at 152. The rule was published at 58 Fed. Reg. 12,345 (Mar. 3, 1993).");
            doc.EndParagraph(WdStoryType.wdMainTextStory);
            TestHost.HandOver(word);
            string[] listed = null;

            CheckCiteFormat ccf = Run(doc, f => listed = Listed(f));

            string[] expected = { "See Roe v. Wade, 410 U.S. 113, 153 (1973)", "See 42 U.S.C. § 1983", "Id. at 152", "58 Fed. Reg. 12,345 (Mar. 3, 1993)" };
            Assert.Equal(expected, Texts(ccf));
            Assert.Equal(new[] { "PsychCase", "PsychStat", "PsychId", "PsychFedReg" }, ccf.get_cites().Select(c => c.GetType().Name));
            Assert.Equal(expected, listed);
            Assert.Equal(expected.OrderBy(t => t), doc.Bookmarks.Cast<Bookmark>().Where(b => b.Name.StartsWith("Psych_")).Select(b => b.Range.Text).OrderBy(t => t));
            Assert.Contains("ValidateCiteForPsych(See Roe v. Wade, 410 U.S. 113, 153 (1973), 0, Full.CaseCitation)", word.MacrosRun);
        }

        [Fact]
        public void StitchesParallelCitesAndDropsOverlappedOnesWithTheirBookmarks()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word,
                "Roe v. Wade, 410 U.S. 113, 93 S. Ct. 705 (1973). Brown v. Board of Education, 347 U.S. 483 (1954).",
                "The Dictionary says so, and so does Black's Law Dictionary 1043 (10th ed. 2014).");

            CheckCiteFormat ccf = Run(doc);

            string[] expected = { "Roe v. Wade, 410 U.S. 113, 93 S. Ct. 705 (1973)", "Brown v. Board of Education, 347 U.S. 483 (1954)", "Black's Law Dictionary 1043 (10th ed. 2014)" };
            Assert.Equal(expected, Texts(ccf));
            Assert.Equal(expected.Length, doc.Bookmarks.Count);
        }

        [Fact]
        public void SkipsAnEmptyParagraphAndAnEmptyNote()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "Roe v. Wade, 410 U.S. 113 (1973).", "", "Id. at 115.");
            doc.AddNote(WdStoryType.wdFootnotesStory, "");

            CheckCiteFormat ccf = Run(doc);

            Assert.Equal(new[] { "Roe v. Wade, 410 U.S. 113 (1973)", "Id. at 115" }, Texts(ccf));
            Assert.Equal("\u0002\r", doc.StoryText(WdStoryType.wdFootnotesStory));
        }

        [Fact]
        public void NotACitationMarksTheCiteIgnoreThisAndTheNextRunLeavesItOut()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "See 42 U.S.C. § 1983. Later, 58 Fed. Reg. 12,345 (Mar. 3, 1993).");
            string[] listed = null;

            Run(doc, f =>
            {
                Find<Button>(f, "btnNotACitation").PerformClick();
                listed = Listed(f);
            });

            Bookmark ignored = doc.Bookmarks.Cast<Bookmark>().Single(b => b.Name.StartsWith("Ignore_This_"));
            Assert.Equal("See 42 U.S.C. § 1983", ignored.Range.Text);
            Assert.Equal(new[] { "See 42 U.S.C. § 1983", "58 Fed. Reg. 12,345 (Mar. 3, 1993)" }, listed);
            Assert.Equal(new[] { "58 Fed. Reg. 12,345 (Mar. 3, 1993)" }, Texts(Run(doc)));
        }

        [Fact]
        public void UseThisWritesTheEditedCiteAndUndoPutsBackTextBookmarkAndUnderline()
        {
            var word = new WordApplication();
            WordDocument doc = word.NewDocument();
            doc.AppendText(WdStoryType.wdMainTextStory, "Roe v. Wade", underline: true);
            doc.AppendText(WdStoryType.wdMainTextStory, ", 410 U.S. 113, 153 (1973) held it. Id. at 155.");
            doc.EndParagraph(WdStoryType.wdMainTextStory);
            TestHost.HandOver(word);
            string written = null, name = null;

            Run(doc, f =>
            {
                Find<RadioButton>(f, "rdBtnEditMy").PerformClick();
                Find<TextBox>(f, "txtSuggestion").Text = "Roe v. Wade, 410 U.S. 113 (1973)";
                Find<Button>(f, "btnApply").PerformClick();
                Find<Button>(f, "btnUseThis").PerformClick();
                written = doc.StoryText(WdStoryType.wdMainTextStory);
                name = doc.Bookmarks.Cast<Bookmark>().Single(b => b.Start == 0).Name;
                Find<Button>(f, "Undo").PerformClick();
            });

            Assert.Equal("Roe v. Wade, 410 U.S. 113 (1973) held it. Id. at 155.\r", written);
            Assert.Equal("Roe v. Wade, 410 U.S. 113, 153 (1973) held it. Id. at 155.\r", doc.StoryText(WdStoryType.wdMainTextStory));
            Bookmark bm = doc.Bookmarks.Cast<Bookmark>().Single(b => b.Start == 0);
            Assert.Equal(name, bm.Name);
            Assert.Equal("Roe v. Wade, 410 U.S. 113, 153 (1973)", bm.Range.Text);
            Assert.Equal(WdUnderline.wdUnderlineSingle, doc.Range(0, 11).Font.Underline);
            Assert.Equal(WdUnderline.wdUnderlineNone, doc.Range(11, bm.End).Font.Underline);
        }
    
        [Fact]
        public void UndoPutsBackAnUnderlineThatStartsInsideTheCite()
        {
            var word = new WordApplication();
            WordDocument doc = word.NewDocument();
            doc.AppendText(WdStoryType.wdMainTextStory, "See ");
            doc.AppendText(WdStoryType.wdMainTextStory, "Roe v. Wade", underline: true);
            doc.AppendText(WdStoryType.wdMainTextStory, ", 410 U.S. 113, 153 (1973). Id. at 155.");
            doc.EndParagraph(WdStoryType.wdMainTextStory);
            TestHost.HandOver(word);

            Run(doc, f =>
            {
                Find<RadioButton>(f, "rdBtnEditMy").PerformClick();
                Find<TextBox>(f, "txtSuggestion").Text = "See Roe v. Wade, 410 U.S. 113 (1973)";
                Find<Button>(f, "btnApply").PerformClick();
                Find<Button>(f, "btnUseThis").PerformClick();
                Find<Button>(f, "Undo").PerformClick();
            });

            Assert.Equal("See Roe v. Wade, 410 U.S. 113, 153 (1973). Id. at 155.\r", doc.StoryText(WdStoryType.wdMainTextStory));
            Assert.Equal(WdUnderline.wdUnderlineNone, doc.Range(0, 4).Font.Underline);
            Assert.Equal(WdUnderline.wdUnderlineSingle, doc.Range(4, 15).Font.Underline);
        }

        [Fact]
        public void OneClickOnTheLabelOfARebuiltItemFocusesItWithoutSelectingTheCite()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "See Roe v. Wade, 410 U.S. 113 (1973).");
            doc.AddBookmark("Psych_Cite_1", WdStoryType.wdMainTextStory, 4, 36);
            Bookmark b = doc.Bookmarks.Cast<Bookmark>().Single();
            var item = new CiteListItem { cite = new CCFCite(new PsychCase { bm = b, range = b.Range }) };
            item.CreateLabelHeader(new ImageList());
            item.CreateLabelHeader(new ImageList());

            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item.MainLabel, new object[] { EventArgs.Empty });

            Assert.True(item.focus);
            Assert.Equal(0, word.Selection.Range.Start);
        }

        [Fact]
        public void ASuspectedCiteRightAfterARecognizedOneRefersBackToIt()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "Roe v. Wade, 410 U.S. 113 (1973). Id. at 115.");
            doc.AddBookmark("Psych_Cite_1", WdStoryType.wdMainTextStory, 0, 32);
            doc.AddBookmark("Psych_Cite_2", WdStoryType.wdMainTextStory, 34, 44);
            var list = new MainList(new UserInteraction());
            var items = doc.Bookmarks.Cast<Bookmark>().Select(b => new CiteListItem { cite = new CCFCite(new PsychCase { bm = b, range = b.Range }) }).ToList();
            items[0].cite.type = CiteType.recognized;

            list.Add(items[0]);
            list.Add(items[1]);

            Assert.Same(items[0], items[1].backRef);
        }

        [Fact]
        public void TheLinksShowTheCaseOfTheCiteAndTheCasesTheServiceFindsForIt()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "Roe v. Wade, 410 U.S. 113, 153 (1973). Id. at 152.");
            string cases = Path.Combine(Path.GetDirectoryName(new Uri(typeof(LookupTests).Assembly.CodeBase).LocalPath), "cases");
            word.RegisterCOMAddIn(LMOInterface.LMOProgId, "case-law service", new CaseLaw.CaseLawService(cases));
            var shown = new List<string>();

            Run(doc, f =>
            {
                foreach (string link in new[] { "lblGetSuggestedDoc", "lblSearchLexis" })
                {
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<Label>(f, link), new object[] { EventArgs.Empty });
                    Form window = f.OwnedForms.Last();
                    shown.Add(window.Text + ": " + window.Controls[0].Text);
                    window.Close();
                }
            });

            Assert.StartsWith("Roe v. Wade, 410 U.S. 113, 153 (1973): 410 U.S. 113, *; 93 S. Ct. 705, **", shown[0]);
            Assert.Contains("The Constitution does not explicitly mention any right of privacy.", shown[0]);
            Assert.Equal("Search: Roe v. Wade, 410 U.S. 113, 153 (1973): Roe v. Wade, 410 U.S. 113 (Supreme Court of the United States, January 22, 1973)", shown[1].TrimEnd());
        }
    
        [Fact]
        public void EditCiteLoadsTheManagedCiteUnderTheSelectionIntoThePanel()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "See Roe v. Wade, 410 U.S. 113 (1973).");
            doc.AddBookmark("CITRUS_BOOKMARK1", WdStoryType.wdMainTextStory, 4, 36);
            doc.Range(10, 10).Select();

            using (new Dialogs())
                new ThisAddIn(word).EditCite();

            Assert.Equal(new[] { "ValidateCiteForPsych(Roe v. Wade, 410 U.S. 113 (1973), 4, )" }, word.MacrosRun);
        }
    }
}
