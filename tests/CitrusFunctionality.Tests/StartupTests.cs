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
            using (var dialogs = new Dialogs())
            {
                new ThisAddIn(word).ThisAddIn_Startup();
                Assert.Contains(dialogs.Seen, s => s.Contains("application file has been disabled"));
            }
            Assert.Empty(word.MacrosRun);
        }
    }
}
