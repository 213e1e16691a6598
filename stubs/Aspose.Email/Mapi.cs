// Stand-in for Aspose.Email (Aspose.Email.Mapi): the MAPI view of a message, computed from the same
// MimeKit message (no MAPI library), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using MimeKit.Text;

namespace Aspose.Email.Mapi
{
    public sealed class MapiConversionOptions
    {
        MapiConversionOptions()
        {
        }

        public static MapiConversionOptions UnicodeFormat { get; } = new MapiConversionOptions();
    }

    public enum BodyContentType { PlainText = 0, Html = 1 }

    public static class MapiPropertyTag
    {
        public const long PR_ATTACH_CONTENT_ID = 0x3712001E;
        public const long PR_ATTACH_CONTENT_ID_W = 0x3712001F;
    }

    public sealed class MapiMessage
    {
        MimeMessage source;

        MapiMessage()
        {
        }

        /// <summary>
        /// The options argument is ignored here, whereas Aspose.Email uses it to choose the string
        /// format of the MAPI message; every leaf for which IsBodyText is false becomes an
        /// attachment numbered by its 1-based place among all leaves, so the numbers can skip
        /// values.
        /// </summary>
        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            var m = message.Message;
            var html = message.FindText(true)?.Text;
            var plain = message.FindText(false)?.Text;
            var attachments = message.Leaves().Select((leaf, i) => (leaf.Part, Index: i + 1))
                .Where(x => !MailMessage.IsBodyText(x.Part))
                .Select(x => new MapiAttachment(x.Part, x.Index)).ToList();
            return new MapiMessage
            {
                source = m,
                Attachments = new MapiAttachmentCollection(attachments),
                DeliveryTime = MailMessage.MessageDate(m),
                Subject = m.Subject ?? "",
                Body = plain ?? (html != null ? HtmlToPlain(html) : ""),
                BodyHtml = html ?? "",
                BodyType = html != null ? BodyContentType.Html : BodyContentType.PlainText,
                SenderEmailAddress = m.From.Mailboxes.FirstOrDefault()?.Address ?? "",
                DisplayTo = DisplayNames(m.To),
                DisplayCc = DisplayNames(m.Cc),
            };
        }

        public MapiAttachmentCollection Attachments { get; private set; }
        public DateTime DeliveryTime { get; private set; }
        public string Subject { get; private set; }
        public string Body { get; private set; }
        public string BodyHtml { get; private set; }
        public BodyContentType BodyType { get; private set; }
        public string SenderEmailAddress { get; private set; }
        public string DisplayTo { get; private set; }
        public string DisplayCc { get; private set; }

        /// <summary>The message as RFC 822 bytes (used by the PST stand-in).</summary>
        internal void WriteEml(Stream stream) => source.WriteTo(MailMessage.Crlf, stream);

        // Text of an HTML body: data outside head/script/style, a line break after <br> and block ends.
        static string HtmlToPlain(string html)
        {
            var text = new StringBuilder();
            var tokenizer = new HtmlTokenizer(new StringReader(html));
            int hidden = 0;
            while (tokenizer.ReadNextToken(out var token))
            {
                if (token is HtmlTagToken tag)
                {
                    if (tag.Id == HtmlTagId.Head || tag.Id == HtmlTagId.Script || tag.Id == HtmlTagId.Style || tag.Id == HtmlTagId.Title)
                        hidden = tag.IsEmptyElement ? hidden : Math.Max(0, hidden + (tag.IsEndTag ? -1 : 1));
                    else if (tag.Id == HtmlTagId.Br || (tag.IsEndTag && BlockEnds.Contains(tag.Id)))
                        text.Append('\n');
                }
                else if (token is HtmlDataToken data && hidden == 0)
                {
                    text.Append(Regex.Replace(data.Data, @"\s+", " "));
                }
            }
            return string.Join("\n", text.ToString().Split('\n').Select(line => line.Trim())).Trim();
        }

        static readonly HtmlTagId[] BlockEnds =
        {
            HtmlTagId.P, HtmlTagId.Div, HtmlTagId.TR, HtmlTagId.LI, HtmlTagId.Table, HtmlTagId.H1, HtmlTagId.H2,
            HtmlTagId.H3, HtmlTagId.H4, HtmlTagId.H5, HtmlTagId.H6, HtmlTagId.BlockQuote, HtmlTagId.Pre,
        };

        static string DisplayNames(InternetAddressList list) =>
            string.Join("; ", list.Mailboxes.Select(b => string.IsNullOrWhiteSpace(b.Name) ? b.Address : b.Name));
    }

    public sealed class MapiAttachmentCollection : IEnumerable<MapiAttachment>
    {
        readonly List<MapiAttachment> items;

        internal MapiAttachmentCollection(List<MapiAttachment> items)
        {
            this.items = items;
        }

        public int Count => items.Count;
        public MapiAttachment this[int index] => items[index];
        public IEnumerator<MapiAttachment> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An attachment, inline ones included. DisplayName is never null (made up when the part has no name).</summary>
    public sealed class MapiAttachment
    {
        readonly MimeEntity part;

        internal MapiAttachment(MimeEntity part, int index)
        {
            this.part = part;
            LongFileName = MailMessage.PartName(part);
            FileName = LongFileName;
            DisplayName = MailMessage.NameOrGenerated(part, index);
            var extension = Path.GetExtension(DisplayName);
            Extension = string.IsNullOrEmpty(extension) ? null : extension;
            MimeTag = part.ContentType.MimeType;
            Properties = new MapiPropertyCollection();
            // Only the content ID is stored, and only under the Unicode tag, so
            // ContainsKey(PR_ATTACH_CONTENT_ID) is always false in this stub; Aspose.Email's
            // attachments carry a full set of MAPI properties.
            if (!string.IsNullOrEmpty(part.ContentId))
                Properties.Add(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W, new MapiProperty(part.ContentId));
        }

        public string LongFileName { get; }
        public string DisplayName { get; }
        public string FileName { get; }
        public string Extension { get; }
        public string MimeTag { get; }
        public MapiPropertyCollection Properties { get; }
        public void Save(string path) => MailMessage.SavePart(part, path);
    }

    public sealed class MapiPropertyCollection
    {
        readonly Dictionary<long, MapiProperty> properties = new Dictionary<long, MapiProperty>();

        internal MapiPropertyCollection()
        {
        }

        public bool ContainsKey(long tag) => properties.ContainsKey(tag);
        public MapiProperty this[long tag] => properties[tag];
        internal void Add(long tag, MapiProperty property) => properties.Add(tag, property);
    }

    public sealed class MapiProperty
    {
        readonly string value;

        internal MapiProperty(string value)
        {
            this.value = value;
        }

        public string GetString() => value;
    }
}
