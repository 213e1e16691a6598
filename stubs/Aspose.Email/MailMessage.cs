// Stand-in for Aspose.Email (MailMessage, its addresses, attachments and save options), built on
// MimeKit (and MsgKit for .msg), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using MimeKit.Utils;

namespace Aspose.Email
{
    internal static class Encodings
    {
        // Messages use windows-125x, koi8-r, iso-2022-jp...: make .NET's code pages known to MimeKit and
        // MsgKit (called from the static constructors of the types that parse or write messages).
        internal static void Register() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    /// <summary>A thin wrapper over a MimeKit message; every change goes to the MIME tree itself.</summary>
    public sealed class MailMessage
    {
        internal static readonly FormatOptions Crlf = CreateCrlf();
        Encoding bodyEncoding = new UTF8Encoding(false);

        static MailMessage() => Encodings.Register();

        internal MailMessage(MimeMessage mime)
        {
            // Only code inside this assembly can build a MailMessage here, and only around a
            // parsed MimeMessage; a null one throws ArgumentNullException. Aspose's MailMessage
            // has public constructors, including one with no arguments.
            Message = mime ?? throw new ArgumentNullException(nameof(mime));
        }

        internal MimeMessage Message { get; }

        /// <summary>The encoding of the HTML outputs (DefaultHtml file, MHTML root part).</summary>
        public Encoding BodyEncoding { set { bodyEncoding = value ?? new UTF8Encoding(false); } }
        /// <summary>
        /// Body and HtmlBody can only be set in this stub, whereas Aspose's MailMessage lets both
        /// be read as well.
        /// </summary>
        public string Body { set { SetText(false, value); } }
        public string HtmlBody { set { SetText(true, value); } }
        public AttachmentCollection Attachments => new AttachmentCollection(this);
        public LinkedResourceCollection LinkedResources => new LinkedResourceCollection(this);
        /// <summary>
        /// Date, From, To, CC, Bcc and Subject are read-only here, unlike Aspose's MailMessage,
        /// where each can also be assigned.
        /// </summary>
        public DateTime Date => MessageDate(Message);
        public MailAddress From => new MailAddress(Message.From.Mailboxes);
        public MailAddressCollection To => new MailAddressCollection(Message.To.Mailboxes);
        public MailAddressCollection CC => new MailAddressCollection(Message.Cc.Mailboxes);
        public MailAddressCollection Bcc => new MailAddressCollection(Message.Bcc.Mailboxes);
        public string Subject => Message.Subject ?? "";

        public void Save(string path, SaveOptions options)
        {
            try
            {
                using (var file = new FileStream(path, FileMode.Create, FileAccess.Write))
                    Save(file, options);
            }
            catch
            {
                try { File.Delete(path); } catch (IOException) { } catch (UnauthorizedAccessException) { }
                throw;
            }
        }

        public void Save(Stream stream, SaveOptions options)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (options == null) throw new ArgumentNullException(nameof(options));
            switch (options.Kind)
            {
                case SaveKind.Eml:
                    Message.WriteTo(Crlf, stream);
                    break;
                case SaveKind.Msg:
                    using (var eml = new MemoryStream())
                    {
                        MsgReadyCopy().WriteTo(Crlf, eml);
                        eml.Position = 0;
                        MsgKit.Converter.ConvertEmlToMsg(eml, stream);
                    }
                    break;
                case SaveKind.Mhtml:
                    BuildMhtml().WriteTo(Crlf, stream);
                    break;
                case SaveKind.Html:
                    var bytes = bodyEncoding.GetBytes(HtmlText());
                    stream.Write(bytes, 0, bytes.Length);
                    break;
            }
            stream.Flush();
        }

        // MsgKit decodes encoded words itself and throws on charsets .NET does not know: hand it a copy
        // whose encoded headers are re-encoded by MimeKit in UTF-8.
        MimeMessage MsgReadyCopy()
        {
            using (var buffer = new MemoryStream())
            {
                Message.WriteTo(Crlf, buffer);
                buffer.Position = 0;
                var copy = MimeMessage.Load(buffer);
                foreach (var header in copy.Headers)
                    if (Encoding.ASCII.GetString(header.RawValue).Contains("=?"))
                        header.SetValue(Crlf, Encoding.UTF8, header.Value);
                return copy;
            }
        }

        // The HTML body, or the text body HTML-encoded in <pre>.
        internal string HtmlText()
        {
            var html = FindText(true);
            if (html != null) return html.Text;
            var text = FindText(false)?.Text ?? "";
            return "<pre>" + text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;") + "</pre>";
        }

