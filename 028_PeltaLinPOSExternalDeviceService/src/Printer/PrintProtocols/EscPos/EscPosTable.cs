/*
 * Builds a column-stop command: two header bytes, then one byte per column holding the running
 * total of widths, then a zero terminator.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
	// ESC D width1 width2, ..., 00H
	class EscPosTable : EscPosCommand
	{
		public int[] ColumnWidths {get; set;}

		public override byte[] GetBytes()
		{
			// Null widths still produce three bytes: the header and the terminator.
			int colCount = this.ColumnWidths == null ? 0 : this.ColumnWidths.Length;
			byte[] bytes = new byte[colCount + 3];
			bytes[0] = 0x1B;
			bytes[1] = 0x44;
			int sum = 0;
			for (int i = 0; i < colCount; i++)
			{
				sum += this.ColumnWidths[i];
				// 这里需要计算出累积的列宽，然后放到字节码中去
				bytes[2 + i] =  (byte)(sum & 0xff);
			}
			
			bytes[colCount + 2 ] = 0x00;
			return bytes;
		}
	}
}
