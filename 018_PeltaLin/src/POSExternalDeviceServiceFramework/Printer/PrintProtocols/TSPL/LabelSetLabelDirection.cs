/*
 * Emits the TSPL DIRECTION command with Direction defaulting to 1, which gives "DIRECTION 1 \r\n"
 * in the system default encoding.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelSetLabelDirection : LabelCommand
    {
        public int Direction { get; set; } = 1;
        public LabelSetLabelDirection() { }
        public LabelSetLabelDirection(int direction)
        {
            this.Direction = direction;
        }
        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes(string.Format("DIRECTION {0} \r\n", this.Direction));
        }
    }
}
