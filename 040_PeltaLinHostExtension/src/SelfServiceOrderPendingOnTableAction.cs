/*
 * Hangs a self-service order on a table that is already open. Execute validates the order, items
 * and table status, stamps user, cashier and device, and locks the table status at its row version
 * together with the self-order source uid. Inside the lock, a same-device resume of a persisted
 * order returns success and a conflicting pending order returns code -1002. An unresumable history
 * returns Repeat, and otherwise PendingOrderService.Add runs, its result is logged and returned
 * with code 6004, and finally releases the lock.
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
	internal partial class SelfServiceOrderPendingOnTableAction : IAction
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
			if (actionData.TableStatus == null)
			{
				return ActionResponse.Fail("请求参数\"TableStatus\"无效！");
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

			// TableStatus is null-checked above, so the lock meta can read its Uid and
			// RowVersion.
			SelfOrderMeta metaForLock = buildMeta(token, actionItem, actionData);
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
			// Table uid and group uid are 0 here, so only the given table status uid and order uid
			// are looked up.
			var recoveryState = recoveryDataService.GetState(userId, selfOrderNo, 0, 0, actionData.TableStatus.Uid, order.Uid);
			if (recoveryState.IsPendingOrderPersisted && SelfServiceOrderRecoveryPolicy.CanResume(recoveryState.History, actionItem.FromDeviceId)) {
				LoggerFactory.GetLogger().InfoFormat("自助单同设备幂等恢复：自助单号={0}，Action={1}，设备ID={2}，主机挂单已存在，返回成功。", selfOrderNo, actionItem.ActionType, actionItem.FromDeviceId);
				return ActionResponse.Success(null);
			}
			if (recoveryState.HasConflictingPendingOrder) {
				// This conflict is answered through Create with the explicit code -1002 and a
				// false flag rather than through Updated as in the empty-table action.
				return ActionResponse.Create(-1002, "已被其他设备下单了，请刷新后操作", false, 0, null);
			}

			string err;
			ChangeTableStatusAndPendingOrderSimpleDto items;
			// Example: if another device already sent the same self-order number, CanResume
			// rejects the history, so this device gets Repeat listing the number to delete plus
			// the table status and order uids the host never recorded.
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

			// Add's last out value is both logged and returned, so the log entry and the reply
			// describe the same change.
			var addResult = service.Add(actionData.TableStatus, order, orderItems, null, out err, out items);

			if (!addResult)
			{				
				// Uses a fixed message when Add fails without error text.
				if (string.IsNullOrEmpty(err)) err = "自助单挂入已开台桌失败，请确认后重新操作！";
				return ActionResponse.Abort(err);
			}

			TableOptLogService optLogService = new TableOptLogService();
			optLogService.addPendingOrderOptLog(token, actionItem, items, null);

			ActionResponse response2 = ActionResponse.Success(6004, items);
			return response2;
			} finally {
				lockset.ReleaseLock();
			}
		}
		private SelfOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, SelfOrderAddPendingOrderRequestModel actionData)
		{
			var meta = new SelfOrderMeta
			{
				DeviceId = actionItem.FromDeviceId,
				DeviceName = actionItem.FromDeviceName,
				SessionId = token.SessionId,
				ActionType = actionItem.ActionType,
				TableStatusUid = actionData.TableStatus.Uid,
				TableStatusRowVersion = actionData.TableStatus.RowVersion,
				SelfOrderUid = actionData.Order.SourceUid
			};

			return meta;
		}
	}
}
