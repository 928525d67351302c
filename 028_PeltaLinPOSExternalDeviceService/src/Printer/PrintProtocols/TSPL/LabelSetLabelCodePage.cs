using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    /// <summary>
    /// 选择内建字符集及编码页
    /// </summary>
    public class LabelSetLabelCodePage : LabelCommand
    {
        /// <summary>
        /// 内建字符集编码页
        /// 437：美国英语
        /// 850：多语言
        /// 852：斯拉夫/中欧
        /// 860：葡萄牙语
        /// 863：加拿大法语
        /// 865：北欧
        /// 1252：西欧
        /// 1253：希腊
        /// 1250：東歐
        /// 1254：土耳其
        /// 1255：希伯莱
        /// 1256：阿拉伯
        /// 1257：波罗的海
        /// </summary>
        public int CodePage { get; set; } = 437;

        /// <summary>
        /// Keeps the default code page of 437.
        /// </summary>
        public LabelSetLabelCodePage()
        {
        }

        public LabelSetLabelCodePage(int codePage)
        {
            this.CodePage = codePage;
        }

        public override byte[] GetBytes()
        {
            // Text bytes are encoded with Encoding.Default, so the printer's code page has to
            // match that system code page or the printed characters will not match.
            return System.Text.Encoding.Default.GetBytes($"CODEPAGE {this.CodePage} \r\n");
        }
    }
}
