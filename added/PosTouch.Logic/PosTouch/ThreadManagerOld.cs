using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// The till's older background-work hooks: webOrderAction receives each new web order pushed
    /// to the till (ProductOrderHandler); the web-order screen puts its handler here. Until it does,
    /// an order is only logged.
    /// </summary>
    internal static class ThreadManagerOld
    {
        internal static Action<NewPendingWebOrder> webOrderAction = order =>
            PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info("网单已接收，未有网单处理程序: " + (order == null ? "" : PeltaLin.Infrastructure.Data.JsonHelper.ToJson(order)));
    }
}
