using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class PaddingWithGraphicsUnit
    {
        /// <summary>
        /// Layout of labels on a page: a grid of columnNum by rowNum cells with spacing and
        /// margins. Every float uses graphicsUnit, which is millimetres unless set. PrintPageWidth
        /// has no unit given here.
        /// </summary>
        public int PrintPageWidth = 0;

        /// <summary>
        /// 列间距
        /// </summary>
        public float columnSpace = 0;

        /// <summary>
        /// 行间距
        /// </summary>
        public float rowSpace = 0;

        /// <summary>
        /// 左边距
        /// </summary>
        public float marginLeft = 0;

        /// <summary>
        /// 右边距
        /// </summary>
        public float marginRight = 0;

        /// <summary>
        /// 上边距
        /// </summary>
        public float marginTop = 0;

        /// <summary>
        /// 下边距
        /// </summary>
        public float marginBottom = 0;
        /// <summary>
        /// 列数
        /// </summary>
        public int columnNum = 1;
        /// <summary>
        /// 行数
        /// </summary>
        public int rowNum = 1;

        /// <summary>
        /// 单位
        /// </summary>
        public GraphicsUnit graphicsUnit = GraphicsUnit.Millimeter;
    }
}
