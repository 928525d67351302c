/*
 * Emits DIRECTION with the stored value, a space and CR LF. ConvetToLabelCommand passes
 * settings.LabelDirection, and the parameterless constructor keeps 1, which the property comment
 * calls normal printing.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    /// <summary>
    /// 设置标签打印方向（镜像）
    /// </summary>
    public class LabelSetLabelDirection : LabelCommand
    {
        /// <summary>
        /// 标签打印方向
        /// 1-正常打印
        /// 0-镜像打印
        /// </summary>
        public int Direction { get; set; } = 1;


        public LabelSetLabelDirection()
        {

        }

        public LabelSetLabelDirection(int direction)
        {
            this.Direction = direction;
        }
        public override byte[] GetBytes()
        {
            return System.Text.Encoding.Default.GetBytes($"DIRECTION {this.Direction} \r\n");
        }
    }
}
