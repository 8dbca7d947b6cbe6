using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    static class Pdf
    {
        /// <summary>
        /// Checks that the file is a PDF and returns its text, read back by poppler's pdftotext.
        /// </summary>
        public static string Text(string path)
        {
            Assert.StartsWith("%PDF", File.ReadAllText(path));
            var startInfo = new ProcessStartInfo("pdftotext", "\"" + path + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(startInfo))
            {
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return text;
            }
        }
    }
}
