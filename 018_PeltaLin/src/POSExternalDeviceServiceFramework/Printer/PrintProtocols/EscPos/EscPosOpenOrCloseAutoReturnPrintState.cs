/*
 * Emits GS a n, which enables or disables automatic status back. N is the bit mask and defaults to
 * 0, which turns it off.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosOpenOrCloseAutoReturnPrintState : EscPosCommand
    {
        public byte N
        {
            get;
            set;
        }

		public EscPosOpenOrCloseAutoReturnPrintState(byte n = 0)
		{
			this.N = n;
		}

		public override byte[] GetBytes()
		{
			return new byte[] { GS, (byte)'a', this.N };
		}
    }
}
