/*
 * Handshake payload a client sends after it receives the server's key info. All three versions
 * share a prefix: version byte, head check byte and two length-prefixed keys. VER_Connect ends
 * there, VER_Reconnect adds the server-issued connection id and check as longs, and
 * VER_ConnectWithClientInfo adds the client info as a JSON string. The Deserialize overload that
 * takes a type lets a server load a subclass of NetClientInfo.
 */
using FenlaTra.Sys;
using System;
using System.IO;

namespace FenlaTra.Net
{
	/// <summary>
	/// 客户端发起连线或重连线时提交的初始化信息
	/// </summary>
	internal class StartupInfo : INetSerializable
	{
		public const byte VER_Connect = 1;
		public const byte VER_Reconnect = 2;
		public const byte VER_ConnectWithClientInfo = 3;

		/// <summary>
		/// 初始化信息的版本
		/// </summary>
		public byte Version { get; private set; }
		/// <summary>
		/// 头校验值
		/// </summary>
		public byte HeadCheck { get; private set; }
		/// <summary>
		/// 头加密密钥
		/// </summary>
		public byte[] HeadKey { get; private set; }
		/// <summary>
		/// 内容加密密钥
		/// </summary>
		public byte[] BodyKey { get; private set; }
		/// <summary>
		/// 重连线时使用的连线编号
		/// </summary>
		public long ConnId { get; private set; }
		/// <summary>
		/// 重连线时使用的连线校验值
		/// </summary>
		public long ConnCheck { get; private set; }
		/// <summary>
		/// 客户端的描述信息
		/// </summary>
		public NetClientInfo ClientInfo { get; private set; }

		/// <summary>
		/// 创建首次连线的初始化信息。
		/// </summary>
		public static StartupInfo CreateConnectInfo(byte headCheck, byte[] headKey, byte[] bodyKey, NetClientInfo clientInfo)
		{
			var info = new StartupInfo();
			// A null clientInfo selects VER_Connect, so Serialize never calls ToString on a null
			// client info.
			info.Version = clientInfo == null ? VER_Connect : VER_ConnectWithClientInfo;
			info.HeadCheck = headCheck;
			info.HeadKey = headKey;
			info.BodyKey = bodyKey;
			info.ClientInfo = clientInfo;
			return info;
		}
		/// <summary>
		/// 创建重连线的初始化信息。
		/// </summary>
		public static StartupInfo CreateReconnectInfo(byte headCheck, byte[] headKey, byte[] bodyKey, long connId, long connCheck)
		{
			var info = new StartupInfo();
			info.Version = VER_Reconnect;
			info.HeadCheck = headCheck;
			info.HeadKey = headKey;
			info.BodyKey = bodyKey;
			info.ConnId = connId;
			info.ConnCheck = connCheck;
			return info;
		}

		/// <summary>
		/// 从指定的流中实例化当前对象。
		/// </summary>
		/// <param name="stream">输入的流对象。</param>
		public void Deserialize(Stream stream)
		{
			// A null type makes NetClientInfo.Load fall back to NetClientInfo itself.
			Deserialize(stream, null);
		}
		/// <summary>
		/// 从指定的流中实例化当前对象，并使用指定的类型加载客户端信息。
		/// </summary>
		/// <param name="stream">输入的流对象。</param>
		/// <param name="infoType">客户端信息的类型</param>
		public void Deserialize(Stream stream, Type infoType)
		{
			Version = NetUtils.ReadByte(stream);
			// An unknown version is rejected before any further byte is read, because the
			// remaining layout depends on it.
			if (Version != VER_Connect && Version != VER_Reconnect && Version != VER_ConnectWithClientInfo)
				throw new Exception(string.Format("当前初始化数据的版本“{0}”不合法。", Version));
			HeadCheck = NetUtils.ReadByte(stream);
			HeadKey = ReadKey(stream);
			BodyKey = ReadKey(stream);
			if (Version == VER_Reconnect)
			{
				ConnId = NetUtils.ReadLong(stream);
				ConnCheck = NetUtils.ReadLong(stream);
			}
			else if (Version == VER_ConnectWithClientInfo)
			{
				string info = NetUtils.ReadString(stream);
				ClientInfo = NetClientInfo.Load(info, infoType);
			}
		}
		/// <summary>
		/// 从指定的流中读取带长度前缀的密钥。
		/// </summary>
		/// <param name="stream">输入的流对象。</param>
		private static byte[] ReadKey(Stream stream)
		{
			// A length of 0 yields an empty key. A negative length is rejected.
			short length = NetUtils.ReadShort(stream);
			if (length < 0)
				throw new Exception(string.Format("当前初始化数据的密钥长度“{0}”不合法。", length));
			byte[] key = new byte[length];
			int offset = 0;
			// Stream.Read may return fewer bytes than asked, so the loop continues until the key
			// is full. Example: a 16-byte key arriving as 10 then 6 bytes moves offset 0 → 10 →
			// 16. A read of 0 means the stream ended early.
			while (offset < length)
			{
				int read = stream.Read(key, offset, length - offset);
				if (read <= 0)
					throw new Exception("当前初始化数据的密钥内容不完整。");
				offset += read;
			}
			return key;
		}
		/// <summary>
		/// 向指定的流序列化当前对象。
		/// </summary>
		/// <param name="stream">输出的流对象。</param>
		public void Serialize(CacheStream stream)
		{
			// Also checked when writing, so a new StartupInfo whose Version is still 0 cannot be
			// serialized.
			if (Version != VER_Connect && Version != VER_Reconnect && Version != VER_ConnectWithClientInfo)
				throw new Exception(string.Format("初始化信息的序列化错误：当前版本“{0}”不合法。", Version));
			NetUtils.WriteByte(stream, Version);
			NetUtils.WriteByte(stream, HeadCheck);
			int length = HeadKey.Length;
			// The short length prefix mirrors ReadKey. Keys generated by the client are 16 bytes.
			NetUtils.WriteShort(stream, (short)length);
			stream.Write(HeadKey, 0, length);
			length = BodyKey.Length;
			NetUtils.WriteShort(stream, (short)length);
			stream.Write(BodyKey, 0, length);
			if (Version == VER_Reconnect)
			{
				NetUtils.WriteLong(stream, ConnId);
				NetUtils.WriteLong(stream, ConnCheck);
			}
			else if (Version == VER_ConnectWithClientInfo)
				NetUtils.WriteString(stream, ClientInfo.ToString());
		}
	}
}
