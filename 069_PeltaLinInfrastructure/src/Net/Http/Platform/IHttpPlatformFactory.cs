/*
 * Supplies a platform's default request options together with the URI builder, signer, execution
 * wrapper, and result and exception handlers.
 */
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin.Infrastructure.Net.Http.Platform
{
    public interface IHttpPlatformFactory
    {
        HttpRequestOptions CreateOptions();
        IHttpExceptionHandler GetExceptionHandler();
        IHttpResultHandler GetResultHandler();
        IHttpSignature GetSignature();
        IHttpUriBuilder GetUriBuilder();
        IHttpRequestExecutionWrapper GetExecutionWrapper();
    }
}
