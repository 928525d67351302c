/*
 * Holds the outcome of an HTTP operation: status, response headers, attempt number and a single
 * state among success, failure, cancellation and token retry. Internal code fills the status and
 * headers from an HttpWebResponse and records the attempt. The public Set methods move the result
 * between states. Each Set method makes exactly one of the four flags true, clears the other three
 * and keeps an exception only for failure.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace PeltaLin.Infrastructure.Net.Http
{
    public abstract class HttpResult
    {
        /// <summary>
        /// Case-insensitive, so GetHeader("content-type") finds a header stored as "Content-Type".
        /// </summary>
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 获取最后一个错误，无错误返回 null
        /// </summary>
        public Exception LastException { get; private set; }

        /// <summary>
        /// 获取请求状态代码
        /// </summary>
        public int StatusCode { get; private set; }

        /// <summary>
        /// 获取请求状态描述
        /// </summary>
        public string StatusDescription { get; private set; }

        /// <summary>
        /// 获取服务器返回的所有 Header 信息
        /// </summary>
        public IDictionary<string, string> Headers { get { return _headers; } }

        /// <summary>
        /// 获取本次操作所处的尝试次数
        /// </summary>
        public int Attempt { get; private set; }

        /// <summary>
        /// 获取是否操作成功
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// 获取是否操作失败
        /// </summary>
        public bool IsFailed { get; private set; }

        /// <summary>
        /// 获取是否被用户取消
        /// </summary>
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// 是否正在访问令牌端点的重试
        /// </summary>
        public bool IsTokenRetry { get; private set; }

        /// <summary>
        /// 服务器请求等待
        /// </summary>
        public bool IsServerRequestWait { get; internal set; }

        internal void SetAttempt(int attempt)
        {
            Attempt = attempt;
        }

        /// <summary>
        /// Replaces earlier status and headers rather than merging them, so the object reports only
        /// the latest response passed in.
        /// </summary>
        internal virtual void SetHttpInfo(HttpWebResponse response)
        {
            StatusCode = (int)response.StatusCode;
            StatusDescription = response.StatusDescription;
            _headers.Clear();
            foreach (var k in response.Headers.AllKeys)
            {
                // A header whose value cannot be read is skipped instead of aborting the copy of
                // the remaining headers.
                try
                {
                    _headers[k] = response.Headers[k];
                }
                catch { }
            }
        }

        /// <summary>
        /// Before any Set method runs, all four state flags are false and GetMessage returns an
        /// empty string; IsServerRequestWait is not changed by any Set method.
        /// </summary>
        public void SetSuccess()
        {
            IsTokenRetry = false;
            IsSuccess = true;
            IsFailed = false;
            IsCanceled = false;
            LastException = null;
        }

        public void SetCanceled()
        {
            IsTokenRetry = false;
            IsCanceled = true;
            IsSuccess = false;
            IsFailed = false;
            LastException = null;
        }

        public void SetTokenRetry()
        {
            IsTokenRetry = true;
            IsCanceled = false;
            IsSuccess = false;
            IsFailed = false;
            LastException = null;
        }

        public void SetException(Exception ex)
        {
            IsTokenRetry = false;
            IsFailed = true;
            IsSuccess = false;
            IsCanceled = false;
            LastException = ex;
        }

        /// <summary>
        /// 获取当前结果的描述消息，仅 Canceled 和 Failed 状态可用
        /// </summary>
        /// <returns></returns>
        public string GetMessage()
        {
            // Returns fixed text for cancellation or failure; success, token retry and the initial
            // state give an empty string, and the exception text is never included.
            if (this.IsCanceled)
                return "用户手动取消了本次请求！";
            else if (this.IsFailed)
            {
                string errorMsg = "访问远程服务器失败，请检查网络环境或本机运行环境！";
                return errorMsg;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取指定 Header 值，忽略大小写
        /// </summary>
        public string GetHeader(string name)
        {
            string value;
            // A missing header yields null, while a null name makes the dictionary throw
            // ArgumentNullException.
            if (_headers.TryGetValue(name, out value))
                return value;
            return null;
        }

        /// <summary>
        /// 尝试获取指定 Header 值，忽略大小写
        /// </summary>
        public bool TryGetHeader(string name, out string value)
        {
            return _headers.TryGetValue(name, out value);
        }
    }
}
