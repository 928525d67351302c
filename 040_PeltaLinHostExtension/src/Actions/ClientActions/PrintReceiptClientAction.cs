/*
 * Client action for printing receipts that does no client-side work; SyncExecute returns success
 * without calling the callback, and the inherited Execute ends there as well.
 */
using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension.Actions.ClientActions
{
    class PrintReceiptClientAction : EmptyClientAction, IClientAction
    {
        public override ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return ActionResponse.Success();
        }
    }
}
