/*
 * Runs a Win32 message loop and converts HTML files to PDF when another process asks it to. It
 * reads the input and output paths from a shared memory block and writes a status word back into
 * that block. Main waits on the thread's message queue for one specific message ID. A wParam of 1
 * starts a conversion and a wParam of 0xFF ends the loop. The two conversion methods build a PDF
 * converter in the same way from a fresh HtmlPrintSetting. They return the text "Success" or a
 * reason for the failure.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace HtmlToPdf
{
    class Program
    {
        /// <summary>
        /// The fields follow the field order of the Win32 MSG structure, and sequential layout
        /// keeps that order, so GetMessage can fill the struct directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MSG
        {
            public IntPtr hwnd;
            public uint message;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public POINT pt;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// A window handle of zero and both filters set to zero ask for every message of the
        /// calling thread, including thread messages that have no window. The call blocks until one
        /// arrives.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool GetMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("user32.dll")]
        private static extern IntPtr DispatchMessage(ref MSG lpMsg);


        [DllImport("user32.dll")]
        private static extern bool TranslateMessage(ref MSG lpMsg);
        static void Main(string[] args)
        {
            // The only exit is the break on wParam 0xFF, because a false result from GetMessage
            // simply starts the loop again.
            while (true)
            {
                // 调用 GetMessage 获取消息
                bool hasMessage = GetMessage(out MSG message, IntPtr.Zero, 0, 0);
                if (hasMessage)
                {
                    // The message ID is compared as the sum 32805+80. Messages with any other ID
                    // skip the handling and go straight to translation and dispatch.
                    if (message.message == 32805+80)
                    {
                        Console.WriteLine($"Message received! wParam: {message.wParam}, lParam: {message.lParam}");
                        // wParam chooses the action: 1 converts, 0xFF exits, and any other value
                        // is ignored apart from being dispatched.
                        if (message.wParam.ToInt32() == 1)
                        {
                            // lParam points to shared memory laid out as a 4-byte status word at
                            // offset 0, a null-terminated UTF-16 input path at offset 768 and an
                            // output path at offset 1536. The input path therefore has 768 bytes
                            // (384 UTF-16 characters) before the output path begins.
                            var inputFile = Marshal.PtrToStringUni(message.lParam + 768);
                            var outFile = Marshal.PtrToStringUni(message.lParam + 1536);
                            // The conversion runs on the message thread itself, so no further
                            // messages are taken from the queue until it returns.
                            string result = ConvertHtmlFileToPdf(inputFile, outFile);
                            // The status word is set only after the conversion call returns: 1 when
                            // it succeeded, so a poller that sees 1 knows the output file is
                            // finished, and -1 when it failed.
                            Marshal.WriteInt32(message.lParam, result == "Success" ? 1 : -1);
                        }
                        else if (message.wParam.ToInt32() == 0xFF)
                            break;
                    }
                    // Messages that were handled with wParam 1 are still translated and dispatched
                    // afterwards. The exit message is not, because the break comes first.
                    TranslateMessage(ref message);
                    DispatchMessage(ref message);
                }
            }
            
        }


        /// <summary>
        /// Any return value other than "Success" counts as a failure for Main, including
        /// "inputFileNotExists" and exception messages, so all of them lead to a status of -1.
        /// </summary>
        private static string ConvertHtmlFileToPdf(string inputFile, string outFile)
        {
            // The file check comes before the try block, so a missing input returns at once and no
            // converter is created.
            if (!File.Exists(inputFile))
            {
                return "inputFileNotExists";
            }

            try
            {
                ExpertPdf.HtmlToPdf.PdfConverter pdfConverter = new ExpertPdf.HtmlToPdf.PdfConverter();

                pdfConverter.LicenseKey = "YOUR_EXPERTPDF_LICENSE_KEY";
                // The settings are created new for each call, which means the default values are
                // always the ones applied.
                HtmlPrintSetting printSetting = new HtmlPrintSetting();
                //设置PDF文件纸张方向，默认纵向
                if (printSetting.Landscape)
                {
                    pdfConverter.PdfDocumentOptions.PdfPageOrientation = ExpertPdf.HtmlToPdf.PDFPageOrientation.Landscape;
                }

                // Taken with the settings defaults, this gives an A4 page with a top margin of 20
                // and zero left, right and bottom margins.
                pdfConverter.PdfDocumentOptions.PdfPageSize = printSetting.PageSize;
                pdfConverter.PdfDocumentOptions.PdfCompressionLevel = ExpertPdf.HtmlToPdf.PdfCompressionLevel.Normal;
                pdfConverter.PdfDocumentOptions.ShowHeader = printSetting.ShowHeader;
                pdfConverter.PdfDocumentOptions.ShowFooter = printSetting.ShowFooter;
                pdfConverter.PdfDocumentOptions.LeftMargin = printSetting.LeftMargin;
                pdfConverter.PdfDocumentOptions.RightMargin = printSetting.RightMargin;
                pdfConverter.PdfDocumentOptions.TopMargin = printSetting.TopMargin;

                pdfConverter.PdfDocumentOptions.BottomMargin = printSetting.BottomMargin;
                //设置生成PDF文件是否可选择文本
                pdfConverter.PdfDocumentOptions.GenerateSelectablePdf = printSetting.GenerateSelectablePdf;
                pdfConverter.PdfDocumentOptions.EmbedFonts = true;
                //设置页脚内容
                pdfConverter.PdfFooterOptions.FooterText = printSetting.FooterText;
                pdfConverter.PdfFooterOptions.FooterTextColor = printSetting.FooterTextColor;
                pdfConverter.PdfFooterOptions.PageNumberText = printSetting.PageNumberText;
                pdfConverter.PdfFooterOptions.DrawFooterLine = printSetting.DrawFooterLine;
                pdfConverter.PdfFooterOptions.ShowPageNumber = printSetting.ShowPageNumber;

                // The whole PDF is held in memory before any write. If this call throws, the catch
                // returns at once and the output file is never opened.
                byte[] pdfBuffer = pdfConverter.GetPdfBytesFromUrl(inputFile);

                // FileMode.Create overwrites an existing output file. If the write throws, the
                // using block still closes the stream.
                using (FileStream fs = new FileStream(outFile, FileMode.Create))
                {
                    BinaryWriter bw = new BinaryWriter(fs);
                    bw.Write(pdfBuffer);
                    bw.Close();
                    fs.Close();
                }

                return "Success";
            }
            catch (Exception ex)
            {
                // The exception text becomes the return value, so callers get a failure reason
                // instead of an exception.
                return ex.Message;
            }
        }

        /// <summary>
        /// Uses the same converter setup as ConvertHtmlFileToPdf but takes HTML markup instead of a
        /// path. It rejects a null or empty string with "StringIsEmpty" before it creates a
        /// converter.
        /// </summary>
        private static string ConvertHtmlStrToPdf(string inputString, string outFile)
        {
            if (String.IsNullOrEmpty(inputString))
            {
                return "StringIsEmpty";
            }

            try
            {
                ExpertPdf.HtmlToPdf.PdfConverter pdfConverter = new ExpertPdf.HtmlToPdf.PdfConverter();

                pdfConverter.LicenseKey = "YOUR_EXPERTPDF_LICENSE_KEY"; ;
                HtmlPrintSetting printSetting = new HtmlPrintSetting();
                //设置PDF文件纸张方向，默认纵向
                if (printSetting.Landscape)
                {
                    pdfConverter.PdfDocumentOptions.PdfPageOrientation = ExpertPdf.HtmlToPdf.PDFPageOrientation.Landscape;
                }

                pdfConverter.PdfDocumentOptions.PdfPageSize = printSetting.PageSize;
                pdfConverter.PdfDocumentOptions.PdfCompressionLevel = ExpertPdf.HtmlToPdf.PdfCompressionLevel.Normal;
                pdfConverter.PdfDocumentOptions.ShowHeader = printSetting.ShowHeader;
                pdfConverter.PdfDocumentOptions.ShowFooter = printSetting.ShowFooter;
                pdfConverter.PdfDocumentOptions.LeftMargin = printSetting.LeftMargin;
                pdfConverter.PdfDocumentOptions.RightMargin = printSetting.RightMargin;
                pdfConverter.PdfDocumentOptions.TopMargin = printSetting.TopMargin;

                pdfConverter.PdfDocumentOptions.BottomMargin = printSetting.BottomMargin;
                //设置生成PDF文件是否可选择文本
                pdfConverter.PdfDocumentOptions.GenerateSelectablePdf = printSetting.GenerateSelectablePdf;
                pdfConverter.PdfDocumentOptions.EmbedFonts = true;
                //设置页脚内容
                pdfConverter.PdfFooterOptions.FooterText = printSetting.FooterText;
                pdfConverter.PdfFooterOptions.FooterTextColor = printSetting.FooterTextColor;
                pdfConverter.PdfFooterOptions.PageNumberText = printSetting.PageNumberText;
                pdfConverter.PdfFooterOptions.DrawFooterLine = printSetting.DrawFooterLine;
                pdfConverter.PdfFooterOptions.ShowPageNumber = printSetting.ShowPageNumber;

                // The markup is rendered straight from memory, so no input file has to exist.
                byte[] pdfBuffer = pdfConverter.GetPdfBytesFromHtmlString(inputString);

                // FileMode.Create replaces any existing file at outFile, just as it does in the
                // file-based conversion.
                using (FileStream fs = new FileStream(outFile, FileMode.Create))
                {
                    BinaryWriter bw = new BinaryWriter(fs);
                    bw.Write(pdfBuffer);
                    bw.Close();
                    fs.Close();
                }
                return "Success";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
