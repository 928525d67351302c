using PeltaLin.Core;

namespace PeltaLin.Infrastructure.Data.Log
{
    /// <summary>
    /// Gives the logger the host mapped into the instance factory.
    /// </summary>
    public static class LoggerFactory
    {
        public static ILogger GetLogger()
        {
            return InstanceFactory.Current.GetInstance<ILogger>(null);
        }

        /// <summary>
        /// False when no logger is mapped yet.
        /// </summary>
        public static bool TryGetLogger(out ILogger logger)
        {
            logger = InstanceFactory.Current.GetInstance<ILogger>(null, true);
            return logger != null;
        }
    }
}
