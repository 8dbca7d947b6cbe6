/*
 * Converts HTML, given either as a file path or as a string, into a PDF file on disk using
 * ExpertPdf's PdfConverter. Both conversion methods follow the same path: they create a new
 * converter and copy page, margin and footer options from a default HtmlPrintSetting. They then
 * render the HTML to bytes and write the bytes to outFile. Results come back as strings instead of
 * exceptions: a fixed code for bad input, "Success", or the message of a caught exception. No
 * state is kept between calls.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using ExpertPdf.HtmlToPdf;

namespace HtmlToPdfService
{
    /// <summary>
    /// COM callers reach the members through this interface, because the class attribute below
    /// turns off the generated class interface.
    /// </summary>
    public interface IClass
    {
        int Add(int a, int b);
        string ConvertHtmlFileToPdf(string inputFile, string outFile);
        string ConvertHtmlStrToPdf(string inputString, string outFile);
    }

    /// <summary>
    /// With ClassInterfaceType.None, no class interface is generated, so IClass is the only
    /// COM-facing contract.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class Class : IClass
    {
        /// <summary>
        /// In the default unchecked context, overflow wraps, so int.MaxValue + 1 returns
        /// int.MinValue.
        /// </summary>
        public int Add(int a, int b) => a + b;

        public string ConvertHtmlFileToPdf(string inputFile, string outFile)
        {
            // File.Exists returns false for null, empty or unreadable paths, so these cases return
            // the code without throwing.
            if (!File.Exists(inputFile))
            {
                return "inputFileNotExists";
            }
            try
            {
                PdfConverter pdfConverter = new PdfConverter
                {
                    LicenseKey = "YOUR_LICENSE_KEY"
                };
                // A new default instance is used, so every call gets the same layout: A4, top
                // margin 20, other margins 0, and header and footer off. Callers cannot change
                // these through IClass.
                HtmlPrintSetting   setting= new HtmlPrintSetting();
                // Orientation is set only for landscape; otherwise the converter keeps its own
                // default orientation.
                if (setting.Landscape)
                {
                    pdfConverter.PdfDocumentOptions.PdfPageOrientation = PDFPageOrientation.Landscape;
                }
                pdfConverter.PdfDocumentOptions.PdfPageSize = setting.PageSize;
                pdfConverter.PdfDocumentOptions.PdfCompressionLevel = PdfCompressionLevel.Normal;
                pdfConverter.PdfDocumentOptions.ShowHeader = setting.ShowHeader;
                pdfConverter.PdfDocumentOptions.ShowFooter = setting.ShowFooter;
                pdfConverter.PdfDocumentOptions.LeftMargin = setting.LeftMargin;
                pdfConverter.PdfDocumentOptions.RightMargin = setting.RightMargin;
                pdfConverter.PdfDocumentOptions.TopMargin =  setting.TopMargin;
                pdfConverter.PdfDocumentOptions.BottomMargin = setting.BottomMargin;
                pdfConverter.PdfDocumentOptions.GenerateSelectablePdf = setting.GenerateSelectablePdf;
                pdfConverter.PdfDocumentOptions.EmbedFonts = true;
                pdfConverter.PdfFooterOptions.FooterText = setting.FooterText;
                pdfConverter.PdfFooterOptions.FooterTextColor = setting.FooterTextColor;
                pdfConverter.PdfFooterOptions.PageNumberText= setting.PageNumberText;
                pdfConverter.PdfFooterOptions.DrawFooterLine = setting.DrawFooterLine;
                pdfConverter.PdfFooterOptions.ShowPageNumber= setting.ShowPageNumber;
                // The local file path is passed as the URL to render.
                byte[] bytes = pdfConverter.GetPdfBytesFromUrl(inputFile);
                // FileMode.Create replaces an existing file. A missing directory or a locked file
                // throws here, and the catch below returns that exception's message.
                using (var fileStream = new FileStream(outFile, FileMode.Create))
                {
                    BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                    binaryWriter.Write(bytes);
                    binaryWriter.Close();
                    fileStream.Close();
                }
                // Reached only after the whole byte array has been written.
                return "Success";
            }
            catch (Exception ex)
            {
                 // Failure messages share the return channel with success, so callers must compare
                 // against "Success" to tell them apart.
                 return ex.Message;
            }
        }

        public string ConvertHtmlStrToPdf(string inputString, string outFile)
        {
            // Only null or empty strings are rejected here; whitespace-only HTML still goes to the
            // converter.
            if (String.IsNullOrEmpty(inputString))
            {
                return "StringIsEmpty";
            }
            try
            {
                PdfConverter pdfConverter = new PdfConverter
                {
                    LicenseKey = "YOUR_LICENSE_KEY"
                };
                // Uses the same fixed defaults as the file-based conversion, so both methods
                // produce identically laid-out PDFs.
                HtmlPrintSetting setting = new HtmlPrintSetting(); 
                if (setting.Landscape)
                {
                    pdfConverter.PdfDocumentOptions.PdfPageOrientation = PDFPageOrientation.Landscape;
                }
                pdfConverter.PdfDocumentOptions.PdfPageSize = setting.PageSize;
                pdfConverter.PdfDocumentOptions.PdfCompressionLevel = PdfCompressionLevel.Normal;
                pdfConverter.PdfDocumentOptions.ShowHeader = setting.ShowHeader;
                pdfConverter.PdfDocumentOptions.ShowFooter = setting.ShowFooter;
                pdfConverter.PdfDocumentOptions.LeftMargin = setting.LeftMargin;
                pdfConverter.PdfDocumentOptions.RightMargin = setting.RightMargin;
                pdfConverter.PdfDocumentOptions.TopMargin = setting.TopMargin;
                pdfConverter.PdfDocumentOptions.BottomMargin = setting.BottomMargin; 
                pdfConverter.PdfDocumentOptions.GenerateSelectablePdf = setting.GenerateSelectablePdf;
                pdfConverter.PdfDocumentOptions.EmbedFonts = true;
                pdfConverter.PdfFooterOptions.FooterText = setting.FooterText;
                pdfConverter.PdfFooterOptions.FooterTextColor =setting.FooterTextColor;
                pdfConverter.PdfFooterOptions.PageNumberText = setting.PageNumberText;
                pdfConverter.PdfFooterOptions.DrawFooterLine = setting.DrawFooterLine;
                pdfConverter.PdfFooterOptions.ShowPageNumber = setting.ShowPageNumber;
                byte[] bytes = pdfConverter.GetPdfBytesFromHtmlString(inputString);
                // Writes the output the same way as the file-based method, including overwriting
                // an existing outFile.
                using (var fileStream = new FileStream(outFile, FileMode.Create))
                {
                    BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                    binaryWriter.Write(bytes);
                    binaryWriter.Close();
                    fileStream.Close();
                }
                return "Success";
            }
            catch (Exception ex)
            {
                // Any exception from rendering or writing ends up here, so a partly written
                // outFile may remain on disk.
                return ex.Message;
            }
        }

    }
}
