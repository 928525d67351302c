/*
 * Declares the pluggable steps of an HTTP request: building the Uri from options, signing,
 * exception and result handling, and optionally wrapping execution. It also declares enums for
 * server waiting and timeout retry modes.
 */
using System;

namespace PeltaLin.Infrastructure.Net.Http
{
    public interface IHttpUriBuilder
    {
        Uri Build(HttpRequestOptions options);
    }

    public interface IHttpSignature
    {
        void DoSignature(HttpRequestOptions options);
    }

    public interface IHttpExceptionHandler
    {
        void OnException(HttpRequestOptions options, IHttpResult result);
    }

    public interface IHttpResultHandler
    {
        void HandleResult(IHttpResult result, HttpRequestOptions options);
    }

    public interface IHttpRequestExecutionWrapper
    {
        bool ShouldWrap(HttpRequestOptions options);

        /// <summary>
        /// Generic over the request delegate's result, so one wrapper can surround requests of any
        /// result type.
        /// </summary>
        TResult Execute<TResult>(HttpRequestOptions options, Func<TResult> requestAction);
    }

    public enum HttpServerWaitMode
    {
        NoWait,
        WaitUntilServerResponse
    }

    public enum HttpTimeoutRetryMode
    {
        FastRetryDelay,
        FastRetry,
        ExponentialBackoffWithJitter
    }
}
