using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// An action the factory creates for an action code; callBack receives the action's result
    /// data when it has some.
    /// </summary>
    internal interface IAction
    {
        ActionResponse Execute(int userId, ActionItem actionItem, Action<object> callBack = null);
    }
}
