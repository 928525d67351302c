/*
 * Builds a TSPL BARCODE command line from position, symbology, height, readable-text flag,
 * rotation, bar ratios and content, encoded with the system default encoding. The short
 * constructor keeps the defaults: x 10, type 128, height 50, readable text below, no rotation and
 * both ratios 2.
 */
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelBarcode : LabelCommand
    {
        /// <summary>
        /// 条码到标签左边的距离，单位：mm
        /// </summary>
        public int X { get; set; } = 10;
        /// <summary>
        /// 条码到标签顶边的距离，单位：mm
        /// </summary>
        public int Y { get; set; }
        /// <summary>
        /// 条码类型
        /// </summary>
        public string CodeType { get; set; } = "128";
        /// <summary>
        /// 条码高度，单位：dot
        /// </summary>
        public int Height { get; set; } = 50;
        /// <summary>
        /// 0:不标示，1：下面标示。
        /// </summary>
        public int HumanReadable { get; set; } = 1;
        /// <summary>
        /// 条码旋转度数，0：不旋转，90：旋转90，180：旋转180，270：旋转270
        /// </summary>
        public int Rotation { get; set; }
        /// <summary>
        /// 窄条码比率 1-9
        /// </summary>
        public int Narrow { get; set; } = 2;
        /// <summary>
        /// 宽条码比率 1-9
        /// </summary>
        public int Wide { get; set; } = 2;
        /// <summary>
        /// 条码内容
        /// </summary>
        public string CodeNumber { get; set; }


        /// <summary>
        /// Sets only y and content. ConvetToLabelCommand then overrides X and Height through an
        /// object initializer.
        /// </summary>
        public LabelBarcode(int y, string codeNumber)
        {
            Y = y;
            CodeNumber = codeNumber;
        }

        public LabelBarcode(int x, int y, string codeType, int height, int humanReadable, int rotation, int narrow, int wide, string codeNumber)
        {
            X = x;
            Y = y;
            CodeType = codeType;
            Height = height;
            HumanReadable = humanReadable;
            Rotation = rotation;
            Narrow = narrow;
            Wide = wide;
            CodeNumber = codeNumber;
        }

        bool IsContentValid(LabelBarcodeType type, string content)
        {

            return false;
        }

        public override byte[] GetBytes()
        {
            // For new LabelBarcode(40, "123") this yields BARCODE 10,40,"128",50,1,0,2,2,"123"
            // followed by CR LF. Type and content are quoted; the numbers are not.
            var text = string.Format("BARCODE {0},{1},\"{2}\",{3},{4},{5},{6},{7},\"{8}\"\r\n",
                X, Y, CodeType, Height, HumanReadable, Rotation, Narrow, Wide, CodeNumber);
            return Encoding.Default.GetBytes(text);
        }
    }
}
