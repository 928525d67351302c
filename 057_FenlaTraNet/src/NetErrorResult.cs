/*
 * Carries an exception across the connection. Create captures the message and stack trace, plus
 * the code and data for IRemoteError exceptions; other exceptions get code 0. The wire form is
 * version 1, code, message, data object and stack trace, and Deserialize rejects any other
 * version. The client wraps it in RemoteErrorException when a RES_Fails reply arrives.
 */
using System;
using FenlaTra.Sys;
using System.IO;

namespace FenlaTra.Net
{
	/// <summary>
	/// 从链接上发送到对端的异常信息
	/// </summary>
	class NetErrorResult : INetSerializable
	{
		public const short V1 = 1;
		/// <summary>
		/// Lets the result body factory create an empty instance that Deserialize then fills.
		/// </summary>
		internal NetErrorResult() { }
		/// <summary>
		/// 使用异常对象创建实例。
		/// </summary>
		/// <param name="ex">需要进行创建的异常。</param>
		public static NetErrorResult Create(Exception ex)
		{
			var result = new NetErrorResult();
			var code = ex as IRemoteError;
			if (code != null)
			{
				result.code = code.ErrorCode;
				result.data = code.ErrorData;
			}
			else
				result.code = 0;
			result.message = ex.Message;
			result.stacktrace = ex.StackTrace;
			return result;
		}

		private short code;
		/// <summary>
		/// 异常的类型编号
		/// </summary>
		public short Code { get { return code; } }

		private string message;
		/// <summary>
		/// 异常代表的提示信息
		/// </summary>
		public string Message { get { return message; } }

		private object data;
		/// <summary>
		/// 异常中携带的数据信息
		/// </summary>
		public object Data { get { return data; } }

		private string stacktrace;
		/// <summary>
		/// 当时异常发生的调用堆栈的位置
		/// </summary>
		public string Stacktrace { get { return stacktrace; } }

		public void Deserialize(Stream stream)
		{
			short version = NetUtils.ReadShort(stream);
			if (version != V1)
				throw new Exception(string.Format("消息的版本“{0}”不支持！", version));

			code = NetUtils.ReadShort(stream);
			message = NetUtils.ReadString(stream);
			data = NetUtils.ReadObject(stream);
			stacktrace = NetUtils.ReadString(stream);
		}

		public void Serialize(CacheStream stream)
		{
			NetUtils.WriteShort(stream, V1);
			NetUtils.WriteShort(stream, code);
			NetUtils.WriteString(stream, message);
			NetUtils.WriteObject(stream, data);
			NetUtils.WriteString(stream, stacktrace);
		}
	}
}
