/*
 * Emits one 0x09 byte per unit of Padding. A padding of 3 yields three bytes, and zero yields an
 * empty array.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
	class EscPosTableCol : EscPosCommand
	{
		int padding;
		
		public int Padding
		{
			get
			{
				return this.padding;
			}
			set
			{
				this.padding = value;
			}
		}
		
		public override byte[] GetBytes()
		{
			byte[] barr = new byte[this.padding];
			for (int i=0;i< this.padding; i++ ) barr[i] = 0x09;
			return barr;
		}
	}
}
