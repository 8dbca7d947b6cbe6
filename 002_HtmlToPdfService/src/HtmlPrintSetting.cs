using System.Drawing;
using ExpertPdf.HtmlToPdf;

namespace HtmlToPdfService
{
    /// <summary>
    /// 转PDF时的一些设置
    /// </summary>
    public class HtmlPrintSetting
    {
        /// <summary>
        /// PDF页面大小
        /// </summary>
        public PdfPageSize PageSize { get; set; } = PdfPageSize.A4;
        /// <summary>
        /// 要不要显示页头
        /// </summary>
        public bool ShowHeader { get; set; } = false;
        /// <summary>
        /// 页脚可以显示页码
        /// </summary>
        public bool ShowFooter { get; set; } = false;
        /// <summary>
        /// 未知属性，疑似是左间距
        /// </summary>
        public int LeftMargin { get; set; } = 0;
        /// <summary>
        /// 未知属性，疑似是右间距
        /// </summary>
        public int RightMargin { get; set; } = 0;
        /// <summary>
        /// 未知属性，疑似是上间距
        /// </summary>
        public int TopMargin { get; set; } = 20;
        /// <summary>
        /// 未知属性，疑似是下间距
        /// </summary>
        public int BottomMargin { get; set; } = 0;
        /// <summary>
        /// 未知属性，郑重建议保持此值为true
        /// </summary>
        public bool GenerateSelectablePdf { get; set; } = true;
        /// <summary>
        /// 页脚文字
        /// </summary>
        public string FooterText { get; set; } = "";
        /// <summary>
        /// 页脚文字的颜色
        /// </summary>
        public Color FooterTextColor { get; set; } = Color.Blue;
        /// <summary>
        /// 页码格式，应该是不会有人不要页码格式（确信
        /// </summary>
        public string PageNumberText { get; set; } = "";
        /// <summary>
        /// 页脚是否加条横线来分割文字区域和页码区域
        /// </summary>
        public bool DrawFooterLine { get; set; } = false;
        /// <summary>
        /// 页面显不显示页码
        /// </summary>
        public bool ShowPageNumber { get; set; } = false;
        /// <summary>
        /// 页面方向
        /// </summary>
        public bool Landscape { get; set; } = false;

    }
}
