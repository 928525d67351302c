using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension
{
    interface IClientAction
    {
        /// <summary>
        /// 执行客户端原生action
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="actionItem">action对象</param>
        /// <param name="actionResponse">action执行结果</param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        ActionResponse Execute(int userId, ActionItem actionItem, ActionResponse actionResponse, Action<object> callBack);

        /// <summary>
        /// 直接执行客户端原生action
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="actionItem">action对象</param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack);
    }
}
