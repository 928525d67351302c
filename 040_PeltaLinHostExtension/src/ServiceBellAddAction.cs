/*
 * Adds service bells, skipping any whose Uid is already stored. Under a per-instance lock it reads
 * which request Uids exist and batch-inserts the rest into the serviceBell table on a host
 * connection. It returns the inserted bells in the DTO with code 6004. Any exception is logged and
 * turned into an Abort response.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;
using System.Linq;

namespace PeltaLin.HostExtension
{
    class ServiceBellAddAction : IAction
    {
        private readonly object lockKey = new object();
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            Communication.AsyncUserToken token = actionItem?.Token;
            if (actionItem == null) return ActionResponse.Fail("请求参数无效！");

            var actionData = actionItem.GetActionData<ServiceBellAddRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            if (!(actionData.ServiceBells.Count > 0))
            {
                return ActionResponse.Fail("请求参数\"ServiceBells\"无效！");
            }

            // The lock is on this instance's field, so it serializes Execute calls made on the
            // same object; the exists check and the insert both run inside it.
            lock (lockKey)
            {
                var simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto();

                var sUids = actionData.ServiceBells.Select(i => i.Uid).ToList();
               

                var service = new ServiceBellService();

                try
                {
                    using (var conn = service.CreateHostConn(userId))
                    {
                        var existUids = service.GetUids(userId, sUids, true);
                        // Example: request Uids 1, 2 and 3 with 2 stored gives addItems for 1 and
                        // 3. If all exist, nothing is written and success returns a DTO with
                        // ServiceBells unset.
                        var addItems = actionData.ServiceBells.Where(i => !existUids.Contains(i.Uid)).ToList();
                        //存在才添加,防止重复
                        if (addItems.Count > 0)
                        {
                            service.BatchAdd(conn, "serviceBell", addItems, service.CreateParameters);

                            simpleDto.ServiceBells = addItems;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The full exception text goes into the response message as well as the log.
                    var message = "批量添加服务铃失败! ex：" + ex.ToString();
                    LoggerFactory.GetLogger().Error(message, ex);

                    return ActionResponse.Abort(message);
                }

                return ActionResponse.Success(6004, simpleDto);
            }
        }
    }
}
