/*
 * Emits one TSPL TEXT line for a run of text at a dot position, with a font name, a rotation and X
 * and Y multipliers. CreateRowTexts creates one of these for each wrapped line. The constructor
 * stores its values as given, and they are formatted only in GetBytes.
 */
using System;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    /// <summary>
    /// 打印PC上字体的文字
    /// </summary>
    public class LabelSetTextStyle : LabelCommand
    {
        /// <summary>
        /// 文字起始坐标x，单位:点
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// 文字起始坐标y，单位:点
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// 打印字体
        /// </summary>
        public string Font { get; set; }

        /// <summary>
        /// 文字旋转角度
        /// 0：不旋转
        /// 90：顺时针旋转 90
        /// 180：顺时针旋转 180
        /// 270：顺时针旋转 270
        /// </summary>
        public int Rotation { get; set; }

        /// <summary>
        /// X 方向放大倍数
        /// </summary>
        public int XMultiplication { get; set; }

        /// <summary>
        /// Y 方向放大倍数
        /// </summary>
        public int YMultiplication { get; set; }


        /// <summary>
        /// 打印文本内容
        /// </summary>
        public string Content { get; set; }

        public LabelSetTextStyle(int x, int y, string content = "", string font = "TSS24.BF2"
            , int rotation = 0, int xMultiplication = 1, int Ymultiplication = 1)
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
            // Each double quote becomes the sequence \["] so it cannot close the quoted string
            // early. For example, 5" is sent as 5\["]. A null Content throws here.
            var content = this.Content.Replace("\"", "\\[\"]");
            // The fields go out as X,Y,"font",rotation,xmul,ymul,"content" followed by CR LF.
            // Non-ASCII text is encoded with the machine's default code page.
            return System.Text.Encoding.Default.GetBytes($"TEXT {this.X},{this.Y},\"{this.Font}\",{this.Rotation},{this.XMultiplication},{this.YMultiplication},\"{content}\"\r\n");
        }
    }
}
