/*
 * Emits a three-byte command whose final byte is 1 when the constructor flag is set, and 0
 * otherwise.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
	public class EscPosSetBgColor : EscPosCommand
	{
		private bool isBgColor;
		
		public EscPosSetBgColor( bool isBgColor)
		{
			this.isBgColor = isBgColor;
		}
		
		public override byte[] GetBytes()
		{
			 return isBgColor ?new byte[]{0x1D,0x42,0x01} : new byte[]{0x1D,0x42,0x00};
		}
	}
}
