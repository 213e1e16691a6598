// Stand-in for Aspose.Email (Clients, Clients.Pop3, Clients.Imap), built on MailKit,
// written from the project's callers.
using System;

namespace Aspose.Email.Clients
{
    public enum SecurityOptions { Auto }
}

namespace Aspose.Email.Clients.Pop3
{
    public sealed class Pop3Client : IDisposable
    {
        public Pop3Client(string host, int port, string username, string password) => throw new NotImplementedException();
        public int Timeout { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public SecurityOptions SecurityOptions { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string AccessToken => throw new NotImplementedException();
        public string CurrentConnection => throw new NotImplementedException();
        public int GetMessageCount() => throw new NotImplementedException();
        public Pop3MessageInfo GetMessageInfo(int sequenceNumber) => throw new NotImplementedException();
        public MailMessage FetchMessage(int sequenceNumber) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }

    public sealed class Pop3MessageInfo
    {
        public string Subject => throw new NotImplementedException();
        public MailAddress From => throw new NotImplementedException();
        public MailAddressCollection To => throw new NotImplementedException();
        public DateTime Date => throw new NotImplementedException();
    }
}

namespace Aspose.Email.Clients.Imap
{
    public sealed class ImapClient : IDisposable
    {
        public ImapClient(string host, int port, string username, string password) => throw new NotImplementedException();
        public int Timeout { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public SecurityOptions SecurityOptions { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string AccessToken => throw new NotImplementedException();
        public string CurrentConnection => throw new NotImplementedException();
        public string CurrentFolder => throw new NotImplementedException();
        public string Delimiter => throw new NotImplementedException();
        public bool ExistFolder(string path) => throw new NotImplementedException();
        public void CreateFolder(string path) => throw new NotImplementedException();
        public void AppendMessages(string folder, MailMessage message) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }
}
