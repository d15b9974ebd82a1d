/*
 * Drives Check Cite Format and its parts against in-memory Word documents built with
 * WordApplication and TestHost. Each test writes text, notes, bookmarks or underlines, runs the
 * checker or one piece of it, and asserts on the cites found, the bookmarks left, the macro calls
 * Word records and the text after dialog buttons are pressed. Run opens the checker's window, lets
 * a callback work it from a timer tick and then closes it. Other tests call recognisers, list
 * items and static rule data directly, some of them by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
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
            // Only the constructor runs inside the Dialogs scope, so message boxes it raises are
            // answered; the scope is disposed before check_cite_format starts.
            using (new Dialogs())
                ccf = new CheckCiteFormat(doc, "CheckCiteFormat");
            // A Windows Forms timer ticks on this thread's message loop. Its ticks therefore still
            // arrive every 50 ms while check_cite_format keeps that loop running with its window
            // open, and each tick looks for that window.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    CCFDialog f = System.Windows.Forms.Application.OpenForms.OfType<CCFDialog>().FirstOrDefault();
                    if (f == null) return;
                    // The timer is stopped before act runs, so a tick that arrives while act pumps
                    // messages (a click that opens a box, say) cannot run act a second time.
                    timer.Stop();
                    // The exception is kept rather than let out of the tick handler, where it
                    // would surface in the message loop instead of the test. It is thrown once
                    // check_cite_format has returned.
                    try { if (act != null) act(f); } catch (Exception e) { failed = e; }
                    // The window is closed whether or not act failed, and closing it is what lets
                    // check_cite_format return.
                    f.Close();
                };
                timer.Start();
                ccf.check_cite_format();
            }
            if (failed != null) throw failed;
            return ccf;
        }

        /// <summary>
        /// Depth first: each control comes just before its own descendants, so the order follows
        /// the Controls collections from the top down.
        /// </summary>
        static IEnumerable<Control> All(Control parent) { return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))); }

        /// <summary>
        /// Matches by Name or by Text. Single throws when no control matches or when more than one
        /// does, which fails the test.
        /// </summary>
        static T Find<T>(Control parent, string text) where T : Control { return All(parent).OfType<T>().Single(c => c.Name == text || c.Text == text); }

        /// <summary>
        /// Gives the main label text of every list item, in the order All visits them.
        /// </summary>
        static string[] Listed(CCFDialog f) { return All(f).OfType<CiteListItem>().Select(c => c.MainLabel.Text).ToArray(); }

        /// <summary>
        /// Each cite's text is read back through its bookmark, so these are the ranges the run
        /// marked in the document.
        /// </summary>
        static string[] Texts(CheckCiteFormat ccf) { return ccf.get_cites().Select(c => c.bm.Range.Text).ToArray(); }

        [Fact]
        public void FindsTheCitesOfTextAndNotesInReadingOrderListsThemAndAsksTheTemplateAboutTheFirst()
        {
            var word = new WordApplication();
            WordDocument doc = word.NewDocument();
            doc.AppendText(WdStoryType.wdMainTextStory, "See Roe v. Wade, 410 U.S. 113, 153 (1973).");
            // The footnote is added between two runs of main text, and the expected order places
            // its cite where its reference falls, after the first sentence.
            doc.AddNote(WdStoryType.wdFootnotesStory, "See 42 U.S.C. § 1983.");
            doc.AppendText(WdStoryType.wdMainTextStory, " Later cases agreed.");
            doc.EndParagraph(WdStoryType.wdMainTextStory);
            doc.AppendText(WdStoryType.wdMainTextStory, "Id. at 152. The rule was published at 58 Fed. Reg. 12,345 (Mar. 3, 1993).");
            doc.EndParagraph(WdStoryType.wdMainTextStory);
            TestHost.HandOver(word);
            string[] listed = null;

            // listed is filled inside the tick, while the window is still open.
            CheckCiteFormat ccf = Run(doc, f => listed = Listed(f));

            string[] expected = { "See Roe v. Wade, 410 U.S. 113, 153 (1973)", "See 42 U.S.C. § 1983", "Id. at 152", "58 Fed. Reg. 12,345 (Mar. 3, 1993)" };
            Assert.Equal(expected, Texts(ccf));
            // Each cite has one recogniser type, given in the same order as the texts.
            Assert.Equal(new[] { "PsychCase", "PsychStat", "PsychId", "PsychFedReg" }, ccf.get_cites().Select(c => c.GetType().Name));
            Assert.Equal(expected, listed);
            // Both sides are sorted, so only the set of Psych_ bookmark texts is compared and not
            // the order Bookmarks enumerates them in.
            Assert.Equal(expected.OrderBy(t => t), doc.Bookmarks.Cast<Bookmark>().Where(b => b.Name.StartsWith("Psych_")).Select(b => b.Range.Text).OrderBy(t => t));
            // The first cite's text must appear in one of the macro calls word records.
            Assert.Contains("ValidateCiteForPsych(See Roe v. Wade, 410 U.S. 113, 153 (1973), 0, Full.CaseCitation)", word.MacrosRun);
        }

        [Fact]
        public void StitchesParallelCitesAndDropsOverlappedOnesWithTheirBookmarks()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word,
                "Roe v. Wade, 410 U.S. 113, 93 S. Ct. 705 (1973). Brown v. Board of Education, 347 U.S. 483 (1954).",
                "The Dictionary says so, and so does Black's Law Dictionary 1043 (10th ed. 2014).");

            // "93 S. Ct. 705" is a parallel cite of the same case and ends up inside one cite with
            // "410 U.S. 113". "The Dictionary" gives no cite of its own.
            CheckCiteFormat ccf = Run(doc);

            string[] expected = { "Roe v. Wade, 410 U.S. 113, 93 S. Ct. 705 (1973)", "Brown v. Board of Education, 347 U.S. 483 (1954)", "Black's Law Dictionary 1043 (10th ed. 2014)" };
            Assert.Equal(expected, Texts(ccf));
            // The document starts with no bookmarks, so equal counts mean each dropped cite took
            // its bookmark with it.
            Assert.Equal(expected.Length, doc.Bookmarks.Count);
        }

        [Fact]
        public void SkipsAnEmptyParagraphAndAnEmptyNote()
        {
            var word = new WordApplication();
            // Each string is one paragraph: the middle one is empty, and an empty footnote
            // follows.
            WordDocument doc = TestHost.Document(word, "Roe v. Wade, 410 U.S. 113 (1973).", "", "Id. at 115.");
            doc.AddNote(WdStoryType.wdFootnotesStory, "");

            CheckCiteFormat ccf = Run(doc);

            Assert.Equal(new[] { "Roe v. Wade, 410 U.S. 113 (1973)", "Id. at 115" }, Texts(ccf));
            // The footnote story holds only the reference mark, character 2, and a paragraph mark,
            // so the empty note was left as it was.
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
                // The button is pressed before anything else, and the assertions below show that
                // it acted on the first cite.
                Find<Button>(f, "btnNotACitation").PerformClick();
                listed = Listed(f);
            });

            // Single: the click leaves exactly one Ignore_This_ bookmark, and it lies over the
            // first cite.
            Bookmark ignored = doc.Bookmarks.Cast<Bookmark>().Single(b => b.Name.StartsWith("Ignore_This_"));
            Assert.Equal("See 42 U.S.C. § 1983", ignored.Range.Text);
            // The item stays in this run's list. Only the second Run, which starts from the
            // bookmarks the first one left, leaves it out.
            Assert.Equal(new[] { "See 42 U.S.C. § 1983", "58 Fed. Reg. 12,345 (Mar. 3, 1993)" }, listed);
            Assert.Equal(new[] { "58 Fed. Reg. 12,345 (Mar. 3, 1993)" }, Texts(Run(doc)));
        }

        [Fact]
        public void UseThisWritesTheEditedCiteAndUndoPutsBackTextBookmarkAndUnderline()
        {
            var word = new WordApplication();
            WordDocument doc = word.NewDocument();
            // Only the case name, 0 to 11, is underlined; the rest of the cite is not.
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
                // The text and the bookmark name are read between Use This and Undo, while the
                // edited cite is in the document.
                written = doc.StoryText(WdStoryType.wdMainTextStory);
                name = doc.Bookmarks.Cast<Bookmark>().Single(b => b.Start == 0).Name;
                Find<Button>(f, "Undo").PerformClick();
            });

            Assert.Equal("Roe v. Wade, 410 U.S. 113 (1973) held it. Id. at 155.\r", written);
            // After Undo the whole story reads as before, including the pin page 153 that the edit
            // removed.
            Assert.Equal("Roe v. Wade, 410 U.S. 113, 153 (1973) held it. Id. at 155.\r", doc.StoryText(WdStoryType.wdMainTextStory));
            Bookmark bm = doc.Bookmarks.Cast<Bookmark>().Single(b => b.Start == 0);
            // The bookmark at 0 keeps the name it had after Use This and again covers the original
            // cite.
            Assert.Equal(name, bm.Name);
            Assert.Equal("Roe v. Wade, 410 U.S. 113, 153 (1973)", bm.Range.Text);
            // "Roe v. Wade" is 11 characters, so Range(0, 11) is the case name: it is underlined
            // again, and nothing after it is.
            Assert.Equal(WdUnderline.wdUnderlineSingle, doc.Range(0, 11).Font.Underline);
            Assert.Equal(WdUnderline.wdUnderlineNone, doc.Range(11, bm.End).Font.Underline);
        }
    
        [Fact]
        public void UndoPutsBackAnUnderlineThatStartsInsideTheCite()
        {
            var word = new WordApplication();
            WordDocument doc = word.NewDocument();
            doc.AppendText(WdStoryType.wdMainTextStory, "See ");
            // "See " is 4 characters, so the underline runs from 4 to 15, inside a cite that
            // starts at 0.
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
            // Range(0, 4) and Range(4, 15) test each side of the point where the underline starts.
            Assert.Equal(WdUnderline.wdUnderlineNone, doc.Range(0, 4).Font.Underline);
            Assert.Equal(WdUnderline.wdUnderlineSingle, doc.Range(4, 15).Font.Underline);
        }

        [Fact]
        public void OneClickOnTheLabelOfARebuiltItemFocusesItWithoutSelectingTheCite()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "See Roe v. Wade, 410 U.S. 113 (1973).");
            // 4 to 36 is "Roe v. Wade, 410 U.S. 113 (1973)", 32 characters after "See ".
            doc.AddBookmark("Psych_Cite_1", WdStoryType.wdMainTextStory, 4, 36);
            Bookmark b = doc.Bookmarks.Cast<Bookmark>().Single();
            var item = new CiteListItem { cite = new CCFCite(new PsychCase { bm = b, range = b.Range }) };
            item.CreateLabelHeader(new ImageList());
            // The second call rebuilds the header, so the click below goes to the rebuilt label.
            item.CreateLabelHeader(new ImageList());

            // OnClick is protected on Control, so reflection raises a single click on the label
            // without a message loop.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item.MainLabel, new object[] { EventArgs.Empty });

            Assert.True(item.focus);
            // The cite starts at 4, so a Selection still at 0 shows the click did not select it.
            Assert.Equal(0, word.Selection.Range.Start);
        }

        [Fact]
        public void ASuspectedCiteRightAfterARecognizedOneRefersBackToIt()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "Roe v. Wade, 410 U.S. 113 (1973). Id. at 115.");
            // 0 to 32 covers the first cite, and the ". " after it puts "Id. at 115" at 34 to 44.
            doc.AddBookmark("Psych_Cite_1", WdStoryType.wdMainTextStory, 0, 32);
            doc.AddBookmark("Psych_Cite_2", WdStoryType.wdMainTextStory, 34, 44);
            var list = new MainList(new UserInteraction());
            var items = doc.Bookmarks.Cast<Bookmark>().Select(b => new CiteListItem { cite = new CCFCite(new PsychCase { bm = b, range = b.Range }) }).ToList();
            // Only the first item is marked recognized; the second keeps the type CCFCite gives
            // it.
            items[0].cite.type = CiteType.recognized;

            list.Add(items[0]);
            list.Add(items[1]);

            // Adding the second item right after the recognized one links it back to that item.
            Assert.Same(items[0], items[1].backRef);
        }

        [Fact]
        public void TheLinksShowTheCaseOfTheCiteAndTheCasesTheServiceFindsForIt()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "Roe v. Wade, 410 U.S. 113, 153 (1973). Id. at 152.");
            // The cases folder lies beside the test assembly. CodeBase is a URI, which
            // Uri.LocalPath turns into a path.
            string cases = Path.Combine(Path.GetDirectoryName(new Uri(typeof(LookupTests).Assembly.CodeBase).LocalPath), "cases");
            // The service is registered as the COM add-in under LMOInterface.LMOProgId, so the
            // dialog's links reach it through word.
            word.RegisterCOMAddIn(LMOInterface.LMOProgId, "case-law service", new CaseLaw.CaseLawService(cases));
            var shown = new List<string>();

            Run(doc, f =>
            {
                // Each link is clicked in turn. Its window is taken as the last form the dialog
                // owns, is recorded by title and first control's text, and is closed before the
                // next click.
                foreach (string link in new[] { "lblGetSuggestedDoc", "lblSearchLexis" })
                {
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<Label>(f, link), new object[] { EventArgs.Empty });
                    Form window = f.OwnedForms.Last();
                    shown.Add(window.Text + ": " + window.Controls[0].Text);
                    window.Close();
                }
            });

            // Both windows are titled with the cite. The first lists the case's reporters and
            // contains a sentence of its text; the second names the case the search found.
            Assert.StartsWith("Roe v. Wade, 410 U.S. 113, 153 (1973): 410 U.S. 113, *; 93 S. Ct. 705, **", shown[0]);
            Assert.Contains("The Constitution does not explicitly mention any right of privacy.", shown[0]);
            Assert.Equal("Search: Roe v. Wade, 410 U.S. 113, 153 (1973): Roe v. Wade, 410 U.S. 113 (Supreme Court of the United States, January 22, 1973)", shown[1].TrimEnd());
        }
    
        /// <summary>The names of the cites that one recogniser finds in a paragraph.</summary>
        static string[] Names(string type, string text)
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, text);
            // The factory builds the recogniser from its type name, and the recogniser's own
            // theRegex is the only pattern the worker is given.
            var cite = (PsychCite)new DynamicPsychFuncFactory().createInstance(type);
            var worker = new CCFWorker_Dynamic { wdApp = word, citeList = new List<PsychCite>(), types = new List<PsychCite_t> { new PsychCite_t(cite, cite.theRegex) } };
            // Paragraphs is 1-based as in Word, so this is the document's only paragraph.
            worker.search_text_block(doc.Paragraphs[1].Range, 0);
            // tabName is the name each found cite was given.
            return worker.citeList.Select(c => c.tabName).ToArray();
        }

        /// <summary>
        /// The third row has an amendment written out in words come back as "U.S. Const. Amend.
        /// 21", its number in digits.
        /// </summary>
        [Theory]
        [InlineData("PsychConst", "See Cal. Const. art. I, \u00a7 7.", "Cal. Const. art. I, \u00a7 7")]
        [InlineData("PsychConst", "See Cal. Const. art. I, \u00a7 17.5.", "Cal. Const. art. I, \u00a7 17.5")]
        [InlineData("PsychConst", "It rests on the Twenty-First Amendment to the United States Constitution.", "U.S. Const. Amend. 21")]
        [InlineData("PsychStateStatSpec", "See O.R.C. 2305.10.", "O.R.C. 2305.10")]
        public void ARecogniserNamesTheCiteItFinds(string type, string text, string name)
        {
            Assert.Equal(new[] { name }, Names(type, text));
        }

        [Fact]
        public void AnAmendmentNumberIsSetOffFromTheSectionAfterIt()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "Fourteenth Amendment to the U.S. Constitution, \u00a7 1");
            var cite = (PsychCite)new DynamicPsychFuncFactory().createInstance("PsychConst");
            // The cite gets its range and elements by hand rather than from a search, and only
            // "state" is set.
            cite.range = doc.Paragraphs[1].Range;
            cite.elements = new Dictionary<string, string> { { "state", "U.S." } };

            // make_xlink builds tabName from these alone, and the expected name has a comma
            // between "Amend. 14" and the section.
            cite.make_xlink();

            Assert.Equal("U.S. Const. Amend. 14, \u00a7 1", cite.tabName);
        }

        /// <summary>The cites find_specific_nonperiodicals finds in a paragraph, the publisher's rule
        /// data being one keyword and the titles that start with it.</summary>
        static string[] Nonperiodicals(string text, string keyword, params string[] titles)
        {
            // PsychSpecificNonperiodical and its nested entry type are reached by name, so the
            // list and dictionary types are built at run time with MakeGenericType.
            Type type = typeof(PsychCite).Assembly.GetType("CitrusFunctionality.PsychSpecificNonperiodical");
            Type entry = type.GetNestedType("regex_and_search_term_t");
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entry));
            foreach (string title in titles)
            {
                object e = Activator.CreateInstance(entry);
                // Each title pattern is anchored with ^ and captured as "title"; the entry's other
                // fields keep their defaults.
                entry.GetField("regex").SetValue(e, new Regex("^(?<title>" + title + ")"));
                list.Add(e);
            }
            var data = (System.Collections.IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(string), list.GetType()));
            data[keyword] = list;
            // Both static fields are saved before they are replaced and are restored in finally,
            // so later tests see the rule data the type had.
            object[] saved = { type.GetField("specific_nonperiodicals").GetValue(null), type.GetField("_theRegex").GetValue(null) };
            type.GetField("specific_nonperiodicals").SetValue(null, data);
            // The keyword must stand as a whole word, with \b on both sides.
            type.GetField("_theRegex").SetValue(null, new Regex(@"\b(?<keyword>" + keyword + @")\b"));
            try
            {
                var word = new WordApplication();
                WordDocument doc = TestHost.Document(word, text);
                // args[4] is the list the method fills. It is passed by reference, so it is read
                // back after Invoke.
                object[] args = { doc, doc.Paragraphs[1].Range, doc.Range(0, 0), 0, new List<PsychCite>() };
                type.GetMethod("find_specific_nonperiodicals").Invoke(null, args);
                // Each found range is trimmed, so spaces around it don't count.
                return ((List<PsychCite>)args[4]).Select(c => c.range.Text.Trim()).ToArray();
            }
            finally
            {
                type.GetField("specific_nonperiodicals").SetValue(null, saved[0]);
                type.GetField("_theRegex").SetValue(null, saved[1]);
            }
        }

        [Fact]
        public void ASpecificNonperiodicalTitleIsFound()
        {
            // The title pattern stops at "Torts", yet the expected cite runs on to the section "§
            // 402A" and stops before the year.
            Assert.Equal(new[] { "Restatement (Second) of Torts \u00a7 402A" },
                Nonperiodicals("See Restatement (Second) of Torts \u00a7 402A (1965).", "Restatement", @"Restatement\s+\(Second\)\s+of\s+Torts"));
        }

        [Fact]
        public void EverySpecificNonperiodicalTitleOfAParagraphIsFound()
        {
            // Two titles under one keyword give two cites, in the order they appear in the
            // paragraph.
            Assert.Equal(new[] { "Restatement (Second) of Torts \u00a7 402A", "Restatement (Second) of Contracts \u00a7 90" },
                Nonperiodicals("See Restatement (Second) of Torts \u00a7 402A (1965); Restatement (Second) of Contracts \u00a7 90 (1981).",
                    "Restatement", @"Restatement\s+\(Second\)\s+of\s+Torts", @"Restatement\s+\(Second\)\s+of\s+Contracts"));
        }

        class Periodical : PsychPeriodical
        {
            /// <summary>
            /// The subclass reaches periodical_name_map, which is protected, and writes one entry
            /// into its map.
            /// </summary>
            public static void Name(string key, string name) { periodical_name_map.map[key] = name; }
        }

        [Fact]
        public void APeriodicalCiteIsNamedWithTheNameTheMapGives()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "See 86 Harv L Rev 1045 (1973).");
            Periodical cite;
            using (new Dialogs())
                cite = new Periodical { range = doc.Range(4, 17), elements = new Dictionary<string, string> { { "volume", "86" }, { "reporter", "Harv L Rev" } } };
            // The name is mapped only after the cite is built, so the mapped name in tabName shows
            // that the map is read when populate runs.
            Periodical.Name("harvlrev", "Harv. L. Rev.");

            Assert.True(cite.populate(null));
            Assert.StartsWith("86 Harv. L. Rev. ", cite.tabName);
        }

        [Fact]
        public void EditCiteLoadsTheManagedCiteUnderTheSelectionIntoThePanel()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "See Roe v. Wade, 410 U.S. 113 (1973).");
            doc.AddBookmark("CITRUS_BOOKMARK1", WdStoryType.wdMainTextStory, 4, 36);
            // The cursor sits at 10 with nothing selected, inside the bookmark's 4 to 36.
            doc.Range(10, 10).Select();

            using (new Dialogs())
                new ThisAddIn(word).EditCite();

            // The first argument is the bookmark's text, and the 4 equals the bookmark's start.
            Assert.Equal(new[] { "ValidateCiteForPsych(Roe v. Wade, 410 U.S. 113 (1973), 4, )" }, word.MacrosRun);
        }
    }
}
