/*
 * Defines three printer commands that each return bytes from GetBytes. One always returns the same
 * two bytes. One picks between two five-byte sequences by a type code that only its factories set.
 * The third changes a single data byte of an extended command according to a constructor flag.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.Eldeto
{
	/// <summary>
	/// 荣达打印机指令集，只有自动回盖指令是默认打印机没有的
	/// </summary>
	public class EldetoEscPosCleanForbidStatus : EscPosCommand
	{
		public override byte[] GetBytes()
		{
			return new byte[] {0x1b, 0x41};
		}
	}
	
	public class EldetoEscPosCleanResultStatus : EscPosCommand
	{
		/// <summary>
		/// Only ever 1 or 2, because the constructor is private and the two factories pass exactly
		/// these values.
		/// </summary>
		int type = 0;

        private EldetoEscPosCleanResultStatus(int type)
        {
            this.type = type;
        }

        public static EldetoEscPosCleanResultStatus CreateCleanForbidStatus()
        {
            return new EldetoEscPosCleanResultStatus(1); 
        }

        public static EldetoEscPosCleanResultStatus CreatePrintNotFinished()
        {
            return new EldetoEscPosCleanResultStatus(2);
        }

		public override byte[] GetBytes()
		{
			// Any code other than 1 takes the second branch, so the two sequences differ only in
			// their last byte.
			if (type == 1 ) return new byte[] {0x10, 0x06, 0x07,0x08, 0x04};
			else return new byte[] {0x10, 0x06, 0x07,0x08, 0x08};
		}
	}

    public class EldetoEscPosOpenAutoReturn : EscPosCommand
    {
        private bool doOpen;
        
        public EldetoEscPosOpenAutoReturn(bool doOpen)
        {
        	this.doOpen = doOpen;
        }
        
        public bool DoOpen { get {return doOpen;} }
        
        public override byte[] GetBytes()
        {
			// ESC  s  B  E  92  9A dt n1 n2
			// dt的 1表示打开，0表示关闭， n1n2表示用户指令集的扩展区域的第几条指令，在这里是 00 5F
			byte[] bytes = null;
			if (this.doOpen) bytes = new byte[] { 0x1B, 0x73,0x42,0x45,0x92,0x9A,0x01,0x00,0x5F};
			else bytes = new byte[] { 0x1B, 0x73,0x42,0x45,0x92,0x9A,0x00,0x00,0x5F};
			return bytes;
        }
    }
}
