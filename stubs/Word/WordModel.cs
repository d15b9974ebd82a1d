// STAND-IN for the word processor (the host that loads the add-in): a plain in-memory document
// behind the object-model interfaces of WordTypes.cs, with only the behaviour the add-in relies on.
// A document has a main-text, a footnotes and an endnotes story; positions are character offsets
// into a story; a paragraph ends with '\r'; a note's reference mark is '\u0002'. Ranges and
// bookmarks move with edits made before them. Macros of the word processor's template are not
// available: Run records each call and answers null, except EditUndo, which undoes the last edit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>The host application: holds the open document, its selection, the installed
    /// templates and the registered COM add-ins.</summary>
    public class WordApplication : Application
    {
        internal WordDocument active;
        internal readonly List<AddInItem> addIns = new List<AddInItem>();
        internal readonly List<ComAddInItem> comAddIns = new List<ComAddInItem>();

        /// <summary>Every macro run through Run, as "name(arg, arg)".</summary>
        public readonly List<string> MacrosRun = new List<string>();

        public WordDocument NewDocument()
        {
            active = new WordDocument(this);
            return active;
        }

        /// <summary>Opens a .docx file and makes it the active document.</summary>
        public WordDocument Open(string path)
        {
            WordDocument doc = NewDocument();
            DocxReader.Read(path, doc);
            doc.Saved = true;
            return doc;
        }

        public void InstallAddIn(string name)
        {
            addIns.Add(new AddInItem { Name = name, Installed = true });
        }

        public void RegisterCOMAddIn(string progId, string description, object automationObject)
        {
            comAddIns.Add(new ComAddInItem { ProgId = progId, Description = description, Object = automationObject });
        }

        public Application Application { get { return this; } }
        public Document ActiveDocument { get { return active; } }
        public Selection Selection { get { return active.selection; } }
        public AddIns AddIns { get { return new ListCollection<AddInItem>(addIns); } }
        public COMAddIns COMAddIns { get { return new ComAddInList(comAddIns); } }
        public float InchesToPoints(float Inches) { return Inches * 72f; }

        /// <summary>Late-bound entry (InvokeMember("Run", …)) and the one all Run calls end in.</summary>
        public object Run(string MacroName, params object[] args)
        {
            MacrosRun.Add(MacroName + "(" + string.Join(", ", args.Where(a => !(a is System.Reflection.Missing))) + ")");
            if (MacroName.EndsWith(".EditUndo", StringComparison.OrdinalIgnoreCase))
                active.Undo();
            return null;
        }

        object _Application.Run(string MacroName, ref object varg1, ref object varg2, ref object varg3, ref object varg4, ref object varg5, ref object varg6, ref object varg7, ref object varg8, ref object varg9, ref object varg10, ref object varg11, ref object varg12, ref object varg13, ref object varg14, ref object varg15, ref object varg16, ref object varg17, ref object varg18, ref object varg19, ref object varg20, ref object varg21, ref object varg22, ref object varg23, ref object varg24, ref object varg25, ref object varg26, ref object varg27, ref object varg28, ref object varg29, ref object varg30)
        {
            return Run(MacroName, varg1, varg2, varg3, varg4, varg5, varg6, varg7, varg8, varg9, varg10, varg11, varg12, varg13, varg14, varg15, varg16, varg17, varg18, varg19, varg20, varg21, varg22, varg23, varg24, varg25, varg26, varg27, varg28, varg29, varg30);
        }

        object _Application.Run(string MacroName, object varg1, object varg2, object varg3, object varg4, object varg5, object varg6, object varg7, object varg8, object varg9, object varg10, object varg11, object varg12, object varg13, object varg14, object varg15, object varg16, object varg17, object varg18, object varg19, object varg20, object varg21, object varg22, object varg23, object varg24, object varg25, object varg26, object varg27, object varg28, object varg29, object varg30)
        {
            return Run(MacroName, new[] { varg1, varg2, varg3, varg4, varg5, varg6, varg7, varg8, varg9, varg10, varg11, varg12, varg13, varg14, varg15, varg16, varg17, varg18, varg19, varg20, varg21, varg22, varg23, varg24, varg25, varg26, varg27, varg28, varg29, varg30 });
        }
    }

    /// <summary>An open document. The Append/Add methods build it (DocxReader uses them).</summary>
    public class WordDocument : Document
    {
        internal readonly WordApplication app;
        internal readonly Story main, footnotes, endnotes;
        internal readonly List<BookmarkItem> bookmarks = new List<BookmarkItem>();
        internal readonly List<VariableItem> variables = new List<VariableItem>();
        internal readonly List<FieldItem> fields = new List<FieldItem>();
        internal readonly List<RangeImpl> hyperlinks = new List<RangeImpl>();
        internal readonly List<RangeImpl> shapes = new List<RangeImpl>();
        internal readonly List<NoteItem> footnoteList = new List<NoteItem>();
        internal readonly List<NoteItem> endnoteList = new List<NoteItem>();
        internal readonly SelectionImpl selection;
        internal readonly Stack<Edit> undo = new Stack<Edit>();
        private int noteReference;

        internal WordDocument(WordApplication app)
        {
            this.app = app;
            main = new Story(this, WdStoryType.wdMainTextStory);
            footnotes = new Story(this, WdStoryType.wdFootnotesStory);
            endnotes = new Story(this, WdStoryType.wdEndnotesStory);
            selection = new SelectionImpl(main.NewRange(0, 0));
        }

        internal Story StoryOf(WdStoryType type)
        {
            return type == WdStoryType.wdFootnotesStory ? footnotes : type == WdStoryType.wdEndnotesStory ? endnotes : main;
        }

        /// <summary>Appends text to a story and returns where it starts.</summary>
        public int AppendText(WdStoryType story, string text, bool underline = false)
        {
            Story s = StoryOf(story);
            int at = s.Length;
            s.Append(text, underline, 0);
            return at;
        }

        /// <summary>Ends the paragraph being built with '\r' and gives it its left indent (points).</summary>
        public void EndParagraph(WdStoryType story, float leftIndent = 0)
        {
            Story s = StoryOf(story);
            for (int i = s.Length - 1; i >= 0 && s.Text[i] != '\r'; i--)
                s.Indent[i] = leftIndent;
            s.Append("\r", false, leftIndent);
        }

        /// <summary>Puts a footnote (or endnote) reference mark at the end of the main text and the note's
        /// text (paragraphs separated by '\r') into its story.</summary>
        public void AddNote(WdStoryType story, string text)
        {
            int start = BeginNote(story);
            AppendText(story, text);
            EndParagraph(story);
            EndNote(story, start);
        }

        /// <summary>Puts the reference mark in the main text and the note's own mark in its story; the
        /// note's paragraphs follow and EndNote closes it.</summary>
        internal int BeginNote(WdStoryType story)
        {
            noteReference = AppendText(WdStoryType.wdMainTextStory, "\u0002");
            return AppendText(story, "\u0002") + 1;
        }

        internal void EndNote(WdStoryType story, int start)
        {
            List<NoteItem> list = story == WdStoryType.wdEndnotesStory ? endnoteList : footnoteList;
            RangeImpl content = StoryOf(story).NewRange(start, StoryOf(story).Length - 1);
            content.grows = true;
            list.Add(new NoteItem(this, list, content, main.NewRange(noteReference, noteReference + 1)));
        }

        public void AddBookmark(string name, WdStoryType story, int start, int end)
        {
            new BookmarksImpl(this, null).Add(name, StoryOf(story).NewRange(start, end));
        }

        public void AddVariable(string name, string value)
        {
            variables.Add(new VariableItem { doc = this, Name = name, Value = value });
        }

        public void AddField(WdFieldType type, WdStoryType story, int start, int end)
        {
            fields.Add(new FieldItem { doc = this, Type = type, range = StoryOf(story).NewRange(start, end) });
        }

        public void AddHyperlink(WdStoryType story, int start, int end) { hyperlinks.Add(StoryOf(story).NewRange(start, end)); }

        public void AddShape(WdStoryType story, int at) { shapes.Add(StoryOf(story).NewRange(at, at)); }

        /// <summary>The text of a story, for printing.</summary>
        public string StoryText(WdStoryType story) { return StoryOf(story).Text.ToString(); }

        internal void Undo()
        {
            if (undo.Count == 0) return;
            Edit e = undo.Pop();
            e.story.Replace(e.start, e.start + e.newLength, e.oldText, null, false, e.oldUnderline);
        }

        public Application Application { get { return app; } }
        public Bookmarks Bookmarks { get { return new BookmarksImpl(this, null); } }
        public Variables Variables { get { return new ListCollection<VariableItem>(variables); } }
        public Fields Fields { get { return new ListCollection<FieldItem>(fields.Where(f => f.range.story == main)); } }
        public Footnotes Footnotes { get { return new NoteList(footnoteList); } }
        public Endnotes Endnotes { get { return new NoteList(endnoteList); } }
        public Paragraphs Paragraphs { get { return main.ParagraphItems(0, main.Length); } }
        public StoryRanges StoryRanges { get { return new StoryRangeList(this); } }
        public bool Saved { get; set; }

        public Range Range(object Start = null, object End = null)
        {
            int s = Start == null || Start is System.Reflection.Missing ? 0 : Convert.ToInt32(Start);
            int e = End == null || End is System.Reflection.Missing ? main.Length : Convert.ToInt32(End);
            return main.NewRange(s, e);
        }

        /// <summary>
        /// EditorID is ignored and the selection becomes the whole main text, whereas Word selects
        /// only the ranges that the given editor may change in a protected document.
        /// </summary>
        public void SelectAllEditableRanges(object EditorID = null) { selection.MoveTo(main, 0, main.Length); }
    }

    internal class Edit
    {
        public Story story;
        public int start, newLength;
        public string oldText;
        public bool[] oldUnderline;
    }

    /// <summary>One story's text with per-character underline and paragraph indent, and every live
    /// range over it, which edits move.</summary>
    internal class Story
    {
        internal readonly WordDocument doc;
        internal readonly WdStoryType type;
        internal readonly StringBuilder Text = new StringBuilder();
        internal readonly List<bool> Underline = new List<bool>();
        internal readonly List<float> Indent = new List<float>();
        private readonly List<WeakReference> live = new List<WeakReference>();

        internal Story(WordDocument doc, WdStoryType type) { this.doc = doc; this.type = type; }

        internal int Length { get { return Text.Length; } }

        internal RangeImpl NewRange(int start, int end)
        {
            var r = new RangeImpl(this);
            r.Start = start;
            r.End = end;
            live.Add(new WeakReference(r));
            return r;
        }

        internal void Append(string text, bool underline, float indent)
        {
            Text.Append(text);
            Underline.AddRange(Enumerable.Repeat(underline, text.Length));
            Indent.AddRange(Enumerable.Repeat(indent, text.Length));
        }

        /// <summary>Replaces [s, e) with text: the editor range then covers the new text, other ranges
        /// move; new text takes the underline of the text it replaces (or of the character before) and
        /// the indent of its paragraph.</summary>
        internal void Replace(int s, int e, string text, RangeImpl editor, bool recordUndo = true, bool[] underline = null)
        {
            int n = text.Length;
            if (recordUndo)
                doc.undo.Push(new Edit { story = this, start = s, newLength = n, oldText = Text.ToString(s, e - s), oldUnderline = Underline.GetRange(s, e - s).ToArray() });
            bool under = e > s ? Underline[s] : s > 0 && Underline[s - 1];
            int mark = Text.ToString().IndexOf('\r', e);
            float indent = mark >= 0 ? Indent[mark] : 0;
            Text.Remove(s, e - s).Insert(s, text);
            Underline.RemoveRange(s, e - s);
            Underline.InsertRange(s, underline ?? Enumerable.Repeat(under, n).ToArray());
            Indent.RemoveRange(s, e - s);
            Indent.InsertRange(s, Enumerable.Repeat(indent, n));
            live.RemoveAll(w => !w.IsAlive);
            foreach (WeakReference w in live.ToList())
            {
                var r = w.Target as RangeImpl;
                if (r != null && r != editor) r.Shift(s, e, n);
            }
            if (editor != null) { editor.start = s; editor.end = s + n; }
            doc.Saved = false;
        }

        /// <summary>Paragraph spans [start, end) (each with its '\r') that overlap [s, e).</summary>
        internal List<int[]> ParagraphsIn(int s, int e)
        {
            var list = new List<int[]>();
            int ps = 0;
            for (int i = 0; i < Length; i++)
            {
                if (Text[i] != '\r' && i != Length - 1) continue;
                if (Overlaps(ps, i + 1, s, e)) list.Add(new[] { ps, i + 1 });
                ps = i + 1;
            }
            return list;
        }

        internal Paragraphs ParagraphItems(int s, int e)
        {
            return new ParagraphList(ParagraphsIn(s, e).Select(p => new ParagraphItem(NewRange(p[0], p[1]))));
        }

        /// <summary>Sentences of the paragraphs overlapping [s, e): a sentence ends after '.', '!' or '?'
        /// (and any closing quotes or brackets) followed by spaces, which it keeps, or at the paragraph end.</summary>
        internal List<int[]> SentencesIn(int s, int e)
        {
            var list = new List<int[]>();
            foreach (int[] p in ParagraphsIn(s, e))
            {
                int start = p[0];
                for (int i = p[0]; i < p[1]; i++)
                {
                    int j = i + 1;
                    if (".!?".IndexOf(Text[i]) >= 0)
                    {
                        while (j < p[1] && "\"'”’)]".IndexOf(Text[j]) >= 0) j++;
                        int k = j;
                        while (k < p[1] && (Text[k] == ' ' || Text[k] == '\u00A0' || Text[k] == '\t')) k++;
                        if (k == j && j < p[1] - 1) continue;
                        j = k == p[1] - 1 ? p[1] : k;
                    }
                    else if (j < p[1]) continue;
                    if (Overlaps(start, j, s, e)) list.Add(new[] { start, j });
                    start = j;
                    i = j - 1;
                }
            }
            return list;
        }

        /// <summary>Words overlapping [s, e): a run of letters and digits, or one other character, with
        /// the spaces after it.</summary>
        internal List<int[]> WordsIn(int s, int e)
        {
            var list = new List<int[]>();
            foreach (int[] p in ParagraphsIn(s, e))
            {
                int i = p[0];
                while (i < p[1])
                {
                    int j = i + 1;
                    if (char.IsLetterOrDigit(Text[i]))
                        while (j < p[1] && (char.IsLetterOrDigit(Text[j]) || (Text[j] == '\'' || Text[j] == '’') && j + 1 < p[1] && char.IsLetter(Text[j + 1]))) j++;
                    if (Text[i] != '\r')
                        while (j < p[1] && (Text[j] == ' ' || Text[j] == '\u00A0')) j++;
                    if (Overlaps(i, j, s, e)) list.Add(new[] { i, j });
                    i = j;
                }
            }
            return list;
        }

        /// <summary>Whether span [a, b) overlaps [s, e); an empty span overlaps the span it lies in.</summary>
        internal static bool Overlaps(int a, int b, int s, int e)
        {
            if (s == e) return a <= s && (s < b || a == b);
            if (a == b) return s <= a && a < e;
            return a < e && b > s;
        }
    }

    internal class RangeImpl : Range
    {
        internal readonly Story story;
        internal int start, end;
        /// <summary>Text inserted at either edge goes inside (a note's extent).</summary>
        internal bool grows;

        internal RangeImpl(Story story) { this.story = story; }

        private int Clamp(int v) { return Math.Max(0, Math.Min(v, story.Length)); }

        public int Start
        {
            get { return start; }
            set { start = Clamp(value); if (end < start) end = start; }
        }

        public int End
        {
            get { return end; }
            set { end = Clamp(value); if (start > end) start = end; }
        }

        public string Text
        {
            get { return start == end ? null : story.Text.ToString(start, end - start); }
            set { story.Replace(start, end, value ?? "", this); }
        }

        internal void Shift(int s, int e, int n)
        {
            int delta = n - (e - s);
            int ns, ne;
            if (start < s || start == s && (s < e || grows)) ns = start;
            else if (start >= e) ns = start + delta;
            else ns = s;
            if (end < s) ne = end;
            else if (end > e) ne = end + delta;
            else if (s == e) ne = grows || start == end ? end + n : end;
            else ne = end == s ? s : s + n;
            start = ns;
            end = Math.Max(ns, ne);
        }

        public Range Duplicate { get { return story.NewRange(start, end); } }
        public Application Application { get { return story.doc.app; } }
        public WdStoryType StoryType { get { return story.type; } }
        public Footnotes Footnotes { get { return new NoteList(NotesIn(story.doc.footnoteList)); } }
        public Endnotes Endnotes { get { return new NoteList(NotesIn(story.doc.endnoteList)); } }

        /// <summary>In the main text, the notes whose reference mark lies in the range; in a notes story,
        /// the notes the range lies in.</summary>
        private List<NoteItem> NotesIn(List<NoteItem> notes)
        {
            return notes.Where(n => story == story.doc.main
                ? Story.Overlaps(n.reference.start, n.reference.end, start, end)
                : n.content.story == story && (Story.Overlaps(n.content.start, n.content.end, start, end) || start == end && start == n.content.end)).ToList();
        }

        private bool Touches(RangeImpl r) { return r.story == story && Story.Overlaps(r.start, r.end, start, end); }

        public Bookmarks Bookmarks { get { return new BookmarksImpl(story.doc, this); } }
        public Hyperlinks Hyperlinks { get { return new ListCollection<RangeImpl>(story.doc.hyperlinks.Where(Touches)); } }
        public ShapeRange ShapeRange { get { return new ListCollection<RangeImpl>(story.doc.shapes.Where(Touches)); } }
        public Fields Fields { get { return new ListCollection<FieldItem>(story.doc.fields.Where(f => Touches(f.range))); } }
        public Paragraphs Paragraphs { get { return story.ParagraphItems(start, end); } }
        public Sentences Sentences { get { return new RangeList(story.SentencesIn(start, end).Select(p => story.NewRange(p[0], p[1]))); } }
        public Words Words { get { return new RangeList(story.WordsIn(start, end).Select(p => story.NewRange(p[0], p[1]))); } }
        public Font Font { get { return new FontItem(this); } }
        public void Select() { story.doc.selection.MoveTo(story, start, end); }
        public bool InRange(Range Range)
        {
            var other = (RangeImpl)Range;
            return other.story == story && other.start <= start && end <= other.end;
        }
    }

    internal class FontItem : Font
    {
        private readonly RangeImpl r;
        internal FontItem(RangeImpl r) { this.r = r; }

        public WdUnderline Underline
        {
            get
            {
                List<bool> u = r.story.Underline;
                if (r.start == r.end)
                    return u.Count > 0 && u[Math.Max(0, Math.Min(r.start - 1, u.Count - 1))] ? WdUnderline.wdUnderlineSingle : WdUnderline.wdUnderlineNone;
                int count = u.Skip(r.start).Take(r.end - r.start).Count(x => x);
                return count == 0 ? WdUnderline.wdUnderlineNone : count == r.end - r.start ? WdUnderline.wdUnderlineSingle : WdUnderline.wdUndefined;
            }
            set
            {
                // Only wdUnderlineSingle sets underline here, and any other value, such as
                // wdUnderlineDouble, clears it. Word applies the requested underline style, so a
                // range set to double underline reads back as wdUnderlineNone in this stub.
                for (int i = r.start; i < r.end; i++) r.story.Underline[i] = value == WdUnderline.wdUnderlineSingle;
            }
        }
    }

    internal class SelectionImpl : Selection
    {
        private RangeImpl r;
        internal SelectionImpl(RangeImpl r) { this.r = r; }

        internal void MoveTo(Story story, int start, int end) { r = story.NewRange(start, end); }

        public Range Range { get { return r.Duplicate; } }
        public Bookmarks Bookmarks { get { return r.Bookmarks; } }
        public string Text { get { return r.Text; } set { r.Text = value; } }
        public int Start { get { return r.Start; } set { r.Start = value; } }
        public int End { get { return r.End; } set { r.End = value; } }
        public void SetRange(int Start, int End) { r.Start = Start; r.End = End; }
    }

    internal class BookmarkItem : Bookmark
    {
        internal WordDocument doc;
        internal RangeImpl range;
        public string Name { get; internal set; }
        public Range Range { get { return range.Duplicate; } }
        public int Start { get { return range.Start; } set { range.Start = value; } }
        public int End { get { return range.End; } set { range.End = value; } }
        public WdStoryType StoryType { get { return range.story.type; } }
        public bool Empty { get { return range.start == range.end; } }
        public void Delete() { doc.bookmarks.Remove(this); }
        public void Select() { range.Select(); }
    }

    /// <summary>The document's bookmarks (by name, as Word sorts them) or those touching a range (by
    /// position).</summary>
    internal class BookmarksImpl : Bookmarks
    {
        private readonly WordDocument doc;
        private readonly RangeImpl scope;
        internal BookmarksImpl(WordDocument doc, RangeImpl scope) { this.doc = doc; this.scope = scope; }

        private List<BookmarkItem> Items()
        {
            if (scope == null)
                return doc.bookmarks.OrderBy(b => b.Name, StringComparer.OrdinalIgnoreCase).ToList();
            return doc.bookmarks.Where(b => b.range.story == scope.story && Story.Overlaps(b.range.start, b.range.end, scope.start, scope.end))
                .OrderBy(b => b.range.start).ToList();
        }

        public int Count { get { return Items().Count; } }
        public IEnumerator GetEnumerator() { return Items().GetEnumerator(); }

        public Bookmark Add(string Name, ref object Range) { return Add(Name, Range); }

        public Bookmark Add(string Name, object Range = null)
        {
            RangeImpl at = Range as RangeImpl ?? (RangeImpl)doc.selection.Range;
            // This stub accepts any name. Word rejects a bookmark name that does not begin with a
            // letter or that holds spaces or punctuation other than underscores, and raises an
            // error.
            doc.bookmarks.RemoveAll(b => b.Name.Equals(Name, StringComparison.OrdinalIgnoreCase));
            var bm = new BookmarkItem { doc = doc, Name = Name, range = at.story.NewRange(at.start, at.end) };
            doc.bookmarks.Add(bm);
            return bm;
        }
    }

    internal class VariableItem : Variable
    {
        internal WordDocument doc;
        public string Name { get; internal set; }
        public string Value { get; internal set; }
        public void Delete() { doc.variables.Remove(this); }
    }

    internal class FieldItem : Field
    {
        internal WordDocument doc;
        internal RangeImpl range;
        public WdFieldType Type { get; internal set; }

        /// <summary>Removes the field and its result text.</summary>
        public void Delete()
        {
            doc.fields.Remove(this);
            range.Text = "";
        }
    }

    internal class NoteItem : Footnote, Endnote
    {
        private readonly WordDocument doc;
        private readonly List<NoteItem> list;
        internal readonly RangeImpl content, reference;
        internal NoteItem(WordDocument doc, List<NoteItem> list, RangeImpl content, RangeImpl reference)
        {
            this.doc = doc; this.list = list; this.content = content; this.reference = reference;
        }

        public Range Range { get { return content.Duplicate; } }
        public Range Reference { get { return reference.Duplicate; } }
        public int Index { get { return list.IndexOf(this) + 1; } }
    }

    internal class ParagraphItem : Paragraph
    {
        private readonly RangeImpl range;
        internal ParagraphItem(RangeImpl range) { this.range = range; }
        public Range Range { get { return range.Duplicate; } }
        public float LeftIndent { get { return range.story.Indent[range.end - 1]; } }
    }

    internal class AddInItem : AddIn
    {
        public string Name { get; internal set; }
        public bool Installed { get; internal set; }
    }

    internal class ComAddInItem : COMAddIn
    {
        public string ProgId { get; internal set; }
        public string Description { get; internal set; }
        /// <summary>
        /// Connect is fixed at true in this stub. In Office it reports whether the add-in is
        /// currently loaded, so it can be false.
        /// </summary>
        public bool Connect { get { return true; } }
        public object Object { get; internal set; }
    }

    /// <summary>A snapshot of a collection (so items may be deleted while it is walked); Word's
    /// indexes start at 1.</summary>
    internal class ListCollection<T> : Variables, Fields, Hyperlinks, ShapeRange, AddIns
    {
        protected readonly List<T> items;
        internal ListCollection(IEnumerable<T> items) { this.items = items.ToList(); }
        public int Count { get { return items.Count; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        protected T At(int index)
        {
            if (index < 1 || index > items.Count) throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
            return items[index - 1];
        }
    }

    internal class NoteList : ListCollection<NoteItem>, Footnotes, Endnotes
    {
        internal NoteList(IEnumerable<NoteItem> items) : base(items) { }
        Footnote Footnotes.this[int Index] { get { return At(Index); } }
        Endnote Endnotes.this[int Index] { get { return At(Index); } }
    }

    internal class ParagraphList : ListCollection<Paragraph>, Paragraphs
    {
        internal ParagraphList(IEnumerable<Paragraph> items) : base(items) { }
        public Paragraph this[int Index] { get { return At(Index); } }
    }

    internal class RangeList : ListCollection<Range>, Sentences, Words
    {
        internal RangeList(IEnumerable<Range> items) : base(items) { }
        public Range this[int Index] { get { return At(Index); } }
    }

    internal class StoryRangeList : StoryRanges
    {
        private readonly WordDocument doc;
        internal StoryRangeList(WordDocument doc) { this.doc = doc; }
        /// <summary>
        /// Any story type other than footnotes or endnotes resolves to the main text here, so a
        /// header story type gives the whole main text. Word returns that story instead, or raises
        /// an error when the document has no such story. This stub also returns an empty footnotes
        /// or endnotes story rather than failing.
        /// </summary>
        public Range this[WdStoryType Index] { get { Story s = doc.StoryOf(Index); return s.NewRange(0, s.Length); } }
    }

    internal class ComAddInList : ListCollection<ComAddInItem>, COMAddIns
    {
        internal ComAddInList(IEnumerable<ComAddInItem> items) : base(items) { }
        public COMAddIn Item(object Index)
        {
            if (Index is string)
                return items.FirstOrDefault(a => a.ProgId == (string)Index) ?? At(0);
            return At(Convert.ToInt32(Index));
        }
    }
}
