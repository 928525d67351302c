/*
 * Frame header with fixed offsets. Bytes 0–3 hold the length, 4–5 the version (always 1), 6–7 the
 * command code and 8–11 the message id, followed by a check byte at 12. Command codes share one
 * numeric space, so the same number can mean different things in each direction, e.g. 1 is
 * CMD_Command and RES_Success.
 */
using FenlaTra.Sys;
using System;

namespace FenlaTra.Net
{
	/// <summary>
	/// 网络消息的协议头
	/// </summary>
	public class NetHeader
	{
		public const int HeaderSize = 16;
		public const int EncryptSize = 32;

		public const short CMD_Command = 1;
		public const short CMD_Interval = 3;
		public const short CMD_MsgResponse = 4;
		public const short CMD_Reconnect = 5;
		public const short CMD_Close = 6;

		public const short RES_Inited = 0;
		public const short RES_Success = 1;
		public const short RES_Fails = 2;
		public const short RES_IntervalResponse = 3;
		public const short RES_Message = 4;

		private const short V1 = 1;

		/// <summary>
		/// 消息的总长度
		/// </summary>
		public int Length;
		/// <summary>
		/// 消息的指令类型
		/// </summary>
		public short Command;
		/// <summary>
		/// 消息的编号
		/// </summary>
		public int Id;

		/// <summary>
		/// 将协议头写入指定的缓存，并附加校验值。
		/// </summary>
		/// <param name="buffer">写入的缓存</param>
		/// <param name="check">校验值</param>
		public void Serialize(byte[] buffer, byte check)
		{
			NetUtils.WriteInteger(buffer, 0, Length);
			NetUtils.WriteShort(buffer, 4, V1);
			NetUtils.WriteShort(buffer, 6, Command);
			NetUtils.WriteInteger(buffer, 8, Id);
			// The check byte is the XOR of bytes 0–11, XORed again with the per-connection head
			// check. Example: if the twelve bytes XOR to 0x5A and check is 0x0F, byte 12 is 0x55.
			int sum = 0;
			for (int offset = 0; offset < 12; offset++)
				sum ^= buffer[offset];
			buffer[12] = (byte)(sum ^ check);
		}
		/// <summary>
		/// 从指定的缓存读取协议头，并验证校验值。
		/// </summary>
		/// <param name="buffer">读取的缓存</param>
		/// <param name="check">校验值</param>
		public void Deserialize(byte[] buffer, byte check)
		{
			Length = NetUtils.ReadInteger(buffer, 0);
			short version = NetUtils.ReadShort(buffer, 4);
			if (version != V1)
				throw new Exception("反序列化头信息失败，读取到不支持的版本号：" + version);
			Command = NetUtils.ReadShort(buffer, 6);
			Id = NetUtils.ReadInteger(buffer, 8);
			byte checksum = buffer[12];
			int sum = 0;
			for (int offset = 0; offset < 12; offset++)
				sum ^= buffer[offset];
			// Deserialize recomputes the same XOR, so a header built with a different head check,
			// or with any altered byte, is rejected.
			if (checksum != (sum ^ check))
				throw new Exception("反序列化头信息失败，验证信息不合法。");
		}
	}
}
