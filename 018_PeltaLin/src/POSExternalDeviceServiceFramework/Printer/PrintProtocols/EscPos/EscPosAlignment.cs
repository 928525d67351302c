
/*
 * Turns a template cell alignment into the three-byte ESC a command (0x1B 0x61 n) that sets
 * justification, with n being 0, 1 or 2 for left, centre or right.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosAlignment : EscPosCommand
    {
        public byte N { get; set; }
        public EscPosAlignment(Printer.TemplateAnalyzer.CellAlign align)
        {
            switch (align)
            {
                case Printer.TemplateAnalyzer.CellAlign.Left:
                    this.N = 0;
                    break;
                case Printer.TemplateAnalyzer.CellAlign.Center:
                    this.N = 1;
                    break;
                case Printer.TemplateAnalyzer.CellAlign.Right:
                    this.N = 2;
                    break;
                // Any other alignment leaves N at its default of 0, so it prints as left.
                default:
                    break;
            }
        }
        public override byte[] GetBytes()
        {
            return new byte[] { 0x1B, 0x61, this.N };
        }
    }
}
