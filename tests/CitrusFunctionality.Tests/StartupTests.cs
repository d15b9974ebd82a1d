using System.Linq;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace CitrusFunctionality.Tests
{
    public class StartupTests
    {
        [Fact]
        public void StartupRunsTheTemplateInitWhenItIsInstalledAndKeepsTheDocumentUnchanged()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "Some text.");
            // Marking the document saved lets the last assertion show that startup leaves it
            // unmodified.
            doc.Saved = true;
            word.InstallAddIn("Citrus.dot");

            new ThisAddIn(word).ThisAddIn_Startup();

            Assert.Equal(new[] { "Citrus.ThisDocument.DoStartupInit()" }, word.MacrosRun);
            Assert.True(doc.Saved);
        }

        [Fact]
        public void StartupWithoutTheTemplateTellsTheUserAndRunsNoMacro()
        {
            var word = new WordApplication();
            TestHost.Document(word, "Some text.");
            // The message box raised when the template is missing is answered and its text is kept
            // in dialogs.Seen.
            using (var dialogs = new Dialogs())
            {
                new ThisAddIn(word).ThisAddIn_Startup();
                Assert.Contains(dialogs.Seen, s => s.Contains("application file has been disabled"));
            }
            Assert.Empty(word.MacrosRun);
        }
    
        [Fact]
        public void SetCiteFormatRunsTheTemplateMacroWithTheFormatOnTheWholeDocumentThenClosesTheSpinner()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "First.", "Second.");

            new ThisAddIn(word).SetCiteFormat("The Bluebook");
            // SetCiteFormat leaves a form open that closes later, so messages are pumped until no
            // forms remain or 20 seconds pass.
            var waited = System.Diagnostics.Stopwatch.StartNew();
            while (System.Windows.Forms.Application.OpenForms.Count > 0 && waited.Elapsed.TotalSeconds < 20)
                System.Windows.Forms.Application.DoEvents();

            Assert.Equal(0, System.Windows.Forms.Application.OpenForms.Count);
            Assert.Equal(new[] { "SetJurFrRibbon(The Bluebook)" }, word.MacrosRun);
            // The whole document is selected, with each paragraph ending in "\r".
            Assert.Equal("First.\rSecond.\r", word.Selection.Text);
        }
    }
}
