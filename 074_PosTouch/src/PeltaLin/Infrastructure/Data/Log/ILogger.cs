/*
 * Logging contract for error and info messages, with an asynchronous error call, exception
 * overloads and a format overload taking string parameters.
 */
using System;

namespace PeltaLin.Infrastructure.Data.Log
{
    public interface ILogger
    {
        void ErrorAsync(string message);
        void Error(string message);
        void Error(string message, Exception exception);
        void Info(string message);
        void Info(string messageFormat, params string[] param);
        void Info(string message, Exception exception);
    }
}
