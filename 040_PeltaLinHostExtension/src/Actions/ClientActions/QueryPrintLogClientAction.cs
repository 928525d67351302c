/*
 * Print-log query client action that does no work and always returns success with a null string
 * payload.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension.Actions.ClientActions
{
    internal class QueryPrintLogClientAction : EmptyClientAction, IClientAction
    {
        public override ActionResponse SyncExecute(int userId, ActionItem actionItem, System.Action<object> callBack)
        {
            return ActionResponse.Success((string)null);
        }
    }
}