        // Headers + multipart/related: the HTML root and the Content-Id parts it refers to.
        MimeMessage BuildMhtml()
        {
            var root = new TextPart("html");
            root.SetText(bodyEncoding, HtmlText());
            root.Prepare(EncodingConstraint.SevenBit);
            var related = new MultipartRelated();
            related.Root = root;
            foreach (var leaf in Leaves())
                if (IsLinkedResource(leaf.Part)) related.Add(leaf.Part);
            var mht = new MimeMessage();
            mht.Headers.Clear();
            foreach (var header in Message.Headers)
                if (!header.Field.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) && header.Id != HeaderId.MimeVersion)
                    mht.Headers.Add(header.Clone());
            mht.Headers.Add(HeaderId.MimeVersion, "1.0");
            mht.Body = related;
            return mht;
        }

        // Sets the first body text part of that kind; adds one when there is none and the text is not empty.
        void SetText(bool html, string value)
        {
            value = value ?? "";
            var part = FindText(html);
            if (part != null)
            {
                part.Text = value;
                part.Prepare(EncodingConstraint.SevenBit);
                return;
            }
            if (value.Length == 0) return;
            var added = new TextPart(html ? "html" : "plain") { Text = value };
            added.Prepare(EncodingConstraint.SevenBit);
            var other = Leaves().FirstOrDefault(l => IsBodyText(l.Part));
            if (other.Part != null)
            {
                var alternative = new MultipartAlternative();
                alternative.Add(html ? other.Part : added);
                alternative.Add(html ? added : other.Part);
                if (other.Parent == null) Message.Body = alternative;
                else other.Parent[other.Parent.IndexOf(other.Part)] = alternative;
            }
            else if (Message.Body == null) Message.Body = added;
            else if (Message.Body is Multipart multipart) multipart.Insert(0, added);
            else Message.Body = new Multipart("mixed") { added, Message.Body };
        }

        internal TextPart FindText(bool html)
        {
            foreach (var leaf in Leaves())
                if (IsBodyText(leaf.Part) && ((TextPart)leaf.Part).IsHtml == html) return (TextPart)leaf.Part;
            return null;
        }

        internal void RemoveParts(Func<MimeEntity, bool> which)
        {
            foreach (var leaf in Leaves().Where(l => which(l.Part)).ToList())
            {
                if (leaf.Parent != null) leaf.Parent.Remove(leaf.Part);
                else Message.Body = new TextPart("plain") { Text = "" };
            }
        }

        /// <summary>The leaves of the MIME tree with their parent multipart (attached messages are one leaf).</summary>
        internal List<(Multipart Parent, MimeEntity Part)> Leaves()
        {
            var list = new List<(Multipart, MimeEntity)>();
            Collect(null, Message.Body, list);
            return list;
        }

        static void Collect(Multipart parent, MimeEntity entity, List<(Multipart, MimeEntity)> list)
        {
            if (entity is Multipart multipart)
                foreach (var child in multipart) Collect(multipart, child, list);
            else if (entity != null)
                list.Add((parent, entity));
        }

        internal static bool IsBodyText(MimeEntity e) =>
            e is TextPart t && !t.IsAttachment && t.FileName == null && (t.IsPlain || t.IsHtml);

        internal static bool IsLinkedResource(MimeEntity e) =>
            !IsBodyText(e) && !e.IsAttachment && !string.IsNullOrEmpty(e.ContentId);

        internal static bool IsAttachment(MimeEntity e) => !IsBodyText(e) && !IsLinkedResource(e);

        /// <summary>The part's own file name, or null.</summary>
        internal static string PartName(MimeEntity e)
        {
            var name = e is MimePart p ? p.FileName : e.ContentDisposition?.FileName ?? e.ContentType.Name;
            return string.IsNullOrWhiteSpace(name) ? null : name;
        }

        /// <summary>The part's file name, or one made from its position and type.</summary>
        internal static string NameOrGenerated(MimeEntity e, int index)
        {
            var name = PartName(e);
            if (name != null) return name;
            if (e is MessagePart mp)
            {
                var subject = mp.Message?.Subject;
                if (string.IsNullOrWhiteSpace(subject)) return "message" + index + ".eml";
                return new string(subject.Trim().Select(c => char.IsControl(c) || "/\\:*?\"<>|".IndexOf(c) >= 0 ? '_' : c).ToArray()) + ".eml";
            }
            return "attachment" + index + (MimeTypes.TryGetExtension(e.ContentType.MimeType, out var ext) ? ext : ".bin");
        }

        /// <summary>Writes the decoded bytes of a part (an attached message as its raw message).</summary>
        internal static void SavePart(MimeEntity e, string path)
        {
            using (var file = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                if (e is MessagePart mp) mp.Message?.WriteTo(Crlf, file);
                else if (e is MimePart p) p.Content?.DecodeTo(file);
            }
        }

