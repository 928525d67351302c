/*
 * Removes one table status record from client storage when a valid request arrives. The action
 * data is read as a CheTaiRequestModel and refused with a failure response if it is missing or its
 * TableStatusUid is zero. Otherwise the table status client service removes the record by user,
 * uid and MarkNo, and the callback receives the request data.
 */
using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Actions.ClientActions
{
    class CheTaiClientAction:EmptyClientAction,IClientAction
    {

        public override ActionResponse SyncExecute(int userId, ActionItem actionItem, Action<object> callBack)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<CheTaiRequestModel>();

            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            // Only zero is refused here; any other value, negative included, is handed to the
            // removal call.
            if (actionData.TableStatusUid == 0)
            {
                return ActionResponse.Fail("请求参数\"TableStatusUid\"无效！");
            }


            var tableStatusClientService = new TableStatusClientService();
            tableStatusClientService.RemoveByUid(userId, actionData.TableStatusUid,actionData.MarkNo);
            callBack?.Invoke(actionData);
            return ActionResponse.Success();
        }
    }
}
