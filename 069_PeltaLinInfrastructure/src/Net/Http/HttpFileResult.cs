/*
 * Copies an HTTP response body in buffered chunks, either into a file it creates at a given path
 * or into a writable stream the caller supplies, and reports progress after each chunk. The
 * request client calls SetHttpInfo first, which takes TotalBytes from Content-Length, and then
 * ReadFromStream, which replaces that with the remaining length when the source can seek. Progress
 * therefore sees -1 only when neither length is known. A failure is recorded on the result with
 * SetException and then rethrown.
 */
using System;
using System.IO;
using System.Net;
using PeltaLin.Infrastructure.Net.Http.Interfaces;

namespace PeltaLin.Infrastructure.Net.Http
{
	/// <summary>
	/// 文件下载结果（以文件流形式返回）
	/// </summary>
	public class HttpFileResult : HttpResult, IHttpResult, IHttpResponseHeaders
	{
		/// <summary>
		/// Only the path constructor sets this; when it is null, ReadFromStream writes to
		/// _outputStream instead.
		/// </summary>
		private readonly string _filePath;
		private readonly Stream _outputStream;
		private readonly bool _leaveOpen;

		/// <summary>
		/// 下载文件到指定文件路径
		/// </summary>
		public HttpFileResult(string filePath)
		{
			if (string.IsNullOrWhiteSpace(filePath)) throw new ArgumentNullException("filePath");
			_filePath = filePath;
			BufferSize = 81920; // 80KB
		}

		/// <summary>
		/// 下载文件到指定流（写入目标由调用方管理关闭）
		/// </summary>
		/// <param name="output">目标流</param>
		/// <param name="leaveOpen">写入完成后是否保持流打开（默认 true）</param>
		public HttpFileResult(Stream output, bool leaveOpen = true)
		{
			if (output == null) throw new ArgumentNullException("output");
			_outputStream = output;
			// The null check runs first, so the CanWrite check never touches a null stream.
			if (!output.CanWrite) throw new ArgumentException("目标流不可写", "output");
			_leaveOpen = leaveOpen;
			BufferSize = 81920; // 80KB
		}

		/// <summary>
		/// 文件路径
		/// </summary>
		public string FilePath { get { return _filePath; } }

		/// <summary>
		/// 缓冲区大小
		/// </summary>
		public int BufferSize { get; set; }

		/// <summary>
		/// 总字节数（如可用，通常为 Content-Length）
		/// </summary>
		public long TotalBytes { get; private set; } = -1;

		/// <summary>
		/// 已写入字节数
		/// </summary>
		public long WrittenBytes { get; private set; }

		/// <summary>
		/// 进度回调（已写入字节数, 总字节数）
		/// 总字节数在无法获取时为-1
		/// </summary>
		public Action<long, long> Progress { get; set; }

		/// <summary>
		/// 从响应流读取并写入到目标（文件/指定流）
		/// </summary>
		public void ReadFromStream(Stream stream)
		{
			if (stream == null) throw new ArgumentNullException("stream");

            // 尝试获取总大小
            try
            {
                if (stream.CanSeek)
                {
                    // The length is measured from the current position, so a stream that was
                    // partly read reports only what remains. A failing Length call is swallowed
                    // and the earlier value is kept.
                    long len = stream.Length - stream.Position;
                    if (len >= 0) TotalBytes = len;
                }
            }
            catch { /* ignore */ }

            // 选择目标输出流
            var output = _outputStream;
            bool createdFile = false;
            try
            {
                if (output == null)
                {
                    var dir = Path.GetDirectoryName(_filePath);
                    // GetDirectoryName gives an empty result for a bare file name, and then no
                    // directory is created.
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    // FileMode.Create truncates an existing file, and FileShare.None blocks other
                    // openers until the finally block closes the file.
                    output = new FileStream(_filePath, FileMode.Create, FileAccess.Write, FileShare.None);
                    createdFile = true;
                }

                // Buffer sizes below 1024, including zero or negative values, are raised to 1024.
                var buffer = new byte[Math.Max(1024, BufferSize)];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    WrittenBytes += read;
                    var handler = Progress;
                    // The delegate is copied to a local so that reassigning it to null cannot
                    // break the call. For example, a 200 KB body with an 80 KB buffer triggers at
                    // least three callbacks.
                    if (handler != null) handler(WrittenBytes, TotalBytes);
                }
                output.Flush();
            }
            catch (Exception ex)
            {
                // The caught exception is recorded on the result before it propagates, so
                // InitResult's catch sees a failed download.
                SetException(ex);
                throw;
            }
            finally
            {
                // A file opened here is always closed. A caller's stream is closed only when
                // leaveOpen was false, and close errors on it are ignored.
                if (createdFile)
                {
                    output.Close();
                    output.Dispose();
                }
                else if (!_leaveOpen && output != null)
                {
                    try { output.Close(); } catch { }
                    try { output.Dispose(); } catch { }
                }
            }
        }

        /// <summary>
        /// This runs before ReadFromStream. ContentLength is -1 when the server sends no length,
        /// which matches the "unknown" value that progress reports.
        /// </summary>
        internal override void SetHttpInfo(HttpWebResponse response)
        {
            base.SetHttpInfo(response);
            // 尝试从响应获取总长度
            TotalBytes = response.ContentLength;
        }
	}
}
