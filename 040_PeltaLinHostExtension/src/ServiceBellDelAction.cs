/*
 * Deletes service bells by Uid, touching only those that exist. Under a per-instance lock it looks
 * up which requested Uids are stored and removes them on a host connection. It reports exactly
 * those Uids in the DTO with code 6004; exceptions are logged and returned as Abort.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;

namespace PeltaLin.HostExtension
{
    class ServiceBellDelAction : IAction
    {
        private readonly object lockKey = new object();
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            Communication.AsyncUserToken token = actionItem?.Token;
            if (actionItem == null) return ActionResponse.Fail("请求参数无效！");

            var actionData = actionItem.GetActionData<ServiceBellDelRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            // An empty Uids list is rejected before the lock is taken.
            if (!(actionData.Uids.Count > 0))
            {
                return ActionResponse.Fail("请求参数\"Uids\"无效！");
            }

            // The lock belongs to this instance, so only calls on the same object wait for each
            // other.
            lock (lockKey)
            {
                var simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto();

                var service = new ServiceBellService();

                try
                {
                    using (var conn = service.CreateHostConn(userId))
                    {
                        // Example: request Uids 4 and 5 with only 5 stored removes 5 and reports
                        // DeleteServiceBellUids of 5. With none stored, nothing is removed and the
                        // DTO is empty.
                        var existUids = service.GetUids(userId, actionData.Uids, false);
                        //存在才删除,防止重复删除
                        if (existUids.Count > 0)
                        {
                            service.Remove(conn, userId, existUids);

                            simpleDto.DeleteServiceBellUids = existUids;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The full exception text goes into the response message as well as the log.
                    var message = "批量删除服务铃失败! ex：" + ex.ToString();
                    LoggerFactory.GetLogger().Error(message, ex);

                    return ActionResponse.Abort(message);
                }
                
                return ActionResponse.Success(6004, simpleDto);
            }
        }
    }
}
