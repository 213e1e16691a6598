using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MacMBoxExport.Tests
{
    /// <summary>
    /// Starts the built program with a command script on stdin (the commands a user types), HOME set to a
    /// fresh folder and the login probe's web site pointed at the local probe; returns what it printed.
    /// </summary>
    public class App
    {
        public static string LoginAs(string password) => "type Tab1Email alice@example.com\ntype Tab1Pass " + password +
            "\ntype Tab1Host 127.0.0.1\ntype Tab1Port 10110\nclick Tab1LoginButton\n";

        public static readonly string Login = LoginAs("alice-pass") + "wait 30 Tab2WaitMessage2 Folder analysis is complete.\n";

        public string Home { get; } = Directory.CreateTempSubdirectory("mbox-home-").FullName;
        public string Desktop => Path.Combine(Home, "Desktop");
        public string Output { get; private set; }
        public string SavingLog => File.ReadAllText(Path.Combine(Desktop, "TalsaTix/Pop3Backup/SavingLog.txt"));
        public string ErrorLog => File.ReadAllText(Path.Combine(Desktop, "TalsaTix/Pop3Backup/ErrorLog.txt"));

        public string Run(string script, string proxy = "http://127.0.0.1:10080")
        {
            string appDir = typeof(App).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "AppDir").Value;
            var start = new ProcessStartInfo("dotnet", Path.Combine(appDir, "MacMBoxExport.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["HOME"] = Home;
            start.Environment["TZ"] = "UTC";
            start.Environment["LANG"] = "C.UTF-8";
            start.Environment.Remove("LC_ALL");
            start.Environment["http_proxy"] = proxy;
            using var process = Process.Start(start);
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
            process.StandardInput.Close();
            if (!process.WaitForExit(300_000))
            {
                process.Kill(true);
                throw new TimeoutException("the program did not end: " + output.Result);
            }
            Output = output.Result;
            Assert.DoesNotContain("Unhandled exception", error.Result);
            Assert.DoesNotContain("ERROR:", Output);
            return Output;
        }

        /// <summary>
        /// Logs in, sets the options, chooses the export type and a destination folder (Browse), starts the backup,
        /// answers the completion and trial alerts and shows the report; returns the run folder it wrote into. The login
        /// is alice's unless another is given.
        /// </summary>
        public string Export(string format, string options = "", string login = null)
        {
            string destination = Path.Combine(Home, "backup");
            Directory.CreateDirectory(destination);
            Run((login ?? Login) + options + "click StartEmailBk\nchoose Tab2Combo " + format + "\nclick Tab2Box1DestPathBrowseBT\n" + destination +
                "\nclick Tab2StartBackup\nwait 120 StopButton Show Report\n\n\nshow Tab4Table");
            return Directory.GetDirectories(destination).Single();
        }
    }
}
