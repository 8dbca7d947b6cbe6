/*
 * Runs HtmlToPdf.exe under Mono in its own process for each test and drives it by running the post
 * program against a queue path in a fresh temporary folder. Post, Convert and Stop send requests
 * and check post's exit code, and Dispose cleans up after each test. Results are checked by
 * reading back the text of the produced PDF.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the built HtmlToPdf.exe under Mono over the user32 stand-in, as the README does, and
    /// sends it requests through stubs/user32/post.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        private const int Timeout = 60000;
        private static readonly string Here = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string User32 = Path.Combine(FindRoot(), "stubs", "user32");
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly string queue;
        private readonly Process program;
        private readonly Task<string> output;

        public ProgramTests()
        {
            queue = Path.Combine(folder, "queue");
            var startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(Here, "HtmlToPdf.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // The program learns the queue path only from its environment, so post must be given
            // this same path.
            startInfo.EnvironmentVariables["USER32_QUEUE"] = queue;
            // LD_LIBRARY_PATH makes the dynamic loader search stubs/user32 for the program's
            // native libraries.
            startInfo.EnvironmentVariables["LD_LIBRARY_PATH"] = User32;
            program = Process.Start(startInfo);
            // Reading stdout from the start keeps the pipe drained; the task completes only once
            // the program closes its output, so it is awaited after Stop.
            output = program.StandardOutput.ReadToEndAsync();
        }

        public void Dispose()
        {
            // Covers tests that fail before Stop, so no program outlives its test.
            if (!program.HasExited)
                program.Kill();
            program.Dispose();
            Directory.Delete(folder, true);
        }

        private static string FindRoot()
        {
            string dir = Here;
            // Climbs parent directories until one holds stubs; past the filesystem root
            // GetDirectoryName returns null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        private void Post(string arguments, int exitCode = 0)
        {
            using (Process post = Process.Start(new ProcessStartInfo(Path.Combine(User32, "post"), "\"" + queue + "\" " + arguments) { UseShellExecute = false }))
            {
                bool returned = post.WaitForExit(Timeout);
                // A hung post is killed so the test fails on the assertion instead of leaving the
                // process behind.
                if (!returned)
                    post.Kill();
                Assert.True(returned, "post did not return: " + arguments);
                Assert.Equal(exitCode, post.ExitCode);
            }
        }

        private string Convert(string html)
        {
            // A GUID name keeps repeated conversions apart; the PDF path differs only in
            // extension, so abc.html becomes abc.pdf.
            string input = Path.Combine(folder, Guid.NewGuid() + ".html"), pdf = Path.ChangeExtension(input, ".pdf");
            File.WriteAllText(input, html);
            Post("32885 1 \"" + input + "\" \"" + pdf + "\"");
            return pdf;
        }

        private int Stop()
        {
            Post("32885 0xFF");
            Assert.True(program.WaitForExit(Timeout), "the program did not end on 0xFF");
            return program.ExitCode;
        }

        [Fact]
        public async Task ConvertsOnRequestAndEndsOn0xFF()
        {
            Assert.Contains("Requested", Pdf.Text(Convert("<h1>Requested</h1>")));
            Assert.Equal(0, Stop());
            Assert.Contains("Message received! wParam: 1", await output);
        }

        [Fact]
        public void AMissingInputSetsAFailedStatusWithoutOutput()
        {
            string pdf = Path.Combine(folder, "out.pdf");
            // Here post is expected to exit with 1, and no PDF may appear.
            Post("32885 1 \"" + Path.Combine(folder, "missing.html") + "\" \"" + pdf + "\"", 1);
            Assert.False(File.Exists(pdf));
            Stop();
        }

        [Fact]
        public void IgnoresOtherMessagesAndWParams()
        {
            Post("100 0xFF");
            Post("32885 7");
            // Still running after half a second means neither message ended the program; the
            // conversion after it shows requests are still served.
            Assert.False(program.WaitForExit(500));
            Assert.Contains("Still running", Pdf.Text(Convert("<p>Still running</p>")));
            Stop();
        }
    }
}
