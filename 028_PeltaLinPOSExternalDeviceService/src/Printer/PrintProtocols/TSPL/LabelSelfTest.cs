/*
 * Emits a TSPL PRINT line with a set count and, when Copy is above zero, a copy count. The
 * defaults give PRINT 1, while set 2 with copy 3 gives PRINT 2,3.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelSelfTest : LabelCommand
    {

        /// <summary>
        /// 打印设置次数（标签被重印以前已被打印的次数）
        /// 范围：1～65535
        /// 默认值：1
        /// </summary>
        public int Set { get; set; }

        /// <summary>
        /// 每个标签打印的份数
        /// </summary>
        public int Copy { get; set; }

        /// <summary>
        /// 使用用户自定义的初始化参数启动前面板的 SELFTEST 模式
        /// </summary>
        /// <param name="set">打印设置次数（标签被重印以前已被打印的次数）</param>
        /// <param name="copy">每个标签打印的份数</param>
        public LabelSelfTest(int set = 1, int copy = 0)
        {
            this.Set = set;
            this.Copy = copy;
        }

        public override byte[] GetBytes()
        {
            // A Copy of 0 or less leaves the copy count out. Unlike LabelPrint, no CR LF is
            // appended in either form.
            if (Copy > 0)
                return System.Text.Encoding.Default.GetBytes($"PRINT {this.Set},{Copy}");

            return System.Text.Encoding.Default.GetBytes($"PRINT {Set}");
        }
    }
}
