namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
	/// <summary>
	/// ESC/POS协议的空数据(用作发送检查打印机状态但并不直接打印内容)
	/// </summary>
	public class EscPosEmptyData : IPrintProtocol, IPrintMainDataProtocol
	{
		/// <summary>
		/// One shared zero-length array; the object only carries the IsMainDataSent flag, so
		/// nothing is printed.
		/// </summary>
		readonly static byte[] EmptyData = new byte[0];

		/// <summary>
		/// ESC/POS协议 空数据
		/// </summary>
		/// <param name="isMainDataSent"></param>
		public EscPosEmptyData(bool isMainDataSent)
		{
			this.isMainDataSent = isMainDataSent;
		}

		/// <summary>
		/// 主要数据是否已发送
		/// </summary>
		public bool IsMainDataSent => isMainDataSent;

		/// <summary>
		/// 获取空数据的字节数组
		/// </summary>
		/// <returns></returns>
		public byte[] GetBytes()
		{
			return EmptyData;
		}

		/// <summary>
		/// 主要数据是否已发送
		/// </summary>
		private bool isMainDataSent;

	}
}
