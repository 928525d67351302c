/*
 * Turns a socket order into a write-off print request by raising a PrintOrderForCustomFunction
 * event that carries it. A null order is ignored.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.WebOrderWriteOffModule.WriteOff
{
    /// <summary>
    /// 打印管理
    /// </summary>
    public static class PrintManager
    {
        /// <summary>
        /// 打印
        /// </summary>
        public static void Print(SocketOrderInfo socketOrderInfo)
        {
            if (socketOrderInfo == null) return;
            var printArgs = new WebOrderWriteOffModuleArgs(WebOrderWriteOffEventAction.PrintOrderForCustomFunction);
            printArgs.SocketOrderInfo = socketOrderInfo;
            // Raised on a new event instance rather than on WebOrderWriteOffModuleEvent.Current.
            new WebOrderWriteOffModuleEvent().RaiseEvent(printArgs);
        }
    }
}
