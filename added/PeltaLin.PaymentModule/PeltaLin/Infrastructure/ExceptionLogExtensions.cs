using System;
using System.Threading.Tasks;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Infrastructure
{
    /// <summary>
    /// ex.ErrorAsync(): writes the exception to the program's logger (as the other catch blocks do with
    /// LoggerFactory.GetLogger().ErrorAsync(ex.ToString())). Held in no part; the payment module's
    /// CustomerService calls it.
    /// </summary>
    internal static class ExceptionLogExtensions
    {
        public static Task ErrorAsync(this Exception exception)
        {
            return LoggerFactory.GetLogger().ErrorAsync(exception?.ToString());
        }
    }
}
