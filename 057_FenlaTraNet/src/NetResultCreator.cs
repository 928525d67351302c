/*
 * Client-side body factory. RES_Message headers get a NetMessage and RES_Fails headers get a
 * NetErrorResult. Other commands, including command and heartbeat replies, get null.
 */
using FenlaTra.Sys;

namespace FenlaTra.Net
{
	/// <summary>
	/// 发送命令调用之后，得到结果反馈
	/// </summary>
	internal class NetResultCreator : INetBodyCreator
	{
		#region INetBodyCreator 成员

		public INetSerializable CreateReader(NetHeader header)
		{
			if (header.Command == NetHeader.RES_Message)
				return new NetMessage();
			else if (header.Command == NetHeader.RES_Fails)
				return new NetErrorResult();
			else
				return null;
		}

		#endregion
	}
}
