using System;
using System.Net.Sockets;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
	/// <summary>
	/// 套接字缓冲区
	/// </summary>
	class SocketBuffer : IDisposable
	{
		private Socket socket;

		/// <summary>
		/// Bytes in buffer[0..count) are waiting to be sent.
		/// </summary>
		private byte[] buffer;

		private int count;

		/// <summary>
		/// 创建套接字缓冲区
		/// </summary>
		/// <param name="socket"></param>
		public SocketBuffer(Socket socket, int bufferSize)
		{
			this.socket = socket;
			buffer = new byte[bufferSize];
		}

		/// <summary>
		/// 写入数据
		/// </summary>
		/// <param name="data"></param>
		public void Write(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return;
			}
			// A write that will not fit first flushes what is buffered, then goes straight to the
			// socket, which keeps the byte order; data bigger than the whole buffer is never
			// copied.
			if (data.Length + count > buffer.Length)
			{
				//如果缓冲区不够，先将缓冲数据写入套接字,再写入数据
				Flush();
				NetPrinterHepler.WriteRaw(socket, data);
				return;
			}
			var len = data.Length;
			Array.Copy(data, 0, buffer, count, len);
			count += len;
		}

		/// <summary>
		/// 读取数据
		/// </summary>
		/// <param name="data"></param>
		/// <param name="timeout">套接字超时(毫秒)</param>
		public void Read(byte[] data, int timeout = 10 * 1000)
		{
			// Buffered commands must reach the printer before a reply is read, or the read would
			// wait for an answer to a command not yet sent.
			if (count > 0)
			{
				//在读取前先递交数据,再读取结果
				Flush();
			}
			NetPrinterHepler.ReadRaw(socket, data, timeout);
		}

		/// <summary>
		/// 提交数据，将数据写入到套接字
		/// </summary>
		public void Flush()
		{
			// count is reset only after the write returns; if the write throws, the data stays
			// buffered.
			NetPrinterHepler.WriteRaw(socket, buffer, 0, count);
			count = 0;
		}

		#region 资源释放
		/// <summary>
		/// Release all resources
		/// </summary>
		public void Dispose()
		{
			// Dispose sends the remaining data but does not close the socket, which belongs to the
			// caller.
			Flush();
		}
		#endregion
	}
}
