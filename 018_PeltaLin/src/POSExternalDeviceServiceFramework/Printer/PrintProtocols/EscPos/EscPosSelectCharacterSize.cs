/*
 * Emits GS ! n, which selects the width and height multipliers from N's upper and lower four bits;
 * 0 is normal size.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosSelectCharacterSize : EscPosCommand
    {
        public byte N
        {
            get;
            set;
        }

		public EscPosSelectCharacterSize(byte n = 0)
		{
			this.N = n;
		}

		public override byte[] GetBytes()
		{
			return new byte[] { GS, (byte)'!', this.N };
		}
    }
}
