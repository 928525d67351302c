/*
 * Emits SPEED with the stored value and CR LF. The parameterless constructor, used by
 * ConvetToLabelCommand, keeps 1. No range is enforced on other values.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    /// <summary>
    /// 选择打印机打印速度
    /// </summary>
    public class LabelSetLabelSpeed : LabelCommand
    {
        /// <summary>
        /// 打印机打印速度
        /// 范围：1~14（ZD410）
        /// </summary>
        public int Speed { get; set; } = 1;

        public LabelSetLabelSpeed()
        {
        }

        public LabelSetLabelSpeed(int speed)
        {
            this.Speed = speed;
        }

        public override byte[] GetBytes()
        {
            return System.Text.Encoding.Default.GetBytes($"SPEED {this.Speed}\r\n");
        }
    }
}
