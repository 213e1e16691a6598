/*
 * Checks the IMAP upload target against a local IMAP server, using MailKit to prepare and read
 * bob's mailbox. Bob opens an authenticated connection that ExportTests also uses, Account is the
 * script that fills the account fields, and Folders lists folder names under the first personal
 * namespace. The upload test clears bob's folders, runs the app, then finds the new run folder and
 * reads its messages back. The other tests check the alerts for a wrong password and for each
 * missing field.
 */
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using Xunit;

namespace MacMBoxExport.Tests
{
    /// <summary>Start Backup to an IMAP account (bob's mailbox on the local dovecot), and its alerts.</summary>
    public class ImapExportTests
    {
        /// <summary>
        /// Fills the email, password, host and port; the host and port match those Bob connects to.
        /// </summary>
        const string Account = "choose Tab2Combo IMAP\ntype Tab2Box3EmailEdit bob@example.com\ntype Tab2Box3PassEdit bob-pass\n" +
            "type Tab2Box3HostEdit 127.0.0.1\ntype Tab2Box3PortEdit 10143\n";

        internal static ImapClient Bob()
        {
            // Connects without TLS and logs in as bob; the caller owns the client and must dispose
            // it.
            var client = new ImapClient();
            client.Connect("127.0.0.1", 10143, SecureSocketOptions.None);
            client.Authenticate("bob@example.com", "bob-pass");
            return client;
        }

        static string[] Folders(ImapClient client) =>
            client.GetFolders(client.PersonalNamespaces[0]).Select(f => f.FullName).ToArray();

        [Fact]
        public void UploadPutsEveryMessageIntoANewRunFolder()
        {
            // Bob's account starts with no folder but INBOX, so the run folder is the only one.
            using (var bob = Bob())
                foreach (var folder in bob.GetFolders(bob.PersonalNamespaces[0]).Where(f => f.FullName != "INBOX").OrderByDescending(f => f.FullName.Length))
                    folder.Delete();
            string output = new App().Run(App.Login + Account + "click Tab2StartBackup\nwait 60 StopButton Show Report\n\n\nshow Tab4Table\nshow TabView");
            Assert.Contains("row 0: alice@example.com/Inbox | 5 | 5 | 0 | Completed", output);
            Assert.Contains("TabView: tab 3", output);

            using var client = Bob();
            // The run folder name carries the prefix, and the Inbox inside it is reached with a .
            // separator. Single fails if there is no such folder or more than one.
            string inboxName = Folders(client).Single(f => f.StartsWith("TalsaTix_") && f.EndsWith(".Inbox"));
            var inbox = client.GetFolder(inboxName);
            inbox.Open(FolderAccess.ReadOnly);
            // Reads every message by index and sorts by subject, so index 1 is the invoice and
            // index 2 the photos message.
            var messages = Enumerable.Range(0, inbox.Count).Select(i => inbox.GetMessage(i)).OrderBy(m => m.Subject).ToList();
            Assert.Equal(new[] { "Grüße aus München", "Invoice 42", "Photos & notes", "Quarterly report", "Quarterly report" }, messages.Select(m => m.Subject));
            Assert.Contains("notes.txt", messages[2].Attachments.Select(a => a.ContentDisposition?.FileName));
            Assert.Equal("invoice.pdf", messages[1].Attachments.Single().ContentDisposition.FileName);
        }

        [Fact]
        public void WrongPasswordFailsAuthentication()
        {
            // Waits up to 30 for Tab2WaitMessage2 to contain Unable; the app stays on tab 1.
            string output = new App().Run(App.Login + Account.Replace("bob-pass", "wrong") + "click Tab2StartBackup\nwait 30 Tab2WaitMessage2 Unable\n\nshow TabView");
            Assert.Contains("ALERT Warning: Authentication failed | Email or password is wrong.", output);
            Assert.Contains("wait: Tab2WaitMessage2: \"Unable to connect.\"", output);
            Assert.Contains("TabView: tab 1", output);
        }

        [Fact]
        public void MissingAccountFieldsAreRefused()
        {
            // Fields are filled one at a time, so each Start click meets the next gap: email,
            // password, host, then port, which is never typed. Switching the service choice and
            // clearing the email by typing an empty value gives the email alert with that
            // service's name.
            string output = new App().Run(App.Login + "choose Tab2Combo IMAP\nclick Tab2StartBackup\n\n" +
                "type Tab2Box3EmailEdit bob@example.com\nclick Tab2StartBackup\n\ntype Tab2Box3PassEdit bob-pass\nclick Tab2StartBackup\n\n" +
                "type Tab2Box3HostEdit 127.0.0.1\nclick Tab2StartBackup\n\nchoose Tab2Combo Yahoo\ntype Tab2Box3EmailEdit \nclick Tab2StartBackup\n\nshow TabView");
            Assert.Contains("ALERT Warning: Missing Email | You have not entered IMAP email address.", output);
            Assert.Contains("ALERT Warning: Missing Password | You have not entered IMAP password.", output);
            Assert.Contains("ALERT Warning: Missing Host | You have not entered IMAP host.", output);
            Assert.Contains("ALERT Warning: Missing Port | You have not entered IMAP port.", output);
            Assert.Contains("ALERT Warning: Missing Email | You have not entered Yahoo email address.", output);
            Assert.Contains("TabView: tab 1", output);
        }
    }
}
