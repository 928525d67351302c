/*
 * Handles the host's answer to a pending order change by reusing the host data sync path. Execute
 * reads the response's notify data as a ChangeTableStatusAndPendingOrderSimpleDto and copies its
 * table statuses, order extends and stock occupation details into a new SyncHostData. It stores
 * that as the action data and runs the inherited SyncExecute.
 */
using System;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Actions.ClientActions
{
    class PendingOrderChangeClientAction : SyncHostDataAction
    {
        public override ActionResponse Execute(int userId, ActionItem actionItem, ActionResponse actionResponse,
            Action<object> callBack)
        {
            var item = actionItem.GetActionData<AddPendingOrderRequestModel>();

            var data = actionResponse.GetNotifyData<ChangeTableStatusAndPendingOrderSimpleDto>();

            var sendData = new SyncHostData
            {
                Tables = data.TableStatuses,
                OrderExtends = data.OrderExtends,
                ProductStockOccupationDetails = data.ProductStockOccupationDetails
            };

            actionItem.SetActionData(sendData);
            return SyncExecute(userId, actionItem, callBack);
        }
    }
}
