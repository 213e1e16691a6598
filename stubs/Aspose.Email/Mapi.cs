// Stand-in for Aspose.Email (Aspose.Email.Mapi), computed from MimeKit messages, written from the
// project's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Aspose.Email.Mapi
{
    public sealed class MapiConversionOptions
    {
        public static MapiConversionOptions UnicodeFormat => throw new NotImplementedException();
    }

    public enum BodyContentType { PlainText = 0, Html = 1 }

    public static class MapiPropertyTag
    {
        public const long PR_ATTACH_CONTENT_ID = 0x3712001E;
        public const long PR_ATTACH_CONTENT_ID_W = 0x3712001F;
    }

    public sealed class MapiMessage
    {
        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options) => throw new NotImplementedException();
        public MapiAttachmentCollection Attachments => throw new NotImplementedException();
        public DateTime DeliveryTime => throw new NotImplementedException();
        public string Subject => throw new NotImplementedException();
        public string Body => throw new NotImplementedException();
        public string BodyHtml => throw new NotImplementedException();
        public BodyContentType BodyType => throw new NotImplementedException();
        public string SenderEmailAddress => throw new NotImplementedException();
        public string DisplayTo => throw new NotImplementedException();
        public string DisplayCc => throw new NotImplementedException();
    }

    public sealed class MapiAttachmentCollection : IEnumerable<MapiAttachment>
    {
        public int Count => throw new NotImplementedException();
        public MapiAttachment this[int index] => throw new NotImplementedException();
        public IEnumerator<MapiAttachment> GetEnumerator() => throw new NotImplementedException();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class MapiAttachment
    {
        public string LongFileName => throw new NotImplementedException();
        public string DisplayName => throw new NotImplementedException();
        public string FileName => throw new NotImplementedException();
        public string Extension => throw new NotImplementedException();
        public string MimeTag => throw new NotImplementedException();
        public MapiPropertyCollection Properties => throw new NotImplementedException();
        public void Save(string path) => throw new NotImplementedException();
    }

    public sealed class MapiPropertyCollection
    {
        public bool ContainsKey(long tag) => throw new NotImplementedException();
        public MapiProperty this[long tag] => throw new NotImplementedException();
    }

    public sealed class MapiProperty
    {
        public string GetString() => throw new NotImplementedException();
    }
}
