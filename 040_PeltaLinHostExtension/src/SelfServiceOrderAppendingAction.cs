/*
 * Appends a self-service order's items to an existing pending order on the host. Execute validates
 * the request and stamps user, cashier and device onto the order and items, then locks the table
 * status and order at their row versions through TableJoinLockset before any read or write. Inside
 * the lock the recovery state for the self-order number decides between repeating a success,
 * answering Repeat, or calling PendingOrderService.Modify and logging the change, and finally
 * releases the lock on every path past TryLock.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;

namespace PeltaLin.HostExtension
{
	internal partial class SelfServiceOrderAppendingAction : IAction
	{
		public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
		{
			if (actionItem == null)
			{
				return ActionResponse.Fail("请求参数无效！");
			}
			var actionData = actionItem.GetActionData<SelfOrderAddPendingOrderRequestModel>();
			if (actionData == null)
			{
				return ActionResponse.Fail("请求参数\"ActionData\"无效！");
			}

			if (actionData.Order == null)
			{
				return ActionResponse.Fail("请求参数\"Order\"无效！");
			}
			if (actionData.OrderItems == null || actionData.OrderItems.Count() == 0)
			{
				return ActionResponse.Fail("请求参数\"OrderItems\"无效！");
			}

			IProductStockOccupateableWithPendingOrder request = actionData;
			var order = request.Order;
			var orderItems = request.OrderItems;

			order.UserId = userId;
			order.OptCashierUid = actionItem.CashierUid;
			order.UpdatedBy = actionItem.FromDeviceId;
			foreach (PendingOrderItem item in orderItems)
			{
				item.UserId = userId;
			}

			PendingOrderMeta metaForLock = buildMeta(token, actionItem, actionData);
			TableJoinLockset lockset = new TableJoinLockset(userId);
			ActionResponse response;
			if (!lockset.TryLock(metaForLock, out response))
			{
				return response;
			}
			try
			{
			PendingOrderService service = new PendingOrderService();
			SelfServiceOrderRecoveryDataService recoveryDataService = new SelfServiceOrderRecoveryDataService();
			string selfOrderNo = order.GetLastSelfServiceOrderNo();
			// Table uid and group uid are passed as 0, so only the table status uid and order uid
			// identify what this append touched.
			var recoveryState = recoveryDataService.GetState(userId, selfOrderNo, 0, 0, actionData.TableStatus.Uid, order.Uid);
			// On a same-device retry where the host already recorded the pending-order step and
			// the policy lets this device resume, the earlier append counts as done and success
			// returns without modifying again.
			if (recoveryState.HasRequestedPendingOrder && SelfServiceOrderRecoveryPolicy.CanResume(recoveryState.History, actionItem.FromDeviceId)) {
				LoggerFactory.GetLogger().InfoFormat("自助单同设备幂等恢复：自助单号={0}，Action={1}，设备ID={2}，主机追加已完成，返回成功。", selfOrderNo, actionItem.ActionType, actionItem.FromDeviceId);
				return ActionResponse.Success(null);
			}

			string err;
			ChangeTableStatusAndPendingOrderSimpleDto tableStatus, tableOrder;
			// A history that could not be resumed means this self-order number was handled before;
			// Repeat lists the number to delete plus any table status or order uid the host never
			// recorded, with an empty message for automatic requests.
			if (recoveryState.History != null) {
				var repeatChanges = new ChangeTableStatusAndPendingOrderSimpleDto();
				repeatChanges.DeleteSelfOrderNos = new List<string> { selfOrderNo };
				if (!recoveryState.HasRequestedTableStatus) {
					repeatChanges.DeleteTableStatusUIds = new List<long> { actionData.TableStatus.Uid };
				}
				if (!recoveryState.HasRequestedPendingOrder) {
					repeatChanges.DeletePendingOrderUIds = new List<long> { order.Uid };
				}
				return ActionResponse.Repeat(actionData.IsAuto ? "" : "已被其他设备操作了，请刷新后操作", 6004, repeatChanges);
			}

			var addResult = service.Modify(actionData.TableStatus, order, orderItems, null, out err, out tableStatus, out tableOrder);

			if (!addResult)
			{
				// Modify can fail without setting err, so a default message keeps the Abort reply
				// from being empty.
				if (string.IsNullOrEmpty(err)) err = "自助单追加失败，请确认后重新操作！";
				return ActionResponse.Abort(err);
			}

			TableOptLogService optLogService = new TableOptLogService();
			optLogService.addPendingOrderOptLog(token, actionItem, tableStatus, tableOrder);

			ActionResponse response2 = ActionResponse.Success(6004, tableStatus);
			return response2;
			} finally {
				lockset.ReleaseLock();
			}
		}
		private PendingOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, SelfOrderAddPendingOrderRequestModel actionData)
		{
			var meta = new PendingOrderMeta
			{
				DeviceId = actionItem.FromDeviceId,
				DeviceName = actionItem.FromDeviceName,
				SessionId = token.SessionId,
				ActionType = actionItem.ActionType,
				TableStatusUid = actionData.TableStatus.Uid,
				TableStatusRowVersion = actionData.TableStatus.RowVersion,
				PendingOrderUid = actionData.Order.Uid,
				PendingOrderRowVersion = ((IProductStockOccupateableWithPendingOrder)actionData).Order.RowVersion
			};

			return meta;
		}
	}
}
