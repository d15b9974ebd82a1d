/*
 * Tests the workers' parsing helpers. ManagedCiteWorker_Dynamic is checked reading numbered key
 * and value tags into a search term, pin, pattern and parallel. VBAMacros.analyzeMetaData is
 * checked splitting pipe-separated case data. CCFWorker_Dynamic is checked setting its cite type
 * order from XML and removing index and contents fields from a document's text and footnotes.
 */
using System.Linq;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace CitrusFunctionality.Tests
{
    public class WorkerTests
    {
        [Fact]
        public void ExtractXLinkBuildsTheSearchTermAndPinOfAManagedCite()
        {
            // Here the tags are numbered 1 to 4, and there is an _original_string tag but no
            // _current_format tag.
            string tagged = "<citation._original_string>Roe v. Wade, 410 U.S. 113, 153 (1973)</citation._original_string>"
                + "<citation.key1>Reporter.Volume</citation.key1><citation.value1>410</citation.value1>"
                + "<citation.key2>Reporter.Name</citation.key2><citation.value2>U.S.</citation.value2>"
                + "<citation.key3>Reporter.FirstPage</citation.key3><citation.value3>113</citation.value3>"
                + "<citation.key4>Reporter.__PinPages.First</citation.key4><citation.value4>153</citation.value4>";
            string tabName = "", pin;

            // The term is volume, reporter name and first page joined by spaces, and tabName is
            // set to the same string. The pin comes from the __PinPages.First value.
            string term = new ManagedCiteWorker_Dynamic().extractXLink(tagged, ref tabName, out pin);

            Assert.Equal("410 U.S. 113", term);
            Assert.Equal(term, tabName);
            Assert.Equal("153", pin);
        }

        [Fact]
        public void SetParallelGivesAnEmptyPatternForACiteWithoutFormat()
        {
            bool isParallel;
            string parallel, pattern;

            // Without a _current_format tag, the pattern is empty and the cite is not parallel.
            new ManagedCiteWorker_Dynamic().setParallel("<citation._original_string>Roe v. Wade</citation._original_string>", out isParallel, out parallel, out pattern);

            Assert.Equal("", pattern);
            Assert.False(isParallel);
        }

        [Fact]
        public void SetParallelReadsAnAdministrativeReporterName()
        {
            // The reporter names come under NameAdmin keys rather than Name.
            string tagged = "<citation._current_format>Full.CaseCitation</citation._current_format>"
                + "<citation.key1>Reporter.Volume</citation.key1><citation.value1>5</citation.value1>"
                + "<citation.key2>Reporter.NameAdmin</citation.key2><citation.value2>N.L.R.B.</citation.value2>"
                + "<citation.key3>Reporter.NextReporter.Volume</citation.key3><citation.value3>9</citation.value3>"
                + "<citation.key4>Reporter.NextReporter.NameAdmin</citation.key4><citation.value4>L.R.R.M.</citation.value4>"
                + "<citation.key5>Reporter.NextReporter.FirstPage</citation.key5><citation.value5>12</citation.value5>";
            bool isParallel;
            string parallel, pattern;

            new ManagedCiteWorker_Dynamic().setParallel(tagged, out isParallel, out parallel, out pattern);

            Assert.Equal("Full.CaseCitation", pattern);
            // The parallel is the NextReporter volume, name and first page: "9 L.R.R.M. 12".
            Assert.Equal("9 L.R.R.M. 12", parallel);
        }

        [Fact]
        public void AnalyzeMetaDataKeepsTheCiteAfterTheFourthPipe()
        {
            var vba = new VBAMacros(TestHost.Document(new WordApplication(), "Text."));

            // The five fields are US, 1973, Roe v. Wade, 113 and 410 U.S. 113. The cite is
            // everything after the fourth pipe, and "Wade" is the party after "v." in the third
            // field.
            var hash = vba.analyzeMetaData("US|1973|Roe v. Wade|113|410 U.S. 113");

            Assert.Equal("410 U.S. 113", hash["cite"]);
            Assert.Equal("Wade", hash["second_party"]);
        }

        [Fact]
        public void ReplaceCiteTypeOrderSetsTheConfiguredOrder()
        {
            var xml = new System.Xml.XmlDocument();
            xml.LoadXml("<Reconfig><CiteTypeOrder>PsychCase,PsychId</CiteTypeOrder></Reconfig>");
            var ccfw = new CCFWorker_Dynamic();

            // The element's text is split at commas into the order.
            ccfw.replaceCiteTypeOrder(xml.GetElementsByTagName("CiteTypeOrder"));

            Assert.Equal(new[] { "PsychCase", "PsychId" }, ccfw.citeTypeOrder);
        }

        [Fact]
        public void ClearDocumentMetadataDeletesOnlyTheListedFieldKindsInTextAndNotes()
        {
            var word = new WordApplication();
            WordDocument doc = TestHost.Document(word, "Contents", "Page 7");
            // 0 to 8 spans "Contents". The empty field spans 14 to 15, the "7" of the second
            // paragraph, which starts at 9.
            doc.AddField(WdFieldType.wdFieldTOC, WdStoryType.wdMainTextStory, 0, 8);
            doc.AddField(WdFieldType.wdFieldEmpty, WdStoryType.wdMainTextStory, 14, 15);
            doc.AddNote(WdStoryType.wdFootnotesStory, "Entry");
            Range note = doc.Footnotes[1].Range;
            // A table-of-authorities entry field placed over the footnote text.
            doc.AddField(WdFieldType.wdFieldTOAEntry, WdStoryType.wdFootnotesStory, note.Start, note.End);

            new CCFWorker_Dynamic { wdApp = word }.clear_document_metadata();

            // The contents and entry fields are gone, and only the empty field remains.
            Assert.Equal(new[] { WdFieldType.wdFieldEmpty }, doc.Fields.Cast<Field>().Select(f => f.Type).ToArray());
            Assert.Equal(0, doc.Footnotes[1].Range.Fields.Count);
            // Deleting the contents field removes "Contents" too, so the main text now begins with
            // its paragraph mark.
            Assert.StartsWith("\r", doc.StoryText(WdStoryType.wdMainTextStory));
        }
    }
}
