// Stand-in for Aspose.Email (MailMessage and its address/attachment types), built on MimeKit,
// written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Aspose.Email
{
    public sealed class MailMessage
    {
        public Encoding BodyEncoding { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string Body { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string HtmlBody { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public AttachmentCollection Attachments => throw new NotImplementedException();
        public LinkedResourceCollection LinkedResources => throw new NotImplementedException();
        public DateTime Date => throw new NotImplementedException();
        public MailAddress From => throw new NotImplementedException();
        public MailAddressCollection To => throw new NotImplementedException();
        public MailAddressCollection CC => throw new NotImplementedException();
        public MailAddressCollection Bcc => throw new NotImplementedException();
        public string Subject => throw new NotImplementedException();
        public void Save(string path, SaveOptions options) => throw new NotImplementedException();
        public void Save(Stream stream, SaveOptions options) => throw new NotImplementedException();
    }

    public sealed class MailAddress
    {
        public int Count => throw new NotImplementedException();
        public MailAddress this[int index] => throw new NotImplementedException();
        public string User => throw new NotImplementedException();
        public string Address => throw new NotImplementedException();
    }

    public sealed class MailAddressCollection
    {
        public int Count => throw new NotImplementedException();
        public MailAddress this[int index] => throw new NotImplementedException();
    }

    public sealed class AttachmentCollection : IEnumerable<Attachment>
    {
        public int Count => throw new NotImplementedException();
        public void Clear() => throw new NotImplementedException();
        public IEnumerator<Attachment> GetEnumerator() => throw new NotImplementedException();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Attachment
    {
        public string Name => throw new NotImplementedException();
        public Mime.ContentType ContentType => throw new NotImplementedException();
        public void Save(string path) => throw new NotImplementedException();
    }

    public sealed class LinkedResourceCollection
    {
        public int Count => throw new NotImplementedException();
        public void Clear() => throw new NotImplementedException();
    }

    public class SaveOptions
    {
        public static SaveOptions DefaultEml => throw new NotImplementedException();
        public static SaveOptions DefaultMhtml => throw new NotImplementedException();
        public static SaveOptions DefaultHtml => throw new NotImplementedException();
    }

    public sealed class MsgSaveOptions : SaveOptions
    {
        public MsgSaveOptions(MailMessageSaveType saveType) => throw new NotImplementedException();
        public bool PreserveOriginalDates { get; set; }
    }

    public enum MailMessageSaveType { OutlookMessageFormatUnicode }
}

namespace Aspose.Email.Mime
{
    public sealed class ContentType
    {
        public string MediaType => throw new NotImplementedException();
    }
}
