// Stand-in for iText 7 (iText.Kernel.Pdf: reading a PDF, embedding files, writing it out on Close), handing on to
// PdfSharpCore 1.3.67. Written from the project's callers (src/ViewController.Export.cs,
// src/ViewController.Outlets.cs); only the members they use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using SharpDocument = PdfSharpCore.Pdf.PdfDocument;
using SharpPage = PdfSharpCore.Pdf.PdfPage;

namespace iText.Kernel.Pdf
{
    public enum PdfVersion { PDF_2_0 }

    /// <summary>The version asked for is accepted but not applied: PdfSharpCore writes (and reads back) PDF 1.x
    /// only, so the output keeps the input's version.</summary>
    public class WriterProperties
    {
        public WriterProperties SetPdfVersion(PdfVersion version) { return this; }
    }

    /// <summary>Names the input file; it is read when the PdfDocument is made.</summary>
    public class PdfReader
    {
        internal readonly string Path;
        public PdfReader(string filename) { Path = filename ?? throw new ArgumentNullException(nameof(filename)); }
    }

    /// <summary>Names the output file; PdfDocument.Close writes it.</summary>
    public class PdfWriter
    {
        internal readonly string Path;
        public PdfWriter(string filename) : this(filename, null) { }
        public PdfWriter(string filename, WriterProperties properties) { Path = filename ?? throw new ArgumentNullException(nameof(filename)); }
    }

    /// <summary>A content stream the caller may hold; this stand-in never adds it to a page.</summary>
    public class PdfStream { }

    /// <summary>An empty resource dictionary the caller may hold; nothing reads it.</summary>
    public class PdfResources { }

    public class PdfPage
    {
        internal readonly SharpPage Page;
        internal PdfPage(SharpPage page) { Page = page; }

        /// <summary>Returns a content stream that is not attached to the page (what is drawn on it is never shown).</summary>
        public PdfStream NewContentStreamBefore() { return new PdfStream(); }
    }

    /// <summary>A PDF opened from the reader's file (read whole, so that file is released at once) and written
    /// to the writer's file on Close.</summary>
    public class PdfDocument
    {
        internal readonly SharpDocument Doc;
        readonly PdfWriter writer;
        readonly Dictionary<string, Filespec.PdfFileSpec> attachments = new Dictionary<string, Filespec.PdfFileSpec>();
        bool closed;

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            this.writer = writer ?? throw new ArgumentNullException(nameof(writer));
            byte[] bytes = File.ReadAllBytes(reader.Path);
            Doc = PdfSharpCore.Pdf.IO.PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify);
        }

        public int GetNumberOfPages() { return Doc.PageCount; }

        /// <summary>Pages are numbered from 1.</summary>
        public PdfPage GetPage(int pageNum)
        {
            if (pageNum < 1 || pageNum > Doc.PageCount)
                throw new ArgumentOutOfRangeException(nameof(pageNum), "page " + pageNum + " of " + Doc.PageCount);
            return new PdfPage(Doc.Pages[pageNum - 1]);
        }

        public PdfPage GetFirstPage() { return GetPage(1); }

        /// <summary>The size of the first page (A4 when there is none).</summary>
        public Geom.PageSize GetDefaultPageSize()
        {
            if (Doc.PageCount == 0) return new Geom.PageSize(595, 842);
            SharpPage p = Doc.Pages[0];
            return new Geom.PageSize((float)p.Width.Point, (float)p.Height.Point);
        }

        /// <summary>Adds the file to the catalog's /Names /EmbeddedFiles tree under name (a later one of the same name replaces it).</summary>
        public void AddFileAttachment(string key, Filespec.PdfFileSpec fs)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (fs == null || fs.Owner != this) throw new ArgumentException("the file spec belongs to another document", nameof(fs));
            attachments[key] = fs;
        }

        /// <summary>Writes the document to the writer's file (overwriting it). A second call does nothing.</summary>
        public void Close()
        {
            if (closed) return;
            closed = true;
            try
            {
                if (attachments.Count > 0) WriteEmbeddedFiles();
                using (FileStream fs = new FileStream(writer.Path, FileMode.Create, FileAccess.Write))
                    Doc.Save(fs, true);
            }
            finally { Doc.Dispose(); }
        }

        void WriteEmbeddedFiles()
        {
            PdfDictionary catalog = Doc.Internals.Catalog;
            PdfDictionary names = catalog.Elements.GetDictionary("/Names");
            if (names == null) { names = new PdfDictionary(Doc); catalog.Elements["/Names"] = names; }
            PdfDictionary tree = names.Elements.GetDictionary("/EmbeddedFiles");
            if (tree == null) { tree = new PdfDictionary(Doc); names.Elements["/EmbeddedFiles"] = tree; }
            if (tree.Elements.ContainsKey("/Kids"))
                throw new NotSupportedException("the PDF's /EmbeddedFiles name tree has /Kids; only a flat tree can be extended");

            // Existing entries are kept unless a new one has the same name.
            SortedDictionary<string, PdfItem> entries = new SortedDictionary<string, PdfItem>(KeyOrder.Instance);
            PdfArray old = tree.Elements.GetArray("/Names");
            for (int i = 0; old != null && i + 1 < old.Elements.Count; i += 2)
                if (old.Elements[i] is PdfString s) entries[s.Value] = old.Elements[i + 1];
            foreach (KeyValuePair<string, Filespec.PdfFileSpec> a in attachments)
                entries[a.Key] = a.Value.Dict.Reference;

            PdfArray arr = new PdfArray(Doc);
            foreach (KeyValuePair<string, PdfItem> e in entries)
            {
                arr.Elements.Add(TextString(e.Key));
                arr.Elements.Add(e.Value);
            }
            tree.Elements["/Names"] = arr;
        }

        /// <summary>A PDF text string: plain bytes for ASCII, else UTF-16BE with its byte order mark.</summary>
        internal static PdfString TextString(string s)
        {
            foreach (char c in s) if (c > 126 || c < 32) return new PdfString(s, PdfStringEncoding.Unicode);
            return new PdfString(s, PdfStringEncoding.RawEncoding);
        }

        /// <summary>Name tree keys are sorted by their bytes as written (see TextString).</summary>
        sealed class KeyOrder : IComparer<string>
        {
            internal static readonly KeyOrder Instance = new KeyOrder();
            static byte[] Bytes(string s)
            {
                PdfString t = TextString(s);
                if (t.Encoding == PdfStringEncoding.RawEncoding) return Encoding.ASCII.GetBytes(s);
                byte[] b = Encoding.BigEndianUnicode.GetBytes(s), r = new byte[b.Length + 2];
                r[0] = 0xFE; r[1] = 0xFF; Array.Copy(b, 0, r, 2, b.Length);
                return r;
            }
            public int Compare(string x, string y)
            {
                byte[] a = Bytes(x), b = Bytes(y);
                for (int i = 0; i < a.Length && i < b.Length; i++) if (a[i] != b[i]) return a[i].CompareTo(b[i]);
                return a.Length.CompareTo(b.Length);
            }
        }
    }
}

