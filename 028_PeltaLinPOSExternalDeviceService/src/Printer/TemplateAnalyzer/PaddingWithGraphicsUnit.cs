/*
 * Holds label page layout settings: column count, column spacing and four margins, all measured in
 * graphicsUnit, which defaults to millimetres with one column and zero spacing.
 */
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class PaddingWithGraphicsUnit
    {
        public int columnNum = 1;//打印列数
        public float columnSpace = 0F;//列间距
        public float marginLeft = 0F;//左边距
        public float marginRight = 0F;//右边距
        public float marginTop = 0F;//上边距
        public float marginBottom = 0F;//下边距
        public GraphicsUnit graphicsUnit = GraphicsUnit.Millimeter;
    }
}
