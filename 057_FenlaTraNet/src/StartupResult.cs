/*
 * The server's answer to StartupInfo, where the version byte is the outcome. CONN_Flag carries a
 * new connection id and check as longs, which the client keeps for later reconnects.
 * RECONN_Success carries nothing more, and RECONN_Fails carries an error message string. Serialize
 * and Deserialize handle only the fields of that outcome, in the same order, and Deserialize
 * rejects any other version byte.
 */
using FenlaTra.Sys;
using System;
using System.IO;

namespace FenlaTra.Net
{
	/// <summary>
	/// 服务器完成初始化后返回的结果
	/// </summary>
	internal class StartupResult : INetSerializable
	{
		public const byte CONN_Flag = 1;
		public const byte RECONN_Success = 2;
		public const byte RECONN_Fails = 3;

		/// <summary>
		/// 结果的版本
		/// </summary>
		public byte Version { get; private set; }
		/// <summary>
		/// 连线编号
		/// </summary>
		public long ConnId { get; private set; }
		/// <summary>
		/// 连线校验值
		/// </summary>
		public long ConnCheck { get; private set; }
		/// <summary>
		/// 重连线失败时的错误信息
		/// </summary>
		public string ErrorMessage { get; private set; }

		/// <summary>
		/// 创建连线成功的结果。
		/// </summary>
		public static StartupResult CreateConnectResult(long connId, long connCheck)
		{
			var result = new StartupResult();
			result.Version = CONN_Flag;
			result.ConnId = connId;
			result.ConnCheck = connCheck;
			return result;
		}
		/// <summary>
		/// 创建重连线成功的结果。
		/// </summary>
		public static StartupResult CreateReconnectSuccess()
		{
			// ConnId and ConnCheck stay 0 here. The client keeps the values stored from its first
			// connect.
			var result = new StartupResult();
			result.Version = RECONN_Success;
			return result;
		}
		/// <summary>
		/// 创建重连线失败的结果。
		/// </summary>
		public static StartupResult CreateReconnectFails(string errorMsg)
		{
			var result = new StartupResult();
			result.Version = RECONN_Fails;
			result.ErrorMessage = errorMsg;
			return result;
		}

		/// <summary>
		/// 从指定的流中实例化当前对象。
		/// </summary>
		/// <param name="stream">输入的流对象。</param>
		public void Deserialize(Stream stream)
		{
			Version = NetUtils.ReadByte(stream);
			// Fields that do not belong to the outcome keep their defaults: 0 for the ids and null
			// for ErrorMessage.
			if (Version != CONN_Flag && Version != RECONN_Success && Version != RECONN_Fails)
				throw new Exception(string.Format("当前初始化结果的版本“{0}”不合法。", Version));
			if (Version == CONN_Flag)
			{
				ConnId = NetUtils.ReadLong(stream);
				ConnCheck = NetUtils.ReadLong(stream);
			}
			else if (Version == RECONN_Fails)
				ErrorMessage = NetUtils.ReadString(stream);
		}
		/// <summary>
		/// 向指定的流序列化当前对象。
		/// </summary>
		/// <param name="stream">输出的流对象。</param>
		public void Serialize(CacheStream stream)
		{
			NetUtils.WriteByte(stream, Version);
			if (Version == CONN_Flag)
			{
				NetUtils.WriteLong(stream, ConnId);
				NetUtils.WriteLong(stream, ConnCheck);
			}
			else if (Version == RECONN_Fails)
				NetUtils.WriteString(stream, ErrorMessage);
		}
	}
}
