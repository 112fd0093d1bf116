// Stand-in for Microsoft.Office.Interop.Word (the Word program driven through COM), which cannot be
// had here. Only what src/MsWord.cs calls. InsertFile takes the file's bytes as they are, InsertBreak
// adds a form feed (\f) as the page break, and SaveAs writes them, in order, as one document. The
// report stand-in's "Word" output is UTF-8 text, so the joined document is text with \f between parts.
// The paragraph and page settings are kept but have no effect.
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    public enum WdBreakType { wdPageBreak = 7 }
    public enum WdSaveOptions { wdDoNotSaveChanges = 0 }

    public class _Application
    {
        public Selection Selection = new Selection();
        public Documents Documents;
        public _Application() { Documents = new Documents { s = Selection }; }
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class Application : _Application { }

    public class Documents
    {
        internal Selection s;
        public _Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            return new _Document { s = s };
        }
    }

    public class _Document
    {
        internal Selection s;
        public Paragraphs Paragraphs = new Paragraphs();
        public PageSetup PageSetup = new PageSetup();

        public void SaveAs(ref object FileName, ref object a2, ref object a3, ref object a4, ref object a5, ref object a6,
            ref object a7, ref object a8, ref object a9, ref object a10, ref object a11, ref object a12, ref object a13,
            ref object a14, ref object a15, ref object a16)
        {
            File.WriteAllBytes((string)FileName, s.b.ToArray());
        }
    }

    public class Paragraphs { public ParagraphFormat Format = new ParagraphFormat(); }

    public class ParagraphFormat { public float LineSpacing, SpaceAfter, SpaceBefore, LeftIndent, RightIndent; }

    public class PageSetup { public float BottomMargin, TopMargin, LeftMargin, RightMargin, PageHeight, PageWidth; }

    public class Selection
    {
        internal MemoryStream b = new MemoryStream();

        public void InsertFile(string FileName, ref object Range, ref object ConfirmConversions, ref object Link, ref object Attachment)
        {
            byte[] d = File.ReadAllBytes(FileName);
            b.Write(d, 0, d.Length);
        }

        public void InsertBreak(ref object Type) { b.WriteByte(12); }
    }
}
