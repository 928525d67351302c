/*
 * Handles a print request. It checks that client print data or a print task id is present and
 * stamps the user, device and sequence onto the request. When pending orders are attached, it
 * looks up their table statuses and writes operation logs from them. It then delegates to
 * BuildAndSend, whose print services produce the response.
 */
using Newtonsoft.Json;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension
{
    public class PrintReceiptAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            AsyncUserToken token = actionItem?.Token;
            var actionData = actionItem.GetActionData<PrintReceiptRequestModel>();

            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            // Only both being absent fails; a request with just a PrintTaskId passes and is routed
            // as a kitchen reprint.
            if (actionData.ClientPrintData == null && string.IsNullOrEmpty(actionData.PrintTaskId))
            {
                return ActionResponse.Fail("请求参数\"ClientPrintData\"无效！");

            }

            // These are stamped on the request model, which is the only input BuildAndSend and the
            // print services receive.
            actionData.UserId = userId;
            actionData.FromDeviceId = actionItem.FromDeviceId;
            actionData.Sequence = actionItem.Sequence;

            //点菜订单
            if (actionData.PendingOrderExtends != null && actionData.PendingOrderExtends.Count() > 0)
            {
                var changeTableStatusAndPendingOrderSimpleDto = new ChangeTableStatusAndPendingOrderSimpleDto
                {
                    OrderExtends = actionData.PendingOrderExtends
                };

                var tableStatusService = new TableStatusService();
                // An extend whose Order is null maps to TableStatusUid 0 in the lookup list.
                var tableStatuss = tableStatusService.GetTableStatusByUids(userId, actionData.PendingOrderExtends.Select(T => T.Order?.TableStatusUid ?? 0));

                changeTableStatusAndPendingOrderSimpleDto.TableStatuses = tableStatuss;

                //记录日志
                var tableOptLogService = new TableOptLogService();
                tableOptLogService.SetOptLogsByClientOptDesc(token, actionItem, changeTableStatusAndPendingOrderSimpleDto);
            }

            return BuildAndSend(actionData);
        }

        /// <summary>
        /// Every service returned is called, but only the last result is returned. If GetInstances
        /// yields nothing, the result is null. A request with only a print task id is a reprint of a
        /// failed kitchen task and goes to the kitchen print service.
        /// </summary>
        public ActionResponse BuildAndSend(PrintReceiptRequestModel actionData)
        {
            ActionResponse result = null;
            // The Where removes a null kitchen instance; in that case the loop does not run and
            // null is returned.
            IEnumerable<PrintReceiptService> printReceiptServices = actionData.ClientPrintData == null && !string.IsNullOrEmpty(actionData.PrintTaskId)
                ? new[] { PrintReceiptService.GetInstance(PrintServiceType.KitchenPrint) }.Where(s => s != null)
                : PrintReceiptService.GetInstances(actionData.ClientPrintData);
            // Results of earlier services are overwritten, but each service still builds and sends
            // its output.
            foreach (var i in printReceiptServices)
            {
                result = i.BuildAndSend(actionData);
            }

            return result;
        }
    }
}
