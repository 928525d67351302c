/*
 * Response result contract: it extends header access with outcome flags, an attempt count, status
 * code and description, the last exception and a message, and fills itself from a response Stream
 * through ReadFromStream.
 */
using System;
using System.IO;

namespace PeltaLin.Infrastructure.Net.Http
{
    public interface IHttpResult : IHttpResponseHeaders
    {
        /// <summary>
        /// Result handlers and exception handlers receive the whole result, so they can read this
        /// count alongside the outcome flags.
        /// </summary>
        int Attempt { get; }

        /// <summary>
        /// 当返回true时，表是已经从网络请求返回并且没有异常情况。返回false则相反。
        /// </summary>
        bool IsSuccess { get; }

        /// <summary>
        /// 当请求失败或网络本身请求出现错误，返回true，否则返回false。
        /// </summary>
        bool IsFailed { get; }

        /// <summary>
        /// 当请求调用程序取消，返回true，否则返回false。
        /// </summary>
        bool IsCanceled { get; }

        bool IsServerRequestWait { get; }

        bool IsTokenRetry { get; }

        Exception LastException { get; }

        int StatusCode { get; }

        string StatusDescription { get; }

        void ReadFromStream(Stream stream);

        /// <summary>
        /// 返回提示消息。仅IsSuccess为false时返回相关的信息。
        /// </summary>
        /// <returns></returns>
        string GetMessage();
    }
}