namespace iText.Kernel.Pdf.Filespec
{
    /// <summary>A /Filespec dictionary with its /EmbeddedFile stream, both indirect objects of the document.</summary>
    public class PdfFileSpec
    {
        internal readonly PdfDocument Owner;
        internal readonly PdfDictionary Dict;

        PdfFileSpec(PdfDocument owner, PdfDictionary dict) { Owner = owner; Dict = dict; }

        /// <summary>Only description and fileDisplay (the file name) are used; mimeType, fileParameter and
        /// afRelationship must be null.</summary>
        public static PdfFileSpec CreateEmbeddedFileSpec(PdfDocument doc, byte[] fileStore, string description,
            string fileDisplay, object mimeType, object fileParameter, object afRelationship)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            if (fileStore == null) throw new ArgumentNullException(nameof(fileStore));
            if (fileDisplay == null) throw new ArgumentNullException(nameof(fileDisplay));
            if (mimeType != null || fileParameter != null || afRelationship != null)
                throw new NotSupportedException("mimeType, fileParameter and afRelationship are not supported by this stand-in");
            SharpDocument d = doc.Doc;

            PdfDictionary file = new PdfDictionary(d);
            file.Elements.SetName("/Type", "/EmbeddedFile");
            PdfDictionary param = new PdfDictionary(d);
            param.Elements.SetInteger("/Size", fileStore.Length);
            file.Elements["/Params"] = param;
            file.CreateStream(fileStore);
            file.Stream.Zip();
            d.Internals.AddObject(file);

            PdfDictionary ef = new PdfDictionary(d);
            ef.Elements["/F"] = file.Reference;
            ef.Elements["/UF"] = file.Reference;

            PdfDictionary spec = new PdfDictionary(d);
            spec.Elements.SetName("/Type", "/Filespec");
            spec.Elements["/F"] = PdfDocument.TextString(fileDisplay);
            spec.Elements["/UF"] = new PdfString(fileDisplay, PdfStringEncoding.Unicode);
            spec.Elements["/EF"] = ef;
            if (description != null) spec.Elements["/Desc"] = PdfDocument.TextString(description);
            d.Internals.AddObject(spec);
            return new PdfFileSpec(doc, spec);
        }
    }
}
