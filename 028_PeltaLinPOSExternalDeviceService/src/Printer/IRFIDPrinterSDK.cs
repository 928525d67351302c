using System.Drawing;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
	/// <summary>
	/// RFID打印机的SDK接口
	/// </summary>
	public interface IRFIDPrinterSDK
	{
		/// <summary>
		/// 连接到打印机
		/// </summary>
		bool ConnectionToDevice();

		/// <summary>
		/// 关闭到打印机连接
		/// </summary>
		/// <returns></returns>
		bool CloseToDevice();

		/// <summary>
		/// 初始化标签头
		/// </summary>
		/// <returns></returns>
		bool InitLabelHeader(float height, float width);

		/// <summary>
		/// 打印Text
		/// </summary>
		/// <param name="content"></param>
		/// <param name="font"></param>
		/// <param name="recf"></param>
		/// <param name="align"></param>
		/// <param name="colorString"></param>
		void PrintText(string content, Font font, RecF recf, CellAlign align, string colorString, int deg);

		/// <summary>
		/// 打印Image
		/// </summary>
		/// <param name="bmp"></param>
		/// <param name="recf"></param>
		void PrintImage(Bitmap bmp, string imgFileName, RecF recf);

		/// <summary>
		/// 打印Barcode
		/// </summary>
		/// <param name="content"></param>
		/// <param name="font"></param>
		/// <param name="recf"></param>
		/// <param name="align"></param>
		/// <param name="colorString"></param>
		void PrintBarcode(string content, Font font, RecF recf, CellAlign align, string colorString, int deg);

		/// <summary>
		/// 打印RFIDText
		/// </summary>
		/// <param name="rfidCell"></param>
		void PrintRFIDText(RFIDCell rfidCell);

		/// <summary>
		/// 打印标签
		/// </summary>
		bool PrintLabel();
	}
	/// <summary>
	/// RFID打印SDK类型
	/// </summary>
	public enum RFIDPrintSDKType
	{
		/// <summary>
		/// 博思得打印机的SDK
		/// </summary>  
		[Infrastructure.Attributes.EnumDescription("博思得G2000E")]
		Posket,

		/// <summary>
		/// 汉印打印机SDK
		/// </summary> 
		[Infrastructure.Attributes.EnumDescription("汉印iT4R")]
		HPRT,
    }
}