        /// <summary>The Date header, else the date of the first Received header, in UTC.</summary>
        internal static DateTime MessageDate(MimeMessage m)
        {
            if (m.Headers.Contains(HeaderId.Date) && m.Date != DateTimeOffset.MinValue) return m.Date.UtcDateTime;
            var received = m.Headers.FirstOrDefault(h => h.Id == HeaderId.Received)?.Value;
            int semicolon = received?.LastIndexOf(';') ?? -1;
            if (semicolon >= 0 && DateUtils.TryParse(received.Substring(semicolon + 1).Trim(), out var date))
                return date.UtcDateTime;
            return DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
        }

        static FormatOptions CreateCrlf()
        {
            var options = FormatOptions.Default.Clone();
            options.NewLineFormat = NewLineFormat.Dos;
            return options;
        }
    }

    /// <summary>One or more mailboxes (a From header may hold several); [0] is the first.</summary>
    public sealed class MailAddress
    {
        readonly List<MailboxAddress> boxes;

        internal MailAddress(IEnumerable<MailboxAddress> boxes)
        {
            this.boxes = boxes.ToList();
        }

        public int Count => boxes.Count;
        public MailAddress this[int index] => new MailAddress(new[] { boxes[index] });
        public string User => boxes.Count > 0 ? boxes[0].LocalPart ?? "" : "";
        public string Address => boxes.Count > 0 ? boxes[0].Address ?? "" : "";
        public override string ToString() => string.Join(", ", boxes.Select(Format));

        internal static string Format(MailboxAddress box) =>
            string.IsNullOrWhiteSpace(box.Name) ? box.Address : box.Name + " <" + box.Address + ">";
    }

    public sealed class MailAddressCollection
    {
        readonly List<MailboxAddress> boxes;

        internal MailAddressCollection(IEnumerable<MailboxAddress> boxes)
        {
            this.boxes = boxes.ToList();
        }

        public int Count => boxes.Count;
        public MailAddress this[int index] => new MailAddress(new[] { boxes[index] });
        public override string ToString() => string.Join(", ", boxes.Select(MailAddress.Format));
    }

    /// <summary>The ordinary attachments: every part that is neither body text nor a Content-Id resource.</summary>
    public sealed class AttachmentCollection : IEnumerable<Attachment>
    {
        readonly MailMessage message;

        internal AttachmentCollection(MailMessage message)
        {
            this.message = message;
        }

        public int Count => Items().Count;
        public void Clear() => message.RemoveParts(MailMessage.IsAttachment);
        public IEnumerator<Attachment> GetEnumerator() => Items().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        List<Attachment> Items() =>
            message.Leaves().Select((leaf, i) => (leaf.Part, Index: i + 1))
                .Where(x => MailMessage.IsAttachment(x.Part))
                .Select(x => new Attachment(x.Part, MailMessage.NameOrGenerated(x.Part, x.Index))).ToList();
    }

    public sealed class Attachment
    {
        readonly MimeEntity part;

        internal Attachment(MimeEntity part, string name)
        {
            this.part = part;
            Name = name;
        }

        public string Name { get; }
        public Mime.ContentType ContentType => new Mime.ContentType(part.ContentType.MimeType);
        public void Save(string path) => MailMessage.SavePart(part, path);
    }

    /// <summary>The inline resources: non-attachment parts with a Content-Id.</summary>
    public sealed class LinkedResourceCollection
    {
        readonly MailMessage message;

        internal LinkedResourceCollection(MailMessage message)
        {
            this.message = message;
        }

        public int Count => message.Leaves().Count(l => MailMessage.IsLinkedResource(l.Part));
        public void Clear() => message.RemoveParts(MailMessage.IsLinkedResource);
    }

    internal enum SaveKind { Eml, Mhtml, Html, Msg }

    public class SaveOptions
    {
        internal SaveOptions(SaveKind kind)
        {
            Kind = kind;
        }

        internal SaveKind Kind { get; }
        public static SaveOptions DefaultEml { get; } = new SaveOptions(SaveKind.Eml);
        public static SaveOptions DefaultMhtml { get; } = new SaveOptions(SaveKind.Mhtml);
        public static SaveOptions DefaultHtml { get; } = new SaveOptions(SaveKind.Html);
    }

    /// <summary>Outlook .msg through MsgKit, which keeps the message's own Date.</summary>
    public sealed class MsgSaveOptions : SaveOptions
    {
        /// <summary>
        /// The save type is ignored in this stub, which writes a single .msg form through MsgKit.
        /// Aspose's MsgSaveOptions uses it to choose between a Unicode and an ANSI Outlook file.
        /// </summary>
        public MsgSaveOptions(MailMessageSaveType saveType) : base(SaveKind.Msg)
        {
        }

        /// <summary>The .msg always keeps the message's own dates (MsgKit takes them from its headers).</summary>
        public bool PreserveOriginalDates { set { } }
    }

    public enum MailMessageSaveType { OutlookMessageFormatUnicode }
}

namespace Aspose.Email.Mime
{
    public sealed class ContentType
    {
        internal ContentType(string mediaType)
        {
            MediaType = mediaType;
        }

        public string MediaType { get; }
    }
}
