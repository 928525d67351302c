/*
 * Emits ESC E n, turning emphasized printing on when N's lowest bit is 1 and off when it is 0.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosSelectOrCancelBoldModel : EscPosCommand
    {
        public byte N
        {
            get;
            set;
        }

		public EscPosSelectOrCancelBoldModel(byte n = 0)
		{
			this.N = n;
		}

		public override byte[] GetBytes()
		{
			return new byte[] { ESC, (byte)'E', this.N };
		}
    }
}
