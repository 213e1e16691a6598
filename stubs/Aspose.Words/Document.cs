// Stand-in for Aspose.Words (License, LoadOptions, Document, SaveFormat), handing the conversion on to
// Debian's LibreOffice (package libreoffice-writer-nogui, `soffice --headless --convert-to`).
// Written from the project's callers (src/ViewController.cs, src/ViewController.Export.cs); only the members they use.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Aspose.Words
{
    /// <summary>No licence can be applied in this stand-in: SetLicense always refuses and stores nothing.</summary>
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("no licence in this stand-in");
        }
    }

    public class LoadOptions
    {
        /// <summary>The encoding of the HTML bytes handed to Document (null = UTF-8).</summary>
        public Encoding Encoding { get; set; }
    }

    public enum SaveFormat { Doc, Text, Pdf }

    /// <summary>An HTML document, held as text; Save converts it with LibreOffice Writer.</summary>
    public class Document
    {
        // Time allowed for one soffice run before it is killed and Save fails.
        const int TimeoutMs = 120000;

        readonly string html;

        public Document(Stream stream) : this(stream, null) { }

        /// <summary>Reads the whole stream from position 0 (callers hand over a stream left at its end).</summary>
        public Document(Stream stream, LoadOptions loadOptions)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            Encoding enc = loadOptions?.Encoding ?? new UTF8Encoding(false);
            stream.Position = 0;
            using (StreamReader reader = new StreamReader(stream, enc, true, 4096, true))
                html = reader.ReadToEnd();
        }

        public void Save(string path, SaveFormat format)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("no output path", nameof(path));
            string filter, ext;
            switch (format)
            {
                case SaveFormat.Pdf: filter = "pdf"; ext = ".pdf"; break;
                case SaveFormat.Doc: filter = "doc:MS Word 97"; ext = ".doc"; break;
                case SaveFormat.Text: filter = "txt:Text (encoded):UTF8,LF,,,false"; ext = ".txt"; break; // UTF-8, LF line ends, no byte order mark
                default: throw new NotSupportedException("save format " + format);
            }
            string work = Path.Combine(Path.GetTempPath(), "words-lo-" + Guid.NewGuid().ToString("N"));
            try
            {
                string input = Path.Combine(work, "document.html"), outDir = Path.Combine(work, "out");
                Directory.CreateDirectory(outDir);
                File.WriteAllText(input, html, new UTF8Encoding(false));
                RunSoffice(work, filter, input, outDir);
                string result = Path.Combine(outDir, "document" + ext);
                if (!File.Exists(result) || new FileInfo(result).Length == 0)
                    throw new InvalidOperationException("LibreOffice wrote no " + ext + " file");
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.Move(result, path, true);
            }
            finally
            {
                try { Directory.Delete(work, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }

        static void RunSoffice(string work, string filter, string input, string outDir)
        {
            ProcessStartInfo psi = new ProcessStartInfo("soffice")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
            };
            psi.ArgumentList.Add("--headless");
            psi.ArgumentList.Add("--norestore");
            // A private profile per call: concurrent conversions don't share (or lock) one user installation.
            psi.ArgumentList.Add("-env:UserInstallation=" + new Uri(Path.Combine(work, "profile")).AbsoluteUri);
            // Without this import filter an .html file opens in Writer/Web, which has no Word 97 export.
            psi.ArgumentList.Add("--infilter=HTML (StarWriter)");
            psi.ArgumentList.Add("--convert-to");
            psi.ArgumentList.Add(filter);
            psi.ArgumentList.Add("--outdir");
            psi.ArgumentList.Add(outDir);
            psi.ArgumentList.Add(input);
            // Pages are A4 whatever the machine's locale or /etc/papersize says.
            psi.Environment["PAPERSIZE"] = "a4";

            Process p;
            try { p = Process.Start(psi); }
            catch (Exception ex) { throw new InvalidOperationException("cannot start soffice (LibreOffice): " + ex.Message, ex); }
            using (p)
            {
                p.StandardInput.Close();
                var stdout = p.StandardOutput.ReadToEndAsync();
                var stderr = p.StandardError.ReadToEndAsync();
                if (!p.WaitForExit(TimeoutMs))
                {
                    try { p.Kill(true); } catch (InvalidOperationException) { }
                    p.WaitForExit();
                    throw new TimeoutException("LibreOffice conversion to " + filter + " took longer than " + TimeoutMs / 1000 + " s");
                }
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException("LibreOffice conversion to " + filter + " failed (exit " + p.ExitCode + "): "
                        + stdout.Result.Trim() + " " + stderr.Result.Trim());
            }
        }
    }
}
