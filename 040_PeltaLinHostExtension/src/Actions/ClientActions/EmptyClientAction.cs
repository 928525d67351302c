/*
 * Default behaviour shared by the client actions. Execute copies the host response's notify data
 * into the action item and then runs SyncExecute, so a subclass that overrides only SyncExecute
 * handles both the host-answer path and the direct path. The base SyncExecute does nothing and
 * returns success, while EmptyClientAction<T> reads the action data as T and passes it to the
 * callback.
 */
using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension.Actions.ClientActions
{
    class EmptyClientAction<T> : EmptyClientAction, IClientAction
    {
        public override ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            var data = actionItem.GetActionData<T>();
            callBack?.Invoke(data);

            return ActionResponse.Success();
        }
    }

    class EmptyClientAction : IClientAction
    {
        public virtual ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return ActionResponse.Success();
        }

        public virtual ActionResponse Execute(int userId, ActionItem actionItem, ActionResponse actionResponse, Action<object> callBack)
        {
            actionItem.SetActionData(actionResponse.NotifyData);
            
            return SyncExecute(userId, actionItem, callBack);
        }
    }
}
