/*
 * Emits PRINT 1 with CR LF. ConvetToLabelCommand adds it as the last command of each label it
 * builds.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    /// <summary>
    /// 开始打印
    /// </summary>
    public class LabelPrint : LabelCommand
    {
        public override byte[] GetBytes()
        {
            return System.Text.Encoding.Default.GetBytes("PRINT 1\r\n");
        }
    }
}
