/*
 * Holds page and footer options with their default values: A4, selectable text, a top margin of 20
 * and every other margin 0. Each conversion in Program creates a new instance and copies these
 * values onto the converter.
 */
using System.Drawing;
using System.Web;

namespace HtmlToPdf
{
    class HtmlPrintSetting
    {
        public bool ShowHeader { get; set; } = false;
        public bool ShowFooter { get; set; } = false;
        public int LeftMargin { get; set; } = 0;
        public int RightMargin { get; set; } = 0;
        public int TopMargin { get; set; } = 20;
        public int BottomMargin { get; set; } = 0;
        public bool DrawFooterLine { get; set; } = false;
        public bool ShowPageNumber { get; set; } = false;
        /// <summary>
        /// This property has no initializer, so it starts as false, and the conversion methods then
        /// leave the converter's page orientation unchanged.
        /// </summary>
        public bool Landscape { get; set; }
        public bool GenerateSelectablePdf { get; set; } = true;
        public ExpertPdf.HtmlToPdf.PdfPageSize PageSize { get; set; } = ExpertPdf.HtmlToPdf.PdfPageSize.A4;
        public string FooterText { get; set; } = "";
        public Color FooterTextColor { get; set; } = Color.Blue;
        public string PageNumberText { get; set; } = "";
    }
}
