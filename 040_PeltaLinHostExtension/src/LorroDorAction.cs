/*
 * Links several tables under one MarkNo. The request can name tables that are still empty, which
 * get new TableStatus records, and existing table statuses, given by their uids. Every entry is
 * validated before TableStatusService.SetMarkNo saves both groups in one call. The callback runs
 * only after that save reports success.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension
{
    internal class LorroDorAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, Action<object> callBack = null)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！", false);
            }
            var req = actionItem.GetActionData<LorroDorRequestModel>();
            if (req == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！", false);
            }
            if (string.IsNullOrEmpty(req.MarkNo))
            {
                return ActionResponse.Fail("请求参数\"MarkNo\"无效！", false);
            }

            // Missing arrays become empty ones, so the count check below does not throw and
            // SetMarkNo never receives null.
            if (req.EmptyTables == null)
            {
                req.EmptyTables = new KaiTaiRequestModel[0];
            }
            if (req.TableStatusUids == null)
            {
                req.TableStatusUids = new long[0];
            }
            // The two lists together must name at least two tables. For example, one empty table
            // plus one existing uid gives 2 and passes, while zero empty tables plus one uid gives
            // 1 and fails.
            if (req.EmptyTables.Count() + req.TableStatusUids.Count() < 2)
            {
                return ActionResponse.Fail("请求参数\"EmptyTables\"|\"TableStatusUids\"无效！", false);
            }

            List<TableStatus> emptyTableStatuses = new List<TableStatus>();
            var now = DateTime.Now;
            // Any invalid entry returns at once, before the service is called, so a partly valid
            // request saves nothing.
            foreach (var emptyTable in req.EmptyTables)
            {
                if (emptyTable.RegionUid == 0)
                {
                    return ActionResponse.Fail("请求参数\"RegionUid\"无效！", false);
                }
                if (emptyTable.TableUid == 0)
                {
                    return ActionResponse.Fail("请求参数\"TableUid\"无效！", false);
                }
                if (emptyTable.CashierUid == 0)
                {
                    return ActionResponse.Fail("请求参数\"CashierUid\"无效！", false);
                }
                if (emptyTable.Uid == 0)
                {
                    return ActionResponse.Fail("请求参数\"Uid\"无效！", false);
                }

                // Each empty table is given a new record marked BookedUp. MarkNo and
                // PendingOrderUid are left null here, and the MarkNo from the request is passed
                // separately to SetMarkNo. CreatedDateTime reads the clock again for each record,
                // while UpdatedDateTime uses the time captured before the loop.
                TableStatus model = new TableStatus()
                {
                    CashierUid = emptyTable.CashierUid,
                    CreatedDateTime = DateTime.Now,
                    Guiders = emptyTable.Guiders,
                    MarkNo = null,
                    PendingOrderUid = null,
                    PeopleCount = emptyTable.PeopleCount,
                    RegionUid = emptyTable.RegionUid,
                    TableUid = emptyTable.TableUid,
                    Uid = emptyTable.Uid,
                    UpdatedDateTime = now,
                    UserId = userId,
                    Status=TableInStatus.BookedUp
                };
                emptyTableStatuses.Add(model);
            }

            var service = new TableStatusService();
            // A false result means the save failed. The method then returns a failure without
            // running the callback.
            if (!service.SetMarkNo(emptyTableStatuses, req.TableStatusUids, req.MarkNo))
            {
                return ActionResponse.Fail("联台操作失败，数据保存异常！", false);
            }

            if (callBack == null)
            {
            }
            else callBack(req);

            return ActionResponse.Success(default(string), true);
        }

    }
}
