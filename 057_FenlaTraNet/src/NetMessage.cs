/*
 * Server-pushed notification: a tag that selects the client's handler, and an arbitrary object
 * payload. Both are written after a version short of 1, and Deserialize rejects other versions.
 * The client receives it under RES_Message and dispatches it by Tag.
 */
using System;
using System.IO;
using FenlaTra.Sys;

namespace FenlaTra.Net
{
	/// <summary>
	/// 服务器端发送到客户端的消息
	/// </summary>
	class NetMessage : INetSerializable
	{
		private const short V1 = 1;
		private string tag;
		private object message;
		/// <summary>
		/// 消息的捕获标签
		/// </summary>
		public string Tag
		{
			get { return tag; }
			set { tag = value; }
		}
		/// <summary>
		/// 消息的内容
		/// </summary>
		public object Message
		{
			get { return message; }
			set { message = value; }
		}

		public void Deserialize(Stream stream)
		{
			short version = NetUtils.ReadShort(stream);
			if (version != V1)
				throw new Exception(string.Format("消息的版本“{0}”不支持！", version));

			tag = NetUtils.ReadString(stream);
			message = NetUtils.ReadObject(stream);
		}

		public void Serialize(CacheStream stream)
		{
			NetUtils.WriteShort(stream, V1);
			NetUtils.WriteString(stream, tag);
			NetUtils.WriteObject(stream, message);
		}
	}
}
