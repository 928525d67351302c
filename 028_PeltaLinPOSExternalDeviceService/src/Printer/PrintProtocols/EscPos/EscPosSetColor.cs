/*
 * Emits a three-byte command whose final byte is 1 for multi-colour printing, and 0 otherwise.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
	public class EscPosSetColor : EscPosCommand
	{
		private bool isMultiColor;
		
		public EscPosSetColor( bool isMultiColor)
		{
			this.isMultiColor = isMultiColor;
		}
		
		public override byte[] GetBytes()
		{
			 return isMultiColor ? new byte[] { 0x1B,0x72,0x01} : new byte[] { 0x1B,0x72,0x00};
		}
	}
}
