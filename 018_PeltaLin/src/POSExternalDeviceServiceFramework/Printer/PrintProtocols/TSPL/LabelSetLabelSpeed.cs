/*
 * Emits the TSPL SPEED command with Speed defaulting to 1, which gives "SPEED 1\r\n" with no space
 * before CR LF.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public class LabelSetLabelSpeed : LabelCommand
    {
        public int Speed { get; set; } = 1;
        public LabelSetLabelSpeed() { }
        public LabelSetLabelSpeed(int speed)
        {
            this.Speed = speed;
        }
        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes(string.Format("SPEED {0}\r\n", this.Speed));
        }
    }
}
