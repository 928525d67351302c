using System;
using System.Threading.Tasks;
using PeltaLin.Core;

namespace PeltaLin
{
    /// <summary>
    /// Static logging entry for code that holds no ILogger: each call goes to the ILogger
    /// registered in InstanceFactory; without one the message is dropped.
    /// </summary>
    public static class Logger
    {
        private static ILogger Current
        {
            get { return InstanceFactory.GetObject<ILogger>(null, true); }
        }

        public static Task ErrorAsync(Exception exception)
        {
            return ErrorAsync(exception?.Message, exception);
        }

        public static Task ErrorAsync(string message)
        {
            return Current?.ErrorAsync(message) ?? Task.CompletedTask;
        }

        public static Task ErrorAsync(string message, Exception exception)
        {
            return Current?.ErrorAsync(message, exception) ?? Task.CompletedTask;
        }

        public static Task WarnAsync(Exception exception)
        {
            return WarnAsync(exception?.Message, exception);
        }

        public static Task WarnAsync(string message)
        {
            return Current?.WarnAsync(message) ?? Task.CompletedTask;
        }

        public static Task WarnAsync(string message, Exception exception)
        {
            return Current?.WarnAsync(message, exception) ?? Task.CompletedTask;
        }
    }
}
