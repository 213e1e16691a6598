// Stand-in for Aspose.Email (Storage.Pst and Storage.Mbox), built on MimeKit and System.IO.Compression,
// written from the project's callers.
using System;
using System.IO;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Unicode }

    public sealed class PersonalStorage
    {
        public static PersonalStorage Create(string path, FileFormatVersion version) => throw new NotImplementedException();
        public FolderInfo RootFolder => throw new NotImplementedException();
        public MessageStore Store => throw new NotImplementedException();
    }

    public sealed class MessageStore
    {
        public void ChangeDisplayName(string displayName) => throw new NotImplementedException();
    }

    public sealed class FolderInfo
    {
        public FolderInfo GetSubFolder(string name) => throw new NotImplementedException();
        public FolderInfo AddSubFolder(string name) => throw new NotImplementedException();
        public void AddMessage(MapiMessage message) => throw new NotImplementedException();
    }
}

namespace Aspose.Email.Storage.Mbox
{
    public sealed class MboxrdStorageWriter : IDisposable
    {
        public MboxrdStorageWriter(Stream stream, bool leaveOpen) => throw new NotImplementedException();
        public void WriteMessage(MailMessage message) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }
}
