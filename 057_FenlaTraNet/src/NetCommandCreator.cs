/*
 * Server-side body factory. A CMD_Command header gets an empty NetCommand to deserialize into.
 * Every other command yields null, so no body object is created.
 */
using log4net;
using log4net.Config;
using FenlaTra.Sys;
using System.Net.Sockets;

namespace FenlaTra.Net
{
	/// <summary>
	/// 发送命令调用之后，得到结果反馈
	/// </summary>
	internal class NetCommandCreator : INetBodyCreator
	{
		/// <summary>
		/// 创建反序列化的对象实例。
		/// </summary>
		/// <param name="header">接收到的协议头。</param>
		/// <returns></returns>
		public INetSerializable CreateReader(NetHeader header)
		{
			if (header.Command == NetHeader.CMD_Command)
				return new NetCommand();
			else
				return null;
		}
	}
}
