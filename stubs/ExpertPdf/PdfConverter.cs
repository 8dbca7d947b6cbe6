// Stand-in for ExpertPdf.HtmlToPdf, which no registry serves here. It holds only the members that
// HtmlToPdf and HtmlToPdfService call, and hands the rendering to Debian's wkhtmltopdf: page size,
// orientation and the four margins (given in points) go on its command line. That wkhtmltopdf has
// no header or footer support, so ShowHeader, ShowFooter and PdfFooterOptions are plain
// properties, as are the compression, selectable-text and font options.
// It knows no valid licence key: whatever LicenseKey is set to, it converts in demo mode, and every
// PDF carries a notice at the top of its first page that it came from an unlicensed converter.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace ExpertPdf.HtmlToPdf
{
    public enum PdfPageSize
    {
        A4
    }

    public enum PDFPageOrientation
    {
        Portrait,
        Landscape
    }

    public enum PdfCompressionLevel
    {
        Normal
    }

    public class PdfDocumentOptions
    {
        public PDFPageOrientation PdfPageOrientation { get; set; } = PDFPageOrientation.Portrait;
        public PdfPageSize PdfPageSize { get; set; } = PdfPageSize.A4;
        public PdfCompressionLevel PdfCompressionLevel { get; set; } = PdfCompressionLevel.Normal;
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }
        public int TopMargin { get; set; }
        public int BottomMargin { get; set; }
        public bool GenerateSelectablePdf { get; set; } = true;
        public bool EmbedFonts { get; set; }
    }

    public class PdfFooterOptions
    {
        public string FooterText { get; set; } = "";
        public Color FooterTextColor { get; set; } = Color.Black;
        public string PageNumberText { get; set; } = "";
        public bool DrawFooterLine { get; set; }
        public bool ShowPageNumber { get; set; }
    }

    public class PdfConverter
    {
        private const string DemoNotice = "Demo mode: this PDF was made by an unlicensed HTML to PDF converter.";

        /// <summary>
        /// Accepted and kept, but no key is valid: the converter always runs in demo mode.
        /// </summary>
        public string LicenseKey { get; set; }
        public PdfDocumentOptions PdfDocumentOptions { get; } = new PdfDocumentOptions();
        public PdfFooterOptions PdfFooterOptions { get; } = new PdfFooterOptions();

        /// <summary>
        /// Renders the page at a URL or a local file path.
        /// </summary>
        public byte[] GetPdfBytesFromUrl(string url) => Render(url, null);

        /// <summary>
        /// Renders HTML text, handed to wkhtmltopdf on its standard input as UTF-8.
        /// </summary>
        public byte[] GetPdfBytesFromHtmlString(string html) => Render("-", html);

        private byte[] Render(string input, string html)
        {
            PdfDocumentOptions options = PdfDocumentOptions;
            string notice = "var d=document.createElement('div');d.textContent='" + DemoNotice + "';"
                + "d.style.cssText='color:red;font:bold 14px sans-serif;border:2px solid red;padding:4px';"
                + "document.body.insertBefore(d,document.body.firstChild);";
            string arguments = string.Join(" ",
                "--quiet", "--encoding", "utf-8", "--page-size", options.PdfPageSize, "--orientation", options.PdfPageOrientation,
                "--margin-top", Inches(options.TopMargin), "--margin-right", Inches(options.RightMargin),
                "--margin-bottom", Inches(options.BottomMargin), "--margin-left", Inches(options.LeftMargin),
                "--run-script", Quote(notice), Quote(input), "-");
            var startInfo = new ProcessStartInfo("wkhtmltopdf", arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(startInfo))
            using (var pdf = new MemoryStream())
            {
                var copy = process.StandardOutput.BaseStream.CopyToAsync(pdf);
                var errors = process.StandardError.ReadToEndAsync();
                if (html != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(html);
                    process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                }
                process.StandardInput.Close();
                copy.Wait();
                process.WaitForExit();
                if (process.ExitCode != 0 || pdf.Length == 0)
                {
                    throw new Exception("wkhtmltopdf failed to convert " + input + ": " + errors.Result.Trim());
                }
                return pdf.ToArray();
            }
        }

        private static string Inches(int points) => (points / 72.0).ToString("0.####", CultureInfo.InvariantCulture) + "in";

        private static string Quote(string argument) => "\"" + argument.Replace("\"", "\\\"") + "\"";
    }
}
