/*
 * Assembles the data report API platform. CreateOptions builds a fresh options object aimed at the
 * report host and keeps it in a field. That one object implements the URI builder, signature,
 * result and exception handler interfaces, so those getters return the same instance.
 */
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Net.Http.Platform;
using PeltaLin.UIKit;

namespace PeltaLin.SystemModule.Api.DataReportApi
{ 
    class DataReportApiPlatformFactory : IHttpPlatformFactory
    {
        DataReportApiHttpRequestOptions dataReportApiHttpRequestOptions;
        public HttpRequestOptions CreateOptions()
        {
            dataReportApiHttpRequestOptions = new DataReportApiHttpRequestOptions();
            dataReportApiHttpRequestOptions.SchemeAndHost = "https://reportapi.example";
            return dataReportApiHttpRequestOptions;
        }
        
        public IHttpExceptionHandler GetExceptionHandler()
        {
            // Null until CreateOptions has run; each CreateOptions call replaces the instance
            // returned here and by the other getters.
            return dataReportApiHttpRequestOptions;
        }
        
        public IHttpResultHandler GetResultHandler()
        {
            return dataReportApiHttpRequestOptions;
        }

        public IHttpSignature GetSignature()
        {
            return dataReportApiHttpRequestOptions;
        }

        public IHttpUriBuilder GetUriBuilder()
        {
            return dataReportApiHttpRequestOptions;
        }

        public IHttpRequestExecutionWrapper GetExecutionWrapper()
        {
            // No execution wrapper is supplied for this platform.
            return null;
        }
    }
}
