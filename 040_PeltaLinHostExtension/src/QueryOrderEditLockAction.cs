/*
 * Answers whether the table in the first LockData entry is locked, reading HostMetadata records
 * through one host connection. It looks up the table uid first, then the table status uid, and
 * returns at the first record found. A found lock sets IsLock, a notice naming the device and
 * cashier that hold it, and the record itself. Every outcome is a success response that is not
 * pushed to other clients.
 */
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Infrastructure;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 订单编辑页面锁查询
    /// </summary>
    public class QueryOrderEditLockAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            AsyncUserToken token = actionItem?.Token;
            TableLockRequestModel requestModel = actionItem.GetActionData<TableLockRequestModel>();

            if (requestModel == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            else if (requestModel.LockData.Count == 0)
            {
                return ActionResponse.Fail("请求参数\"LockData\"无效！");
            }

            // Only the first LockData entry is consulted; any further entries are not looked at.
            var lockData = requestModel.LockData[0];

            HostMetadataService metaService = new HostMetadataService();

            using (ConnectionWrapper conn = metaService.CreateHostConn(userId))
            {
                OrderEditLockResponseModel response = new OrderEditLockResponseModel();
                // A uid of 0 skips that lookup. For example, TableUid 0 with TableStatusUid 12
                // checks only the table status record.
                if (lockData.TableUid != 0)
                {
                    // The table-level record is checked first, so when both exist it wins over the
                    // table status record.
                    var tableLock = metaService.Get(conn, userId, TableLockset.tableName, lockData.TableUid, false);
                    if (tableLock != null)
                    {
                        response.IsLock = true;
                        response.NoticeMsg = string.Format("此桌台正在被{0}登陆的员工{1}锁定",
                            tableLock.DeviceName, tableLock.CashierName);
                        response.LockData = tableLock;
                        return ActionResponse.SuccessWithoutNotifyClient<OrderEditLockResponseModel>(response);
                    }
                }

                if (lockData.TableStatusUid != 0)
                {
                    var tableStatusLock = metaService.Get(conn, userId, TableStatusLockset.tableStatusName, lockData.TableStatusUid, false);
                    if (tableStatusLock != null)
                    {
                        response.IsLock = true;
                        response.NoticeMsg = string.Format("此桌台正在被{0}登陆的员工{1}锁定",
                            tableStatusLock.DeviceName, tableStatusLock.CashierName);
                        response.LockData = tableStatusLock;
                        return ActionResponse.SuccessWithoutNotifyClient<OrderEditLockResponseModel>(response);
                    }
                }

                // Reached when neither lookup found a record; IsLock stays at its default and no
                // notice is set.
                return ActionResponse.SuccessWithoutNotifyClient<OrderEditLockResponseModel>(response);
            }
        }
    }
}
