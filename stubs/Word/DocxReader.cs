// STAND-IN for the word processor's file opening: reads a .docx (body paragraphs with their left
// indent and single-underlined runs, bookmarks, footnotes, endnotes, document variables, fields
// and hyperlinks) into a WordDocument.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    internal class DocxReader
    {
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private readonly WordDocument doc;
        private readonly Dictionary<string, XElement> footnotes, endnotes;
        private readonly Dictionary<string, KeyValuePair<string, int>> openBookmarks = new Dictionary<string, KeyValuePair<string, int>>();
        private readonly Stack<KeyValuePair<int, StringBuilder>> openFields = new Stack<KeyValuePair<int, StringBuilder>>();
        private WdStoryType story;

        private DocxReader(WordDocument doc, ZipArchive zip)
        {
            this.doc = doc;
            footnotes = Notes(zip, "word/footnotes.xml", "footnote");
            endnotes = Notes(zip, "word/endnotes.xml", "endnote");
        }

        internal static void Read(string path, WordDocument doc)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                var reader = new DocxReader(doc, zip);
                reader.story = WdStoryType.wdMainTextStory;
                // Only the body, footnotes, endnotes and settings are read, so header, footer and
                // comment text never enters the document in this stub, whereas Word loads those
                // stories too.
                reader.Block(Part(zip, "word/document.xml").Root.Element(W + "body"));
                XDocument settings = Part(zip, "word/settings.xml");
                if (settings != null)
                    foreach (XElement v in settings.Descendants(W + "docVar"))
                        doc.AddVariable((string)v.Attribute(W + "name"), (string)v.Attribute(W + "val"));
            }
        }

        private static XDocument Part(ZipArchive zip, string name)
        {
            ZipArchiveEntry e = zip.GetEntry(name);
            if (e == null) return null;
            using (Stream s = e.Open()) return XDocument.Load(s);
        }

        private static Dictionary<string, XElement> Notes(ZipArchive zip, string part, string element)
        {
            XDocument x = Part(zip, part);
            return x == null ? new Dictionary<string, XElement>()
                : x.Root.Elements(W + element).ToDictionary(n => (string)n.Attribute(W + "id"));
        }

        /// <summary>Paragraphs of a body, table cell or note, in order.</summary>
        private void Block(XElement container)
        {
            foreach (XElement e in container.Elements())
            {
                if (e.Name == W + "p")
                {
                    Inline(e);
                    XElement ind = e.Element(W + "pPr")?.Element(W + "ind");
                    string left = (string)ind?.Attribute(W + "left") ?? (string)ind?.Attribute(W + "start");
                    doc.EndParagraph(story, left == null ? 0 : int.Parse(left) / 20f);
                }
                else if (e.Name == W + "sectPr") { }
                else
                {
                    Mark(e);
                    Block(e);
                }
            }
        }

        private int Here { get { return doc.StoryOf(story).Length; } }

        /// <summary>The content of a paragraph: runs, notes, bookmarks, fields and hyperlinks.</summary>
        private void Inline(XElement parent)
        {
            foreach (XElement e in parent.Elements())
            {
                string name = e.Name.LocalName;
                if (e.Name.Namespace != W || name == "pPr" || name == "rPr" || name == "del") continue;
                if (name == "instrText") { if (openFields.Count > 0) openFields.Peek().Value.Append(e.Value); }
                else if (name == "t") doc.AppendText(story, e.Value, Underlined(parent));
                else if (name == "tab") doc.AppendText(story, "\t");
                else if (name == "br" || name == "cr") doc.AppendText(story, (string)e.Attribute(W + "type") == "page" ? "\f" : "\v");
                else if (name == "noBreakHyphen") doc.AppendText(story, "\u001e");
                else if (name == "softHyphen") doc.AppendText(story, "\u001f");
                else if (name == "footnoteReference" || name == "endnoteReference") Note(e, name == "footnoteReference");
                else if (name == "drawing" || name == "pict") doc.AddShape(story, Here);
                else if (name == "fldChar") Field((string)e.Attribute(W + "fldCharType"));
                else if (name == "fldSimple" || name == "hyperlink")
                {
                    int start = Here;
                    Inline(e);
                    if (name == "hyperlink") doc.AddHyperlink(story, start, Here);
                    else AddField((string)e.Attribute(W + "instr"), start);
                }
                else if (!Mark(e)) Inline(e);
            }
        }

        /// <summary>Bookmark starts and ends; false for any other element.</summary>
        private bool Mark(XElement e)
        {
            string id = (string)e.Attribute(W + "id");
            if (e.Name == W + "bookmarkStart")
                openBookmarks[id] = new KeyValuePair<string, int>((string)e.Attribute(W + "name"), Here);
            else if (e.Name == W + "bookmarkEnd")
            {
                KeyValuePair<string, int> open;
                if (openBookmarks.TryGetValue(id, out open) && !open.Key.StartsWith("_"))
                    doc.AddBookmark(open.Key, story, open.Value, Here);
                openBookmarks.Remove(id);
            }
            else return false;
            return true;
        }

        private static bool Underlined(XElement run)
        {
            // Only the value single counts as underlined; double, dotted and other styles read as
            // plain here, whereas Word reports each as its own WdUnderline value.
            return (string)run.Element(W + "rPr")?.Element(W + "u")?.Attribute(W + "val") == "single";
        }

        private void Note(XElement reference, bool isFootnote)
        {
            XElement note;
            if (!(isFootnote ? footnotes : endnotes).TryGetValue((string)reference.Attribute(W + "id"), out note)) return;
            WdStoryType outer = story;
            story = isFootnote ? WdStoryType.wdFootnotesStory : WdStoryType.wdEndnotesStory;
            int start = doc.BeginNote(story);
            Block(note);
            doc.EndNote(story, start);
            story = outer;
        }

        /// <summary>Complex fields: the instruction is collected, the result text is the field's range.</summary>
        private void Field(string type)
        {
            if (type == "begin") openFields.Push(new KeyValuePair<int, StringBuilder>(-1, new StringBuilder()));
            else if (type == "separate" && openFields.Count > 0)
                openFields.Push(new KeyValuePair<int, StringBuilder>(Here, openFields.Pop().Value));
            else if (type == "end" && openFields.Count > 0)
            {
                KeyValuePair<int, StringBuilder> f = openFields.Pop();
                AddField(f.Value.ToString(), f.Key < 0 ? Here : f.Key);
            }
        }

        private void AddField(string instr, int start)
        {
            string code = (instr ?? "").Trim().Split(' ')[0].ToUpperInvariant();
            // Only these codes get their own type; any other, such as PAGE or HYPERLINK, becomes
            // wdFieldEmpty in this stub, unlike Word, which types every field by its code.
            var types = new Dictionary<string, WdFieldType> {
                { "ADDIN", WdFieldType.wdFieldAddin }, { "BIBLIOGRAPHY", WdFieldType.wdFieldBibliography },
                { "CITATION", WdFieldType.wdFieldCitation }, { "DATABASE", WdFieldType.wdFieldDatabase },
                { "INDEX", WdFieldType.wdFieldIndex }, { "XE", WdFieldType.wdFieldIndexEntry },
                { "LINK", WdFieldType.wdFieldLink }, { "TOA", WdFieldType.wdFieldTOA }, { "TA", WdFieldType.wdFieldTOAEntry },
                { "TOC", WdFieldType.wdFieldTOC }, { "TC", WdFieldType.wdFieldTOCEntry }, { "SUBJECT", WdFieldType.wdFieldSubject } };
            WdFieldType type;
            doc.AddField(types.TryGetValue(code, out type) ? type : WdFieldType.wdFieldEmpty, story, start, Here);
        }
    }
}
