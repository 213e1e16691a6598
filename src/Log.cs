using System;
using System.IO;

namespace MacMBoxExport
{
    /// <summary>
    /// WriteLog appends a line to the saving log (SavingLog.txt), the report the user opens; WriteErrorLog appends
    /// a line to ErrorLog.txt beside it. Both create the folder, never throw and may be called from any thread.
    /// </summary>
    public static class Log
    {
        private static readonly object sync = new object();

        public static void WriteLog(string text)
        {
            Append("SavingLog.txt", text);
        }

        public static void WriteErrorLog(string text)
        {
            Append("ErrorLog.txt", DateTime.Now.ToString() + text);
        }

        private static void Append(string fileName, string text)
        {
            try
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/Pop3Backup";
                lock (sync)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(folder + "/" + fileName, text + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
}
