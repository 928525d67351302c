/*
 * Moves a table status record to another table. The status, region, table and cashier ids must all
 * be non-zero, then TableStatusService.ChangeTable performs the move. Unlike most actions here,
 * the service result decides the response.
 */
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 换台操作
    /// </summary>
    internal class HuanTaiAction : IAction
    {
        #region Implements of IAction

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="userId">用户编号</param>
        /// <param name="actionItem">操作集</param>
        /// <param name="callBack">回调函数</param>
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }
            HuanTaiRequestModel request = actionItem.GetActionData<HuanTaiRequestModel>();
            if (request == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            if (request.TableStatusUid == 0)
            {
                return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            }
            if (request.RegionUid == 0)
            {
                return ActionResponse.Fail("请求参数\"RegionUid\"无效！");
            }
            if (request.TableUid == 0)
            {
                return ActionResponse.Fail("请求参数\"TableUid\"无效！");
            }
            if (request.CashierUid == 0)
            {
                return ActionResponse.Fail("请求参数\"CashierUid\"无效！");
            }
            TableStatusService service = new TableStatusService();
            // Argument order is table, region, status, cashier, mark number. A false result
            // returns failure and skips the callback, so the callback only hears about moves the
            // service accepted.
            if (!service.ChangeTable(userId, request.TableUid, request.RegionUid, request.TableStatusUid, request.CashierUid, request.TableMarkNo))
            {
                return ActionResponse.Fail("未找到桌台记录！");
            }
            else
            {
                if (callBack != null)
                {
                    callBack(request);
                }
                return ActionResponse.Success();
            }
        }

        #endregion
    }
}
