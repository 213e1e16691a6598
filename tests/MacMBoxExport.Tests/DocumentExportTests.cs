/*
 * Runs the built program once per export format through App.Export, then opens what it wrote with
 * PdfPig, OpenMcdf or plain file reads and checks the message text, headers, attachments and
 * watermark, plus the Inbox row that "show Tab4Table" printed. Each test makes its own App, so
 * each run gets a fresh HOME folder.
 */
using System.IO;
using System.Linq;
using System.Text;
using OpenMcdf;
using UglyToad.PdfPig;
using Xunit;

namespace MacMBoxExport.Tests
{
    /// <summary>Start Backup to PDF, DOC and TXT: the report of each message handed to Aspose.Words (LibreOffice) and iText.</summary>
    public class DocumentExportTests
    {
        [Fact]
        public void PdfPerMessageWithAttachmentsEmbeddedAndTheTrialWatermarkOnEveryPage()
        {
            var app = new App();
            string inbox = Path.Combine(app.Export("PDF"), "Inbox");
            Assert.Equal(5, Directory.GetFiles(inbox, "*.pdf").Length);
            Assert.Contains("row 0: alice@example.com/Inbox | 5 | 5 | 0 | Completed", app.Output);
            using (var pdf = PdfDocument.Open(Path.Combine(inbox, "Quarterly report_1-12-2026.pdf")))
            {
                string text = string.Concat(pdf.GetPages().Select(p => p.Text));
                Assert.Contains("Subject : Quarterly report", text);
                Assert.Contains("From : Bob Smith bob@example.com", text);
                Assert.Contains("From the desk of Bob", text);
                // The watermark is checked page by page, not on the joined text, so any single
                // page without it fails the test.
                Assert.All(pdf.GetPages(), page => Assert.Contains("www.talsatix.com", page.Text));
                // The quarterly report has no attachment, so its PDF must have no embedded files
                // at all.
                Assert.False(pdf.Advanced.TryGetEmbeddedFiles(out _));
            }
            // Each pair is a message's PDF name and the attachment name that must be among that
            // PDF's embedded files.
            foreach (var (name, attachment) in new[] { ("Photos & notes_3-12-2026.pdf", "notes.txt"), ("Invoice 42_7-12-2026.pdf", "invoice.pdf") })
            {
                using var pdf = PdfDocument.Open(Path.Combine(inbox, name));
                Assert.True(pdf.Advanced.TryGetEmbeddedFiles(out var files));
                Assert.Contains(attachment, files.Select(f => f.Name));
                Assert.All(pdf.GetPages(), page => Assert.Contains("www.talsatix.com", page.Text));
            }
        }

        [Fact]
        public void DocPerMessageIsAWord97CompoundFile()
        {
            var app = new App();
            string inbox = Path.Combine(app.Export("DOC"), "Inbox");
            Assert.Equal(5, Directory.GetFiles(inbox, "*.doc").Length);
            Assert.Contains("| 5 | 5 | 0 | Completed", app.Output);
            using var root = RootStorage.OpenRead(Path.Combine(inbox, "Quarterly report_1-12-2026.doc"));
            using var stream = root.OpenStream("WordDocument");
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            // Decoding the whole WordDocument stream as UTF-16LE only finds the expected text if
            // the document stores it as 16-bit characters; the other bytes decode to noise that
            // Contains ignores.
            string text = Encoding.Unicode.GetString(bytes.ToArray());
            Assert.Contains("Subject : Quarterly report", text);
            Assert.Contains("From the desk of Bob", text);
        }

        [Fact]
        public void TxtPerMessageHoldsTheHeadersAndThePlainBody()
        {
            var app = new App();
            string inbox = Path.Combine(app.Export("TXT"), "Inbox");
            Assert.Equal(5, Directory.GetFiles(inbox, "*.txt").Length);
            Assert.Contains("| 5 | 5 | 0 | Completed", app.Output);
            string photos = File.ReadAllText(Path.Combine(inbox, "Photos & notes_3-12-2026.txt"));
            // The header lines must come first, in this order and joined by \n, with the date as
            // written under the TZ=UTC that App.Run sets.
            Assert.StartsWith("Date : 12/03/2026 11:30:00\nFrom : carol@example.com\nTo : alice@example.com\nSubject : Photos & notes\n", photos);
            // The body must keep non-breaking spaces as U+00A0 characters, while the checks below
            // require that no "<" tag or "&nbsp;" entity is left in the file.
            Assert.Contains("here is the photo\u00a0&\u00a0my notes.", photos);
            Assert.DoesNotContain("<", photos);
            Assert.DoesNotContain("&nbsp;", photos);
        }
    }
}
