/*
 * Exception that keeps the HTTP status code of a failed server call with the message and inner
 * exception; the code is fixed at construction.
 */
using System;
using System.Net;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class FeieServerException : Exception
    {
        private HttpStatusCode statusCode;

        public FeieServerException(HttpStatusCode statusCode,string message,Exception innerException):base(message,innerException)
        {
            this.statusCode = statusCode;
        }
        public HttpStatusCode StatusCode
        {
            get { return statusCode; }
        }
    }
}
