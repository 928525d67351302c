/*
 * Request body contract: content type, length, raw bytes and writing to a Stream, prepared by
 * Initialize with an Encoding; the string variant also exposes its text and encoding.
 */
using System.IO;
using System.Text;

namespace PeltaLin.Infrastructure.Net.Http
{
    public interface IHttpContent
    {
        string ContentType { get; }

        long Length { get; }

        void Initialize(Encoding encoding);

        byte[] GetBytes();

        void WriteTo(Stream target);
    }

    public interface IHttpStringContent : IHttpContent
    {
        /// <summary>
        /// 返回用于请求提交的还是文本。
        /// </summary>
        /// <returns></returns>
        string GetText();

        Encoding Encoding { get; }
    }
}
