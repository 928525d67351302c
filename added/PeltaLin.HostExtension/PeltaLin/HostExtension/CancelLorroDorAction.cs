using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Joins the newer cancel-joined-tables action (Execute(token, userId, item)) to the factory's
    /// IAction: the token is the connection's, set on the item by HostActionHandler.
    /// </summary>
    partial class CancelLorroDorAction
    {
        ActionResponse IAction.Execute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            return Execute(actionItem?.Token, userId, actionItem);
        }
    }
}
