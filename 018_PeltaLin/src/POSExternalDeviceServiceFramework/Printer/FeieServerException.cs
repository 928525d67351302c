/*
 * Reports a print API call whose HTTP response had an error status, exposing that status through
 * the read-only StatusCode while the triggering WebException stays as InnerException.
 */
using System;
using System.Net;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class FeieServerException : Exception
    {
        private HttpStatusCode statusCode;
        public FeieServerException(HttpStatusCode statusCode, string message, Exception innerException) : base(message, innerException)
        {
            this.statusCode = statusCode;
        }

        public HttpStatusCode StatusCode
        {
            get { return statusCode; }
        }
    }
}
