/*
 * Calls the conversion class in-process through IClass and checks the result strings it returns
 * and, through Pdf.Text, the text of the PDFs it writes.
 */
using System;
using System.IO;
using HtmlToPdfService;
using Xunit;

namespace Tests
{
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own service and an
        /// empty temporary folder that Dispose removes.
        /// </summary>
        private readonly IClass service = new Class();
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void AddReturnsTheSum()
        {
            Assert.Equal(5, service.Add(2, 3));
        }

        [Fact]
        public void ConvertsAnHtmlFile()
        {
            string input = Path.Combine(folder, "in.html"), output = Path.Combine(folder, "out.pdf");
            File.WriteAllText(input, "<h1>From a file</h1>");
            Assert.Equal("Success", service.ConvertHtmlFileToPdf(input, output));
            Assert.Contains("From a file", Pdf.Text(output));
        }

        [Fact]
        public void ConvertsAnHtmlString()
        {
            string output = Path.Combine(folder, "out.pdf");
            Assert.Equal("Success", service.ConvertHtmlStrToPdf("<p>From a string</p>", output));
            Assert.Contains("From a string", Pdf.Text(output));
        }

        [Fact]
        public void RejectsAMissingFileAndAnEmptyStringWithoutOutput()
        {
            string output = Path.Combine(folder, "out.pdf");
            Assert.Equal("inputFileNotExists", service.ConvertHtmlFileToPdf(Path.Combine(folder, "missing.html"), output));
            Assert.Equal("StringIsEmpty", service.ConvertHtmlStrToPdf("", output));
            // Both rejected calls used the same output path, so one check covers both.
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void AnUnwritableOutputComesBackAsAMessage()
        {
            // The no subfolder is never created, so writing fails; only a non-empty message other
            // than Success is asserted.
            string result = service.ConvertHtmlStrToPdf("<p>x</p>", Path.Combine(folder, "no", "out.pdf"));
            Assert.NotEqual("Success", result);
            Assert.False(string.IsNullOrEmpty(result));
        }
    }
}
