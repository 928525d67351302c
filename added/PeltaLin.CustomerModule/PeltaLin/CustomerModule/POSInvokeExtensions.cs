using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.CustomerModule
{
    /// <summary>
    /// Runs a call into the till's PosTouch layer (written from AiFaceCustomerInput, which looks up the recognised member
    /// through CustomerManagerEx inside it): a failure is logged and leaves the caller's result unset.
    /// </summary>
    internal static class POSInvokeExtensions
    {
        public static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("POS调用出错：", ex);
            }
        }
    }

    /// <summary>
    /// Marks the database calls that follow as made for an account (written from AiFaceCustomerInput): logged at debug level.
    /// </summary>
    internal static class Traceable
    {
        public static void TrackSQL(Owner account)
        {
            LoggerFactory.GetLogger().DebugAsync("TrackSQL: " + account?.Account);
        }
    }
}
