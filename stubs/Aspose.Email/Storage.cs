// Stand-in for Aspose.Email (Storage.Pst and Storage.Mbox), built on MimeKit and
// System.IO.Compression, written from the project's callers. No served package writes Outlook PST,
// so the "PST" is a zip archive at the .pst path: one directory entry per folder and one .eml entry
// per message, written through on every call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Unicode }

    /// <summary>
    /// Unlike Aspose.Email's PersonalStorage, this stub is not IDisposable; each change is written
    /// to disk as it is made, so nothing is left open between calls.
    /// </summary>
    public sealed class PersonalStorage
    {
        readonly string path;

        PersonalStorage(string path)
        {
            this.path = path;
            RootFolder = new FolderInfo(this, "", "");
            Store = new MessageStore(this);
        }

        /// <summary>
        /// The version argument is ignored, whereas Aspose.Email uses it to choose the PST format;
        /// here an existing file at path is truncated and replaced by an empty zip archive.
        /// </summary>
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            using (var file = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (new ZipArchive(file, ZipArchiveMode.Create))
            {
            }
            return new PersonalStorage(path);
        }

        public FolderInfo RootFolder { get; }
        public MessageStore Store { get; }

        internal object Sync { get; } = new object();

        // Opens the archive, applies one change and closes it, so the file on disk is always complete.
        internal void Update(Action<ZipArchive> change)
        {
            lock (Sync)
            {
                using (var file = new FileStream(path, FileMode.Open, FileAccess.ReadWrite))
                using (var zip = new ZipArchive(file, ZipArchiveMode.Update))
                    change(zip);
            }
        }
    }

    /// <summary>The store's display name is kept as the archive comment.</summary>
    public sealed class MessageStore
    {
        readonly PersonalStorage storage;

        internal MessageStore(PersonalStorage storage)
        {
            this.storage = storage;
        }

        public void ChangeDisplayName(string displayName) => storage.Update(zip => zip.Comment = displayName ?? "");
    }

    public sealed class FolderInfo
    {
        readonly PersonalStorage storage;
        readonly string name;
        readonly string entryPath;
        readonly List<FolderInfo> subFolders = new List<FolderInfo>();
        int messageCount;

        internal FolderInfo(PersonalStorage storage, string name, string entryPath)
        {
            this.storage = storage;
            this.name = name;
            this.entryPath = entryPath;
        }

        /// <summary>The direct subfolder of that name, or null.</summary>
        public FolderInfo GetSubFolder(string name)
        {
            lock (storage.Sync)
                return subFolders.FirstOrDefault(f => f.name == name);
        }

        public FolderInfo AddSubFolder(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Contains('/') || name == "." || name == "..")
                throw new ArgumentException("invalid folder name: " + name, nameof(name));
            lock (storage.Sync)
            {
                if (GetSubFolder(name) != null) throw new InvalidOperationException("folder already exists: " + entryPath + name);
                var folder = new FolderInfo(storage, name, entryPath + name + "/");
                storage.Update(zip => zip.CreateEntry(folder.entryPath));
                subFolders.Add(folder);
                return folder;
            }
        }

        /// <summary>Writes the message as "&lt;folder path&gt;/&lt;n&gt;.eml".</summary>
        public void AddMessage(MapiMessage message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            lock (storage.Sync)
            {
                var entryName = entryPath + (messageCount + 1).ToString(CultureInfo.InvariantCulture) + ".eml";
                storage.Update(zip =>
                {
                    using (var entry = zip.CreateEntry(entryName).Open())
                        message.WriteEml(entry);
                });
                messageCount++;
            }
        }
    }
}

namespace Aspose.Email.Storage.Mbox
{
    /// <summary>Appends mboxrd entries to a stream and flushes after each one.</summary>
    public sealed class MboxrdStorageWriter : IDisposable
    {
        readonly object sync = new object();
        readonly Stream stream;
        readonly bool leaveOpen;
        bool disposed;

        public MboxrdStorageWriter(Stream stream, bool leaveOpen)
        {
            this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
            this.leaveOpen = leaveOpen;
        }

        public void WriteMessage(MailMessage message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            byte[] raw;
            using (var buffer = new MemoryStream())
            {
                message.Message.WriteTo(MailMessage.Crlf, buffer);
                raw = buffer.ToArray();
            }
            var entry = new MemoryStream();
            var fromLine = Encoding.ASCII.GetBytes("From " + Sender(message) + " " + AscTime(message.Date) + "\n");
            entry.Write(fromLine, 0, fromLine.Length);
            int start = 0;
            while (start < raw.Length)
            {
                int end = Array.IndexOf(raw, (byte)'\n', start);
                int next = end < 0 ? raw.Length : end + 1;
                int length = (end < 0 ? raw.Length : end) - start;
                if (length > 0 && raw[start + length - 1] == '\r') length--;
                if (IsFromLine(raw, start, length)) entry.WriteByte((byte)'>');
                entry.Write(raw, start, length);
                entry.WriteByte((byte)'\n');
                start = next;
            }
            entry.WriteByte((byte)'\n');
            lock (sync)
            {
                if (disposed) throw new ObjectDisposedException(nameof(MboxrdStorageWriter));
                entry.WriteTo(stream);
                stream.Flush();
            }
        }

        public void Dispose()
        {
            lock (sync)
            {
                if (disposed) return;
                disposed = true;
                if (!leaveOpen) stream.Dispose();
            }
        }

        // ^>*From  (mboxrd: such lines get one more '>')
        static bool IsFromLine(byte[] raw, int start, int length)
        {
            int i = start;
            while (i < start + length && raw[i] == '>') i++;
            var from = "From "u8;
            return start + length - i >= from.Length && from.SequenceEqual(new ReadOnlySpan<byte>(raw, i, from.Length));
        }

        static string Sender(MailMessage message)
        {
            var address = message.From.Address;
            return string.IsNullOrWhiteSpace(address) ? "MAILER-DAEMON" : address.Replace(' ', '_');
        }

        // asctime form, e.g. "Mon Jan  5 09:03:00 2024" (UTC).
        static string AscTime(DateTime date)
        {
            if (date == DateTime.MinValue) date = DateTime.UtcNow;
            var c = CultureInfo.InvariantCulture;
            return date.ToString("ddd MMM ", c) + date.Day.ToString(c).PadLeft(2) + date.ToString(" HH:mm:ss yyyy", c);
        }
    }
}
