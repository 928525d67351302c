/*
 * Builds one TSPL BARCODE command line from its properties and encodes it with the system default
 * encoding. The two-argument constructor sets only Y and the content and keeps the other defaults:
 * X 10, type "128", height 50, readable text 1, rotation 0, and narrow and wide bar widths of 2.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelBarcode : LabelCommand
    {
        public int X { set; get; } = 10;
        public int Y { set; get; }
        public string CodeType { get; set; } = "128";
        public int Height { get; set; } = 50;

        public int HumanReadable { get; set; } = 1;
        public int Rotation { get; set; } = 0;
        public int Narrow { get; set; } = 2;
        public int Wide { get; set; } = 2;
        public string CodeNumber { get; set; }

        public LabelBarcode(int y, string codeNumber)
        {
            this.Y = y;
            CodeNumber = codeNumber;
        }

        public LabelBarcode(int x, int y, string codeType, int height, int humanReadable, int rotation, int narrow, int wide, string codeNumber)
        {
            X = x; Y = y; CodeType = codeType; Height = height;
            HumanReadable = humanReadable;
            Rotation = rotation;
            Narrow = narrow;
            Wide = wide;
            CodeNumber = codeNumber;
        }

        private bool IsContentValid(LabelBarcodeType type, string content)
        {
            return false;
        }

        public override byte[] GetBytes()
        {
            // Fields go out in a fixed order: X, Y, type, height, readable, rotation, narrow,
            // wide, then content, ending with CR LF. For example, LabelBarcode(30, "A1") yields
            // BARCODE 10,30,"128",50,1,0,2,2,"A1".
            return Encoding.Default.GetBytes(String.Format("BARCODE {0},{1},\"{2}\",{3},{4},{5},{6},{7},\"{8}\"\r\n", X, Y
                , CodeType, Height, HumanReadable, Rotation, Narrow, Wide, CodeNumber));
        }
    }
}
