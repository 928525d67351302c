using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    /// <summary>
    /// Emits the TSPL SIZE command in millimetres. Width and height have no defaults, so 40 and 30
    /// give "SIZE 40 mm, 30 mm \r\n".
    /// </summary>
    public class LabelSetLabelSize : LabelCommand
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public LabelSetLabelSize(double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }
        public override byte[] GetBytes()
        {
            return Encoding.Default.GetBytes(string.Format("SIZE {0} mm, {1} mm \r\n", this.Width, this.Height));
        }
    }
}
