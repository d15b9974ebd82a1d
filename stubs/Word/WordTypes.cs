// STAND-IN for the word processor's object model (Microsoft.Office.Interop.Word and
// Microsoft.Office.Core.COMAddIn). The real host is not available here and is not rebuilt: this
// assembly declares only the types and members the add-in calls. WordModel.cs gives them plain
// behaviour over an in-memory document; DocxReader.cs opens a .docx into it.
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
    public enum WdStoryType { wdMainTextStory = 1, wdFootnotesStory = 2, wdEndnotesStory = 3 }

    /// <summary>wdFieldEmpty stands for any field of a kind the add-in does not name.</summary>
    public enum WdFieldType
    {
        /// <summary>
        /// Unlike Word, where these names keep their own fixed numbers (wdFieldTOC is 13), these
        /// members count up from 0 after wdFieldEmpty. Only the names match, and wdFieldEmpty is -1
        /// in both.
        /// </summary>
        wdFieldEmpty = -1, wdFieldAddin, wdFieldBibliography, wdFieldCitation, wdFieldDatabase, wdFieldIndex, wdFieldIndexEntry,
        wdFieldLink, wdFieldTOA, wdFieldTOAEntry, wdFieldTOC, wdFieldTOCEntry, wdFieldSubject
    }

    /// <summary>wdUndefined is what Word reports for a range that is only partly underlined.</summary>
    public enum WdUnderline { wdUnderlineNone = 0, wdUnderlineSingle = 1, wdUndefined = 9999999 }

    public interface _Application
    {
        Application Application { get; }
        Document ActiveDocument { get; }
        Selection Selection { get; }
        AddIns AddIns { get; }
        Microsoft.Office.Core.COMAddIns COMAddIns { get; }
        float InchesToPoints(float Inches);
        object Run(string MacroName, ref object varg1, ref object varg2, ref object varg3, ref object varg4, ref object varg5, ref object varg6, ref object varg7, ref object varg8, ref object varg9, ref object varg10, ref object varg11, ref object varg12, ref object varg13, ref object varg14, ref object varg15, ref object varg16, ref object varg17, ref object varg18, ref object varg19, ref object varg20, ref object varg21, ref object varg22, ref object varg23, ref object varg24, ref object varg25, ref object varg26, ref object varg27, ref object varg28, ref object varg29, ref object varg30);
        object Run(string MacroName, object varg1, object varg2, object varg3, object varg4, object varg5, object varg6, object varg7, object varg8, object varg9, object varg10, object varg11, object varg12, object varg13, object varg14, object varg15, object varg16, object varg17, object varg18, object varg19, object varg20, object varg21, object varg22, object varg23, object varg24, object varg25, object varg26, object varg27, object varg28, object varg29, object varg30);
    }

    public interface Application : _Application { }

    public interface Document
    {
        Application Application { get; }
        Bookmarks Bookmarks { get; }
        Variables Variables { get; }
        Fields Fields { get; }
        Footnotes Footnotes { get; }
        Endnotes Endnotes { get; }
        Paragraphs Paragraphs { get; }
        StoryRanges StoryRanges { get; }
        bool Saved { get; set; }
        Range Range(object Start = null, object End = null);
        void SelectAllEditableRanges(object EditorID = null);
    }

    public interface Selection
    {
        Range Range { get; }
        Bookmarks Bookmarks { get; }
        string Text { get; set; }
        int Start { get; set; }
        int End { get; set; }
        void SetRange(int Start, int End);
    }

    public interface Range
    {
        string Text { get; set; }
        int Start { get; set; }
        int End { get; set; }
        Range Duplicate { get; }
        Application Application { get; }
        WdStoryType StoryType { get; }
        Footnotes Footnotes { get; }
        Endnotes Endnotes { get; }
        Bookmarks Bookmarks { get; }
        Hyperlinks Hyperlinks { get; }
        ShapeRange ShapeRange { get; }
        Fields Fields { get; }
        Paragraphs Paragraphs { get; }
        Sentences Sentences { get; }
        Words Words { get; }
        Font Font { get; }
        void Select();
        bool InRange(Range Range);
    }

    public interface Bookmark
    {
        string Name { get; }
        Range Range { get; }
        int Start { get; set; }
        int End { get; set; }
        WdStoryType StoryType { get; }
        bool Empty { get; }
        void Delete();
        void Select();
    }

    public interface Bookmarks : IEnumerable
    {
        int Count { get; }
        Bookmark Add(string Name, ref object Range);
        Bookmark Add(string Name, object Range = null);
    }

    public interface Variable
    {
        string Name { get; }
        string Value { get; }
        void Delete();
    }

    public interface Variables : IEnumerable { int Count { get; } }

    public interface Field
    {
        WdFieldType Type { get; }
        void Delete();
    }

    public interface Fields : IEnumerable { int Count { get; } }

    public interface Footnote
    {
        Range Range { get; }
        Range Reference { get; }
        int Index { get; }
    }

    public interface Footnotes : IEnumerable
    {
        int Count { get; }
        Footnote this[int Index] { get; }
    }

    public interface Endnote
    {
        Range Range { get; }
        Range Reference { get; }
        int Index { get; }
    }

    public interface Endnotes : IEnumerable
    {
        int Count { get; }
        Endnote this[int Index] { get; }
    }

    public interface Paragraph
    {
        Range Range { get; }
        float LeftIndent { get; }
    }

    public interface Paragraphs : IEnumerable
    {
        int Count { get; }
        Paragraph this[int Index] { get; }
    }

    public interface Sentences : IEnumerable
    {
        int Count { get; }
        Range this[int Index] { get; }
    }

    public interface Words : IEnumerable
    {
        int Count { get; }
        Range this[int Index] { get; }
    }

    public interface StoryRanges { Range this[WdStoryType Index] { get; } }

    public interface Hyperlinks { int Count { get; } }

    public interface ShapeRange { int Count { get; } }

    public interface Font { WdUnderline Underline { get; set; } }

    public interface AddIn
    {
        string Name { get; }
        bool Installed { get; }
    }

    public interface AddIns : IEnumerable { int Count { get; } }
}

namespace Microsoft.Office.Core
{
    /// <summary>A COM add-in registered with the host; Object is the automation object it exposes.</summary>
    public interface COMAddIn
    {
        string ProgId { get; }
        string Description { get; }
        bool Connect { get; }
        object Object { get; }
    }

    public interface COMAddIns : IEnumerable
    {
        int Count { get; }
        COMAddIn Item(object Index);
    }
}
