/*
 * Emits GS V m n to cut the paper, with Mode as m and RowNumber as n. The one-argument constructor
 * sends n = 0.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosCutPage : EscPosCommand
    {
        private CutPageMode Mode { get; set; }
        private byte RowNumber { get; set; }
        public EscPosCutPage(CutPageMode mode) : this(mode, 0)
		{
		}

		public EscPosCutPage(CutPageMode mode, byte n)
		{
            this.RowNumber = n;
		    this.Mode = mode;
		}

        public override byte[] GetBytes()
		{
			return new byte[] { GS, (byte)'V', (byte)Mode, RowNumber };
		}
    }
}
