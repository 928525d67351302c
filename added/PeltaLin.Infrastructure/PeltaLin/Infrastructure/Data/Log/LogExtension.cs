using System.Threading.Tasks;
using PeltaLin.Core;

namespace PeltaLin.Infrastructure.Data.Log
{
    /// <summary>
    /// Logging calls that tolerate a missing logger.
    /// </summary>
    public static class LogExtension
    {
        /// <summary>
        /// Writes the error through logger.ErrorAsync; nothing when there is no logger.
        /// </summary>
        public static Task ErrorAsync(this ILogger logger, string message)
        {
            return logger == null ? Task.FromResult(0) : logger.ErrorAsync(message);
        }

        /// <summary>
        /// Writes the error and its exception through logger.ErrorAsync; nothing when there is no logger.
        /// </summary>
        public static Task ErrorAsync(this ILogger logger, string message, System.Exception exception)
        {
            return logger == null ? Task.FromResult(0) : logger.ErrorAsync(message, exception);
        }
    }
}
