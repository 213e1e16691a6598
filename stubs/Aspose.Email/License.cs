// Stand-in for Aspose.Email (licence part), written from the project's callers; the rest of the
// stand-in is built on MailKit/MimeKit/MsgKit. There is no licence here: SetLicense always refuses.
using System;
using System.IO;

namespace Aspose.Email
{
    public sealed class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("no licence in this stand-in");
        }
    }
}
