// Stand-in for Aspose.Email (Clients, Clients.Pop3, Clients.Imap), built on MailKit, written from the
// project's callers. Both clients connect and log in inside the constructor (MailKit's
// SecureSocketOptions.Auto: implicit TLS on 993/995, STARTTLS when offered, plain otherwise) and
// serialise every call with a lock, because the program uses one client from two threads.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Aspose.Email.Clients;
using MailKit;
using MailKit.Security;
using MimeKit;
using MailKitImap = MailKit.Net.Imap.ImapClient;
using MailKitPop3 = MailKit.Net.Pop3.Pop3Client;

namespace Aspose.Email.Clients
{
    /// <summary>Only Auto exists: the constructors already connect with auto TLS.</summary>
    public enum SecurityOptions { Auto }

    internal static class ClientErrors
    {
        /// <summary>Time limit of the connect and login, before the caller sets Timeout.</summary>
        internal const int DefaultTimeout = 15000;

        /// <summary>
        /// The callers look for "Invalid Credentials" and "TimeoutException" in the exception text:
        /// a refused login is re-thrown with that phrase, a socket time-out as a TimeoutException.
        /// </summary>
        internal static Exception Translate(Exception ex)
        {
            if (ex is AuthenticationException)
                return new AuthenticationException("Invalid Credentials: " + ex.Message, ex);
            for (var e = ex; e != null; e = e.InnerException)
            {
                if (e is TimeoutException) return ex;
                if (e is SocketException se && se.SocketErrorCode == SocketError.TimedOut)
                    return new TimeoutException("The mail server did not answer in time.", ex);
            }
            return ex;
        }

        internal static void Connect(MailService client, string host, int port, string username, string password)
        {
            client.Timeout = DefaultTimeout;
            try
            {
                client.Connect(host, port, SecureSocketOptions.Auto);
                client.Authenticate(username, password);
            }
            catch (Exception ex)
            {
                client.Dispose();
                var translated = Translate(ex);
                if (translated == ex) throw;
                throw translated;
            }
        }

        // Runs one call under the client's lock; time-outs are re-thrown as TimeoutException.
        internal static T Run<T>(object sync, Func<T> call)
        {
            lock (sync)
            {
                try
                {
                    return call();
                }
                catch (Exception ex)
                {
                    var translated = Translate(ex);
                    if (translated == ex) throw;
                    throw translated;
                }
            }
        }

        internal static void Close(MailService client)
        {
            try
            {
                if (client.IsConnected) client.Disconnect(true);
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ProtocolException || ex is CommandException || ex is TimeoutException || ex is OperationCanceledException)
            {
                // the connection is dropped anyway
            }
            finally
            {
                client.Dispose();
            }
        }
    }
}

namespace Aspose.Email.Clients.Pop3
{
    public sealed class Pop3Client : IDisposable
    {
        readonly object sync = new object();
        readonly MailKitPop3 client = new MailKitPop3();
        readonly string connection;
        bool disposed;

        static Pop3Client() => Encodings.Register();

        public Pop3Client(string host, int port, string username, string password)
        {
            ClientErrors.Connect(client, host, port, username, password);
            connection = "pop3://" + host + ":" + port;
        }

        /// <summary>Milliseconds.</summary>
        public int Timeout { set { client.Timeout = value; } }
        /// <summary>Auto is the only option, and the constructor already connected with it.</summary>
        public SecurityOptions SecurityOptions { set { } }
        /// <summary>No OAuth here: always null.</summary>
        public string AccessToken => null;
        public string CurrentConnection => client.IsConnected ? connection : null;

        /// <summary>The count the server gave at login.</summary>
        public int GetMessageCount() => ClientErrors.Run(sync, () => client.GetMessageCount());

        /// <summary>The headers of message n (1..count).</summary>
        public Pop3MessageInfo GetMessageInfo(int sequenceNumber) => ClientErrors.Run(sync, () =>
        {
            MimeMessage headers;
            try
            {
                headers = new MimeMessage();
                headers.Headers.Clear();
                foreach (var header in client.GetMessageHeaders(sequenceNumber - 1))
                    headers.Headers.Add(header);
            }
            catch (NotSupportedException)
            {
                headers = client.GetMessage(sequenceNumber - 1);
            }
            return new Pop3MessageInfo(new MailMessage(headers));
        });

        /// <summary>Message n (1..count).</summary>
        public MailMessage FetchMessage(int sequenceNumber) =>
            ClientErrors.Run(sync, () => new MailMessage(client.GetMessage(sequenceNumber - 1)));

        public void Dispose()
        {
            lock (sync)
            {
                if (disposed) return;
                disposed = true;
                ClientErrors.Close(client);
            }
        }
    }

    public sealed class Pop3MessageInfo
    {
        internal Pop3MessageInfo(MailMessage headers)
        {
            Subject = headers.Subject;
            From = headers.From;
            To = headers.To;
            Date = headers.Date;
        }

        public string Subject { get; }
        public MailAddress From { get; }
        public MailAddressCollection To { get; }
        /// <summary>UTC, as MailMessage.Date.</summary>
        public DateTime Date { get; }
    }
}

namespace Aspose.Email.Clients.Imap
{
    public sealed class ImapClient : IDisposable
    {
        readonly object sync = new object();
        readonly MailKitImap client = new MailKitImap();
        readonly string connection;
        string currentFolder;
        bool disposed;

        static ImapClient() => Encodings.Register();

        public ImapClient(string host, int port, string username, string password)
        {
            ClientErrors.Connect(client, host, port, username, password);
            connection = "imap://" + host + ":" + port;
            var separator = client.PersonalNamespaces.Select(ns => ns.DirectorySeparator).FirstOrDefault();
            Delimiter = separator == '\0' ? "/" : separator.ToString();
        }

        /// <summary>Milliseconds.</summary>
        public int Timeout { set { client.Timeout = value; } }
        /// <summary>Auto is the only option, and the constructor already connected with it.</summary>
        public SecurityOptions SecurityOptions { set { } }
        /// <summary>No OAuth here: always null.</summary>
        public string AccessToken => null;
        public string CurrentConnection => client.IsConnected ? connection : null;
        /// <summary>The folder of the last append, or null.</summary>
        public string CurrentFolder => currentFolder;
        /// <summary>The personal namespace's hierarchy separator ("/" when the server gives none).</summary>
        public string Delimiter { get; }

        public bool ExistFolder(string path) => ClientErrors.Run(sync, () =>
        {
            try
            {
                client.GetFolder(path);
                return true;
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
        });

        /// <summary>Creates the last level of the path; the parent must exist. Throws when the server refuses.</summary>
        public void CreateFolder(string path) => ClientErrors.Run(sync, () =>
        {
            var separator = Delimiter[0];
            int last = path.LastIndexOf(separator);
            var parent = last < 0 ? client.GetFolder(new FolderNamespace(separator, "")) : client.GetFolder(path.Substring(0, last));
            return parent.Create(path.Substring(last + 1), true);
        });

        /// <summary>Uploads the MIME message to the folder, keeping its date as the internal date.</summary>
        public void AppendMessages(string folder, MailMessage message) => ClientErrors.Run(sync, () =>
        {
            var target = client.GetFolder(folder);
            var date = message.Message.Headers.Contains(HeaderId.Date) ? message.Message.Date : DateTimeOffset.Now;
            var uid = target.Append(message.Message, MessageFlags.None, date);
            currentFolder = target.FullName;
            return uid;
        });

        public void Dispose()
        {
            lock (sync)
            {
                if (disposed) return;
                disposed = true;
                ClientErrors.Close(client);
            }
        }
    }
}
