/*
 * Drives the whole app through App for each output format and checks what lands on disk by parsing
 * it back with MimeKit, MsgReader, a zip reader or an XML parser. Each test builds a fresh App and
 * runs an export. It then reads the files found in the Inbox subfolder of the folder Export
 * returns. The Messages helper sorts every loaded message by subject, so index 0 is the greeting
 * with the umlauts, 1 the invoice, 2 the photos message and 3–4 the two quarterly reports, and
 * many asserts rely on that order. The CSV test also rewrites bob's mailbox through
 * ImapExportTests.Bob before a second export.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    /// <summary>Start Backup to each file format, with the report, the saving log and the alerts.</summary>
    public class ExportTests
    {
        /// <summary>
        /// Kept in sorted order so it can be compared directly with subjects sorted by OrderBy. The
        /// repeated last entry is there because two seeded messages share that subject, which also
        /// causes the _1 file-name suffix checked below.
        /// </summary>
        static readonly string[] Subjects = { "Grüße aus München", "Invoice 42", "Photos & notes", "Quarterly report", "Quarterly report" };

        /// <summary>
        /// Loads every file matching the pattern as a MIME message and sorts by subject. An empty
        /// folder yields an empty array, but a missing folder makes Directory.GetFiles throw.
        /// </summary>
        static MimeMessage[] Messages(string folder, string pattern) =>
            Directory.GetFiles(folder, pattern).Select(f => MimeMessage.Load(f)).OrderBy(m => m.Subject).ToArray();

        [Fact]
        public void EmlFilesParseBackAndTheRunIsReported()
        {
            var app = new App();
            string inbox = Path.Combine(app.Export("EML"), "Inbox");
            var messages = Messages(inbox, "*.eml");
            Assert.Equal(Subjects, messages.Select(m => m.Subject));
            // Index 0 is the greeting message, and the check proves its non-ASCII attachment name
            // survives as the part's file name.
            Assert.Equal(new[] { "März.txt" }, messages[0].Attachments.Select(a => a.ContentDisposition.FileName));
            Assert.Equal(new[] { "invoice.pdf" }, messages[1].Attachments.Select(a => a.ContentDisposition.FileName));
            // Uses Contains rather than Equal, and the null-conditional, because the photos
            // message also carries an inline image part (see the MHT test), so notes.txt need not
            // be the only entry listed.
            Assert.Contains("notes.txt", messages[2].Attachments.Select(a => a.ContentDisposition?.FileName));
            // Default naming is the subject, an underscore, then day-month-year without zero
            // padding. Both quarterly reports are dated 1 Dec 2026, so the second name collides
            // and gets _1 appended instead of overwriting the first.
            Assert.True(File.Exists(Path.Combine(inbox, "Quarterly report_1-12-2026.eml")));
            Assert.True(File.Exists(Path.Combine(inbox, "Quarterly report_1-12-2026_1.eml")));

            // The report row names the folder under the account, then the counts 5, 5 and 0, then
            // the final status.
            Assert.Contains("row 0: alice@example.com/Inbox | 5 | 5 | 0 | Completed", app.Output);
            Assert.Contains("ALERT Informational: Conversion Complete", app.Output);
            Assert.Contains("ALERT Informational: Trial version", app.Output);
            // The saving log's per-folder block uses bare \n line breaks and lists the converted,
            // failed and total counts in this order.
            Assert.Contains("Folder: Inbox\nConverted Messages Count: 5\nFailed Messages Count: 0\nTotal Messages: 5", app.SavingLog);
            Assert.Contains("Total Messages Converted : 5", app.SavingLog);
            Assert.Contains("Conversion completed successfully", app.SavingLog);
        }

        [Fact]
        public void EmlxFilesHoldEveryMessage()
        {
            // Matching all five subjects, the duplicate included, shows that no message was
            // dropped or overwritten.
            Assert.Equal(Subjects, Messages(Path.Combine(new App().Export("EMLX"), "Inbox"), "*.emlx").Select(m => m.Subject));
        }

        [Fact]
        public void MsgFilesOpenWithTheirSubjects()
        {
            var files = Directory.GetFiles(Path.Combine(new App().Export("MSG"), "Inbox"), "*.msg");
            var subjects = files.Select(f =>
            {
                // Each MSG file is opened as an Outlook message and disposed inside the lambda.
                // The Select is lazy, so the files are only opened when OrderBy enumerates them in
                // the assert.
                using var message = new MsgReader.Outlook.Storage.Message(f);
                return message.Subject;
            });
            Assert.Equal(Subjects, subjects.OrderBy(s => s));
        }

        [Fact]
        public void MboxHoldsEveryMessageWithFromLinesQuoted()
        {
            // MBOX output is one file per folder, named after the folder, inside the folder's own
            // subdirectory.
            string mbox = Path.Combine(new App().Export("MBOX"), "Inbox", "Inbox.mbox");
            // A body line of the quarterly report begins with From, so it must be written with a
            // leading > or mbox readers would take it as the start of a new message.
            Assert.Contains("\n>From the desk of Bob", File.ReadAllText(mbox));
            using var stream = File.OpenRead(mbox);
            var parser = new MimeParser(stream, MimeFormat.Mbox);
            // Parses exactly five messages and then requires end of stream. An unquoted From line
            // would split one message in two and leave data after the fifth.
            var subjects = Enumerable.Range(0, 5).Select(_ => parser.ParseMessage().Subject).ToList();
            Assert.True(parser.IsEndOfStream);
            Assert.Equal(Subjects, subjects.OrderBy(s => s));
        }

        [Fact]
        public void HtmlFilesShowHeadersAndBodyWithAttachmentsBeside()
        {
            string inbox = Path.Combine(new App().Export("HTML"), "Inbox");
            // Same default naming as EML, with the photos message dated 3 Dec 2026.
            string photos = File.ReadAllText(Path.Combine(inbox, "Photos & notes_3-12-2026.html"));
            Assert.Contains("<b>From : carol@example.com</b>", photos);
            // Header values are HTML-escaped, so the ampersand appears as &amp;.
            Assert.Contains("<b>Subject : Photos &amp; notes</b>", photos);
            // In the body, the spaces around the ampersand become &nbsp; and the ampersand itself
            // is escaped.
            Assert.Contains("here is the photo&nbsp;&amp;&nbsp;my notes.", photos);
            // In HTML, the body's From line appears as plain text, without the mbox > prefix.
            Assert.Contains("From the desk of Bob", File.ReadAllText(Path.Combine(inbox, "Quarterly report_1-12-2026.html")));
            // Five files means the duplicate subject got its own file name here too.
            Assert.Equal(5, Directory.GetFiles(inbox, "*.html").Length);
            // Attachments are written as separate files in an Attachments folder beside the HTML
            // pages.
            Assert.True(File.Exists(Path.Combine(inbox, "Attachments", "notes.txt")));
            Assert.True(File.Exists(Path.Combine(inbox, "Attachments", "invoice.pdf")));
        }

        [Fact]
        public void MhtFilesHoldTheHtmlAndItsImage()
        {
            // MHT files are MIME, so MimeKit loads them and the same subject order applies.
            var messages = Messages(Path.Combine(new App().Export("MHT"), "Inbox"), "*.mht");
            Assert.Equal(Subjects, messages.Select(m => m.Subject));
            var photos = messages[2];
            Assert.Contains("my notes", photos.HtmlBody);
            // The inline image stays a body part with its Content-ID.
            Assert.Contains(photos.BodyParts, p => p.ContentId == "dot.png@example.com");
            // Searches the whole list because the two quarterly reports sort equal, so their
            // indexes are not fixed.
            Assert.Contains(messages, m => m.HtmlBody.Contains("From the desk of Bob"));
        }

        [Fact]
        public void CsvHasARowPerMessage()
        {
            string csv = File.ReadAllText(Path.Combine(new App().Export("CSV"), "Inbox", "Inbox.csv"));
            // The file starts with a UTF-8 byte order mark, then a header in which every field is
            // double-quoted. The row checks below depend on this column order.
            Assert.StartsWith("\uFEFF\"Date\",\"Subject\",\"Body\",\"From:\",\"To:\",\"CC:\",\"Attachments:\"", csv);
            // Dates are month/day/year with zero padding and 24-hour time, so 1 Dec 2026 09:15
            // becomes 12/01/2026 09:15:00, unlike the day-first file names.
            Assert.Contains("\"12/01/2026 09:15:00\",\"Quarterly report\",\"Hi Alice,", csv);
            // For the quarterly report, the From, To and CC columns hold bob, alice and carol, and
            // the Attachments column is empty.
            Assert.Contains("\",\"bob@example.com\",\"alice@example.com\",\"carol@example.com\",\"\",", csv);
            // Inside the CSV the ampersand stays literal, unlike in the HTML output.
            Assert.Contains("\"Photos & notes\",\"Hi Alice, here is the photo & my notes.\",\"carol@example.com\"", csv);
            // Each attachment name is followed by "; ", and an absent CC gives an empty quoted
            // field.
            Assert.Contains("\"erik@example.de\",\"team@example.de\",\"\",\"März.txt; \"", csv);
            Assert.Contains("\"invoice.pdf; \"", csv);

            // Bob's inbox holds one message whose subject has quotes; they are dropped, so the columns stay in place.
            using (var bob = ImapExportTests.Bob())
            {
                // Empties bob's inbox by flagging every message Deleted and then expunging. The
                // Count check skips the store when there is nothing to flag.
                bob.Inbox.Open(MailKit.FolderAccess.ReadWrite);
                if (bob.Inbox.Count > 0)
                    bob.Inbox.Store(Enumerable.Range(0, bob.Inbox.Count).ToList(), new MailKit.StoreFlagsRequest(MailKit.StoreAction.Add, MailKit.MessageFlags.Deleted));
                bob.Inbox.Expunge();
                // Appends one message whose subject contains double quotes; the second export
                // below reads this mailbox as bob.
                bob.Inbox.Append(new MailKit.AppendRequest(MimeMessage.Load(new MemoryStream(Encoding.ASCII.GetBytes(
                    "From: dave@example.org\r\nTo: bob@example.com\r\nSubject: Say \"hi\" to Bob\r\n\r\nSee you.\r\n")))));
            }
            // Builds bob's login script by swapping the address and password in alice's, which
            // relies on App.Login containing alice@ and alice-pass.
            string login = App.Login.Replace("alice@", "bob@").Replace("alice-pass", "bob-pass");
            // This Export overload takes an extra script, empty here, and the login script to use.
            csv = File.ReadAllText(Path.Combine(new App().Export("CSV", "", login), "Inbox", "Inbox.csv"));
            // The quotes are gone from the subject and the next field is the body, so the columns
            // have not shifted.
            Assert.Contains("\",\"Say hi to Bob\",\"See you.", csv);
        }

        [Fact]
        public void OlmIsAZipOfParsableMessageXml()
        {
            // Single fails if the run wrote no OLM file or more than one.
            string olm = Directory.GetFiles(new App().Export("OLM"), "*.olm").Single();
            using var zip = ZipFile.OpenRead(olm);
            // Only .xml entries are messages; other entries, such as attachment files, are left
            // out of the count.
            var messages = zip.Entries.Where(e => e.FullName.EndsWith(".xml")).ToList();
            Assert.Equal(5, messages.Count);
            var texts = messages.Select(e => new StreamReader(e.Open(), Encoding.UTF8).ReadToEnd()).ToList();
            // Each message XML must hold exactly one subject element, or Single throws.
            var subjects = texts.Select(t => XDocument.Parse(t).Descendants("OPFMessageCopySubject").Single().Value);
            Assert.Equal(Subjects, subjects.OrderBy(s => s));
            // The raw XML keeps the ampersand escaped.
            Assert.Contains(texts, t => t.Contains("Photos &amp; notes"));
            // The attachment is stored as its own non-empty entry, with its non-ASCII name intact.
            Assert.Contains(zip.Entries, e => e.Name == "März.txt" && e.Length > 0);
        }

        [Fact]
        public void PstHoldsInboxWithEveryMessage()
        {
            // The test opens the PST output as a zip and expects each Inbox message as an EML
            // entry under Inbox/.
            string pst = Directory.GetFiles(new App().Export("PST"), "*.pst").Single();
            using var zip = ZipFile.OpenRead(pst);
            var subjects = zip.Entries.Where(e => e.FullName.StartsWith("Inbox/") && e.Name.EndsWith(".eml"))
                .Select(e => MimeMessage.Load(e.Open()).Subject);
            Assert.Equal(Subjects, subjects.OrderBy(s => s));
        }

        [Fact]
        public void ThunderbirdWritesIntoTheProfilesLocalFolders()
        {
            var app = new App();
            // Sets up a mail-client profile under the test home: an empty profile folder and a
            // profiles.ini whose Default points at it.
            string profile = Path.Combine(app.Home, "Library/Thunderbird/Profiles/x.default");
            Directory.CreateDirectory(profile);
            File.WriteAllText(Path.Combine(app.Home, "Library/Thunderbird/profiles.ini"), "[General]\nDefault=Profiles/x.default\n");
            // Chooses the profile export, starts the run and waits up to 120 for StopButton to
            // read Show Report.
            app.Run(App.Login + "choose Tab2Combo Thunderbird\nclick Tab2StartBackup\nwait 120 StopButton Show Report\n\n\n");
            string local = Path.Combine(profile, "Mail/Local Folders");
            // The run must create exactly one .sbd directory matching the prefix pattern under
            // Local Folders.
            string sbd = Directory.GetDirectories(local, "TalsaTix_*.sbd").Single();
            // A file with the same name minus the .sbd suffix must sit beside that directory.
            Assert.True(File.Exists(sbd.Substring(0, sbd.Length - 4)));
            // Lines starting with "From " are mbox separators. The quoted >From body line does not
            // match, so five such lines mean five messages.
            Assert.Equal(5, File.ReadAllLines(Path.Combine(sbd, "Inbox")).Count(l => l.StartsWith("From ")));
        }

        [Fact]
        public void WithoutAThunderbirdProfileTheHelpShowsAndBrowseSetsTheFolder()
        {
            var app = new App();
            string folder = Path.Combine(app.Home, "tb");
            // With no profile the run warns and the destination field starts empty. The path typed
            // on the line after the browse click then becomes the destination.
            string output = app.Run(App.Login + "choose Tab2Combo Thunderbird\n\nshow DestPathField\nclick Tab2Box1DestPathBrowseBT\n" + folder +
                "\nshow DestPathField\nclick Tab2StartBackup\nwait 120 StopButton Show Report\n\n\n");
            Assert.Contains("ALERT Warning: Thunderbird profile not found.", output);
            Assert.Contains("DestPathField/Tab2Box1DestPathEdit: \"\"\n", output);
            Assert.Contains("DestPathField/Tab2Box1DestPathEdit: \"" + folder + "\"", output);
            // The chosen folder gets one run subfolder, which holds a single .sbd directory.
            Assert.Single(Directory.GetDirectories(Directory.GetDirectories(folder).Single(), "TalsaTix_*.sbd"));
        }

        [Fact]
        public void AutoIncrementNamesTheFilesInOrder()
        {
            // The extra script picks MSG and the Auto Increment naming, so the files are named by
            // a zero-based counter, 0 to 4.
            string inbox = Path.Combine(new App().Export("MSG", "choose Tab2Combo MSG\nchoose Tab2Combo2 Auto Increment\n"), "Inbox");
            Assert.Equal(new[] { "0.msg", "1.msg", "2.msg", "3.msg", "4.msg" }, Directory.GetFiles(inbox).Select(Path.GetFileName).OrderBy(n => n));
        }

        /// <summary>
        /// Each row enables one filter and lists the expected subjects in sorted order. Subject
        /// "report" keeps both quarterly reports, sender "carol" keeps the photos message and
        /// recipient "team" keeps the greeting. The range 2–6 Dec 2026 keeps the greeting and the
        /// photos message (3 Dec), and an enabled sender filter with no text keeps nothing.
        /// </summary>
        [Theory]
        [InlineData("click Tab3Check1SubCheck\ntype Tab3Check1SubText report\n", "Quarterly report,Quarterly report")]
        [InlineData("click Tab3Check1FromCheck\ntype Tab3Check1FromText carol\n", "Photos & notes")]
        [InlineData("click Tab3Check1ToCheck\ntype Tab3Check1ToText team\n", "Grüße aus München")]
        [InlineData("click Tab3Check1DateRangeCheck\ndate Tab3Check1Date1 2026-12-02\ndate Tab3Check1Date2 2026-12-06\n", "Grüße aus München,Photos & notes")]
        [InlineData("click Tab3Check1FromCheck\n", "")]
        public void FiltersChooseTheMessages(string filter, string subjects)
        {
            var app = new App();
            // FilterOptions opens the filter tab and Tab3Check1 enables the filter fields before
            // the row's own steps run.
            string inbox = Path.Combine(app.Export("EML", "click FilterOptions\nclick Tab3Check1\n" + filter), "Inbox");
            // For the last row the Inbox folder must still exist while empty, or Messages would
            // throw.
            Assert.Equal(subjects, string.Join(",", Messages(inbox, "*.eml").Select(m => m.Subject)));
        }

        [Fact]
        public void HeadersOnlyDropsBodiesAndAttachments()
        {
            // Tab3Check2 enables the second option group and Tab3Check22 turns on headers only.
            var messages = Messages(Path.Combine(new App().Export("EML", "click FilterOptions\nclick Tab3Check2\nclick Tab3Check22\n"), "Inbox"), "*.eml");
            Assert.Equal(Subjects, messages.Select(m => m.Subject));
            Assert.All(messages, m => Assert.Empty(m.Attachments));
            // Bodies may remain as whitespace; only non-blank text counts as a kept body.
            Assert.All(messages, m => Assert.True(string.IsNullOrWhiteSpace(m.TextBody) && string.IsNullOrWhiteSpace(m.HtmlBody)));
            // Headers survive: the photos message still names carol as sender.
            Assert.Equal("carol@example.com", messages[2].From.Mailboxes.Single().Address);
        }

        [Fact]
        public void StopIsIgnoredWithoutARunAbortsARunThenShowsTheReport()
        {
            var app = new App();
            string destination = Path.Combine(app.Home, "backup");
            // The script clicks Stop before any run, then logs in, picks PDF and sets the
            // destination. It starts, waits until the report table shows in progress, stops and
            // confirms with Ok. It then waits for Show Report and clicks Stop again after the run
            // has ended.
            string output = app.Run("click EmailBkReports\nclick StopButton\nshow TabView\nclick SelectEmailBkSource\n" + App.Login + "choose Tab2Combo PDF\nclick Tab2Box1DestPathBrowseBT\n" +
                destination + "\nclick Tab2StartBackup\nwait 60 Tab4Table in progress\nclick StopButton\nOk\nwait 120 StopButton Show Report\n\n\nshow Tab4Table\nclick StopButton");
            // The next echoed command follows directly, so a Stop click with no run printed
            // nothing.
            Assert.Contains("> click StopButton\n> show TabView", output);
            Assert.Contains("ALERT Informational: Abort | Are you sure, you want to stop ?", output);
            Assert.Contains("ALERT Informational: Conversion Aborted", output);
            Assert.Contains("| Aborted", output);
            // Fewer than five PDFs shows the run ended early; the destination holds one run
            // folder.
            Assert.True(Directory.GetFiles(Directory.GetDirectories(destination).Single(), "*.pdf", SearchOption.AllDirectories).Length < 5);
            Assert.Contains("Conversion aborted.", app.SavingLog);
            // The error log holds the saving log's path in quotes, under the Desktop product
            // folder, and the tag of the stop handler.
            Assert.Contains("'" + Path.Combine(app.Desktop, "TalsaTix/Pop3Backup/SavingLog.txt") + "'", app.ErrorLog);
            Assert.Contains("VC.T4StopButtonClick", app.ErrorLog);
        }
    }
}
