/*
 * An exception for failed Xpyun HTTP calls that keeps the inner WebException and an HTTP status
 * code. The status code is null when no response was received.
 */
using System;
using System.Net;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class XprinterServerException : Exception
    {
        /// <summary>
        /// Nullable because failures without a server response have no status.
        /// </summary>
        private HttpStatusCode? statusCode;
        public XprinterServerException(HttpStatusCode? statusCode, string message, Exception innerException)
            :base(message, innerException)
        {
            this.statusCode = statusCode;
        }

        public HttpStatusCode? StatusCode
        {
            get { return statusCode; }
        }
    }
}
