/*
 * Emits a TSPL TEXT command that places Content at (X,Y) with a font name, a rotation and x/y
 * magnification. These default to font TSS24.BF2, rotation 0 and magnification 1.
 */
using System;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelSetTextStyle : LabelCommand
    {
        public int X { get; set; }
        public int Y { get; set; }
        public string Font { get; set; }
        public int Rotation { get; set; }
        public int XMultiplication { get; set; }
        public int YMultiplication { get; set; }
        public string Content { get; set; }
        public LabelSetTextStyle(int x, int y, string content ="",string font = "TSS24.BF2", int rotation = 0, int xMultiplication = 1, int Ymultiplication = 1)
        {
            this.X = x;
            this.Y = y;
            this.Font = font;
            this.Rotation = rotation;
            this.XMultiplication = xMultiplication;
            this.YMultiplication = Ymultiplication;
            this.Content = content;
        }
        public override byte[] GetBytes()
        {
            // Each double quote becomes \["] so that it cannot end the quoted string. For example,
            // x 10, y 20 and content a"b give TEXT 10,20,"TSS24.BF2",0,1,1,"a\["]b" plus CR LF. A
            // null Content throws here.
            string content = this.Content.Replace("\"", @"\[""]");
            return Encoding.Default.GetBytes(string.Format("TEXT {0},{1},\"{2}\",{3},{4},{5},\"{6}\"\r\n",
                this.X, this.Y, this.Font, this.Rotation, this.XMultiplication, this.YMultiplication, content));
        }
    }
}
