using System.Net.Sockets;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
	/// <summary>
	/// 发送心跳包检查是否有响应
	/// </summary>
	/// <returns></returns>
	public delegate bool SendNopCallback(SocketWrapper socket);
}
